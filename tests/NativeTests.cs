/*
 * Tests the raw string, list, set and vector layouts through small builders and readers. Wide and
 * Narrow build strings in 28-byte blocks from @new. The Text readers choose inline or heap by the
 * same capacity thresholds as Module1.StringBuffer, and report the text, the capacity and whether
 * a terminator follows. The cases cover the switch from inline to heap, ordering by chars and then
 * length, the head nodes of empty containers, freeing a set subtree, and growing, rotating and
 * comparing a vector of sorting elements.
 */
using System.Collections.Generic;
using Xunit;

public unsafe class NativeTests {
	internal static std.WideString* Wide(string text) {
		var str = (std.WideString*)Module1.@new(28u);
		fixed (char* chars = text) {
			Module1.WideStringConstruct(str, chars);
		}
		return str;
	}

	static std.NarrowString* Narrow(string text) {
		var str = (std.NarrowString*)Module1.@new(28u);
		// Each char is cut to its low byte and a zero byte is added at the end, so only
		// single-byte text round-trips.
		sbyte* chars = stackalloc sbyte[text.Length + 1];
		for (int i = 0; i <= text.Length; i++) {
			chars[i] = i < text.Length ? (sbyte)text[i] : (sbyte)0;
		}
		return Module1.NarrowStringConstruct(str, chars);
	}

	// The text, the capacity and whether the terminator follows it.
	internal static string Text(std.WideString* str) {
		int size = *(int*)((nint)str + 16), capacity = *(int*)((nint)str + 20);
		// Wide strings with capacity 8 or more read their buffer pointer from offset 0, matching
		// 16 / 2 in StringBuffer.
		char* chars = capacity >= 8 ? (char*)*(int*)str : (char*)str;
		return $"{new string(chars, 0, size)} {capacity} {chars[size] == '\0'}";
	}

	static string Text(std.NarrowString* str) {
		int size = *(int*)((nint)str + 16), capacity = *(int*)((nint)str + 20);
		// Narrow strings switch to the pointer at capacity 16.
		sbyte* chars = capacity >= 16 ? (sbyte*)*(int*)str : (sbyte*)str;
		return $"{new string(chars, 0, size)} {capacity} {chars[size] == 0}";
	}

	[Fact]
	public void Strings_fit_inline_or_go_on_the_heap() {
		// 7 chars fit inline with capacity 7, while 8 chars pass the limit and take a heap block
		// with capacity 8.
		std.WideString* inline = Wide("seven c"), heap = Wide("eight ch");
		Assert.Equal("seven c 7 True", Text(inline));
		Assert.Equal("eight ch 8 True", Text(heap));
		// Assigning 8 chars moves the inline string to the heap as well.
		Module1.WideStringAssign(inline, heap);
		Assert.Equal("eight ch 8 True", Text(inline));
		// Assigning nothing keeps the heap buffer and its capacity of 8; only the length drops to
		// 0.
		Module1.StringToStlWString("", heap);
		Assert.Equal(" 8 True", Text(heap));
		Module1.StringToStlWString("realtime market data", heap);
		Assert.Equal("realtime market data 20 True", Text(heap));
		std.WideString* copy = (std.WideString*)Module1.@new(28u);
		Module1.WideStringAllocatorConstruct(null, copy, heap);
		Assert.Equal("realtime market data 20 True", Text(copy));
		// Destruct frees the heap block and leaves an empty inline string with capacity 7.
		Module1.WideStringDestruct(heap);
		Assert.Equal(" 7 True", Text(heap));

		// The narrow limits are 15 chars inline and 16 on the heap.
		std.NarrowString* narrowInline = Narrow("fifteen chars.."), narrowHeap = Narrow("sixteen chars...");
		Assert.Equal("fifteen chars.. 15 True", Text(narrowInline));
		Assert.Equal("sixteen chars... 16 True", Text(narrowHeap));
		Module1.NarrowStringDestruct(narrowHeap);
		Assert.Equal(" 15 True", Text(narrowHeap));
	}

