/*
 * Handles fee type and fee group commands from the trade process manager tree and their modal
 * dialogs. Open and add handlers put a working component into CompList under m_FeeType, m_FeeGroup
 * or m_AppTypeCompId. They record CurrentMode ("Add" or "Update") and CurrentPage in saved state,
 * then open the matching modal page. The dialog save handlers validate the input and close the
 * modal view with an action name that depends on CurrentMode. UpdateFeeType, SaveFeeType and
 * SaveFeeGroup write the staged component inside a transaction and then refresh the grid or tree.
 * IsMileStone is set when a dialog opens and is read when the fee type list is reloaded after a
 * save.
 */
namespace Welririx.CDR.TradeLicense
{
	using System;
	using System.Web;

	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Diagnostics;
	using Welririx.Core.Expression;
	using Welririx.Core.Presentation;
	using Welririx.Security.Authorization;

	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.CDR.Security;
	using Welririx.CDR;
	using CDRCommonApplet;


	public partial class TradeProcessManagerApplet : CDRProcessManagerAppletBase
	{
		/// <summary>
		/// Opens the fee type dialog that matches the selected tree node, for editing the fee type
		/// whose key is passed in. The key is saved so UpdateFeeType can fall back to it when the
		/// staged component has no key.
		/// </summary>
		public Result OnUpdateFeeType(int FeeTypeKey)
		{
			Result zResult = Result.Success;
			int iPosStart = 0;

			this.SaveStateValue(m_FeeTypeKey, FeeTypeKey);

			TreeSelectionState objSelection = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
			if (objSelection != null)
			{
				string activeNode = "";

				// The grid's binding string picks the node prefix handed to NodeTypeMatch. An
				// IndexOf result of 0 counts as no match here, so only a match after the first
				// character picks a special prefix.
				GridState objGridFeeTypes	= (GridState)(GetControlValueContaining("gridFeeTypes"));
				if (objGridFeeTypes != null)
				{
					string fromPrefix = "";
					
					if(objGridFeeTypes.Bind.IndexOf("DepositFee") > 0)
					{
						fromPrefix = m_INITIALDEPOSITPREFIX;
					}
					else if(objGridFeeTypes.Bind.IndexOf("AtCost") > 0)
					{
						fromPrefix = m_ATCOSTPREFIX;
					}
					else if(objGridFeeTypes.Bind.IndexOf("AdditionalDeposit") > 0)
					{
						fromPrefix = m_ADDITIONALDEPOSITPREFIX;
					}
					else
					{
						fromPrefix = m_REGULARPREFIX;
					}
					bool bLeaveFunction = false;
					// When bLeaveFunction comes back true, the node is taken from the tree's
					// action node. Otherwise it comes from the "FeeTypeNode" state value. If
					// neither gives a node, the empty string falls through to error 21.
					zResult = NodeTypeMatch(objSelection, "gridFeeTypes", "gcProcess1", fromPrefix, out bLeaveFunction);
					if(zResult.IsSuccess)
					{
						if(bLeaveFunction)
						{
							activeNode = objSelection.ActionNodeId;
						}
						else if(GetStateValue("FeeTypeNode") != null)
						{
							activeNode = GetStateValue("FeeTypeNode").ToString();
						}

						if(activeNode.Length == 0)
						{
							zResult += new Result(21, ResultSeverity.Error, "Invalid Node Selection");
						}
						else
						{
							try
							{
								IFeeType objFeeType = (IFeeType)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.FeeType", null, CurrentUser);

								// The staged fee type is replaced before the null check, so a
								// failed creation leaves null staged under m_FeeType.
								CompList.RemoveByID(m_FeeType);
								CompList.Add(objFeeType, m_FeeType);

								if (objFeeType != null)
								{
									objFeeType.FeeTypeKey = FeeTypeKey;
									zResult = objFeeType.LoadByKey();
									// Both a failed load and a no-data result stop here, so no
									// dialog opens for a key that is not found.
									if (zResult.HasFailed || zResult.IsNoDataFound)
									{
										OpenMessageBox("Failed to load the selected fee type");
										return zResult;
									}

									// Later save handlers read the license type from CompList, so
									// it is created and staged here if it is missing.
									ILicenseType objAppType = (ILicenseType)CompList.GetByID(m_AppTypeCompId);
									if(objAppType == null)
									{
										objAppType = (ILicenseType)NewComponent(LicenseTypeMoniker);
										CompList.Add(objAppType, m_AppTypeCompId);
									}

									this.SaveStateValue("PROCESSSTATE", "Fees");

									// Node ids end either in "PROCESSSTATE" (milestone nodes) or
									// not. The license type key sits between "*" (milestone) or
									// "_" (plain) and the first "@". For example, "AF_12@x" gives
									// iPosStart 3, IndexOf("@") 5, and the substring "12".
									if(activeNode.EndsWith("PROCESSSTATE"))
									{
										iPosStart = activeNode.IndexOf("*") + 1;
									}
									else
									{
										iPosStart = activeNode.IndexOf("_") + 1;
									}

									objAppType.LicenseTypeKey  = Int32.Parse(activeNode.Substring(iPosStart, activeNode.IndexOf("@") - iPosStart));


									// IsMileStone tells UpdateFeeType whether to filter the
									// reloaded fee type list by process state.
									if(activeNode.EndsWith("PROCESSSTATE"))
									{
										IsMileStone = true;
									}
									else
									{
										this.IsMileStone = false;
									}
									// The prefixes are tested one after another rather than as
									// else-if. If a node id starts with more than one prefix, each
									// matching dialog is requested and zResult keeps the last
									// result.
									if(activeNode.StartsWith(m_ATCOSTPREFIX))
									{
										this.SaveStateValue("CurrentPage", "TradeFeeAtCost.aspx");
										this.SaveStateValue("CurrentMode", "Update");
										zResult = base.OpenModalWindow(PagePath + "/TradeFeeAtCost.aspx", 560, 496	, "At Cost Fee Type");
									}
									if(activeNode.StartsWith(m_ADDITIONALDEPOSITPREFIX))
									{
										this.SaveStateValue("CurrentMode", "Update");
										this.SaveStateValue("CurrentPage", "TradeFeeAdditionalDeposit.aspx");
										zResult = base.OpenModalWindow(PagePath + "/TradeFeeAdditionalDeposit.aspx", 590, 406	, "Additional Deposit Fee Type");
									}
									if(activeNode.StartsWith(m_INITIALDEPOSITPREFIX))
									{
										this.SaveStateValue("CurrentMode", "Update");
										this.SaveStateValue("CurrentPage", "TradeFeeInitialDeposit.aspx");
										zResult = base.OpenModalWindow(PagePath + "/TradeFeeInitialDeposit.aspx", 590, 436	, "Initial Deposit Fee Type");								
									}
									if(activeNode.StartsWith(m_REGULARPREFIX))
									{
										if(activeNode.EndsWith("PROCESSSTATE"))
										{
											this.SaveStateValue("CurrentPage", "TradeFeeStandard.aspx");
											this.SaveStateValue("CurrentMode", "Update");
											zResult = base.OpenModalWindow(PagePath + "/TradeFeeStandard.aspx", 590, 386, "Fee Type");
										}
										else
										{
											this.SaveStateValue("CurrentPage", "TradeFeeStandard.aspx");
											this.SaveStateValue("CurrentMode", "Update");
											zResult = base.OpenModalWindow(PagePath + "/TradeFeeStandard.aspx", 590, 386, "Fee Type");
										}
									}
								}
								else
								{
									OpenMessageBox("Failed to load the selected fee type");
								}
							}
							catch (Exception exc)
							{
								OpenErrorBox(exc);
							}
						}
					}
				}

			}
			return zResult;
		}


