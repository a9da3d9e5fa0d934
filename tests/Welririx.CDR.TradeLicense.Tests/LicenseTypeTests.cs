/*
 * Runs the license type screens of the Process Manager through the shared host and checks the tree
 * output, the stored LicenseType and the access group made for each type. OpenWithHawker first
 * adds the category Retail, which the tests expect as node 2@AT. It then creates Hawker in it
 * through CreateLicenseType, which fills every field the create test reads back. The tests cover
 * create with its defaults, the expiration formula popup, the child nodes, rename, moving between
 * categories and delete with its confirmation.
 */
using System;
using Welririx.Core.AccessControl;
using Xunit;

namespace Welririx.CDR.TradeLicense.Tests
{
	/// <summary>
	/// License types in the Process Manager, with the formula popup and the category lookup, run as the host
	/// example runs them.
	/// </summary>
	public class LicenseTypeTests : HostTests
	{

		/// <summary>
		/// Opens the Process Manager with the category Retail (2@AT), and creates the license type Hawker in it.
		/// </summary>
		private string OpenWithHawker()
		{
			return Run("open Welririx.CDR.TradeLicense.TradeProcessManagerApplet", "expand " + Tree + " treeNodeLicenseTypes",
				"menu " + Tree + " treeNodeLicenseTypes OnAddCategory", "set ebCatName Retail", "do OnSaveCategory") +
				CreateLicenseType("Hawker");
		}

		private string CreateLicenseType(string name)
		{
			// Description, number prefix and effective date are fixed so the stored fields and the
			// node text "Hawker - Street hawker" can be checked.
			return Run("menu " + Tree + " 2@AT OnCreateLicenseType", "set ebLicenseType " + name, "set ebDescription \"Street hawker\"",
				"set ebAPNoPrefix HWK", "set ebEffectiveDate 2026-01-01", "do OnSaveLicenseType");
		}

		[Fact]
		public void CreateStoresTheLicenseTypeWithItsAccessGroupAndShowsItInItsCategory()
		{
			TradeStatusCode oActive = new TradeStatusCode();
			oActive.Code = "ACT";
			oActive.Add();
			TradeStatusCode oOld = new TradeStatusCode();
			oOld.Code = "OLD";
			oOld.ExpireDate = new DateTime(2000, 1, 1);
			// Two status codes are stored first, and OLD has an expiry date already past, so only
			// ACT is expected to be linked to the new type.
			oOld.Add();
			Run("open Welririx.CDR.TradeLicense.TradeProcessManagerApplet", "expand " + Tree + " treeNodeLicenseTypes",
				"menu " + Tree + " treeNodeLicenseTypes OnAddCategory", "set ebCatName Retail", "do OnSaveCategory");
			// Without billing, the bill type field on the create page is hidden.
			Assert.Contains("ebBillType =  (hidden)", Run("menu " + Tree + " 2@AT OnCreateLicenseType", "show ebBillType", "close"));

			string sOutput = CreateLicenseType("Hawker");
			Assert.Contains("add under 2@AT: TYPE_2@AT \"Hawker - Street hawker\" [page]", sOutput);
			// The node's menu offers open, clone, change category and delete.
			Assert.Contains("menu of TYPE_2@AT: Open License Type -> OnOpenLicenseType (8610) | Create License Type based on Hawker -> OnCloneLicenseType (8607) | Change License Type Category -> OnChangeLicenseTypeCategory (8610) | Delete License Type -> OnDeleteLicenseType (8609)", sOutput);
			ILicenseType oHawker = Stored<LicenseType>(2);
			Assert.Equal("Hawker", oHawker.LicenseType);
			Assert.Equal("HWK", ((LicenseType)oHawker).NumberPrefix);
			Assert.Equal(new DateTime(2026, 1, 1), oHawker.EffectiveDate);
			Assert.Equal(2, oHawker.LicenseTypeCategory.LicenseTypeCategoryKey);
			// Only the unexpired status code ACT is linked.
			IStatusCodeLink oLink = (IStatusCodeLink)Assert.Single(oHawker.StatusCodes);
			Assert.Equal("ACT", oLink.TradeStatusCode.Code);
			// One constraint is created, set to DefaultAvailable.
			Assert.Equal(CDRConstraintsEnum.DefaultAvailable, ((IConstraint)Assert.Single(oHawker.Constraints)).Setting);

			AccessGroup oGroup = GroupAt(LicenseTypes + "Hawker");
			// The type's access group is based on a fixed source group and holds one item named
			// after the type.
			Assert.Equal(2209, oGroup.SourceGroupKey);
			Assert.Equal("Hawker", ((IAccessItem)Assert.Single(ItemsOf(oGroup.AccessGroupKey))).AccessName);
			// A Fee folder group is created beneath it, which the fee tests build on.
			Assert.NotNull(GroupAt(LicenseTypes + "Hawker/Fee"));

			Assert.Contains("gcType=Hawker gcDescription=Street hawker", Run("select " + Tree + " 2@AT"));
			// Names are compared without regard to case, so hawker is refused and no type 3 is
			// stored.
			Assert.Contains("message: License type hawker already exists.", CreateLicenseType("hawker"));
			Assert.Null(Stored<LicenseType>(3));
		}

