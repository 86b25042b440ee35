/*
 * Builds one process-wide SimpleInjector container the first time Instance is used. It creates
 * every slice reducer, combines them in ApplicationReducer, wraps its Reduce in a delegate, and
 * creates a single store from the initial state with no middleware. That one store is registered
 * under the full state interface and several narrower container interfaces. Platform services come
 * from Xamarin DependencyService, and the web-backed services share one HttpClient and URL
 * repository. The constructor then registers action creators, the page factories and the
 * navigation service, and finally verifies the container.
 */
using MobileAlert.Incident;
using MobileAlert.Settings;
using MobileAlert.Navigation;
using MobileAlert.Main;
using MobileAlert.Info;
using MobileAlert.Web;
using MobileAlert.Common;
using MobileAlert.CategorySet;
using MobileAlert.DeviceData;
using MobileAlert.PrivateConfiguration;
using Xamarin.Forms;
using Newtonsoft.Json;
using Core.Notification;
using MobileAlert.Error;
using Core.Redux;
using Core.Location;
using Core.Permission;
using Core.Connectivity;
using Core.Navigation;
using Core.Util;
using Core.Ui;
using Core.DeviceInfo;
using SimpleInjector;
using System.Collections.Generic;
using System.Net.Http;
using MobileAlert.Maps;
using MobileAlert.CategorySetPrivacyPolicy.Store;
using Core.Media;

namespace MobileAlert.Config
{
	public class IOCContainer
	{
		/// <summary>
		/// The static initializer runs the private constructor once, on first access to the type.
		/// If anything in it throws, including Verify, the exception surfaces as a
		/// TypeInitializationException, and the type cannot be used for the rest of the process.
		/// </summary>
		private static IOCContainer instance = new IOCContainer();
		/// <summary>
		/// Exposed publicly so callers and page factories resolve from this one configured
		/// container.
		/// </summary>
		public readonly SimpleInjector.Container container;
		public static IOCContainer Instance { get {return instance;} }

