// Stand-in for the Welririx platform (formulas): the event handlers (formulas) that a component's rules run, and
// the business events they are registered for, kept in the stand-in's store; Seed.xml holds a few.
using Welririx.Core.Business;

namespace Welririx.Core
{
	/// <summary>
	/// A formula: a handler registered for a business event.
	/// </summary>
	public interface IEventHandler : IComponent
	{
		int HandlerKey { get; set; }
		string HandlerDisplayName { get; set; }
	}

	public interface IEventHandlerCollection : IComponentCollection
	{
	}

	/// <summary>
	/// A business event of a component of a product family, with the handlers registered for it.
	/// </summary>
	public interface IWelririxEvent : IComponent
	{
		string ProductFamilyName { set; }
		string BusinessObjectName { set; }
		string Name { set; }
		IEventHandlerCollection AssociatedEvents { get; }
	}

	/// <summary>
	/// A formula, under the business event it is registered for. Setting its key picks that formula: it loads.
	/// </summary>
	public class EventHandler : BusinessComponent, IEventHandler
	{
		protected override string KeyField
		{
			get { return "HandlerKey"; }
		}

		public int HandlerKey
		{
			get { return GetInt("HandlerKey"); }
			set
			{
				SetValue("HandlerKey", value);
				if (value > 1)
					LoadByKey();
			}
		}

		public string HandlerDisplayName
		{
			get { return GetString("HandlerDisplayName"); }
			set { SetValue("HandlerDisplayName", value); }
		}

		public IWelririxEvent WelririxEvent
		{
			get { return (IWelririxEvent)GetReference("WelririxEvent"); }
		}
	}

	public class EventHandlerCollection : BusinessComponentCollection, IEventHandlerCollection
	{
		public int WelririxEvent
		{
			get { return GetFilter("WelririxEvent"); }
			set { SetFilter("WelririxEvent", value); }
		}
	}

	/// <summary>
	/// A business event: identified by its product family, business object and name.
	/// </summary>
	public class WelririxEvent : BusinessComponent, IWelririxEvent
	{
		protected override string[] IDFields
		{
			get { return new string[] { "ProductFamilyName", "BusinessObjectName", "Name" }; }
		}

		public string ProductFamilyName
		{
			get { return GetString("ProductFamilyName"); }
			set { SetValue("ProductFamilyName", value); }
		}

		public string BusinessObjectName
		{
			get { return GetString("BusinessObjectName"); }
			set { SetValue("BusinessObjectName", value); }
		}

		public string Name
		{
			get { return GetString("Name"); }
			set { SetValue("Name", value); }
		}

		public IEventHandlerCollection AssociatedEvents
		{
			get { return (IEventHandlerCollection)GetChildren("AssociatedEvents", "WelririxEvent"); }
		}
	}
}
