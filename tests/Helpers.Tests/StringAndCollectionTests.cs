/*
 * Unit tests for the string, collection, XML, encryption and object extension methods in
 * Helpers.Extensions. Each fact feeds literal inputs into one group of helpers and asserts the
 * exact results, including the null, empty and case-sensitivity edge cases. The facts share no
 * state and can run in any order. The two helper types declared here exist only to serve as test
 * data.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Helpers.Extensions;
using Xunit;

namespace Helpers.Tests
{
	/// <summary>
	/// Minimal INameProperty implementation so the FindByName and FindOrAddByName tests have a
	/// concrete element type.
	/// </summary>
	public class Named : INameProperty
	{
		public string Name { get; set; }
	}

	public class StringAndCollectionTests
	{
		[Fact]
		public void IsChecks_AcceptAndRejectText()
		{
			Assert.True("a.b@example.com".IsEmailAddress());
			Assert.False("a.b@".IsEmailAddress());
			Assert.True("host.example.com".IsFqdnAddress());
			Assert.False("1.2.3.4".IsFqdnAddress());
			Assert.True("0123".IsInteger());
			Assert.False("1.5".IsInteger());
			Assert.False("".IsInteger());
			Assert.True("-1.5".IsNumeric());
			Assert.False("1-5".IsNumeric());
			Assert.False("1.2.3".IsNumeric());
			Assert.False(".".IsNumeric());
			// Both punctuated ten-digit forms pass, while bare digits and an extra leading digit
			// fail, so the separators are part of the accepted pattern.
			Assert.True("(555) 123-4567".IsPhoneNumber10());
			Assert.True("555-123-4567".IsPhoneNumber10());
			Assert.False("5551234567".IsPhoneNumber10());
			Assert.False("1555-123-45678".IsPhoneNumber10());
			Assert.True("123-45-6789".IsSocialSecurityNumber());
			Assert.False("123456789".IsSocialSecurityNumber());
			Assert.False("x123-45-67890".IsSocialSecurityNumber());
			Assert.True("http://www.example.com/a?b=1".IsUrl());
			Assert.True("https://www.example.com/a".IsUrl());
			Assert.False("www example".IsUrl());
			Assert.True("Joe Smith-2".IsValidDisplayName());
			Assert.False("Joe!".IsValidDisplayName());
			Assert.True("12345-6789".IsZipCode());
			Assert.False("1234".IsZipCode());
			Assert.False("123456".IsZipCode());
			Assert.True(" n/a ".IsNullOrEmptyOrNA());
			Assert.False("x".IsNullOrEmptyOrNA());
		}

		[Fact]
		public void Comparisons_EndsWithEqualsAndStartsWith()
		{
			var endings = new StringCollection { ".txt", ".log" };
			// With no comparison argument the match ignores case, so "A.TXT" ends with ".txt";
			// passing Ordinal makes the same input fail.
			Assert.True("A.TXT".EndsWith(endings));
			Assert.False("A.TXT".EndsWith(endings, StringComparison.Ordinal));
			Assert.False(((string) null).EndsWith(endings));
			Assert.True(((string) null).EqualsOrBothNull(null));
			Assert.False("a".EqualsOrBothNull(null));
			Assert.True("a".EqualsOrBothNull("A", StringComparison.OrdinalIgnoreCase));
			Assert.False("a".EqualsOrBothNull("A"));
			Assert.True("abc".StartsWith('A', true));
			Assert.False("abc".StartsWith('A', false));
		}

		[Fact]
		public void Edits_PadRemoveRepeatSplitSubstringTrim()
		{
			// The two numbers act as a minimum and a maximum length: "ab" is padded to 4, "abcdef"
			// is cut to 3, and a maximum of 0 yields an empty string.
			Assert.Equal("ab  ", "ab".PadRight(4, 10));
			Assert.Equal("abc", "abcdef".PadRight(2, 3));
			Assert.Equal("ab**", "ab".PadRight(4, 10, '*'));
			Assert.Equal("", "ab".PadRight(4, 0));
			// A single ampersand is dropped and a doubled one collapses to one.
			Assert.Equal("Save & Exit", "&Save && Exit".RemoveAmpersand());
			// The test expects an empty input to throw ArgumentNullException, not to return empty.
			Assert.Throws<ArgumentNullException>(() => "".RemoveAmpersand());
			// CR, LF and tab are removed, while the ordinary space after the tab is kept.
			Assert.Equal("ab c", "a\r\nb\t c".RemoveSpecialCharacters());
			Assert.Equal("xyxyxy", "xy".Repeat(3));
			Assert.Equal("", "xy".Repeat(0));
			// A count of 2 stops splitting after the first comma, so the remainder "b,c" stays in
			// the last piece.
			Assert.Equal(new[] { "a", "b,c" }, "a,b,c".Split(',', 2));
			Assert.Empty(StringHelper.Split(null, ','));
			Assert.Equal("value", "<a>value</a>".Substring("<a>", "</a>"));
			// When the end marker is missing, the result is empty rather than the tail of the
			// string.
			Assert.Equal("", "<a>value".Substring("<a>", "</a>"));
			Assert.Equal("value</a>", "<a>value</a>".Substring("<a>"));
			Assert.Throws<ArgumentNullOrEmptyException>(() => "x".Substring("", "b"));
			Assert.Throws<ArgumentNullException>(() => ((string) null).Substring("a"));
			Assert.Null("   ".TrimToNull());
			Assert.Equal("a", " a ".TrimToNull());
			// Chunks of 3 leave a shorter final chunk, giving "abc" then "de".
			Assert.Equal(new List<string> { "abc", "de" }, "abcde".ToList(3));
			Assert.Throws<ArgumentOutOfRangeException>(() => "abc".ToList(0));
		}

		[Fact]
		public void Conversions_ParseAndEncodeText()
		{
			Assert.True(" yes ".ToBoolean());
			Assert.False("0".ToBoolean());
			Assert.Null("maybe".ToBoolean());
			// The length argument pads the text to 4 characters before the UTF-16 encoding, so the
			// expected bytes include the two trailing spaces.
			Assert.Equal(Encoding.Unicode.GetBytes("ab  "), "ab".ToBytes(4));
			Assert.Equal(Encoding.Unicode.GetBytes("ab"), "ab".ToBytes());
			// The empty entry between the two commas is skipped, not read as zero.
			Assert.Equal(new byte[] { 1, 20, 255 }, "1,20,,255".ToBytesByDelimiter());
			Assert.Equal("\"say \"\"hi\"\"\"", "say \"hi\"".ToCsv());
			Assert.Equal(DBNull.Value, "".ToDatabaseValue());
			Assert.Equal("x", "x".ToDatabaseValue());
			Assert.Equal(1234.5M, "$1,234.50".ToDecimal());
			Assert.Equal(0M, "none".ToDecimalOrZero());
			Assert.Equal(1234, "1,234".ToInt());
			Assert.Null("none".ToInt());
			Assert.Equal(0, "none".ToIntOrZero());
			Assert.Equal(12345678901L, "12345678901".ToLong());
			// The two flags keep the minus sign and the decimal point; with the defaults both are
			// stripped, so "a-12.5b" gives "125".
			Assert.Equal("-12.5", "a-12.5b".ToNumeric(true, true));
			Assert.Equal("125", "a-12.5b".ToNumeric());
			Assert.Equal("a&lt;b&gt; &amp; &quot;c&quot;", "a<b> & \"c\"".ToHtml());
			Assert.Equal("", ((string) null).ToHtml());
			Assert.Equal(new[] { "a", "b", "c" }, new[] { "c", "a", "b", "a" }.ToSortedUniqueArray());
			Assert.Empty(((string[]) null).ToSortedUniqueList());
			var secure = "secret".ToSecureString();
			Assert.True(secure.IsReadOnly());
			Assert.Equal(6, secure.Length);
		}

		[Fact]
		public void XmlText_ToObjectsAndAttributes()
		{
			var xml = "<Sample><Name>Zoë</Name><Count>2</Count></Sample>";
			Assert.Equal("Zoë", ((Sample) xml.Deserialize(typeof(Sample))).Name);
			Assert.Equal(2, ((Sample) xml.Deserialize(typeof(Sample))).Count);
			Assert.Equal("Zoë", ((Sample) xml.ToObject(typeof(Sample))).Name);
			Assert.Null("".ToObject(typeof(Sample)));
			// The root carries the data contract namespace, which the data contract reader needs
			// to match the element.
			var contract = "<Sample xmlns='http://schemas.datacontract.org/2004/07/Helpers.Tests'><Count>4</Count><Name>dç</Name></Sample>";
			Assert.Equal("dç", ((Sample) contract.ToObjectByDataContract(typeof(Sample))).Name);
			Assert.Equal(4, contract.ToObjectByDataContract<Sample>().Count);
			// With Ordinal comparison the uppercase ITEM element is passed over, so the id of the
			// lowercase element, "2", is returned; the default comparison on the next line ignores
			// case.
			Assert.Equal("2", "<r><ITEM ID='1'/><item id='2'/></r>".XmlReadAttribute("item", "id", StringComparison.Ordinal));
			Assert.Equal("1", "<r><item id='1'/></r>".XmlReadAttribute("ITEM", "ID"));
			Assert.Null("<r/>".XmlReadAttribute("item", "id"));
			Assert.Throws<ArgumentNullException>(() => "<r/>".XmlReadAttribute("", "id"));
		}

		[Fact]
		public void EncryptWithDpapi_DecryptsInTheSameScope()
		{
			// The single-argument call is expected to use LocalMachine scope with no entropy, so
			// decrypting with those settings recovers the UTF-8 text.
			var plain = ProtectedData.Unprotect("secret".EncryptWithDpapi(), null, DataProtectionScope.LocalMachine);
			Assert.Equal("secret", Encoding.UTF8.GetString(plain));
			var keyed = "secret".EncryptWithDpapi(DataProtectionScope.CurrentUser, "key");
			Assert.Equal("secret", Encoding.UTF8.GetString(ProtectedData.Unprotect(keyed, Encoding.UTF8.GetBytes("key"), DataProtectionScope.CurrentUser)));
			// Decrypting with different entropy bytes must fail, which shows that the key string
			// is applied as entropy.
			Assert.Throws<CryptographicException>(() => ProtectedData.Unprotect(keyed, Encoding.UTF8.GetBytes("other"), DataProtectionScope.CurrentUser));
			Assert.Throws<ArgumentException>(() => ((string) null).EncryptWithDpapi());
		}

		[Fact]
		public void Collections_AddFindConvertFirstTopJoin()
		{
			var list = new List<string> { "a" };
			Assert.True(list.AddUnique("b"));
			Assert.False(list.AddUnique("a"));
			// "b" is already in the list, so the case-insensitive check rejects "B" and returns
			// false.
			Assert.False(((System.Collections.IList) list).AddUnique("B", StringComparison.OrdinalIgnoreCase));
			// Only the string "c" ends up in the list; the boxed integer is left out, as the next
			// assertion shows.
			list.AddRange((System.Collections.IEnumerable) new object[] { "c", 1 });
			Assert.Equal(new[] { "a", "b", "c" }, list);
			Assert.Equal(3, ((System.Collections.IEnumerable) list).Count());
			Assert.True(list.Contains(new[] { "c", "a" }));
			Assert.False(list.Contains(new[] { "c", "z" }));
			Assert.Equal("b", list.FindFirst(item => item != "a"));
			Assert.Equal("c", list.FirstOrNull(item => item == "c"));
			Assert.Null(list.FirstOrNull(null));
			Assert.Equal(new[] { "a", "b" }, list.Top(2));
			Assert.Equal("a|b|c", list.ToString("|"));
			// An empty string still takes a slot between separators, giving "|b".
			Assert.Equal("|b", IEnumerableHelper.ToString(new[] { "", "b" }, "|"));
			// With no separator given, a null element contributes nothing, so the result is "ac".
			Assert.Equal("ac", IEnumerableHelper.ToString(new[] { "a", null, "c" }));
			Assert.Equal(new[] { 1 }, new object[] { "x", 1 }.ToArray<int>());
			// PullFirst and PullLast return the first and last elements, "a" and "c".
			Assert.Equal("a", list.PullFirst());
			Assert.Equal("c", list.PullLast());
			Assert.Throws<ArgumentNullException>(() => ((List<string>) null).FindFirst(item => true));
			Assert.Throws<ArgumentNullOrEmptyException>(() => new List<int> { 1 }.ToString(""));
			// Each element is formatted through "[{0}]" with the invariant culture and the results
			// are joined with nothing between them.
			Assert.Equal("[1][2]", new List<int> { 1, 2 }.ToString(CultureInfo.InvariantCulture, "[{0}]"));

			var named = new List<Named> { new Named { Name = "Alpha" } };
			Assert.Same(named[0], named.FindByName("ALPHA"));
			// FindByName ignores case by default; an Ordinal comparison misses "Alpha" when
			// searching for "ALPHA".
			Assert.Null(named.FindByName("ALPHA", StringComparison.Ordinal));
			var beta = named.FindOrAddByName("Beta");
			// The second call finds the "Beta" item added by the first call despite the different
			// case, so the list grows to 2 items, not 3.
			Assert.Same(beta, named.FindOrAddByName("beta"));
			Assert.Equal(2, named.Count);
		}

		[Fact]
		public void StringLists_FilterFindFormatSortJoin()
		{
			IList<string> values = new List<string> { "Red", "green", "Blue" };
			Assert.Equal(new[] { "Red", "Blue" }, values.Filter(new List<string> { "red", "BLUE" }));
			Assert.Equal(new[] { "Red" }, values.Filter(new StringCollection { "RED" }));
			Assert.Equal(new[] { "Red" }, new StringCollection { "Red", "x" }.Filter(new List<string> { "red" }));
			Assert.True(new StringCollection { "Red" }.Contains("RED", StringComparison.OrdinalIgnoreCase));
			Assert.Equal("green", values.Find("GREEN", StringComparison.OrdinalIgnoreCase));
			Assert.True(values.Contains("BLUE", StringComparison.OrdinalIgnoreCase));
			Assert.Equal(new[] { "ed", "reen", "lue" }, values.Substring(1));
			// Add formats the text, appends it and returns it; the list already held 3 items, so
			// the new entry lands at index 3.
			Assert.Equal("3 of 4", values.Add("{0} of {1}", 3, 4));
			Assert.Equal("3 of 4", values[3]);

			var numbers = new List<string> { "10.1", "2.9", "1", ".5", "2.10", "0.25" };
			// The values are ordered by numeric value, not as text, so "2.10" (2.1) sorts before
			// "2.9" and "10.1" comes last.
			Assert.Equal(new[] { "0.25", ".5", "1", "2.10", "2.9", "10.1" }, numbers.SortNumerically());
			Assert.Throws<ArgumentNullException>(() => ((List<string>) null).SortNumerically());
		}

		[Fact]
		public void ObjectHelper_CopiesAndCastsStrictly()
		{
			var copy = new Sample { Name = "n", Count = 2 }.CopyInto(new Sample());
			Assert.Equal("n", copy.Name);
			Assert.Equal(2, copy.Count);
			Assert.Null(((Sample) null).CopyInto(new Sample()));
			// The casts only accept values that already match: the integer 1 maps to true but the
			// string "true" gives null, and the long 12L gives null even though " 12 " parses as
			// 12.
			Assert.True(1.CastAsBool());
			Assert.Null("true".CastAsBool());
			Assert.Equal(12, " 12 ".CastAsInt());
			Assert.Null(12L.CastAsInt());
			Assert.Equal(TimeSpan.FromSeconds(1), ((object) TimeSpan.FromSeconds(1)).CastAsTimeSpan());
			Assert.Null(((object) 1).CastAsTimeSpan());
			Assert.Equal("d", ((object) null).ToStringOrDefault("d"));
			Assert.Null(((object) null).ToStringOrNull());
			// The serialized copy must contain the copied Name as an XML element.
			Assert.Contains("<Name>n</Name>", copy.ToStringViaDataContractSerializer());
		}
	}
}
