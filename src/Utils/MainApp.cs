using System;

namespace CalroVex.Utils
{
	public static class MainApp
	{
		/// <summary>
		/// The running application; the host program sets it at start-up.
		/// </summary>
		public static object App { get; set; }
	}

	public class ProgressChangeEventArgs : EventArgs
	{
	}
}
