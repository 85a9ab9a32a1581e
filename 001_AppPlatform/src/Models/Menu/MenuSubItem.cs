/*
 * Plain sub-entry of a menu: a title, a command and a style class.
 */
using System.Windows.Input;

namespace App.Platform.Models.Menu
{
    public class MenuSubItem
    {
        public string Title { get; set; }
        public ICommand Command { get; set; }
        public string StyleClass { get; set; }
    }
}
