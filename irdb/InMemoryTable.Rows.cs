/*
 * Holds the row-level and column-maintenance operations of an in-memory table. Inserts parse
 * string values into typed columns, and updates rebuild a column by merging new values into
 * existing ones. Deletion never removes data: a per-row flag array marks rows, and the cursor
 * methods (moveFirst, moveNext) skip the marked rows. Column compaction keeps the parallel arrays
 * columnNames, datatypes, datatype_enum and columns aligned with columnLookup, under
 * addColumnLock. Set operations and row-id tables are turned into deletion marks on this table.
 */
using System.Data.SqlTypes;
using System.Collections.Concurrent;
using System.Collections.Generic;
using LumenWorks.Framework.IO.Csv;
using System.IO.Compression;
using Parquet;
using Parquet.Data;
using Parquet.Serialization;
using System;

namespace irdb
{
	public partial class InMemoryTable
	{
		/// <summary>
		/// Asks each non-null column to drop its own indexes from the database, in column order.
		/// </summary>
		public void removeIndexes(InMemoryDatabase db)
		{

			for (int i = 0; i < this.columnCount; i++)
			{

				if (this.columns[i] != null)
				{
					this.columns[i].removeIndexes(db);
				}

			}

		}

		/// <summary>
		/// Same walk as removeIndexes, but each column removes foreign keys in the database that
		/// depend on it.
		/// </summary>
		public void removeDependentForeignKey(InMemoryDatabase db)
		{

			for (int i = 0; i < this.columnCount; i++)
			{

				if (this.columns[i] != null)
				{
					this.columns[i].removeDependantForeignKey(db);
				}

			}

		}

		/// <summary>
		/// Maps a .NET type name to the DataTypes enum by exact, case-sensitive match. Any name not
		/// listed, including null, yields DataTypes.UNKNOWN rather than an error.
		/// </summary>
		public DataTypes convertDataTypeToEnum(string datatype)
		{
			DataTypes datatype_enum = DataTypes.UNKNOWN;

			switch (datatype)
			{


				case "System.Boolean":
					datatype_enum = DataTypes.BOOLEAN;
					break;

				case "System.Byte":
					datatype_enum = DataTypes.BYTE;
					break;

				case "System.Byte[]":
					datatype_enum = DataTypes.BYTE_ARRAY;
					break;

				case "System.Int16":
					datatype_enum = DataTypes.INT16;
					break;

				case "System.Int32":
					datatype_enum = DataTypes.INT32;
					break;

				case "System.Int64":
					datatype_enum = DataTypes.INT64;
					break;

				case "System.Float":
					datatype_enum = DataTypes.FLOAT;
					break;

				case "System.Single":
					datatype_enum = DataTypes.SINGLE;
					break;

				case "System.Double":
					datatype_enum = DataTypes.DOUBLE;
					break;

				case "System.DateTime":
					datatype_enum = DataTypes.DATETIME;
					break;

				case "System.Decimal":
					datatype_enum = DataTypes.DECIMAL;
					break;
				case "System.Guid":
					datatype_enum = DataTypes.GUID;
					break;
				case "System.String":
					datatype_enum = DataTypes.STRING;
					break;
				case "System.Float[]":
					datatype_enum = DataTypes.VECTOR_FLOAT;
					break;
				case "System.RowVersion":
					datatype_enum = DataTypes.ROW_VERSION;
					break;
				default:
					break;
			}


			return datatype_enum;

		}


