using System;
using Xunit;

namespace Welririx.Hearings.Tests
{
	public class CaseHearingsTests : HostTest
	{
		[Fact]
		public void CreatedHearingIsStoredWithItsLogAndTypeAttendeesAndListedForItsCase()
		{
			Run("user clerk", "open Welririx.CDR.CodeEnforcement.CaseViewerApplet 2", "click OnAddNewCaseHearing",
				"click OnLogAdd", "set ebLogType Phone", "set ebLogFromDate 2026-12-10 09:00", "click OnClickSaveEventLog",
				"set ebName Shed hearing", "click OnSaveHearing");
			string list = Run("show");

			Assert.Equal(1L, Convert.ToInt64(Sql("SELECT COUNT(*) FROM CaseHearing WHERE \"Case\" = 2 AND Name = 'Shed hearing' AND HearingResult = ' '")));
			Assert.Equal("Phone", Sql("SELECT LogType FROM CaseHearingLog"));
			Assert.Equal(2L, Convert.ToInt64(Sql("SELECT COUNT(*) FROM CaseHearingAttendee")));
			Assert.Contains("| ABATE | Shed hearing | Room 101 |", list);
		}
	}
}
