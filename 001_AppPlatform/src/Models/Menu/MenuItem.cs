/*
 * Menu entry that also carries sub-entries. The list starts empty, not null.
 */
using System.Collections.Generic;

namespace App.Platform.Models.Menu
{
    public class MenuItem : Item
    {
        public List<MenuSubItem> Entries { get; set; } = new List<MenuSubItem>();
    }
}
