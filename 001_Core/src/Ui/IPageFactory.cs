/*
 * Creates a Xamarin.Forms page from an initial state object.
 */
using Xamarin.Forms;

namespace Core.Ui
{
    public interface IPageFactory
    {
        Page CreatePage(object initialState);
    }
}
