/*
 * Exercises the hearing detail viewer and its log window against one hearing of case 2 that has
 * two detail rows. The constructor seeds those rows before each test. Tests then sign in as clerk
 * or viewer and open the detail viewer on detail 2, or the log window on a given key. They check
 * saving, the buttons and tabs that depend on rights, next and previous navigation, and the log
 * grid. Rights for the viewer user come from UserRight rows inserted by the test.
 */
using System;
using Xunit;

namespace Welririx.Hearings.Tests
{
	public class HearingDetailViewerTests : HostTest
	{
		private const string OpenDetail = "open Welririx.CDR.CodeEnforcement.CaseHearingViewerDetailApplet 2";
		/// <summary>
		/// Ends with a space so a key, or a quoted empty string, can be appended.
		/// </summary>
		private const string OpenLog = "open Welririx.CDR.CodeEnforcement.CaseHearingDetailLogApplet ";

		/// <summary>
		/// xUnit creates a new instance for each test, so this constructor runs before every test.
		/// </summary>
		public HearingDetailViewerTests()
		{
			// Hearing 2 of case CE-1001 (OPEN); detail 2 "Witness statement" (access item .../Witness/View,
			// names a class), detail 3 "Site visit".
			Sql("INSERT INTO CaseHearing (CaseHearingKey, \"Case\", HearingType, HearingResult, Name, ScheduleDateTime) VALUES (2, 2, 2, ' ', 'Shed', '2026-05-04 09:00:00')");
			// HearingDetail columns are key, hearing, detail type and comments. Detail 2 is type 3
			// with a comment, and detail 3 is type 2 with none.
			Sql("INSERT INTO HearingDetail VALUES (2, 2, 3, 'Owner absent'), (3, 2, 2, NULL)");
		}

		[Fact]
		public void SavedDetailIsStoredWithALogRowTheCaseMovesOnAndTheWindowCloses()
		{
			// Switching to the comment tab first lets show print the stored comment before it is
			// replaced.
			Run("user clerk", OpenDetail, "tab tbComment");
			string comments = Run("show");
			// Save and close must write the new comment and add exactly one log row with the old
			// and new values and the signed-in user's display name. It must also move the case
			// from OPEN to HEARD and close the window.
			string saved = Run("set hcComments Neighbour saw the shed", "click OnClickSaveAndClose");

			Assert.Contains("tbComment_hcComments = Owner absent", comments);
			Assert.Contains("window closed: CodeEnforcement/CaseHearingViewerDetail.aspx", saved);
			Assert.DoesNotContain("Save Failed", saved);
			Assert.Equal("Neighbour saw the shed", Sql("SELECT Comments FROM HearingDetail WHERE HearingDetailKey = 2"));
			Assert.Equal(1, Convert.ToInt32(Sql("SELECT COUNT(*) FROM HearingDetailLog")));
			Assert.Equal("Comments: 'Owner absent' to 'Neighbour saw the shed'", Sql("SELECT Change FROM HearingDetailLog WHERE HearingDetail = 2"));
			Assert.Equal("Clerk Ada Byrne", Sql("SELECT LoggedBy FROM HearingDetailLog WHERE HearingDetail = 2"));
			Assert.Equal("HEARD", Sql("SELECT CaseInfoStatus FROM \"Case\" WHERE CaseKey = 2"));
		}

		[Fact]
		public void SaveButtonsAreEnabledOnlyWithTheTypesUpdateRightAndTheStatusRight()
		{
			// Update beside the type's access item (.../Witness/View), but not yet for the status.
			Sql("INSERT INTO UserRight VALUES (7, 3, 'CDR/Code Enforcement/Hearing Details/Witness/Update')");
			// The type's Update right alone leaves both save buttons disabled. Adding the status
			// right for OPEN enables them, so both rights are needed.
			string without = Run("user viewer", OpenDetail);
			Sql("INSERT INTO UserRight VALUES (8, 3, 'CDR/Code Enforcement/Status Codes/Hearing/Hearing Detail/Update/Status/OPEN')");
			string with = Run("user viewer", OpenDetail);

			Assert.Contains("button btnSave disabled", without);
			Assert.Contains("button btnSaveClose disabled", without);
			Assert.Contains("button btnSave enabled", with);
			Assert.Contains("button btnSaveClose enabled", with);
		}

