/*
 * Drives a popup that views and edits one hearing detail record. InitView loads the record by key,
 * stores it in the component list under the "HearingDetail" ID and opens the detail page;
 * InitialLoad, the previous/next handlers, the tab rules and OnSave all read it back from that
 * list. The Save buttons are disabled whenever HasAccess denies "Update", and the comments control
 * is hidden when it denies "View". While the user steps to another record, the session holds the
 * source ID under an instance-scoped key until the base navigation finishes. Saving updates the
 * detail, advances the case state and can close the view.
 */
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Welririx.CDR.CodeEnforcement
{
	public class CaseHearingViewerDetailApplet : InfoViewerApplet
	{
		#region constants
        private const string m_HEARINGDETAIL_ID = "HearingDetail";
        private const string NavBarSaveButton = "btnSave";
        private const string NavBarSaveNCloseButton = "btnSaveClose";
        private const string NavigationBarID = "nbDetail";
        private const string HearingViewerDetailAppletMoniker = "Welririx.CDR.CodeEnforcement.CaseHearingViewerDetailApplet";
        private const string HearingDetailMoniker = "Welririx.CDR.CodeEnforcement.HearingDetail"; 
        #endregion
		
		public CaseHearingViewerDetailApplet()
		{}
		
		/// <summary>
		/// The key is scoped by applet instance, so instance "A12" uses "A12_SOURCE" and two open
		/// viewers do not overwrite each other's entry.
		/// </summary>
		protected string SessionPopupSource { get { return VContext.InstanceId + "_SOURCE"; } }
		
		#region IStatefulApplet

		protected override Result RetrieveStateSettings()
		{
			Result res = base.RetrieveStateSettings();
			return res;
		}

		protected override void SaveStateSettings(bool final)
		{
            base.SaveStateSettings(final);
		}
		
		protected override void CleanUpStateSettings()
		{
            base.CleanUpStateSettings();
            // Base cleanup runs first, then the popup-source entry is dropped so it does not
            // outlive the applet.
            if (SessionPopupSource != null)
            {
                VContext.Session.Remove(SessionPopupSource);
            }
		}
		#endregion

        /// <summary>
        /// Queues one client command per button, so Save and Save &amp; Close are always switched
        /// together; both command results are added into the returned result.
        /// </summary>
        private Result DisableSaveButton(bool Disable)
        {
            Result r = Result.Success;
            r += Page.AddCommand(new CmdSetInternalButtonDisabled(NavBarSaveButton, Disable));
            r += Page.AddCommand(new CmdSetInternalButtonDisabled(NavBarSaveNCloseButton, Disable));
            return r; 
        }

        /// <summary>
        /// Depth-first search that checks the control itself before its children in order,
        /// returning the first NavigationBar met, or null when no control in the tree is one.
        /// </summary>
        private NavigationBar findNavBar(System.Web.UI.Control cont)
        {
            if (cont is NavigationBar)
                return cont as NavigationBar;
            if (cont.HasControls())
            {
                for (int i = 0; i < cont.Controls.Count; i++)
                {
                    NavigationBar navBar = findNavBar(cont.Controls[i]);
                    if (navBar != null)
                        return navBar;
                }
            }
            return null;
        }

        public override Result InitView(object hearingDetailKey)
        {
            Result r = Result.Success;
            // The key is registered with the base viewer under the same ID the component is later
            // stored under.
            base.InitInfoViewer(hearingDetailKey, m_HEARINGDETAIL_ID);

            try
            {
                IHearingDetail hearingDetail = (IHearingDetail)NewComponent(HearingDetailMoniker);
                // If NewComponent returns null this check fails, nothing is loaded, no window
                // opens and Success is returned.
                if (hearingDetail is IHearingDetail)
                {
                    // The key is parsed through its string form; a non-numeric key throws a
                    // FormatException, which the catch below shows in an error box.
                    hearingDetail.HearingDetailKey = int.Parse(hearingDetailKey.ToString());
                    r = hearingDetail.LoadByKey();
                    if (r.IsSuccess)
                    {
                        // The component is stored and the page opened only after a successful
                        // load, so later handlers never find an unloaded detail under this ID.
                        CompList.Add(hearingDetail, m_HEARINGDETAIL_ID);

                        OpenWindow(PagePath + "/CaseHearingViewerDetail.aspx", 673, 536);
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return r;
        }

        protected override Result InitialLoad()
        {
            Result r = Result.Success;

            try
            {
                IHearingDetail hearingDetail = (IHearingDetail)CompList.GetByID(m_HEARINGDETAIL_ID);
                // The access check runs before the base load; if it throws, for example because
                // the component is missing, the error is shown and the base load still runs.
                r += DisableSaveButton(!HasAccess("Update", hearingDetail));
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            r += base.InitialLoad();

            return r;
        }

        public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
        {
            Result r = Result.Success;
            IHearingDetail hearingDetail = (IHearingDetail)CompList.GetByID(m_HEARINGDETAIL_ID);
            if (hearingDetail is IHearingDetail)
            {
                // A non-empty value means another record was picked, so agency children are
                // removed from the current detail before the base class moves.
                if (val != null && val.ToString().Length > 0)
                {
                    r += hearingDetail.RemoveAgencyChildren();
                }
                // The source ID is in the session only while the base navigation runs; it is
                // removed at the end of the method on every path.
                VContext.Session[SessionPopupSource] = VContext.SourceID;
                r += base.InfoPreviousButtonClicked(val, windowClosed);
                // After a successful move the details tab is refilled, the comments visibility is
                // recomputed and the Save buttons are reset for the newly shown record.
                if (val != null && val.ToString().Length > 0 && r.IsSuccess)
                {
                    Rule_swpDetails();
                    OnSelectComments();
                    r += DisableSaveButton(!HasAccess("Update", hearingDetail));
                }
            }

            if (SessionPopupSource != null)
            {
                VContext.Session.Remove(SessionPopupSource);
            }
            return r;
        }

        /// <summary>
        /// Same steps as InfoPreviousButtonClicked, for the next record.
        /// </summary>
        public override Result InfoNextButtonClicked(object val, bool windowClosed)
        {
            Result r = Result.Success;
            IHearingDetail hearingDetail = (IHearingDetail)CompList.GetByID(m_HEARINGDETAIL_ID);
            if (hearingDetail is IHearingDetail)
            {
                if (val != null && val.ToString().Length > 0)
                {
                    r += hearingDetail.RemoveAgencyChildren();
                }
                VContext.Session[SessionPopupSource] = VContext.SourceID;
                r += base.InfoNextButtonClicked(val, windowClosed);
                if (val != null && val.ToString().Length > 0 && r.IsSuccess)
                {
                    Rule_swpDetails();
                    OnSelectComments();
                    r += DisableSaveButton(!HasAccess("Update", hearingDetail));
                }
            }

            if (SessionPopupSource != null)
            {
                VContext.Session.Remove(SessionPopupSource);
            }
            return r;
        }

       /// <summary>
       /// Grants access only when the user holds both paths. If the detail type's access path is
       /// [A, B, C], it becomes [A, B, UpdateView]; the second path is fixed up to UpdateView, then
       /// "Status" and the case's status code.
       /// </summary>
       public bool HasAccess(String UpdateView, IHearingDetail dtl)
        {
            bool access = false;
            IList<String> viewPath; 
            IList<String> extraItems = new List<String>();
            extraItems.Add("CDR"); 
            extraItems.Add("Code Enforcement"); 
            extraItems.Add("Status Codes");  //41130
            extraItems.Add("Hearing"); 
            extraItems.Add("Hearing Detail"); 
            extraItems.Add(UpdateView);
            extraItems.Add("Status");
            // Requires CaseHearing, its Case and that case's status to be loaded on the detail.
            extraItems.Add(dtl.CaseHearing.Case.CaseInfoStatus.Code);
            Result res = this.CurrentUser.GetAccessPath(dtl.HearingDetailType.AccessItem.AccessId, out viewPath);
            if (res.IsSuccess)
            {
                // The last element of the returned path is replaced by the requested view name.
                int lastIndex = viewPath.Count - 1;
                viewPath.RemoveAt(lastIndex);
                viewPath.Add(UpdateView);
                if (CurrentUser.HasAccess(viewPath) && CurrentUser.HasAccess(extraItems))
                {
                    access = true;
                }
            }
            else
            {
                // On failure the user sees the reason and false is returned.
                OpenMessageBox("There was a problem getting the access id from the hearing detail type. " + res.Description);
            }
            return access;
        }

        /// <summary>
        /// Fills the details tab, then adds page extensions for the detail type when it has a class
        /// name and the user has "View" access.
        /// </summary>
        public Result Rule_swpDetails()
        {
            Result retVal = Result.Success;
            string tabContainerName = "tbDetail";

            retVal += this.FillTab(GetDecoratedName("tpViewerDetail"), tabContainerName, PagePath + "/CaseHearingViewerDetailsTab.ascx");
            if (retVal.IsSuccess)
            {
                IHearingDetail dtl = (IHearingDetail)CompList.GetByID(m_HEARINGDETAIL_ID);
                if (!string.IsNullOrEmpty(dtl.HearingDetailType.ClassName))
                {
                    ArrayList list = new ArrayList();
                    list.Add(dtl.HearingDetailType.ClassName);
                    if(HasAccess("View", dtl))
                    {
                     // retVal is replaced here, not combined; FillTab must already have succeeded
                     // to reach this line.
                     retVal = ServerApplication.GetPageExtensionCollection(list, out var coll);
                        if (coll != null)
                        {
                            // The extensions go into the "UserControlUcc" container, which is
                            // first given this applet's instance ID and moniker.
                            object uc = FindControl("UserControlUcc");
                            if (uc != null)
                            {
                                UserControlContainer ucc = uc as UserControlContainer;
                                ucc.AppletId = VContext.InstanceId;
                                ucc.AppletMoniker = HearingViewerDetailAppletMoniker; 
                                retVal += ServerControlUtils.AddPageExtensionCollection(coll, "CaseHearingViewerDetail.aspx", (System.Web.UI.Control)uc);
                            }
                        }
                    }
                }
            }
            return retVal; 
        }

        /// <summary>
        /// Fills the comments tab into the "tbComment" container of the same tab page.
        /// </summary>
        public Result Rule_swpComments()
        {
            Result retVal = Result.Success;
            string tabContainerName = "tbComment";
            retVal += this.FillTab(GetDecoratedName("tpViewerDetail"), tabContainerName, PagePath + "/CaseHearingViewerDetailCommentsTab.ascx");
            return retVal;
        }

        /// <summary>
        /// The comments control is shown only with "View" access: set directly when the server
        /// control is found, otherwise through a client attribute on its decorated name.
        /// </summary>
        public Result OnSelectComments()
        {
            Result retVal = Result.Success;
            IHearingDetail dtl = (IHearingDetail)CompList.GetByID(m_HEARINGDETAIL_ID);
            object uc = this.FindControl("hcComments");
            HTMLComments hc = uc as HTMLComments;
            if (hc != null)
            {
                hc.Visible = HasAccess("View", dtl); //41130
            }
            else
            {
                string sHc = GetDecoratedName("hcComments");
                if (sHc != null)
                {
                    retVal += SetControlAttribute(sHc, "visible", HasAccess("View", dtl)); //41130
                }else
                {
                    // With neither the control nor its decorated name found, the comments tab is
                    // filled, and the method runs again only when that made one of them found.
                    Rule_swpComments();
                    if (this.FindControl("hcComments") != null || GetDecoratedName("hcComments") != null)
                        OnSelectComments();
                }
            }
            return retVal;
        }


        /// <summary>
        /// The "Save&amp;Close" marker makes OnSave close the view after a successful save.
        /// </summary>
        public Result OnClickSaveAndClose()
        {
            Result r = Result.Success;
            r += this.OnSave("Save&Close");
            return r;
        }

        /// <summary>
        /// Only the first argument is read; when it is not "Save&amp;Close", or none is passed, the
        /// view stays open.
        /// </summary>
        public Result OnSave(params object[] objValues)
		{
			Result r = Result.Success;

            // When validation fails nothing is saved, no message is shown and Success is returned.
            if (ValidatePageControls())
            {
                IHearingDetail hearingDetail = (IHearingDetail)CompList.GetByID(m_HEARINGDETAIL_ID);

                if (r.IsSuccess)
                {
                    string saveStatus = NullDefault.StringDefault;

                    if (objValues != null && objValues.Length > 0)
                    {
                        saveStatus = Converter.CastToString(objValues[0]);
                    }

                    // The update result replaces r, so each later step depends on it.
                    r = hearingDetail.UpdateHearingDetail();

                    // move the case info state in case the hearing was scheduled, rescheduled, or cancelled
                    if (!hearingDetail.CaseHearing.Case.IsLoaded) //53226
                    {
                        hearingDetail.CaseHearing.Case.Load(); 
                    }
                    // The case state advances only after a successful update.
                    if (r.IsSuccess)
                        r += hearingDetail.CaseHearing.Case.ProcessNextState();
                    if (r.IsSuccess)
                    {
                        // The default save rule's result replaces r, so it alone decides whether
                        // the view closes.
                        r = this.DefaultSaveRule();
                    }

                    if (r.IsSuccess && saveStatus.Equals("Save&Close"))
                    {
                        r += CloseModalView();
                    }

                }

                // A failure in the update, the state change or the default rule leads to the same
                // generic message.
                if (!r.IsSuccess)
                {
                    OpenMessageBox("Save Failed");
                }
            }
			return r;
		}
	}
}
