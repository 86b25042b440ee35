/*
 * Action that carries the path of a photo to remove.
 */
using Core.Redux;

namespace Core.Media.Actions
{
    public class RemovePhotoAction : IAction
    {
        public readonly string PhotoPath;
        public RemovePhotoAction(string photoPath)
        {
            PhotoPath = photoPath;
        }
    }
}
