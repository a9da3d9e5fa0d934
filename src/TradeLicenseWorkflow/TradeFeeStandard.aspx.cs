using System;

namespace Welririx.CDR.TradeLicense 
{
	/// <summary>
	/// The page of a standard fee type: the TradeFeeSetup page, under the name that the applet opens it by.
	/// </summary>
	public class TradeFeeStandard : TradeFeeSetup
	{
	}
}
