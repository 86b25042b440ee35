/*
 * An Image that carries a read-only IsEdited flag, fixed when the icon is constructed.
 */
using Xamarin.Forms;

namespace MobileAlert.Controls
{
    public class CircleIcon : Image
    {
        public bool IsEdited { get; private set; }

        public CircleIcon(bool isEdited)
        {
            IsEdited = isEdited;
        }
    }
}
