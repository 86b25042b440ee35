namespace Core.Redux
{
    /// <summary>
    /// Marker of every action that the store dispatches.
    /// </summary>
    public interface IAction
    {
    }
}
