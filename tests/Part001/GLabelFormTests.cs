/*
 * Smoke tests that the form builds and shows, and that the divider panel draws at only four pixels
 * high without throwing.
 */
using System.Drawing;
using _veltavo.org.forms;
using Xunit;

namespace RenraVia.Tests.Part001
{
	public class GLabelFormTests
	{
		[Fact]
		public void FormLoadsItsResourcesAndShows()
		{
			using (GLabelForm form = new GLabelForm())
			{
				form.Show();
				Assert.True(form.Visible);
				form.Close();
			}
		}

		[Fact]
		public void DividerPanelPaintsWhenOnlyFourPixelsHigh()
		{
			using (DividerPanel panel = new DividerPanel())
			using (Bitmap bitmap = new Bitmap(100, 10))
			{
				panel.Size = new Size(100, 4);
				panel.DrawToBitmap(bitmap, new Rectangle(0, 0, 100, 4));
			}
		}
	}
}
