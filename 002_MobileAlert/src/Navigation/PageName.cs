/*
 * Names the app's pages; the page model turns these values into strings with ToString, so renaming
 * a member changes the navigation key.
 */
namespace MobileAlert.Navigation
{
    public enum PageName
    {
        InfoPage,
        WebPage,
        SettingsPage,
        SendIncidentPage,
        LocateOnMapPage,
        ChooseCountryPage,
        EulaPage,
        FinishPage,
        MainPage,
        PrivateConfiguration,
        KeepMeInformedPage,
        AddNewTokenPage,
        CategorySetPrivacyPolicy
    }
}
