/*
 * Drives the Process Manager through Run command scripts to create, edit, cancel and delete
 * milestones of the Hawker license type, then reloads stored records to check what was saved. Most
 * tests start with OpenWithHawker, which sets up status codes ACT and PEND and license type key 2,
 * so later commands can address nodes such as IPS_2@PS and PS@2. CreateMilestone fills and saves
 * the milestone dialog, while Milestone, Hawker and Load read records back by key. Items copies
 * any collection into an ArrayList so xUnit's Single, Empty and Count checks apply. The asserted
 * keys follow creation order: the first milestone gets 2 and the next 3, and status checks also
 * start at 2.
 */
using System;
using System.Collections;
using Xunit;

namespace Welririx.CDR.TradeLicense.Tests
{
	/// <summary>
	/// Milestones, their status checks, and the status codes and constraints of a license type, run as the host
	/// example runs them.
	/// </summary>
	public class MilestoneTests : HostTests
	{

		/// <summary>
		/// The status codes ACT and PEND, the license type Hawker (2) with them, expanded to its milestones node.
		/// </summary>
		private void OpenWithHawker()
		{
			// Both status codes are added before the license type is saved; later tests find both
			// listed for the type (two rows in gStatusCodes) and offered by the milestone status
			// lookup. Expanding TYPE_2@AT makes IPS_2@PS reachable for the menu commands that
			// follow.
			Run("open Welririx.CDR.TradeLicense.TradeLicenseStatusCodeApplet", "grid gStatusCode add gcStatus=ACT", "grid gStatusCode add gcStatus=PEND",
				"open Welririx.CDR.TradeLicense.TradeProcessManagerApplet", "expand " + Tree + " treeNodeLicenseTypes",
				"menu " + Tree + " treeNodeLicenseTypes OnCreateLicenseType", "set ebLicenseType Hawker", "do OnSaveLicenseType",
				"expand " + Tree + " TYPE_2@AT");
		}

		/// <summary>
		/// Opens the create dialog under IPS_2@PS and sets code and display order. The extra lines
		/// then set checkboxes or lookups before the save. The returned text holds only the output
		/// of those lines and the save; the output of opening the dialog is dropped.
		/// </summary>
		private string CreateMilestone(string code, int order, params string[] lines)
		{
			Run("menu " + Tree + " IPS_2@PS OnCreateProcessState", "set ebProcessState " + code, "set ebDisplayOrder " + order);
			// The left operand is evaluated first, so the extra lines always run before
			// OnProcessStateSave.
			return Run(lines) + Run("do OnProcessStateSave");
		}

		/// <summary>
		/// Builds a fresh object and loads it by key on each call, so asserts see stored values and
		/// not dialog state. It returns null when LoadByKey reports no data, which lets tests check
		/// that a refused save stored nothing or that a delete took effect.
		/// </summary>
		private static ILicenseProcessState Milestone(int key)
		{
			ILicenseProcessState oState = new LicenseProcessState();
			oState.ProcessStateKey = key;
			return oState.LoadByKey().IsNoDataFound ? null : oState;
		}

		/// <summary>
		/// The result of LoadByKey is ignored, so callers rely on OpenWithHawker having stored
		/// license type key 2.
		/// </summary>
		private static ILicenseType Hawker()
		{
			ILicenseType oType = new LicenseType();
			oType.LicenseTypeKey = 2;
			oType.LoadByKey();
			return oType;
		}

		/// <summary>
		/// Lets xUnit's Single, Empty and Count run on the non-generic collections the records
		/// expose; an empty collection gives an empty list.
		/// </summary>
		private static ArrayList Items(IEnumerable collection)
		{
			ArrayList aItems = new ArrayList();
			foreach (object o in collection)
				aItems.Add(o);
			return aItems;
		}

