/*
 * Drives the hearing lookup applet. Each test creates three hearings as the clerk, runs a search,
 * selects rows in the hearing list and then uses a bulk action. Results are read from the shown
 * text with regular expressions: grid keys through Keys and field values through Value. Each bulk
 * action (reschedule, relocate, record results, delete) opens a popup that is saved, cancelled or
 * closed. The test then checks both the stored rows and the refreshed list. Actions need a
 * selected row, then a right for each selected hearing, checked against its case type, hearing
 * type and case status.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Welririx.Hearings.Tests
{
	/// <summary>
	/// The hearing lookup. Hearings 2 (CE-1001, RES, ABATE, OPEN), 3 (CE-1002, COM,
	/// APPEAL, OPEN) and 4 (CE-1003, RES, ABATE, HEARD) are made through the case viewer.
	/// </summary>
	public class HearingLookupTests : HostTest
	{
		private const string Lookup = "open Welririx.CDR.CodeEnforcement.HearingLookupApplet";

		/// <summary>
		/// The hearings get keys 2, 3 and 4 in call order. The third argument sets the scheduled
		/// day, which later checks expect to be stored at midnight.
		/// </summary>
		private static void ThreeHearings()
		{
			Run("user clerk");
			CreateHearing(2, "Shed", "2027-01-04");
			CreateHearing(3, "Shop", "2027-01-05");
			CreateHearing(4, "Fence", "2027-01-06");
		}

		/// <summary>First-column values of the shown grid rows ("*" rows only when selected).</summary>
		private static string Keys(string shown, bool selected = false)
		{
			// A grid row prints as an indent, a marker, the first column and a bar. '-' marks an
			// unselected row and '*' a selected one. For example, '  * 3 | …' yields 3 in both
			// modes, while '  - 2 | …' yields 2 only when selected is false.
			string pattern = selected ? @"^\s+\* (\S+) \|" : @"^\s+[-*] (\S+) \|";
			return string.Join(",", Regex.Matches(shown, pattern, RegexOptions.Multiline).Cast<Match>().Select(m => m.Groups[1].Value));
		}

		private static string Value(string shown, string id)
		{
			// Matches the field id, optionally prefixed with HearingLookup_ and followed by
			// markers such as (hidden). It returns the text after ' = ' up to the line end,
			// without any carriage return. A missing field fails the test with the id as the
			// message.
			Match m = Regex.Match(shown, @"^\s+(?:HearingLookup_)?" + id + @"(?: \([a-z]+\))* = (.*?)\r?$", RegexOptions.Multiline);
			Assert.True(m.Success, id);
			return m.Groups[1].Value;
		}

		private static int Count(string sql)
		{
			return Convert.ToInt32(Sql(sql));
		}

		[Fact]
		public void SearchNarrowsTheListByEachCriterion()
		{
			ThreeHearings();
			// Key 4 gets a result and a docket number so the ebResult and ebDocketNum filters have
			// a row to find.
			Sql("UPDATE CaseHearing SET HearingResult = 'DISM', DocketNumber = 'D-77' WHERE CaseHearingKey = 4");
			Run(Lookup, "click PerformSearch");
			Assert.Equal("2,3,4", Keys(Run("show")));

			string[][] criteria =
			{
				new[] { "ebCaseNum", "CE-1002", "3" }, new[] { "ebCaseType", "RES", "2,4" }, new[] { "ebDocketNum", "D-7", "4" },
				new[] { "ebHearingType", "APP", "3" }, new[] { "ebName", "Sh", "2,3" }, new[] { "ebLocation", "Room 1", "2,4" },
				new[] { "ebScheduleOn", "2027-01-05", "3" }, new[] { "ebResult", "DISM", "4" },
			};
			// Each criterion is set, searched, then cleared by a set with no value, so each
			// expected list comes from that criterion alone. Partial values such as D-7, APP and
			// Sh still match D-77, APPEAL, and both Shed and Shop.
			foreach (string[] c in criteria)
			{
				Run("set " + c[0] + " " + c[1], "click PerformSearch");
				Assert.True(c[2] == Keys(Run("show")), c[0]);
				Run("set " + c[0]);
			}
		}

		[Fact]
		public void NoResultFilterKeepsHearingsWithBlankOrNullResultAndClearsTypedResult()
		{
			ThreeHearings();
			// Key 3 gets a null result while key 2 keeps the blank one. cbNoResult keeps both and
			// drops key 4's DISM, and adding case type RES leaves key 2.
			Sql("UPDATE CaseHearing SET HearingResult = NULL WHERE CaseHearingKey = 3");
			Sql("UPDATE CaseHearing SET HearingResult = 'DISM' WHERE CaseHearingKey = 4");
			Run(Lookup, "set cbNoResult true", "click PerformSearch");
			Assert.Equal("2,3", Keys(Run("show")));
			Run("set ebCaseType RES", "click PerformSearch");
			Assert.Equal("2", Keys(Run("show")));

			// While cbNoResult is on, OnResultChange clears a typed result. Once it is off the
			// code stays, and OnSelect then clears it again.
			Run("set ebResult FINE", "click OnResultChange");
			Assert.Equal("", Value(Run("show"), "ebResult"));
			Run("set cbNoResult false", "set ebResult FINE", "click OnResultChange");
			Assert.Equal("FINE", Value(Run("show"), "ebResult"));
			Run("click OnSelect");
			Assert.Equal("", Value(Run("show"), "ebResult"));
		}

		[Fact]
		public void HearingTypePopupListsEffectiveTypesContainingTextAndWritesChosenCode()
		{
			// The popup lists hearing types containing the typed text, so BAT finds only ABATE,
			// key 2. Selecting a row closes the popup and writes the type code into ebHearingType.
			// Searching E together with case type OM then leaves only APPEAL, key 3.
			Run("user clerk", Lookup, "set ebHearingType BAT", "click OnHearingTypePopup from ebHearingType");
			string popup = Run("show");
			Assert.Contains("window CodeEnforcement/CaseHearingTypePopupWCaseType.aspx", popup);
			Assert.Equal("2", Keys(popup));

			string closed = Run("select gdSearch 2", "click OnSelect");
			Assert.Contains("window closed: CodeEnforcement/CaseHearingTypePopupWCaseType.aspx", closed);
			Assert.Equal("ABATE", Value(Run("show"), "ebHearingType"));

			Run("set ebHearingType E", "set ebCaseType OM", "click OnHearingTypePopup from ebHearingType");
			Assert.Equal("3", Keys(Run("show")));
			Run("select gdSearch 3", "click OnSelect");
			Assert.Equal("APPEAL", Value(Run("show"), "ebHearingType"));
		}

		[Fact]
		public void RescheduleMovesEverySelectedHearingThenListsAgainWithoutSelection()
		{
			ThreeHearings();
			// Rows are selected by key. The first save is refused because the date-time field is
			// still empty.
			Run(Lookup, "click PerformSearch", "select gdHearingList 2 4");
			Assert.Contains("window opened: CodeEnforcement/ScheduleDateTimePopup.aspx", Run("click OpenScheduleDateTimeWindow"));
			Assert.Contains("validation: ebScheduleDateTime: Required", Run("click OnScheduleDateTimeSave"));

			// Both selected hearings get the same new time, and key 3 keeps its midnight schedule.
			// The refreshed list has no row selected.
			Run("set ebScheduleDateTime 2027-02-01 10:30", "click OnScheduleDateTimeSave");
			DateTime moved = new DateTime(2027, 2, 1, 10, 30, 0);
			Assert.Equal(moved, Sql("SELECT ScheduleDateTime FROM CaseHearing WHERE CaseHearingKey = 2"));
			Assert.Equal(moved, Sql("SELECT ScheduleDateTime FROM CaseHearing WHERE CaseHearingKey = 4"));
			Assert.Equal(new DateTime(2027, 1, 5), Sql("SELECT ScheduleDateTime FROM CaseHearing WHERE CaseHearingKey = 3"));
			string list = Run("show");
			Assert.Equal(2, Regex.Matches(list, @"\| 2027-02-01 10:30 \|").Count);
			Assert.Equal("", Keys(list, true));
		}

		[Fact]
		public void RelocateGivesEverySelectedHearingTheLocationAndClosingChangesNothing()
		{
			ThreeHearings();
			// The typed location is written to each selected hearing. ClosePopupNoAction
			// afterwards changes nothing and returns to the lookup window.
			Run(Lookup, "click PerformSearch", "select gdHearingList 3 4", "click OpenScheduleLocationWindow",
				"set ebHearingLocation Annex B", "click OnScheduleLocationSave");
			Assert.Equal(2, Count("SELECT COUNT(*) FROM CaseHearing WHERE Location = 'Annex B' AND CaseHearingKey IN (3, 4)"));
			Assert.Equal(2, Regex.Matches(Run("show"), @"\| Annex B \|").Count);

			Run("select gdHearingList 2", "click OpenScheduleLocationWindow", "set ebHearingLocation Hall", "click ClosePopupNoAction");
			Assert.Equal("Room 101", Sql("SELECT Location FROM CaseHearing WHERE CaseHearingKey = 2"));
			Assert.Contains("window CodeEnforcement/HearingLookup.ascx", Run("show"));
		}

		[Fact]
		public void RecordResultsSavesAllowedCodeAndNamesHearingsWhoseTypeRefusesIt()
		{
			ThreeHearings();
			// A result is saved only where the hearing's type allows the code. FINE is stored on
			// key 2 with a midnight date, recorder and notes. Key 3 stays untouched and is listed
			// after a blank line in the message, and a search output follows it.
			Run(Lookup, "click PerformSearch", "select gdHearingList 2 3");
			Assert.Contains("window opened: CodeEnforcement/RecordResultsPopup.aspx", Run("click OnRecordResults"));
			string saved = Run("set ebResult FINE", "set ebResultDate 2027-01-10", "set ebRecordBy Judge Moss",
				"set ebResultNotes Pay in 30 days", "click OnRecordResultsSave");

			Assert.Contains("message: The following hearing(s) cannot be updated due to invalid result code\n\n3" + Environment.NewLine + "search:", saved);
			Assert.Equal(1, Count("SELECT COUNT(*) FROM CaseHearing WHERE CaseHearingKey = 2 AND HearingResult = 'FINE' AND CompleteDateTime = '2027-01-10 00:00:00'"
				+ " AND RecordedBy = 'Judge Moss' AND ResultNotes = 'Pay in 30 days'"));
			Assert.Equal(1, Count("SELECT COUNT(*) FROM CaseHearing WHERE CaseHearingKey = 3 AND HearingResult = ' ' AND CompleteDateTime IS NULL AND IFNULL(RecordedBy, '') = ''"));
			Assert.Contains("| Shed | Room 101 | 2027-01-04 00:00 | 2027-01-10 00:00 | FINE", Run("show"));
		}

		[Fact]
		public void DeleteConfirmedRemovesSelectedHearingsWithAttendeesAndLogsWhileCancelKeepsThem()
		{
			ThreeHearings();
			// Log rows are added for hearings 2 and 4. Cancelling the confirmation deletes
			// nothing. Confirming removes hearings 2 and 3 with their attendees and logs, leaving
			// key 4 with its two attendees and its Mail log.
			Sql("INSERT INTO CaseHearingLog VALUES (2, 2, 'Phone', 'clerk', '2027-01-01 09:00:00', ''), (3, 4, 'Mail', 'clerk', '2027-01-01 09:00:00', '')");
			Run(Lookup, "click PerformSearch", "select gdHearingList 2 3");
			Assert.Contains("window opened: CodeEnforcement/HearingDeleteConfirm.aspx", Run("click OnDeleteHearings"));
			Run("click OnDeleteConfirmCancel");
			Assert.Equal(3, Count("SELECT COUNT(*) FROM CaseHearing"));

			Run("click OnDeleteHearings", "click OnDeleteConfirmOK");
			Assert.Equal("4", Sql("SELECT group_concat(CaseHearingKey) FROM CaseHearing"));
			Assert.Equal(0, Count("SELECT COUNT(*) FROM CaseHearingAttendee WHERE CaseHearing <> 4"));
			Assert.Equal(2, Count("SELECT COUNT(*) FROM CaseHearingAttendee"));
			Assert.Equal("Mail", Sql("SELECT group_concat(LogType) FROM CaseHearingLog"));
			Assert.Equal("4", Keys(Run("show")));
		}

		[Fact]
		public void EveryActionWithoutSelectedRowAsksForOneAndOpensNothing()
		{
			ThreeHearings();
			Run(Lookup, "click PerformSearch");
			// Without a selected row, each action answers with only the select-a-row prompt and
			// opens no window.
			foreach (string action in new[] { "OpenScheduleDateTimeWindow", "OpenScheduleLocationWindow", "OnRecordResults", "OnDeleteHearings", "OnAddNewAttendee", "OnRemoveAttendees" })
			{
				Assert.True("message: Select a row from the grid." == Run("click " + action), action);
			}
		}

		[Fact]
		public void UserWithoutTheRightIsToldWhichHearingsToDeselectAndGetsNoPopup()
		{
			ThreeHearings();
			// The viewer has none of the needed rights, so each action names both selected keys,
			// comma-separated, and opens no popup.
			Run("user viewer", Lookup, "click PerformSearch", "select gdHearingList 2 4");
			Assert.Equal("message: Insufficient access to update schedule for hearing(s) '2, 4'. Deselect these hearings.", Run("click OpenScheduleDateTimeWindow"));
			Assert.Equal("message: Insufficient access to update schedule for hearing(s) '2, 4'. Deselect these hearings.", Run("click OpenScheduleLocationWindow"));
			Assert.Equal("message: Insufficient access to record results for hearing(s) '2, 4'. Deselect these hearings.", Run("click OnRecordResults"));
			Assert.Equal("message: Insufficient access to delete hearing(s) '2, 4'. Deselect these hearings.", Run("click OnDeleteHearings"));
		}

		[Fact]
		public void RightIsCheckedForEachSelectedHearingAgainstItsCaseStatus()
		{
			ThreeHearings();
			// These rights cover case type RES, hearing type ABATE and status OPEN. They fit
			// hearing 2 but not hearing 4, whose case is HEARD, so only 4 is named. With key 2
			// alone selected, the popup opens.
			Sql("INSERT INTO UserRight VALUES (7, 3, 'CDR/Code Enforcement/Case Types/RES/Hearing/ABATE/View Hearing/Update Schedule'),"
				+ " (8, 3, 'CDR/Code Enforcement/Status Codes/Hearing/View Hearing/Update Schedule/Status/OPEN')");
			Run("user viewer", Lookup, "click PerformSearch", "select gdHearingList 2 4");
			Assert.Equal("message: Insufficient access to update schedule for hearing(s) '4'. Deselect these hearings.", Run("click OpenScheduleDateTimeWindow"));
			Assert.Contains("window opened: CodeEnforcement/ScheduleDateTimePopup.aspx", Run("select gdHearingList 2", "click OpenScheduleDateTimeWindow"));
		}
	}
}
