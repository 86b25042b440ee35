/*
 * Page that, when HasFadeInEffect is true, makes its content transparent each time it appears and
 * then fades it back in.
 */
using Xamarin.Forms;

namespace Core.Ui.Base
{
    public class FadeableContentPage : NavigatableContentPage
    {
        /// <summary>
        /// Bindable flag, false by default and two-way, read on each OnAppearing.
        /// </summary>
        public static readonly BindableProperty HasFadeInEffectProperty =
            BindableProperty.Create(nameof(HasFadeInEffect), typeof(bool), typeof(NavigatableContentPage), false, BindingMode.TwoWay);

        public bool HasFadeInEffect
        {
            get { return (bool)GetValue(HasFadeInEffectProperty); }
            set { SetValue(HasFadeInEffectProperty, value); }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (HasFadeInEffect)
            {
                Content.Opacity = 0;
                // Posted to the main thread after the opacity reset, the fade goes from 0 to 1
                // over 500 ms with linear easing.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Content.FadeTo(1, 500, Easing.Linear);
                });
            }
        }
    }
}
