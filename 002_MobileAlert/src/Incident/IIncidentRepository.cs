/*
 * Incident persistence: creating incidents and removing a phone number from all incidents are
 * async, creating a photo is synchronous, and each reports success as a bool.
 */
using MobileAlert.CategorySet;
using System.Threading.Tasks;

namespace MobileAlert.Incident
{
    public interface IIncidentRepository
    {
        Task<bool> CreateIncidentAsync(Incident incident);

        bool CreatePhoto(string photoPath, string photoGuid, Organization organization);

        Task<bool> DeletePhoneNumberFromAllIncidentsAsync(string phoneNumber);
    }
}
