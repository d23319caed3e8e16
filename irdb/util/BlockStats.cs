using System;
using System.Collections.Generic;
using irdb.io;

namespace irdb
{
    /// <summary>
    /// Block index of a save file ("file summary"): for every table saved, its name, columns, clustered column and
    /// row count, and for every column the file position where it starts. The save writes a first table
    /// (blockPointerStartTableName) whose only value is the position of the index; the index itself is written
    /// at the end of the file. A lazy or multi-stream load reads the index and makes tables whose columns are
    /// loaded from their positions when first used.
    ///
    /// Layout: int DB_MAGIC_NUM, int table count, then per table: string name, int permanent columns,
    /// string clustered column ("" for none), int rows, int column count, and per column: string name,
    /// string datatype, long position, ulong properties (InMemoryColumnBase.getProperties()).
    /// </summary>
    public class BlockStats
    {
        /// <summary>
        /// The first table of every save carries this name and holds only the position of the
        /// index, so populateDB never turns it into a table. Names are compared ignoring case.
        /// </summary>
        public const string blockPointerStartTableName = "system_blockpointer_start";

        // property bits of a column (InMemoryColumn.getProperties)
        private const ulong PROPERTY_SUPPORTS_NULLS = 1;

        /// <summary>Position of the long that receives the position of the index.</summary>
        public long headerPointer;

        /// <summary>
        /// Every access goes through a lock on this list: addTable, save, and the copy in
        /// mergeBlockStats.
        /// </summary>
        private List<BlockTable> tables = new List<BlockTable>();

        public void addTable(BlockTable table)
        {
            lock (tables)
            {
                tables.Add(table);
            }
        }

        /// <summary>
        /// Adds the tables of an index whose positions are relative to offset (a flushed file copied in at offset).
        /// </summary>
        public void mergeBlockStats(long offset, BlockStats other)
        {
            // A null index adds nothing.
            if (other == null)
                return;
            List<BlockTable> otherTables;
            // Copy the other list under its own lock, then add under this one, so the two locks
            // are never held at once and two merges in opposite directions cannot block each
            // other.
            lock (other.tables)
            {
                otherTables = new List<BlockTable>(other.tables);
            }
            foreach (BlockTable table in otherTables)
            {
                // New entries are built instead of shifting positions in place, so other keeps its
                // positions relative to its own file. A column at 120 in a flushed file copied in
                // at offset 5000 is recorded at 5120.
                BlockTable moved = new BlockTable(table.tableName, table.permanentColumns, table.clusteredOn, table.rows);
                foreach (BlockColumn column in table.columns)
                {
                    moved.add(new BlockColumn(column.tableName, column.columnName, column.dataType, column.position + offset, column.properties));
                }
                addTable(moved);
            }
        }

        /// <summary>
        /// Every field is written in the order load reads it back. Changing one means changing the
        /// other.
        /// </summary>
        public void save(BinaryWriterArray writer)
        {
            lock (tables)
            {
                // The magic number comes first so that load can reject a position that is not the
                // start of an index.
                writer.Write(DBConfig.DB_MAGIC_NUM);
                writer.Write(tables.Count);
                foreach (BlockTable table in tables)
                {
                    writer.Write(table.tableName);
                    writer.Write(table.permanentColumns);
                    // save writes "" for no clustered column. load reads it back as "", and
                    // constructTable turns it back into null.
                    writer.Write(table.clusteredOn == null ? "" : table.clusteredOn);
                    writer.Write(table.rows);
                    writer.Write(table.columns.Count);
                    foreach (BlockColumn column in table.columns)
                    {
                        writer.Write(column.columnName);
                        writer.Write(column.dataType);
                        writer.Write(column.position);
                        writer.Write(column.properties);
                    }
                }
            }
        }

        private static BlockStats load(BinaryReaderArray reader)
        {
            // A wrong first int means the reader is not positioned at an index.
            if (reader.ReadInt32() != DBConfig.DB_MAGIC_NUM)
                throw new InMemoryColumnIOException("Block index of the " + DBConfig.DatabaseFileDesc + " file not found.");

            int tableCount = reader.ReadInt32();
            // Without this check a negative count would skip the loop and load as an empty index
            // instead of failing.
            if (tableCount < 0)
                throw new InMemoryColumnIOException("Negative number of tables in block index.");

            BlockStats stats = new BlockStats();
            for (int t = 0; t < tableCount; t++)
            {
                string tableName = reader.ReadString();
                int permanentColumns = reader.ReadInt32();
                string clusteredOn = reader.ReadString();
                int rows = reader.ReadInt32();
                int columnCount = reader.ReadInt32();

                // The checks run after all five fields are read but before any column is read, so
                // a damaged entry fails here.
                if (tableName.Length > ColumnSanityChecks.TableNameLength)
                    throw new InMemoryColumnIOException("TableName longer than " + ColumnSanityChecks.TableNameLength);
                if (rows < 0)
                    throw new InMemoryColumnIOException("Negative Row Count detected.");
                if (columnCount < 0 || columnCount > ColumnSanityChecks.MaxColumns)
                    throw new InMemoryColumnIOException("Invalid number of columns " + columnCount + " in block index.");

                BlockTable table = new BlockTable(tableName, permanentColumns, clusteredOn, rows);
                for (int c = 0; c < columnCount; c++)
                {
                    string columnName = reader.ReadString();
                    string dataType = reader.ReadString();
                    long position = reader.ReadInt64();
                    ulong properties = reader.ReadUInt64();
                    // A negative position is rejected here, so no column is ever given one to read
                    // from.
                    if (position < 0)
                        throw new InMemoryColumnIOException("Negative column position in block index.");
                    table.add(new BlockColumn(tableName, columnName, dataType, position, properties));
                }
                // stats is not shared yet, so no lock is taken.
                stats.tables.Add(table);
            }
            return stats;
        }

