/*
 * Status values for async operations. Numbers are set explicitly, so new members can be added
 * without shifting others; Empty is 0, the default.
 */
namespace Core.Redux
{
    public enum StatusName
    {
        Empty = 0,
        Setting = 1,
        ReadFromSettings = 2,
        Timeout = 3,
        Getting = 4,
        Error = 5,
        Success = 6,
        Undefined = 7,
        LocationOutOfAreaOfInterest = 8,
        SuccessButOutdated = 9,
        Deleting = 10,
        TurnedOff = 11,
        NoOp = 12,
        Refreshed = 13
    }
}
