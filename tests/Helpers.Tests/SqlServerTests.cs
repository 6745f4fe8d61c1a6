/*
 * Tests the SqlConnection extension helpers against a local Server that a shared fixture starts on
 * a free port, with data and log folders under a temporary folder. Three logins cover the
 * permission cases: sa as sysadmin, creator as dbcreator and plain with no role. Each test opens
 * its own connections and creates uniquely named databases, so tests sharing the one server don't
 * clash. The last two tests check how login failures and refused connections are classified and
 * passed on to Silverlight as faults.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Helpers.Extensions;
using SqlServerStandIn;
using Xunit;

namespace Helpers.Tests
{
	/// <summary>
	/// xUnit creates one fixture for the whole test class and disposes it after the last test,
	/// stopping the server and deleting its folder.
	/// </summary>
	public sealed class SqlServerFixture : IDisposable
	{
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "helpers-sql-" + Guid.NewGuid().ToString("N"));
		public readonly string DataFolder, LogFolder;
		readonly Server _server;
		readonly int _port;

		public SqlServerFixture()
		{
			DataFolder = Directory.CreateDirectory(Path.Combine(Folder, "data")).FullName;
			LogFolder = Directory.CreateDirectory(Path.Combine(Folder, "log")).FullName;
			// Each Login entry gives name, password and server role, with the role empty for the
			// plain login; Start returns the port that Open connects to.
			_server = new Server(Settings.Parse(new[]
			{
				"Port=0", "DataFolder=" + DataFolder, "LogFolder=" + LogFolder,
				"Login=sa;Secret1;sysadmin", "Login=creator;Secret2;dbcreator", "Login=plain;Secret3;",
			}));
			_port = _server.Start();
		}

		public SqlConnection Open(string login = "sa", string password = "Secret1", string database = "")
		{
			// Pooling is off, so each dispose really closes the connection. With an empty Initial
			// Catalog the connection starts in master, as the property test asserts.
			var connection = new SqlConnection(string.Format("Data Source=127.0.0.1,{0};User ID={1};Password={2};Initial Catalog={3};Encrypt=false;Pooling=false", _port, login, password, database));
			connection.Open();
			return connection;
		}

		public object Scalar(SqlConnection connection, string text, string name = null, string value = null)
		{
			using (var command = new SqlCommand(text, connection))
			{
				// At most one parameter is bound; DDL statements go through here too and simply
				// return null.
				if (name != null) command.Parameters.AddWithValue(name, value);
				return command.ExecuteScalar();
			}
		}

		public void Dispose()
		{
			_server.Dispose();
			Directory.Delete(Folder, true);
		}
	}

	public class SqlServerTests : IClassFixture<SqlServerFixture>
	{
		readonly SqlServerFixture _sql;

		public SqlServerTests(SqlServerFixture sql)
		{
			_sql = sql;
		}

		string NewDatabase(SqlConnection connection)
		{
			// Db plus the first 8 hex digits of a GUID gives a new name for each call.
			var name = "Db" + Guid.NewGuid().ToString("N").Substring(0, 8);
			_sql.Scalar(connection, "CREATE DATABASE [" + name + "]");
			return name;
		}

		[Fact]
		public void GetDatabaseNames_AndVerify()
		{
			using (var connection = _sql.Open())
			{
				var first = NewDatabase(connection);
				var second = NewDatabase(connection);
				var names = connection.GetDatabaseNames();
				Assert.Contains(first, names);
				Assert.Contains(second, names);
				Assert.Contains("master", names);
				connection.Verify(TimeSpan.FromSeconds(30));
			}
		}

		[Fact]
		public void Permissions_ForSysAdminCreatorAndPlainLogin()
		{
			var timeout = TimeSpan.FromSeconds(30);
			using (var admin = _sql.Open())
			using (var creator = _sql.Open("creator", "Secret2"))
			using (var plain = _sql.Open("plain", "Secret3"))
			{
				var adminDatabase = NewDatabase(admin);
				var creatorDatabase = NewDatabase(creator);

				Assert.True(admin.IsSysAdmin(timeout));
				// sa owns every database. creator owns the one it created but not sa's, and may
				// create a missing one, while plain has none of these rights.
				Assert.True(admin.IsDBOwner(creatorDatabase, timeout));
				Assert.True(admin.IsDBCreatorOrOwner(adminDatabase, timeout));
				Assert.False(creator.IsSysAdmin(timeout));
				Assert.True(creator.IsDBOwner(creatorDatabase, timeout));
				Assert.False(creator.IsDBOwner(adminDatabase, timeout));
				Assert.True(creator.IsDBCreatorOrOwner("NotThereYet", timeout));
				Assert.False(creator.IsDBCreatorOrOwner(adminDatabase, timeout));
				Assert.False(plain.IsSysAdmin(timeout));
				Assert.False(plain.IsDBOwner(adminDatabase, timeout));
				Assert.False(plain.IsDBCreatorOrOwner("NotThereYet", timeout));
				Assert.Throws<ArgumentNullOrEmptyException>(() => plain.IsDBOwner("", timeout));
				Assert.Throws<ArgumentNullException>(() => SqlConnectionHelper.IsSysAdmin(null, timeout));
			}
		}

		[Fact]
		public void DefaultFoldersAndDataFileNames()
		{
			var withFiles = Directory.CreateDirectory(Path.Combine(_sql.Folder, "files")).FullName;
			var empty = Directory.CreateDirectory(Path.Combine(_sql.Folder, "empty")).FullName;
			File.WriteAllText(Path.Combine(withFiles, "Shop.MDF"), "");
			File.WriteAllText(Path.Combine(withFiles, "Shop_Log.LDF"), "");
			File.WriteAllText(Path.Combine(withFiles, "notes.txt"), "");
			using (var connection = _sql.Open())
			{
				// The server reports folders with backslashes and a trailing backslash, so the
				// expected value converts the fixture's path the same way.
				Assert.Equal(_sql.DataFolder.Replace('/', '\\') + "\\", connection.GetDefaultDataFolder());
				Assert.Equal(_sql.LogFolder.Replace('/', '\\') + "\\", connection.GetDefaultLogFolder());
				// Only the .MDF and .LDF names come back, in this order, and notes.txt is left
				// out; an empty folder gives an empty list.
				Assert.Equal(new[] { "Shop.MDF", "Shop_Log.LDF" }, connection.GetDataFileNames(new DirectoryInfo(withFiles + "/")));
				Assert.Empty(connection.GetDataFileNames(new DirectoryInfo(empty + "/")));
				Assert.Throws<ArgumentNullException>(() => connection.GetDataFileNames(null));
			}
		}

		[Fact]
		public void AddOrUpdateDatabaseProperty_AddsThenUpdates()
		{
			using (var connection = _sql.Open())
			{
				var database = NewDatabase(connection);
				const string ReadBack = "SELECT value FROM [{0}].sys.extended_properties WHERE major_id = 0 AND name = @name";
				// The name works with or without brackets. The first call adds the property and
				// the second changes it to "two", which is read back from the database's extended
				// properties.
				Assert.True(connection.AddOrUpdateDatabaseProperty("[" + database + "]", "Setting", "one"));
				Assert.True(connection.AddOrUpdateDatabaseProperty(database, "Setting", "two"));
				Assert.Equal("two", _sql.Scalar(connection, string.Format(ReadBack, database), "@name", "Setting"));
				// The helper leaves the connection in master afterwards.
				Assert.Equal("master", connection.Database);
				// A missing database gives false rather than an error.
				Assert.False(connection.AddOrUpdateDatabaseProperty("NoSuchDatabase", "Setting", "x"));
				Assert.Throws<ArgumentNullOrEmptyException>(() => connection.AddOrUpdateDatabaseProperty("", "Setting", "x"));
			}
		}

		[Fact]
		public void RenameDatabase_ChangesTheName()
		{
			using (var connection = _sql.Open())
			{
				var database = NewDatabase(connection);
				// A bracketed new name is stored without its brackets.
				connection.RenameDatabase(database, "[" + database + "New]");
				var names = connection.GetDatabaseNames();
				Assert.Contains(database + "New", names);
				Assert.DoesNotContain(database, names);
				Assert.Throws<ArgumentNullOrEmptyException>(() => connection.RenameDatabase(database, ""));
			}
		}

		[Fact]
		public void DropDatabase_DropsEvenWhileAnotherConnectionUsesIt()
		{
			using (var connection = _sql.Open())
			{
				var database = NewDatabase(connection);
				var used = NewDatabase(connection);
				// Dropping must work even while this second connection is in used; the first
				// database's .mdf file is checked to be gone afterwards.
				using (var other = _sql.Open(database: used))
				{
					Assert.True(connection.DropDatabase(database));
					Assert.True(connection.DropDatabase("[" + used + "]"));
				}
				var names = connection.GetDatabaseNames();
				Assert.DoesNotContain(database, names);
				Assert.DoesNotContain(used, names);
				Assert.False(File.Exists(Path.Combine(_sql.DataFolder, database + ".mdf")));
				Assert.False(connection.DropDatabase("NoSuchDatabase"));
			}
		}

		[Fact]
		public void ClearDatabase_LeavesTheDatabaseEmpty()
		{
			string database;
			using (var connection = _sql.Open())
				database = NewDatabase(connection);
			using (var connection = _sql.Open(database: database))
			{
				_sql.Scalar(connection, "CREATE SCHEMA [Sales]");
				_sql.Scalar(connection, "CREATE TABLE [Sales].[Orders] (Id int PRIMARY KEY, Name nvarchar(50) UNIQUE)");
				_sql.Scalar(connection, "CREATE VIEW [dbo].[OrderNames] AS SELECT Name FROM [Sales].[Orders]");
				_sql.Scalar(connection, "CREATE PROCEDURE [dbo].[CountOrders] AS SELECT COUNT(*) FROM [Sales].[Orders]");
				// Five objects: the Orders table, its primary key and unique constraints, the view
				// and the procedure; the schema itself is not in sys.objects.
				Assert.Equal(5, _sql.Scalar(connection, "SELECT COUNT(*) FROM sys.objects"));

				Assert.True(connection.ClearDatabase(database, TimeSpan.FromSeconds(30)));
				Assert.Equal(0, _sql.Scalar(connection, "SELECT COUNT(*) FROM sys.objects"));
				// Creating Sales again succeeds only because ClearDatabase also dropped the
				// schema.
				_sql.Scalar(connection, "CREATE SCHEMA [Sales]");
				Assert.False(connection.ClearDatabase("NoSuchDatabase", TimeSpan.FromSeconds(30)));
			}
		}

		[Fact]
		public void RestoreDatabase_FromABackupFileIntoANewName()
		{
			var backup = Path.Combine(_sql.Folder, "shop.bak");
			File.WriteAllText(backup, "backup");
			using (var connection = _sql.Open())
			{
				var database = NewDatabase(connection);
				// Restoring into a new name writes NameCopy.MDF and NameCopy_Log.LDF into the
				// default data folder; the source name need not exist on this server.
				connection.RestoreDatabase(backup, database, database + "Copy");
				Assert.Contains(database + "Copy", connection.GetDatabaseNames());
				Assert.True(File.Exists(Path.Combine(_sql.DataFolder, database + "Copy.MDF")));
				Assert.True(File.Exists(Path.Combine(_sql.DataFolder, database + "Copy_Log.LDF")));
				connection.RestoreDatabase(backup, "FromOtherServer", database + "Moved");
				Assert.Contains(database + "Moved", connection.GetDatabaseNames());

				// A missing backup file surfaces as a SqlException with number 3201, while an
				// empty path is rejected as an argument.
				var error = Assert.Throws<SqlException>(() => connection.RestoreDatabase(backup + ".missing", database, database + "Other"));
				Assert.Equal(3201, error.Number);
				Assert.Throws<ArgumentNullOrEmptyException>(() => connection.RestoreDatabase("", database, "x"));
			}
		}

		[Fact]
		public void WrongPassword_IsALogOnFailure()
		{
			// A wrong password raises error 18456, which counts as a log-on failure and not as an
			// unreachable server.
			var error = Assert.Throws<SqlException>(() => _sql.Open("sa", "wrong"));
			Assert.Equal(18456, error.Number);
			Assert.True(((Exception) error).IsLogOnFailure());
			Assert.False(((Exception) error).IsSqlServerInaccessible());
			// ThrowToSilverlight raises a FaultException whose code starts with the exception type
			// and number, and whose reason mentions SqlException.Number but not
			// SqlConnection.Open.
			var fault = Assert.Throws<FaultException>(() => error.ThrowToSilverlight());
			Assert.StartsWith("SqlException;18456;", fault.Code.Name);
			Assert.Contains("SqlException.Number", fault.Reason.ToString());
			Assert.DoesNotContain("SqlConnection.Open", fault.Reason.ToString());
		}

		[Fact]
		public void RefusedConnection_IsSqlServerInaccessible()
		{
			// Binding port 0 and then stopping the listener leaves a port nothing listens on, so
			// the connection is refused within the 5-second timeout.
			var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			listener.Start();
			var port = ((System.Net.IPEndPoint) listener.LocalEndpoint).Port;
			listener.Stop();
			using (var connection = new SqlConnection("Data Source=127.0.0.1," + port + ";User ID=sa;Password=x;Encrypt=false;Pooling=false;Connect Timeout=5"))
			{
				var error = Assert.Throws<SqlException>(() => connection.Open());
				Assert.True(((Exception) error).IsSqlServerInaccessible());
				Assert.False(((Exception) error).IsLogOnFailure());
			}
		}
	}
}
