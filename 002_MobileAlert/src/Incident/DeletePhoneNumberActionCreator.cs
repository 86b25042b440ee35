/*
 * Builds an async thunk that removes a phone number from every stored incident and then updates
 * the settings to match the result. A start action goes out first. Whether the repository call
 * succeeds decides which settings are written and whether the completion carries Success or Error.
 */
using MobileAlert.Common;
using MobileAlert.Settings;
using System;
using Core.Redux;
using MobileAlert.Settings.Actions;

namespace MobileAlert.Incident
{
	public class DeletePhoneNumberActionCreator : IDeletePhoneNumberActionCreator
	{
		private readonly IIncidentRepository incidentRepository;
		private readonly ISettingsActionCreator settingsActionCreator;

		public DeletePhoneNumberActionCreator(IIncidentRepository incidentRepository, ISettingsActionCreator settingsActionCreator)
		{
			this.incidentRepository = incidentRepository ?? throw new ArgumentNullException(nameof(incidentRepository));
			this.settingsActionCreator = settingsActionCreator ?? throw new ArgumentNullException(nameof(settingsActionCreator));
		}

		public AsyncActionsCreator<IApplicationState> DeletePhoneNumber(string phoneNumber)
		{
			return async (dispatch, getState) =>
			{
				dispatch(new DeletePhoneNumberStartAction());

				if (await incidentRepository.DeletePhoneNumberFromAllIncidentsAsync(phoneNumber))
				{
					// WriteSetting returns a thunk, which runs here with this thunk's own dispatch
					// and getState and is awaited, so each write finishes in order before the
					// completion is dispatched.
					await settingsActionCreator.WriteSetting("KeepMeInformed", false)(dispatch, getState);
					await settingsActionCreator.WriteSetting("PhoneNumber", string.Empty)(dispatch, getState);
					await settingsActionCreator.WriteSetting("Country", string.Empty)(dispatch, getState);
					await settingsActionCreator.WriteSetting("PhoneCode", string.Empty)(dispatch, getState);
					dispatch(new DeletePhoneNumberCompletedAction(StatusName.Success));
				}
				else
				{
					await settingsActionCreator.WriteSetting("KeepMeInformed", true)(dispatch, getState);
					dispatch(new DeletePhoneNumberCompletedAction(StatusName.Error));
				}
			};
		}
	}
}
