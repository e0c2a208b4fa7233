// Stand-in for the signature object of the outside capture library, which these machines don't
// have: only what MiniScope and its example use. It is not the library's own code.

namespace Native
{
	/// <summary>
	/// One pen point: X and Y in 0.01 mm, and the pressure, 0 for pen up.
	/// </summary>
	public struct SigPoint
	{
		public int X;
		public int Y;
		public int Pressure;
	}


	/// <summary>
	/// A captured signature: the number of pen points and a pointer to them in unmanaged memory.
	/// </summary>
	public unsafe struct SigObj
	{
		public int Count;
		public SigPoint* Points;
	}
}
