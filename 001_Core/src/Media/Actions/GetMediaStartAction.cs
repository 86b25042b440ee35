/*
 * Marker action with no data for the start of getting media.
 */
using Core.Redux;

namespace Core.Media.Actions
{
    public class GetMediaStartAction : IAction
    {
    }
}
