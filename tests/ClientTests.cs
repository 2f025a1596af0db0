/*
 * Drives the realtime client and its helpers from the caller's side. It covers GC roots for the
 * event handlers, owner and string, raising chain status, and forwarding a RIC list, checked by
 * capturing what native code prints. It also covers copying field lists and comparing error
 * conditions and codes. Memory is reached through the offsets Module1 uses, such as the handler
 * root at 32 and the field list at 64 of a RealtimeClient.
 */
using System;
using System.Runtime.InteropServices;
using CyvaVio.Data.DataStreaming;
using Xunit;

public unsafe class ClientTests {
	/// <summary>
	/// These file-descriptor calls come from libc, so the output capture needs a platform that has
	/// it.
	/// </summary>
	[DllImport("libc")] static extern int dup(int fd);
	[DllImport("libc")] static extern int dup2(int fd, int fd2);
	[DllImport("libc")] static extern int pipe(int* fds);
	[DllImport("libc")] static extern nint read(int fd, byte* buffer, nint count);
	[DllImport("libc")] static extern int close(int fd);

	// What the native stand-ins print on standard output while a call runs.
	static string NativeOutput(delegate*<RealtimeClient*, IDSStringListAccessor*, void> call, RealtimeClient* client, IDSStringListAccessor* rics) {
		// Points descriptor 1 at a pipe for the call: stdout is saved by dup, the write end
		// replaces it, and the write end's own descriptor is closed so that only fd 1 holds it.
		int* fds = stackalloc int[2];
		pipe(fds);
		int saved = dup(1);
		dup2(fds[1], 1);
		close(fds[1]);
		call(client, rics);
		// Restoring stdout closes the last write end. The read below then gets the written bytes
		// followed by end of file instead of blocking, and no output comes back as an empty
		// string.
		dup2(saved, 1);
		close(saved);
		byte* buffer = stackalloc byte[256];
		// A single read of at most 256 bytes, so any longer output is cut off.
		nint length = read(fds[0], buffer, 256);
		close(fds[0]);
		return new string((sbyte*)buffer, 0, (int)length);
	}

