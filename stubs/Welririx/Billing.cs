// Stand-in for the Welririx platform (billing, Welririx.Billing): the bill types that a license type is billed by.
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Billing
{
	/// <summary>
	/// The product families that bill types serve.
	/// </summary>
	public enum BillProductFamily
	{
		BILLTYPE_FAMILY_CDR = 2
	}

	public interface IBillType : IComponent
	{
		int BillTypeKey { get; set; }
		Result Load(DBOperativeCollection operatives);
	}
}
