/*
 * Passes page lifecycle events to a LocateOnMapViewModel in the binding context: appearing gives
 * it the map control and then initializes it, disappearing destroys it, and each layout pass calls
 * AfterPageShow.
 */
using Core.Ui.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileAlert.Maps
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LocateOnMapPage : NavigatableContentPage
    {
		public LocateOnMapPage()
		{
			InitializeComponent();
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();

            (BindingContext as LocateOnMapViewModel)?.SetMap(MapXaml);
            (BindingContext as LocateOnMapViewModel)?.Initialize();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            (BindingContext as LocateOnMapViewModel)?.Destroy();
        }

        /// <summary>
        /// Layout can run many times while the page is shown, so AfterPageShow may be called
        /// repeatedly.
        /// </summary>
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);

            (BindingContext as LocateOnMapViewModel)?.AfterPageShow();
        }
    }
}
