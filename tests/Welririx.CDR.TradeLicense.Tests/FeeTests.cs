/*
 * Exercises fee groups under the Fee Schedules node and the fee types of a license type or
 * milestone through the shared host. Each test checks the tree and grid output, the stored FeeType
 * fields and the access groups under Hawker's Fee folder. AddFeeType is the usual way in: it
 * starts a new fee type on a node, takes the fee from the library popup by key, runs the page
 * lines and saves. Formula picks a formula for a control from the formula popup, and
 * CreateFeeGroup adds and saves a group. Going by the asserted output, library keys 2, 3, 4 and 5
 * give LIC, INSP, DEP and ADEP.
 */
using System;
using Welririx.Core.AccessControl;
using Xunit;

namespace Welririx.CDR.TradeLicense.Tests
{
	/// <summary>
	/// Fee groups and the fee types of license types and milestones, with the fee library popup, run as the host
	/// example runs them.
	/// </summary>
	public class FeeTests : HostTests
	{

		/// <summary>
		/// Adds a fee type in the grid of the node, with the library fee of that key and the lines typed on its page.
		/// </summary>
		private string AddFeeType(string node, int libraryKey, params string[] lines)
		{
			// The fee code is taken from row libraryKey of the library popup rather than typed, so
			// the page starts from that library fee.
			Run("select " + Tree + " " + node, "grid gridFeeTypes add", "lookup ebFeeCode", "grid gFees select " + libraryKey, "do OnSelect");
			// The save output is appended so callers can assert the messages it prints, such as a
			// duplicate refusal.
			return Run(lines) + Run("do OnSaveFeeType");
		}

		private string Formula(string control, int key)
		{
			// Opens the formula popup of the control, picks the formula with that key from
			// CalcGrid and returns it with OnSelectFormula; the stored formula's HandlerKey is
			// expected to equal that key.
			return Run("lookup " + control, "grid CalcGrid select " + key, "do OnSelectFormula");
		}

		/// <summary>
		/// The access group of a fee type of Hawker, by its "code - description".
		/// </summary>
		private static AccessGroup FeeGroupOfHawker(string name)
		{
			return GroupAt(LicenseTypes + "Hawker/Fee/" + name);
		}

		private string CreateFeeGroup(string code, string description)
		{
			// Starts from the menu of the Fee Schedules node; the description is quoted so that a
			// description with spaces stays one value.
			return Run("menu " + Tree + " treeNodeFeeSchedules OnAddFeeGroup", "set ebFeeGroup " + code, "set ebDescription \"" + description + "\"", "do OnSaveFeeGroup");
		}

		[Fact]
		public void CreateFeeGroupShowsItUnderTheFeeSchedulesAndRefusesACodeThatExists()
		{
			Run("open Welririx.CDR.TradeLicense.TradeProcessManagerApplet");
			string sOutput = CreateFeeGroup("PERMIT", "Permit fees");
			// A new group shows as code@FS with the text "code - description", under Fee
			// Schedules.
			Assert.Contains("add under treeNodeFeeSchedules: PERMIT@FS \"PERMIT - Permit fees\" [none]", sOutput);
			// Its menu offers a rename.
			Assert.Contains("Rename Fee Group -> OnUpdateFeeGroup (8628)", sOutput);
			// A second group with the same code is refused.
			Assert.Contains("message: Fee Group PERMIT already exists.", CreateFeeGroup("PERMIT", "Again"));
			Run("close");
			// After the page is closed, expanding the node again still shows the group, so it was
			// stored.
			Assert.Contains("add under treeNodeFeeSchedules: PERMIT@FS \"PERMIT - Permit fees\"", Run("expand " + Tree + " treeNodeFeeSchedules"));
		}

