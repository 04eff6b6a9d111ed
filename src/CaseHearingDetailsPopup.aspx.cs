using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;


namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Code-behind for the hearing detail type picker popup; its grid is filled by
	/// CaseHearingDetailsPopupApplet.
	/// </summary>
	public class CaseHearingDetailsPopup : Page
	{
		protected GridColumn intName;
		protected NavigationBar PageNavBar;
		protected Button button1;
		protected Button button2;
		protected Button button3;
		protected GridColumn gridColumn1;
		protected GridColumn gridColumn2;
		protected GridColumn gridColumn3;
		protected GridColumn gridColumn4;
		protected GridColumn gridColumn5;
		protected Grid HearingDetailTypeGrid;
		protected GridColumn gridColumn6;
    
		private void Page_Load(object sender, EventArgs e)
		{
		}
	protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit so Page_Load is wired before Load fires.
			base.OnInit(e);
        }

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
            this.Load += new System.EventHandler( this.Page_Load );
		}
	}
}
