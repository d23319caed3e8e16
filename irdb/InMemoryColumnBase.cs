/*
 * Declares the operations every in-memory column type provides: filling rows, compiling, indexes,
 * foreign-key references, and loading from or unloading to a file. Values enter through setValue,
 * addObject, addObjectDynamic or addNull. The compile step is spread over compile, compileParallel
 * and postCompile, and isCompiled and setCompiled expose its state. Many accessors return object
 * or a type name as a string rather than typed data, so callers must cast to the concrete type
 * they expect. Load state, the file start offset and the last accessed time are kept here to
 * support unloading idle columns.
 */
using System.Collections.Concurrent;
using irdb.DictionarySlim;

namespace irdb;

public interface InMemoryColumnBase
{
  ulong getProperties();
  void compile();
  void decompileColumn();
  void decompileColumn2D();
  void compileParallel();
  void setCompiled();
  void setSorted();
  void postCompile();
  bool isCompiled();

  bool isCloned();

  void deClone();

  void setCloned();

  int getValueCount();

  int getRowCount();

  int getCachedColumnIndex();

  void setCachedColumnIndex(int cachedColumnIndex);

  void setName(String tableName, String columnName);

  void setName(String columnName);

  void setDataType(String datatype);

  void setDataTypeWithConversion(String p_datatype);

  void setTableName(String p_tableName);

  /// <summary>
  /// The null flag travels separately from the value, so a null row is marked through isItemNull
  /// and not by what is passed as value.
  /// </summary>
  void setValue(int row, Object value, bool isItemNull);

  void setRowCount(int rows);

  void setSupportsNull(bool supportsNull);

  byte[][] getInitialArr_byte();

  UInt16[][] getInitialArr_ushort();

  int[][] getInitialArr_int();

  Object getXrefDict();

  String getTableName();


  void remap(int[] newOrder);

  void setFileStart(long fileStart);

  int getSortIndex(int row);

  int getSortIndexNullLast(int row);

  Object getValueObj(int row);

  ImpVar getImpVar(int row);
  ImpVar getDefaultImpVar();

  String getColumnName();

  String getDataType();

  String getCompiledValueType();

  String getCompiledQueryValueType();

  String getCompiledValueArrayType();

  String getDataTypeCS();


  /// <summary>
  /// Compiled values are exposed in byte, UInt16 and int widths plus the byten, ushortn and intn
  /// forms, and each getter has a matching setter further down.
  /// </summary>
  byte[] getCompiledValuedArraybyte();

  UInt16[] getCompiledValuedArrayushort();

  int[] getCompiledValuedArrayint();

  byten getCompiledValuedArraybyten();

  ushortn getCompiledValuedArrayushortn();

  intn getCompiledValuedArrayintn();

  bool isBitPacked();

  void setBitPacked(bool bitPacked);

  int[] getCompiledValues();

  void setCompiledValuedArraybyte(byte[] compiled_values);

  void setCompiledValuedArrayushort(UInt16[] compiled_values);

  void setCompiledValuedArrayint(int[] compiled_values);

  void setCompiledValuedArraybyten(byten compiled_values);

  void setCompiledValuedArrayushortn(ushortn compiled_values);

  void setCompiledValuedArrayintn(intn compiled_values);

  /// <summary>
  /// Row count and value count are set together here but read apart through getRowCount and
  /// getValueCount, so they are distinct quantities.
  /// </summary>
  void setCountMetrics(int rowCount, int valueCount);

  Object getXref();
  String getXRefType();
  /// <summary>
  /// doesIndexExist, getIndex and removeIndex take a combo name string; this method returns a
  /// string for a given table version ID.
  /// </summary>
  String getComboName(long tableVersionID);
  bool isSortable();

  bool isSorted();

  bool isHidden();

  bool isIndex();

  bool isVolatile();

  void setHidden(bool isHidden);

  void setVolatile(ColumnVolatility columnVolatility);

  ColumnVolatility getColumnVolatility();

  bool isRowNull(int row);

  bool doesIndexExist(String comboName);

  bool isCombinedColumn();

  InMemoryIndex getIndex(String comboName);

  void addIndex(InMemoryIndex newIndex);

