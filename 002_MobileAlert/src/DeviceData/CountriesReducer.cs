/*
 * Reducer for the country list: a SetCountriesListAction replaces the whole list with the action's
 * Countries, even a null one, and any other action leaves the list unchanged.
 */
using Core.Redux;
using System.Collections.Generic;

namespace MobileAlert.DeviceData
{
    public class CountriesReducer : IReducer<IEnumerable<Country>>
    {
        public IEnumerable<Country> Reduce(IEnumerable<Country> previousState, IAction action)
        {
            if (action is SetCountriesListAction setCountriesListAction)
            {
                return setCountriesListAction.Countries;
            }

            return previousState;
        }
    }
}