	[Fact]
	public void Strings_order_by_chars_then_by_length() {
		std.WideString* abc = Wide("abc"), abcd = Wide("abcd"), abd = Wide("abd");
		Assert.True(Module1.WideStringCompare(abc, abcd) < 0);
		Assert.True(Module1.WideStringCompare(abcd, abc) > 0);
		Assert.Equal(0, Module1.WideStringCompare(abc, Wide("abc")));
		// 'abd' sorts after the longer 'abcd' because chars decide before length: 'd' > 'c' at
		// index 2.
		Assert.True(Module1.WideStringCompare(abd, abcd) > 0);
		fixed (char* text = "abcd") {
			Assert.True(Module1.WideStringCompare(abc, text) < 0);
			Assert.Equal(0, Module1.WideStringCompare(abcd, text));
		}
		Assert.True(Module1.WideStringLess(abc, abcd));
		Assert.False(Module1.WideStringLess(abc, abc));
		// 'market' is a prefix of the longer string, so length decides.
		Assert.True(Module1.NarrowStringCompare(Narrow("market"), Narrow("market data, long")) < 0);
		Assert.True(Module1.NarrowStringCompare(Narrow("marker"), Narrow("market")) < 0);
		Assert.Equal(0, Module1.NarrowStringCompare(Narrow("market"), Narrow("market")));
	}

	[Fact]
	public void Containers_start_with_a_head_node_and_free_their_nodes() {
		std.ElementList elements;
		std.FieldList fields;
		std.MapStorage map;
		nint elementHead = *(int*)Module1.ElementListConstruct(&elements);
		nint fieldHead = *(int*)Module1.FieldListConstruct(&fields);
		nint mapHead = *(int*)Module1.MapStorageConstruct(&map, null);
		foreach (nint listHead in new[] { elementHead, fieldHead, mapHead }) {
			// An empty list's head links to itself in both directions.
			Assert.Equal(listHead, *(int*)listHead);
			Assert.Equal(listHead, *(int*)(listHead + 4));
		}
		Assert.Equal(0, *(int*)((nint)(&fields) + 4));
		std.FieldListIterator fieldIterator;
		Assert.Equal(fieldHead, *(int*)Module1.FieldListIteratorConstruct(&fieldIterator, (std.FieldListNode*)fieldHead, null));
		Module1.ElementListStorageDestruct((std.ElementListStorage*)&elements);
		Module1.FieldListStorageDestruct((std.FieldListStorage*)&fields);
		Module1.MapStorageDestruct(&map);

		std.PointerSet pointers;
		std.WideStringSet strings;
		Module1.PointerSetValueConstruct((std.PointerSetValue*)&pointers, null);
		Module1.WideStringSetValueConstruct((std.WideStringSetValue*)&strings, null);
		nint head = *(int*)&strings;
		// A set head links to itself at offsets 0, 4 and 8, and has the bytes at 12 and 13 set to
		// 1.
		Assert.Equal(new[] { head, head, head }, new nint[] { *(int*)head, *(int*)(head + 4), *(int*)(head + 8) });
		Assert.Equal(1, *(sbyte*)(head + 12));
		Assert.Equal(1, *(sbyte*)(head + 13));
		std.PointerSetIterator pointerHead;
		std.SetIterator first, second;
		*(int*)&first = *(int*)Module1.PointerSetHeadIterator(&pointers, &pointerHead);
		Module1.PointerSetIteratorConstruct((std.PointerSetConstIterator*)&second, (std.PointerSetNode*)*(int*)&pointers, null);
		Assert.True(Module1.SetIteratorEquals(&first, &second));

		// A root with a right child, each holding a string on the heap: erasing the root frees both.
		std.WideStringSetNode* root = Module1.AllocateWideStringSetNodes(1u, null);
		std.WideStringSetNode* right = Module1.AllocateWideStringSetNodes(1u, null);
		// Offsets 0 and 8 point to the head, so neither node has a child yet, and the byte at 13
		// is cleared on both. The root's offset 8 is then pointed at right.
		foreach (nint node in new[] { (nint)root, (nint)right }) {
			*(int*)node = (int)head;
			*(int*)(node + 8) = (int)head;
			*(sbyte*)(node + 13) = 0;
			// 17 chars pass the 7 that fit inline, so each key owns a heap buffer whose address
			// sits at node + 16.
			Module1.WideStringAllocatorConstruct(null, (std.WideString*)(node + 16), Wide("a key on the heap"));
		}
		*(int*)((nint)root + 8) = (int)right;
		var freed = new HashSet<nint> { (nint)root, (nint)right, *(int*)((nint)root + 16), *(int*)((nint)right + 16) };
		Module1.WideStringSetEraseSubtree(&strings, root);
		// Four 44-byte requests must return exactly the four freed addresses, so this check
		// depends on @new reusing those blocks.
		Assert.Equal(freed, new HashSet<nint> { (nint)Module1.@new(44u), (nint)Module1.@new(44u), (nint)Module1.@new(44u), (nint)Module1.@new(44u) });

		// Asking for zero nodes returns null.
		Assert.True(Module1.AllocatePointerSetNodes(0u, null) == null);
		Module1.PointerSetStorageDestruct((std.PointerSetStorage*)&pointers);
		Module1.WideStringSetStorageDestruct((std.WideStringSetStorage*)&strings);
		var rics = (DSStringListAccessor*)Module1.@new(12u);
		*(int*)((nint)rics + 8) = 0;
		// IsListEmpty reads the count at offset 8.
		Assert.True(Module1.IsListEmpty(rics));
		*(int*)((nint)rics + 8) = 2;
		Assert.False(Module1.IsListEmpty(rics));
	}

