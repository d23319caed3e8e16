using System;

namespace irdb
{
	public static class InMemoryColumnExtensions
	{
		// Like InMemoryColumnBase.getValuesAsArray(startRow, endRow) for a column of a value type, with null
		// where the row is null (parquet export of nullable columns). Only for a compiled column.
		public static T?[] getValuesAsNullableArray<T>(this InMemoryColumn<T> column, int startRow, int endRow) where T : struct, IComparable<T>, IEquatable<T>
		{
			if (!column.compiled)
			{
				throw new Exception("Trying to getValues on a column that is not compiled.");
			}
			// endRow is exclusive, so rows startRow to endRow - 1 are returned; startRow 5, endRow
			// 8 gives 3 values.
			T?[] targetValues = new T?[endRow - startRow];
			for (int i = startRow, j = 0; i < endRow; i++, j++)
			{
				// j is the result index, i - startRow.
				targetValues[j] = column.isRowNull(i) ? null : column.getValue(i);
			}
			return targetValues;
		}
	}
}
