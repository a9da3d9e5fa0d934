using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// A status code that a license type's licenses may have.
	/// </summary>
	public interface IStatusCodeLink : IComponent
	{
		ILicenseType LicenseTypeKey { get; }
		ITradeStatusCode TradeStatusCode { get; }
		Result AddStatusLink();
		Result DeleteStatusLink();
	}

	public interface IStatusCodeLinkCollection : IComponentCollection
	{
	}
}
