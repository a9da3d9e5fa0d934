/*
 * Handles tree-node expansion, detail-grid loading, inspection and review type validation, and
 * lookup popups for the trade license process manager applet. PopulateChildNodes picks a loader
 * from the shape of the node ID. The detail loaders fill a collection registered in CompList and
 * then swap the "uccTypes" view to a page that shows it. Each popup opener passes a close delegate
 * to CallChildApplet; the matching close handler takes the GridState or key string the popup sends
 * back. It writes that selection into a UI control or into components already held in CompList
 * under m_AppTypeCompId and m_BillTypeCompId.
 */
using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using CDRCommonApplet;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// Summary description for TradeProcessManagerApplet.
	/// </summary>
	public partial class TradeProcessManagerApplet : CDRProcessManagerAppletBase
	{

		#region Status Codes
		/// <summary>
		/// Numeric codes passed to the Result constructor, such as NULLComplist when the license
		/// type cannot be found in CompList and NULLMemoryReference when a new component could not
		/// be created.
		/// </summary>
		public struct AppletResultCodes
		{
            public static Int64 FAILEDLicenseTypeCloning = 1;
			public static Int64 NOTFOUNDTreeState = 2;
			public static Int64 NULLMemoryReference = 3;
			public static Int64 NULLComplist = 4;
		}
		#endregion

		#region LicensePageMode & LicenseCurrentPage Enums
		private enum LicensePageMode
		{
			Add,
			Update,
			Delete
		}

		private enum LicenseCurrentPage
		{
			LicenseTree,
			LicenseType,
			Category
		}

		private enum DetailsParentNodeType
		{
			LicenseTypeNode,
			ProcessStateNode
		}
		#endregion

        /// <summary>
        /// Close callback for the initial milestone popup: it writes the popup's selected key into
        /// the control whose ID was stored in session under SessionPopupSource when the popup was
        /// opened.
        /// </summary>
        public Result FeeInitialMileStonePopupClose(params object[] info)
        {
            // The handler does nothing unless both a GridState and the stored control ID are
            // present, so a close with no pending source returns Success without touching any
            // control.
            if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
            {
                string strControlToSelect = (string)VContext.Session[SessionPopupSource];
                // The session entry is removed before any value is written, so each opened popup
                // can fill its source control at most once.
                VContext.Session.Remove(SessionPopupSource);

                GridState state = info[0] as GridState;
                if (state != null && state.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow row in state.SelectedRows)
                    {
                        foreach (GridState.GridCell cell in row.Cells)
                        {
                            if (cell.Column.ID != null && cell.Column.Bind.CompareTo("ApplicationProcessState.ProcessStateKey") == 0)
                            {
                                int nKey = int.Parse(cell.Value.ToString());
                                if (nKey > 1)
                                {
                                    // not initial state
                                    break;
                                }
                            }
                        }
                    }
                }
                // The value written is the grid's SelectedKey, converted to a string, and the
                // Result from SetControlValue is returned as is.
                if (state.SelectedKey != null)
                {
                    return SetControlValue(strControlToSelect, Converter.CastToString(state.SelectedKey));
                }
            }
            return Result.Success;
        }