		[Fact]
		public void TheFormulaPopupListsTheFormulasAndReturnsThePickedOne()
		{
			OpenWithHawker();
			Run("menu " + Tree + " TYPE_2@AT OnOpenLicenseType");
			string sOutput = Run("lookup ebExpireDateFormula");
			Assert.Contains("child applet started: Welririx.CDR.TradeLicense.TradeFeeSetupCalcIDPopupApplet", sOutput);
			// The formula popup lists two formulas, with keys 2 and 3.
			Assert.Contains("grid CalcGrid: 2 row(s)\n  dispName=One Year After Issue intName=2\n  dispName=End Of Calendar Year intName=3", sOutput);
			Assert.Contains("ebExpireDateFormula = End Of Calendar Year", Run("grid CalcGrid select 3", "do OnSelectFormula", "show ebExpireDateFormula"));
			// Closing the lookup without a pick leaves the box empty.
			Assert.Contains("ebNextRenewalFormula = \n", Run("lookup ebNextRenewalFormula", "close", "show ebNextRenewalFormula"));
			Run("do OnSaveLicenseType");
			// The picked formula is stored by its key, 3.
			Assert.Equal(3, Stored<LicenseType>(2).ExpirationDateFormula.HandlerKey);

			Run("menu " + Tree + " TYPE_2@AT OnOpenLicenseType", "set ebExpireDateFormula \"\"", "do OnSaveLicenseType");
			// Clearing the box stores handler key 1 instead of the old formula.
			Assert.Equal(1, Stored<LicenseType>(2).ExpirationDateFormula.HandlerKey);
		}

		[Fact]
		public void ExpandShowsTheActivitiesAndFeesAndTheMilestones()
		{
			OpenWithHawker();
			string sOutput = Run("expand " + Tree + " TYPE_2@AT");
			Assert.Contains("add under TYPE_2@AT: CAF_2@AT \"Activities and Fees\"", sOutput);
			foreach (string sFolder in new string[] { "ICAT_2@AT \"Inspections\"", "PCAT_2@AT \"Reviews\"", "CCAT_2@AT \"Conditions\"", "AF_2@AT \"Fees\"", "CSCAT_2@AT \"Constraints\"", "CSAT_2@AT \"Status Codes\"" })
				Assert.Contains("add under CAF_2@AT: " + sFolder, sOutput);
			Assert.Contains("add under TYPE_2@AT: IPS_2@PS \"Milestones\"", sOutput);
			// The Milestones node sits beside that folder and carries the create milestone menu.
			Assert.Contains("menu of IPS_2@PS: Create a Milestone -> OnCreateProcessState", sOutput);
		}

