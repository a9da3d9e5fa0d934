/*
 * Manages license-type setup screens that hang off one process-manager tree, each driven by the
 * node id the user acts on. DisplayNodeGrid and LoadChildNodes read the tree's action node and
 * pick a grid loader or child-node builder from the id's prefix or suffix. ReviewCVGrpUpdate saves
 * one edited row linking a review type to a code violation group, inside a transaction. The
 * inspection and review detail-type handlers open a child applet with a collection, an item and a
 * mode, then refresh the grid when it calls back. Components live in CompList under fixed ids, and
 * state values such as "DtlTypeNode" carry the selected node from DisplayNodeGrid to the create
 * handlers.
 */
using System;
using System.Collections;
using System.Web;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.Core.Security;
using Welririx.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Dialogs;
using Welririx.UI.Web.Utilities;
using Welririx.UI.Web.Events;


namespace Welririx.CDR.TradeLicense
{
	public partial class TradeProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
	{
		/// <summary>
		/// Loads the grid row's stored link by its key, applies the edited dates, review type and
		/// group, checks both codes exist, refuses a duplicate link and updates. It then commits or
		/// rolls back and reloads the collection so the grid shows stored data.
		/// </summary>
		public Result ReviewCVGrpUpdate()
		{
			Result res = Result.Success;
			// Reuses the component cached in CompList when present; otherwise a new one is built
			// but is not added to CompList here.
			IReviewTypeCodeViolationGroup oReviewTypeCVGrp = (IReviewTypeCodeViolationGroup)this.CompList.GetByID(m_ReviewTypeCVGroupId);
			if (oReviewTypeCVGrp == null)
				oReviewTypeCVGrp = (IReviewTypeCodeViolationGroup)NewComponent("Welririx.CDR.TradeLicense.ReviewTypeCodeViolationGroup",this.CurrentUser);
			// The collection must already be in CompList; if it or either component is missing,
			// only the "Unable to load all components" message is shown.
			IReviewTypeCodeViolationGroupCollection oReviewTypeCVGrps = (IReviewTypeCodeViolationGroupCollection)CompList.GetByID(m_ReviewTypeCVGroupCollId);
			// A scratch component whose only job is to check, by Load, that the typed group code
			// exists.
			ICodeViolationGroup oCVGrpMatch = (ICodeViolationGroup)NewComponent("Welririx.CDR.TradeLicense.CodeViolationGroup",this.CurrentUser);
			
			if (oReviewTypeCVGrp != null && oReviewTypeCVGrps != null && oCVGrpMatch != null)
			{
				// Requires "AppTypeKey" to have been saved as an Int32; it sets the license type
				// on the review type and filters the reload below.
				Int32 appTypeKey = (Int32)this.GetStateValue("AppTypeKey");
				try
				{
					GridState oGridState = (GridState)GetControlValueContaining("grReviewTypeCVGrps");

					// Exactly one updated row is handled per call; zero or several rows fall
					// through to the message below.
					if (oGridState != null && oGridState.UpdatedRows.Count == 1)
					{
						oReviewTypeCVGrp.BeginTransaction();

						try
						{
							foreach (GridState.GridRow gridRow in oGridState.UpdatedRows)
							{
								// Cleared before each row so no values from an earlier load carry
								// over into the key lookup.
								oReviewTypeCVGrp.Clear();
								// The property name comes from the column's Bind, so the grid's
								// binding decides which property receives the key.
								String sName = gridRow.Cells["gcKey"].Column.Bind;
								res = oReviewTypeCVGrp.SetProperty(sName, gridRow.Cells["gcKey"].Value);
								res = oReviewTypeCVGrp.Load();

								if (res.IsSuccess == true && res.IsNoDataFound == false)
								{
									sName = gridRow.Cells["gcEffDate"].Column.Bind;
									res = oReviewTypeCVGrp.SetProperty(sName, gridRow.Cells["gcEffDate"].Value);
									sName = gridRow.Cells["gcExpDate"].Column.Bind;
									res += oReviewTypeCVGrp.SetProperty(sName, gridRow.Cells["gcExpDate"].Value);

									oReviewTypeCVGrp.ReviewType.Code = (String)gridRow.Cells["gcReviewType"].Value;
									oReviewTypeCVGrp.ReviewType.LicenseType.LicenseTypeKey = appTypeKey;

									IReviewType tempReviewType = (IReviewType)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ReviewType", null, this.CurrentUser);
									if(tempReviewType != null)
									tempReviewType = oReviewTypeCVGrp.ReviewType;
									// Validation runs only if the date setters succeeded;
									// ValidateReviewType may replace the object through ref, and
									// the result is written back only on success.
									if (res.IsSuccess)
										res = ValidateReviewType(ref tempReviewType, oReviewTypeCVGrp.ReviewType.LicenseType,false,"");
									if(res.IsSuccess)
									{
										oReviewTypeCVGrp.ReviewType = tempReviewType;
									}

									if (res.IsNoDataFound == true)
									{
										this.OpenMessageBox("Unable to find " + (String)gridRow.Cells["gcReviewType"].Value + " Review type in this License type. Or Review Type is expired.");
									}

									if (res.IsSuccess == true && res.IsNoDataFound == false)
									{
										oCVGrpMatch.Code = (String)gridRow.Cells["gcCVGrp"].Value;
										res = oCVGrpMatch.Load();

										// A successful load that finds no data means the typed
										// group code does not exist, so nothing is updated for
										// this row.
										if (res.IsSuccess == true && res.IsNoDataFound == true)
										{
											this.OpenMessageBox("Unable to find Code Violation Group " + (String)gridRow.Cells["gcCVGrp"].Value + ".");
										}
										else if (res.IsSuccess)
										{
											oReviewTypeCVGrp.CodeViolationGroup.Code = (String)gridRow.Cells["gcCVGrp"].Value;

											// For example, editing row key 57: an existing link
											// key of 57 (the same row) or 0 (no link) lets the
											// update run, but 63 means another row already links
											// this review type and group.
											int nExistingLinkKey = doesReviewLinkExist(oReviewTypeCVGrp.ReviewType.ReviewTypeKey, oReviewTypeCVGrp.CodeViolationGroup.Code);
											if (nExistingLinkKey == (int)gridRow.Cells["gcKey"].Value || nExistingLinkKey == 0)
											{
												res = oReviewTypeCVGrp.Update();
											}
											else
											{
												this.OpenMessageBox("Unable to update Review Type. The Review Type " + (String)gridRow.Cells["gcReviewType"].Value + " already exist in Code Violation Group " + (String)gridRow.Cells["gcCVGrp"].Value + ".");
											}
										}
									}
								}
								else
								{
									this.OpenMessageBox("Record not found.");
								}
							}

							// Any failure or not-found result left in res rolls back everything
							// done since BeginTransaction.
							if (res.IsSuccess && !res.IsNoDataFound)
							{
								res = oReviewTypeCVGrp.CommitTransaction();
							}
							else
							{
								res = oReviewTypeCVGrp.RollBackTransaction();
							}

							// The reload and grid refresh run after both commit and rollback, so
							// the grid always shows what is stored.
							oReviewTypeCVGrps.Clear();
							oReviewTypeCVGrps.LoadByAppType(appTypeKey);

							oGridState.Refresh(true);
						}
						catch (System.Exception ex)
						{
							oReviewTypeCVGrp.RollBackTransaction();
							// The transaction is rolled back first, and the caller receives a
							// Critical result carrying the exception.
							res = new Result(30138, ResultSeverity.Critical, "Exception updating grid data", ex);
							this.OpenErrorBox(ex);
						}
					}
					else
					{
						this.OpenMessageBox("Unable to find grid or rows to add to grid.");
					}
				}
				catch (System.Exception exOuter)
				{
					this.OpenErrorBox(exOuter);
				}
				// Clears the component at the end of every call, even after an error, so the next
				// update starts with no row values.
				oReviewTypeCVGrp.Clear();
			}
			else
			{
				this.OpenMessageBox("Unable to load all components.");
			}
			return res;
		}

