/*
 * Produces asynchronous store thunks that fetch photos from the camera or the gallery and report
 * the result as media actions for DeviceMediaReducer. After GetMediaStartAction, a thunk reports
 * accepted paths with GetMediaCompleteAction or a problem with GetMediaFailedAction carrying a
 * CoreAppResources message. The gallery thunk first checks and, where needed, requests Storage and
 * Photos permissions through CrossPermissionsWrapper, dispatching permission start and complete
 * actions as it goes. Both thunks reject a file once its size in whole megabytes, from
 * GetFileSizeInMb, reaches MaxPhotoFileSizeInMb.
 */
namespace Core.Media
{
    using System;
    using System.Collections.Generic;
    using Core.Media.Actions;
    using Core.Permission;
    using Core.Redux;
    using Plugin.Media;
    using Plugin.Media.Abstractions;
    using Core.Resx;
    using PCLStorage;
    using File = System.IO.File;

    public class DeviceMediaActionCreator : IDeviceMediaActionCreator
    {
        /// <summary>
        /// Limit in whole megabytes: a file passes only while its truncated size stays below 20, so
        /// 19.9 MB passes and 20.0 MB fails.
        /// </summary>
        private const int MaxPhotoFileSizeInMb = 20;

        private readonly IPhotoPicker photoPicker;

        private CrossPermissionsWrapper CrossPermissionsWrapper { get; }

        public DeviceMediaActionCreator(IPhotoPicker photoPicker, CrossPermissionsWrapper crossPermissionsWrapper)
        {
            this.photoPicker = photoPicker ?? throw new ArgumentNullException(nameof(photoPicker));
            this.CrossPermissionsWrapper = crossPermissionsWrapper ?? throw new ArgumentNullException(nameof(crossPermissionsWrapper));
        }

        public AsyncActionsCreator<IDeviceMediaStateContainer> TakePhotoAsync()
        {
            return new AsyncActionsCreator<IDeviceMediaStateContainer>(async (dispatch, getState) =>
            {
                // The status becomes Getting before any device check, so the camera-unavailable
                // failure below replaces it.
                dispatch(new GetMediaStartAction());

                var mediaService = CrossMedia.Current;
                // All three capabilities must be reported; if any is missing, no camera call is
                // made and the failure is dispatched at once.
                if (!mediaService.IsCameraAvailable
                    || !mediaService.IsTakePhotoSupported
                    || !mediaService.IsPickPhotoSupported)
                {
                    dispatch(new GetMediaFailedAction(CoreAppResources.cameraNotAvailable));
                    return;
                }

                try
                {
                    // A fresh GUID names each photo, so repeated shots in the incidents directory
                    // do not share a file name.
                    var photoName = Guid.NewGuid().ToString();
                    var photo = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                    {
                        CompressionQuality = 80,
                        Directory = "incidents",
                        PhotoSize = PhotoSize.Small,
                        SaveToAlbum = true,
                        Name = photoName
                    });

                    if (photo == null)
                    {
                        return;
                    }

                    // The size is read from the saved file on disk, and completion carries a
                    // one-element path array tagged as Camera.
                    if (GetFileSizeInMb(photo.Path) < MaxPhotoFileSizeInMb)
                    {
                        dispatch(new GetMediaCompleteAction(new [] {photo.Path}, MediaProviderType.Camera));
                    }
                    else
                    {
                        dispatch(new GetMediaFailedAction(CoreAppResources.photoSizeExceeded));
                    }
                }
                catch (MediaPermissionException)
                {
                    // A permission refusal from the media plugin gets its own message; any other
                    // exception falls to the generic message below.
                    dispatch(new GetMediaFailedAction(CoreAppResources.takePhotoPermissionNotGranted));
                }
                catch (Exception)
                {
                    dispatch(new GetMediaFailedAction(CoreAppResources.takePhotoGenericError));
                }
            });
        }

