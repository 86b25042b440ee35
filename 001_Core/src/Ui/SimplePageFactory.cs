/*
 * Builds a page of one fixed type from the SimpleInjector container and, when a view model type is
 * given, sets that view model as the page's BindingContext. The view model is taken from the
 * container only once per factory and cached, so every page this factory creates shares the same
 * instance.
 */
using System;
using System.Collections.Generic;
using Core.Ui.Base;
using SimpleInjector;
using Xamarin.Forms;

namespace Core.Ui
{
    public class SimplePageFactory<TState> : IPageFactory
    {
        private readonly Container container;
        private readonly Type pageType;
        private readonly Type viewModelType;
        private readonly Dictionary<Type, BaseViewModel<TState>> cachedViewModelsDictionary;

        public SimplePageFactory(Container container, Type pageType, Type viewModelType)
        {
            this.container = container ?? throw new ArgumentNullException(nameof(container));
            this.pageType = pageType ?? throw new ArgumentNullException(nameof(pageType));
            this.viewModelType = viewModelType;
            cachedViewModelsDictionary = new Dictionary<Type, BaseViewModel<TState>>();
        }

        public Page CreatePage(object initialState)
        {
            var page = (Page)container.GetInstance(pageType);

            // With a null view model type the page is returned without a binding context. The
            // dictionary key is always viewModelType, so it holds at most one entry. The cast
            // throws if the resolved type does not derive from BaseViewModel<TState>.
            if (viewModelType != null)
            {
                if (!cachedViewModelsDictionary.ContainsKey(viewModelType))
                {
                    cachedViewModelsDictionary.Add(viewModelType, (BaseViewModel<TState>)container.GetInstance(viewModelType));
                }

                page.BindingContext = cachedViewModelsDictionary[viewModelType];
            }

            return page;
        }
    }
}
