using System.Collections;
using System.Windows.Forms.Design;

namespace _veltavo.org.forms
{
	/// <summary>
	/// Designer of DividerPanel: a container at design time; BorderStyle is hidden because the
	/// panel draws its own 3D border (BorderSide, Border3DStyle).
	/// </summary>
	public class DividerPanelDesigner : ScrollableControlDesigner
	{
		protected override void PreFilterProperties(IDictionary properties)
		{
			base.PreFilterProperties(properties);
			properties.Remove("BorderStyle");
		}
	}
}
