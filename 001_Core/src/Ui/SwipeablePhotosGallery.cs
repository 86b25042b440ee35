/*
 * Shows a collection of image paths as stacked CachedImages, with only one visible at a time, and
 * a row of dot indicators over a half-transparent strip at the bottom. Setting ItemSource clears
 * everything, builds one image per path through ItemTemplate, then builds the dots and selects the
 * last photo. Left and right swipes move the shared currentIndex one step, hand over from the
 * outgoing image to the incoming one with an animation, and then restyle the dots. A swipe up
 * lifts and shrinks the current image, passes its file path to SwipeUpCallback, and then puts the
 * image back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Grid = Xamarin.Forms.Grid;
using View = Xamarin.Forms.View;

namespace Core.Ui
{
    /// <summary>
    /// Implements ISwipeGesturesActions so the recognizer created in the constructor can call the
    /// four swipe handlers below.
    /// </summary>
    public class SwipeablePhotosGallery : Grid, ISwipeGesturesActions
    {
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
                                                                           nameof(ItemTemplate),
                                                                           typeof(DataTemplate),
                                                                           typeof(SwipeablePhotosGallery));

        /// <summary>
        /// Every change to this property rebuilds all images and dots through ItemSourceChanged.
        /// ItemTemplate has no change callback, so a new template only takes effect on the next
        /// source change.
        /// </summary>
        public static readonly BindableProperty ItemSourceProperty = BindableProperty.Create(
                                                                         nameof(ItemSource),
                                                                         typeof(ICollection<string>),
                                                                         typeof(SwipeablePhotosGallery),
                                                                         propertyChanged: ItemSourceChanged);

        /// <summary>
        /// Executed by OnSwipeUp with the current image's file path string as the parameter.
        /// </summary>
        public static readonly BindableProperty SwipeUpCallbackProperty = BindableProperty.Create<
                                                                              SwipeablePhotosGallery, ICommand>(
                                                                              x => x.SwipeUpCallback, null);

        /// <summary>
        /// Holds one dot per path; it is rebuilt from scratch on every source change.
        /// </summary>
        private readonly StackLayout mediaIndicatorsLayout;

        private readonly Grid mediaNumberView;

        /// <summary>
        /// Holds one CachedImage per path, all in the same grid cell. A child's position here is
        /// the photo index that CurrentIndex and the swipe handlers use.
        /// </summary>
        private readonly Grid mediaPlaceholderView;

        /// <summary>
        /// Index of the visible photo, or -1 after ClearGalleryView.
        /// </summary>
        private int currentIndex;

        public SwipeablePhotosGallery()
        {
            // The gallery is passed both as the view to watch and as the handler of the swipe
            // actions; the recognizer instance itself is not stored.
            new SwipeGesturesRecognizer(this, this);
            mediaPlaceholderView = new Grid();
            mediaIndicatorsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            // All children sit in the same single cell, so the dots are drawn on top of this
            // half-opacity layer.
            var blurView = new Grid
            {
                BackgroundColor = (Color) Application.Current.Resources["PageBackgroundColor"],
                Opacity = 0.5
            };
            // Stays hidden until BuildMediaNumberIndicators runs, and is hidden again by
            // ClearGalleryView.
            mediaNumberView = new Grid
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 25,
                Children=
                {
                    blurView, 
                    mediaIndicatorsLayout
                }
            };
            // Adding the photos first means the indicator strip, added second, is drawn above
            // them.
            Children.Add(mediaPlaceholderView);
            Children.Add(mediaNumberView);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate) GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public ICollection<string> ItemSource
        {
            get => (ICollection<string>) GetValue(ItemSourceProperty);
            set => SetValue(ItemSourceProperty, value);
        }

        public ICommand SwipeUpCallback
        {
            get => (ICommand) GetValue(SwipeUpCallbackProperty);
            set => SetValue(SwipeUpCallbackProperty, value);
        }

        public int CurrentIndex
        {
            get => currentIndex;
            set
            {
                if (value == currentIndex)
                {
                    return;
                }

                currentIndex = value;
                // With 3 images and a new index of 1, children 0 and 2 are hidden and child 1 is
                // shown. An index outside the range hides every image.
                for (int index = 0; index < mediaPlaceholderView.Children.Count; index++)
                {
                    View child = mediaPlaceholderView.Children.ElementAt(index);
                    child.IsVisible = index == currentIndex;
                }
            }
        }

        public void AddCachedImage(CachedImage cachedImage)
        {
            mediaPlaceholderView.Children.Add(cachedImage);
        }

        public void ClearGalleryView()
        {
            mediaPlaceholderView.Children.Clear();
            mediaIndicatorsLayout.Children.Clear();
            mediaNumberView.IsVisible = false;
            // No child is shown now, so the next index set always recomputes visibility.
            currentIndex = -1;
        }

        private static void ItemSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var gallery = (SwipeablePhotosGallery) bindable;
            var itemsSource = (ICollection<string>) newValue;

            // Clearing first stops photos and dots from piling up across source changes, and
            // leaves nothing on screen for a null or empty source.
            gallery.ClearGalleryView();
            if (itemsSource == null || !itemsSource.Any())
            {
                return;
            }

            foreach (var item in itemsSource)
            {
                // Templates that don't produce a CachedImage are skipped for that path.
                if (!(gallery.CreateViewFor(item) is CachedImage cachedImage))
                {
                    continue;
                }

                // The path string converts implicitly to an ImageSource. OnSwipeUp later reads it
                // back as a FileImageSource.
                cachedImage.Source = item;
                gallery.AddCachedImage(cachedImage);
            }

            // This runs after the images are added so that the CurrentIndex setter inside it can
            // show the selected one and hide the rest.
            gallery.BuildMediaNumberIndicators(itemsSource.Count, itemsSource.Count - 1);
        }

        private void BuildMediaNumberIndicators(int amount, int selected)
        {
            // Starts on the last photo: with 3 paths, index 2 is shown and the third dot is
            // selected.
            CurrentIndex = selected;
            for (int index = 0; index < amount; index++)
            {
                mediaIndicatorsLayout.Children.Add(
                    index != currentIndex
                        ? new SvgCachedImage
                        {
                            HeightRequest = 12,
                            Style = (Style) Application.Current.Resources["UnselectedIndicatorStyle"]
                        }
                        : new SvgCachedImage
                        {
                            HeightRequest = 12,
                            Style = (Style) Application.Current.Resources["SelectedIndicatorStyle"]
                        });
            }

            mediaNumberView.IsVisible = true;
        }
        private void RefreshMediaNumberIndicators(int selected)
        {
            // Uses currentIndex, which the swipe handler has already moved, to find the dot to
            // highlight. When there is no dot at that index, nothing is restyled.
            if (!(mediaIndicatorsLayout.Children.ElementAtOrDefault(currentIndex) is SvgCachedImage selectedIndicator))
            {
                return;
            }

            // Every dot is reset first, so the dot that was selected before loses its highlight.
            mediaIndicatorsLayout.Children.ForEach(child=>
            {
                ((SvgCachedImage)child).Style= (Style) Application.Current.Resources["UnselectedIndicatorStyle"];
            });
            selectedIndicator.Style= (Style) Application.Current.Resources["SelectedIndicatorStyle"];
        }

        public async void OnSwipeLeft(View view)
        {
            var previousCachedImage = mediaPlaceholderView.Children.ElementAtOrDefault(currentIndex) as CachedImage;
            // With 3 photos at index 2, 2 + 1 >= 3, so the swipe does nothing. At index 1 it moves
            // on to 2.
            if ( previousCachedImage == null || currentIndex + 1 >= ItemSource.Count )
            {
                return;
            }

            // The setter switches visibility to the new image at once, before the animation
            // starts.
            CurrentIndex++;
            var currentCachedImage = mediaPlaceholderView.Children.ElementAtOrDefault(currentIndex) as CachedImage;
            if ( currentCachedImage == null )
            {
                return;
            }

            // Offsets are cleared in case an earlier swipe left an image moved aside.
            previousCachedImage.TranslationX = 0;
            currentCachedImage.TranslationX = 0;
            currentCachedImage.Opacity = 0;
            // The outgoing image slides 500 units left within 100 ms while both fades take 300 ms.
            // The dots update only after all three finish.
            await Task.WhenAll(
                previousCachedImage.TranslateTo(-500, 0, 100), previousCachedImage.FadeTo(0, 300),
                currentCachedImage.FadeTo(1, 300));
            RefreshMediaNumberIndicators(currentIndex);
        }

        public async void OnSwipeRight(View view)
        {
            var previousCachedImage = mediaPlaceholderView.Children.ElementAtOrDefault(currentIndex) as CachedImage;
            // At index 0, 0 - 1 < 0, so there is no earlier photo and the swipe is ignored.
            if ( currentIndex - 1 < 0 || previousCachedImage == null )
            {
                return;
            }

            CurrentIndex--;
            var currentCachedImage = mediaPlaceholderView.Children.ElementAtOrDefault(currentIndex) as CachedImage;
            if ( currentCachedImage == null )
            {
                return;
            }

            previousCachedImage.TranslationX = 0;
            currentCachedImage.TranslationX = 0;
            currentCachedImage.Opacity = 0;
            // Mirrors OnSwipeLeft, but the outgoing image slides 500 units to the right.
            await Task.WhenAll(
                previousCachedImage.TranslateTo(500, 0, 100), previousCachedImage.FadeTo(0, 300),
                currentCachedImage.FadeTo(1, 300));
            RefreshMediaNumberIndicators(currentIndex);
        }

        public async void OnSwipeUp(View view)
        {
            // With currentIndex at -1 or past the last child this yields null, and the swipe is
            // ignored.
            var currentImage = (CachedImage) mediaPlaceholderView.Children.ElementAtOrDefault(currentIndex);
            if ( currentImage == null )
            {
                return;
            }

            // Moves the image 500 units up and scales it to half size over 300 ms before the
            // callback runs.
            await Task.WhenAll(currentImage.TranslateTo(0, -500, 300), currentImage.ScaleTo(0.5, 300));

            var file = (FileImageSource) currentImage.Source;
            SwipeUpCallback?.Execute(file.File);
            // The image is put back in place and full size after the command runs.
            currentImage.TranslationY = 0;
            currentImage.Scale = 1;
        }

        public void OnSwipeDown(View view)
        {
        }

        /// <summary>
        /// The template content may be a View or a ViewCell; for a ViewCell, its inner View is
        /// used. The path becomes the view's BindingContext, and a null template yields no view.
        /// </summary>
        protected virtual View CreateViewFor(object item)
        {
            if ( ItemTemplate == null )
            {
                return null;
            }

            object template = ItemTemplate.CreateContent();
            var view = template as View;
            View result = view ?? ((ViewCell) template).View;
            result.BindingContext = item;
            return result;
        }
    }
}
