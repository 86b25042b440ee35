/*
 * Defines the app's single combined state and the root reducer that produces it. IApplicationState
 * joins many per-feature container interfaces, so code written against any one of them can be
 * handed the whole state. ApplicationReducer holds one reducer per slice. For each action it
 * passes every slice of the previous state, with that same action, to the slice's reducer, and
 * collects the results into a new ApplicationState. GetInitialState supplies the value the store
 * starts from, and SendingItem pairs a key and a typed value with a status.
 */
using Core.Location;
using Core.Navigation;
using Core.Redux;
using Core.Connectivity;
using MobileAlert.CategorySet;
using MobileAlert.Eula;
using MobileAlert.Incident;
using MobileAlert.Settings;
using System.Collections.Generic;
using System.Collections.Immutable;
using Core.Permission;
using MobileAlert.DeviceData;
using MobileAlert.PrivateConfiguration;
using MobileAlert.CategorySetPrivacyPolicy.Store;
using Core.Notification;
using Core.Media;

namespace MobileAlert.Common
{
	/// <summary>
	/// Because this interface inherits every slice container, an IApplicationState instance can be
	/// used wherever a narrower container type is expected. The IOC setup relies on this to
	/// register the same store under several of these interfaces.
	/// </summary>
	public interface IApplicationState : ISettingsStateContainer 
		, IIncidentStateContainer 
		, ILocationStateContainer
		, INavigationStateContainer
		, IPermissionStateContainer
		, ICategorySetMetadataStateContainer
		, INotificationStateContainer
		, IPrivateConfigurationStoreStateContainer	
		, IDeviceDataStateContainer
		, ICategorySetPrivacyPolicyStateContainer
		, IConnectivityStateContainer
		, IDeviceMediaStateContainer
	{

	}

	public class ApplicationReducer : IReducer<IApplicationState>
	{
		private readonly IReducer<SettingsState> settingsReducer;
		private readonly IReducer<NavigationState> navigationReducer;
		private readonly IReducer<Core.Redux.AsyncOperationState<IncidentState>> incidentReducer;
		private readonly IReducer<DeviceDataState> deviceDataReducer;
		/// <summary>
		/// Despite its name, this reducer owns the PrivateConfigurationStoreState slice.
		/// </summary>
		private readonly IReducer<PrivateConfigurationStoreState> tokenStoreReducer;
		private readonly IReducer<Core.Redux.AsyncOperationState<MobileAlert.CategorySet.CategorySetMetadata>> categorySetMetadataReducer;
		private readonly IReducer<NotificationState> notificationReducer;
		/// <summary>
		/// The permission slice is an immutable dictionary with one async status per required
		/// permission, so the reducer must return a new dictionary rather than editing the previous
		/// one.
		/// </summary>
		private readonly IReducer<IImmutableDictionary< RequiredPermission, Core.Redux.AsyncOperationState< PermissionStatus > >> permissionReducer;
		private readonly IReducer<Core.Redux.AsyncOperationState<GeoLocation>> locationReducer;
		private readonly IReducer<Core.Connectivity.ConnectivityState> connectivityReducer;
		private readonly IReducer<Core.Media.DeviceMediaState> deviceMediaReducer;
		private readonly IReducer<CategorySetPrivacyPolicyStoreState> categorySetPrivacyPolicyReducer;

		public ApplicationReducer (
			IReducer<SettingsState> settingsReducer,
			IReducer<NavigationState> navigationReducer,
			IReducer<Core.Redux.AsyncOperationState<IncidentState>> incidentReducer,
			IReducer<DeviceDataState> deviceDataReducer,
			IReducer<PrivateConfigurationStoreState> tokenStoreReducer,
			IReducer<Core.Redux.AsyncOperationState<MobileAlert.CategorySet.CategorySetMetadata>> categorySetMetadataReducer,
			IReducer<NotificationState> notificationReducer,
			IReducer< IImmutableDictionary< RequiredPermission, Core.Redux.AsyncOperationState<PermissionStatus> > > permissionReducer,
			IReducer<Core.Redux.AsyncOperationState<GeoLocation>> locationReducer,
			IReducer<Core.Connectivity.ConnectivityState> connectivityReducer,
			IReducer<Core.Media.DeviceMediaState> deviceMediaReducer,
			IReducer<CategorySetPrivacyPolicyStoreState> categorySetPrivacyPolicyReducer
		)
		{
			this.settingsReducer = settingsReducer;
			this.navigationReducer = navigationReducer;
			this.incidentReducer = incidentReducer;
			this.deviceDataReducer = deviceDataReducer;
			this.tokenStoreReducer = tokenStoreReducer;
			this.categorySetMetadataReducer = categorySetMetadataReducer;
			this.notificationReducer = notificationReducer;
			this.permissionReducer = permissionReducer;
			this.locationReducer = locationReducer;
			this.connectivityReducer = connectivityReducer;
			this.deviceMediaReducer = deviceMediaReducer;
			this.categorySetPrivacyPolicyReducer = categorySetPrivacyPolicyReducer;
		}