        /// <summary>
        /// Reads the index at the reader's position and adds its tables to db with unloaded columns;
        /// each column is read from its position when it is first needed (InMemoryDatabase.loadColumns).
        /// </summary>
        public static void populateDB(InMemoryDatabase db, BinaryReaderArray reader)
        {
            BlockStats stats = load(reader);
            foreach (BlockTable blockTable in stats.tables)
            {
                string name = blockTable.tableName;
                if (string.Compare(name, blockPointerStartTableName, StringComparison.OrdinalIgnoreCase) == 0)
                    continue;

                if (string.Compare(name, DynamicTable.dynamicTableSaveName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // as in a full load: dynamic tables are only restored when enabled
                    if (!InMemoryDBHost.EnableDynamicTables)
                        continue;
                }
                else if (!isSavedObjectTable(name) && isSkipped(name))
                {
                    // Saved object tables are tested first and are never dropped by a skipTables
                    // pattern. Only the other tables can be skipped.
                    continue;
                }

                // The table is added with unloaded columns; no column data is read here.
                db.add(name, blockTable.constructTable());
            }
        }

        // the tables that hold stored procedures, functions and views are read back by processSystemTables
        private static bool isSavedObjectTable(string name)
        {
            return string.Compare(name, StoredProcedure.spTableSaveName, StringComparison.OrdinalIgnoreCase) == 0
                || string.Compare(name, StoredFunction.sfTableSaveName, StringComparison.OrdinalIgnoreCase) == 0
                || string.Compare(name, StoredView.viewTableSaveName, StringComparison.OrdinalIgnoreCase) == 0;
        }

        private static bool isSkipped(string name)
        {
            // A null skip list skips nothing.
            if (InMemoryDBHost.skipTables == null)
                return false;
            foreach (string pattern in InMemoryDBHost.skipTables)
            {
                // The first matching pattern is enough to skip the table.
                if (SqlLikeStringUtilities.SqlLike(pattern, name))
                    return true;
            }
            return false;
        }

        internal static bool supportsNulls(ulong properties)
        {
            // Only bit 1 is read; the other property bits are kept in the index but ignored here.
            return (properties & PROPERTY_SUPPORTS_NULLS) != 0;
        }
    }

    /// <summary>
    /// Entry of the block index for one table.
    /// </summary>
    public class BlockTable
    {
        public string tableName;
        public int permanentColumns;
        public string clusteredOn;
        public int rows;
        public List<BlockColumn> columns = new List<BlockColumn>();

        public BlockTable(string tableName, int permanentColumns, string clusteredOn, int rows)
        {
            this.tableName = tableName;
            this.permanentColumns = permanentColumns;
            this.clusteredOn = clusteredOn;
            this.rows = rows;
        }

        public void add(BlockColumn column)
        {
            columns.Add(column);
        }

        /// <summary>
        /// The table with its columns not loaded yet: each knows its name, type, row count, null support and file position.
        /// </summary>
        internal InMemoryTable constructTable()
        {
            // The capacity is never 0: a table with no columns gets 1.
            InMemoryTable table = new InMemoryTable(columns.Count > 0 ? columns.Count : 1);
            table.setTableName(tableName);
            foreach (BlockColumn blockColumn in columns)
            {
                InMemoryColumnBase column = InMemoryTable.constructColumn(blockColumn.dataType);
                column.setDataType(blockColumn.dataType);
                column.setName(tableName, blockColumn.columnName);
                column.setCountMetrics(rows, 0);
                column.setSupportsNull(BlockStats.supportsNulls(blockColumn.properties));
                // The file start and the unloaded state together make the first use of the column
                // read it from this position.
                column.setFileStart(blockColumn.position);
                column.setLoaded(false);
                table.addColumn(blockColumn.columnName, blockColumn.dataType, column, -1);
            }
            // This runs after every column is added, so the lookup covers all of them.
            table.compileColumnLookup();
            table.rowCount = rows;
            // "" is how save writes "no clustered column"; it is turned back into null here.
            table.clusteredOn = (clusteredOn == null || clusteredOn.Length == 0) ? null : clusteredOn;
            table.isCompiled = true;
            return table;
        }
    }

    /// <summary>
    /// Entry of the block index for one column: where it starts in the file.
    /// </summary>
    public class BlockColumn
    {
        public string tableName;
        public string columnName;
        public string dataType;
        public long position;
        public ulong properties;

        public BlockColumn(string tableName, string columnName, string dataType, long position, ulong properties)
        {
            this.tableName = tableName;
            this.columnName = columnName;
            this.dataType = dataType;
            this.position = position;
            this.properties = properties;
        }
    }
}
