/*
 * Lets a binding move keyboard focus into an Entry: the behavior keeps the Entry it is attached to
 * and calls Focus on it when the two-way IsFocused value turns true. Setting it false does
 * nothing.
 */
using Core.Navigation;
using Xamarin.Forms;

namespace MobileAlert.Behaviors
{
    public class FocusBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty IsFocusedProperty =
            BindableProperty.Create("IsFocused", typeof(bool), typeof(FocusBehavior), false, propertyChanged: OnIsFocusedChanged, defaultBindingMode:BindingMode.TwoWay);

        private Entry _entry;

        public bool IsFocused
        {
            get { return (bool)GetValue(IsFocusedProperty); }
            set { SetValue(IsFocusedProperty, value); }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            _entry = bindable;
        }

        private static void OnIsFocusedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var focusBehavior = bindable as FocusBehavior;
            bool focus = (bool)newValue; 

            // This runs only on a value change, so a second true needs a false in between; before
            // attachment _entry is null and nothing happens.
            if (focus && focusBehavior?._entry != null)
            {
                focusBehavior._entry.Focus();
            }

        }
    }
}