		/// <summary>
		/// Every slice reducer runs on every action, including actions it ignores, and the result
		/// is always a new ApplicationState, so the root reference changes even when no slice does.
		/// previousState must not be null, because each argument reads one of its properties.
		/// Arguments are evaluated in the order written, so navigation is reduced first and device
		/// media last, but no slice sees another slice's new value.
		/// </summary>
		public IApplicationState Reduce (IApplicationState previousState, IAction action)
		{
			return new ApplicationState (
				
				navigationState: this.navigationReducer.Reduce (previousState.NavigationState, action),
				incidentState: this.incidentReducer.Reduce (previousState.IncidentState, action),
				settingsState: this.settingsReducer.Reduce (previousState.SettingsState, action), 
				deviceDataState: this.deviceDataReducer.Reduce (previousState.DeviceDataState, action),
				privateConfigurationStoreState: this.tokenStoreReducer.Reduce (previousState.PrivateConfigurationStoreState, action),
				categorySetPrivacyPolicyStoreState: this.categorySetPrivacyPolicyReducer.Reduce (previousState.CategorySetPrivacyPolicyStoreState, action),
				categoriesSetMetadata: this.categorySetMetadataReducer.Reduce(previousState.CategoriesSetMetadata, action),
				notificationState: this.notificationReducer.Reduce(previousState.NotificationState, action),
				permissionState: this.permissionReducer.Reduce(previousState.PermissionState, action),
				locationState: this.locationReducer.Reduce (previousState.LocationState, action),
				connectivityState: this.connectivityReducer.Reduce (previousState.ConnectivityState, action),
				deviceMediaState: this.deviceMediaReducer.Reduce (previousState.DeviceMediaState, action)
			);
		}
	}

	/// <summary>
	/// Every property has a private setter and is assigned only by the constructor, so a state
	/// object is never re-pointed after it is built, and changes come only from Reduce creating a
	/// new instance.
	/// </summary>
	public class ApplicationState : IApplicationState
	{
		public Core.Redux.AsyncOperationState<GeoLocation> LocationState { get; private set; }
		public NavigationState NavigationState { get; private set; }
		public Core.Connectivity.ConnectivityState ConnectivityState { get; private set; }
		public Core.Redux.AsyncOperationState<IncidentState> IncidentState { get; private set; }
		public SettingsState SettingsState { get; private set; }
		public DeviceDataState DeviceDataState { get; private set; }
		public PrivateConfigurationStoreState PrivateConfigurationStoreState { get; private set; }
		public CategorySetPrivacyPolicyStoreState CategorySetPrivacyPolicyStoreState { get; private set; }
		public Core.Redux.AsyncOperationState<MobileAlert.CategorySet.CategorySetMetadata> CategoriesSetMetadata { get; private set; }
		public NotificationState NotificationState { get; private set; }
		public Core.Media.DeviceMediaState DeviceMediaState { get; private set; }
		public IImmutableDictionary< RequiredPermission, Core.Redux.AsyncOperationState< PermissionStatus >> PermissionState { get; private set; }

		/// <summary>
		/// Leaves every slice null. Passing a state built this way to Reduce hands null to every
		/// slice reducer.
		/// </summary>
		[System.Obsolete]
		public ApplicationState ()
		{
		}
			
		/// <summary>
		/// Assigns slices exactly as given, with no null checks. GetInitialState passes null for
		/// navigationState.
		/// </summary>
		public ApplicationState ( 
			NavigationState navigationState,
			Core.Redux.AsyncOperationState<IncidentState> incidentState,
			SettingsState settingsState,
			DeviceDataState deviceDataState,
			PrivateConfigurationStoreState privateConfigurationStoreState,
			CategorySetPrivacyPolicyStoreState categorySetPrivacyPolicyStoreState,
			Core.Redux.AsyncOperationState<MobileAlert.CategorySet.CategorySetMetadata> categoriesSetMetadata,
			NotificationState notificationState,
			IImmutableDictionary< RequiredPermission, Core.Redux.AsyncOperationState< PermissionStatus > > permissionState,
			Core.Redux.AsyncOperationState<GeoLocation> locationState,
			Core.Connectivity.ConnectivityState connectivityState,
			Core.Media.DeviceMediaState deviceMediaState
		)
		{
			this.NavigationState = navigationState;
			this.IncidentState = incidentState;
			this.SettingsState = settingsState;
			this.DeviceDataState = deviceDataState;
			this.PrivateConfigurationStoreState = privateConfigurationStoreState;
			this.CategorySetPrivacyPolicyStoreState = categorySetPrivacyPolicyStoreState;
			this.CategoriesSetMetadata = categoriesSetMetadata;
			this.NotificationState = notificationState;
			this.PermissionState = permissionState;
			this.LocationState = locationState;
			this.ConnectivityState = connectivityState;
			this.DeviceMediaState = deviceMediaState;
		}

