/*
 * Builds a license type through the trade license screens, clones it, and checks both the copy and
 * the source. It uses the scripted steps of Run, and Stored and GroupAt for reading results.
 * CreateHawker must run first. The clone test expects the Hawker type under key 2 and its clone
 * under key 3. It also expects tree node ids such as TYPE_2@AT and 2@AT that follow from that
 * setup.
 */
using System;
using System.Linq;
using Xunit;

namespace Welririx.CDR.TradeLicense.Tests
{
	/// <summary>
	/// "Create License Type based on X", run as the host example runs it.
	/// </summary>
	public class CloneTests : HostTests
	{

		/// <summary>
		/// Hawker (2) in the category Retail, with the milestones APPLIED (2, initial) and ISSUED (3, next APPLIED),
		/// a review type with a detail type, a condition type, an inspection type of APPLIED checked by a status
		/// check of APPLIED, a license detail type, a standard fee type, and an at-cost fee type that has expired.
		/// </summary>
		private void CreateHawker()
		{
			// The steps run in order. Each menu or select names a tree node, so the expand that
			// fills the parent node comes before them. The expired date is typed before the
			// at-cost fee is saved, which makes that fee the only expired child.
			Run("open Welririx.CDR.TradeLicense.TradeLicenseStatusCodeApplet", "grid gStatusCode add gcStatus=ACT",
				"open Welririx.CDR.TradeLicense.TradeProcessManagerApplet", "expand " + Tree + " treeNodeLicenseTypes",
				"menu " + Tree + " treeNodeLicenseTypes OnAddCategory", "set ebCatName Retail", "do OnSaveCategory",
				"menu " + Tree + " 2@AT OnCreateLicenseType", "set ebLicenseType Hawker", "do OnSaveLicenseType", "expand " + Tree + " TYPE_2@AT",
				"menu " + Tree + " IPS_2@PS OnCreateProcessState", "set ebProcessState APPLIED", "set cbInitialProcessState true", "do OnProcessStateSave",
				"menu " + Tree + " IPS_2@PS OnCreateProcessState", "set ebProcessState ISSUED", "lookup ebDefaultNextState", "grid gProcessStates select APPLIED",
				"do OnSelect", "do OnProcessStateSave", "expand " + Tree + " PS@2",
				"select " + Tree + " PCAT_2@AT", "grid gridReviewTypes add gcType=PLAN \"gcDescription=Plan review\"",
				"select " + Tree + " CCAT_2@AT", "grid gridConditionTypes add gcType=NOISE",
				"select " + Tree + " PSI_2@PS2", "grid gridInspectionTypes add gcType=SITE \"gcDescription=Site visit\"",
				"select " + Tree + " REGULAR_2@APPLICATIONTYPE", "grid gridFeeTypes add", "lookup ebFeeCode", "grid gFees select 2", "do OnSelect", "do OnSaveFeeType",
				"select " + Tree + " ATCOST_2@APPLICATIONTYPE", "grid gridFeeTypes add", "lookup ebFeeCode", "grid gFees select 3", "do OnSelect",
				"set ebExpireDate 2020-01-01", "do OnSaveFeeType",
				"select " + Tree + " PSSTACHK_2", "grid gTradeStatusChecks add", "set ddbStatusChecks InspectionResult", "grid gCheckTypeInspection add gcType=SITE",
				"do OnProcessStateStatusCheckSave",
				"select " + Tree + " APPLICATIONDETAILS_2@APPLICATIONTYPE", "grid gridLicenseDetails add", "set ebDescription Premises", "do OnSaveDetailType",
				"select " + Tree + " REVIEWDETAILS_2@APPLICATIONTYPE", "grid gridReviewDetails add", "set ReviewTypeEditBox PLAN", "set ebDescription Drawings",
				"do OnSaveDetailType", "expand " + Tree + " 2@AT");
		}

