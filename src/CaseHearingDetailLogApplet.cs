/*
 * Loads a hearing detail and its log collection for a given key and opens them in a popup window.
 * InitView creates both components and registers them in CompList under "Detail" and "DetailLog".
 * It loads them when the key is non-empty, then opens CaseHearingDetailLog.aspx at 673 by 536.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;


namespace Welririx.CDR.CodeEnforcement
{
	public class CaseHearingDetailLogApplet : ChildVisualApplet
	{
        private const string m_DETAIL                   = "Detail";
        private const string m_DETAILLOG                = "DetailLog";

		protected override Result SetDefaultValues()
		{
            Result myResult = Result.Success;
            try
            {
                myResult = base.SetDefaultValues();
            }
            catch(System.Exception exp)
            {
                OpenErrorBox(exp);
            }
			return myResult;
		}

        public Result InitView(object oKey)
		{
            Result myResult = Result.Success;
			try
			{
                string myKey = oKey.ToString();
                IHearingDetail detail = (IHearingDetail)NewComponent( "Welririx.CDR.CodeEnforcement.HearingDetail" );
                IHearingDetailLogCollection detailLog = (IHearingDetailLogCollection)NewComponent("Welririx.CDR.CodeEnforcement.HearingDetailLogCollection");
                if(detail != null && detailLog != null) 
                {
                    CompList.Add(detail, m_DETAIL);
                    CompList.Add(detailLog, m_DETAILLOG);
                    
                    // An empty key skips loading, so the window opens on the newly created,
                    // unloaded components.
                    if (myKey.Length > 0)
                    {
                        detail.HearingDetailKey = Int32.Parse(myKey);
                        detailLog.HearingDetail = Int32.Parse(myKey);
                    	myResult = detail.LoadByKey();
                        // The log is loaded only after the detail loads successfully; a failed
                        // detail load becomes the returned result.
                        if (myResult.IsSuccess)
                        {
                            myResult = detailLog.Load();
                        } // if (myResult.IsSuccess)
                    }
                    // Open a new popup window
                    OpenWindow( PagePath + "/CaseHearingDetailLog.aspx", 673, 536 );
                } // if (detail != null && detailLog != null) 
			}
			catch(System.Exception exp)
			{
                // Exceptions, such as Int32.Parse failing on a non-numeric key, are shown in an
                // error box instead of reaching the caller.
                OpenErrorBox(exp);
			}
			return myResult;
		}
    } // Class
} // Namespace
