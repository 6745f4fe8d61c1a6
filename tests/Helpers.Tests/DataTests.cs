/*
 * Tests DataTable and DataRow extension helpers with xUnit. Each fact builds its own table through
 * ColorTable, whose Description and Tooltip columns are named like the DataValueType members used
 * on the Color enum, and then asserts returned values, cell contents and the exception type thrown
 * for bad input.
 */
using System;
using System.Data;
using Helpers.Extensions;
using Xunit;

namespace Helpers.Tests
{
	public class DataTests
	{
		/// <summary>
		/// Red has both a description and a tooltip, and Blue has only a description, so Blue's
		/// Tooltip cell is expected to stay DBNull. Skipped is the value the load test passes to
		/// leave out.
		/// </summary>
		public enum Color
		{
			[DataValue(DataValueType.Description, "Warm"), DataValue(DataValueType.Tooltip, "Stop")]
			Red = 1,
			[DataValue(DataValueType.Description, "Cold")]
			Blue = 2,
			Skipped = 3,
		}

		static DataTable ColorTable()
		{
			var table = new DataTable();
			table.Columns.Add("Id", typeof(int));
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Description", typeof(string));
			table.Columns.Add("Tooltip", typeof(string));
			return table;
		}

		[Fact]
		public void LoadByEnum_FillsRowsFromDataValues_AndUpdatesOnSecondCall()
		{
			var table = ColorTable();
			table.LoadByEnum(table.Columns["Id"], table.Columns["Name"], Color.Skipped);
			table.Rows[0]["Description"] = "changed";
			table.LoadByEnum(table.Columns["Id"], table.Columns["Name"], Color.Skipped);

			Assert.Equal(2, table.Rows.Count);
			var red = table.FindOrAdd(table.Columns["Id"], 1);
			Assert.Equal(new object[] { 1, "Red", "Warm", "Stop" }, red.ItemArray);
			Assert.Equal(new object[] { 2, "Blue", "Cold", DBNull.Value }, table.Rows[1].ItemArray);
		}

		[Fact]
		public void LoadByEnum_RejectsNullTableAndNonEnumType()
		{
			var table = ColorTable();
			Assert.Throws<ArgumentNullException>(() => DataTableHelper.LoadByEnum<Color>(null, table.Columns[0], table.Columns[1]));
			// int is not an enum, so this type argument is expected to be rejected at run time
			// with ArgumentException.
			Assert.Throws<ArgumentException>(() => table.LoadByEnum<int>(table.Columns[0], table.Columns[1]));
		}

		[Fact]
		public void ChangeValue_ReportsOnlyRealChanges()
		{
			var table = ColorTable();
			var row = table.Rows.Add(1, null, null, null);
			var name = table.Columns["Name"];

			// Going from null to "a" counts as a change, the same "a" again does not, and an int
			// for a string column throws ArgumentException.
			Assert.True(row.ChangeValue(name, "a"));
			Assert.False(row.ChangeValue(name, "a"));
			Assert.True(row.ChangeValue(name, "b"));
			Assert.Throws<ArgumentException>(() => row.ChangeValue(name, 5));
			Assert.Throws<ArgumentNullException>(() => row.ChangeValue<string>(null, "x"));
		}

		[Fact]
		public void UpdateWhenChanged_TrimsIgnoresCaseAndClearsBlank()
		{
			var table = ColorTable();
			var row = table.Rows.Add(1, null, null, null);
			var name = table.Columns["Name"];

			// Blank text on an empty cell counts as no change. Text is stored trimmed and compared
			// ignoring case, and null clears the cell to DBNull.
			Assert.False(row.UpdateWhenChanged(name, "  "));
			Assert.True(row.UpdateWhenChanged(name, " Red "));
			Assert.Equal("Red", row[name]);
			Assert.False(row.UpdateWhenChanged(name, "RED"));
			Assert.True(row.UpdateWhenChanged(name, null));
			Assert.Equal(DBNull.Value, row[name]);
		}

		[Fact]
		public void IsNullOrDeleted_SeesNullAndDeletedRows()
		{
			var table = ColorTable();
			var row = table.Rows.Add(1, null, null, null);
			// AcceptChanges comes first because Delete on a row still in the Added state takes it
			// out of the table, leaving it Detached rather than Deleted.
			table.AcceptChanges();
			Assert.True(row.IsNotNullOrDeleted());
			row.Delete();
			Assert.True(row.IsNullOrDeleted());
			Assert.True(((DataRow) null).IsNullOrDeleted());
			Assert.False(((DataRow) null).IsNotNullOrDeleted());
		}

		[Fact]
		public void ArgumentExceptions_NameTheArgument()
		{
			var empty = Assert.Throws<ArgumentNullOrEmptyException>(() => "".AssertArgumentIsNotNullOrDeleted("text"));
			var deleted = Assert.Throws<ArgumentNullOrDeletedException>(() => ObjectHelper.ToStringViaDataContractSerializer(null));
			Assert.Equal("text", empty.ParamName);
			Assert.Equal("value", deleted.ParamName);
			Assert.Contains("null or deleted", deleted.Message);
		}
	}
}
