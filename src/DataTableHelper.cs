/*
 * Fills or refreshes a lookup DataTable from an enum. Each enum member becomes a row keyed by its
 * converted value, and its name goes into a chosen name column. Any other column takes the value
 * of a DataValueAttribute on that member whose DataValueType text matches the column name. The
 * shorter overloads wrap the skip value in a list or pass null, then delegate to the full
 * overload.
 */
namespace Helpers.Extensions
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.Linq;
	using System.Reflection;

	public static partial class DataTableHelper
	{
		[SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
        [CLSCompliant(false)]
		public static void LoadByEnum<T>(this DataTable dataTable, DataColumn idDataColumn, DataColumn nameDataColumn) where T : struct, IComparable, IFormattable, IConvertible
		{
			LoadByEnum<T>(dataTable, idDataColumn, nameDataColumn, null);
		}

		[CLSCompliant(false)]
		public static void LoadByEnum<T>(this DataTable dataTable, DataColumn idDataColumn, DataColumn nameDataColumn, T skippedValue) where T : struct, IComparable, IFormattable, IConvertible
		{
			LoadByEnum<T>(dataTable, idDataColumn, nameDataColumn, new List<T>{ skippedValue });
		}

		[CLSCompliant(false)]
		public static void LoadByEnum<T>(this DataTable dataTable, DataColumn idDataColumn, DataColumn nameDataColumn, IEnumerable<T> skippedValues) where T : struct, IComparable, IFormattable, IConvertible
		{
			if(dataTable == null)
				throw new ArgumentNullException("dataTable");

			var type = typeof(T);
			if(!type.IsEnum)
				throw new ArgumentException("Loading by enum requires the passed in type to be a type of enumeration.", "skippedValues");

			var values = Enum.GetValues(type);
			var fieldInfos = type.FieldInfoByName();
			// Contains runs only when IsNotNullOrEmpty reports a usable list, which covers the
			// null passed by the two-argument overload.
			var skipValues = skippedValues.IsNotNullOrEmpty();
			foreach(T enumValue in values)
			{
				if(skipValues && skippedValues.Contains(enumValue))
					continue;

				var enumName = Enum.GetName(type, enumValue);
				var fieldInfo = fieldInfos.GetValueOrNull(enumName);
				if(fieldInfo == null)
					continue;

				var dataValues = fieldInfo.GetCustomAttributes(typeof(DataValueAttribute), false).ToList<DataValueAttribute>();
				// The enum value is converted to the id column's type, so a member Red = 1 becomes
				// Int32 1 for an Int32 id column.
				var targetRow = dataTable.FindOrAdd(idDataColumn, enumValue.ToType(idDataColumn.DataType, CultureInfo.InvariantCulture));

				foreach(DataColumn column in dataTable.Columns)
				{
					object oldValue = targetRow[column];
					var columnName = column.ColumnName;
					if(column == idDataColumn) // skip id
						continue;

					if(column == nameDataColumn)
					{
						if(oldValue != null && oldValue != DBNull.Value && oldValue.Equals(enumName))
							continue;
						
						targetRow[column] = enumName;
						continue;
					}

					var dataValuesLength = dataValues.Count;
					for(var index = 0; index < dataValuesLength; index++)
					{
						var dataValue = dataValues[index];
						if(String.Compare(columnName, dataValue.DataValueType.ToString(), StringComparison.OrdinalIgnoreCase) != 0)
							continue;

						var newValue = dataValue.Value;
						if(newValue == null)
							continue;

						if(newValue == DBNull.Value)
							continue;

						if(newValue.Equals(oldValue))
							continue;

						targetRow[column] = newValue;
						// Removing the applied attribute keeps it from being matched again for a
						// later column; the break exits before the shifted indexes matter.
						dataValues.RemoveAt(index);
						break;
					}
				}
				// A row that is still detached, such as one created for a new member, is attached
				// only after all its columns are set.
				if(targetRow.RowState == DataRowState.Detached)
					dataTable.Rows.Add(targetRow);
			}
		}
	}
}
