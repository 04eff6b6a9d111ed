/*
 * Drives the case viewer and hearing windows through command steps given to Run, then checks what
 * they show and the hearing, log and attendee rows read back through Sql. Steps carry on across
 * later Run calls in a test, so a test signs in, opens a window, sets fields and clicks, and a
 * final "show" reports the window left on top.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Welririx.Hearings.Tests
{
	public class CaseHearingsTests : HostTest
	{
		private const string Viewer = "open Welririx.CDR.CodeEnforcement.CaseViewerApplet ";
		/// <summary>
		/// Tuples follow this column order; Case is quoted because CASE is an SQL keyword.
		/// </summary>
		private const string InsertHearing = "INSERT INTO CaseHearing (CaseHearingKey, \"Case\", HearingType, HearingResult, Name, Location, ScheduleDateTime, StartDateTime, CompleteDateTime) VALUES ";

		[Fact]
		public void CreatedHearingIsStoredWithItsLogAndTypeAttendeesAndListedForItsCase()
		{
			Run("user clerk", "open Welririx.CDR.CodeEnforcement.CaseViewerApplet 2", "click OnAddNewCaseHearing",
				"click OnLogAdd", "set ebLogType Phone", "set ebLogFromDate 2026-12-10 09:00", "click OnClickSaveEventLog",
				"set ebName Shed hearing", "click OnSaveHearing");
			string list = Run("show");

			// A new hearing stores a result of one space, not an empty string or NULL.
			Assert.Equal(1L, Convert.ToInt64(Sql("SELECT COUNT(*) FROM CaseHearing WHERE \"Case\" = 2 AND Name = 'Shed hearing' AND HearingResult = ' '")));
			Assert.Equal("Phone", Sql("SELECT LogType FROM CaseHearingLog"));
			// No attendee step was run, so both rows come with the hearing's type.
			Assert.Equal(2L, Convert.ToInt64(Sql("SELECT COUNT(*) FROM CaseHearingAttendee")));
			Assert.Contains("| ABATE | Shed hearing | Room 101 |", list);
		}

		[Fact]
		public void CaseViewerShowsTheCaseStatusAndListsOnlyThatCasesHearings()
		{
			// Hearing 6 belongs to case 2, so case 4's viewer must list hearing 5 only.
			Sql(InsertHearing + "(5, 4, 2, 'DISM', 'Fence', 'Room 101', '2026-12-10 00:00:00', '2026-12-10 09:00:00', '2026-12-10 10:00:00'), "
				+ "(6, 2, 2, ' ', 'Shed', 'Room 101', '2026-12-11 00:00:00', NULL, NULL)");

			string viewer = Run("user clerk", Viewer + "4", "show");

			Assert.Contains("lblStatus = HEARD - Hearing held", viewer);
			Assert.Contains("gdCaseHearing: 1 row(s)", viewer);
			// Row order is key, type, name, location, scheduled, started, completed and result,
			// with times to the minute.
			Assert.Contains("- 5 | ABATE | Fence | Room 101 | 2026-12-10 00:00 | 2026-12-10 09:00 | 2026-12-10 10:00 | DISM", viewer);
			Assert.DoesNotContain("Shed", viewer);
		}

		[Fact]
		public void MaxLoadQuestionAnsweredNoAddsNothingAndYesAddsTheHearing()
		{
			Run("user clerk");
			// With one hearing already on that day, saving a second raises the maximum-load
			// question.
			CreateHearing(3, "First appeal", "2026-12-10");

			string asked = Run(Viewer + "3", "click OnAddNewCaseHearing", "set ebName Second appeal", "set ebScheduleOn 2026-12-10",
				"click OnSaveHearing");
			Assert.Contains("question: Hearing Maximum Load Exceeded for Date Selected. Continue?", asked);
			// No stores nothing but keeps the window and its entries, so the same save can be
			// retried.
			Run("answer No");
			Assert.Equal(1, Convert.ToInt32(Sql("SELECT COUNT(*) FROM CaseHearing")));
			Assert.StartsWith("window CodeEnforcement/CreateHearing.aspx", Run("show"));

			Run("click OnSaveHearing", "answer Yes");
			string list = Run("show");

			// LIKE matches the day whatever time part is stored.
			Assert.Equal(2, Convert.ToInt32(Sql("SELECT COUNT(*) FROM CaseHearing WHERE \"Case\" = 3 AND HearingType = 3 AND ScheduleDateTime LIKE '2026-12-10%'")));
			Assert.StartsWith("window CodeEnforcement/CaseViewer.aspx", list);
			Assert.Contains("| APPEAL | Second appeal | Room 202 | 2026-12-10 00:00 |", list);
		}

		[Fact]
		public void SaveWithAnEmptyRequiredFieldStoresNothingAndKeepsTheWindow()
		{
			string refused = Run("user clerk", Viewer + "2", "click OnAddNewCaseHearing", "click OnSaveHearing");

			Assert.Contains("validation: ebName: Required", refused);
			Assert.Equal(0, Convert.ToInt32(Sql("SELECT COUNT(*) FROM CaseHearing")));
			Assert.StartsWith("window CodeEnforcement/CreateHearing.aspx", Run("show"));
		}

		[Fact]
		public void LogEntriesChangedAndDeletedWhileCreatingAreSavedAsLeft()
		{
			string grid = Run("user clerk", Viewer + "2", "click OnAddNewCaseHearing",
				"click OnLogAdd", "set ebLogType Phone", "set ebLogFromDate 2026-12-10 09:00", "click OnClickSaveEventLog",
				"click OnLogAdd", "set ebLogType Letter", "set ebLogFromDate 2026-12-11 09:00", "click OnClickSaveEventLog", "show");
			// Keys are read from the grid so later steps can address each entry; the pattern also
			// accepts a negative key.
			string phone = Regex.Match(grid, @"- (-?\d+) \| Phone \|").Groups[1].Value;
			string letter = Regex.Match(grid, @"- (-?\d+) \| Letter \|").Groups[1].Value;

			Assert.Contains("ebLogType (required) = Phone", Run("click OnLogChange " + phone, "show"));
			grid = Run("set ebLogType Fax", "click OnClickSaveEventLog", "delete gdLog " + letter, "click OnDeleteLog", "show");
			Assert.Contains("- " + phone + " | Fax | 2026-12-10 09:00 |", grid);
			Run("set ebName Shed hearing", "click OnSaveHearing");

			// group_concat joins every log row of the hearing, so a lone Fax shows the edit was
			// kept and the deleted entry never stored.
			Assert.Equal("Fax", Sql("SELECT group_concat(LogType) FROM CaseHearingLog l JOIN CaseHearing h ON l.CaseHearing = h.CaseHearingKey WHERE h.Name = 'Shed hearing'"));
		}

		[Fact]
		public void ExistingHearingShowsItsTypeReadOnlyAndTheSopButtonSetFromItsType()
		{
			Sql(InsertHearing + "(5, 2, 2, ' ', 'Shed', 'Room 101', '2026-12-10 00:00:00', NULL, NULL), "
				+ "(6, 3, 3, ' ', 'Appeal', 'Room 202', '2026-12-10 00:00:00', NULL, NULL)");

			string abate = Run("user clerk", "open Welririx.CDR.CodeEnforcement.CreateHearingApplet 5");
			// Type 2 enables btnSOP and shows ebHearingType; type 3 below leaves btnSOP disabled.
			Assert.Contains("command: button btnSOP enabled", abate);
			Assert.Contains("command: attribute ebHearingType.Visible = True", abate);
			Assert.Contains("ebHearingType = ABATE", Run("show"));

			string appeal = Run("click OnCloseHearing", "open Welririx.CDR.CodeEnforcement.CreateHearingApplet 6");
			Assert.Contains("command: button btnSOP disabled", appeal);
			Assert.Contains("ebHearingType = APPEAL", Run("show"));
		}
	}
}
