/*
 * Code-behind for an InfoViewerPage-based page that only exposes its form, edit boxes, navigation
 * bar, group box and comments control as protected fields for the markup; Page_Load adds no
 * behaviour of its own.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;


namespace Welririx.CDR.CodeEnforcement
{
    public class CaseHearingLogGridUpdate : InfoViewerPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected EditBox ebLogType;
        protected EditBox ebLogFromDate;
        protected EditBox ebStartedBy;
        protected NavigationBar NavigationBar1;
        protected GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
