/*
 * Lays out TextBlock as one row per line and paints it in OnPaint, using RowHeight both there and
 * in FitHeight so the control's height matches what is drawn. FitHeight runs when TextBlock or the
 * font changes; OnPaintBackground adds an optional gradient under the rows, and BlockIndent
 * narrows the drawing width on both sides.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace _veltavo.org.forms
{
	/// <summary>
	/// Draws TextBlock as a summary table. Each line is a row: "title,value" puts the title left
	/// and the value right (split at the first comma), a line without a comma is a bold heading,
	/// "-" a thin rule, "--" a thick one, a blank line an empty row. Setting TextBlock sizes the
	/// control's height to its lines. BlockIndent indents the block on both sides by that share
	/// of the width.
	/// </summary>
	public class GSummary : Control
	{
		private const int RuleHeight = 6;

		private StringCollection textBlock;
		private Color cBegin = SystemColors.ActiveCaption;
		private Color cEnd = SystemColors.Control;
		private LinearGradientMode gradientMode = LinearGradientMode.Vertical;
		private bool hasGradient;
		private float blockIndent;

		public GSummary()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw | ControlStyles.UserPaint
				| ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
		}

		public StringCollection TextBlock
		{
			get { return textBlock; }
			set
			{
				textBlock = value;
				FitHeight();
				Invalidate();
			}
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

		public LinearGradientMode GradientMode
		{
			get { return gradientMode; }
			set { gradientMode = value; Invalidate(); }
		}

		public bool HasGradient
		{
			get { return hasGradient; }
			set { hasGradient = value; Invalidate(); }
		}

		public float BlockIndent
		{
			get { return blockIndent; }
			set { blockIndent = value; Invalidate(); }
		}

		private int LineHeight
		{
			// A 13-pixel font gives 16-pixel text rows.
			get { return Font.Height + 3; }
		}

		private int RowHeight(string line)
		{
			return line == "-" || line == "--" ? RuleHeight : LineHeight;
		}

		private void FitHeight()
		{
			if (textBlock == null)
			{
				return;
			}
			// 4 covers a 2-pixel margin above and below, since OnPaint starts at y = 2; lines
			// "Total,5", "-" and "" with a 13-pixel font give 4 + 16 + 6 + 16 = 42.
			int height = 4;
			foreach (string line in textBlock)
			{
				height += RowHeight(line);
			}
			Height = height;
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			FitHeight();
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			if (hasGradient && Width > 0 && Height > 0)
			{
				using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, cBegin, cEnd, gradientMode))
				{
					e.Graphics.FillRectangle(brush, ClientRectangle);
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (textBlock == null)
			{
				return;
			}
			// BlockIndent 0.1 on a 200-pixel control gives indent 20 and a 160-pixel drawing
			// width.
			int indent = (int) (blockIndent * Width);
			int width = Width - 2 * indent;
			int y = 2;
			StringFormat left = new StringFormat(StringFormatFlags.NoWrap);
			left.Trimming = StringTrimming.EllipsisCharacter;
			StringFormat right = new StringFormat(left);
			right.Alignment = StringAlignment.Far;
			using (Font bold = new Font(Font, FontStyle.Bold))
			using (SolidBrush brush = new SolidBrush(ForeColor))
			{
				foreach (string line in textBlock)
				{
					if (line == "-" || line == "--")
					{
						// Thickness is 1 for "-" and 2 for "--"; both start at y + 2 in the
						// 6-pixel row, so the rules sit about centered.
						int thickness = line.Length;
						e.Graphics.FillRectangle(brush, indent, y + (RuleHeight - thickness) / 2, width, thickness);
					}
					else
					{
						// A blank line has no comma and is drawn as an empty bold heading, which
						// leaves an empty row.
						int comma = line.IndexOf(',');
						if (comma < 0)
						{
							e.Graphics.DrawString(line, bold, brush, new RectangleF(indent, y, width, LineHeight), left);
						}
						else
						{
							// Split at the first comma, so the value may hold further commas;
							// spaces after the comma are kept.
							string value = line.Substring(comma + 1);
							// The title gets the width left of the value: with width 160 and a
							// value measuring 40.3, it gets 119 pixels and is trimmed with an
							// ellipsis before it runs into the value.
							int valueWidth = Math.Min(width, (int) e.Graphics.MeasureString(value, Font).Width + 1);
							e.Graphics.DrawString(value, Font, brush, new RectangleF(indent, y, width, LineHeight), right);
							e.Graphics.DrawString(line.Substring(0, comma), Font, brush,
								new RectangleF(indent, y, width - valueWidth, LineHeight), left);
						}
					}
					y += RowHeight(line);
				}
			}
		}
	}
}
