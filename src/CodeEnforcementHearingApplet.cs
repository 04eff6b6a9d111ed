/*
 * Lists the hearings of one case in the "gdCaseHearing" grid. The case key is saved as the state
 * value "CaseKey" by InitViewEx or LoadPrimaryComponent, and SearchCaseHearing reads it back to
 * select hearing fields filtered on that case. InitialLoad puts the rows into the grid control
 * found on the page, while ReloadCaseHearingCollection writes them into the grid's stored state;
 * the latter is also the callback after the create-hearing child applet. When hosted in the review
 * container, adding hearings is turned off.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System;
using System.Collections;
using System.Web;
using Grid = Welririx.UI.Web.Controls.Grid; 

namespace Welririx.CDR.CodeEnforcement
{
	public class CodeEnforcementHearingApplet : ContainedVisualApplet
	{
		private const string m_HEARING = "CaseHearing"; 
		private const string m_HEARING_ATTACHMENTS = "CaseHearingAttachments";
		private const string m_HEARING_ATTENDEE = "CaseHearingAttendee";
		private const string m_HEARING_LOG = "CaseHearingLog";
		private const string m_HEARING_GRID_ID = "gdCaseHearing";
		private const string m_HEARING_ATTENDEE_GRID_ID = "gdAttendee";
		private const string m_HEARING_LOG_GRID_ID = "gdLog";
		/// <summary>
		/// ID of the hosting container, set in InitViewEx and compared in InitialLoad.
		/// </summary>
		private string m_UCC_ID = NullDefault.StringDefault; 
        private const string m_Moniker_Hearing = "Welririx.CDR.CodeEnforcement.CaseHearing";
        private const string m_Moniker_HearingCollection = "Welririx.CDR.CodeEnforcement.CaseHearingCollection";

		public CodeEnforcementHearingApplet()
		{}
		protected override string PageUrl
		{
			get { return this.PagePath + "/CodeEnforcementHearing.ascx"; }
		}

		//Update this method if default values apply to ALL applet instances
		protected override Result SetDefaultValues()
		{
			
			Result r = Result.Success;

            try
            {
                r = base.SetDefaultValues();
                // Empties the component list so no component from an earlier use remains.
                if (CompList != null)
                {
                    r = CompList.Clear();
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return r;
		}
		
		//Update this method if there are StateValues that need to be removed from the session.
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			// Removes the case key together with the base state.
			this.ClearStateValue("CaseKey");
		}
		
		protected override Result LoadPrimaryComponent()
		{
			Result r = Result.Success;
			
			// The key is saved before the reload because SearchCaseHearing reads it from state.
			this.SaveStateValue("CaseKey", this.PrimaryKey);
			r = ReloadCaseHearingCollection();
			
			return r;
		}

        public override Result InitViewEx(object objKey, UserControlContainer ucc)
        {
            Result res = Result.Success;
            try
            {
                // Only int keys are accepted; null or any other type returns Success without
                // saving a key or running base initialisation.
                if (objKey != null && objKey is int) {
                    int key = (int)objKey;
                    this.SaveStateValue("CaseKey", key);
                    m_UCC_ID = ucc.ID; //41207 
                    res = base.InitViewEx(objKey, ucc);
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return res;
        }

        protected override Result InitialLoad() //41207
        {
            Result res = Result.Success;
            try
            {
                // The grid's add function is turned off before the base load, and only for the
                // review container.
                if (m_UCC_ID.CompareTo("ReviewHearingUserControlContainer")==0)
                {
                    Grid gd = (Grid)FindControl(m_HEARING_GRID_ID);
                    if (gd != null)
                    {
                        gd.CanAdd = false; 
                    }                  
                }
                res = base.InitialLoad(); 
                if (res.IsSuccess)
                {                    
                    // The grid is filled only when the base load succeeded.
                    res = LoadCaseHearingCollection();
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return res;
        }


        public Result OnAddNewCaseHearing()
        {
            Result retVal = Result.Success;
            try
            {
                object caseKey = this.GetStateValue("CaseKey");
                // Opens the create-hearing applet with 0 and the case key;
                // ReloadCaseHearingCollection is passed as the callback that refreshes the list.
                retVal = CallChildApplet("Welririx.CDR.CodeEnforcement.CreateHearingApplet", new EventDelegate(ReloadCaseHearingCollection),
                new object[] { 0, caseKey });
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return retVal;
        }

        protected Result HandleSessionExpiration()
        {
            Result r = Result.Success;
            r = OpenMessageBox("Your session has expired. Restart this process.");
            if (r.IsSuccess)
            {
                r = CloseView();
            }
            return r;
        }

        public Result SetStatusAreaText()
        {
            Result r = Result.Success;

            // Forwards only when the parent is the case viewer applet; otherwise nothing happens
            // and Success is returned.
            if (this.ParentDelegate.Moniker == "Welririx.CDR.CodeEnforcement.CaseViewerApplet")
            {
                r += CallParentDelegate("SetStatusAreaText");
            }
            return r;
        }

        #region Loading 

        private Result LoadCaseHearingCollection()
        {
            Result r = Result.Success;
            try
            {
                // A null result from the search leaves r as Success and the grid unchanged.
                DataSetPager ds = SearchCaseHearing();
                if (ds != null)
                {
                    r = LoadDataTableToGrid(ds.Tables[0], m_HEARING_GRID_ID);
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return r;
        }

        public Result ReloadCaseHearingCollection(params Object[] oParams)
        {
            Result res = Result.Success;

            try
            {
                DataSetPager ds = SearchCaseHearing();
                if (ds != null)
                {
                    // Writes into the grid's state value, found through GetControlName, rather
                    // than into a control on the page.
                    res = LoadDataTableToGridState(ds.Tables[0], m_HEARING_GRID_ID);
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return res;
        }

		private DataSetPager SearchCaseHearing()
		{
			DataSetPager ds = null;
			// The unboxing cast runs outside the try block, so a missing or non-int "CaseKey"
			// throws to the caller, whose own catch shows it.
			int caseKey = (int) GetStateValue("CaseKey");
			
			string schema = "CDR.CodeEnforcement";
			string comp = m_HEARING;

			try
			{
				// Selected columns: hearing key, hearing type, name, location, the schedule, start
				// and complete date-times, and the result code.
				DBOperativeCollection v = new DBOperativeCollection();
				v.Add(new IDOperativeByCommonID(schema, comp + ".CaseHearingKey")); 
				v.Add(new IDOperativeByCommonID(schema, comp + ".HearingType.HearingType")); 
				v.Add(new IDOperativeByCommonID(schema, comp + ".Name")); 
				v.Add(new IDOperativeByCommonID(schema, comp + ".Location")); 
                v.Add(new IDOperativeByCommonID(schema, comp + ".ScheduleDateTime")); 
				v.Add(new IDOperativeByCommonID(schema, comp + ".StartDateTime")); 
				v.Add(new IDOperativeByCommonID(schema, comp + ".CompleteDateTime")); 
				v.Add(new IDOperativeByCommonID(schema, comp + ".HearingResult.Code")); 

				DBOperativeCollection crt = new DBOperativeCollection();
				// The only criterion: the hearing's case key equals the saved key.
				crt.Add(new IDOperativeByCommonID(schema, comp + ".Case.CaseKey", ComparisonOperator.Equal, caseKey));
				DataSource source = new DataSource();
				
				if (source != null)
				{
					SchemaLoader sl = ServerApplication.GetSchemaLoader(this.CurrentUser.GetProvider());
					CDBSchema cSchema = null;
					// The schema starts from the Case relation, then adds HearingType and
					// HearingResult; each step runs only after the previous one succeeded, and any
					// failure leaves ds null.
					Result schemaResult = sl.GenerateSchemaByCommonID(schema, comp + ".Case", out cSchema);
					if (schemaResult.IsSuccess)
					{
						schemaResult = sl.AddToSchemaByCommonID(schema, comp + ".HearingType", ref cSchema);
					}
					if (schemaResult.IsSuccess)
					{
						schemaResult = sl.AddToSchemaByCommonID(schema, comp + ".HearingResult", ref cSchema);
					}
					if (schemaResult.IsSuccess)
					{
						schemaResult = source.Init(cSchema, this.CurrentUser.GetProvider());
					}
					if (schemaResult.IsSuccess)
					{
						schemaResult = source.Select_AsSingleTable(v, crt, null, out ds);
					}
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return ds;
		}

		private Result LoadDataTableToGrid(DataTablePager table, string sGridName)
		{
			Result res = Result.Success;
			
			try
			{
				// When the table or the grid is missing, error 32004 is returned instead of data.
				Grid gridData = (Grid)FindControl(sGridName);
				
				if (table != null && gridData != null)
				{
					res = gridData.AddData(table);
				}
				else
				{
					res = new Result(
						32004,
						ResultSeverity.Error,
						"Invalid data table or grid found while loading search results."
						);
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			
			return res;
		}

		private Result LoadDataTableToGridState(DataTablePager table, string sGridName)
		{
			Result res = Result.Success;
			
			try
			{
				string controlName = GetControlName(sGridName);
				// The "as" cast gives null for a value that is not a GridState, which also leads
				// to error 32004.
				GridState gridData = GetControlValue(controlName) as GridState;
				
				if (table != null && gridData != null)
				{
					res = gridData.AddData(table);
				}
				else
				{
					res = new Result(
						32004,
						ResultSeverity.Error,
						"Invalid data table or grid found while loading search results."
						);
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			
			return res;
		}
		
		/// <summary>
		/// Returns the first control-value key ending with sName, so "x_gdCaseHearing" matches
		/// "gdCaseHearing"; with several matches the enumeration order decides, and with none the
		/// empty string is returned.
		/// </summary>
		private string GetControlName(string sName)
		{
			string str = "";
			IDictionaryEnumerator dne;
			dne = VContext.ControlValues.GetEnumerator();
			if (dne != null)
			{
				while (dne.MoveNext())
				{
					if (dne.Key.ToString().EndsWith(sName))
					{
						str = dne.Key.ToString();
						break;
					}
				}
			}
			return str;
		}
		#endregion
	}
}