#region Event Interface - Applet
		/// Function:	PopulateChildNodes
		/// Returns:	Result object
		/// Parameters:	strNodeId - the Id of the node for which the child nodes needs to be populated
		/// Description:Generic method to populate the child nodes for a given node.
		///				When tree control expands a parent node, this function is called. It in turn can
		///				call other required function to populate the child nodes based on the node ID for the
		///				parent node.
		private Result PopulateChildNodes(string strNodeId)
		{
			// Stays Success when no branch matches, and when the GRP_ branch runs, because that
			// branch does not assign a result.
			Result oResult = Result.Success;
			try
			{
				// The checks run in order and the first match wins: an ID ending in "@PS" goes to
				// process states even if it also starts with "AF_" or "PS@". An ID such as
				// "PS@7@AT" fails the first three tests and is handled as a license type node, not
				// by the "PS@" branch.
				if (strNodeId == m_ProcessState_ID || strNodeId.EndsWith("@PS"))
				{
					oResult = PopulateProcessStates(strNodeId);
				}
				else if (strNodeId.StartsWith("AF_") || strNodeId == m_FEESCHEDULES_ID)
				{
					oResult = GetFeeScheduleChildNodes(strNodeId);
				}
				else if (strNodeId.StartsWith("GRP_"))
				{
					PopulateCodeViolationGroup(strNodeId);
				}
				else if (strNodeId == m_APPLICATIONTYPES_ID || strNodeId.EndsWith("@AT"))
				{
					oResult = GetLicenseTypesChildNodes(strNodeId);
				}
                else if (strNodeId.StartsWith("PS@"))
                {
                    oResult = PopulateProcessStateNode(strNodeId);
                    if (oResult.IsSuccess)
                    {
                        // The types grid is swapped in only after the process state node has
                        // populated successfully.
                        SwapView("uccTypes", PagePath + @"/TradeLicenseTypesGrid.ascx");
                    }
                }
			}
			catch (Exception e)
			{
				// Any exception is shown in an error box, and whatever oResult held at that point
				// is returned, which is Success unless a loader had already returned a failure.
				OpenErrorBox(e);
			}
			return oResult;
		}
