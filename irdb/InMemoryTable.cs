/*
 * Holds a table as parallel per-position arrays of column names, type strings, type enums and
 * column objects, plus a case-insensitive name-to-column dictionary that has to stay in step with
 * those arrays. Tables are built by constructors that take a data reader, a DataTable, a parent
 * table with a row range, an existing column or a single value, and each ends by building the name
 * lookup and setting the compiled flag. A lookup by name can also build a hidden combined column
 * from names joined with "||". It uses addColumnLock and a per-name task dictionary so that
 * callers asking for the same combined column at once share a single build. Private Convert
 * helpers turn boxed reader values into typed values plus a null flag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Concurrent;

namespace irdb
{
    public partial class InMemoryTable
    {

        /// IMPORTANT: CONSTRUCTORS MUST CLOSE THE OBJECT AND BE READY FOR USE.

        public const int DEFAULT_MAX_COLUMNS = 1000;
        /// <summary>
        /// Taken from the database-wide counter once per instance. Clone builds through the
        /// parameterless constructor, so a clone gets a fresh version number rather than the
        /// source's.
        /// </summary>
        public long versionID = InMemoryDatabase.getNextTableVersionID();

        /// <summary>
        /// Number of slots in use. The arrays below are allocated with a fixed capacity at
        /// construction and can be longer, so loops stop at this count rather than at the array
        /// length.
        /// </summary>
        private int columnCount;
        /// <summary>
        /// Case-insensitive, so "Name" and "NAME" resolve to the same column. Hidden combined
        /// columns are stored here under their full "a||b" name.
        /// </summary>
        private ConcurrentDictionary<string, InMemoryColumnBase> columnLookup = new ConcurrentDictionary<string, InMemoryColumnBase>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Held while Clone copies the arrays and while a finished combined column is added, so
        /// those two paths never overlap on the same table.
        /// </summary>
        private readonly object addColumnLock = new object();
        /// <summary>
        /// columnNames, datatypes, datatype_enum and columns are parallel: index i in each
        /// describes the same column. Each column's cached index is expected to equal i.
        /// </summary>
        private string[] columnNames;
        private string[] datatypes;
        private DataTypes[] datatype_enum;
        private InMemoryColumnBase[] columns;
        private ConcurrentBag<string> dependentTempTables;
        private ConcurrentBag<String> freeVolatileColumns;

        public int rowCount;
        public bool cachable = true;
        public bool isTempTable = false;
        public bool isVolatile = false;
        public bool disableShredding = false;
        public bool isDependentOnForeignTable = false;
        public DateTime created = DateTime.UtcNow;
        public DateTime lastActive = DateTime.UtcNow;
        public bool isMetaData = false;
        public bool loadedFromDisk = false;
        public object updateLock = new object();
        public bool isCompiled = false;
        public bool isCompiling = false;
        public bool compileError = false;
        public bool isShreaded = false;
        public int rowImportLimit = -1;
        /// <summary>
        /// Created lazily under updateLock by getColumn. Maps a combined-column name to the task
        /// building it, so concurrent requests for that name wait on one build.
        /// </summary>
        public ConcurrentDictionary<string, Task> combinedColumnsBeingConstructed;

        private object compileLock = new object();
        private UsableBooleanFlag compilingFlag = new UsableBooleanFlag();
        private object dependentTableLock = new object();

        private string tableName;
        public string clusteredOn;
        private InMemoryIndex clusteredIndex;
        public bool deletedRowsEnabled;
        public bool containsDeletedRows;
        public long[] isRowDeleted;

        public int currentRow;




        /// <summary>
        /// Copies the table's settings, the parallel arrays and each column (through the column's
        /// clone method) while holding the source's addColumnLock. The clustered index is not
        /// carried over. The copy's lookup only gets entries for slots where both the column and
        /// its name are non-null. Returns null for a null source.
        /// </summary>
        public static InMemoryTable Clone(InMemoryTable source)
        {
            int toColumnNo = 0;
            if (source == null)
            {
                return null;
            }
            lock (source.addColumnLock)
            {

                InMemoryTable b = new InMemoryTable();
                b.columnCount = source.columnCount;
                b.rowCount = source.rowCount;
                b.isTempTable = source.isTempTable;
                b.isCompiled = source.isCompiled;
                b.cachable = source.cachable;
                // Arrays keep the source's full capacity, not just columnCount, so every slot
                // position in the copy matches the source.
                b.columnNames = new string[source.columnNames.Length];

                b.isMetaData = source.isMetaData;

                b.currentRow = source.currentRow;
                b.isVolatile = source.isVolatile;
                b.disableShredding = source.disableShredding;
                b.isDependentOnForeignTable = source.isDependentOnForeignTable;

                Array.Copy(source.columnNames, b.columnNames, source.columnNames.Length);
                b.datatypes = new string[source.datatypes.Length];
                Array.Copy(source.datatypes, b.datatypes, source.datatypes.Length);
                b.datatype_enum = new DataTypes[source.datatype_enum.Length];
                Array.Copy(source.datatype_enum, b.datatype_enum, source.datatype_enum.Length);
                // Read once into a local so the null check and the copy loop use the same array.
                InMemoryColumnBase[] sourceColumns = source.columns;
                if (sourceColumns == null)
                {
                    throw new Exception("Source Table has Null Columns in InMemoryTable.Clone");

                }

                b.columns = new InMemoryColumnBase[sourceColumns.Length];
                // A length mismatch means columns were being added or removed during the copy.
                // Throwing here avoids a copy whose parallel arrays disagree.
                if (b.datatypes.Length != b.datatype_enum.Length || b.columnNames.Length != b.datatypes.Length)
                {
                    throw new Exception("Array Length Mismatch in Clone. If you are seeing this Exception, it means you are trying a clone, while something is adding or removing columns.");
                }



                b.tableName = source.tableName;
                // The clustered index belongs to the source table, so the copy starts unclustered.
                b.clusteredOn = null;
                b.clusteredIndex = null;
                b.deletedRowsEnabled = source.deletedRowsEnabled;
                b.containsDeletedRows = source.containsDeletedRows;

                toColumnNo = sourceColumns.Length;

                for (int i = 0; i < toColumnNo; i++)
                {
                    // Null slots stay null and get no lookup entry.
                    if (sourceColumns[i] != null && source.columnNames[i] != null)
                    {
                        b.columns[i] = sourceColumns[i].clone();
                        b.columnLookup.TryAdd(source.columnNames[i], b.columns[i]);
                        if (b.columns[i] != null)
                        {
                            // The cached index has to match the slot, because getColumnIndex
                            // throws when they differ.
                            b.columns[i].setCachedColumnIndex(i);
                        }
                    }
                    else
                    {
                        b.columns[i] = null;
                    }
                }



                if (source.isRowDeleted != null)
                {
                    // Copying into a new array means later deletes in either table do not show up
                    // in the other.
                    b.isRowDeleted = new long[source.isRowDeleted.Length];
                    Array.Copy(source.isRowDeleted, b.isRowDeleted, source.isRowDeleted.Length);
                }

                return b;
            }
        }

        /// <summary>
        /// Removes a column by running a SELECT of every other visible column against the source's
        /// table name through db.execute, and returns the resulting table rather than changing the
        /// source. Returns the source itself when the column is absent. Returns null for a null
        /// source, a null result or any error text, which is passed back in errors.
        /// </summary>
        public static InMemoryTable removeColumn(InMemoryDatabase db, InMemoryTable source, string columnName, System.Threading.CancellationToken token, out string errors)
        {
            errors = "";
            if (source == null)
            {
                return null;
            }

            if (!source.containsColumn(columnName))
            {
                return source;
            }

            if (!source.isCompiled)
            {
                source.compileTable();
            }

            // getColumnNames leaves out hidden columns such as combined join columns, so they are
            // not carried into the new table.
            string[] columns = source.getColumnNames();
            List<string> columns2 = new List<string>(columns.Length);

            foreach (string col in columns)
            {
                // Case-insensitive, to match how the lookup dictionary treats names.
                if (string.Compare(col, columnName, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    columns2.Add(col);
                }
            }
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT ");
            int x = 0;
            foreach (string col in columns2)
            {
                if (x > 0)
                {
                    sql.Append(",");
                }
                sql.Append("[");
                // A closing bracket is doubled so the name stays inside its brackets: a column
                // named a]b is written as [a]]b].
                sql.Append(col.Replace("]", "]]"));
                sql.Append("]");
                x++;
            }
            sql.Append(" FROM [");
            sql.Append(source.getTableName().Replace("]","]]"));
            sql.Append("]");

            string sqlText = sql.ToString();

            string elapsedTime;

            // The query is resolved by table name inside db.
            InMemoryTable newTable = db.execute(sqlText, out errors, out elapsedTime, token);
            
            // Any error text counts as failure, even when a table came back.
            if (newTable == null || errors.Length > 0)
            {
                return null;
            }
            
            return newTable;
            
        }

        /// <summary>
        /// Copies the row count, the temp, compiled and cachable flags, and the name. setTableName
        /// also renames every column and may set isTempTable again based on the name.
        /// </summary>
        public void copyOverSettingsFromParent(InMemoryTable parent)
        {
            rowCount = parent.rowCount;
            isTempTable = parent.isTempTable;
            isCompiled = parent.isCompiled;
            cachable = parent.cachable;
            setTableName(parent.getTableName());
        }

        /// <summary>
        /// Indexes the columns array directly: an out-of-range index or an empty slot throws
        /// instead of returning null.
        /// </summary>
        public object getData(int row, int columnNo)
        {
            return columns[columnNo].getValueObj(row);
        }

        public int getColumnCount() {
          return this.columnCount;
        }

        /// <summary>
        /// Renames the table and each non-null column up to columnCount. A name containing
        /// "_tempx89" sets isTempTable, and this method never clears that flag.
        /// </summary>
        public void setTableName(String name)
        {
            tableName = name;
            for (int idx = 0; idx < this.columnCount; idx++)
            {
                if (this.columns[idx] != null)
                {
                    this.columns[idx].setTableName(name);
                }
             
            }
            if (name.Contains("_tempx89"))
            {
                isTempTable = true;
            }
         }

        /// <summary>
        /// Checks the case-insensitive lookup, so combined columns that have already been built
        /// count as present.
        /// </summary>
        public bool containsColumn(string columnName)
        {
            return columnLookup.ContainsKey(columnName);
        }

        public String getTableName()
        {
            return tableName;
        }



        /// <summary>
        /// Returns null for an index at or past the array capacity. Slots between columnCount and
        /// the capacity are also null, and a negative index throws.
        /// </summary>
        public InMemoryColumnBase getColumn(int index)
        {
            if (index >= this.columns.Length)
            {
                return null;
            }
            return this.columns[index];


        }

        /// <summary>
        /// Swaps a column in place, keeping its position and name. When db is given the old
        /// column's foreign keys are dropped, and its indexes are removed either way. Then the
        /// array slot, the lookup entry and both type arrays are pointed at the new column. Returns
        /// false when the name is unknown or has no position.
        /// </summary>
        public bool replaceColumn(string columnName, InMemoryColumnBase newColumn, InMemoryDatabase db)
        {
            if (columnLookup.ContainsKey(columnName))
            {
                int columnIndex = getColumnIndex(columnName);
                if (columnIndex < 0)
                {
                    return false;
                }
                InMemoryColumnBase oldColumn = columns[columnIndex];

                if (db != null)
                {
                    oldColumn.dropForeignKeys(db);
                }
                oldColumn.removeIndexes(db);
               
                this.columns[columnIndex] = newColumn;
                // TryUpdate only succeeds while the entry still holds oldColumn, so a concurrent
                // change to the same name surfaces as an exception.
                if (!columnLookup.TryUpdate(columnName, newColumn, oldColumn))
                {
                    throw new Exception("Error trying to update column " + columnName);
                }
                this.datatypes[columnIndex] = newColumn.getDataType();
                this.datatype_enum[columnIndex] = convertDataTypeToEnum(newColumn.getDataType());


                return true;
            }
            return false;
        }

        /// <summary>
        /// A plain dictionary lookup that never builds combined columns. Returns null for a null or
        /// unknown name.
        /// </summary>
        public InMemoryColumnBase getColumnBasic(string columnName)
        {
            InMemoryColumnBase resultColumn = null;
            if (columnName == null) return null;

            
            columnLookup.TryGetValue(columnName, out resultColumn);

            return resultColumn;

        }



        /// <summary>
        /// Returns the named column. For a name like "name||id" that is not yet present, it builds
        /// a hidden combined column from the parts, adds it under the full name and returns it.
        /// Returns null for a null name, an unknown name without "||", an unknown or unloaded part,
        /// a failed build or a timed-out wait.
        /// </summary>
        public InMemoryColumnBase getColumn(string columnName)
        {
            
            if (columnName == null)
            {
                return null;
            }
            // A null lookup means the table has been shredded, which is reported as an exception
            // rather than as a missing column.
            if (columnLookup == null)
            {
                throw new Exception("Trying to get Column "+columnName+" from Table "+tableName+" which has been shredded.");
            }
            InMemoryColumnBase resultColumn = null;
            columnLookup.TryGetValue(columnName, out resultColumn);

            if (resultColumn == null)
            {
                //build a combined column.
                // first check if this is a combined column
                // name,id

                string[] split = { "||" };

                string[] columnNames;
                // StringSplitOptions.None keeps empty parts, so "a||b" gives two parts, while
                // "a||" gives "a" and an empty part that then fails its lookup.
                columnNames = columnName.Split(split, StringSplitOptions.None);
                if (columnNames.Length <=1)
                {
                    return null;
                }

                InMemoryColumnBase[] lf_columns = new InMemoryColumnBase[columnNames.Length];

                for (int idx = 0; idx < columnNames.Length; idx++)
                {
                   
                    // A part has no "||" left after the split, so this recursive call is a plain
                    // lookup and cannot recurse again.
                    lf_columns[idx] = getColumn(columnNames[idx]);

                    if (lf_columns[idx] == null)
                    {
                        return null;
                    }
                    // Combined columns are built only from loaded data; an unloaded part stops the
                    // build with a log line.
                    if (!lf_columns[idx].isLoaded())
                    {
                        ConLogger.WriteLine(lf_columns[idx].getTableName() + "." + lf_columns[idx].getColumnName() + " is not loaded. Cannot Create join on this column. ");
                        return null;
                    }

                }

                //now add a new combinied column;
                if (rowCount > InMemoryDatabase.CombinedColumnRowTaskCutoff)
                {
                    // launch a new task to create the column
                    // but wait for that task, if it is already working on
                    if (combinedColumnsBeingConstructed == null)
                    {
                        // Double-checked creation: the outer null test skips the lock once the
                        // dictionary exists. The inner test stops two threads that both saw null
                        // from each creating their own dictionary.
                        lock (updateLock)
                        {
                            if (combinedColumnsBeingConstructed == null)
                            {
                                combinedColumnsBeingConstructed = new ConcurrentDictionary<string, Task>(StringComparer.OrdinalIgnoreCase);
                            }
                        }
                    }

                    
                    // Large tables coordinate builds through the task dictionary. Each pass first
                    // rechecks the lookup, then waits on a task already registered for this name,
                    // or else creates an unstarted task and registers it. If registration loses a
                    // race, the loop retries once to find the other task. If it loses again it
                    // still runs its own task, whose add step rechecks the lookup so the column is
                    // added only once.
                    bool weHaveRetried=false;
                    Task columnConstructor;
                    while (true)
                    { 
                        // in case it has been built while we were waitting on another thread
                        if (columnLookup.TryGetValue(columnName, out resultColumn))
                        {
                            return resultColumn;
                        }
                        Task existingTask;
                        if (combinedColumnsBeingConstructed.ContainsKey(columnName) && combinedColumnsBeingConstructed.TryGetValue(columnName, out existingTask))
                        {
                            if (InMemoryDatabase.debugCombinedColumnTask)
                            {
                                ConLogger.WriteLine("Found an existing task for column " + columnName+" in table "+tableName);
                            }
                            // A finished task means that build is over, so the result is whatever
                            // the lookup holds now; no second build is started here.
                            if (existingTask.IsCanceled || existingTask.IsCompleted || existingTask.IsFaulted)
                            {
                                if (columnLookup.TryGetValue(columnName, out resultColumn))
                                {
                                    return resultColumn;
                                }
                                else
                                {
                                    return null;
                                }
                            }
                            if (InMemoryDatabase.debugCombinedColumnTask)
                            {
                                ConLogger.WriteLine("Started wait for task for " + columnName + " in table " + tableName);
                            }
                            // Task.Wait takes milliseconds, so the limit is CombinedColumnTimeout
                            // times 1000; for example, a setting of 30 gives 30000 ms. On timeout
                            // the method returns null instead of building the column itself.
                            bool completedWait = existingTask.Wait(InMemoryDatabase.CombinedColumnTimeout * InMemoryTable.DEFAULT_MAX_COLUMNS);
                            if (InMemoryDatabase.debugCombinedColumnTask)
                            {
                                ConLogger.WriteLine("Finished wait for task for " + columnName + " in table " + tableName);
                            }
                            if (!completedWait)
                            {
                                return null;
                            }
                            // task has been and gone, lets lookup after this task.
                            if (columnLookup.TryGetValue(columnName, out resultColumn))
                            {
                                return resultColumn;
                            }
                            return null;
                        }
                        else
                        {

                            // The task is created but not started. It runs on this thread through
                            // RunSynchronously, and only after it has been registered, so other
                            // callers can find it and wait on it.
                            columnConstructor = new Task(() =>
                            {
                                if (InMemoryDatabase.debugCombinedColumnTask)
                                {
                                    ConLogger.WriteLine("Started new combined column task for " + columnName + " in table " + tableName);
                                }
                                InMemoryColumnBase resultColumnF;
                                resultColumnF = CombinedColumnConstructor.constructColumn(lf_columns);
                                if (resultColumnF != null)
                                {
                                    resultColumnF.setHidden(true);
                                    // Checked again under addColumnLock because the column may
                                    // have been added since the first lookup; only the first
                                    // finished build is added.
                                    lock (addColumnLock)
                                    {
                                        columnLookup.TryGetValue(columnName, out resultColumn);
                                        if (resultColumn == null)
                                        {
                                            this.addColumn(columnName, resultColumnF.getDataType(), resultColumnF);
                                        }
                                    }
                                }
                                Task temp;
                                // The task removes its own registration, so later requests for the
                                // name go through the lookup. A build that produced nothing also
                                // removes it, which lets a later call try again.
                                combinedColumnsBeingConstructed.TryRemove(columnName, out temp);
                                Thread.MemoryBarrier();
                                if (InMemoryDatabase.debugCombinedColumnTask)
                                {
                                    ConLogger.WriteLine("Finished new combined column task for " + columnName + " in table " + tableName);
                                }
                            }
                            );
                            // Locking the dictionary makes the contains-check and the add one step
                            // for every caller that takes this lock.
                            lock (combinedColumnsBeingConstructed)
                            {
                                if (!combinedColumnsBeingConstructed.ContainsKey(columnName))
                                {
                                    combinedColumnsBeingConstructed.TryAdd(columnName, columnConstructor);
                                    break;
                                }
                                else if(!weHaveRetried)
                                {
                                    weHaveRetried = true;
                                    if (InMemoryDatabase.debugCombinedColumnTask)
                                    {
                                        ConLogger.WriteLine("Trying to find again combined column task for " + columnName + " in table " + tableName);
                                    }
                                    continue;
                                } 
                                
                                break;

                            }
                        };   

                     }

                    // Runs the build on the calling thread; any caller blocked waiting on this
                    // task is released when it ends.
                    columnConstructor.RunSynchronously();
                    Task temp2;
                    // Removed again here as well; TryRemove on a key that is already gone just
                    // returns false.
                    combinedColumnsBeingConstructed.TryRemove(columnName, out temp2);
                    if (columnLookup.TryGetValue(columnName, out resultColumn))
                    {
                        return resultColumn;
                    }

                    return null;
                }
                else
                {





                    // Small tables build inline with no task coordination. Concurrent callers may
                    // each build a copy, but only the first to take addColumnLock adds its column,
                    // and the others return that one.
                    InMemoryColumnBase resultColumnF = CombinedColumnConstructor.constructColumn(lf_columns);

                    if (resultColumnF == null)
                    {
                        return null;
                    }

                    resultColumnF.setHidden(true);
                    lock (addColumnLock)
                    {
                        columnLookup.TryGetValue(columnName, out resultColumn);

                        if (resultColumn == null)
                        {
                            this.addColumn(columnName, resultColumnF.getDataType(), resultColumnF);
                            return resultColumnF;
                        }
                        else
                        {
                            return resultColumn;
                        }
                        
                    }
                }
            }
            return resultColumn;

        }
    

        /// <summary>
        /// Returns the column's position, or -1 if absent. With more than 12 columns it first tries
        /// the index cached on the column object. Otherwise, or when that cached value is 0 or
        /// less, it scans the names case-insensitively.
        /// </summary>
        public int getColumnIndex(string columnName)
        {

            if (columnCount > 12 && columnLookup.ContainsKey(columnName))
            {
                InMemoryColumnBase resultColumn = null;
                columnLookup.TryGetValue(columnName, out resultColumn);

                if (resultColumn != null)
                {
                    int foundCachedIndex = resultColumn.getCachedColumnIndex();

                    // A cached 0 is not taken on this path, so the first column always goes
                    // through the scan, which returns the same 0 after checking it.
                    if (foundCachedIndex > 0)
                    {
                        return foundCachedIndex;
                    }
                }

            }

            for (var i = 0;
                i < columnCount; i++)
            {
                if (String.Compare(columnNames[i], columnName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // The scan cross-checks the column's cached index and throws on disagreement,
                    // which catches the arrays and the cached indexes getting out of step.
                    if (columns[i].getCachedColumnIndex() != i)
                    {
                        throw new Exception("Column Index mismatch " + columnName + " in " + this.tableName);
                    }
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Linear case-insensitive scan over the names in use; returns DataTypes.UNKNOWN when the
        /// name is absent.
        /// </summary>
        public DataTypes getDatatypesValue(string columnName)
        {
            for (var i = 0;
                i < columnCount; i++)
            {
                if (String.Compare(columnNames[i], columnName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return datatype_enum[i];
                }
            }

            return DataTypes.UNKNOWN;
        }

        /// <summary>
        /// Returns every slot up to columnCount in position order, including hidden columns and
        /// null slots, so a list index equals the column position.
        /// </summary>
        public List<InMemoryColumnBase> getColumns()
        {
            List<InMemoryColumnBase> inMemoryColumns = new List<InMemoryColumnBase>();
            for (int col = 0; col < columnCount; col++)
            {
                inMemoryColumns.Add(this.columns[col]);
            }
            return inMemoryColumns;
        }

        /// <summary>
        /// Skips null slots, hidden columns and any position listed in indexes. List.Contains scans
        /// indexes once per column.
        /// </summary>
        public InMemoryColumnBase[] getColumnsExcluding(List<int> indexes)
        {
            List<InMemoryColumnBase> inMemoryColumns = new List<InMemoryColumnBase>();
            for (int col = 0; col < columnCount; col++)
            {
                if (columns[col] != null && !columns[col].isHidden() && !indexes.Contains(col))
                {
                    inMemoryColumns.Add(this.columns[col]);
                }
            }
            return inMemoryColumns.ToArray();
        }

        /// <summary>
        /// Returns the internal array itself, sized to the capacity and including unused null
        /// slots. Anything the caller writes into it changes the table.
        /// </summary>
        public string[] getColumnNamesRaw()
        {
            return this.columnNames;
        }

        /// <summary>
        /// Appends to the three caller lists in the same order as the returned names, one entry per
        /// visible column, so position k in each list describes the same column. The lists are not
        /// cleared first.
        /// </summary>
        public string[] getColumnNames(List<DataTypes> dataTypes, List<int> columnWidths, List<int> precisions)
        {
            List<string> columnNames = new List<string>();
            for (int col = 0; col < columnCount; col++)
            {
                if (columns[col] != null && !columns[col].isHidden())
                {
                    columnNames.Add(this.columnNames[col]);
                    dataTypes.Add(this.datatype_enum[col]);
                    columnWidths.Add(this.columns[col].getColumnWidth());
                    precisions.Add(this.columns[col].getPrecision());
                }
            }
            return columnNames.ToArray();
        }

        /// <summary>
        /// Visible names in position order. Hidden combined columns and null slots are left out, so
        /// a position here can differ from what getColumnIndex returns.
        /// </summary>
        public string[] getColumnNames()
        {
            List<string> columnNames = new List<string>();
            for (int col = 0; col < columnCount; col++)
            {
                if (columns[col] != null && !columns[col].isHidden())
                {
                    columnNames.Add(this.columnNames[col]);
                }
            }
            return columnNames.ToArray();
        }

      







        /// <summary>
        /// The helpers below share one pattern: DBNull or null gives a default value with
        /// isThisNull set to true. Otherwise the numeric helpers unbox with a direct cast, which
        /// needs that exact boxed type; a boxed long passed to ConvertInt throws
        /// InvalidCastException. This one uses ToString, returns "" for null, and right-trims when
        /// RIGHT_TRIM_STRINGS_ON_IMPORT is set, so "abc  " becomes "abc".
        /// </summary>
        private string ConvertStr(Object strValue, out bool isThisNull)
        {
            string result;
            if (strValue != System.DBNull.Value && strValue != null)
            {
                isThisNull = false;
                if (InMemoryDatabase.RIGHT_TRIM_STRINGS_ON_IMPORT)
                {
                    result = strValue.ToString().TrimEnd();
                }
                else
                {
                    result = strValue.ToString();
                }
            }
            else
            {
                isThisNull = true;
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Formats the Guid with its default ToString, which gives the hyphenated 36-character
        /// form; null becomes an empty string.
        /// </summary>
        private string ConvertGuidToString(Object guidValue, out bool isThisNull)
        {
            string result = "";
            if (guidValue != System.DBNull.Value && guidValue != null)
            {
                isThisNull = false;

                var varAsGuid = (Guid)guidValue;
                result = "" + varAsGuid;
            }
            else
            {
                isThisNull = true;
                result = "";
            }
            return result;
        }

        private Guid ConvertGuidToGuid(Object guidValue, out bool isThisNull)
        {
            Guid result;
            if (guidValue != System.DBNull.Value && guidValue != null)
            {
                isThisNull = false;

                var varAsGuid = (Guid)guidValue;
                result = varAsGuid;
            }
            else
            {
                isThisNull = true;
                result = Guid.Empty;
            }
            return result;
        }

        private int ConvertInt(Object intValue, out bool isThisNull)
        {
            int result = 0;

            if (intValue != System.DBNull.Value && intValue != null)
            {
                result = (int)intValue;
                isThisNull = false;
            }
            else
            {
                isThisNull = true;
            }
            return result;
        }

        private bool ConvertBool(Object boolValue, out bool isThisNull)
        {
            bool result = false;
            if (boolValue != System.DBNull.Value && boolValue != null)
            {
                result = ((bool)boolValue);
                isThisNull = false;
            }
            else
            {
                isThisNull = true;
            }
            return result;
        }

        private byte ConvertByte(Object byteValue, out bool isThisNull)
        {
            byte result = 0;

            if (byteValue != System.DBNull.Value && byteValue != null)
            {
                result = (byte)byteValue;
                isThisNull = false;
            }
            else
            {
                isThisNull = true;
            }
            return result;
        }

        /// <summary>
        /// Unboxes an sbyte and widens it to Int16, so -128 is returned as -128.
        /// </summary>
        private Int16 ConvertSByteAsShort(Object byteValue, out bool isThisNull)
        {
            sbyte result = 0;

            if (byteValue != System.DBNull.Value && byteValue != null)
            {
                result = (sbyte)byteValue;
                isThisNull = false;
            }
            else
            {
                isThisNull = true;
            }
            return result;
        }

        /// <summary>
        /// Unboxes a UInt16 (the boxed value has to be exactly that type) and widens it to int, so
        /// 65535 is returned as 65535.
        /// </summary>
        private int ConvertSShortAsInt(Object shortValue, out bool isThisNull)
        {
            UInt16 result = 0;

            if (shortValue != System.DBNull.Value && shortValue != null)
            {
                result = (UInt16)shortValue;
                isThisNull = false;
            }
            else
            {
                isThisNull = true;
            }
            return result;
        }

        /// <summary>
        /// Unboxes a UInt32 and widens it to Int64, so 4294967295 fits without wrapping.
        /// </summary>
        private Int64 ConvertSIntAsLong(Object intValue, out bool isThisNull)
        {
            UInt32 result = 0;

            if (intValue != System.DBNull.Value && intValue != null)
            {
                result = (UInt32)intValue;
                isThisNull = false;
            }
            else
            {
                isThisNull = true;
            }
            return result;
        }

        /// <summary>
        /// Unboxes a UInt64 and converts it to decimal, which holds the whole range up to
        /// 18446744073709551615 exactly.
        /// </summary>
        private decimal ConvertSLongAsDecimal(Object longValue, out bool isThisNull)
        {
            UInt64 result = 0;

            if (longValue != System.DBNull.Value && longValue != null)
            {
                result = (UInt64)longValue;
                isThisNull = false;
            }
            else
            {
                isThisNull = true;
            }
            return result;
        }

        /// <summary>
        /// Wraps the byte array in a ByteArray; null input gives a null result with the flag set.
        /// </summary>
        private ByteArray ConvertByteArray(Object byteArrayValue, out bool isThisNull)
        {
            ByteArray result = null;

            if (byteArrayValue != System.DBNull.Value && byteArrayValue != null)
            {
                result = new ByteArray((byte[])byteArrayValue);

                isThisNull = false;
            }
            else
            {
                isThisNull = true;
            }
            return result;
        }

        /// <summary>
        /// Accepts either a comma-separated string, parsed element by element with float.TryParse
        /// under the current culture, or a float[], which is wrapped directly. "1.5,2,3" gives
        /// three floats. A failed element, or any other input type, returns null with parseError
        /// true and isThisNull false, so callers can tell bad data apart from a missing value.
        /// </summary>
        private VectorFloat ConvertVectorFloat(Object vectorFloatValue, out bool isThisNull, out bool parseError)
        {
            VectorFloat result = null;
            parseError = false;

            if (vectorFloatValue != System.DBNull.Value && vectorFloatValue != null)
            {
                var dataType = vectorFloatValue.GetType();

                if (dataType.Equals(typeof(string)))
                {
                    string[] split = ((string)vectorFloatValue).Split(',');

                    bool passed = true;
                    float[] floatValues = new float[split.Length];
                    for (int idx=0; idx < split.Length;idx++)
                    {
                        passed = float.TryParse(split[idx], out floatValues[idx]);
                        if (!passed)
                        {
                            break;
                        }
                    }
                    result = new VectorFloat(floatValues);
                    if (!passed)
                    {
                        parseError = true;
                        isThisNull = false;
                        return null;
                    }
                }
                else if (dataType.Equals(typeof(float[])))
                {
                    result = new VectorFloat((float[])vectorFloatValue);
                }
                else
                {
                    parseError = true;
                    isThisNull = false;
                    return null;
                }
                
                isThisNull = false;
            }
            else
            {
                isThisNull = true;
            }
            return result;
        }

        /// <summary>
        /// Turns an 8-byte row version into a long. The first eight bytes are reversed before
        /// BitConverter.ToInt64, so on a little-endian machine unconv[0] becomes the most
        /// significant byte; the bytes {0,0,0,0,0,0,0,1} give 1. An array shorter than eight bytes
        /// throws IndexOutOfRangeException.
        /// </summary>
        private long ConvertRowVersion(Object byteArrayValue, out bool isThisNull)
        {
            long result = 0;

            if (byteArrayValue != System.DBNull.Value && byteArrayValue != null)
            {
                byte[] unconv = (byte[])byteArrayValue;
                byte[] unconvSwitch = new byte[8];
                for (int i = 0; i < 8; i++)
                {
                    unconvSwitch[i] = unconv[7 - i];
                }

                result = BitConverter.ToInt64(unconvSwitch, 0);


                isThisNull = false;
            }
            else
            {
                isThisNull = true;
            }
            return result;
        }

        private Int16 ConvertShort(Object shortValue, out bool isThisNull)
        {
            Int16 result = 0;

            if (shortValue != System.DBNull.Value && shortValue != null)
            {
                result = ((Int16)shortValue);
                isThisNull = false;
            }
            else
            {
                isThisNull = true;
            }
            return result;
        }

        private Int64 ConvertLong(Object longValue, out bool isThisNull)
        {
            Int64 result = 0;

            if (longValue != System.DBNull.Value && longValue != null)
            {
                result = ((Int64)longValue);
                isThisNull = false;
            }
            else
            {
                isThisNull = true;
            }
            return result;
        }

        private float ConvertFloat(Object floatValue, out bool isThisNull)
        {
            float result = 0;

            if (floatValue != System.DBNull.Value && floatValue != null)
            {
                result = (float)floatValue;
                isThisNull = false;
            }
            else
            {
                isThisNull = true;
            }
            return result;
        }

        private double ConvertDouble(Object doubleValue, out bool isThisNull)
        {
            double result = 0;

            if (doubleValue != System.DBNull.Value && doubleValue != null)
            {
                result = (double)doubleValue;
                isThisNull = false;
            }
            else
            {
                isThisNull = true;
            }
            return result;
        }

        private decimal ConvertDecimal(Object decValue, out bool isThisNull)
        {
            decimal result = 0;


            if (decValue != System.DBNull.Value && decValue != null)
            {
                result = (decimal)decValue;
                isThisNull = false;
            }
            else
            {
                isThisNull = true;
            }
            return result;
        }

        /// <summary>
        /// Null maps to 1 January 1901 with isThisNull set, so the slot always holds a real
        /// DateTime.
        /// </summary>
        private DateTime ConvertDateTime(object dateTimeValue, out bool isThisNull)
        {
            DateTime result;
            if (dateTimeValue != System.DBNull.Value && dateTimeValue != null)
            {
                result = (DateTime)dateTimeValue;
                isThisNull = false;
            }
            else
            {
                result = new DateTime(1901, 1, 1);
                isThisNull = true;
            }
            return result;
        }

        /// <summary>
        /// Returns an OLE Automation date as a double. A date earlier than OLE_DATE_CUTOFF is
        /// handled like null: it returns the OA value of 1 January 1901 and sets isThisNull, so
        /// such dates are stored as missing.
        /// </summary>
        private double ConvertDateTimeDouble(object dateTimeValue, out bool isThisNull)
        {
            double retnVal;
            if (dateTimeValue != System.DBNull.Value && dateTimeValue != null)
            {
                DateTime result = (DateTime)dateTimeValue;

                if (result < OLE_DATE_CUTOFF)
                {
                    retnVal = new DateTime(1901, 1, 1).ToOADate();
                    isThisNull = true;
                }
                else
                {
                    retnVal = result.ToOADate();
                    isThisNull = false;
                }
            }
            else
            {
                retnVal = new DateTime(1901, 1, 1).ToOADate();
                isThisNull = true;
            }
            return retnVal;
        }

        /// <summary>
        /// Reserves DEFAULT_MAX_COLUMNS slots, 1000, in each parallel array.
        /// </summary>
        public InMemoryTable()
        {
            this.initTables(DEFAULT_MAX_COLUMNS);

        }

        /// <summary>
        /// Wraps one existing column as a single-column table at position 0, takes its compiled
        /// state from the column, and then builds the name lookup.
        /// </summary>
        public InMemoryTable(InMemoryColumnBase column)
        {
            this.initTables(1);
            addColumnFromQuery(column.getColumnName(), column.getDataType(), column, 0);
            isCompiled = column.isCompiled();
            compileColumnLookup();



        }

        /// <summary>
        /// setTableName runs first, while columnCount is still 0, so its per-column loop does not
        /// touch the unallocated columns array. Constructors that need a different name set it
        /// afterwards.
        /// </summary>
        private void initTables(int noOfColumns)
        {
            setTableName("result001");

            columnNames = new string[noOfColumns];
            datatypes = new string[noOfColumns];
            columns = new InMemoryColumnBase[noOfColumns];
            datatype_enum = new DataTypes[noOfColumns];
            setupBitmasks();

            this.isCompiled = false;

        }

        /// <summary>
        /// Only changes the count; the arrays keep their capacity, so the new count must not exceed
        /// the capacity set at construction.
        /// </summary>
        public void setColumnCount(int columnCount)
        {
            this.columnCount = columnCount;
        }

        public InMemoryTable(int noOfColumns)
        {
            this.initTables(noOfColumns);

        }

        /// <summary>
        /// Returns true when the query's limit would drop rows. With 100 rows, start 1 and end 10
        /// gives true, start 1 and end 100 gives false, and any start above 1 gives true. An empty
        /// table or a query without a limit gives false.
        /// </summary>
        public bool applyQueryLimit(InMemoryQuery query)
        {
            if (query.containLimit())
            {
                if (rowCount == 0)
                {
                    return false;
                }

                if ((query.getStartLimit() > 1) || ((query.getStartLimit() == 1) && (query.getEndLimit() < rowCount)))
                {

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a table holding rows startLimit to endLimit of the parent. Each column is cut by
        /// createNewLimitedColumn in parallel and placed at its original position, and then the
        /// lookup is built. The time taken is added to the database-wide limit timer unless timers
        /// are disabled.
        /// </summary>
        public InMemoryTable(InMemoryTable parentTable, int startLimit, int endLimit)
        {

            this.initTables(parentTable.columnCount);
            this.setTableName(parentTable.getTableName());

            // Reset after initTables; the parallel adds below fill positions 0 to
            // parentTable.columnCount - 1 by index.
            this.columnCount = 0;

            InMemoryColumnBase[] parentColumns = parentTable.columns;

            Timer limitTimer = new Timer();

            if (!InMemoryDatabase.DisableTimers)
            {
                limitTimer.start();
            }

            Parallel.For(0, parentTable.columnCount, ParallelHelper.getParallelOptions(), (kk) =>
            {
                InMemoryColumnBase copiedColumn = parentColumns[kk].createNewLimitedColumn(startLimit, endLimit);
                this.addColumnFromQuery(copiedColumn.getColumnName(), copiedColumn.getDataType(), copiedColumn, kk);
            }
            );

            // Built only after Parallel.For returns, when every column is in place.
            compileColumnLookup();

            if (!InMemoryDatabase.DisableTimers)
            {

                limitTimer.stop();
                InMemoryDatabase.limitTimer.addElapsed(limitTimer);
            }



            this.isCompiled = true;

        }

        /// <summary>
        /// Builds a one-row table with a single Int32 column named by the select column's output
        /// name; isCompiled follows compileResult.
        /// </summary>
        public InMemoryTable(SelectColumn column, int value, bool compileResult)
        {
            this.initTables(1);
            this.processOutputGen<int>(column.getOutputName(), value, "System.Int32", 0, false, compileResult, true);
            compileColumnLookup();
            this.rowCount = 1;
            this.isCompiled = compileResult;

        }

        /// <summary>
        /// String counterpart of the one-value constructors, written as a static builder that
        /// creates a one-slot table and fills row 0.
        /// </summary>
        public static InMemoryTable constructString(string columnName, string value, bool compileResult)
        {

            InMemoryTable result = new InMemoryTable(1);
            result.processOutputGen<string>(columnName, value, "System.String", 0, false, compileResult, true);
            result.compileColumnLookup();
            result.rowCount = 1;
            result.isCompiled = compileResult;

            return result;
        }


        /// <summary>
        /// One-row Int32 table under the given column name; isCompiled follows compileResult.
        /// </summary>
        public InMemoryTable(string columnName, int value, bool compileResult)
        {
            this.initTables(1);
            this.processOutputGen<int>(columnName, value, "System.Int32", 0, false, compileResult, true);
            compileColumnLookup();
            this.rowCount = 1;
            this.isCompiled = compileResult;

        }

        /// <summary>
        /// One-row Int64 table under the given column name; isCompiled follows compileResult.
        /// </summary>
        public InMemoryTable(string columnName, long value, bool compileResult)
        {
            this.initTables(1);
            this.processOutputGen<long>(columnName, value, "System.Int64", 0, false, compileResult, true);
            compileColumnLookup();
            this.rowCount = 1;
            this.isCompiled = compileResult;
        }


        /// <summary>
        /// Builds up to two columns, each a new column from the cross-reference of the query's
        /// source column for selColumn and named by an output name; both come from that one source.
        /// The row count comes from the first column. If the source column is not found, the table
        /// ends up with no columns but is still marked compiled.
        /// </summary>
        public InMemoryTable(SelectColumn selColumn, SelectColumn selColumn2, InMemoryQuery query, InMemoryDatabase db, bool compileResults)
        {
            initTables(2);

            QueryField origColumn = selColumn.getDBFIeld();

            InMemoryColumnBase columnStatic = query.getColumn(origColumn);



            if (columnStatic != null)
            {
               
                
                
                
                InMemoryColumnBase column = columnStatic.createNewColumnFromXref();
                column.setName(this.tableName, selColumn.getOutputName());
                this.addColumnFromQuery(selColumn.getOutputName(), column.getDataType(), column, 0);
                rowCount = column.getRowCount();
                if (selColumn2 != null)
                {
                    InMemoryColumnBase column2 = columnStatic.createNewColumnFromXref();

                    column2.setName(this.tableName, selColumn2.getOutputName());
                    this.addColumnFromQuery(selColumn2.getOutputName(), column2.getDataType(), column2, 1);
                }

            }
            this.compileColumnLookup();
            this.isCompiled = true;

        }

        /// <summary>
        /// Overload that passes a default CancellationToken, which is never cancelled.
        /// </summary>
        public static InMemoryTable genInmemoryTable(string p_tableName, System.Data.Common.DbConnection conn, string sql, bool compileTable)
        {
            return genInmemoryTable(p_tableName, conn, sql, compileTable, new CancellationToken());
        }

        /// <summary>
        /// Runs sql on the given connection, which ExecuteReader requires to be open, using the
        /// import timeout. Builds the table from the reader, then disposes the reader and the
        /// command. Load time is added to the database-wide loading timer unless timers are
        /// disabled.
        /// </summary>
        public static InMemoryTable genInmemoryTable(string p_tableName, System.Data.Common.DbConnection conn, string sql, bool compileTable, System.Threading.CancellationToken token)
        {
            Timer loadingTimer = new Timer();
            if (!InMemoryDatabase.DisableTimers)
            {
                loadingTimer.start();
            }
            System.Data.Common.DbCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.CommandTimeout = InMemoryDatabase.ImportTimeout;
            System.Data.Common.DbDataReader reader = cmd.ExecuteReader();

            InMemoryTable result = new InMemoryTable(p_tableName, reader, compileTable, token);

            reader.Dispose();
            cmd.Dispose();
            if (!InMemoryDatabase.DisableTimers)
            {
                loadingTimer.stop();
                InMemoryDatabase.loadingTimer.addElapsed(loadingTimer);
            }

            return result;
        }

        /// <summary>
        /// The reader constructors differ only in the token and the optional row import limit; all
        /// delegate to constructInMemoryTable with no DataTable.
        /// </summary>
        public InMemoryTable(string pTableName, System.Data.Common.DbDataReader reader, bool compileTable)
        {
            constructInMemoryTable(pTableName, reader, compileTable, null,new CancellationToken());
        }

        public InMemoryTable(string pTableName, System.Data.Common.DbDataReader reader, bool compileTable, System.Threading.CancellationToken token)
        {
            constructInMemoryTable(pTableName, reader, compileTable, null, token);
        }

        /// <summary>
        /// rowImportLimit is set before construction begins so the import can use it; the field's
        /// default is -1.
        /// </summary>
        public InMemoryTable(string pTableName, System.Data.Common.DbDataReader reader, bool compileTable, System.Threading.CancellationToken token, int rowImportLimit)
        {
            this.rowImportLimit = rowImportLimit;
            constructInMemoryTable(pTableName, reader, compileTable, null, token);
        }

        /// <summary>
        /// The DataTable constructors read through CreateDataReader and also pass the DataTable
        /// itself on to constructInMemoryTable.
        /// </summary>
        public InMemoryTable(string pTableName, System.Data.DataTable dataTable, bool compileTable)
        {
            constructInMemoryTable(pTableName, dataTable.CreateDataReader(), compileTable, dataTable,new CancellationToken());
        }

        public InMemoryTable(string pTableName, System.Data.DataTable dataTable, bool compileTable, System.Threading.CancellationToken token)
        {
            constructInMemoryTable(pTableName, dataTable.CreateDataReader(), compileTable, dataTable, token);
        }
    }
}