		/// <summary>
		/// Validates the fee type dialog before it closes. The fee's library type must load under
		/// the Licensing product family, and its class must equal GetFeeTypeClass(). In Add mode, a
		/// fee type with the same license type, process state and library type must not already
		/// exist.
		/// </summary>
		public Result OnSaveFeeType()
		{
			Result zResult = Result.Success;
			bool bFeeClassValid = false;
			// nAppTypeKey stays 1 only when no fee type is staged. In that case bFeeClassValid
			// also stays false, so the save branch below never runs.
			int nAppTypeKey = 1;
			try
			{
				IFeeType objFeeType = (IFeeType)CompList.GetByID(m_FeeType);
				if (objFeeType != null)
				{
					nAppTypeKey = objFeeType.LicenseType.LicenseTypeKey;
					objFeeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.Licensing;
					Result ncResult = objFeeType.FeeLibraryType.LoadByID();
					if(ncResult.IsSuccess && !ncResult.IsNoDataFound)
					{
						ApplicationFeeType cfeeClass = GetFeeTypeClass();
						if(cfeeClass == objFeeType.FeeLibraryType.FeeClass)
						{
							bFeeClassValid = true;
						}
					}
					// An invalid fee class only sets a validation message on ebFeeCode. The save
					// is blocked further down by the bFeeClassValid check.
					if(!bFeeClassValid)
					{
						string validationMsg = LoadLocalString("InvalidFeeLibraryTypeMsg", typeof(TradeProcessManagerApplet),  new string[0]);
						SetValidationMessage("ebFeeCode", validationMsg);
					}
					// Each referenced milestone or process state that has a code filled in is
					// reloaded under the fee type's license type before the page controls are
					// validated. Blank codes are skipped.
					if (objFeeType.AddOnProcessState.Code.Trim() != "")
					{
						objFeeType.AddOnProcessState.LicenseType.LicenseTypeKey = nAppTypeKey;
						objFeeType.AddOnProcessState.LoadByID();
					}
					if (objFeeType.AdditionalDepositMilestone.Code.Trim() != "")
					{
						objFeeType.AdditionalDepositMilestone.LicenseType.LicenseTypeKey = nAppTypeKey;
						objFeeType.AdditionalDepositMilestone.LoadByID();
					}
					if (objFeeType.PayFeeMilestone.Code.Trim() != "")
					{
						objFeeType.PayFeeMilestone.LicenseType.LicenseTypeKey = nAppTypeKey;
						objFeeType.PayFeeMilestone.LoadByID();
					}
					if (objFeeType.InitialDepositFeeLibraryType.FeeDescription.Trim() != "")
					{
						objFeeType.InitialDepositFeeLibraryType.LoadByID();
					}
				}

				if(bFeeClassValid && ValidatePageControls())
				{
					// Update mode closes straight away. Add mode first runs the duplicate lookup.
					string sDlgType	= (string)GetStateValue("CurrentMode");
					if(sDlgType == "Update")
					{
						zResult	= CloseModalView("UpdateFeeType");
					}
					else
					{
						string sFeeTypeDesc = (string)GetControlValue("ebFeeDescription");
						sFeeTypeDesc = sFeeTypeDesc.Trim();

						string sProcessStateCode = (string)GetControlValue("ebProcessState");
						sProcessStateCode = sProcessStateCode.Trim();

						IFeeType objExistingFeeType = (IFeeType)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.FeeType", null, CurrentUser);
						if (objExistingFeeType != null)
						{
							objExistingFeeType.LicenseType.LicenseTypeKey = nAppTypeKey;
							objExistingFeeType.AddOnProcessState.Code = sProcessStateCode;
							objExistingFeeType.AddOnProcessState.LicenseType.LicenseTypeKey = nAppTypeKey;
							objExistingFeeType.FeeLibraryType.FeeTypeKey = objFeeType.FeeLibraryType.FeeTypeKey;

							zResult = objExistingFeeType.LoadByID();

							// A successful load that is not NoDataFound means a matching fee type
							// already exists. The dialog stays open and the lookup's result is
							// returned.
							if (zResult.IsSuccess && (zResult != Result.NoDataFound))
							{
								OpenMessageBox("Fee Type " + sFeeTypeDesc + " already exists.");
								return zResult;
							}
						}
						zResult = CloseModalView("SaveFeeType");
					}
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}
			return zResult;
		}

		/// <summary>
		/// Validates the fee group dialog. In Add mode the trimmed group code is looked up and the
		/// dialog stays open if the code already exists. Update mode closes with no lookup.
		/// </summary>
		public Result OnSaveFeeGroup()
		{
			Result zResult = Result.Success;
			try
			{
				string sDlgType	= (string)GetStateValue("CurrentMode");
				if(sDlgType == "Update")
				{
					zResult	= CloseModalView("UpdateFeeGroup");
				}
				else
				{
					string sFeeGroup = (string)GetControlValue("ebFeeGroup");
					sFeeGroup = sFeeGroup.Trim();
					IFeeGroup objFeeGroup = (IFeeGroup)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.FeeGroup", null, CurrentUser);
					if (objFeeGroup != null)
					{
						objFeeGroup.Code			= sFeeGroup;
						zResult = objFeeGroup.LoadByID();

						if (zResult.IsSuccess && (zResult != Result.NoDataFound))
						{
							OpenMessageBox("Fee Group " + sFeeGroup + " already exists.");
							return zResult;
						}
					}
					zResult = CloseModalView("SaveFeeGroup");
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}
			return zResult;
		}

		/// <summary>
		/// Writes the edited fee type staged under m_FeeType back to storage, then reloads the
		/// license type's fee type list and refreshes the fee types grid.
		/// </summary>
		public Result UpdateFeeType()
		{
			Result zResult = Result.Success;

			// get the data from the modal window

			IFeeType objFeeType = (IFeeType)CompList.GetByID(m_FeeType);
			try
			{
				if (objFeeType != null)
				{
					// A key of 1 or less is treated as unset (OnAddFeeType stages new fee types
					// with key 1). The key saved by OnUpdateFeeType is parsed instead.
					if (objFeeType.FeeTypeKey <= 1)
					{
						objFeeType.FeeTypeKey = Int32.Parse((GetStateValue(m_FeeTypeKey)).ToString());
					}

					// A blank or single-space formula name is cleared so the formula is not
					// stored.
					if ((objFeeType.AddOnConditionFormula.HandlerDisplayName.Length == 0) ||
						(objFeeType.AddOnConditionFormula.HandlerDisplayName.CompareTo(" ") == 0))
					{
						objFeeType.AddOnConditionFormula.Clear();
					}
					// A blank or single-space process state code clears the process state.
					// Otherwise the license type is loaded first, and then the process state is
					// loaded under that key.
					if (objFeeType.AddOnProcessState.Code.Length == 0 || objFeeType.AddOnProcessState.Code.CompareTo(" ") == 0)
					{
						objFeeType.AddOnProcessState.Clear();
					}
					else if (objFeeType.AddOnProcessState.Code.Length > 0)
					{
						objFeeType.AddOnProcessState.LicenseType.LicenseTypeKey = objFeeType.LicenseType.LicenseTypeKey;
						objFeeType.AddOnProcessState.LicenseType.LoadByKey();
						objFeeType.AddOnProcessState.Load();
					}

					objFeeType.ProcessCollectionsRecursively = true;

					// The access group update and the fee type update share one named transaction.
					// The commit happens only if both succeed; any failure rolls back.
					objFeeType.BeginTransaction("UpdateFeeType");
					zResult += UpdateFeeTypeAccessGroup(ref objFeeType);
					if (zResult.IsSuccess)
					{
						zResult = objFeeType.Update();	
						if (zResult.IsSuccess)
						{
							zResult = objFeeType.CommitTransaction("UpdateFeeType");
							if (zResult.IsSuccess)	
							{
								// After the commit, the FeeTypes list is cleared and reloaded for
								// the fee type's license type. It is narrowed to the process state
								// when IsMileStone is set.
								ILicenseType objAppType = (ILicenseType)CompList.GetByID(m_AppTypeCompId);

								objAppType.FeeTypes.Clear();

								objAppType.FeeTypes.LicenseType = objFeeType.LicenseType.LicenseTypeKey;

								if(IsMileStone)
								{
									objAppType.FeeTypes.AddOnProcessState = objFeeType.AddOnProcessState.ProcessStateKey;
								}

								zResult += objAppType.FeeTypes.Load();


								GridState objGridFeeTypes	= (GridState)(GetControlValueContaining("gridFeeTypes"));

								if (objGridFeeTypes != null)
								{
									objGridFeeTypes.Refresh(true);
								}
							}
						}
						else
						{
							objFeeType.RollBackTransaction("UpdateFeeType");
						}
					}
					else
					{
						objFeeType.RollBackTransaction("UpdateFeeType");
						OpenMessageBox("Failed to update the fee type");
					}
				}

				// The current page is reset to the fee schedule tree whether or not the update
				// succeeded, as long as no exception was thrown.
				this.SaveStateValue("CurrentPage", "TradeFeeScheduleTree.aspx");
			}		
			catch (Exception exc)
			{
				zResult += objFeeType.RollBackTransaction("UpdateFeeType");
				OpenErrorBox(exc);
			}
			return zResult;
		}

		/// <summary>
		/// Builds a fee type tree node with "Open Fee Type" and "Delete Fee Type" context commands,
		/// each with its own view access id. It then queues commands that swap it in for sNodeId
		/// and mark the fee type key as having no more child nodes.
		/// </summary>
		private void ReplaceNodeFeeTypeTreeCommands(string sNodeId, string strGroup, string strFeeTypeDesc, int nFeeTypeKey)
		{
			string strFeeTypeKey = nFeeTypeKey.ToString();

			TreeNodeWeb objFeeTypeNode = new TreeNodeWeb(sNodeId, strFeeTypeDesc);
			objFeeTypeNode.IconUrl = "none";
			MenuCommand cmd = new MenuCommand("Open Fee Type", "OnUpdateFeeType");
			cmd.ViewAccessId = 4521;

			objFeeTypeNode.ContextMenu.Add(cmd);

			cmd = new MenuCommand("Delete Fee Type", "OnDeleteFeeType");
			cmd.ViewAccessId = 4522;
			objFeeTypeNode.ContextMenu.Add(cmd);

			Page.AddCommand(new CmdTreeReplaceNode(m_PROCESSMANAGER_TREE_ID, sNodeId, objFeeTypeNode));

			Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, strFeeTypeKey));
		}