		/// <summary>
		/// Fills a fresh component with the group code and review type key, loads by them and
		/// returns the resulting key; the caller treats 0 as no existing link.
		/// </summary>
		public int doesReviewLinkExist(int typeKey, string cvGroup)
		{
			IReviewTypeCodeViolationGroup oReviewTypeCVGrpMatch = (IReviewTypeCodeViolationGroup)NewComponent("Welririx.CDR.TradeLicense.ReviewTypeCodeViolationGroup",this.CurrentUser);
			oReviewTypeCVGrpMatch.CodeViolationGroup.Code = cvGroup;
			oReviewTypeCVGrpMatch.CodeViolationGroup = oReviewTypeCVGrpMatch.CodeViolationGroup;
			oReviewTypeCVGrpMatch.ReviewType.ReviewTypeKey = typeKey;
			oReviewTypeCVGrpMatch.ReviewType = oReviewTypeCVGrpMatch.ReviewType;
			oReviewTypeCVGrpMatch.LoadByID();

			return oReviewTypeCVGrpMatch.ReviewTypeCodeViolationGroupKey;
		}

		
		#region Event Methods
		/// <summary>
		/// Adds a "Code Violation Groups" node under nodeID when the user holds either of the two
		/// access rights checked; otherwise nothing is added and Success is returned.
		/// </summary>
		private Result AddCodeViolationNode(Int32 dApTypeKey, Int32 dProcStateKey,string nodeID)
		{
			Result res = Result.Success;

			try
			{
                if ((this.CurrentUser.HasAccess(38032) || this.CurrentUser.HasAccess(38036)))
				{
					if (dProcStateKey == 1)
					{												// if at top level of info or work sequence then add categories
						// Substring(4) drops the first four characters of the parent id, so a
						// parent id "ABCD12" gives the child id "GRP_12".
						TreeNodeWeb oTreeNodeWeb = new TreeNodeWeb("GRP_" + nodeID.Substring(4), "Code Violation Groups");
						oTreeNodeWeb.IconUrl = "none";
						// add children nodes into received TreeView contrl on page
						Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID,nodeID,oTreeNodeWeb,true));
					}
					else
					{																					// if below top level of info or work sequence then add categories
						// For type key 7 and process state 3 this gives "PSI_7@PS3", which
						// DisplayNodeGrid routes to LoadInspectionsGrid by its "PSI_" prefix.
						String sAddOrInfCodeViolationGroupsNodeId = "PSI_" + dApTypeKey.ToString() + "@PS" + dProcStateKey.ToString();
						TreeNodeWeb oTreeNodeWeb = new TreeNodeWeb(sAddOrInfCodeViolationGroupsNodeId, "Code Violation Groups");
						oTreeNodeWeb.IconUrl = "none";
						// add children nodes into received TreeView contrl on page
						Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID,nodeID,oTreeNodeWeb,true));
						// Unlike the top-level branch, the new node is followed by
						// CmdNoMoreTreeNodes for its own id.
						this.Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID,sAddOrInfCodeViolationGroupsNodeId));

		
					}
				}
				return res;
			}
			catch (Exception ex)
			{
				// The error is shown to the user, but res is still Success, so the caller carries
				// on.
				this.OpenErrorBox(ex);
				return res;
			}
		}

		/// <summary>
		/// Needs access right 38032; the child id reuses the parent id after its first four
		/// characters, behind "VCAT_".
		/// </summary>
		private Result AddInspCodeViolationCategoryNode(string nodeID)
		{
			Result res = Result.Success;

			try
			{
				if (this.CurrentUser.HasAccess(38032))
				{
					TreeNodeWeb oTreeNodeWeb = new TreeNodeWeb("VCAT_" + nodeID.Substring(4), "Inspections");
					oTreeNodeWeb.IconUrl = "none";
					// add children nodes into received TreeView contrl on page
					Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID,nodeID,oTreeNodeWeb,true));
					this.Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID,"VCAT_" + nodeID.Substring(4)));

				}
				return res;
			}
			catch (Exception ex)
			{
				this.OpenErrorBox(ex);
				return res;
			}
		}

		/// <summary>
		/// Same pattern as the inspections node, but needs right 38036 and uses the "RCAT_" prefix
		/// and "Reviews" text.
		/// </summary>
		private Result AddReviewCodeViolationCategoryNode(string nodeID)
		{
			Result res = Result.Success;

			try
			{
				if (this.CurrentUser.HasAccess(38036))
				{
					TreeNodeWeb oTreeNodeWeb = new TreeNodeWeb("RCAT_" + nodeID.Substring(4), "Reviews");
					oTreeNodeWeb.IconUrl = "none";
					// add children nodes into received TreeView contrl on page
					Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID,nodeID,oTreeNodeWeb,true));
					this.Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID,"RCAT_" + nodeID.Substring(4)));

				}
				return res;
			}
			catch (Exception ex)
			{
				this.OpenErrorBox(ex);
				return res;
			}
		}
		#endregion Event Methods
		#region "Populate CodeViolationGroups"

		/// <summary>
		/// bHandled is set true before anything else, so callers treat every call as handled, even
		/// when the id matches neither suffix or an error is shown.
		/// </summary>
		private void LoadLicenseDetailsGrid(string nodeID,out bool bHandled)
		{
			bHandled = true;
			try
			{
				ILicenseDetailTypeCollection oLDTypes=null;
				// A license-type node filters the collection by license type and shows the add-on
				// view; a process-state node below filters by process state and shows the plain
				// details view.
				if(nodeID.EndsWith(m_LicenseTypeNodeSuffix))
				{
					// The collection is cached in CompList under one id and reused on later
					// selections.
					oLDTypes = (ILicenseDetailTypeCollection)this.CompList.GetByID(m_DETAILTYPECOLLECTION_ID);
					if(oLDTypes==null)
					{	
						oLDTypes = (ILicenseDetailTypeCollection)this.NewComponent("Welririx.CDR.TradeLicense.LicenseDetailTypeCollection");
						if(oLDTypes!=null)
						{	
							this.CompList.Add(oLDTypes,m_DETAILTYPECOLLECTION_ID);
						}
					}
					// Cleared before the new filter so rows from the previous node are not kept.
					oLDTypes.Clear();
					// The key is the text between prefix and suffix: with a 4-character prefix and
					// a 3-character suffix, a 9-character id yields the 2 characters starting at
					// index 4.
					oLDTypes.LicenseType = int.Parse(nodeID.Substring(m_LicenseDetailsNodePrefix.Length,
						nodeID.Length-m_LicenseDetailsNodePrefix.Length-m_LicenseTypeNodeSuffix.Length));
					oLDTypes.Load();
					CmdSwapView swapResult;
                    SwapView("uccTypes", base.PagePath + "/TradeLicenseDetailsAddOn.ascx", out swapResult);
				}
				else if(nodeID.EndsWith(m_ProcessStateNodeSuffix))
				{
					// Records the details group display text under "PROCESSSTATE" before the
					// process-state view is shown.
					SaveStateValue("PROCESSSTATE",m_DetailsGroupNodeDisplayText);

					oLDTypes = (ILicenseDetailTypeCollection)this.CompList.GetByID(m_DETAILTYPECOLLECTION_ID);
					if(oLDTypes==null)
					{	
						oLDTypes = (ILicenseDetailTypeCollection)this.NewComponent("Welririx.CDR.TradeLicense.LicenseDetailTypeCollection");
						if(oLDTypes!=null)
						{	
							this.CompList.Add(oLDTypes,m_DETAILTYPECOLLECTION_ID);
						}
					}
					oLDTypes.Clear();
					oLDTypes.AddOnProcessState = int.Parse(nodeID.Substring(m_LicenseDetailsNodePrefix.Length,
						nodeID.Length-m_LicenseDetailsNodePrefix.Length-m_ProcessStateNodeSuffix.Length));
					oLDTypes.Load();
					CmdSwapView swapResult;
                    SwapView("uccTypes", base.PagePath + "/TradeLicenseDetails.ascx", out swapResult);
				}
			}
			catch(Exception ex)
			{
				this.OpenErrorBox(ex);
			}
		}
		#endregion End of Populate CodeViolationGroups
		/// <summary>
		/// Both add methods catch their own exceptions and always return Success, so the reviews
		/// node is always attempted after the inspections node.
		/// </summary>
		private Result PopulateCodeViolationGroup(string nodeID)
		{
			Result res = Result.Success;

			// populating inspection code violation category node
			res = AddInspCodeViolationCategoryNode(nodeID);

			// populating review code violation category node
			if (res.IsSuccess)
				res = AddReviewCodeViolationCategoryNode(nodeID);

			return res;
		}

		#region Review and Inspection Detail Types for Trade Lic

		// Inspection Detail Types ////////////////////////////////////////////////////////////

		#region Event Methods			// these are invoked from client (browser) via postbacks

		public Result OnCreateInspectionDetailType()
		{
			// Creates a new inspection detail type for the selected license type or process state
			// and opens the child applet in "Add" mode; the grid refreshes when it calls back.
			Result ret = Result.Success;

			// save the mode (to be determined from the code that loads the page)
			this.SaveStateValue("CurrentMode","Add");

            // With no tree selection state, nothing is opened and Success is returned.
            TreeSelectionState tss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
			if (tss != null)
			{
				// Resolve the palette node selected
				string nodeSelected = "";

				bool bIsNodeOK;

				// The tree's action node is used only if NodeTypeMatch confirms it fits the grid
				// shown; otherwise the "DtlTypeNode" saved by DisplayNodeGrid is used.
				ret = NodeTypeMatch(tss,"gridInspectionDetails","gridColumn5",m_InspectionDetailsNodePrefix,out bIsNodeOK);
				if (ret.IsSuccess)
				{
					if (bIsNodeOK == true)
						nodeSelected = tss.ActionNodeId;
					else if (this.GetStateValue("DtlTypeNode") != null)
						nodeSelected = this.GetStateValue("DtlTypeNode").ToString();

					if (nodeSelected.Length == 0)
						ret += new Result(21,Welririx.Core.ResultSeverity.SeverityInternal,"Invalid Node Selection");

					else
					{
						IInspectionDetailTypeCollection oDTypes = (IInspectionDetailTypeCollection)this.CompList.GetByID(m_INSPECTIONDETAILTYPECOLLECTION_ID);

						// Drops any earlier instance so the id holds only the new item passed to
						// the child applet.
						if (this.CompList.GetByID(m_INSPECTIONDETAILTYPE_ID) != null)
							this.CompList.RemoveByID(m_INSPECTIONDETAILTYPE_ID);

						IInspectionDetailType oDType = (IInspectionDetailType)NewComponent(InspectionDetailTypeMoniker);

						if(oDType!=null)
						{	
							this.CompList.Add(oDType,m_INSPECTIONDETAILTYPE_ID);
						}

						// The child applet receives the collection, the item and the mode in this
						// order.
						ArrayList args = new ArrayList();
						args.Add(oDTypes);
						args.Add(oDType);
						args.Add("Add");
						// A process-state id sets the add-on process state; any other id is parsed
						// as a license type key between the same prefix and the license-type
						// suffix.
						if (nodeSelected.EndsWith(m_ProcessStateNodeSuffix))
						{
							// A node for a record at the process state level has been selected
							int processStateKey = int.Parse(nodeSelected.Substring(m_InspectionDetailsNodePrefix.Length,
								nodeSelected.Length-m_InspectionDetailsNodePrefix.Length-m_ProcessStateNodeSuffix.Length));

								oDType.InspectionType.AddOnProcessState.ProcessStateKey = processStateKey;

								ret+= oDType.InspectionType.AddOnProcessState.LoadByKey();

							// The child applet opens even if LoadByKey failed; that result is only
							// added into ret.
							this.CallChildApplet(InspectionDetailAppletMoniker,new EventDelegate(this.UpdateInspectionDetailsGrid),args);							
						}
						else 
						{
							// A node for a record at the application type level has been selected
							int appTypeKey = int.Parse(nodeSelected.Substring(m_InspectionDetailsNodePrefix.Length,
								nodeSelected.Length-m_InspectionDetailsNodePrefix.Length-m_LicenseTypeNodeSuffix.Length));

							oDType.InspectionType.LicenseType.LicenseTypeKey = appTypeKey;

							ret+= oDType.InspectionType.LicenseType.LoadByKey();

							this.CallChildApplet(InspectionDetailAppletMoniker,new EventDelegate(this.UpdateInspectionDetailsGrid),args);	
						}	
					}
				}
			}
			return ret;
		}

		public Result OnEditInspectionDetailType(int inspectionDetailTypeKey)
		{
			// Finds the item by key in the cached collection and opens the child applet in
			// "Update" mode; an unknown key opens nothing and still returns Success.
			Result ret = Result.Success;

			bool bFound = false;

			// save the mode (to be determined from the code that loads the page)
			this.SaveStateValue("CurrentMode","Update");

			// The collection must already be registered in CompList, since the loop below reads it
			// directly.
			IInspectionDetailTypeCollection oDTypes = (IInspectionDetailTypeCollection)this.CompList.GetByID(m_INSPECTIONDETAILTYPECOLLECTION_ID);

			IInspectionDetailType oDType = null;

			foreach (IInspectionDetailType dtype in oDTypes)
			{
				if (dtype.InspectionDetailTypeKey == inspectionDetailTypeKey)
				{	
					oDType = dtype;
					bFound = true;
					break;
				}
			}

			if (bFound)
			{
				ArrayList args = new ArrayList();
				args.Add(oDTypes);
				args.Add(oDType);
				args.Add("Update");
				this.CallChildApplet(InspectionDetailAppletMoniker,new EventDelegate(this.UpdateInspectionDetailsGrid),args);							
					
			}

			return ret;
		}


		public Result OnDeleteInspectionDetailType(params object[] obj)
		{
			// Deletes the grid's deleted rows, then removes the access group of the detail type.
			Result ret = Result.Success;

			GridState oDetails = (GridState)this.GetControlValueContaining("gridInspectionDetails");

			if (oDetails != null)
			{
				IInspectionDetailType oDType = (IInspectionDetailType)NewComponent(InspectionDetailTypeMoniker);
				IAccessGroup oAccess = (IAccessGroup)NewComponent("Welririx.Core.AccessControl.AccessGroup");

				if ((oDType != null) && (oAccess != null))
				{
					// Only the first deleted key is used to find the access group.
					oDType.PrimaryKey = oDetails.DeletedKeys[0];
					oDType.LoadByKey();

					// The access group key is read before the rows are deleted, while the record
					// can still be loaded.
					int nAccessGrpKey = oDType.AccessItem.AccessGroup.AccessGroupKey;
					
					ret = base.DeleteGridRows(oDetails, m_INSPECTIONDETAILTYPECOLLECTION_ID);

					// The access group is removed only when the row deletion succeeded.
					if (ret.IsSuccess)
						ret = oAccess.DeleteAccessGrp(nAccessGrpKey);
				}
			}

			return ret;
		}

		public Result UpdateInspectionDetailsGrid (params object[] val)
		{
			// Callback for the child applet; it ignores its arguments and refreshes the inspection
			// details grid if one is found.
			Result ret = Result.Success;

			GridState oGrid = this.FindGridState("gridInspectionDetails");

			if (oGrid != null)
				oGrid.Refresh(true); 

			return ret;
		}

		// Review Detail Types ////////////////////////////////////////////////////////////////

		public Result OnEditReviewDetailType(int reviewDetailTypeKey)
		{
			// Same as the inspection edit handler, but over the review detail collection, child
			// applet and grid.
			Result ret = Result.Success;

			bool bFound = false;

			// save the mode (to be determined from the code that loads the page)
			this.SaveStateValue("CurrentMode","Update");

			IReviewDetailTypeCollection oDTypes = (IReviewDetailTypeCollection)this.CompList.GetByID(m_REVIEWDETAILTYPECOLLECTION_ID);

			IReviewDetailType oDType = null;

			foreach (IReviewDetailType dtype in oDTypes)
			{
				if (dtype.ReviewDetailTypeKey == reviewDetailTypeKey)
				{	
					oDType = dtype;
					bFound = true;
					break;
				}
			}

			if (bFound)
			{
				ArrayList args = new ArrayList();
				args.Add(oDTypes);
				args.Add(oDType);
				args.Add("Update");
				this.CallChildApplet(ReviewDetailAppletMoniker,new EventDelegate(this.UpdateReviewDetailsGrid),args);							
					
			}

			return ret;
		}

		public Result UpdateReviewDetailsGrid (params object[] val)
		{
			// Callback for the review detail child applet; it refreshes the review details grid if
			// one is found.
			Result ret = Result.Success;

			GridState oGrid = this.FindGridState("gridReviewDetails");

			if (oGrid != null)
				oGrid.Refresh(true); 

			return ret;
		}

		public Result OnCreateReviewDetailType()
		{
			// Same flow as the inspection create handler, using the review prefix, collection ids,
			// moniker and grid.
			Result ret = Result.Success;

			// save the mode (to be determined from the code that loads the page)
			this.SaveStateValue("CurrentMode","Add");

            TreeSelectionState tss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
			if (tss != null)
			{
				// Resolve the palette node selected
				string nodeSelected = "";

				bool bIsNodeOK;

				ret = NodeTypeMatch(tss,"gridReviewDetails","gridColumn5",m_ReviewDetailsNodePrefix,out bIsNodeOK);
				if (ret.IsSuccess)
				{
					if (bIsNodeOK == true)
						nodeSelected = tss.ActionNodeId;
					else if (this.GetStateValue("DtlTypeNode") != null)
						nodeSelected = this.GetStateValue("DtlTypeNode").ToString();

					if (nodeSelected.Length == 0)
						ret += new Result(21,Welririx.Core.ResultSeverity.SeverityInternal,"Invalid Node Selection");

					else
					{
						IReviewDetailTypeCollection oDTypes = (IReviewDetailTypeCollection)this.CompList.GetByID(m_REVIEWDETAILTYPECOLLECTION_ID);

						if (this.CompList.GetByID(m_REVIEWDETAILTYPE_ID) != null)
							this.CompList.RemoveByID(m_REVIEWDETAILTYPE_ID);

						IReviewDetailType oDType = (IReviewDetailType)NewComponent(ReviewDetailTypeMoniker);

						if(oDType!=null)
						{	
							this.CompList.Add(oDType,m_REVIEWDETAILTYPE_ID);
						}

						ArrayList args = new ArrayList();
						args.Add(oDTypes);
						args.Add(oDType);
						args.Add("Add");
						if (nodeSelected.EndsWith(m_ProcessStateNodeSuffix))
						{
							// A node for a record at the process state level has been selected
							int processStateKey = int.Parse(nodeSelected.Substring(m_ReviewDetailsNodePrefix.Length,
								nodeSelected.Length-m_ReviewDetailsNodePrefix.Length-m_ProcessStateNodeSuffix.Length));

								oDType.ReviewType.AddOnProcessState.ProcessStateKey = processStateKey;

								ret+= oDType.ReviewType.AddOnProcessState.LoadByKey();

							this.CallChildApplet(ReviewDetailAppletMoniker,new EventDelegate(this.UpdateReviewDetailsGrid),args);							
						}
						else 
						{
							// A node for a record at the application type level has been selected
							int appTypeKey = int.Parse(nodeSelected.Substring(m_ReviewDetailsNodePrefix.Length,
								nodeSelected.Length-m_ReviewDetailsNodePrefix.Length-m_LicenseTypeNodeSuffix.Length));

							oDType.ReviewType.LicenseType.LicenseTypeKey = appTypeKey;

							ret+= oDType.ReviewType.LicenseType.LoadByKey();

							this.CallChildApplet(ReviewDetailAppletMoniker,new EventDelegate(this.UpdateReviewDetailsGrid),args);	
						}	
					}
				}
			}
			return ret;
		}


		#endregion

		#region Helper Methods

		/// <summary>
		/// bMatch is true only when the action node starts with sPrefix and the grid's sColID
		/// column has the matching visibility. A prefix mismatch returns Success with bMatch false;
		/// a null state or name, or a missing grid, returns the "Node selection failed" result.
		/// </summary>
		public Result NodeTypeMatch(TreeSelectionState tss,string sGridName, string sColID, string sPrefix,out bool bMatch)
		{
			Result ret = Result.Success;

			bMatch = false;

			if (tss != null && sGridName != null)
			{
				string actionNode = tss.ActionNodeId;

				// Makes it significantly easier to handle the palette tree 
				// by restricting the node id prefix to uppercase and 
				// existing only in that context
				if (actionNode.StartsWith(sPrefix))
				{
					GridState oGrid = (GridState)this.GetControlValueContaining(sGridName);
					if (oGrid != null)
					{
						for (int j = 0; j < oGrid.Columns.Count; j++) 
						{
							if (oGrid.Columns[j].ID == sColID) 
							{
								// A visible column fits a license-type node, and a hidden one fits
								// a process-state node. For example, a visible column with a
								// process-state node gives false.
								if ((oGrid.Columns[j].Visible && !actionNode.EndsWith(m_ProcessStateNodeSuffix)) || 
									(!oGrid.Columns[j].Visible && actionNode.EndsWith(m_ProcessStateNodeSuffix)))
									bMatch = true;
								// Stops at the first column with this id; if none has it, bMatch
								// stays false.
								break;
							}
						}
					}

					else
						ret = new Result(21,Welririx.Core.ResultSeverity.SeverityInternal,"Node selection failed");
				}
			}

			else
				ret = new Result(21,Welririx.Core.ResultSeverity.SeverityInternal,"Node selection failed");

			return ret;
		}

		#endregion
		#region Event Methods override in cdrprocedureapp to support TreeNode
		/// <summary>
		/// Shows the grid for the selected tree node, choosing a loader by id; when no loader
		/// reports loaded, the license types grid for that level is shown.
		/// </summary>
		public void DisplayNodeGrid()
		{
			bool	loaded = false;
			try
			{
				TreeSelectionState oTState = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if (oTState==null) return;
				string sSel = oTState.ActionNodeId;
				if (sSel!=null)
				{
					// Application Type
					if (sSel.EndsWith("@AT"))
					{
						// This is a separate if, so the chain below is still tested for the same
						// id and can load a second view.
						loaded = LoadLicenseTypes(sSel);
					}

					// ProcessStates
					// select Processstates ,information processstates etc.
					if (sSel.StartsWith("PSAPTYPE_"))
					{
						LoadLicenseTypesForProcessState(sSel, out loaded);
					}
					// Status Check
					// process status check node
					else if (sSel.StartsWith("PSSTACHK_"))
					{
						LoadStatusChecksForProcessState(sSel, out loaded);						
					}
					
					else if (sSel.EndsWith("@PS"))
					{
						// Matches only ids ending exactly in "@PS"; "PSI_7@PS3" does not, and
						// falls through to the "PSI_" branch.
						SwapView("uccTypes",this.PagePath + "/TradeProcessManagerCheckTypeGridEmpty.ascx");	
					}
					else if (sSel.CompareTo(m_ProcessState_ID)==0)
					{
						SwapView("uccTypes",this.PagePath + "/TradeProcessManagerCheckTypeGridEmpty.ascx");	
					}

					// Process Manager
					// Process Inspections
					else if (sSel.StartsWith("PSI_"))
					{
						LoadInspectionsGrid(sSel, out loaded);	
					}
					
					// Process Fees	
					else if (sSel.StartsWith(m_REGULARPREFIX))
					{
						// Each fee branch saves the node under "FeeTypeNode" before loading.
						this.SaveStateValue("FeeTypeNode",sSel);
						LoadRegularFeeGrid(sSel,out loaded);
					}
					else if (sSel.StartsWith(m_ATCOSTPREFIX))
					{
						this.SaveStateValue("FeeTypeNode",sSel);
						LoadAtCostFeeGrid(sSel, out loaded);
					}
					else if (sSel.StartsWith(m_ADDITIONALDEPOSITPREFIX))
					{
						this.SaveStateValue("FeeTypeNode",sSel);
						LoadAdditionalDepositFeeGrid(sSel, out loaded);
					}
					else if (sSel.StartsWith(m_INITIALDEPOSITPREFIX))
					{
						this.SaveStateValue("FeeTypeNode",sSel);
						LoadInitialDepositFeeGrid(sSel, out loaded);
					}

					// Process Inspection Schedules
					else if (sSel.StartsWith("SSL_"))
					{
						LoadInspectionSchedulesGrid(sSel,out loaded);
					}

					// Process Reviews
					else if (sSel.StartsWith("PSR_"))
					{
						LoadReviewsGrid(sSel,out loaded);
					}
					// Process Conditions
					else if (sSel.StartsWith("PSC_"))
					{
						LoadConditionsGrid(sSel,out loaded);
					}

					// Process License Details
					else if (sSel.StartsWith(m_InspectionDetailsNodePrefix))
					{
						// Saving "DtlTypeNode" here is what the create handlers fall back on when
						// the tree's action node is not a matching detail node.
						this.SaveStateValue("DtlTypeNode",sSel);
						LoadInspectionDetailsGrid(sSel,out loaded);
					}
					else if (sSel.StartsWith(m_ReviewDetailsNodePrefix))
					{
						this.SaveStateValue("DtlTypeNode",sSel);
						LoadReviewDetailsGrid(sSel,out loaded);
					}
					else if (sSel.StartsWith(m_LicenseDetailsNodePrefix))
					{
						this.SaveStateValue("DtlTypeNode",sSel);
						// This loader always sets loaded to true, so the fallback below never runs
						// for these nodes.
						LoadLicenseDetailsGrid(sSel,out loaded);
					}
					else if (sSel.StartsWith("PSCS_"))
					{
						LoadConstraintsGrid(sSel,true,out loaded);
					}

					// Runs for unmatched ids, the "@PS" and process state views, and any loader
					// that leaves loaded false.
					if (!loaded)
					{
						LoadLicenseTypesOfLevel(sSel);
						SwapView("uccTypes",this.PagePath + "/TradeLicenseTypesGrid.ascx");												
					}

				
				}

			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}
		}
		#endregion
		#region Event Methods overriden from cdrprocedureapp to support TreeNode
		/// <summary>
		/// Builds child nodes for the tree's action node; an exception is shown but res stays
		/// Success.
		/// </summary>
		public Result LoadChildNodes()
		{
			Result res = Result.Success;
			try
			{
				TreeSelectionState state = this.GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if (state!=null)
				{
					string sSel = state.ActionNodeId;
					res = this.PopulateChildNodes(sSel);				
				}
			}
			catch(Exception ex)
			{				
				OpenErrorBox(ex);
			}
			return res;
		}

		/// <summary>
		/// Empties CompList before closing, so cached collections and items are rebuilt the next
		/// time the screen loads.
		/// </summary>
		public Result OnValidate()
		{
			this.CompList.Clear();
			return CloseView();
		}
		#endregion
		#endregion

	}
}
