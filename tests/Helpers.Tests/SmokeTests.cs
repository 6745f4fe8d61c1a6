using Helpers.Extensions;
using Xunit;

namespace Helpers.Tests
{
	public class SmokeTests
	{
		[Fact]
		public void ToHtml_EncodesMarkup()
		{
			Assert.Equal("a&lt;b&amp;", "a<b&".ToHtml());
		}
	}
}
