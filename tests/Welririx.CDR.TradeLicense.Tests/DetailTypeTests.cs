/*
 * Drives the license, review and inspection detail type grids of the Process Manager through text
 * commands sent to the shared host. Each test checks the printed output, the stored rows and the
 * access groups that result. Every test starts from OpenWithHawker, which builds Hawker with the
 * APPLIED milestone, review type PLAN and inspection type SITE, so the expected keys (2 for the
 * first added row, 3 for the next) depend on that fixed setup. Wizard steps through the page
 * wizard of an open detail type page. The last test opens the license detail popup directly.
 */
using System;
using Xunit;

namespace Welririx.CDR.TradeLicense.Tests
{
	/// <summary>
	/// License, review and inspection detail types, their page wizards and the license detail popup, run as the
	/// host example runs them.
	/// </summary>
	public class DetailTypeTests : HostTests
	{
		/// <summary>
		/// Path prefix of Hawker's access groups; the detail, review and inspection groups are
		/// looked up beneath it with GroupAt, which gives null when no group exists at a path.
		/// </summary>
		private const string Hawker = LicenseTypes + "Hawker/";

		/// <summary>
		/// The license type Hawker (2) with the milestone APPLIED (2), the review type PLAN and the inspection
		/// type SITE.
		/// </summary>
		private void OpenWithHawker()
		{
			// Must run first, since it creates and expands the license type whose PCAT_2 and
			// ICAT_2 nodes hold the review and inspection type grids.
			OpenWithHawkerAndApplied();
			// PLAN and SITE are the first types added, so the tests pick them later as row 2 of
			// gAllCheckTypes.
			Run("select " + Tree + " PCAT_2@AT", "grid gridReviewTypes add gcType=PLAN \"gcDescription=Plan review\"",
				"select " + Tree + " ICAT_2@AT", "grid gridInspectionTypes add gcType=SITE \"gcDescription=Site visit\"");
		}

		private string Wizard(string option, params string[] lines)
		{
			// Opens the class name lookup of the open detail type page, picks the wizard option,
			// moves on with OnNext and then runs the remaining lines; in these tests option 1
			// creates a page, 2 opens the edit page, 3 selects an existing one and 4 removes one.
			return Run("lookup ClassName", "set rbaTradeDetail1 " + option, "do OnNext") + Run(lines);
		}

		[Fact]
		public void LicenseDetailTypesAreCreatedEditedAndDeletedWithTheirAccessGroup()
		{
			OpenWithHawker();
			// The APPLICATIONTYPE node adds the detail type for the license type as a whole; the
			// PROCESSSTATE node used further down adds it for the milestone.
			Run("select " + Tree + " APPLICATIONDETAILS_2@APPLICATIONTYPE", "grid gridLicenseDetails add", "set ebDescription Premises");
			// The first type gets key 2, has no class name and has no milestone, so gridColumn5 is
			// empty.
			Assert.Contains("gcKey=2 gcDescription=Premises gcClassName= gridColumn5=", Run("do OnSaveDetailType"));
			// Saving also creates an access group named after the description under the License
			// Detail folder of the type.
			Assert.NotNull(GroupAt(Hawker + "License Detail/Premises"));
			Run("grid gridLicenseDetails open 2", "set ebDescription \"Premises details\"", "do OnSaveDetailType");
			// A change of description is expected to rename that group.
			Assert.NotNull(GroupAt(Hawker + "License Detail/Premises details"));

			Run("select " + Tree + " APPLICATIONDETAILS_2@PROCESSSTATE", "grid gridLicenseDetails add", "set ebDescription Staff");
			// Added from the milestone node, the second type (key 3) shows APPLIED in gridColumn5.
			Assert.Contains("gcKey=3 gcDescription=Staff gcClassName= gridColumn5=APPLIED", Run("do OnSaveDetailType"));
			Run("grid gridLicenseDetails delete 3");
			// Deleting the type removes its access group as well.
			Assert.Null(GroupAt(Hawker + "License Detail/Staff"));
			LicenseDetailTypeCollection oLeft = new LicenseDetailTypeCollection();
			oLeft.Load();
			// Only Premises is left in storage, so the grid delete also removed the row.
			Assert.Equal(1, oLeft.Count);
		}

