// Stand-in for the Welririx platform (applet runtime): the base of the applets that another applet starts
// (popups, lookups, wizards), run by AppletHost on top of their parent.
using Welririx.Core;

namespace Welririx.UI.Web
{
	/// <summary>
	/// An applet started by another: it opens its own modal window, and when it closes its values go back to
	/// the parent's callback.
	/// </summary>
	public class ChildVisualApplet : VisualApplet
	{
		/// <summary>
		/// Opens the applet for the component of that key.
		/// </summary>
		public virtual Result InitView(object key)
		{
			return InitView();
		}

		/// <summary>
		/// Ends this applet: its window closes and the values go to the parent's callback (none on cancel).
		/// </summary>
		protected Result CloseModalView(params object[] values)
		{
			return m_oHost.CloseChild(this, values);
		}
	}
}