		[Fact]
		public void ChangeAndDeleteAFeeGroupAreRefusedWhileItHoldsFeeTypes()
		{
			OpenWithHawkerAndApplied();
			CreateFeeGroup("PERMIT", "Permit fees");
			string sOutput = Run("menu " + Tree + " PERMIT@FS OnUpdateFeeGroup", "set ebDescription \"Permit and licence fees\"", "do OnSaveFeeGroup");
			// A change of group is shown as the node deleted and added again with the new text.
			Assert.Contains("tree trProcessManagerTree: delete PERMIT@FS\ntree trProcessManagerTree: add under treeNodeFeeSchedules: PERMIT@FS \"PERMIT - Permit and licence fees\"", sOutput);

			AddFeeType("REGULAR_2@APPLICATIONTYPE", 2, "set ebFeeGroup PERMIT");
			// Once a fee type belongs to PERMIT, both change and delete of the group are refused.
			Assert.Contains("message: The selected fee group has fee(s)", Run("menu " + Tree + " PERMIT@FS OnUpdateFeeGroup"));
			Assert.Contains("message: Remove the children nodes before deleting this fee group,", Run("menu " + Tree + " PERMIT@FS OnDeleteFeeGroup"));
			// The rename entry is also dropped from the menu of a group that holds fee types.
			Assert.DoesNotContain("Rename Fee Group", Run("expand " + Tree + " treeNodeFeeSchedules"));
			CreateFeeGroup("OTHER", "Other fees");
			// A group without fee types still opens for change.
			Assert.Contains("modal opened", Run("menu " + Tree + " OTHER@FS OnUpdateFeeGroup"));
			Run("close");

			Run("select " + Tree + " REGULAR_2@APPLICATIONTYPE", "grid gridFeeTypes delete 2");
			// With its fee type deleted, PERMIT can be deleted, and only OTHER is left stored.
			Assert.Contains("tree trProcessManagerTree: delete PERMIT@FS", Run("menu " + Tree + " PERMIT@FS OnDeleteFeeGroup"));
			FeeGroupCollection oGroups = new FeeGroupCollection();
			oGroups.Load();
			Assert.Equal("OTHER", ((IFeeGroup)Assert.Single(oGroups)).Code);
		}

		[Fact]
		public void AStandardFeeTypeIsStoredWithItsFormulasAndAccessGroupOnceAndOnlyFromAStandardLibraryFee()
		{
			OpenWithHawkerAndApplied();
			Run("select " + Tree + " REGULAR_2@APPLICATIONTYPE", "grid gridFeeTypes add", "set ebFeeCode INSP");
			// INSP typed in directly names a library fee of another class than the new fee type,
			// so the save is refused.
			Assert.Contains("validation ebFeeCode: The fee library type is not of this fee type's class.", Run("do OnSaveFeeType"));
			Run("close");

			Run("select " + Tree + " REGULAR_2@APPLICATIONTYPE", "grid gridFeeTypes add", "lookup ebFeeCode", "grid gFees select 2", "do OnSelect");
			// Formula 8 becomes the add-on condition formula.
			Formula("ebConditionFormula", 8);
			// Switching the quantity dropdown to a formula swaps in the formula view, where
			// formula 9 then becomes the quantity formula.
			Assert.Contains("view swapped into uccQtySwap: ~/CDR/TradeLicense/TradeFeeSetupQtyCalcID.ascx", Run("set ddbFeeQty QtyCalculationID"));
			Formula("ebQtyCalcID", 9);
			string sOutput = Run("set ebValue 25", "do OnSaveFeeType");
			Assert.Contains("gcKey=2 gcFeeCode=LIC gcFeeDescription=License fee", sOutput);

			FeeType oFeeType = Stored<FeeType>(2);
			// Reading key 2 back shows the values reached storage, on license type 2.
			Assert.Equal(2, oFeeType.LicenseType.LicenseTypeKey);
			Assert.Equal(8, oFeeType.AddOnConditionFormula.HandlerKey);
			Assert.Equal(9, oFeeType.QuantityFormula.HandlerKey);
			Assert.Equal(25m, oFeeType.Value);
			// Each fee type gets an access group named "code - description" under the Fee folder.
			Assert.NotNull(FeeGroupOfHawker("LIC - License fee"));

			// The same library fee on the same node a second time is refused by its description.
			Assert.Contains("message: Fee Type License fee already exists.", AddFeeType("REGULAR_2@APPLICATIONTYPE", 2));
		}

