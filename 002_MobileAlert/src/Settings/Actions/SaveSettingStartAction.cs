/*
 * IAction message holding a single key string, fixed at construction since its setter is private.
 */
using Core.Redux;

namespace MobileAlert.Settings.Actions
{
    public class SaveSettingStartAction : IAction
	{
		public string Key { get; private set; }
		public SaveSettingStartAction(string key)
		{
			Key = key;
		}
	}
}
