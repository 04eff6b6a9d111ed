using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using System.Web;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;


namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Search popup for hearing types, with a filter for effective types only.
	/// </summary>
	public abstract class CaseHearingTypePopupWCaseType : Welririx.UI.Web.Controls.Page
    {
		protected Welririx.UI.Web.Controls.EditBox ebHearingType;
		protected Welririx.UI.Web.Controls.CheckBox ckEffectiveOnly;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button btnSearch;
		protected Welririx.UI.Web.Controls.Button btnClear;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
		protected Welririx.UI.Web.Controls.Grid gdSearch;
    
		
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code

		/// <summary>
		///Required method for Designer support - do not modify
		///the contents of this method with the code editor.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			// The designer wiring runs before base.OnInit, so Page_Load is attached when the Load
			// event is raised.
			InitializeComponent();
			base.OnInit(e);
		}
	
		/// <summary>
		///Required method for Designer support - do not modify
		///the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
        
    }
}
