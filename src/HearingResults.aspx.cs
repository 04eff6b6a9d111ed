using System;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Summary description for HearingResults.
	/// </summary>
	public class HearingResults : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.EditBox ebDocketNumber;
		protected Welririx.UI.Web.Controls.EditBox ebHearingType;
		protected Welririx.UI.Web.Controls.EditBox ebCaseNumber;
		protected Welririx.UI.Web.Controls.EditBox ebStartOn;
		protected Welririx.UI.Web.Controls.EditBox ebCompleteOn;
		protected Welririx.UI.Web.Controls.EditBox ebRecordBy;
		protected Welririx.UI.Web.Controls.AttachmentsCtl AttachmentsCtl1;
		protected Welririx.UI.Web.Controls.Grid gdLog;
		protected Welririx.UI.Web.Controls.EditBox ebResultNotes;
		/// <summary>
		/// The applet reads this field by suffix as "ebResult", both for the lookup and for error
		/// messages.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebResult;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs first so Page_Load is attached before the base page setup runs.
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
