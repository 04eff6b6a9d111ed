using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>
    /// Confirmation page for deletion; it has no logic of its own, only the designer wiring.
    /// </summary>
    public class HearingDeleteConfirm : Welririx.UI.Web.Controls.Page
    {
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Label Label1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        
	  /// <summary>
	  /// Empty handler; the page shows only its declared controls.
	  /// </summary>
	  private void Page_Load(object sender, System.EventArgs e)
	  {
      }

	  #region Web Form Designer generated code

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
