using System;

	public class DownloadProgressChangedEventArgs : EventArgs
	{
		/// <summary>
		/// The percentage reported along with the data received so far.
		/// </summary>
		public double Percentage { get; set; }
		public byte[] DataArray { get; set; }
	}
