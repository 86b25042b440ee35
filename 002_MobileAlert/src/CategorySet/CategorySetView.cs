/*
 * Shows a bound collection of Category items as the children of a flex layout, sorted by
 * DisplayOrder. Assigning ItemSource rebuilds the children. Each item becomes a view through
 * ItemTemplate, and its button background takes the next colour from ItemColorsArray in rotation.
 * ItemTemplate and ItemColorsArray are only read during that rebuild, so changing them later does
 * not restyle existing children.
 */
using System.Collections;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Collections.Generic;

namespace MobileAlert.CategorySet
{
    public class CategorySetView : FlexLayout
    {
        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(
                "ItemTemplate", typeof(DataTemplate), typeof(CategorySetView));

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public static readonly BindableProperty ItemSourceProperty =
            BindableProperty.Create("ItemSource", typeof(ICollection), typeof(CategorySetView), null, propertyChanged: ItemSourceChanged);

        public ICollection ItemSource
        {
            get => (ICollection)GetValue(ItemSourceProperty);
            set => SetValue(ItemSourceProperty, value);
        }

        /// <summary>
        /// Never set, or set to null, it is a one-colour array holding the app's MainAccentColor
        /// resource.
        /// </summary>
        public static readonly BindableProperty ItemColorsArrayProperty =
            BindableProperty.Create("ItemColorsArray", typeof(Color[]), typeof(CategorySetView), propertyChanged:
                (bindable, oldValue, newValue) => {
                    ((CategorySetView)bindable).ItemColorsArray = (Color[])newValue
                        ?? new Color[] {(Color)Application.Current.Resources["MainAccentColor"]};
                }, defaultValueCreator: bindable => new Color[] {(Color)Application.Current.Resources["MainAccentColor"]});

        public Color[] ItemColorsArray
        {
            get => (Color[])GetValue(ItemColorsArrayProperty);
            set => SetValue(ItemColorsArrayProperty, value);
        }

        /// <summary>
        /// Gives null when no template is set. The caller then casts and styles that null.
        /// </summary>
        protected virtual View CreateViewFor(object item)
        {
            if (ItemTemplate == null)
                return null;

            // The template may produce a View directly or a ViewCell. For a ViewCell, its inner
            // View is used.
            var content = ItemTemplate.CreateContent();

            var viewAsView = content as View;
            var view = (viewAsView ?? ((ViewCell)content).View);

            view.BindingContext = item;
            return view;
        }

        static void ItemSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var sView = ((CategorySetView)bindable);
            // A null collection skips the rebuild and leaves the current children in place. Every
            // element must be a Category, or the cast fails during enumeration.
            var categories = ((ICollection)newValue)?.Cast<Category>();

            int i = 0;
            if (categories != null && sView!=null)
            {
                // Clearing first makes each new ItemSource replace the old children instead of
                // appending to them.
                sView.Children.Clear();
                foreach (var category in categories.OrderBy(category => category.DisplayOrder))
                {
                    var view = sView.CreateViewFor(category);
                    ((CategoryView)view).CategoryButtonBackground.BackgroundColor = sView.ItemColorsArray[i];
                    sView.Children.Add(view);
                    i++;
                    // Wraps the colour index. With three colours, the sorted items get colours 0,
                    // 1, 2, 0, 1, and so on.
                    i = i > (sView.ItemColorsArray.Length - 1) ? 0 : i;
                }
            }
        }
    }
}