		[Fact]
		public void AnAtCostFeeTypeLinksEachReviewTypeOnceWithItsReviewFormulas()
		{
			OpenWithHawkerAndApplied();
			ReviewType oReview = new ReviewType();
			oReview.Code = "PLAN";
			oReview.LicenseType.LicenseTypeKey = 2;
			oReview.Add();
			ReviewType oSigns = new ReviewType();
			oSigns.Code = "SIGNS";
			oSigns.LicenseType.LicenseTypeKey = 2;
			// Two review types are stored directly, and the test reads their keys back from
			// ReviewTypeKey instead of fixing them.
			oSigns.Add();

			Run("select " + Tree + " ATCOST_2@APPLICATIONTYPE", "grid gridFeeTypes add", "lookup ebFeeCode", "grid gFees select 3", "do OnSelect");
			// Choosing AmtReview swaps in the review grid.
			Assert.Contains("view swapped into uccSwapInspectionReview: ~/CDR/TradeLicense/TradeFeeAtCostReviewGrid.ascx", Run("set ebUsedFor AmtReview"));
			// A new review row lists the license type's review types, PLAN among them.
			Assert.Contains("gcCode=PLAN", Run("grid gridFeeTypeReview add"));
			Assert.Contains("gcType=PLAN", Run("grid gAllCheckTypes select " + oReview.ReviewTypeKey, "do OnCheckTypeSelect"));
			Run("grid gridFeeTypeReview add", "grid gAllCheckTypes select " + oReview.ReviewTypeKey);
			// Picking PLAN a second time is refused, since each review type links once to a fee
			// type.
			Assert.Contains("message: Review Type already exists within this Fee Type.", Run("do OnCheckTypeSelect"));
			// In AmtReview mode the quantity formula view is the review one, and formula 13
			// becomes the quantity formula.
			Assert.Contains("view swapped into uccQtySwap: ~/CDR/TradeLicense/TradeFeeAtCostReviewQtyFormula.ascx", Run("set ddbFeeQty QtyCalculationID"));
			Formula("ebReviewQtyCalcID", 13);
			Run("do OnSaveFeeType");

			FeeType oFeeType = Stored<FeeType>(2);
			Assert.Equal(FeeTypeUsedFor.AmtReview, oFeeType.UsedFor);
			Assert.Equal(13, oFeeType.QuantityFormula.HandlerKey);
			// One link is stored despite the two attempts.
			Assert.Equal("PLAN", ((IFeeReviewTypeLink)Assert.Single(oFeeType.ReviewTypes)).ReviewType.Code);

			// a link added while the fee type is edited is stored with it
			Run("grid gridFeeTypes open 2", "set ebUsedFor AmtReview", "grid gridFeeTypeReview add", "grid gAllCheckTypes select " + oSigns.ReviewTypeKey, "do OnCheckTypeSelect", "do OnSaveFeeType");
			// PLAN and SIGNS are now both linked.
			Assert.Equal(2, Stored<FeeType>(2).ReviewTypes.Count);
		}

		[Fact]
		public void TheMilestoneLookupOfAFeeTypeListsOnlyTheMilestonesOfItsLicenseType()
		{
			Run("open Welririx.CDR.TradeLicense.TradeProcessManagerApplet", "expand " + Tree + " treeNodeLicenseTypes");
			foreach (string sType in new string[] { "Kiosk", "Florist" })
				Run("menu " + Tree + " treeNodeLicenseTypes OnCreateLicenseType", "set ebLicenseType " + sType, "do OnSaveLicenseType");
			// Each type gets its own milestone, RENEWED on type 3 and LODGED on type 2, so a
			// lookup that listed every milestone would show both.
			Run("expand " + Tree + " TYPE_3@AT", "menu " + Tree + " IPS_3@PS OnCreateProcessState", "set ebProcessState RENEWED", "do OnProcessStateSave",
				"expand " + Tree + " TYPE_2@AT", "menu " + Tree + " IPS_2@PS OnCreateProcessState", "set ebProcessState LODGED", "do OnProcessStateSave");
			string sFee = "select " + Tree + " REGULAR_3@APPLICATIONTYPE";
			// The milestone lookup of a fee type on type 3 lists RENEWED only.
			Assert.Contains("grid gProcessStates: 1 row(s)\n  gcCode=RENEWED", Run(sFee, "grid gridFeeTypes add", "lookup ebProcessState"));
			// After the applet is opened again and only type 3 is expanded, the lookup still lists
			// RENEWED only.
			Run("open Welririx.CDR.TradeLicense.TradeProcessManagerApplet", "expand " + Tree + " treeNodeLicenseTypes", "expand " + Tree + " TYPE_3@AT");
			Assert.Contains("grid gProcessStates: 1 row(s)\n  gcCode=RENEWED", Run(sFee, "grid gridFeeTypes add", "lookup ebProcessState"));
		}

		[Fact]
		public void DepositFeeTypesOnAMilestoneTakeItsMilestoneAndTheirMinimumBalanceAndInitialDeposit()
		{
			OpenWithHawkerAndApplied();
			// On the milestone node, setting the minimum balance to a formula swaps in its formula
			// view; formula 11 and the pay milestone APPLIED are then picked.
			Assert.Contains("view swapped into uccMinBal: ~/CDR/TradeLicense/TradeFeeInitialValueMinBalanceFormula.ascx",
				AddFeeType("INITIALDEPOSIT_2*2@PROCESSSTATE", 4, "set ddMinBalance QtyCalculationID", "lookup ebMinBalanceCalcID", "grid CalcGrid select 11",
				"do OnSelectFormula", "lookup ebPayFeeMilestone", "grid gProcessStates select APPLIED", "do OnSelect"));
			FeeType oDeposit = Stored<FeeType>(2);
			Assert.Equal(2, oDeposit.AddOnProcessState.ProcessStateKey);
			Assert.Equal(11, oDeposit.MinimumBalanceFormula.HandlerKey);
			// The deposit stores milestone 2 as its add-on milestone, formula 11 as its minimum
			// balance and APPLIED as its pay-fee milestone.
			Assert.Equal("APPLIED", oDeposit.PayFeeMilestone.Code);

			// The additional deposit picks fee type 2 as its initial deposit.
			string sOutput = AddFeeType("ADDITIONALDEPOSIT_2*2@PROCESSSTATE", 5, "lookup ebInitialDeposit", "grid gFeeTypes select 2", "do OnSelect");
			Assert.Contains("gcKey=3 gcFeeCode=ADEP gcFeeDescription=Additional deposit gcProcess1=APPLIED", sOutput);
			// The stored link resolves to the library fee of that deposit, DEP.
			Assert.Equal("DEP", Stored<FeeType>(3).InitialDepositFeeLibraryType.FeeCode);
		}

