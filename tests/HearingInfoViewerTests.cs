/*
 * Exercises the hearing info viewer. Hearings are first created as the clerk, then the viewer is
 * opened on a hearing key as clerk or viewer. The tests check which tabs and buttons each user
 * sees, and that edits need both the update right and edit mode. Saving must check required fields
 * and the result code against the hearing type before anything is written. A valid result moves
 * the case status, which then shows in a case viewer opened earlier. The event log tab and moving
 * between hearings with next are covered too.
 */
using System;
using Xunit;

namespace Welririx.Hearings.Tests
{
	public class HearingInfoViewerTests : HostTest
	{
		/// <summary>
		/// Ends with a space so the hearing key can be appended.
		/// </summary>
		private const string Viewer = "open Welririx.CDR.CodeEnforcement.HearingInfoViewerApplet ";

		/// <summary>As clerk: hearings 2 and 3 (ABATE, case CE-1001) and 4 (APPEAL, case CE-1002).</summary>
		private static void CreateHearings()
		{
			// CreateHearing's first argument is the case key. The tests rely on the new hearings
			// getting keys 2, 3 and 4 in call order.
			Run("user clerk");
			CreateHearing(2, "First");
			CreateHearing(2, "Second");
			CreateHearing(3, "Appeal");
		}

		[Fact]
		public void OpeningShowsOnlyTheTabsTheUserMayViewAndTheDeniedTabWhenNoneIsAllowed()
		{
			CreateHearings();
			Run("user viewer");

			// For the viewer user, the ABATE hearing shows tabs 1 and 3 and hides tabs 2 and 4 and
			// the denied tab. The APPEAL hearing allows no tab, so only the denied tab shows and
			// SOP is disabled.
			string abate = Run(Viewer + "2", "show");
			string appeal = Run(Viewer + "4", "show");

			Assert.Contains("ebHearingKey = 2", abate);
			Assert.Contains("tabPage1_ebName = First", abate);
			// Stripping carriage returns lets a bare newline after the tab name mark a visible tab
			// on any platform.
			Assert.Contains("  tabPage1\n", abate.Replace("\r", ""));
			Assert.Contains("  tabPage3\n", abate.Replace("\r", ""));
			Assert.Contains("tabPage2 (hidden)", abate);
			Assert.Contains("tabPage4 (hidden)", abate);
			Assert.Contains("tabPageHidden (hidden)", abate);
			Assert.DoesNotContain("btnSOP (disabled)", abate);
			Assert.Contains("tabPage1 (hidden)", appeal);
			Assert.Contains("tabPage3 (hidden)", appeal);
			Assert.Contains("  tabPageHidden\n", appeal.Replace("\r", ""));
			Assert.Contains("btnSOP (disabled)", appeal);
		}

		[Fact]
		public void EditWithoutTheUpdateRightIsRefusedAndSoIsASaveOutsideEditMode()
		{
			CreateHearings();
			Run("user viewer");

			// Without the update right, edit only shows a message and stays out of edit mode. The
			// later save is therefore refused and the location keeps its old value.
			string refused = Run(Viewer + "2", "edit");
			string saved = Run("set ebLocation Hall", "click DefaultUpdateRule");

			Assert.Contains("message: You have no access to edit this hearing.", refused);
			Assert.DoesNotContain("edit mode", refused);
			Assert.Contains("result: Not in edit mode", saved);
			Assert.NotEqual("Hall", Sql("SELECT Location FROM CaseHearing WHERE CaseHearingKey = 2"));
		}

