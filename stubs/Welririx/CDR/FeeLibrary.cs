// Stand-in for the Welririx platform (the CDR fee library, Welririx.CDR.FeeType): the fee types that the CDR
// products share, and the enums that name a product family and a fee class.
using Welririx.Core;
using Welririx.Core.Business;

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
	/// A fee type of the library: identified by its product family and code.
	/// </summary>
	public class FeeType : BusinessComponent, IFeeType
	{
		protected override string[] IDFields
		{
			get { return new string[] { "CDRProductFamily", "FeeCode" }; }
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
}
