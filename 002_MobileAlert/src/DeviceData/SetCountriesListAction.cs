/*
 * Action carrying a country list that CountriesReducer stores as it is, replacing the previous
 * list.
 */
using Core.Redux;
using System.Collections.Generic;

namespace MobileAlert.DeviceData
{
    public class SetCountriesListAction : IAction
    {
        public IEnumerable<Country> Countries { get; private set; }

        public SetCountriesListAction(IEnumerable<Country> countries)
        {
            Countries = countries;
        }
    }
}
