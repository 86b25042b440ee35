/*
 * Shows a round, tappable frame with an optional SVG image, drawn over a hidden red frame of the
 * same shape that flashes when a tap is refused. Each bindable property's change callback pushes
 * its value straight onto the inner frames. A tap runs ExecuteButtonCommand through a gesture
 * recognizer that is attached to the visible frame once ButtonCommand is set. ExecuteButtonCommand
 * checks CanButtonCommandExecute first: when it is true the command runs, and when it is false the
 * control only plays its error animations. Until ButtonCommand is set, the frame has no recognizer
 * and taps do nothing.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Core.Ui
{
    public class CircleButton : Grid
    {
        /// <summary>
        /// Both frames get half the value as their corner radius, so CircleRadius 60 gives
        /// CornerRadius 30. The callback does not run for the default of 1, so the corners keep the
        /// Frame default until a value is set.
        /// </summary>
        public static readonly BindableProperty CircleRadiusProperty = BindableProperty.Create(nameof(CircleRadius), typeof(double), typeof(CircleButton),
            propertyChanged: (bindable, value, newValue) =>
            {
                var radius = (double) newValue;
                ((CircleButton) bindable).button.CornerRadius = (float) radius / 2;
                ((CircleButton) bindable).errorButton.CornerRadius = (float)radius / 2;
            }, defaultValue: 1d);

        /// <summary>
        /// Only the visible frame takes this color, and the error frame stays red.
        /// </summary>
        public static readonly BindableProperty CircleColorProperty = BindableProperty.Create(nameof(CircleColor), typeof(Color), typeof(CircleButton),
            propertyChanged: (bindable, value, newValue) =>
            {
                ((CircleButton) bindable).button.BackgroundColor = (Color) newValue;
            }, defaultValue: Color.Transparent);

        public static readonly BindableProperty ButtonCommandProperty = BindableProperty.Create(nameof(ButtonCommand), typeof(ICommand), typeof(CircleButton),
            propertyChanged: (bindable, value, newValue) =>
            {
                // The static callback gets the control as a plain bindable object, so it is cast
                // here and captured for the tap handler.
                var control = (CircleButton) bindable;
                // The recognizer reads ButtonCommand when tapped, so it always runs the command
                // currently set; the one added before is removed, so a tap runs it once.
                control.button.GestureRecognizers.Clear();
                control.button.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(() => ExecuteButtonCommand(control))
                });
            });

        /// <summary>
        /// When this is false, a tap plays the error animation in place of the command.
        /// </summary>
        public static readonly BindableProperty CanButtonCommandExecuteProperty = BindableProperty.Create(nameof(CanButtonCommandExecute), typeof(bool), typeof(CircleButton),
            defaultValue: true);

        /// <summary>
        /// The path is parsed as a System.Uri, so it must be an absolute URI; a relative path or
        /// null makes the constructor throw.
        /// </summary>
        public static readonly BindableProperty BackgroundImagePathProperty = BindableProperty.Create(nameof(BackgroundImagePath), typeof(string), typeof(CircleButton),
            propertyChanged: (bindable, value, newValue) =>
            {
                ((CircleButton) bindable).buttonBackgroundImage.Source = new EmbeddedResourceImageSource(new System.Uri((string) newValue));
            });

        private readonly SvgCachedImage buttonBackgroundImage;
        private readonly Frame button;
        private readonly Frame errorButton;

        public ICommand ButtonCommand
        {
            get => (ICommand)GetValue(ButtonCommandProperty);
            set => SetValue(ButtonCommandProperty, value);
        }

        public Color CircleColor
        {
            get => (Color)GetValue(CircleColorProperty);
            set => SetValue(CircleColorProperty, value);
        }

        public double CircleRadius
        {
            get => (double)GetValue(CircleRadiusProperty);
            set => SetValue(CircleRadiusProperty, value);
        }

        public string BackgroundImagePath
        {
            get => (string)GetValue(BackgroundImagePathProperty);
            set => SetValue(BackgroundImagePathProperty, value);
        }

        public bool CanButtonCommandExecute
        {
            get => (bool)GetValue(CanButtonCommandExecuteProperty);
            set => SetValue(CanButtonCommandExecuteProperty, value);
        }

        public CircleButton()
        {
            buttonBackgroundImage = new SvgCachedImage();

            button = new Frame()
            {
                HasShadow = false,
                Content = new Grid()
                {
                    Children = {buttonBackgroundImage}
                }
            };

            // The error frame starts fully transparent, so it stays unseen until a refused tap
            // sets its opacity to 1.
            errorButton = new Frame()
            {
                HasShadow = false,
                BackgroundColor = Color.Red,
                Opacity = 0
            };

            // The error frame is added first so it sits beneath the visible frame and only shows
            // where it grows past the frame's edge.
            Children.Add(errorButton);
            Children.Add(button);
        }

        private static void ExecuteButtonCommand(object obj)
        {
            var control = (CircleButton)obj;

            if (!control.CanButtonCommandExecute)
            {
                // Scale and opacity are reset before each run, so repeated refused taps replay the
                // pulse from the start. The frame grows to twice its size over 150 ms and fades
                // out in 80 ms.
                control.errorButton.Scale = 1;
                control.errorButton.Opacity = 1;

                Task.WhenAll(
                    control.errorButton.ScaleTo(2, 150),
                    control.errorButton.FadeTo(0, 80));

                Task.Run(() => control.button.FadeTo(0.5, 150))
                    .ContinueWith(t1 => control.button.FadeTo(1, 150));

                // The image tilts to 20 degrees, back to 0, to -20 and back to 0 in four 150 ms
                // steps, about 600 ms in all. None of these animations is awaited.
                Task.Run(() => control.buttonBackgroundImage.RotateTo(20, 150))
                    .ContinueWith(t1 => control.buttonBackgroundImage.RotateTo(0, 150)).Unwrap()
                    .ContinueWith(t2 => control.buttonBackgroundImage.RotateTo(-20, 150)).Unwrap()
                    .ContinueWith(t3 => control.buttonBackgroundImage.RotateTo(0, 150));

                // A tap that is not allowed only plays the error animation.
                return;
            }

            // The command is always given a null parameter.
            control.ButtonCommand.Execute(null);
        }
    }
}
