/*
 * Exercises the registry, SQL Server discovery, WCF fault, shared-memory and certificate-store
 * helpers against real state of the current user and the local machine. Each test writes what it
 * needs under a unique or fixed key, store or folder, and asserts the helper results. It then
 * undoes its changes in a finally block, so a failed assertion still cleans up. The SQL Server
 * test writes under HKEY_LOCAL_MACHINE and so needs rights to change it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Threading;
using Helpers.Extensions;
using Microsoft.Win32;
using Xunit;

namespace Helpers.Tests
{
	public class PlatformTests
	{
		/// <summary>
		/// Base64-encoded certificate that the certificate test adds to and removes from the
		/// current user's personal store.
		/// </summary>
		const string Certificate = "MIICDDCCAXWgAwIBAgIUZAbxmdrtgZCgSeD+6qbWOXjYZFQwDQYJKoZIhvcNAQELBQAwFzEVMBMGA1UEAwwMaGVscGVycy10ZXN0MCAXDTI2MTIxODExMDI0MloYDzIxMjYxMTI0MTEwMjQyWjAXMRUwEwYDVQQDDAxoZWxwZXJzLXRlc3QwgZ8wDQYJKoZIhvcNAQEBBQADgY0AMIGJAoGBALOpFZG3A54HlUpj2D7+jTKyLPIg50047QEFBPH1Tfkw77RmpKYKwhuSa7q/al2+a50/6NTZvNfPlXb38qpdVsxwhiUsbJLFrIwYgnD8/GQqGMvsKYMpM9jiBJQjZoCPLCS1mGXbsVaOM8PezWy5YrPxnU61RMkAg1d86Jr/VfhhAgMBAAGjUzBRMB0GA1UdDgQWBBTnQPWHriL56PY62CId3SxoqsyXmzAfBgNVHSMEGDAWgBTnQPWHriL56PY62CId3SxoqsyXmzAPBgNVHRMBAf8EBTADAQH/MA0GCSqGSIb3DQEBCwUAA4GBAJVwG7TLrOgW3bXB8/nGblMcbWR1pa6z0h5OD6M+vMRgQE6OI0imjTVyzfvttiJ3ydE6BlirpumNfMyEorpc8mJX7361y4aPqK37Q7t3v4ODXdjxnVuh6lMMtCsoBhGcjUDUSjbhPCwgjhD+27e45vUr/EqX9g5V7YVryXJEUV7f";

		[Fact]
		public void RegistryKeyHelper_WritesReadsAndDeletesValues()
		{
			// A fresh GUID in N form (32 hex digits, no dashes) gives each run its own key under
			// HKCU, so leftovers of one run cannot affect another.
			var keyPath = @"Software\HelpersTests\" + Guid.NewGuid().ToString("N");
			var root = Registry.CurrentUser;
			try
			{
				// Writing into a key path that does not exist yet must create it.
				root.SetValueAsText(keyPath, "Text", "yes");
				root.SetValueAsInt32(keyPath, "Number", 42);
				root.SetValueAsBinary(keyPath, "Bytes", new byte[] { 1, 2 });
				// Text is rewritten unchanged and Number goes from 42 to 43, so reading 43 below
				// shows that an existing value is overwritten.
				root.SetValueAsText(keyPath, "Text", "yes");
				root.SetValueAsInt32(keyPath, "Number", 43);

				Assert.Equal("yes", root.GetValueAsText(keyPath, "Text"));
				Assert.Equal(43, root.GetValueAsInt32(keyPath, "Number"));
				// A missing subkey reads as null rather than throwing.
				Assert.Null(root.GetValueAsText(keyPath + @"\missing", "Text"));
				using (var key = root.OpenSubKey(keyPath))
				{
					// The string "yes" reads as true, while asking for bytes from a string value,
					// or an Int32 from a missing name, gives null instead of a conversion error.
					Assert.True(key.GetValueAsBool("Text"));
					Assert.Equal(new byte[] { 1, 2 }, key.GetValueAsBytes("Bytes"));
					Assert.Null(key.GetValueAsBytes("Text"));
					Assert.Null(key.GetValueAsInt32("Missing"));
				}
				// DeleteValueSafely reports true when it removes the value, false when the key
				// exists but the value is already gone, and true when the key itself is missing.
				Assert.True(root.DeleteValueSafely(keyPath, "Text"));
				Assert.False(root.DeleteValueSafely(keyPath, "Text"));
				Assert.True(root.DeleteValueSafely(keyPath + @"\missing", "Text"));
				Assert.Null(root.GetValueAsText(keyPath, "Text"));
				// An empty value name is rejected, with ParamName naming the argument.
				Assert.Equal("valueName", Assert.Throws<ArgumentNullOrEmptyException>(() => root.GetValueAsText(keyPath, "")).ParamName);
				// Called as a static method with a null root key, the extension throws
				// ArgumentNullException.
				Assert.Throws<ArgumentNullException>(() => RegistryKeyHelper.SetValueAsText(null, keyPath, "a", "b"));
			}
			finally
			{
				// Passing false keeps DeleteSubKeyTree from throwing if the key was never created.
				root.DeleteSubKeyTree(keyPath, false);
			}
		}

		[Fact]
		public void SqlServerHelper_FindsFoldersAndInstancesInTheRegistry()
		{
			// Temporary data and log folders whose paths the test writes into the registry as SQL
			// Server's default folders.
			var folder = Path.Combine(Path.GetTempPath(), "helpers-" + Guid.NewGuid());
			var data = Directory.CreateDirectory(Path.Combine(folder, "data")).FullName;
			var log = Directory.CreateDirectory(Path.Combine(folder, "log")).FullName;
			// Shop.MDF and Shop1.MDF already exist, so the next free data file name for Shop is
			// Shop2.MDF; the log folder holds no Shop.LDF, so the log name stays Shop.LDF.
			File.WriteAllText(Path.Combine(data, "Shop.MDF"), "");
			File.WriteAllText(Path.Combine(data, "Shop1.MDF"), "");
			var machine = Registry.LocalMachine;
			const string Server = @"Software\Microsoft\MSSQLServer\MSSQLServer";
			const string Instances = @"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL";
			const string Instance = @"SOFTWARE\Microsoft\Microsoft SQL Server\HELPERSTEST.SQLEXPRESS";
			try
			{
				machine.SetValueAsText(Server, "DefaultData", data);
				machine.SetValueAsText(Server, "DefaultLog", log);
				// Registers an instance named SQLEXPRESS whose settings live under the
				// HELPERSTEST.SQLEXPRESS key, with the version, edition, service pack and program
				// folder the helper reads.
				machine.SetValueAsText(Instances, "SQLEXPRESS", "HELPERSTEST.SQLEXPRESS");
				machine.SetValueAsText(Instance + @"\MSSQLServer\CurrentVersion", "CurrentVersion", "10.50.1600.1");
				machine.SetValueAsText(Instance + @"\Setup", "Edition", "Express Edition");
				machine.SetValueAsInt32(Instance + @"\Setup", "SP", 1);
				machine.SetValueAsText(Instance + @"\Setup", "SqlProgramDir", folder);

				Assert.Equal(data, SqlServerHelper.DefaultDataFolder);
				Assert.Equal(log, SqlServerHelper.DefaultLogFolder);
				Assert.Equal(Path.Combine(data, "Shop2.MDF"), SqlServerHelper.GetUniqueDataFilePath("Shop"));
				Assert.Equal(Path.Combine(log, "Shop.LDF"), SqlServerHelper.GetUniqueLogFilePath("Shop"));

				var info = SqlServerHelper.LocalServerInfos.First(server => server.RegistryKeyName == "HELPERSTEST.SQLEXPRESS");
				Assert.Equal("SQLEXPRESS", info.Name);
				Assert.Equal("Express Edition", info.Edition);
				Assert.Equal(1, info.ServicePack);
				// The four-part version 10.50.1600.1 maps to the 2008 R2 entry, and ToString shows
				// name, service pack and only the first three version parts.
				Assert.Equal(SqlServerInfo.MajorVersions[SqlServerVersion.V2008R2], info.Version);
				Assert.Equal("SQLEXPRESS (SP1) - 10.50.1600", info.ToString());
				// With Is64Bit copied from the instance, a version of 9.0 compares lower than
				// 10.50.
				Assert.True(info > new SqlServerInfo { Version = new Version(9, 0), Is64Bit = info.Is64Bit });

				// Without the SP value the instance is no longer listed, so the helper needs that
				// value to report an instance.
				machine.DeleteValueSafely(Instance + @"\Setup", "SP");
				Assert.DoesNotContain(SqlServerHelper.LocalServerInfos, server => server.RegistryKeyName == "HELPERSTEST.SQLEXPRESS");
			}
			finally
			{
				// Only the instance key and the values this test added are removed, leaving any
				// other settings under the shared server keys in place.
				machine.DeleteSubKeyTree(Instance, false);
				machine.DeleteValueSafely(Instances, "SQLEXPRESS");
				machine.DeleteValueSafely(Server, "DefaultData");
				machine.DeleteValueSafely(Server, "DefaultLog");
				Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void SilverlightFaultBehavior_TurnsFaultRepliesIntoStatus200()
		{
			// A bare endpoint dispatcher is enough: ApplyDispatchBehavior, given a null endpoint,
			// must add exactly one message inspector to its runtime.
			var dispatcher = new EndpointDispatcher(new EndpointAddress("http://localhost/service"), "Contract", "urn:test");
			new SilverlightFaultBehavior().ApplyDispatchBehavior(null, dispatcher);
			var inspector = Assert.Single(dispatcher.DispatchRuntime.MessageInspectors);

			// A SOAP 1.1 fault reply must come out of the inspector carrying an HTTP response
			// property with status 200.
			var fault = Message.CreateMessage(MessageVersion.Soap11, MessageFault.CreateFault(new FaultCode("Failed"), "boom"), "urn:fault");
			inspector.BeforeSendReply(ref fault, null);
			Assert.Equal(HttpStatusCode.OK, ((HttpResponseMessageProperty) fault.Properties[HttpResponseMessageProperty.Name]).StatusCode);

			// An ordinary reply gets no HTTP response property at all.
			var reply = Message.CreateMessage(MessageVersion.Soap11, "urn:reply");
			inspector.BeforeSendReply(ref reply, null);
			Assert.False(reply.Properties.ContainsKey(HttpResponseMessageProperty.Name));
		}

		[Fact]
		public void StringMemory_PassesShortAndLongMessagesWhole()
		{
			// Both instances open the same uniquely named memory with a size of 8, one to read and
			// one to write.
			var name = "helpers-" + Guid.NewGuid().ToString("N");
			var received = new List<string>();
			using (var reader = new StringMemory(name, 8))
			using (var writer = new StringMemory(name, 8))
			{
				// The callback runs off the test thread, so the list is locked both here and where
				// it is checked.
				reader.ReadAsync(message => { lock (received) received.Add(message); });
				writer.Write("short", TimeSpan.FromSeconds(10));
				// This message has 27 characters, more than the size of 8, yet it must arrive
				// whole and after the short one.
				writer.Write("a message longer than eight", TimeSpan.FromSeconds(10));
				// Polls up to 100 times at 50 ms, about 5 seconds, before disposing both ends.
				for (int wait = 0; wait < 100 && received.Count < 2; wait++)
					Thread.Sleep(50);
			}
			lock (received)
				Assert.Equal(new[] { "short", "a message longer than eight" }, received);
			// A size of 1 is out of range, and an empty name is rejected.
			Assert.Throws<ArgumentOutOfRangeException>(() => new StringMemory(name, 1));
			Assert.Throws<ArgumentNullOrEmptyException>(() => new StringMemory("", 8));
		}

		[Fact]
		public void Certificates_AddFindAndDeleteByFriendlyName()
		{
			var certificate = new X509Certificate2(Convert.FromBase64String(Certificate));
			using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
			{
				store.Open(OpenFlags.ReadWrite);
				try
				{
					// The helper is given only the store name and location; this store is closed
					// and reopened before its certificates are read back.
					certificate.AddOrReplaceByFriendlyName(StoreName.My, StoreLocation.CurrentUser);
					store.Close();
					store.Open(OpenFlags.ReadWrite);
					Assert.Contains(store.Certificates.Cast<X509Certificate2>(), found => found.Thumbprint == certificate.Thumbprint);
					// An empty name matches a certificate in the store, while "helpers" matches
					// none.
					Assert.NotNull(store.Certificates.FindFirstByFriendlyName("", StringComparison.Ordinal));
					Assert.Null(store.Certificates.FindFirstByFriendlyName("helpers", StringComparison.Ordinal));

					// Deleting by the name "helpers", through the store and through the
					// name-and-location overload, removes nothing here, so the added certificate
					// is still present.
					store.DeleteByFriendlyName("helpers");
					X509Certificate2Helper.DeleteByFriendlyName(StoreName.My, StoreLocation.CurrentUser, "helpers");
					Assert.Contains(store.Certificates.Cast<X509Certificate2>(), found => found.Thumbprint == certificate.Thumbprint);

					// A null certificate, a null search name, an empty delete name and a null
					// store are each rejected.
					Assert.Throws<ArgumentNullException>(() => ((X509Certificate2) null).AddOrReplaceByFriendlyName(StoreName.My, StoreLocation.CurrentUser));
					Assert.Throws<ArgumentNullException>(() => store.Certificates.FindFirstByFriendlyName(null, StringComparison.Ordinal));
					Assert.Throws<ArgumentNullOrEmptyException>(() => X509Certificate2Helper.DeleteByFriendlyName(StoreName.My, StoreLocation.CurrentUser, ""));
					Assert.Throws<ArgumentNullException>(() => X509StoreHelper.DeleteByFriendlyName(null, "helpers"));
				}
				finally
				{
					// Removal by the certificate itself runs even if an assertion fails, since the
					// friendly-name deletes above leave it in place.
					store.Remove(certificate);
				}
			}
		}
	}
}
