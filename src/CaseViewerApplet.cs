/*
 * Shows one case in a window. SetDefaultValues registers a case component under "Case", InitView
 * loads it by key and opens the page, and the initial load writes the case status into the status
 * label. SetStatusAreaText loads the case again before each display.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// The case viewer: one case with its status, and its hearings in the container that
	/// CodeEnforcementHearingApplet fills.
	/// </summary>
	public class CaseViewerApplet : ChildVisualApplet
	{
		private const string m_CASE = "Case";
		private const string m_Moniker_Case = "Welririx.CDR.CodeEnforcement.Case";

		protected override string PageUrl
		{
			get { return PagePath + "/CaseViewer.aspx"; }
		}

		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			if (result.IsSuccess)
			{
				// Registered here so that InitView and SetStatusAreaText can look the case up by
				// the ID "Case".
				result = CompList.Add(m_Moniker_Case, m_CASE);
			}
			return result;
		}

		public override Result InitView(object oCaseKey)
		{
			ICase pCase = (ICase)CompList.GetByID(m_CASE);
			pCase.CaseKey = Converter.CastToInt(oCaseKey);
			Result result = pCase.LoadByKey();
			// When no case has that key, a message box is opened and the window is not.
			if (result.IsNoDataFound)
			{
				return OpenMessageBox("Case " + oCaseKey + " not found.");
			}
			if (result.IsSuccess)
			{
				result = OpenWindow(PageUrl, 800, 636);
			}
			return result;
		}

		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			if (result.IsSuccess)
			{
				result = SetStatusAreaText();
			}
			return result;
		}

		/// <summary>Shows the case's current status, read again from the database.</summary>
		public Result SetStatusAreaText()
		{
			ICase pCase = (ICase)CompList.GetByID(m_CASE);
			// The case is reloaded each time, so the label shows the stored status even after
			// another component, such as ProcessNextState, has moved it.
			Result result = pCase.LoadByKey();
			if (result.IsSuccess)
			{
				// The label text is "Code - Description" of the status the case refers to.
				result = SetControlValue("lblStatus", pCase.CaseInfoStatus.Code + " - " + pCase.CaseInfoStatus.Description);
			}
			return result;
		}

		public Result OnCloseCase()
		{
			return CloseModalView();
		}
	}
}
