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
            // Content is not there yet while the template sets its padding. A negative width is
            // clamped to 0.
            base.OnSizeAllocated(width, height);
            if (Content != null)
            {
                Content.WidthRequest = width > 0 ? width : 0;
            }
        }
    }
}
