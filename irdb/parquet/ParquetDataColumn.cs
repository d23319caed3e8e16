using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Parquet;
using Parquet.File.Values.Primitives;
using Parquet.Schema;

namespace irdb.parquet
{
	// One column of a parquet row group as the import (GenerateIRDBTable) reads it and the export
	// (SaveInMemoryAsParquet) writes it: the field and its values. Parquet.Net up to 5.x had this class
	// (Parquet.Data.DataColumn, read with ReadColumnAsync, written with WriteColumnAsync); Parquet.Net 6
	// reads and writes typed memory instead, so DataColumnIO below does the reading and writing with the 6.x API.
	public class DataColumn
	{
		private Array data;
		private Array definedData;
		private int[] definitionLevels;
		private Func<Array> buildData;
		private Action<DataColumn> buildDefined;

		public DataField Field { get; }

		// one value per row: T[] for a required column, T?[] for a nullable one (string[] and byte[][] hold null)
		public Array Data
		{
			get
			{
				// The result is built once and cached, so later reads return the same array; for a
				// column from fromDefined, the loop below runs only on first access.
				if (data == null && buildData != null)
				{
					data = buildData();
				}
				return data;
			}
		}

		// the values of the rows that are not null, in row order
		public Array DefinedData
		{
			get
			{
				if (definedData == null && buildDefined != null)
				{
					// Fills both definedData and definitionLevels in one pass. A column from
					// fromRequired has no builder, so its DefinitionLevels stays null.
					buildDefined(this);
				}
				return definedData;
			}
		}

		// per row: Field.MaxDefinitionLevel when the row has a value, less when it is null
		public int[] DefinitionLevels
		{
			get
			{
				if (definitionLevels == null && buildDefined != null)
				{
					buildDefined(this);
				}
				return definitionLevels;
			}
		}

		// a column to write: its field and one value per row (an array of the field's type)
		public DataColumn(DataField field, object data)
		{
			Field = field;
			// Throws InvalidCastException if data is not an array; null is accepted and leaves
			// Data null.
			this.data = (Array)data;
		}

		// a column read from a required field: a value in every row
		internal static DataColumn fromRequired(DataField field, Array rows)
		{
			DataColumn column = new DataColumn(field, rows);
			column.definedData = rows;
			return column;
		}

		// a column read as the values of the defined rows plus the definition level of every row
		internal static DataColumn fromDefined<T>(DataField field, T[] definedData, int[] definitionLevels) where T : struct
		{
			DataColumn column = new DataColumn(field, null);
			column.definedData = definedData;
			column.definitionLevels = definitionLevels;
			column.buildData = () =>
			{
				T?[] rows = new T?[definitionLevels.Length];
				int maxLevel = field.MaxDefinitionLevel;
				// pos advances only on defined rows. For example, levels [1,0,1] with max 1 and
				// definedData [a,b] give rows [a,null,b].
				for (int row = 0, pos = 0; row < rows.Length; row++)
				{
					if (definitionLevels[row] == maxLevel)
					{
						rows[row] = definedData[pos++];
					}
				}
				return rows;
			};
			return column;
		}

		// a column read as one value per row, null for a null row
		internal static DataColumn fromRows<T>(DataField field, T[] rows) where T : class
		{
			DataColumn column = new DataColumn(field, rows);
			column.buildDefined = c =>
			{
				int[] levels = new int[rows.Length];
				List<T> defined = new List<T>(rows.Length);
				for (int row = 0; row < rows.Length; row++)
				{
					if (rows[row] != null)
					{
						// Null rows keep level 0, which is below the max of any nullable field.
						levels[row] = field.MaxDefinitionLevel;
						defined.Add(rows[row]);
					}
				}
				c.definitionLevels = levels;
				c.definedData = defined.ToArray();
			};
			return column;
		}
	}