		[Fact]
		public void CreateStoresTheMilestoneWithItsPicksAndShowsIt()
		{
			OpenWithHawker();
			// The status lookup offers ACT, one of the codes set up for Hawker, before PEND is
			// picked from the result grid below.
			string sOutput = Run("menu " + Tree + " IPS_2@PS OnCreateProcessState", "set ebProcessState APPLIED", "set ebDisplayOrder 1", "set cbInitialProcessState true", "lookup ebLicenseStatus");
			Assert.Contains("gcCode=ACT", sOutput);
			sOutput = Run("grid gStatusCodes select PEND", "do OnSelect", "do OnProcessStateSave");
			// The saved milestone appears under IPS_2@PS as PS@2, carrying its key 2, with Open
			// and Delete menu entries.
			Assert.Contains("add under IPS_2@PS: PS@2 \"APPLIED\" [page]\ntree trProcessManagerTree: menu of PS@2: Open Milestone -> OnEditProcessState (4518) | Delete Milestone -> OnDeleteProcessState (4516)", sOutput);

			// the default next milestone is looked up though a type node was selected before
			Run("select " + Tree + " ICAT_2@AT");
			// ISSUED takes APPLIED as its default next milestone and formula handler 6 as its
			// next-state formula.
			CreateMilestone("ISSUED", 2, "set cbCompletedProcessState true", "lookup ebDefaultNextState", "grid gProcessStates select APPLIED", "do OnSelect",
				"lookup ebNextStateFormula", "grid CalcGrid select 6", "do OnSelectFormula");
			// APPLIED was created first and so has key 2; ISSUED has key 3.
			ILicenseProcessState oApplied = Milestone(2);
			ILicenseProcessState oIssued = Milestone(3);
			Assert.True(oApplied.IsInitialProcessState);
			Assert.Equal("PEND", oApplied.TradeStatus.Code);
			Assert.True(oIssued.IsCompletedProcessState);
			Assert.Equal("APPLIED", oIssued.DefaultNextState.Code);
			Assert.Equal(6, oIssued.NextStateFormula.HandlerKey);
			// The milestone belongs to license type 2 even though ICAT_2@AT was the selected node
			// while it was created.
			Assert.Equal(2, oIssued.LicenseType.LicenseTypeKey);
		}

		[Fact]
		public void CreateRefusesASecondInitialMilestoneAnExistingCodeAndAnUnknownStatus()
		{
			OpenWithHawker();
			CreateMilestone("APPLIED", 1, "set cbInitialProcessState true");
			// The refused save leaves the dialog open, so the next commands keep editing the same
			// unsaved ISSUED milestone.
			Assert.Contains("message: License Type already has an Initial Milestone", CreateMilestone("ISSUED", 2, "set cbInitialProcessState true"));
			Assert.Contains("validation ebLicenseStatus: Status code XYZ is not a status code of this license type.", Run("set cbInitialProcessState false", "set ebLicenseStatus XYZ", "do OnProcessStateSave"));
			// The code check ignores case: "applied" clashes with the stored APPLIED.
			Assert.Contains("message: Milestone applied already exists.", Run("set ebLicenseStatus \"\"", "set ebProcessState applied", "do OnProcessStateSave"));
			// None of the three refused saves stored anything, so key 3 stays empty.
			Assert.Null(Milestone(3));
		}

		[Fact]
		public void OpenChangeAndSaveStoresTheMilestone()
		{
			OpenWithHawker();
			CreateMilestone("APPLIED", 1);
			Assert.Contains("ebProcessState = APPLIED", Run("menu " + Tree + " PS@2 OnEditProcessState", "show ebProcessState"));
			// Saving an edit re-adds node PS@2 with the new code; it does not create a second
			// milestone.
			Assert.Contains("add under IPS_2@PS: PS@2 \"LODGED\"", Run("set ebProcessState LODGED", "set ebDisplayOrder 4", "do OnProcessStateSave"));
			Assert.Equal("LODGED", Milestone(2).Code);
			Assert.Equal(4, Milestone(2).DisplayOrder);
		}

		[Fact]
		public void DeleteIsRefusedWhileAnotherMilestoneNamesItAsItsDefault()
		{
			OpenWithHawker();
			CreateMilestone("APPLIED", 1);
			CreateMilestone("ISSUED", 2, "set ebDefaultNextState APPLIED");
			// APPLIED (key 2) is ISSUED's default next milestone, so its delete is refused.
			// Deleting ISSUED (key 3) first removes that reference, after which APPLIED can be
			// deleted too.
			Assert.Contains("message: Milestone is being used as a default milestone.", Run("menu " + Tree + " PS@2 OnDeleteProcessState"));
			Assert.NotNull(Milestone(2));
			Assert.Contains("delete PS@3", Run("menu " + Tree + " PS@3 OnDeleteProcessState"));
			Assert.Null(Milestone(3));
			Run("menu " + Tree + " PS@2 OnDeleteProcessState");
			Assert.Null(Milestone(2));
		}

