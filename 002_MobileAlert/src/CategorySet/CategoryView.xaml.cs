/*
 * A Grid tile for one category: a circular background, one of two icon variants decoded from a
 * base64 string, and the category name underneath. The constructor builds the child views once.
 * OnBindingContextChanged then fills them from a Category binding context, sizes the tile from
 * CategoryTileSize and attaches a tap recognizer that passes the category to
 * CategoryPressedCommand. CategoryTileSize is only read when the binding context changes, so a
 * later change to the size does not resize the tile until the next binding change.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Input;
using MobileAlert.Common;
using MobileAlert.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileAlert.CategorySet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class CategoryView : Grid
    {
        /// <summary>
        /// When the binding is cleared, the callback swaps the null for a Command that does
        /// nothing, so the tap recognizer never receives a null command through this property.
        /// </summary>
        public static readonly BindableProperty CategoryPressedCommandProperty = BindableProperty.Create(
        nameof(CategoryPressedCommand),
        typeof(ICommand), 
        typeof(CategoryView), 
        default(Command), 
        BindingMode.TwoWay, 
        propertyChanged: 
        (bindable, oldValue, newValue) =>
        { ((CategoryView)bindable).CategoryPressedCommand = (ICommand)newValue ?? new Command(() => { }); });

        public ICommand CategoryPressedCommand
        {
            get => (ICommand)GetValue(CategoryPressedCommandProperty);

            set => SetValue(CategoryPressedCommandProperty, value);
        }

        public static readonly BindableProperty CategoryTileSizeProperty = BindableProperty.Create(
            nameof(CategoryTileSize),
            typeof(double),
            typeof(CategoryView),
            default(double),
            BindingMode.TwoWay,
            propertyChanged:
            (bindable, oldValue, newValue) => ((CategoryView)bindable).CategoryTileSize = (double)newValue);

        public double CategoryTileSize
        {
            get => (double)GetValue(CategoryTileSizeProperty);

            set => SetValue(CategoryTileSizeProperty, value);
        }

        /// <summary>
        /// This circle sits behind the icons, and its corner radius is reset to half the tile size
        /// on every binding change.
        /// </summary>
        public readonly Frame CategoryButtonBackground;

        private readonly Grid grid;

        private readonly CircleIcon predefinedIcon;

        private readonly CircleIcon editedIcon;

        private readonly Label categoryName;

        private readonly Frame categoryButton;

        /// <summary>
        /// Constructor.
        /// </summary>
        public CategoryView()
        {
            grid = new Grid {HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center};
            // The edited variant is shown when the category has an IconTransformation, and the
            // predefined variant is shown otherwise.
            editedIcon = new CircleIcon(true);
            predefinedIcon = new CircleIcon(false);
            categoryName = new Label { FontSize = 14, TextColor = Color.White, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.Start, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center};
            CategoryButtonBackground = new Frame {HasShadow = false, CornerRadius = 60};

            // init Pressed button
            categoryButton = new Frame { BackgroundColor = Color.Transparent, Content = new Grid {Children = {predefinedIcon}}};

            // Adding order sets the drawing order in row 0: the background is at the bottom, then
            // the edited icon, then the button frame holding the predefined icon on top. The name
            // goes to column 0, row 1.
            grid.Children.Add(CategoryButtonBackground);
            grid.Children.Add(editedIcon);
            grid.Children.Add(categoryButton);
            grid.Children.Add(categoryName, 0, 1);

            Children.Add(grid);
        }

        /// <summary>
        /// React on binding changes.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // A context that is not a Category, including null, leaves the tile showing whatever
            // it showed before.
            if (!(BindingContext is Category category))
            {
                return;
            }

            // Both branches decode the same category.Icon; IconTransformation only decides which
            // icon view shows it, while the other view is cleared and hidden. Decoding runs inside
            // the stream factory, so bad base64 throws FormatException only when the image loads.
            if (category.IconTransformation != null)
            {
                editedIcon.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(category.Icon)));
                editedIcon.IsVisible = true;
                predefinedIcon.Source = null;
                predefinedIcon.IsVisible = false;
            }
            else
            {
                editedIcon.Source = null;
                editedIcon.IsVisible = false;
                predefinedIcon.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(category.Icon)));
                predefinedIcon.IsVisible = true;
            }

            // Each literal "<br>" becomes a line break, so "Fire<br>Alarm" shows on two lines.
            categoryName.Text = Regex.Replace(category.Name, "(<br>)", "\n");

            // The tile is square, with a first row of the tile size and a second row fixed at 100
            // for the name. For a size of 120, this gives a 120 by 120 request with rows of 120
            // and 100.
            grid.HeightRequest = CategoryTileSize;
            grid.WidthRequest = CategoryTileSize;
            // The rows are set anew on every binding change.
            grid.RowDefinitions.Clear();
            grid.RowDefinitions.Add(new RowDefinition() { Height = CategoryTileSize });
            grid.RowDefinitions.Add(new RowDefinition { Height = 100 });

            Margin = new Thickness(0, 0, 0, 60);

            // Half the side length makes the frame a circle: a size of 120 gives a radius of 60,
            // the same as the constructor's starting value.
            CategoryButtonBackground.CornerRadius = (float)(CategoryTileSize / 2);

            // The recognizer is replaced on each binding change; the command and parameter are
            // captured as they are now, so a command set later does not reach this recognizer.
            categoryButton.GestureRecognizers.Clear();
            categoryButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = CategoryPressedCommand, CommandParameter = category, NumberOfTapsRequired = 1 });
        }
    }
}
