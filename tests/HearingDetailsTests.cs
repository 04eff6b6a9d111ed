/*
 * Covers adding and deleting case details and hearing details from the info viewer of hearing 2,
 * which the constructor inserts before each test. Adding goes through a type popup: a grid row is
 * selected and confirmed, then the stored row and the refreshed viewer grid are checked. Repeating
 * an add with the same type must not create a second row. Deleting marks grid rows and then clicks
 * the delete handler. UserRight rows given to the viewer user decide which deletions go through,
 * and refused rows return to their grid with a validation message.
 */
using System;
using Xunit;

namespace Welririx.Hearings.Tests
{
	public class HearingDetailsTests : HostTest
	{
		private const string OpenViewer = "open Welririx.CDR.CodeEnforcement.HearingInfoViewerApplet 2";

		public HearingDetailsTests()
		{
			// Hearing 2: an ABATE hearing of case CE-1001 (RES, OPEN).
			Sql("INSERT INTO CaseHearing (CaseHearingKey, \"Case\", HearingType, HearingResult, Name, ScheduleDateTime) VALUES (2, 2, 2, ' ', 'Shed', '2026-05-04 09:00:00')");
		}

		/// <summary>
		/// Reads a scalar query result as an int, converting whatever numeric type Sql returns for
		/// COUNT or key columns.
		/// </summary>
		private static int Count(string sql)
		{
			return Convert.ToInt32(Sql(sql));
		}

		[Fact]
		public void CaseDetailOfAChosenTypeIsAddedToTheCaseOnlyOnce()
		{
			Run("user clerk", OpenViewer, "tab tpgCaseDetailsPage", "click OnAddDetail");
			string popup = Run("show");
			// The first pass adds a Lien detail, type 3. The second pass picks the same type
			// again, and the table must still hold one row.
			Run("select gdCaseDetailType 3", "click OnSelect", "click OnAddDetail", "select gdCaseDetailType 3", "click OnSelect");
			string viewer = Run("show");

			// The popup grid lists case detail types by key and name.
			Assert.Contains("- 2 | Owner", popup);
			Assert.Contains("- 3 | Lien", popup);
			Assert.Equal(1, Count("SELECT COUNT(*) FROM CaseDetail"));
			Assert.Equal(3, Count("SELECT CaseDetailType FROM CaseDetail WHERE \"Case\" = 2"));
			Assert.Contains("tpgCaseDetailsPage_gridCaseDetails: 1 row(s)", viewer);
			Assert.Contains("| Lien", viewer);
		}

		[Fact]
		public void HearingDetailIsAddedFromTheTypeSelectedInThePopupOnlyOnce()
		{
			Run("user clerk", OpenViewer, "tab tpgHearingDetailsPage");
			string opened = Run("click OnAddHearingDetail");
			string popup = Run("show");
			// The popup's select button follows the grid selection. It is enabled while a row is
			// selected and disabled again after a select with no key clears it.
			string selected = Run("select HearingDetailTypeGrid 3", "click OnRowSelected");
			string unselected = Run("select HearingDetailTypeGrid", "click OnRowSelected");
			// OnGridSelected adds the chosen type and closes the popup. The later add of type 3
			// again leaves the table at one row.
			Run("select HearingDetailTypeGrid 3", "click OnGridSelected");
			Run("click OnAddHearingDetail", "select HearingDetailTypeGrid 3", "click OnGridSelected");
			string viewer = Run("show");

			Assert.Contains("button NavBarSelectButton disabled", opened);
			Assert.Contains("HearingDetailTypeGrid: 2 row(s)", popup);
			Assert.Contains("button NavBarSelectButton enabled", selected);
			Assert.Contains("button NavBarSelectButton disabled", unselected);
			Assert.Equal(1, Count("SELECT COUNT(*) FROM HearingDetail"));
			Assert.Equal(3, Count("SELECT HearingDetailType FROM HearingDetail WHERE CaseHearing = 2"));
			Assert.Contains("tpgHearingDetailsPage_gridHearingDetails: 1 row(s)", viewer);
			Assert.Contains("| Witness statement |", viewer);
		}

		[Fact]
		public void DetailTypeWhoseClassNameHasNoNamespaceIsAddedToo()
		{
			// Type 4's class name, 'PlainNote', has no namespace part. Choosing it must still
			// close the popup and store the detail.
			Sql("INSERT INTO HearingDetailType VALUES (4, 2, 'Plain note', 'PlainNote', 3, NULL, 2, 2)");
			string selected = Run("user clerk", OpenViewer, "tab tpgHearingDetailsPage", "click OnAddHearingDetail", "select HearingDetailTypeGrid 4", "click OnGridSelected");

			Assert.Equal("window closed: CodeEnforcement/CaseHearingDetailsPopup.aspx", selected);
			Assert.Equal(4, Count("SELECT HearingDetailType FROM HearingDetail WHERE CaseHearing = 2"));
		}

		[Fact]
		public void DetailTypePopupListsOnlyTheDetailTypesOfTheHearingsType()
		{
			// Hearing 3 has hearing type 3, and the popup shows no detail types for it.
			Sql("INSERT INTO CaseHearing (CaseHearingKey, \"Case\", HearingType, HearingResult, Name, ScheduleDateTime) VALUES (3, 3, 3, ' ', 'Appeal', '2026-05-04 09:00:00')");
			Run("user clerk", "open Welririx.CDR.CodeEnforcement.HearingInfoViewerApplet 3", "tab tpgHearingDetailsPage", "click OnAddHearingDetail");

			Assert.Contains("HearingDetailTypeGrid: 0 row(s)", Run("show"));
		}