		[Fact]
		public void CancelClosesTheDialogAndStoresNothing()
		{
			OpenWithHawker();
			Run("menu " + Tree + " IPS_2@PS OnCreateProcessState", "set ebProcessState APPLIED");
			// Cancel closes the dialog, selecting another node afterwards reports no error, and
			// nothing is stored.
			Assert.Contains("modal closed", Run("do OnProcessStateCancel"));
			Assert.DoesNotContain("error", Run("select " + Tree + " ICAT_2@AT"));
			Assert.Null(Milestone(2));
			// Because the cancelled dialog stored nothing, ISSUED is the first stored milestone
			// and takes key 2, the node edited below.
			CreateMilestone("ISSUED", 1);
			Assert.Contains("modal opened: Milestone", Run("menu " + Tree + " PS@2 OnEditProcessState", "do OnProcessStateCancel"));
		}

		[Fact]
		public void ExpandShowsTheNodesOfTheMilestone()
		{
			OpenWithHawker();
			CreateMilestone("APPLIED", 1);
			// Expanding a milestone adds nine child nodes, and each node id embeds the milestone
			// key 2.
			string sOutput = Run("expand " + Tree + " PS@2");
			foreach (string sNode in new string[] { "PSI_2@PS2 \"Inspections\"", "SSL_2@2 \"Periodic Inspection Schedules\"", "PSR_2@2 \"Reviews\"", "PSC_2@PS2 \"Conditions\"",
				"PF_2*2@AT \"Fees\"", "PSCS_2@2 \"Constraints\"", "DETAILSGROUP_2@PROCESSSTATE \"Details\"", "PSSTACHK_2 \"Status Checks\"", "PSAPTYPE_PS@2 \"License Types\"" })
				Assert.Contains("add under PS@2: " + sNode, sOutput);
		}

		[Fact]
		public void StatusChecksAreAddedWithTheirItemsEditedAndDeleted()
		{
			OpenWithHawker();
			CreateMilestone("APPLIED", 1);
			// Condition and inspection types are stored directly for Hawker so the check grids
			// have FIRE and SITE to offer.
			ConditionType oFire = new ConditionType();
			oFire.Code = "FIRE";
			oFire.Description = "Fire safety";
			oFire.LicenseType = Hawker();
			oFire.Add();
			InspectionType oSite = new InspectionType();
			oSite.Code = "SITE";
			oSite.LicenseType = Hawker();
			oSite.Add();
			Run("expand " + Tree + " PS@2", "select " + Tree + " PSSTACHK_2");

			// a condition check, its item added before the check is first saved
			Run("grid gTradeStatusChecks add", "set ebTradeCheckTitle Conditions");
			// Choosing the ConditionApproval kind swaps the condition item grid into the check
			// editor.
			Assert.Contains("view swapped into uccCheckTypeGridSwap: ~/CDR/TradeLicense/TradeProcessManagerStatusCheckConditionApproval.ascx", Run("set ddbStatusChecks ConditionApproval"));
			Assert.Contains("gcCode=FIRE gcDesc=Fire safety", Run("lookup gCheckTypeCond!gcType"));
			// FIRE is picked in the popup and added as an item before the check has been saved
			// even once.
			Assert.Contains("gcType=FIRE gcDescription=Fire safety", Run("grid gAllCheckTypes select " + oFire.ConditionTypeKey, "do OnCheckTypeSelect", "grid gCheckTypeCond add"));
			Assert.Contains("gcTitle=Conditions gcCheckType=ConditionApproval", Run("do OnProcessStateStatusCheckSave"));
			// The first saved check gets key 2; its single condition item must reference FIRE.
			IProcessStateStatusCheck oCheck = (IProcessStateStatusCheck)Assert.Single(Items(Milestone(2).ProcessStateStatusChecks));
			IProcessStateConditionStatusCheck oItem = (IProcessStateConditionStatusCheck)Assert.Single(Items(oCheck.ProcessStateConditionStatusChecks));
			Assert.Equal(oFire.ConditionTypeKey, oItem.ConditionType.ConditionTypeKey);

			// an inspection check, its item added after the check is saved; a type of another code is refused
			Run("grid gTradeStatusChecks add", "set ddbStatusChecks InspectionResult", "do OnProcessStateStatusCheckSave", "grid gTradeStatusChecks open 3");
			// An inspection type code that is not found is refused with a validation message.
			Assert.Contains("validation TradeProcessManagerStatusCheckInspection$gCheckTypeInspection!gcType: Invalid value for Inspection Type", Run("grid gCheckTypeInspection add gcType=NONE"));
			Assert.Contains("gcType=SITE", Run("grid gCheckTypeInspection add gcType=SITE"));
			// Adding an item to a saved check stores it at once: reloading check 3 already shows
			// SITE.
			Assert.Equal("SITE", ((IProcessStateInspectionStatusCheck)Assert.Single(Items(((ProcessStateStatusCheck)Load(3)).ProcessStateInspectionStatusChecks))).InspectionType.Code);
			Assert.Contains("gCheckTypeInspection: 0 row(s)", Run("grid gCheckTypeInspection delete 2"));
			Assert.Empty(Items(((ProcessStateStatusCheck)Load(3)).ProcessStateInspectionStatusChecks));

			// edit a check, then delete one
			Run("set ebTradeCheckTitle Inspected", "do OnProcessStateStatusCheckSave");
			Assert.Equal("Inspected", ((ProcessStateStatusCheck)Load(3)).Title);
			// Deleting check 2 leaves check 3 as the milestone's only check.
			Run("grid gTradeStatusChecks delete 2");
			Assert.Null(Load(2));
			Assert.Single(Items(Milestone(2).ProcessStateStatusChecks));
		}

