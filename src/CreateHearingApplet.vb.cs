/*
 * Drives the modal window for creating a hearing on a case or changing an existing one, along with
 * its attendee grid, log grid and standard-operation-procedure window. SetDefaultValues registers
 * the hearing, attendee and single-log components in CompList and seeds state lists. One of the
 * InitView overloads then loads or clears the hearing, registers its log collection and opens the
 * page. InitialLoad sets up the controls only while the "CurrentPage" state value names the
 * hearing page. Event handlers read control values, change the shared hearing component and its
 * collections, and open or close further modal windows whose close callbacks refresh grids. Log
 * entries are edited through a separate single log component, and a state flag tells the save
 * handler whether to add an entry or update one.
 */
using Welririx.CDR.Common;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

using System;
using System.Web.UI.WebControls;
using System.Collections;
using FormUtil = Welririx.CDR.Common.FormUtil;

namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>
    /// Applet used to create a new hearing or update an existing hearing.
    /// </summary>
    public class CreateHearingApplet : ChildVisualApplet
    {
        /// <summary>
        /// CompList ID of the standalone log component that serves as the edit buffer for OnLogAdd,
        /// OnLogChange and OnClickSaveEventLog. It is distinct from m_Log, the ID under which
        /// InitView registers the hearing's whole log collection. It is also passed as the log
        /// window's title.
        /// </summary>
        private const string m_HearingLog = "Log";  // Added for ISS-46141
        /// <summary>
        /// State key for a bool that is true when the log window was opened to add an entry and
        /// false when it was opened to change one. OnClickSaveEventLog reads it and clears it after
        /// a successful save.
        /// </summary>
        private const string m_STATE_IsAddNotUpdate = "IsAddNotUpdate";     // Added for ISS-46141
        private const string m_Hearing = "CaseHearing";
        private const string m_Attendee = "CaseHearingAttendee";
        private const string m_Log = "CaseHearingLog";
        private const string m_Attendee_Grid_ID = "gdAttendee";
        private const string m_Log_Grid_ID = "gdLog";
        /// <summary>
        /// State keys under which SetDefaultValues stores empty ArrayLists. OnDeleteLog appends
        /// removed log keys to the list under m_Deleted_Log_Keys, and CleanUpStateSettings clears
        /// both lists.
        /// </summary>
        private const string m_Deleted_Attendee_Keys = "DeletedAttendeeList";
        private const string m_Deleted_Log_Keys = "DeletedLogList";
        /// <summary>
        /// State key for the hearing type key last chosen in OnHearingTypeChange. OpenSOPWindow
        /// reads it back with an int cast.
        /// </summary>
        private const string m_ChgHearTypeKey = "ChgHearingTypeKey";
        
        /// <summary>
        /// Moniker strings handed to NewComponent to create the hearing, attendee, log and hearing
        /// type components and their collections.
        /// </summary>
        private const string m_Moniker_Hearing = "Welririx.CDR.CodeEnforcement.CaseHearing";
        private const string m_Moniker_HearingAttendee = "Welririx.CDR.CodeEnforcement.CaseHearingAttendee";
        private const string m_Moniker_HearingAttendeeCollection = "Welririx.CDR.CodeEnforcement.CaseHearingAttendeeCollection";
        private const string m_Moniker_HearingLog = "Welririx.CDR.CodeEnforcement.CaseHearingLog";
        private const string m_Moniker_HearingLogCollection = "Welririx.CDR.CodeEnforcement.CaseHearingLogCollection";
        private const string m_Moniker_HearingType = "Welririx.CDR.CodeEnforcement.CaseHearingType";
        private const string m_Moniker_HearingTypeCollection = "Welririx.CDR.CodeEnforcement.CaseHearingTypeCollection";
        private const string m_Moniker_Type = "Welririx.CDR.CodeEnforcement.CaseType";

        #region "Base Class Members Overrides"

        /// <summary>
        /// Page that InitView(int, int) opens in an 800 by 711 modal window. Its file name
        /// "CreateHearing.aspx" is also the CurrentPage state value that InitialLoad checks for.
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                return (PagePath + "/CreateHearing.aspx");
            }
        }

        /// <summary>
        /// override to create the objects and add them in the CompList
        /// </summary>
        /// <returns></returns>
        /// 
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;

            try
            {

                // The base defaults run first. Components are created and registered only when the
                // base defaults succeed; otherwise the base result is returned unchanged.
                result = base.SetDefaultValues();

                if (result.IsSuccess)
                {
                    ICaseHearing pHearing = (ICaseHearing)this.NewComponent(m_Moniker_Hearing, this.CurrentUser);
                    if (pHearing != null)
                    {
                        pHearing.AutoLoad = false;//This tells the web framework not to load the case when LoadByKey is called
                        // Registered under m_Hearing, the ID that every handler in this class uses
                        // to look up the hearing.
                        this.CompList.Add(pHearing, m_Hearing);
                    }

                    ICaseHearingAttendee pHearingAttendee = (ICaseHearingAttendee)this.NewComponent(m_Moniker_HearingAttendee, this.CurrentUser);
                    if (pHearingAttendee != null)
                    {
                        this.CompList.Add(pHearingAttendee, m_Attendee);
                    }

                    ICaseHearingLog pHearingLog = (ICaseHearingLog)this.NewComponent(m_Moniker_HearingLog, this.CurrentUser);
                    if (pHearingLog != null)
                    {
                        // Registered under m_HearingLog ("Log"), not m_Log. This component is the
                        // single entry edited in the log window, while m_Log later holds the
                        // hearing's whole log collection.
                        this.CompList.Add(pHearingLog, m_HearingLog);
                    }

                    // Fresh empty lists for the keys of deleted attendees and log entries.
                    // OnDeleteLog adds to the log list only when the hearing was loaded.
                    ArrayList arDelKeys = new ArrayList();
                    if (arDelKeys != null)
                    {
                        this.SaveStateValue(m_Deleted_Attendee_Keys, arDelKeys);
                    }

                    ArrayList arDelLog = new ArrayList();
                    if (arDelLog != null)
                    {
                        this.SaveStateValue(m_Deleted_Log_Keys, arDelLog);
                    }
                }
            }
            catch (Exception err)
            {
                // An exception is shown to the user instead of propagating, and the result
                // obtained so far is returned.
                this.OpenErrorBox(err);
            }

            return result;
        }

        /// <summary>
        /// override to clear the state values used by this applet
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            // Clears the state values this applet saves, after the base class has cleared its own.
            this.ClearStateValue("Currentpage");
            this.ClearStateValue(m_Deleted_Attendee_Keys);
            this.ClearStateValue(m_Deleted_Log_Keys);
            this.ClearStateValue(m_ChgHearTypeKey);
            this.ClearStateValue(m_STATE_IsAddNotUpdate); // Added for ISS-46141
        }

        #endregion

        /// <summary>
        /// This method is to maintain back ward compatibility. The caller passes in the entire case and not the case key
        /// </summary>
        /// <param name="comp"></param>
        /// <returns></returns>
        public Result InitView(ICase comp)
        {
            // Hearing key 1 is not greater than 1, so this call reaches the new-hearing branch of
            // InitView(int, int) with the given case attached. For CaseKey 57, the hearing is
            // cleared and its Case.CaseKey is set to 57.
            return this.InitView(1, comp.CaseKey);
        }
        /// <summary>
        /// This is the overridden version of InitView with 1 parameter.
        /// </summary>
        /// <param name="oHearingKey"></param>
        /// <returns></returns>
        public override Result InitView(object oHearingKey)
        {
            Result result = Result.Success;

            // A null key does nothing and returns Success, so no window opens.
            if (oHearingKey != null)
            {
                // The key is converted through its string form, and the case key is passed as 0. A
                // key of 1 or less therefore starts a new hearing with case key 0.
                int nHearingKey = Converter.CastToInt(oHearingKey.ToString());
                result = this.InitView(nHearingKey, 0);
            }

            return result;
        }
        /// <summary>
        /// This version of InitView takes the hearing key and, optionally, the case key.
        /// </summary>
        /// <param name="oParam"></param>
        /// <returns></returns>
        public Result InitView(object[] oParam)
        {
            Result result = Result.Success;

            if (oParam != null && oParam[0] != null)
            {
                int nHearingKey = Converter.CastToInt(oParam[0]);
                int nCaseKey = 0;

                // The case key is used only when it is present and greater than 1. For { 12, 1 }
                // the call becomes InitView(12, 0); for { 0, 57 } it becomes InitView(0, 57),
                // which is a new hearing on case 57.
                if ((oParam.Length > 1) && (oParam[1] != null) && Converter.CastToInt(oParam[1]) > 1)
                {
                    nCaseKey = Converter.CastToInt(oParam[1]);
                }
                result = this.InitView(nHearingKey, nCaseKey);
            }
            return result;
        }

        /// <summary>
        /// This is the overridden version of InitView with 2 parameters.
        /// </summary>
        /// <param name="nHearingKey"></param>
        /// <param name="nCaseKey"></param>
        /// <returns></returns>
        public Result InitView(int nHearingKey, int nCaseKey)
        {
            Result result = Result.Success;

            try
            {
                // The hearing component comes from SetDefaultValues. If it is missing, nothing
                // loads and Success is returned without opening the window.
                ICaseHearing pHearing = (ICaseHearing)this.CompList.GetByID(m_Hearing);

                if (pHearing != null)
                {
                    // A key of 1 or less means a new hearing. The same threshold appears in
                    // InitialLoad, OpenSOPWindow and OnDeleteLog.
                    if (nHearingKey > 1)
                    {//this is a case hearing update. Load case hearing
                        pHearing.CaseHearingKey = nHearingKey;
                        result = pHearing.LoadByKey();
                        if (result.IsSuccess)
                        {//to load the child collections of Case hearing
                            pHearing.ProcessCollectionsRecursively = true;
                        }
                    }
                    else
                    {//this is a new case hearing. Clear component
                        result = pHearing.Clear();
                        if (result.IsSuccess)
                        {
                            // A new hearing is attached to the given case.
                            // AddHearingTypeItemsToDropDownMenu later reads this case's CaseType
                            // to list the hearing types.
                            pHearing.Case.CaseKey = nCaseKey;
                            pHearing.ProcessCollectionsRecursively = false;
                        }
                    }

                    if (result.IsSuccess)
                    {//replace the old collection with new one
                        this.CompList.Add(pHearing.HearingLogs, m_Log);
                        //set the current page in state obj
                        this.SaveStateValue("CurrentPage", "CreateHearing.aspx");

                        // Saving "CreateHearing.aspx" as CurrentPage before opening lets
                        // InitialLoad recognise this page when the window loads. A failed load or
                        // clear skips both the registration and the window.
                        result = this.OpenModalWindow(this.PageUrl, 800, 711, "Hearing");
                    }
                }
            }
            catch (Exception err)
            {
                this.OpenErrorBox(err);
            }
            return result;
        }

        /// <summary>
        /// This is called on initial load of the page. Populates the ddl and sets the defaults
        /// </summary>
        /// <returns></returns>
        protected override Result InitialLoad()
        {
            // Disable SOP button on show 
            Result result = base.InitialLoad();

            if (result.IsSuccess == true)
            {
                // The hearing controls are set up only while CurrentPage names this page.
                // OpenSOPWindow sets it to the SOP page, and OnCloseSOP sets it back.
                string strCurrentPage = Convert.ToString(this.GetStateValue("CurrentPage"));
                if (strCurrentPage != null && strCurrentPage != "" && strCurrentPage.CompareTo("CreateHearing.aspx") == 0)
                {
                    ICaseHearing pHearing = (ICaseHearing)this.CompList.GetByID(m_Hearing);
                    if (pHearing != null)
                    {

                        // An existing hearing shows its type in ebHearingType and clears the
                        // dropdown's Bind. Its SOP button is enabled only when the type has
                        // non-blank SOP text.
                        if (pHearing.CaseHearingKey > 1)
                        {
                            bool bDisable = true;
                            if (pHearing.HearingType.StandardOperationProcedure != null && pHearing.HearingType.StandardOperationProcedure.Trim() != "")
                                bDisable = false;

                            result += Page.AddCommand(new CmdSetInternalButtonDisabled("btnSOP", bDisable));


                            if (result.IsSuccess == true)
                            {
                                result = Page.AddCommand(new CmdSetControlAttribute("ebHearingType", "Visible", true));
                                DropDownBox hearingTypeDDB = (DropDownBox)this.FindControl("ddbHearingType");
                                if (hearingTypeDDB != null)
                                {
                                    hearingTypeDDB.Bind = "";
                                }
                            }
                        }
                        else
                        {
                            // The new-hearing setup runs only when the current page object is a
                            // CreateHearing page; otherwise the base result is returned.
                            CreateHearing appletPage = this.VContext.Page as CreateHearing;
                            if (appletPage != null)
                            {


                                result = this.EnableControl("ddbHearingType", true);
                                if (result.IsSuccess == true)
                                {
                                    DropDownBox oDDB = (DropDownBox)this.FindControl("ddbHearingType");
                                    if (oDDB != null)
                                    {
                                        oDDB.Visible = true;
                                    }
                                    else
                                    {
                                        // A missing dropdown becomes an error result, which stops
                                        // the list from being filled below.
                                        result = new Result(3900996, ResultSeverity.Error, "Failed to Find Hearing Type Dropdown Box");
                                    }

                                    Welririx.UI.Web.Controls.EditBox oEdb = (Welririx.UI.Web.Controls.EditBox)this.FindControl("ebHearingType");
                                    if (oEdb != null)
                                    {
                                        oEdb.Bind = "";
                                    }
                                }

                                if (result.IsSuccess == true)
                                {
                                    // Filling the list also runs OnHearingTypeChange, so the
                                    // selected type's defaults and SOP button state are applied at
                                    // once.
                                    result = AddHearingTypeItemsToDropDownMenu();
                                }
                            }
                        }
                    }
                }
            }
           
            return result;
        }

        /// <summary>
        /// Callback of the question box that OnSaveHearing opens when the maximum load is exceeded.
        /// objInput[0] holds the clicked button's text, and only "Yes" adds the hearing and closes
        /// the window.
        /// </summary>
        public Result OnMaxLoadMsgBoxClick(params object[] objInput)
        {
            Result result = Result.Success;

            if (objInput[0] != null)
            {
                if (Converter.CastToString(objInput[0]).Equals("Yes"))
                {
                    ICaseHearing pHearing = (ICaseHearing)this.CompList.GetByID(m_Hearing);
                    
                    if (pHearing != null)
                    {
                        // Repeats OnSaveHearing's load of the hearing type from the dropdown, then
                        // adds the hearing without running the load check again.
                        pHearing.HearingType.HearingTypeKey = Converter.CastToInt(this.GetControlValue("ddbHearingType"));
                        result = pHearing.HearingType.LoadByKey();

                        if (result.IsSuccess == true)
                        {

                            result = pHearing.AddHearing();
                        }

                        if (result.IsSuccess == true)
                        {
                            result = this.CloseModalView();
                        }
                    }
                }
                else
                {
                    // Any answer other than Yes keeps the window open and returns an informational
                    // result.
                    result = new Result(3900995, ResultSeverity.Information, "Hearing Maximum Load Exceeded for ScheduleDate");
                }
            }

            return result;
        }
        /// <summary>
        /// Save handler of the hearing window. It adds the hearing directly when the load check
        /// passes, and otherwise asks the user first.
        /// </summary>
        public Result OnSaveHearing()
        {
            Result result = Result.Success;

            try
            {
                // Failed page validation returns Success without saving, so the window stays open.
                if (this.ValidatePageControls() == false)
                {
                    return result;
                }
                ICaseHearing pHearing = (ICaseHearing)this.CompList.GetByID(m_Hearing);

                if (pHearing != null)
                {
                    bool bValidFlag = false;
                    
                    pHearing.HearingType.HearingTypeKey = Converter.CastToInt(this.GetControlValue("ddbHearingType"));
                    result = pHearing.HearingType.LoadByKey();
                    // A failed load of the hearing type stays in the result and skips the branch below.
                    result += pHearing.IsHearingMaxLoadOkay(pHearing.HearingType, pHearing.ScheduleDateTime, out bValidFlag);

                        // bValidFlag is consulted only when both the type load and the load check
                        // succeed. True adds the hearing and closes the window; false asks the
                        // user and defers to OnMaxLoadMsgBoxClick.
                        if (result.IsSuccess)
                        {
                            if (bValidFlag)
                            {
                                result += pHearing.AddHearing();

                                if (result.IsSuccess == true)
                                {
                                    result = this.CloseModalView();
                                }
                            }
                            else
                            {
                                // The result of opening the box replaces any earlier result, and
                                // the hearing is not added here.
                                result = this.OpenMessageBox("Hearing Maximum Load Exceeded for Date Selected. Continue?", CmdShowMessageBox.MessageBoxType.Question, new Welririx.UI.Web.Events.EventDelegate(this.OnMaxLoadMsgBoxClick), Welririx.UI.Web.Controls.CmdShowMessageBox.MessageBoxButton.YesNo);
                            }
                        }
                }
            }
            catch (Exception err)
            {
                this.OpenErrorBox(err);
            }

            return result;
        }

        /// <summary>
        /// Closes this modal window when the user clicks on the Cancel button in the modal window
        /// </summary>
        /// <returns>A Result object which specifies if the update was successful or not</returns>
        public Result OnCloseHearing()
        {
            return this.CloseModalView();
        }
        public Result OnCloseSOP()
        {
            // CurrentPage is reset to the hearing page before the SOP window closes, so
            // InitialLoad again recognises CreateHearing.aspx. CloseNoInfoViewerZoom is named as
            // the close callback.
            this.SaveStateValue("CurrentPage", "CreateHearing.aspx");
            return this.CloseModalView("CloseNoInfoViewerZoom");

        }

        /// <summary>
        /// Close callback of the SOP window; it does nothing and returns Success.
        /// </summary>
        public Result CloseNoInfoViewerZoom(params object[] val)
        {
            return Result.Success;
        }

        public Result OpenSOPWindow()
        {

            ICaseHearing pHearing = (ICaseHearing)this.CompList.GetByID(m_Hearing);
            // When the hearing's own type key is still 1 or less but OnHearingTypeChange saved a
            // chosen key, that type is loaded so the SOP window has its text. The load result is
            // not checked.
            if (pHearing != null && pHearing.HearingType.HearingTypeKey <= 1 && this.GetStateValue(m_ChgHearTypeKey)!=null)
            {
                pHearing.HearingType.HearingTypeKey = (int)this.GetStateValue(m_ChgHearTypeKey);
                pHearing.HearingType.LoadByKey();
            }
        


            // While this CurrentPage value is set, InitialLoad skips the hearing setup.
            this.SaveStateValue("CurrentPage", "HearingTemplateSOP.aspx");

            return this.OpenModalWindow(PagePath + "/HearingTemplateSOP.aspx", 600, 436, "Standard Operation Procedures");
        }

        /// <summary>
        /// Loads the type chosen in the dropdown into a fresh component and, when the type is
        /// found, applies it to the hearing with today's date.
        /// </summary>
        public Result OnHearingTypeChange()
        {
            Result result = Result.Success;
            int nHearingTypeKey = Converter.CastToInt(GetControlValue("ddbHearingType"));
            ICaseHearing pHearing = (ICaseHearing)this.CompList.GetByID(m_Hearing);
            if (pHearing != null)
            {
                ICaseHearingType pHearingType = (ICaseHearingType)this.NewComponent(m_Moniker_HearingType, this.CurrentUser);
                
                if (pHearing != null && pHearingType != null)
                {//there are two db calls for this. perhaps will have to change this to single sp 
                    pHearingType.HearingTypeKey = nHearingTypeKey;
                    result = pHearingType.LoadByKey();
                    // A failed load or a NoDataFound result takes the else branch below. There the
                    // user is told that no type is defined, ebHearingType is blanked, and the load
                    // result is returned.
                    if(result.IsSuccess && !result.IsNoDataFound)
                    {
                        result = pHearing.PopulateHearingfromType(pHearingType, ServerApplication.GetDateToday());

     
                    if (result.IsSuccess)
                    {

                        GridState attendeeGridState = GetControlValue(m_Attendee_Grid_ID) as GridState;
                        // The attendee grid is refreshed so that it shows the hearing after the
                        // type has been applied.
                        if (attendeeGridState != null)
                            attendeeGridState.Refresh(true);

                        // The SOP button is disabled unless the hearing's type has non-blank SOP
                        // text, the same rule InitialLoad uses.
                        bool bDisable = true;
                        if (pHearing.HearingType.StandardOperationProcedure != null && pHearing.HearingType.StandardOperationProcedure.Trim() != "")
                            bDisable = false;

                        result += Page.AddCommand(new CmdSetInternalButtonDisabled("btnSOP", bDisable));

                        // Remembered for OpenSOPWindow, which loads this key when the hearing's
                        // own type key is still 1 or less.
                        this.SaveStateValue(m_ChgHearTypeKey, nHearingTypeKey);

                    }
                }
                else
                {
                    this.OpenMessageBox("There is no type defined for this case type.");
                    SetControlValue("ebHearingType", "");
                }
                    
                }
            }
            return result;
        }
        /// <summary>
        /// Handles a delete in the attendee grid by removing the first deleted key from the
        /// hearing's attendee collection.
        /// </summary>
        public Result OnDeleteAttendee()
        {
            Result result = Result.Success;
            ICaseHearing pHearing = (ICaseHearing)this.CompList.GetByID(m_Hearing);

            if (pHearing != null)
            {
                GridState StateObj = (GridState)this.GetControlValue(m_Attendee_Grid_ID);
                // Only DeletedKeys[0] is handled per event, and an empty list leaves the
                // collection unchanged.
                if (StateObj != null && StateObj.DeletedKeys.Count > 0)
                {
                    pHearing.HearingAttendees.RemoveByKey(StateObj.DeletedKeys[0]);
                }
            }

            return result;
        }
        /// <summary>
        /// This method will handle the Save event from the hearing log update page
        /// </summary>       
        /// <param name="obj"></param>
        /// <returns></returns>
        public Result OnClickSaveEventLog(params object[] obj)
        {
            Result result = Result.Success;
            // Invalid input returns Success without saving and keeps the log window open.
            if (this.ValidatePageControls() == true)
            {
                // The "Log" buffer holds the fields entered in the log window.
                ICaseHearingLog pHearingLog = (ICaseHearingLog)this.CompList.GetByID(m_HearingLog);
                if (pHearingLog != null)
                {
                    ICaseHearing pHearing = (ICaseHearing)this.CompList.GetByID(m_Hearing);
                    // Without the add/update flag set by OnLogAdd or OnLogChange nothing is
                    // written, though the window still closes below.
                    if (pHearing != null && this.GetStateValue(m_STATE_IsAddNotUpdate) != null)
                    {
                        bool bIsAddNotUpdate = (bool)this.GetStateValue(m_STATE_IsAddNotUpdate);
                        // A new component receives the edited fields, so the collection never
                        // holds the shared "Log" buffer, which OnLogAdd and OnLogChange clear and
                        // refill.
                        ICaseHearingLog pHearingLogToAddOrUpd = (ICaseHearingLog)this.NewComponent(m_Moniker_HearingLog, this.CurrentUser);
                        pHearingLogToAddOrUpd.LogType = pHearingLog.LogType;
                        pHearingLogToAddOrUpd.LoggedBy = pHearingLog.LoggedBy;
                        pHearingLogToAddOrUpd.LogDateTime = pHearingLog.LogDateTime;
                        pHearingLogToAddOrUpd.Comments = pHearingLog.Comments;
                        pHearingLogToAddOrUpd.HearingLogKey = pHearingLog.HearingLogKey;
                        if (bIsAddNotUpdate == false)
                            result += this.UpdateEventLog(pHearingLogToAddOrUpd, pHearing);
                        else
                            result += this.AddEventLog(pHearingLogToAddOrUpd, pHearing);
                    }
                    if (result.IsSuccess)
                    {
                        // After success the flag is cleared and the window closes with
                        // UpdateEventLogGrid as its callback, which redraws the log grid.
                        this.ClearStateValue(m_STATE_IsAddNotUpdate);
                        this.CloseModalView("UpdateEventLogGrid");
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Close callback of the log window. The log grid's data is cleared and reloaded so the
        /// added or changed entry shows.
        /// </summary>
        public Result UpdateEventLogGrid(params object[] obj)
        {
            Result result = Result.Success;
            // The grid is found by a control name containing "gdLog".
            GridState gs = (GridState)this.GetControlValueContaining(m_Log_Grid_ID);
            if (gs != null)
            {
                result += gs.ClearData();
                result += gs.Refresh(true);     // Set to true to populate the grid
            }
            return result;
        }

        private Result AddEventLog(ICaseHearingLog eventlog, ICaseHearing app)
        {
            Result result = Result.Success;
            // The new entry's key is its own hash code, so that OnLogChange and OnDeleteLog can
            // find or remove it by key.
            eventlog.HearingLogKey = eventlog.GetHashCode();
            result += app.HearingLogs.Add(eventlog);
            return result;
        }
        private Result UpdateEventLog(ICaseHearingLog eventlog, ICaseHearing app)
        {
            Result result = Result.Success;
            // The entry to change is found by key. If the lookup fails or finds nothing, the
            // collection is left as it is and the lookup result is returned.
            IComponent component; result += app.HearingLogs.FindByKey(eventlog.HearingLogKey, out component);
            if (result.IsSuccess && component != null)
            {
                ((ICaseHearingLog)component).HearingLogKey = eventlog.HearingLogKey;
                ((ICaseHearingLog)component).LoggedBy = eventlog.LoggedBy;
                ((ICaseHearingLog)component).LogDateTime = eventlog.LogDateTime;
                ((ICaseHearingLog)component).LogType = eventlog.LogType;
                ((ICaseHearingLog)component).Comments = eventlog.Comments;
            }
            return result;

        }
        public Result OnCloseLogGrid()
        {
            Result result = Result.Success;
            // Closes the log window without naming UpdateEventLogGrid as a callback, so the grid
            // is not redrawn.
            result = this.CloseModalView(false, false);
            return result;
        }

        /// <summary>
        /// Opens the modal window to add a new hearing log entry.
        /// </summary>
        /// <returns>A Result object which specifies if the update was successful or not</returns>
        public Result OnLogAdd()
        {
            Result result = Result.Success;

            ICaseHearingLog eventlog = (ICaseHearingLog)this.CompList.GetByID(m_HearingLog);
            if (eventlog != null)
            {
                // The buffer is cleared so the window opens empty, and setting the flag to true
                // makes OnClickSaveEventLog add a new entry.
                result += eventlog.Clear();
                if (result.IsSuccess)
                {
                    this.SaveStateValue(m_STATE_IsAddNotUpdate, true);
                    result += this.OpenModalWindow(this.PagePath + "/CaseHearingLogGridUpdate.aspx", 620, 436, m_HearingLog);

                }
            }
            return result;
        }
        /// <summary>
        /// Opens the log window for the grid row whose key is obj[0], which must be a boxed int
        /// because of the direct cast. A null obj does nothing.
        /// </summary>
        public Result OnLogChange(params object[] obj)
        {
            Result result = Result.Success;
            if (obj != null)
            {
                ICaseHearing pCaseHearing = (ICaseHearing)this.CompList.GetByID(m_Hearing);
                if (pCaseHearing != null)
                {
                    ICaseHearingLog hearingsChangeSelectedLog = (ICaseHearingLog)this.CompList.GetByID(m_HearingLog);
                    if (hearingsChangeSelectedLog != null)
                    {
                        // The buffer is cleared and loaded with key 1 before the selected entry's
                        // fields are copied over it.
                        result += hearingsChangeSelectedLog.Clear();
                        hearingsChangeSelectedLog.HearingLogKey = 1;
                        result += hearingsChangeSelectedLog.LoadByKey();

                        if (result.IsSuccess)
                        {
                            IComponent pHearingLog;
                            GridState oGS = (GridState)this.GetControlValue(m_Log_Grid_ID);
                            if (oGS != null)
                            {
                                // The row key is looked up in the hearing's in-memory log
                                // collection, so entries added by AddEventLog with hash-code keys
                                // are found as well.
                                result += pCaseHearing.HearingLogs.FindByKey((int)obj[0], out pHearingLog);
                                if (result.IsSuccess && pHearingLog != null)
                                {
                                    hearingsChangeSelectedLog.HearingLogKey = ((ICaseHearingLog)pHearingLog).HearingLogKey;
                                    hearingsChangeSelectedLog.LoggedBy = ((ICaseHearingLog)pHearingLog).LoggedBy; 
                                    hearingsChangeSelectedLog.LogDateTime = ((ICaseHearingLog)pHearingLog).LogDateTime;
                                    hearingsChangeSelectedLog.LogType = ((ICaseHearingLog)pHearingLog).LogType;
                                    hearingsChangeSelectedLog.Comments = ((ICaseHearingLog)pHearingLog).Comments;
                                }
                            }
                            // A false flag makes the save update the entry. The window opens even
                            // when the grid state is missing, showing the buffer as it was loaded.
                            if (result.IsSuccess)
                            {
                                this.SaveStateValue(m_STATE_IsAddNotUpdate, false);
                                // Open up the modal window
                                result += this.OpenModalWindow(PagePath + "/CaseHearingLogGridUpdate.aspx", 620, 436, m_HearingLog);

                            }
                        }
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// This method will handle the delete event from the hearing log grid
        /// </summary>
        /// <returns></returns>
        public Result OnDeleteLog()
        {
            Result result = Result.Success;
            ICaseHearing pHearing = (ICaseHearing)this.CompList.GetByID(m_Hearing);

            if (pHearing != null)
            {
                GridState StateObj = (GridState)this.GetControlValue(m_Log_Grid_ID);
                // Only DeletedKeys[0] is removed per event; an empty list does nothing.
                if (StateObj != null && StateObj.DeletedKeys.Count > 0)
                {
                    pHearing.HearingLogs.RemoveByKey(StateObj.DeletedKeys[0]);

                    // Deleted keys are recorded only for a loaded hearing and only for keys above
                    // 1. For key "42" the list gains 42, while on a new hearing nothing is
                    // recorded.
                    if (pHearing.IsLoaded)
                    {
                        int hearingLogKey = Converter.CastToInt(StateObj.DeletedKeys[0].ToString());
                        if (hearingLogKey > 1)
                        {
                            // Keep track of the deleted log entry keys.
                            ArrayList DelLogKeyList = (ArrayList)this.GetStateValue(m_Deleted_Log_Keys);
                            // If the state list is absent, the removal still stands but the key is
                            // not recorded.
                            if (DelLogKeyList != null)
                            {
                                DelLogKeyList.Add(hearingLogKey);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// This function populates the  HearingType dropdown menu with items containing HearingType as text and 
        /// HearingTypeKey as value attribute.
        /// </summary>
        /// <returns>Result</returns>
        private Result AddHearingTypeItemsToDropDownMenu()
        {
            Result result = Result.Success;

            try
            {
                // Get parameters from HearingType
                ICaseHearing oHearing = (ICaseHearing)this.CompList.GetByID(m_Hearing);
                if (oHearing != null)
                {
                    // Hearing types are listed for the case type of the hearing's case, which is
                    // set in InitView's new-hearing branch.
                    int nCaseTypeKey = oHearing.Case.CaseType.CaseTypeKey;
                    ICaseHearingTypeCollection oHearingTypeCollection = (ICaseHearingTypeCollection)this.NewComponent(m_Moniker_HearingTypeCollection,this.CurrentUser);
                    if (oHearingTypeCollection != null)
                    {
                        oHearingTypeCollection.CaseType = nCaseTypeKey;
                        result = oHearingTypeCollection.Load();
                        // NoDataFound is treated like a failure here: the dropdown stays empty,
                        // OnHearingTypeChange is not run, and the NoDataFound result is returned.
                        if (result.IsSuccess && (result.Code != Result.NoDataFound.Code))
                        {
                            //Convert collection into dropdownbox items.
                            DropDownBox oDDB = (DropDownBox)this.FindControl("ddbHearingType");
                            if (oDDB != null)
                            {
                                foreach (ICaseHearingType currentType in oHearingTypeCollection)
                                {
                                    // For type "ADM", description "Admin hearing" and key 7, the
                                    // item reads "ADM - Admin hearing" with value "7".
                                    // OnHearingTypeChange and OnSaveHearing convert that value
                                    // back to an int.
                                    string text = currentType.HearingType + " - " + currentType.Description;
                                    DropDownItem item = new DropDownItem();
                                    item.Text = text;
                                    item.Value = Converter.CastToString(currentType.HearingTypeKey);
                                    oDDB.AddItem(item);
                                }

                                // On a new hearing, show the first SOP immediately.
                                result =  OnHearingTypeChange();
                            }                     
                        } 
                    }
                }
            }
            catch (Exception err)
            {
                // An exception is shown in an error box, and the result obtained so far is
                // returned.
                this.OpenErrorBox(err);
            }



            return result;
        }
        /// <summary>
        /// This function sets the value of HearingType in the hearing object and loads it.
        /// </summary>
        /// <param name="oHearing"></param>
        /// <returns>Result</returns>
        private Result AppendHearingTypeToObject(ICaseHearing oHearing)
        {
            Result result = Result.Success;

            try
            {
                // The dropdown value is put into the type's HearingType code rather than its key,
                // and Load is then called with the hearing's case type set as well.
                string strCode = (string)this.GetControlValue("ddbHearingType");
                oHearing.HearingType.HearingType = strCode;

                if (result.IsSuccess)
                {
                    int nCaseType = oHearing.Case.CaseType.CaseTypeKey;
                    oHearing.HearingType.CaseType.CaseTypeKey = nCaseType;
                    result = oHearing.HearingType.Load();
                }
            }
            catch (Exception err)
            {
                this.OpenErrorBox(err);
            }
            return result;
        }
    }
}
