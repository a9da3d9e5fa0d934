/*
 * Drives the status code applet through Run scripts and checks the stored codes and the items that
 * ItemsOf returns for them. OpenWithActive adds ACT with a description and an effective date.
 * StoredCodes reloads every stored code. AssertOneItemEach checks that the DuplicatePerStatusCode
 * and VirtualCopy lists each hold exactly one item named after the code, and that the virtual
 * item's SourceId equals the other item's AccessId. The tests rely on the assembly-wide setting
 * that runs them one at a time.
 */
using System;
using System.Collections;
using Welririx.Core.AccessControl;
using Xunit;

// The stand-in platform keeps one database for the process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.CDR.TradeLicense.Tests
{
	/// <summary>
	/// The status codes screen, run as the host example runs it.
	/// </summary>
	public class TradeLicenseStatusCodeAppletTests : HostTests
	{
		/// <summary>
		/// Passed to ItemsOf to read back the items kept per status code and their virtual copies;
		/// each code is expected to own one of each.
		/// </summary>
		private const int DuplicatePerStatusCode = 5292;
		private const int VirtualCopy = 5293;

		private string OpenWithActive()
		{
			// Returns the output of opening and adding, so a caller can check the new row.
			return Run("open Welririx.CDR.TradeLicense.TradeLicenseStatusCodeApplet",
				"grid gStatusCode add gcStatus=ACT \"gcDescription=Active license\" gcEffectiveDate=2026-01-01");
		}

		private static ArrayList StoredCodes()
		{
			ArrayList aCodes = new ArrayList();
			TradeStatusCodeCollection oCodes = new TradeStatusCodeCollection();
			oCodes.Load();
			foreach (ITradeStatusCode o in oCodes)
				aCodes.Add(o);
			return aCodes;
		}

		private static void AssertOneItemEach(string name)
		{
			ArrayList aItems = ItemsOf(DuplicatePerStatusCode);
			ArrayList aVirtual = ItemsOf(VirtualCopy);
			Assert.Single(aItems);
			Assert.Single(aVirtual);
			Assert.Equal(name, ((IAccessItem)aItems[0]).AccessName);
			Assert.Equal(name, ((IAccessItem)aVirtual[0]).AccessName);
			Assert.Equal(((IAccessItem)aItems[0]).AccessId, ((IAccessItem)aVirtual[0]).SourceId);
		}

		[Fact]
		public void OpenListsTheStoredCodes()
		{
			OpenWithActive();
			// Closing and reopening shows that the grid is filled from storage and not from rows
			// added earlier in the session; the empty gcExpireDate shows that no expiry was set.
			string sOutput = Run("do OnCloseStatusCode", "open Welririx.CDR.TradeLicense.TradeLicenseStatusCodeApplet");
			Assert.Contains("grid gStatusCode: 1 row(s)", sOutput);
			Assert.Contains("gcStatus=ACT gcDescription=Active license gcEffectiveDate=2026-01-01 gcExpireDate=", sOutput);
		}

		[Fact]
		public void AddStoresTheCodeItsAccessItemAndItsVirtualItems()
		{
			string sOutput = OpenWithActive();
			Assert.Contains("gcStatus=ACT gcDescription=Active license", sOutput);
			ITradeStatusCode oCode = (ITradeStatusCode)Assert.Single(StoredCodes());
			Assert.Equal("Active license", oCode.Description);
			Assert.Equal(new DateTime(2026, 1, 1), oCode.EffectiveDate);
			AssertOneItemEach("ACT");
			// The stored code must point at the same access item that the DuplicatePerStatusCode
			// list holds.
			Assert.Equal(((IAccessItem)ItemsOf(DuplicatePerStatusCode)[0]).AccessId, oCode.AccessItem.AccessId);
		}

		[Fact]
		public void AddRefusesLongAndExistingCodesAndStoresNothing()
		{
			OpenWithActive();
			// Codes over 10 characters are refused; ABCDEFGHIJK has 11.
			Assert.Contains("validation gStatusCode!gcStatus: Status code length exceeds maximum length of 10.", Run("grid gStatusCode add gcStatus=ABCDEFGHIJK"));
			Assert.Contains("validation gStatusCode!gcStatus: Status Code already exists", Run("grid gStatusCode add gcStatus=ACT"));
			// The applet compares with case, the database without: the database refuses, and the access items are rolled back.
			Assert.Contains("validation gStatusCode!gcStatus: Status Code already exists", Run("grid gStatusCode add gcStatus=act"));
			// Counting afterwards confirms that nothing from the three refused adds survived.
			Assert.Single(StoredCodes());
			AssertOneItemEach("ACT");
		}

		[Fact]
		public void EditChangesTheDescriptionAndDates()
		{
			OpenWithActive();
			string sOutput = Run("grid gStatusCode update ACT gcDescription=Active gcEffectiveDate=2026-02-01 gcExpireDate=2030-12-31");
			Assert.Contains("gcStatus=ACT gcDescription=Active gcEffectiveDate=2026-02-01 gcExpireDate=2030-12-31", sOutput);
			ITradeStatusCode oCode = (ITradeStatusCode)Assert.Single(StoredCodes());
			Assert.Equal("Active", oCode.Description);
			Assert.Equal(new DateTime(2026, 2, 1), oCode.EffectiveDate);
			Assert.Equal(new DateTime(2030, 12, 31), oCode.ExpireDate);
			AssertOneItemEach("ACT");
		}

		[Fact]
		public void RenameCarriesTheNewNameToTheAccessAndVirtualItems()
		{
			OpenWithActive();
			// Renaming changes the grid key as well, from ACT to ACTIVE.
			Assert.Contains("gcKey=ACTIVE gcStatus=ACTIVE", Run("grid gStatusCode update ACT gcStatus=ACTIVE"));
			Assert.Equal("ACTIVE", ((ITradeStatusCode)Assert.Single(StoredCodes())).Code);
			AssertOneItemEach("ACTIVE");
		}

		[Fact]
		public void RenameToAnExistingCodeIsRolledBack()
		{
			OpenWithActive();
			Run("grid gStatusCode add gcStatus=SUSP");
			// Renaming SUSP onto ACT fails on the stored record. Both codes remain, and the second
			// item in each list still carries the name SUSP, so the renamed item names were
			// undone.
			Assert.Contains("Record already exists.", Run("grid gStatusCode update SUSP gcStatus=ACT"));
			Assert.Equal(2, StoredCodes().Count);
			Assert.Equal("SUSP", ((IAccessItem)ItemsOf(DuplicatePerStatusCode)[1]).AccessName);
			Assert.Equal("SUSP", ((IAccessItem)ItemsOf(VirtualCopy)[1]).AccessName);
		}

		[Fact]
		public void DeleteRemovesTheCodeAndItsItems()
		{
			OpenWithActive();
			// Delete empties the grid, the stored codes and both item lists.
			Assert.Contains("grid gStatusCode: 0 row(s)", Run("grid gStatusCode delete ACT"));
			Assert.Empty(StoredCodes());
			Assert.Empty(ItemsOf(DuplicatePerStatusCode));
			Assert.Empty(ItemsOf(VirtualCopy));
		}

		[Fact]
		public void CloseEndsTheApplet()
		{
			OpenWithActive();
			Assert.Contains("applet closed: Welririx.CDR.TradeLicense.TradeLicenseStatusCodeApplet", Run("do OnCloseStatusCode"));
			// Once the applet is closed, commands find no open applet to act on.
			Assert.Contains("no applet is open", Run("show gStatusCode"));
		}
	}
}