		[Fact]
		public void ACloneCopiesTheUnexpiredChildrenWithTheirAccessGroupsAndLeavesTheSourceAsItWas()
		{
			CreateHawker();
			Run("menu " + Tree + " TYPE_2@AT OnCloneLicenseType", "set ebLicenseType Hawker");
			// Saving the clone under its source's name is refused with a message, so the same
			// dialog is saved again under a new name.
			Assert.Contains("message: License Type Hawker already exists.", Run("do OnSaveLicenseType"));
			string sOutput = Run("set ebLicenseType Vendor", "do OnSaveLicenseType");
			// The clone appears as a new child of the category node 2@AT, with the node id
			// TYPE_3@AT.
			Assert.Contains("add under 2@AT: TYPE_3@AT \"Vendor - \" [page]", sOutput);

			LicenseType oVendor = Stored<LicenseType>(3);
			Assert.Equal("Retail", oVendor.LicenseTypeCategory.CategoryName);
			ILicenseProcessState[] aMilestones = oVendor.LicenseProcessStates.Cast<ILicenseProcessState>().OrderBy(m => m.Code).ToArray();
			Assert.Equal(new[] { "APPLIED", "ISSUED" }, aMilestones.Select(m => m.Code));
			// ISSUED's default next state must point at the clone's own APPLIED milestone, so keys
			// are compared within the copied milestones.
			Assert.Equal(aMilestones[0].ProcessStateKey, aMilestones[1].DefaultNextState.ProcessStateKey);
			IInspectionType oSite = (IInspectionType)Assert.Single(oVendor.TradeInspectionTypes.Cast<IInspectionType>());
			// The inspection type's add-on milestone must be the copied APPLIED and not the
			// source's.
			Assert.Equal(aMilestones[0].ProcessStateKey, oSite.AddOnProcessState.ProcessStateKey);
			IProcessStateStatusCheck oCheck = (IProcessStateStatusCheck)Assert.Single(aMilestones[0].ProcessStateStatusChecks.Cast<IProcessStateStatusCheck>());
			// The copied status check must point at the copied inspection type, so its key is
			// matched against oSite.
			Assert.Equal(oSite.InspectionTypeKey, ((IProcessStateInspectionStatusCheck)Assert.Single(oCheck.ProcessStateInspectionStatusChecks.Cast<object>())).InspectionType.InspectionTypeKey);
			// Only the standard fee LIC is copied; the at-cost fee, which expired on its date, is
			// left out.
			Assert.Equal("LIC", ((IFeeType)Assert.Single(oVendor.FeeTypes.Cast<IFeeType>())).FeeLibraryType.FeeCode);
			Assert.Single(oVendor.ConditionTypes.Cast<object>());
			Assert.Equal("ACT", ((IStatusCodeLink)Assert.Single(oVendor.StatusCodes.Cast<object>())).TradeStatusCode.Code);
			IReviewType oPlan = (IReviewType)Assert.Single(oVendor.ReviewTypes.Cast<IReviewType>());
			Assert.Single(oPlan.ReviewDetailTypes.Cast<object>());

			// Each listed access group path must exist under the Vendor group; the first path is
			// the group itself.
			foreach (string sGroup in new[] { "", "/Fee/LIC - License fee", "/Inspection/SITE - Site visit", "/Review/PLAN - Plan review", "/License Detail/Premises", "/Review/PLAN - Plan review/Drawings" })
				Assert.True(GroupAt(LicenseTypes + "Vendor" + sGroup) != null, sGroup);

			LicenseType oHawker = Stored<LicenseType>(2);
			Assert.Equal("Hawker", ((ILicenseType)oHawker).LicenseType);
			// The source keeps both fee types and both milestones, which shows the clone copied
			// its children rather than moving them.
			Assert.Equal(2, oHawker.FeeTypes.Count);
			Assert.Equal(2, oHawker.LicenseProcessStates.Count);
		}
	}
}
