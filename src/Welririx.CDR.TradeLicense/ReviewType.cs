using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// A review that a license type, or one of its milestones, calls for.
	/// </summary>
	public interface IReviewType : IComponent
	{
		Result GetDistinctReviewTypes(ref DataSet types, string code, int licenseTypeKey);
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
		IAccessItem AccessItem { get; }	string ClassName { get; }
		string Description { get; }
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

	/// <summary>
	/// Summary description for ReviewType: a review type's code is unique within its license type.
	/// </summary>
	public class ReviewType : CheckTypeComponent, IReviewType
	{
		public int ReviewTypeKey
		{
			get { return GetInt("ReviewTypeKey"); }
			set { SetValue("ReviewTypeKey", value); }
		}

		public IEventHandler AssignmentGroupFormula
		{
			get { return (IEventHandler)GetReference("AssignmentGroupFormula"); }
		}

		/// <summary>
		/// Finds the review type of this code in this license type; no data found when it has none, or when it
		/// has expired.
		/// </summary>
		public Result ValidateReviewType()
		{
			return ValidateCode();
		}

		public IReviewDetailTypeCollection ReviewDetailTypes
		{
			get { return (IReviewDetailTypeCollection)GetChildren("ReviewDetailTypes", "ReviewType"); }
		}

		/// <summary>
		/// The links of the type to the filter groups of its results.
		/// </summary>
		public IReviewTypeGroupLinkCollection FilterGroupLinks
		{
			get { return (IReviewTypeGroupLinkCollection)GetChildren("FilterGroupLinks", "ReviewType"); }
		}

		/// <summary>
		/// The review types of a license type (1: of all) whose code starts with the code, one per code.
		/// </summary>
		public Result GetDistinctReviewTypes(ref DataSet types, string code, int licenseTypeKey)
		{
			return DistinctTypes.Load(new ReviewTypeCollection(), licenseTypeKey, code, "ReviewTypeKey", ref types);
		}
	}

	/// <summary>
	/// Summary description for ReviewTypeCollection.
	/// </summary>
	public class ReviewTypeCollection : LicenseTypeChildCollection, IReviewTypeCollection
	{
	}

	/// <summary>
	/// The link of a review type to a code violation group, once per pair; its key reads 0 until it is stored.
	/// </summary>
	public class ReviewTypeCodeViolationGroup : CodeViolationGroupLink, IReviewTypeCodeViolationGroup
	{
		protected override string[] IDFields
		{
			get { return new string[] { "ReviewType", "CodeViolationGroup" }; }
		}

		public int ReviewTypeCodeViolationGroupKey
		{
			get { return StoredKey; }
			set { SetValue("ReviewTypeCodeViolationGroupKey", value); }
		}

		public IReviewType ReviewType
		{
			get { return (IReviewType)GetReference("ReviewType"); }
			set { SetValue("ReviewType", value); }
		}
	}

	public class ReviewTypeCodeViolationGroupCollection : BusinessComponentCollection, IReviewTypeCodeViolationGroupCollection
	{
		/// <summary>
		/// The links of the review types of a license type.
		/// </summary>
		public Result LoadByAppType(int licenseTypeKey)
		{
			DBOperativeCollection oWhere = new DBOperativeCollection();
			oWhere.Add(new IDOperativeByCommonID("CDR.TradeLicense", "ReviewTypeCodeViolationGroup.ReviewType.LicenseType.LicenseTypeKey", ComparisonOperator.Equals, licenseTypeKey));
			return Load(oWhere);
		}
	}

	/// <summary>
	/// A detail page type of review: its description is unique within its review type; its page is a class of the
	/// agency's (ClassName); its access item is the one of its own access group.
	/// </summary>
	public class ReviewDetailType : DetailType, IReviewDetailType
	{
		protected override string[] IDFields
		{
			get { return new string[] { "ReviewType", "Description" }; }
		}

		public int ReviewDetailTypeKey
		{
			get { return GetInt("ReviewDetailTypeKey"); }
			set { SetValue("ReviewDetailTypeKey", value); }
		}

		public IReviewType ReviewType
		{
			get { return (IReviewType)GetReference("ReviewType"); }
		}
	}

	public class ReviewDetailTypeCollection : BusinessComponentCollection, IReviewDetailTypeCollection
	{
		public int ReviewType
		{
			get { return GetFilter("ReviewType"); }
			set { SetFilter("ReviewType", value); }
		}
	}
}
