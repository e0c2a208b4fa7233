using System;
using System.Drawing;
using System.Windows.Forms;


namespace MiniScope
{
	/// <summary>
	/// Holds the geometry of a grid: the area it covers plus major, medium and minor spacing and a
	/// unit factor. Only data is kept here.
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
			System.Drawing.Point unitFactor = default(System.Drawing.Point);
			System.Drawing.SizeF unitMin = default(System.Drawing.SizeF);
			System.Drawing.SizeF unitMed = default(System.Drawing.SizeF);
			System.Drawing.SizeF unitMaj = default(System.Drawing.SizeF);
			System.Drawing.RectangleF area = default(System.Drawing.RectangleF);
			m_area = area;
			m_unitMaj = unitMaj;
			m_unitMed = unitMed;
			m_unitMin = unitMin;
			m_unitFactor = unitFactor;
		}
	}


}
