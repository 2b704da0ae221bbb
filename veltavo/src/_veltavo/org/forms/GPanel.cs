/*
 * Paints the whole panel in OnPaintBackground, in three layers: a gradient over the client area,
 * then Image faded by Opacity and pinned to the bottom right corner, then, when HasMiniTitle is
 * set, a horizontal gradient strip along the top with Header drawn on it. Every property setter
 * invalidates, so a change shows on the next paint.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace _veltavo.org.forms
{
	/// <summary>
	/// Panel with a gradient background, an optional gradient title strip on top (HasMiniTitle)
	/// showing Header, and an optional Image faded to Opacity in the bottom right corner.
	/// </summary>
	public class GPanel : Panel
	{
		private Color cBegin = Color.FromArgb(213, 230, 251);
		private Color cEnd = Color.FromArgb(135, 180, 240);
		private LinearGradientMode gradientMode = LinearGradientMode.Vertical;
		private bool hasMiniTitle;
		private Color hBegin = Color.FromArgb(55, 93, 184);
		private Color hEnd = Color.FromArgb(67, 110, 182);
		private string header = "";
		private Font headerFont = Control.DefaultFont;
		private int headerHeight;
		private Image image;
		private float opacity = 1F;

		public GPanel()
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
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

		public bool HasMiniTitle
		{
			get { return hasMiniTitle; }
			set { hasMiniTitle = value; Invalidate(); }
		}

		public Color HeadBeginColor
		{
			get { return hBegin; }
			set { hBegin = value; Invalidate(); }
		}

		public Color HeadEndColor
		{
			get { return hEnd; }
			set { hEnd = value; Invalidate(); }
		}

		public string Header
		{
			get { return header; }
			set { header = value; Invalidate(); }
		}

		public Font HeaderFont
		{
			get { return headerFont; }
			set { headerFont = value; Invalidate(); }
		}

		/// <summary>
		/// Height of the title strip; 0 sizes it to the header font.
		/// </summary>
		public int HeaderHeight
		{
			get { return headerHeight; }
			set { headerHeight = value; Invalidate(); }
		}

		public Image Image
		{
			get { return image; }
			set { image = value; Invalidate(); }
		}

		/// <summary>
		/// Opacity of the Image, 0 (invisible) to 1.
		/// </summary>
		public float Opacity
		{
			get { return opacity; }
			set { opacity = value; Invalidate(); }
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			Rectangle rect = ClientRectangle;
			// LinearGradientBrush throws on a zero-sized rectangle, so a collapsed panel paints
			// nothing.
			if (rect.Width < 1 || rect.Height < 1)
			{
				return;
			}
			using (LinearGradientBrush brush = new LinearGradientBrush(rect, cBegin, cEnd, gradientMode))
			{
				e.Graphics.FillRectangle(brush, rect);
			}

			if (image != null && opacity > 0)
			{
				// A new ColorMatrix is the identity; Matrix33 scales alpha, so Opacity 0.5 draws
				// each pixel at half its own alpha.
				ColorMatrix matrix = new ColorMatrix();
				matrix.Matrix33 = opacity;
				using (ImageAttributes attributes = new ImageAttributes())
				{
					attributes.SetColorMatrix(matrix);
					// The image keeps its pixel size; on a 100x80 panel a 120x40 image starts at x
					// = -20, and its left part is cut off.
					Rectangle dest = new Rectangle(rect.Right - image.Width, rect.Bottom - image.Height, image.Width, image.Height);
					e.Graphics.DrawImage(image, dest, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
				}
			}

			// Drawn last, so the title strip covers any part of the image that reaches the top.
			if (hasMiniTitle)
			{
				// HeaderHeight 0 gives the font height plus 6, e.g. 19 for a 13-pixel font.
				Rectangle head = new Rectangle(0, 0, rect.Width, headerHeight > 0 ? headerHeight : headerFont.Height + 6);
				using (LinearGradientBrush brush = new LinearGradientBrush(head, hBegin, hEnd, LinearGradientMode.Horizontal))
				{
					e.Graphics.FillRectangle(brush, head);
				}
				if (header != null && header.Length > 0)
				{
					// The header is centered vertically, kept to one line and cut with an ellipsis
					// when wider than the strip, after a 4-pixel left inset.
					StringFormat format = new StringFormat();
					format.LineAlignment = StringAlignment.Center;
					format.Trimming = StringTrimming.EllipsisCharacter;
					format.FormatFlags = StringFormatFlags.NoWrap;
					head.X += 4;
					head.Width -= 4;
					using (SolidBrush textBrush = new SolidBrush(ForeColor))
					{
						e.Graphics.DrawString(header, headerFont, textBrush, head, format);
					}
				}
			}
		}
	}
}
