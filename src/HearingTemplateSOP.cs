using System;
using Welririx.Data;
using Welririx.Core;
using Welririx.Security;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;


namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Code-behind for the hearing SOP template page. It holds the bound controls, and
	/// Page_Load does nothing.
	/// </summary>
    public class HearingTemplateSOP : Welririx.UI.Web.Controls.Page
    {
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		/// <summary>
		/// Declared control for the page's comment or SOP text; the field name has to match the
		/// control ID in the markup.
		/// </summary>
		protected Welririx.UI.Web.Controls.HTMLComments htmlSOP;


		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit so that the Load handler is attached
			// before the page's lifecycle continues.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

	}
	}
