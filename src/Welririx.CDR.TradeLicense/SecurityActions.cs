namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// Access ids of the actions on the license type formulas: viewing, adding and updating a formula.
	/// </summary>
	public class SecurityActions
	{
		public const int FEE_AP_RENEWAL_DATE_FORMULA_VIEW = 47330;
		public const int FEE_AP_RENEWAL_DATE_FORMULA_ADD = 47331;
		public const int FEE_AP_RENEWAL_DATE_FORMULA_UPDATE = 47332;
		public const int FEE_AP_EXPIRE_DATE_FORMULA_VIEW = 47333;
		public const int FEE_AP_EXPIRE_DATE_FORMULA_ADD = 47334;
		public const int FEE_AP_EXPIRE_DATE_FORMULA_UPDATE = 47335;
		public const int AP_CONDITION_TYPE_ADD_ON_RULE_VIEW = 47336;
		public const int AP_CONDITION_TYPE_ADD_ON_RULE_ADD = 47337;
		public const int AP_CONDITION_TYPE_ADD_ON_RULE_UPDATE = 47338;
	}
}
