/*
 * Contract for the async action that deletes a given phone number.
 */
using Core.Redux;
using MobileAlert.Common;

namespace MobileAlert.Incident
{
    public interface IDeletePhoneNumberActionCreator
    {
        AsyncActionsCreator<IApplicationState> DeletePhoneNumber(string phoneNumber);
    }
}