		[Fact]
		public void ClassExtensionsAndCommentsAreShownOnlyWithTheViewRight()
		{
			// The clerk gets the detail type's class added as a page extension and can read the
			// comments. The viewer gets only the plain detail tab, and the comment field is marked
			// hidden although its value is still printed.
			string clerk = Run("user clerk", OpenDetail);
			string clerkComments = Run("tab tbComment", "click OnSelectComments", "show");
			string viewer = Run("user viewer", OpenDetail);
			string viewerComments = Run("tab tbComment", "click OnSelectComments", "show");

			Assert.Contains("page extension Welririx.CDR.CodeEnforcement.CaseHearingViewerDetailsTab added to UserControlUcc", clerk);
			Assert.Contains("tbComment_hcComments = Owner absent", clerkComments);
			Assert.Contains("tab tbDetail filled from CaseHearingViewerDetailsTab.ascx", viewer);
			Assert.DoesNotContain("page extension", viewer);
			Assert.Contains("tbComment_hcComments (hidden) = Owner absent", viewerComments);
		}

		[Fact]
		public void NextAndPreviousLoadTheOtherDetailAndRebuildItsTab()
		{
			Run("user clerk", OpenDetail);
			// next and prev take the target key. Each move refills the detail tab and sets the
			// save buttons again, and returning to detail 2 brings back its class extension and
			// comment.
			string next = Run("next 3");
			string shownNext = Run("show");
			string previous = Run("prev 2");
			string shownPrevious = Run("show");

			Assert.Contains("tab tbDetail filled from CaseHearingViewerDetailsTab.ascx", next);
			Assert.Contains("button btnSave enabled", next);
			Assert.Contains("tbDetail_ebDescription = Site visit", shownNext);
			Assert.Contains("component HearingDetail: HearingDetail key 3", shownNext);
			Assert.Contains("page extension Welririx.CDR.CodeEnforcement.CaseHearingViewerDetailsTab", previous);
			Assert.Contains("tbDetail_ebDescription = Witness statement", shownPrevious);
			Assert.Contains("tbComment_hcComments = Owner absent", shownPrevious);
		}

		[Fact]
		public void LogWindowShowsTheDetailWithItsOwnLogRows()
		{
			// Log columns are key, detail, time, logged-by and change text. The doubled quotes
			// yield a change text holding two empty quotes. Row 3 belongs to detail 3, so detail
			// 2's grid must hold only 2 rows.
			Sql("INSERT INTO HearingDetailLog VALUES (2, 2, '2026-05-05 10:00:00', 'Clerk Ada Byrne', 'Comments: '''' to ''Owner absent'''), "
				+ "(3, 3, '2026-05-05 11:00:00', 'Clerk Ada Byrne', 'No change'), (4, 2, '2026-05-06 08:30:00', 'Viewer Ben Cole', 'No change')");
			string log = Run("user clerk", OpenLog + "2", "show");

			Assert.Contains("ebDescription = Witness statement", log);
			Assert.Contains("gDetailsLog: 2 row(s) [LogDateTime, LoggedBy, Change]", log);
			Assert.Contains("- 2026-05-05 10:00 | Clerk Ada Byrne | Comments: '' to 'Owner absent'", log);
			Assert.Contains("- 2026-05-06 08:30 | Viewer Ben Cole | No change", log);
		}

		[Fact]
		public void LogWindowOpensEmptyForAnEmptyKeyAndShowsAnErrorForAKeyThatIsNotANumber()
		{
			// An empty key opens the window with no rows and an empty description. A non-numeric
			// key fails int parsing with the standard FormatException text and opens no window.
			string empty = Run("user clerk", OpenLog + "\"\"", "show");
			string wrong = Run("open Welririx.CDR.CodeEnforcement.CaseHearingDetailLogApplet abc");

			Assert.Contains("gDetailsLog: 0 row(s)", empty);
			Assert.Contains("ebDescription = " + Environment.NewLine, empty);
			Assert.Contains("error: Input string was not in a correct format.", wrong);
			Assert.DoesNotContain("window opened", wrong);
		}
	}
}
