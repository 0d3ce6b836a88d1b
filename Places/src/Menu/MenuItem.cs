/*
 * Plain data for one menu entry: its label, its icon name and the page type it opens.
 */
using System;

namespace Places.Menu
{
    public class MenuItem
    {
        public string Title { get; set; }
        public string IconSource { get; set; }
        public Type TargetType { get; set; }
    }
}