		[Fact]
		public void ReviewDetailTypesTakeOneOfTheLicenseTypesReviewTypes()
		{
			OpenWithHawker();
			Run("select " + Tree + " REVIEWDETAILS_2@APPLICATIONTYPE", "grid gridReviewDetails add", "set ReviewTypeEditBox NOPE", "set ebDescription Drawings");
			// A review type code typed in that is not one of Hawker's review types is refused on
			// save.
			Assert.Contains("validation ReviewTypeEditBox: Invalid value for Review Type", Run("do OnSaveDetailType"));
			// Picking row 2 (PLAN) in the lookup replaces the bad value, so the next save goes
			// through.
			Run("lookup ReviewTypeEditBox", "grid gAllCheckTypes select 2", "do OnCheckTypeSelect");
			Assert.Contains("gridColumn1=2 gridColumn2=PLAN gridColumn3=Drawings", Run("do OnSaveDetailType"));
			// Review detail groups sit under "Review/code - description/" of their review type.
			Assert.NotNull(GroupAt(Hawker + "Review/PLAN - Plan review/Drawings"));
			Assert.Contains("gridColumn3=Plans", Run("grid gridReviewDetails open 2", "set ebDescription Plans", "do OnSaveDetailType"));
			// another review type: the access group moves under its group
			Run("select " + Tree + " PCAT_2@AT", "grid gridReviewTypes add gcType=LAYOUT \"gcDescription=Site layout\"", "select " + Tree + " REVIEWDETAILS_2@APPLICATIONTYPE",
				"grid gridReviewDetails open 2", "lookup ReviewTypeEditBox", "grid gAllCheckTypes select 3", "do OnCheckTypeSelect", "do OnSaveDetailType");
			// After the review type is switched to LAYOUT (row 3), the group no longer exists
			// under PLAN.
			Assert.Null(GroupAt(Hawker + "Review/PLAN - Plan review/Plans"));
			Assert.NotNull(GroupAt(Hawker + "Review/LAYOUT - Site layout/Plans"));
			// Deleting the last review detail leaves the grid empty and removes its group.
			Assert.Contains("gridReviewDetails: 0 row(s)", Run("grid gridReviewDetails delete 2"));
			Assert.Null(GroupAt(Hawker + "Review/LAYOUT - Site layout/Plans"));
		}

		[Fact]
		public void InspectionDetailTypesTakeOneOfTheLicenseTypesInspectionTypes()
		{
			OpenWithHawker();
			// The detail is added from the license type node after the milestone node has been
			// selected, and its class name is typed in rather than made by the wizard.
			Run("select " + Tree + " INSPECTIONDETAILS_2@PROCESSSTATE", "select " + Tree + " INSPECTIONDETAILS_2@APPLICATIONTYPE", "grid gridInspectionDetails add",
				"set InspectionTypeEditBox SITE", "set ebDescription Checklist", "set ClassName Welririx.CDR.TradeLicense.ChecklistPage");
			Assert.Contains("gcKey=2 gcInspType=SITE gcDescription=Checklist gcClassName=Welririx.CDR.TradeLicense.ChecklistPage", Run("do OnSaveDetailType"));
			// Inspection detail groups sit under "Inspection/code - description/" of their
			// inspection type.
			Assert.NotNull(GroupAt(Hawker + "Inspection/SITE - Site visit/Checklist"));
			Assert.Contains("gcDescription=Site checklist", Run("grid gridInspectionDetails open 2", "set ebDescription \"Site checklist\"", "do OnSaveDetailType"));
			Assert.Contains("gridInspectionDetails: 0 row(s)", Run("grid gridInspectionDetails delete 2"));
		}

