/*
 * Contract for an action that navigates either to incident sending or to locating.
 */
using Core.Redux;
using MobileAlert.Common;

namespace MobileAlert.Navigation
{
    public interface ISendIncidentActionCreator
    {
        ActionsCreator<IApplicationState> GoToSendIncidentOrLocate();
    }
}
