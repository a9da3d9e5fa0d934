/*
 * Drives the filter code manager tree and the filtered code popup through the shared host. The
 * manager has three roots: license category, review result and inspection result. Each group under
 * a root expands into two code kinds, and their grids link types and codes to the group. Setup
 * adds Hawker with review type PLAN and inspection type SITE, then two codes of each kind through
 * the popup. The popup tests then show that a type linked to groups only sees the codes those
 * groups allow, unless a group shows all codes.
 */
using System;
using Xunit;

namespace Welririx.CDR.TradeLicense.Tests
{
	/// <summary>
	/// The filter code manager and the filtered code popup, run as the host example runs them.
	/// </summary>
	public class FilterCodeTests : HostTests
	{
		private const string FilterTree = "trFilterGroupTree";
		private const string Manager = "open Welririx.CDR.TradeLicense.TradeFilterCodeTypeManagerApplet";
		/// <summary>
		/// Ends in a space so the code kind and two more arguments can be appended; the tests pass
		/// "" for an argument they leave empty.
		/// </summary>
		private const string Popup = "open Welririx.CDR.TradeLicense.TradeFilterCodePopupApplet ";

		/// <summary>
		/// The license type Hawker (2), its review type PLAN (2) and inspection type SITE (2), and two codes of
		/// each kind, added in the filtered code popup.
		/// </summary>
		private void Setup()
		{
			Run("open Welririx.CDR.TradeLicense.TradeProcessManagerApplet", "expand trProcessManagerTree treeNodeLicenseTypes",
				"menu trProcessManagerTree treeNodeLicenseTypes OnCreateLicenseType", "set ebLicenseType Hawker", "do OnSaveLicenseType",
				"expand trProcessManagerTree TYPE_2@AT", "select trProcessManagerTree PCAT_2@AT", "grid gridReviewTypes add gcType=PLAN",
				"select trProcessManagerTree ICAT_2@AT", "grid gridInspectionTypes add gcType=SITE");
			// Each string names a code kind and then its codes.
			foreach (string sKind in new string[] { "LicCat RETAIL FOOD", "ReviewResult APPROVED DENIED", "InspResult PASS FAIL" })
			{
				string[] aWords = sKind.Split(' ');
				// With both trailing arguments empty, the popup is tied to no type, so codes can
				// be added freely.
				Run(Popup + aWords[0] + " \"\" \"\"");
				for (int i = 1; i < aWords.Length; i++)
					Run("grid gFilterCodePopup add gcCode=" + aWords[i] + " gcEffectiveDate=2026-01-01 gcExpireDate=2030-12-31");
			}
		}

		private string CreateGroup(string root, string name)
		{
			// Starts from the create menu of the given root and saves the group with the typed
			// name.
			return Run("menu " + FilterTree + " " + root + " OnCreateGroup", "set ebGroupName " + name, "do OnCreateGroupSave");
		}

		[Fact]
		public void TheManagerOpensOnItsThreeRootsAndExpandsAGroupIntoItsCodeKinds()
		{
			string sOutput = Run(Manager);
			// Each root node carries the create group menu.
			Assert.Contains("add root CAT_LLRoot \"License Type - License Category\" [none]; menu: Create a group -> OnCreateGroup", sOutput);
			Assert.Contains("add root CAT_RRRoot \"Review - Result\"", sOutput);
			Assert.Contains("add root CAT_IRRoot \"Inspection - Result\"", sOutput);
			CreateGroup("CAT_RRRoot", "PLANS");
			sOutput = Run("expand " + FilterTree + " CAT_RRRoot", "expand " + FilterTree + " GROUP_PLANS¯RR");
			// A group's node id joins GROUP_, its name and the root's suffix with a ¯ sign.
			Assert.Contains("add under CAT_RRRoot: GROUP_PLANS¯RR \"PLANS\" [page]; menu: Delete PLANS -> OnDeleteGroup | Modify PLANS -> OnModifyGroup", sOutput);
			// Its code kind nodes are built the same way with CODE_ and the kind.
			Assert.Contains("add under GROUP_PLANS¯RR: CODE_PLANS¯ReviewTypeRR \"Review Type\"", sOutput);
			Assert.Contains("add under GROUP_PLANS¯RR: CODE_PLANS¯ResultRR \"Result\"", sOutput);
		}

