/*
 * Sends the incident held in the Redux state to the repository, as one record per photo or as a
 * single record when there are no photos, and reports each stage through dispatched actions.
 * SendIncident returns a thunk that checks connectivity, asks GetIncidentsToSend to build the
 * incidents, and sends each one through SendSingleIncident or SendSingleIncidentWithPhoto.
 * GetIncidentsToSend works out a location for each photo. FilterIncidents then fetches category
 * metadata for one location and rejects the whole batch with null if a category is missing or its
 * version has changed. The thunk dispatches a PostIncidentCompleteAction before each of its
 * returns.
 */
using BuilderImmutableObject;
using Core.DeviceInfo;
using Core.Location;
using Core.Media.Actions;
using Core.Redux;
using MobileAlert.CategorySet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace MobileAlert.Incident
{
	public class WebPostIncidentActionCreator : IPostIncidentActionCreator
	{
		private readonly IIncidentRepository incidentRepository;
		private readonly ICategorySetMetadataProvider categorySetMetadataProvider;
		private readonly IPhotoLocationProvider photoLocationProvider;
		private readonly IDeviceInfoProvider deviceInfoProvider;

		public WebPostIncidentActionCreator(
			IIncidentRepository incidentRepository,
			ICategorySetMetadataProvider categorySetMetadataProvider,
			IPhotoLocationProvider photoLocationProvider,
			IDeviceInfoProvider deviceInfoProvider)
		{
			this.incidentRepository = incidentRepository ?? throw new ArgumentNullException(nameof(incidentRepository));
			this.categorySetMetadataProvider = categorySetMetadataProvider ?? throw new ArgumentNullException(nameof(categorySetMetadataProvider));
			this.photoLocationProvider = photoLocationProvider ?? throw new ArgumentNullException(nameof(photoLocationProvider));
			this.deviceInfoProvider = deviceInfoProvider ?? throw new ArgumentNullException(nameof(deviceInfoProvider));
		}

		/// <summary>
		/// Nothing runs until the returned thunk is invoked with dispatch and getState, and it
		/// reads the state only through getState.
		/// </summary>
		public AsyncActionsCreator<Common.IApplicationState> SendIncident()
		{
			return async (dispatch, getState) =>
			{
				dispatch(new PostIncidentStartAction());
				Serilog.Log.Information("Send PostIncidentStartAction dispatched");

				// The start action has already been dispatched, so a missing network still ends in
				// an Error completion and never leaves the pending state open.
				if (!getState().ConnectivityState.IsNetworkAvailable)
				{
					dispatch(new PostIncidentCompleteAction(Core.Redux.StatusName.Error, new HttpRequestException()));
					Serilog.Log.Information("No network");
					return;
				}

				Serilog.Log.Information("Getting incidents to send");
				var incidentsToSend = await GetIncidentsToSend(getState);

				// Null here means the category check failed for the chosen location, not that
				// nothing was pending. That is why it is reported as out of the area of interest
				// with a geolocation message.
				if (incidentsToSend == null)
				{
					dispatch(new PostIncidentCompleteAction(Core.Redux.StatusName.LocationOutOfAreaOfInterest, new Exception("We can't handle this geolocation or some photo geolocation")));
					return;
				}

				// Any failure has already dispatched its own Error completion, so this flag only
				// stops the final Success pair from being dispatched as well.
				var areAllTasksSucess = true;

				foreach (var incident in incidentsToSend)
				{
					// An incident built without a photo carries string.Empty as PhotoPath, so it
					// is sent as data only.
					if (string.IsNullOrEmpty(incident.PhotoPath))
					{
						var isDataSend = await SendSingleIncident(incident, dispatch);

						// This branch does not break, so the loop goes on with the remaining
						// incidents and dispatches one Error completion for each failed send.
						if (!isDataSend)
						{
							areAllTasksSucess = false;
							Serilog.Log.Information("Send incident data error");
							dispatch(new PostIncidentCompleteAction(Core.Redux.StatusName.Error, PostIncidentErrorSubStatus.DataSendFailed));
						}
					}
					else
					{
						var isIncidentAndPhotoSend = await SendSingleIncidentWithPhoto(incident, dispatch);

						// Item1 false means the incident record was not created, and in that case
						// the photo upload was never attempted; the first such failure stops the
						// loop, so later incidents are not sent.
						if (!isIncidentAndPhotoSend.Item1)
						{
							areAllTasksSucess = false;
							Serilog.Log.Information("Send incident data error");
							dispatch(new PostIncidentCompleteAction(Core.Redux.StatusName.Error, PostIncidentErrorSubStatus.DataSendFailed));
							break;
						}

						// Item1 was true here, so the incident was created but its photo was not,
						// and that is reported as a media failure rather than a data failure.
						if (!isIncidentAndPhotoSend.Item2)
						{
							areAllTasksSucess = false;
							Serilog.Log.Information("Send incident media error");
							dispatch(new PostIncidentCompleteAction(Core.Redux.StatusName.Error, PostIncidentErrorSubStatus.MediaSendFailed));
							break;
						}
					}
				}

				if (!areAllTasksSucess)
				{
					Serilog.Log.Information("Sending incidents failed");
					return;
				}

				Serilog.Log.Information("Sending incidents completed");
				// MediaSendCompleteAction is dispatched only when every incident and photo went
				// through, and it comes before the Success completion.
				dispatch(new MediaSendCompleteAction());
				dispatch(new PostIncidentCompleteAction(Core.Redux.StatusName.Success));
			};
		}

		private async Task<bool> SendSingleIncident(MobileAlert.Incident.Incident incident, Core.Redux.Dispatcher dispatch)
		{
			Serilog.Log.Information("Sending incident without photo");
			dispatch(new PostIncidentPendingAction(PostIncidentPendingAction.PostIncidentSubStatus.SendingDataStarted));
			// The pending actions on each side of the repository call mark the start and end of
			// the data stage.
			var isIncidentCreated = await Task.Run(() => incidentRepository.CreateIncidentAsync(incident));
			dispatch(new PostIncidentPendingAction(PostIncidentPendingAction.PostIncidentSubStatus.SendingDataCompleted));
			return isIncidentCreated;
		}

		private async Task<Tuple<bool, bool>> SendSingleIncidentWithPhoto(MobileAlert.Incident.Incident incident, Core.Redux.Dispatcher dispatch)
		{
			Serilog.Log.Information("Sending incident with photo");
			// The GUID becomes the uploaded file name: the record carries "/<guid>.jpg", and
			// CreatePhoto receives the same GUID together with the original local path.
			var fileGuid = Guid.NewGuid().ToString();
			var newPhotoPath = "/" + fileGuid + ".jpg";
			// Builder.Set produces a changed copy, so the original incident keeps its local
			// PhotoPath, which CreatePhoto below still needs in order to read the photo.
			var incidentToSend = Builder.Set(incident, i => i.PhotoPath, newPhotoPath).Build();

			dispatch(new PostIncidentPendingAction(PostIncidentPendingAction.PostIncidentSubStatus.SendingDataStarted));
			var isIncidentCreated = await Task.Run(() => incidentRepository.CreateIncidentAsync(incidentToSend));
			dispatch(new PostIncidentPendingAction(PostIncidentPendingAction.PostIncidentSubStatus.SendingDataCompleted));
			var isPhotoCreated = false;

			// The photo is sent only after its record exists; otherwise isPhotoCreated stays false
			// and the result is (false, false).
			if (isIncidentCreated)
			{
				dispatch(new PostIncidentPendingAction(PostIncidentPendingAction.PostIncidentSubStatus.SendingPhotoStarted));
				isPhotoCreated = await Task.Run(() => incidentRepository.CreatePhoto(incident.PhotoPath, fileGuid, incident.Organization));
				dispatch(new PostIncidentPendingAction(PostIncidentPendingAction.PostIncidentSubStatus.SendingPhotoCompleted));
			}

			return new Tuple<bool, bool>(isIncidentCreated, isPhotoCreated);
		}

		private async Task<List<MobileAlert.Incident.Incident>> GetIncidentsToSend(System.Func<MobileAlert.Common.IApplicationState> getState)
		{
			var incidentState = getState().IncidentState.Value;
			var settingsState = getState().SettingsState;

			// Organization comes from the metadata item whose Id matches the incident's
			// CategorySetId; when no item matches, it is null and is passed unchanged to every
			// incident.
			var currentIncidentCategorySetMetadataItem = getState().CategoriesSetMetadata.Value.Items.FirstOrDefault(cs => cs.Id == incidentState.CategorySetId);
			var organization = currentIncidentCategorySetMetadataItem?.Organization;

			// The icon is cleared on a single copy of the category, and that copy is shared by
			// every incident and used by the category checks in FilterIncidents.
			var categoryWithoutIcon = Builder.Set(incidentState.Category, v => v.Icon, string.Empty).Build();
			var incidentsToSend = new List<MobileAlert.Incident.Incident>();
			var incidentPhotos = incidentState.PhotoPaths;

			Serilog.Log.Information("Getting user phone number");
			// The phone number and device info are read once and reused for each incident in the
			// batch.
			var phoneNumber = GetUserPhoneNumber(settingsState);

			Serilog.Log.Information("Getting device info");
			var deviceInfo = deviceInfoProvider.GetDeviceInfo();

			Serilog.Log.Information("Incident location {0}", incidentState.Location);
			Serilog.Log.Information("Incident category {0}", categoryWithoutIcon.Name);

			// With no photos, exactly one incident is built from the state location with an empty
			// photo path, so the list handed to FilterIncidents is never empty.
			if (incidentPhotos.Count == 0)
			{
				incidentsToSend.Add(new MobileAlert.Incident.Incident(
				 incidentState.Location,
				 incidentState.Comment,
				 string.Empty,
				 categoryWithoutIcon,
				 deviceInfo.RuntimePlatform,
				 deviceInfo.Idiom,
				 string.Empty,
				 phoneNumber,
				 organization));
				Serilog.Log.Information("Filtering incidents no photo");
				return await FilterIncidents(getState, incidentState, incidentsToSend);
			}

			bool useMapToLocate = settingsState.UseMapToLocate.Value;

			for (int i = 0; i < incidentPhotos.Count; i++)
			{
				var photoPath = incidentPhotos.ElementAt(i);
				// The conditional binds as useMapToLocate ? state location : (photo location ??
				// state location), so a photo with no readable location falls back to the location
				// chosen for the incident.
				var photoGeolocation = useMapToLocate ? incidentState.Location : await photoLocationProvider.GetLocationFromPhoto(photoPath) ?? incidentState.Location;
				incidentsToSend.Add(new MobileAlert.Incident.Incident(
					photoGeolocation,
					incidentState.Comment,
					photoPath,
					categoryWithoutIcon,
					deviceInfo.RuntimePlatform,
					deviceInfo.Idiom,
					string.Empty,
					phoneNumber,
					organization));
			}

			Serilog.Log.Information("Filtering incidents");
			return await FilterIncidents(getState, incidentState, incidentsToSend);
		}

		private string GetUserPhoneNumber(Settings.SettingsState settingsState)
		{
			// A user who has not opted in is sent an empty string; otherwise code and number are
			// joined behind "+", e.g. PhoneCode "1" and PhoneNumber "5550100" give "+15550100",
			// and a null setting adds nothing to the string.
			if (!settingsState.KeepMeInformed.Value)
				return string.Empty;

			return "+" + settingsState.PhoneCode?.Value + settingsState.PhoneNumber?.Value;
		}

		private async Task<List<MobileAlert.Incident.Incident>> FilterIncidents(System.Func<MobileAlert.Common.IApplicationState> getState, IncidentState incidentState, List<MobileAlert.Incident.Incident> incidentsList)
		{
			// One location decides the categories for the whole batch: the state location if any
			// incident lacks a photo-origin location, otherwise the first incident's location.
			var isIncidentExistWithoutPhotoGeolocation = IsIncidentExistWithoutPhotoGeolocation(incidentsList);
			var currentLanguage = getState().DeviceDataState.DeviceCulture;
			var privateConfigurationTokens = getState().PrivateConfigurationStoreState.Tokens;
			IEnumerable<CategorySetMetadataItem> currentCategoriesForIncident;

			if (isIncidentExistWithoutPhotoGeolocation)
			{
				Serilog.Log.Information("Getting categories with location from device");
				currentCategoriesForIncident = await categorySetMetadataProvider.GetCategoriesMetadataAsync(incidentState.Location, currentLanguage, privateConfigurationTokens);
			}
			else
			{
				Serilog.Log.Information("Getting categories with location from photo");
				// First() cannot fail here, because both branches of GetIncidentsToSend add at
				// least one incident.
				currentCategoriesForIncident = await categorySetMetadataProvider.GetCategoriesMetadataAsync(incidentsList.First().Location, currentLanguage, privateConfigurationTokens);
			}

			var areCategoriesInsideAreaOfInterest = CheckIfCurrentCategoriesAreInsideAreaOfInterest(getState, incidentsList, currentCategoriesForIncident);
			var areCurrentCategoriesOutdated = CheckIfCurrentCategoriesAreOutdated(getState, incidentState, incidentsList, currentCategoriesForIncident);

			// Returning null rather than an empty list lets SendIncident tell a rejected batch
			// apart, and it maps that case to LocationOutOfAreaOfInterest.
			if (!areCategoriesInsideAreaOfInterest || areCurrentCategoriesOutdated)
				return null;

			return incidentsList;
		}

		private bool IsIncidentExistWithoutPhotoGeolocation(List<MobileAlert.Incident.Incident> incidentsToSend)
		{
			Serilog.Log.Information("Is incident without photo geolocation check");
			// The result is true when any incident has a null location or one whose Origin is not
			// PHOTO, which includes every incident located from the map or from the state
			// fallback.
			return !incidentsToSend.All(incident => incident.Location != null && incident.Location.Origin == LocationOrigin.PHOTO);
		}

		private bool CheckIfCurrentCategoriesAreInsideAreaOfInterest(System.Func<MobileAlert.Common.IApplicationState> getState, List<MobileAlert.Incident.Incident> incidentsList, IEnumerable<CategorySetMetadataItem> currentCategoriesForIncident)
		{
			foreach (var incident in incidentsList)
			{
				// An incident passes when some returned metadata item lists its category; a single
				// incident without such an item rejects the whole batch.
				if (!currentCategoriesForIncident.Any(category => category.Categories.Contains(incident.Category)))
					return false;
			}
			return true;
		}

		private bool CheckIfCurrentCategoriesAreOutdated(System.Func<MobileAlert.Common.IApplicationState> getState, IncidentState incidentState, List<MobileAlert.Incident.Incident> incidentsList, IEnumerable<CategorySetMetadataItem> currentCategoriesForIncident)
		{
			var versionBeforeIncident = incidentState.CategoriesMetadataVersion;

			foreach (var incident in incidentsList)
			{
				// Only the first metadata item that lists the category is compared; e.g. with a
				// recorded version of 3 and that item at version 4, the batch counts as outdated,
				// and a category found in no item counts as outdated too.
				var categorySetVersionForCurrentIncident = currentCategoriesForIncident.Select(i => new { Version = i.Version, Categories = i.Categories })
														 .FirstOrDefault(obj => obj.Categories.Contains(incident.Category));

				if (categorySetVersionForCurrentIncident == null || categorySetVersionForCurrentIncident.Version != versionBeforeIncident)
					return true;
			}
			return false;
		}
	}
}