		/// <summary>
		/// Builds the starting state. Most slices begin as Empty with null data, and slice
		/// reducers must cope with those nulls.
		/// </summary>
		public static ApplicationState GetInitialState ()
		{		
			// Six settings start as null with status Empty. Only the integer setting is built,
			// with (false, false, 0).
			var settingsState = new SettingsState (
				(Setting<bool>) null,
				(Setting<bool>) null,
				(Setting<string>) null,
				(Setting<string>) null,
				(Setting<string>) null,
				(Setting<EulaState>) null,
				StatusName.Empty,
				new Setting<int> (false, false, 0));

			// Location starts Empty with no coordinates, unlike incident state, whose wrapper
			// holds a real object.
			var locationState = new Core.Redux.AsyncOperationState<GeoLocation> (StatusName.Empty, null);

			// All three required permissions start as Empty/Unknown, so a lookup by any of
			// them finds an entry from the first dispatch on.
			var permissionState = new Dictionary< RequiredPermission, Core.Redux.AsyncOperationState<PermissionStatus> > {
				{RequiredPermission.Location, new Core.Redux.AsyncOperationState<PermissionStatus> (StatusName.Empty, PermissionStatus.Unknown)},
				{RequiredPermission.Photos, new Core.Redux.AsyncOperationState<PermissionStatus> (StatusName.Empty, PermissionStatus.Unknown)},
				{RequiredPermission.Camera, new Core.Redux.AsyncOperationState<PermissionStatus> (StatusName.Empty, PermissionStatus.Unknown)},
			}.ToImmutableDictionary();

			// The casts give each null literal a type, which decides the constructor overload when
			// more than one parameter type could accept null.
			var deviceDataState = new DeviceDataState ((System.Globalization.CultureInfo) null, (IEnumerable<Country>) null);
			var privateConfigurationStoreState = new PrivateConfigurationStoreState ((IEnumerable<PrivateConfigurationToken>) null, null, null);
			var categorySetPrivacyPolicyStoreState = new CategorySetPrivacyPolicyStoreState ((IEnumerable<CategorySetPrivacyPolicyAcceptation>) null);
			// The incident slice wraps an actual IncidentState, with six null fields and both
			// sub-statuses None, rather than null data. Code that reads the wrapped incident
			// therefore gets an object even before any incident action.
			var incidentState = new Core.Redux.AsyncOperationState<IncidentState> (StatusName.Empty, new IncidentState (
				null, null, null, null, null, null,
				PostIncidentPendingAction.PostIncidentSubStatus.None,
				PostIncidentErrorSubStatus.None));
			var categorySetMetadataState = new Core.Redux.AsyncOperationState<CategorySetMetadata> (StatusName.Empty, null);
			// Notifications start with an empty queue rather than null.
			var notificationState = new NotificationState (new Queue<Notification> ());
			// Connectivity starts as false until a connectivity action reports otherwise.
			var connectivityState = new ConnectivityState(false);
			// Device media starts with an empty read-only list and status Empty.
			var deviceMediaState = new DeviceMediaState (new List<DeviceMediaInfo> ().AsReadOnly (), StatusName.Empty, null);

			// Navigation is the only slice passed as a bare null, so the navigation reducer
			// receives null on the first dispatched action.
			return new ApplicationState (null, incidentState, settingsState, deviceDataState, 
				privateConfigurationStoreState, categorySetPrivacyPolicyStoreState, categorySetMetadataState, notificationState,
				permissionState, locationState, connectivityState, deviceMediaState);
		}
	}

	/// <summary>
	/// ValueType comes from the generic argument, not from Value at run time. For example,
	/// SendingItem&lt;object&gt; holding the string "a" reports object, and a null Value still
	/// reports its declared type.
	/// </summary>
	public class SendingItem<TValue> : ISendingItem
	{
		public string Key { get; private set; }
		public TValue Value { get; private set; }
		public System.Type ValueType { get{ return typeof(TValue); } }
		public StatusName StatusName { get; private set; }

		// MOBILE-1495 Obsolete constructor with zero parameters 
		[System.Obsolete]
		public SendingItem(){
		}

		/// <summary>
		/// Stores the key, value and status unchanged; none are validated.
		/// </summary>
		public SendingItem(string key, TValue value, StatusName statusName)
		{
			this.Key = key;
			this.Value = value;
			this.StatusName = statusName;
		}
	}
}