	[Fact]
	public void Handler_roots_hold_their_targets_until_freed() {
		GcRootUpdateHandler update;
		GcRootMultiUpdateHandler multiUpdate;
		GcRootMultiChangeHandler multiChange;
		GcRootStatusHandler status;
		GcRootGenericErrorHandler error;
		GcRootChainStatusHandler chainStatus;
		GcRootObject owner;
		GcRootString text;
		UpdateEventHandler onUpdate = (sender, e) => { };
		MultiUpdateEventHandler onMultiUpdate = (sender, e) => { };
		MultiChangeEventHandler onMultiChange = (sender, e) => { };
		StatusEventHandler onStatus = (sender, e) => { };
		GenericMessageErrorEventHandler onError = (sender, e) => { };
		ChainStatusEventHandler onChainStatus = (sender, e) => { };
		Module1.UpdateHandlerRootSet(Module1.UpdateHandlerRootCreate(&update), onUpdate);
		Module1.MultiUpdateHandlerRootSet(Module1.MultiUpdateHandlerRootCreate(&multiUpdate), onMultiUpdate);
		Module1.MultiChangeHandlerRootSet(Module1.MultiChangeHandlerRootCreate(&multiChange), onMultiChange);
		Module1.StatusHandlerRootSet(Module1.StatusHandlerRootCreate(&status), onStatus);
		Module1.GenericErrorHandlerRootSet(Module1.GenericErrorHandlerRootCreate(&error), onError);
		Module1.ChainStatusHandlerRootSet(Module1.ChainStatusHandlerRootCreate(&chainStatus), onChainStatus);
		Module1.ObjectRootSet(Module1.ObjectRootCreate(&owner), "owner");
		Module1.StringRootSet(Module1.StringRootCreate(&text), "text");
		// Forces a collection between setting and getting the roots; Get and Target must still
		// return the very same instances.
		GC.Collect();
		Assert.Same(onUpdate, Module1.UpdateHandlerRootGet(&update));
		Assert.Same(onUpdate, Module1.UpdateHandlerRootTarget(&update));
		Assert.Same(onMultiUpdate, Module1.MultiUpdateHandlerRootGet(&multiUpdate));
		Assert.Same(onMultiUpdate, Module1.MultiUpdateHandlerRootTarget(&multiUpdate));
		Assert.Same(onMultiChange, Module1.MultiChangeHandlerRootGet(&multiChange));
		Assert.Same(onMultiChange, Module1.MultiChangeHandlerRootTarget(&multiChange));
		Assert.Same(onStatus, Module1.StatusHandlerRootGet(&status));
		Assert.Same(onStatus, Module1.StatusHandlerRootTarget(&status));
		Assert.Same(onError, Module1.GenericErrorHandlerRootGet(&error));
		Assert.Same(onError, Module1.GenericErrorHandlerRootTarget(&error));
		Assert.Same(onChainStatus, Module1.ChainStatusHandlerRootGet(&chainStatus));
		Assert.Same(onChainStatus, Module1.ChainStatusHandlerRootTarget(&chainStatus));
		Assert.Equal("owner", Module1.ObjectRootGet(&owner));
		Assert.Equal("text", Module1.StringRootGet(&text));
		Module1.UpdateHandlerRootFree(&update);
		Module1.MultiUpdateHandlerRootFree(&multiUpdate);
		Module1.MultiChangeHandlerRootFree(&multiChange);
		Module1.StatusHandlerRootFree(&status);
		Module1.GenericErrorHandlerRootFree(&error);
		Module1.ChainStatusHandlerRootFree(&chainStatus);
		Module1.ObjectRootFree(&owner);
		Module1.StringRootFree(&text);
		// After Free, the first 4 bytes of every root read 0.
		Assert.Equal(new int[8], new[] { *(int*)&update, *(int*)&multiUpdate, *(int*)&multiChange, *(int*)&status, *(int*)&error, *(int*)&chainStatus, *(int*)&owner, *(int*)&text });
	}

