/*
 * Feeds the shared calendar with case hearings: the summary view gets one localized count per day,
 * the detail view gets one item per hearing, and zooming or rescheduling an item works from the
 * hearing key those items carry. Both populate methods build the same database filter, covering
 * whole days from the start of BeginRange to 23:59:59 on EndRange, and add nothing unless
 * unassigned items are requested, since hearings carry no employee. Employee ids are never used
 * for filtering.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Calendar;
using Welririx.Core.Data;
using Welririx.CDR.CodeEnforcement;
using Welririx.CDR.Common;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.CodeEnforcement
{
	public class HearingCalendarApplet : ContainedVisualApplet, ICalendarPopulator
	{
		public HearingCalendarApplet() {}

		public override Result InitView()
		{
			return Result.Success;
		}

		public Result GetSummaryCalendarItems(ISummaryCalendarItemCollection oItems, string[] oEmployeeIds, bool showCompleted, bool showUnassigned)
		{
			Result result = Result.Success;

			string msg = "CaseHearingMonthDisplay";
			
			// With showUnassigned false nothing is loaded and Success is returned with the
			// collection untouched.
			if(showUnassigned)
			{
				ICaseHearingCollection col = NewComponent("Welririx.CDR.CodeEnforcement.CaseHearingCollection") as ICaseHearingCollection;
				col.Clear();

				DBOperativeCollection dbOperatives = new DBOperativeCollection();

				dbOperatives.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "CaseHearing.ScheduleDateTime", ComparisonOperator.GREATER_THAN_EQUAL, new DateTime(oItems.BeginRange.Year, oItems.BeginRange.Month, oItems.BeginRange.Day, 0, 0, 0)));
				dbOperatives.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "CaseHearing.ScheduleDateTime", ComparisonOperator.LESS_THAN_EQUAL, new DateTime(oItems.EndRange.Year, oItems.EndRange.Month, oItems.EndRange.Day, 23, 59, 59)));
				// When completed hearings are hidden, only hearings whose result code equals a
				// single space are loaded.
				if (!showCompleted)
				{
					dbOperatives.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "CaseHearing.HearingResult.Code", ComparisonOperator.EQUAL, " "));
				}

				result += col.Load(dbOperatives);

                if (result.IsSuccess && col.Count > 0)
                {
                    // Each day in the range is checked against every loaded hearing. For example,
                    // a range of the 1st to the 3rd with two hearings on the 1st and one on the
                    // 3rd yields items for the 1st (count 2) and the 3rd (count 1), and none for
                    // the 2nd.
                    for (DateTime d = oItems.BeginRange; d.Date <= oItems.EndRange.Date; d = d.AddDays(1))
                    {
                        int i = 0;
                        foreach (ICaseHearing t in col)
                        {
                            if (t.ScheduleDateTime.Date == d.Date)
                                i++;
                        }
                        // LoadLocalString overwrites msg by reference with the formatted text, so
                        // the resource key must be restored before each day.
                        msg = "CaseHearingMonthDisplay";
                        if (i > 0)
                        {
                            result += LoadLocalString(ref msg, msg, new string[] { i.ToString() });
                            oItems.Add(new SummaryCalendarItem(d, msg));
                        }
                    }
                }
			}

			return result;
		}

		public Result GetDetailCalendarItems(IDetailCalendarItemCollection oItems, string[] oEmployeeIds, bool showCompleted, bool showUnassigned)
		{
			Result result = Result.Success;

			string msg = "CaseHearingDailyType";
			string msg2 = "CaseHearingDailyDesc";
			
			if(showUnassigned)
			{
				ICaseHearingCollection col = NewComponent("Welririx.CDR.CodeEnforcement.CaseHearingCollection") as ICaseHearingCollection;
				if(col != null)
				{
					col.Clear();

					DBOperativeCollection dbOperatives = new DBOperativeCollection();

					dbOperatives.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "CaseHearing.ScheduleDateTime", ComparisonOperator.GREATER_THAN_EQUAL, new DateTime(oItems.BeginRange.Year, oItems.BeginRange.Month, oItems.BeginRange.Day, 0, 0, 0)));
					dbOperatives.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "CaseHearing.ScheduleDateTime", ComparisonOperator.LESS_THAN_EQUAL, new DateTime(oItems.EndRange.Year, oItems.EndRange.Month, oItems.EndRange.Day, 23, 59, 59)));
					if (!showCompleted)
					{
						dbOperatives.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "CaseHearing.HearingResult.Code", ComparisonOperator.EQUAL, " "));
					}

					result += col.Load(dbOperatives);

					if(result.IsSuccess && col.Count > 0)
					{
						// Each hearing's key becomes the item key, which OnZoom and
						// OnRescheduleItem later parse back to an integer; the start and end are
						// both the scheduled time.
						foreach(ICaseHearing item in col)
						{
                            msg = "HearingDailyType";
                            msg2 = "HearingDailyDesc";
                            
                            LoadLocalString(ref msg, msg, new string[] { });
                            LoadLocalString(ref msg2, msg2, new string[] { item.HearingType.HearingType });
                            
							DetailCalendarItem detail = 
								new DetailCalendarItem(item.CaseHearingKey.ToString(), item.ScheduleDateTime, item.ScheduleDateTime, msg, " ", msg2, item);
                            
                            oItems.Add(detail);
                        }
						
						// The label passed here is whatever msg holds after the last hearing's
						// strings were loaded.
						oItems.SetCanReschedule(true, msg);
					}
				}
			}

			return result;
		}

		public Result OnZoom (string sKey)
		{
			Result result = Result.Success;

			// Opens the hearing viewer for the parsed key with a true flag; ViewerClosed runs when
			// the viewer returns.
			result += CallChildApplet ("Welririx.CDR.CodeEnforcement.HearingInfoViewerApplet", new EventDelegate (ViewerClosed), new object[] {Converter.CastToInt(sKey), true});
			
			return result;
		}

		public Result ViewerClosed (params object[] returnValues)
		{
			// Asks the parent to refresh so changes made in the viewer appear on the calendar.
			return CallParentDelegate ("RefreshForChild");
		}

		public Result OnRescheduleItem(string key, string empid, DateTime startDate, IDetailCalendarItemCollection items)
		{
			Result result = Result.Success;

			ICaseHearing hearing = NewComponent("Welririx.CDR.CodeEnforcement.CaseHearing") as ICaseHearing;
			hearing.CaseHearingKey = int.Parse(key);
			result = hearing.LoadByKey();

			// A hearing that cannot be found returns the load result unchanged and adds no item.
			if(result.IsSuccess && !result.IsNoDataFound)
			{
				if (empid.Trim().Length > 0)
				{
					result = new Result(0, ResultSeverity.ERROR, "Case Hearings cannot be assigned to employees.");
				}
				else
				{
					// A date without a time keeps the hearing's former time of day.
					hearing.ScheduleDateTime = startDate.TimeOfDay == TimeSpan.Zero ? startDate.Date + hearing.ScheduleDateTime.TimeOfDay : startDate;
					result = hearing.Update();
					
					// The moved hearing is added back to the items as a reschedulable entry, built
					// the same way as in GetDetailCalendarItems.
					if (result.IsSuccess)
					{
                        string msg = "HearingDailyType";
                        string msg2 = "HearingDailyDesc";
                        
                        LoadLocalString(ref msg, msg, new string[] { });
                        LoadLocalString(ref msg2, msg2, new string[] { hearing.HearingType.HearingType });
                        
						DetailCalendarItem detail = 
							new DetailCalendarItem(hearing.CaseHearingKey.ToString(), hearing.ScheduleDateTime, hearing.ScheduleDateTime, msg, " ", msg2, hearing);
						detail.CanReschedule = true;
						items.Add(detail);
					}
				}
			}

			return result;
		}
	}
}
