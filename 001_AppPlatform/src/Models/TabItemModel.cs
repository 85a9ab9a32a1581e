/*
 * Plain data for one tab: a title, an icon and the command to run.
 */
using System.Windows.Input;

namespace App.Platform.Models
{
    public class TabItemModel
    {
        public string Title { get; set; }
        public string Icon { get; set; }
        public ICommand Command { get; set; }
    }
}
