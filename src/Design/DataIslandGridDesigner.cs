/*
 * Supplies design-time HTML by rendering the grid into a string, which takes Render's design-mode
 * branch with its sample rows.
 */
using System.IO;
using System.Web.UI;
using System.Web.UI.Design;

namespace ReflectionIT.Web.UI.WebControls.Design
{
	public class DataIslandGridDesigner : ControlDesigner
	{
		public override string GetDesignTimeHtml()
		{
			DataIslandGrid c = (DataIslandGrid) Component;

			StringWriter sw = new StringWriter();
			HtmlTextWriter tw = new HtmlTextWriter(sw);
			c.RenderControl(tw);
			return sw.ToString();
		}
	}
}
