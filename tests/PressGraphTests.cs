using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The controls share one display, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiniScope.Tests
{
	public class PressGraphTests
	{
		/// <summary>
		/// Puts the control on a shown Form, left open for the test, runs setUp, then renders the
		/// control. Under Mono, DrawToBitmap puts the client area at the bitmap's origin.
		/// </summary>
		internal static System.Drawing.Bitmap Render(Control control, Action setUp)
		{
			Form form = new Form();
			form.ClientSize = control.Size;
			form.Controls.Add(control);
			form.Show();
			Application.DoEvents();
			setUp();
			System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(control.Width, control.Height);
			control.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, control.Width, control.Height));
			return bitmap;
		}


		/// <summary>
		/// Whether the color is at (x, y) or next to it.
		/// </summary>
		internal static bool Near(System.Drawing.Bitmap bitmap, int x, int y, System.Drawing.Color color)
		{
			return (from dx in Enumerable.Range(-1, 3) from dy in Enumerable.Range(-1, 3) select bitmap.GetPixel(x + dx, y + dy).ToArgb()).Contains(color.ToArgb());
		}


		private static int CountRow(System.Drawing.Bitmap bitmap, int y, System.Drawing.Color color)
		{
			return Enumerable.Range(0, bitmap.Width).Count(x => bitmap.GetPixel(x, y).ToArgb() == color.ToArgb());
		}


		private static int CountColumn(System.Drawing.Bitmap bitmap, int x, System.Drawing.Color color)
		{
			return Enumerable.Range(0, bitmap.Height).Count(y => bitmap.GetPixel(x, y).ToArgb() == color.ToArgb());
		}


		private static PressGraph NewGraph(string resources, int width, int height)
		{
			PressGraph graph = new PressGraph(new System.Resources.ResourceManager(resources, typeof(PressGraph).Assembly));
			graph.Size = new System.Drawing.Size(width, height);
			return graph;
		}


		[Fact]
		public void TraceSpansThePlotFromItsBottomToItsTop()
		{
			PressGraph graph = NewGraph("MiniScope.Strings", 200, 150);
			System.Drawing.Bitmap bitmap = Render(graph, () => graph.put_Pressure(new int[] { 0, 800, 0 }, 400));
			System.Drawing.Point[] blue = (from x in Enumerable.Range(0, bitmap.Width) from y in Enumerable.Range(0, bitmap.Height) where bitmap.GetPixel(x, y).ToArgb() == System.Drawing.Color.Blue.ToArgb() select new System.Drawing.Point(x, y)).ToArray();
			// Without a grid the plot's bottom is the time axis, the row that is most black.
			int axis = Enumerable.Range(0, bitmap.Height).OrderByDescending(y => CountRow(bitmap, y, System.Drawing.Color.Black)).First();
			System.Drawing.Point top = blue.OrderBy(p => p.Y).First();
			Assert.InRange(top.Y, 0, 2);
			Assert.InRange(top.X, bitmap.Width * 2 / 5, bitmap.Width * 3 / 5);
			Assert.InRange(blue.Max(p => p.Y), axis - 2, axis + 1);
		}


		[Fact]
		public void GridDrawsItsLinesAndFrame()
		{
			PressGraph graph = NewGraph("MiniScope.Strings", 400, 300);
			System.Drawing.Bitmap bitmap = Render(graph, () =>
			{
				graph.put_Pressure(new int[] { 0, 1000, 0 }, 2000);
				graph.Gridlines = true;
			});
			int[] rows = Enumerable.Range(0, bitmap.Height).Where(y => CountRow(bitmap, y, System.Drawing.Color.Black) > bitmap.Width / 2).ToArray();
			int[] columns = Enumerable.Range(0, bitmap.Width).Where(x => CountColumn(bitmap, x, System.Drawing.Color.Black) > bitmap.Height / 2).ToArray();
			Assert.Equal(2, rows.Length);
			Assert.Equal(2, columns.Length);
			// At pressure 240 the row crosses the lines each second, half second and 100 ms; those
			// at 0 s and 2 s lie under the frame.
			int row = rows[1] - (rows[1] - rows[0]) * 24 / 100;
			Assert.Equal(1, CountRow(bitmap, row, System.Drawing.Color.Gray));
			Assert.Equal(2, CountRow(bitmap, row, System.Drawing.Color.Silver));
			Assert.Equal(16, CountRow(bitmap, row, System.Drawing.Color.Gainsboro));
			// At 50 ms the column crosses the lines each 256, 128 and 32 pressure units up to 1000.
			int column = columns[0] + (columns[1] - columns[0]) / 40;
			Assert.Equal(3, CountColumn(bitmap, column, System.Drawing.Color.Gray));
			Assert.Equal(4, CountColumn(bitmap, column, System.Drawing.Color.Silver));
			Assert.Equal(24, CountColumn(bitmap, column, System.Drawing.Color.Gainsboro));
		}


		[Fact]
		public void PaintsWithoutTheLabelKeys()
		{
			PressGraph graph = NewGraph("MiniScope.PressGraph", 200, 150);
			System.Drawing.Bitmap bitmap = Render(graph, () => graph.put_Pressure(new int[] { 0, 800, 0 }, 400));
			Assert.Contains(Enumerable.Range(1, bitmap.Width - 2), x => Near(bitmap, x, 1, System.Drawing.Color.Blue));
		}
	}
}
