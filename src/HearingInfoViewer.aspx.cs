using System;
using Welririx.Core;
using Welririx.CDR.CodeEnforcement;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Hearing information viewer; the fields are bound by the InfoViewerPage base and designer
	/// markup, not in this class.
	/// </summary>
	public class HearingInfoViewer : Welririx.UI.Web.Controls.InfoViewerPage
	{
		protected Welririx.UI.Web.Controls.EditBox ebCaseNumber;
		protected Welririx.UI.Web.Controls.EditBox ebHearingType;
		protected Welririx.UI.Web.Controls.EditBox ebDocketNumber;
		protected Welririx.UI.Web.Controls.EditBox ebHearingKey;
		protected Welririx.UI.Web.Controls.EditBox ebHearingTypeDescription;
		protected Welririx.UI.Web.Controls.TabPane tpHearingInfo;
		protected Welririx.UI.Web.Controls.NavigationBar nbHearingInfoViewer;
		protected Welririx.UI.Web.Controls.Button btnSOP;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		protected Welririx.UI.Web.Controls.Button btPrevious;
		protected Welririx.UI.Web.Controls.Button btNext;

	  /// <summary>
	  /// Empty handler; loading and paging with the previous and next buttons are not handled here.
	  /// </summary>
	  private void Page_Load(object sender, System.EventArgs e)
	  {
    }

    #region Web Form Designer generated code

    /// <summary>
    /// InitializeComponent must run before base.OnInit so the Load handler is attached before the
    /// page lifecycle moves on.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
      //
      // CODEGEN: This call is required by the ASP.NET Web Form Designer.
      //
      InitializeComponent();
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
		#endregion
	}
}
