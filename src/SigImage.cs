/*
 * Draws a signature held in a native SigObj, a count of points with X, Y and pressure, inside a
 * bordered user control, optionally over a millimetre grid. OnLoad records the screen DPI and a
 * border of twice the font's text height; OutputRect, EffectiveScaleF and OnPaint all rely on
 * these, which stay zero until load. Points go from 0.01 mm units to pixels through DPI / 2540
 * times the effective scale, which is the fixed Scale percentage or, when Scale is 0, a
 * fit-to-window factor. Setting the signature, Scale or Gridlines repaints at once.
 */
using Native;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MiniScope
{
	public partial class SigImage : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Read through on every paint, so the memory it points to must stay valid while it is set.
		/// </summary>
		private unsafe SigObj* m_pSigObj;
		/// <summary>
		/// Percent; 0 means fit the signature into the output rectangle.
		/// </summary>
		private int m_Scale;
		private bool m_Gridlines;
		private float m_DpiX;
		private float m_DpiY;
		/// <summary>
		/// Border in pixels that OutputRect takes off every side of the client area.
		/// </summary>
		private float m_DefBorder;
		private System.ComponentModel.Container components;


		public SigImage()
		{
			bool constructed = false;
			try
			{
				this.InitializeComponent();
				base.ResizeRedraw = true;
				this.Gridlines = false;
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					base.Dispose(true);
				}
			}
		}


		public unsafe void put_SigObj(SigObj* pSigObj)
		{
			this.m_pSigObj = pSigObj;
			this.Refresh();
		}

		public int Scale
		{
			get
			{
				return this.m_Scale;
			}
			set
			{
				// Negative values are rejected; 0 is allowed and selects fitting.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException();
				}
				this.m_Scale = value;
				this.Refresh();
			}
		}


		public int EffectiveScale
		{
			get
			{
				int scale = this.m_Scale;
				if (scale == 0)
				{
					// Reports the fitted factor as a rounded percentage: 0.736 gives 73.6 + 0.5 =
					// 74.1, truncated to 74.
					return (int)(this.EffectiveScaleF * 100d + 0.5);
				}
				return scale;
			}
		}


		/// <summary>
		/// The factor the drawing uses: Scale / 100 when Scale is set; when Scale is 0, the largest
		/// factor at which the signature's extent fits into OutputRect(), 1 being its real size;
		/// 1 while no signature is set.
		/// </summary>
		private unsafe float EffectiveScaleF
		{
			get
			{
				if (this.m_Scale != 0)
				{
					return this.m_Scale / 100f;
				}
				if (this.m_pSigObj == null)
				{
					return 1f;
				}
				System.Drawing.RectangleF extent = this.SigExtent();
				System.Drawing.Rectangle output = this.OutputRect();
				// DPI / 2540 is pixels per 0.01 mm, so the divisor is the extent in pixels at real
				// size; 5080 units wide at 96 DPI is 192 pixels, and a 96-pixel output gives 0.5.
				// Taking the smaller axis keeps the whole signature inside.
				float fitX = output.Width / (extent.Width * this.m_DpiX / 2540f);
				float fitY = output.Height / (extent.Height * this.m_DpiY / 2540f);
				return Math.Min(fitX, fitY);
			}
		}


		/// <summary>
		/// The bounding box of the signature's points, in 0.01 mm.
		/// </summary>
		private unsafe System.Drawing.RectangleF SigExtent()
		{
			SigPoint* points = this.m_pSigObj->Points;
			// Starting at the extreme int values lets the first point set every bound.
			int left = int.MaxValue;
			int top = int.MaxValue;
			int right = int.MinValue;
			int bottom = int.MinValue;
			for (int i = 0; i < this.m_pSigObj->Count; i++)
			{
				left = Math.Min(left, points[i].X);
				top = Math.Min(top, points[i].Y);
				right = Math.Max(right, points[i].X);
				bottom = Math.Max(bottom, points[i].Y);
			}
			return System.Drawing.RectangleF.FromLTRB(left, top, right, bottom);
		}


		public bool Gridlines
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.m_Gridlines;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.m_Gridlines = value;
				this.Refresh();
			}
		}


		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.DisposeComponents();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}


		private void DisposeComponents()
		{
			if (this.components != null)
			{
				this.components.Dispose();
			}
		}


		private  void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SigImage));
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			base.BackgroundImage = (System.Drawing.Image)resources.GetObject("$this.BackgroundImage");
			this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.Name = "SigImage";
			this.Size = new System.Drawing.Size(146, 146);
			base.Load +=new EventHandler( this.OnLoad);
			this.Paint+=new PaintEventHandler( this.OnPaint);
			this.ResumeLayout(false);
		}


		private void OnLoad(object sender, EventArgs e)
		{
			using (System.Drawing.Graphics graphics = this.CreateGraphics())
			{
				this.m_DpiX = graphics.DpiX;
				this.m_DpiY = graphics.DpiY;
				System.Drawing.Font font = this.Font;
				// The border leaves space around the output rectangle, where the grid writes its
				// labels under and left of it.
				System.Drawing.SizeF textSize = graphics.MeasureString("X", font);
				this.m_DefBorder = textSize.Height * 2f;
			}
		}

		/// <summary>
		/// Draws the millimetre grid when Gridlines is on, then the signature's strokes: each
		/// pen-down point joined to the one before it, a point with pressure 0 breaking the stroke.
		/// </summary>
		private unsafe void OnPaint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			System.Drawing.Graphics graphics = e.Graphics;
			System.Drawing.Rectangle output = this.OutputRect();
			float scale = this.EffectiveScaleF;
			if (this.m_Gridlines)
			{
				// Pixels a millimetre at the effective scale.
				float mmX = this.m_DpiX / 25.4f * scale;
				float mmY = this.m_DpiY / 25.4f * scale;
				Gridlines gridlines = new Gridlines(output, new System.Drawing.SizeF(10f * mmX, 10f * mmY), new System.Drawing.SizeF(5f * mmX, 5f * mmY), new System.Drawing.SizeF(mmX, mmY), new System.Drawing.Point(10, 10));
				gridlines.Font = this.Font;
				gridlines.Draw(graphics);
			}
			if (this.m_pSigObj == null)
			{
				return;
			}
			System.Drawing.RectangleF extent = this.SigExtent();
			float factorX = this.m_DpiX / 2540f * scale;
			float factorY = this.m_DpiY / 2540f * scale;
			SigPoint* points = this.m_pSigObj->Points;
			using (System.Drawing.Pen inkPen = new System.Drawing.Pen(System.Drawing.Color.Black, 2f))
			{
				System.Drawing.PointF previous = new System.Drawing.PointF();
				for (int i = 0; i < this.m_pSigObj->Count; i++)
				{
					// Shifts the signature so its extent's top-left corner lands on the output
					// rectangle's top-left corner, then scales by pixels per 0.01 mm.
					System.Drawing.PointF current = new System.Drawing.PointF(output.Left + (points[i].X - extent.Left) * factorX, output.Top + (points[i].Y - extent.Top) * factorY);
					// A segment is drawn only when both its ends have nonzero pressure, so pen-up
					// points leave gaps; previous is still updated at every point.
					if (i > 0 && points[i - 1].Pressure != 0 && points[i].Pressure != 0)
					{
						graphics.DrawLine(inkPen, previous, current);
					}
					previous = current;
				}
			}
		}


		private System.Drawing.Rectangle OutputRect()
		{
			int border;
			System.Drawing.Rectangle rect = this.ClientRectangle;
			// A negative Inflate shrinks each side by the border, truncated to whole pixels; a
			// border of 30 turns a 146-pixel client width into 86 pixels starting at 30.
			border = -(int)m_DefBorder;
			rect.Inflate(border, border);
			return rect;
		}


	}
}
