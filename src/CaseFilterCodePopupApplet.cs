/*
 * Fills a modal grid with filter codes that match a saved group, a saved hearing type and the
 * prefix typed in the "ebCode" box. InitView stores the group and hearing type in state before
 * opening the window, because PerformSearch reads them back from state on its first run and on
 * every later search. OnSelect closes with the whole grid state, OnClose with false, and
 * CleanUpStateSettings drops both saved values.
 */
using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Popup listing the codes that the filter code table allows for one group and hearing type,
	/// starting with the code typed in the caller; closes with its grid.
	/// </summary>
	public class CaseFilterCodePopupApplet : ChildVisualApplet
	{
		private const string m_GROUP = "GroupType";
		private const string m_HEARINGTYPEKEY = "HearingTypeKey";
		private const string m_CODE_GRID_ID = "gdFilterCode";

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			// Both values that InitView saved are cleared, so a later search cannot pick up a
			// previous group or hearing type.
			ClearStateValue(m_GROUP);
			ClearStateValue(m_HEARINGTYPEKEY);
		}

		public Result InitView(CDRFilterCodeGroupType group, int nHearingTypeKey, string strCode)
		{
			SaveStateValue(m_GROUP, group);
			SaveStateValue(m_HEARINGTYPEKEY, nHearingTypeKey);
			Result result = OpenModalWindow(PagePath + "/CaseFilterCodePopup.aspx", 500, 396, "Hearing Result Codes");
			if (result.IsSuccess)
			{
				// The caller's code is trimmed into the box (null becomes empty) only once the
				// window is open, and the first search runs right after it.
				result = SetControlValue("ebCode", strCode == null ? "" : strCode.Trim());
				result += PerformSearch();
			}
			return result;
		}

		public Result PerformSearch()
		{
			SqlBuilder sql = new SqlBuilder(CurrentUser.UserInfo.UsersDefaultProvider);
			sql.InitializeQuery();
			// The query keeps rows whose group and hearing type are equal to the saved values and
			// whose code starts with the trimmed box text. For example, " AB " becomes the pattern
			// "AB%", and an empty box gives "%", which matches every code of that group and type.
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("CDR", "FilterCode.GroupType", ComparisonOperator.EQUAL, (int)(CDRFilterCodeGroupType)GetStateValue(m_GROUP)));
			where.Add(new IDOperativeByCommonID("CDR", "FilterCode.HearingType", ComparisonOperator.EQUAL, (int)GetStateValue(m_HEARINGTYPEKEY)));
			where.Add(new IDOperativeByCommonID("CDR", "FilterCode.Code", ComparisonOperator.Like, Converter.CastToString(GetControlValue("ebCode")).Trim() + "%"));
			sql.SetAllWhereOperatives(where);
			sql.AddSelectColumn("CDR", "FilterCode.Code");
			sql.AddSelectColumn("CDR", "FilterCode.Code.Description");
			sql.AddOrderBy("CDR", "FilterCode.Code");
			DataSetPager pager;
			Result result = sql.ExecuteSql(out pager);
			GridState gridState = GetControlValue(m_CODE_GRID_ID) as GridState;
			// Rows are added to the grid only when the query succeeds and the grid state exists.
			// Otherwise the result of the query is returned unchanged.
			if (result.IsSuccess && gridState != null)
			{
				result = gridState.AddData(pager.Tables[0]);
			}
			return result;
		}

		/// <summary>Closes with the grid when a row is selected; the caller reads its selected key.</summary>
		public Result OnSelect()
		{
			GridState gridState = GetControlValue(m_CODE_GRID_ID) as GridState;
			if (gridState != null && gridState.SelectedRows.Count > 0)
			{
				return CloseModalView(gridState);
			}
			return Result.Success;
		}

		public Result OnClose()
		{
			return CloseModalView(false);
		}
	}
}
