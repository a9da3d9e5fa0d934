using System.Collections;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace Welririx.CDR.TradeLicense.Tests
{
	/// <summary>
	/// What the tests share: the applets run as the host example runs them, and what they store read back.
	/// </summary>
	public abstract class HostTests
	{
		protected const string Tree = "trProcessManagerTree";
		protected const string LicenseTypes = "CDR/Trade License/License Types/";
		private AppletHost m_oHost = new AppletHost();

		/// <summary>
		/// xUnit makes a new instance of the test class for each test, so every test starts with a
		/// fresh host and shares no applet state with other tests.
		/// </summary>
		protected string Run(params string[] lines)
		{
			// The output of each line is joined with newlines and ends with one, so an assertion
			// can match across rows of a single command but should not rely on text that spans two
			// commands.
			string sOutput = "";
			foreach (string sLine in lines)
				sOutput += string.Join("\n", m_oHost.Execute(sLine)) + "\n";
			return sOutput;
		}

		/// <summary>
		/// The license type Hawker (2) with the milestone APPLIED (2), expanded to its nodes.
		/// </summary>
		protected void OpenWithHawkerAndApplied()
		{
			Run("open Welririx.CDR.TradeLicense.TradeProcessManagerApplet", "expand " + Tree + " treeNodeLicenseTypes",
				"menu " + Tree + " treeNodeLicenseTypes OnCreateLicenseType", "set ebLicenseType Hawker", "do OnSaveLicenseType",
				"expand " + Tree + " TYPE_2@AT", "menu " + Tree + " IPS_2@PS OnCreateProcessState", "set ebProcessState APPLIED",
				"do OnProcessStateSave", "expand " + Tree + " PS@2");
		}

		/// <summary>
		/// The stored component of that key, or null.
		/// </summary>
		protected static T Stored<T>(int key) where T : BusinessComponent, new()
		{
			T o = new T();
			// The key property is named from the type, as FeeType gives FeeTypeKey, so a component
			// whose key property breaks that pattern will not load here.
			o.SetProperty(typeof(T).Name + "Key", key);
			return o.LoadByKey().IsNoDataFound ? null : o;
		}

		/// <summary>
		/// The access group at that path, or null.
		/// </summary>
		protected static AccessGroup GroupAt(string path)
		{
			Result result = Result.Success;
			int nKey = new Welririx.Core.Security.User().GetGroupId(path, ref result);
			// A key of 1 or less is read as no group at that path.
			return nKey > 1 ? Stored<AccessGroup>(nKey) : null;
		}

		protected static ArrayList ItemsOf(int groupKey)
		{
			AccessItemCollection oItems = new AccessItemCollection();
			oItems.AccessGroup = groupKey;
			oItems.Load();
			ArrayList aItems = new ArrayList();
			foreach (IAccessItem o in oItems)
				aItems.Add(o);
			return aItems;
		}
	}
}
