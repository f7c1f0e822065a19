using System;

public class ProgressCompletedEventArgs : EventArgs
{
	/// <summary>
	/// Carries the downloaded bytes; Error and Cancelled describe how the transfer ended.
	/// </summary>
	public byte [] Result { get; set; }
	public bool Cancelled { get; set; }
	public Exception Error { get; set; }
	public object UserState { get; set; }
}
