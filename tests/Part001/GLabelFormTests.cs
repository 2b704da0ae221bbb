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
	}
}
