/*
 * StackLayout base class whose Title starts empty and whose two Update overloads do nothing unless
 * a subclass overrides them.
 */
using Xamarin.Forms;

namespace App.Platform.Controls.BottomToolbars
{
    public class BaseBottomToolbar : StackLayout
    {
        public virtual string Title { get; set; } = string.Empty;
        public BaseBottomToolbar() 
        {
        }

        public virtual void Update()
        {
        }

        public virtual void Update(object obj)
        {
            return;
        }
    }
}
