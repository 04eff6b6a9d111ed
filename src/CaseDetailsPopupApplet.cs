/*
 * Loads the case detail type collection into a component registered as "CaseDetailTypes" and opens
 * the popup page only when that load succeeds. OnSelect closes the modal view with a three-item
 * array whose third item is the selected grid key; OnClose closes it with false.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Popup listing the case detail types; closes with { namespace, class name, key } of the
	/// selected type, as CaseHearingDetailsPopupApplet does.
	/// </summary>
	public class CaseDetailsPopupApplet : ChildVisualApplet
	{
		private const string m_DETAILTYPES = "CaseDetailTypes";
		private const string m_DETAILTYPE_GRID_ID = "gdCaseDetailType";
		private const string m_Moniker_CaseDetailTypeCollection = "Welririx.CDR.CodeEnforcement.CaseDetailTypeCollection";

		public override Result InitView(object oCaseTypeKey)
		{
			IComponentCollection detailTypes = (IComponentCollection)NewComponent(m_Moniker_CaseDetailTypeCollection, CurrentUser);
			CompList.Add(detailTypes, m_DETAILTYPES);
			Result result = detailTypes.Load();
			if (result.IsSuccess)
			{
				result = OpenModalWindow(PagePath + "/CaseDetailsPopup.aspx", 500, 396, "Case Detail Types");
			}
			return result;
		}

		public Result OnSelect()
		{
			GridState gridState = GetControlValue(m_DETAILTYPE_GRID_ID) as GridState;
			if (gridState != null && gridState.SelectedRows.Count > 0)
			{
				// With no grid state or no selected row the popup stays open and the call still
				// returns Success.
				return CloseModalView(new object[] { "", "", gridState.SelectedKey });
			}
			return Result.Success;
		}

		public Result OnClose()
		{
			return CloseModalView(false);
		}
	}
}
