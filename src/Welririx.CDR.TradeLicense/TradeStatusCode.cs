using System;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// A license status code, with the access item that stands for it under the
	/// "Duplicate Per Status Code" node of the access tree.
	/// </summary>
	public interface ITradeStatusCode : IComponent
	{
		string Code { get; set; }
		string Description { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
		IAccessItem AccessItem { get; }
	}

	/// <summary>
	/// The license status codes.
	/// </summary>
	public interface ITradeStatusCodeCollection : IComponentCollection
	{
	}

	/// <summary>
	/// Summary description for TradeStatusCode: a status code is identified by its Code.
	/// </summary>
	public class TradeStatusCode : BusinessComponent, ITradeStatusCode
	{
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

		public IAccessItem AccessItem
		{
			get { return (IAccessItem)GetReference("AccessItem"); }
		}
	}

	/// <summary>
	/// Summary description for TradeStatusCodeCollection.
	/// </summary>
	public class TradeStatusCodeCollection : BusinessComponentCollection, ITradeStatusCodeCollection
	{
	}
}
