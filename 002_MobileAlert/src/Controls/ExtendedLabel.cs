/*
 * A Label with a bindable IsUnderline flag that defaults to false and binds two-way by default;
 * the shown code only stores the value.
 */
using Xamarin.Forms;

namespace MobileAlert.Controls
{
    public class ExtendedLabel : Label
    {
        public static readonly BindableProperty IsUnderlineProperty =
            BindableProperty.Create<ExtendedLabel, bool>(p => p.IsUnderline, false, BindingMode.TwoWay);

        public bool IsUnderline
        {
            get { return (bool)GetValue(IsUnderlineProperty); }
            set { SetValue(IsUnderlineProperty, value); }
        }
    }
}
