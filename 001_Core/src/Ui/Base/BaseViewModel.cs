/*
 * Base view model that links a page to a Redux-style store. It raises property-change
 * notifications for data binding and applies IsBusy updates on the UI thread. Its navigation
 * commands dispatch a go-back or pop-to-root action to the store, then dispose every subscription
 * held in Subscribtions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Core.Navigation;
using Core.Redux;
using Xamarin.Forms;

namespace Core.Ui.Base
{
    public abstract class BaseViewModel<TState> : INotifyPropertyChanged, INavigatableViewModel
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected IStore<TState> ApplicationStore;
        protected IList<IDisposable> Subscribtions = new List<IDisposable>();

        protected BaseViewModel()
        {
        }

        protected BaseViewModel(IStore<TState> applicationStore)
        {
            ApplicationStore = applicationStore ?? throw new ArgumentNullException(nameof(applicationStore));
        }

        private bool isBusy;

        public bool IsBusy
        {
            get => isBusy;
            // The backing field and the change notification are both set inside a callback queued
            // to the main thread, so reading IsBusy right after setting it can still return the
            // old value.
            set => Device.BeginInvokeOnMainThread(() =>
            {
                isBusy = value;
                OnPropertyChanged();
            });
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual ICommand GoBackCommand => new Command(() =>
        {
            ApplicationStore.Dispatch(new GoBackAction());
            CancelSubscriptions();
        });

        public virtual ICommand OnBackCallbackCommand => new Command(() =>
        {
        });

        public virtual ICommand PopToRootCommand => new Command(() =>
        {
            ApplicationStore.Dispatch(new PopToRootAction());
            CancelSubscriptions();
        });

        protected void CancelSubscriptions()
        {
            // Each entry is disposed but stays in the list.
            foreach (var item in Subscribtions)
            {
                item.Dispose();
            }
        }
    }
}
