/*
 * Handles the add/update dialogs for license type categories and license types in the trade
 * license process manager tree, and keeps the matching access control groups in step with them.
 * Each flow has two halves. An On* handler prepares a component cached in CompList and opens the
 * modal TradeLicenseTypeCat.aspx page, or validates the dialog's input and closes the modal with
 * an action name. The method of that name then writes the component inside a transaction and
 * repopulates the tree. CurrentPage, CurrentMode and Action are kept as saved state values between
 * these calls. The private access group helpers locate groups through slash-separated access paths
 * built from license type and fee names.
 */
namespace Welririx.CDR.TradeLicense
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.Security;

	using Welririx.Core;
	using Welririx.Core.AccessControl;
	using Welririx.Core.Business;	
	using Welririx.Core.Configuration;
	using Welririx.Core.Data;
	using Welririx.Core.SearchConfiguration;
	using Welririx.Billing;
	using Welririx.CDR;	
	using Welririx.UI.Web;	
    using Welririx.UI.Web.Controls;
	using Welririx.UI;

	public partial class TradeProcessManagerApplet  : CDRCommonApplet.CDRProcessManagerAppletBase

	{
        #region Public Methods
		public Result UpdateCategory()
		{
			Result res = Result.Success;
			try
			{
				// Edits the category component that OnUpdateCategory loaded and the dialog filled.
				// If nothing is cached under m_CatTypeCompId, no update runs and Success is
				// returned.
				ILicenseTypeCategory cat = (ILicenseTypeCategory) this.CompList.GetByID( m_CatTypeCompId );
				if(cat != null)
				{
					cat.BeginTransaction();
					try
					{
						res = cat.Update();
						if(res.IsSuccess)
						{
							cat.CommitTransaction();
							// The tree is refreshed from the parent node, because the edited
							// category is one of that node's children.
							int parentNodeKey = cat.ParentCategory.LicenseTypeCategoryKey;
							// Category tree nodes are identified as "<key>@AT". A parent key of 17
							// gives "17@AT".
							string parentNodeId = parentNodeKey.ToString() + "@" + "AT";
							// The root category has no "@AT" node of its own, so its children hang
							// under m_APPLICATIONTYPES_ID.
							if (parentNodeKey == m_RootKey) 
								res = PopulateLicenseTypesChildNodes( m_APPLICATIONTYPES_ID );
							else
								res = PopulateLicenseTypesChildNodes( parentNodeId );
						}
						else
						{
							cat.RollBackTransaction();
							this.OpenMessageBox("Failed to update the application type category.");
						}
					}
					catch(Exception e)
					{
						cat.RollBackTransaction();
						this.OpenErrorBox( e );
					}
				}

				this.SaveStateValue("CurrentPage", "LicenseTypeCat.aspx" );
			}
			catch( Exception e )
			{
				this.OpenErrorBox( e );
			}
			return res;
		}

		public Result OnUpdateCategory()
  		{
			Result res = Result.Success;
			try
			{
                // The tree's action node is the category the user clicked to edit.
                TreeSelectionState aTreeSelection = this.GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if(aTreeSelection == null) return res; //No category found

				// Reuses the cached component after clearing it, so fields from a previous edit
				// don't carry over. Otherwise a new one is created and cached for UpdateCategory
				// to pick up later.
				ILicenseTypeCategory cat = (ILicenseTypeCategory) this.CompList.GetByID( m_CatTypeCompId );
				if(cat != null)
					cat.Clear();
				else
				{
					cat = (ILicenseTypeCategory)ServerApplication.NewComponent( "Welririx.CDR.TradeLicense.LicenseTypeCategory", null, this.CurrentUser );
					this.CompList.Add(cat, m_CatTypeCompId );
				}
                				
                string nodeId = aTreeSelection.ActionNodeId;
                // Strips the "@AT" suffix to get the key, e.g. "42@AT" becomes 42. An id without
                // "@AT" makes Substring throw, which the outer catch reports.
                int catKey = int.Parse(nodeId.Substring(0, nodeId.LastIndexOf("@AT")));

				if(cat != null)
				{
					cat.LicenseTypeCategoryKey = catKey;
					res = cat.LoadByKey();
					// Only a successful load that actually found a row opens the dialog.
					// NoDataFound counts as success, so it is tested separately.
					if(res.IsSuccess && (res != Result.NoDataFound))
					{
						this.SaveStateValue( "CurrentPage", LicenseCurrentPage.Category );
						// CurrentMode = Update makes OnSaveCategory close the dialog toward
						// UpdateCategory rather than SaveCategory.
						this.SaveStateValue( "CurrentMode", LicensePageMode.Update );
						res = this.OpenModalWindow( this.PagePath + "/TradeLicenseTypeCat.aspx", 400, 236, "License Type Category" );
					}
					else
					{
						this.OpenMessageBox("Failed to open the selected application type category.");
					}
				}
			}
			catch( Exception e )
			{
				this.OpenErrorBox( e );
			}
			return res;
		}

		public Result SaveCategory()
		{
			Result res = Result.Success;
			try
			{
				TreeSelectionState aTreeSelection = this.GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if(aTreeSelection == null) return res; //No category found

                string nodeId = aTreeSelection.ActionNodeId;
				
				int parentCatKey;
				
				// A new category created on the root node gets m_RootKey as its parent. Otherwise
				// the parent is the clicked "<key>@AT" node.
				if(nodeId == m_APPLICATIONTYPES_ID )
					parentCatKey = m_RootKey;
				else
	                parentCatKey = int.Parse(nodeId.Substring(0, nodeId.LastIndexOf("@AT")));

				ILicenseTypeCategory cat = (ILicenseTypeCategory) this.CompList.GetByID( m_CatTypeCompId );

				if(cat != null)
				{
					cat.ParentCategory.LicenseTypeCategoryKey = parentCatKey;

					cat.BeginTransaction();

					// Inserts the component filled in by the dialog, which OnAddCategory cleared
					// beforehand.
					res = cat.Add();

					if(res.IsSuccess)
					{
						cat.CommitTransaction();
						// Repopulates the clicked node so the new child category appears under it.
						res = PopulateChildNodes( nodeId );
					}
					else
					{
						cat.RollBackTransaction();
						this.OpenMessageBox("Failed to add a new application type category.");
					}
				}
				this.SaveStateValue("CurrentPage", "LicenseTypeCat.aspx" );
			}
			catch( Exception e )
			{
				this.OpenErrorBox( e );
			}
			return res;
		}

		public Result OnSaveCategory()
		{
			Result res = Result.Success;

			try
			{
				// Uses a separate, fresh component for the name lookup, so the cached component
				// holding the dialog's values is left untouched.
				ILicenseTypeCategory cat = (ILicenseTypeCategory) ServerApplication.NewComponent( "Welririx.CDR.TradeLicense.LicenseTypeCategory", null, this.CurrentUser );
                				
				string catName = (string) this.GetControlValue("ebCatName");
				catName = catName.Trim();

				if(cat != null)
				{
					cat.CategoryName = catName;
					res = cat.Load();
					// A category with this name counts as a duplicate only when its key differs
					// from the cached category's key. This lets an update keep its own unchanged
					// name.
					if(res.IsSuccess && (res != Result.NoDataFound) && cat.LicenseTypeCategoryKey != ((ILicenseTypeCategory) this.CompList.GetByID( m_CatTypeCompId )).LicenseTypeCategoryKey)
					{
						this.OpenMessageBox("Category " + catName + " already exists.");
                        return res;
                    }
				}

				// The mode saved by OnAddCategory or OnUpdateCategory picks which action name the
				// modal closes with.
				LicensePageMode actMode = (LicensePageMode)this.GetStateValue( "CurrentMode" );
                if( actMode == LicensePageMode.Update )
	                return this.CloseModalView( "UpdateCategory", new object[0] );


				res = this.CloseModalView( "SaveCategory", new object[0] );
			}
			catch( Exception e )
			{
				this.OpenErrorBox( e );
			}
			return res;
		}

		public Result OnAddCategory()
		{
			Result res = Result.Success;
			try
			{
				// Clears or creates the cached category so the dialog starts empty in Add mode.
				ILicenseTypeCategory cat = (ILicenseTypeCategory) this.CompList.GetByID( m_CatTypeCompId );
				if(cat != null)
					cat.Clear();
				else
				{
					cat = (ILicenseTypeCategory)ServerApplication.NewComponent( "Welririx.CDR.TradeLicense.LicenseTypeCategory", null, this.CurrentUser );
					if(cat != null)
						this.CompList.Add(cat, m_CatTypeCompId );
				}

				this.SaveStateValue( "CurrentPage", LicenseCurrentPage.Category );
				this.SaveStateValue( "CurrentMode", LicensePageMode.Add );

				res = this.OpenModalWindow( this.PagePath + "/TradeLicenseTypeCat.aspx", 400, 236, "License Type Category" );
			}
			catch( Exception e )
			{
				this.OpenErrorBox( e );
			}
			return res;
		}

		public Result SaveLicenseType()
		{
			Result res = Result.Success;
			try
			{
				TreeSelectionState aTreeSelection = this.GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if(aTreeSelection == null)
                    return res; //No category found

                string nodeId = aTreeSelection.ActionNodeId;
				
				int parentCatKey;

				// Same parent resolution as SaveCategory: root node maps to m_RootKey, otherwise
				// the "<key>@AT" prefix is used.
				if(nodeId == m_APPLICATIONTYPES_ID )
					parentCatKey = m_RootKey;
				else
	                parentCatKey = int.Parse(nodeId.Substring(0, nodeId.LastIndexOf("@AT")));

				ILicenseType appType = (ILicenseType) this.CompList.GetByID( m_AppTypeCompId );
				if(appType != null)
				{
					appType.LicenseTypeCategory.LicenseTypeCategoryKey = parentCatKey;

					// new DateTime(1,1,1) is DateTime.MinValue, the value of an unset date. In
					// that case the effective date defaults to today.
					DateTime dt = new DateTime(1,1,1);
					if( appType.EffectiveDate.CompareTo(dt) == 0 )
						appType.EffectiveDate = ServerApplication.GetDateToday();
	
					// A named transaction that must be committed or rolled back under the same
					// name "SaveLicenseType". The catch block relies on this.
					appType.BeginTransaction( "SaveLicenseType" );
	
					appType.ProcessCollectionsRecursively = true;

					// Any fee types are dropped before the insert, so a new license type is added
					// without them.
					if( appType.FeeTypes.Count > 0 )
						appType.FeeTypes.Clear();
					
					// Status codes, constraints, the type itself and then its access group are
					// added in that order. Each step runs only if every earlier one succeeded.
					res = appType.AddStatusCodes();

					if(res.IsSuccess)
						res = appType.AddConstraints();

					if(res.IsSuccess)
						res = appType.Add();

					if(res.IsSuccess)
					{
						if(res.IsSuccess)
							res += AddTypeAccessGroup(m_LicenseTypeParentAccessGroupKey, m_LicenseTypeSourceAccessGroupKey, appType.LicenseType);
		
						if(res.IsSuccess)
						{
							appType.CommitTransaction("SaveLicenseType");
							res = PopulateChildNodes(nodeId);
						}
						else
						{
							appType.RollBackTransaction();
							this.OpenMessageBox("Failed to create the specified application type.");
						}
					}
					else
					{
						appType.RollBackTransaction();
						this.OpenMessageBox("Failed to create the specified application type.");
					}
				}
				else
				{
                    this.OpenMessageBox("Failed to find License Type Component in List");
				}

				this.SaveStateValue( "CurrentPage", LicenseCurrentPage.LicenseType );
			}
			catch( Exception e )
			{
				// Rolls back the named transaction if an exception escapes after BeginTransaction.
				if( this.CompList.GetByID( m_AppTypeCompId ) != null )
					((ILicenseType) this.CompList.GetByID( m_AppTypeCompId )).RollBackTransaction( "SaveLicenseType" );
				this.OpenErrorBox( e );
			}
			return res;
		}

		private Result CreateFeeTypeAccessGroup(ref IFeeType feeType)
		{
			Result res = Result.Success;

			try
			{
				if(feeType != null)
				{
					Result lres = Result.Success;
					int nFeeAccessId = 0;

					// Loads the owning license type so its name is available for the access path.
					feeType.LicenseType.LoadByKey();

					// The fee's group name is "<code> - <description>", e.g. code "F1" and
					// description "Permit" give "F1 - Permit".
					string sFeeName = string.Format("{0} - {1}", feeType.FeeLibraryType.FeeCode, feeType.FeeLibraryType.FeeDescription);

					// A fee's access item lives at ".../License Types/<type>/Fee/<fee name>/<fee
					// name>". An id of 0 means it does not exist yet.
					nFeeAccessId = CurrentUser.GetAccessId("CDR/Trade License/License Types/" + feeType.LicenseType.LicenseType + "/Fee/" + sFeeName + "/" + sFeeName, ref lres); 			
					if(nFeeAccessId == 0)
					{
						// The new group goes under the group that owns the ".../Fee/Fee" item.
						// Nothing is created if that item can't be found.
						int parentAccessId = CurrentUser.GetAccessId("CDR/Trade License/License Types/" + feeType.LicenseType.LicenseType + "/Fee/Fee", ref lres); 			
						if(lres.IsSuccess && (parentAccessId > 0))
						{
							IAccessItem accessItem = (IAccessItem) NewComponent( "Welririx.Core.AccessControl.AccessItem" );
							if (accessItem != null)
							{
								accessItem.AccessId = parentAccessId;
								accessItem.LoadByKey();
								accessItem.AccessGroup.LoadByKey();
								res = AddTypeAccessGroup(accessItem.AccessGroup.AccessGroupKey, m_FeeTypeSourceAccessGroupKey, sFeeName);
							}
						}
					}
				}
			}
			catch( Exception e )
			{
				this.OpenErrorBox( e );
			}

			return res;
		}

		private Result UpdateFeeTypeAccessGroup(ref IFeeType feeType)
		{
			Result res = Result.Success;
			Result lres = Result.Success;
			try
			{
				if(feeType != null)
				{
					int nCurAccessId = 0;
					int nNewAccessId = 0;
					// Reloads the stored fee type by key to get the name it had before this edit,
					// which the current access path is built from.
					IFeeType preFeeType = (IFeeType) NewComponent( "Welririx.CDR.TradeLicense.FeeType" );
					if(preFeeType != null)
					{
						preFeeType.FeeTypeKey = feeType.FeeTypeKey;
						preFeeType.LoadByKey();

						string oldFeeName = string.Format("{0} - {1}", preFeeType.FeeLibraryType.FeeCode, preFeeType.FeeLibraryType.FeeDescription);
						string newFeeName = string.Format("{0} - {1}", feeType.FeeLibraryType.FeeCode, feeType.FeeLibraryType.FeeDescription);
						
						// Both lookups write into the same lres, so afterwards lres holds the
						// outcome of the new-name lookup.
						nCurAccessId = CurrentUser.GetAccessId( new String[] {	"CDR", "Trade License", "License Types", preFeeType.LicenseType.LicenseType, "Fee", oldFeeName, oldFeeName}, ref lres);
						nNewAccessId =  CurrentUser.GetAccessId( new String[] {	"CDR", "Trade License", "License Types", feeType.LicenseType.LicenseType, "Fee", newFeeName, newFeeName}, ref lres);


						if(oldFeeName.CompareTo(newFeeName) != 0)
						{
							// When the name changed and a group already exists under the new name,
							// the old group is deleted instead of renamed. Otherwise the old
							// group, if any, is renamed to the new name.
							if(nNewAccessId > 0)
								res += this.DeleteTypeAccessGroup(nCurAccessId);
							else if(nCurAccessId > 0)
								res += this.UpdateTypeAccessGroup(nCurAccessId, newFeeName);
						}
						else 
						{
							// With an unchanged name, a group is created only when the lookup
							// returned code 2934002 and no current group was found.
							if( lres.Code == 2934002 && nCurAccessId == 0 )
							{
								int parentAccessId = CurrentUser.GetAccessId("CDR/Trade License/License Types/" + feeType.LicenseType.LicenseType + "/Fee/Fee", ref lres); 			
								IAccessItem accessItem = (IAccessItem) NewComponent( "Welririx.Core.AccessControl.AccessItem" );
								if (accessItem != null)
								{
									accessItem.AccessId = parentAccessId;
									accessItem.LoadByKey();
									accessItem.AccessGroup.LoadByKey();
									res += this.AddTypeAccessGroup(accessItem.AccessGroup.AccessGroupKey, m_FeeTypeSourceAccessGroupKey, newFeeName);
								}
							}
						}
					}
				}
			}
			catch( Exception e )
			{
				this.OpenErrorBox( e );
			}

			return res;
		}

		private Result AddTypeAccessGroup(int nParentGroupKey, int nSourceGroupKey, string sGroupName)
		{
			Result res = Result.Success;
			try
			{
				IAccessGroup accessGroup = (IAccessGroup)  NewComponent( "Welririx.Core.AccessControl.AccessGroup" );
				if(accessGroup != null)
				{
					int newGrpId = 0;

					// The parent group must load and actually exist. Otherwise no group is created
					// and the load result is returned.
					accessGroup.AccessGroupParent.AccessGroupKey = nParentGroupKey;
					
					res += accessGroup.AccessGroupParent.LoadByKey();
					
					if(res.IsSuccess && !res.IsNoDataFound)
					{
						accessGroup.AccessGroupName = sGroupName;
						accessGroup.SourceGroupKey = nSourceGroupKey;
						accessGroup.Display = true;
						
						// addAccessGrp receives the new group's id through newGrpId. The copy
						// afterwards uses the component's AccessGroupKey.
						res += accessGroup.addAccessGrp(ref newGrpId);
						
						if(res.IsSuccess)
						{
							IAccessGroupCollection accessGroups= (IAccessGroupCollection) NewComponent( "Welririx.Core.AccessControl.AccessGroupCollection" );

							if(accessGroups != null)
							{
								int errCode = 0;
								// Copies from nSourceGroupKey into the new group, which starts it
								// off with the source group's contents.
								res += accessGroups.CopyGroups(nSourceGroupKey, accessGroup.AccessGroupKey, ref errCode);
							}
						}
					}
				}
			}
			catch( Exception e )
			{
				// Any exception is turned into a critical Result with code 30138, so callers see a
				// failure rather than Success.
				res = new Result(30138, ResultSeverity.Critical, "Exception adding the access group", e);
				this.OpenErrorBox( e );
			}

			return res;
		}

		private Result UpdateTypeAccessGroup(int nAccessId, string sNewName)
		{
			Result res = Result.Success;
			try
			{
				// Renames both the access item and its access group inside one named transaction,
				// so either both renames persist or neither does.
				IAccessItem	 accessItem = (IAccessItem) NewComponent( "Welririx.Core.AccessControl.AccessItem" );
				if (accessItem != null)
				{
					accessItem.AccessId = nAccessId;
					accessItem.LoadByKey();
					accessItem.AccessGroup.LoadByKey();

					accessItem.BeginTransaction("UpdateTypeAccessItem");

					accessItem.AccessName = sNewName;				
					res += accessItem.Update();

					if(res.IsSuccess)
					{
						accessItem.AccessGroup.AccessGroupName = sNewName;
						res += accessItem.AccessGroup.UpdateAccessGroup();
					}

					if(res.IsSuccess)
					{
						accessItem.CommitTransaction("UpdateTypeAccessItem");
					}
					else
					{
						accessItem.RollBackTransaction("UpdateTypeAccessItem");
					}
				}
			}
			catch( Exception e )
			{
				this.OpenErrorBox( e );
			}
			return res;
		}

		private Result UpdateLicenseTypeAccessGroup(ref ILicenseType licenseType)
		{
			Result res = Result.Success;
			try
			{
				if(licenseType != null)
				{
					Result lres = Result.Success;
					int nAccessId = 0;

					// Loads the stored license type to get its previous name, because the existing
					// access item is filed under ".../License Types/<old name>/<old name>".
					ILicenseType preLicenseType = (ILicenseType) NewComponent(LicenseTypeMoniker);
					if(preLicenseType != null)
					{
						preLicenseType.LicenseTypeKey = licenseType.LicenseTypeKey;
						preLicenseType.LoadByKey();

						nAccessId = CurrentUser.GetAccessId("CDR/Trade License/License Types/" + preLicenseType.LicenseType + "/" + preLicenseType.LicenseType, ref lres); 			
					}
						
					// If the old item is found, its group is renamed. If the lookup returned code
					// 2934001, a group is created instead. If neither holds, for example when
					// preLicenseType could not be created, nothing changes.
					if(lres.IsSuccess && (nAccessId > 0))
					{
						res += UpdateTypeAccessGroup(nAccessId, licenseType.LicenseType);
					}
					else if(lres.Code == 2934001)
					{
						res += AddTypeAccessGroup(m_LicenseTypeParentAccessGroupKey, m_LicenseTypeSourceAccessGroupKey, licenseType.LicenseType);
					}
				}
			}
			catch( Exception e )
			{
				this.OpenErrorBox( e );
			}
			return res;
		}

		private Result DeleteTypeAccessGroup(int accessId)
		{
			Result res = Result.Success;
			try
			{
				// Access ids of 0 and 1 are never deleted. A 0 comes from a failed lookup in
				// UpdateFeeTypeAccessGroup.
				if(accessId > 1)
				{
					IAccessItem	 accessItem = (IAccessItem) NewComponent( "Welririx.Core.AccessControl.AccessItem" );
					if (accessItem != null)
					{
						accessItem.AccessId = accessId;
						accessItem.LoadByKey();
						accessItem.AccessGroup.LoadByKey();

						// Deletes the access group that owns the item, not only the item itself.
						res += accessItem.AccessGroup.Delete();
					}
				}
			}
			catch( Exception e )
			{
				this.OpenErrorBox( e );
			}

			return res;
		}

		private bool ValidateBillType( string sBillType )
		{
			Result res = Result.Success;
			bool bValid = true;
			IBillType billType = (IBillType) ServerApplication.NewComponent( "Welririx.Billing.BillType", null, CurrentUser );
			if( billType != null )
			{
				DBOperativeCollection ops = new DBOperativeCollection();
				DBOperativeCollection expireDateOps = new DBOperativeCollection();
				// The bill type matches only if it has this name, BillingFamily greater than 1,
				// and ExpireDate either null or not yet past.
				ops.Add( new IDOperativeByCommonID( "Billing", "BillType.BillType", ComparisonOperator.Equals, sBillType ) );
				ops.Add( new IDOperativeByCommonID( "Billing", "BillType.BillingFamily", ComparisonOperator.GreaterThan, 1 ) );
				expireDateOps.Add( new IDOperativeByCommonID( "Billing", "BillType.ExpireDate", ComparisonOperator.GreaterThanOrEqual, ServerApplication.GetDateNow() ) );
				expireDateOps.Add( new IDOperativeByCommonID( "Billing", "BillType.ExpireDate", ComparisonOperator.IsNull, System.DBNull.Value ) );
				ops.Add( new IDOpNestCollection( expireDateOps, Concatinator.Or, Concatinator.And ) );
				res = billType.Load( ops );
				if( res.IsSuccess )
				{
					if( !res.IsNoDataFound )
					{
						ILicenseType appType = (ILicenseType) this.CompList.GetByID( m_AppTypeCompId );
						if( appType != null )
						{
							// A BillTypeKey of 1 or less counts as unset, so the found bill type
							// is assigned at once.
							if( appType.BillTypeKey > 1 )
							{
								if( appType.BillTypeKey != billType.BillTypeKey )
								{
									// Switching to a different bill type is blocked while fee
									// types are attached, unless an application is being cloned.
									if( appType.FeeTypes.Count > 0 && !this.IsCloningApplication )
									{
										this.OpenMessageBox("Cannot change bill type because Fee types are associated with this license type.");
										bValid = false;
									}
									else
									{
										appType.BillTypeKey = billType.BillTypeKey;
									}
								}
							}
							else
							{
								appType.BillTypeKey = billType.BillTypeKey;
							}
						}
					}
					else
					{
						bValid = false;
						res += this.SetValidationMessage( "ebBillType", "Invalid bill type" );
					}
				}
				else
				{
					bValid = false;
					res += this.SetValidationMessage( "ebBillType", "Invalid bill type" );
				}
			}
			// Returns true when the bill type component can't be created. The Result built up
			// above is only used to post validation messages.
			return bValid;
		}

		public Result OnSaveLicenseType()
		{
			Result res = Result.Success;
			try
			{
				// An empty formula text clears the cached type's formula, so a removed formula is
				// not saved.
				if(this.GetFormulaString("ebExpireDateFormula") == "")
				{
					ILicenseType currentAppType = (ILicenseType) this.CompList.GetByID( m_AppTypeCompId );

					if(currentAppType != null)
					{
						currentAppType.ExpirationDateFormula.Clear();
					}
				}
				if(this.GetFormulaString("ebNextRenewalFormula") == "")
				{
					ILicenseType currentAppType = (ILicenseType) this.CompList.GetByID( m_AppTypeCompId );

					if(currentAppType != null)
					{
						currentAppType.NextRenewalDateFormula.Clear();
					}
				}
				// The bill type is validated only when the "CDR Billing" server license has been
				// purchased. An invalid one keeps the dialog open.
				if( this.CurrentUser.HasPurchasedServerLicense("CDR Billing") )
				{
					string sBillType = (string) this.GetControlValue("ebBillType");
					sBillType = sBillType.Trim();
					if( !ValidateBillType( sBillType ) )
						return res;
				}

				string sAppType = (string) this.GetControlValue("ebLicenseType");
				sAppType = sAppType.Trim();

				// Uses a fresh component for the duplicate-name lookup, leaving the cached type
				// with the dialog's values unchanged.
				ILicenseType appType = (ILicenseType) ServerApplication.NewComponent( LicenseTypeMoniker, null, this.CurrentUser );

				if(appType != null)
				{
					LicensePageMode actMode = (LicensePageMode)this.GetStateValue( "CurrentMode" );				
					if(actMode == LicensePageMode.Update)
					{
						ILicenseType currentAppType = (ILicenseType) this.CompList.GetByID( m_AppTypeCompId );
						if(currentAppType != null)
						{
							appType.LicenseType = sAppType;

							res = appType.Load();
							if(res.IsSuccess)
							{
                                // A non-null Action state means a clone is in progress. Then any
                                // existing type with this name is a duplicate, even the one being
                                // cloned.
                                if( this.GetStateValue( "Action" ) != null )
                                {
    								if((res != Result.NoDataFound))
									{
										this.OpenMessageBox("License Type " + sAppType + " already exists.");
										return res;
									}

                                    string action = Converter.CastToString( this.GetStateValue( "Action" ) );
                                    // Action is cleared before it is acted on, so a later save in
                                    // Update mode takes the normal update path.
                                    this.SaveStateValue( "Action", null );
                                    if ( action.Equals( "Clone" ) )
									{
							            return this.CloseModalView( "CloneLicenseType", new object[0] );
									}
                                }
                                else
                                {
    								// A normal update rejects the name only when it belongs to a
    								// different license type.
    								if((res != Result.NoDataFound) && (appType.LicenseTypeKey != currentAppType.LicenseTypeKey) )
	    							{
		    							this.OpenMessageBox("Application type " + sAppType + " already exists.");
			    						return res;
				    				}
                                
                                    // Copies the responsible account holder choice from the dialog
                                    // onto the cached type before UpdateLicenseType runs.
                                    currentAppType.RespAccountHolder = EnumerationUtil.GetValue<CDRRespAccountHolder>((string)GetControlValContaining(RespAccountHolderDBCtrlId));
			                        return this.CloseModalView( "UpdateLicenseType", new object[0] );
                                }
							}
						}
					}
					else
					{
						appType.LicenseType = sAppType;
						
						res = appType.Load();
						// In Add mode, any existing license type with the name is a duplicate.
						if(res.IsSuccess && (res != Result.NoDataFound))
						{
							this.OpenMessageBox("License type " + sAppType + " already exists.");
							return res;
						}																
						
						((ILicenseType) this.CompList.GetByID( m_AppTypeCompId )).RespAccountHolder = EnumerationUtil.GetValue<CDRRespAccountHolder>((string)GetControlValContaining(RespAccountHolderDBCtrlId));
						// Closes the dialog with the action name SaveLicenseType, matching the
						// method above that inserts the cached type.
						res = this.CloseModalView( "SaveLicenseType", new object[0] );
					}	
				}
			}
			catch( Exception e )
			{
				this.OpenErrorBox( e );
			}			
            return res;
		}

        #endregion Public Methods
    }
}
