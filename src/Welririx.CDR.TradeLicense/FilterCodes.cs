/*
 * Defines the codes that filter groups list (license categories, review results and inspection
 * results), the filter groups, and the links that tie a group to license, review or inspection
 * types and to those codes. Each code class gets all its members from the abstract FilterCode,
 * which makes the code string serve as key and as ID. A FilterGroup reaches its six kinds of link
 * through GetChildren, each under its own name with "FilterGroup" as the linking field. Links load
 * by the pair of group and item rather than by a stored key, and their collections are narrowed by
 * setting filters before loading.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// A code that filter groups list: known by its code, in force from its effective date to its expire date.
	/// </summary>
	public abstract class FilterCode : BusinessComponent
	{
		/// <summary>
		/// The key of a filter code is its code string, not a number, so lookups by key and by ID
		/// both go through the same column.
		/// </summary>
		protected override string KeyField
		{
			get { return "Code"; }
		}

		/// <summary>
		/// The no-key value is a string to match the string key field.
		/// </summary>
		protected override object NoKey
		{
			get { return ""; }
		}

		/// <summary>
		/// Two codes of one kind can't share a code, since the code alone identifies the row.
		/// </summary>
		protected override string[] IDFields
		{
			get { return new string[] { "Code" }; }
		}

		public string Code
		{
			get { return GetString("Code"); }
			set { SetValue("Code", value); }
		}

		public string Description
		{
			get { return GetString("Description"); }
			set { SetValue("Description", value); }
		}

		public DateTime EffectiveDate
		{
			get { return GetDate("EffectiveDate"); }
			set { SetValue("EffectiveDate", value); }
		}

		public DateTime ExpireDate
		{
			get { return GetDate("ExpireDate"); }
			set { SetValue("ExpireDate", value); }
		}
	}

	/// <summary>
	/// A license category.
	/// </summary>
	public interface ILicenseCategory : IComponent
	{
		string Code { get; set; }
		string Description { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
	}

	/// <summary>
	/// Adds nothing: Code, Description, EffectiveDate and ExpireDate of ILicenseCategory are all
	/// met by FilterCode.
	/// </summary>
	public class LicenseCategory : FilterCode, ILicenseCategory
	{
	}

	/// <summary>
	/// Declares no filter of its own, so it can narrow a load only through what the base collection
	/// offers.
	/// </summary>
	public class LicenseCategoryCollection : BusinessComponentCollection
	{
	}

	/// <summary>
	/// A result a review may have.
	/// </summary>
	public interface IReviewResult : IComponent
	{
		string Code { get; set; }
		string Description { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
	}

	/// <summary>
	/// Like LicenseCategory, all of IReviewResult is met by FilterCode.
	/// </summary>
	public class ReviewResult : FilterCode, IReviewResult
	{
	}

	public class ReviewResultCollection : BusinessComponentCollection
	{
	}

	/// <summary>
	/// A result an inspection may have.
	/// </summary>
	public interface IInspectionResult : IComponent
	{
		string Code { get; set; }
		string Description { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
	}

	/// <summary>
	/// Like LicenseCategory, all of IInspectionResult is met by FilterCode.
	/// </summary>
	public class InspectionResult : FilterCode, IInspectionResult
	{
	}

	public class InspectionResultCollection : BusinessComponentCollection
	{
	}

	/// <summary>
	/// A group of codes (license categories, review or inspection results) that the license, review or inspection
	/// types linked to it may use; one that shows all codes lets them use every code.
	/// </summary>
	public interface IFilterGroup : IComponent
	{
		int FilterGroupKey { get; set; }
		string Name { get; set; }
		CDRFilterCodeGroupType GroupType { get; set; }
		bool ShowAllCode { get; set; }
	}

	/// <summary>
	/// Load with select, where and sort, and Clear, must come from BusinessComponentCollection,
	/// since FilterGroupCollection declares no members.
	/// </summary>
	public interface IFilterGroupCollection : IComponentCollection
	{
		Result Load(DBOperativeCollection select, DBOperativeCollection where, DBOperativeCollection sort);
		Result Clear();
	}

	public class FilterGroup : BusinessComponent, IFilterGroup
	{
		/// <summary>
		/// A group is identified by its name alone, so two groups can't share a name whatever their
		/// group type.
		/// </summary>
		protected override string[] IDFields
		{
			get { return new string[] { "Name" }; }
		}

		public int FilterGroupKey
		{
			get { return GetInt("FilterGroupKey"); }
			set { SetValue("FilterGroupKey", value); }
		}

		public string Name
		{
			get { return GetString("Name"); }
			set { SetValue("Name", value); }
		}

		/// <summary>
		/// Stored as an int; the short alias names share values with the long ones, so a group
		/// saved as LicCat (1) reads back equal to LicenseTypeLicenseCategory.
		/// </summary>
		public CDRFilterCodeGroupType GroupType
		{
			get { return (CDRFilterCodeGroupType)GetInt("GroupType"); }
			set { SetValue("GroupType", (int)value); }
		}

		public bool ShowAllCode
		{
			get { return GetBool("ShowAllCode"); }
			set { SetValue("ShowAllCode", value); }
		}

		/// <summary>
		/// Each of these link properties returns only links of this group; nothing here checks that
		/// a link's kind matches GroupType.
		/// </summary>
		public ILicTypeGroupLinkCollection LicenseTypeLinks
		{
			get { return (ILicTypeGroupLinkCollection)GetChildren("LicenseTypeLinks", "FilterGroup"); }
		}

		public ILicenseCategoryGroupLinkCollection LicenseCategoryLinks
		{
			get { return (ILicenseCategoryGroupLinkCollection)GetChildren("LicenseCategoryLinks", "FilterGroup"); }
		}

		public IReviewTypeGroupLinkCollection ReviewTypeLinks
		{
			get { return (IReviewTypeGroupLinkCollection)GetChildren("ReviewTypeLinks", "FilterGroup"); }
		}

		public IReviewResultGroupLinkCollection ReviewResultLinks
		{
			get { return (IReviewResultGroupLinkCollection)GetChildren("ReviewResultLinks", "FilterGroup"); }
		}

		public IInspectionTypeGroupLinkCollection InspectionTypeLinks
		{
			get { return (IInspectionTypeGroupLinkCollection)GetChildren("InspectionTypeLinks", "FilterGroup"); }
		}

		public IInspectionResultGroupLinkCollection InspectionResultLinks
		{
			get { return (IInspectionResultGroupLinkCollection)GetChildren("InspectionResultLinks", "FilterGroup"); }
		}
	}

	public class FilterGroupCollection : BusinessComponentCollection, IFilterGroupCollection
	{
	}

	/// <summary>
	/// The link of a type or a code to a filter group, once per pair: a link is known by them both.
	/// </summary>
	public abstract class GroupLink : BusinessComponent
	{
		/// <summary>
		/// Read-only here; a link's group is set through the base class's SetValue by whoever
		/// creates it.
		/// </summary>
		public IFilterGroup FilterGroup
		{
			get { return (IFilterGroup)GetReference("FilterGroup"); }
		}

		/// <summary>
		/// Loading by key is routed to loading by ID, so a link is found by its IDFields pair, e.g.
		/// FilterGroup 4 with LicenseType 9, rather than by its own key.
		/// </summary>
		public override Result LoadByKey()
		{
			return LoadByID();
		}
	}

	public abstract class GroupLinkCollection : BusinessComponentCollection
	{
		/// <summary>
		/// Write-only: setting it restricts the next load to the links of that one group.
		/// </summary>
		public int FilterGroup
		{
			set { SetFilter("FilterGroup", value); }
		}
	}

	public interface ILicTypeGroupLink : IComponent
	{
		IFilterGroup FilterGroup { get; }
		ILicenseType LicenseType { get; }
		object PrimaryKey { get; set; }
	}

	/// <summary>
	/// Clear is declared here but comes from the base collection, as the link collections add no
	/// Clear of their own.
	/// </summary>
	public interface ILicTypeGroupLinkCollection : IComponentCollection
	{
		int FilterGroup { set; }
		Result Clear();
	}

	public class LicTypeGroupLink : GroupLink, ILicTypeGroupLink
	{
		/// <summary>
		/// The pair of group and license type identifies the link, so one license type is linked to
		/// one group at most once.
		/// </summary>
		protected override string[] IDFields
		{
			get { return new string[] { "FilterGroup", "LicenseType" }; }
		}

		public ILicenseType LicenseType
		{
			get { return (ILicenseType)GetReference("LicenseType"); }
		}
	}

	/// <summary>
	/// Adds a license type filter, so the links of one license type can be loaded across all
	/// groups, or combined with the group filter.
	/// </summary>
	public class LicTypeGroupLinkCollection : GroupLinkCollection, ILicTypeGroupLinkCollection
	{
		public int LicenseType
		{
			get { return GetFilter("LicenseType"); }
			set { SetFilter("LicenseType", value); }
		}
	}

	public interface ILicenseCategoryGroupLink : IComponent
	{
		IFilterGroup FilterGroup { get; }
		ILicenseCategory LicenseCategory { get; }
		object PrimaryKey { get; set; }
	}

	public interface ILicenseCategoryGroupLinkCollection : IComponentCollection
	{
		int FilterGroup { set; }
		Result Clear();
	}

	public class LicenseCategoryGroupLink : GroupLink, ILicenseCategoryGroupLink
	{
		/// <summary>
		/// One link per group and license category pair.
		/// </summary>
		protected override string[] IDFields
		{
			get { return new string[] { "FilterGroup", "LicenseCategory" }; }
		}

		public ILicenseCategory LicenseCategory
		{
			get { return (ILicenseCategory)GetReference("LicenseCategory"); }
		}
	}

	/// <summary>
	/// Only the group filter is offered, so category links are loaded per group.
	/// </summary>
	public class LicenseCategoryGroupLinkCollection : GroupLinkCollection, ILicenseCategoryGroupLinkCollection
	{
	}

	public interface IReviewTypeGroupLink : IComponent
	{
		IFilterGroup FilterGroup { get; }
		IReviewType ReviewType { get; }
		object PrimaryKey { get; set; }
	}

	public interface IReviewTypeGroupLinkCollection : IComponentCollection
	{
		int FilterGroup { set; }
		Result Clear();
	}

	public class ReviewTypeGroupLink : GroupLink, IReviewTypeGroupLink
	{
		/// <summary>
		/// One link per group and review type pair.
		/// </summary>
		protected override string[] IDFields
		{
			get { return new string[] { "FilterGroup", "ReviewType" }; }
		}

		public IReviewType ReviewType
		{
			get { return (IReviewType)GetReference("ReviewType"); }
		}
	}

	/// <summary>
	/// The review type filter lets a review type's groups be found from the type's side.
	/// </summary>
	public class ReviewTypeGroupLinkCollection : GroupLinkCollection, IReviewTypeGroupLinkCollection
	{
		public int ReviewType
		{
			get { return GetFilter("ReviewType"); }
			set { SetFilter("ReviewType", value); }
		}
	}

	public interface IReviewResultGroupLink : IComponent
	{
		IFilterGroup FilterGroup { get; }
		IReviewResult ReviewResult { get; }
		object PrimaryKey { get; set; }
	}

	public interface IReviewResultGroupLinkCollection : IComponentCollection
	{
		int FilterGroup { set; }
		Result Clear();
	}

	public class ReviewResultGroupLink : GroupLink, IReviewResultGroupLink
	{
		/// <summary>
		/// One link per group and review result pair.
		/// </summary>
		protected override string[] IDFields
		{
			get { return new string[] { "FilterGroup", "ReviewResult" }; }
		}

		public IReviewResult ReviewResult
		{
			get { return (IReviewResult)GetReference("ReviewResult"); }
		}
	}

	/// <summary>
	/// Filters only by group, like the license category links.
	/// </summary>
	public class ReviewResultGroupLinkCollection : GroupLinkCollection, IReviewResultGroupLinkCollection
	{
	}

	public interface IInspectionTypeGroupLink : IComponent
	{
		IFilterGroup FilterGroup { get; }
		IInspectionType InspectionType { get; }
		object PrimaryKey { get; set; }
	}

	public interface IInspectionTypeGroupLinkCollection : IComponentCollection
	{
		int FilterGroup { set; }
		Result Clear();
	}

	public class InspectionTypeGroupLink : GroupLink, IInspectionTypeGroupLink
	{
		/// <summary>
		/// One link per group and inspection type pair; InspectionType.FilterGroupLinks loads these
		/// with the inspection type as its linking field.
		/// </summary>
		protected override string[] IDFields
		{
			get { return new string[] { "FilterGroup", "InspectionType" }; }
		}

		public IInspectionType InspectionType
		{
			get { return (IInspectionType)GetReference("InspectionType"); }
		}
	}

	/// <summary>
	/// The inspection type filter serves the type-side view of its groups.
	/// </summary>
	public class InspectionTypeGroupLinkCollection : GroupLinkCollection, IInspectionTypeGroupLinkCollection
	{
		public int InspectionType
		{
			get { return GetFilter("InspectionType"); }
			set { SetFilter("InspectionType", value); }
		}
	}

	public interface IInspectionResultGroupLink : IComponent
	{
		IFilterGroup FilterGroup { get; }
		IInspectionResult InspectionResult { get; }
		object PrimaryKey { get; set; }
	}

	public interface IInspectionResultGroupLinkCollection : IComponentCollection
	{
		int FilterGroup { set; }
		Result Clear();
	}

	public class InspectionResultGroupLink : GroupLink, IInspectionResultGroupLink
	{
		/// <summary>
		/// One link per group and inspection result pair.
		/// </summary>
		protected override string[] IDFields
		{
			get { return new string[] { "FilterGroup", "InspectionResult" }; }
		}

		public IInspectionResult InspectionResult
		{
			get { return (IInspectionResult)GetReference("InspectionResult"); }
		}
	}

	/// <summary>
	/// Filters only by group, like the other result link collections.
	/// </summary>
	public class InspectionResultGroupLinkCollection : GroupLinkCollection, IInspectionResultGroupLinkCollection
	{
	}
}