		/// <summary>
		/// Compacts the column arrays in place so only visible columns remain, in their original
		/// order. For example, with A (visible), B (hidden) and C (visible), A stays at 0, C moves
		/// to 1, slot 2 is cleared and columnCount becomes 2.
		/// </summary>
		public void removeHiddenColumns(InMemoryDatabase db)
		{

			int columnsRemoved = 0;

			// Holding addColumnLock keeps the parallel arrays from being read or extended while
			// entries shift.
			lock (addColumnLock)
			{
				for (int i = 0; i < this.columnCount; i++)
				{
					var column = this.columns[i];

					// Compaction depends on every slot below columnCount being filled, so a null
					// column aborts the whole operation.
					if (column == null)
					{
						ConLogger.WriteLine("Null Column Detected");
						throw new Exception("Null Column in Remove Hiddent Columns");
					}

					if (!column.isHidden())
					{
						// columnsRemoved is the next free slot for a kept column. It never passes
						// i, so copying down never overwrites a column that has not been visited
						// yet.
						columnNames[columnsRemoved] = columnNames[i];
						datatypes[columnsRemoved] = datatypes[i];
						datatype_enum[columnsRemoved] = datatype_enum[i];
						columns[columnsRemoved] = columns[i];

						if (columns[columnsRemoved] != null)
						{
							// The column's cached position must follow its new slot, or lookups by
							// cached index would reach the wrong column.
							columns[columnsRemoved].setCachedColumnIndex(columnsRemoved);
						}
						
						columnsRemoved++;
					}
					else
					{
						// A hidden column is removed from name lookup and loses its foreign keys
						// and indexes in the database before it is dropped from the arrays.
						columnLookup.TryRemove(column.getColumnName(), out column);
						column.dropForeignKeys(db);
						column.removeIndexes(db);
					}

				}

				// Clears the now-unused tail so no stale column references remain past the new
				// columnCount.
				for (int i = columnsRemoved; i < this.columnCount; i++)
				{
					columnNames[i] = null;
					datatypes[i] = null;
					datatype_enum[i] = DataTypes.STRING;
					columns[i] = null;
				}

				this.columnCount = columnsRemoved;

			}
		}


		/// <summary>
		/// Renames this table's columns by position to match another table. If the column counts
		/// differ it returns false and changes nothing.
		/// </summary>
		public bool rebuildColumnNames(InMemoryTable correctTable)
		{

			int correctColumnCount = correctTable.columnCount;
			if (correctTable.columnCount != this.columnCount)
				return false;

			// The lookup is rebuilt from scratch, so any null slot ends up with no lookup entry at
			// all.
			columnLookup.Clear();

			for (int i = 0; i < this.columnCount; i++)
			{
				if (this.columns[i] != null)
				{
					string colName = correctTable.columns[i].getColumnName();
					this.columns[i].setName(colName);
					columnNames[i] = colName;
					columnLookup.TryAdd(colName, this.columns[i]);
				}

			}

			return true;
		}

		/// <summary>
		/// Select field i sets the hidden flag of column i, matched purely by position.
		/// removeHiddenColumns then drops every column marked hidden.
		/// </summary>
		public void setColumnVisibility(InMemoryQuery query, InMemoryDatabase db)
		{

			List<SelectColumn> selectFields = query.getSelectFields();

			for (int i = 0; i < selectFields.Count; i++)
			{
				if (this.columns[i]!=null)
					this.columns[i].setHidden(selectFields[i].isHiddenColumn());
			}

			removeHiddenColumns(db);


		}

		/// <summary>
		/// Each column takes the properties at its own index, so the list needs at least
		/// columnCount entries.
		/// </summary>
		public void setTheoreticalProperties (List <ColumnProperties> theoreticalProperties)
		{

			for (int i = 0; i < this.columnCount; i++)
			{
				this.columns[i].setTheoreticalProperties(theoreticalProperties[i]);
			}

		}

		/// <summary>
		/// Allocates the deletion flag array, sized one past rowCount, only on first use. The check
		/// outside the lock avoids locking once deletion is already enabled.
		/// </summary>
		public void turnOnEnableDeletedRows()
		{
			if (!deletedRowsEnabled)
			{
				lock (addColumnLock)
				{
					this.isRowDeleted = new long[this.rowCount + 1];
					deletedRowsEnabled = true;
				}
			}
		}
		/// <summary>
		/// Marks every listed row as deleted; no trailing entries are ignored.
		/// </summary>
		public void deleteRows(int[] rowsToDelete)
		{
			deleteRows(rowsToDelete, 0);
		}

		/// <summary>
		/// Returns false when deletion was never enabled, because no flag array exists then.
		/// </summary>
		public bool isRowActuallyDeleted(int rowNumber)
		{

			if (deletedRowsEnabled)
			{

				return (this.isRowDeleted[rowNumber] == 1);

			}

			return false;
		}

