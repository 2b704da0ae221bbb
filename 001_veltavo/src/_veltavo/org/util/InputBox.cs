using System.Windows.Forms;

namespace _veltavo.org.util
{
	/// <summary>
	/// Uses the sender-plus-args signature, so it can back an event.
	/// </summary>
	public delegate void InputBoxValidatingHandler(object sender, InputBoxValidatingArgs e);
}
