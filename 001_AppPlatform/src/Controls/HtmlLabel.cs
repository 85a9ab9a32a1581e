/*
 * Label whose TextType is set to Html in the constructor, so its Text is read as HTML markup.
 */
using Xamarin.Forms;

namespace App.Platform.Controls
{
    public class HtmlLabel : Label
    {
        public HtmlLabel()
        {
            this.TextType = TextType.Html;
        }
    }
}
