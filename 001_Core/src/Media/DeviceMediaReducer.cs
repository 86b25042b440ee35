/*
 * Folds media actions into a new DeviceMediaState built with Builder, leaving the previous state
 * object unchanged. A completed request merges new paths into the collection and clears any error;
 * a failure keeps the collection and records the message; a start only marks Getting. A finished
 * send resets everything to Empty, and a removal filters out one path without touching the status.
 * Any other action returns the previous state itself.
 */
namespace Core.Media
{
    using System.Collections.Generic;
    using Redux;
    using System.Linq;
    using Actions;
    using BuilderImmutableObject;
    
    public class DeviceMediaReducer : IReducer<DeviceMediaState>
    {
        public DeviceMediaState Reduce(DeviceMediaState previousState, IAction action)
        {
            if (action is GetMediaCompleteAction getMediaCompleteAction)
            {
                // Except is a set operation, so repeats inside the incoming paths collapse too:
                // held [a] with incoming [a, b, b] yields [a, b].
                var newCollection = previousState.MediaCollection.ToList();
                // Entries already held keep their provider type; only paths not held yet are added
                // with the new one.
                getMediaCompleteAction.PhotoPaths
                    .Except(previousState.MediaCollection.Select(media => media.Path))
                    .ToList()
                    .ForEach(path => newCollection.Add(new DeviceMediaInfo(path, getMediaCompleteAction.ProviderType)));

                return Builder.Set(previousState, v => v.MediaCollection, newCollection.AsReadOnly())
                      .Set(v => v.StatusName, StatusName.Success)
                      .Set(v => v.ErrorMessage, null)
                      .Build();
            }

            if (action is GetMediaFailedAction getMediaFailedAction)
            {
                return Builder.Set(previousState, v => v.StatusName, StatusName.Error)
                              .Set(v => v.ErrorMessage, getMediaFailedAction.ErrorMessage)
                              .Build();
            }

            if (action is GetMediaStartAction)
            {
                // ErrorMessage is left as it was, so an earlier error stays in state until a
                // completion or a send clears it.
                return Builder.Set(previousState, v => v.StatusName, StatusName.Getting)
                              .Build();
            }

            if (action is MediaSendCompleteAction)
            {
                return Builder.Set(previousState, v => v.StatusName, StatusName.Empty)
                              .Set(v => v.MediaCollection, (new List<DeviceMediaInfo>()).AsReadOnly())
                              .Set(v => v.ErrorMessage, null)
                              .Build();
            }

            if (action is RemovePhotoAction removePhotoAction)
            {
                // Matching is by exact path; a path not held yields a new collection with the same
                // entries.
                var newCollection = previousState.MediaCollection
                    .Where(media => media.Path != removePhotoAction.PhotoPath).ToList();

                return Builder.Set(previousState, v => v.MediaCollection, newCollection.AsReadOnly())
                    .Build();
            }

            return previousState;
        }
    }
}