	public static class DataColumnIO
	{
		// reads the whole column of field from this row group
		public static async Task<DataColumn> ReadColumnAsync(this ParquetRowGroupReader reader, DataField field)
		{
			// A row group with more than int.MaxValue rows throws OverflowException instead of
			// wrapping to a negative size.
			int rows = checked((int)reader.RowCount);
			Type type = field.ClrType;

			if (type == typeof(string) || type == typeof(ReadOnlyMemory<char>))
			{
				string[] values = new string[rows];
				await reader.ReadAsync(field, values);
				return DataColumn.fromRows(field, values);
			}
			if (type == typeof(byte[]) || type == typeof(ReadOnlyMemory<byte>))
			{
				byte[][] values = new byte[rows][];
				await reader.ReadAsync(field, values);
				return DataColumn.fromRows(field, values);
			}
			if (field is TimeDataField timeField)
			{
				// Parquet.Net 6 hands time of day columns out as the stored number (int milliseconds or
				// long microseconds/nanoseconds); the import reads them as TimeSpan
				return await readTime(reader, timeField, rows);
			}

			if (type == typeof(double)) return await readValues<double>(reader, field, rows);
			if (type == typeof(float)) return await readValues<float>(reader, field, rows);
			if (type == typeof(decimal)) return await readValues<decimal>(reader, field, rows);
			if (type == typeof(int)) return await readValues<int>(reader, field, rows);
			if (type == typeof(uint)) return await readValues<uint>(reader, field, rows);
			if (type == typeof(long)) return await readValues<long>(reader, field, rows);
			if (type == typeof(ulong)) return await readValues<ulong>(reader, field, rows);
			if (type == typeof(short)) return await readValues<short>(reader, field, rows);
			if (type == typeof(ushort)) return await readValues<ushort>(reader, field, rows);
			if (type == typeof(sbyte)) return await readValues<sbyte>(reader, field, rows);
			if (type == typeof(byte)) return await readValues<byte>(reader, field, rows);
			if (type == typeof(bool)) return await readValues<bool>(reader, field, rows);
			if (type == typeof(DateTime)) return await readValues<DateTime>(reader, field, rows);
			if (type == typeof(Guid)) return await readValues<Guid>(reader, field, rows);
			if (type == typeof(Interval)) return await readValues<Interval>(reader, field, rows);

			throw new NotSupportedException("Parquet column " + field.Name + " of type " + type + " cannot be read.");
		}

		private static async Task<DataColumn> readValues<T>(ParquetRowGroupReader reader, DataField field, int rows) where T : struct
		{
			T[] values = new T[rows];
			if (field.MaxDefinitionLevel == 0)
			{
				// required column: a value in every row
				await reader.ReadAsync<T>(field, values);
				return DataColumn.fromRequired(field, values);
			}
			int[] levels = new int[rows];
			// The values buffer is sized for every row, because the number of defined rows is not
			// known before the read.
			await reader.ReadRawAsync<T>(field, values, levels, null);
			return DataColumn.fromDefined(field, trimToDefined(values, levels, field.MaxDefinitionLevel), levels);
		}

		private static async Task<DataColumn> readTime(ParquetRowGroupReader reader, TimeDataField field, int rows)
		{
			int[] levels = field.MaxDefinitionLevel == 0 ? null : new int[rows];
			TimeSpan[] times = new TimeSpan[rows];
			if (field.ClrType == typeof(int))
			{
				int[] values = new int[rows];
				// The cast is needed: a null int[] converted to Memory<int> becomes an empty
				// memory rather than a null argument, and a required column must pass null.
				await reader.ReadRawAsync<int>(field, values, levels == null ? (Memory<int>?)null : levels, null);
				// This converts every slot, including the unused tail slots after the defined
				// values; trimToDefined drops them afterwards.
				for (int i = 0; i < rows; i++)
				{
					times[i] = TimeSpan.FromMilliseconds(values[i]);
				}
			}
			else
			{
				long[] values = new long[rows];
				await reader.ReadRawAsync<long>(field, values, levels == null ? (Memory<int>?)null : levels, null);
				for (int i = 0; i < rows; i++)
				{
					// One tick is 100 ns. So 1,234,567 ns becomes 12,345 ticks (division truncates
					// toward zero), and 1,500 µs becomes 15,000 ticks, which is 1.5 ms.
					times[i] = field.Precision == TimeUnitPrecision.Nanos ? TimeSpan.FromTicks(values[i] / 100)
						: field.Precision == TimeUnitPrecision.Micros ? TimeSpan.FromTicks(values[i] * 10)
						: TimeSpan.FromMilliseconds(values[i]);
				}
			}
			if (levels == null)
			{
				return DataColumn.fromRequired(field, times);
			}
			return DataColumn.fromDefined(field, trimToDefined(times, levels, field.MaxDefinitionLevel), levels);
		}

