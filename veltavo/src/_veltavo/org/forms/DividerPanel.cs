/*
 * Fills a panel's background with a vertical two-color gradient and draws a three-dimensional
 * border on chosen sides. The gradient is painted in OnPaintBackground and the border in OnPaint,
 * so the border lands on top of it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace _veltavo.org.forms
{
	[ToolboxItem(true), Designer(typeof(DividerPanelDesigner)), ToolboxBitmap(typeof(DividerPanel))] 	public class DividerPanel : Panel 
	{
		#region Member
		private Border3DSide borderSide;
		private Border3DStyle border3DStyle;
		private Color hBegin;
		private Color hEnd;
		#endregion

		#region Ctor
		public DividerPanel()
		{
			borderSide = Border3DSide.All;
			border3DStyle = Border3DStyle.Etched;
			// Turns off the standard panel border so that only the border drawn in OnPaint shows.
			this.BorderStyle = BorderStyle.None;
			this.hBegin = Color.FromArgb(213, 230, 251);
			this.hEnd = Color.FromArgb(0x87, 0xb4, 0xf0);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Determines the side of the control to draw the border on.
		/// </summary>
		[
		Bindable(true),
		DefaultValue(Border3DSide.All),
		Category("Border Options"),
		Description("Specifies the sides of the panel to apply a three-dimensional border to.")
		]
		public Border3DSide BorderSide
		{
			get
			{
				return borderSide;
			}
			set
			{
				// Repaints only when the value actually changes.
				if ( borderSide != value )
				{
					borderSide = value;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Determines the begin color for the gradient.
		/// </summary>
		public Color BeginColor
		{
			get
			{
				return hBegin;
			}
			// Neither color setter repaints; a new color shows at the next paint.
			set
			{
				hBegin = value;
			}
		}

		/// <summary>
		/// Determines the end color for the gradient.
		/// </summary>
		public Color EndColor
		{
			get
			{
				return hEnd;
			}
			set
			{
				hEnd = value;
			}
		}

		/// <summary>
		/// Determines the type of the three-dimensional border.
		/// </summary>
		[
		Bindable(true),
		DefaultValue(Border3DStyle.Etched),
		Category("Border Options"),
		Description("Specifies the style of the three-dimensional border.")
		]
		public Border3DStyle Border3DStyle
		{
			get
			{
				return border3DStyle;
			}
			set
			{
				if ( border3DStyle != value )
				{
					border3DStyle = value;
					Invalidate();
				}
			}
		}
		#endregion

		#region Events
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			ControlPaint.DrawBorder3D(
				 e.Graphics,
				 this.ClientRectangle,
				 border3DStyle,
				 borderSide);
		}
		
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground (e);
			// Leaves the bottom four pixels out of the gradient, so the base background shows
			// there. A panel with no width, or four pixels tall or less, gives an empty rectangle,
			// which LinearGradientBrush does not accept, hence the early return.
			Rectangle rect = new Rectangle( 0, 0, this.Width, this.Height - 4);
			if (rect.Width <= 0 || rect.Height <= 0)
				return;
			using (LinearGradientBrush brush = new LinearGradientBrush(rect, hBegin, hEnd, LinearGradientMode.Vertical))
				e.Graphics.FillRectangle(brush, rect);
		}
		#endregion
	}
}
