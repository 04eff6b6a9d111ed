using System;
using System.ComponentModel;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Code-behind for the hearing search form; field names must match the control IDs in the
	/// markup so the page parser can bind them. The applet finds controls by suffix such as
	/// "gdHearingList" and "cbNoResult", so renaming these IDs breaks the search and record
	/// actions.
	/// </summary>
	public class HearingListforResults : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
		protected Welririx.UI.Web.Controls.Grid gdHearingList;
		protected Welririx.UI.Web.Controls.EditBox ebScheduleOn;
		protected Welririx.UI.Web.Controls.EditBox ebCaseType;
		protected Welririx.UI.Web.Controls.EditBox ebCaseNum;
		protected Welririx.UI.Web.Controls.EditBox ebDocketNum;
		protected Welririx.UI.Web.Controls.EditBox ebHearingKey;
		protected Welririx.UI.Web.Controls.EditBox ebHearingType;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.EditBox ebResult;
		protected Welririx.UI.Web.Controls.CheckBox cbNoResult;
		protected Welririx.UI.Web.Controls.EditBox ebName;
		protected Welririx.UI.Web.Controls.EditBox ebLocation;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit so the Load handler is attached before the
		/// base class starts the control lifecycle.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