		[Fact]
		public void DeleteOfDetailsWithoutTheTypesDeleteRightIsRefusedAndTheRowsComeBack()
		{
			// CaseDetail columns are key, case and type, so both inserted rows are of type 3: Lien
			// for the case detail and Witness statement for the hearing detail.
			Sql("INSERT INTO CaseDetail VALUES (2, 2, 3)");
			Sql("INSERT INTO HearingDetail VALUES (2, 2, 3, NULL)");
			// The status right alone: the detail type's Delete right is missing.
			Sql("INSERT INTO UserRight VALUES (7, 3, 'CDR/Code Enforcement/Status Codes/Hearing/Hearing Detail/Delete')");
			// A delete command marks a row, and the handler click carries the deletion out. With
			// only the status right, each handler rejects its row with a validation message naming
			// the type and puts the row back, so each table keeps one row.
			Run("user viewer", OpenViewer, "tab tpgCaseDetailsPage", "delete gridCaseDetails 2");
			string caseDelete = Run("click OnDeleteDetail");
			Run("tab tpgHearingDetailsPage", "delete gridHearingDetails 2");
			string hearingDelete = Run("click OnDeleteHearingDetail");
			string viewer = Run("show");

			Assert.Contains("validation: tpgCaseDetailsPage_gridCaseDetails: You have no access to delete Lien case details.", caseDelete);
			Assert.Contains("validation: tpgHearingDetailsPage_gridHearingDetails: User does not have access to delete Witness statement hearing details.", hearingDelete);
			Assert.Contains("- 2 | Lien", viewer);
			Assert.Contains("- 2 | Witness statement |", viewer);
			Assert.Equal(1, Count("SELECT COUNT(*) FROM CaseDetail"));
			Assert.Equal(1, Count("SELECT COUNT(*) FROM HearingDetail"));
		}

		[Fact]
		public void DeleteOfDetailsWithTheTypesDeleteRightAndTheStatusRightRemovesThem()
		{
			Sql("INSERT INTO CaseDetail VALUES (2, 2, 3)");
			Sql("INSERT INTO HearingDetail VALUES (2, 2, 3, NULL)");
			// Delete beside each type's access item (.../Lien/View, .../Witness/View) and for status OPEN.
			Sql("INSERT INTO UserRight VALUES (7, 3, 'CDR/Code Enforcement/Status Codes/Hearing/Hearing Detail/Delete/Status/OPEN'), "
				+ "(8, 3, 'CDR/Code Enforcement/Case Details/Lien/Delete'), (9, 3, 'CDR/Code Enforcement/Hearing Details/Witness/Delete')");
			// With both type rights and the status right for OPEN, the handlers print nothing and
			// both grids and tables end up empty.
			Run("user viewer", OpenViewer, "tab tpgCaseDetailsPage", "delete gridCaseDetails 2");
			string caseDelete = Run("click OnDeleteDetail");
			Run("tab tpgHearingDetailsPage", "delete gridHearingDetails 2");
			string hearingDelete = Run("click OnDeleteHearingDetail");
			string viewer = Run("show");

			Assert.Equal("", caseDelete + hearingDelete);
			Assert.Contains("0 row(s) [CaseDetailKey,", viewer);
			Assert.Contains("0 row(s) [HearingDetailKey,", viewer);
			Assert.Equal(0, Count("SELECT COUNT(*) FROM CaseDetail"));
			Assert.Equal(0, Count("SELECT COUNT(*) FROM HearingDetail"));
		}

		[Fact]
		public void DeleteOfSeveralDetailsRemovesOnlyThoseOfTypesWithTheDeleteRight()
		{
			// Key 2 in each table is a type with no Delete right (Owner, Site visit), and key 3 is
			// a type that has one (Lien, Witness statement). Only the key 3 rows can go.
			Sql("INSERT INTO CaseDetail VALUES (2, 2, 2), (3, 2, 3)");
			Sql("INSERT INTO HearingDetail VALUES (2, 2, 2, NULL), (3, 2, 3, NULL)");
			// Delete for Lien and Witness only, not for Owner and Site visit.
			Sql("INSERT INTO UserRight VALUES (7, 3, 'CDR/Code Enforcement/Status Codes/Hearing/Hearing Detail/Delete/Status/OPEN'), "
				+ "(8, 3, 'CDR/Code Enforcement/Case Details/Lien/Delete'), (9, 3, 'CDR/Code Enforcement/Hearing Details/Witness/Delete')");
			Run("user viewer", OpenViewer, "tab tpgCaseDetailsPage", "delete gridCaseDetails 2", "delete gridCaseDetails 3", "click OnDeleteDetail");
			Run("tab tpgHearingDetailsPage", "delete gridHearingDetails 2", "delete gridHearingDetails 3", "click OnDeleteHearingDetail");
			string viewer = Run("show");

			// group_concat joins the remaining keys with commas, so "2" means key 2 alone is left.
			Assert.Equal("2", Sql("SELECT group_concat(CaseDetailKey) FROM CaseDetail"));
			Assert.Equal("2", Sql("SELECT group_concat(HearingDetailKey) FROM HearingDetail"));
			Assert.Contains("1 row(s) [CaseDetailKey,", viewer);
			Assert.Contains("- 2 | Owner", viewer);
			Assert.Contains("1 row(s) [HearingDetailKey,", viewer);
			Assert.Contains("- 2 | Site visit |", viewer);
		}
	}
}