		[Fact]
		public void GroupsAreCreatedOnceModifiedAndDeletedWhenConfirmed()
		{
			Run(Manager);
			Assert.Contains("add under CAT_LLRoot: GROUP_DOWNTOWN¯LL \"DOWNTOWN\"", CreateGroup("CAT_LLRoot", "DOWNTOWN"));
			// Group names are compared without regard to case and across roots, so downtown under
			// another root is a duplicate.
			Assert.Contains("validation ebGroupName: Duplicate group name found.", CreateGroup("CAT_IRRoot", "downtown"));
			Run("close", "menu " + FilterTree + " GROUP_DOWNTOWN¯LL OnModifyGroup", "set ebGroupName CENTRE", "set cbShowAllCode true");
			// Modifying renames the node, and with show all codes turned on the text gets "(ALL)".
			Assert.Contains("add under CAT_LLRoot: GROUP_CENTRE¯LL \"CENTRE (ALL)\"", Run("do OnCreateGroupSave"));
			// Deletion asks for confirmation first.
			Assert.Contains("message box: Do you want to remove this group?", Run("menu " + FilterTree + " GROUP_CENTRE¯LL OnDeleteGroup"));
			// Answering Yes removes the node from the tree.
			Assert.DoesNotContain("GROUP_CENTRE", Run("answer Yes", "show " + FilterTree));
		}

		[Fact]
		public void TypesAndCodesAreLinkedToAGroupOnceAndOnlyWhenTheyExist()
		{
			Setup();
			Run(Manager);
			CreateGroup("CAT_LLRoot", "DOWNTOWN");
			Run("expand " + FilterTree + " GROUP_DOWNTOWN¯LL", "select " + FilterTree + " CODE_DOWNTOWN¯LicenseTypeLL");
			// Hawker links once and is shown with its key 2.
			Assert.Contains("gcKey=2 gcLicType=Hawker", Run("grid grLicTypeGroupLink add gcLicType=Hawker"));
			// A second link of the same type is refused, as is a name that is not a license type.
			Assert.Contains("!gcLicType: Duplicate found.", Run("grid grLicTypeGroupLink add gcLicType=Hawker"));
			Assert.Contains("!gcLicType: Invalid application type.", Run("grid grLicTypeGroupLink add gcLicType=Nope"));
			Assert.Contains("grLicTypeGroupLink: 0 row(s)", Run("grid grLicTypeGroupLink delete 2"));
			Run("select " + FilterTree + " CODE_DOWNTOWN¯LicenseCategoryLL");
			// License categories must be among the codes Setup added.
			Assert.Contains("!gcLicenseCategory: Invalid work type.", Run("grid grLicenseCategoryGroupLink add gcLicenseCategory=NOPE"));
			Assert.Contains("gcLicenseCategory=RETAIL", Run("grid grLicenseCategoryGroupLink add gcLicenseCategory=RETAIL"));

			CreateGroup("CAT_RRRoot", "PLANS");
			Run("expand " + FilterTree + " GROUP_PLANS¯RR", "select " + FilterTree + " CODE_PLANS¯ReviewTypeRR", "grid grReviewTypeGroupLink add", "grid gAllCheckTypes select 2");
			// Review types are linked through the check type lookup, where row 2 is PLAN.
			Assert.Contains("gcKey=2 gcReviewType=PLAN", Run("do OnCheckTypeSelect"));
			// Review results are picked through the filtered code popup of the result cell, then
			// added as a row.
			Run("select " + FilterTree + " CODE_PLANS¯ResultRR", "lookup grReviewResultGroupLink!gcReviewResult", "grid gFilterCodePopup select APPROVED", "do OnSelect");
			Assert.Contains("gcReviewResult=APPROVED", Run("grid grReviewResultGroupLink add"));

			CreateGroup("CAT_IRRoot", "SITES");
			Run("expand " + FilterTree + " GROUP_SITES¯IR", "select " + FilterTree + " CODE_SITES¯InspectionTypeIR", "grid grInspectionTypeGroupLink add", "grid gAllCheckTypes select 2");
			Assert.Contains("gcKey=2 gcInspectionType=SITE", Run("do OnCheckTypeSelect"));
			Run("select " + FilterTree + " CODE_SITES¯ResultIR", "lookup grInspectionResultGroupLink!gcInspectionResult", "grid gFilterCodePopup select PASS", "do OnSelect");
			Assert.Contains("gcInspectionResult=PASS", Run("grid grInspectionResultGroupLink add"));
			// Result links are deleted by their code.
			Assert.Contains("grInspectionResultGroupLink: 0 row(s)", Run("grid grInspectionResultGroupLink delete PASS"));
		}

		[Fact]
		public void CloseEndsTheManager()
		{
			Run(Manager);
			// OnFilterSetupClosed closes the manager applet.
			Assert.Contains("applet closed: Welririx.CDR.TradeLicense.TradeFilterCodeTypeManagerApplet", Run("do OnFilterSetupClosed"));
		}

