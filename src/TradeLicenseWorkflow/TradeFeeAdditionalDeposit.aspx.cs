using System;

namespace Welririx.CDR.TradeLicense 
{
	/// <summary>
	/// The page of a additional deposit fee type: the TradeFeeAdditionalSetup page, under the name that the applet opens it by.
	/// </summary>
	public class TradeFeeAdditionalDeposit : TradeFeeAdditionalSetup
	{
	}
}
