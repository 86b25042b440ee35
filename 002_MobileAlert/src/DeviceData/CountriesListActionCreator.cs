/*
 * Builds a deferred store action that reads the country list from an injected provider and
 * dispatches it as a SetCountriesListAction.
 */
using Core.Redux;
using MobileAlert.Common;
using System;

namespace MobileAlert.DeviceData
{
    public class CountriesListActionCreator
    {
        private readonly ICountriesProvider countriesProvider;

        public CountriesListActionCreator(ICountriesProvider countriesProvider)
        {
            this.countriesProvider = countriesProvider ?? throw new ArgumentNullException(nameof(countriesProvider));
        }

        public ActionsCreator<IApplicationState> GetCountriesList()
        {
            // The provider is called only when the store runs this creator, not when
            // GetCountriesList is called; getState is not used.
            return new ActionsCreator<IApplicationState>((dispatch, getState) =>
            {
                var countiresList = countriesProvider.GetCountries();

                dispatch(new SetCountriesListAction(countiresList));
            });
        }
    }
}
