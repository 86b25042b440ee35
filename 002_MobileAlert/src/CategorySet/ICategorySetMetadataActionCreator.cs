/*
 * Contract for building the async action that loads category-set metadata.
 */
using Core.Redux;
using MobileAlert.Common;

namespace MobileAlert.CategorySet
{
    public interface ICategorySetMetadataActionCreator
    {
        AsyncActionsCreator<IApplicationState> GetMetadata();
    }
}