		// the raw read puts the values of the defined rows first: keep just those
		private static T[] trimToDefined<T>(T[] values, int[] levels, int maxLevel)
		{
			int defined = 0;
			for (int i = 0; i < levels.Length; i++)
			{
				if (levels[i] == maxLevel)
				{
					defined++;
				}
			}
			// This only ever shrinks the array. For example, levels [1,0,1] with max 1 give 2
			// defined rows, so 3 values are resized to 2. Array.Resize copies into a new array.
			if (defined < values.Length)
			{
				Array.Resize(ref values, defined);
			}
			return values;
		}

		// writes the column (the next field of the schema) into this row group
		public static Task WriteColumnAsync(this ParquetRowGroupWriter writer, DataColumn column)
		{
			DataField field = column.Field;
			// Reading Data here triggers the lazy row build for columns read with fromDefined. A
			// null Data matches no case and reaches the throw.
			switch (column.Data)
			{
				case string[] values: return writer.WriteAsync(field, values);
				case byte[][] values: return writer.WriteAsync(field, values);
				case float[][] values: return writeVectors(writer, field, values);
				case short[] values: return writeValues(writer, field, values);
				case short?[] values: return writer.WriteAsync<short>(field, values);
				case int[] values: return writeValues(writer, field, values);
				case int?[] values: return writer.WriteAsync<int>(field, values);
				case long[] values: return writeValues(writer, field, values);
				case long?[] values: return writer.WriteAsync<long>(field, values);
				case byte[] values: return writeValues(writer, field, values);
				case byte?[] values: return writer.WriteAsync<byte>(field, values);
				case decimal[] values: return writeValues(writer, field, values);
				case decimal?[] values: return writer.WriteAsync<decimal>(field, values);
				case Guid[] values: return writeValues(writer, field, values);
				case Guid?[] values: return writer.WriteAsync<Guid>(field, values);
				case bool[] values: return writeValues(writer, field, values);
				case bool?[] values: return writer.WriteAsync<bool>(field, values);
				case float[] values: return writeValues(writer, field, values);
				case float?[] values: return writer.WriteAsync<float>(field, values);
				case double[] values: return writeValues(writer, field, values);
				case double?[] values: return writer.WriteAsync<double>(field, values);
				case DateTime[] values: return writeValues(writer, field, values);
				case DateTime?[] values: return writer.WriteAsync<DateTime>(field, values);
			}
			throw new NotSupportedException("Parquet column " + field.Name + " cannot be written from " + (column.Data == null ? "null" : column.Data.GetType().ToString()) + ".");
		}

		// values of a column without nulls; a nullable field (e.g. the uniqueidentifier columns) takes them as nullable values
		private static Task writeValues<T>(ParquetRowGroupWriter writer, DataField field, T[] values) where T : struct
		{
			if (!field.IsNullable)
			{
				return writer.WriteAsync<T>(field, values);
			}
			// This copies the values into a nullable array so that a field that allows nulls gets
			// values it accepts.
			T?[] nullable = new T?[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				nullable[i] = values[i];
			}
			return writer.WriteAsync<T>(field, nullable);
		}

		// a vector column is a repeated float field: the floats of all rows one after another, a repetition
		// level of 0 starting each row; a null (or empty) vector is one null entry
		private static Task writeVectors(ParquetRowGroupWriter writer, DataField field, float[][] vectors)
		{
			int count = 0;
			foreach (float[] vector in vectors)
			{
				// A null or empty vector still takes one slot, so every row starts exactly one
				// entry. For example, [[1,2],null,[3]] counts 4.
				count += (vector == null || vector.Length == 0) ? 1 : vector.Length;
			}
			float?[] values = new float?[count];
			int[] repetitionLevels = new int[count];
			int pos = 0;
			foreach (float[] vector in vectors)
			{
				if (vector == null || vector.Length == 0)
				{
					values[pos] = null;
					// Empty and null vectors are both written as the same null entry, so the two
					// cannot be told apart when the column is read back.
					repetitionLevels[pos++] = 0;
					continue;
				}
				for (int i = 0; i < vector.Length; i++)
				{
					values[pos] = vector[i];
					// With [[1,2],null,[3]], values become [1,2,null,3] and repetition levels
					// become [0,1,0,0].
					repetitionLevels[pos++] = i == 0 ? 0 : 1;
				}
			}
			return writer.WriteAsync<float>(field, values, repetitionLevels);
		}
	}
}
