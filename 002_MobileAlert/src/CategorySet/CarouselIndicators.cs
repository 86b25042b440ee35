/*
 * Draws a centered horizontal row of tappable SVG dots inside a Grid, one per item of the bound
 * collection, and gives the dot at SelectedPosition a different style. Assigning ItemsCollection
 * rebuilds every dot and then restyles them, while changing SelectedPosition only restyles them.
 * Tapping a dot writes its index to SelectedPosition. Because that property is two-way, the index
 * flows back to the binding source and fires the same restyle. Dot styles are looked up by key in
 * the application's resources each time they are applied.
 */
using System.Collections;
using System.Linq;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;

namespace MobileAlert.CategorySet
{
    /// <summary>
    /// A bar of dots under the category-set carousel, one per set, the selected one highlighted.
    /// </summary>
    public class CarouselIndicators : Grid
    {
        /// <summary>
        /// The callback runs only when a different collection is assigned, so items added to or
        /// removed from the same collection leave the dots as they were.
        /// </summary>
        public static readonly BindableProperty ItemsCollectionProperty = BindableProperty.Create(nameof(ItemsCollection), typeof(IEnumerable), typeof(CarouselIndicators),
            propertyChanged: (bindable, oldValue, newValue) => ((CarouselIndicators)bindable).BuildIndicators());

        /// <summary>
        /// An index into the dots; a value with no matching dot, such as -1 or the item count,
        /// leaves every dot unselected.
        /// </summary>
        public static readonly BindableProperty SelectedPositionProperty = BindableProperty.Create(nameof(SelectedPosition), typeof(int), typeof(CarouselIndicators), 0, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((CarouselIndicators)bindable).RefreshIndicators());

        /// <summary>
        /// This and IndicatorWidth are read only while dots are built, so a later change resizes
        /// nothing until a collection is assigned again.
        /// </summary>
        public static readonly BindableProperty IndicatorHeightProperty = BindableProperty.Create(nameof(IndicatorHeight), typeof(double), typeof(CarouselIndicators), 16d);

        public static readonly BindableProperty IndicatorWidthProperty = BindableProperty.Create(nameof(IndicatorWidth), typeof(double), typeof(CarouselIndicators), 16d);

        /// <summary>
        /// The callback runs only when a value is set, so the 35 default on its own never reaches
        /// HeightRequest; BarColor's transparent default is likewise never applied.
        /// </summary>
        public static readonly BindableProperty BarHeightProperty = BindableProperty.Create(nameof(BarHeight), typeof(double), typeof(CarouselIndicators), 35d,
            propertyChanged: (bindable, oldValue, newValue) => ((CarouselIndicators)bindable).HeightRequest = (double)newValue);

        public static readonly BindableProperty BarColorProperty = BindableProperty.Create(nameof(BarColor), typeof(Color), typeof(CarouselIndicators), Color.Transparent,
            propertyChanged: (bindable, oldValue, newValue) => ((CarouselIndicators)bindable).BackgroundColor = (Color)newValue);

        private readonly StackLayout indicators = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };

        public CarouselIndicators()
        {
            Children.Add(indicators);
        }

        public IEnumerable ItemsCollection
        {
            get => (IEnumerable)GetValue(ItemsCollectionProperty);
            set => SetValue(ItemsCollectionProperty, value);
        }

        public int SelectedPosition
        {
            get => (int)GetValue(SelectedPositionProperty);
            set => SetValue(SelectedPositionProperty, value);
        }

        public double IndicatorHeight
        {
            get => (double)GetValue(IndicatorHeightProperty);
            set => SetValue(IndicatorHeightProperty, value);
        }

        public double IndicatorWidth
        {
            get => (double)GetValue(IndicatorWidthProperty);
            set => SetValue(IndicatorWidthProperty, value);
        }

        public double BarHeight
        {
            get => (double)GetValue(BarHeightProperty);
            set => SetValue(BarHeightProperty, value);
        }

        public Color BarColor
        {
            get => (Color)GetValue(BarColorProperty);
            set => SetValue(BarColorProperty, value);
        }

        private void BuildIndicators()
        {
            indicators.Children.Clear();
            var count = ItemsCollection?.Cast<object>().Count() ?? 0;
            // A single set needs no indicator.
            for (var index = 0; count > 1 && index < count; index++)
            {
                // Copied on each pass because the loop variable is shared by all iterations:
                // capturing it directly would make every tap on three dots set position 3.
                var position = index;
                var indicator = new SvgCachedImage { HeightRequest = IndicatorHeight, WidthRequest = IndicatorWidth };
                indicator.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SelectedPosition = position) });
                indicators.Children.Add(indicator);
            }

            // New dots have no style yet and the position may not have changed, so styles are
            // applied here rather than left to the position callback.
            RefreshIndicators();
        }

        private void RefreshIndicators()
        {
            for (var index = 0; index < indicators.Children.Count; index++)
            {
                indicators.Children[index].Style = (Style)Application.Current?.Resources[
                    index == SelectedPosition ? "SelectedIndicatorStyle" : "UnselectedIndicatorStyle"];
            }
        }
    }
}
