// Stand-in for the Welririx platform (formulas): the event handlers (formulas) that a component's rules run, and
// the business events they are registered for.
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
}
