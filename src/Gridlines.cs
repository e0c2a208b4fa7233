using System;
using System.Drawing;
using System.Windows.Forms;


namespace MiniScope
{
	/// <summary>
	/// Holds the geometry of a grid: the area it covers plus major, medium and minor spacing and a
	/// unit factor, and draws that grid.
	/// </summary>
	public class Gridlines
	{
		/// <summary>
		/// Fields are typed as ValueType, so each read boxes a struct and callers must cast back to
		/// RectangleF, SizeF or Point to use it.
		/// </summary>
		private System.ValueType m_area;
		private System.ValueType m_unitMaj;
		private System.ValueType m_unitMed;
		private System.ValueType m_unitMin;
		private System.ValueType m_unitFactor;
		private System.Drawing.Font m_font;


		public System.ValueType Area
		{
			get
			{
				return this.m_area;
			}
			set
			{
				m_area = value;
			}
		}


		public System.ValueType UnitMaj
		{
			get
			{
				return this.m_unitMaj;
			}
			set
			{
				m_unitMaj = value;
			}
		}


		public System.ValueType UnitMed
		{
			get
			{
				return this.m_unitMed;
			}
			set
			{
				m_unitMed = value;
			}
		}


		public System.ValueType UnitMin
		{
			get
			{
				return this.m_unitMin;
			}
			set
			{
				this.m_unitMin = value;
			}
		}


		public System.ValueType UnitFactor
		{
			get
			{
				return this.m_unitFactor;
			}
			set
			{
				this.m_unitFactor = value;
			}
		}


		public System.Drawing.Font Font
		{
			get
			{
				return this.m_font;
			}
			set
			{
				this.m_font = value;
			}
		}


		/// <summary>
		/// The area is a RectangleF, the three spacings are SizeF and the unit factor is a Point,
		/// matching the casts callers need.
		/// </summary>
		public Gridlines(System.Drawing.RectangleF area, System.Drawing.SizeF unitMaj, System.Drawing.SizeF unitMed, System.Drawing.SizeF unitMin, System.Drawing.Point unitFactor)
		{
			this.m_area = area;
			m_unitMaj = unitMaj;
			m_unitMed = unitMed;
			this.m_unitMin = unitMin;
			m_unitFactor = unitFactor;
		}


		/// <summary>
		/// Every field starts as a boxed default struct rather than null, so casting a property
		/// back to its struct type never meets null.
		/// </summary>
		public Gridlines()
		{
			m_area = default(System.Drawing.RectangleF);
			m_unitMaj = default(System.Drawing.SizeF);
			m_unitMed = default(System.Drawing.SizeF);
			m_unitMin = default(System.Drawing.SizeF);
			m_unitFactor = default(System.Drawing.Point);
		}


		/// <summary>
		/// Draws the grid across Area: lines at every multiple of UnitMin, UnitMed and UnitMaj,
		/// counted from Area's left and bottom edges, a frame around Area and, when Font is set,
		/// each major line's count times UnitFactor outside Area, under it for X and left of it
		/// for Y.
		/// </summary>
		public void Draw(System.Drawing.Graphics graphics)
		{
			System.Drawing.RectangleF area = (System.Drawing.RectangleF)this.m_area;
			System.Drawing.Point unitFactor = (System.Drawing.Point)this.m_unitFactor;
			this.DrawLines(graphics, area, (System.Drawing.SizeF)this.m_unitMin, System.Drawing.Color.Gainsboro, null, unitFactor);
			this.DrawLines(graphics, area, (System.Drawing.SizeF)this.m_unitMed, System.Drawing.Color.Silver, null, unitFactor);
			this.DrawLines(graphics, area, (System.Drawing.SizeF)this.m_unitMaj, System.Drawing.Color.Gray, this.m_font, unitFactor);
			using (System.Drawing.Pen framePen = new System.Drawing.Pen(System.Drawing.Color.Black, 1f))
			{
				graphics.DrawRectangle(framePen, area.X, area.Y, area.Width, area.Height);
			}
		}


		/// <summary>
		/// A zero spacing draws no lines of its kind; labels are written only when a font is given.
		/// </summary>
		private void DrawLines(System.Drawing.Graphics graphics, System.Drawing.RectangleF area, System.Drawing.SizeF unit, System.Drawing.Color color, System.Drawing.Font font, System.Drawing.Point unitFactor)
		{
			using (System.Drawing.StringFormat format = new System.Drawing.StringFormat())
			using (System.Drawing.Pen pen = new System.Drawing.Pen(color, 1f))
			{
				format.Alignment = System.Drawing.StringAlignment.Center;
				for (int i = 0; unit.Width > 0f && i * unit.Width <= area.Width; i++)
				{
					float x = area.Left + i * unit.Width;
					graphics.DrawLine(pen, x, area.Top, x, area.Bottom);
					if (font != null)
					{
						graphics.DrawString((i * unitFactor.X).ToString(), font, System.Drawing.Brushes.Black, x, area.Bottom, format);
					}
				}
				format.Alignment = System.Drawing.StringAlignment.Far;
				format.LineAlignment = System.Drawing.StringAlignment.Center;
				for (int i = 0; unit.Height > 0f && i * unit.Height <= area.Height; i++)
				{
					float y = area.Bottom - i * unit.Height;
					graphics.DrawLine(pen, area.Left, y, area.Right, y);
					if (font != null)
					{
						graphics.DrawString((i * unitFactor.Y).ToString(), font, System.Drawing.Brushes.Black, area.Left, y, format);
					}
				}
			}
		}
	}


}