        public AsyncActionsCreator<IDeviceMediaStateContainer> PickPhotosFromGallery()
        {
            return new AsyncActionsCreator<IDeviceMediaStateContainer>(async (dispatch, getState) =>
            {
                try
                {
                    dispatch(new GetMediaStartAction());
                    // Both entries are seeded with Unknown so the indexer reads below always find
                    // their key.
                    var statuses = new Dictionary<RequiredPermission, PermissionStatus>()
                    {
                       {RequiredPermission.Storage, PermissionStatus.Unknown},
                       {RequiredPermission.Photos, PermissionStatus.Unknown}
                    };

                    try
                    {
                        statuses[RequiredPermission.Storage] = await CrossPermissionsWrapper.CheckPermissionStatusAsync(RequiredPermission.Storage);
                        dispatch(new GetPermissionStartAction(RequiredPermission.Storage));
                        if (statuses[RequiredPermission.Storage] != PermissionStatus.Granted)
                        {
                            // The status is read again after the request because the request's own
                            // result is discarded; the re-read value is what gets reported.
                            await CrossPermissionsWrapper.RequestPermissionsAsync(RequiredPermission.Storage);
                            statuses[RequiredPermission.Storage] = await CrossPermissionsWrapper.CheckPermissionStatusAsync(RequiredPermission.Storage);
                        }

                        statuses[RequiredPermission.Photos] = await CrossPermissionsWrapper.CheckPermissionStatusAsync(RequiredPermission.Photos);
                        dispatch(new GetPermissionStartAction(RequiredPermission.Photos));
                        if (statuses[RequiredPermission.Photos] != PermissionStatus.Granted)
                        {
                            await CrossPermissionsWrapper.RequestPermissionsAsync(RequiredPermission.Photos);
                            statuses[RequiredPermission.Photos] = await CrossPermissionsWrapper.CheckPermissionStatusAsync(RequiredPermission.Photos);
                        }
                    }
                    catch (Exception e)
                    {
                        var message = "Cannot get permission. Exception occured. " + e.Message;
                        // Whichever check or request threw, the error is reported under Storage,
                        // with the original message folded into a new Exception.
                        dispatch(new GetPermissionCompleteAction(RequiredPermission.Storage, PermissionStatus.Unknown, new Exception(message), StatusName.Error));
                        // The failure stands: no success completion follows it.
                        return;
                    }

                    // Both statuses are reported as Success even when one is Denied; whether to go
                    // on is decided only by the test below.
                    dispatch(new GetPermissionCompleteAction(RequiredPermission.Storage, statuses[RequiredPermission.Storage], null, StatusName.Success));

                    dispatch(new GetPermissionCompleteAction(RequiredPermission.Photos, statuses[RequiredPermission.Photos], null, StatusName.Success));

                    // The gallery opens when at least one permission is Granted: Storage Denied
                    // with Photos Granted still continues, and only both not granted stops here.
                    if (statuses[RequiredPermission.Storage] != PermissionStatus.Granted &&
                        statuses[RequiredPermission.Photos] != PermissionStatus.Granted)
                    {
                        return;
                    }

                    var paths = await photoPicker.PickPhotosFromGalleryAsync();
                    if (paths == null)
                    {
                        return;
                    }

                    foreach (var path in paths)
                    {
                        var file = await FileSystem.Current.GetFileFromPathAsync(path);
                        // The first file that is too large or cannot be opened aborts the whole
                        // selection, so none of its paths reach the state; a null file skips only
                        // the size test.
                        if (file != null && GetFileSizeInMb(file.Path) >= MaxPhotoFileSizeInMb)
                        {
                            dispatch(new GetMediaFailedAction(CoreAppResources.photoSizeExceeded));
                            return;
                        }

                        if (!isFileAccessible(path))
                        {
                            dispatch(new GetMediaFailedAction(CoreAppResources.photoInaccessible));
                            return;
                        }
                    }

                    // Reached only after every path passed both checks; the list goes out
                    // read-only, tagged as Gallery.
                    dispatch(new GetMediaCompleteAction(paths.AsReadOnly(), MediaProviderType.Gallery));

                }
                catch (Exception e)
                {
                    // Errors outside the permission block, such as FileInfo throwing for a missing
                    // file, surface as the raw exception message.
                    dispatch(new GetMediaFailedAction(e.Message));
                }
            });
        }

        /// <summary>
        /// Integer division truncates at each step: 20,971,519 bytes gives 20,479 KB and then 19
        /// MB, while 20,971,520 bytes gives exactly 20 MB.
        /// </summary>
        private int GetFileSizeInMb(string filePath)
        {
            var fi = new System.IO.FileInfo(filePath);
            long size = fi.Length;  // in bytes
            size = size / 1024 / 1024; // in MB
            return (int)size;
        }

        private bool isFileAccessible(string filePath)
        {
            try
            {
                // Opening for reading and closing at once tests access without reading anything;
                // any exception, not only a permission one, counts as inaccessible.
                using (File.OpenRead(filePath)) { return true; }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
