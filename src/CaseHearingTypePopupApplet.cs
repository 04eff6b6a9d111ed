/*
 * Drives a modal popup for picking a case hearing type, carrying its inputs in per-applet state
 * values from the InitView call that opens the window to the search that fills it. Each InitView
 * overload saves some of case type key, process state key, hearing type text, case type text,
 * search mode and current page. It registers the components it needs in CompList and opens one of
 * three popup pages. InitialLoad then calls PerformSearch. PerformSearch either reloads the
 * hearing type collection component or builds an SQL query and binds the rows to the gdSearch grid
 * or copies them into that collection. OnSelect, OnSelectLite and OnValidate close the window with
 * the grid state, the selected key or nothing.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Linq;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
    /// Popup applet for selecting a case hearing type.
    /// </summary>
    [Serializable]
    public class CaseHearingTypePopupApplet : ChildVisualApplet
    {
        /// <summary>
        /// State keys passed to SaveStateValue, GetStateValue and ClearStateValue;
        /// CleanUpStateSettings clears the six used below, so a new key must be added there too.
        /// </summary>
        private const string CASETYPE = "CaseType";
        private const string CASETYPEKEY = "CaseTypeKey";
        private const string PROCESSSTATEKEY = "ProcessStateKey";
        private const string HEARINGTYPE = "HearingType";
        private const string CURRENTPAGE = "CurrentPage";
        private const string SEARCHTYPE = "SearchType";
        /// <summary>
        /// CompList id of the hearing type collection component that GetDefinedHearingType and
        /// LoadCaseHearingTypeCollection fill; the single component is registered under the fixed
        /// id "CaseHearingType".
        /// </summary>
        private const string m_HEARINGTYPECOLLECTION = "CaseHearingTypeCollection";
        private const string DialogTitle = "Hearing Type";
        /// <summary>
        /// Monikers handed to CompList.Add and NewComponent to create the single hearing type
        /// component and its collection.
        /// </summary>
        private const string m_Moniker_HearingType = "Welririx.CDR.CodeEnforcement.CaseHearingType";
        private const string m_Moniker_HearingTypeCollection = "Welririx.CDR.CodeEnforcement.CaseHearingTypeCollection";

        #region Properties
        /// <summary>
        /// Builds a key unique to this applet instance by appending "_APPLTYPEKEY" to the instance
        /// id, e.g. instance id "abc" gives "abc_APPLTYPEKEY".
        /// </summary>
        protected string SessionApplTypeKey
        {
            get
            {
				return VContext.InstanceId + "_APPLTYPEKEY";
            }
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Runs the base clean-up first, then drops every search input this applet saved, so a
        /// later InitView starts from defaults such as process state key 1.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            this.ClearStateValue(PROCESSSTATEKEY);
            this.ClearStateValue(CASETYPE);
            this.ClearStateValue(CASETYPEKEY);
            this.ClearStateValue(HEARINGTYPE);
            this.ClearStateValue(SEARCHTYPE);
            this.ClearStateValue(CURRENTPAGE);
        }
        /// <summary>
        /// Base opener shared by the overloads that first save state: registers the single hearing
        /// type component, copies any saved hearing type into it, then opens the full popup at 740
        /// by 396.
        /// </summary>
        public override Result InitView()
        {
            CompList.Add(m_Moniker_HearingType, "CaseHearingType");

            ICaseHearingType obj = (ICaseHearingType)CompList.GetByID("CaseHearingType");
            if (obj != null)
            {
                // Without a saved hearing type the component keeps whatever value it was created
                // with.
                if (GetStateValue(HEARINGTYPE) != null)
                {
                    obj.HearingType = (string)GetStateValue(HEARINGTYPE);
                }			
            }
            return base.OpenModalWindow(PagePath + "/CaseHearingTypePopup.aspx", 740, 396, DialogTitle);
        }
        /// <summary>
        /// A zero case type key or a null hearing type skips saving, so any value saved by an
        /// earlier call survives.
        /// </summary>
        public Result InitView(String strHearingType, int nCaseApplTypeKey)
        {
            Result nResult = Result.Success;

            // Defaults the process state key to 1 only when absent, which lets the three-argument
            // overload save its own key first without it being overwritten here.
            if (GetStateValue(PROCESSSTATEKEY) == null)
            {
                SaveStateValue(PROCESSSTATEKEY, 1);
            }
            if (nCaseApplTypeKey != 0)
            {
                SaveStateValue(CASETYPEKEY, nCaseApplTypeKey);
            }

            if (strHearingType != null)
            {
                SaveStateValue(HEARINGTYPE, strHearingType);
            }

            nResult = InitView();

            return nResult;
        }

        /// <summary>
        /// Saves the process state key before delegating, relying on the two-argument overload to
        /// keep an existing key.
        /// </summary>
        public Result InitView(String strHearingType, int nCaseApplTypeKey, int nProcessStateKey)
        {
            Result nResult = Result.Success;
            SaveStateValue(PROCESSSTATEKEY, nProcessStateKey);
            nResult = InitView(strHearingType, nCaseApplTypeKey);
            return nResult;
        }

        /// <summary>
        /// Opens the lite page in "ShowAll" mode, so PerformSearch fills the collection through
        /// GetDefinedHearingType rather than through SQL.
        /// </summary>
        public Result InitView(int nCaseApplTypeKey)
        {
            Result nResult = Result.Success;

            if (GetStateValue(PROCESSSTATEKEY) == null)
            {
                SaveStateValue(PROCESSSTATEKEY, 1);
            }
            SaveStateValue(CASETYPEKEY, nCaseApplTypeKey);
            // Clearing the hearing type stops a value left from an earlier call from reaching
            // InitView() or the SQL search.
            SaveStateValue(HEARINGTYPE, "");
            SaveStateValue(SEARCHTYPE, "ShowAll");
            // The collection component must be registered before the window opens, since
            // GetDefinedHearingType looks it up by id and skips loading when it is missing.
            CompList.Add(NewComponent(m_Moniker_HearingTypeCollection, CurrentUser), m_HEARINGTYPECOLLECTION);

		    nResult = base.OpenModalWindow(PagePath + "/CaseHearingTypePopupLite.aspx", 600, 396, DialogTitle);

            return nResult;
        }

        /// <summary>
        /// Like the single-key overload it selects "ShowAll" mode, but it also registers the single
        /// hearing type component and leaves the process state key and hearing type as they are.
        /// </summary>
        public Result InitView(int nCaseApplTypeKey, bool bShowAll)
        {
            Result nResult = Result.Success;

            SaveStateValue(CASETYPEKEY, nCaseApplTypeKey);
            SaveStateValue(SEARCHTYPE, "ShowAll");

            CompList.Add(m_Moniker_HearingType, "CaseHearingType");
            CompList.Add(NewComponent(m_Moniker_HearingTypeCollection, CurrentUser), m_HEARINGTYPECOLLECTION);

		    nResult = base.OpenModalWindow(PagePath + "/CaseHearingTypePopupLite.aspx", 600, 396, DialogTitle);

            return nResult;
        }

        /// <summary>
        /// Opens the page that also filters by case type text; PROCESSSTATEKEY is forced to 1 so
        /// PerformSearch adds no process state filter.
        /// </summary>
        public Result InitView(String sHearingType, String sCaseType)
        {
            Result nResult = Result.Success;
            SaveStateValue(PROCESSSTATEKEY, 1);
            SaveStateValue(HEARINGTYPE, sHearingType);
            SaveStateValue(CASETYPE, sCaseType);

            CompList.Add(m_Moniker_HearingType, "CaseHearingType");

            nResult = base.OpenModalWindow(PagePath + "/CaseHearingTypePopupWCaseType.aspx", 740, 396, DialogTitle);
            // CURRENTPAGE is set only after a successful open; PerformSearch uses it to pick
            // partial matching, the extra case type column and grid binding.
            if (nResult.IsSuccess)
            {
                SaveStateValue(CURRENTPAGE, "CaseHearingTypePopupWCaseType");
            }

            return nResult;
        }

        /// <summary>
        /// Opens the lite page without a search mode, so PerformSearch takes the SQL path;
        /// CURRENTPAGE "CaseHearingTypePopupLite" then routes its rows into the collection
        /// component.
        /// </summary>
        public Result InitView(int nCaseApplTypeKey, string strHearingType, bool ShowAll)
        {
            Result nResult = Result.Success;

            CompList.Add(m_Moniker_HearingType, "CaseHearingType");
            CompList.Add(NewComponent(m_Moniker_HearingTypeCollection, CurrentUser), m_HEARINGTYPECOLLECTION);

            if (nCaseApplTypeKey != 0)
            {
                SaveStateValue(CASETYPEKEY, nCaseApplTypeKey);
            }

            if (strHearingType != null)
            {
                SaveStateValue(HEARINGTYPE, strHearingType);
            }

            nResult = base.OpenModalWindow(PagePath + "/CaseHearingTypePopupLite.aspx", 600, 396, DialogTitle);

            if (nResult.IsSuccess)
            {
                SaveStateValue(CURRENTPAGE, "CaseHearingTypePopupLite");
            }

            return nResult;
        }

        /// <summary>
        /// With no saved case type key the key defaults to 1.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result nResult = Result.Success;
            int nApplTypeKey = 1;

            if (GetStateValue(CASETYPEKEY) != null)
            {
                nApplTypeKey = (int)GetStateValue(CASETYPEKEY);
            }

            // Key 1 means no case type filter, so rows of mixed case types are possible and the
            // case type column gcCaseType is made visible.
            if (nApplTypeKey == 1)
            {
                GridColumn gridCaseType = (GridColumn)FindControl("gcCaseType");
                if (gridCaseType != null)
                {
                    gridCaseType.HideAlways = false;
                }
            }

            PerformSearch();

            return base.InitialLoad();
        }

        /// <summary>
        /// Blanks the hearing type text box; it does not rerun the search.
        /// </summary>
        public Result OnClear()
        {
            Result nResult = Result.Success;

            nResult = base.SetControlValue("ebHearingType", "");

            return nResult;
        }

        /// <summary>
        /// Closes the popup with the whole grid state only when at least one row is selected;
        /// otherwise it returns success and the popup stays open.
        /// </summary>
        public Result OnSelect()
        {
            Result nResult = Result.Success;
            string sDecoratedName = "gdSearch";

            if (sDecoratedName != null)
            {
                GridState gridSearch = GetControlValue(sDecoratedName) as GridState;

                if ((gridSearch != null) && (gridSearch.SelectedRows.Count > 0))
                {
                    this.CloseModalView(gridSearch);
                }
            }

            return nResult;
        }

        /// <summary>
        /// Lite-page variant: closes with true and the selected row key as a string, or leaves the
        /// popup open when nothing is selected.
        /// </summary>
        public Result OnSelectLite()
        {
            Result nResult = Result.Success;

            GridState gridSearch = GetControlValue("gdSearch") as GridState;

            if ((gridSearch != null) && (gridSearch.SelectedRows.Count > 0))
            {
                return this.CloseModalView(true, gridSearch.SelectedKey.ToString());
            }

            return nResult;
        }

        /// <summary>
        /// Closes the popup without passing a selection back.
        /// </summary>
        public override Result OnValidate()
        {
            return CloseModalView();
        }

        /// <summary>
        /// Picks the data source: a saved search mode goes to GetDefinedHearingType or
        /// FilterUsedHearingType, otherwise a query is built from state values and text boxes.
        /// </summary>
        public Result PerformSearch()
        {
            Result nResult = Result.Success;
            // Key 1 is the default for both keys and is treated below as "no filter"; only values
            // above 1 add a condition.
            int nApplTypeKey = 1;
            int nPSKey = 1;

            if (GetStateValue(CASETYPEKEY) != null)
            {
                nApplTypeKey = (int)GetStateValue(CASETYPEKEY);
            }

            if (GetStateValue(PROCESSSTATEKEY) != null)
            {
                nPSKey = (int)GetStateValue(PROCESSSTATEKEY);
            }

            string sCurrentPage = "";
            if (GetStateValue(CURRENTPAGE) != null)
            {
                sCurrentPage = GetStateValue(CURRENTPAGE).ToString();
            }

            if (GetStateValue(SEARCHTYPE) != null)
            {
                string SearchType = (string)GetStateValue(SEARCHTYPE);
                if (SearchType != null)
                {
                    if (SearchType.CompareTo("ShowAll") == 0)
                    {
                        nResult = GetDefinedHearingType(nApplTypeKey);
                    }
                    else if (SearchType.CompareTo("ShowRemain") == 0)
                    {
                        nResult = FilterUsedHearingType();
                    }
                }
            }
            else
            {
                // The SQL path needs the single hearing type component; it supplies the user's
                // default provider, and without it nothing is searched.
                ICaseHearingType conditionHearingType = (ICaseHearingType)CompList.GetByID("CaseHearingType");
                if (conditionHearingType != null)
                {
                    SqlBuilder conditionSQL = new SqlBuilder(conditionHearingType.UserInfo.UsersDefaultProvider);
                    conditionSQL.InitializeQuery();

                    // Each search starts from a new filter list.
                    DBOperativeCollection wheres = new DBOperativeCollection();

                    string strHearingType = "";
                    string strCaseType = "";
                    // No current page means the full popup, where the hearing type comes only from
                    // the text box.
                    if (sCurrentPage.Length == 0)
                    {
                        strHearingType = GetControlValueContaining("ebHearingType").ToString();
                    }
                    else if	(sCurrentPage == "CaseHearingTypePopupLite")
                    {
                        // A hearing type that no InitView saved reads as "".
                        strHearingType = Converter.CastToString(GetStateValue(HEARINGTYPE));
                    }
					else if (sCurrentPage == "CaseHearingTypePopupWCaseType")
                    {
                        // A hearing type passed to InitView is used for the first search only and
                        // then cleared, so later searches read what the user typed in
                        // ebHearingType; case type text below works the same way.
                        strHearingType = Converter.CastToString(GetStateValue(HEARINGTYPE));
                        if (strHearingType.Length == 0)
                        {
                            strHearingType = GetControlValueContaining("ebHearingType").ToString();
                        }
                        else
                        {
                            SaveStateValue(HEARINGTYPE, "");
                        }
                        strCaseType = Converter.CastToString(GetStateValue(CASETYPE));
                        if (strCaseType.Length == 0)
                        {
                            strCaseType = GetControlValueContaining("ebCaseType").ToString();
                        }
                        else
                        {
                            SaveStateValue(CASETYPE, "");
                        }
                    }
                    // The case type page matches hearing types by CONTAIN and the other pages by
                    // EQUAL.
                    if (strHearingType.Length > 0)
                    {
                        if (sCurrentPage == "CaseHearingTypePopupWCaseType")
                        {
                            wheres.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "CaseHearingType.HearingType", ComparisonOperator.CONTAIN, strHearingType));
                        }
                        else
                        {
                            wheres.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "CaseHearingType.HearingType", ComparisonOperator.EQUAL, strHearingType));
                        }
                    }
                    // For example a saved case type key of 5 adds CaseType = 5, while 1 or an
                    // unsaved key adds nothing.
                    if (nApplTypeKey > 1)
                    {
                        wheres.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "CaseHearingType.CaseType", ComparisonOperator.EQUAL, nApplTypeKey));
                    }
                    if (strCaseType.Length > 0)
                    {
                        wheres.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "CaseHearingType.CaseType.CaseType", ComparisonOperator.CONTAIN, strCaseType));
                    }
                    // Adds a process state filter only for keys above 1, so the default 1 leaves
                    // all process states in.
                    if (nPSKey > 1)
                    {
                        wheres.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "CaseHearingType.AddOnProcessState", ComparisonOperator.EQUAL, nPSKey));
                    }

                    if (wheres != null)
                    {
                        // Build in ON/OFF Support
                        string toggleEffectiveOnly = GetDecoratedName("ckEffectiveOnly");
                        // The effective-date filter applies when the page has no ckEffectiveOnly
                        // box or when it is checked. It adds two nests: EffectiveDate null or on
                        // or before today, and ExpireDate null or after today. An item expiring
                        // today is therefore left out.
                        if ((toggleEffectiveOnly == null) || (bool)GetControlValue(toggleEffectiveOnly))
                        {
                            string assemblyName = "CDR.CodeEnforcement";
                            string className = "CaseHearingType";

                            DBOperativeCollection wOpNest = new DBOperativeCollection();
                            wOpNest.Add(new IDOperativeByCommonID(assemblyName, className + ".EffectiveDate", ComparisonOperator.IS_NULL, "null"));
                            wOpNest.Add(new IDOperativeByCommonID(assemblyName, className + ".EffectiveDate", ComparisonOperator.LESS_THAN_EQUAL, ServerApplication.GetDateToday()));

                            wheres.Add(new IDOpNestCollection(wOpNest, Concatinator.OR, Concatinator.AND));

                            DBOperativeCollection wOpNest2 = new DBOperativeCollection();
                            wOpNest2.Add(new IDOperativeByCommonID(assemblyName, className + ".ExpireDate", ComparisonOperator.IS_NULL, "null"));
                            wOpNest2.Add(new IDOperativeByCommonID(assemblyName, className + ".ExpireDate", ComparisonOperator.GREATER_THAN, ServerApplication.GetDateToday()));

                            wheres.Add(new IDOpNestCollection(wOpNest2, Concatinator.OR, Concatinator.AND));
                        }

                        // Only the case type page selects this extra column, and it comes first,
                        // shifting every later column index by one.
                        if (sCurrentPage == "CaseHearingTypePopupWCaseType")
                        {
                            conditionSQL.AddSelectColumn("CDR.CodeEnforcement", "CaseHearingType.CaseType.CaseType");
                        }
                        // This order fixes the positions LoadCaseHearingTypeCollection reads: 0
                        // key, 1 hearing type, 2 description, 3 effective date, 4 expire date.
                        conditionSQL.AddSelectColumn("CDR.CodeEnforcement", "CaseHearingType.HearingTypeKey");
                        conditionSQL.AddSelectColumn("CDR.CodeEnforcement", "CaseHearingType.HearingType");
                        conditionSQL.AddSelectColumn("CDR.CodeEnforcement", "CaseHearingType.Description");
                        conditionSQL.AddSelectColumn("CDR.CodeEnforcement", "CaseHearingType.EffectiveDate");
                        conditionSQL.AddSelectColumn("CDR.CodeEnforcement", "CaseHearingType.ExpireDate");
                        conditionSQL.AddSelectColumn("CDR.CodeEnforcement", "CaseHearingType.CaseType");

                        // With no conditions no where clause is set, so every hearing type is
                        // returned.
                        if (wheres.Count > 0)
                        {
                            conditionSQL.SetAllWhereOperatives(wheres);
                        }
                        DataSetPager dsLookupData;
                        nResult = conditionSQL.ExecuteSql(out dsLookupData);
                        if (nResult.IsSuccess)
                        {
                            // Full and case type pages bind rows to the grid: first through the
                            // grid state value, then through the Grid control when no state
                            // exists.
                            if ((sCurrentPage.Length == 0) || (sCurrentPage == "CaseHearingTypePopupWCaseType"))
                            {
                                GridState gridSearch = (GridState)GetControlValue("gdSearch");
                                if (dsLookupData.Tables.Count > 0)
                                {
                                    DataTablePager dt = dsLookupData.Tables[0];
                                    if (gridSearch != null)
                                    {
                                        gridSearch.AddData(dt);
                                    }
                                    else if (gridSearch == null)
                                    {
                                        Grid gridSearch1 = (Grid)FindControl("gdSearch");
                                        if (gridSearch1 != null)
                                        {
                                            gridSearch1.AddData(dt);
                                        }
                                    }
                                }
                            }
                            else if (sCurrentPage == "CaseHearingTypePopupLite")
                            {
                                // The lite page copies the rows into the collection component
                                // instead of binding a grid.
                                nResult += LoadCaseHearingTypeCollection(dsLookupData);
                            }
                        }
                    }
                }
            }
            return nResult;
        }

        private Result FilterUsedHearingType()
        {
            Result nResult = Result.Success;
            return nResult;
        }

        /// <summary>
        /// Reloads the collection, limited to one case type when the key is above 1. It gathers
        /// hearing types whose hearing type and description, joined by a space, repeat an earlier
        /// entry. For example two rows "A" / "First" give one repeat.
        /// </summary>
        private Result GetDefinedHearingType(int nCaseTypeKey)
        {
            Result nResult = Result.Success;
            ICaseHearingTypeCollection hearingTypeCol = ((ICaseHearingTypeCollection)CompList.GetByID(m_HEARINGTYPECOLLECTION));

            if (hearingTypeCol != null)
            {
                nResult = hearingTypeCol.Clear();
                if (nResult.IsSuccess)
                {
                    // Key 1 or below leaves the collection's case type unset.
                    if (nCaseTypeKey > 1)
                    {
                        hearingTypeCol.CaseType = nCaseTypeKey;
                    }
                    nResult = hearingTypeCol.Load();
                    // NoDataFound counts as success, so it is checked separately to skip the
                    // duplicate scan on an empty load.
                    if (nResult.IsSuccess && nResult.Code != Result.NoDataFound.Code)
                    {
                        ArrayList arrayList = new ArrayList();
                        ICaseHearingTypeCollection removeList = (ICaseHearingTypeCollection)NewComponent(m_Moniker_HearingTypeCollection, CurrentUser);
                        string htAndDesc;
                        // The first occurrence of each hearing type plus description stays; each
                        // later one goes to removeList.
                        foreach (ICaseHearingType ht in hearingTypeCol)
                        {
                            htAndDesc = ht.HearingType + " " + ht.Description;
                            if (arrayList.Contains(htAndDesc))
                            {
                                removeList.Add(ht);
                            }
                            else
                            {
                                arrayList.Add(htAndDesc);
                            }
                        }
                        // Removal stops at the first failed Remove, and that failure becomes the
                        // returned result.
                        if (nCaseTypeKey > 1 && removeList.Count > 0)         // only filter out duplicate for specific CaseTypeKey
                        {
                            foreach (ICaseHearingType ht in removeList)
                            {
                                nResult = hearingTypeCol.Remove(ht);
                                if (nResult.HasFailed) { break; }
                            }
                        }
                    }
                }
            }
            return nResult;
        }

        /// <summary>
        /// Rebuilds the collection component from the first result table, one new hearing type
        /// component per row; null dates stay unset.
        /// </summary>
        private Result LoadCaseHearingTypeCollection(DataSetPager dsLookupData)
        {
            Result nResult = Result.Success;
            if (dsLookupData != null)
            {
                // Assumes at least one table exists whenever the data set is not null.
                DataTablePager.DataRowCollectionPager drCol = dsLookupData.Tables[0].Rows;
                ICaseHearingTypeCollection hearingTypeCol = ((ICaseHearingTypeCollection)CompList.GetByID(m_HEARINGTYPECOLLECTION));
                if (hearingTypeCol != null)
                {
                    nResult += hearingTypeCol.Clear();
                    if (nResult.IsSuccess && drCol.Count > 0)
                    {
                        foreach (DataRow dr in drCol)
                        {
                            ICaseHearingType hearingType = (ICaseHearingType)NewComponent(m_Moniker_HearingType, CurrentUser);
                            if (hearingType != null)
                            {
                                // Columns are read by position, matching the select order used for
                                // the lite page, which has no leading case type column.
                                hearingType.HearingTypeKey = Converter.CastToInt(dr[0]);
                                hearingType.HearingType = Converter.CastToString(dr[1]);
                                hearingType.Description = Converter.CastToString(dr[2]);

                                // Dates are cast only when not DBNull, leaving the component's own
                                // default otherwise.
                                if (!dr[3].Equals(DBNull.Value))
                                    hearingType.EffectiveDate = (DateTime)dr[3];
                                if (!dr[4].Equals(DBNull.Value))
                                    hearingType.ExpireDate = (DateTime)dr[4];

                                nResult += hearingTypeCol.Add(hearingType);
                            }
                        }
                    }
                }
            }
            return nResult;
        }
        #endregion
    }
}
