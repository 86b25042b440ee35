// Stand-in for Behaviors: a behavior that runs its actions when the named event of its element is raised.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Behaviors
{
    public interface IAction
    {
        bool Execute(object sender, object parameter);
    }

    [ContentProperty(nameof(Actions))]
    public class EventHandlerBehavior : Behavior<View>
    {
        private View associatedObject;
        private EventInfo eventInfo;
        private Delegate handler;

        /// <summary>
        /// EventName is a plain property here, read once when the behavior attaches, so a binding
        /// on it or a change after attaching has no effect, unlike the library, where it is a
        /// bindable property whose change registers the handler again.
        /// </summary>
        public string EventName { get; set; }

        public IList<IAction> Actions { get; } = new List<IAction>();

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            associatedObject = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;

            eventInfo = bindable.GetType().GetRuntimeEvent(EventName)
                        ?? throw new ArgumentException($"{bindable.GetType().Name} has no event {EventName}.");
            var method = typeof(EventHandlerBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent));
            handler = method.CreateDelegate(eventInfo.EventHandlerType, this);
            eventInfo.AddEventHandler(bindable, handler);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            eventInfo?.RemoveEventHandler(bindable, handler);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            associatedObject = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = associatedObject.BindingContext;
            foreach (var action in Actions)
            {
                if (action is BindableObject bindableAction)
                {
                    bindableAction.BindingContext = BindingContext;
                }
            }
        }

        private void OnEvent(object sender, object eventArgs)
        {
            foreach (var action in Actions)
            {
                action.Execute(sender, eventArgs);
            }
        }
    }

    public class InvokeCommandAction : BindableObject, IAction
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(InvokeCommandAction));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(InvokeCommandAction));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public bool Execute(object sender, object parameter)
        {
            var argument = CommandParameter ?? parameter;
            if (Command == null || !Command.CanExecute(argument))
            {
                return false;
            }

            Command.Execute(argument);
            return true;
        }
    }
}
