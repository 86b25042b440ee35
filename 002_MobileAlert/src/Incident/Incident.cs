/*
 * A report whose values are all given once to the constructor; the private setters are not used
 * anywhere else in this code.
 */
using Core.Location;
using MobileAlert.CategorySet;

namespace MobileAlert.Incident
{
    /// <summary>
    /// One report as it is sent to the backend; one is sent per photo. The repository's
    /// serializer gives it camel-case names.
    /// </summary>
    public class Incident
    {
        public GeoLocation Location { get; private set; }

        public string Comment { get; private set; }

        /// <summary>
        /// A single photo path, where IncidentState keeps a list of them.
        /// </summary>
        public string PhotoPath { get; private set; }

        public Category Category { get; private set; }

        public string RuntimePlatform { get; private set; }

        public string Idiom { get; private set; }

        public string Email { get; private set; }

        public string PhoneNumber { get; private set; }

        /// <summary>
        /// UrlRepository picks the incidents endpoint from an organization like this one.
        /// </summary>
        public Organization Organization { get; private set; }

        public Incident(GeoLocation location, string comment, string photoPath, Category category, string runtimePlatform,
            string idiom, string email, string phoneNumber, Organization organization)
        {
            Location = location;
            Comment = comment;
            PhotoPath = photoPath;
            Category = category;
            RuntimePlatform = runtimePlatform;
            Idiom = idiom;
            Email = email;
            PhoneNumber = phoneNumber;
            Organization = organization;
        }
    }
}
