using System;

namespace Welririx.CDR.TradeLicense 
{
	/// <summary>
	/// The page of a initial deposit fee type: the TradeFeeInitialDepositSetup page, under the name that the applet opens it by.
	/// </summary>
	public class TradeFeeInitialDeposit : TradeFeeInitialDepositSetup
	{
	}
}
