using System;
using System.Collections.Generic;

namespace irdb
{
	public partial class InMemoryColumn<T>
	{
		// Compares the contents of this column with another column (InMemoryTable.Compare, e.g. a table against
		// the same table saved and loaded again): same datatype, same number of rows, and row by row the same
		// value or both null, whatever the internal layout (xref order, bit packing). echoToConsole reports the difference found.
		public bool Compare(InMemoryColumnBase other, bool echoToConsole)
		{
			if (other == null)
			{
				if (echoToConsole)
				{
					ConLogger.WriteLine("Column " + columnName + ": other column is null");
				}
				return false;
			}

			// The datatype string is checked first, ignoring case. A different T under the same
			// datatype is caught next.
			if (String.Compare(datatype, other.getDataType(), StringComparison.OrdinalIgnoreCase) != 0)
			{
				if (echoToConsole)
				{
					ConLogger.WriteLine("Column " + columnName + ": datatype is different " + datatype + " v " + other.getDataType());
				}
				return false;
			}

			InMemoryColumn<T> otherColumn = other as InMemoryColumn<T>;
			if (otherColumn == null)
			{
				if (echoToConsole)
				{
					ConLogger.WriteLine("Column " + columnName + ": other column holds " + other.getBaseType() + " not " + typeof(T));
				}
				return false;
			}

			if (rows != otherColumn.getRowCount())
			{
				if (echoToConsole)
				{
					ConLogger.WriteLine("Column " + columnName + ": row count is different " + rows + " v " + otherColumn.getRowCount());
				}
				return false;
			}

			// This uses default equality, not the collation comparer. Strings that the database
			// collation treats as equal but that differ in case count as different here.
			EqualityComparer<T> comparer = EqualityComparer<T>.Default;
			for (int row = 0; row < rows; row++)
			{
				// On an uncompiled coded column, isRowNull and getValue switch the column to the
				// 2D layout. Compare can therefore change the storage of either column.
				bool isNull = isRowNull(row);
				if (isNull != otherColumn.isRowNull(row))
				{
					if (echoToConsole)
					{
						ConLogger.WriteLine("Column " + columnName + ": row " + row + " is null in only one of the columns");
					}
					return false;
				}
				if (!isNull)
				{
					T value = getValue(row);
					T otherValue = otherColumn.getValue(row);
					if (!comparer.Equals(value, otherValue))
					{
						if (echoToConsole)
						{
							ConLogger.WriteLine("Column " + columnName + ": row " + row + " is different " + value + " v " + otherValue);
						}
						return false;
					}
				}
			}
			return true;
		}
	}
}