		[Fact]
		public void ThePageWizardsCreateEditSelectAndRemoveAPageButNotOneInUse()
		{
			OpenWithHawker();
			Run("select " + Tree + " APPLICATIONDETAILS_2@APPLICATIONTYPE", "grid gridLicenseDetails add", "set ebDescription Premises");
			// Option 1 turns the page name into a class name in the Welririx.CDR.TradeLicense
			// namespace, so PremisesPage becomes Welririx.CDR.TradeLicense.PremisesPage.
			Assert.Contains("ClassName = Welririx.CDR.TradeLicense.PremisesPage", Wizard("1", "set ebPageName PremisesPage", "do OnCreatePage", "show ClassName"));
			// Premises is saved, reopened as row 2, and option 2 opens the edit page as a modal.
			Assert.Contains("modal opened: Edit License Detail Type Page", Run("do OnSaveDetailType", "grid gridLicenseDetails open 2") + Wizard("2"));
			Run("close", "close", "close", "grid gridLicenseDetails add", "set ebDescription Staff");
			// Option 3 reuses an existing page: picking row 2 (Premises) gives Staff the same
			// class name.
			Wizard("3", "grid DetailTypeGrid select 2", "do OnSelect");
			Assert.Contains("gcDescription=Staff gcClassName=Welririx.CDR.TradeLicense.PremisesPage", Run("do OnSaveDetailType"));
			// Option 4 on Staff is refused while Premises uses the page too, naming the type and
			// detail; carriage returns are stripped so the expected text uses plain newlines.
			Assert.Contains("message: Page is used by: \n\nLicense Type:\tHawker\nDetail Type:\tPremises", Run("grid gridLicenseDetails open 3") + Wizard("4").Replace("\r", ""));
			Run("close", "grid gridLicenseDetails delete 2", "grid gridLicenseDetails open 3");
			// Once Premises is deleted, only Staff uses the page, and option 4 clears its class
			// name.
			Assert.Contains("ClassName = \n", Wizard("4", "show ClassName"));

			Run("close", "select " + Tree + " REVIEWDETAILS_2@APPLICATIONTYPE", "grid gridReviewDetails add", "set ReviewTypeEditBox PLAN", "set ebDescription Drawings");
			// The same wizard serves review detail types.
			Assert.Contains("ClassName = Welririx.CDR.TradeLicense.DrawingsPage", Wizard("1", "set ebPageName DrawingsPage", "do OnCreatePage", "show ClassName"));
		}

		[Fact]
		public void TheLicenseDetailPopupListsTheTypesOfALicenseTypeAndReturnsThePickedPage()
		{
			OpenWithHawker();
			// Premises gets a class name typed in and Staff gets none.
			Run("select " + Tree + " APPLICATIONDETAILS_2@APPLICATIONTYPE", "grid gridLicenseDetails add", "set ebDescription Premises", "set ClassName Agency.Pages.PremisesPage", "do OnSaveDetailType",
				"grid gridLicenseDetails add", "set ebDescription Staff", "do OnSaveDetailType");
			LicenseDetailType oStaff = Stored<LicenseDetailType>(3);
			oStaff.AccessItem.Clear();
			// Staff loses its access items and is stored that way, so it drops out of the popup
			// lists that need an access item.
			oStaff.Update();
			// Opened for license type 2 alone, the popup lists both types and keeps the select
			// button disabled until a row is picked.
			string sOutput = Run("open Welririx.CDR.TradeLicense.TradeLicenseDetailsPopupApplet 2");
			Assert.Contains("button NavBarSelectButton disabled\ngrid DetailTypeGrid: 2 row(s)\n  gcKey=2 gcDescription=Premises", sOutput);
			Assert.Contains("button NavBarSelectButton enabled", Run("grid DetailTypeGrid select 2"));
			// The class name is split at its last dot, so Agency.Pages.PremisesPage returns
			// "Agency.Pages", "PremisesPage" and then the detail key 2.
			Assert.Contains("returned: Agency.Pages, PremisesPage, 2", Run("do OnSelect"));

			// restricted to the types with an access item that the user may add under, for a status code or not
			Assert.Contains("grid DetailTypeGrid: 1 row(s)\n  gcKey=2 gcDescription=Premises", Run("open Welririx.CDR.TradeLicense.TradeLicenseDetailsPopupApplet 2 true"));
			// Adding the status code ACT to the arguments still leaves only Premises.
			Assert.Contains("grid DetailTypeGrid: 1 row(s)\n  gcKey=2 gcDescription=Premises", Run("open Welririx.CDR.TradeLicense.TradeLicenseDetailsPopupApplet 2 ACT true"));
		}
	}
}