		[Fact]
		public void ReviewAndFeeChecksTakeTheTypesOfTheLicenseType()
		{
			OpenWithHawker();
			CreateMilestone("APPLIED", 1);
			// Two review types and one fee type are stored directly for Hawker; the grids below
			// offer them.
			ReviewType oPlan = new ReviewType();
			oPlan.Code = "PLAN";
			oPlan.LicenseType = Hawker();
			oPlan.Add();
			ReviewType oSigns = new ReviewType();
			oSigns.Code = "SIGNS";
			oSigns.LicenseType = Hawker();
			oSigns.Add();
			// The qualified name picks the library fee type; the unqualified FeeType below
			// resolves to a different type, one with LicenseType and FeeLibraryType properties.
			Welririx.CDR.FeeType oLibrary = new Welririx.CDR.FeeType();
			oLibrary.FeeTypeKey = 2;
			oLibrary.LoadByKey();
			FeeType oFee = new FeeType();
			oFee.LicenseType = Hawker();
			oFee.FeeLibraryType = oLibrary;
			oFee.Add();
			Run("expand " + Tree + " PS@2", "select " + Tree + " PSSTACHK_2");

			// The review popup opens from the grid lookup, PLAN is picked there, and the following
			// add takes it.
			Run("grid gTradeStatusChecks add", "set ddbStatusChecks ReviewApproval", "lookup gCheckTypeReview!gcType", "grid gAllCheckTypes open " + oPlan.ReviewTypeKey);
			Assert.Contains("gcType=PLAN", Run("grid gCheckTypeReview add"));
			// A review type can be checked only once on the same check.
			Assert.Contains("validation TradeProcessManagerStatusCheckReview$gCheckTypeReview!gcType: Review Type PLAN is already checked.", Run("grid gCheckTypeReview add gcType=PLAN"));
			Run("grid gCheckTypeReview add gcType=SIGNS", "do OnProcessStateStatusCheckSave");
			// Both review types are stored on check 2, and the collection lists PLAN first.
			ArrayList aChecked = Items(((ProcessStateStatusCheck)Load(2)).ProcessStateReviewStatusChecks);
			Assert.Equal(2, aChecked.Count);
			Assert.Equal(oPlan.ReviewTypeKey, ((IProcessStateReviewStatusCheck)aChecked[0]).ReviewType.ReviewTypeKey);

			// The CostingCode kind edits fee items. An unknown fee code is refused, and LIC
			// resolves to the fee type added above, as the key compare below confirms.
			Run("grid gTradeStatusChecks add", "set ddbStatusChecks CostingCode");
			Assert.Contains("validation TradeProcessManagerStatusCheckFee$gCheckTypeFee!gcFeeCode: Invalid value for Fee Type", Run("grid gCheckTypeFee add gcFeeCode=NONE"));
			Assert.Contains("gcFeeCode=LIC gcFeeType=License fee", Run("grid gCheckTypeFee add gcFeeCode=LIC"));
			Run("do OnProcessStateStatusCheckSave");
			Assert.Equal(oFee.FeeTypeKey, ((IProcessStateFeeStatusCheck)Assert.Single(Items(((ProcessStateStatusCheck)Load(3)).ProcessStateFeeStatusChecks))).FeeType.FeeTypeKey);
		}