		private IOCContainer ()
		{
			container = new Container();

			// This single HttpClient is shared by the category set metadata provider and the
			// incident repository.
			HttpClient httpClient = new HttpClient();
			JsonSerializer jsonSerializer = new JsonSerializer();
			// With camel-case names, a property such as PostIncident is written as "postIncident".
			// This serializer is passed only to IncidentRepository.
			jsonSerializer.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();

			var locationReducer = new LocationReducer();
			// The culture and countries reducers are not given to ApplicationReducer directly.
			// DeviceDataReducer receives them and uses them for its slice.
			var deviceCultureReducer = new DeviceCultureReducer ();
			var countriesReducer = new CountriesReducer ();
			var permissionReducer = new PermissionReducer ();
			var settingsReducer = new SettingsReducer();
			NavigationReducer navigationReducer = new NavigationReducer ();
			IncidentReducer incidentReducer = new IncidentReducer ();
			var tokenStoreReducer = new TokenStoreReducer ();
			var deviceDataReducer = new DeviceDataReducer (deviceCultureReducer, countriesReducer);
			var categorySetPrivacyPolicyReducer = new CategorySetPrivacyPolicyReducer();
			var errorReducer = new ErrorReducer ();
			var categorySetMetadataReducer = new CategorySetMetadataReducer ();
			NotificationReducer notificationReducer = new NotificationReducer ();
			Core.Connectivity.ConnectivityReducer connectivityReducer = new ConnectivityReducer ();
			var deviceMediaReducer = new DeviceMediaReducer ();

			var applicationReducer = new ApplicationReducer (
				settingsReducer,
				navigationReducer,
				incidentReducer,
				deviceDataReducer,
				tokenStoreReducer,
				categorySetMetadataReducer,
				notificationReducer,
				permissionReducer,
				locationReducer,
				connectivityReducer,	
				deviceMediaReducer,
				categorySetPrivacyPolicyReducer);

			// Store takes the delegate form of Reduce, and the same delegate is also registered
			// for consumers that ask for Reducer<IApplicationState>.
			Reducer<IApplicationState> reducerDelegate = new Reducer<IApplicationState>(applicationReducer.Reduce);

			container.Register<IReducer<IApplicationState>>(() => {
				return applicationReducer;
			}, Lifestyle.Singleton);

			// No lifestyle is given, so SimpleInjector treats this as transient, but the lambda
			// returns the same captured delegate every time.
			container.Register<Core.Redux.Reducer<IApplicationState>> (() => {
				return reducerDelegate;
			});

			// The store is built here, outside the container, so every registration below can
			// return this exact instance.
			ApplicationState state = ApplicationState.GetInitialState ();
			IStore<IApplicationState> store = new Core.Redux.Store<IApplicationState> (reducerDelegate, state, new Middleware<IApplicationState>[]{ });

			// All six store registrations return the one store object. A dispatch made through any
			// of them changes the state that all the others observe.
			container.Register<IStore<IApplicationState>> (() => { return store; }, Lifestyle.Singleton);
			container.Register<IStore<Core.Notification.INotificationStateContainer>> (() => { return store; }, Lifestyle.Singleton);
			container.Register<IStore<MobileAlert.CategorySet.ICategorySetMetadataStateContainer>> (() => { return store; }, Lifestyle.Singleton);
			container.Register<IStore<Core.Location.ILocationStateContainer>> (() => { return store; }, Lifestyle.Singleton);
			container.Register<IStore<Core.Media.IDeviceMediaStateContainer>> (() => { return store; }, Lifestyle.Singleton);
			container.Register<IStore<Core.Connectivity.IConnectivityStateContainer>>(() => { return store; }, Lifestyle.Singleton);

			// The provider is built on first resolution, which Verify triggers, and reads the
			// embedded countries resource named here.
			container.Register<DeviceData.ICountriesProvider>(() => { 
				return new DeviceData.XmlCountriesProvider("MobileAlert.Resources.countries.xml");
			}, Lifestyle.Singleton);

			PhotoLocationProvider photoLocationProvider = new Core.Location.PhotoLocationProvider ();
			// Type-to-type registrations let SimpleInjector build the implementation and inject
			// its constructor dependencies from this container.
			container.Register<IDeviceInfoProvider, DeviceInfoProvider> (Lifestyle.Singleton);
			container.Register<IPhotoLocationProvider> (() => {
				return photoLocationProvider;
			}, Lifestyle.Singleton);

			container.Register<DeviceData.ICultureInfoProvider, DeviceData.DeviceCultureInfoProvider>(Lifestyle.Singleton);
			container.Register<INotificationService, NotificationService> (Lifestyle.Singleton);
			container.Register<Core.Toasts.IToastMessagesService, Core.Toasts.ToastMessagesService> (Lifestyle.Singleton);

			// Each platform service is fetched from DependencyService when it is first resolved
			// and then cached as a singleton.
			container.Register<IAppLifecycle>(()=>
				DependencyService.Get<IAppLifecycle>(), 
			Lifestyle.Singleton);

			container.Register<IPhotoPicker>(()=>
				DependencyService.Get<IPhotoPicker>(), 
			Lifestyle.Singleton);

			container.Register<IDeviceLocationSettings>(()=>
				DependencyService.Get<IDeviceLocationSettings>(), 
			Lifestyle.Singleton);

			container.Register<IAlertService>(()=>
				DependencyService.Get<IAlertService>(), 
			Lifestyle.Singleton);

			container.Register<INativeCultureInfoProvider>(()=>
				DependencyService.Get<INativeCultureInfoProvider>(),
			Lifestyle.Singleton);

			container.Register<IDeviceLocationProvider, DeviceLocationProvider> (Lifestyle.Singleton);

			// Unlike the registrations above, this DependencyService lookup runs immediately
			// during construction, and its result is passed straight into IncidentRepository.
			var ezCompress = DependencyService.Get<EZCompress1.Plugin.Abstractions.IEZCompress1>();

			container.Register<Core.Permission.CrossPermissionsWrapper>(Lifestyle.Singleton);
			container.Register<MobileAlert.CategorySet.RemoveDemoCategorySetMetadataProvider>(Lifestyle.Singleton);

			// The backend base address comes from the Common resources. One UrlRepository instance
			// serves both the registration and the two web services below.
			string backendEndpoint = Resx.Common.productionBackendEndpoint;
			UrlRepository urlRepository = new UrlRepository(backendEndpoint);
			container.Register<MobileAlert.Common.IUrlRepository>(() => {
				return urlRepository;
			}, Lifestyle.Singleton);

			// The metadata provider and the incident repository share the HttpClient and
			// UrlRepository created above.
			container.Register<MobileAlert.CategorySet.ICategorySetMetadataProvider>(() => {
				return new WebCategorySetMetadataProvider(httpClient, urlRepository);
			}, Lifestyle.Singleton);

			container.Register<IIncidentRepository>(()=> {
				return new IncidentRepository(httpClient, urlRepository, jsonSerializer, ezCompress);
			}, Lifestyle.Singleton);

			container.Register<ISettingsRepository, SettingsRepository> (Lifestyle.Singleton);
			container.Register<ICheckPermissionActionCreator, CheckPermissionActionCreator> (Lifestyle.Singleton);
			container.Register<DeviceData.CountriesListActionCreator> (Lifestyle.Singleton);
			container.Register<DeviceData.DeviceCultureInfoActionCreator> (Lifestyle.Singleton);

			container.Register<ISettingsActionCreator, SettingsActionCreator> (Lifestyle.Singleton);
			container.Register<IGetDeviceLocationActionCreator, GetDeviceLocationActionCreator> (Lifestyle.Singleton);
			container.Register<IDeviceMediaActionCreator, DeviceMediaActionCreator> (Lifestyle.Singleton);
			container.Register<MobileAlert.CategorySet.ICategorySetMetadataActionCreator, CategorySetMetadataActionCreator> (Lifestyle.Singleton);
			container.Register<ISendIncidentActionCreator, SendIncidentActionCreator> (Lifestyle.Singleton);
			container.Register<IPostIncidentActionCreator, WebPostIncidentActionCreator> (Lifestyle.Singleton);
			container.Register<IDeletePhoneNumberActionCreator, DeletePhoneNumberActionCreator> (Lifestyle.Singleton);
			container.Register<INotificationActionCreator, NotificationActionCreator> (Lifestyle.Singleton);
			container.Register<IConnectivityActionCreator, ConnectivityActionCreator> (Lifestyle.Singleton);
			container.Register<IAppLifecycleActionCreator, AppLifecycleActionCreator> (Lifestyle.Singleton);
			// Requests for ITimer get the location timer.
			container.Register<ITimer, MobileAlert.Locations.LocationTimer> (Lifestyle.Singleton);

			container.Register<Bootstrapper> (Lifestyle.Singleton);

			// Keys are PageName enum names turned into strings. The web and category-set
			// privacy-policy factories take the store directly, while the others receive the
			// container. The settings page factory is typed to ISettingsStateContainer.
			var pageFactories = new Dictionary<string, IPageFactory> () {
				{ PageName.MainPage.ToString(), new MainPageFactory (this.container) },
				{ PageName.InfoPage.ToString(), new SimplePageFactory<IApplicationState> (this.container, typeof(InfoPage), typeof(InfoViewModel)) },
				{ PageName.WebPage.ToString(), new WebPageFactory (store) },
				{ PageName.SettingsPage.ToString(), new SimplePageFactory<ISettingsStateContainer> (this.container, typeof (Settings.SettingsPage), typeof (SettingsViewModel)) },
				{ PageName.SendIncidentPage.ToString(), new SimplePageFactory<IApplicationState> (this.container, typeof (SendIncidentPage), typeof (SendIncidentViewModel)) },
				{ PageName.LocateOnMapPage.ToString(), new SimplePageFactory<IApplicationState> (this.container, typeof (LocateOnMapPage), typeof (LocateOnMapViewModel)) },
				{ PageName.ChooseCountryPage.ToString(), new SimplePageFactory<IApplicationState> (this.container, typeof (ChooseCountryPage), typeof (ChooseCountryViewModel)) },
				{ PageName.EulaPage.ToString(), new SimplePageFactory<IApplicationState> (this.container, typeof (MobileAlert.Eula.EulaPage), typeof (MobileAlert.Eula.EulaViewModel)) },
				{ PageName.FinishPage.ToString(), new SimplePageFactory<IApplicationState> (this.container, typeof (Finish.FinishPage), typeof (Finish.FinishViewModel)) },
				{ PageName.KeepMeInformedPage.ToString(), new SimplePageFactory<IApplicationState> (this.container, typeof (MobileAlert.Settings.KeepMeInformedSettingsView), typeof (MobileAlert.Settings.KeepMeInformedSettingsViewModel)) },
				{ PageName.PrivateConfiguration.ToString(), new SimplePageFactory<IApplicationState> (this.container, typeof (MobileAlert.PrivateConfiguration.PrivateConfiguration), typeof(MobileAlert.PrivateConfiguration.PrivateConfigurationModel)) },
				{ PageName.AddNewTokenPage.ToString(), new SimplePageFactory<IApplicationState> (this.container, typeof (MobileAlert.PrivateConfiguration.AddNewTokenPage.AddNewTokenPage), typeof(MobileAlert.PrivateConfiguration.AddNewTokenPage.AddNewTokenPageViewModel)) },
				{ PageName.CategorySetPrivacyPolicy.ToString(), new MobileAlert.CategorySetPrivacyPolicy.Page.CategorySetPrivacyPolicyPageFactory (store) },
			};
			// Page transitions are animated only when running on iOS.
			bool isAnimated = Device.RuntimePlatform == Device.iOS;
			container.Register<INavigationService> (() => {
				return new NavigationService (pageFactories, store, isAnimated);
			}, Lifestyle.Singleton);
			
			// Verify builds every registration once to catch configuration errors. Singletons,
			// including DependencyService lookups, are therefore created here, and the container
			// accepts no more registrations after this call.
			container.Verify ();
		}
	}

}
