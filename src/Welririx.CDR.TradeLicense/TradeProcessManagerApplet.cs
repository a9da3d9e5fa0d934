/*
 * Drives the trade license process manager pages. It first seeds the shared component list with
 * the license type, process state, status check, inspection, review, condition, fee and fee group
 * components, adding a bill type component when the CDR Billing license has been purchased. On
 * each initial load it dispatches on the stored CurrentPage to a page-specific routine. These
 * routines adjust controls for update mode, milestones, cloning and billing. The all-checks
 * hashtable and the status check key counter are kept in applet state between requests, and
 * CleanUpStateSettings clears them along with the session popup source.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.Security;
using Welririx.Core.ResourceManager;
using Welririx.Core.Business;
using Welririx.Billing;
using Welririx;
using Welririx.CDR;
using Welririx.CDR.Messaging;
using Welririx.CDRCommon;
using Welririx.CDR.TradeLicense;
using Welririx.CDR.Business;
using Welririx.CDR.Messaging.Exceptions;
using CDRCommonApplet;

namespace Welririx.CDR.TradeLicense
{
	public partial class TradeProcessManagerApplet : CDRProcessManagerAppletBase
	{
		public TradeProcessManagerApplet()
			: base()
		{

		}

		#region Properties/variable
		
		/// <summary>
		/// Monikers, page paths and component ids; the component ids are the keys under which
		/// SetDefaultValues registers components in CompList and the load routines look them up
		/// again.
		/// </summary>
		private const string ReviewDetailTypeMoniker = "Welririx.CDR.TradeLicense.ReviewDetailType";
		private const string ReviewDetailAppletMoniker = "Welririx.CDR.TradeLicense.TradeReviewDetailApplet";
		private const string InspectionDetailAppletMoniker = "Welririx.CDR.TradeLicense.TradeInspectionDetailApplet";
		private const string InspectionDetailsATPage = "/TradeInspectionDetailsAddOn.ascx";
		private const string InspectionDetailsPSPage = "/TradeInspectionDetailTypes.ascx";
		private const string m_REVIEWDETAILTYPE_ID = "ReviewDetailType";
		private const string ReviewDetailsATPage = "/TradeReviewDetailsAddOn.ascx";
		private const string ReviewDetailsPSPage = "/TradeReviewDetails.ascx";
		private const string ReviewDetailTypeCollectionMoniker = "Welririx.CDR.TradeLicense.ReviewDetailTypeCollection";
		private const string InspectionDetailTypeMoniker = "Welririx.CDR.TradeLicense.InspectionDetailType";
		private const string InspectionDetailTypeCollectionMoniker = "Welririx.CDR.TradeLicense.InspectionDetailTypeCollection";
		private const string LicenseTypeMoniker = "Welririx.CDR.TradeLicense.LicenseType";
		private const string ProcessStateMoniker = "Welririx.CDR.TradeLicense.LicenseProcessState";
		private const string m_PERMITSSYSTEM_ID = "treeNodePermitsSystem";
		private const string m_ROOT_DB_STR = "";
		private const string m_InspectionScheduleSetupCollCompId = "InspectionSchedules";
		private const string m_InspectionScheduleSetupCompId = "InspectionSchedule";
		private const int nAccIDPeriodicSchedView = 37284;
		private const int nAccIDPeriodicSchedAdd = 37281;
		private const int nAccIDPeriodicSchedUpd = 37283;
		private const int nAccIDPeriodicSchedDel = 37282;
		private const int nAccIDReInspFeeFormulaAdd = 37274;
		private const int nAccIDReInspFeeFormulaUpd = 37275;
		private const int nAccIDReInspFeeFormulaDel = 37276;
		private const string m_InitialDeposit = "Initial Deposit";
		private const string m_AdditionalDeposit = "Additional Deposit";
		private const string m_AtCost = "At Cost";
		private const string m_Regular = "Standard";
		private const string m_INITIALDEPOSITPREFIX = "INITIALDEPOSIT_";
		private const string m_ADDITIONALDEPOSITPREFIX = "ADDITIONALDEPOSIT_";
		private const string m_ATCOSTPREFIX = "ATCOST_";
		private const string m_REGULARPREFIX = "REGULAR_";
		private const string m_FEESCHEDULES_ID = "treeNodeFeeSchedules";
		private const string m_FeeGroup = "FeeGroup";
		private const string m_FeeType = "FeeType";
		private const string m_FeeTypeLib = "FeeTypeLib";
		private const string m_FeeTypeKey = "FeeTypeKey";
		private const string m_ConstraintsCollCompId = "Constraints";
		private const string m_AppTypeCompId = "LicenseType";
		private const string m_BillTypeCompId = "BillType";
		private const string m_StatusCodesId = "StatusCodes";
		private const string m_CatTypeCompId = "LicenseTypeCategory";
		private const string m_InspTypeCollCompId = "InspectionType";
		private const string m_ConditionTypeCollCompId = "ConditionType";
		private const string m_ReviewTypeCollCompId = "ReviewType";
		private const string m_InspTypeCVGroupCollId = "InspectionTypeCodeViolationGroup";
		private const string m_InspTypeCVGroupId = "InspectionTypeCodeViolationGroupId";
		private const string m_ReviewTypeCVGroupCollId = "ReviewTypeCodeViolationGroup";
		private const string m_ReviewTypeCVGroupId = "ReviewTypeCodeViolationGroupId";
		private const int m_RootKey = 1;
		private const string m_PenaltyAssessmentCode_POPUPApplet = "Welririx.Billing.ManagePenaltyCodePopupApplet";
		private const string m_CODEControl = "ebPenaltyAssessmentCode";
		private const int m_LicenseTypeSourceAccessGroupKey = 2209;
		private const int m_LicenseTypeParentAccessGroupKey = 2179;
		private const int m_ReviewTypeSourceAccessGroupKey = 2182;
		private const int m_FeeTypeSourceAccessGroupKey = 12355;
		private const int m_InspTypeSourceAccessGroupKey = 13720;
		private const int m_ReviewDetailTypeSourceAccessGroupKey = 2181;
		private const int m_LicenseDetailTypeSourceAccessGroupKey = 2180;
		private const string CloneLicenseTypeDisplayText = "Create License Type based on ";
		private const string ChangeCategoryDisplayText = "Change License Type Category";
		private const string CloneLicenseTypeHandler = "OnCloneLicenseType";
		private const string ChangeLicenseTypeCategoryHandler = "OnChangeLicenseTypeCategory";
		private const int CreateLicenseTypeAccessID = 8607;
		private const int EditLicenseTypeAccessID = 8610;
		private const string m_REVIEWDETAILTYPECOLLECTION_ID = "ReviewDetailTypes";
		private const string m_INSPECTIONDETAILTYPE_ID = "InspectionDetailType";
		private const string m_INSPECTIONDETAILTYPECOLLECTION_ID = "InspectionDetailTypes";
		private const string m_DETAILTYPECOLLECTION_ID = "DetailTypes";
		private const string m_DETAILTYPE_ID = "DetailType";
		private const string m_APPLICATIONTYPES_ID = "treeNodeLicenseTypes";
		private const string m_TradeProcessState = "LicenseProcessState";
		private const string m_PROCESSMANAGER_TREE_ID = "trProcessManagerTree";
		private const string m_ROOT_ID = "Root";
		private const string m_ProcessState_ID = "treeNodeProcessStates";
		private const string m_TradeProcessStateStatusCheck = "ProcessStateStatusCheck";
		private const string m_ApProcessStateColl = "LicenseTypeProcessStates";
		private const string m_ApProcessState = "LicenseTypeProcessState";
		private const string m_AllChecks = "AllChecks";
		private const string m_CheckKey = "StatusCheckKey";
		private const string m_CONTRACTORLIC_ID = "treeNodeContractorLicenses";
		private const string m_LicGroup = "LicenseGroup";
		private const string m_LicGroupColl = "LicenseGroups";
		private const string m_DetailsGroupNodePrefix = "DETAILSGROUP_";
		private const string m_LicenseDetailsNodePrefix = "APPLICATIONDETAILS_";
		private const string m_ReviewDetailsNodePrefix = "REVIEWDETAILS_";
		private const string m_InspectionDetailsNodePrefix = "INSPECTIONDETAILS_";
		private const string m_LicenseTypeNodeSuffix = "@APPLICATIONTYPE";
		private const string m_ProcessStateNodeSuffix = "@PROCESSSTATE";
		private const string m_LicenseDetailsNodeDisplayText = "License";
		private const string m_DetailsGroupNodeDisplayText = "Details";
		private const string m_ReviewDetailsNodeDisplayText = "Review";
		private const string m_InspectionDetailsNodeDisplayText = "Inspection";
	
		/// <summary>
		/// Created empty in SetDefaultValues, replaced from applet state in RetrieveStateSettings
		/// and written back under m_AllChecks in SaveStateSettings, so its contents carry across
		/// requests.
		/// </summary>
		private Hashtable m_AllChecksHashTable;
		// property to store the popup source
		protected string SessionPopupSource
		{
			// Session key specific to this applet instance, built from its instance id;
			// CleanUpStateSettings removes the session entry stored under it.
			get { return VContext.InstanceId + "_SOURCE"; }
		}

		private const string RespAccountHolderDBCtrlId = "ddbRespAccountHolder";
    
        /// <summary>
		/// Is this a milestone of a multi-step process ?
		/// </summary>
		protected bool IsMileStone
		{
			get 
			{ 
				// Reads false when nothing has been saved yet, so a fresh applet is not a
				// milestone until the setter stores true.
				return GetStateValue("IsMileStone") != null && (bool) GetStateValue("IsMileStone");
			}
			set 
			{ 
				SaveStateValue("IsMileStone", value);
			}
		}

		/// <summary>
		/// InitView opens this tree page under the applet's PagePath.
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				return PagePath + "/TradeProcessManagerTree.aspx" ;
			}
		}

		//const for invalid status code 
		private const string INVALIDSTATUSCODE = "Invalid Status Code";
		//const for existing status code 
		private const string STATUSCODEEXISTS = "The Status Code has already been defined for this License Type";
		// property to store Next Process State Code Key
		private int NextProcessStateStatusCheckKey
		{
			// Reading this property advances it: each get stores and returns the saved value plus
			// one, and an empty state starts at 1. Example: after the setter stores 0, successive
			// reads return 1, 2, 3.
			get 
			{ 
				int nKey;
				if( GetStateValue<int?>("NextProcessStateStatusCheckKey") != null)
				{
					nKey = GetStateValue<int>("NextProcessStateStatusCheckKey") + 1;
					SaveStateValue("NextProcessStateStatusCheckKey", nKey);
					return nKey;
				}
				else
				{
					SaveStateValue("NextProcessStateStatusCheckKey", 1);
					return 1;
				}
			}
			set
			{
				SaveStateValue("NextProcessStateStatusCheckKey", value);
			}
		}


		#endregion


		/// <summary>
		/// Set the default values of components
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result r = Result.Success;
			PageValidationMode = PageValidationMode.Server; 
			try
			{
				// A fresh empty table; RetrieveStateSettings later replaces it with whatever was
				// persisted.
				m_AllChecksHashTable = new System.Collections.Hashtable();
				// save the Page State

				SaveStateValue(m_CheckKey, 1);
				// The status check key saved just above and the fee type key both begin at 1
				// before the base defaults run.
				SaveStateValue(m_FeeTypeKey, 1);

				// Components are registered below only when the base defaults succeed; a failed
				// result is returned unchanged.
				r = base.SetDefaultValues();

				if (r.IsSuccess)
				{
					//If no process state has been stored against the current TradeProcessManagerApplet object
					//register a Process State with the object.
					if( CompList.GetByID(m_TradeProcessState) == null)
					{
						// Each block below adds a component only when its id is missing from
						// CompList, so defaults never overwrite a component already held; a null
						// from NewComponent leaves that id empty.
						ILicenseProcessState tLicenseState = (ILicenseProcessState) ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);

						if (tLicenseState != null)
							CompList.Add(tLicenseState, m_TradeProcessState);
					}

					//If no CodeType has been stored against the current TradeProcessManagerApplet object
					//register a CodeType with the object.
					if( CompList.GetByID(m_TradeProcessStateStatusCheck) == null)
					{
						IProcessStateStatusCheck tProcessStateStatusCheck = (IProcessStateStatusCheck) ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ProcessStateStatusCheck", null, CurrentUser);

						if (tProcessStateStatusCheck != null)
							CompList.Add(tProcessStateStatusCheck, m_TradeProcessStateStatusCheck);
					}

					// A second process state instance is kept under its own id, separate from the
					// one registered under m_TradeProcessState.
					if( CompList.GetByID(m_ApProcessState) == null)
					{
						ILicenseProcessState tLicenseState = (ILicenseProcessState) ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);

						if (tLicenseState != null)
							CompList.Add(tLicenseState, m_ApProcessState);
					}
					//If no AppType has been stored against the current TradeProcessManagerApplet object
					//register a Application Type with the object.
					if( CompList.GetByID(m_AppTypeCompId) == null)
					{
						ILicenseType tLicenseType = ServerApplication.NewComponent(LicenseTypeMoniker, null, CurrentUser) as ILicenseType;

						if (tLicenseType != null)
							CompList.Add(tLicenseType, m_AppTypeCompId);
						
					}
					// The bill type component exists only with the CDR Billing server license;
					// InitialLoadLicenseTypeData reads it under the same check.
					if( CurrentUser.HasPurchasedServerLicense( "CDR Billing" ) )
					{
						if( CompList.GetByID( m_BillTypeCompId ) == null )
						{
							Welririx.Billing.IBillType tBillType = ServerApplication.NewComponent( "Welririx.Billing.BillType", null, CurrentUser ) as Welririx.Billing.IBillType;
							if( tBillType != null )
							{
								CompList.Add( tBillType, m_BillTypeCompId );
							}
						}
						
					}

					//If no Inspection Type has been stored against the current TradeProcessManagerApplet object
					//register an Inspection Type Collection with the object.
					if( CompList.GetByID(m_InspTypeCollCompId) == null)
					{
						IInspectionTypeCollection tInspectionTypeCollection = (IInspectionTypeCollection) ServerApplication.NewComponent("Welririx.CDR.TradeLicense.InspectionTypeCollection", null, CurrentUser);
						if (tInspectionTypeCollection != null)
						{
							CompList.Add(tInspectionTypeCollection, m_InspTypeCollCompId);
						}
					}
					//If no CATEGORY Application Type has been stored against the current TradeProcessManagerApplet object
					//register a Application CATEGORY Type Collection with the object.
					if( CompList.GetByID(m_CatTypeCompId) == null)
					{
						ILicenseTypeCategory tLicenseTypeCategory = (ILicenseTypeCategory) ServerApplication.NewComponent("Welririx.CDR.TradeLicense.LicenseTypeCategory", null, CurrentUser);
						if (tLicenseTypeCategory != null)
							CompList.Add(tLicenseTypeCategory, m_CatTypeCompId);
					}

					//If no Condition Type has been stored against the current TradeProcessManagerApplet object
					//register a Condition Type Collection with the object.
					if( CompList.GetByID(m_ConditionTypeCollCompId) == null)
					{
						IConditionTypeCollection tConditionTypeCollection = (IConditionTypeCollection) ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ConditionTypeCollection", null, CurrentUser);
						if (tConditionTypeCollection != null)
							CompList.Add(tConditionTypeCollection, m_ConditionTypeCollCompId);
					}

					//If no Review Type has been stored against the current TradeProcessManagerApplet object
					//register a Review Type Collection with the object.
					if( CompList.GetByID(m_ReviewTypeCollCompId) == null)
					{
						IReviewTypeCollection tReviewTypeCollection = (IReviewTypeCollection) ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ReviewTypeCollection", null, CurrentUser);
						if (tReviewTypeCollection != null)
							CompList.Add(tReviewTypeCollection, m_ReviewTypeCollCompId);
					}

					if( this.CompList.GetByID(m_FeeType) == null)
					{
						IFeeType tFeeType = (IFeeType) ServerApplication.NewComponent("Welririx.CDR.TradeLicense.FeeType", null, CurrentUser);
						if (tFeeType != null)
						{	// Need to call this, otherwise trying to detect which edit mask to use for Values will fail.
							// Enhanced Fee Calculation for RegFee, Absolute Values still take
							// 8 precision after the decimal
							tFeeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.TradeLicense;
							CompList.Add(tFeeType, m_FeeType);
						}
					}

					if( CompList.GetByID(m_FeeTypeLib) == null )
					{
						// This library-level fee type is held under a separate id from the trade
						// fee type above, with AutoLoad off and tagged with the trade license
						// product family.
						Welririx.CDR.IFeeType tFeeType = (Welririx.CDR.IFeeType) ServerApplication.NewComponent( "Welririx.CDR.FeeType", null, CurrentUser );
						if( tFeeType != null )
						{
							tFeeType.AutoLoad = false;
							tFeeType.CDRProductFamily = CDRProductFamily.TradeLicense;
							CompList.Add(tFeeType, m_FeeTypeLib);
						}
					}

					if( CompList.GetByID(m_FeeGroup) == null)
					{
						IFeeGroup tFeeGroup = (IFeeGroup) ServerApplication.NewComponent("Welririx.CDR.TradeLicense.FeeGroup", null, CurrentUser);
						if (tFeeGroup != null)
							CompList.Add(tFeeGroup, m_FeeGroup);
					}
				}
			}
			catch ( Exception ex )
			{
				// Any exception opens an error box and the result built so far is returned, so
				// components registered before the failure stay in CompList.
				OpenErrorBox( ex );
			}
			return r; 
		}

		/// <summary>
		/// Clears every page-level state key this applet uses, including modes, the check and fee
		/// type keys and the status check counter, and drops the session entry under
		/// SessionPopupSource.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			// Clean up persisted properties
			base.CleanUpStateSettings();

			ClearStateValue("CurrentPage");
			ClearStateValue("CurrentMode");
			ClearStateValue("CurrentStatusCheckMode");
			ClearStateValue("CheckTypeID");
			ClearStateValue( m_AllChecks );
			ClearStateValue( m_CheckKey);
			ClearStateValue("PROCESSSTATE");
			ClearStateValue("AppTypeKey");
			ClearStateValue( m_FeeType );
			ClearStateValue("IsMileStone");
			ClearStateValue( "Key" );
			ClearStateValue( "DtlTypeNode" );
			ClearStateValue( "FeeTypeNode" );
			ClearStateValue( "Action" );  
			ClearStateValue("CategoryKey");
			ClearStateValue(m_FeeTypeKey);
			ClearStateValue("NextProcessStateStatusCheckKey");
			VContext.Session.Remove( SessionPopupSource );
		}

		protected override Result RetrieveStateSettings()
		{
			Result r = base.RetrieveStateSettings();

			// The cast yields null if nothing was stored under m_AllChecks, and that null replaces
			// the table created in SetDefaultValues.
			m_AllChecksHashTable = (Hashtable)GetStateValue( m_AllChecks );

			return r;
		}

		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);

			// Written after the base save so the table is available to the next request's
			// RetrieveStateSettings.
			SaveStateValue( m_AllChecks, m_AllChecksHashTable );
		}

		/// <summary>
		/// Initialize the view
		/// </summary>
		public override Result InitView()
		{
			// InitialLoad dispatches on this value; the tree page is not among its branches, so a
			// load from here runs only the base initial load.
			SaveStateValue("CurrentPage", "TradeProcessManagerTree.aspx");
			return SetViewPage(PageUrl);
		}

		protected override Result InitialLoad()
		{
			Result r = Result.Success; 

			try
			{
				r = base.InitialLoad();
				if (r.IsSuccess)
				{
					// CurrentPage holds either a page file name or a LicenseCurrentPage value; any
					// other value, or a name not matched below, leaves only the base initial
					// load's result.
					object oCurrentPage = GetStateValue("CurrentPage");
					if(oCurrentPage is string)
					{
						string sPageName= (string)GetStateValue("CurrentPage");
						if (sPageName.CompareTo("TradeProcessManagerProcessState.aspx") == 0)
						{
							r = InitialLoadProcessState();
							//Return the result of the process
						}
						else if (sPageName.CompareTo("TradeFeeAtCostSetup.aspx") == 0)
						{
							// On milestones the process state edit box is hidden and its Bind and
							// Moniker emptied on the at-cost, additional and initial deposit setup
							// pages, whereas InitialLoadFeeSetup only disables it.
							if(IsMileStone)
							{
								EditBox ebMileStone = (EditBox) this.FindControl("ebProcessState");
                        
								if(ebMileStone != null)
								{
									ebMileStone.Visible = false;
									ebMileStone.Bind = "";
									ebMileStone.Moniker = "";
								}
							}
							// These setup pages pass false, while the standalone initial deposit
							// and additional deposit pages pass true; both at-cost pages pass
							// false.
							r = InitialLoadAtCostFeeSetup(false);
						}
						else if (sPageName.CompareTo("TradeFeeAdditionalSetup.aspx") == 0 ||
								(sPageName.CompareTo("TradeFeeAdditionalSetupBilling.aspx") == 0))
						{
							if(IsMileStone)
							{
								EditBox ebMileStone = (EditBox) this.FindControl("ebProcessState");
                        
								if(ebMileStone != null)
								{
									ebMileStone.Visible = false;
									ebMileStone.Bind = "";
									ebMileStone.Moniker = "";
								}
							}
							r = InitialLoadAdditionalFeeSetup(false);
							//Return the result of the process
						}
						else if (sPageName.CompareTo("TradeFeeInitialDepositSetup.aspx") == 0 ||
								(sPageName.CompareTo("TradeFeeInitialDepositSetupBilling.aspx") == 0))
						{
							if(IsMileStone)
							{
								EditBox ebMileStone = (EditBox) this.FindControl("ebProcessState");
                        
								if(ebMileStone != null)
								{
									ebMileStone.Visible = false;
									ebMileStone.Bind = "";
									ebMileStone.Moniker = "";
								}
							}
							r = InitialLoadInitialDepositFeeSetup(false);
							//Return the result of the process
						}
						else if (sPageName.CompareTo("TradeFeeSetup.aspx") == 0)
						{
							// Focus goes to the fee description, and a trade fee type is created
							// and registered if none is in CompList, before the shared fee setup
							// runs with bAddOn false.
							TradeFeeSetup tTradeFeeSetup = this.VContext.Page as  TradeFeeSetup;
							tTradeFeeSetup.AddCommand(new CmdSetFocus(tTradeFeeSetup.FeeDescription.ClientID));
							IFeeType tFeeType = (IFeeType)this.CompList.GetByID(m_FeeType);
							if(tFeeType == null)
							{
								tFeeType = ( IFeeType )this.NewComponent( "Welririx.CDR.TradeLicense.FeeType" );
								this.CompList.Add( tFeeType, m_FeeType );
							}
							r = InitialLoadFeeSetup(false);
						}
						else if (sPageName.CompareTo("TradeFeeSetupAddOn.aspx") == 0)
						{
							// Same steps as the TradeFeeSetup branch, but the shared fee setup
							// runs with bAddOn true.
							TradeFeeSetupAddOn tTradeFeeSetupAddOn = this.VContext.Page as  TradeFeeSetupAddOn;
							tTradeFeeSetupAddOn.AddCommand(new CmdSetFocus(tTradeFeeSetupAddOn.FeeDescription.ClientID));
							IFeeType tFeeType = (IFeeType)this.CompList.GetByID(m_FeeType);
							if(tFeeType == null)
							{
								tFeeType = ( IFeeType )this.NewComponent( "Welririx.CDR.TradeLicense.FeeType" );
								this.CompList.Add( tFeeType, m_FeeType );
							}
							r = InitialLoadFeeSetup(true);
						}
						else if (sPageName.CompareTo("TradeFeeStandard.aspx") == 0)
						{
							// The standard fee page sets focus but does not check CompList for a
							// fee type before the shared setup.
							TradeFeeStandard tTradeFeeStandard = this.VContext.Page as  TradeFeeStandard;
							tTradeFeeStandard.AddCommand(new CmdSetFocus(tTradeFeeStandard.FeeDescription.ClientID));
							r = InitialLoadFeeSetup(true);
						}
						else if (sPageName.CompareTo("TradeFeeInitialDeposit.aspx") == 0)
						{
							r = InitialLoadInitialDepositFeeSetup(true);
						}
						else if (sPageName.CompareTo("TradeFeeAdditionalDeposit.aspx") == 0)
						{
							r = InitialLoadAdditionalFeeSetup(true);
						}
						else if (sPageName.CompareTo("TradeFeeAtCost.aspx") == 0)
						{
							r = InitialLoadAtCostFeeSetup(false);
						}
						else if ( sPageName.CompareTo( "TradeProcessManagerStatusCheck.aspx") == 0 )
						{
							r = InitialLoadProcessStateStatusCheck();
						}
						else if (sPageName.CompareTo("TradeFeeGroup.aspx") == 0)
						{
							r = InitialLoadFeeGroup();
						}
						else if (sPageName.CompareTo("TradeLicenseTypeData.aspx") == 0)
						{
							r = InitialLoadLicenseTypeData();
						}						
					}
					else
						if (oCurrentPage is LicenseCurrentPage )
					{
						// Of the LicenseCurrentPage values, only LicenseType triggers a
						// page-specific load.
						LicenseCurrentPage tLicenseCurrentPage = (LicenseCurrentPage) oCurrentPage;
						if(tLicenseCurrentPage == LicenseCurrentPage.LicenseType)
						{
							r = InitialLoadLicenseTypeData();
						}
					}
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return r;
		}
		#region TradeProcessState
		/// <summary>
		/// Only Update mode changes anything: the first navigation item gets a view access id;
		/// other modes leave the page as designed.
		/// </summary>
		private Result InitialLoadProcessState()
		{
			Result r = Result.Success;

			try
			{
				switch((string) GetStateValue("CurrentMode"))
				{
					case "Update":
						{
							NavigationBar nbProcessState = (NavigationBar) this.FindControl("nbTradeProcessManagerProcessState") ;
							if (nbProcessState != null)
							{
								nbProcessState.Items[0].ViewAccessId=4517;
							}
						}
						break;
				}

			}
			catch ( Exception ex )
			{
				OpenErrorBox( ex );
			}

			return r;
		}
		#endregion

		#region TradeFee
		/// <summary>
		/// Shared by the fee setup pages: disables process state editing for milestones, folds in
		/// the DisableAddOn result, sets the navigation view access id in Update mode and shows
		/// billing-only controls. Both bAddOn branches set the same access id, so the flag does not
		/// change the outcome here.
		/// </summary>
		private Result InitialLoadFeeSetup(bool bAddOn)
		{
			Result r = Result.Success;

			//To be used to store the mode of the License page being viewed
			string tLicComponentPageMode;

			try
			{
				if(this.IsMileStone)
				{
					EditBox ebProcessState = (EditBox) this.FindControl("ebProcessState");
					if(ebProcessState != null)
					{
						ebProcessState.Enabled = false;
					}
				}

				r += DisableAddOn();

				tLicComponentPageMode = (string) GetStateValue("CurrentMode");
				
				// The page is taken as TradeFeeStandard for all the control lookups below.
				TradeFeeStandard tTrdFeeSetup = this.Page as TradeFeeStandard;
				switch(tLicComponentPageMode)
				{
					case "Update":
					{
						
						if (bAddOn)
						{
							NavigationBar nbFeeSetup = (NavigationBar) tTrdFeeSetup.FindControl("nbFeeSetup");
							if (nbFeeSetup != null)
							{
								nbFeeSetup.Items[0].ViewAccessId = 4521; 
							}
						}
						else
						{
							NavigationBar nbFeeSetup = (NavigationBar) tTrdFeeSetup.FindControl("nbFeeSetup");
							if (nbFeeSetup != null)
							{
								nbFeeSetup.Items[0].ViewAccessId = 4521; 
							}
						}

						break;
					}
				}

				// The penalty assessment code box and the delinquency exemption checkbox are made
				// visible only with the CDR Billing license.
				if (base.CurrentUser.HasPurchasedServerLicense("CDR Billing"))
				{
					EditBox ebPenaltyAssessmentCode = (EditBox) tTrdFeeSetup.FindControl(m_CODEControl);
					if (ebPenaltyAssessmentCode != null)
					{
						ebPenaltyAssessmentCode.Visible = true;
					}

					Welririx.UI.Web.Controls.CheckBox cbFeeDelinqExempt = (Welririx.UI.Web.Controls.CheckBox) tTrdFeeSetup.FindControl("cbDelinquencyExempt");

					if ( cbFeeDelinqExempt != null )
					{
						cbFeeDelinqExempt.Visible = true;
					}
				}

			}
			catch ( Exception ex )
			{
				OpenErrorBox( ex );
			}
        
			return r;
		}
		#endregion

		#region TradeProcessManagerStatusCheck
		private Result InitialLoadProcessStateStatusCheck()
		{
			Result r = Result.Success;
			try
			{ 
				// Storing 0 means the next read of NextProcessStateStatusCheckKey returns 1.
				NextProcessStateStatusCheckKey = 0;
				switch((string) GetStateValue("CurrentStatusCheckMode"))
				{
					case "Update":
					{
						NavigationBar nbStatusCheck = (NavigationBar) this.FindControl("nbTradeProcessStateStatusCheck") ;
						if (nbStatusCheck != null)
						{
							nbStatusCheck.Items[0].ViewAccessId=4504;
						}

						break;
					}
				}

				// The radio button selection follows the CheckType of the status check held in
				// CompList; CheckTypeSwap's result replaces r, and if the component is missing r
				// stays Success.
				IProcessStateStatusCheck tProcessStateStatusCheck= (IProcessStateStatusCheck) this.CompList.GetByID(m_TradeProcessStateStatusCheck);

				// Set Radio Button selection of CheckType in relation to CheckType property in CodeType object

				if (tProcessStateStatusCheck != null)
				{
					r = this.CheckTypeSwap(tProcessStateStatusCheck.CheckType);
				}

			}
			catch ( Exception ex )
			{
				OpenErrorBox( ex );
			}
        
			return r;
		}

		#endregion

		#region TradeFeeGroup
		private Result InitialLoadFeeGroup()
		{
			Result r = Result.Success;
			try
			{ 
				// CurrentMode is read as a string here; only Update changes the page, locking the
				// name and setting the navigation access id.
				switch((string) GetStateValue("CurrentMode"))
				{
						
					case "Update":
						
						TradeFeeGroup tTrdFeeGroup = Page as TradeFeeGroup;
						EditBox ebFeeGroup = (EditBox) tTrdFeeGroup.FindControl("ebFeeGroup") ;
						// the fee group name cannot be changed
						if (ebFeeGroup != null)
						{
							ebFeeGroup.Enabled = false;
						}
						NavigationBar nbFeeGroup = (NavigationBar) tTrdFeeGroup.FindControl("nbFeeGroup");
						if (nbFeeGroup != null)
						{
							nbFeeGroup.Items[0].ViewAccessId=8628;
						}

						break;
				}
			}
			catch ( Exception ex )
			{
				OpenErrorBox( ex );
			}
        
			return r;
		}
		#endregion

		private Result InitialLoadLicenseTypeData()
		{
			Result r = Result.Success;
			string action = string.Empty;
			try
			{ 
				// CurrentMode is unboxed as a LicensePageMode here, while the other pages read it
				// as a string, so this page needs the enum value stored.
				LicensePageMode tPageMode = (LicensePageMode) GetStateValue("CurrentMode");
				switch(tPageMode)
				{
						
					case LicensePageMode.Update:
						NavigationBar nbTradeLicType = (NavigationBar) this.FindControl("nbCreateTradeApplType") ;
						if (nbTradeLicType != null)
						{
							nbTradeLicType.Items[0].ViewAccessId=8608;
						}
						// The category box is shown only in Update mode with Action equal to
						// Clone.
						if(GetStateValue("Action") != null)
						{
							action = Converter.CastToString(GetStateValue("Action"));
							if(action.Equals("Clone"))
							{
								EditBox ebCategory = (EditBox)this.FindControl("ebCategory");
								if(ebCategory != null)
									ebCategory.Visible = true;
							}

						}
						break;
				}

				// Billing controls are set up only with the CDR Billing license: the bill type box
				// becomes visible and required.
				if (base.CurrentUser.HasPurchasedServerLicense( "CDR Billing" ) )
				{	
					ILicenseType tLicenseType = ( ILicenseType )this.CompList.GetByID( m_AppTypeCompId );
					IBillType tBillType = ( IBillType )this.CompList.GetByID( m_BillTypeCompId );
					EditBox ebBillType = ( EditBox )FindControl( "ebBillType" );
					if( ebBillType != null)
					{
						ebBillType.Visible = true;
						ebBillType.Required = true;
						if(tPageMode == LicensePageMode.Update)
						{
							// Disable the bill type if we are not in cloning mode
							ebBillType.Enabled = this.IsCloningApplication;
						}
						// A bill type is loaded only when the license type holds a key above 1;
						// otherwise the bill type component keeps its current values.
						if( tLicenseType != null && tLicenseType.BillTypeKey > 1 )
						{
							tBillType.BillTypeKey = tLicenseType.BillTypeKey;
							tBillType.LoadByKey();							
						}

						// The account holder drop-down setup result is added to r, so its outcome
						// is reported with the earlier results.
						r+= this.SetRespAccountHolderDropDownProperties(RespAccountHolderDBCtrlId);
					}
				}
				
			}
			catch ( Exception ex )
			{
				OpenErrorBox( ex );
			}
        
			return r;
		}

		/// <summary>
		/// This method will load Billing Types
		/// </summary>
		/// <returns>Result, result of the load</returns>
		private Result LoadCDRBillTypes()
		{
			Result r = Result.Success;
			//get a reference to background
			DropDownBox ddlBillType = (DropDownBox)FindControl("ddlBillType");
			if (ddlBillType != null)
			{
				SqlBuilder tSqlBuilder = new SqlBuilder(this.CurrentUser.UserInfo.UsersDefaultProvider);
				tSqlBuilder.InitializeQuery();

				// Load only Bill Types which are of CDR Family
				DBOperativeCollection tOperativeList = new DBOperativeCollection();
				tOperativeList.Add(new IDOperativeByCommonID(
					"Billing", 
					"BillType.BillingFamily", 
					ComparisonOperator.EqualsTo, 
					(int)BillProductFamily.BILLTYPE_FAMILY_CDR));

				if (tOperativeList.Count > 0)
				{
					tSqlBuilder.SetAllWhereOperatives(tOperativeList);
				}

				tSqlBuilder.AddTableToQuery("Billing", "BillType");

				tSqlBuilder.AddSelectColumn("Billing", "BillType.BillTypeKey");
				tSqlBuilder.AddSelectColumn("Billing", "BillType.BillType");

				DataSetPager tDataSetPager;

				// r carries the query result; rows are added only when a pager came back.
				r = tSqlBuilder.ExecuteSql(out tDataSetPager);
				if (tDataSetPager != null)
				{
					DataTablePager dtPager = tDataSetPager.Tables[0];
					DropDownItem ddItem;
					foreach (DataRow dr in dtPager.Rows)
					{
						ddItem = new DropDownItem();
						if (ddItem != null)
						{
							// Column 0, the bill type key, becomes both ID and Value, and column
							// 1, the bill type name, the display text.
							ddItem.ID = dr[0].ToString();
							ddItem.Text = dr[1].ToString();
							ddItem.Value = dr[0].ToString();
						}
						ddlBillType.AddItem(ddItem);
					}
				}
			}
			return r;
		}

	}
}
