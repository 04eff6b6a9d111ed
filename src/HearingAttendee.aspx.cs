/*
 * Page class for a hearing attendee form that declares its edit boxes, comment control, buttons,
 * group box and navigation bar as protected fields, and does no work of its own when it loads.
 */
using System;
using System.Xml.Serialization;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using Welririx.Core;
using System.Web.UI.WebControls;
using Welririx.Core.Data;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.CodeEnforcement
{
    public class HearingAttendee : Welririx.UI.Web.Controls.Page
    { 
        protected Welririx.UI.Web.Controls.HTMLComments htmlAttndComments;
        protected Welririx.UI.Web.Controls.EditBox ebAttendeeTitle;
        protected Welririx.UI.Web.Controls.EditBox ebAttendeeName;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.Button button3;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

        private void Page_Load(object sender, System.EventArgs e)
        {
        }
        #region Web Form Designer Generated Code

        /// <summary>
        /// InitializeComponent runs before base.OnInit, so the Page_Load handler is attached before
        /// the base page's initialization runs.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            this.InitializeComponent();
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
