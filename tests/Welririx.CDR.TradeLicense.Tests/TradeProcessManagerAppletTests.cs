/*
 * Drives the Process Manager tree through Run scripts to check its root nodes, creating, renaming
 * and deleting categories, and which license types a selected node lists. OpenWithRetailAndFood
 * opens the applet, creates Retail under the root and Food under Retail, and returns all output.
 * The tests rely on the root category having key 1, so Retail becomes key 2 (node 2@AT) and Food
 * key 3 (3@AT). CategoriesUnder and StoreLicenseType read and write storage directly, to verify
 * results or set up license types without the dialog.
 */
using System;
using System.Collections;
using Xunit;

namespace Welririx.CDR.TradeLicense.Tests
{
	/// <summary>
	/// The Process Manager's tree and its license type categories, run as the host example runs it.
	/// </summary>
	public class TradeProcessManagerAppletTests : HostTests
	{

		/// <summary>
		/// Opens the Process Manager and creates a category through its dialog, under the node given.
		/// </summary>
		private string CreateCategory(string parentNode, string name)
		{
			// The name is quoted so that names with spaces stay one value; when the save is
			// refused, the returned output holds the message.
			return Run("menu " + Tree + " " + parentNode + " OnAddCategory", "set ebCatName \"" + name + "\"", "do OnSaveCategory");
		}

		private string OpenWithRetailAndFood()
		{
			// Food is created under 2@AT, the node Retail has just received.
			return Run("open Welririx.CDR.TradeLicense.TradeProcessManagerApplet", "expand " + Tree + " treeNodeLicenseTypes") +
				CreateCategory("treeNodeLicenseTypes", "Retail") + CreateCategory("2@AT", "Food");
		}

		/// <summary>
		/// Reloads from storage the direct child categories of the given parent key.
		/// </summary>
		private static ArrayList CategoriesUnder(int parentKey)
		{
			LicenseTypeCategoryCollection oCategories = new LicenseTypeCategoryCollection();
			oCategories.ParentCategory = parentKey;
			oCategories.Load();
			ArrayList aCategories = new ArrayList();
			foreach (ILicenseTypeCategory o in oCategories)
				aCategories.Add(o);
			return aCategories;
		}

		/// <summary>
		/// Fails the test at once if the add does not succeed, so later asserts never run against a
		/// type that was not stored.
		/// </summary>
		private static ILicenseType StoreLicenseType(string name, int categoryKey)
		{
			ILicenseType oType = new LicenseType();
			oType.LicenseType = name;
			oType.Description = name + " license";
			oType.LicenseTypeCategory.LicenseTypeCategoryKey = categoryKey;
			Assert.True(oType.Add().IsSuccess);
			return oType;
		}

		[Fact]
		public void OpenShowsTheTreeWithItsRootNodes()
		{
			Assert.Contains("view opened: ~/CDR/TradeLicense/TradeProcessManagerTree.aspx", Run("open Welririx.CDR.TradeLicense.TradeProcessManagerApplet"));
			string sTree = Run("show " + Tree);
			// The root node offers creating a license type and a category, but no rename or
			// delete.
			Assert.Contains("treeNodeLicenseTypes \"License Types\" [folder]; menu: Create License Type -> OnCreateLicenseType (8607) | Create Category -> OnAddCategory (3034)", sTree);
			Assert.Contains("treeNodeProcessStates \"Process States\"", sTree);
			Assert.Contains("treeNodeFeeSchedules \"Fee Schedules\"", sTree);
		}

		[Fact]
		public void ExpandShowsTheSubCategoriesWithTheirMenus()
		{
			OpenWithRetailAndFood();
			Run("open Welririx.CDR.TradeLicense.TradeProcessManagerApplet");
			string sOutput = Run("expand " + Tree + " treeNodeLicenseTypes");
			// Expanding the root shows only its direct child Retail, with rename and delete
			// entries the root lacks; Food stays hidden until 2@AT is expanded.
			Assert.Contains("add under treeNodeLicenseTypes: 2@AT \"Retail\" [folder]; menu: Create License Type -> OnCreateLicenseType (8607) | Create Category -> OnAddCategory (3034) | Rename Category -> OnUpdateCategory (3035) | Delete Category -> OnDeleteCategory (3036)", sOutput);
			Assert.DoesNotContain("no child nodes under 2@AT", sOutput);
			Assert.DoesNotContain("3@AT", sOutput);
			sOutput = Run("expand " + Tree + " 2@AT");
			Assert.Contains("add under 2@AT: 3@AT \"Food\" [folder]", sOutput);
			// A category with no children reports that when expanded.
			Assert.Contains("no child nodes under 3@AT", sOutput);
		}