		[Fact]
		public void OpenAndSaveStoresTheChangesAndRenamesTheAccessGroup()
		{
			OpenWithHawker();
			Assert.Contains("ebLicenseType = Hawker", Run("menu " + Tree + " TYPE_2@AT OnOpenLicenseType", "show ebLicenseType"));
			string sOutput = Run("set ebLicenseType Hawkers", "set ebDescription \"Street trader\"", "do OnSaveLicenseType");
			Assert.Contains("add under 2@AT: TYPE_2@AT \"Hawkers - Street trader\"", sOutput);
			Assert.Equal("Street trader", Stored<LicenseType>(2).Description);
			// A rename moves the access group to the new name and renames its single item.
			Assert.Null(GroupAt(LicenseTypes + "Hawker"));
			Assert.Equal("Hawkers", ((IAccessItem)Assert.Single(ItemsOf(GroupAt(LicenseTypes + "Hawkers").AccessGroupKey))).AccessName);

			CreateLicenseType("Stall");
			// Renaming to the name of another type is refused, and the stored name stays Hawkers.
			Assert.Contains("message: Application type Stall already exists.", Run("menu " + Tree + " TYPE_2@AT OnOpenLicenseType", "set ebLicenseType Stall", "do OnSaveLicenseType"));
			Assert.Equal("Hawkers", ((ILicenseType)Stored<LicenseType>(2)).LicenseType);
		}

		[Fact]
		public void ChangeCategoryMovesTheLicenseTypeToThePickedCategory()
		{
			OpenWithHawker();
			Run("menu " + Tree + " treeNodeLicenseTypes OnAddCategory", "set ebCatName Food", "do OnSaveCategory", "expand " + Tree + " 2@AT");
			Run("menu " + Tree + " TYPE_2@AT OnChangeLicenseTypeCategory");
			// The category lookup shows the categories as a tree, Food being node 3.
			Assert.Contains("tree trCategories: add under Root: 3 \"Food\"", Run("lookup ebCategory"));
			Assert.Contains("ebCategory = Food", Run("select trCategories 3", "show ebCategory"));
			Run("do OnSaveChangeLicenseTypeCategory");
			Assert.Equal(3, Stored<LicenseType>(2).LicenseTypeCategory.LicenseTypeCategoryKey);
			// Saving moves the type to category 3 and shows it under node 3@AT.
			Assert.Contains("add under 3@AT: TYPE_2@AT \"Hawker - Street hawker\"", Run("expand " + Tree + " 3@AT"));

			Run("menu " + Tree + " TYPE_2@AT OnChangeLicenseTypeCategory", "lookup ebCategory", "select trCategories Root", "do OnSaveChangeLicenseTypeCategory");
			// Picking the tree's Root stores category 1, and the type then shows directly under
			// the License Types node.
			Assert.Equal(1, Stored<LicenseType>(2).LicenseTypeCategory.LicenseTypeCategoryKey);
			Assert.Contains("add under treeNodeLicenseTypes: TYPE_2@AT", Run("expand " + Tree + " treeNodeLicenseTypes"));
		}

		[Fact]
		public void DeleteIsRefusedWhileLicensesExistElseRemovesTheTypeAndItsAccessGroup()
		{
			OpenWithHawker();
			TradeLicense oLicense = new TradeLicense();
			oLicense.LicenseNumber = "HWK-1";
			oLicense.LicenseType = Stored<LicenseType>(2);
			oLicense.Add();
			// A stored license of the type blocks delete.
			Assert.Contains("message: Unable to delete the record.  TradeLicense Licenses are currently using this type.", Run("menu " + Tree + " TYPE_2@AT OnDeleteLicenseType"));
			oLicense.Delete();

			Assert.Contains("message box: Are you sure you want to delete the selected license type? [YesNo]", Run("menu " + Tree + " TYPE_2@AT OnDeleteLicenseType"));
			// Answering No keeps the type.
			Run("answer No");
			Assert.NotNull(Stored<LicenseType>(2));
			Run("menu " + Tree + " TYPE_2@AT OnDeleteLicenseType", "answer Yes");
			Assert.Null(Stored<LicenseType>(2));
			// Answering Yes removes the type and its access group.
			Assert.Null(GroupAt(LicenseTypes + "Hawker"));
			StatusCodeLinkCollection oLinks = new StatusCodeLinkCollection();
			oLinks.LicenseTypeKey = 2;
			// Its status code links are removed as well.
			Assert.True(oLinks.Load().IsNoDataFound);
			Assert.DoesNotContain("TYPE_2@AT", Run("show " + Tree));
		}
	}
}
