/*
 * Drives a hearing search page: it finds the hearing grid among the page's controls, checks the
 * user's rights for each selected hearing, and then opens a popup page or child applet for the
 * chosen action. Each popup's save handler closes the modal view, passing the name UpdateHearing
 * or DeleteHearings along with field values. Those methods then apply the change to every selected
 * hearing and rerun the search. The list of hearings to delete is held in applet state between the
 * confirm page and DeleteHearings. For the hearing-type popup, the requesting control's id is held
 * in session until the callback reads it.
 */
using System;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.Search;
using Welririx.Security;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;



namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Summary description for HearingLookupApplet.
	/// </summary>
	public class HearingLookupApplet : SearchApplet
	{
        
        /// <summary>
        /// Control ids on the page carry a prefix, so this is only a suffix; GetControlName matches
        /// keys that end with it.
        /// </summary>
        private const string m_HEARING_GRID_ID = "gdHearingList";
        /// <summary>
        /// Moniker passed to NewComponent to create the ICaseHearing component used for loading,
        /// updating, deleting and access checks.
        /// </summary>
        private const string m_Moniker_Hearing = "Welririx.CDR.CodeEnforcement.CaseHearing"; 
        private const string m_Moniker_HearingType = "Welririx.CDR.CodeEnforcement.CaseHearingType";
        /// <summary>
        /// Session key for the id of the control that opened the hearing-type popup; the instance
        /// id prefix gives each applet instance its own slot.
        /// </summary>
        protected string SessionPopupSource {
            get { return this.VContext.InstanceId + "_SOURCE"; }
        }
        /// <summary>
        /// Removes the pending delete list and any popup source left in session, e.g. when the
        /// hearing-type popup never called back.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings ();
            this.ClearStateValue("ToBeDeletedList");
            // clean up stored sources
            if (VContext.Session[SessionPopupSource] != null) {
                VContext.Session.Remove(SessionPopupSource);
            }
            
        }

        /// <summary>
		/// Shows the HearingLookup.ascx page.
		/// </summary>
		/// <returns>Result (success or failure)
		/// </returns>
        public override Result InitView()
        {
       
            // Loads HearingLookup.ascx as this applet's view; the false flag is passed straight to
            // the base InitView.
            return base.InitView(false, PagePath + "/HearingLookup.ascx");
        }

        /// <summary> 
        /// Performs applet initial loading after initial calling of the InitView()
        /// method.
        /// </summary>
        /// <returns>Result (success or failure)
        /// </returns>
        protected override Result InitialLoad()
        {
            Result result = Welririx.Core.Result.Success;
            result += base.InitialLoad();
            if (result.IsSuccess)
            {
                // Marks the freshly loaded search as unchanged, but only if the base load
                // succeeded.
                IsClean = true;
            }
            return result;
        }

        /// <summary>
        /// Opens the schedule date and time popup for the selected hearings
        /// </summary>
        /// <returns>Result</returns>
        public Welririx.Core.Result OpenScheduleDateTimeWindow()
        {
            
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            // Resolves the full control key, or an empty string if no key ends with the grid id;
            // the as-cast below then treats anything that is not a GridState as no selection.
            string ctrlName = GetControlName(m_HEARING_GRID_ID);

            GridState grid = GetControlValue(ctrlName) as GridState;
            // validate row selected and Key is valid
            if (grid == null || grid.SelectedRows == null || grid.SelectedRows.Count == 0)
            {
                // The message box's Result is discarded, so an empty selection still returns
                // Success.
                OpenMessageBox("Select a row from the grid.");
                
            }
            else{
                ArrayList invalidKeys = new ArrayList();
                // Fills invalidKeys with the keys of selected hearings the user may not
                // reschedule; a failed result means a hearing could not be loaded, and no window
                // or message opens.
                result = CheckAccessControlForSpecificAction("ChangeSchedule", ref invalidKeys);
                if(result.IsSuccess){
                    if(invalidKeys.Count > 0){
                        // Joins the keys as "key, " pairs; for keys 12 and 15 this gives "12, 15,
                        // ".
                        string tempStr = "";
                            for(int i=0;i<invalidKeys.Count;i++){
                                                tempStr = tempStr + invalidKeys[i].ToString() + ", ";
                                                }
                        // Drops the trailing ", ", so "12, 15, " becomes "12, 15". The loop above
                        // always runs at least once here, so the string is at least two characters
                        // long.
                        tempStr = tempStr.Substring(0,tempStr.Length-2);
                        result += OpenMessageBox("Insufficient access to update schedule for hearing(s) '" + tempStr + "'. Deselect these hearings.");
                    }
                    else{
                        // The popup's save button reaches OnScheduleDateTimeSave, which reads
                        // ebScheduleDateTime.
                        result += OpenModalWindow(PagePath + "/ScheduleDateTimePopup.aspx", 350, 320,"Schedule Date and Time");
                    }
                }
            }
           
            return result;
        }
        /// <summary>
        /// Opens the schedule location popup for the selected hearings
        /// </summary>
        /// <returns>Result</returns>
        public Welririx.Core.Result OpenScheduleLocationWindow()
        {
            
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            string ctrlName = GetControlName(m_HEARING_GRID_ID);

            GridState grid = GetControlValue(ctrlName) as GridState;
            // validate row selected and Key is valid
            if (grid == null || grid.SelectedRows == null || grid.SelectedRows.Count == 0)
            {
                OpenMessageBox("Select a row from the grid.");
                // Same selection rule as OpenScheduleDateTimeWindow, written as an early return.
                return Welririx.Core.Result.Success;
            }
           ArrayList invalidKeys = new ArrayList();
                // The location popup uses the same ChangeSchedule right as the date and time
                // popup.
                result = CheckAccessControlForSpecificAction("ChangeSchedule", ref invalidKeys);
                if(result.IsSuccess){
                    if(invalidKeys.Count > 0){
                        string tempStr = "";
                            for(int i=0;i<invalidKeys.Count;i++){
                                                tempStr = tempStr + invalidKeys[i].ToString() + ", ";
                                                }
                        tempStr = tempStr.Substring(0,tempStr.Length-2);
                        result += OpenMessageBox("Insufficient access to update schedule for hearing(s) '" + tempStr + "'. Deselect these hearings.");
                    }
                    else{
                        result += OpenModalWindow(PagePath + "/ScheduleLocationPopup.aspx", 550, 236, "Schedule Location");
                    }
                }
           
            return result;
        }
        /// <summary>
        /// Opens the record results popup for the selected hearings
        /// </summary>
        /// <returns>Result</returns>
        public Welririx.Core.Result OnRecordResults()
        {
            
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            string ctrlName = GetControlName(m_HEARING_GRID_ID);

            GridState grid = GetControlValue(ctrlName) as GridState;
            // validate row selected and Key is valid
            if (grid == null || grid.SelectedRows == null || grid.SelectedRows.Count == 0)
            {
                OpenMessageBox("Select a row from the grid.");
                return Welririx.Core.Result.Success;
            }
            ArrayList invalidKeys = new ArrayList();
                // Adds to the Success start value rather than replacing it, so a failed check
                // still leaves result unsuccessful and skips the popup.
                result += CheckAccessControlForSpecificAction("RecordResults", ref invalidKeys);
                if(result.IsSuccess)
                {
                    if(invalidKeys.Count > 0){
                        string tempStr = "";
                        for(int i=0;i<invalidKeys.Count;i++){
                                            tempStr = tempStr + invalidKeys[i].ToString() + ", ";
                                            }
                        tempStr = tempStr.Substring(0,tempStr.Length-2);
                        result += OpenMessageBox("Insufficient access to record results for hearing(s) '" + tempStr + "'. Deselect these hearings.");
                    }
                    else{
                        // Its save handler is OnRecordResultsSave, which reads the four result
                        // fields.
                        result += OpenModalWindow(PagePath + "/RecordResultsPopup.aspx", 500, 286, "Record Results");
                    }
                }
           
            return result;
        }

        public Welririx.Core.Result OnScheduleDateTimeSave()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            try{
                // Nothing closes until every control on the popup passes validation; the popup
                // simply stays open.
                if (ValidatePageControls())
                {
                    object oDate = GetControlValue("ebScheduleDateTime");
                    // Closes the popup, passing the name UpdateHearing and the pair "DateTime"
                    // with the entered value.
                    result = CloseModalView("UpdateHearing", "DateTime", oDate);
                }

            }catch(Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }
         public Welririx.Core.Result OnScheduleLocationSave()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            try{
                if (ValidatePageControls())
                {
                    object oLocation = GetControlValue("ebHearingLocation");
                    // Same path as the date and time save, with the pair "Location" and the
                    // entered location.
                    result = CloseModalView("UpdateHearing", "Location", oLocation);
                }

            }catch(Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }
         public Welririx.Core.Result OnRecordResultsSave()
         {
             Welririx.Core.Result result = Welririx.Core.Result.Success;
             try{
                 if (ValidatePageControls())
                 {
                     object oResultCode = GetControlValue("ebResult");
                     object oResultDate = GetControlValue("ebResultDate");
                     object oRecordBy = GetControlValue("ebRecordBy");
                     object oResultNotes = GetControlValue("ebResultNotes");
                     // The arguments alternate field name and value (Result, ResultDate, RecordBy,
                     // ResultNotes), the same pair shape the other saves use for UpdateHearing.
                     result = CloseModalView("UpdateHearing", "Result", oResultCode, "ResultDate", oResultDate, "RecordBy", oRecordBy, "ResultNotes", oResultNotes);
                 }
             }
             catch(Exception e)
             {
                 // Any exception is shown in an error box, and the Success value set before the
                 // try is returned.
                 OpenErrorBox(e);
             }
             return result;
         }
    /// <summary>
    /// Called to update the selected Hearings
    /// </summary>
    public Result UpdateHearing(params object[] oParams)
    {
            
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            try
            {
                string ctrlName = GetControlName(m_HEARING_GRID_ID);
                GridState grid = GetControlValue(ctrlName) as GridState;
                // Without a selection there is nothing to update, so it returns Success quietly
                // and shows no message.
                if (grid == null || grid.SelectedRows == null || grid.SelectedRows.Count == 0)
                {
                    return result;
                }

                // Created with CurrentUser, while the component used below for reporting is
                // created with CurrentUser.UserInfo.
                ICaseHearing aHearing = (ICaseHearing)NewComponent(m_Moniker_Hearing, CurrentUser);
                if (aHearing != null)
                {
                    ArrayList details = new ArrayList();
                    
                    foreach(GridState.GridRow row in grid.SelectedRows)
                    {
                        // Reads the key by its column id CaseHearingKey, whereas the access check
                        // and delete paths read the first cell.
                        object keyID = row.Cells.GetByInternalColumnID("CaseHearingKey").Value;
                        details.Add(keyID);
                    }
                  
                    // The name/value pairs from the popup go on unchanged; details is passed by
                    // ref and afterwards holds the keys that were not updated.
                    result = aHearing.UpdateMutlipleHearingsWithDetails(ref details,oParams);
                    // Any key left in details is listed in a message. The keys are unboxed as int
                    // below, so they must be boxed ints.
                    if(details.Count > 0){
                            string strMessage = "The following hearing(s) cannot be updated due to invalid result code\n";
                            ICaseHearing aHearing1 = (ICaseHearing)NewComponent(m_Moniker_Hearing, CurrentUser.UserInfo);
                                if (aHearing1 != null)
                                {
                                foreach (object key in details){
                                    aHearing1.CaseHearingKey = (int)key;
                                    result += aHearing1.LoadByKey();
                                    // Each rejected hearing is loaded and its key is appended on
                                    // its own line of the message.
                                    strMessage = strMessage + "\n" + aHearing1.CaseHearingKey;
                                    }
                                }
                            result += OpenMessageBox(strMessage);
                    }
                    if (result.IsSuccess)
                    {
                        // Reruns the search so the grid shows the updated values, then clears the
                        // selection so the next action starts with no rows selected.
                        result = PerformSearch();
                        if (result.IsSuccess)
                        {
                            if (grid != null) result = grid.ClearSelections();
                        }
                    }
                }
            }
                catch (Exception e)
                {
                    OpenErrorBox(e);
                }
            return result;
        }
   /// <summary>
    /// Called to close popup
    /// </summary>
    public Result ClosePopupNoAction()
    {
        // Closes the popup without naming a parent method, so nothing is updated.
        return CloseModalView(false);
    }




		/// <summary>
		/// Opens the hearing type popup
		/// </summary>
		/// <returns>Result (success or failure)
		/// </returns>
		public Result OnHearingTypePopup()
		{
			Result result = Welririx.Core.Result.Success;
			try
			{
                // The typed hearing type and case type filter the popup; null becomes an empty
                // string so it can be passed to the child applet.
                string strHearingType        = (GetControlValueContaining("ebHearingType") == null ? Converter.String_Empty : GetControlValueContaining("ebHearingType").ToString());
                string strCaseType           = (GetControlValueContaining("ebCaseType")      == null ? Converter.String_Empty : GetControlValueContaining("ebCaseType").ToString());
                
                // The popup's source control is saved before the child applet opens, because
                // OnHearingTypeChange runs later in another request and needs to know which
                // control to fill.
                VContext.Session[SessionPopupSource] = VContext.SourceID;
                // OnHearingTypeChange is registered as the callback, with the two filter strings
                // as the child applet's arguments.
                result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseHearingTypePopupApplet",
                    new EventDelegate(OnHearingTypeChange),
                    strHearingType, strCaseType);

			}
			catch (Exception e)
			{
				OpenErrorBox(e);
				return result;
			}
            return result;
		}

		/// <summary>
		/// OnHearingTypeChange Event
		/// </summary>
		/// <param name="keys"></param>
		/// <returns>Result (success or failure)
		/// </returns>
        public Result OnHearingTypeChange(params object[] keys)
		{
			Result result = Welririx.Core.Result.Success;
			try
			{

                // Only a callback whose first argument is a GridState is handled. In any other
                // case the session entry stays until CleanUpStateSettings removes it.
                if (keys != null && keys.Length > 0 && keys[0] is GridState) {
                    // Reads the source control id and removes the session entry before it is used,
                    // so one selection consumes it.
                    string controlName   = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);
                    GridState grid = keys[0] as GridState;
                    if (grid != null) {
                        ICaseHearingType hearingTypeCompo = (ICaseHearingType)NewComponent(m_Moniker_HearingType, CurrentUser);
                        if (hearingTypeCompo != null)
                        {
                            // The popup grid's selected key is the hearing type key;
                            // Converter.CastToInt turns the stored key object into the int the
                            // component expects.
                            hearingTypeCompo.HearingTypeKey = Converter.CastToInt(grid.SelectedKey);
                            result = hearingTypeCompo.LoadByKey();
                            // A load that succeeds but finds no row leaves the source control as
                            // it was.
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                // Writes the hearing type's text, not its key, into the control
                                // that opened the popup.
                                result = SetControlValue(controlName, hearingTypeCompo.HearingType);
                            }
                        }
                    }
                }
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
            return result;
        }
        public Result OnAddNewAttendee(){
             
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            string ctrlName = GetControlName(m_HEARING_GRID_ID);

            GridState grid = GetControlValue(ctrlName) as GridState;
            // validate row selected and Key is valid
            if (grid == null || grid.SelectedRows == null || grid.SelectedRows.Count == 0)
            {
                OpenMessageBox("Select a row from the grid.");
                
            }
            else{
                ArrayList invalidKeys = new ArrayList();
                // Checks the AddAttendee right per hearing before the attendee applet opens.
                result = CheckAccessControlForSpecificAction("AddAttendee", ref invalidKeys);
                if(result.IsSuccess){
                    if(invalidKeys.Count > 0){
                        string tempStr = "";
                            for(int i=0;i<invalidKeys.Count;i++){
                                                tempStr = tempStr + invalidKeys[i].ToString() + ", ";
                                                }
                        tempStr = tempStr.Substring(0,tempStr.Length-2);
                        result += OpenMessageBox("Insufficient access to add attendees for hearing(s) '" + tempStr + "'. Deselect these hearings.");
                    }
                    else{
                        // Opens the attendee applet in Add mode with the selected rows and no
                        // callback. Unlike the other actions, result is replaced here rather than
                        // added to.
                        result = CallChildApplet("Welririx.CDR.CodeEnforcement.HearingAttendeeApplet", null,"Add",grid.SelectedRows);
                    }
                }
                
            }
            
            return result;
        }

        public Result OnRemoveAttendees(){
            
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            string ctrlName = GetControlName(m_HEARING_GRID_ID);

            GridState grid = GetControlValue(ctrlName) as GridState;
            // validate row selected and Key is valid
            if (grid == null || grid.SelectedRows == null || grid.SelectedRows.Count == 0)
            {
               OpenMessageBox("Select a row from the grid.");
                
            }
            else{
                    ArrayList invalidKeys = new ArrayList();
                    // A failed access check opens neither the list nor the message.
                    result = CheckAccessControlForSpecificAction("RemoveAttendees", ref invalidKeys);
                    if(!result.IsSuccess) return result;
                  
                    if(invalidKeys.Count > 0){
                        string tempStr = "";
                            for(int i=0;i<invalidKeys.Count;i++){
                                                tempStr = tempStr + invalidKeys[i].ToString() + ", ";
                                                }
                        tempStr = tempStr.Substring(0,tempStr.Length-2);
                        result += OpenMessageBox("Insufficient access to remove attendees for hearing(s) '" + tempStr + "'. Deselect these hearings.");
                    }
                    else{
                        // Opens the same attendee applet as OnAddNewAttendee, but in Remove mode.
                        result += CallChildApplet("Welririx.CDR.CodeEnforcement.HearingAttendeeApplet", null, "Remove", grid.SelectedRows);
                    }
 
            }
            return result;
        }

        public Result OnDeleteHearings(){
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            string ctrlName = GetControlName(m_HEARING_GRID_ID);
            GridState grid = GetControlValue(ctrlName) as GridState;
            // validate row selected and Key is valid
            if (grid == null || grid.SelectedRows == null || grid.SelectedRows.Count == 0)
            {
                // Unlike the other open methods, the message box's Result becomes the return value
                // here.
                result =  OpenMessageBox("Select a row from the grid.");
            }
            else{
                ArrayList invalidKeys = new ArrayList();
                result = CheckAccessControlForSpecificAction("DeleteHearing", ref invalidKeys);
                if(result.IsSuccess){
                    if(invalidKeys.Count > 0){
                                string tempStr = "";
                                for(int i=0;i<invalidKeys.Count;i++){
                                                    tempStr = tempStr + invalidKeys[i].ToString() + ", ";
                                                    }
                            tempStr = tempStr.Substring(0,tempStr.Length-2);
                            result += OpenMessageBox("Insufficient access to delete hearing(s) '" + tempStr + "'. Deselect these hearings.");
                        }
                        else{
                            ArrayList hearingList = new ArrayList();
                            for (int i = 0; i < grid.SelectedRows.Count; i++)
                            {
                                // Uses the first cell as the hearing key, the same cell the access
                                // check reads, and stores it as a string.
                                hearingList.Add(grid.SelectedRows[i].Cells[0].Value.ToString());
                            }
                            // Kept in applet state because deletion happens only after the confirm
                            // page returns through DeleteHearings; CleanUpStateSettings clears it.
                            SaveStateValue("ToBeDeletedList", hearingList);
                            result = OpenModalWindow(PagePath + "/HearingDeleteConfirm.aspx", 400, 236,"Hearing Delete Confirm");
                        }
                }
            }
            return result;

        }
        public Result OnDeleteConfirmCancel()
        {
            // Cancel closes the confirm view without deleting.
            return CloseView(false);
        }
        /// <summary>
        /// event to proceed with deletion.
        /// </summary>
        /// <returns></returns>
        public Result OnDeleteConfirmOK()
        {
            // Closes the confirm popup, passing the name DeleteHearings, which reads the saved
            // list.
            return CloseModalView("DeleteHearings");
        }
        /// <summary>
        /// Called to delete Hearings
        /// </summary>
        public Result DeleteHearings()
        {
            Result result = Result.Success; 
            try
            {
                // Reads the list saved by OnDeleteHearings, a list of key strings.
                ArrayList hearingKeys = (ArrayList) GetStateValue("ToBeDeletedList");
                ICaseHearing aHearing = (ICaseHearing)NewComponent(m_Moniker_Hearing, CurrentUser);
                if (aHearing != null)
                {
                    // If the component cannot be created, result stays Success and the search
                    // below still runs.
                    result = aHearing.DeleteMultipleHearings(hearingKeys);
                }
                if (result.IsSuccess)
                {
                    // Refreshes the grid so the deleted hearings disappear.
                    result = PerformSearch();
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);

            }
            return result;
        }
        
		/// <summary>
		/// Override of SearchApplet.PerformSearch that limits the search to hearings
		/// without a result when cbNoResult is checked.
		/// </summary>
		public override Result PerformSearch()
		{
            Result result = Welririx.Core.Result.Success;
			try{
                // find the grid
                GridState grid = (GridState)GetControlValueContaining(m_HEARING_GRID_ID);
                // The grid is found by a name-containing lookup and cast directly, so a control of
                // another type throws and ends in the error box.
                if (grid == null) {
                    // no grid -> nothing to do
                    return result;
                }
				object noResult = GetControlValueContaining("cbNoResult");
				// The checkbox value is unboxed as bool, so it must hold a boolean when it is set.
				if (noResult != null && (bool)noResult) {
                    // add WhereOp to get only hearings with empty result
                    DBOperativeCollection whereOps = new DBOperativeCollection();
                    // Adds a filter for hearings whose result code is null or a single space,
                    // applied on top of the normal search criteria.
                    DBOperativeCollection noResultOps = new DBOperativeCollection();
                    noResultOps.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "CaseHearing.HearingResult.Code", ComparisonOperator.Null, "null"));
                    noResultOps.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "CaseHearing.HearingResult.Code", ComparisonOperator.EqualTo, " "));
                    // The inner Or joins the two result-code tests, and the outer And ties the
                    // group to the rest of the search.
                    whereOps.Add(new IDOpNestCollection(noResultOps, Concatinator.Or, Concatinator.And));
                    result = PerformSearchAddingWhereOps(whereOps);
				} else {
					// With No Result unchecked the search runs unchanged.
					result = base.PerformSearch();
				}
			}
			catch(Exception e) {
				OpenErrorBox(e);
			}
			return result;
		}
        public Welririx.Core.Result OnResultChange() {
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            object noResult = GetControlValueContaining("cbNoResult");
            // A result code and the No Result filter exclude each other, so checking the box
            // clears ebResult.
            if (noResult != null && (bool)noResult) {
                SetControlValueContaining("ebResult", "");
            }
            return result;
        }
        public Welririx.Core.Result OnSelect() {
            // Clears the result-code field whenever this event fires, whatever the checkbox holds.
            SetControlValueContaining("ebResult", "");
            return Welririx.Core.Result.Success;
        }

        private string GetControlName(string sName){
            string retValue = "";

            // Scans every control key in the view context for one that ends with sName.
            IDictionaryEnumerator e = this.VContext.ControlValues.GetEnumerator();
            
            if (e != null)
            {
                while( e.MoveNext() )
                {
                        // The first matching key in enumeration order wins, so a second control
                        // whose id ends with the same suffix is never found.
                        if (e.Key.ToString().EndsWith(sName))
                        {
                            retValue = e.Key.ToString();
                            break;
                        }
                }
            }
            // Returns an empty string when no key matches.
            return retValue;
            }
        private Result CheckAccessControlForSpecificAction(string CurrentAction, ref ArrayList invalidKeys){
            Result result = Welririx.Core.Result.Success;
            // A null or empty action does no checks, returns Success and leaves invalidKeys
            // unchanged.
            if(CurrentAction != null && CurrentAction.Length > 0){
                string ctrlName = GetControlName(m_HEARING_GRID_ID);

                GridState grid = GetControlValue(ctrlName) as GridState;
                // Created without a user, unlike the other hearing components here; it is only
                // used to load each selected hearing.
                ICaseHearing hearing = (ICaseHearing)NewComponent(m_Moniker_Hearing);
                if(invalidKeys == null) invalidKeys = new ArrayList();
                if(hearing != null && invalidKeys != null)
                {

                    // Needs a grid with at least one selected row; otherwise the check fails with
                    // error 3900004.
                    if (grid != null && grid.SelectedRows.Count>0){
                        GridState.GridRowCollection gridRow = grid.SelectedRows;
                        string HearingTypeString = NullDefault.StringDefault;
                        string CaseTypeString = NullDefault.StringDefault;
                        string StatusCode = NullDefault.StringDefault;
                        string ResultCode = NullDefault.StringDefault;
                        foreach(GridState.GridRow item in gridRow){
                            // The first cell holds the hearing key, the same cell OnDeleteHearings
                            // stores.
                            hearing.CaseHearingKey = Converter.CastToInt(item.Cells[0].Value);
                            // Each load replaces result, so on a normal pass the value returned is
                            // that of the last load.
                            result = hearing.LoadByKey();
                            if(result.IsSuccess && !result.IsNoDataFound){
                                string Moniker = "";
                                string Status = "";
                               HearingTypeString = hearing.HearingType.HearingType;
                                CaseTypeString = hearing.Case.CaseType.CaseType;
                                StatusCode = hearing.Case.CaseInfoStatus.Code;

                                // Builds two permission paths from the loaded case type, hearing
                                // type and case status. For action DeleteHearing, case type Zoning
                                // and hearing type Appeal, Moniker becomes "CDR/Code
                                // Enforcement/Case Types/Zoning/Hearing/Appeal/View
                                // Hearing/Delete" and Status ends in "/Delete/Status/" plus the
                                // status code.
                                switch(CurrentAction){
                                    
                                    case "RecordResults":
                                        Moniker = "CDR/Code Enforcement/Case Types/" + CaseTypeString + "/Hearing/" + HearingTypeString + "/View Hearing/View Record Results/Update";
                                        Status = "CDR/Code Enforcement/Status Codes/Hearing/View Hearing/View Record Results/Update/Status/"+ StatusCode;
                                        break;
                                    
                                    case"ChangeSchedule":
                                        Moniker = "CDR/Code Enforcement/Case Types/" + CaseTypeString + "/Hearing/" + HearingTypeString + "/View Hearing/Update Schedule";
                                        Status = "CDR/Code Enforcement/Status Codes/Hearing/View Hearing/Update Schedule/Status/"+ StatusCode;
                                        break;

                                    case"AddAttendee":
                                        Moniker = "CDR/Code Enforcement/Case Types/" + CaseTypeString + "/Hearing/" + HearingTypeString + "/View Hearing/View Attendees/Add";
                                        Status = "CDR/Code Enforcement/Status Codes/Hearing/View Hearing/View Attendees/Add/Status/"+ StatusCode;
                                        break;
                                    case "DeleteHearing":
                                        Moniker = "CDR/Code Enforcement/Case Types/" + CaseTypeString + "/Hearing/" + HearingTypeString + "/View Hearing/Delete";
                                        Status = "CDR/Code Enforcement/Status Codes/Hearing/View Hearing/Delete/Status/"+ StatusCode;
                                        break;
                                    case "RemoveAttendees":
                                        Moniker = "CDR/Code Enforcement/Case Types/" + CaseTypeString + "/Hearing/" + HearingTypeString + "/View Hearing/View Attendees/Delete";
                                        Status = "CDR/Code Enforcement/Status Codes/Hearing/View Hearing/View Attendees/Delete/Status/"+StatusCode;
                                        break;
                                }
                                
                                // A hearing whose user lacks the right is only recorded, not
                                // treated as an error, so the caller can list it and ask for it to
                                // be deselected.
                                if(!CurrentUser.HaveAccRight(Moniker,Status)){
                                    invalidKeys.Add(hearing.CaseHearingKey);
                                }
                                    
                            }
                            else
                            {
                            // A hearing that cannot be loaded, or has no data, adds error 3900004
                            // and stops the loop; keys already recorded stay in invalidKeys.
                            result += new Result(3900004, ResultSeverity.Error ,  "Hearing Access Validation Failed");
                            break;
                            }  
                        
                        }
                   
                        
                    }
                    else
                    {
                        result = new Result(3900004, ResultSeverity.Error ,  "Hearing Access Validation Failed");
                    }
                }
                else
                {
                    // Reached when the hearing component could not be created.
                    result = new Result(3900004, ResultSeverity.Error ,  "Hearing Access Validation Failed");
                }
            }
            return result;
        
        }

        Result DisableSaveButton(bool Disable, string strNavigationBarID, string strSaveButtonID)
		{
			Result result = Result.Success;
			// Queues a command on the page that sets the disabled state of the given button in the
			// given navigation bar.
			result += Page.AddCommand(new CmdSetInternalButtonDisabled(strNavigationBarID, strSaveButtonID, Disable));
			return result;
		}
        

    }
	}
