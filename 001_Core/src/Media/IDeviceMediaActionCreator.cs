/*
 * Contract for async thunks that take a photo or pick gallery photos.
 */
using Core.Permission;
using Core.Redux;
namespace Core.Media
{
    public interface IDeviceMediaActionCreator
    {
        AsyncActionsCreator<IDeviceMediaStateContainer> TakePhotoAsync();
        AsyncActionsCreator<IDeviceMediaStateContainer> PickPhotosFromGallery();
    }
}
