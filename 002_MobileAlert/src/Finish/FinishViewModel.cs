/*
 * Backs the finish screen: it exposes the location of an embedded SVG logo and commands that,
 * through the application store, clear the current incident and then return to the root page.
 */
using System.Reflection;
using System.Windows.Input;
using Core.Redux;
using MobileAlert.Common;
using Core.Ui.Base;
using Core.Navigation;
using MobileAlert.Incident;
using Xamarin.Forms;

namespace MobileAlert.Finish {
    public class FinishViewModel : BaseViewModel<IApplicationState> {
        public Assembly SvgAssembly => typeof(App).GetTypeInfo ().Assembly;
        public string HexMaLogoSvgPath => "MobileAlert.Resources.hexMA_logo.svg";
        public FinishViewModel(IStore<IApplicationState> applicationStore) : base(applicationStore) { }
        private void PopToRootAndClearIncident() {
            // The incident clear is dispatched before the pop-to-root.
            ApplicationStore.Dispatch(new ClearIncidentAction());
            ApplicationStore.Dispatch(new PopToRootAction());
        }
        /// <summary>
        /// Each read of either property builds a new Command, and both share one handler, so
        /// starting a new report and pressing back act alike.
        /// </summary>
        public ICommand NewReportCommand => new Command(PopToRootAndClearIncident);
        public override ICommand PopToRootCommand => new Command(PopToRootAndClearIncident);
    }
}
