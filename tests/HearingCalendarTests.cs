/*
 * Drives the hearing calendar applet through the host's text commands. Each test inserts
 * CaseHearing rows with SQL, signs in as the clerk and opens the applet. It then checks the
 * printed summary, detail, reschedule and zoom output and, where a write is expected, the stored
 * schedule. In these tests rows come back only when the unassigned word is given, and hearings
 * that already have a result appear only when completed is added as well.
 */
using System;
using Xunit;

namespace Welririx.Hearings.Tests
{
	public class HearingCalendarTests : HostTest
	{
		private const string OpenCalendar = "open Welririx.CDR.CodeEnforcement.HearingCalendarApplet";

		private static void Hearing(int key, int caseKey, int hearingType, string result, string name, string scheduled)
		{
			Sql("INSERT INTO CaseHearing (CaseHearingKey, \"Case\", HearingType, HearingResult, Name, ScheduleDateTime) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
				key, caseKey, hearingType, result, name, scheduled);
		}

		/// <summary>
		/// Uses Environment.NewLine so that multi-line expectations match the host's line
		/// separator.
		/// </summary>
		private static string Lines(params string[] lines)
		{
			return string.Join(Environment.NewLine, lines);
		}

		[Fact]
		public void MonthSummaryHasOneItemPerDayWithHearingsIncludingItsFirstAndLastDays()
		{
			// The hearings just before the first day and at midnight after the last day bound the
			// range. The summary counts from 00:00 of the first day through any time on the last
			// day, so it has one entry with 1 hearing and one with 2, the 16:30 and 09:00 rows.
			Hearing(2, 2, 2, " ", "Before", "2026-04-30 23:00:00");
			Hearing(3, 2, 2, " ", "First", "2026-05-01 00:00:00");
			Hearing(4, 3, 3, " ", "Last", "2026-05-31 16:30:00");
			Hearing(5, 2, 2, " ", "Last too", "2026-05-31 09:00:00");
			Hearing(6, 2, 2, " ", "After", "2026-06-01 00:00:00");
			Run("user clerk", OpenCalendar);

			Assert.Equal(Lines("  2026-05-01 1 hearing(s)", "  2026-05-31 2 hearing(s)"), Run("calendar summary 2026-05-01 2026-05-31 unassigned"));
			// Without the unassigned word the same range prints nothing for these rows.
			Assert.Equal("", Run("calendar summary 2026-05-01 2026-05-31"));
		}

		[Fact]
		public void HearingsWithAResultAreShownOnlyWhenCompletedOnesAreAskedFor()
		{
			Hearing(2, 2, 2, " ", "Open", "2026-05-15 09:00:00");
			Hearing(3, 4, 2, "DISM", "Dismissed", "2026-05-15 11:00:00");
			Run("user clerk", OpenCalendar);

			Assert.Equal("  2026-05-15 1 hearing(s)", Run("calendar summary 2026-05-01 2026-05-31 unassigned"));
			Assert.Equal("  2026-05-15 2 hearing(s)", Run("calendar summary 2026-05-01 2026-05-31 completed unassigned"));
			// Key 3 has a result, so it must be absent unless completed is given. The two leading
			// spaces and the trailing space keep the check from matching digits inside times.
			Assert.DoesNotContain("  3 ", Run("calendar detail 2026-05-15 2026-05-15 unassigned"));
			Assert.Contains("  3 2026-05-15 11:00 Hearing - Hearing of type ABATE", Run("calendar detail 2026-05-15 2026-05-15 completed unassigned"));
		}

		[Fact]
		public void DetailItemsAreOnePerHearingOfTheRangeAndReschedulable()
		{
			Hearing(2, 2, 2, " ", "Shed", "2026-05-15 09:00:00");
			Hearing(3, 3, 3, " ", "Appeal", "2026-05-16 14:30:00");
			Hearing(4, 2, 2, " ", "Later", "2026-05-17 09:00:00");
			Run("user clerk", OpenCalendar);

			// There is one line per hearing, then a line naming the reschedulable item kind. The
			// third hearing falls after the end day and is left out.
			Assert.Equal(Lines("  2 2026-05-15 09:00 Hearing - Hearing of type ABATE", "  3 2026-05-16 14:30 Hearing - Hearing of type APPEAL",
				"  reschedulable: Hearing"), Run("calendar detail 2026-05-15 2026-05-16 unassigned"));
		}

		[Fact]
		public void RescheduleWithAnEmployeeIsRefusedAndWithoutOneMovesTheHearingToTheChosenTimeOrItsOwnTimeOnTheDate()
		{
			Hearing(2, 3, 3, " ", "Appeal", "2026-05-31 16:30:00");
			Run("user clerk", OpenCalendar);
			// An employee argument is refused, and the time is read back straight away to show
			// nothing was written.
			string refused = Run("calendar reschedule 2 EMP7 2026-06-10");
			DateTime unchanged = (DateTime)Sql("SELECT ScheduleDateTime FROM CaseHearing WHERE CaseHearingKey = 2");
			// With only a day, the hearing keeps its own 16:30 time. With a day and a time, the
			// given time is stored.
			string day = Run("calendar reschedule 2 \"\" 2026-06-10");
			string done = Run("calendar reschedule 2 \"\" \"2026-06-11 14:00\"");

			Assert.Equal("result: Case Hearings cannot be assigned to employees.", refused);
			Assert.Equal(new DateTime(2026, 5, 31, 16, 30, 0), unchanged);
			Assert.Equal("  rescheduled 2 2026-06-10 16:30 (reschedulable)", day);
			Assert.Equal("  rescheduled 2 2026-06-11 14:00 (reschedulable)", done);
			Assert.Equal(new DateTime(2026, 6, 11, 14, 0, 0), Sql("SELECT ScheduleDateTime FROM CaseHearing WHERE CaseHearingKey = 2"));
			// An unknown key prints nothing rather than an error.
			Assert.Equal("", Run("calendar reschedule 9 \"\" 2026-06-10"));
		}

		[Fact]
		public void ZoomOpensTheHearingInTheInfoViewerAndItsClosingAsksTheHostToRefresh()
		{
			Hearing(2, 2, 2, " ", "Shed", "2026-05-15 09:00:00");
			Run("user clerk", OpenCalendar);
			// Zoom opens the info viewer page, and show prints that viewer's fields. Closing it
			// through OnCloseHearing reports a refresh request to the calendar's host.
			string zoom = Run("calendar zoom 2");
			string viewer = Run("show");
			string closed = Run("click OnCloseHearing");

			Assert.Contains("window opened: CodeEnforcement/HearingInfoViewer.aspx", zoom);
			Assert.Contains("of HearingInfoViewerApplet", viewer);
			Assert.Contains("ebHearingKey = 2", viewer);
			Assert.Contains("tabPage1_ebName = Shed", viewer);
			Assert.Contains("host: RefreshForChild", closed);
		}
	}
}
