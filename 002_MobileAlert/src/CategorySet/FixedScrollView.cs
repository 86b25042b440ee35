using MobileAlert.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MobileAlert.CategorySet
{
    [Preserve(AllMembers = true)]
    public class FixedScrollView : ScrollView
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public FixedScrollView()
        {
            HorizontalOptions = LayoutOptions.CenterAndExpand;
        }

        /// <summary>
        /// Execute any size allocation logic for this view.
        /// </summary>
        /// <param name="width">New width of view.</param>
        /// <param name="height">New height of view.</param>
        protected override void OnSizeAllocated(double width, double height)
        {
            // Assumes Content is a Grid; any other content makes the cast null and throws. A
            // negative width is clamped to 0.
            base.OnSizeAllocated(width, height);
            (Content as Grid).WidthRequest = width > 0 ? width : 0;
        }
    }
}
