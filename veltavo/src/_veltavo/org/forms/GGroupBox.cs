/*
 * Paints a group box itself: a vertical gradient from BeginColor to EndColor fills the frame in
 * OnPaintBackground, then OnPaint draws a darker outline and the caption on a BeginColor patch.
 * Both steps share the Frame rectangle, and each color setter invalidates the control so the
 * change is repainted.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace _veltavo.org.forms
{
	/// <summary>
	/// Group box whose frame is filled with a top-to-bottom gradient from BeginColor to EndColor.
	/// </summary>
	public class GGroupBox : GroupBox
	{
		private Color cBegin = Color.FromArgb(234, 240, 255);
		private Color cEnd = Color.FromArgb(158, 177, 254);

		public GGroupBox()
		{
			// UserPaint hands all drawing to OnPaint, so the GroupBox's own frame and caption are
			// not drawn.
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
		}

		public Color BeginColor
		{
			get { return cBegin; }
			set { cBegin = value; Invalidate(); }
		}

		public Color EndColor
		{
			get { return cEnd; }
			set { cEnd = value; Invalidate(); }
		}

		/// <summary>
		/// The frame, starting half a text line down so the caption sits on its top edge.
		/// </summary>
		private Rectangle Frame
		{
			get
			{
				// With a 13-pixel font, top is 6 and the frame spans Height - 7 rows; the -1 keeps
				// DrawRectangle's right and bottom edges inside the control.
				int top = Font.Height / 2;
				return new Rectangle(0, top, Width - 1, Height - top - 1);
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			Rectangle frame = Frame;
			if (frame.Width < 1 || frame.Height < 1)
			{
				return;
			}
			using (LinearGradientBrush brush = new LinearGradientBrush(frame, cBegin, cEnd, LinearGradientMode.Vertical))
			{
				e.Graphics.FillRectangle(brush, frame);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle frame = Frame;
			using (Pen pen = new Pen(ControlPaint.Dark(cEnd)))
			{
				e.Graphics.DrawRectangle(pen, frame);
			}
			if (Text.Length > 0)
			{
				Size size = Size.Ceiling(e.Graphics.MeasureString(Text, Font));
				Rectangle caption = new Rectangle(8, 0, size.Width, size.Height);
				using (SolidBrush back = new SolidBrush(cBegin))
				{
					e.Graphics.FillRectangle(back, caption);
				}
				using (SolidBrush textBrush = new SolidBrush(ForeColor))
				{
					e.Graphics.DrawString(Text, Font, textBrush, caption.X, caption.Y);
				}
			}
		}
	}
}