  void removeIndex(String comboName);

  void removeIndexes(InMemoryDatabase db);

  /// <summary>
  /// Adding a reference takes both the foreign and the base version IDs, while
  /// removeReferenceToIndex needs only the foreign table, column and version.
  /// </summary>
  void addReferenceToIndex(String foreignTable, String foreignColumn, long foreignVersionID,
    long baseVersionID);

  void removeReferenceToIndex(String foreignTable, String foreignColumn, long foreignVersionID);

  int getColumnWidth();

  void setColumnWidth(int columnWidth);

  void setPrecision(int precision);

  int getPrecision();

  InMemoryColumnBase createNewColumnFromXref();

  InMemoryColumnBase createNewLimitedColumn(int startLimit, int endLimit);

  InMemoryColumnBase clone();

  int findIndex(Object value);

  /// <summary>
  /// This overload takes an Expression instead of a raw object and returns a message through the
  /// error out parameter.
  /// </summary>
  int findIndex(Expression constant, out String error);

  void dropForeignKeys(InMemoryDatabase db);

  void appendColumn(InMemoryColumnBase columnToAdd);

  ColumnProperties determineColumnProperties();

  int getMaxStringLength();

  int getMaxByteArrayLength();

  void setTheoreticalProperties(ColumnProperties properties);

  Type getBaseType();

  void setValueCount(int valueCount);

  void setCompiledValues(int[] compiledValues);

  bool compareWith(InMemoryColumnBase alternateColumn);

  void addNull();

  void commitValueToInsert();

  void setValueToInsertNull();

  bool generateIndexValueXref(InMemoryColumnBase childColumn, int[] value_xref);

  void cloneNoneXref(InMemoryColumnBase source);

  int doesSupportsNulls();

  void setupSupportsNull();

  ExpData compileExpData(QueryTable table);

  ExpData getBaseExpData();

  long getEstimatedSize();

  void setupDMY();

  void resizeConstantColumn(int noRows);

  bool Compare(InMemoryColumnBase other, bool echoToConsole);

  long getCompileWeight();

  void addAdditional(int value);

  void addAdditionalByRow(int rowNo);

  void compileAdditionalInts();

  void shredColumn();

  void resortStringColumns();
  /// <summary>
  /// The collation overload returns success as a bool and its messages through errors; the
  /// parameterless form returns nothing.
  /// </summary>
  bool resortStringColumns(String collation, out String errors);

  void setDefaultValue(Expression defaultValue);

  Expression getDefaultValue();
  void addObject(object item, bool isItemNull);
  void addObjectDynamic(object item, bool isItemNull);
  bool validateRanges();
  bool isAutoIncreasingIntArray();
  void addXrefToClusteredIndex(ClusteredIndexHelper clusteredIndexHelper);

  bool isLoaded();
  void setLoaded(bool loaded);

  long getFileStart();

  void setXref(object xref);

  char getMaxChar();

  void setLastAccessedTime(DateTime lastAccessTime);

  DateTime getLastAccessedTime();

  /// <summary>
  /// The caller supplies the current time and a timeout in minutes, so this method does not read a
  /// clock itself; the last accessed time is kept by the two methods above.
  /// </summary>
  void unloadInactiveColumns(DateTime currentTime, int timeoutInMinutes);

  void setNullRowValue(object value);
  /// <summary>
  /// These take the same list types that getIndexes and getForeignKeys return.
  /// </summary>
  void addOldIndxes(List<InMemoryIndex> oldIndexes);
  void addOldForeignKeys(List<ForeignKey> oldForeignKeys);
  List<InMemoryIndex> getIndexes();
  List<ForeignKey> getForeignKeys();

  void removeDependantForeignKey(InMemoryDatabase db);

  bool checkXrefAscending();

  void truncateExtraValuesForZeroRows();

  /// <summary>
  /// Index creation tasks are held in a concurrent dictionary keyed by string.
  /// </summary>
  ConcurrentDictionary<string, IndexTaskCreationResult> getIndexCreationTasks();

  object getExpHashSet();

  object getValuesAsArray(int startRow, int endRow);

  InMemoryColumnBase createEmptyColumnFromParent();
}
