/*
 * Plots an array of pressure samples over time as a blue trace in a user control, with a rotated
 * pressure caption in a left strip and a time caption in a bottom strip. doLayout divides the
 * client area and derives the pixel scale and, when gridlines are on, the grid spacings. It runs
 * on load, on every client-size change, and whenever the samples or the Gridlines setting change;
 * the last two also repaint at once. OnPaint only reads the rectangles and scale left by the last
 * doLayout, so new data must be laid out before it is painted.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MiniScope
{
	public partial class PressGraph : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Label font size as a fraction of the control's font size, used when doLayout creates the
		/// grid's label font.
		/// </summary>
		private static float m_axisLabelScale = 0.75f;

		/// <summary>
		/// The array is kept by reference, not copied; null or empty means no trace is drawn and
		/// the bare axes are painted instead.
		/// </summary>
		private int[] m_pressure;
		/// <summary>
		/// Time spanned by all samples, in milliseconds; doLayout divides the plot width by it to
		/// get pixels per millisecond for the grid.
		/// </summary>
		private uint m_totalTimeMS;
		private string m_TimeStr;
		private string m_PressureStr;
		private Gridlines m_gridlines;
		/// <summary>
		/// Left strip, one font line wide, holding the rotated pressure caption.
		/// </summary>
		private System.Drawing.RectangleF m_areaPress;
		/// <summary>
		/// Bottom strip, one font line high, holding the time caption.
		/// </summary>
		private System.Drawing.RectangleF m_areaTime;
		/// <summary>
		/// Plot rectangle that the trace and the grid are drawn in.
		/// </summary>
		private System.Drawing.RectangleF m_area;
		/// <summary>
		/// Pixels per sample index (X) and per pressure unit (Y).
		/// </summary>
		private System.Drawing.PointF m_scale;
		private System.ComponentModel.Container components;


		public PressGraph(System.Resources.ResourceManager rmStrings)
		{
			// If construction throws, the finally block disposes the partly built control before
			// the exception carries on.
			bool constructed = false;
			try
			{
				InitializeComponent();
				// Set through the property, so a first layout is computed before any data arrives.
				Gridlines = false;
				m_TimeStr = rmStrings.GetString("AxisTime");
				m_PressureStr = rmStrings.GetString("AxisPressure");
				ResizeRedraw = true;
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


		/// <summary>
		/// Keeps the pressure samples and the time they span, then lays out and repaints the graph.
		/// </summary>
		public void put_Pressure(int[] pressure, uint totalTimeMS)
		{
			this.m_pressure = pressure;
			this.m_totalTimeMS = totalTimeMS;
			doLayout();
			Refresh();
		}


		/// <summary>
		/// Turning gridlines on always makes a new Gridlines object, so its label font starts unset
		/// and is rebuilt by the next layout.
		/// </summary>
		public bool Gridlines
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.m_gridlines != null;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				Gridlines gridlines;
				if (value)
				{
					gridlines = new Gridlines();
				}
				else
				{
					gridlines = null;
				}
				this.m_gridlines = gridlines;
				doLayout();
				Refresh();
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


		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PressGraph));
			SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			base.BackgroundImage = (System.Drawing.Image)resources.GetObject("$this.BackgroundImage");
			this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.Name = "PressGraph";
			this.Size = new System.Drawing.Size(146, 146);
			base.Load += new System.EventHandler(this.OnLoad);
			base.Paint+=new System.Windows.Forms.PaintEventHandler(this.OnPaint);
			ClientSizeChanged +=new EventHandler( this.OnSizeChange);
			ResumeLayout(false);
		}


		private void OnLoad(object sender, EventArgs e)
		{
			doLayout();
		}


		private void OnSizeChange(object sender, EventArgs e)
		{
			doLayout();
		}


		/// <summary>
		/// Splits the client area into the pressure label strip on the left, the time label strip
		/// at the bottom and the plot area, which leaves room for the grid's labels when the grid is
		/// on; then sets the scale and the grid's spacings from the samples.
		/// </summary>
		private void doLayout()
		{
			System.Drawing.Rectangle client = ClientRectangle;
			float line = this.Font.Height;
			m_areaPress = new System.Drawing.RectangleF(client.Left, client.Top, line, client.Height);
			m_areaTime = new System.Drawing.RectangleF(m_areaPress.Right, client.Bottom - line, client.Right - m_areaPress.Right, line);
			// One pixel short of the right edge, so that a line drawn at m_area.Right stays in view.
			m_area = System.Drawing.RectangleF.FromLTRB(m_areaPress.Right, client.Top, client.Right - 1f, m_areaTime.Top);

			// Starting at 1 keeps the vertical scale finite when there are no samples or all are
			// zero or negative; samples {0, 300, 1023} give 1023.
			int maxPressure = 1;
			if (m_pressure != null)
			{
				foreach (int pressure in m_pressure)
				{
					maxPressure = Math.Max(maxPressure, pressure);
				}
			}
			System.Drawing.Font labelFont = null;
			if (this.m_gridlines != null)
			{
				// Made once for each grid, not at every layout. The widest label is never longer
				// than the largest sample.
				labelFont = this.m_gridlines.Font ?? new System.Drawing.Font(this.Font.FontFamily, this.Font.Size * m_axisLabelScale);
				// The plot is moved right by the width of the largest sample's digits and up by
				// the label height, leaving room for the labels Gridlines draws outside its area.
				System.Drawing.Size label = TextRenderer.MeasureText(maxPressure.ToString(), labelFont);
				m_area = System.Drawing.RectangleF.FromLTRB(m_area.Left + label.Width, m_area.Top, m_area.Right, m_area.Bottom - label.Height);
			}

			m_scale = new System.Drawing.PointF();
			if (m_pressure != null && m_pressure.Length > 0)
			{
				// X spreads the samples so the first lands on the left edge and the last on the
				// right; Y maps maxPressure to the full height, e.g. 200 pixels over 1023 gives
				// about 0.196 pixels per unit.
				m_scale = new System.Drawing.PointF(m_area.Width / (m_pressure.Length - 1), m_area.Height / maxPressure);
			}
			if (this.m_gridlines != null)
			{
				float pixelsMS = m_area.Width / m_totalTimeMS;
				this.m_gridlines.Area = m_area;
				this.m_gridlines.Font = labelFont;
				// Major lines fall every 1000 ms and every 256 pressure units, medium every 500 ms
				// and 128, minor every 100 ms and 32; with UnitFactor (1, 256) the major labels
				// read 0, 1, 2 along time and 0, 256, 512 along pressure. In the example above a
				// major pressure step is about 50 pixels.
				this.m_gridlines.UnitMaj = new System.Drawing.SizeF(1000f * pixelsMS, 256f * m_scale.Y);
				this.m_gridlines.UnitMed = new System.Drawing.SizeF(500f * pixelsMS, 128f * m_scale.Y);
				this.m_gridlines.UnitMin = new System.Drawing.SizeF(100f * pixelsMS, 32f * m_scale.Y);
				this.m_gridlines.UnitFactor = new System.Drawing.Point(1, 256);
			}
		}


		private void OnPaint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			System.Drawing.Graphics graphics = e.Graphics;
			System.Drawing.SolidBrush textBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
			System.Drawing.StringFormat format = new System.Drawing.StringFormat();
			format.Alignment = System.Drawing.StringAlignment.Center;
			format.LineAlignment = System.Drawing.StringAlignment.Center;
			graphics.DrawString(m_TimeStr, this.Font, textBrush, m_areaTime, format);

			System.Drawing.Rectangle client = ClientRectangle;
			// Rotating by -90 degrees and then moving down by the client height turns the
			// rectangle below into the left strip, with the text running bottom to top.
			graphics.RotateTransform(-90f);
			graphics.TranslateTransform(0f, client.Height, System.Drawing.Drawing2D.MatrixOrder.Append);
			System.Drawing.RectangleF pressureLabel = new System.Drawing.RectangleF(client.Left, client.Top, client.Height, m_areaPress.Width);
			graphics.DrawString(m_PressureStr, this.Font, textBrush, pressureLabel, format);
			// Reset so that the grid and trace below are drawn unrotated.
			graphics.ResetTransform();
			textBrush.Dispose();
			format.Dispose();

			if (m_pressure != null && m_pressure.Length > 0)
			{
				if (this.m_gridlines != null)
				{
					// The grid goes first so the trace is painted over it.
					this.m_gridlines.Draw(graphics);
				}
				float startY = (float)((double)m_area.Bottom - (float)m_pressure[0] * (double)m_scale.Y);
				System.Drawing.PointF previous = new System.Drawing.PointF(m_area.X, startY);
				System.Drawing.Pen tracePen = new System.Drawing.Pen(System.Drawing.Color.Blue, 2f);
				for (int i = 1; i < m_pressure.Length; i++)
				{
					float y = (float)((double)m_area.Bottom - (float)m_pressure[i] * (double)m_scale.Y);
					float x = (float)(m_area.X + (double)m_scale.X * (double)(float)i);
					System.Drawing.PointF current = new System.Drawing.PointF(x, y);
					graphics.DrawLine(tracePen, previous, current);
					previous = current;
				}
				// Closes the trace by dropping from the last sample to the bottom-right corner of
				// the plot.
				graphics.DrawLine(tracePen, previous.X, previous.Y, m_area.Right, m_area.Bottom);
				tracePen.Dispose();
				// With a grid, its frame already outlines the plot, so the plain axes are skipped;
				// they are drawn when there is no grid or no data.
				if (this.m_gridlines != null)
				{
					return;
				}
			}

			System.Drawing.Pen axisPen = new System.Drawing.Pen(System.Drawing.Color.Black, 1f);
			graphics.DrawLine(axisPen, m_area.Left, m_area.Top, m_area.Left, m_area.Bottom);
			graphics.DrawLine(axisPen, m_area.Left, m_area.Bottom, m_area.Right, m_area.Bottom);
			axisPen.Dispose();
		}


	}
}
