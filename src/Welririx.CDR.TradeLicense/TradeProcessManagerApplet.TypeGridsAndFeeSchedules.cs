/*
 * Routes a selection in the process manager tree to the matching type grid. LoadLicenseTypes reads
 * the acted-on node id from the tree state and branches on its prefix. In each branch it reuses or
 * creates a collection component held in CompList, loads it for the license type key parsed from
 * the id, and swaps the "uccTypes" area to the grid control for that category. The fee formula
 * popups store the requesting control id in session before opening a child applet, and their close
 * callbacks read and remove that id to decide which control and formula handler key to update. Fee
 * group helpers build tree node and context menu commands. OnDeleteFeeType deletes a fee type
 * after an in-use check, then tidies the cached license type and the matching access group.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Web.UI;
using System.Data;

using Welririx.Core;
using Welririx.UI;
using Welririx.Core.Business;

namespace Welririx.CDR.TradeLicense
{
	public partial class TradeProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
	{
		/// <summary>
		/// Load the License Types.
		/// Return true if the license type was selected and not the
		/// root node.
		/// </summary>
		public bool LoadLicenseTypes(string nodeID)
		{
			// The result stays false when the tree has no state, for the root node, for LCAT_
			// nodes and for unrecognized prefixes. Each handled category sets it true, even when
			// its component could not be created. For CSCAT_ nodes, LoadConstraintsGrid sets it
			// through an out argument and receives the nodeID parameter rather than the tree's
			// node id.
			bool bTypeLoaded = false;

			try
			{
				// The branches below parse the tree state's ActionNodeId, not the nodeID
				// parameter.
				Welririx.UI.Web.Controls.TreeSelectionState state = GetControlValue(m_PROCESSMANAGER_TREE_ID) as Welririx.UI.Web.Controls.TreeSelectionState;
				if (state == null)
					return bTypeLoaded;

				// A null action node id stands for the root application type, which the final else
				// handles by showing the license types grid.
				string nodeId = state.ActionNodeId;
				Welririx.UI.Web.Controls.CmdSwapView swapCommand;

				if (nodeId != null)
				{
					// Fetched once and shared by all branches, each of which writes the parsed
					// license type key into it.
					ILicenseType tradeLicenseType = (ILicenseType)CompList.GetByID(m_AppTypeCompId);

					// LCAT_ nodes do nothing here, so the method returns false for them.
					if (nodeId.StartsWith("LCAT_"))
					{
					}
					else if (nodeId.StartsWith("ICAT_"))
					{
						// Each collection branch follows the same pattern. If a cached component
						// exists, it is cleared and reused; otherwise a new one is created through
						// the server application and registered under its component id.
						IInspectionTypeCollection inspTypeColl = (IInspectionTypeCollection)CompList.GetByID(m_InspTypeCollCompId);

						if (inspTypeColl != null)
						{
							inspTypeColl.Clear();
						}
						else
						{
							inspTypeColl = (IInspectionTypeCollection)ServerApplication.NewComponent(
								"Welririx.CDR.TradeLicense.InspectionTypeCollection", null, CurrentUser);
							CompList.Add(inspTypeColl, m_InspTypeCollCompId);
						}

						// The second null check covers a failed NewComponent, in which case a
						// message box is shown instead of the grid.
						if (inspTypeColl != null)
						{
							// Records the kind of grid now open under the PROCESSSTATE state key.
							SaveStateValue("PROCESSSTATE", "Inspections");

							// The key lies between the five-character prefix and the last "@AT".
							// For example, "ICAT_42@AT" gives Substring(5, 7 - 5) = "42". Without
							// "@AT" the length goes negative and Substring throws, which ends in
							// the catch below.
							int licenseType = int.Parse(nodeId.Substring(5, nodeId.LastIndexOf("@AT") - 5));
							inspTypeColl.LicenseType = licenseType;
							tradeLicenseType.LicenseTypeKey = licenseType;
							inspTypeColl.Load();

							SwapView("uccTypes", PagePath + "/TradeInspectionTypesGridAddOn.ascx", out swapCommand);
						}
						else
						{
							OpenMessageBox("Failed to create InspectionTypeCollection component.");
						}

						bTypeLoaded = true;
					}
					else if (nodeId.StartsWith("PCAT_"))
					{
						IReviewTypeCollection reviewTypeColl = (IReviewTypeCollection)CompList.GetByID(m_ReviewTypeCollCompId);

						if (reviewTypeColl != null)
						{
							reviewTypeColl.Clear();
						}
						else
						{
							reviewTypeColl = (IReviewTypeCollection)ServerApplication.NewComponent(
								"Welririx.CDR.TradeLicense.ReviewTypeCollection", null, CurrentUser);
							CompList.Add(reviewTypeColl, m_ReviewTypeCollCompId);
						}

						if (reviewTypeColl != null)
						{
							SaveStateValue("PROCESSSTATE", "Reviews");

							int licenseType = int.Parse(nodeId.Substring(5, nodeId.LastIndexOf("@AT") - 5));
							reviewTypeColl.LicenseType = licenseType;
							tradeLicenseType.LicenseTypeKey = licenseType;

							reviewTypeColl.Load();
							CompList.Add(reviewTypeColl, m_ReviewTypeCollCompId);
							SwapView("uccTypes", PagePath + "/TradeReviewTypesGridAddOn.ascx", out swapCommand);

						}
						else
						{
							OpenMessageBox("Failed to create ReviewTypeCollection component.");
						}

						bTypeLoaded = true;
					}
					else if (nodeId.StartsWith("CCAT_"))
					{
						IConditionTypeCollection conditionTypeColl = (IConditionTypeCollection)CompList.GetByID(m_ConditionTypeCollCompId);

						if (conditionTypeColl != null)
						{
							conditionTypeColl.Clear();
						}
						else
						{
							conditionTypeColl = (IConditionTypeCollection)ServerApplication.NewComponent(
								"Welririx.CDR.TradeLicense.ConditionTypeCollection", null, CurrentUser);
							CompList.Add(conditionTypeColl, m_ConditionTypeCollCompId);
						}

						if (conditionTypeColl != null)
						{
							SaveStateValue("PROCESSSTATE", "Conditions");

							int licenseType = int.Parse(nodeId.Substring(5, nodeId.LastIndexOf("@AT") - 5));
							conditionTypeColl.LicenseType = licenseType;
							tradeLicenseType.LicenseTypeKey = licenseType;
							conditionTypeColl.Load();

							CompList.Add(conditionTypeColl, m_ConditionTypeCollCompId);
							SwapView("uccTypes", PagePath + "/TradeConditionTypesGridAddOn.ascx", out swapCommand);
						}
						else
						{
							OpenMessageBox("Failed to create ConditionTypeCollection component.");
						}

						bTypeLoaded = true;
					}
					else if (nodeId.StartsWith("PF_"))
					{
						// Process fee nodes carry two keys. For "PF_7*42@x", the process state is
						// the text between the prefix and "*" (7), and the license type is the
						// text between "*" and the first "@" (42).
						int nProcessStateKey = int.Parse(nodeId.Substring(3, nodeId.IndexOf("*") - 3));
						int nKeyStart = nodeId.IndexOf("*") + 1;
						int nLicenseTypeKey = int.Parse(nodeId.Substring(nKeyStart, nodeId.IndexOf("@") - nKeyStart));
						tradeLicenseType.LicenseTypeKey = nLicenseTypeKey;
						// Unlike the collection branches, this one loads the license type itself,
						// so that its FeeTypes can be filtered by process state and then loaded.
						tradeLicenseType.Load();
						tradeLicenseType.FeeTypes.AddOnProcessState = nProcessStateKey;
						tradeLicenseType.FeeTypes.Load();
						SwapView("uccTypes", PagePath + "/TradeFeeTypesGrid.ascx", out swapCommand);
						bTypeLoaded = true;
					}
					else if (nodeId.StartsWith("AF_"))
					{
						// The shared license type is cleared before reload. Here the key ends at
						// the first "@", so "AF_42@x" gives 42.
						tradeLicenseType.Clear();
						tradeLicenseType.LicenseTypeKey = int.Parse(state.ActionNodeId.Substring(3, state.ActionNodeId.IndexOf("@") - 3));
						tradeLicenseType.Load();
						SwapView("uccTypes", PagePath + "/TradeFeeTypesGridAddOn.ascx", out swapCommand);
						bTypeLoaded = true;
					}

					else if (nodeId.StartsWith("CSAT_"))
					{
						// Both the loaded license type and its StatusCodes collection are
						// registered, so the status codes grid can reach them by id.
						tradeLicenseType.Clear();
						tradeLicenseType.LicenseTypeKey = int.Parse(nodeId.Substring(5, nodeId.LastIndexOf("@AT") - 5));
						tradeLicenseType.Load();
						CompList.Add(tradeLicenseType, m_AppTypeCompId);
						CompList.Add(tradeLicenseType.StatusCodes, m_StatusCodesId);
						SwapView("uccTypes", PagePath + "/TradeStatusCodesGrid.ascx", out swapCommand);
						bTypeLoaded = true;
					}

					else if (nodeId.StartsWith("VCAT_"))
					{

						// Code violation groups use two cached components, a single group and a
						// group collection. Both are cleared or created, but only the collection
						// is loaded.
						IInspectionTypeCodeViolationGroupCollection inspTypeCVGroupColl = (IInspectionTypeCodeViolationGroupCollection)CompList.GetByID(m_InspTypeCVGroupCollId);
						IInspectionTypeCodeViolationGroup inspTypeCVGroup = (IInspectionTypeCodeViolationGroup)CompList.GetByID(m_InspTypeCVGroupId);

						if (inspTypeCVGroup != null)
						{
							inspTypeCVGroup.Clear();
						}
						else
						{
							inspTypeCVGroup = (IInspectionTypeCodeViolationGroup)ServerApplication.NewComponent(
								"Welririx.CDR.TradeLicense.InspectionTypeCodeViolationGroup", null, CurrentUser);
							CompList.Add(inspTypeCVGroup, m_InspTypeCVGroupId);
						}

						if (inspTypeCVGroupColl != null)
						{
							inspTypeCVGroupColl.Clear();
						}
						else
						{
							inspTypeCVGroupColl = (IInspectionTypeCodeViolationGroupCollection)ServerApplication.NewComponent(
								"Welririx.CDR.TradeLicense.InspectionTypeCodeViolationGroupCollection", null, CurrentUser);
							CompList.Add(inspTypeCVGroupColl, m_InspTypeCVGroupCollId);
						}

						if (inspTypeCVGroupColl != null)
						{
							SaveStateValue("PROCESSSTATE", "InspectionTypeCodeViolationGroups");
							// The key is also saved under the AppTypeKey state value, and the
							// collection loads by application type rather than through a
							// LicenseType property.
							int AppTypeKey = int.Parse(nodeId.Substring(5, nodeId.LastIndexOf("@AT") - 5));

							SaveStateValue("AppTypeKey", AppTypeKey);
							inspTypeCVGroupColl.LoadByAppType(AppTypeKey);
							tradeLicenseType.LicenseTypeKey = AppTypeKey;
							CompList.Add(inspTypeCVGroupColl, m_InspTypeCVGroupCollId);
							SwapView("uccTypes", PagePath + "/TradeInspectionTypeCodeViolationGrid.ascx", out swapCommand);
						}
						else
						{
							OpenMessageBox("Failed to create InspectionTypeCodeViolationGroupCollection component.");
						}

						bTypeLoaded = true;
					}
					else if (nodeId.StartsWith("RCAT_"))
					{

						IReviewTypeCodeViolationGroupCollection reviewTypeCVGroupColl = (IReviewTypeCodeViolationGroupCollection)CompList.GetByID(m_ReviewTypeCVGroupCollId);
						IReviewTypeCodeViolationGroup reviewTypeCVGroup = (IReviewTypeCodeViolationGroup)CompList.GetByID(m_ReviewTypeCVGroupId);

						if (reviewTypeCVGroup != null)
						{
							reviewTypeCVGroup.Clear();
						}
						else    
						{
							reviewTypeCVGroup = (IReviewTypeCodeViolationGroup)ServerApplication.NewComponent(
								"Welririx.CDR.TradeLicense.ReviewTypeCodeViolationGroup", null, CurrentUser);
							CompList.Add(reviewTypeCVGroup, m_ReviewTypeCVGroupId);
						}

						if (reviewTypeCVGroupColl != null)
						{
							reviewTypeCVGroupColl.Clear();
						}
						else
						{
							reviewTypeCVGroupColl = (IReviewTypeCodeViolationGroupCollection)ServerApplication.NewComponent(
								"Welririx.CDR.TradeLicense.ReviewTypeCodeViolationGroupCollection", null, CurrentUser);
							CompList.Add(reviewTypeCVGroupColl, m_ReviewTypeCVGroupCollId);
						}

						if (reviewTypeCVGroupColl != null)
						{
							SaveStateValue("PROCESSSTATE", "ReviewTypeCodeViolationGroups");
							int AppTypeKey = int.Parse(nodeId.Substring(5, nodeId.LastIndexOf("@AT") - 5));

							SaveStateValue("AppTypeKey", AppTypeKey);
							reviewTypeCVGroupColl.LoadByAppType(AppTypeKey);
							tradeLicenseType.LicenseTypeKey = AppTypeKey;
							CompList.Add(reviewTypeCVGroupColl, m_ReviewTypeCVGroupCollId);
							SwapView("uccTypes", PagePath + "/TradeReviewTypeCodeViolationGrid.ascx", out swapCommand);
						}
						else
						{
							OpenMessageBox("Failed to create ReviewTypeCodeViolationGroupCollection component.");
						}

						bTypeLoaded = true;
					}

                    else if (nodeId.StartsWith("CSCAT_"))
						LoadConstraintsGrid(nodeID, true, out bTypeLoaded);

					else if (nodeId.StartsWith("SCAT_"))
					{
						IPeriodicInspectionScheduleSetupCollection inspScheduleColl = (IPeriodicInspectionScheduleSetupCollection)CompList.GetByID(m_InspectionScheduleSetupCollCompId);

						if (inspScheduleColl != null)
						{
							inspScheduleColl.Clear();
						}
						else
						{
							inspScheduleColl = (IPeriodicInspectionScheduleSetupCollection)ServerApplication.NewComponent(
								"Welririx.CDR.TradeLicense.PeriodicInspectionScheduleSetupCollection", null, CurrentUser);
							CompList.Add(inspScheduleColl, m_InspectionScheduleSetupCollCompId);
						}

						if (inspScheduleColl != null)
						{
							// The state value here is the schedule setup component id rather than
							// a literal label.
							SaveStateValue("PROCESSSTATE", m_InspectionScheduleSetupCompId);

							int licenseType = int.Parse(nodeId.Substring(5, nodeId.LastIndexOf("@AT") - 5));
							inspScheduleColl.LicenseType = licenseType;
							tradeLicenseType.LicenseTypeKey = licenseType;
							inspScheduleColl.Load();

							SwapView("uccTypes", PagePath + "/TradeInspectionSchedulesGridAddOn.ascx", out swapCommand);
						}
						else
						{
							OpenMessageBox("Failed to create PeriodicInspectionScheduleSetupCollection component.");
						}
						
						bTypeLoaded = true;
					}
				}
				else // Root Application Type
					SwapView("uccTypes", PagePath + "/TradeLicenseTypesGrid.ascx", out swapCommand);
			}
			catch (Exception error)
			{
				// Any exception, including a bad node id format, is shown in an error box, and the
				// result stays at whatever was set before the failure.
				OpenErrorBox(error);
			}

			return bTypeLoaded;
		}

		#region Fee Condition Formula Popup...
		// Callback event handler used to pass back executed methods.
		public Welririx.Core.Result FeeConditionFormulaPopupClosed(params object[] val)
		{
			// Stays empty when the session holds no popup source, in which case the selection
			// still updates the formula key and SetControlValue is called with an empty name.
			string sControlName = "";
			IFeeType feeType = (IFeeType)CompList.GetByID(m_FeeType);

			// OnFeeConditionFormulaPopup stored this id. Removing it keeps a later popup from
			// reading a stale control name.
			if (VContext.Session[SessionPopupSource] != null)
			{
				sControlName = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
			}

			// The child applet passes its grid state as the first argument. Any other argument, or
			// a missing selected key, leaves the fee type untouched and returns success.
			if (val != null &&
				val.Length > 0 &&
				val[0] is Welririx.UI.Web.Controls.GridState)
			{
				Welririx.UI.Web.Controls.GridState selectedGridState = val[0] as Welririx.UI.Web.Controls.GridState;
				if (selectedGridState != null && selectedGridState.SelectedKey != null)
				{
					int currentKey = Int32.Parse(selectedGridState.SelectedKey.ToString());

					// Cater for when the value might not be in the component
					if (currentKey > 1 && feeType != null)
						feeType.AddOnConditionFormula.HandlerKey = currentKey;

					// The display text comes from the selected row's dispName cell, and the result
					// of SetControlValue becomes the callback's result.
					if (sControlName != null)
						return this.SetControlValue(sControlName, selectedGridState.SelectedRows[0].Cells["dispName"].Value.ToString());
				}
			}
			return Welririx.Core.Result.Success;
		}

		/// <summary>
		/// Opens the formula popup for the add-on condition; the chosen key returns through
		/// FeeConditionFormulaPopupClosed into AddOnConditionFormula.HandlerKey.
		/// </summary>
		public Welririx.Core.Result OnFeeConditionFormulaPopup()
		{
			Welririx.Core.Result rslt = Welririx.Core.Result.Success;

			// The source id must be in session before the child applet opens, because the close
			// callback uses it to find the control to fill.
			VContext.Session[SessionPopupSource] =  VContext.SourceID;
			{
				rslt = this.CallChildApplet("Welririx.CDR.TradeLicense.TradeFeeSetupCalcIDPopupApplet", 
					new Welririx.UI.Web.Events.EventDelegate(FeeConditionFormulaPopupClosed),
									true,
										"Welririx.CDR.TradeLicense.TradeLicense",
											"AddOnCondition",
												-1,
													"Formula Popup",
														17630,
															17632,
																17631);
			}

			return rslt;
		}
		#endregion
		#region Fee Qty Calc ID Popup...
		/// <summary>
		/// Shares FeeSetupCalcIDPopupClosed with the value popup; the callback tells the two apart
		/// only by the suffix of the stored source control id.
		/// </summary>
		public Welririx.Core.Result OnFeeQtyCalcIDPopup()
		{
			Welririx.Core.Result rslt = Welririx.Core.Result.Success;

			VContext.Session[SessionPopupSource] = VContext.SourceID;
			{
				rslt = this.CallChildApplet("Welririx.CDR.TradeLicense.TradeFeeSetupCalcIDPopupApplet",
					new Welririx.UI.Web.Events.EventDelegate(FeeSetupCalcIDPopupClosed),
										"Welririx.CDR.TradeLicense.TradeLicense",
											"CalcQuantity",
												"Formula Popup",
													17623,
														17625,
															17624);
			}

			return rslt;
		}

		/// <summary>
		/// The target formula is chosen by the suffix of the source control id. An id ending in
		/// "QtyCalcID" sets QuantityFormula, one ending in "BalanceCalcID" sets
		/// MinimumBalanceFormula, and any other id sets ValueFormula. For example, "txtQtyCalcID"
		/// updates the quantity formula.
		/// </summary>
		public Welririx.Core.Result FeeSetupCalcIDPopupClosed(params object[] val)
		{
			string sControlName = "";
			IFeeType feeType = (IFeeType)CompList.GetByID(m_FeeType);

			if (VContext.Session[SessionPopupSource] != null)
			{
				sControlName = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
			}

			if (val != null &&
				val.Length > 0 &&
				val[0] is Welririx.UI.Web.Controls.GridState)
			{
				Welririx.UI.Web.Controls.GridState selectedGridState = val[0] as Welririx.UI.Web.Controls.GridState;
				if (selectedGridState != null && selectedGridState.SelectedKey != null)
				{
					int currentKey = Int32.Parse(selectedGridState.SelectedKey.ToString());

					// Cater for when the value might not be in the component
					if (currentKey > 1 && feeType != null)
					{
						// Figure out which field to update.
						if (sControlName.EndsWith("QtyCalcID"))
							feeType.QuantityFormula.HandlerKey = currentKey;
						else if (sControlName.EndsWith("BalanceCalcID"))
							feeType.MinimumBalanceFormula.HandlerKey = currentKey;
						else
							feeType.ValueFormula.HandlerKey = currentKey;
					}

					if (sControlName != null)
						return this.SetControlValue(sControlName, selectedGridState.SelectedRows[0].Cells["dispName"].Value.ToString());
				}
			}
			return Welririx.Core.Result.Success;
		}
		#endregion
		#region Fee Value Calc ID Popup...
		/// <summary>
		/// Opens the same popup for the value calculation. The callback sets ValueFormula unless
		/// the stored control id ends in "QtyCalcID" or "BalanceCalcID".
		/// </summary>
		public Welririx.Core.Result OnFeeValueCalcIDPopup()
		{
			Welririx.Core.Result rslt = Welririx.Core.Result.Success;

			VContext.Session[SessionPopupSource] = VContext.SourceID;
			{
				rslt = this.CallChildApplet("Welririx.CDR.TradeLicense.TradeFeeSetupCalcIDPopupApplet",
					new Welririx.UI.Web.Events.EventDelegate(FeeSetupCalcIDPopupClosed),
										"Welririx.CDR.TradeLicense.TradeLicense",
											"CalcValue",
												"Formula Popup",
													17626,
														17628,
															17627);
			}

			return rslt;
		}
		#endregion


		#region Fee qty popups...
		/// <summary>
		/// Scans the posted control values for the first key ending in "ddbFeeQty" and swaps the
		/// quantity area to the decimal entry or the calculation id control. The loop stops at that
		/// first key whatever its value, so an unrecognized value leaves the view as it was.
		/// </summary>
		public void OnFeeQtySelect()
		{
			string strKeyWord = null;
			string strVal = null;
			IDictionaryEnumerator enumerator = this.VContext.ControlValues.GetEnumerator();

			if (enumerator != null)
			{
				while (enumerator.MoveNext())
				{
					strKeyWord = enumerator.Key.ToString();

					if (strKeyWord.EndsWith("ddbFeeQty"))
					{
						strVal = enumerator.Value.ToString();
						if (strVal.CompareTo("QtyDecimalValue") == 0)
						{
							this.SwapView("uccQtySwap", PagePath + "/TradeFeeSetupQty.ascx");
							break;
						}
						else if (strVal.CompareTo("QtyCalculationID") == 0)
						{
							this.SwapView("uccQtySwap", PagePath + "/TradeFeeSetupQtyCalcID.ascx");
							break;
						}
						else
							break;
					}
				}
			}
		}

		/// <summary>
		/// Works like OnFeeQtySelect, but for the key ending in "ddbFeeValue" and the value swap
		/// area.
		/// </summary>
		public void OnFeeValueSelect()
		{
			string strKeyWord = null;
			string strVal = null;
			IDictionaryEnumerator enumerator = this.VContext.ControlValues.GetEnumerator();

			if (enumerator != null)
			{
				while (enumerator.MoveNext())
				{
					strKeyWord = enumerator.Key.ToString();

					if (strKeyWord.EndsWith("ddbFeeValue"))
					{
						strVal = enumerator.Value.ToString();
						if (strVal.CompareTo("ValDecimalValue") == 0)
						{
							this.SwapView("uccValueSwap", PagePath + "/TradeFeeSetupValue.ascx");
							break;
						}
						else if (strVal.CompareTo("ValCalculationID") == 0)
						{
							this.SwapView("uccValueSwap", PagePath + "/TradeFeeSetupValueCalcID.ascx");
							break;
						}
						else
							break;
					}
				}
			}
		}

		private Welririx.Core.Result LoadFeeSchedules(string NodeId)
		{
			Welririx.Core.Result Res = Welririx.Core.Result.Success;

			return Res;
		}

		/// <summary>
		/// Uses the text before the first "@" as the fee group, so "G1@FS" checks "G1". Returns
		/// false if the component cannot be created or an exception occurs.
		/// </summary>
		private bool CheckFeeNodes(string sGroupCode)
		{
			bool IsFound = false;
			Welririx.Core.Result Res = Welririx.Core.Result.Success;

			try
			{
				IFeeTypeCollection colFeeType = (IFeeTypeCollection)this.NewComponent("Welririx.CDR.TradeLicense.FeeTypeCollection", this.CurrentUser);

				if (colFeeType == null)
				{
					this.OpenMessageBox("Failed to create FeeTypeCollection component.");
					return IsFound;
				}

				colFeeType.FeeGroup = sGroupCode.Split('@')[0];
				Res = colFeeType.Load();

				// A load reporting NoDataFound counts as not found, even when it is a success
				// result.
				if (Res.IsSuccess && Res != Welririx.Core.Result.NoDataFound)
				{
					IsFound = true;
				}
			}
			catch (Exception oError)
			{
				OpenErrorBox(oError);
			}
			return IsFound;
		}

		private void AddFeeGroupTreeCommands(string strGroup, string sNodeId)
		{
			bool IsFound = CheckFeeNodes(sNodeId);
			Welririx.UI.Web.Controls.MenuCommandCollection menuCommandCollection = new Welririx.UI.Web.Controls.MenuCommandCollection();

			AddPopupMenuCommand(ref menuCommandCollection, "Create a Fee Group", "OnAddFeeGroup", 8626);
			AddPopupMenuCommand(ref menuCommandCollection, "Open Fee Group", "OnUpdateFeeGroup", 8629);
			AddPopupMenuCommand(ref menuCommandCollection, "Delete Fee Group", "OnDeleteFeeGroup", 8627);

			// Both branches add "Create a Fee Type"; empty groups just get "Rename Fee Group"
			// placed before it.
			if (!IsFound)
			{
				AddPopupMenuCommand(ref menuCommandCollection, "Rename Fee Group", "OnUpdateFeeGroup", 8628);
				AddPopupMenuCommand(ref menuCommandCollection, "Create a Fee Type", "OnAddFeeType", 4520);
			}
			else
				AddPopupMenuCommand(ref menuCommandCollection, "Create a Fee Type", "OnAddFeeType", 4520);

			Welririx.UI.Web.Controls.CmdAddTreeContextMenuCommands contextMenu = new Welririx.UI.Web.Controls.CmdAddTreeContextMenuCommands(
				m_PROCESSMANAGER_TREE_ID,
				sNodeId + "@FS",
				true,
				menuCommandCollection);

			this.Page.AddCommand(new Welririx.UI.Web.Controls.CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, m_FEESCHEDULES_ID, sNodeId + "@FS", strGroup, "none"));
			this.Page.AddCommand(contextMenu);

			if (!IsFound)
			{
				this.Page.AddCommand(new Welririx.UI.Web.Controls.CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, sNodeId + "@FS"));
			}
		}

		/// <summary>
		/// Adds a fee type as a child of the group node, using the fee type key as the node id.
		/// Each such node gets open and delete commands and is marked with no further child nodes.
		/// </summary>
		private void AddFeeTypeTreeCommands(string strGroup, string strFeeTypeDesc, int nFeeTypeKey)
		{
			string sNodeIdKey = nFeeTypeKey.ToString();
			Welririx.UI.Web.Controls.MenuCommandCollection menuCommandCollection = new Welririx.UI.Web.Controls.MenuCommandCollection();
			AddPopupMenuCommand(ref menuCommandCollection, "Open Fee Type", "OnUpdateFeeType", 4523);
			AddPopupMenuCommand(ref menuCommandCollection, "Delete Fee Type", "OnDeleteFeeType", 4522);
			Welririx.UI.Web.Controls.CmdAddTreeContextMenuCommands contextMenu = new Welririx.UI.Web.Controls.CmdAddTreeContextMenuCommands(
				m_PROCESSMANAGER_TREE_ID,
				sNodeIdKey,
				true,
				menuCommandCollection);

			this.Page.AddCommand(new Welririx.UI.Web.Controls.CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, strGroup, sNodeIdKey, strFeeTypeDesc, "none"));
			this.Page.AddCommand(contextMenu);
			this.Page.AddCommand(new Welririx.UI.Web.Controls.CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, sNodeIdKey));
		}

		/// <summary>
		/// Resets the node, then adds one fee group node per row returned for the license type. The
		/// license type is the text between the three-character prefix and the last "@", so
		/// "FS_42@X" gives "42"; an id with no "@" uses "1".
		/// </summary>
		private Welririx.Core.Result GetFeeScheduleChildNodes(string strNodeId)
		{
			Welririx.Core.Result Res = Welririx.Core.Result.Success;

			try
			{
				// Reset tree node
				this.Page.AddCommand(new Welririx.UI.Web.Controls.CmdResetNode(m_PROCESSMANAGER_TREE_ID, strNodeId));

				// Create fee item collection to get fee group child nodes
				IFeeTypeCollection colFeeType = (IFeeTypeCollection)this.NewComponent("Welririx.CDR.TradeLicense.FeeTypeCollection", this.CurrentUser);
				if (colFeeType == null)
				{
					this.OpenMessageBox("Failed to create FeeTypeCollection component.");
					// After the message the result is still success, so callers see no failure.
					return Res;
				}

				// Get the fee groups
				DataSet fdsFeeTypes = null;
				string sLicenseType = strNodeId.IndexOf("@") < 0 ? "1" : strNodeId.Substring(3, strNodeId.LastIndexOf("@") - 3);
				IFeeGroup feeGroup = (IFeeGroup)this.NewComponent("Welririx.CDR.TradeLicense.FeeGroup");

				if (feeGroup != null)
				{
					Res = feeGroup.GetFeeGroupsByLicenseType(ref fdsFeeTypes, sLicenseType);

					if (Res.IsSuccess && Res != Welririx.Core.Result.NoDataFound && fdsFeeTypes != null)
					{
						// Column 0 holds the group code and column 1 its description. For "G1" and
						// "Permits" the label is "G1 - Permits"; an empty or null description
						// leaves just "G1".
						DataTable fTypes = fdsFeeTypes.Tables[0];

						foreach (DataRow drowFee in fTypes.Rows)
						{
							string sFeeGroup = null;
							string sDesc = null;

							if (drowFee[0] != DBNull.Value)
								sFeeGroup = (string)drowFee[0];

							if (drowFee[1] != DBNull.Value)
								sDesc = (string)drowFee[1];
							// The group code serves as the node id, so AddFeeGroupTreeCommands
							// appends "@FS" to it, and CheckFeeNodes reads it up to any "@".
							AddFeeGroupTreeCommands(sDesc != null && sDesc.Length > 0 ? sFeeGroup + " - " + sDesc : sFeeGroup, sFeeGroup);
						}
					}
				}
			}
			catch (Exception oError)

			{
				OpenErrorBox(oError);
			}

			return Res;
		}

		/// <summary>
		/// Checks, in order, for fees of this type within the product family, process state fee
		/// status checks that refer to it, and inspection types that use it as the maximum
		/// inspection fee. The first hit stops the remaining checks. The result reports load
		/// failures, while usage is reported only through the message, which stays empty when the
		/// type is unused or a load failed.
		/// </summary>
		private Welririx.Core.Result IsFeeTypeInUse(int TypeKey, int ProductFamily, out string message)
		{
			Welririx.Core.Result Res = Welririx.Core.Result.Success;

			bool IsUsed = false;
			string sTypeName = "";
			message = "";

			//Check To See If The Fee Type Is In Use
			Welririx.CDR.IFeeCollection feeType = (Welririx.CDR.IFeeCollection)this.NewComponent("Welririx.CDR.FeeCollection");
			Res = feeType.LoadByFeeType(TypeKey, ProductFamily);
		
			if (feeType.Count > 0)
			{
				sTypeName = this.LoadLocalString("Fees");
				IsUsed = true;
			}

			if (Res.IsSuccess && !IsUsed)
			{
				IProcessStateFeeStatusCheckCollection colFeeChecks = NewComponent<IProcessStateFeeStatusCheckCollection>();
				colFeeChecks.FeeType = TypeKey;

				Res = colFeeChecks.Load();

				if (colFeeChecks.Count > 0)
				{
					sTypeName = this.LoadLocalString("FeeStatusChecks");
					IsUsed = true;
				}
			}

			if (Res.IsSuccess && !IsUsed)
			{
				IInspectionTypeCollection colInspTypes = NewComponent<IInspectionTypeCollection>();
				colInspTypes.MaximumInspectionFee = TypeKey;

				Res = colInspTypes.Load();

				if (colInspTypes.Count > 0)
				{
					sTypeName = this.LoadLocalString("InspectionTypes");
					IsUsed = true;
				}
			}
			if (Res.IsSuccess)
			{
				if (IsUsed)
					message = this.LoadLocalString("CannotDeleteFeeTypeMessage", new string[] { sTypeName });
			}
				
			return Res;
		}
		#endregion

		#region event handlers
		/// <summary>
		/// Delete the selected fee type from the database.
		/// </summary>
		/// <returns></returns>
		public Welririx.Core.Result OnDeleteFeeType()
		{
			// Only the first key in the grid's DeletedKeys is processed. The fee type is reloaded
			// by that key so its license type and library codes are available afterwards.
			Welririx.Core.Result Res = Welririx.Core.Result.Success;
            
			try
			{
                
				Welririx.UI.Web.Controls.GridState grid = (Welririx.UI.Web.Controls.GridState)GetControlValueContaining("gridFeeTypes");

				if (grid != null && grid.DeletedKeys.Count > 0)
				{
					IFeeType feeType = (IFeeType)NewComponent("Welririx.CDR.TradeLicense.FeeType");

					if (feeType != null)
					{
						feeType.FeeTypeKey = (int)grid.DeletedKeys[0];
						Res = feeType.LoadByKey();

						if (Res.IsSuccess && Res != Welririx.Core.Result.NoDataFound)
						{
							string message;
							// A non-empty message means the type is still referenced, so the
							// message is shown and the grid refreshed instead of deleting.
							Res = IsFeeTypeInUse(feeType.FeeTypeKey, (int)CDRProductFamily.TradeLicense, out message);
							if (Res.IsSuccess)
							{
								if (message.Length == 0)
								{
									// The license type name and the "code - description" label are
									// captured before Delete, because both are needed afterwards
									// for the access group path and for comparing with the
									// remaining fee types.
									string sLicenseType = feeType.LicenseType.LicenseType;
									string sFeeType = string.Format("{0} - {1}", feeType.FeeLibraryType.FeeCode, feeType.FeeLibraryType.FeeDescription);

									// The transaction covers only the Delete. It is committed on
									// success, or rolled back with a grid refresh on failure, and
									// the access group removal runs after the commit, outside it.
									feeType.BeginTransaction();
									int nFeeTypeKey = feeType.FeeTypeKey;

									// Delete the fee type from the database.
									Res = feeType.Delete();

									if (Res.IsSuccess)
									{
										feeType.CommitTransaction();

										// Remove web control records from TradeLicenseType collection.
										ILicenseType licenseType = (ILicenseType)CompList.GetByID(m_AppTypeCompId);
										// Keeps the cached license type's FeeTypes in step with
										// the database. The break ends the foreach right after
										// Remove, so the collection is not enumerated further
										// after being changed.
										if (licenseType != null)
										{
											foreach (Welririx.CDR.TradeLicense.IFeeType fType in licenseType.FeeTypes)
											{
												if (fType.FeeTypeKey == nFeeTypeKey)
												{
													licenseType.FeeTypes.Remove(fType);
													break;
												}
											}
										}

										bool bRemoveAccessGroup = true;

										// Fee types sharing a "code - description" label under the
										// license type share one access group, so the group is
										// removed only when no other key carries the label. For
										// example, with keys 5 and 6 both labelled "F10 - Permit",
										// deleting 5 keeps the group.
										foreach (Welririx.CDR.TradeLicense.IFeeType fType in feeType.LicenseType.FeeTypes)
										{
											string sFeeTypeCompare = string.Format("{0} - {1}", fType.FeeLibraryType.FeeCode, fType.FeeLibraryType.FeeDescription);

											if (sFeeTypeCompare.CompareTo(sFeeType) == 0 && fType.FeeTypeKey != nFeeTypeKey)
											{
												bRemoveAccessGroup = false;
											}
										}

										if (bRemoveAccessGroup)
										{
											// For example, license type "Retail" and fee "F10 -
											// Permit" give "CDR/Trade License/License
											// Types/Retail/Fee/F10 - Permit".
											string groupName = "CDR/Trade License/License Types/" +
												sLicenseType + "/Fee/" + sFeeType;

											// Ids of 1 or less are treated as not found and
											// reported to the user. Otherwise the group is
											// deleted, and the delete's result replaces the one
											// from GetGroupId.
											int iGroupId = CurrentUser.GetGroupId(groupName , ref Res);

											// Delete the access group from the database.
											if (iGroupId > 1)
											{
												Welririx.Core.AccessControl.IAccessGroup grp = (Welririx.Core.AccessControl.IAccessGroup)NewComponent("Welririx.Core.AccessControl.AccessGroup");
												Res = grp.DeleteAccessGrp(iGroupId);
											}
											else
											{
												string errMsg = LoadLocalString("FeeTypeDeletedNoAccessGroupFound", new
													string[] { feeType.FeeCode, feeType.FeeDescription });
												OpenMessageBox(errMsg);
											}
										}
									}
									else
									{
										feeType.RollBackTransaction();
										grid.Refresh(true);
									}
								}
								else
								{
									OpenMessageBox(message);
									grid.Refresh(true);
								}
							}
						}
						else
						{
							// A failed or empty load shows UnableToLoadFeeType, and a failed
							// load's result is returned.
							string errMsg = LoadLocalString("UnableToLoadFeeType");
							OpenMessageBox(errMsg);
						}
					}
				}
			}
			catch (Exception oError)
			{
				// Exceptions are shown in an error box, and the result last assigned is returned.
				OpenErrorBox(oError);
			}

			return Res;
		}
		#endregion
	}	// end class TradeProcessManagerApplet
}
