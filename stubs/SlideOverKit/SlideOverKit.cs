// Stand-in for SlideOverKit: a page with a slide-in menu view. Showing the menu sets IsShown; nothing is animated.
using Xamarin.Forms;

namespace SlideOverKit
{
    public enum MenuOrientation { LeftToRight, RightToLeft, TopToBottom, BottomToTop }

    public class SlideMenuView : ContentView
    {
        public bool IsFullScreen { get; set; }
        public MenuOrientation MenuOrientations { get; set; }
        public Color BackgroundViewColor { get; set; }
        public bool IsShown { get; internal set; }
    }

    public class MenuContainerPage : ContentPage
    {
        private SlideMenuView slideMenu;

        public SlideMenuView SlideMenu
        {
            get => slideMenu;
            set
            {
                slideMenu = value;
                if (slideMenu != null)
                {
                    // The menu belongs to the page, so it takes the page's binding context and resources.
                    slideMenu.Parent = this;
                }
            }
        }

        public void ShowMenu()
        {
            if (SlideMenu != null)
            {
                SlideMenu.IsShown = true;
            }
        }

        public void HideMenu()
        {
            if (SlideMenu != null)
            {
                SlideMenu.IsShown = false;
            }
        }
    }
}
