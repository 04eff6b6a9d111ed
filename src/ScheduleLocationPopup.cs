using System;
using Welririx.Data;
using Welririx.Core;
using Welririx.Security;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;


namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Summary description for ScheduleLocationPopup.
	/// </summary>
    public class ScheduleLocationPopup : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// HearingLookupApplet.OnScheduleLocationSave reads this control by the ID
        /// "ebHearingLocation". Its value is passed on as the "Location" field.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebHearingLocation;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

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
			// InitializeComponent runs first so that Page_Load is attached before base
			// initialisation.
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
