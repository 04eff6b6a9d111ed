/*
 * Opens the hearing-type popup with different argument lists and checks which page it shows, which
 * rows it returns and when it closes. The arguments choose between the full page, filtered by
 * hearing type, case type or process state, and the lite page, which also takes a trailing true.
 * Between openings, a test clicks OnValidate to close the current popup.
 */
using System;
using Xunit;

namespace Welririx.Hearings.Tests
{
	public class HearingTypePopupTests : HostTest
	{
		private const string Popup = "open Welririx.CDR.CodeEnforcement.CaseHearingTypePopupApplet";

		[Fact]
		public void PopupWithoutArgumentsListsTypesInEffectSearchesAfreshEachTimeAndClosesOnSelectOnlyWithARow()
		{
			string popup = Run("user clerk", Popup, "show");
			string appeal = Run("set ebHearingType APPEAL", "click PerformSearch", "show");
			string abate = Run("set ebHearingType ABATE", "click PerformSearch", "show");
			// Unchecking effective-only brings back type 4, which the default search leaves out.
			string expired = Run("set ebHearingType \"\"", "set ckEffectiveOnly false", "click PerformSearch", "show");

			Assert.StartsWith("window CodeEnforcement/CaseHearingTypePopup.aspx", popup);
			Assert.Contains("gdSearch: 2 row(s)", popup);
			Assert.Contains("- 2 | ABATE |", popup);
			Assert.Contains("- 3 | APPEAL |", popup);
			Assert.DoesNotContain("- 4 |", popup);
			Assert.Contains("gdSearch: 1 row(s)", appeal);
			Assert.Contains("- 3 | APPEAL |", appeal);
			Assert.Contains("gdSearch: 1 row(s)", abate);
			Assert.Contains("- 2 | ABATE |", abate);
			Assert.Contains("gdSearch: 3 row(s)", expired);

			// OnSelect with no row selected prints nothing and leaves the window open; once a row
			// is chosen, it closes.
			Assert.Equal("", Run("click OnSelect"));
			Assert.Equal("window closed: CodeEnforcement/CaseHearingTypePopup.aspx", Run("select gdSearch 3", "click OnSelect"));
		}

		[Fact]
		public void PopupForHearingTypeCaseTypeAndProcessStateFiltersTheFullPageByEach()
		{
			// Type 3 is given process state 5, so the third argument below matches exactly one
			// type.
			Sql("UPDATE CaseHearingType SET AddOnProcessState = 5 WHERE HearingTypeKey = 3");

			string byHearingType = Run("user clerk", Popup + " ABATE 2", "show");
			Assert.StartsWith("window CodeEnforcement/CaseHearingTypePopup.aspx", byHearingType);
			Assert.Contains("ebHearingType = ABATE", byHearingType);
			Assert.Contains("gdSearch: 1 row(s)", byHearingType);
			Assert.Contains("- 2 | ABATE |", byHearingType);

			// A null first argument leaves the hearing type unset, so the case type alone narrows
			// the list.
			string byCaseType = Run("click OnValidate", Popup + " null 3", "show");
			Assert.Contains("gdSearch: 1 row(s)", byCaseType);
			Assert.Contains("- 3 | APPEAL |", byCaseType);

			string byProcessState = Run("click OnValidate", Popup + " null 1 5", "show");
			Assert.Contains("gdSearch: 1 row(s)", byProcessState);
			Assert.Contains("- 3 | APPEAL |", byProcessState);
		}

		[Fact]
		public void ClearEmptiesTheHearingTypeAndValidateCloses()
		{
			// The regex allows a trailing carriage return, so the empty value matches with either
			// line ending.
			Assert.Matches(@"(?m)^  ebHearingType = \r?$", Run("user clerk", Popup + " ABATE 2", "click OnClear", "show"));
			Assert.Equal("window closed: CodeEnforcement/CaseHearingTypePopup.aspx", Run("click OnValidate"));
		}

		[Fact]
		public void LitePopupForACaseTypeLeavesOutTheDuplicateTypeButKeepsItForAllCaseTypes()
		{
			// A single argument opens the lite page. For 2 only one ABATE row appears, while
			// argument 1 below also lists the ABATE row with key 4.
			string oneCaseType = Run("user clerk", Popup + " 2", "show");

			Assert.StartsWith("window CodeEnforcement/CaseHearingTypePopupLite.aspx", oneCaseType);
			Assert.Contains("gdSearch: 1 row(s)", oneCaseType);
			Assert.Contains("- 2 | ABATE | Abatement hearing", oneCaseType);

			string allCaseTypes = Run("click OnValidate", Popup + " 1", "show");
			Assert.Contains("gdSearch: 3 row(s)", allCaseTypes);
			Assert.Contains("- 4 | ABATE | Abatement hearing", allCaseTypes);
		}

		[Fact]
		public void LitePopupShowingAllClosesOnSelectLiteOnlyWithARow()
		{
			string popup = Run("user clerk", Popup + " 2 true", "show");

			Assert.StartsWith("window CodeEnforcement/CaseHearingTypePopupLite.aspx", popup);
			Assert.Contains("gdSearch: 1 row(s)", popup);
			Assert.Contains("- 2 | ABATE | Abatement hearing", popup);

			// OnSelectLite, like OnSelect on the full page, does nothing until a grid row is
			// selected.
			Assert.Equal("", Run("click OnSelectLite"));
			Assert.Equal("window closed: CodeEnforcement/CaseHearingTypePopupLite.aspx", Run("select gdSearch 2", "click OnSelectLite"));
		}

		[Fact]
		public void LitePopupThroughSqlListsMatchingTypesInEffectOrAllWithoutAType()
		{
			string abate = Run("user clerk", Popup + " 2 ABATE true", "show");

			Assert.StartsWith("window CodeEnforcement/CaseHearingTypePopupLite.aspx", abate);
			Assert.Contains("gdSearch: 1 row(s)", abate);
			Assert.Contains("- 2 | ABATE | Abatement hearing", abate);

			string appeal = Run("click OnValidate", Popup + " 1 APPEAL true", "show");
			Assert.Contains("gdSearch: 1 row(s)", appeal);
			Assert.Contains("- 3 | APPEAL | Appeal hearing", appeal);

			// A null hearing type raises no error and still yields one row.
			string anyType = Run("click OnValidate", Popup + " 2 null true", "show");
			Assert.DoesNotContain("error:", anyType);
			Assert.Contains("gdSearch: 1 row(s)", anyType);
		}
	}
}
