/*
 * Tests that drive the license-type setup screen through text commands passed to Run: selecting
 * and expanding tree nodes, editing grid rows, opening lookups and running actions. They then
 * check the text Run returns and the records read back with Stored. Each test first calls
 * OpenWithHawkerAndApplied, and within a test each added row takes the next key, so the first row
 * added in a grid is key 2. They cover inspection, review and condition types, inspection
 * schedules, and links to code violation groups. They also check that deletes are refused while a
 * type or license type is still in use.
 */
using System;
using Welririx.Core.AccessControl;
using Xunit;

namespace Welririx.CDR.TradeLicense.Tests
{
	/// <summary>
	/// Inspection, review and condition types, periodic inspection schedules and code violation group links,
	/// run as the host example runs them.
	/// </summary>
	public class TypeTests : HostTests
	{

		/// <summary>
		/// Chains three commands in one Run call, in this order: open the lookup, select the row
		/// with the given key in the popup grid, then run the action that takes the selection back
		/// into the field or cell.
		/// </summary>
		private string Pick(string lookup, string grid, object key, string rule)
		{
			return Run("lookup " + lookup, "grid " + grid + " select " + key, "do " + rule);
		}

		/// <summary>
		/// Builds the group path from kind and name, for example LicenseTypes +
		/// "Hawker/Inspection/SITE - Site visit". The tests name the group by type code, " - " and
		/// description, and get null when no group has that path.
		/// </summary>
		private static AccessGroup TypeGroup(string kind, string name)
		{
			return GroupAt(LicenseTypes + "Hawker/" + kind + "/" + name);
		}

		[Fact]
		public void InspectionTypesAreAddedOnceAndEditedWithTheirFeesFormulasAndAccessGroup()
		{
			OpenWithHawkerAndApplied();
			// Adds a fee type first, so that row 2 of gFees exists for the re-inspection fee pick
			// and the fee cells further down.
			Run("select " + Tree + " REGULAR_2@APPLICATIONTYPE", "grid gridFeeTypes add", "lookup ebFeeCode", "grid gFees select 2", "do OnSelect", "do OnSaveFeeType");
			Run("select " + Tree + " ICAT_2@AT");
			Assert.Contains("gcKey=2 gcType=SITE gcDescription=Site visit", Run("grid gridInspectionTypes add gcType=SITE \"gcDescription=Site visit\""));
			// The lowercase code site is refused as a copy of SITE, so the duplicate check ignores
			// case.
			Assert.Contains("InspectionType: Record already exists.", Run("grid gridInspectionTypes add gcType=site"));
			// Adding the type also creates an access group named after its code and description.
			Assert.Equal(13720, TypeGroup("Inspection", "SITE - Site visit").SourceGroupKey);

			// These picks only fill cells of row 2; the update below stores them together with
			// both fee cells.
			Pick("gridInspectionTypes!gcAssignGroupFormula", "CalcGrid", 14, "OnSelectFormula");
			Pick("gridInspectionTypes!gcScheduleCondition", "CalcGrid", 16, "OnSelectFormula");
			Pick("gridInspectionTypes!gcReInspFeeFormula", "CalcGrid", 17, "OnSelectFormula");
			Pick("gridInspectionTypes!gcReInspFeeCode", "gFeeTypes", 2, "OnSelect");
			Run("grid gridInspectionTypes update 2 gcFeeCode=LIC \"gcMaxInspFee=License fee\"");
			// The maximum fee cell was typed as the fee's description, yet it resolves to fee type
			// key 2, the same fee as the picked re-inspection fee.
			InspectionType oType = Stored<InspectionType>(2);
			Assert.Equal(14, oType.AssignmentGroupFormula.HandlerKey);
			Assert.Equal(16, oType.ScheduleConditionFormula.HandlerKey);
			Assert.Equal(17, oType.ReInspectionFeeFormula.HandlerKey);
			Assert.Equal(2, oType.ReInspectionFee.FeeTypeKey);
			Assert.Equal(2, oType.MaximumInspectionFee.FeeTypeKey);

			// rows submitted together: an earlier row's empty cells or duplicate code leave the later rows as typed
			Run("grid gridInspectionTypes add gcType=ROAD", "grid gridInspectionTypes update 3 + 2");
			// After the joint update, row 2 still has its formula and fee; its cells were not
			// emptied by row 3's blank ones.
			Assert.Equal(14, Stored<InspectionType>(2).AssignmentGroupFormula.HandlerKey);
			Assert.Equal(2, Stored<InspectionType>(2).MaximumInspectionFee.FeeTypeKey);
			// Row 3 is refused as a copy of SITE, but row 2's new description is still saved, as
			// the next assert shows.
			Assert.Contains("message: Inspection Type already exists", Run("grid gridInspectionTypes update 3 gcType=SITE + 2 \"gcDescription=Site check\""));
			Assert.Equal("Site check", Stored<InspectionType>(2).Description);

			// A type added under a milestone node is tied to that milestone. It gets key 4 because
			// keys 2 and 3 are already taken.
			Run("select " + Tree + " PSI_2@PS2", "grid gridInspectionTypes add gcType=FINAL");
			Assert.Equal(2, Stored<InspectionType>(4).AddOnProcessState.ProcessStateKey);
		}