		[Fact]
		public void SelectingACategoryListsItsLicenseTypes()
		{
			OpenWithRetailAndFood();
			// Grocer goes into Food (3), Hawker into Retail (2) and Kiosk into the root (1); they
			// receive keys 2, 3 and 4 in that order.
			StoreLicenseType("Grocer", 3);
			StoreLicenseType("Hawker", 2);
			StoreLicenseType("Kiosk", 1);
			Run("expand " + Tree + " 2@AT");
			string sOutput = Run("select " + Tree + " 3@AT");
			Assert.Contains("view swapped into uccTypes: ~/CDR/TradeLicense/TradeLicenseTypesGrid.ascx", sOutput);
			Assert.Contains("grid gLicenseTypes: 1 row(s)\n  gcKey=2 gcType=Grocer gcDescription=Grocer license", sOutput);
			// the root lists its own license types, a license type node those of its category
			Assert.Contains("grid gLicenseTypes: 1 row(s)\n  gcKey=4 gcType=Kiosk", Run("select " + Tree + " treeNodeLicenseTypes"));
			// Hawker has key 3, so TYPE_3@AT lists Retail's single type.
			Assert.Contains("grid gLicenseTypes: 1 row(s)\n  gcKey=3 gcType=Hawker", Run("select " + Tree + " TYPE_3@AT"));
		}

		[Fact]
		public void CreateStoresTheCategoryUnderItsParentAndRefusesAnExistingName()
		{
			string sOutput = OpenWithRetailAndFood();
			Assert.Contains("modal opened: License Type Category (~/CDR/TradeLicense/TradeLicenseTypeCat.aspx)", sOutput);
			Assert.Contains("add under treeNodeLicenseTypes: 2@AT \"Retail\"", sOutput);
			Assert.Contains("add under 2@AT: 3@AT \"Food\"", sOutput);
			Assert.Equal("Retail", ((ILicenseTypeCategory)Assert.Single(CategoriesUnder(1))).CategoryName);
			Assert.Equal("Food", ((ILicenseTypeCategory)Assert.Single(CategoriesUnder(2))).CategoryName);

			// The name check ignores case and is not limited to one parent: "food" under the root
			// clashes with Food, which sits under Retail.
			sOutput = CreateCategory("treeNodeLicenseTypes", "food");
			Assert.Contains("message: Category food already exists.", sOutput);
			// On refusal the dialog stays open, and no category is added under the root.
			Assert.DoesNotContain("modal closed", sOutput);
			Assert.Single(CategoriesUnder(1));
		}

		[Fact]
		public void RenameStoresTheNewNameAndShowsItInTheTree()
		{
			OpenWithRetailAndFood();
			Assert.Contains("ebCatName = Food", Run("menu " + Tree + " 3@AT OnUpdateCategory", "show ebCatName"));
			string sOutput = Run("set ebCatName \"Food and Drink\"", "do OnSaveCategory");
			Assert.Contains("add under 2@AT: 3@AT \"Food and Drink\"", sOutput);
			ILicenseTypeCategory oFood = (ILicenseTypeCategory)Assert.Single(CategoriesUnder(2));
			Assert.Equal("Food and Drink", oFood.CategoryName);
			// Renaming keeps key 3 and changes only the name.
			Assert.Equal(3, oFood.LicenseTypeCategoryKey);
		}

		[Fact]
		public void DeleteAsksAndRemovesACategoryOnlyWhenYesAndEmpty()
		{
			OpenWithRetailAndFood();
			// Retail still holds Food, so its delete is refused without a question; Food is empty
			// and gets a Yes/No question.
			Assert.Contains("message: Remove child nodes before deleting this category.", Run("menu " + Tree + " 2@AT OnDeleteCategory"));
			Assert.Contains("message box: Are you sure you want to delete the selected category? [YesNo]", Run("menu " + Tree + " 3@AT OnDeleteCategory"));
			// Answering No leaves both storage and tree unchanged.
			Run("answer No");
			Assert.Single(CategoriesUnder(2));
			Assert.Contains("3@AT", Run("show " + Tree));

			Run("menu " + Tree + " 3@AT OnDeleteCategory", "answer Yes");
			Assert.Empty(CategoriesUnder(2));
			Assert.DoesNotContain("3@AT", Run("show " + Tree));
		}

		[Fact]
		public void DeleteRefusesACategoryThatHoldsALicenseType()
		{
			OpenWithRetailAndFood();
			StoreLicenseType("Grocer", 3);
			// A license type counts as a child node too, so Food cannot be deleted while Grocer is
			// in it.
			Assert.Contains("message: Remove child nodes before deleting this category.", Run("menu " + Tree + " 3@AT OnDeleteCategory"));
			Assert.Single(CategoriesUnder(2));
		}

		[Fact]
		public void CloseEndsTheApplet()
		{
			Run("open Welririx.CDR.TradeLicense.TradeProcessManagerApplet");
			// OnValidate is the command that closes this applet.
			Assert.Contains("applet closed: Welririx.CDR.TradeLicense.TradeProcessManagerApplet", Run("do OnValidate"));
			Assert.Contains("no applet is open", Run("show " + Tree));
		}
	}
}
