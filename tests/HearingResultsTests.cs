/*
 * Drives the hearing-result applet through host commands and checks both its printed output and
 * the rows it writes. Each test signs in as clerk, adds hearings through the case viewer, opens
 * the applet and searches before it selects rows or records a result. Assertions read the applet's
 * text dump and, for saves, query CaseHearing and Case directly to see what was stored or left
 * unchanged.
 */
using System;
using Xunit;

namespace Welririx.Hearings.Tests
{
	public class HearingResultsTests : HostTest
	{
		private const string Results = "open Welririx.CDR.CodeEnforcement.HearingResultApplet";

		/// <summary>Signs in as clerk, makes two hearings of case CE-1001 (keys 2, 3) and opens the result window of hearing 2.</summary>
		private static void OpenRecording()
		{
			Run("user clerk");
			CreateHearing(2, "First");
			CreateHearing(2, "Second");
			Run(Results, "click PerformSearch", "select gdHearingList 2", "click OnRecordResult");
		}

		[Fact]
		public void NoResultFilterListsOnlyHearingsWithoutAResultCode()
		{
			Run("user clerk");
			CreateHearing(2, "Blank");
			CreateHearing(2, "Null");
			CreateHearing(2, "Fined");
			// The Blank hearing keeps the value it was saved with, while Null and Fined are
			// rewritten in the database. The filter is therefore checked against two kinds of
			// missing result and one real code.
			Sql("UPDATE CaseHearing SET HearingResult = NULL WHERE Name = 'Null'");
			Sql("UPDATE CaseHearing SET HearingResult = 'FINE' WHERE Name = 'Fined'");

			// Without the checkbox all three hearings come back, so the shorter list below comes
			// from the filter and not from missing rows.
			string all = Run(Results, "click PerformSearch");
			string list = Run("set cbNoResult true", "click PerformSearch", "show");

			Assert.Contains("search: 3 row(s)", all);
			Assert.Contains("gdHearingList: 2 row(s)", list);
			Assert.Contains("| Blank |", list);
			Assert.Contains("| Null |", list);
			Assert.DoesNotContain("| Fined |", list);
		}

		[Fact]
		public void HearingTypePopupListsTheTypesInEffectAndTheChosenTypeFiltersTheList()
		{
			Run("user clerk");
			CreateHearing(2, "Shed");
			CreateHearing(3, "Appeal");

			// The popup is opened from the hearing type box. Choosing type 3 then drops the
			// hearing made on case 2 and keeps only the one made on case 3.
			string popup = Run(Results, "click OnHearingTypePopup from ebHearingType", "show");
			Run("select gdSearch 3", "click OnSelect");
			string list = Run("click PerformSearch", "show");

			Assert.Contains("gdSearch: 2 row(s)", popup);
			Assert.Contains("HearingListforResults_ebHearingType = 3", list);
			Assert.Contains("gdHearingList: 1 row(s)", list);
			Assert.Contains("| Appeal |", list);
		}

		[Fact]
		public void RecordResultAsksForExactlyOneSelectedHearing()
		{
			Run("user clerk");
			CreateHearing(2, "First");
			CreateHearing(2, "Second");

			// Neither attempt opens the recording window, so the applet goes on only when exactly
			// one row is selected.
			string none = Run(Results, "click PerformSearch", "click OnRecordResult");
			string two = Run("select gdHearingList 2 3", "click OnRecordResult");

			Assert.Contains("message: Select a row from the grid.", none);
			Assert.Contains("message: Only one row can be selected at a time.", two);
			Assert.DoesNotContain("HearingResults.aspx", none + two);
		}

		[Fact]
		public void RecordedResultIsSavedMovesTheCaseOnAndRefreshesTheList()
		{
			OpenRecording();
			string window = Run("show");

			string saved = Run("set ebResult FINE", "set ebStartOn 2026-12-28 09:00", "set ebCompleteOn 2026-12-28 10:00",
				"set ebResultNotes Paid on site", "click OnSaveRecording");

			// The recorded-by box is already filled with the signed-in clerk's name, and that name
			// is what ends up in RecordedBy.
			Assert.Contains("\"Record Results\" of HearingRecordingApplet", window);
			Assert.Contains("ebRecordBy = Clerk Ada Byrne", window);
			Assert.Contains("window closed: CodeEnforcement/HearingResults.aspx", saved);
			Assert.Contains("search: 2 row(s)", saved);
			Assert.Equal("FINE", Sql("SELECT HearingResult FROM CaseHearing WHERE CaseHearingKey = 2"));
			Assert.Equal(new DateTime(2026, 12, 28, 9, 0, 0), Convert.ToDateTime(Sql("SELECT StartDateTime FROM CaseHearing WHERE CaseHearingKey = 2")));
			Assert.Equal(new DateTime(2026, 12, 28, 10, 0, 0), Convert.ToDateTime(Sql("SELECT CompleteDateTime FROM CaseHearing WHERE CaseHearingKey = 2")));
			Assert.Equal("Clerk Ada Byrne", Sql("SELECT RecordedBy FROM CaseHearing WHERE CaseHearingKey = 2"));
			Assert.Equal("Paid on site", Sql("SELECT ResultNotes FROM CaseHearing WHERE CaseHearingKey = 2"));
			// Saving moves case 2 to HEARD, while the refused save in the next test leaves it
			// OPEN.
			Assert.Equal("HEARD", Sql("SELECT CaseInfoStatus FROM \"Case\" WHERE CaseKey = 2"));
			Assert.Contains("| FINE", Run("show"));
		}

		[Fact]
		public void ResultCodeNotAllowedForTheHearingTypeIsRefusedAndNothingSaved()
		{
			OpenRecording();

			// CONT is not allowed for this hearing's type. The refused save leaves the
			// single-space result, a null start time and an OPEN case.
			string refused = Run("set ebResult CONT", "set ebStartOn 2026-12-28 09:00", "click OnSaveRecording");

			Assert.Contains("validation: ebResult: Invalid Hearing Result", refused);
			Assert.DoesNotContain("window closed", refused);
			Assert.Equal(" ", Sql("SELECT HearingResult FROM CaseHearing WHERE CaseHearingKey = 2"));
			Assert.Equal(1, Convert.ToInt32(Sql("SELECT COUNT(*) FROM CaseHearing WHERE CaseHearingKey = 2 AND StartDateTime IS NULL")));
			Assert.Equal("OPEN", Sql("SELECT CaseInfoStatus FROM \"Case\" WHERE CaseKey = 2"));
		}

		[Fact]
		public void ResultCodePopupListsTheTypesCodesAndWritesTheChosenOneIntoTheResultBox()
		{
			OpenRecording();

			string typed = Run("set ebResult F", "click OnResultCodePopup from ebResult", "show");
			// Emptying the code lists every code allowed for the hearing type. CONT is not among
			// them, which matches the refusal in the previous test.
			string all = Run("set ebCode \"\"", "click PerformSearch", "show");
			string closed = Run("select gdFilterCode FINE", "click OnSelect");

			Assert.Contains("ebCode = F", typed);
			Assert.Contains("gdFilterCode: 1 row(s)", typed);
			Assert.Contains("- FINE | Fine imposed", typed);
			Assert.Contains("- DISM | Dismissed", all);
			Assert.Contains("- FINE | Fine imposed", all);
			Assert.DoesNotContain("CONT", all);
			Assert.Contains("window closed: CodeEnforcement/CaseFilterCodePopup.aspx", closed);
			Assert.Contains("ebResult = FINE", Run("show"));
		}
	}
}
