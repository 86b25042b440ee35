namespace Core.Ui.Base
{
    /// <summary>
    /// Marks the page that stands at the root of the navigation.
    /// </summary>
    public interface IRootPage
    {
    }
}
