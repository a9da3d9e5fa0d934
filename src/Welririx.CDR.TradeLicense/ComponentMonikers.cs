namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// Monikers of the module's applets that other applets start.
	/// </summary>
	public class ComponentMonikers
	{
		/// <summary>
		/// The search popup of a license type's status codes.
		/// </summary>
		public const string c_TradeStatusCodeSearch = "Welririx.CDR.TradeLicense.TradeStatusCodePopupApplet";
	}
}