		/// <summary>
		/// commonRows holds one flag per row. EXCEPT deletes rows flagged 1, and INTERSECT deletes
		/// rows flagged 0. For example, flags [1,0,1] delete rows 0 and 2 under EXCEPT but only row
		/// 1 under INTERSECT.
		/// </summary>
		public void processSetOperation(byte[] commonRows, SetOperation setOp)
		{
			turnOnEnableDeletedRows();
			containsDeletedRows = true;

			if (setOp == SetOperation.EXCEPT)
			{
				for (int i = 0; i < rowCount; i++)
				{
					if (commonRows[i] == 1)
					{
						this.isRowDeleted[i] = 1;
					}
				}
			}
			else if (setOp == SetOperation.INTERSECT)
			{
				for (int i = 0; i < rowCount; i++)
				{
					if (commonRows[i] == 0)
					{
						this.isRowDeleted[i] = 1;
					}

				}
			}
			else
			{
				throw new Exception("Set operation not supported");
			}
						
			
		}


		/// <summary>
		/// Sets the deletion flag for the first Length minus endValuesToIgnore entries of
		/// rowsToDelete. Repeated row numbers just set the same flag again.
		/// </summary>
		private void deleteRows(int[] rowsToDelete, int endValuesToIgnore)
		{


			if (!deletedRowsEnabled)
			{
				turnOnEnableDeletedRows();
			}


			int noOfRowsToDelete = rowsToDelete.Length - endValuesToIgnore;

			// containsDeletedRows is only set when at least one row is marked, so cursors keep
			// their plain path when the list is empty.
			if (noOfRowsToDelete>0)
				containsDeletedRows = true;

			for (int i = 0; i < noOfRowsToDelete; i++)
			{

				this.isRowDeleted[rowsToDelete[i]] = 1;

			}


		}

		/// <summary>
		/// The other table's first column holds the row numbers to delete. The last entry of its
		/// xref array is left out through endValuesToIgnore = 1.
		/// </summary>
		public void deleteRows(InMemoryTable table)
		{
			InMemoryColumn<int> rowIdColumn = (InMemoryColumn<int>) table.getColumn(0);


			this.deleteRows(rowIdColumn.xref,1);
		}

		/// <summary>
		/// Finds a composite column whose name is the member names joined by "||". For example,
		/// columns a and b look up "a||b". A null member yields null.
		/// </summary>
		public InMemoryColumnBase getCombinedColumn(InMemoryColumnBase[] p_columns)
		{
			for (int i = 0; i < p_columns.Length; i++)
			{
				if (p_columns[i] == null)
					return null;
			}

			string columnName = p_columns[0].getColumnName();

			for (int i = 1; i < p_columns.Length; i++)
			{
				columnName += "||" + p_columns[i].getColumnName();
			}

			return this.getColumn(columnName);

		}

		/// <summary>
		/// Returns null when any position is out of range; otherwise it behaves like the array
		/// overload.
		/// </summary>
		public InMemoryColumnBase getCombinedColumn(List<int> positions)
		{
			InMemoryColumnBase[] columnArray = getColumnArray(positions);
			if (columnArray == null)
				return null;

			return getCombinedColumn(columnArray);

			


		}

		/// <summary>
		/// Copies columns by position into a new array, returning null as soon as a position is
		/// outside 0..columnCount-1.
		/// </summary>
		public InMemoryColumnBase[] getColumnArray (List<int> positions)
		{
			InMemoryColumnBase[] columns = new InMemoryColumnBase[positions.Count];

			int counter = 0;
			foreach (int position in positions)
			{
				if (position < 0 || position >= this.columnCount)
					return null;

				columns[counter] = this.columns[position];

				counter++;
			}

			return columns;

		}

		/// <summary>
		/// Builds a column that repeats one value for the current rowCount rows and appends it
		/// after the last existing column.
		/// </summary>
		public void addConstantColumn<T>(T value, string columnName, string datatype) where T : IComparable<T>, IEquatable<T>
		{
			InMemoryColumnBase columnBase = InMemoryColumn<T>.generateConstantColumn(value, columnName, datatype, this.rowCount);
			columnBase.setTableName(this.tableName);
			addColumn(columnName, columnBase.getDataType(), columnBase, this.columnCount);
		}


