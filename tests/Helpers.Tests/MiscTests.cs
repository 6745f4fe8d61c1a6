/*
 * Covers many small extension helpers with one xUnit fact per area, each building its own data:
 * dates, dictionaries, events, files, geometry, progress text, tracing, reflection, serialization,
 * XPath and exceptions. The two facts that write files put them in the temp folder under a GUID
 * name and delete them in finally. That way, runs never share a file and a failed assertion leaves
 * none behind.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net.Security;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml;
using System.Xml.XPath;
using Helpers.Extensions;
using Xunit;

namespace Helpers.Tests
{
	/// <summary>
	/// Serializable serves the binary round trip, and DataContract with DataMember serves the
	/// data-contract one. The plain public field carries no DataMember and is there for the field
	/// lookup test.
	/// </summary>
	[Serializable, DataContract]
	public class Sample
	{
		[DataMember] public string Name { get; set; }
		[DataMember] public int Count { get; set; }
		public string field;
	}

	public class MiscTests
	{
		[Fact]
		public void DateTimeHelper_FormatsShortDateAndTime()
		{
			// The expected strings come from the current culture's own short formats, so the fact
			// holds in any culture. Local kind makes the conversion to UTC observable.
			var local = new DateTime(2020, 1, 2, 3, 4, 0, DateTimeKind.Local);
			Assert.Equal(local.ToShortDateString() + " | " + local.ToShortTimeString(), local.ToShortDateTimeString(" | "));
			Assert.Equal(local.ToShortDateString() + " " + local.ToShortTimeString(), local.ToShortDateTimeString());
			Assert.Equal(DateTimeKind.Utc, local.ToUtc().Kind);
		}

		[Fact]
		public void DictionaryHelper_MatchesKeysByComparison()
		{
			var dictionary = new Dictionary<string, string> { { "Alpha", "1" }, { "Beta", "2" } };
			Assert.True(dictionary.ContainsKey("ALPHA", StringComparison.OrdinalIgnoreCase));
			Assert.False(dictionary.ContainsKey("ALPHA", StringComparison.Ordinal));
			// Without a comparison, "beta" is expected to find "Beta", so the default match
			// ignores case, while Ordinal does not.
			Assert.True(dictionary.ContainsAnyKey(new[] { "x", "beta" }));
			Assert.False(dictionary.ContainsAnyKey(new[] { "beta" }, StringComparison.Ordinal));
			dictionary.Remove("beta", StringComparison.OrdinalIgnoreCase);
			Assert.Equal(new[] { "Alpha" }, dictionary.Keys);
			Assert.Throws<ArgumentNullException>(() => dictionary.ContainsAnyKey(null));
		}

		[Fact]
		public void IDictionaryHelper_PullsAndCreates()
		{
			IDictionary<string, List<int>> dictionary = new Dictionary<string, List<int>>();
			// The first call creates and stores a list, and the second must return that same
			// instance. Pull removes what it returns, which is why the later Pull of "a" gets null
			// and PullAll finds only "B".
			var created = dictionary.GetNewOrExisting("a");
			Assert.Same(created, dictionary.GetNewOrExisting("a"));
			dictionary.Add("B", new List<int>());

			Assert.Null(dictionary.GetValueOrNull("missing"));
			Assert.Same(created, dictionary.GetValueOrNull("A", StringComparison.OrdinalIgnoreCase));
			Assert.Same(created, dictionary.Pull("A", StringComparison.OrdinalIgnoreCase));
			Assert.Null(dictionary.Pull("a"));
			Assert.Single(dictionary.PullAll());
			Assert.Empty(dictionary);
		}

		[Fact]
		public void EventHandlerHelper_RaisesWithTypedArguments()
		{
			EventArgs<string, int> received = null;
			EventHandler<EventArgs<string, int>> handler = (sender, e) => received = e;
			handler.Raise(this, new EventArgs<string, int>("a", 2));
			Assert.Equal("a", received.Argument1);
			Assert.Equal(2, received.Argument2);

			// The plain overload passes the sender through. The last call, on a null handler,
			// passes only if raising nothing throws nothing.
			object plainSender = null;
			EventHandler plain = (sender, e) => plainSender = sender;
			plain.Raise(this);
			Assert.Same(this, plainSender);
			((EventHandler) null).Raise(this);
		}

		[Fact]
		public void FileSystemInfoHelper_NamesRootsAgeAndXml()
		{
			var path = Path.Combine(Path.GetTempPath(), "helpers-" + Guid.NewGuid() + ".xml");
			new Sample { Name = "n", Count = 3 }.WriteToXmlFile(path);
			var file = new FileInfo(path);
			try
			{
				Assert.Equal(Path.Combine(file.DirectoryName, Path.GetFileNameWithoutExtension(path) + "-old.xml"), file.AppendToName("-old"));
				Assert.Equal(@"a\b\", FileSystemInfoHelper.FullNameSlashed(" a\\b "));
				Assert.Equal(3, file.ReadXmlFile<Sample>().Count);
				Assert.Null(new FileInfo(path + ".missing").ReadXmlFile<Sample>());
				// A file just written is not older than an hour. After its last write time is set
				// two hours back it is, yet a zero span is still expected to report not expired.
				Assert.False(file.IsExpired(FileTimeType.LastWrite, TimeSpan.FromHours(1)));
				file.LastWriteTime = DateTime.Now.AddHours(-2);
				Assert.True(file.IsExpired(FileTimeType.LastWrite, TimeSpan.FromHours(1)));
				Assert.False(file.IsExpired(FileTimeType.LastWrite, TimeSpan.Zero));
				Assert.Throws<ArgumentException>(() => file.IsExpired(FileTimeType.Null, TimeSpan.FromHours(1)));
				Assert.Equal(@"Data\x.txt", new FileInfo(@"C:\Data\x.txt").RemoveRoot());
				Assert.Equal(@"D:\Data\x.txt", new FileInfo(@"C:\Data\x.txt").ReplaceRoot(@"D:"));
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void PointAndSizeArithmetic()
		{
			// Worked values: (3,4) plus (10,-2) is (13,2); the rectangle from (2,3) to (5,8) has
			// size (3,5); (4,10) times 0.5 is (2,5).
			Assert.Equal(new Point(13, 2), new Point(3, 4).Add(new Size(10, -2)));
			Assert.Equal(new Size(3, 4), new Point(3, 4).ToSize());
			Assert.Equal(new Rectangle(2, 3, 3, 5), new Point(5, 8).ToRectangle(new Point(2, 3)));
			Assert.Equal(new Size(4, 6), new Size(1, 2).Plus(3, 4));
			Assert.Equal(new Size(4, 6), new Size(1, 2).Plus(new Size(3, 4)));
			Assert.Equal(new Size(2, 5), new Size(4, 10).Times(0.5M));
		}

		[Fact]
		public void Progress_FormatsMessageIndexAndFile()
		{
			Assert.Equal("Copy 2", new Progress("Copy {0}", 2).ToString());
			Assert.Throws<ArgumentNullException>(() => new Progress("", 1));
			var progress = new FileProgress("Copying") { FileIndex = 3, TotalFiles = 12, FileName = "a.txt" };
			// The index is zero-padded to as many digits as the total has: 12 has two, giving 03,
			// and 120 has three, giving 003.
			Assert.Equal("Copying (03 of 12): a.txt", progress.ToString());
			progress.TotalFiles = 120;
			Assert.Equal("Copying (003 of 120): a.txt", progress.ToString());
		}

		[Fact]
		public void ApproveAllServerCertificates_ApprovesEveryError()
		{
			Assert.True(ServicePointManagerHelper.ApproveAllServerCertificates(null, null, null, SslPolicyErrors.RemoteCertificateChainErrors));
			Assert.True(ServicePointManagerHelper.ApproveAllServerCertificates(this, null, null, SslPolicyErrors.None));
		}

		[Fact]
		public void TraceSwitchHelper_FollowsTheLevel()
		{
			var traceSwitch = new TraceSwitch("helpers", "test") { Level = TraceLevel.Warning };
			Assert.True(traceSwitch.IsTracingEnabled(TraceLevel.Error));
			Assert.True(traceSwitch.IsTracingEnabled(TraceLevel.Warning));
			Assert.False(traceSwitch.IsTracingEnabled(TraceLevel.Info));
			// Off is 0, lower than Warning, yet it is expected to give false, and a null switch
			// enables nothing.
			Assert.False(traceSwitch.IsTracingEnabled(TraceLevel.Off));
			Assert.False(((TraceSwitch) null).IsTracingEnabled(TraceLevel.Error));
		}

		[Fact]
		public void TypeHelper_AssemblyFolderAndFields()
		{
			Assert.Equal(Path.GetDirectoryName(typeof(StringHelper).Assembly.Location), typeof(StringHelper).AssemblyFolderPath());
			Assert.Throws<ArgumentNullException>(() => ((Type) null).AssemblyFolderPath());
			Assert.Contains("field", typeof(Sample).FieldInfoByName().Keys);
			// The field lookup includes non-public fields, such as the hidden backing field of the
			// Name auto-property, as well as the public field.
			Assert.True(typeof(Sample).FieldInfoByName().ContainsKey("<Name>k__BackingField"));
		}

		[Fact]
		public void WriteToFiles_ReadBackByType()
		{
			var path = Path.Combine(Path.GetTempPath(), "helpers-" + Guid.NewGuid());
			var sample = new Sample { Name = "n", Count = 3 };
			try
			{
				// One path serves all three formats. Each write replaces the file and is read back
				// with its matching reader before the next write.
				sample.WriteToBinaryFile(path);
				Assert.Equal(3, ((Sample) typeof(Sample).ReadFromBinaryFile(path)).Count);
				sample.WriteToXmlFile(path);
				Assert.Equal("n", ((Sample) typeof(Sample).ReadFromXmlFile(path)).Name);
				sample.WriteToXmlFileViaDataContract(path);
				Assert.Equal("n", ((Sample) typeof(Sample).ReadFromXmlFileViaDataContract(path)).Name);
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void XPathNavigatorHelper_ReadsAttributesAndValues()
		{
			var navigator = new XPathDocument(new StringReader("<r><i a='1' b='2'>x</i></r>")).CreateNavigator().SelectSingleNode("/r/i");
			Assert.Equal("2", navigator.ReadAttribute("b"));
			Assert.Null(navigator.ReadAttribute("c"));
			Assert.Equal(new Dictionary<string, string> { { "a", "1" }, { "b", "2" } }, navigator.ReadAttributes());
			// After the attribute reads, the navigator still stands on element i, so the helpers
			// do not leave it moved.
			Assert.Equal("i", navigator.Name);
			var root = navigator.SelectSingleNode("/");
			Assert.Equal("x", root.ReadString(null, "/r/i"));
			Assert.Equal(1, root.Select(null, "//i").Count);
			Assert.Throws<ArgumentNullException>(() => ((XPathNavigator) null).ReadAttribute("a"));
		}

		[Fact]
		public void ExceptionHelper_TellsLogOnFailures()
		{
			Assert.True(new Win32Exception(1326).IsLogOnFailure());
			Assert.False(new Win32Exception(5).IsLogOnFailure());
			Assert.False(new InvalidOperationException().IsLogOnFailure());
			Assert.False(new InvalidOperationException().IsSqlServerInaccessible());
		}

		[Fact]
		public void ThrowToSilverlight_CarriesCodeAndReason()
		{
			var fault = Assert.Throws<FaultException>(() => new Win32Exception(1326).ThrowToSilverlight());
			// The fault code joins the exception's type name and its native error code with a
			// semicolon.
			Assert.Equal("Win32Exception;1326", fault.Code.Name);
			Assert.Contains("Win32Exception.NativeErrorCode", fault.Reason.ToString());

			InvalidOperationException thrown = null;
			try { throw new InvalidOperationException("boom"); }
			catch (InvalidOperationException exception) { thrown = exception; }
			fault = Assert.Throws<FaultException>(() => thrown.ThrowToSilverlight("E1"));
			Assert.Equal("E1", fault.Code.Name);
			Assert.Contains("boom", fault.Reason.ToString());
			// The exception was thrown in this method, so its stack trace names the method. The
			// reason is expected not to name it, so only the message goes into the reason.
			Assert.DoesNotContain("ThrowToSilverlight_CarriesCodeAndReason", fault.Reason.ToString());

			fault = Assert.Throws<FaultException>(() => ExceptionHelper.ThrowToSilverlight("E2"));
			Assert.Equal("E2", fault.Code.Name);
		}
	}
}