		[Fact]
		public void SaveRefusesAnEmptyRequiredFieldAndAResultCodeNotAllowedForTheTypeAndSavesAnAllowedOneMovingTheCaseOn()
		{
			CreateHearings();

			// Clearing the schedule fails the Required check. Nothing is stored, so no hearing has
			// a null schedule and the case stays OPEN.
			string empty = Run(Viewer + "2", "edit", "set ebScheduleOn \"\"", "click DefaultUpdateRule");
			int nullSchedules = Convert.ToInt32(Sql("SELECT COUNT(*) FROM CaseHearing WHERE ScheduleDateTime IS NULL"));
			string emptyStatus = (string)Sql("SELECT CaseInfoStatus FROM \"Case\" WHERE CaseKey = 2");
			Run("set ebScheduleOn 2026-12-28 09:00");
			// The viewer is reopened from the stored hearing. CONT is rejected for this ABATE
			// hearing, so the result stays a single space and the status stays OPEN.
			string refused = Run(Viewer + "2", "edit", "tab tabPage2", "set ebResult CONT", "click DefaultUpdateRule");
			string invalidCode = (string)Sql("SELECT HearingResult FROM CaseHearing WHERE CaseHearingKey = 2");
			string invalidStatus = (string)Sql("SELECT CaseInfoStatus FROM \"Case\" WHERE CaseKey = 2");
			// DISM with a completion time is accepted and stored with that time, and it moves the
			// case to HEARD.
			Run("set ebResult DISM", "set ebCompleteOn 2026-12-28 11:00", "click DefaultUpdateRule");

			Assert.Contains("validation: tabPage1_ebScheduleOn: Required", empty);
			Assert.Equal(0, nullSchedules);
			Assert.Equal("OPEN", emptyStatus);
			Assert.Contains("validation: tabPage2_ebResult: Invalid Hearing Result", refused);
			Assert.Equal(" ", invalidCode);
			Assert.Equal("OPEN", invalidStatus);
			Assert.Equal("DISM", Sql("SELECT HearingResult FROM CaseHearing WHERE CaseHearingKey = 2"));
			Assert.Equal(new DateTime(2026, 12, 28, 11, 0, 0), Convert.ToDateTime(Sql("SELECT CompleteDateTime FROM CaseHearing WHERE CaseHearingKey = 2")));
			Assert.Equal("HEARD", Sql("SELECT CaseInfoStatus FROM \"Case\" WHERE CaseKey = 2"));
		}

		[Fact]
		public void SaveFromACasesHearingListRefreshesTheCaseViewersStatus()
		{
			CreateHearings();

			string before = Run("open Welririx.CDR.CodeEnforcement.CaseViewerApplet 2", "show");
			// Zoom opens hearing 2 from the case viewer's hearing grid. Saving FINE and closing
			// the hearing makes the same case viewer show HEARD.
			Run("zoom gdCaseHearing 2", "edit", "tab tabPage2", "set ebResult FINE", "click DefaultUpdateRule", "click OnCloseHearing");

			Assert.Contains("lblStatus = OPEN - Open", before);
			Assert.Contains("lblStatus = HEARD - Hearing held", Run("show"));
		}

		[Fact]
		public void LogEntryIsAddedThenChangedAndTheLogGridReloaded()
		{
			CreateHearings();

			// OnLogAdd starts a new entry, and OnClickSaveEventLog stores it and reloads the log
			// grid. OnLogChange needs the stored log key, which the test reads back because it
			// does not choose it.
			Run(Viewer + "2", "tab tabPage4", "click OnLogAdd", "set ebLogType Phone", "set ebLogFromDate 2026-12-10 09:00",
				"set ebStartedBy Clerk", "click OnClickSaveEventLog");
			string added = Run("show");
			int key = Convert.ToInt32(Sql("SELECT HearingLogKey FROM CaseHearingLog WHERE CaseHearing = 2"));
			Run("click OnLogChange " + key, "set ebLogType Visit", "click OnClickSaveEventLog");
			string changed = Run("show");

			Assert.Contains("tabPage4_gdLog: 1 row(s)", added);
			Assert.Contains("| Phone | 2026-12-10 09:00 | Clerk |", added);
			Assert.Equal(1, Convert.ToInt32(Sql("SELECT COUNT(*) FROM CaseHearingLog")));
			Assert.Equal("Visit", Sql("SELECT LogType FROM CaseHearingLog WHERE HearingLogKey = @p0", key));
			Assert.Contains("| Visit | 2026-12-10 09:00 | Clerk |", changed);
			// The output still names the viewer page, so saving a log entry leaves the hearing
			// viewer open.
			Assert.Contains("HearingInfoViewer.aspx", changed);
		}

		[Fact]
		public void NextMovesToTheGivenHearingWithItsRightsAndSaysLastRecordWithoutKey()
		{
			CreateHearings();

			// next with a key loads that hearing, and next with no key answers Last Record. Moving
			// as viewer to the APPEAL hearing applies that hearing's rights again, so tab 1 is
			// hidden and SOP is disabled.
			string next = Run(Viewer + "2", "next 3", "show");
			string last = Run("next");
			Run("user viewer", Viewer + "2", "next 4");
			string appeal = Run("show");

			Assert.Contains("ebHearingKey = 3", next);
			Assert.Contains("tabPage1_ebName = Second", next);
			Assert.Contains("message: Last Record", last);
			Assert.Contains("ebHearingKey = 4", appeal);
			Assert.Contains("tabPage1 (hidden)", appeal);
			Assert.Contains("btnSOP (disabled)", appeal);
		}
	}
}
