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
	/// Abstract code-behind for the hearing type search popup; it declares the search controls and
	/// wires Page_Load only.
	/// </summary>
	public abstract class CaseHearingTypePopup : Page
	{
		protected EditBox ebHearingType;
		protected CheckBox ckEffectiveOnly;
		protected GridColumn gcDescription;
		protected NavigationBar NavigationBar1;
		protected Button btnSearch;
		protected Button btnClear;
		protected GridColumn gridColumn1;
		protected Grid gdSearch;

		private void Page_Load(object sender, EventArgs e)
		{
		}
	protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit so the Load handler is attached in time.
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
