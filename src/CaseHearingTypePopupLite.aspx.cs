/*
 * Code-behind for the lite hearing type popup page, declaring its navigation bar and gdSearch
 * grid, the control name the applet reads, and hooking an empty Page_Load during OnInit.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
	public partial class CaseHearingTypePopupLite : Welririx.UI.Web.Controls.Page
	{
        protected NavigationBar NavigationBar1;
		protected Grid gdSearch;

        private void Page_Load(object sender, EventArgs e)
        {
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
	}
}
