/*
 * Loads the country list from an XML resource embedded in the assembly that holds App, and caches
 * it. The constructor only stores the resource name; the resource is read on the first
 * GetCountries call, and later calls reuse the result.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace MobileAlert.DeviceData
{
    public class XmlCountriesProvider : ICountriesProvider
    {
        private List<Country> listOfCountries;
        private string xmlPath;

        public XmlCountriesProvider(string xmlPath)
        {
            this.xmlPath = xmlPath;
        }

        public IEnumerable<Country> GetCountries()
        {
            // Lazy load: the first call deserializes and stores the list, and later calls return
            // that same list instance.
            if (listOfCountries == null)
            {
                listOfCountries = ReadCountriesFromXml();
            }
            return listOfCountries;
        }

        private List<Country> ReadCountriesFromXml()
        {
            var assembly = typeof(App).GetTypeInfo().Assembly;
            Stream stream = assembly.GetManifestResourceStream(xmlPath);
            List<Country> countriesList = new List<Country>();

            // A missing resource yields an empty list, which is cached like any other result, so
            // the resource is not looked up again.
            if (stream != null)
            {
                using (var reader = new StreamReader(stream))
                {
                    var serializer = new XmlSerializer(typeof(List<Country>));
                    countriesList = (List<Country>)serializer.Deserialize(reader);
                }
            }
            return countriesList;
        }
    }
}
