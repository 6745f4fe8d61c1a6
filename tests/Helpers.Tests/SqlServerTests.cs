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
			_server = new Server(Settings.Parse(new[]
			{
				"Port=0", "DataFolder=" + DataFolder, "LogFolder=" + LogFolder,
				"Login=sa;Secret1;sysadmin", "Login=creator;Secret2;dbcreator", "Login=plain;Secret3;",
			}));
			_port = _server.Start();
		}

		public SqlConnection Open(string login = "sa", string password = "Secret1", string database = "")
		{
			var connection = new SqlConnection(string.Format("Data Source=127.0.0.1,{0};User ID={1};Password={2};Initial Catalog={3};Encrypt=false;Pooling=false", _port, login, password, database));
			connection.Open();
			return connection;
		}

		public object Scalar(SqlConnection connection, string text, string name = null, string value = null)
		{
			using (var command = new SqlCommand(text, connection))
			{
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
	}
}
