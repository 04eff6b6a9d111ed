using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.CDR;
using Welririx.CDR.Common;
using Welririx.CDR.CodeEnforcement;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Form page for creating a hearing; it declares the controls but adds no behaviour beyond
	/// wiring Page_Load.
	/// </summary>
	public class CreateHearing : Page
	{
		protected NavigationBar NavigationBar1;
		protected Button button1;
		protected Button button2;
		protected Grid gdAttendee;
		protected EditBox ebLocation;
		protected EditBox ebName;
		protected EditBox ebScheduleOn;
		protected EditBox ebCaseNumber;
		protected EditBox ebDocketNumber;
		protected AttachmentsCtl AttachmentsCtl1;
		protected GridColumn gcLogKey;
		protected GridColumn gcLogType;
		protected GridColumn gcLogDate;
		protected GridColumn gcLogBy;
		protected GridColumn gcComments;
		protected Grid gdLog;
		protected EditBox ebHearingType;
		protected Button btnSOP;
		protected GridColumn gridColumn1;
		protected GroupBox GroupBox2;
		protected DropDownBox ddbHearingType;
		protected EditBox ebComments;
		protected Button button3;

		private void Page_Load(object sender, System.EventArgs e)
		{
		
		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before the base OnInit so that the Load handler is attached
			// before the page raises Load.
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
	}
}
