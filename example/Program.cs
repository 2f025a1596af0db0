/*
 * Runs the back end from the caller's side. It builds and compares two wide strings, orders two
 * sorting elements both ways, and takes a realtime client through a chain-status event, a session
 * check and a RIC list forward. It then adds a callback to the process exit list. The string and
 * list blocks come from Module1.@new and are filled by the module's construct functions, so every
 * offset written by hand here must match the layout Module1 reads.
 */
using System;
using CyvaVio.Data.DataStreaming;

// Uses the back end as a caller would and prints what came back.
internal static unsafe class Program {
	private static void OnProcessExit() {
		Console.WriteLine("exit callback: the process ends");
	}

	private static void Main() {
		// 28 bytes hold one string: the 16-byte buffer at offset 0, the length at 16 and the
		// capacity at 20.
		std.WideString* first = (std.WideString*)Module1.@new(28u);
		std.WideString* second = (std.WideString*)Module1.@new(28u);
		// Building from a buffer that holds only the terminator gives empty strings, which
		// StringToStlWString then fills.
		char empty = '\0';
		Module1.WideStringConstruct(first, &empty);
		Module1.WideStringConstruct(second, &empty);
		Module1.StringToStlWString("realtime market data", first);
		Module1.StringToStlWString("abc", second);
		// 20 chars pass the 7 that fit inline, so first moves to the heap while second stays
		// inline; 'r' against 'a' gives a positive order, so less is false.
		Console.WriteLine($"WideStrings of 20 and 3 chars: compare = {Module1.WideStringCompare(first, second)}, less = {Module1.WideStringLess(first, second)}");

		var low = (SortAndFilter.SortingElement*)Module1.@new(28u);
		var high = (SortAndFilter.SortingElement*)Module1.@new(28u);
		fixed (char* lowKey = "EUR=", highKey = "JPY=") {
			// SortsBefore reads a SortingElement as a WideString, so its key is built in place
			// with the string constructor.
			Module1.WideStringConstruct((std.WideString*)low, lowKey);
			Module1.WideStringConstruct((std.WideString*)high, highKey);
		}
		Console.WriteLine($"EUR= before JPY=: ascending {Module1.SortAscending(low, high)}, descending {Module1.SortDescending(low, high)}");

		RealtimeClient client;
		Module1.RealtimeClientConstruct(&client, "quote page", 7u);
		// Offset 32 is the chain-status handler root that RealtimeClientConstruct created;
		// RaiseChainStatus reaches the lambda only once this root holds it.
		Module1.ChainStatusHandlerRootSet((GcRootChainStatusHandler*)((nint)(&client) + 32), (sender, e) =>
			Console.WriteLine($"chain status from '{sender}': chain {e.IsChain}, position {e.Position}, status {(int)e.Status}"));
		Module1.RaiseChainStatus(&client, true, 3, 2);
		// Only the count at offset 8 of this 12-byte accessor is set, which is the field the RIC
		// list helpers read.
		var rics = (DSStringListAccessor*)Module1.@new(12u);
		*(int*)((nint)rics + 8) = 3;
		Console.WriteLine($"has session: {Module1.HasSession(&client)}");
		Module1.ForwardRicList(&client, (IDSStringListAccessor*)rics);
		Module1.RealtimeClientDestruct(&client);

		// _atexit_helper updates the process list through the addresses of its size, end and
		// begin, so those statics are pinned for the call.
		fixed (uint* size = &Module1.__exit_list_size)
		fixed (void*** end = &Module1.__onexitend_m, begin = &Module1.__onexitbegin_m) {
			Console.WriteLine($"exit callback registered: {Module1._atexit_helper(&OnProcessExit, size, end, begin)}");
		}
	}
}
