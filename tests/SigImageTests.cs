/*
 * Tests SigImage by building a small signature in unmanaged memory, rendering the control with
 * PressGraphTests.Render and checking pixels against the output rectangle and pixel size that
 * Output recomputes. Each test applies the signature, scale or grid inside the setUp callback,
 * after the form is shown.
 */
using Native;
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace MiniScope.Tests
{
	public unsafe class SigImageTests
	{
		/// <summary>
		/// Two strokes 20 mm long, 10 mm apart, with a pen-up point between them.
		/// </summary>
		private static SigObj* TwoStrokes()
		{
			// Triples of x, y and pressure: a stroke from (0,0) to (2000,0), a pen-up point at
			// (1000,500), then a stroke from (0,1000) to (2000,1000). The points span 20 by 10 mm.
			int[] values = { 0, 0, 500, 2000, 0, 500, 1000, 500, 0, 0, 1000, 500, 2000, 1000, 500 };
			SigObj* pSigObj = (SigObj*)Marshal.AllocHGlobal(sizeof(SigObj));
			pSigObj->Count = values.Length / 3;
			pSigObj->Points = (SigPoint*)Marshal.AllocHGlobal(sizeof(SigPoint) * pSigObj->Count);
			for (int i = 0; i < pSigObj->Count; i++)
			{
				pSigObj->Points[i].X = values[3 * i];
				pSigObj->Points[i].Y = values[3 * i + 1];
				pSigObj->Points[i].Pressure = values[3 * i + 2];
			}
			return pSigObj;
		}


		/// <summary>
		/// OutputRect() with the border that OnLoad measures, and the pixels a millimetre.
		/// </summary>
		private static System.Drawing.Rectangle Output(SigImage image, out float mm)
		{
			using (System.Drawing.Graphics graphics = image.CreateGraphics())
			{
				// The border is negative, so Inflate shrinks the client rectangle by two text
				// heights on each side.
				int border = -(int)(graphics.MeasureString("X", image.Font).Height * 2f);
				System.Drawing.Rectangle output = image.ClientRectangle;
				output.Inflate(border, border);
				// Horizontal DPI over 25.4 gives pixels per millimetre; 96 DPI gives about 3.78.
				mm = graphics.DpiX / 25.4f;
				return output;
			}
		}


		private static bool Ink(System.Drawing.Bitmap bitmap, int x, int y)
		{
			return PressGraphTests.Near(bitmap, x, y, System.Drawing.Color.Black);
		}


		[Fact]
		public void FitsTheSignatureIntoTheOutputRect()
		{
			SigImage image = new SigImage();
			image.Size = new System.Drawing.Size(300, 200);
			SigObj* pSigObj = TwoStrokes();
			System.Drawing.Bitmap bitmap = PressGraphTests.Render(image, () => image.put_SigObj(pSigObj));
			float mm;
			System.Drawing.Rectangle output = Output(image, out mm);
			// The strokes' length, not their distance, limits the fit.
			float fit = output.Width / (20f * mm) * 100f;
			Assert.InRange(image.EffectiveScale, fit - 1f, fit + 1f);
			int gap = (int)(10f * mm * image.EffectiveScale / 100f);
			for (int x = output.Left; x < output.Right; x++)
			{
				Assert.True(Ink(bitmap, x, output.Top));
				Assert.True(Ink(bitmap, x, output.Top + gap));
				// Midway between the strokes stays blank, so the pen-up point breaks the line
				// rather than joining the strokes through it.
				Assert.False(Ink(bitmap, x, output.Top + gap / 2));
			}
			// Just past the output rectangle's right edge, the stroke has ended.
			Assert.False(Ink(bitmap, output.Right + 2, output.Top));
		}


		[Fact]
		public void DrawsAtTheScaleSet()
		{
			SigImage image = new SigImage();
			image.Size = new System.Drawing.Size(300, 200);
			SigObj* pSigObj = TwoStrokes();
			System.Drawing.Bitmap bitmap = PressGraphTests.Render(image, () =>
			{
				image.put_SigObj(pSigObj);
				image.Scale = 50;
			});
			float mm;
			System.Drawing.Rectangle output = Output(image, out mm);
			Assert.Equal(50, image.EffectiveScale);
			// At 50% the 20 mm stroke draws 10 mm long, and the 10 mm gap shrinks to 5 mm.
			int length = (int)(10f * mm);
			int gap = (int)(5f * mm);
			Assert.True(Ink(bitmap, output.Left + length - 2, output.Top + gap));
			Assert.False(Ink(bitmap, output.Left + length + 3, output.Top + gap));
			// A rejected negative scale leaves the earlier value in place.
			Assert.Throws<ArgumentOutOfRangeException>(() => image.Scale = -1);
			Assert.Equal(50, image.Scale);
		}


		[Fact]
		public void GridLinesStandAMillimetreApart()
		{
			SigImage image = new SigImage();
			image.Size = new System.Drawing.Size(300, 200);
			System.Drawing.Bitmap bitmap = PressGraphTests.Render(image, () =>
			{
				image.Scale = 200;
				image.Gridlines = true;
			});
			float mm;
			System.Drawing.Rectangle output = Output(image, out mm);
			// A row between two horizontal lines crosses the vertical ones, counted from the left.
			int y = output.Bottom - (int)(5f * mm);
			// At 200% each 1 mm grid step shows as 2 mm, so line i lies i times 2 mm from the
			// left. The fifth line is Silver and the tenth is Gray.
			for (int i = 1; i <= 10; i++)
			{
				int x = output.Left + (int)(i * 2f * mm);
				System.Drawing.Color line = i == 10 ? System.Drawing.Color.Gray : i == 5 ? System.Drawing.Color.Silver : System.Drawing.Color.Gainsboro;
				Assert.True(PressGraphTests.Near(bitmap, x, y, line));
				// Half a step right of each line, the pixel is white background.
				Assert.True(PressGraphTests.Near(bitmap, x + (int)mm, y, System.Drawing.Color.White));
				Assert.False(PressGraphTests.Near(bitmap, x + (int)mm, y, line));
			}
		}
	}
}
