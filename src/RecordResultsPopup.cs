using System;
using Welririx.Data;
using Welririx.Core;
using Welririx.Security;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;


namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Summary description for RecordResultsPopup.
	/// </summary>
   public class RecordResultsPopup : Welririx.UI.Web.Controls.Page
    {
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        /// <summary>
        /// These EditBox IDs are the ones OnRecordResultsSave reads: ebResult, ebResultDate,
        /// ebRecordBy and ebResultNotes. Renaming one here or in the markup breaks that lookup.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebResultNotes;
        protected Welririx.UI.Web.Controls.EditBox ebResult;
        protected Welririx.UI.Web.Controls.EditBox ebRecordBy;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.EditBox ebResultDate;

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
