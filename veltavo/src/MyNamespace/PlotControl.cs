/*
 * Plots points in a WinForms control over drawn X and Y axes, with each axis scaled so that one
 * tick value spans kScreenScale pixels past a fixed indent. AddPoint turns a value pair into pixel
 * coordinates through the XValue and YValue setters, which write to the entry at CurrentIndex.
 * OnPaint later draws those stored pixels. AddPen marks where each further series begins in the
 * shared point list, and OnPaint draws the first NumberOfPens series as polylines or as dots,
 * depending on ConnectPointsFlag.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace MyNamespace
{
	public class PlotControl : System.Windows.Forms.UserControl
	{
		private System.Drawing.Drawing2D.GraphicsPath gpY =
			new System.Drawing.Drawing2D.GraphicsPath();          
		public class PointI
		{
			public int X;
			public int Y;
			public PointI()
			{
      
			}

			public PointI(Point p)
			{
				X=p.X;
				Y=p.Y;
			}

			public PointI(int x, int y)
			{
				X=x;
				Y=y;
			}

			public Point ToPoint()
			{
				return new Point(X, Y);
			}

		}

		/// <summary>
		/// Holds PointI entries in pixel coordinates, computed with the origin and tick values
		/// current when each was set; changing those values later does not move stored points.
		/// </summary>
		private ArrayList m_points =	new ArrayList();
		private ArrayList m_points2 =	new ArrayList();
		/// <summary> 
		/// Required designer variable. 
		/// </summary>
		private System.ComponentModel.Container components=null;
		private int  m_nCurrentIndex=0;
		private float m_fXTickValue=1;
		private float m_fYTickValue=1;
		private float m_ptXOrigin=0;
		private float m_ptYOrigin=0; 
		Font GraphFont = new Font("Arial", 8);
		private int m_nNumberOfPoints=0;
		string m_LabelX="";
		string m_LabelY="";
		Pen   ThePen=new Pen(Color.Blue);
		/// <summary>
		/// Holds one pen per series; only slot 0 is filled at start, so each slot below
		/// NumberOfPens must be filled by AddPen before the control paints.
		/// </summary>
		Pen[]  m_Pens={new Pen(Color.Red, 2),null, null, null, null};
		int[]  m_NextGraphStart=new int[5];
		/// <summary>
		/// AddPen does not change this; callers set it to the number of series that OnPaint should
		/// draw.
		/// </summary>
		public int  NumberOfPens=1;
		public bool m_bConnectPoints =false;

		private const int kXAxisIndent=30;
		private const int kYAxisIndent=30;
		public const int kScreenScale=28;
		public const int kPixelsForX=800;


		public PlotControl()
		{
			m_points.Add(new PointI());

			// This call is required by the Windows.Forms Designer. 
			InitializeComponent();

		}



		/// <summary> 
		/// Clean up any resources being used. 
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		public Point[] GetGraphPoints(ArrayList points)
		{
			Point[] ptsResult = new Point[points.Count];

			int i=0;
			foreach(PointI p in points)
			{

				ptsResult[i]=p.ToPoint();
				i++;
			}

			return ptsResult;
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			// Create an object to handle our draw operations 
			Graphics g = pe.Graphics;
 
			DrawXAxis(g);
			DrawYAxis(g); 
			

			if(NumberOfPoints>0)
			{
				
				// DrawLines needs at least two points, so connected mode needs more than one
				// point, and a series with fewer is not drawn.
				if((m_bConnectPoints)&& (NumberOfPoints>1))
				{ 
					// Series n runs from m_NextGraphStart[n] up to the next series start, and the
					// last drawn series runs to NumberOfPoints; e.g. starts {0, 4} with 10 points
					// and two pens give indexes 0 to 3 and 4 to 9.
					for(int n=0; n<NumberOfPens; n++ )
					{
						m_points2.Clear();
						int last=(n<NumberOfPens-1)?(m_NextGraphStart[n+1]):NumberOfPoints; 

						for(int i=m_NextGraphStart[n]; i<last; i++)
						{
							m_points2.Add(m_points[i]);
						}
				
						if(m_points2.Count>1)
							g.DrawLines(m_Pens[n], GetGraphPoints(m_points2));
				
					}
					return;
				}
				else
				{
					
					// Without connecting, each point is drawn as a segment one pixel long, which
					// shows as a small dot.
					for(int n=0; n<this.NumberOfPens; n++ )
					{
						int last=(n<NumberOfPens-1)?(m_NextGraphStart[n+1]):NumberOfPoints; 
						for(int i=m_NextGraphStart[n]; i<last; i++)
						{
							// Forces width 2 on the series pen, so a width given to AddPen is
							// replaced once this mode paints.
							m_Pens[n].Width=2;
							g.DrawLine(m_Pens[n], ((PointI)m_points[i]).X, ((PointI)m_points[i]).Y, ((PointI)m_points[i]).X+1, ((PointI)m_points[i]).Y);	
						}
					}
				}
			}	
			
			
		}
	
		/// <summary>
		/// One XTickValue spans kScreenScale pixels, counted from the indent and shifted by
		/// XOrigin; with tick 1 and origin 0, x = 2 gives Left+30+56 = Left+86. Each product is
		/// truncated to int separately.
		/// </summary>
		private int TranslateX(float x)
		{
			return ClientRectangle.Left+kXAxisIndent+(int)(x*kScreenScale/XTickValue) - (int)(XOrigin*kScreenScale/XTickValue)
			;
		}
		/// <summary>
		/// Rows grow upwards from kYAxisIndent above the bottom; with tick 1 and origin 0, y = 1
		/// gives Bottom-58.
		/// </summary>
		private int TranslateY(float y)
		{
			return ClientRectangle.Bottom-((int)(y*kScreenScale/YTickValue)	+ kYAxisIndent - (int) (YOrigin*kScreenScale/YTickValue));
		}

		/// <summary>
		/// Inverts TranslateX but cannot restore its truncation: x = 0.1 with tick 1 is stored at
		/// Left+32, which reads back as 2/28, about 0.071.
		/// </summary>
		private float UntranslateX(int x)
		{
			return (x-ClientRectangle.Left-kXAxisIndent)*XTickValue/kScreenScale + XOrigin;
		}
		private float UntranslateY(int y)
		{
			return (ClientRectangle.Bottom-(y+kYAxisIndent))*YTickValue/kScreenScale + YOrigin;
		}				

		public float  XValue
		{ 				
			get
			{
				return UntranslateX(((PointI)m_points[m_nCurrentIndex]).X );

			}				
			set
			{	
				PointI p=(PointI)m_points[m_nCurrentIndex];
				p.X=TranslateX(value);
			}	
		}
	
		public float  YValue
		{				
			get
			{
				return UntranslateY(((PointI) m_points[m_nCurrentIndex] ).Y);

			}	
			set
			{	
				PointI p=(PointI)m_points[m_nCurrentIndex];
				p.Y=TranslateY(value);
			}
		}

		public Point AbsolutePoint
		{
			get
			{
				return ((PointI)m_points[m_nCurrentIndex]).ToPoint();
			}
			set
			{
				m_points[m_nCurrentIndex]=new PointI(value);	
			}
		}
	
		public int CurrentIndex
		{
			get
			{
				return m_nCurrentIndex;
			}
			set
			{
				m_nCurrentIndex=value;
			}
		}

		public float XOrigin
		{
			get
			{
				return m_ptXOrigin;
			}
			set
			{
				m_ptXOrigin=value;
				Invalidate();
			}
		}

		public float YOrigin
		{
			get
			{
				return m_ptYOrigin;
			}
			set
			{
				m_ptYOrigin=value;
				
				Invalidate();
			}
		}

		public int NumberOfPoints
		{
			get
			{
				return m_nNumberOfPoints;
			}
			set
			{
				m_nNumberOfPoints=value;
			}
		}

		public float XTickValue
		{
			get
			{
				return m_fXTickValue;
			}
			set
			{
				m_fXTickValue=value;
				 
				Invalidate();
			}
		}

		public float YTickValue
		{
			get
			{
				return m_fYTickValue;
			}
			set
			{
				m_fYTickValue=value;
				Invalidate();
				 
			}
		}

		public string LabelX
		{
			get
			{
				return m_LabelX;
			}
			set
			{
				m_LabelX=value;
				
			}
		}

		public string LabelY
		{
			get
			{
				return m_LabelY;
			}
			set
			{
				m_LabelY=value;
				
			}
		}

		public bool ConnectPointsFlag
		{
			get
			{
				return m_bConnectPoints;
			}
			set
			{
				m_bConnectPoints=value;
			}
		}
		/// <summary>
		/// Appends first so that the index written next stays in range, then writes x and y at
		/// CurrentIndex and advances both counters. After construction the write lands on the
		/// seeded entry; after Reset it lands on the appended one.
		/// </summary>
		public void AddPoint(float x, float y)
		{

			m_points.Add(new PointI());
			XValue = x; 
			YValue = y; 	
			
			CurrentIndex+=1;
			NumberOfPoints+=1;
				
		}

		public void Reset()
		{
			CurrentIndex=0;
			NumberOfPoints=0;
			this.m_points.Clear();

		}
		private void DrawXAxis(Graphics g)
		{
			// Drawing the x-axis 
			Pen p1 = new Pen(Color.Blue, 1);
			Pen p2 = new Pen(Color.DarkSlateGray, 1);
			SolidBrush aBrush=new SolidBrush(Color.Black);	
			Font tickFont=new Font("Arial", 8);

			g.DrawString(this.LabelX, GraphFont, Brushes.Blue,
				new PointF(50f, ClientRectangle.Bottom-15) );  
			float value=XOrigin;
			int indexp=0;			
			// Places ticks every kScreenScale pixels from the indent while the label value climbs
			// by XTickValue, so tick k reads XOrigin + k × XTickValue, matching TranslateX at that
			// pixel.
			for(float position=kXAxisIndent; position<ClientRectangle.Width; position=position+kScreenScale)
			{                   
				
				int ticKY=3;

				// Every fifth tick, starting with the first, gets a label and a tick 6 pixels each
				// side instead of 3.
				if (indexp%5==0 )
				{
					g.DrawString(value.ToString("0.#"), tickFont, aBrush,
						position    													                                                   
						, ClientRectangle.Bottom-(kXAxisIndent-tickFont.Height/3));
					ticKY=6;
				}  
				g.DrawLine(ThePen, ClientRectangle.Left+position
					, ClientRectangle.Bottom-kXAxisIndent-ticKY
					, ClientRectangle.Left+position
					,ClientRectangle.Bottom-kXAxisIndent+ticKY);

				
				value=value+XTickValue;						
				indexp++;			
			}  
			// Draw a line for X axis	
			g.DrawLine(ThePen, ClientRectangle.Left+kXAxisIndent,
				ClientRectangle.Bottom-kYAxisIndent,ClientRectangle.Right,
				ClientRectangle.Bottom-kYAxisIndent);

			p1.Dispose(); 
			aBrush.Dispose();
			p2.Dispose(); 

			tickFont.Dispose();	
		}

		private void DrawYAxis(Graphics g)
		{
			// Draw Yaxis
			// draw vertical line (Y-Axis of the graph)
			g.DrawLine(ThePen, ClientRectangle.Left+kYAxisIndent, ClientRectangle.Top,
				ClientRectangle.Left+kYAxisIndent,ClientRectangle.Bottom-kYAxisIndent);
			StringFormat aFormat=new StringFormat(StringFormatFlags.DirectionVertical);
			Pen p1 = new Pen(Color.Blue, 1);
			Pen p2 = new Pen(Color.DarkSlateGray, 1);
			SolidBrush aBrush=new SolidBrush(Color.SlateGray);	
			Font tickFont=new Font("Arial", 8);

			g.DrawString(this.LabelY, GraphFont, Brushes.Blue,
				new PointF(ClientRectangle.Left-2, ClientRectangle.Top+50), aFormat );  

			float value=YOrigin;
			int index=0;  
			for(float position=ClientRectangle.Height-kYAxisIndent; position>=-2; position=position-kScreenScale)
			{                   
				
				// Draw Yaxis
				int ticKY=3;

				if (index%5==0 )
				{
					g.DrawString(String.Format("{0,4:0.#}",value), tickFont, aBrush,
						ClientRectangle.Left+kYAxisIndent-tickFont.Height-12, position);
					ticKY=6;
				}  
				g.DrawLine(ThePen, ClientRectangle.Left+kYAxisIndent-ticKY
					, position
					, ClientRectangle.Left+kYAxisIndent+ticKY
					,position);

				
				value=value+YTickValue;						
				index++;			
			}  
			p1.Dispose(); 
			aBrush.Dispose(); 
			p2.Dispose();
			tickFont.Dispose();	
			aFormat.Dispose();
		}
		public Color LineColor
		{
			get { return this.ThePen.Color;	}
			set
			{
				
				ThePen.Dispose();
				ThePen=new Pen(value);
				Invalidate();
			}
		}

		/// <summary>
		/// num is 1-based and is ignored unless it lies between 1 and NumberOfPens; the new pen is
		/// always 2 pixels wide.
		/// </summary>
		public void SetPen(int num, Color aColor)
		{
			if ((num<1) || (num>NumberOfPens))
				return;
			m_Pens[num-1]=new Pen(aColor, 2);			
			
		}
		/// <summary>
		/// n is 0-based and is bounded only by the five pen slots; the series starts at the current
		/// point count, so call this before adding that series' points.
		/// </summary>
		public void AddPen(int n, Color aColor, float width)
		{
			if (n<m_Pens.Length)
			{
				m_NextGraphStart[n]=m_nNumberOfPoints;
				m_Pens[n ]=new Pen(aColor, width);
			}
		}
		private void InitializeComponent()
		{
			this.Name = "PlotControl";
			this.Size = new System.Drawing.Size(128, 120);
			this.SizeChanged += new System.EventHandler(this.PlotControl_SizeChanged);
		}
		

		private void PlotControl_SizeChanged(object sender, System.EventArgs e)
		{
			Invalidate();			
		}		
	}
}
