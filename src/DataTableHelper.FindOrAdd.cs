/*
 * Returns the first row that passes IsNotNullOrDeleted and whose value in the column equals value
 * by object.Equals; otherwise it returns a NewRow with that value set, not yet added to Rows.
 */
namespace Helpers.Extensions
{
	using System;
	using System.Data;

	public static partial class DataTableHelper
	{
		public static DataRow FindOrAdd(this DataTable dataTable, DataColumn dataColumn, object value)
		{
			if(dataTable == null)
				throw new ArgumentNullException("dataTable");
			if(dataColumn == null)
				throw new ArgumentNullException("dataColumn");

			foreach(DataRow dataRow in dataTable.Rows)
			{
				if(dataRow.IsNotNullOrDeleted() && Equals(dataRow[dataColumn], value))
					return dataRow;
			}

			var newRow = dataTable.NewRow();
			newRow[dataColumn] = value;
			return newRow;
		}
	}
}