		/// <summary>
		/// Builds a replacement column row by row, taking the next updated value at each affected
		/// row and the existing value everywhere else. effectedValues must list rows in ascending
		/// order, since rows are scanned only forward.
		/// </summary>
		public InMemoryColumnBase processUpdateColumn<T>(InMemoryColumnBase p_existingColumn, InMemoryColumnBase p_updatedValues, InMemoryColumn<int> updatedRowNumbers, int[] effectedValues) where T : IComparable<T>, IEquatable<T>
		{

			InMemoryColumn<T> existingColumn = (InMemoryColumn<T>)p_existingColumn;
			InMemoryColumn<T> newInMemoryColumn = new InMemoryColumn<T>();

			int existingRows = existingColumn.getRowCount();
			int updatedRows = p_updatedValues.getRowCount();

			int updatedRowNumber = effectedValues[0];

			newInMemoryColumn.setDataType(existingColumn.getDataType());

			// When both columns share a runtime type, values are read directly. Otherwise the
			// branch below reads them dynamically and casts each one to T.
			if (p_existingColumn.GetType() == p_updatedValues.GetType())
			{

				InMemoryColumn<T> updatedValues = (InMemoryColumn<T>)p_updatedValues;

				int j2 = 0;

				for (int i = 0; i < existingRows; i++)
				{
					if (i == updatedRowNumber && j2 < updatedRows)
					{
						newInMemoryColumn.Add(updatedValues.getValue(j2), p_updatedValues.isRowNull(j2));
						j2++;
						// Skips repeated entries for the same row, so only the first value given
						// for a row is used. With effectedValues [2,2,5] and values [x,y,z], row 2
						// gets x and row 5 gets z.
						for (; updatedRowNumber == effectedValues[j2] && j2 < updatedRows; j2++)
						{ }
						updatedRowNumber = effectedValues[j2];
					}
					else
					{
						newInMemoryColumn.Add(existingColumn.getValue(i), existingColumn.isRowNull(i));
					}
				}

			}
			else
			{
				dynamic updatedValues = p_updatedValues;

				int j2 = 0;

				for (int i = 0; i < existingRows; i++)
				{
					if (i == updatedRowNumber && j2 < updatedRows)
					{
						newInMemoryColumn.Add((T)updatedValues.getValue(j2), p_updatedValues.isRowNull(j2));
						j2++;
						for (; updatedRowNumber == effectedValues[j2] && j2 < updatedRows; j2++)
						{ }
						updatedRowNumber = effectedValues[j2];
					}
					else
					{
						newInMemoryColumn.Add(existingColumn.getValue(i), existingColumn.isRowNull(i));
					}
				}


			}

			// The new column is compiled and takes the old column's table and column name, so it
			// can stand in for the existing column.
			newInMemoryColumn.compile();
			newInMemoryColumn.setName(existingColumn.getTableName(), existingColumn.getColumnName());

			return newInMemoryColumn;
		}

