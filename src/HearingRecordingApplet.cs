/*
 * Runs the modal window in which the result of one case hearing is recorded. SetDefaultValues
 * resets the component list to a new hearing, and InitView loads that hearing by key, adds its
 * logs, sets the current user's employee as recorder and opens HearingResults.aspx.
 * OnResultCodePopup keeps the calling control's ID in session under an instance-scoped key;
 * PopupClosed reads and removes that key and writes the chosen code back. OnSaveRecording checks
 * the result code and the page, updates the hearing, advances the case state and closes the
 * window.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.CDR.CodeEnforcement;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Summary description for HearingRecordingApplet.
	/// </summary>
	public class HearingRecordingApplet:ChildVisualApplet
	{
		/// <summary>
		/// ID under which the hearing component sits in CompList; InitView, OnResultCodePopup and
		/// OnSaveRecording all fetch it by this ID.
		/// </summary>
		private const string m_HEARING = "CaseHearing";
		private const string m_LOG = "CaseHearingLog";
		private const string m_LOG_GRID_ID = "gdLog";
		private const string m_Moniker_Hearing = "Welririx.CDR.CodeEnforcement.CaseHearing";

		protected override string PageUrl
		{
			get{return base.PagePath + "/HearingResults.aspx";}
		}

		/// <summary>
		/// This session value is used to store target VContext id
		/// while the result code lookup window is open
		/// </summary>
		protected string SessionPopupSource
		{
			// The instance ID in the key keeps separate open instances from sharing one session
			// slot.
			get{return VContext.InstanceId + "_SOURCE";}
		}


		#region SetDefaultValues
		/// <summary>
		/// This method sets the default hearing component
		/// </summary>
		/// <returns>Result</returns>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
		
			try
			{
				result = base.SetDefaultValues();

				// add the hearing
				if (result.IsSuccess)
				{
					// Clearing first means the list holds just the new hearing at this point, so a
					// later GetByID(m_HEARING) finds this component.
					result = CompList.Clear();

					if (result.IsSuccess)
					{
						ICaseHearing comp = (ICaseHearing)NewComponent(m_Moniker_Hearing, Context.CurrentUser);
						if (comp != null)
							CompList.Add(comp, m_HEARING);						
					}
				}
			}
			catch(Exception exc)
			{
				OpenErrorBox(exc);
			}

			return result;
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			ClearStateValue(SessionPopupSource);
		}

		#endregion


		public override Result InitView(object oHearingKey)
		{
			Result result = Result.Success;
			
			try
			{
				// fetch the comp from CompList
				ICaseHearing comp = (ICaseHearing)CompList.GetByID(m_HEARING);
		
				// A null key or a missing hearing skips loading and returns Success without
				// opening the window.
				if((oHearingKey != null) && (comp != null))
				{
					// fetch comp from DB
					comp.CaseHearingKey = (int) oHearingKey;
					result = comp.LoadByKey();

					// add hearing log
					if (result.IsSuccess && !result.IsNoDataFound)
					{
						// Logs are added only when a row was found, so an unknown key opens no
						// window and the caller gets the no-data result back.
						CompList.Add(comp.HearingLogs, m_LOG);	

						comp.RecordedBy = CurrentUser.Employee;
						
						// open the recording window
						result = OpenModalWindow(PageUrl, 800, 636, "Record Results");
					}
				}
			}
			catch(Exception exc)
			{
				OpenErrorBox(exc);
			}
		
			return result;
		}

		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();

			return result;
		}

		public Result OnResultCodePopup()
		{
			Result result = Result.Success;
			ICaseHearingResult comp = (ICaseHearingResult)
				ServerApplication.NewComponent( "Welririx.CDR.CodeEnforcement.CaseHearingResult", null, CurrentUser );

			// The lookup starts from the code currently typed in the ebResult control.
			if( comp != null )
				comp.Code = GetControlValueContaining( "ebResult" ).ToString();

			ICaseHearing hearing = (ICaseHearing) CompList.GetByID( m_HEARING );

			if (hearing != null)
			{
				// store parent _SOURCE in session
				VContext.Session[SessionPopupSource] = VContext.SourceID;

				// The result-code filter group, the hearing's type key and the typed code go to
				// the lookup, and PopupClosed receives what it hands back.
				result = CallChildApplet(
					"Welririx.CDR.CodeEnforcement.CaseFilterCodePopupApplet",
					new EventDelegate(PopupClosed),
					CDRFilterCodeGroupType.HearingResult, hearing.HearingType.HearingTypeKey, comp.Code
					);
			}
			return result;
		}

		public Result PopupClosed( params object[] info )
		{
			// A GridState reply writes back its selected key, and any other first argument is
			// written back as text. Both branches remove the session key, and when no source is
			// stored nothing is written.
			if (info != null && info.Length > 0 && info[0] is GridState)
			{
				if (VContext.Session[SessionPopupSource] != null)
				{
					// to keep this applet alive
					PerformToWindow = false;

					string source = (string) VContext.Session[SessionPopupSource];
					VContext.Session.Remove(SessionPopupSource);

					GridState gs = info[0] as GridState;
					if (gs.SelectedKey != null)
						return SetControlValue(source, Converter.CastToString(gs.SelectedKey));
				}
			}
			else if (info != null && info.Length > 0 && VContext.Session[SessionPopupSource] != null)
			{
				string source = (string) VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
                SetControlValue(source, info[0].ToString());
			}

			return Result.Success;
		}


		public Result OnSaveRecording()
		{
			Result result = Result.Success;
			try
			{
                // fetch the comp from CompList
				ICaseHearing comp = (ICaseHearing) CompList.GetByID(m_HEARING);
				if (comp != null)
				{
					// validate FC
					bool  bValidEntries = true;
					// A blank result code skips the filter-code check, so a hearing can be saved
					// with no result.
					if (comp.HearingResult.Code.Trim() != "")
					{
						if( !CDRUtils.ValidateFilterCode(
							Welririx.CDR.CDRProductFamily.CodeEnforcement, 
							CDRFilterCodeGroupType.HearingResult, 
							comp.HearingType.HearingTypeKey,
							comp.HearingResult.Code, 
							CurrentUser ))
						{
                            string message = "Invalid Hearing Result";
                            result += SetValidationMessage(GetDecoratedName("ebResult"), message);
							bValidEntries = false;
                        }
                    }

                    // Validate the form
                    if (ValidatePageControls())
                    {   // Update only when no error
                        // Both checks have run by this point, so their messages show together, and
                        // nothing is updated if either check fails.
                        if (bValidEntries)
                        {
                            // Update the comp.
                            result = comp.UpdateHearing();
                            // The case state is advanced only after the hearing update succeeds,
                            // and the window closes only if both succeed; a failure leaves it open
                            // and returns that result.
                            if (result.IsSuccess)
                            {
                                // Call the CST engine.
                                result = comp.Case.ProcessNextState();

                                if (result.IsSuccess)
                                {
                                    // Close the applet.
                                    result = CloseModalView();
                                }
                            }
                        }
                    }
				}
			}

			catch( Exception except )
			{
				OpenErrorBox(except);
			}

			return result;
		} // OnSaveRecording()
		
		
		public Result OnCloseRecording()
		{
			return CloseModalView();
		}		
		
		
	}
}
