/*
 * Code-behind for the details tab; its empty load handler adds no behaviour.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace Welririx.CDR.CodeEnforcement
{
	public class CaseHearingViewerDetailsTab : UserControl
	{
		protected void Page_Load(object sender, EventArgs e)
		{

		}
	}
}