		[Fact]
		public void ReviewTypesAreAddedOnceAndEditedWithTheirFormulaAndAccessGroup()
		{
			OpenWithHawkerAndApplied();
			Run("select " + Tree + " PCAT_2@AT", "grid gridReviewTypes add gcType=PLAN \"gcDescription=Plan review\"");
			Assert.Contains("ReviewType: Record already exists.", Run("grid gridReviewTypes add gcType=PLAN"));
			Pick("gridReviewTypes!gcAssignGroupFormula", "CalcGrid", 15, "OnSelectFormula");
			Run("grid gridReviewTypes update 2 \"gcDescription=Plan check\"");
			Assert.Equal(15, Stored<ReviewType>(2).AssignmentGroupFormula.HandlerKey);
			// Renaming the review type renames its access group: no group is left under the old
			// description.
			Assert.Null(TypeGroup("Review", "PLAN - Plan review"));
			Assert.Equal(2182, TypeGroup("Review", "PLAN - Plan check").SourceGroupKey);

			Run("grid gridReviewTypes add gcType=SIGN", "grid gridReviewTypes update 3 + 2");
			Assert.Equal(15, Stored<ReviewType>(2).AssignmentGroupFormula.HandlerKey);
			Assert.Contains("message: Review Type already exists", Run("grid gridReviewTypes update 3 gcType=PLAN + 2 \"gcDescription=Plan checks\""));
			Assert.Equal("Plan checks", Stored<ReviewType>(2).Description);
		}

		[Fact]
		public void TheDefaultMilestoneOfATypeIsPickedWithTheMilestonePopup()
		{
			OpenWithHawkerAndApplied();
			Run("select " + Tree + " CCAT_2@AT", "grid gridConditionTypes add gcType=NOISE");
			// The milestone popup lists APPLIED; picking it and then updating the row stores it as
			// the type's milestone.
			Assert.Contains("gcCode=APPLIED", Run("lookup gridConditionTypes!gcProcessState"));
			Run("grid gProcessStates select APPLIED", "do OnSelect", "grid gridConditionTypes update 2");
			Assert.Equal("APPLIED", Stored<ConditionType>(2).AddOnProcessState.Code);

			// a milestone's grids look up the milestones of the milestone's own license type, whatever its key
			Run("menu " + Tree + " IPS_2@PS OnCreateProcessState", "set ebProcessState ISSUED", "do OnProcessStateSave", "expand " + Tree + " PS@3");
			// Each entry is a tree node and a grid name separated by one space, split apart below.
			// The closing close shuts the popup before the next node is selected.
			foreach (string sGrid in new string[] { "PSR_2@3 gridReviewTypes", "PSC_2@PS3 gridConditionTypes", "PSI_2@PS3 gridInspectionTypes" })
				Assert.Contains("gcCode=APPLIED", Run("select " + Tree + " " + sGrid.Split(' ')[0], "lookup " + sGrid.Split(' ')[1] + "!gcProcessState", "close"));
		}

		[Fact]
		public void AConditionTypeTakesItsFormulaAndIsDeletedOnlyWhenNothingUsesIt()
		{
			OpenWithHawkerAndApplied();
			Run("select " + Tree + " CCAT_2@AT", "grid gridConditionTypes add gcType=NOISE \"gcDescription=Noise limits\"");
			Pick("gridConditionTypes!gcCondition", "CalcGrid", 8, "OnSelectFormula");
			Run("grid gridConditionTypes update 2");
			Assert.Equal(8, Stored<ConditionType>(2).AddOnConditionFormula.HandlerKey);

			// A status check that names NOISE counts as a use, so the delete of row 2 is refused.
			Run("select " + Tree + " PSSTACHK_2", "grid gTradeStatusChecks add", "set ddbStatusChecks ConditionApproval", "grid gCheckTypeCond add gcType=NOISE",
				"do OnProcessStateStatusCheckSave", "select " + Tree + " CCAT_2@AT");
			Assert.Contains("message: NOISE is In Use.", Run("grid gridConditionTypes delete 2"));

			Run("select " + Tree + " PSC_2@PS2", "grid gridConditionTypes add gcType=HOURS");
			// A condition saved straight through the object API with condition type key 3 also
			// counts as a use. Once it is deleted, the type can be deleted too.
			Condition oCondition = new Condition();
			oCondition.SetProperty("ConditionType.ConditionTypeKey", 3);
			oCondition.Add();
			Assert.Contains("message: HOURS is In Use.", Run("grid gridConditionTypes delete 3"));
			oCondition.Delete();
			Run("grid gridConditionTypes delete 3");
			Assert.Null(Stored<ConditionType>(3));

			// The joint-update rule holds for condition types as well: row 2 keeps formula key 8.
			Run("select " + Tree + " CCAT_2@AT", "grid gridConditionTypes add gcType=DUST", "grid gridConditionTypes update 3 + 2");
			Assert.Equal(8, Stored<ConditionType>(2).AddOnConditionFormula.HandlerKey);
		}

