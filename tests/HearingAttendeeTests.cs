/*
 * Checks adding and removing attendees for several hearings picked together in the hearing lookup,
 * reading both the command output and the CaseHearingAttendee rows. The asserted keys rely on the
 * attendee rows that ThreeHearings leaves: two for each ABATE hearing, with keys 2 and 3 on
 * hearing 2 and keys 4 and 5 on hearing 4. Rows inserted by hand start at key 6.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Welririx.Hearings.Tests
{
	/// <summary>
	/// Attendees of several hearings at once, from the hearing lookup. Hearings 2 (RES,
	/// ABATE: Inspector Reyes, Judge Moss), 3 (COM, APPEAL: none) and 4 (RES, ABATE: Inspector
	/// Reyes, Judge Moss) are made through the case viewer.
	/// </summary>
	public class HearingAttendeeTests : HostTest
	{
		private const string Lookup = "open Welririx.CDR.CodeEnforcement.HearingLookupApplet";

		private static void ThreeHearings()
		{
			Run("user clerk");
			CreateHearing(2, "Shed");
			CreateHearing(3, "Shop");
			CreateHearing(4, "Fence");
		}

		/// <summary>
		/// Keeps each indented grid row marked by - or *, without the marker, joined by semicolons;
		/// the optional \r allows CRLF output.
		/// </summary>
		private static string Rows(string shown)
		{
			return string.Join(";", Regex.Matches(shown, @"^\s+[-*] (.*?)\r?$", RegexOptions.Multiline).Cast<Match>().Select(m => m.Groups[1].Value));
		}

		private static int Count(string sql)
		{
			return Convert.ToInt32(Sql(sql));
		}

		[Fact]
		public void AddedAttendeeGoesToEverySelectedHearingAndTheWindowCloses()
		{
			ThreeHearings();
			Run(Lookup, "click PerformSearch", "select gdHearingList 2 3");
			Assert.Contains("window opened: CodeEnforcement/HearingAttendee.aspx", Run("click OnAddNewAttendee"));
			string saved = Run("set ebAttendeeName Owner Li", "set ebAttendeeTitle Owner", "set htmlAttndComments Brings photos", "click OnSaveAttendee");

			Assert.Contains("window closed: CodeEnforcement/HearingAttendee.aspx", saved);
			Assert.Equal("2,3", Sql("SELECT group_concat(CaseHearing) FROM (SELECT CaseHearing FROM CaseHearingAttendee"
				+ " WHERE Name = 'Owner Li' AND Title = 'Owner' AND Comments = 'Brings photos' ORDER BY CaseHearing)"));
			// Six rows: the four type attendees of hearings 2 and 4, plus one for each selected
			// hearing.
			Assert.Equal(6, Count("SELECT COUNT(*) FROM CaseHearingAttendee"));
			Assert.Contains("window CodeEnforcement/HearingLookup.ascx", Run("show"));
		}

		[Fact]
		public void FailureOnOneHearingUndoesTheAddOrRemoveOnAllSelectedHearings()
		{
			ThreeHearings();
			// Key 6 gives hearing 3 a row for the removal to reach; the triggers abort any insert
			// or delete on hearing 3.
			Sql("INSERT INTO CaseHearingAttendee VALUES (6, 3, 'Inspector Reyes', 'Inspector', '')");
			Sql("CREATE TRIGGER refuse_add BEFORE INSERT ON CaseHearingAttendee WHEN NEW.CaseHearing = 3 BEGIN SELECT RAISE(ABORT, 'refused'); END");
			Sql("CREATE TRIGGER refuse_remove BEFORE DELETE ON CaseHearingAttendee WHEN OLD.CaseHearing = 3 BEGIN SELECT RAISE(ABORT, 'refused'); END");
			string added = Run(Lookup, "click PerformSearch", "select gdHearingList 2 3", "click OnAddNewAttendee", "set ebAttendeeName Owner Li", "click OnSaveAttendee");
			Assert.StartsWith("result: Abort due to constraint violation", added);
			// Hearing 2's insert alone would pass, so finding no rows shows the add on both
			// hearings is undone together.
			Assert.Equal(0, Count("SELECT COUNT(*) FROM CaseHearingAttendee WHERE Name = 'Owner Li'"));
			Assert.Contains("window CodeEnforcement/HearingAttendee.aspx", Run("show"));

			string removed = Run("click OnCloseAttendee", "click OnRemoveAttendees", "delete gdAttendeeList 2", "click OnDeleteAttendees");
			Assert.StartsWith("result: Abort due to constraint violation", removed);
			// Three rows remain, that name on hearings 2 and 4 and key 6, so the deletion on
			// hearing 2 was undone too.
			Assert.Equal(3, Count("SELECT COUNT(*) FROM CaseHearingAttendee WHERE Name = 'Inspector Reyes'"));
		}

		[Fact]
		public void RemovingANameDeletesItFromEverySelectedHearingOnlyAndListsTheRest()
		{
			ThreeHearings();
			Sql("INSERT INTO CaseHearingAttendee VALUES (6, 3, 'Inspector Reyes', 'Inspector', ''), (7, 3, 'Inspector Reyes', 'Witness', '')");
			Run(Lookup, "click PerformSearch", "select gdHearingList 2 3");
			Assert.Contains("window opened: CodeEnforcement/AttendeeList.aspx", Run("click OnRemoveAttendees"));
			// Key 6 repeats key 2's name and title on hearing 3, so the list shows the pair once,
			// under key 2.
			Assert.Equal("2 | Inspector Reyes | Inspector;3 | Judge Moss | Hearing officer;7 | Inspector Reyes | Witness", Rows(Run("show")));

			Run("delete gdAttendeeList 2", "click OnDeleteAttendees");
			Assert.Equal(0, Count("SELECT COUNT(*) FROM CaseHearingAttendee WHERE CaseHearing IN (2, 3) AND Name = 'Inspector Reyes' AND Title = 'Inspector'"));
			// Removing list row 2 deleted keys 2 and 6 only; hearing 4's rows and the witness row
			// 7 stay.
			Assert.Equal("3,4,5,7", Sql("SELECT group_concat(HearingAttendeeKey) FROM (SELECT HearingAttendeeKey FROM CaseHearingAttendee ORDER BY 1)"));
			Assert.Equal("3 | Judge Moss | Hearing officer;7 | Inspector Reyes | Witness", Rows(Run("show")));
		}

		[Fact]
		public void EmptyNameIsRefusedAndClosingAddsNothing()
		{
			ThreeHearings();
			Run(Lookup, "click PerformSearch", "select gdHearingList 2 3", "click OnAddNewAttendee", "set ebAttendeeTitle Owner");
			Assert.Contains("validation: ebAttendeeName: Required", Run("click OnSaveAttendee"));
			Assert.Contains("window CodeEnforcement/HearingAttendee.aspx", Run("show"));

			Assert.Contains("window closed: CodeEnforcement/HearingAttendee.aspx", Run("set ebAttendeeName Owner Li", "click OnCloseAttendee"));
			// Still four rows: neither the refusal nor the close after naming adds anything.
			Assert.Equal(4, Count("SELECT COUNT(*) FROM CaseHearingAttendee"));
		}

		[Fact]
		public void ViewerMayNotAddOrRemoveAttendees()
		{
			ThreeHearings();
			Run("user viewer", Lookup, "click PerformSearch", "select gdHearingList 2 4");
			// The message names both selected hearings, 2 and 4.
			Assert.Equal("message: Insufficient access to add attendees for hearing(s) '2, 4'. Deselect these hearings.", Run("click OnAddNewAttendee"));
			Assert.Equal("message: Insufficient access to remove attendees for hearing(s) '2, 4'. Deselect these hearings.", Run("click OnRemoveAttendees"));
		}

		[Fact]
		public void RemovingAttendeesOfAHearingThatIsGoneOpensNoList()
		{
			ThreeHearings();
			Run(Lookup, "click PerformSearch", "select gdHearingList 2 3");
			// Hearing 3 is deleted after being selected, so the removal fails validation and the
			// whole output is that one result line.
			Sql("DELETE FROM CaseHearing WHERE CaseHearingKey = 3");

			Assert.Equal("result: Hearing Access Validation Failed", Run("click OnRemoveAttendees"));
		}
	}
}
