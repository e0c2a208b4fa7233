using Native;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MiniScope.Example
{
	/// <summary>
	/// Shows a signature file, one pen point a line: "x y pressure time", x and y in 0.01 mm,
	/// pressure 0 for pen up, time in ms; the signature in a SigImage beside its pressure in a
	/// PressGraph.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static unsafe void Main(string[] args)
		{
			string[] lines = File.ReadAllLines(args[0]);
			// The control never frees the signature, so it stays in unmanaged memory for the
			// program's life.
			SigObj* pSigObj = (SigObj*)Marshal.AllocHGlobal(sizeof(SigObj));
			pSigObj->Count = lines.Length;
			pSigObj->Points = (SigPoint*)Marshal.AllocHGlobal(sizeof(SigPoint) * lines.Length);
			int[] pressure = new int[lines.Length];
			uint[] time = new uint[lines.Length];
			for (int i = 0; i < lines.Length; i++)
			{
				string[] fields = lines[i].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				pSigObj->Points[i].X = int.Parse(fields[0]);
				pSigObj->Points[i].Y = int.Parse(fields[1]);
				pressure[i] = int.Parse(fields[2]);
				pSigObj->Points[i].Pressure = pressure[i];
				time[i] = uint.Parse(fields[3]);
			}

			Form form = new Form();
			form.ClientSize = new System.Drawing.Size(800, 320);
			SigImage sigImage = new SigImage();
			sigImage.SetBounds(0, 0, 400, 320);
			PressGraph pressGraph = new PressGraph(new System.Resources.ResourceManager("MiniScope.Strings", typeof(PressGraph).Assembly));
			pressGraph.SetBounds(400, 0, 400, 320);
			form.Controls.Add(sigImage);
			form.Controls.Add(pressGraph);
			sigImage.put_SigObj(pSigObj);
			pressGraph.put_Pressure(pressure, time[lines.Length - 1] - time[0]);
			sigImage.Gridlines = true;
			pressGraph.Gridlines = true;
			// SigImage measures its DPI when it loads, so the fitted scale is known once the
			// window is shown.
			form.Shown += delegate
			{
				form.Text = "MiniScope " + sigImage.EffectiveScale + "%";
			};
			Application.Run(form);
		}
	}
}