		[Fact]
		public void ThePopupListsOnlyTheCodesTheGroupsOfATypeAllow()
		{
			Setup();
			Run(Manager);
			CreateGroup("CAT_LLRoot", "DOWNTOWN");
			Run("expand " + FilterTree + " GROUP_DOWNTOWN¯LL", "select " + FilterTree + " CODE_DOWNTOWN¯LicenseTypeLL", "grid grLicTypeGroupLink add gcLicType=Hawker",
				"select " + FilterTree + " CODE_DOWNTOWN¯LicenseCategoryLL", "grid grLicenseCategoryGroupLink add gcLicenseCategory=RETAIL");
			CreateGroup("CAT_RRRoot", "PLANS");
			Run("expand " + FilterTree + " GROUP_PLANS¯RR", "select " + FilterTree + " CODE_PLANS¯ReviewTypeRR", "grid grReviewTypeGroupLink add", "grid gAllCheckTypes select 2", "do OnCheckTypeSelect",
				"select " + FilterTree + " CODE_PLANS¯ResultRR", "grid grReviewResultGroupLink add gcReviewResult=DENIED");
			CreateGroup("CAT_IRRoot", "SITES");
			Run("expand " + FilterTree + " GROUP_SITES¯IR", "select " + FilterTree + " CODE_SITES¯InspectionTypeIR", "grid grInspectionTypeGroupLink add", "grid gAllCheckTypes select 2", "do OnCheckTypeSelect",
				"menu " + FilterTree + " GROUP_SITES¯IR OnModifyGroup", "set cbShowAllCode true", "do OnCreateGroupSave");

			// Hawker is linked to DOWNTOWN only, which allows RETAIL, so FOOD is left out.
			Assert.Contains("grid gFilterCodePopup: 1 row(s)\n  gcCode=RETAIL", Run(Popup + "LicCat Hawker \"\""));
			// a type linked to two groups lists the codes of both
			Run(Manager);
			CreateGroup("CAT_LLRoot", "MARKET");
			Run("expand " + FilterTree + " GROUP_MARKET¯LL", "select " + FilterTree + " CODE_MARKET¯LicenseTypeLL", "grid grLicTypeGroupLink add gcLicType=Hawker",
				"select " + FilterTree + " CODE_MARKET¯LicenseCategoryLL", "grid grLicenseCategoryGroupLink add gcLicenseCategory=FOOD");
			// With MARKET also linked to Hawker, FOOD joins RETAIL.
			Assert.Contains("grid gFilterCodePopup: 2 row(s)", Run(Popup + "LicCat Hawker \"\""));
			// For review type 2, PLANS allows DENIED only.
			Assert.Contains("grid gFilterCodePopup: 1 row(s)\n  gcCode=DENIED", Run(Popup + "ReviewResult 2 \"\""));
			// SITES shows all codes, so both PASS and FAIL are listed for inspection type 2
			// without any result being linked.
			Assert.Contains("grid gFilterCodePopup: 2 row(s)", Run(Popup + "InspResult 2 \"\""));
		}

		[Fact]
		public void ThePopupSearchesClearsReturnsAndEditsItsCodesInline()
		{
			Setup();
			Run(Popup + "LicCat \"\" \"\"");
			// A row without a code is refused.
			Assert.Contains("validation grid!gcCode: Enter a code.", Run("grid gFilterCodePopup add gcDescription=None gcEffectiveDate=2026-01-01 gcExpireDate=2030-12-31"));
			// Rows are updated in place, addressed by their code.
			Assert.Contains("gcCode=FOOD gcDescription=Food and drink", Run("grid gFilterCodePopup update FOOD \"gcDescription=Food and drink\""));
			// Deleting FOOD leaves RETAIL.
			Assert.Contains("grid gFilterCodePopup: 1 row(s)\n  gcCode=RETAIL", Run("grid gFilterCodePopup delete FOOD"));
			// No code matches X.
			Assert.Contains("grid gFilterCodePopup: 0 row(s)", Run("set ebCode X", "do OnSearch"));
			// Clearing the search also empties the grid.
			Assert.Contains("grid gFilterCodePopup: 0 row(s)", Run("do OnClear"));
			// A search with the box cleared lists every code again.
			Assert.Contains("grid gFilterCodePopup: 1 row(s)", Run("do OnSearch"));
			// Picking a row and selecting returns it to the caller, printed with the code first.
			Assert.Contains("returned: RETAIL, , 1", Run("grid gFilterCodePopup select RETAIL", "do OnSelect"));
			// an added code stays in the grid and can be picked
			Assert.Contains("gcCode=MARKET", Run(Popup + "LicCat \"\" \"\"", "grid gFilterCodePopup add gcCode=MARKET gcEffectiveDate=2026-01-01 gcExpireDate=2030-12-31"));
			Assert.Contains("returned: MARKET, , 1", Run("grid gFilterCodePopup select MARKET", "do OnSelect"));
			// a code without dates is added as it is
			Assert.Contains("gcCode=STALL gcDescription=Market stall gcEffectiveDate= gcExpireDate=", Run(Popup + "LicCat \"\" \"\"", "grid gFilterCodePopup add gcCode=STALL \"gcDescription=Market stall\""));
		}
	}
}
