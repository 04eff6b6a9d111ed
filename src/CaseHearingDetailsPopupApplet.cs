/*
 * Drives a modal popup that lists hearing detail types in a grid and hands the chosen row back to
 * the caller. SetDefaultValues registers a HearingDetailType component, and InitView(key) can load
 * its hearing type before opening the popup page. InitialLoad then queries the matching types into
 * the grid and disables the Select button. Row selection toggles that button, and OnGridSelected
 * closes the popup with the selected row's namespace, class name and key. The button's disabled
 * flag is kept in state under SelectBtnDisabled and cleared by CleanUpStateSettings.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;


namespace Welririx.CDR.CodeEnforcement
{
	public class CaseHearingDetailsPopupApplet : ChildVisualApplet
	{
		private const string      POPUPTITLE                 = "Hearing Detail Types";
       
        // Components
        private const string      m_DETAIL                   = "HearingDetailType";

        // Monikers
        private const string	  m_Moniker_HearingType		 = "Welririx.CDR.CodeEnforcement.HearingType";
        private const string	  m_Moniker_HearingDetailType= "Welririx.CDR.CodeEnforcement.HearingDetailType";

        // Controls
        private const string      NavigationBarID            = "PageNavBar";
        private const string      NavigationBarSelectButtonID= "NavBarSelectButton";

        private const string	  HearingDetailTypeGridID	 = "HearingDetailTypeGrid";

        // This is the location for the popup page to be opened
        protected override string PageUrl
        {
            get 
            {
                return PagePath + "/CaseHearingDetailsPopup.aspx";
            }
        }

		/// <summary>
		/// Reads the flag from state and falls back to false when nothing has been saved;
		/// InitialLoad and OnRowSelected write it together with the page command that sets the
		/// button.
		/// </summary>
		protected bool SelectBtnDisabled
		{
			get
			{
				if (this.GetStateValue("SelectBtnDisabled") == null)
				{
					return false;
				}
				else
				{
					return (bool) this.GetStateValue("SelectBtnDisabled");
				}
			}
			set
			{
				this.SaveStateValue("SelectBtnDisabled", value);
			}
		}

		protected override Result SetDefaultValues()
		{
			Result myResult = base.SetDefaultValues();
			if(myResult.IsSuccess)
			{
                // Adds the component by moniker under the ID that InitView(key) and InitialLoad
                // look up; if the base call fails, it is not added and both find null.
                CompList.Add(m_Moniker_HearingDetailType, m_DETAIL);
			}
			return myResult;
		}

        /// <summary>
        /// Clean up any page specific StateValues
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // Runs after the base cleanup, so a later opening reads the default of false.
            this.ClearStateValue("SelectBtnDisabled");
        }

		public override Result InitView()
		{
			Result myResult = Result.Success;
			try
			{
                myResult = OpenModalWindow( PageUrl, 625, 296, POPUPTITLE );
			}
            catch (System.Exception p_exception)
            {
                OpenErrorBox(p_exception);
            }
			return myResult;
		}
        
		public override Result InitView(object key)
		{
			Result myResult = Result.Success;
			try
			{
                // Null when SetDefaultValues did not register the component; the hearing type is
                // then left unset, but the popup still opens.
                IHearingDetailType detailType = (IHearingDetailType) CompList.GetByID( m_DETAIL );

                if ( detailType != null )
                {
                    // The key becomes the hearing type filter used by LoadHearingDetailType; a
                    // non-numeric key throws into the catch below, so the window is not opened.
                    detailType.HearingType.HearingTypeKey = int.Parse( key.ToString() );
                    detailType.HearingType.LoadByKey();

                }
                myResult = OpenModalWindow( PageUrl, 625, 296, POPUPTITLE );
			}
            catch (System.Exception p_exception)
            {
                OpenErrorBox(p_exception);
            }

			return myResult;
		}

		protected override Result InitialLoad()
		{
            Result	myResult			   = Result.Success;
            // The base load's result and the grid load's result are folded together with Result's
            // + operator before IsSuccess is checked.
            myResult += base.InitialLoad( );
            
            IHearingDetailType detailType	= (IHearingDetailType) CompList.GetByID( m_DETAIL );			

            if( detailType != null )
		    {           
                myResult   += LoadHearingDetailType( detailType );
            }

			if (myResult.IsSuccess)
			{
				// After a successful load, Select starts disabled in state and on the page until
				// OnRowSelected sees a selected row.
				SelectBtnDisabled = true;
				myResult = myResult + Page.AddCommand(new CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, true));
			}

			return myResult;
		}

		public Result OnRowSelected()
		{
			Result myResult = Result.Success;

			bool			isButtonDisabled	= false;
			// A null grid state leaves isButtonDisabled at false, so the button is enabled.
			GridState myGridState   = (GridState)GetControlValueContaining(HearingDetailTypeGridID);

			if (myGridState != null)
			{
				// Disabled exactly when nothing is selected: zero selected rows gives true, and
				// one or more gives false.
				isButtonDisabled	= !(myGridState.SelectedRows.Count > 0);
			}

			SelectBtnDisabled = isButtonDisabled;
			myResult = myResult + Page.AddCommand(new CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, isButtonDisabled));

			return myResult;
		}


        /// <summary>
        /// This method is called on a Grid select (Insert command)
        /// </summary>
        public Result OnGridSelected()
        {
            // Returned unchanged when no row is selected: an empty namespace and class name with
            // key 1.
            object[] hearingDetailTypeSelected = new object[] { "", "", 1 };
            GridState gridState; 

			string 			fullClassName			= "";
			
			gridState = (GridState)GetControlValue( HearingDetailTypeGridID );

            if( gridState.SelectedRows.Count > 0 )
            {
                // Splits the class name at its last dot, e.g. "A.B.C" gives "A.B" and "C"; a name
                // without a dot gives "" and the whole name.
                fullClassName = gridState.SelectedRows[0].Cells["HearingDetailType.ClassName"].Value.ToString();
                if (fullClassName.Length > 0)
                {
                    hearingDetailTypeSelected[0] = fullClassName.Substring(0, Math.Max(0, fullClassName.LastIndexOf(".")));

                    hearingDetailTypeSelected[1] = fullClassName.Substring(fullClassName.LastIndexOf(".") + 1);
                }
                // The grid's selected key replaces the default of 1 whenever a row is selected,
                // even if the class name is empty.
                hearingDetailTypeSelected[2] = gridState.SelectedKey;
            }

            return CloseModalView( hearingDetailTypeSelected );
        }


        /// <summary>
        /// This method loads the SQL for the Grid query
        /// </summary>
        private Result LoadHearingDetailType( IHearingDetailType hearingDetailType ) 
        {
            Result            myResult		= Result.Success;
            // The builder uses the default provider of the component's user; InitializeQuery
            // resets earlier query state before operatives, tables and columns are added.
            SqlBuilder		  mySqlBuilder	= new SqlBuilder(hearingDetailType.UserInfo.UsersDefaultProvider);
                           // make sure all old crap in the SqlBuilder is cleared up.
                           mySqlBuilder.InitializeQuery();
            DBOperativeCollection  	myOpCol			= new DBOperativeCollection();
            // Filters by hearing type key only when the hearing type has a name and a key above 1,
            // so key 7 gives HearingTypeKey = 7. Otherwise, including key 1 or an empty name, the
            // filter is ClassName Like the literal "null".
            if (hearingDetailType.HearingType.HearingType.Length > 0)
            {
                if (hearingDetailType.HearingType.HearingTypeKey > 1)
                {
                    myOpCol.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "HearingDetailType.HearingType.HearingTypeKey", ComparisonOperator.Equals, hearingDetailType.HearingType.HearingTypeKey));
                }
                else myOpCol.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "HearingDetailType.ClassName", ComparisonOperator.Like, "null"));
            }
            else
                myOpCol.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "HearingDetailType.ClassName", ComparisonOperator.Like, "null"));
            
            // True every time, since each branch above adds one operative.
            if (myOpCol.Count > 0)
                    mySqlBuilder.SetAllWhereOperatives(myOpCol);
            // Add Our Table(s).
            mySqlBuilder.AddTableToQuery( "CDR.CodeEnforcement", m_DETAIL);
            // These joined tables supply the related columns selected below, such as
            // HandlerDisplayName.
            mySqlBuilder.AddTableToQuery( "CDR.CodeEnforcement", "HearingDetailType.HearingType");
            mySqlBuilder.AddTableToQuery( "CDR.CodeEnforcement", "HearingDetailType.AddOnConditionFormula");

            // Add Our Selects.
            mySqlBuilder.AddSelectColumn( "CDR.CodeEnforcement", "HearingDetailType.HearingDetailTypeKey");
            mySqlBuilder.AddSelectColumn( "CDR.CodeEnforcement", "HearingDetailType.Description");
            mySqlBuilder.AddSelectColumn( "CDR.CodeEnforcement", "HearingDetailType.AddOnConditionFormula.HandlerDisplayName");
            mySqlBuilder.AddSelectColumn( "CDR.CodeEnforcement", "HearingDetailType.DisplayOrder");
            mySqlBuilder.AddSelectColumn( "CDR.CodeEnforcement", "HearingDetailType.PagePath");
            mySqlBuilder.AddSelectColumn( "CDR.CodeEnforcement", "HearingDetailType.ClassName");

            // Add the orderbys.
            mySqlBuilder.AddOrderBy( "CDR.CodeEnforcement", "HearingDetailType.Description");

            // Execute the SQL, and get back the results.
            DataSetPager myPager = null;
            myResult = mySqlBuilder.ExecuteSql(out myPager);

            if(myResult.IsSuccess)
            {
                GridState myGridState = (GridState)GetControlValue( HearingDetailTypeGridID );                
                // Only the first table is used; its rows go to the grid state when one exists,
                // otherwise straight to the Grid control found by ID.
                if(myPager.Tables.Count > 0)
                {
                    DataTablePager        myTablePager = myPager.Tables[0];
                    if (myGridState != null)
                    {
                        myGridState.AddData(myTablePager);
                    }    
                    else if(myGridState == null)
                    {
                        Grid myGrid = (Grid)FindControl( HearingDetailTypeGridID );
                        if(myGrid != null)
                            myGrid.AddData( myTablePager );
                    }
                    
                } // if(myPager.Tables.Count > 0)

            } // if(myResult.IsSuccess)

            return myResult;
        }
	}
}