		/// <summary>
		/// Selects the generic merge from the existing column's type name. System.Single and
		/// System.Float both use float, and any other type name throws.
		/// </summary>
		public InMemoryColumnBase processUpdateColumn(InMemoryColumnBase existingColumn, InMemoryColumnBase updatedValues, InMemoryColumn<int> updatedRowNumbers, int[] updatedRows)
		{

			string dataType = existingColumn.getDataType();
			InMemoryColumnBase newInMemoryColumn = null;

			switch (dataType)
			{
				case "System.Guid":
					newInMemoryColumn = this.processUpdateColumn<Guid>(existingColumn, updatedValues, updatedRowNumbers, updatedRows);

					break;

				case "System.String":
					newInMemoryColumn = this.processUpdateColumn<string>(existingColumn, updatedValues, updatedRowNumbers, updatedRows);

					break;
				case "System.Boolean":

					newInMemoryColumn = this.processUpdateColumn<bool>(existingColumn, updatedValues, updatedRowNumbers, updatedRows);

					break;
				case "System.Byte":

					newInMemoryColumn = this.processUpdateColumn<byte>(existingColumn, updatedValues, updatedRowNumbers, updatedRows);

					break;

				case "System.Byte[]":
					newInMemoryColumn = this.processUpdateColumn<ByteArray>(existingColumn, updatedValues, updatedRowNumbers, updatedRows);
					break;

				case "System.Int16":

					newInMemoryColumn = this.processUpdateColumn<Int16>(existingColumn, updatedValues, updatedRowNumbers, updatedRows);

					break;
				case "System.Int32":

					newInMemoryColumn = this.processUpdateColumn<int>(existingColumn, updatedValues, updatedRowNumbers, updatedRows);

					break;

				case "System.Int64":
					newInMemoryColumn = this.processUpdateColumn<long>(existingColumn, updatedValues, updatedRowNumbers, updatedRows);
					break;

				case "System.Single":
				case "System.Float":

					newInMemoryColumn = this.processUpdateColumn<float>(existingColumn, updatedValues, updatedRowNumbers, updatedRows);

					break;

				case "System.Double":

					newInMemoryColumn = this.processUpdateColumn<double>(existingColumn, updatedValues, updatedRowNumbers, updatedRows);

					break;


				case "System.DateTime":

					newInMemoryColumn = this.processUpdateColumn<double>(existingColumn, updatedValues, updatedRowNumbers, updatedRows);

					break;

				case "System.Decimal":

					newInMemoryColumn = this.processUpdateColumn<decimal>(existingColumn, updatedValues, updatedRowNumbers, updatedRows);

					break;
				case "System.Float[]":
					newInMemoryColumn = this.processUpdateColumn<VectorFloat>(existingColumn, updatedValues, updatedRowNumbers, updatedRows);

					break;

				default:
					throw new Exception("Unhandled Colunm in ProcessUpdateColumn");
			}

			return newInMemoryColumn;
		}




		/// <summary>
		/// The cursor is past the end once currentRow reaches rowCount.
		/// </summary>
		public bool isEOF()
		{
			return (this.currentRow >= this.rowCount);
		}

		/// <summary>
		/// Rows marked deleted at the start are skipped, but only when the table is compiled and
		/// contains deletions.
		/// </summary>
		public void moveFirst()
		{
			this.currentRow = 0;
			if (this.containsDeletedRows && isCompiled)
			{

				while (!isEOF() && this.isRowDeleted[this.currentRow] == 1)
				{
					this.currentRow++;
				}

			}


		}

		/// <summary>
		/// Moves on only if the current row has just been marked deleted, leaving the cursor where
		/// it is otherwise.
		/// </summary>
		public void moveNextAfterDelete()
		{
			if (!isEOF())
				if (this.isRowDeleted[this.currentRow] == 1)
					moveNext();
		}

		/// <summary>
		/// Advances at least one row, then past any run of deleted rows, stopping at EOF.
		/// </summary>
		public void moveNext()
		{
			this.currentRow++;
			if (this.containsDeletedRows)
			{

				while (!isEOF() && this.isRowDeleted[this.currentRow] == 1)
				{
					this.currentRow++;
				}

			}
		}


