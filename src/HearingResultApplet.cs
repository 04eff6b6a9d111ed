/*
 * Drives a hearing search list from which hearings are picked either to record results for or to
 * delete. OnRecordResult takes exactly one selected grid row and opens the recording child applet,
 * then re-runs the search when it returns. Deleting takes three steps: OnDeleteHearings stores the
 * selected first-column values in state under ToBeDeletedList and opens a confirm page, the OK
 * handler closes that page naming DeleteHearings, and DeleteHearings reads the list back, deletes
 * through a hearing component and searches again. PerformSearch adds a blank-result filter when
 * the no-result check box is ticked.
 */
using System;
using System.Collections;
using System.Security.Policy;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.CDR.CodeEnforcement;
using Welririx.Search;

	namespace Welririx.CDR.CodeEnforcement
	{
		/// <summary>
		/// This applet serves Search Results
		/// </summary>
		public class HearingResultApplet:SearchApplet
		{
			#region constants

			private const string m_HEARING_GRID_ID = "gdHearingList";
			private const string m_Moniker_Hearing = "Welririx.CDR.CodeEnforcement.CaseHearing";
			private const string m_Moniker_HearingType = "Welririx.CDR.CodeEnforcement.CaseHearingType";
			#endregion

			#region properties

			/// <summary>
			/// This session value is used to store target VContext id
			/// while the result code lookup window is open
			/// </summary>
			protected string SessionPopupSource
			{
				// Instance-scoped session key that holds the ID of the control the hearing-type
				// popup should fill.
				get{return VContext.InstanceId + "_SOURCE";}
			}

			#endregion

			#region view initialization / cleanup

			protected override void CleanUpStateSettings()
			{
				base.CleanUpStateSettings();

				// Clears both pieces of cross-request state: the pending delete list and any popup
				// source left behind by an unfinished lookup.
				ClearStateValue("ToBeDeletedList");
				if (VContext.Session[SessionPopupSource] != null)
					VContext.Session.Remove(SessionPopupSource);
			}

			/// <summary>
			/// Initialize View 
			/// </summary>
			/// <returns>Result</returns>
			public override Result InitView()
			{
				return InitView(false, PagePath + "/HearingListforResults.ascx");
			}

			protected override Result InitialLoad()
			{
				Result result = base.InitialLoad();

				// A freshly loaded search page is marked clean only when the base load succeeds.
				if (result.IsSuccess)
					IsClean = true;
				
				return result;
			}


			#endregion

			#region perform search
			public Result OnRecordResult()
			{
				// Control keys are matched by suffix, so the grid's full key is looked up before
				// its state is read.
				string gridControlName = GetControlName(m_HEARING_GRID_ID);
				GridState gs = GetControlValue(gridControlName) as GridState;
				if (gs == null || gs.SelectedRows == null || gs.SelectedRows.Count == 0)
				{
					OpenMessageBox("Select a row from the grid.");
					return Result.Success;
				}
				
				// The recording applet works on one hearing, so a multiple selection is refused;
				// both refusals show a message and return Success.
				if (gs.SelectedRows.Count > 1)
				{
					OpenMessageBox("Only one row can be selected at a time.");
					return Result.Success;
				}					
				
				// The selected key goes to the recording applet as the hearing key, and
				// RefreshGrid re-runs the search when it calls back.
				return CallChildApplet("Welririx.CDR.CodeEnforcement.HearingRecordingApplet",
					new EventDelegate(RefreshGrid), gs.SelectedKey);  //HearingKey
			}

			public Result RefreshGrid(params object[] oParams)
			{
				return PerformSearch();
			}

			public Result OnHearingTypePopup()
			{
				Result result = Result.Success;

				try
				{
					string caseType = GetControlValueContaining("ebCaseType").ToString();
					string hearingType = GetControlValueContaining("ebHearingType").ToString();

					// store parent _SOURCE in session
					VContext.Session[SessionPopupSource] = VContext.SourceID;

				    // The typed hearing type and case type go to the popup, and
				    // OnHearingTypeChange later writes the chosen key into the control saved in
				    // session.
				    result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseHearingTypePopupApplet",
						new EventDelegate(OnHearingTypeChange), hearingType, caseType);
				}
				catch(Exception exc)
				{
					OpenErrorBox(exc);
				}

                return result;
			}

			public Result OnHearingTypeChange( params object[] keys )
			{
				Result result = Result.Success;

				try
				{
					if (keys != null && keys.Length > 0 && keys[0] is GridState)
					{
						string source = (string) VContext.Session[SessionPopupSource];
						VContext.Session.Remove(SessionPopupSource);

						GridState gs = keys[0] as GridState;
						// Only a GridState reply is handled; any other reply leaves the session
						// source in place until cleanup.
						if (gs != null)
                            result = SetControlValue(source, gs.SelectedKey.ToString());
					}
				}
				catch(Exception exc)
				{
					OpenErrorBox(exc);
				}

				return result;
			}

			public Result OnDeleteHearings()
			{
			    Result result = Result.Success;
			    string gridControlName = GetControlName(m_HEARING_GRID_ID);
			    GridState gs = GetControlValue(gridControlName) as GridState;
			    if ((gs == null) || (gs.SelectedRows == null) || (gs.SelectedRows.Count == 0))
			    {
			        result += OpenMessageBox("Select a row from the grid.");
                }
                else
			    {
			        // prepare array of hearings when deleting
                    ArrayList deletedList = new ArrayList();
			        // Collects the first cell of each selected row, so two selected rows give a
			        // two-item list of those cell texts.
			        for (int i = 0; i < gs.SelectedRows.Count; i++)
			           deletedList.Add(gs.SelectedRows[i].Cells[0].Value.ToString());
			      
			        // store list of deleted hearings in a session
			        SaveStateValue("ToBeDeletedList", deletedList);
			   
			        // The list has to be saved before the confirm page opens, because
			        // DeleteHearings reads it from state and not from the grid.
			        result += OpenModalWindow(PagePath + "/HearingDeleteConfirm.aspx", 400, 236, "Hearing Delete Confirm");
			    }
                return result;
            }
			
			public Result OnDeleteConfirmCancel()
			{
				return CloseView(false);
			}
	
			public Result OnDeleteConfirmOK()
			{
				// Closes the confirm window and passes the DeleteHearings name, whereas Cancel
				// closes the view without it.
				return CloseModalView("DeleteHearings");
			}
		  
			public Result DeleteHearings()
		    {
		        Result result = Result.Success;

		        try // try - catch block to catch exceptions that may have been thrown.
		        {
		            // get a list of hearing keys from session
		            ArrayList list = (ArrayList) GetStateValue("ToBeDeletedList");
		            
		            // create the comp, needed to delete hearings
		            ICaseHearing comp = (ICaseHearing) NewComponent(m_Moniker_Hearing, CurrentUser);
			        // Without a component the result stays Success and the grid is still
			        // refreshed.
			        if (comp != null)
		                result += comp.DeleteMultipleHearings(list);

		            // if no error then refresh the grid
		            if (result.IsSuccess)
		                result += PerformSearch();
		        }
		        catch (Exception e)
		        {
		            OpenErrorBox(e);
		        }
							
		        return result;
		    }

			public override Result PerformSearch()
			{
				Result returnResult = Result.Success;
				DBOperativeCollection ops = new DBOperativeCollection();
				string key = null;

				bool bNoResults = false;

				System.Collections.IDictionaryEnumerator em = VContext.ControlValues.GetEnumerator();
				if (em != null)
				{
					while (em.MoveNext())
					{
						key = em.Key.ToString();
						// A ticked box adds one nested group meaning code IS NULL OR code equals a
						// single space, joined to the other conditions with AND.
						if (key.EndsWith("cbNoResult"))
						{
							bNoResults = (bool) em.Value;
						    
							if (bNoResults)
							{
                                // populate the where ops to
                                // CaseHearing.HearingResult.Code is null or CaseHearing.HearingResult.Code = ' '
                                DBOperativeCollection ops2 = new DBOperativeCollection();
							    ops2.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "CaseHearing.HearingResult.Code", ComparisonOperator.IsNull, "null"));
								ops2.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "CaseHearing.HearingResult.Code", ComparisonOperator.EqualTo, " "));
								ops.Add(new IDOpNestCollection(ops2, Concatinator.Or, Concatinator.And));
							}
						}
					}
				}
				
				// With the box unticked no operative is added, so the base search runs unchanged.
				if (ops.Count > 0)
				{
				    returnResult = PerformSearchAddingWhereOps(ops);
				} // end if ops.Count
				else
				{
					returnResult = base.PerformSearch();
				} // end else if ops.Count

				return returnResult;
			} // end PerformSearch()
		
			/// <summary>
			/// Returns the first stored control key that ends with sName, or an empty string when
			/// none matches; when several keys match, the one returned depends on enumeration
			/// order.
			/// </summary>
			private string GetControlName(string sName)
			{
				string id = "";
				System.Collections.IDictionaryEnumerator em = 
					VContext.ControlValues.GetEnumerator();
				if (em != null)
				{
					while (em.MoveNext())
					{
						if (em.Key.ToString().EndsWith(sName))
						{
						    id = em.Key.ToString();
						    break;
						}
					}
				}
				return id;
			}
			#endregion
		}
	}