		/// <summary>
		/// Works as Milestone does: it returns null when no status check is stored under the key,
		/// so tests can confirm deletes.
		/// </summary>
		private static IProcessStateStatusCheck Load(int key)
		{
			IProcessStateStatusCheck oCheck = new ProcessStateStatusCheck();
			oCheck.ProcessStateStatusCheckKey = key;
			return oCheck.LoadByKey().IsNoDataFound ? null : oCheck;
		}

		[Fact]
		public void AFormulaCheckTakesThePickedFormula()
		{
			OpenWithHawker();
			CreateMilestone("APPLIED", 1);
			Run("expand " + Tree + " PS@2", "select " + Tree + " PSSTACHK_2", "grid gTradeStatusChecks add", "set ddbStatusChecks EvaluateEvent");
			// The EvaluateEvent kind takes a formula, and the lookup offers All Fees Paid among
			// them.
			Assert.Contains("dispName=All Fees Paid", Run("lookup ebTradeCheckFormula"));
			// Formula handler 7 is picked and must be stored as the check's formula.
			Run("grid CalcGrid select 7", "do OnSelectFormula", "do OnProcessStateStatusCheckSave");
			IProcessStateStatusCheck oCheck = Load(2);
			Assert.Equal(TradeProcessStateCheckType.EvaluateEvent, oCheck.CheckType);
			Assert.Equal(7, oCheck.CheckFormula.HandlerKey);
		}

		[Fact]
		public void TheStatusCodesOfALicenseTypeAreAddedLookedUpAndRemoved()
		{
			OpenWithHawker();
			// Both codes added in OpenWithHawker are listed for the license type.
			Assert.Contains("grid gStatusCodes: 2 row(s)", Run("select " + Tree + " CSAT_2@AT"));
			// A code already on the type is refused, and so is one the status code applet never
			// defined.
			Assert.Contains("validation gStatusCodes!gcCode: The Status Code has already been defined for this License Type", Run("grid gStatusCodes add gcCode=ACT"));
			Assert.Contains("validation gStatusCodes!gcCode: Invalid Status Code", Run("grid gStatusCodes add gcCode=XYZ"));
			Assert.Contains("grid gStatusCodes: 1 row(s)", Run("grid gStatusCodes delete ACT"));
			Assert.Single(Items(Hawker().StatusCodes));
			// After removal the lookup offers ACT again, and re-adding it brings the type back to
			// two codes.
			Assert.Contains("gcKey=ACT", Run("lookup gStatusCodes!gcCode"));
			Assert.Contains("grid gStatusCodes: 2 row(s)", Run("grid gResults select ACT", "do OnSelect", "grid gStatusCodes add"));
			Assert.Equal(2, Items(Hawker().StatusCodes).Count);

			Run("open Welririx.CDR.TradeLicense.TradeLicenseStatusCodeApplet");
			// ACT belongs to Hawker again, so the status code applet refuses to delete it.
			Assert.Contains("The status code is in use and cannot be deleted.", Run("grid gStatusCode delete ACT"));
		}

		[Fact]
		public void AConstraintSettingIsStoredAndCascadesToTheLaterMilestones()
		{
			OpenWithHawker();
			CreateMilestone("APPLIED", 1);
			CreateMilestone("ISSUED", 2);
			// With two milestones in place, the license type's constraint grid shows
			// TradeRequirePermitPlacard at DefaultAvailable.
			Assert.Contains("gcConstraint=TradeRequirePermitPlacard gcSetting=DefaultAvailable", Run("select " + Tree + " CSCAT_2@AT"));
			Assert.Contains("gcSetting=DisplayOnly", Run("grid gConstraintsGrid update 2 gcSetting=DisplayOnly"));
			Assert.Equal(CDRConstraintsEnum.DisplayOnly, ((IConstraint)Assert.Single(Items(Hawker().Constraints))).Setting);

			Run("expand " + Tree + " PS@2");
			// APPLIED's constraint view shows a constraint with key 3 for milestone 2.
			Assert.Contains("gcConstraintKey=3 gcApplTypeKey=1 gcMilestoneKey=2", Run("select " + Tree + " PSCS_2@2"));
			// After milestone 2's constraint is set to Required, the constraints loaded for
			// milestone 3 must read Required as well.
			Run("grid gConstraintsGrid update 3 gcSetting=Required");
			ConstraintCollection oLater = new ConstraintCollection();
			oLater.Milestone = 3;
			oLater.Load();
			Assert.Equal(CDRConstraintsEnum.Required, ((IConstraint)Assert.Single(Items(oLater))).Setting);
		}