		/// <summary>
		/// Appends one row given as strings, one per column in table order. On success error is set
		/// to ""; every failure is reported through error rather than thrown.
		/// </summary>
		public void add(string[] values, out string error)
		{

			try
			{

				if (this.isCompiled)
				{
					error = "Table " + this.tableName + " is columnized and cannot be INSERTED into.";
					return;
				}

				if (values == null)
				{
					error = "String[] Param cannot be null.";
					return;
				}

				if (values.Length != this.columnCount)
				{
					error = "No of Columns when adding must match the number of columns in table";
					return;
				}

				// All values are parsed before any column changes. Each append is queued as an
				// action, so a parse failure returns before anything is written and no partial row
				// is left behind.
				lock (this.updateLock) // to make sure insert into has integrity.
				{


					int[] no = new int[columnCount];
					string columnName = null;
					string value = null;
					bool booResult = false;

					InMemoryColumnBase columnBase;

					ExpData baseExpData = ExpData.STRING;

					List<Action> pending = new List<Action>();

					for (int i = 0; i < columnCount; i++)
					{

						columnName = columnNames[i];
						value = values[i];

						columnBase = this.getColumn(i);

						baseExpData = columnBase.getBaseExpData();

						switch (baseExpData)
						{

							// Only a null string counts as null here; an empty string is stored as
							// a non-null value.
							case ExpData.STRING:
								InMemoryColumn<string> stringcolumn = (InMemoryColumn<string>)columnBase;
								string stringValue = value;
								pending.Add(() => stringcolumn.Add(stringValue, stringValue == null));
								break;

							case ExpData.DOUBLE:
								InMemoryColumn<double> doubleColumn = (InMemoryColumn<double>)columnBase;
								// For numeric and other typed columns, a null or empty value is
								// stored as null with a placeholder value.
								if (value == null || value.Length == 0)
								{
									pending.Add(() => doubleColumn.Add(0D, true));
									break;
								}
								double Doubleresult = 0;
								booResult = Double.TryParse(value, out Doubleresult);

								if (!booResult)
								{
									error = "Could not Parse " + value + " as a double in " + columnBase.getColumnName() + ".";
									return;
								}

								pending.Add(() => doubleColumn.Add(Doubleresult));

								break;

							case ExpData.INT:
								InMemoryColumn<int> intColumn = (InMemoryColumn<int>)columnBase;

								if (value == null || value.Length == 0)
								{
									pending.Add(() => intColumn.Add(0, true));
									break;
								}

								int intResult = 0;
								booResult = Int32.TryParse(value, out intResult);

								if (!booResult)
								{
									error = "Could not Parse " + value + " as an int in column " + columnBase.getColumnName() + ".";
									return;
								}

								pending.Add(() => intColumn.Add(intResult));
								break;

							case ExpData.LONG:
								InMemoryColumn<long> longColumn = (InMemoryColumn<long>)columnBase;

								if (value == null || value.Length == 0)
								{
									pending.Add(() => longColumn.Add(0, true));
									break;
								}


								long Result = 0;
								booResult = Int64.TryParse(value, out Result);

								if (!booResult)
								{
									error = "Could not Parse " + value + " as a long in " + columnBase.getColumnName() + ".";
									return;
								}

								pending.Add(() => longColumn.Add(Result));
								break;

							case ExpData.DATE:
								InMemoryColumn<double> dateColumn = (InMemoryColumn<double>)columnBase;

								if (value == null || value.Length == 0)
								{
									pending.Add(() => dateColumn.Add(0, true));
									break;
								}

								double dateresult = 0;
								// A date that parses to 0 is treated the same as a failed parse.
								dateresult = value.SafeParseDateTime() ?? 0;

								if (dateresult == 0)
								{
									error = "Could not parse " + value + " as a date in column " + columnName + ".";
									return;
								}

								pending.Add(() => dateColumn.Add(dateresult, dateresult == 0));
								break;

							case ExpData.SINGLE:
								InMemoryColumn<float> floatColumn = (InMemoryColumn<float>)columnBase;

								if (value == null || value.Length == 0)
								{
									pending.Add(() => floatColumn.Add(0, true));
									break;
								}

								float floatResult = 0F;
								booResult = float.TryParse(value, out floatResult);

								if (!booResult)
								{
									error = "Could not Parse " + value + " as a float in " + columnBase.getColumnName() + ".";
									return;
								}

								pending.Add(() => floatColumn.Add(floatResult));
								break;

							case ExpData.BOOLEAN:
								InMemoryColumn<bool> boolColumn = (InMemoryColumn<bool>)columnBase;

								if (value == null || value.Length == 0)
								{
									// A null boolean stores true as its placeholder value.
									pending.Add(() => boolColumn.Add(true, true));
									break;
								}

								bool boolValue;

								booResult = bool.TryParse(value, out boolValue);

								if (!booResult)
								{
									error = "Could not Parse " + value + " as a boolean in " + columnBase.getColumnName() + ".";
									return;
								}

								pending.Add(() => boolColumn.Add(boolValue));
								break;


							case ExpData.BYTE:
								InMemoryColumn<byte> byteColumn = (InMemoryColumn<byte>)columnBase;

								if (value == null || value.Length == 0)
								{
									pending.Add(() => byteColumn.Add(0, true));
									break;
								}

								byte byteValue = 0;

								booResult = byte.TryParse(value, out byteValue);

								if (!booResult)
								{
									error = "Could not Parse " + value + " as a byte in " + columnBase.getColumnName() + ".";
									return;
								}

								pending.Add(() => byteColumn.Add(byteValue));
								break;

							case ExpData.SHORT:
								InMemoryColumn<short> shortColumn = (InMemoryColumn<short>)columnBase;

								if (value == null || value.Length == 0)
								{
									pending.Add(() => shortColumn.Add(0, true));
									break;
								}

								short shortValue = 0;

								booResult = short.TryParse(value, out shortValue);

								if (!booResult)
								{
									error = "Could not Parse " + value + " as a short in " + columnBase.getColumnName() + ".";
									return;
								}

								pending.Add(() => shortColumn.Add(shortValue));
								break;


							case ExpData.NULL:
								InMemoryColumnBase nullColumn = columnBase;
								pending.Add(() => nullColumn.addNull());
								break;

							case ExpData.DECIMAL:
								InMemoryColumn<decimal> decimalColumn = (InMemoryColumn<decimal>)columnBase;
								if (value == null || value.Length == 0)
								{
									pending.Add(() => decimalColumn.Add(Decimal.Zero, true));
									break;
								}

								decimal decimalresult = 0;
								booResult = decimal.TryParse(value, out decimalresult);

								if (!booResult)
								{
									error = "Could not Parse " + value + " as a decimal in " + columnBase.getColumnName() + ".";
									return;
								}

								pending.Add(() => decimalColumn.Add(decimalresult));

								break;
							case ExpData.VECTOR_FLOAT:
								InMemoryColumn<VectorFloat> vectorColumn = (InMemoryColumn<VectorFloat>)columnBase;

								if (value == null || value.Length == 0)
								{
									pending.Add(() => vectorColumn.Add(null, true));
									break;
								}

								bool isNull;

								VectorFloat vectorResult = ConvertVectorFloat(value,out isNull, out booResult);

								if (!booResult)
								{
									error = "Could not Parse " + value + " as a Vector in " + columnBase.getColumnName() + ".";
									return;
								}

								// A column width of 0 accepts vectors of any length. Otherwise a
								// non-null vector must match the width exactly; for example, a
								// width of 3 rejects a 4-float vector.
								int columnWidth = vectorColumn.getColumnWidth();
								int lengthOfVector = vectorResult.floats.Length;

								if (columnWidth > 0 && (!isNull) && columnWidth != lengthOfVector)
								{
									error = "Cannot add a vector of size " + lengthOfVector + " to column " + columnBase.getColumnName() + " which has a vector size of " + columnWidth + ".";
									return;

								}

								pending.Add(() => vectorColumn.Add(vectorResult, isNull));
								break;

							default:
								error = "Unsupported Datatype in Add";
								return;

						}

					}


					// Runs the queued appends only after every column has parsed.
					foreach (Action pendingAdd in pending)
						pendingAdd();

					rowCount++;

					// The limit is checked after the row has been appended and counted, so the row
					// remains in the table when this error is returned.
					if (rowCount > InMemoryDatabase.MAX_ROWS)
					{
						error = "Maximum row count of " + InMemoryDatabase.MAX_ROWS + " exceeded while adding row.";
						return;
					}

					error = "";

				}
			}
			catch (Exception e)
			{
				error = "Invalid conversion in Add Statement. " + e.Message;
			}
		}

		/// <summary>
		/// Places named values into their column positions and passes them to the positional add.
		/// Columns that are not named stay null and get that column type's null handling.
		/// </summary>
		public void add(List<string> columnNames, List<string> values, out string error)
		{

			try
			{

				if (this.isCompiled)
				{
					error = "Table " + this.tableName + " is columnized and cannot be INSERTED into.";
					return;
				}

				if (columnNames.Count != values.Count)
				{
					error = "The number of values need to match the number of column names when adding records.";
					return;
				}

				int[] no = new int[columnCount];
				string[] cells = new string[columnCount];
				string columnName = null;
				string value = null;

				for (int i = 0; i < columnNames.Count; i++)
				{

					columnName = columnNames[i];
					value = values[i];

					int position = this.getColumnIndex(columnName);

					// An unknown name throws, and the catch below turns it into the error message.
					// If a name repeats, its last value is the one used.
					if (position == -1)
						throw new Exception("Column " + columnName + " not found in table.");

					cells[position] = value;
				}

				this.add(cells, out error);
			}
			catch (Exception e)
			{
				error = "Invalid conversion in Insert Statement. " + e.Message;
			}
		}



	}
}