		[Fact]
		public void SchedulesAreCreatedAndEditedForALicenseTypeAndForAMilestone()
		{
			OpenWithHawkerAndApplied();
			Run("select " + Tree + " ICAT_2@AT", "grid gridInspectionTypes add gcType=SITE");
			Run("select " + Tree + " SCAT_2@AT", "grid gridInspectionSchedules add");
			Pick("ebInspectionType", "gAllCheckTypes", 2, "OnCheckTypeSelect");
			// A schedule made under the license type node shows an empty milestone column.
			Assert.Contains("gcKey=2 gcInspType=SITE gcFrequency=12 gcProcessState=", Run("set ebFrequency 12", "do OnSaveSchedule"));
			Assert.Contains("gcFrequency=6", Run("grid gridInspectionSchedules open 2", "set ebFrequency 6", "do OnSaveSchedule"));

			// Under a milestone node, a typed inspection type code is checked on save. An unknown
			// code fails validation, while the known code SITE is accepted and the row shows
			// APPLIED.
			Run("select " + Tree + " SSL_2@2", "grid gridInspectionSchedules add", "set ebInspectionType NOPE");
			Assert.Contains("validation ebInspectionType: Invalid value for Inspection Type", Run("do OnSaveSchedule"));
			Assert.Contains("gcKey=3 gcInspType=SITE gcFrequency=3 gcProcessState=APPLIED", Run("set ebInspectionType SITE", "set ebFrequency 3", "do OnSaveSchedule"));
		}

		[Fact]
		public void TypesAreLinkedToCodeViolationGroupsOnceAndOnlyToKnownOnes()
		{
			OpenWithHawkerAndApplied();
			Run("select " + Tree + " ICAT_2@AT", "grid gridInspectionTypes add gcType=SITE", "select " + Tree + " PCAT_2@AT", "grid gridReviewTypes add gcType=PLAN",
				"expand " + Tree + " GRP_2@AT", "select " + Tree + " VCAT_2@AT");
			Pick("grInspTypeCVGrps!gcInspType", "gAllCheckTypes", 2, "OnCheckTypeSelect");
			// The type is picked into the cell first, so only the group is given in this add.
			Assert.Contains("gcKey=2 gcInspType=SITE gcCVGrp=FIRE", Run("grid grInspTypeCVGrps add gcCVGrp=FIRE"));
			// The same type and group pair is refused a second time. An unknown group or an
			// unknown type each give their own message, and an update can move the link to another
			// group.
			Assert.Contains("already exist in Code Violation Group FIRE.", Run("grid grInspTypeCVGrps add gcInspType=SITE gcCVGrp=FIRE"));
			Assert.Contains("message: Unable to find Code Violation Group NOPE.", Run("grid grInspTypeCVGrps add gcInspType=SITE gcCVGrp=NOPE"));
			Assert.Contains("message: Unable to find NOPE Inspection type", Run("grid grInspTypeCVGrps add gcInspType=NOPE gcCVGrp=FIRE"));
			Assert.Contains("gcKey=2 gcInspType=SITE gcCVGrp=HEALTH", Run("grid grInspTypeCVGrps update 2 gcCVGrp=HEALTH"));

			Run("select " + Tree + " RCAT_2@AT");
			// Review types follow the same link rules, checked here for the duplicate pair only.
			Pick("grReviewTypeCVGrps!gcReviewType", "gAllCheckTypes", 2, "OnCheckTypeSelect");
			Assert.Contains("gcKey=2 gcReviewType=PLAN gcCVGrp=FIRE", Run("grid grReviewTypeCVGrps add gcCVGrp=FIRE"));
			Assert.Contains("already exist in Code Violation Group FIRE.", Run("grid grReviewTypeCVGrps add gcReviewType=PLAN gcCVGrp=FIRE"));
		}

		[Fact]
		public void ALicenseTypeThatHoldsReviewOrConditionTypesIsNotDeleted()
		{
			OpenWithHawkerAndApplied();
			Run("select " + Tree + " CCAT_2@AT", "grid gridConditionTypes add gcType=NOISE", "expand " + Tree + " treeNodeLicenseTypes");
			// A license type that still holds a condition type is not deleted: the menu action
			// returns this message, and the record is still stored afterwards.
			Assert.Contains("message: Remove child nodes before deleting this application type.", Run("menu " + Tree + " TYPE_2@AT OnDeleteLicenseType"));
			Assert.NotNull(Stored<LicenseType>(2));
		}
	}
}
