using System;

	public class DownloadProgressCompletedEventArgs : EventArgs
	{
		/// <summary>
		/// The complete payload together with the content type the server reported.
		/// </summary>
		public byte[] DataArray { get; set; }
		public string ContentType { get; set; }
	}