		[Fact]
		public void EditingAFeeTypeOpensThePageOfItsClassAndStoresTheChange()
		{
			OpenWithHawkerAndApplied();
			AddFeeType("ATCOST_2*2@PROCESSSTATE", 3);
			// Which edit page opens depends on the fee type's class: the library fee from row 3
			// opens the at-cost page.
			Assert.Contains("modal opened: At Cost Fee Type (~/CDR/TradeLicense/TradeFeeAtCost.aspx)", Run("grid gridFeeTypes open 2"));
			Run("set ebUsedFor AmtReview", "set ebQuantity 2", "do OnSaveFeeType");
			Assert.Equal(FeeTypeUsedFor.AmtReview, Stored<FeeType>(2).UsedFor);
			Assert.Equal(2m, Stored<FeeType>(2).Quantity);
		}

		[Fact]
		public void DeleteIsRefusedWhileAStatusCheckAnInspectionTypeOrAFeeUsesTheFeeTypeElseItGoesWithItsLastAccessGroup()
		{
			OpenWithHawkerAndApplied();
			AddFeeType("REGULAR_2@APPLICATIONTYPE", 2);
			// LIC is added on the license type and again on the milestone, so its access group is
			// shared by two fee types.
			AddFeeType("REGULAR_2*2@PROCESSSTATE", 2);
			// A costing status check on the milestone lists fee code LIC, which blocks deleting
			// the fee type in row 2.
			Run("select " + Tree + " PSSTACHK_2", "grid gTradeStatusChecks add", "set ddbStatusChecks CostingCode", "grid gCheckTypeFee add gcFeeCode=LIC",
				"do OnProcessStateStatusCheckSave", "select " + Tree + " REGULAR_2@APPLICATIONTYPE");
			Assert.Contains("message: The fee type is in use by fee status checks and cannot be deleted.", Run("grid gridFeeTypes delete 2"));

			InspectionType oInspection = new InspectionType();
			oInspection.Code = "SITE";
			oInspection.LicenseType.LicenseTypeKey = 2;
			oInspection.MaximumInspectionFee.FeeTypeKey = 3;
			oInspection.Add();
			Assert.Contains("message: The fee type is in use by inspection types and cannot be deleted.", Run("grid gridFeeTypes delete 3"));
			// An inspection type whose maximum inspection fee is fee type 3 blocks that delete; it
			// is removed again so that only the next check applies.
			oInspection.Delete();

			Welririx.CDR.Fee oFee = new Welririx.CDR.Fee();
			oFee.FeeTypeKey = 3;
			oFee.ProductFamily = 5;
			oFee.Add();
			Assert.Contains("message: The fee type is in use by fees and cannot be deleted.", Run("grid gridFeeTypes delete 3"));
			// A stored fee of that fee type blocks the delete too, and is removed again.
			oFee.Delete();

			Run("grid gridFeeTypes delete 3");
			Assert.Null(Stored<FeeType>(3));
			// With nothing using it, fee type 3 is deleted, but the LIC group stays because the
			// other LIC fee type still uses it.
			Assert.NotNull(FeeGroupOfHawker("LIC - License fee"));
			AddFeeType("ATCOST_2@APPLICATIONTYPE", 3);
			Assert.NotNull(FeeGroupOfHawker("INSP - Inspection at cost"));
			Run("grid gridFeeTypes delete 3");
			// The at-cost fee type is the only user of the INSP group, so deleting it removes that
			// group too.
			Assert.Null(FeeGroupOfHawker("INSP - Inspection at cost"));
		}

		[Fact]
		public void TheBillingFieldsStayHiddenWithoutTheCDRBillingLicence()
		{
			OpenWithHawkerAndApplied();
			// Without the billing licence, the billing fields still exist but are hidden, and
			// print their empty or false values.
			string sOutput = Run("select " + Tree + " REGULAR_2@APPLICATIONTYPE", "grid gridFeeTypes add", "show ebPenaltyAssessmentCode", "show cbDelinquencyExempt");
			Assert.Contains("ebPenaltyAssessmentCode =  (hidden)", sOutput);
			Assert.Contains("cbDelinquencyExempt = False (hidden)", sOutput);
		}
	}
}
