/*
 * Code-behind for the hearing list control, declaring the hearing grid and two of its columns so
 * the applet can reach them; OnInit attaches the empty Page_Load handler.
 */
using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using System.Web.UI.WebControls;
using Welririx.UI.Web;
using System.Web.UI;
using Welririx.UI.Web.Controls;
using Grid = Welririx.UI.Web.Controls.Grid;

namespace Welririx.CDR.CodeEnforcement
{
    public class CodeEnforcementHearing : System.Web.UI.UserControl
    {
        protected Welririx.UI.Web.Controls.GridColumn COMPDTTM;
        protected Grid gdCaseHearing;
        protected Welririx.UI.Web.Controls.GridColumn RESULTDESC;

        private void Page_Load(object sender, EventArgs e)
        {

        }

        #region IUserControl implementation

        protected override void OnInit(EventArgs e)
        {
            // Runs before base.OnInit so the Load handler is attached before the load phase fires.
            this.InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion
    }
}
