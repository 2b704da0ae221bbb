/*
 * Checks that PlotControl returns added points by index, and that a two-pen connected series draws
 * to a bitmap without throwing.
 */
using System.Drawing;
using MyNamespace;
using Xunit;

namespace RenraVia.Tests.Part001
{
	public class PlotControlTests
	{
		[Fact]
		public void PointsReadBackAsAdded()
		{
			using (PlotControl plot = new PlotControl())
			{
				plot.Size = new System.Drawing.Size(300, 200);
				plot.AddPoint(0, 0);
				plot.AddPoint(5, 5);
				plot.CurrentIndex = 0;
				Assert.Equal(0f, plot.XValue);
				Assert.Equal(0f, plot.YValue);
				plot.CurrentIndex = 1;
				Assert.Equal(5f, plot.XValue);
				Assert.Equal(5f, plot.YValue);
			}
		}

		[Fact]
		public void ConnectedSeriesOfOnePointPaints()
		{
			using (PlotControl plot = new PlotControl())
			using (Bitmap bitmap = new Bitmap(300, 200))
			{
				plot.Size = new Size(300, 200);
				// The pen is added after the first point. The test passes as long as DrawToBitmap
				// does not throw, and no pixels are checked.
				plot.ConnectPointsFlag = true;
				plot.NumberOfPens = 2;
				plot.AddPoint(0, 0);
				plot.AddPen(1, Color.Red, 2);
				plot.AddPoint(1, 1);
				plot.AddPoint(2, 2);
				plot.DrawToBitmap(bitmap, new Rectangle(0, 0, 300, 200));
			}
		}
	}
}
