// Stand-in for the Welririx platform (the CDR fee library, Welririx.CDR.FeeType): the fee types that the CDR
// products share, the enums that name a product family and a fee class, the library's popup, and the fees
// charged with fee types; Seed.xml holds a library fee of each class.
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR
{
	/// <summary>
	/// The CDR product that a fee type belongs to. The module's files name the Trade License family six ways.
	/// </summary>
	public enum CDRProductFamily
	{
		TradeLicense = 5,
		TRADELICENSE = TradeLicense,
		Trade = TradeLicense,
		Licensing = TradeLicense,
		LICENSE = TradeLicense,
		CDR_LICENSE = TradeLicense
	}

	/// <summary>
	/// The class of a fee type of the library.
	/// </summary>
	public enum ApplicationFeeType
	{
		Undefined,
		Standard,
		AtCost,
		InitialDeposit,
		AdditionalDeposit
	}

	/// <summary>
	/// A fee type of the CDR fee library.
	/// </summary>
	public interface IFeeType : IComponent
	{
		bool AutoLoad { set; }
		CDRProductFamily CDRProductFamily { set; }
		int FeeTypeKey { get; set; }
		string FeeCode { get; set; }
		string FeeDescription { get; set; }
		ApplicationFeeType FeeClass { get; }
	}

	/// <summary>
	/// The fees charged with fee types of the library.
	/// </summary>
	public interface IFeeCollection : IComponentCollection
	{
		Result LoadByFeeType(int feeTypeKey, int productFamily);
	}

	/// <summary>
	/// A fee type of the library: identified by its product family and code, or, when it has no code yet, by its
	/// description (no two library fees share one).
	/// </summary>
	public class FeeType : BusinessComponent, IFeeType
	{
		protected override string[] IDFields
		{
			get { return FeeCode.Length > 0 ? new string[] { "CDRProductFamily", "FeeCode" } : new string[] { "FeeDescription" }; }
		}

		/// <summary>
		/// Whether the fee type loads its details on its own; the stand-in loads when asked.
		/// </summary>
		public bool AutoLoad
		{
			set { }
		}

		public CDRProductFamily CDRProductFamily
		{
			get { return (CDRProductFamily)GetInt("CDRProductFamily"); }
			set { SetValue("CDRProductFamily", (int)value); }
		}

		public int FeeTypeKey
		{
			get { return GetInt("FeeTypeKey"); }
			set { SetValue("FeeTypeKey", value); }
		}

		public string FeeCode
		{
			get { return GetString("FeeCode"); }
			set { SetValue("FeeCode", value); }
		}

		public string FeeDescription
		{
			get { return GetString("FeeDescription"); }
			set { SetValue("FeeDescription", value); }
		}

		public ApplicationFeeType FeeClass
		{
			get { return (ApplicationFeeType)GetInt("FeeClass"); }
			set { SetValue("FeeClass", (int)value); }
		}
	}

	public class FeeTypeCollection : BusinessComponentCollection
	{
	}

	/// <summary>
	/// A fee charged on a license: the licensing and billing screens charge them, with a fee type of a product.
	/// </summary>
	public class Fee : BusinessComponent
	{
		public int FeeTypeKey
		{
			get { return GetInt("FeeTypeKey"); }
			set { SetValue("FeeTypeKey", value); }
		}

		public int ProductFamily
		{
			get { return GetInt("ProductFamily"); }
			set { SetValue("ProductFamily", value); }
		}
	}

	public class FeeCollection : BusinessComponentCollection, IFeeCollection
	{
		/// <summary>
		/// The fees charged with a fee type of a product family.
		/// </summary>
		public Result LoadByFeeType(int feeTypeKey, int productFamily)
		{
			SetFilter("FeeTypeKey", feeTypeKey);
			SetFilter("ProductFamily", productFamily);
			return Load();
		}
	}

	/// <summary>
	/// The popup of the fee library: the library's fee types of a product family and fee class, searched by code
	/// and description; it returns the one picked.
	/// </summary>
	public class FeeLibraryPopupApplet : Welririx.Search.SearchApplet
	{
		private CDRProductFamily m_eFamily;
		private ApplicationFeeType m_eClass;

		public Result InitView(CDRProductFamily family, ApplicationFeeType feeClass, string code, string description)
		{
			m_eFamily = family;
			m_eClass = feeClass;
			Result result = InitView(true, true, "~/CDR/FeeLibraryPopup.ascx");
			SetControlValue("ebFeeCode", code);
			return result;
		}

		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			wheres.Add(new IDOperativeByCommonID("CDR", "FeeType.CDRProductFamily", ComparisonOperator.Equals, (int)m_eFamily));
			wheres.Add(new IDOperativeByCommonID("CDR", "FeeType.FeeClass", ComparisonOperator.Equals, (int)m_eClass));
			return base.PerformSearch(wheres, substitute);
		}
	}

	/// <summary>
	/// The view of the fee library's search.
	/// </summary>
	public class FeeLibraryPopup : System.Web.UI.UserControl
	{
		protected EditBox ebFeeCode;
		protected EditBox ebFeeDescription;
		protected Grid gFees;
		protected GridColumn gcKey;
		protected GridColumn gcFeeCode;
		protected GridColumn gcFeeDescription;

		protected override void OnInit(System.EventArgs e)
		{
			ebFeeCode.Bind = "FeeType.FeeCode";
			ebFeeDescription.Bind = "FeeType.FeeDescription";
			gFees.Moniker = "Welririx.CDR.FeeType";
			gFees.KeyColumn = "gcKey";
			gcKey.Bind = "FeeTypeKey";
			gcFeeCode.Bind = "FeeCode";
			gcFeeDescription.Bind = "FeeDescription";
			gFees.Columns.Add(gcKey);
			gFees.Columns.Add(gcFeeCode);
			gFees.Columns.Add(gcFeeDescription);
			gFees.OnDoubleClickRuleId = "OnSelect";
			base.OnInit(e);
		}
	}
}
