using Welririx.Core.Business;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// Summary description for TradeLicense: a license issued under a license type; the licensing screens
	/// issue them, this module reads them.
	/// </summary>
	public class TradeLicense : BusinessComponent
	{
		protected override string[] IDFields
		{
			get { return new string[] { "LicenseNumber" }; }
		}

		public int TradeLicenseKey
		{
			get { return GetInt("TradeLicenseKey"); }
		}

		public string LicenseNumber
		{
			get { return GetString("LicenseNumber"); }
			set { SetValue("LicenseNumber", value); }
		}

		public ILicenseType LicenseType
		{
			get { return (ILicenseType)GetReference("LicenseType"); }
			set { SetValue("LicenseType", value); }
		}
	}

	/// <summary>
	/// Summary description for TradeLicenseCollection.
	/// </summary>
	public class TradeLicenseCollection : BusinessComponentCollection, ITradeLicenseCollection
	{
		public int LicenseType
		{
			get { return GetFilter("LicenseType"); }
			set { SetFilter("LicenseType", value); }
		}
	}
}
