/*
 * Shows one code enforcement hearing in a tabbed viewer window and lets the user edit it, keep its
 * log, attach files and manage case and hearing details. SetDefaultValues puts a fresh hearing and
 * a fresh log component into CompList under the ids "CaseHearing" and "Log", and nearly every
 * other method fetches them from there. InitView(objKey) loads the hearing by key and opens the
 * window, InitialLoad then sets tab access and loads the information tab, and the Previous and
 * Next handlers reload the hearing and reapply every access check. Popups record the control that
 * opened them in session under SessionPopupSource, and their close callbacks read that key back
 * and remove it. Applet state such as HearingKey, IsCheckStatusGrid and the log add-or-update flag
 * passes values between requests, and CleanUpStateSettings clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Xml.Xsl;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Validate;
using Welririx.CDR;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// The framework calls the overrides here, and page events reach the public Rule_ and On
	/// methods; only those overrides and handlers change the hearing held in CompList.
	/// </summary>
	public class HearingInfoViewerApplet : Welririx.UI.Web.InfoViewerApplet
	{
		#region Constants
		/// <summary>
		/// State key for the log modal: OnLogAdd stores true, OnLogChange stores false,
		/// OnClickSaveEventLog reads it to pick add or update and then clears it.
		/// </summary>
		private const string          m_STATE_IsAddNotUpdate           = "IsAddNotUpdate";
        /// <summary>
        /// InitView() opens this page, and InitialLoad runs the hearing reload and base load only
        /// when the current view page contains "HearingInfoViewer.aspx".
        /// </summary>
        protected override string         PageUrl                          {get { return PagePath + "/HearingInfoViewer.aspx"; }}
        /// <summary>
        /// The detail monikers go to NewComponent when details are added or deleted; the popup
        /// monikers go to CallChildApplet to open the detail-type pickers.
        /// </summary>
        private const string CaseDetailMoniker = "Welririx.CDR.CodeEnforcement.CaseDetail";
        private const string CaseDetailsPopupAppletMoniker = "Welririx.CDR.CodeEnforcement.CaseDetailsPopupApplet";
        private const string HearingDetailsPopupAppletMoniker = "Welririx.CDR.CodeEnforcement.CaseHearingDetailsPopupApplet";
        private const string HearingDetailMoniker = "Welririx.CDR.CodeEnforcement.HearingDetail";
        /// <summary>
        /// CompList ids that SetDefaultValues registers; a lookup with any other id finds neither
        /// component.
        /// </summary>
        private const string m_HEARING = "CaseHearing";
        private const string m_Log = "Log";
		/// <summary>
		/// The attendee grid is found by this plain id, while the log grid is looked up by its
		/// decorated name or by a control value whose key contains it.
		/// </summary>
		private const string          m_ATTENDEE_GRID_ID               = "gdAttendee";
        private const string          m_LOG_GRID_ID                    = "gdLog";
		/// <summary>
		/// Monikers for NewComponent; SetDefaultValues creates the hearing and log components from
		/// the first and last of these.
		/// </summary>
		private const string          m_Moniker_Hearing                = "Welririx.CDR.CodeEnforcement.CaseHearing";
		private const string          m_Moniker_Attendee               = "Welririx.CDR.CodeEnforcement.CaseHearingAttendee";
		private const string          m_Moniker_Log                    = "Welririx.CDR.CodeEnforcement.CaseHearingLog";
		/// <summary>
		/// Codes for Result objects this applet builds itself; SetAccessOnGridState returns
		/// GridStateIsNull when it gets no grid state.
		/// </summary>
		public enum CustomResultCodes
		{
			/// <summary>
			/// The explicit 0 makes ComponentFromCompListIsNull equal 1.
			/// </summary>
			GridStateIsNull			 = 0,
			ComponentFromCompListIsNull,
		}
		#endregion
		#region CustomStateID
		/// <summary>
		/// The session key includes the instance id, so each applet instance keeps its own
		/// popup-source slot; instance "X" uses "X_SOURCE".
		/// </summary>
		protected string SessionPopupSource						{ get { return VContext.InstanceId + "_SOURCE"; } }
		/// <summary>
		/// Holds "caseType/hearingType" as built by SetAccessFromHearingType, so case type "A" and
		/// hearing type "B" give "A/B"; CleanUpStateSettings clears it.
		/// </summary>
		protected string CurrentHearingType             { get { return (string)GetStateValue("CurrentHearingType"); } set { SaveStateValue("CurrentHearingType", value); } }
        #endregion
        #region Custom AppletID Overrides
		/// <summary>
		/// Opens the viewer page in an 800 by 636 window; InitView(objKey) calls this only after
		/// the hearing has loaded.
		/// </summary>
		public override Result InitView()
		{
			Result oResult = Result.Success;
			    oResult = OpenWindow( PageUrl, 800, 636 );
			return oResult;
		}

		/// <summary>
		/// Runs tab access and the information tab first, then the hearing reload and base load for
		/// the viewer page, and finally the Next/Previous hiding; each later stage runs only while
		/// oResult is still successful.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result oResult = Result.Success;
			// The tab work is skipped when the current page is not a HearingInfoViewer.
			HearingInfoViewer oVisPage = VContext.Page as HearingInfoViewer;
			if( oVisPage != null )
			{
            // Tab visibility is set before any tab content loads, and its result is added to
            // oResult rather than replacing it.
            oResult += SetAccessFromHearingType();
				TabPane tpPane	= (TabPane)oVisPage.FindControl("tpHearingInfo");
            // Each child of the tab pane is cast with as, so the code expects every child to be a
            // TabPage.
            foreach ( Control cChild in tpPane.Controls ) 
            {
					TabPage tpCurrent = cChild as TabPage;
					// Only tab pages bound to this applet's moniker get this instance's id, so
					// their rules are routed to this instance.
					if( tpCurrent.Moniker == "Welririx.CDR.CodeEnforcement.HearingInfoViewerApplet" )
					{
						tpCurrent.AppletId = VContext.InstanceId;
						// Only the information tab is filled up front; the other tabs are filled
						// by their Rule_swp methods.
						switch( tpCurrent.Method )
						{
							case "Rule_swpInformation":
                        oResult = tpCurrent.LoadContent( PagePath + "/HearingInfoViewerTabInformation.ascx" );
								break;
						}
              }
				}
			}

			// Any other page in Page.ViewPage skips the hearing reload, the SOP button update and
			// the base load.
			if( oResult.IsSuccess && Page.ViewPage.IndexOf( "HearingInfoViewer.aspx" ) != -1 )
			{
				// HearingKey was saved by InitView(objKey) or by a navigation handler; CastToInt
				// turns the stored object back into an int.
				int nHearingKey				= Welririx.Core.Converter.CastToInt( GetStateValue( "HearingKey" ) );
				// UpdateSOPButton also clears and reloads the hearing from this key, so
				// base.InitialLoad binds freshly loaded values.
				oResult							= UpdateSOPButton( nHearingKey );
				if( oResult.IsSuccess )
				{
					oResult						= base.InitialLoad( );
				}
			}

			// InitView(objKey) sets this flag when the viewer was opened from a source whose id
			// contains "gHearingStatus"; in that case both navigation buttons are hidden.
			if( oResult.IsSuccess && GetStateValue( "IsCheckStatusGrid" ) != null )
			{
				if( (bool)GetStateValue( "IsCheckStatusGrid" ) ) 
				{
					Button oButton			= (Button)FindControl( "btNext" );
					Button oButton2		= (Button)FindControl( "btPrevious" );
					if( oButton != null )
					{
						oButton.Visible	= false;
					}
					if( oButton2 != null )
					{
						oButton2.Visible	= false;
					}
				}
				// The flag is cleared whether it was true or false, so it affects only the load
				// that follows the InitView call that set it.
				ClearStateValue( "IsCheckStatusGrid" );
			}
			return oResult;
		}

		/// <summary>
		/// Turns the incoming key into an int, loads the hearing, and opens the window only when
		/// the load succeeded.
		/// </summary>
		public override Result InitView( object objKey )
		{
			Result oResult						= Result.Success;
			// After UnwrapArray, a string key is converted with CastToInt, so "42" becomes 42
			// before it is used.
			objKey								= UnwrapArray( objKey );
			if( objKey is string )
			{
				objKey							= Welririx.Core.Converter.CastToInt( objKey as string  );
			}
			// InitInfoViewer receives the key together with the CompList id of the hearing
			// component.
			oResult								= InitInfoViewer( objKey, m_HEARING );
			if( oResult.IsSuccess )
			{
				ICaseHearing hearing				= (ICaseHearing)CompList.GetByID( m_HEARING );
				if( hearing != null )
				{
					SaveStateValue( "HearingKey", objKey );
					// The cast needs objKey to be a boxed int at this point; any other type throws
					// InvalidCastException.
					hearing.CaseHearingKey			= (int)objKey;
					oResult							= hearing.LoadByKey();
					// The status-grid flag is set only when a source id exists and contains
					// "gHearingStatus".
					if( VContext.SourceID != null && VContext.SourceID.Contains( "gHearingStatus" ) )
					{
						SaveStateValue( "IsCheckStatusGrid", true );
					}
				}
			}
			if( oResult.IsSuccess )
			{
				oResult							= InitView();
			}
			return oResult;
		}

		/// <summary>
		/// Checks the hearing result code against the filter codes for the hearing type, then
		/// saves, moves the case to its next state and marks the applet clean.
		/// </summary>
		public override Result DefaultUpdateRule()
		{
			Result oResult						= Result.Success;
			ICaseHearing hearing				= (ICaseHearing)CompList.GetByID( m_HEARING );
			if( hearing != null )
			{
				bool bValidate					= true;
				// A blank or whitespace result code skips the filter check entirely; only a
				// non-blank code that ValidateFilterCode rejects blocks the save.
				if( hearing.HearingResult.Code.Trim() != "" && !CDRUtils.ValidateFilterCode( CDRProductFamily.CodeEnforcement
						, CDRFilterCodeGroupType.HearingResult, hearing.HearingType.HearingTypeKey, hearing.HearingResult.Code, CurrentUser  ))
				{
					string strMsg					= "Invalid Hearing Result";
					// The message goes next to ebResult when that control has a non-blank
					// decorated name, and into a message box otherwise.
					if( GetDecoratedName( "ebResult" )!= null && GetDecoratedName( "ebResult" ).Trim() != "" )
					{
						oResult						+= SetValidationMessage( GetDecoratedName( "ebResult" ), strMsg );
					}
					else
					{
						OpenMessageBox( strMsg );
					}
					bValidate						= false;
				}
				if( bValidate == true )
				{
					oResult							= base.DefaultUpdateRule();
					if( oResult.IsSuccess )
					{
						// ProcessNextState runs only after the base update succeeded, and its
						// result replaces oResult.
						oResult						= hearing.Case.ProcessNextState();
						// IsClean is set to true once the base update has succeeded, whatever
						// ProcessNextState returned.
						IsClean						= true;
					}
					// The parent's status text is refreshed whenever validation passed, even when
					// the update itself failed, but only for the hearing applet parent.
					if( ParentDelegate.Moniker == "Welririx.CDR.CodeEnforcement.CodeEnforcementHearingApplet" )
					{
						oResult						+= CallParentDelegate( "SetStatusAreaText" );
					}
				}
			}
			return oResult;
		}

		#region Navigation
		/// <summary>
		/// val holds the key of the neighbouring record, and a null or empty val means the current
		/// record is the first one. The order is base navigation, hearing reload, tab and log
		/// access, SOP button, then the attachment, case detail and hearing detail areas.
		/// </summary>
		public override Result InfoPreviousButtonClicked( object val, bool windowClosed )
		{
			Result oResult						= Result.Success;
			try
			{
				if( val != null && val.ToString() != "" )
				{
					// The key is converted before base navigation runs, so the same value is used
					// for the state, the hearing and the SOP button.
					Int32 nHearingKey				= Welririx.Core.Converter.CastToInt( val );

					if( oResult.IsSuccess )
					{
						oResult						= base.InfoPreviousButtonClicked( val, windowClosed );
					}

					if( oResult.IsSuccess )
					{
						ICaseHearing hearing			= (ICaseHearing)CompList.GetByID( m_HEARING );
						if( hearing != null )
						{
							SaveStateValue( "HearingKey", nHearingKey );
							hearing.CaseHearingKey		= nHearingKey;
							oResult						= hearing.LoadByKey();
						}
						// Tab access is added with +=, so it runs even when LoadByKey failed; the
						// log access that follows runs only if everything so far succeeded.
						oResult						+= SetAccessFromHearingType();
						if( oResult.IsSuccess )
						{
							oResult						= SetAccessOnLog();
						}
					}
					if( oResult.IsSuccess )
					{
						oResult						= UpdateSOPButton( nHearingKey );
					}
					if( oResult.IsSuccess )
					{
						// The attachment area's result is not added to oResult, so it cannot stop
						// the detail-area steps.
						SetAccessOnAttachmentArea();
					}
					if( oResult.IsSuccess )
					{
	               oResult						= SetAccessOnCaseDetailArea();
					}
					if( oResult.IsSuccess )
					{
	               oResult						= SetAccessOnHearingDetailArea();
					}
				}
				else
				{
					// The text is split over two lines of the message box by "\n".
					oResult						= OpenMessageBox( "First Record\nNo Previous Record For The Lookup" );
				}
			}
			catch( Exception oE )
			{
				// The exception is shown, and the method returns whatever oResult held before the
				// throw.
				OpenErrorBox( oE );
			}
			return oResult;
		}

		/// <summary>
		/// Mirrors InfoPreviousButtonClicked step for step; a null or empty val means the current
		/// record is the last one.
		/// </summary>
		public override Result InfoNextButtonClicked( object val, bool windowClosed )
		{
			Result oResult						= Result.Success;
			try
			{
				if( val != null && val.ToString() != "" )
				{
					Int32 nHearingKey				= Welririx.Core.Converter.CastToInt( val );
					if( oResult.IsSuccess )
					{
						oResult						= base.InfoNextButtonClicked( val, windowClosed );
					}

					if( oResult.IsSuccess )
					{
						ICaseHearing hearing			= (ICaseHearing)CompList.GetByID( m_HEARING );
						if( hearing != null )
						{
							SaveStateValue( "HearingKey", nHearingKey );
							hearing.CaseHearingKey		= nHearingKey;
							oResult						= hearing.LoadByKey();
						}
						// Tab access runs even if LoadByKey failed; log access runs only when
						// everything so far succeeded.
						oResult						+= SetAccessFromHearingType();
						if( oResult.IsSuccess )
						{
							oResult						= SetAccessOnLog();
						}
					}
					if( oResult.IsSuccess )
					{
						oResult						= UpdateSOPButton( nHearingKey );
					}
					if( oResult.IsSuccess )
					{
						SetAccessOnAttachmentArea();
					}
					if( oResult.IsSuccess )
					{
	               oResult						= SetAccessOnCaseDetailArea();
					}
					if( oResult.IsSuccess )
					{
	               oResult						= SetAccessOnHearingDetailArea();
					}
				}
				else
				{
					// Shown when there is no next key; the hearing and access settings stay as
					// they were.
					oResult						= OpenMessageBox( "Last Record\nNo Next Record For The Lookup" );
				}
			}
			catch( Exception oE )
			{
				OpenErrorBox( oE );
			}
			return oResult;
		}
		#endregion

		/// <summary>
		/// Edit mode needs both the case-type update right and the status update right; for case
		/// type "A", hearing type "B" and status "C" the paths end in "A/Hearing/B/View
		/// Hearing/Update" and "Update/Status/C".
		/// </summary>
		public override Result InfoEditButtonClicked( string editID )
		{
			Result oResult						= Result.Success;
			ICaseHearing hearing					= (ICaseHearing)CompList.GetByID( m_HEARING );
			// Stays false when no hearing is in CompList, so the no-access message is shown.
			bool bCanUpdate						= false;
			if( hearing != null )
			{
				bCanUpdate						= CurrentUser.HaveAccRight( "CDR/Code Enforcement/Case Types/" + hearing.Case.CaseType.CaseType + "/Hearing/" + hearing.HearingType.HearingType + "/View Hearing/Update", "CDR/Code Enforcement/Status Codes/Hearing/View Hearing/Update/Status/" + hearing.Case.CaseInfoStatus.Code );
			}
			if( bCanUpdate )
			{
				oResult							= base.InfoEditButtonClicked( editID );
			}
			else
			{
				string strMsgId					= "NoEditAccess";
				// The message text comes from the local string resource "NoEditAccess".
				string strLocalMessage			= LoadLocalString( strMsgId );
				oResult							= OpenMessageBox( strLocalMessage );
			}
			return oResult;
		}

		/// <summary>
		/// Starts each session with an empty CompList that holds only a new hearing and a new log
		/// component, under the ids every other method uses.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result oResult						= base.SetDefaultValues();
			// Page-level validation is set even when the base call failed.
			PageValidationMode					= PageValidationMode.Page;
			if( oResult.IsSuccess )
			{
				if( CompList != null )
				{
					// Clearing first means that only the two components added below remain in the
					// list.
					oResult						= CompList.Clear();
				}
				if( oResult.IsSuccess )
				{
					ICaseHearing hearing				= (ICaseHearing)NewComponent( m_Moniker_Hearing, CurrentUser );
					if( hearing != null )
					{
						CompList.Add( hearing, m_HEARING );
					}
					ICaseHearingLog eventlog			= (ICaseHearingLog)NewComponent( m_Moniker_Log, CurrentUser );
					if( eventlog != null )
					{
						CompList.Add( eventlog, m_Log );
					}
				}
			}
			return oResult;
		}

		/// <summary>
		/// Removes every state value this class stores, along with this instance's popup-source
		/// session entry.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue( "HearingKey" );
			ClearStateValue( "CurrentPage" );
			ClearStateValue( "_SOURCE" );
			ClearStateValue( "CurrentHearingType" );
			ClearStateValue( m_STATE_IsAddNotUpdate );
			ClearStateValue( "IsCheckStatusGrid" );

			// The session entry is checked first, so Remove is called only when the popup key is
			// present.
			if( VContext.Session[SessionPopupSource] != null)
			{
				VContext.Session.Remove(SessionPopupSource);
			}
		}
		#endregion
		#region Custom AppletID Rules/Buttons
		/// <summary>
		/// keys[0] must be the tab id as a string. Without the results update right, the four edit
		/// boxes and the notes control lose DisabledCanEdit after the tab is filled.
		/// </summary>
		public Result Rule_swpResults( params object[] keys )
		{
			Result oResult						= Result.Success;
			ICaseHearing oHearing				= (ICaseHearing)CompList.GetByID( m_HEARING );
			if( oHearing != null )
			{
				// The right combines the case-type path and the status path, in the same way as
				// the edit check.
				bool hasAccessUpdate			= CurrentUser.HaveAccRight( "CDR/Code Enforcement/Case Types/" + oHearing.Case.CaseType.CaseType + "/Hearing/" + oHearing.HearingType.HearingType + "/View Hearing/View Record Results/Update", "CDR/Code Enforcement/Status Codes/Hearing/View Hearing/View Record Results/Update/Status/" + oHearing.Case.CaseInfoStatus.Code );
				oResult							= FillTab( VContext.SourceID, (string)keys[0],  PagePath + "/HearingInfoViewerTabResults.ascx" );
				if( !hasAccessUpdate )
				{
					// One variable is reused for all four edit boxes, and each control that cannot
					// be found is skipped.
					EditBox ebStartOn				= (EditBox)FindControl( "ebStartOn" );
					if( ebStartOn != null )
					{
						ebStartOn.DisabledCanEdit	= false;
					}
					ebStartOn						= (EditBox)FindControl( "ebCompleteOn" );
					if( ebStartOn != null )
					{
						ebStartOn.DisabledCanEdit	= false;
					}
					ebStartOn						= (EditBox)FindControl( "ebRecordBy" );
					if( ebStartOn != null )
					{
						ebStartOn.DisabledCanEdit	= false;
					}
					ebStartOn						= (EditBox)FindControl( "ebResult" );
					if( ebStartOn != null )
					{
						ebStartOn.DisabledCanEdit	= false;
					}
					HTMLComments hcNotes			= (HTMLComments)FindControl( "HTMLCommentsResultNotes" );
					if( hcNotes != null )
					{
						hcNotes.DisabledCanEdit		= false;
					}
				}
			}
			return oResult;
		}

		/// <summary>
		/// Fills the attendee tab first so the grid exists, then sets add, edit and delete on its
		/// state from three rights that each combine the case-type and status paths.
		/// </summary>
		public Result Rule_swpAttendees( params object[] keys )
		{
			Result oResult						= Result.Success;
			oResult								= FillTab( VContext.SourceID, (string)keys[0], PagePath + "/HearingInfoViewerTabAttendees.ascx" );
			ICaseHearing oHearing				= (ICaseHearing)CompList.GetByID( m_HEARING );
			bool bCanAdd, bCanDelete, bCanEdit;
			Grid oGrid							= (Grid)this.FindControl( m_ATTENDEE_GRID_ID );
			if( oGrid != null )
			{
				bCanAdd			= CurrentUser.HaveAccRight( "CDR/Code Enforcement/Case Types/" + oHearing.Case.CaseType.CaseType + "/Hearing/" + oHearing.HearingType.HearingType + "/View Hearing/View Attendees/" + "Add", "CDR/Code Enforcement/Status Codes/Hearing/View Hearing/View Attendees/" + "Add/Status/" + oHearing.Case.CaseInfoStatus.Code );
				bCanDelete		= CurrentUser.HaveAccRight( "CDR/Code Enforcement/Case Types/" + oHearing.Case.CaseType.CaseType + "/Hearing/" + oHearing.HearingType.HearingType + "/View Hearing/View Attendees/" + "Delete", "CDR/Code Enforcement/Status Codes/Hearing/View Hearing/View Attendees/" + "Delete/Status/" + oHearing.Case.CaseInfoStatus.Code );
				bCanEdit		= CurrentUser.HaveAccRight( "CDR/Code Enforcement/Case Types/" + oHearing.Case.CaseType.CaseType + "/Hearing/" + oHearing.HearingType.HearingType + "/View Hearing/View Attendees/" + "Update", "CDR/Code Enforcement/Status Codes/Hearing/View Hearing/View Attendees/" + "Update/Status/" + oHearing.Case.CaseInfoStatus.Code );
				// A grid without state yields the GridStateIsNull error result, which is added to
				// oResult.
				oResult			+= SetAccessOnGridState( oGrid.State, bCanAdd, bCanEdit, bCanDelete );
			}
			return oResult;
		}

		/// <summary>
		/// Log access is applied only after the tab has loaded successfully, because it looks up
		/// the log grid on the page.
		/// </summary>
		public Result Rule_swpLog( params object[] keys )
		{
			Result oResult						= Result.Success;
			oResult								= FillTab( VContext.SourceID, (string)keys[0], PagePath + "/HearingInfoViewerTabLog.ascx" );
			if( oResult.IsSuccess )
			{
				oResult							= SetAccessOnLog();
			}
			return oResult;
		}

       /// <summary>
       /// Attachment access is applied after the fill, and its result is not added to oResult.
       /// </summary>
       public Result Rule_swpAttachments( params object[] keys )
       {
           Result oResult = Result.Success;
           oResult = FillTab( VContext.SourceID, (string)keys[0], PagePath + "/HearingInfoViewerTabAttachments.ascx" );
				if( oResult.IsSuccess )
				{
					SetAccessOnAttachmentArea();
				}
           return oResult;
       }

        /// <summary>
        /// Hearing detail grid access is set once the tab's control is loaded.
        /// </summary>
        public Result Rule_swpHearingDetails(params object[] keys)
        {
            Result oResult = Result.Success;
            oResult = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/CaseHearingDetails.ascx");
				if( oResult.IsSuccess )
				{
	            oResult						= SetAccessOnHearingDetailArea();
				}
            return oResult;
        }

        /// <summary>
        /// Case detail grid access is set once the tab's control is loaded.
        /// </summary>
        public Result Rule_swpCaseDetails(params object[] keys)
        {
            Result oResult = Result.Success;
            oResult = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/CaseHearingCaseDetails.ascx");
				if( oResult.IsSuccess )
				{
	            oResult						= SetAccessOnCaseDetailArea();
				}
            return oResult;
        }

       /// <summary>
       /// Loads the no-access tab content and applies no access rules.
       /// </summary>
       public Result Rule_swpPermission(params object[] keys)
       {
           Result oResult = Result.Success;
            oResult = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/CaseHearingNoAccessTab.ascx");
            return oResult;
        }

      /// <summary>
      /// Saves the log entry from the modal window, and closes the window only when the save
      /// succeeded. If page validation fails, nothing is saved and Success is returned.
      /// </summary>
      public Result OnClickSaveEventLog( params object[] obj )
      {
			Result oResult						= Result.Success;
         if( ValidatePageControls() )
         {
	         ICaseHearingLog eventlog				= (ICaseHearingLog)CompList.GetByID( m_Log );
	         if( eventlog != null )
	         {
	            ICaseHearing hearing					= (ICaseHearing)CompList.GetByID( m_HEARING );
	            // Without the add-or-update flag nothing is saved, yet oResult stays successful
	            // and the modal still closes.
	            if( hearing != null && ( GetStateValue( m_STATE_IsAddNotUpdate ) != null ) )
	            {
	               bool bIsAdd						= (bool)GetStateValue( m_STATE_IsAddNotUpdate );
	               if ( !bIsAdd )
	               {
				            oResult						+= UpdateEventLog( eventlog, hearing );
	               }
	               else
	               {
				            oResult						+= AddEventLog( eventlog, hearing );
	               }
	            }
	            if( oResult.IsSuccess )
	            {
	               ClearStateValue( m_STATE_IsAddNotUpdate );
				         // The close names UpdateEventLogGrid, the method in this class that
				         // reloads the hearing logs and refreshes the log grid.
				         CloseModalView( "UpdateEventLogGrid" );
			         }
	         }
      	}
			return oResult;
      }

		/// <summary>
		/// Reloads the hearing's log list first so that the grid refresh shows the saved or changed
		/// entry.
		/// </summary>
		public Result UpdateEventLogGrid( params object[] obj )
		{
			Result oResult					= Result.Success;
			ICaseHearing hearing						= (ICaseHearing)CompList.GetByID( m_HEARING );
	      if( hearing != null )
	      {
				oResult					= hearing.HearingLogs.Load( );
				if( oResult.IsSuccess )
				{
					// The grid state is found by a control value whose key contains "gdLog", so
					// decorated ids also match.
					GridState grLog = (GridState)GetControlValueContaining( m_LOG_GRID_ID );
					if( grLog != null )
					{
						oResult				+= grLog.Refresh( true );
					}
				}
			}
			return oResult;
		}

		/// <summary>
		/// Links the log to the current hearing before it is added, so the new entry belongs to
		/// that hearing.
		/// </summary>
		public Result AddEventLog( ICaseHearingLog eventlog, ICaseHearing app )
		{
			Result oResult						= Result.Success;
            eventlog.CaseHearing			= app;
			oResult						+= eventlog.AddHearingLog();
			return oResult;
		}

		/// <summary>
		/// Saves the log component as loaded by OnLogChange; its CaseHearing is not reassigned
		/// here.
		/// </summary>
		public Result UpdateEventLog( ICaseHearingLog eventlog, ICaseHearing app )
		{
			Result oResult						= Result.Success;
			 oResult						+= eventlog.UpdateHearingLog();
			return oResult;
		}

		/// <summary>
		/// Closing through UpdateEventLogGrid refreshes the log grid even when nothing was saved.
		/// </summary>
		public Result OnCloseLogGrid()
      {
			Result oResult						= Result.Success;
       oResult						+= CloseModalView( "UpdateEventLogGrid" );
       return oResult;
      }

      /// <summary>
      /// Clears the log component so the modal starts blank, marks the save as an add, and opens
      /// the 620 by 436 edit window.
      /// </summary>
      public Result OnLogAdd()
      {
			Result oResult						= Result.Success;
        	ICaseHearingLog eventlog					= (ICaseHearingLog)CompList.GetByID( m_Log);
        	if( eventlog != null )
        	{
	        	oResult						+= eventlog.Clear();
	         if( oResult.IsSuccess )
	         {
	            SaveStateValue( m_STATE_IsAddNotUpdate, true );
		        	oResult						+= OpenModalWindow( PagePath + "/CaseHearingLogGridUpdate.aspx", 620, 436, m_Log );
	         }
        	}
        return oResult;
      }

		/// <summary>
		/// obj[0] must be the log entry's key as a boxed int. The entry is loaded and marked as an
		/// update before the same modal opens.
		/// </summary>
		public Result OnLogChange( params object[] obj )
		{
			Result oResult						= Result.Success;
			if( obj != null )
			{
				ICaseHearingLog eventlog				= (ICaseHearingLog)CompList.GetByID( m_Log );
	         if( eventlog != null )
	         {
					oResult						+= eventlog.Clear();
	            if( oResult.IsSuccess )
	            {
						eventlog.HearingLogKey				= (int)obj[0];
						oResult					+= eventlog.LoadByKey();
					}
	            if( oResult.IsSuccess )
	            {
	               // The flag is set only after the load succeeded, so a failed load leaves any
	               // earlier flag in place.
	               SaveStateValue( m_STATE_IsAddNotUpdate, false );
						oResult					+= OpenModalWindow( PagePath + "/CaseHearingLogGridUpdate.aspx", 620, 436, m_Log );
		         }
	         }
	      }
			return oResult;
		}

		//this method pops up the usp for choosing a hearing Result code
		public Result OnResultCodePopup( )
		{
			Result oResult			= Result.Success;

			// The new component only carries the current ebResult text into the popup call.
			ICaseHearingResult newResultCode = (ICaseHearingResult)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseHearingResult", null, CurrentUser);

			if(newResultCode != null)
			{
				newResultCode.Code = (string)GetControlValueContaining("ebResult");
			}

			//get the info viewer for the code filter and initialize passing in the HearingType they need and the current Hearing Result
			ICaseHearing oHearing	= (ICaseHearing)CompList.GetByID( m_HEARING );
			if( oHearing != null )
			{
				// The opening control's id is stored so that PopupClosed can write the chosen code
				// back into that control.
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				// The popup gets the filter group, the hearing type key and the current code, and
				// PopupClosed is its callback.
				oResult = CallChildApplet( "Welririx.CDR.CodeEnforcement.CaseFilterCodePopupApplet", new EventDelegate(PopupClosed), CDRFilterCodeGroupType.HearingResult, oHearing.HearingType.HearingTypeKey, newResultCode.Code );
			}
			return oResult;
		}

		/*
		 * 'info' is an array of objects returned from the popup
		 *  if the popup is a grid then info[0] is a GridState
		 *  if the popup is a selection list than info[0] is
		 *  the selected item.
		 */
		public Result PopupClosed( params object[] info )
		{
			// Both branches remove the session entry before writing a value, so a later popup
			// cannot reuse it. Only a grid selection returns the SetControlValue result; every
			// other path returns Success.
			if( info != null && info.Length > 0 && info[0] is GridState )
			{
				if( VContext.Session[SessionPopupSource] != null)
				{
					PerformToWindow = false;
					string strSourceId				= (string)VContext.Session[SessionPopupSource];
					VContext.Session.Remove(SessionPopupSource);
					GridState grid					= info[0] as GridState;
					// When the grid has no selected key, nothing is written, but the session entry
					// is already gone.
					if( grid.SelectedKey != null)
					{
						return SetControlValue( strSourceId, Converter.CastToString(grid.SelectedKey) );
					}
				}
			}
			else if( info != null && info.Length > 0 && VContext.Session[SessionPopupSource] != null )
			{
				string strSourceId				= (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
				// In this branch the item's ToString() text is written, and the result of
				// SetControlValue is ignored.
				SetControlValue( strSourceId, info[0].ToString() );
			}
			return Result.Success;
		}

		/// <summary>
		/// Saves the hearing without any state change. An invalid result code sets a validation
		/// message, but ValidatePageControls still runs so that its messages appear as well.
		/// </summary>
		public Result ProcessHearing()
		{
			Result oResult					= Result.Success;
			try
			{
				ICaseHearing hearing				= (ICaseHearing)CompList.GetByID( m_HEARING );
				if( hearing != null )
				{
					bool bValidate				= true;
					if( hearing.HearingResult.Code.Trim() != "" && !CDRUtils.ValidateFilterCode( CDRProductFamily.CodeEnforcement
							, CDRFilterCodeGroupType.HearingResult, hearing.HearingType.HearingTypeKey, hearing.HearingResult.Code, CurrentUser  ))
					{
						string strMsg			= "Invalid Hearing Result";
						oResult					+= SetValidationMessage( GetDecoratedName( "ebResult" ), strMsg );
						bValidate				= false;
					}
					if( ValidatePageControls() )
					{
						// The update runs only for keys above 1; a cleared hearing with key 0 is
						// not saved.
						if( bValidate && hearing.CaseHearingKey > 1 )
						{
							oResult				= hearing.UpdateHearing( );
						}
					}
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return oResult;
		}

		public Result OnCloseHearing()
		{
			return CloseModalView();
		}

		/// <summary>
		/// Records the current page and closes through CloseNoInfoViewerZoom, which does nothing,
		/// so the viewer stays as it was.
		/// </summary>
		public Result OnCloseSOP()
		{
			SaveStateValue( "CurrentPage", "CreateHearing.aspx" );
			return CloseModalView( "CloseNoInfoViewerZoom" );
		}

		//General method to close the modal window and stay on the info viewer
		public Result CloseNoInfoViewerZoom( params object[] val )
		{
			return Result.Success;
		}

		/// <summary>
		/// The page name saved in CurrentPage is cleared again by CleanUpStateSettings.
		/// </summary>
		public Result OpenSOPWindow()
		{
			SaveStateValue( "CurrentPage", "HearingTemplateSOP.aspx" );
			return OpenModalWindow( PagePath + "/HearingTemplateSOP.aspx", 600, 436, "Standard Operation Procedures" );
		}

		/// <summary>
		/// Makes Result and Complete On require each other; with a result of "X" and Complete On at
		/// MinValue, only Complete On becomes required.
		/// </summary>
		public Result OnResultTextCompDtChange()
		{
			Result oResult						= Result.Success;
			string strReqResultText				= GetDecoratedName( "ebResult" );
			string strReqResultCompDt		    = GetDecoratedName( "ebCompleteOn" );

			// The casts need a string and a DateTime from these controls; a date equal to
			// DateTime.MinValue counts as no date.
			string strResultText				= (string)GetControlValue( strReqResultText );
            DateTime dtComplete					= (DateTime)GetControlValue( strReqResultCompDt );
            
            // if Result is empty and Complete On is min, or
            // if Result is not empty and Complete On is not min, then
            // don't require either
            if( ( strResultText.Length == 0 && dtComplete.CompareTo(DateTime.MinValue) == 0 ) ||
                ( strResultText.Length > 0  && dtComplete.CompareTo(DateTime.MinValue) != 0 ) )            
            {
				oResult							+= SetControlAttribute( strReqResultText, "Required", "false" );
				if( oResult.IsSuccess )
				{
					oResult						+= SetControlAttribute( strReqResultCompDt, "Required", "false" );
				}
            }
            // if result is empty and complete on is not min, then require result
            else if ( strResultText.Length == 0  && dtComplete.CompareTo(DateTime.MinValue) != 0 )
            {
				oResult							+= SetControlAttribute( strReqResultText, "Required", "true" );
				if( oResult.IsSuccess )
				{
					oResult						+= SetControlAttribute( strReqResultCompDt, "Required", "false" );
				}
            }
            // else result is not empty and complete on is min, so require complete on
			else
			{
				oResult							+= SetControlAttribute( strReqResultText, "Required", "false" );
				if( oResult.IsSuccess )
				{
					oResult						+= SetControlAttribute( strReqResultCompDt, "Required", "true" );
				}
			}
			return oResult;
		}

		/// <summary>
		/// Opens the case viewer only for case keys above 1; there is no close callback, and the
		/// child call's result is not returned.
		/// </summary>
		public Result OnCaseViewer( )
		{
			Result oResult						= Result.Success;
			ICaseHearing oHearing				= (ICaseHearing)CompList.GetByID( m_HEARING );
			if( oHearing != null && oHearing.Case.CaseKey > 1 )
			{
				CallChildApplet( "Welririx.CDR.CodeEnforcement.CaseViewerApplet", null, oHearing.Case.CaseKey );
			}
		return oResult;
		}
        #endregion

		#region Utility Methods
		/// <summary>
		/// The three flags are copied as given, so true enables the action and false disables it.
		/// </summary>
		private Result SetAccessOnGridState( GridState gridState, bool CanAdd, bool CanEdit, bool CanDelete )
		{
			Result oResult						= Result.Success;
			if( gridState != null )
			{
				gridState.CanAdd				= CanAdd;
				gridState.CanDelete				= CanDelete;
				gridState.CanEdit				= CanEdit;
			}
			else
			{
				oResult							= new Result( this, (int)CustomResultCodes.GridStateIsNull
													, ResultSeverity.Error, "GridState was null in SetAccessOnGridState()" );
			}
			return oResult;
		}

		//This method checks if the Standard Operating Procedure button should be disabled
		private Result UpdateSOPButton( int nHearingKey ) 
		{
			Result oResult	= Result.Success;
			try
			{
				ICaseHearing oHearing =(ICaseHearing) base.CompList.GetByID( m_HEARING );
				if( oHearing != null )
				{
					oResult								= oHearing.Clear();
					if( oResult.IsSuccess )
					{
						oHearing.CaseHearingKey				= nHearingKey;
						oResult								= oHearing.LoadByKey();
					}
					if( oResult.IsSuccess )
					{
						bool bDisabled						= true;
						
                        //check the CV_HEARING_TYPE.INV_PROCEDURE (Procedure text) for a value to determine if disabled
                        string strProcedure = oHearing.HearingType.StandardOperationProcedure;
						// A null or whitespace-only procedure, such as "  ", leaves the button
						// disabled.
						if( strProcedure != null && strProcedure.Trim() != "" ) 
						{
							bDisabled	= false;
						}
						oResult										+= base.Page.AddCommand( new CmdSetInternalButtonDisabled( "btnSOP", bDisabled ) );
					}
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return oResult;
		}

		/// <summary>
		/// Returns the first control value, in enumeration order, whose key equals the id or
		/// contains "_" plus the id; "ctl_gridCaseDetails" matches "gridCaseDetails". The value's
		/// runtime type name must be exactly GridState.
		/// </summary>
		private GridState FindGridState( string sGridID )
		{
			string sGridState				= "_" + sGridID;
			IDictionaryEnumerator dictEnumerator = VContext.ControlValues.GetEnumerator();
			while( dictEnumerator.MoveNext() )
			{
				if( dictEnumerator.Key.ToString() == sGridID || dictEnumerator.Key.ToString().IndexOf( sGridState ) != -1 )
				{
					if( dictEnumerator.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState" )
					{
						return (GridState)dictEnumerator.Value;
					}
				}
			}
			return null;
		}
		#endregion

		#region Detail Methods

		/// <summary>
		/// Callback that refreshes the case detail grid; the refresh result is not returned.
		/// </summary>
		public Result UpdateDetailsGrid( params object[] val )
		{
			Result oResult					= Result.Success;
			GridState oGridState			= FindGridState( "gridCaseDetails" );
			if( oGridState != null )
			{
				oGridState.Refresh( true );
			}
			return oResult;
		}

		/// <summary>
		/// Stores the source control, then opens the detail-type picker filtered by the case type;
		/// OnCaseDetailPopupClosed handles the choice.
		/// </summary>
		public Result OnAddDetail()
		{
			Result oResult						= Result.Success;
			ICase oCase							= ((ICaseHearing)CompList.GetByID( m_HEARING )).Case;
			if( oCase != null )
			{
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				oResult									= CallChildApplet( CaseDetailsPopupAppletMoniker, new EventDelegate(OnCaseDetailPopupClosed), oCase.CaseType.CaseTypeKey );
			}
			return oResult;
		}

        /// <summary>
        /// Goes through the grid's deleted keys and loads each one into a single reused component.
        /// Keys that find no data, or whose detail type has access id 0 or 1, are passed over.
        /// </summary>
        public Result OnDeleteDetail(params object[] obj)
        {
            Result oResult = Result.Success;
            GridState oGrid = (GridState)GetControlValueContaining("gridCaseDetails");
            if (oGrid != null)
            {
                ICaseDetail oCaseDetail = (ICaseDetail)NewComponent(CaseDetailMoniker);
                if (oCaseDetail != null)
                {
                    ICase oCase = ((ICaseHearing)CompList.GetByID(m_HEARING)).Case;                    
                    if (oCase != null)
                    {
                        foreach (int nCaseDetailKey in oGrid.DeletedKeys)
                        {
                            oCaseDetail.CaseDetailKey = nCaseDetailKey;
                            oResult += oCaseDetail.LoadByKey();
                            if (oResult.IsSuccess && !oResult.IsNoDataFound)
                            {
                                int nAccessControlId = oCaseDetail.CaseDetailType.AccessItem.AccessId;
                                if (nAccessControlId != 0 && nAccessControlId != 1)
                                {
                                    string strAccessItemPath = "";
                                    // The access path must contain "/", because Remove with index
                                    // -1 throws. Path "A/B/C" is cut to "A/B" and checked as
                                    // "A/B/Delete".
                                    Result oAccessResult = CurrentUser.GetAccPath(nAccessControlId, ref strAccessItemPath);
                                    if (oAccessResult.IsSuccess)
                                    {
                                        int iLastIndex = strAccessItemPath.LastIndexOf("/");
                                        strAccessItemPath = strAccessItemPath.Remove(iLastIndex, strAccessItemPath.Length - iLastIndex);
                                        if (CurrentUser.HaveAccRight(strAccessItemPath + "/Delete", "CDR/Code Enforcement/Status Codes/Hearing/Hearing Detail/Delete/Status/" + oCaseDetail.Case.CaseInfoStatus.Code))                                        
                                        {
                                            // Only this allowed key is deleted, and the grid
                                            // shows the rows that remain.
                                            oResult += oCaseDetail.Delete();
                                            oCase.Details.RemoveByKey(nCaseDetailKey);
                                            oGrid.Refresh(true);
                                        }
                                        else
                                        {       // din't have access, value was added because access items exists in the hierrachy
                                            // When delete is refused, the details list is reloaded
                                            // and the grid refreshed before the localized message
                                            // naming the detail type is attached to the grid.
                                            oCase.Details.LoadByKey();
                                            oGrid.Refresh(true);
                                            string sMessage = null;
                                            oResult += LoadLocalString(ref sMessage, "CaseDetailsNoDeleteAccess", oCaseDetail.CaseDetailType.Description);
                                            if (oResult.IsSuccess)
                                            {
                                                oResult += SetValidationMessage(oGrid.ID, sMessage);
                                            }
                                        }
                                    }
                                    else
                                    {       // error retreiving the path name for the detail type access item
                                        // A failed path lookup is handled the same way as a
                                        // refused delete.
                                        oCase.Details.LoadByKey();
                                        oGrid.Refresh(true);
                                        string sMessage = null;
                                        oResult += LoadLocalString(ref sMessage, "CaseDetailsNoDeleteAccess", oCaseDetail.CaseDetailType.Description);
                                        if (oResult.IsSuccess)
                                        {
                                            oResult += SetValidationMessage(oGrid.ID, sMessage);
                                        }
                                    }
                                }   // no access control assaociated with this case detail type
                            }   // we are for sure deleteing a existing case detail
                         }
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// Unlike case details, a detail type with access id 0 or 1 is refused with a message. The
        /// grid is refreshed once, after all deleted keys are processed.
        /// </summary>
        public Result OnDeleteHearingDetail(params object[] obj)
        {
            Result oResult = Result.Success;
            GridState oGrid = (GridState)GetControlValueContaining("gridHearingDetails");

            if (oGrid != null)
            {
                foreach (int nHearingDetailKey in oGrid.DeletedKeys)
                {
                    // Each deleted key gets its own new component.
                    IHearingDetail oHearingDetail = (IHearingDetail)NewComponent(HearingDetailMoniker);                    
                    oHearingDetail.HearingDetailKey = nHearingDetailKey;
                    oResult += oHearingDetail.LoadByKey();

                    if (oResult.IsSuccess)
                    {
                        int nAccessControlId = oHearingDetail.HearingDetailType.AccessItem.AccessId;
                        if (nAccessControlId != 0 && nAccessControlId != 1)
                        {
                            string strAccessItemPath = "";
                            Result oAccessResult = CurrentUser.GetAccPath(nAccessControlId, ref strAccessItemPath);
                            if (oAccessResult.IsSuccess)
                            {
                                int iLastIndex = strAccessItemPath.LastIndexOf("/");
                                strAccessItemPath = strAccessItemPath.Remove(iLastIndex, strAccessItemPath.Length - iLastIndex);
                                                                            
                                // A delete needs both the type's delete right and the
                                // hearing-detail status right; only then is the row removed from
                                // the hearing's Details.
                                if (CurrentUser.HaveAccRight(strAccessItemPath + "/Delete", "CDR/Code Enforcement/Status Codes/Hearing/Hearing Detail/Delete/Status/" + oHearingDetail.CaseHearing.Case.CaseInfoStatus.Code))
                                {
                                    oResult += oHearingDetail.Delete();
                                    ((ICaseHearing)CompList.GetByID(m_HEARING)).Details.RemoveByKey(nHearingDetailKey);
                                }
                                else
                                {       // din't have access, value was added because access items exists in the hierrachy                                    
                                    SetValidationMessage(oGrid.ID, "User does not have access to delete " + oHearingDetail.HearingDetailType.Description + " hearing details.");
                                }
                            }
                            else
                            {       // error retreiving the path name for the detail type access item
                                OpenMessageBox("There was an error getting the access path from the access id.");
                            }

                        }       // no access control assaociated with this case detail type  
                        else
                        {
                            SetValidationMessage(oGrid.ID, "User does not have access to delete " + oHearingDetail.HearingDetailType.Description + " hearing details.");
                        }
                    }
                }
                oGrid.Refresh(true);
            }
            return oResult;
        }

        /// <summary>
        /// Stores the source control, then opens the hearing-detail picker filtered by the hearing
        /// type key.
        /// </summary>
        public Result OnAddHearingDetail()
        {
            Result oResult = Result.Success;
            ICaseHearingType oHearingType = ((ICaseHearing)CompList.GetByID(m_HEARING)).HearingType;
            if (oHearingType != null)
            {
                VContext.Session[SessionPopupSource] = VContext.SourceID;
                oResult = CallChildApplet(HearingDetailsPopupAppletMoniker, new EventDelegate(OnHearingDetailPopupClosed), oHearingType.HearingTypeKey);
            }
            return oResult;
        }
        
        /// <summary>
        /// val must hold at least three items, with the chosen detail type key as text at index 2;
        /// int.Parse throws when that text is not numeric.
        /// </summary>
        public Result OnCaseDetailPopupClosed(params object[] val)
		{
			Result oResult						= Result.Success;
			GridState oGridState				= FindGridState( "gridCaseDetails" );
			if( oGridState != null && val.Length > 2 && val[2].ToString().Length > 0 )
			{
				bool fFound = false;
				int nNewCaseDetailTypeKey = int.Parse( val[2].ToString() );
				ICase oCase							= ((ICaseHearing)CompList.GetByID( m_HEARING )).Case;
				// A type the case already has is not added again, so this path adds at most one
				// detail per type.
				foreach( ICaseDetail oTestCaseDetail in oCase.Details )
				{
					if( oTestCaseDetail.CaseDetailType.CaseDetailTypeKey == nNewCaseDetailTypeKey )
					{
						fFound = true;
						break;
					}
				}				
				if( !fFound )
				{
					ICaseDetail oCaseDetail			= (ICaseDetail)NewComponent( CaseDetailMoniker );
					oCaseDetail.CaseDetailType.CaseDetailTypeKey	= nNewCaseDetailTypeKey;
					oCaseDetail.Case.CaseKey			= oCase.CaseKey;
					// The detail is appended to the list and the grid refreshed only when the
					// record was added.
					oResult								= oCaseDetail.AddCaseDetail();
					if( oResult.IsSuccess )
					{
						oCase.Details.Add( oCaseDetail );
						oGridState.Refresh( true );
					}
				}
			}
			return oResult;
		}

		/// <summary>
		/// Uses the same val layout and duplicate check as OnCaseDetailPopupClosed, but adds the
		/// detail to the current hearing.
		/// </summary>
		public Result OnHearingDetailPopupClosed(params object[] val)
		{
			Result oResult = Result.Success;
			GridState oGridState = FindGridState("gridHearingDetails");

			if (oGridState != null && val.Length > 2 && val[2].ToString().Length > 0)
			{
				bool fFound = false;
				int nNewHearingDetailTypeKey = int.Parse(val[2].ToString());
				ICaseHearing oCaseHearing = (ICaseHearing)CompList.GetByID(m_HEARING);
				foreach (IHearingDetail oHearingDetail in oCaseHearing.Details)
				{
					if (oHearingDetail.HearingDetailType.HearingDetailTypeKey == nNewHearingDetailTypeKey)
					{
						fFound = true;
						break;
					}
				}
				if (!fFound)
				{
					IHearingDetail oNewHearingDetail = (IHearingDetail)NewComponent(HearingDetailMoniker);
					oNewHearingDetail.HearingDetailType.HearingDetailTypeKey = nNewHearingDetailTypeKey;
                    oNewHearingDetail.CaseHearing.CaseHearingKey = oCaseHearing.CaseHearingKey;
					oResult = oNewHearingDetail.AddHearingDetail();
					if (oResult.IsSuccess)
					{
						oCaseHearing.Details.Add(oNewHearingDetail);
						oGridState.Refresh(true);
					}
				}
			}
			return oResult;
		}
		#endregion

        #region Access Control
        /// <summary>
        /// Access is set only when the case type, hearing type and status are all non-blank. Each
        /// right needs both the case-type path and the status path.
        /// </summary>
        private Result SetAccessOnAttachmentArea()
        {
			Result oResult						= Result.Success;
			string sCaseType					= "";
			string sHearingType					= "";
			string sStatus						= "";
			ICaseHearing oHearing = (ICaseHearing)CompList.GetByID( m_HEARING );
			if( oHearing != null )
			{
				sCaseType						= oHearing.Case.CaseType.CaseType;
				sHearingType					= oHearing.HearingType.HearingType;
				sStatus							= oHearing.Case.CaseInfoStatus.Code;
			}
			if( ! ( string.IsNullOrEmpty( sCaseType.Trim() ) || string.IsNullOrEmpty( sHearingType.Trim() ) || string.IsNullOrEmpty( sStatus.Trim() ) ) ) 
			{
				bool bCanView;
				bool bCanDelete;
				bool bCanAdd;
				bCanView= ( CurrentUser.HasAccess("CDR", "Code Enforcement", "Case Types", sCaseType, "Hearing", sHearingType, "View Hearing", "View Attachments", "View Attachments")
					&& CurrentUser.HasAccess("CDR", "Code Enforcement", "Status Codes", "Hearing", "View Hearing", "View Attachments", "View","Status", sStatus ) );

				bCanDelete =  ( CurrentUser.HasAccess("CDR", "Code Enforcement", "Case Types", sCaseType, "Hearing", sHearingType, "View Hearing", "View Attachments", "Delete" )
					&& CurrentUser.HasAccess("CDR", "Code Enforcement", "Status Codes", "Hearing", "View Hearing", "View Attachments", "Delete", "Status", sStatus ) );
			
				bCanAdd = ( CurrentUser.HasAccess("CDR", "Code Enforcement", "Case Types", sCaseType, "Hearing", sHearingType, "View Hearing", "View Attachments", "Add" )
					&& CurrentUser.HasAccess("CDR", "Code Enforcement", "Status Codes", "Hearing", "View Hearing", "View Attachments", "Add", "Status", sStatus ) );

				AttachmentsCtl attachment	= (AttachmentsCtl)FindControl(GetDecoratedName("AttachmentsCtl1"));
				if(attachment !=null)
				{
					// A granted right becomes 0 and a denied right becomes -1.
					attachment.ViewAccessId	= bCanView?0:-1;
					attachment.DeleteAccessId= bCanDelete?0:-1;
					attachment.AddAccessId	= bCanAdd?0:-1;
				}
				else
				{
					// When no control instance exists, client commands set the three flags and
					// then call RefreshButtonAccess, in that order.
					oResult						+= Page.AddCommand( new CmdSetControlAttribute( GetDecoratedName( "AttachmentsCtl1") , "CanView", bCanView ) );
					oResult						+= Page.AddCommand( new CmdSetControlAttribute( GetDecoratedName( "AttachmentsCtl1") , "CanDelete", bCanDelete ) );
					oResult						+= Page.AddCommand( new CmdSetControlAttribute( GetDecoratedName( "AttachmentsCtl1") , "CanAdd", bCanAdd ) );
					oResult						+= Page.AddCommand( new CmdInvokeMethod( GetDecoratedName( "AttachmentsCtl1") , "RefreshButtonAccess" ) );
				}
			}
			return oResult;
		}

        /// <summary>
        /// Requires the same non-blank names as the attachment area; the view, delete and add
        /// rights each combine the case-type and status checks.
        /// </summary>
        private Result SetAccessOnCaseDetailArea()
        {
			Result oResult						= Result.Success;
			string sCaseType					= "";
			string sHearingType					= "";
			string sStatus						= "";
			ICaseHearing oHearing = (ICaseHearing)CompList.GetByID( m_HEARING );
			if( oHearing != null )
			{
				sCaseType						= oHearing.Case.CaseType.CaseType;
				sHearingType					= oHearing.HearingType.HearingType;
				sStatus							= oHearing.Case.CaseInfoStatus.Code;
			}
			if( ! ( string.IsNullOrEmpty( sCaseType.Trim() ) || string.IsNullOrEmpty( sHearingType.Trim() ) || string.IsNullOrEmpty( sStatus.Trim() ) ) ) 
			{
			    bool bCanView = CurrentUser.HasAccess("CDR", "Code Enforcement", "Case Types", sCaseType, "Hearing", sHearingType, "View Hearing", "View Case Details", "View Case Details")
                    && CurrentUser.HasAccess("CDR", "Code Enforcement", "Status Codes", "Hearing", "View Hearing", "View Case Details", "View", "Status", sStatus);
                
                bool bCanDelete = CurrentUser.HasAccess("CDR", "Code Enforcement", "Case Types", sCaseType, "Hearing", sHearingType, "View Hearing", "View Case Details", "Delete")
                    && CurrentUser.HasAccess("CDR", "Code Enforcement", "Status Codes", "Hearing", "View Hearing", "View Case Details", "Delete", "Status", sStatus);
                
                bool bCanAdd = CurrentUser.HasAccess("CDR", "Code Enforcement", "Case Types", sCaseType, "Hearing", sHearingType, "View Hearing", "View Case Details", "Add")
                   && CurrentUser.HasAccess("CDR", "Code Enforcement", "Status Codes", "Hearing", "View Hearing", "View Case Details", "Add", "Status", sStatus);

				//grid access
				string strGridControlName	= "gridCaseDetails";
				Grid oGrid					= (Grid)FindControl( GetDecoratedName( strGridControlName ) );
				if( oGrid != null )
				{
					oGrid.ViewAccessID		= (bCanView) ? 0 : -1;
					oGrid.DeleteAccessID	= (bCanDelete) ? 0 : -1;
					oGrid.AddAccessID		= (bCanAdd) ? 0 : -1;
				}
				else
				{
					// Without the grid control, only the delete and add flags are set on the
					// state, and the view right shows or hides the "_Outer" wrapper.
					GridState oGridState	= GetControlValueContaining<GridState>( GetDecoratedName( strGridControlName ) );
					if( oGridState != null )
					{
						oGridState.CanDelete= bCanDelete;
						oGridState.CanAdd	= bCanAdd;

						oResult				+= ShowControl( GetDecoratedName( strGridControlName ) + "_Outer", bCanView );
					}
				}

			}
			return oResult;
		}

        /// <summary>
        /// Follows the same pattern as SetAccessOnCaseDetailArea, for the hearing detail grid and
        /// its access paths.
        /// </summary>
        private Result SetAccessOnHearingDetailArea()
        {
			Result oResult						= Result.Success;
			string sCaseType					= "";
			string sHearingType					= "";
			string sStatus						= "";
			ICaseHearing oHearing = (ICaseHearing)CompList.GetByID( m_HEARING );
			if( oHearing != null )
			{
				sCaseType						= oHearing.Case.CaseType.CaseType;
				sHearingType					= oHearing.HearingType.HearingType;
				sStatus							= oHearing.Case.CaseInfoStatus.Code;
			}
			if( ! ( string.IsNullOrEmpty( sCaseType.Trim() ) || string.IsNullOrEmpty( sHearingType.Trim() ) || string.IsNullOrEmpty( sStatus.Trim() ) ) ) 
			{
			    bool bCanView = CurrentUser.HasAccess("CDR", "Code Enforcement", "Case Types", sCaseType, "Hearing", sHearingType, "View Hearing", "View Hearing Details", "View Hearing Details")
                    && CurrentUser.HasAccess("CDR", "Code Enforcement", "Status Codes", "Hearing", "View Hearing", "View Hearing Details", "View", "Status", sStatus);
                
                bool bCanDelete = CurrentUser.HasAccess("CDR", "Code Enforcement", "Case Types", sCaseType, "Hearing", sHearingType, "View Hearing", "View Hearing Details", "Delete")
                    && CurrentUser.HasAccess("CDR", "Code Enforcement", "Status Codes", "Hearing", "View Hearing", "View Hearing Details", "Delete", "Status", sStatus);
                
                bool bCanAdd = CurrentUser.HasAccess("CDR", "Code Enforcement", "Case Types", sCaseType, "Hearing", sHearingType, "View Hearing", "View Hearing Details", "Add")
                   && CurrentUser.HasAccess("CDR", "Code Enforcement", "Status Codes", "Hearing", "View Hearing", "View Hearing Details", "Add", "Status", sStatus);

				string strGridControlName	= "gridHearingDetails";
				Grid oGrid					= (Grid)FindControl( GetDecoratedName( strGridControlName ) );
				if( oGrid != null )
				{
					oGrid.ViewAccessID		= (bCanView) ? 0 : -1;
					oGrid.DeleteAccessID	= (bCanDelete) ? 0 : -1;
					oGrid.AddAccessID		= (bCanAdd) ? 0 : -1;
				}
				else
				{
					GridState oGridState	= GetControlValueContaining<GridState>( GetDecoratedName( strGridControlName ) );
					if( oGridState != null )
					{
						oGridState.CanDelete= bCanDelete;
						oGridState.CanAdd	= bCanAdd;

						oResult				+= ShowControl( GetDecoratedName( strGridControlName ) + "_Outer", bCanView );
					}
				}
			}
			return oResult;
		}   

        
		/// <summary>
		/// Stores "caseType/hearingType" in state, then sets tab visibility from the hearing's case
		/// and hearing type.
		/// </summary>
		private Result SetAccessFromHearingType()
        {
			Result oResult						= Result.Success;
			ICaseHearing app					= (ICaseHearing)CompList.GetByID( m_HEARING );
			if(app != null )
			{
				string strCaseType				= app.Case.CaseType.CaseType;
				string strHearingType			= app.HearingType.HearingType;

				CurrentHearingType				= strCaseType+"/"+strHearingType ;
				oResult							+= SetAccessOnTabPanes( app.Case, strHearingType );
			}
			return oResult;
		}

		/// <summary>
		/// Shows or hides seven tabs, each by its own view right combined with the status right. If
		/// none is granted, the hidden tab is shown and selected and the reports button is
		/// disabled.
		/// </summary>
		private Result SetAccessOnTabPanes( ICase oCase, string strHearingType )
		{
			Result oResult						= Result.Success;
			bool bHaveAccessBase;

			string strCode						= oCase.CaseType.CaseType;
			//set access to all tab pages
			string strBase						= "CDR/Code Enforcement/Case Types/"+strCode+"/Hearing/"+strHearingType+"/View Hearing/";
			bool bFoundOne						= false;
			// This check pairs the View Log rights with tabPage4.
			bHaveAccessBase						= CurrentUser.HaveAccRight( strBase + "View Log/View Log/View Log", "CDR/Code Enforcement/Status Codes/Hearing/View Hearing/View Log/View Log/View/Status/" + oCase.CaseInfoStatus.Code );
			oResult								+= Page.AddCommand( new CmdShowTab( "tpHearingInfo","tabPage4", bHaveAccessBase ) );
			if( bHaveAccessBase )
			{
				bFoundOne							= true;
			}

			bHaveAccessBase						= CurrentUser.HaveAccRight( strBase + "View Hearing Details/View Hearing Details", "CDR/Code Enforcement/Status Codes/Hearing/View Hearing/View Hearing Details/View/Status/" + oCase.CaseInfoStatus.Code );
			oResult								+= Page.AddCommand( new CmdShowTab( "tpHearingInfo", "tpgHearingDetailsPage", bHaveAccessBase ) );
			if( bHaveAccessBase )
			{
				bFoundOne							= true;
			}

			bHaveAccessBase						= CurrentUser.HaveAccRight( strBase + "View Case Details/View Case Details", "CDR/Code Enforcement/Status Codes/Hearing/View Hearing/View Case Details/View/Status/" + oCase.CaseInfoStatus.Code );
			oResult								+= Page.AddCommand( new CmdShowTab( "tpHearingInfo", "tpgCaseDetailsPage", bHaveAccessBase ) );
			if( bHaveAccessBase )
			{
				bFoundOne							= true;
			}

			// The attachment view rights decide tabPage5.
			bHaveAccessBase						= CurrentUser.HaveAccRight( strBase + "View Attachments/View Attachments", "CDR/Code Enforcement/Status Codes/Hearing/View Hearing/View Attachments/View/Status/" + oCase.CaseInfoStatus.Code );
			oResult								+= Page.AddCommand( new CmdShowTab( "tpHearingInfo","tabPage5", bHaveAccessBase ) );
			if( bHaveAccessBase )
			{
				bFoundOne							= true;
			}

			// The record-results view rights decide tabPage2.
			bHaveAccessBase						= CurrentUser.HaveAccRight( strBase + "View Record Results/View Record Results", "CDR/Code Enforcement/Status Codes/Hearing/View Hearing/View Record Results/View/Status/" + oCase.CaseInfoStatus.Code );
			oResult								+= Page.AddCommand( new CmdShowTab( "tpHearingInfo","tabPage2", bHaveAccessBase ) );
			if( bHaveAccessBase )
			{
				bFoundOne							= true;
			}

			// The attendee view rights decide tabPage3.
			bHaveAccessBase						= CurrentUser.HaveAccRight( strBase + "View Attendees/View Attendees", "CDR/Code Enforcement/Status Codes/Hearing/View Hearing/View Attendees/View/Status/" + oCase.CaseInfoStatus.Code );
			oResult								+= Page.AddCommand( new CmdShowTab( "tpHearingInfo","tabPage3", bHaveAccessBase ) );
			if( bHaveAccessBase )
			{
				bFoundOne							= true;
			}

			// The plain View Hearing rights decide tabPage1.
			bHaveAccessBase						= CurrentUser.HaveAccRight( strBase + "View Hearing", "CDR/Code Enforcement/Status Codes/Hearing/View Hearing/View/Status/" + oCase.CaseInfoStatus.Code );
			oResult								+= Page.AddCommand( new CmdShowTab( "tpHearingInfo","tabPage1", bHaveAccessBase ) );
			if( bHaveAccessBase )
			{
				bFoundOne							= true;
			}

			if( bFoundOne )
			{
				// The hidden tab stays hidden as long as at least one other tab was shown.
				oResult								+= Page.AddCommand( new CmdShowTab( "tpHearingInfo", "tabPageHidden", false ) );
			}
			else	//no tabs to show, so show the Access Denied page
			{
				oResult								+= Page.AddCommand( new CmdShowTab( "tpHearingInfo", "tabPageHidden", true ) );
				SetCurrentTab( GetDecoratedName( "tpHearingInfo"), "tabPageHidden" );
				oResult								+= Page.AddCommand( new CmdSetInternalButtonDisabled( "btReports", true ) );
			}

			return oResult;
		}

		/// <summary>
		/// With the hearing update right, DisabledCanEdit is set to true on the location, schedule,
		/// comments and docket boxes, and to false without it.
		/// </summary>
		private Result SetAccessOnTabInfo(  )
		{
			Result oResult						= Result.Success;
			bool bHaveAccessBase;
			ICaseHearing oHearing = (ICaseHearing)CompList.GetByID( m_HEARING );
			if( oHearing != null )
			{
				string strCode					= oHearing.Case.CaseType.CaseType;
				string strBase					= "CDR/Code Enforcement/Case Types/"+strCode+"/Hearing/"+oHearing.HearingType.HearingType+"/View Hearing/";
				bHaveAccessBase					= CurrentUser.HaveAccRight( strBase + "Update", "CDR/Code Enforcement/Status Codes/Hearing/View Hearing/Update/Status/" + oHearing.Case.CaseInfoStatus.Code );
				EditBox eb	;

				eb = (EditBox)FindControl( GetDecoratedName( "ebLocation" ) );
				if( eb != null)
				{
					eb.DisabledCanEdit			= bHaveAccessBase;
				}

				eb = (EditBox)FindControl( GetDecoratedName( "ebScheduleOn" ) );
				if( eb != null)
				{
					eb.DisabledCanEdit			= bHaveAccessBase;
				}

				eb = (EditBox)FindControl( GetDecoratedName( "ebComments" ) );
				if( eb != null)
				{
					eb.DisabledCanEdit			= bHaveAccessBase;
				}
				eb = (EditBox)FindControl( GetDecoratedName( "ebDocketNumber" ) );
				if( eb != null)
				{
					eb.DisabledCanEdit			= bHaveAccessBase;
				}
			}
			return oResult;
		}

		/// <summary>
		/// Sets add, edit, delete and view on the log grid from four right pairs. The view right's
		/// case-type path ends in "View Log", while its status path uses "View".
		/// </summary>
		private Result SetAccessOnLog()
		{
			Result oResult						= Result.Success;
			ICaseHearing oHearing				= (ICaseHearing)CompList.GetByID( m_HEARING );
			if( oHearing != null )
			{
				//setup strings to get access rights
				string strBase					= "CDR/Code Enforcement/Case Types/" + oHearing.Case.CaseType.CaseType + "/Hearing/" + oHearing.HearingType.HearingType + "/View Hearing/View Log/View Log/";
				string strBase2					= "CDR/Code Enforcement/Status Codes/Hearing/View Hearing/View Log/View Log/";
				string strCode					= oHearing.Case.CaseInfoStatus.Code;
				bool bCanAdd					= false;
				bool bCanUpdate					= false;
				bool bCanDelete					= false;
				bool bCanView					= false;
				
				bCanAdd							= CurrentUser.HaveAccRight( strBase + "Add", strBase2 + "Add/Status/" + strCode );
				bCanDelete						= CurrentUser.HaveAccRight( strBase + "Delete", strBase2 + "Delete/Status/" + strCode );
				bCanUpdate						= CurrentUser.HaveAccRight( strBase + "Update", strBase2 + "Update/Status/" + strCode );
				bCanView						= CurrentUser.HaveAccRight( strBase + "View Log", strBase2 + "View/Status/" + strCode );

				// A server-side grid is shown by its decorated id; otherwise the grid state is
				// changed and the "_Outer" wrapper is shown or hidden.
				Grid gd		= (Grid)FindControl( GetDecoratedName( m_LOG_GRID_ID ) );
				if(gd!=null)
				{
					gd.CanAdd					= bCanAdd;
					gd.CanEdit					= bCanUpdate;
					gd.CanDelete				= bCanDelete;
					oResult						+= ShowControl( GetDecoratedName( m_LOG_GRID_ID ), bCanView );
				}
				else
				{
					GridState gridState			= GetControlValueContaining<GridState>( GetDecoratedName( m_LOG_GRID_ID ) );
					if( gridState!=null)
					{
						gridState.CanAdd		= bCanAdd;
						gridState.CanEdit		= bCanUpdate;
						gridState.CanDelete		= bCanDelete;
						oResult					+= ShowControl( GetDecoratedName( m_LOG_GRID_ID )+"_Outer", bCanView );
					}
				}
			}
			return oResult;
		}
		#endregion
	}
}
