namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// What a milestone's status check checks before the license moves on.
	/// </summary>
	public enum TradeProcessStateCheckType
	{
		NoCheck,
		ConditionApproval,
		ConditionUnapproved,
		CostingCode,
		InspectionResult,
		ReviewApproval,
		EvaluateEvent,
		Renewal
	}

	/// <summary>
	/// The older names of the status check types.
	/// </summary>
	public static class ProcessStateStatusCheckType
	{
		public const TradeProcessStateCheckType PROCSTAT_CONDITION = TradeProcessStateCheckType.ConditionApproval;
		public const TradeProcessStateCheckType PROCSTAT_RESTRICTION = TradeProcessStateCheckType.ConditionUnapproved;
		public const TradeProcessStateCheckType PROCSTAT_FEECHECK = TradeProcessStateCheckType.CostingCode;
		public const TradeProcessStateCheckType PROCSTAT_INSPECTION = TradeProcessStateCheckType.InspectionResult;
		public const TradeProcessStateCheckType PROCSTAT_REVIEWCHECK = TradeProcessStateCheckType.ReviewApproval;
	}

	/// <summary>
	/// What an at-cost fee type is charged for.
	/// </summary>
	public enum FeeTypeUsedFor
	{
		AmtInspection,
		AmtReview
	}

	/// <summary>
	/// How a constraint holds at a milestone.
	/// </summary>
	public enum CDRConstraintsEnum
	{
		DefaultAvailable,
		Available,
		Required,
		DisplayOnly,
		NotPresent
	}

	/// <summary>
	/// The control that a constraint governs.
	/// </summary>
	public enum CDRConstraintControlEnum
	{
		TradeRequirePermitPlacard
	}

	/// <summary>
	/// Who holds the account of a license type's licenses.
	/// </summary>
	public enum CDRRespAccountHolder
	{
	}

	/// <summary>
	/// The level at which the portal shows a license type's dynamic pages.
	/// </summary>
	public enum DPLevel
	{
		NEW
	}

	/// <summary>
	/// The kinds of filter group: which codes a group lets a type of license, review or inspection use. The
	/// filter code manager and the filtered code popup name them two ways; each pair is one kind.
	/// </summary>
	public enum CDRFilterCodeGroupType
	{
		None,
		LicenseTypeLicenseCategory,
		ReviewTypeResult,
		InspectionTypeResult,
		LicCat = LicenseTypeLicenseCategory,
		ReviewResult = ReviewTypeResult,
		InspResult = InspectionTypeResult
	}
}
