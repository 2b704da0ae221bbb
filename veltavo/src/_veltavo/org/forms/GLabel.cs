/*
 * Paints a label as a left-to-right colour gradient with its text centred over it. OnPaint never
 * calls the base method, so the standard Label drawing is replaced entirely.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace _veltavo.org.forms
{
	/// <summary>
	/// Summary description for GLabel.
	/// </summary>
	public class GLabel : Label
	{
		public Color BeginColor
		{
			get
			{
				return cLeft;
			}

			set
			{
				// This only stores the colour and triggers no repaint, so the change appears on
				// the next paint.
				cLeft = value;
			}
		}

		public Color EndColor
		{
			get
			{
				return cRight;
			}

			set
			{
				cRight = value;
			}
		}

		private Color cLeft;
		private Color cRight;

		public GLabel():base()
		{
			// default colors
			cLeft = SystemColors.ActiveCaption;
			cRight = SystemColors.Control;
		}

		protected override void OnPaint( PaintEventArgs e )
		{
			LinearGradientBrush linGrBrush = new LinearGradientBrush( new Point(0,0), new Point(this.Width, 0),
				cLeft, cRight );
			// draw the requested rectangle
			Rectangle rRect = new Rectangle( 0, 0, this.Width, this.Height );
			// fill the rectangle
			e.Graphics.FillRectangle( linGrBrush, rRect );

			// draw text
			SolidBrush textColor = new SolidBrush( this.ForeColor );
			// center it
			StringFormat stringFormat = new StringFormat();
			stringFormat.Alignment = StringAlignment.Center;
			// get modified rectangle
			RectangleF rect = new RectangleF( 0, 
				(float) (this.Height / 2 - this.Font.Height / 2), 
				(float) (this.Width), 
				(float) this.Height );
			e.Graphics.DrawString( this.Text, this.Font, textColor, rect, stringFormat );
			linGrBrush.Dispose();
			textColor.Dispose();
			stringFormat.Dispose();
		}

	}
}
