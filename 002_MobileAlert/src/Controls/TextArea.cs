/*
 * Defines a view that holds its text, text color and font size in bindable properties, so that
 * XAML bindings and styles can set them. The class only stores these values and does no drawing or
 * layout of its own.
 */
using Xamarin.Forms;

namespace MobileAlert.Controls
{
    public class TextArea : View
    {
        /// <summary>
        /// TwoWay is the default mode, so a binding that names no mode also pushes edits back to
        /// its source. The default text is an empty string, not null.
        /// </summary>
        public static readonly BindableProperty TextProperty =
           BindableProperty.Create("Text", typeof(string), typeof(TextArea), string.Empty, BindingMode.TwoWay);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create("TextColor", typeof(Color), typeof(TextArea), Color.Black, BindingMode.TwoWay);

        /// <summary>
        /// The default is written as 15f so that its type matches the declared float.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create("FontSize", typeof(float), typeof(TextArea), 15f, BindingMode.TwoWay);
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public float FontSize
        {
            get { return (float)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }
    }
}