	[Fact]
	public void Realtime_client_raises_chain_status_forwards_rics_and_keeps_fields() {
		var owner = new object();
		RealtimeClient client, offline;
		Module1.RealtimeClientConstruct(&client, owner, 7u);
		// Session 0 gives a client without a session, as HasSession shows below.
		Module1.RealtimeClientConstruct(&offline, owner, 0u);
		// Any 4-byte block does as the aggregator, because only its address is stored and
		// compared.
		var aggregator = (IRealtimeAggregator*)Module1.@new(4u);
		Module1.SetRealtimeAggregator(&client, aggregator);
		Assert.True(Module1.GetRealtimeAggregator(&client) == aggregator);
		Module1.SetChainElementsObserver(&client, (IChainElementsObserver*)aggregator);
		Assert.True(Module1.GetChainElementsObserver(&client) == (IChainElementsObserver*)aggregator);

		object sender = null;
		ChainStatusEventArgs raised = null;
		// Only client gets a handler; offline keeps the empty root made by its construction.
		Module1.ChainStatusHandlerRootSet((GcRootChainStatusHandler*)((nint)(&client) + 32), (s, e) => { sender = s; raised = e; });
		Module1.RaiseChainStatus(&client, true, 4, 9);
		// The sender is the owner held in the root at offset 80, not the client itself.
		Assert.Same(owner, sender);
		Assert.Equal((true, 4, (ChainStatus)9), (raised.IsChain, raised.Position, raised.Status));
		// Raising on a client with no handler must finish without calling anything or throwing.
		Module1.RaiseChainStatus(&offline, true, 4, 9);

		var rics = (DSStringListAccessor*)Module1.@new(12u);
		*(int*)((nint)rics + 8) = 2;
		Assert.True(Module1.HasSession(&client));
		Assert.False(Module1.HasSession(&offline));
		// Session 7 with a count of 2 prints one line; the offline client prints nothing.
		Assert.Equal("session 7: 2 RICs\n", NativeOutput(&Module1.ForwardRicList, &client, (IDSStringListAccessor*)rics));
		Assert.Equal("", NativeOutput(&Module1.ForwardRicList, &offline, (IDSStringListAccessor*)rics));

		std.FieldList fields;
		Module1.FieldListConstruct(&fields);
		// Fills the list by hand the way FieldListAssign appends: each node goes before the head
		// and after the last node, and the count at offset 4 rises.
		nint head = *(int*)&fields;
		foreach (string name in new[] { "BID", "ASK and its long name" }) {
			nint last = *(int*)(head + 4);
			nint node = (nint)Module1.FieldListBuyNode(null, (std.FieldListNode*)head, (std.FieldListNode*)last);
			Module1.WideStringAllocatorConstruct(null, (std.WideString*)(node + 8), NativeTests.Wide(name));
			*(int*)last = (int)node;
			*(int*)(head + 4) = (int)node;
			*(int*)((nint)(&fields) + 4) += 1;
		}
		// Called twice. The count of 2 afterwards shows that the second call replaces the copied
		// list instead of adding to it, and offsets 72 and 76 keep the last pair.
		Module1.SetFieldsPerRic(&client, &fields, 1, 2);
		Module1.SetFieldsPerRic(&client, &fields, 3, 4);
		nint copy = *(int*)((nint)(&client) + 64);
		nint first = *(int*)copy, second = *(int*)first;
		Assert.Equal(2, *(int*)((nint)(&client) + 68));
		// 'BID' is copied inline with capacity 7; the 21-char name goes to the heap with capacity
		// 21.
		Assert.Equal("BID 7 True", NativeTests.Text((std.WideString*)(first + 8)));
		Assert.Equal("ASK and its long name 21 True", NativeTests.Text((std.WideString*)(second + 8)));
		// The last copied node links back to the head, closing the ring.
		Assert.Equal(copy, *(int*)second);
		Assert.Equal((3, 4), (*(int*)((nint)(&client) + 72), *(int*)((nint)(&client) + 76)));
		Module1.RealtimeClientDestruct(&client);
		Module1.RealtimeClientDestruct(&offline);
	}

	[Fact]
	public void Error_conditions_and_codes_compare_value_and_category() {
		// Any 4-byte blocks do as categories, because only their addresses are compared.
		var category = (std.error_category*)Module1.@new(4u);
		var other = (std.error_category*)Module1.@new(4u);
		std.error_condition condition, same, otherCategory, otherValue;
		Module1.DefaultErrorCondition(category, &condition, 5);
		// A condition holds its value at offset 0 and its category pointer at offset 4.
		Assert.Equal((5, (int)category), (*(int*)&condition, *(int*)((nint)(&condition) + 4)));
		Module1.DefaultErrorCondition(category, &same, 5);
		Module1.DefaultErrorCondition(other, &otherCategory, 5);
		Module1.DefaultErrorCondition(category, &otherValue, 6);
		Assert.True(Module1.ErrorConditionEquals(&condition, &same));
		Assert.False(Module1.ErrorConditionEquals(&condition, &otherCategory));
		Assert.False(Module1.ErrorConditionEquals(&condition, &otherValue));
		// The condition's bytes are read as an error_code, which relies on the same
		// value-then-category layout.
		var code = (std.error_code*)&same;
		// Equivalence needs both the category and the value to match.
		Assert.True(Module1.ErrorCategoryEquivalent(category, code, 5));
		Assert.False(Module1.ErrorCategoryEquivalent(other, code, 5));
		Assert.False(Module1.ErrorCategoryEquivalent(category, code, 6));
	}
}
