using System;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// A review that a license type, or one of its milestones, calls for.
	/// </summary>
	public interface IReviewType : IComponent
	{
		int ReviewTypeKey { get; set; }
		string Code { get; set; }
		string Description { get; set; }
		ILicenseType LicenseType { get; set; }
		ILicenseProcessState AddOnProcessState { get; }
		IEventHandler AddOnConditionFormula { get; }
		IEventHandler AssignmentGroupFormula { get; }
		IReviewDetailTypeCollection ReviewDetailTypes { get; }
		DateTime ExpireDate { get; }
		Result ValidateReviewType();
	}

	/// <summary>
	/// The review types of a license type or of a milestone.
	/// </summary>
	public interface IReviewTypeCollection : IComponentCollection
	{
		int LicenseType { get; set; }
		int AddOnProcessState { get; set; }
	}

	/// <summary>
	/// A detail page type of a review type's reviews.
	/// </summary>
	public interface IReviewDetailType : IComponent
	{
		object PrimaryKey { set; }
		int ReviewDetailTypeKey { get; }
		IReviewType ReviewType { get; }
		IAccessItem AccessItem { get; }
	}

	public interface IReviewDetailTypeCollection : IComponentCollection
	{
	}

	/// <summary>
	/// A group of code violations that a review type may cite.
	/// </summary>
	public interface IReviewTypeCodeViolationGroup : IComponent
	{
		int ReviewTypeCodeViolationGroupKey { get; }
		IReviewType ReviewType { get; set; }
		ICodeViolationGroup CodeViolationGroup { get; set; }
	}

	public interface IReviewTypeCodeViolationGroupCollection : IComponentCollection
	{
		Result LoadByAppType(int licenseTypeKey);
	}
}
