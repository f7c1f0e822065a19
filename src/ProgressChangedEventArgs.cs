using System;

public class ProgressChangedEventArgs : EventArgs
{
	public ProgressChangedEventArgs ()
	{
	}

	/// <summary>
	/// totalBytesToReceived fills TotalBytesToReceive; the parameter name and the property name
	/// differ.
	/// </summary>
	public ProgressChangedEventArgs (long bytesReceived, long bytesSent, 
		long totalBytesToReceived, long totalBytesToSend, int progressPercentage, 
		object userState)
	{
		BytesReceived = bytesReceived;
		BytesSent = bytesSent;
		TotalBytesToReceive = totalBytesToReceived;
		TotalBytesToSend = totalBytesToSend;
		// The percentage is stored as given and is not recomputed from the byte counts.
		ProgressPercentage = progressPercentage;
		UserState = userState;
	}

	public long BytesReceived { get; set; }
	public long BytesSent { get; set; }
	public long TotalBytesToReceive { get; set; }
	public long TotalBytesToSend { get; set; }
	public int ProgressPercentage { get; set; }
	public object UserState { get; set; }
}
