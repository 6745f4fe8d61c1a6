/*
 * Extension methods on DataRow that write a column only when the new value differs from the
 * current one, returning true exactly when a write happened so callers can track changes.
 */
namespace Helpers.Extensions
{
	using System;
	using System.Data;

	public static class DataRowHelper
	{
		public static bool ChangeValue<T>(this DataRow row, DataColumn column, T newValue)
		{
			if(row == null)
				throw new ArgumentNullException("row");
			if(column == null)
				throw new ArgumentNullException("column");
			// T must be exactly the column's DataType; a derived or nullable type is rejected
			// here.
			if(column.DataType != typeof(T))
				throw new ArgumentException("Invalid data type", "newValue");


			if(row.IsNull(column))
			{
				if((newValue as DBNull) != null)
					return false;
				row[column] = newValue;
			}
			else
			{
				// Equal values, by the stored object's Equals, leave the row untouched so its
				// RowState does not change.
				if(row[column].Equals(newValue))
					return false;
				row[column] = newValue;
			}
			return true;
		}

		public static bool IsNullOrDeleted(this DataRow dataRow)
		{
			return dataRow == null || dataRow.RowState == DataRowState.Deleted;
		}

		public static bool IsNotNullOrDeleted(this DataRow dataRow)
		{
			return dataRow != null && dataRow.RowState != DataRowState.Deleted;
		}

		public static bool UpdateWhenChanged(this DataRow row, DataColumn column, string newValue)
		{
			if(row == null)
				throw new ArgumentNullException("row");

			// A non-string stored value reads as null here and is handled like an empty one.
			string oldValue = row[column] as string;
			string value = (newValue ?? string.Empty).Trim();

			if(StringHelper.IsNullOrEmpty(value))
			{
				if(StringHelper.IsNullOrEmpty(oldValue))
				{
					return false;
				}
				else
				{
					row[column] = DBNull.Value;
					return true;
				}
			}
			else if(StringHelper.IsNullOrEmpty(oldValue))
			{
				row[column] = value;
				return true;
			}

			// Matching ignores case, so replacing "Foo" with " foo " trims to "foo", compares
			// equal and writes nothing.
			if(String.Compare(oldValue, value, StringComparison.OrdinalIgnoreCase) != 0)
			{
				row[column] = value;
				return true;
			}
			return false;
		}
	}
}