		/// <summary>
		/// Stages a new fee type for the selected tree node and opens the standard fee type dialog
		/// in Add mode. An "AF_" node gives a plain fee type for a license type. Any other node is
		/// read as a process state milestone node.
		/// </summary>
		public Result OnAddFeeType()
		{
			Result zResult = Result.Success;

			try
			{
				TreeSelectionState objSelection = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if (objSelection != null)
				{
					ILicenseType objAppType = (ILicenseType)CompList.GetByID(m_AppTypeCompId);
					if(objAppType == null)
					{
						objAppType = (ILicenseType)NewComponent(LicenseTypeMoniker);
						CompList.Add(objAppType, m_AppTypeCompId);
					}
					if(objSelection.ActionNodeId.StartsWith("AF_"))
					{
						// For "AF_" nodes the license type key lies between the three-character
						// prefix and the first "@". For example, "AF_12@x" gives Substring(3, 2),
						// which is "12".
						objAppType.LicenseTypeKey = Int32.Parse(objSelection.ActionNodeId.Substring(3, objSelection.ActionNodeId.IndexOf("@") - 3));

						IFeeType objFeeType = (IFeeType)NewComponent("Welririx.CDR.TradeLicense.FeeType");

						CompList.RemoveByID(m_FeeType);
						CompList.Add(objFeeType, m_FeeType);

						objFeeType.LicenseType.LicenseTypeKey =Int32.Parse(objSelection.ActionNodeId.Substring(3, objSelection.ActionNodeId.IndexOf("@") - 3));

						this.SaveStateValue("PROCESSSTATE", "Fees");

						this.IsMileStone = false;
						this.SaveStateValue("CurrentPage", "TradeFeeStandard.aspx");
						this.SaveStateValue("CurrentMode", "Add");
						zResult = OpenModalWindow(PagePath + "/TradeFeeStandard.aspx", 590, 386, "Fee Type");
					}
					else
					{
						// Milestone node ids hold the process state key after the first three
						// characters and before "*", and the license type key between "*" and "@".
						// For example, "xyz7*12@x" gives process state key 7 and license type key
						// 12.
						int nPos1 = objSelection.ActionNodeId.IndexOf("*");
						int nProcessStateKey = Int32.Parse(objSelection.ActionNodeId.Substring(3, nPos1 - 3));


						int nPos2 = objSelection.ActionNodeId.IndexOf("*") + 1;
						int nLicenseTypeKey = Int32.Parse(objSelection.ActionNodeId.Substring(nPos2, objSelection.ActionNodeId.IndexOf("@") - nPos2));
		
						objAppType.LicenseTypeKey = nLicenseTypeKey;
						objAppType.FeeTypes.LicenseType = nLicenseTypeKey;

						objAppType.FeeTypes.AddOnProcessState = nProcessStateKey;
						zResult = objAppType.FeeTypes.Load();

						IFeeType objFeeType = (IFeeType)NewComponent("Welririx.CDR.TradeLicense.FeeType");
						CompList.RemoveByID(m_FeeType);
						CompList.Add(objFeeType, m_FeeType);

						objFeeType.Clear();
							
						objFeeType.AddOnProcessState.ProcessStateKey = nProcessStateKey;
						objFeeType.LicenseType.LicenseTypeKey = nLicenseTypeKey;
						// Key 1 marks the new fee type as unsaved. UpdateFeeType reads any key of
						// 1 or less the same way.
						objFeeType.FeeTypeKey = 1;
						objFeeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.Licensing;

						// The dialog opens only if the milestone's process state loads by key.
						// Otherwise the failed result is returned with no dialog.
						zResult = objFeeType.AddOnProcessState.LoadByKey();
						if (zResult.IsSuccess)
						{
							this.IsMileStone = true;
							this.SaveStateValue("PROCESSSTATE", "Fees");
							this.SaveStateValue("CurrentPage", "TradeFeeStandard.aspx");
							this.SaveStateValue("CurrentMode", "Add");
							zResult = OpenModalWindow(PagePath + "/TradeFeeStandard.aspx", 590, 386, "Fee Type");
						}
					}
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}
			return zResult;
		}

		/// <summary>
		/// Adds the new fee type staged by OnAddFeeType. It runs only when both a license type and
		/// a fee type are staged, and the license type key is copied from the staged license type.
		/// </summary>
		public Result SaveFeeType()
		{
			Result zResult = Result.Success;
			try
			{
				ILicenseType objAppType = (ILicenseType)CompList.GetByID(m_AppTypeCompId);
				if (objAppType != null)
				{
					IFeeType objFeeType = (IFeeType)CompList.GetByID(m_FeeType);
					if (objFeeType != null)
					{
						objFeeType.LicenseType.LicenseTypeKey = objAppType.LicenseTypeKey;

						// Blank process state codes and formula names are cleared in the same way
						// as in UpdateFeeType, so only filled-in references are stored.
						if (objFeeType.AddOnProcessState.Code.Length == 0 || objFeeType.AddOnProcessState.Code.CompareTo(" ") == 0)
						{
							objFeeType.AddOnProcessState.Clear();
						}
						else
						{
							objFeeType.AddOnProcessState.LicenseType.LicenseTypeKey = objAppType.LicenseTypeKey;
							objFeeType.AddOnProcessState.LicenseType.LoadByKey();
							objFeeType.AddOnProcessState.Load();
						}

						objFeeType.ProcessCollectionsRecursively = true;

						if ((objFeeType.AddOnConditionFormula.HandlerDisplayName.Length == 0) ||
							(objFeeType.AddOnConditionFormula.HandlerDisplayName.CompareTo(" ") == 0))
						{
							objFeeType.AddOnConditionFormula.Clear();
						}

						// The insert and the creation of its access group run in one transaction.
						// A failure in either step rolls back the whole transaction.
						objFeeType.BeginTransaction("SaveFeeType");
						zResult = objFeeType.Add();
						if (zResult.IsSuccess)
						{
							zResult += CreateFeeTypeAccessGroup(ref objFeeType);
							if (zResult.IsSuccess)
							{
								zResult += objFeeType.CommitTransaction("SaveFeeType");
								if (zResult.IsSuccess)
								{
									// The list is reloaded for the license type and narrowed by
									// process state when IsMileStone is set, the same as after an
									// update. IsClean is set only after the commit succeeds.
									objAppType.FeeTypes.Clear();

									objAppType.FeeTypes.LicenseType = objFeeType.LicenseType.LicenseTypeKey;

									if(IsMileStone)
									{
										objAppType.FeeTypes.AddOnProcessState = objFeeType.AddOnProcessState.ProcessStateKey;
									}

									zResult += objAppType.FeeTypes.Load();

									GridState objGridFeeTypes	= (GridState)(GetControlValueContaining("gridFeeTypes"));

									if (objGridFeeTypes != null)
									{
										objGridFeeTypes.Refresh(true);
									}

									this.IsClean = true;
								}
							}
							else
							{
								objFeeType.RollBackTransaction("SaveFeeType");
							}
						}
						else
						{
							objFeeType.RollBackTransaction("SaveFeeType");
						}
					}
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}
			return zResult;
		}

		/// <summary>
		/// Replaces any staged fee group with a fresh component and opens the fee group dialog in
		/// Add mode. The dialog opens even if the component could not be created.
		/// </summary>
		public Result OnAddFeeGroup()
		{
			Result zResult = Result.Success;

			try
			{
				IFeeGroup objFeeGroup = (IFeeGroup)CompList.GetByID(m_FeeGroup);
				if (objFeeGroup != null)
				{
					CompList.Remove(objFeeGroup, m_FeeGroup);
				}

				objFeeGroup = (IFeeGroup)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.FeeGroup", null, CurrentUser);
				if (objFeeGroup != null)
				{
					CompList.Add(objFeeGroup, m_FeeGroup);

				}
				this.SaveStateValue("CurrentPage", "TradeFeeGroup.aspx");
				this.SaveStateValue("CurrentMode", "Add");
				zResult = OpenModalWindow(PagePath + "/TradeFeeGroup.aspx", 800, 636	, "Fee Group");

			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}
			return zResult;
		}

		/// <summary>
		/// Adds the staged fee group once its dialog is confirmed. It does nothing unless the tree
		/// has a selection state.
		/// </summary>
		public Result SaveFeeGroup()
		{
			Result zResult = Result.Success;
			try
			{
				TreeSelectionState objSelection = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if (objSelection == null)
				{
					return zResult;
				}

				IFeeGroup objFeeGroup	= (IFeeGroup)CompList.GetByID(m_FeeGroup);
				if (objFeeGroup != null)
				{
					objFeeGroup.BeginTransaction();

					zResult = objFeeGroup.Add();
					if (zResult.IsSuccess)
					{
						objFeeGroup.CommitTransaction();
						// After the commit, the fee schedules branch is repopulated so the new
						// group appears in the tree.
						zResult = PopulateChildNodes(m_FEESCHEDULES_ID);
						this.IsClean = true;
					}
					else
					{
						objFeeGroup.RollBackTransaction();
						base.OpenMessageBox("Failed to add a new fee group.");
					}
				}
				this.SaveStateValue("CurrentPage", "TradeFeeScheduleTree.aspx");
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}
			return zResult;
		}

		public Result OnDeleteFeeGroup()
		{
			Result zResult = Result.Success;
			try
			{
				TreeSelectionState objSelection = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if (objSelection == null)
				{
					return zResult;
				}

				string sFeeGroup = objSelection.ActionNodeId;

				if (CheckFeeNodes(sFeeGroup))
				{
					base.OpenMessageBox("Remove the children nodes before deleting this fee group,");
					return zResult;
				}

				IFeeGroup objFeeGroup = (IFeeGroup)NewComponent("Welririx.CDR.TradeLicense.FeeGroup");
				if (objFeeGroup != null)
				{
					// A node id such as "GEN@FS" gives the code "GEN". An id with no "@FS" makes
					// LastIndexOf return -1, Substring throws, and the exception goes to the error
					// box.
					objFeeGroup.Code		= sFeeGroup.Substring(0, sFeeGroup.LastIndexOf("@FS"));
					zResult = objFeeGroup.LoadByID();
					if (zResult.IsSuccess && (zResult != Result.NoDataFound))
					{
						objFeeGroup.BeginTransaction();

						zResult = objFeeGroup.Delete();
						if (zResult.IsSuccess)
						{
							objFeeGroup.CommitTransaction();
							// The tree node is removed only after the delete has been committed.
							Page.AddCommand(new CmdTreeDeleteNode(m_PROCESSMANAGER_TREE_ID,sFeeGroup));
						}
						else
						{
							objFeeGroup.RollBackTransaction();
							base.OpenMessageBox("Failed to delete the selected fee group.");					
						}
					}
					else
					{
						base.OpenMessageBox("Couldn't find the selected fee group in the system.");
					}
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}
			return zResult;		
		}

		/// <summary>
		/// Loads the selected fee group into the staged component and opens the dialog in Update
		/// mode. Nothing happens when no fee group has been staged, for example when OnAddFeeGroup
		/// has not run in this session. Groups that still have fees are refused.
		/// </summary>
		public Result OnUpdateFeeGroup()
		{
			Result zResult = Result.Success;			
			try
			{
				TreeSelectionState objSelection = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if (objSelection == null)
				{
					return zResult;
				}

				string	strFeeGroup = objSelection.ActionNodeId;

				if (CheckFeeNodes(strFeeGroup))
				{
					base.OpenMessageBox("The selected fee group has fee(s)");
					return zResult;
				}

				IFeeGroup objFeeGroup = (IFeeGroup)CompList.GetByID(m_FeeGroup);
				if (objFeeGroup != null)
				{
					objFeeGroup.Code			= strFeeGroup.Substring(0, strFeeGroup.LastIndexOf("@FS"));
					zResult = objFeeGroup.LoadByID();
					if (zResult.IsSuccess && (zResult != Result.NoDataFound))
					{
						this.SaveStateValue("CurrentPage", "TradeFeeGroup.aspx");
						this.SaveStateValue("CurrentMode", "Update");
						zResult = OpenModalWindow(PagePath + "/TradeFeeGroup.aspx", 800, 636	, "Fee Group");
					}	
					else
					{
						base.OpenMessageBox("Failed to load the selected fee group");
					}
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}
			return zResult;		
		}
	}
}