	[Fact]
	public void Sorting_elements_are_pushed_rotated_and_compared() {
		std.SortingElementVector vector = default;
		var elements = new SortAndFilter.SortingElement*[6];
		for (int i = 0; i < 6; i++) {
			elements[i] = (SortAndFilter.SortingElement*)Wide(((char)('a' + i)).ToString());
			SortAndFilter.SortingElement* element = elements[i];
			// After six pushes the vector is full, with last equal to end, as the check below
			// shows.
			Module1.SortingElementVectorPushBack(&vector, &element);
		}
		std.SortingElementVectorIterator begin;
		nint slots = *(int*)Module1.SortingElementVectorBegin(&vector, &begin);
		Assert.Equal(*(int*)((nint)(&vector) + 8), *(int*)((nint)(&vector) + 4));
		// Pushes slot 0 through its address inside the very buffer this push must replace; the
		// assert then checks that slot 6, at offset 24, received elements[0].
		Module1.SortingElementVectorPushBack(&vector, (SortAndFilter.SortingElement**)slots);
		// Growth moved the storage, so the address of the first slot is read again.
		slots = *(int*)&vector;
		Assert.Equal(7, (*(int*)((nint)(&vector) + 4) - (int)slots) / 4);
		Assert.Equal((int)elements[0], *(int*)(slots + 24));

		// Rotates slots 0 to 5 around slot 2 and returns where the old first element landed: 6 - 2
		// = 4 slots in, which is slots + 16.
		var rotated = Module1.RotateSortingElements((SortAndFilter.SortingElement**)slots, (SortAndFilter.SortingElement**)(slots + 8), (SortAndFilter.SortingElement**)(slots + 24));
		Assert.Equal(slots + 16, (nint)rotated);
		for (int i = 0; i < 6; i++) {
			// After the rotation, slot i holds the element that was at i + 2, wrapping at 6.
			Assert.Equal((int)elements[(i + 2) % 6], *(int*)(slots + i * 4));
		}
		Assert.True(Module1.SortAscending(elements[0], elements[1]));
		Assert.False(Module1.SortAscending(elements[1], elements[0]));
		Assert.False(Module1.SortAscending(elements[0], elements[0]));
		Assert.True(Module1.SortDescending(elements[1], elements[0]));
		Assert.False(Module1.SortDescending(elements[0], elements[0]));
		// Destruct leaves all three pointers at 0.
		Module1.SortingElementVectorDestruct(&vector);
		Assert.Equal(new[] { 0, 0, 0 }, new[] { *(int*)&vector, *(int*)((nint)(&vector) + 4), *(int*)((nint)(&vector) + 8) });
	}
}
