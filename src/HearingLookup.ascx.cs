/*
 * Declares the server controls of a hearing search-and-list user control: criteria edit boxes, a
 * no-result check box, a results grid with its columns and a record-results menu command. The
 * control holds no logic of its own; OnInit runs InitializeComponent, which hooks the empty
 * Page_Load to Load, and then hands on to the base initialisation.
 */
using System;
using System.ComponentModel;

namespace Welririx.CDR.CodeEnforcement
{
	///		Summary description for HearingLookup.
	public class HearingLookup : System.Web.UI.UserControl
	{
		/// <summary>
		/// ASP.NET binds each protected field to the markup control whose ID matches the field
		/// name, so a rename must be made in both places.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.EditBox ebLocation;
		protected Welririx.UI.Web.Controls.EditBox ebName;
		protected Welririx.UI.Web.Controls.EditBox ebCaseNum;
		protected Welririx.UI.Web.Controls.EditBox ebCaseType;
		protected Welririx.UI.Web.Controls.EditBox ebScheduleOn;
		protected Welririx.UI.Web.Controls.EditBox ebDocketNum;
		protected Welririx.UI.Web.Controls.Grid gdHearingList;
		protected Welririx.UI.Web.Controls.EditBox ebHearingKey;
		protected Welririx.UI.Web.Controls.EditBox ebHearingType;
		protected Welririx.UI.Web.Controls.GridColumn gcHearingType;
		protected Welririx.UI.Web.Controls.EditBox ebResult;
		protected Welririx.UI.Web.Controls.CheckBox cbNoResult;
		protected Welririx.UI.Web.Controls.GridColumn gcResult;
		protected Welririx.UI.Web.Controls.MenuCommand mcmdRecordResults;
		protected Welririx.UI.Web.Controls.GridColumn gcCompleteDate;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.GridColumn gcCaseKey;
		protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so that the Load handler is attached before the base
			// class carries on with initialisation.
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
