using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Welririx.UI.Web.Configuration;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.State;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Module;
using Welririx.CDR;
using Welririx.Search;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// Provides the ability to view the Application Types and 
	/// the Application Sub States under the Application Type.
	/// </summary>
	public partial class TradeProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
	{
        /// <summary>
        /// This method is to handle the scenario execution of the add selected inspection
        /// and fee type in the grid fee type inspection and fee type review
        /// </summary>
        /// <param name="val">a vararray of input values. The available inputs are:
        /// a gridstate with the filter entity or a CDRFeeInspectReview component with the filter properties;
        /// </param>
        /// <returns>Result of the success or failure of the request.</returns>
        public Result OnFeeInspectionReviewPopupClose(params object[] val)
        {
            // bExists is shared by both grid branches; only one branch runs per call, so it is
            // false when the check starts.
            Result res = Result.Success;
            Boolean bExists = false;
            //The GridState object contains data to be passed back to the calling applet.
            if ((val != null) && (val.Length > 0) && val[0] is GridState)
            {
                GridState gsPopupSelection = val[0] as GridState;

                if (null != gsPopupSelection && gsPopupSelection.SelectedRows.Count > 0)
                {
                    // The source ID was stored in session when the popup opened and tells which
                    // grid asked for it. If it is null here, EndsWith throws, because this method
                    // has no catch.
                    string popupSource = 
                        (string)VContext.Session[this.SessionPopupSource];
                    
                    // Only selected keys greater than 1 are added; any other key returns success
                    // with no change.
                    if (int.Parse(gsPopupSelection.SelectedKey.ToString()) > 1)
                    {
                        if (popupSource.EndsWith("gridFeeTypeInspection"))
                        {
                            // If m_FeeType does not resolve to a fee type, nothing is added and no
                            // message shows.
                            IFeeType feeType = CompList.GetByID(m_FeeType) as IFeeType;
                            if (feeType != null)
                            {
                                //now validate the inspection type within the fee type whether it exists in the grid or not
                                int nSelectedKey = (int)gsPopupSelection.SelectedKey;
                                // A fee type holds each inspection type only once; a duplicate key
                                // shows a message instead of adding a link.
                                foreach (IFeeInspectionTypeLink comp in feeType.InspectionTypes)
                                {
                                    if (comp.InspectionType.InspectionTypeKey == nSelectedKey)
                                    {
                                        bExists = true;
                                        break;
                                    }
                                }
                                if (bExists == false)
                                {
                                    //using default NewComponent function instead of FeeType because of different product family
                                    IFeeInspectionTypeLink newFeeInspectionType = NewComponent("Welririx.CDR.TradeLicense.FeeInspectionTypeLink") as IFeeInspectionTypeLink;

                                    // The link goes into the collection first and then gets its
                                    // key. The grid is refreshed so the new row shows.
                                    if (newFeeInspectionType != null)
                                    {
                                        //To Add into Collection
                                        feeType.InspectionTypes.Add(newFeeInspectionType);
                                        //Assigns the selected key 
                                        newFeeInspectionType.InspectionType.InspectionTypeKey = (int)gsPopupSelection.SelectedKey;

                                        GridState gridFeeTypes = GetControlValueContaining("gridFeeTypeInspection") 
                                            as GridState;
                                        if (gridFeeTypes != null)
                                        {
                                            gridFeeTypes.Refresh(true);
                                        }
                                    }
                                }
                                else
                                {
                                    OpenMessageBox("Inspection Type already exists within this Fee Type.");
                                }
                            }
                        }
                        else if (popupSource.EndsWith("gridFeeTypeReview"))
                        {
                            IFeeType feeType = CompList.GetByID(m_FeeType) as IFeeType;
                            if (feeType != null)
                            {
                                //now validate the review type within the fee type whether it exists in the grid or not
                                int nSelectedKey = (int)gsPopupSelection.SelectedKey;
                                // A fee type holds each review type only once; a duplicate key
                                // shows a message instead of adding a link.
                                foreach (IFeeReviewTypeLink comp in feeType.ReviewTypes)
                                {
                                    if (comp.ReviewType.ReviewTypeKey == nSelectedKey)
                                    {
                                        bExists = true;
                                        break;
                                    }
                                }
                                if (bExists == false)
                                {
                                    //using default NewComponent function instead of FeeType because of different product family
                                    IFeeReviewTypeLink newFeeReviewType = NewComponent("Welririx.CDR.TradeLicense.FeeReviewTypeLink") as IFeeReviewTypeLink;

                                    // The link goes into the collection first and then gets its
                                    // key. The grid is refreshed so the new row shows.
                                    if (newFeeReviewType != null)
                                    {
                                        //To Add into Collection
                                        feeType.ReviewTypes.Add(newFeeReviewType);
                                        //Assigns the selected key 
                                        newFeeReviewType.ReviewType.ReviewTypeKey = (int)gsPopupSelection.SelectedKey;

                                        GridState gridFeeTypes = GetControlValueContaining("gridFeeTypeReview") 
                                            as GridState;
                                        if (gridFeeTypes != null)
                                        {
                                            gridFeeTypes.Refresh(true);
                                        }
                                    }
                                }
                                else
                                {
                                    OpenMessageBox("Review Type already exists within this Fee Type.");
                                }
                            }
                        }
                    }
                }
            }

            return res;
        }

        
        /// <summary>
        /// This method will swap the usercontrol for the value and qty formula value input
        /// </summary>
        /// <returns>Result of the success or failure of the request.</returns>
        public Result OnAdditionalDepositQtyValueSwap()
        {
            Result res = Result.Success;

            //Dropdown to select whether formula is used or not
            string ddValue = (string)GetControlValueContaining("ddbFeeValue");
            string ddQty = (string)GetControlValueContaining("ddbFeeQty");

            // Both dropdowns must have a value or neither view is swapped. Each dropdown is
            // checked on its own, and a value other than the two known ones leaves that view as it
            // is.
            if (ddValue != null && ddQty != null)
            {
                //Value
                if (ddValue == "ValCalculationID")
                {
                    //Use formula
                    SwapView("uccValueSwap", PagePath + "/TradeFeeSetupValueCalcID.ascx");
                }
                if (ddValue == "ValDecimalValue") 
                {
                    //Use value
                    SwapView("uccValueSwap", PagePath + "/TradeFeeSetupValue.ascx");
                }

                //Quantity
                if (ddQty == "QtyCalculationID")
                {
                    //Use formula
                    SwapView("uccQtySwap", PagePath + "/TradeFeeSetupQtyCalcID.ascx");
                }
                if (ddQty == "QtyDecimalValue")
                {
                    //Use value
                    SwapView("uccQtySwap", PagePath + "/TradeFeeSetupQty.ascx");
                }
            }
            
            return res;
        }

        /// <summary>
        /// This method will swap the usercontrol for the value and qty formula value input
        /// </summary>
        /// <returns>Result of the success or failure of the request.</returns>
        public Result OnAtCostFeeQtyValueSwap()
        {
            Result res = Result.Success;

            //Radio button to select inspection or review data viewer
            string ddUsage = (string)GetControlValueContaining("ebUsedFor");

            //Dropdown to select whether formula is used or not
            string ddValue = (string)GetControlValueContaining("ddbFeeValue");
            string ddQty = (string)GetControlValueContaining("ddbFeeQty");

            // Formula views depend on whether the fee is for inspection or review, matched on the
            // end of the ebUsedFor text. All three values must be present or nothing is swapped.
            if (ddUsage != null && ddValue != null && ddQty != null)
            {
                if (ddUsage.EndsWith(m_InspectionDetailsNodeDisplayText))
                {
                    if (ddValue == "ValCalculationID")
                    {
                        SwapView("uccValueSwap", PagePath + "/TradeFeeAtCostInspectionValueFormula.ascx");
                    }
                    if (ddQty == "QtyCalculationID")
                    {
                        SwapView("uccQtySwap", PagePath + "/TradeFeeAtCostInspectionQtyFormula.ascx");
                    }
                }
                else if (ddUsage.EndsWith(m_ReviewDetailsNodeDisplayText))
                {
                    if (ddValue == "ValCalculationID")
                    {
                        SwapView("uccValueSwap", PagePath + "/TradeFeeAtCostReviewValueFormula.ascx");
                    }
                    if (ddQty == "QtyCalculationID")
                    {
                        SwapView("uccQtySwap", PagePath + "/TradeFeeAtCostReviewQtyFormula.ascx");
                    }
                }
                // Decimal views are the same for inspection and review, so they are swapped even
                // when the usage matches neither display text.
                if (ddQty == "QtyDecimalValue")
                {
                    //Use value
                    SwapView("uccQtySwap", PagePath + "/TradeFeeAtCostQtyDecimal.ascx");
                }
                if (ddValue == "ValDecimalValue") 
                {
                    //Use value
                    SwapView("uccValueSwap", PagePath + "/TradeFeeAtCostValueDecimal.ascx");
                }
            }
            
            return res;
        }

        /// <summary>
        /// This method will open the calc id popup
        /// </summary>
        /// <returns>Result of the success or failure of the request.</returns>
        public Result OnFeeMinBalanceValueCalcIDPopup()
        {
            Result res = Result.Success;

            // The calling control's ID is kept in session so the close handler can tell which
            // control opened the popup.
            VContext.Session[this.SessionPopupSource] = VContext.SourceID;

            res = CallChildApplet("Welririx.CDR.TradeLicense.TradeFeeSetupCalcIDPopupApplet", new EventDelegate(FeeSetupCalcIDPopupClosed), "Welririx.CDR.TradeLicense.TradeLicenseApplication", "MinimumBalance", "Formula Popup", 9889, 9891, 9890); 
            
            return res;
        }

        /// <summary>
        /// This method will open the calc id popup
        /// </summary>
        /// <returns>Result of the success or failure of the request.</returns>
        public Result OnFeeReviewValueCalcIDPopup()
        {
            Result res = Result.Success;

            // Same pattern as the minimum balance popup, for the review at cost fee value.
            VContext.Session[this.SessionPopupSource] = VContext.SourceID;

            res = CallChildApplet("Welririx.CDR.TradeLicense.TradeFeeSetupCalcIDPopupApplet", new EventDelegate(FeeSetupCalcIDPopupClosed), "Welririx.CDR.TradeLicense.TradeLicenseApplication", "ReviewAtCostFeeValue", "Formula Popup", 9893, 9895, 9894); 
            
            return res;
        }
        /// <summary>
        /// This method will open the calc id popup
        /// </summary>
        /// <returns>Result of the success or failure of the request.</returns>
        public Result OnFeeReviewQtyCalcIDPopup()
        {
            Result res = Result.Success;

            // Same pattern as the minimum balance popup, for the review at cost fee quantity.
            VContext.Session[this.SessionPopupSource] = VContext.SourceID;

            res = CallChildApplet("Welririx.CDR.TradeLicense.TradeFeeSetupCalcIDPopupApplet", new EventDelegate(FeeSetupCalcIDPopupClosed), "Welririx.CDR.TradeLicense.TradeLicenseApplication", "ReviewAtCostFeeQty", "Formula Popup", 9897, 9899, 9898); 
            
            return res;
        }

        /// <summary>
        /// This method will open the feetype popup.
        /// </summary>
        /// <returns>Result of the success or failure of the request.</returns>
        public Result OnInitialDepositFeeTypePopup()
        {
            Result res = Result.Success;
            VContext.Session[this.SessionPopupSource] = VContext.SourceID;          

            IFeeType newFeeType = NewComponent("Welririx.CDR.TradeLicense.FeeType") as IFeeType;

            ILicenseType tradeLicenseType = CompList.GetByID(m_AppTypeCompId) as ILicenseType;
            IFeeType feeType = CompList.GetByID(m_FeeType) as IFeeType;

            // The popup opens only when the new fee type, the license type and the current fee
            // type all exist; otherwise success is returned without a popup. The new fee type
            // takes its license type key and its description from the current fee type's initial
            // deposit.
            if ((null != newFeeType) && (null != tradeLicenseType) && (feeType != null))
            {
                newFeeType.LicenseType.LicenseTypeKey = tradeLicenseType.LicenseTypeKey;
                newFeeType.FeeDescription = feeType.InitialDepositFeeLibraryType.FeeDescription;

                res = CallChildApplet("Welririx.CDR.TradeLicense.TradeFeeDescPopupApplet", new EventDelegate(ReturnInitialDeposit), newFeeType);
            }

            return res;
        }

        /// <summary>
        /// This method will open the feetype popup.
        /// </summary>
        /// <returns>Result of the success or failure of the request.</returns>
        public Result OnAtCostFeeTypePopup()
        {
            Result res = Result.Success;

            VContext.Session[this.SessionPopupSource] = VContext.SourceID;

            IFeeType feeType = CompList.GetByID(m_FeeType) as IFeeType;
            if (feeType != null)
            {
                // The fee type is loaded before it goes to the popup. Its selection comes back
                // through ReturnInitialDeposit, the same as the initial deposit popup.
                feeType.Load();
                res = CallChildApplet("Welririx.CDR.TradeLicense.TradeFeeDescPopupApplet", new EventDelegate(ReturnInitialDeposit), feeType);
            }

            return res;
        }

        /// <summary>
        /// Writes the third cell of the first selected row into the control whose ID was saved in
        /// session when the popup opened. It needs a GridState first argument, a saved source and a
        /// selected key; otherwise it returns success with no change. A non-null SelectedKey with
        /// no selected rows, or a null cell value, throws.
        /// </summary>
        public Result ReturnInitialDeposit(params object[] info)
        {
            if ((null != info) && (info.Length >0) && info[0] is GridState)
            {
                if (this.VContext.Session[this.SessionPopupSource]!=null)
                {
                    GridState GS = info[0] as GridState;
                    string source = (string)this.VContext.Session[this.SessionPopupSource];
                    
                    if (GS.SelectedKey!=null)
                        return SetControlValue(source,GS.SelectedRows[0].Cells[2].Value.ToString());

                }
            }            
            return Result.Success;
        }

        /// <summary>
		/// This method will add the selected fee type based on the tree selection node
		/// </summary>
		/// <returns>Result of the success or failure of the request.</returns>
		public Result OnAddAtCostFeeType()
		{
            Result res = Result.Success;

            try
            {
                TreeSelectionState tss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;

                if (null != tss)
                {
                    string gridName = "gridFeeTypes";
                    string columnName = "gcProcess1";
                    string referencePrefix = m_ATCOSTPREFIX;
                    bool isAddInit = false;

                    string tradeFeeTypeActionNodeID = "";
                    res = NodeTypeMatch(tss, gridName, columnName, referencePrefix, out isAddInit);

                    if (res.IsSuccess)
                    {
                        // Use the clicked node itself when NodeTypeMatch says so; otherwise use
                        // the node saved under "FeeTypeNode" by an earlier action. If neither
                        // gives an ID, the method stops with error 21 before any component or
                        // state value changes.
                        if (isAddInit)
                        {
                            // Original intention, only work when user click record is Fee Type node
                            tradeFeeTypeActionNodeID = tss.ActionNodeId;
                        }
                        else if (GetStateValue("FeeTypeNode") != null)
                        {
                            // Find the Fee Type node from where the action initiated.
                            tradeFeeTypeActionNodeID = GetStateValue("FeeTypeNode").ToString();
                        }

                        // If the selected node is not valid stop the process and show an error message.
                        if (tradeFeeTypeActionNodeID.Length == 0)
                        {
                            // Invalid Tree Node Selection
                            res += new Result(21, ResultSeverity.Error, "Invalid Node Selection");
                            return res;
                        }

                        ILicenseType currentLicenseType =
                            CompList.GetByID(m_AppTypeCompId) as ILicenseType;

                        // A license type is created and registered when none exists, so the
                        // process state branch can set its keys and load its fee types.
                        if (currentLicenseType == null)
                        {
                            currentLicenseType = NewComponent(LicenseTypeMoniker) as ILicenseType;
                            CompList.Add(currentLicenseType, m_AppTypeCompId);
                        }

                        // m_FeeType serves both as this state key, which records the kind of fee
                        // being added, and as the component ID of the fee type built below. An ID
                        // ending in neither suffix skips both branches: nothing opens, and the
                        // successful NodeTypeMatch result is returned with this value already
                        // saved.
                        SaveStateValue(m_FeeType, "AtCost");

                        // Tree Nodes from LicenseType
                        if (tradeFeeTypeActionNodeID.EndsWith(m_LicenseTypeNodeSuffix))
                        {
                            IFeeType atcostFeeType = NewComponent("Welririx.CDR.TradeLicense.FeeType") as IFeeType; 
                            // The fee type under m_FeeType is replaced, not edited. Any fee type
                            // left there by an earlier add or edit is dropped first, so later
                            // lookups by m_FeeType get this new one.
                            CompList.RemoveByID(m_FeeType);
                            CompList.Add(atcostFeeType, m_FeeType);                           
                            // License type node IDs carry one key, between the prefix and the
                            // first "@". With a three-character prefix, prefix + "42@" + suffix
                            // gives license type key 42. If there is no "@", the length is
                            // negative and Substring throws into the catch.
                            atcostFeeType.LicenseType.LicenseTypeKey = int.Parse(tradeFeeTypeActionNodeID.Substring(m_ATCOSTPREFIX.Length, tradeFeeTypeActionNodeID.IndexOf("@") - m_ATCOSTPREFIX.Length));


							//This is NOT a mileStone but a regular Fee Type, so system load TradeFeeAtCost page
							SaveStateValue("PROCESSSTATE", "Fees");
							// Fees added from a license type node are not milestones; those added
							// from a process state node are.
							IsMileStone = false;
							SaveStateValue("CurrentPage", "TradeFeeAtCost.aspx");
							SaveStateValue("CurrentMode", "Add");
							res = OpenModalWindow(PagePath + "/TradeFeeAtCost.aspx", 560,496, "At Cost Fee Type");
                        }
                        // Tree Nodes with bold fonts
                        else if (tradeFeeTypeActionNodeID.EndsWith(m_ProcessStateNodeSuffix))
                        {
                            // Process state node IDs carry two keys. The text between the prefix
                            // and "*" is the process state key, and the text between "*" and "@"
                            // is the license type key. With a three-character prefix, prefix +
                            // "12*7@" + suffix gives lpsKey 12 and ltKey 7. A missing "*" or "@"
                            // makes the Substring length negative and throws, and non-numeric text
                            // makes int.Parse throw; both end in the catch below.
                            int lpsKey = int.Parse(tradeFeeTypeActionNodeID.Substring(m_ATCOSTPREFIX.Length, tradeFeeTypeActionNodeID.IndexOf("*") - m_ATCOSTPREFIX.Length));
                            int indexAfterAsterisk = tradeFeeTypeActionNodeID.IndexOf("*") + 1;
                            int ltKey = int.Parse(tradeFeeTypeActionNodeID.Substring(indexAfterAsterisk, tradeFeeTypeActionNodeID.IndexOf("@") - indexAfterAsterisk));
                            
                            currentLicenseType.LicenseTypeKey = ltKey;

                          
                            
                            // Load Trade license Fee Type collection
                            currentLicenseType.FeeTypes.LicenseType           = ltKey;
                            // Both filters must be set before the collection is loaded.
                            currentLicenseType.FeeTypes.AddOnProcessState     = lpsKey;
                            res = currentLicenseType.FeeTypes.Load();

                            IFeeType atcostFeeType = NewComponent("Welririx.CDR.TradeLicense.FeeType") as IFeeType; 

                            CompList.RemoveByID(m_FeeType);
                            CompList.Add(atcostFeeType, m_FeeType);
                            // Clear runs after the component is registered and before the keys are
                            // set, so the keys assigned next are kept.
                            atcostFeeType.Clear();
                            atcostFeeType.AddOnProcessState.ProcessStateKey = lpsKey;
                            atcostFeeType.LicenseType.LicenseTypeKey = ltKey;
                            atcostFeeType.FeeTypeKey = 1;
                            atcostFeeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.TRADELICENSE;
                            
                            // The modal window opens only when the process state loads. On failure
                            // that result is returned, and IsMileStone and the page state values
                            // stay as they were.
                            res = atcostFeeType.AddOnProcessState.LoadByKey();

                            if(res.IsSuccess)
                            {
                                //This is a mileStone, so system need to load TradeFeeAtCost page
                                IsMileStone = true;                                
                                SaveStateValue("PROCESSSTATE", "Fees");
								SaveStateValue("CurrentPage", "TradeFeeAtCost.aspx");
								SaveStateValue("CurrentMode", "Add");
								res = OpenModalWindow(PagePath + "/TradeFeeAtCost.aspx", 560,496, "At Cost Fee Type");
                            }

                        }

                    }
                }
            }
            catch (Exception x)
            {
                // Any exception, including one from a malformed node ID, is shown in an error box,
                // and res is returned as it stood, which can still be success.
                OpenErrorBox(x);
            }

            return res;
		}


        /// <summary>
		/// This method will add the selected fee type based on the tree selection node
		/// </summary>
		/// <returns>Result of the success or failure of the request.</returns>
		public Result OnAddRegularFeeType()
		{
            Result res = Result.Success;

            try
            {
                TreeSelectionState tss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;

                if (null != tss)
                {
                    string gridName = "gridFeeTypes";
                    string columnName = "gcProcess1";
                    string referencePrefix = m_REGULARPREFIX;
                    bool isAddInit = false;

                    string tradeFeeTypeActionNodeID = "";
                    res = NodeTypeMatch(tss, gridName, columnName, referencePrefix, out isAddInit);

                    if (res.IsSuccess)
                    {
                        // Use the clicked node itself when NodeTypeMatch says so; otherwise use
                        // the node saved under "FeeTypeNode". With neither, error 21 is returned
                        // before anything changes.
                        if (isAddInit)
                        {
                            // Original intention, only work when user click record is Fee Type node
                            tradeFeeTypeActionNodeID = tss.ActionNodeId;
                        }
                        else if (GetStateValue("FeeTypeNode") != null)
                        {
                            // Find the Fee Type node from where the action initiated.
                            tradeFeeTypeActionNodeID = GetStateValue("FeeTypeNode").ToString();
                        }

                        // If the selected node is not valid stop the process and show an error message.
                        if (tradeFeeTypeActionNodeID.Length == 0)
                        {
                            // Invalid Tree Node Selection
                            res += new Result(21, ResultSeverity.Error, "Invalid Node Selection");
                            return res;
                        }

                        
                        ILicenseType currentLicenseType =
                            CompList.GetByID(m_AppTypeCompId) as ILicenseType;

                        if (currentLicenseType == null)
                        {
                            currentLicenseType = NewComponent(LicenseTypeMoniker) as ILicenseType;
                            CompList.Add(currentLicenseType, m_AppTypeCompId);
                        }
                          
                        SaveStateValue(m_FeeType, "Regular");

                        // Tree Nodes from LicenseType
                        if (tradeFeeTypeActionNodeID.EndsWith(m_LicenseTypeNodeSuffix))
                        {
                            IFeeType regularFeeType = 
                                NewComponent("Welririx.CDR.TradeLicense.FeeType") as IFeeType;
                            CompList.RemoveByID(m_FeeType);
                            CompList.Add(regularFeeType, m_FeeType);

                            // Only the license type branch creates a library fee type, registers
                            // it under m_FeeTypeLib and attaches it. The process state branch sets
                            // the product family on the FeeLibraryType the new fee type already
                            // holds.
                            Welririx.CDR.IFeeType feeTypeLib = 
                                NewComponent("Welririx.CDR.FeeType") as Welririx.CDR.IFeeType;
                            CompList.RemoveByID(m_FeeTypeLib);
                            CompList.Add(feeTypeLib, m_FeeTypeLib);

                            regularFeeType.FeeLibraryType = feeTypeLib;
                            // The license type key sits between the prefix and the first "@";
                            // prefix + "42@" + suffix gives 42. A missing "@" throws into the
                            // catch.
                            regularFeeType.LicenseType.LicenseTypeKey = int.Parse(tradeFeeTypeActionNodeID.Substring(m_REGULARPREFIX.Length, tradeFeeTypeActionNodeID.IndexOf("@") - m_REGULARPREFIX.Length));

							
							//This is NOT a mileStone but a regular Fee Type, so system load TradeFeeStandard page
							SaveStateValue("PROCESSSTATE", "Fees");
							IsMileStone = false;
							SaveStateValue("CurrentMode", "Add");
							SaveStateValue("CurrentPage", "TradeFeeStandard.aspx");
							res = OpenModalWindow(PagePath + "/TradeFeeStandard.aspx", 590,386, "Standard Fee Type");
                        }
                        // Tree Nodes with bold fonts
                        else if (tradeFeeTypeActionNodeID.EndsWith(m_ProcessStateNodeSuffix))
                        {
                            // Same layout as the other fee type adds: prefix, process state key,
                            // "*", license type key, "@". For prefix + "12*7@" + suffix, lpsKey is
                            // 12 and ltKey is 7. A missing separator or a non-numeric key throws
                            // into the catch below.
                            int lpsKey = int.Parse(tradeFeeTypeActionNodeID.Substring(m_REGULARPREFIX.Length, tradeFeeTypeActionNodeID.IndexOf("*") - m_REGULARPREFIX.Length));
                            int indexAfterAsterisk = tradeFeeTypeActionNodeID.IndexOf("*") + 1;
                            int ltKey = int.Parse(tradeFeeTypeActionNodeID.Substring(indexAfterAsterisk, tradeFeeTypeActionNodeID.IndexOf("@") - indexAfterAsterisk));

                            currentLicenseType.LicenseTypeKey = ltKey;

                            // Load Trade license Fee Type collection
                            currentLicenseType.FeeTypes.LicenseType = ltKey;
                            currentLicenseType.FeeTypes.AddOnProcessState = lpsKey;
                            res = currentLicenseType.FeeTypes.Load();

                            IFeeType regularFeeType = NewComponent("Welririx.CDR.TradeLicense.FeeType") as IFeeType;
                            CompList.RemoveByID(m_FeeType);
                            CompList.Add(regularFeeType, m_FeeType);
                            regularFeeType.Clear();
                            regularFeeType.AddOnProcessState.ProcessStateKey = lpsKey;
                            regularFeeType.LicenseType.LicenseTypeKey = ltKey;
                            regularFeeType.FeeTypeKey = 1;
                            regularFeeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.TRADELICENSE;

                            // The window opens only when the process state loads; otherwise the
                            // failed result is returned and the page state values are untouched.
                            res = regularFeeType.AddOnProcessState.LoadByKey();
                            if (res.IsSuccess)
                            {
                                //This is a mileStone, so system need to load TradeFeeStandard page
                                IsMileStone = true;  
								SaveStateValue("PROCESSSTATE", "Fees");
								SaveStateValue("CurrentMode", "Add");
								SaveStateValue("CurrentPage", "TradeFeeStandard.aspx");
								res = OpenModalWindow(PagePath + "/TradeFeeStandard.aspx", 590,386, "Standard Fee Type");
                            }
                        }
                    }
                }
            }
            catch (Exception x)
            {
                OpenErrorBox(x);
            }

            return res;
		}

        /// <summary>
		/// This method will add the selected fee type based on the tree selection node
		/// </summary>
		/// <returns>Result of the success or failure of the request.</returns>
		public Result OnAddAdditionalFeeType()
		{
            Result res = Result.Success;

            try
            {
                TreeSelectionState tss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;

                if (null != tss)
                {
                    string gridName = "gridFeeTypes";
                    string columnName = "gcProcess1";
                    string referencePrefix = m_ADDITIONALDEPOSITPREFIX;
                    bool isAddInit = false;

                    string tradeFeeTypeActionNodeID = "";
                    res = NodeTypeMatch(tss, gridName, columnName, referencePrefix, out isAddInit);

                    if (res.IsSuccess)
                    {
                        // Use the clicked node itself when NodeTypeMatch says so; otherwise use
                        // the node saved under "FeeTypeNode". With neither, error 21 is returned
                        // before anything changes.
                        if (isAddInit)
                        {
                            // Original intention, only work when user click record is Fee Type node
                            tradeFeeTypeActionNodeID = tss.ActionNodeId;
                        }
                        else if (GetStateValue("FeeTypeNode") != null)
                        {
                            // Find the Fee Type node from where the action initiated.
                            tradeFeeTypeActionNodeID = GetStateValue("FeeTypeNode").ToString();
                        }

                        // If the selected node is not valid stop the process and show an error message.
                        if (tradeFeeTypeActionNodeID.Length == 0)
                        {
                            // Invalid Tree Node Selection
                            res += new Result(21, ResultSeverity.Error, "Invalid Node Selection");
                            return res;
                        }

                        ILicenseType currentLicenseType =
                            CompList.GetByID(m_AppTypeCompId) as ILicenseType;

                        if (currentLicenseType == null)
                        {
                            currentLicenseType = NewComponent(LicenseTypeMoniker) as ILicenseType;
                            CompList.Add(currentLicenseType, m_AppTypeCompId);
                        }

                        SaveStateValue(m_FeeType, "Additional");

                        // Tree Nodes from LicenseType
                        if (tradeFeeTypeActionNodeID.EndsWith(m_LicenseTypeNodeSuffix))
                        {
                            IFeeType additionalFeeType = 
                                NewComponent("Welririx.CDR.TradeLicense.FeeType") as IFeeType ;

                            CompList.RemoveByID(m_FeeType);
                            CompList.Add(additionalFeeType, m_FeeType);
                           
                            // The license type key sits between the prefix and the first "@";
                            // prefix + "42@" + suffix gives 42. A missing "@" throws into the
                            // catch.
                            additionalFeeType.LicenseType.LicenseTypeKey = int.Parse(tradeFeeTypeActionNodeID.Substring(m_ADDITIONALDEPOSITPREFIX.Length, tradeFeeTypeActionNodeID.IndexOf("@") - m_ADDITIONALDEPOSITPREFIX.Length));

							
							//This is NOT a mileStone but a regular Fee Type, so system load TradeFeeAdditionalDeposit page
							SaveStateValue("PROCESSSTATE", "Fees");
							IsMileStone = false;
							SaveStateValue("CurrentMode", "Add");
							SaveStateValue("CurrentPage", "TradeFeeAdditionalDeposit.aspx");
							res = OpenModalWindow(PagePath + "/TradeFeeAdditionalDeposit.aspx",590, 406, "Additional Deposit Fee Type");
                        }
                        // Tree Nodes with bold fonts
                        else if (tradeFeeTypeActionNodeID.EndsWith(m_ProcessStateNodeSuffix))
                        {
                            // Same layout as the other fee type adds: prefix, process state key,
                            // "*", license type key, "@". For prefix + "12*7@" + suffix, lpsKey is
                            // 12 and ltKey is 7. A missing separator or a non-numeric key throws
                            // into the catch below.
                            int lpsKey = int.Parse(tradeFeeTypeActionNodeID.Substring(m_ADDITIONALDEPOSITPREFIX.Length, tradeFeeTypeActionNodeID.IndexOf("*") - m_ADDITIONALDEPOSITPREFIX.Length));
                            int indexAfterAsterisk = tradeFeeTypeActionNodeID.IndexOf("*") + 1;
                            int ltKey = int.Parse(tradeFeeTypeActionNodeID.Substring(indexAfterAsterisk, tradeFeeTypeActionNodeID.IndexOf("@") - indexAfterAsterisk));

                            currentLicenseType.LicenseTypeKey = ltKey;

                            // Load Trade license Fee Type collection
                            currentLicenseType.FeeTypes.LicenseType = ltKey;
                            currentLicenseType.FeeTypes.AddOnProcessState = lpsKey;
                            res = currentLicenseType.FeeTypes.Load();

                            IFeeType additionalFeeType = NewComponent("Welririx.CDR.TradeLicense.FeeType") as IFeeType;
                            CompList.RemoveByID(m_FeeType);
                            CompList.Add(additionalFeeType, m_FeeType);
                            additionalFeeType.Clear();
                            additionalFeeType.AddOnProcessState.ProcessStateKey = lpsKey;
                            additionalFeeType.LicenseType.LicenseTypeKey = ltKey;
                            additionalFeeType.FeeTypeKey = 1;
                            additionalFeeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.TRADELICENSE;
                            // The window opens only when the process state loads; otherwise the
                            // failed result is returned and the page state values are untouched.
                            res = additionalFeeType.AddOnProcessState.LoadByKey();
                            if (res.IsSuccess)
                            {
                                //This is a mileStone, so system need to load TradeFeeAdditionalDeposit page
                                IsMileStone = true;  
								SaveStateValue("PROCESSSTATE", "Fees");
								SaveStateValue("CurrentMode", "Add");
								SaveStateValue("CurrentPage", "TradeFeeAdditionalDeposit.aspx");
								res = OpenModalWindow(PagePath + "/TradeFeeAdditionalDeposit.aspx",590, 406, "Additional Deposit Fee Type");
                            }

                        }

                    }
                }
            }
            catch (Exception x)
            {
                OpenErrorBox(x);
            }

            return res;
		}

        /// <summary>
		/// This method will add the selected fee type based on the tree selection node
		/// </summary>
		/// <returns>Result of the success or failure of the request.</returns>
		public Result OnAddInitialFeeType()
		{
            Result res = Result.Success;

            try
            {
                TreeSelectionState tss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;

                if (null != tss)
                {
                    string gridName = "gridFeeTypes";
                    string columnName = "gcProcess1";
                    string referencePrefix = m_INITIALDEPOSITPREFIX;
                    bool isAddInit = false;

                    string tradeFeeTypeActionNodeID = "";
                    res = NodeTypeMatch(tss, gridName, columnName, referencePrefix, out isAddInit);

                    if (res.IsSuccess)
                    {
                        // Use the clicked node itself when NodeTypeMatch says so; otherwise use
                        // the node saved under "FeeTypeNode". With neither, error 21 is returned
                        // before anything changes.
                        if (isAddInit)
                        {
                            // Original intention, only work when user click record is Fee Type node
                            tradeFeeTypeActionNodeID = tss.ActionNodeId;
                        }
                        else if (GetStateValue("FeeTypeNode") != null)
                        {
                            // Find the Fee Type node from where the action initiated.
                            tradeFeeTypeActionNodeID = GetStateValue("FeeTypeNode").ToString();
                        }

                        // If the selected node is not valid stop the process and show an error message.
                        if (tradeFeeTypeActionNodeID.Length == 0)
                        {
                            // Invalid Tree Node Selection
                            res += new Result(21, ResultSeverity.Error, "Invalid Node Selection");
                            return res;
                        }

                        ILicenseType currentLicenseType =
                            CompList.GetByID(m_AppTypeCompId) as ILicenseType;

                        if (currentLicenseType == null)
                        {
                            currentLicenseType = NewComponent(LicenseTypeMoniker) as ILicenseType;
                            CompList.Add(currentLicenseType, m_AppTypeCompId);
                        }   
              
                        SaveStateValue(m_FeeType, "Initial");

                        // Tree Nodes from LicenseType
                        if (tradeFeeTypeActionNodeID.EndsWith(m_LicenseTypeNodeSuffix))
                        {
                            IFeeType initialFeeType = NewComponent("Welririx.CDR.TradeLicense.FeeType") as IFeeType;
                            CompList.RemoveByID(m_FeeType);
                            CompList.Add(initialFeeType, m_FeeType);

                            // The license type key sits between the prefix and the first "@";
                            // prefix + "42@" + suffix gives 42. A missing "@" throws into the
                            // catch.
                            initialFeeType.LicenseType.LicenseTypeKey = int.Parse(tradeFeeTypeActionNodeID.Substring(m_INITIALDEPOSITPREFIX.Length, tradeFeeTypeActionNodeID.IndexOf("@") - m_INITIALDEPOSITPREFIX.Length));

							
							//This is NOT a mileStone but a regular Fee Type, so system load TradeFeeInitialDeposit page
							SaveStateValue("PROCESSSTATE", "Fees");
							IsMileStone = false;
							SaveStateValue("CurrentMode", "Add");
							SaveStateValue("CurrentPage", "TradeFeeInitialDeposit.aspx");
							res = OpenModalWindow(PagePath + "/TradeFeeInitialDeposit.aspx",590, 436, "Initial Deposit Fee Type");
                        }
                        // Tree Nodes with bold fonts
                        else if (tradeFeeTypeActionNodeID.EndsWith(m_ProcessStateNodeSuffix))
                        {
                            // Same layout as the other fee type adds: prefix, process state key,
                            // "*", license type key, "@". For prefix + "12*7@" + suffix, lpsKey is
                            // 12 and ltKey is 7. A missing separator or a non-numeric key throws
                            // into the catch below.
                            int lpsKey = int.Parse(tradeFeeTypeActionNodeID.Substring(m_INITIALDEPOSITPREFIX.Length, tradeFeeTypeActionNodeID.IndexOf("*") - m_INITIALDEPOSITPREFIX.Length));
                            int indexAfterAsterisk = tradeFeeTypeActionNodeID.IndexOf("*") + 1;
                            int ltKey = int.Parse(tradeFeeTypeActionNodeID.Substring(indexAfterAsterisk, tradeFeeTypeActionNodeID.IndexOf("@") - indexAfterAsterisk));

                            currentLicenseType.LicenseTypeKey = ltKey;

                            // Load Trade license Fee Type collection
                            currentLicenseType.FeeTypes.LicenseType            = ltKey;
                            currentLicenseType.FeeTypes.AddOnProcessState      = lpsKey;
                           
                            res = currentLicenseType.FeeTypes.Load();

                            IFeeType initialFeeType = NewComponent("Welririx.CDR.TradeLicense.FeeType") as IFeeType;
                            CompList.RemoveByID(m_FeeType);
                            CompList.Add(initialFeeType, m_FeeType);
                            initialFeeType.Clear();
                            initialFeeType.AddOnProcessState.ProcessStateKey = lpsKey;
                            initialFeeType.LicenseType.LicenseTypeKey = ltKey;
                            initialFeeType.FeeTypeKey = 1;
                            initialFeeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.TRADELICENSE;
                            // The window opens only when the process state loads; otherwise the
                            // failed result is returned and the page state values are untouched.
                            res = initialFeeType.AddOnProcessState.LoadByKey();

                            if(res.IsSuccess)
                            {
                                //This is a mileStone, so system need to load TradeFeeInitialDeposit page
                                IsMileStone = true;
								SaveStateValue("PROCESSSTATE", "Fees");
								SaveStateValue("CurrentMode", "Add");
								SaveStateValue("CurrentPage", "TradeFeeInitialDeposit.aspx");
								res = OpenModalWindow(PagePath + "/TradeFeeInitialDeposit.aspx",590, 436, "Initial Deposit Fee Type");
                            }
                        }

                    }
                }
            }
            catch (Exception x)
            {
                OpenErrorBox(x);
            }

            return res;
		}

        /// <summary>
        /// This method is to handle the scenario add Process state popup window
        /// </summary>
        public Result OnProcessStateInitialFeePopup()
        {
            Result res = Result.Success;
            object[] popupArgs = new object[2];
            //Reset the FILTERDATA indicator to other criterias
            popupArgs[0] = true;
            //Add context of the state and milestone flag for process state search popup applet
            ILicenseType lt = CompList.GetByID(m_AppTypeCompId) as ILicenseType;
            // popupArgs[1] stays null when no license type is registered. A license type that is
            // not yet loaded is loaded first so its key is read after the load.
            if (lt != null)
            {
                if (!lt.IsLoaded)
                {
                    lt.LoadByKey();
                }                
                popupArgs[1] = lt.LicenseTypeKey;
            }
            // The session source must be set before the child applet opens, because the close
            // handler reads it.
            VContext.Session[this.SessionPopupSource] = VContext.SourceID;
            res = CallChildApplet("Welririx.CDR.TradeLicense.TradeProcessStatePopupApplet", new Welririx.UI.Web.Events.EventDelegate(FeeInitialMileStonePopupClose), popupArgs);
            return res;
        }
	}
}
