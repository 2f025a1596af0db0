/*
 * Defines the event delegate types of the streaming data API; five share the standard sender and
 * EventArgs signature, while chain status events carry a ChainStatusEventArgs.
 */
using System;

namespace CyvaVio.Data.DataStreaming {
public delegate void UpdateEventHandler(object sender, EventArgs e);
public delegate void MultiUpdateEventHandler(object sender, EventArgs e);
public delegate void MultiChangeEventHandler(object sender, EventArgs e);
public delegate void StatusEventHandler(object sender, EventArgs e);
public delegate void GenericMessageErrorEventHandler(object sender, EventArgs e);
public delegate void ChainStatusEventHandler(object sender, ChainStatusEventArgs e);
public enum ChainStatus {
}
/// <summary>
/// All three values are fixed in the constructor and exposed only through get-only properties, so
/// an instance never changes.
/// </summary>
public class ChainStatusEventArgs : EventArgs {
	public ChainStatusEventArgs(bool isChain, int position, ChainStatus status) {
		IsChain = isChain;
		Position = position;
		Status = status;
	}
	public bool IsChain { get; }
	public int Position { get; }
	public ChainStatus Status { get; }
}
}
