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

	/// <summary>
	/// Summary description for StatusCodeLink: a status code is linked to a license type once.
	/// </summary>
	public class StatusCodeLink : BusinessComponent, IStatusCodeLink
	{
		protected override string[] IDFields
		{
			get { return new string[] { "LicenseTypeKey", "TradeStatusCode" }; }
		}

		public int StatusCodeLinkKey
		{
			get { return GetInt("StatusCodeLinkKey"); }
		}

		public ILicenseType LicenseTypeKey
		{
			get { return (ILicenseType)GetReference("LicenseTypeKey"); }
			set { SetValue("LicenseTypeKey", value); }
		}

		public ITradeStatusCode TradeStatusCode
		{
			get { return (ITradeStatusCode)GetReference("TradeStatusCode"); }
			set { SetValue("TradeStatusCode", value); }
		}

		/// <summary>
		/// Stores the link; a code that the license type has already is refused.
		/// </summary>
		public Result AddStatusLink()
		{
			return Add();
		}

		public Result DeleteStatusLink()
		{
			return Delete();
		}
	}

	/// <summary>
	/// Summary description for StatusCodeLinkCollection: the status codes of a license type.
	/// </summary>
	public class StatusCodeLinkCollection : BusinessComponentCollection, IStatusCodeLinkCollection
	{
		public int LicenseTypeKey
		{
			get { return GetFilter("LicenseTypeKey"); }
			set { SetFilter("LicenseTypeKey", value); }
		}
	}
}
