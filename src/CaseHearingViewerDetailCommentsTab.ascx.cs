/*
 * User control for the case hearing detail comments tab; its only code is an empty Page_Load
 * handler, so any behaviour comes from its markup.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Welririx.UI.Web.Controls;
using Welririx.UI.Web;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
    /// Summary description for CaseHearingViewerDetailCommentsTab
    /// </summary>
    public partial class CaseHearingViewerDetailCommentsTab : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