		[Fact]
		public void TheLicenseTypesOfAMilestoneAreAddedUpdatedAndRemoved()
		{
			OpenWithHawker();
			// A second license type, Stall, is created with key 3.
			Run("menu " + Tree + " treeNodeLicenseTypes OnCreateLicenseType", "set ebLicenseType Stall", "do OnSaveLicenseType", "expand " + Tree + " TYPE_2@AT");
			CreateMilestone("ISSUED", 1);
			Run("expand " + Tree + " PS@2");
			// ISSUED starts with Hawker, key 2, as its only license type.
			Assert.Contains("gcKey=2 gcType=Hawker", Run("select " + Tree + " PSAPTYPE_PS@2"));
			// Adding Stall stores another milestone record with the same code ISSUED under key 3,
			// and the grid row and the asserts below address it by that key.
			Assert.Contains("gcKey=3 gcType=Stall gcInitial=False", Run("grid gLicenseTypes add gcType=Stall"));
			// Adding Stall a second time is refused by the record's duplicate check.
			Assert.Contains("LicenseProcessState: Record already exists.", Run("select " + Tree + " PSAPTYPE_PS@2", "grid gLicenseTypes add gcType=Stall"));
			Assert.Contains("validation TradeProcessManagerAppTypeGrid$gLicenseTypes!gcType: Invalid value for License Type", Run("grid gLicenseTypes add gcType=Nope"));
			Run("grid gLicenseTypes update 3 gcInitial=true");
			Assert.True(Milestone(3).IsInitialProcessState);
			Assert.Equal("ISSUED", Milestone(3).Code);
			Run("grid gLicenseTypes delete 3");
			Assert.Null(Milestone(3));
		}

		[Fact]
		public void TheCheckTypePopupsSearchClearSelectAndClose()
		{
			OpenWithHawker();
			ReviewType oPlan = new ReviewType();
			oPlan.Code = "PLAN";
			oPlan.Description = "Plan review";
			oPlan.LicenseType = Hawker();
			oPlan.Add();
			ReviewType oPark = new ReviewType();
			oPark.Code = "PARK";
			oPark.LicenseType = Hawker();
			oPark.Add();
			// Opened with the arguments true and 2, the review popup lists both review types.
			Assert.Contains("grid gAllCheckTypes: 2 row(s)", Run("open Welririx.CDR.TradeLicense.TradeReviewTypePopupApplet true 2"));
			// Searching PL leaves only PLAN, since PARK does not match.
			Assert.Contains("grid gAllCheckTypes: 1 row(s)\n  gcCode=PLAN gcDesc=Plan review", Run("set ebCode PL", "do OnCheckTypeSearch"));
			Assert.Contains("ebCode = \n", Run("do OnClearSearchCriteria", "show ebCode"));
			// Selecting a type ends the popup, and so does closing it.
			Assert.Contains("applet closed: Welririx.CDR.TradeLicense.TradeReviewTypePopupApplet", Run("grid gAllCheckTypes select " + oPlan.ReviewTypeKey, "do OnCheckTypeSelect"));
			Assert.Contains("applet closed", Run("open Welririx.CDR.TradeLicense.TradeInspectionTypePopupApplet true 2", "do OnCheckTypeClose"));

			// The check type popup is opened with the status check type's full name. It lists each
			// check kind with its table, and picking id 4 closes it.
			string sOutput = Run("open Welririx.CDR.TradeLicense.TradeProcessManagerStatusCheckTypePopupApplet Welririx.CDR.TradeLicense.ProcessStateStatusCheck");
			Assert.Contains("gcCheckTypeId=4 gcCheckType=InspectionResult gcTableName=ProcessStateInspectionStatusCheck", sOutput);
			Assert.Contains("applet closed", Run("grid gCheckTypes select 4", "do OnCheckTypeSelect"));
		}
	}
}
