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
			T?[] targetValues = new T?[endRow - startRow];
			T[] xref = column.xref;
			int nullValue = column.values; // the compiled value of a null row
			int compiledValue;

			for (int i = startRow, j = 0; i < endRow; i++, j++)
			{
				if (column.values < 255)
				{
					compiledValue = column.bitPacked ? column.compiledValuesbyten[i] : column.compiledValuesbyte[i];
				}
				else if (column.values < 65535)
				{
					compiledValue = column.bitPacked ? column.compiledValuesushortn[i] : column.compiledValuesushort[i];
				}
				else
				{
					compiledValue = column.bitPacked ? column.compiledValuesintn[i] : column.compiledValuesint[i];
				}
				targetValues[j] = compiledValue == nullValue ? null : xref[compiledValue];
			}
			return targetValues;
		}
	}
}
