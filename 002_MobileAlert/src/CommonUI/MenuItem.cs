/*
 * Holds one menu entry: a display title, target page and icon source.
 */
using MobileAlert.Navigation;

namespace MobileAlert.CommonUI
{
    public class MenuItem
    {
        public string Title { get; set; }
        public PageName PageName { get; set; }
        public string IconSource { get; set; }
    }
}
