/*
 * Marker action with no data signalling that sending media finished.
 */
using Core.Redux;

namespace Core.Media.Actions
{
    public class MediaSendCompleteAction : IAction
    {
    }
}
