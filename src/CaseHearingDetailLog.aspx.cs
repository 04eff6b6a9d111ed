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
	/// Code-behind for the hearing detail log popup; the page holds only designer-declared controls
	/// and loads nothing itself.
	/// </summary>
	public class CaseHearingDetailLog : Page
	{
		protected EditBox ebDescription;
		protected NavigationBar nbDetail;
		protected GroupBox GroupBox1;
		protected GridColumn gridColumn1;
		protected GridColumn gridColumn2;
		protected GridColumn gridColumn3;
		protected Grid gDetailsLog;

		private void Page_Load(object sender, EventArgs e)
		{

            
		}
	protected override void OnInit(EventArgs e)
		{
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
			// InitializeComponent runs before base.OnInit so the Load handler is attached before
			// the page lifecycle proceeds.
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
	}
}
