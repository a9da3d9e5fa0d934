// Stand-in for the Welririx platform (events): the handler that a child applet or a message box calls back.
namespace Welririx.UI.Web.Events
{
	public delegate Welririx.Core.Result EventDelegate(params object[] values);
}
