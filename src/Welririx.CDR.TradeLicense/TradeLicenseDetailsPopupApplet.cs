/*
 * Shows a modal grid of the license detail types that are currently active, lets the user pick one
 * and returns its class name split into namespace and name, along with the row key. The InitView
 * overloads chain from the most specific to the plainest. Each stores its flags in applet state,
 * and the plain one writes the license type key into the LicenseDetailType component that
 * SetDefaultValues registered. InitialLoad then runs LoadDetailType to query and bind the grid and
 * disables the select button. OnRowSelected enables that button again once a row is selected. When
 * RestrictResults is set, rows the current user may not add are removed through a second query.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.TradeLicense
{
    /// <summary>
    ///		TradeLicenseDetailsPopupApplet
    /// </summary>
    public class TradeLicenseDetailsPopupApplet : Welririx.UI.Web.ChildVisualApplet
    {
        /// <summary>
        /// Title of the 625 by 296 modal window opened by every InitView overload.
        /// </summary>
        private const string POPUPTITLE = "License Detail Types";
        /// <summary>
        /// ID under which SetDefaultValues registers the LicenseDetailType component. The same
        /// string names the main table in LoadDetailType.
        /// </summary>
        private const string m_DETAIL = "LicenseDetailType";
		
		//List of ControlID, defined in the aspx.cs for Grid and Navigation Bar
        private const string DetailTypeGridID     = "DetailTypeGrid";
        private const string NavigationBarSelectButtonID = "NavBarSelectButton";
        //--------------------------------------------------------------------

        #region Constructor (various), Destructor
        public TradeLicenseDetailsPopupApplet()
        {
        }
        #endregion

        #region Protected PageUrl
        protected override string PageUrl
        {
            get
            {
                return PagePath + "/TradeLicenseDetailsPopup.aspx";
            }
        }
        #endregion

		#region Protected RestrictResults
		/// <summary>
		/// Kept in applet state, not a field, so the value set in InitView is still there when
		/// InitialLoad runs. An unset value reads as false.
		/// </summary>
		protected bool RestrictResults
        {
            get
            {
				return (this.GetStateValue("RestrictResults") != null && (bool)this.GetStateValue("RestrictResults"));
			}
            set
            {
				this.SaveStateValue("RestrictResults", value);
			}
		
        }
        #endregion

		#region Protected StatusCodeAccess
		/// <summary>
		/// True only when the status-code overload of InitView was used. LoadDetailType then also
		/// checks a status-specific access path.
		/// </summary>
		protected bool StatusCodeAccess
        {
            get
            {
				return (this.GetStateValue("StatusCodeAccess") != null && (bool)this.GetStateValue("StatusCodeAccess"));
			}
            set
            {
				this.SaveStateValue("StatusCodeAccess", value);
			}
		
        }
        #endregion

		#region SelectBtnDisabled
		/// <summary>
		/// Mirrors the select button's disabled state in applet state and reads as false when
		/// unset. InitialLoad sets it to true and OnRowSelected updates it.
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
				    return (bool)this.GetStateValue("SelectBtnDisabled");
                }		    
			}
            set
            {
				this.SaveStateValue("SelectBtnDisabled", value);
			}
        }
        #endregion

        #region Protected CleanUpStateSettings
        /// <summary>
        /// Removes all the well known state values from session through the SaveStateSave method,
        /// where there value should be set to null.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // Clears every state key this class writes, including LicStatusCode, which has no
            // property of its own.
            base.CleanUpStateSettings();
            this.ClearStateValue("RestrictResults");
			this.ClearStateValue("StatusCodeAccess");
			this.ClearStateValue("LicStatusCode");
			ClearStateValue("SelectBtnDisabled");			
        }
        #endregion

        #region Protected SetDefaultValues
        protected override Result SetDefaultValues()
        {
            Result aRes = base.SetDefaultValues();
            if (aRes.IsSuccess){
                // InitView and InitialLoad look this component up by m_DETAIL and use null as the
                // sign that it is missing.
                CompList.Add("Welririx.CDR.TradeLicense.LicenseDetailType", m_DETAIL);
            }
            return aRes;
        }
        #endregion

        #region Public InitView...
        /// <summary>
        /// Opens the popup without setting a license type key, so the component keeps whatever key
        /// it already holds.
        /// </summary>
        public override Result InitView()
        {            
            Result aRes = Result.Success;
            try
            {
                aRes = OpenModalWindow(PageUrl, 625, 296, POPUPTITLE);
            }
            catch (Exception excp)
            {
                OpenErrorBox(excp);
            }
            return aRes;
        }
		
        /// <summary>
        /// key must be a boxed int; any other type fails the cast and goes to the catch, which
        /// shows an error box but still returns Success.
        /// </summary>
        public override Result InitView(object key)
        {
            Result aRes = Result.Success;
            try
            {
                // Determine the License Type.
                ILicenseDetailType aLicenseDetailType = (ILicenseDetailType)CompList.GetByID(m_DETAIL);
                if (aLicenseDetailType != null)
                {
                    // Anything above 1 makes LoadDetailType filter by this license type. A value
                    // of 0 or 1 lists the detail types of every license type.
                    aLicenseDetailType.LicenseType.LicenseTypeKey = (int)key;
                }
                aRes = OpenModalWindow(PageUrl, 625, 296, POPUPTITLE);
            }
            catch (Exception excp)
            {
                OpenErrorBox(excp);
            }
            return aRes;
        }
		
		/// <summary>
		/// RestrictResults must be saved before InitView(key) opens the window, because InitialLoad
		/// reads it later.
		/// </summary>
		public Result InitView(object key, bool restrictResults)
        {
			RestrictResults = restrictResults;
			return InitView(key);
		}

        /// <summary>
        /// Sets StatusCodeAccess and LicStatusCode, then sets RestrictResults through the
        /// two-argument overload; the status check only applies when restrictResults is true.
        /// </summary>
        public Result InitView(object key, string statusCode, bool restrictResults)
        {
			StatusCodeAccess = true;
			this.SaveStateValue("LicStatusCode", statusCode);
			return InitView(key, restrictResults);
		}

        #endregion
        
        #region Protected InitialLoad
        /// <summary>
        /// Called when a 'postback' occurs on the page. Load view specific data in
        /// here.
        /// </summary>
        protected override Result InitialLoad()
        {
            // Results are combined with +=, so a failure in the base load or in LoadDetailType
            // stops the select button from being disabled.
            Result aRes = Result.Success;            
            aRes += base.InitialLoad();
            ILicenseDetailType aLicenseDetailType = (ILicenseDetailType)CompList.GetByID(m_DETAIL);
            //added null check for modal window navbutton issue
            if (aLicenseDetailType != null)
            {
                aRes += LoadDetailType(aLicenseDetailType);
            }
            if (aRes.IsSuccess)
            {
                SelectBtnDisabled = true;
                // The button starts disabled because no grid row is selected yet.
                aRes+=Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, true));
            }
            return aRes;
        }
        #endregion

        #region OnSelect/OnGridSelect
		// Occurs when the select button of the modal window is pressed.
        public Result OnSelect()
        {
            object[] param = {"","", 1};
            Welririx.UI.Web.Controls.GridState gs = (Welririx.UI.Web.Controls.GridState)GetControlValue(DetailTypeGridID);
            if (gs.SelectedRows.Count>0)
            {
                string aClassName = gs.SelectedRows[0].Cells["LicenseDetailType.ClassName"].Value.ToString();
                if (aClassName.Length>0)
                {
                    param[0] = aClassName.Substring(0,aClassName.LastIndexOf("."));
                    param[1] = aClassName.Substring(aClassName.LastIndexOf(".")+1);
                }
                param[2] = gs.SelectedKey;
            }
            return CloseModalView(param);
        }
        /// <summary>
        /// Same result as OnSelect; it handles selection made directly on the grid instead of
        /// through the select button.
        /// </summary>
        public Result OnGridSelect()
        {
            object[] param = {"","", 1};
            Welririx.UI.Web.Controls.GridState gs = (Welririx.UI.Web.Controls.GridState)GetControlValue(DetailTypeGridID);
            if (gs.SelectedRows.Count>0)
            {
                string aClassName = gs.SelectedRows[0].Cells["LicenseDetailType.ClassName"].Value.ToString();
                if (aClassName.Length>0)
                {
                    param[0] = aClassName.Substring(0,aClassName.LastIndexOf("."));
                    param[1] = aClassName.Substring(aClassName.LastIndexOf(".")+1);
                }
                param[2] = gs.SelectedKey;
            }
            return CloseModalView(param);
        }
        #endregion

        #region Private LoadDetailType
        /// <summary>
		/// Loads the license detail types of the license type into the grid
        /// </summary>
        /// <param name="dtlType">The detail type holding the license type.</param>
        /// <returns>The Status of the load.</returns>
        private Result LoadDetailType(ILicenseDetailType dtlType)
        {

			// Builds and runs a query on the detail types. If RestrictResults is set, it may run a
			// second query without the denied rows. The final rows are bound to the grid.
			Result aRes = Result.Success;
			SqlBuilder aSB = new SqlBuilder(dtlType.UserInfo.UsersDefaultProvider);
			aSB.InitializeQuery();

			DBOperativeCollection aDBOpColl = new DBOperativeCollection();
			//confirm license type is not a site invariant LIC and 
			//license effective date is blank or in past and 
			//license expire date is blank or in future
			if (dtlType.LicenseType.LicenseTypeKey > 1) 
			{
                aDBOpColl.Add(new IDOperativeByCommonID("CDR.TradeLicense",
					"LicenseDetailType.LicenseType",
						ComparisonOperator.Equals, dtlType.LicenseType.LicenseTypeKey));
			}
            else
            {
                aDBOpColl.Add(new IDOperativeByCommonID("CDR.TradeLicense",
                    "LicenseDetailType.ClassName",
                        ComparisonOperator.IsNot, "null"));
            }
			

            DBOperativeCollection aSubCollStart = new DBOperativeCollection();

            aSubCollStart.Add(new IDOperativeByCommonID("CDR.TradeLicense",
                "LicenseDetailType.EffectiveDate",
                    ComparisonOperator.Is, "null"
                ));

            aSubCollStart.Add(new IDOperativeByCommonID("CDR.TradeLicense",
                "LicenseDetailType.EffectiveDate",
                    ComparisonOperator.LessThanEqual,
                    ServerApplication.GetDateNow()
                ));

            // Each nested collection joins its two tests with Or: effective date empty or not
            // after now, then expire date empty or after today. GetDateNow and GetDateToday are
            // separate server calls.
            aDBOpColl.Add(new IDOpNestCollection(aSubCollStart,
                Concatinator.Or,
                Concatinator.End));

			
            DBOperativeCollection aSubCollEnd = new DBOperativeCollection();
            
            aSubCollEnd.Add(new IDOperativeByCommonID("CDR.TradeLicense",
                "LicenseDetailType.ExpireDate",
                    ComparisonOperator.Is,
                    "null"));

            aSubCollEnd.Add(new IDOperativeByCommonID("CDR.TradeLicense",
                "LicenseDetailType.ExpireDate",
                    ComparisonOperator.GreaterThan,
                    ServerApplication.GetDateToday()));

            aDBOpColl.Add(new IDOpNestCollection(aSubCollEnd,
                Concatinator.Or,
                Concatinator.End));


			if (aDBOpColl.Count > 0)
			{
				aSB.SetAllWhereOperatives(aDBOpColl);
			}

			aSB.AddTableToQuery("CDR.TradeLicense", m_DETAIL);
		    aSB.AddTableToQuery("CDR.TradeLicense","LicenseDetailType.LicenseType");
            aSB.AddTableToQuery("CDR.TradeLicense", "LicenseDetailType.AddOnConditionFormula");
            aSB.AddTableToQuery("CDR.TradeLicense", "LicenseDetailType.AddOnProcessState");

            aSB.AddSelectColumn("CDR.TradeLicense", "LicenseDetailType.LicenseDetailTypeKey");
            aSB.AddSelectColumn("CDR.TradeLicense", "LicenseDetailType.Description");
            aSB.AddSelectColumn("CDR.TradeLicense", "LicenseDetailType.AddOnConditionFormula.HandlerDisplayName");
            aSB.AddSelectColumn("CDR.TradeLicense", "LicenseDetailType.AddOnProcessState.Code");           
            aSB.AddSelectColumn("CDR.TradeLicense", "LicenseDetailType.IsShownInStartLicense"); 
            aSB.AddSelectColumn("CDR.TradeLicense", "LicenseDetailType.DisplayOrder");
            aSB.AddSelectColumn("CDR.TradeLicense", "LicenseDetailType.PagePath");
            aSB.AddSelectColumn("CDR.TradeLicense", "LicenseDetailType.ClassName");
            aSB.AddSelectColumn("CDR.TradeLicense", "LicenseDetailType.AccessItem");

			// Rows are ordered by description in both the first and the restricted query, because
			// the second query reuses the same builder.
			aSB.AddOrderBy("CDR.TradeLicense", "LicenseDetailType.Description");

            DataSetPager aPgr;
			aRes = aSB.ExecuteSql(out aPgr);

			if (aRes.IsSuccess && RestrictResults)
            {
                ArrayList deniedLicDetailTypes = new ArrayList();
                DataTablePager dt = aPgr.Tables[0];
                
				//Go through each detail type
                foreach (DataRow aRow in dt.Rows)
                {
                    // The raw row column names differ from the LicenseDetailType property paths
                    // chosen as select columns.
                    int nLicDetailTypeKey = Converter.CastToInt(aRow["APTRADELICDTLTYPEKEY"]);

					int aAccessID = CurrentUser.GetProvider().GetInt(aRow["ACCESSID"]);

                    //Check if the detail has any access, otherwise, will automatically add it in
                    if (aAccessID != 0 && aAccessID != 1)
                    {
                        IList<string> navIdentifiers = null;

						Result tempRes = CurrentUser.GetAccessPath(aAccessID, ref navIdentifiers);
                        if (tempRes.IsSuccess)
                        {
							//Check if the user has access to Create License
							int anIndex = navIdentifiers.Count-1;
							// The last element of the access path is replaced with "Add". Example:
							// [A, B, C] becomes [A, B, "Add"], which asks whether the user may add
							// under that entry.
							navIdentifiers.RemoveAt(anIndex);
							navIdentifiers.Add("Add");
							bool bSCAccess = true;
							// In status-code mode the user needs the tab-level Add access and also
							// the Add access for the saved status code. If no status code was
							// saved, the row is denied.
							if (StatusCodeAccess) 
							{
								if (this.GetStateValue("LicStatusCode") != null)
								{
									string aLicStatusCode = this.GetStateValue("LicStatusCode").ToString();
									bSCAccess = CurrentUser.HasAccess(navIdentifiers) // Overall Access to Tab
										&& CurrentUser.HasAccess(
										new string[]{"CDR","Trade License","Status Codes","License Detail","Add","Status",aLicStatusCode} //StatusCode Specific
										);  

								}
								else
								{
									bSCAccess = false;
								}

							}
							else
							{
								bSCAccess = CurrentUser.HasAccess(navIdentifiers);
							}

							if (!bSCAccess)
							{
								deniedLicDetailTypes.Add(nLicDetailTypeKey);
							}
						}
						else
						{
							// If the access path cannot be resolved, the row is denied.
							deniedLicDetailTypes.Add(nLicDetailTypeKey);
						}                        
                    }
                    else
                    {
                        deniedLicDetailTypes.Add(nLicDetailTypeKey);
                    }                    
                }

				//Only if there are details to remove from access control, then perform a select
				if (aRes.IsSuccess && deniedLicDetailTypes.Count > 0) 
				{
                    // The NotIn test is added to the same operative collection, so the second
                    // query keeps every earlier filter and only removes the denied keys.
                    aDBOpColl.Add(new IDOperativeByCommonID(
						"CDR.TradeLicense",
						"LicenseDetailType.LicenseDetailTypeKey",
						ComparisonOperator.NotIn,
						deniedLicDetailTypes)
						);
					
					aSB.SetAllWhereOperatives(aDBOpColl);
					aRes = aSB.ExecuteSql(out aPgr);
				}
			}

			if (aRes.IsSuccess)
			{
				// The data goes to the grid state when there is one. Otherwise the Grid control
				// itself is looked up and filled. If neither exists, the data is dropped without
				// an error.
				Welririx.UI.Web.Controls.GridState aGs = (Welririx.UI.Web.Controls.GridState)GetControlValue(DetailTypeGridID);
				
				if (aPgr.Tables.Count > 0)
				{
					DataTablePager aDtPgr = aPgr.Tables[0];
					if(aGs != null)
					{
						aGs.AddData(aDtPgr);
					}
					else if (aGs == null)
					{
						// Unfortunately, the way the control tree is build
						//  No control is available to bind the data.              
						Welririx.UI.Web.Controls.Grid aGrid = (Welririx.UI.Web.Controls.Grid)FindControl(DetailTypeGridID);
						if (aGrid != null)
						{
							aGrid.AddData(aDtPgr);
						}                    
					}
				}
			}

			return aRes;
        }
        #endregion

        #region OnRowSelect event

        //OnRowSelect
        public Result OnRowSelected()
        {
            // Keeps the select button in step with the grid. It is disabled when no row is
            // selected and enabled when one is. A missing grid state leaves it enabled.
            Result aRes = Result.Success;
            
            //set select button enability
            bool aDisabled = false;

            // Looks the grid up by partial ID, unlike OnSelect and LoadDetailType, which use the
            // exact ID.
            Welririx.UI.Web.Controls.GridState aGridState = (Welririx.UI.Web.Controls.GridState)GetControlValueContaining(DetailTypeGridID);

            if (aGridState != null)
            {
                aDisabled = (aGridState.SelectedRows.Count > 0 ? false : true);
            }

            SelectBtnDisabled = aDisabled;
            aRes += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, aDisabled));

            return aRes;
        }
        #endregion
    }
}