#endregion

		#region Add Popup Menu functions
		/// <summary>
		/// Builds one menu command from display text and a rule ID, and tags it with a view access
		/// ID before appending it to the caller's collection. A failure is shown in an error box
		/// rather than thrown, so the caller's collection is simply left without that command.
		/// </summary>
		private void AddPopupMenuCommand(ref MenuCommandCollection commands, string sDisplayText, string sRule, int nViewAccessId)
		{
			try
			{
				MenuCommand cmd = new MenuCommand(sDisplayText, sRule);
				cmd.ViewAccessId = nViewAccessId;
				commands.Add(cmd);
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
		}
		#endregion

		#region Validation Functions
		/// <summary>
		/// Checks the code typed for an inspection type against the given license type. On success
		/// it replaces the caller's object through the ref parameter with a fully loaded one. A
		/// null object or an empty code skips every check and returns Success.
		/// </summary>
		private Result ValidateInspectionType(ref IInspectionType oInspectionType, ILicenseType oApType, bool bDisplayMessage, string sMsgID)
		{
			Result oResult = Result.Success;
			if (oInspectionType != null)
			{
				if (oInspectionType.Code.Length > 0)
				{
					// A fresh component carries only the code and license type into validation, so
					// the caller's object is not changed by the check itself.
					IInspectionType oClone = (IInspectionType)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.InspectionType", null, CurrentUser);
					if (oClone != null)
					{
						oClone.Code = oInspectionType.Code;
						oClone.LicenseType = oApType;
						oResult = oClone.ValidateInspectionType();
						// On failure or no data the ref argument is left as the caller passed it;
						// the message is shown only when bDisplayMessage is set.
						if (oResult.HasFailed || oResult.IsNoDataFound)
						{
							if (bDisplayMessage)
							{
								this.SetValidationMessage(sMsgID, "Invalid value for Inspection Type");
							}
						}
						else
						{
							// A key above 1 means the caller's object already refers to a stored
							// record; it is kept only if code and description both match that
							// record case-insensitively. For example, key 5 with code "abc"
							// against a stored "ABC" and the same description gives back the
							// stored record. If either differs, the validated clone is loaded
							// instead.
							if (oInspectionType.InspectionTypeKey > 1)
							{
								IInspectionType oData = (IInspectionType)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.InspectionType", null, CurrentUser);
								if (oData != null)
								{
									oData.InspectionTypeKey = oInspectionType.InspectionTypeKey;
									oData.LoadByKey();
									if (oInspectionType.Code.ToUpper().Equals(oData.Code.ToUpper())
										&& oInspectionType.Description.ToUpper().Equals(oData.Description.ToUpper()))
									{
										oInspectionType = oData;
									}
									else
									{
										oClone.LoadByKey();
										oInspectionType = oClone;
									}
								}
							}
							else
							{
								// With no stored key, the clone that passed validation is loaded
								// by key and handed back. The LoadByKey results are not added to
								// the returned Result.
								oClone.LoadByKey();
								oInspectionType = oClone;
							}
						}
					}
				}

			}
			return oResult;
		}

		/// <summary>
		/// Same flow as ValidateInspectionType, applied to review types: validate a clone by code
		/// and license type, then return through the ref parameter either the matching stored
		/// record or the loaded clone.
		/// </summary>
		private Result ValidateReviewType(ref IReviewType oReviewType, ILicenseType oApType, bool bDisplayMessage, string sMsgID)
		{
			Result oResult = Result.Success;
			if (oReviewType != null)
			{
				if (oReviewType.Code.Length > 0)
				{
					IReviewType oClone = (IReviewType)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ReviewType", null, CurrentUser);
					if (oClone != null)
					{
						oClone.Code = oReviewType.Code;
						oClone.LicenseType = oApType;
						oResult = oClone.ValidateReviewType();
						if (oResult.HasFailed || oResult.IsNoDataFound)
						{
							if (bDisplayMessage)
							{
								this.SetValidationMessage(sMsgID, "Invalid value for Review Type");
							}
						}
						else
						{
							// As for inspection types, the stored record is kept only when both
							// code and description match it ignoring case; otherwise the validated
							// clone replaces it.
							if (oReviewType.ReviewTypeKey > 1)
							{
								IReviewType oData = (IReviewType)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ReviewType", null, CurrentUser);
								if (oData != null)
								{
									oData.ReviewTypeKey = oReviewType.ReviewTypeKey;
									oData.LoadByKey();
									if (oReviewType.Code.ToUpper().Equals(oData.Code.ToUpper())
										&& oReviewType.Description.ToUpper().Equals(oData.Description.ToUpper()))
									{
										oReviewType = oData;
									}
									else
									{
										oClone.LoadByKey();
										oReviewType = oClone;
									}
								}
							}
							else
							{
								oClone.LoadByKey();
								oReviewType = oClone;
							}
						}
					}
				}

			}
			return oResult;
		}
		#endregion

		#region LicenseType Handling
        /// <summary>
        /// Collects every review detail type of a license type node or a process state node into
        /// one collection registered in CompList, then shows it in the "uccTypes" view. bHandled is
        /// set to true before any work, so it stays true even if the node matches neither suffix or
        /// an exception is caught.
        /// </summary>
        private void LoadReviewDetailsGrid( string nodeID, out bool bHandled )
		{
			bHandled = true;
			try
			{
				IReviewDetailTypeCollection oTmpReviewDetailCollection = null;
				// The suffix picks the owner: the license type suffix loads a license type, and
				// the process state suffix loads a process state.
				if (nodeID.EndsWith(m_LicenseTypeNodeSuffix))
				{
					// The local variable has just been set to null, so a new collection is always
					// created and added to CompList on each call.
					if (oTmpReviewDetailCollection == null)
					{
						oTmpReviewDetailCollection = (IReviewDetailTypeCollection)this.NewComponent(ReviewDetailTypeCollectionMoniker);
						if(oTmpReviewDetailCollection != null)
							CompList.Add(oTmpReviewDetailCollection, m_REVIEWDETAILTYPECOLLECTION_ID);
					}

					oTmpReviewDetailCollection.Clear();

					
					// The key is the text between the prefix and the suffix. For example, with a
					// 4-character prefix, a 3-character suffix and an 11-character ID, the 4
					// characters starting at index 4 are parsed. A non-numeric key throws, and the
					// catch below shows it in an error box.
					int nKey = int.Parse(nodeID.Substring(m_ReviewDetailsNodePrefix.Length, nodeID.Length - m_ReviewDetailsNodePrefix.Length - m_LicenseTypeNodeSuffix.Length)); 
					ILicenseType oApplicationType = (ILicenseType)this.NewComponent(LicenseTypeMoniker);
					oApplicationType.PrimaryKey = nKey;
					oApplicationType.LoadByKey();
					// Detail types from all review types are added into one list, in the order the
					// review types are returned.
					foreach (IReviewType oReviewType in oApplicationType.ReviewTypes)
					{
						foreach (IReviewDetailType oReviewDetailType in oReviewType.ReviewDetailTypes)
						{
							oTmpReviewDetailCollection.Add(oReviewDetailType);
						}
					}
					
					CmdSwapView oCmdSwapView;
					SwapView("uccTypes", PagePath + ReviewDetailsATPage, out oCmdSwapView);
				}
				else if (nodeID.EndsWith(m_ProcessStateNodeSuffix))
				{
					// The details group display text is saved as PROCESSSTATE before the process
					// state page is shown; the license type branch does not save it.
					SaveStateValue ("PROCESSSTATE", m_DetailsGroupNodeDisplayText);
					if (oTmpReviewDetailCollection == null)
					{
						oTmpReviewDetailCollection = (IReviewDetailTypeCollection)this.NewComponent(ReviewDetailTypeCollectionMoniker);
						if(oTmpReviewDetailCollection != null)
							CompList.Add(oTmpReviewDetailCollection, m_REVIEWDETAILTYPECOLLECTION_ID);
					}

					oTmpReviewDetailCollection.Clear();

					
					int nKey = int.Parse(nodeID.Substring(m_ReviewDetailsNodePrefix.Length, nodeID.Length - m_ReviewDetailsNodePrefix.Length - m_ProcessStateNodeSuffix.Length));
					ILicenseProcessState oApplicationProcessState = (ILicenseProcessState)this.NewComponent(ProcessStateMoniker);
					oApplicationProcessState.PrimaryKey = nKey;
					oApplicationProcessState.LoadByKey();
					foreach (IReviewType oReviewType in oApplicationProcessState.ReviewTypes)
					{
						foreach (IReviewDetailType oReviewDetailType in oReviewType.ReviewDetailTypes)
						{
							oTmpReviewDetailCollection.Add(oReviewDetailType);
						}
					}

					CmdSwapView oCmdSwapView;
					SwapView("uccTypes", PagePath + ReviewDetailsPSPage, out oCmdSwapView);
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
		}

		/// <summary>
		/// Mirrors LoadReviewDetailsGrid for inspections. It fills a collection registered under
		/// m_INSPECTIONDETAILTYPECOLLECTION_ID from each TradeInspectionTypes entry and its
		/// InspectionDetailTypes. It uses the inspection prefix to cut out the key.
		/// </summary>
		private void LoadInspectionDetailsGrid( string nodeID, out bool bHandled )
		{
			bHandled = true;
			try
			{
				IInspectionDetailTypeCollection oTmpInspectionDetailCollection = null;
				if (nodeID.EndsWith(m_LicenseTypeNodeSuffix))
				{
					if (oTmpInspectionDetailCollection == null)
					{
						oTmpInspectionDetailCollection = (IInspectionDetailTypeCollection)this.NewComponent(InspectionDetailTypeCollectionMoniker);
						if (oTmpInspectionDetailCollection != null)
							CompList.Add(oTmpInspectionDetailCollection, m_INSPECTIONDETAILTYPECOLLECTION_ID);
					}

					oTmpInspectionDetailCollection.Clear();

					
					// The key sits between m_InspectionDetailsNodePrefix and the license type
					// suffix, and is parsed the same way as in the review loader.
					int nKey = int.Parse(nodeID.Substring(m_InspectionDetailsNodePrefix.Length, nodeID.Length - m_InspectionDetailsNodePrefix.Length - m_LicenseTypeNodeSuffix.Length));
					ILicenseType oApplicationType = (ILicenseType)this.NewComponent(LicenseTypeMoniker);
					oApplicationType.PrimaryKey = nKey;
					oApplicationType.LoadByKey();
					foreach (IInspectionType oInspectionType in oApplicationType.TradeInspectionTypes)
					{
						foreach (IInspectionDetailType oInspectionDetailType in oInspectionType.InspectionDetailTypes)
						{
							oTmpInspectionDetailCollection.Add(oInspectionDetailType);
						}
					}
					
					CmdSwapView oCmdSwapView;
					SwapView("uccTypes", PagePath + InspectionDetailsATPage, out oCmdSwapView);
				}
				else if (nodeID.EndsWith(m_ProcessStateNodeSuffix))
				{
					// As in the review loader, only the process state branch saves the
					// PROCESSSTATE value before swapping views.
					SaveStateValue ("PROCESSSTATE", m_DetailsGroupNodeDisplayText);
					if (oTmpInspectionDetailCollection == null)
					{
						oTmpInspectionDetailCollection = (IInspectionDetailTypeCollection)this.NewComponent(InspectionDetailTypeCollectionMoniker);
						if (oTmpInspectionDetailCollection != null)
							CompList.Add(oTmpInspectionDetailCollection, m_INSPECTIONDETAILTYPECOLLECTION_ID);
					}

					oTmpInspectionDetailCollection.Clear();

					
					int nKey = int.Parse(nodeID.Substring(m_InspectionDetailsNodePrefix.Length, nodeID.Length - m_InspectionDetailsNodePrefix.Length - m_ProcessStateNodeSuffix.Length));
					ILicenseProcessState oApplicationProcessState = (ILicenseProcessState)this.NewComponent(ProcessStateMoniker);
					oApplicationProcessState.PrimaryKey = nKey;
					oApplicationProcessState.LoadByKey();
					foreach (IInspectionType oInspectionType in oApplicationProcessState.TradeInspectionTypes)
					{
						foreach (IInspectionDetailType oInspectionDetailType in oInspectionType.InspectionDetailTypes)
						{
							oTmpInspectionDetailCollection.Add(oInspectionDetailType);
						}
					}

					CmdSwapView oCmdSwapView;
					SwapView("uccTypes", PagePath + InspectionDetailsPSPage, out oCmdSwapView);
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
		}

		#endregion

        #region Popup Functions
        /// OnClick event handler for PRE_PenaltyCode uiCtrl
        public Result OnPenaltyCodePopupOpen()
        {
            Result oResult = Result.Success;
            // The current value of the code control is passed to the popup as its only argument;
            // OnPenaltyCodePopupClose receives the result.
            oResult += CallChildApplet(m_PenaltyAssessmentCode_POPUPApplet, new EventDelegate(OnPenaltyCodePopupClose), new object[] { Converter.CastToString(GetControlValueContaining(m_CODEControl)) });
            return oResult;
        }


        /// Function: OnPenaltyCodePopupClose
        /// Param:	val[0] - GridState object passed back by the PenaltyAssessmentCodePopup applet.
        /// Purpose:Callback function to be passed to the popup applet to be called on popup close
        public Result OnPenaltyCodePopupClose(params object[] p_objGridState)
        {
            Result oResult = Result.Success;
            if (p_objGridState != null && p_objGridState.Length > 0)
            {
                // The first argument is cast directly, so anything other than a GridState throws
                // an InvalidCastException here instead of being skipped.
                GridState InputState = (GridState)p_objGridState[0];
                if (InputState.SelectedRows.Count > 0)
                {
                    // Only the first selected row is used; its "PenaltyCode.Code" cell is written
                    // back into the code control.
                    SetControlValueContaining(m_CODEControl, Converter.CastToString(InputState.SelectedRows[0].Cells["PenaltyCode.Code"].Value));
                }
            }
            return oResult;
        }

        /// OnClick event handler for BillType uiCtrl
        public Result OnBillTypePopup()
        {
            Result oRes = Result.Success;
            // Opens the bill type lookup with a single true argument; selection comes back through
            // OnBillTypePopupClose.
            oRes = CallChildApplet("Welririx.CDR.BillTypePopupApplet", new EventDelegate(OnBillTypePopupClose), new object[] { true });
            return oRes;
        }
        /// <summary>
        /// Applies a picked bill type to the license type held in CompList: it loads the bill type
        /// component by key and sets the license type's BillTypeKey.
        /// </summary>
        public Result OnBillTypePopupClose(params object[] val)
        {
            Result oRes = Result.Success;
            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState state = val[0] as GridState;
                if (state != null && state.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow row in state.SelectedRows)
                    {
                        foreach (GridState.GridCell cell in row.Cells)
                        {
                            // Only cells bound to "BillType.BillTypeKey" are read. Keys of 1 or
                            // less are ignored, and if several rows qualify, the last one
                            // processed wins.
                            if (cell.Column.ID != null && cell.Column.Bind.CompareTo("BillType.BillTypeKey") == 0)
                            {
                                int nKey = int.Parse(cell.Value.ToString());
                                if (nKey > 1)
                                {
                                    ILicenseType oApplicationType = (ILicenseType)CompList.GetByID(m_AppTypeCompId);
                                    Welririx.Billing.IBillType oBillType = (Welririx.Billing.IBillType)CompList.GetByID(m_BillTypeCompId);
                                    // When the license type is missing from CompList, the
                                    // selection is dropped without an error result.
                                    if (oApplicationType != null)
                                    {
                                        oBillType.BillTypeKey = nKey;
                                        oBillType.LoadByKey();
                                        oApplicationType.BillTypeKey = nKey;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return oRes;
        }

		/// <summary>
		/// OnClick event handler for Category uiCtrl
		/// </summary>
		public Result OnCategoryPopup()
		{
			Result oRes = Result.Success;
			// The category lookup hands back a key string rather than a GridState;
			// OnCategoryPopupClose handles it.
			oRes += CallChildApplet("Welririx.CDR.TradeLicense.CategoryLookupApplet", new EventDelegate(OnCategoryPopupClose), new object[] {true});
			return oRes;
		}

		/// <summary>
		/// Function to collect info passed back from Category popup applet
		/// </summary>
		public Result OnCategoryPopupClose(params object[] val)
		{
			Result oRes = Result.Success;
			// Any argument that is not a non-empty string is ignored and Success is returned.
			if (val != null && val.Length > 0 && val[0] is string)
			{
				// Get the primary key selected from the popup grid
				string strLicenseTypeCategoryKey = val[0] as string;
				if (strLicenseTypeCategoryKey != null && strLicenseTypeCategoryKey.Length > 0)
				{
					// If the Primary Key is Root, do not query the database 
					if (strLicenseTypeCategoryKey.Equals(m_ROOT_ID))
					{
						ILicenseType oApplicationType = (ILicenseType)CompList.GetByID(m_AppTypeCompId);
						if (oApplicationType != null)
						{
							oApplicationType.LicenseTypeCategory.CategoryName = NullDefault.StringDefault;
							oApplicationType.LicenseTypeCategory.LicenseTypeCategoryKey = m_RootKey;
						}
						else
						{
							return new Result(AppletResultCodes.NULLComplist, ResultSeverity.Error, "Not able to retrive an LicenseType object from a complist in function OnCategoryPopupClose()");
						}

					}
					else // Query the database
					{
						
						ILicenseTypeCategory oLicenseTypeCategory = (ILicenseTypeCategory)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.LicenseTypeCategory", null, CurrentUser);
						if (oLicenseTypeCategory != null)
						{
							// A non-numeric key makes int.Parse throw here; this method has no
							// catch.
							oLicenseTypeCategory.LicenseTypeCategoryKey = int.Parse(strLicenseTypeCategoryKey);
							oRes += oLicenseTypeCategory.LoadByKey();
							// The license type is changed only when the category loads and data is
							// found. A no-data result leaves it unchanged, and that accumulated
							// result is returned.
							if (oRes.IsSuccess && !oRes.IsNoDataFound)
							{
								ILicenseType oApplicationType = (ILicenseType)CompList.GetByID(m_AppTypeCompId);
								if (oApplicationType != null)
								{
									oApplicationType.LicenseTypeCategory.CategoryName = oLicenseTypeCategory.CategoryName;
									oApplicationType.LicenseTypeCategory.LicenseTypeCategoryKey = oLicenseTypeCategory.LicenseTypeCategoryKey;
								}
								else
								{
									return new Result(AppletResultCodes.NULLComplist, ResultSeverity.Error, "Not able to retrive an LicenseType object from a complist in function OnCategoryPopupClose()");
								}
							}
						}
						else
						{
							return new Result(AppletResultCodes.NULLMemoryReference, ResultSeverity.Error, "Not able to create a new object of LicenseTypeCategory in function OnCategoryPopupClose()");
						}
					
					}
				}
			}

			return oRes;
		}
		#endregion
	}
}
