// Stand-in for the Welririx platform (CDR common applets): the base of the CDR process manager applets.
using Welririx.UI.Web;

namespace CDRCommonApplet
{
	/// <summary>
	/// Base of an applet that sets up a CDR product's process: a tree of the product's types on the left,
	/// the grid of the selected node on the right.
	/// </summary>
	public class CDRProcessManagerAppletBase : VisualApplet
	{
	}
}
