/*
 * Code-behind for the case hearing detail viewer page, an InfoViewerPage holding a navigation bar
 * and a tab pane; OnInit hooks an empty Page_Load before base initialization runs.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
	public partial class CaseHearingViewerDetail : InfoViewerPage
	{
        protected NavigationBar nbDetail;
        protected TabPane tpViewerDetail;


        private void Page_Load(object sender, EventArgs e)
        {
        }

        #region Web Form Designer generated code
        /// <summary>
        /// The Load handler is attached before base.OnInit, so it is in place when the page later
        /// raises Load.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
	}
}
