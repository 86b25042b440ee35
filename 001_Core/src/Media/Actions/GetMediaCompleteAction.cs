/*
 * Action reporting photos obtained from the camera or gallery: their file paths and which provider
 * type supplied them.
 */
using System.Collections.Generic;
using Core.Redux;

namespace Core.Media.Actions
{
    public class GetMediaCompleteAction : IAction
    {
        public readonly IReadOnlyCollection<string> PhotoPaths;
        public readonly MediaProviderType ProviderType;
        
        public GetMediaCompleteAction(IReadOnlyCollection<string> photoPaths, MediaProviderType providerType)
        {
            PhotoPaths = photoPaths;
            ProviderType = providerType;
        }
    }
}
