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
		/// Raw pointer to a signature object held outside this control. The control never frees it,
		/// so the caller must keep it alive while it is set.
		/// </summary>
		private unsafe SigObj* m_pSigObj;
		private int m_Scale;
		private bool m_Gridlines;
		private float m_DpiX;
		private float m_DpiY;
		private float m_DefBorder;
		private System.ComponentModel.Container components;


		public SigImage()
		{
			// If any setup step throws, the finally block disposes the half-built control so its
			// window handle is not leaked.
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


		/// <summary>
		/// Repaints at once so the newly set signature shows without waiting for another
		/// invalidation.
		/// </summary>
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
				// Zero is allowed and means automatic scaling; only negative values are rejected.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException();
				}
				this.m_Scale = value;
				this.Refresh();
			}
		}


		/// <summary>
		/// When Scale is 0, the automatic factor is turned into a rounded percentage, e.g. 0.834 *
		/// 100 + 0.5 = 83.9, giving 83.
		/// </summary>
		public int EffectiveScale
		{
			get
			{
				int scale = this.m_Scale;
				if (scale == 0)
				{
					return (int)(this.EffectiveScaleF * 100d + 0.5);
				}
				return scale;
			}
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


		/// <summary>
		/// With disposing true, the base control is disposed even if disposing the components
		/// throws.
		/// </summary>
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
			System.ComponentModel.Container container;
			container = this.components;
			if (container != null)
			{
				container.Dispose();
			}
		}


		private  void InitializeComponent()
		{
			System.Drawing.Size size;
			System.Drawing.Color backColor;
			System.Drawing.SizeF autoScale;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SigImage));
			this.SuspendLayout();
			autoScale = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleDimensions = autoScale;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			backColor = System.Drawing.SystemColors.Window;
			this.BackColor = backColor;
			base.BackgroundImage = (System.Drawing.Image)resources.GetObject("$this.BackgroundImage");
			this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.Name = "SigImage";
			size = new System.Drawing.Size(146, 146);
			this.Size = size;
			base.Load +=new EventHandler( this.OnLoad);
			this.Paint+=new PaintEventHandler( this.OnPaint);
			this.ResumeLayout(false);
		}


		/// <summary>
		/// DPI and the default border are measured once at load, so later font or display changes
		/// are not picked up.
		/// </summary>
		private void OnLoad(object sender, EventArgs e)
		{
			using (System.Drawing.Graphics graphics = this.CreateGraphics())
			{
				this.m_DpiX = graphics.DpiX;
				this.m_DpiY = graphics.DpiY;
				System.Drawing.Font font = this.Font;
				System.Drawing.SizeF textSize = graphics.MeasureString("X", font);
				// The margin is two text lines high, leaving room for labels outside the drawing
				// area.
				this.m_DefBorder = textSize.Height * 2f;
			}
		}

		private System.Drawing.Rectangle OutputRect()
		{
			int border;
			System.Drawing.Rectangle rect = this.ClientRectangle;
			// A negative inflate shrinks the client rectangle by the border on every side. If the
			// border is at least half the client size, the width or height ends up zero or
			// negative.
			border = -(int)(double)m_DefBorder;
			rect.Inflate(border, border);
			return rect;
		}


	}
}
