using Xunit;

public unsafe class StringTests {
	[Fact]
	public void Compare() {
		Assert.Equal(0, Module1.CompareChars(null, null, 0u));
	}
}
