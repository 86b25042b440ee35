/*
 * IAction message carrying one setting key, assigned only by its constructor; null is not
 * rejected.
 */
using Core.Redux;

namespace MobileAlert.Settings.Actions
{
    public class ReadSettingStartAction : IAction
	{
		public string Key { get; private set; }
		public ReadSettingStartAction(string key)
		{
			Key = key;
		}
	}
}
