using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using irdb.DictionarySlim;
using irdb.sort;
using System.Runtime.CompilerServices;

namespace irdb
{
	public partial class InMemoryColumn<T> : InMemoryColumnBase where T:IComparable<T>, IEquatable<T>
	{
		#region run from disk variables not saved in checkpoint
		/// <summary>
		/// Offset of this column's data in its file; stays -1 until setFileStart is called, and
		/// unloadInactiveColumns only unloads a column whose offset is above zero.
		/// </summary>
		long fileStart = -1;
		#endregion
		/// <summary>
		/// Number of slots in the outer jagged arrays. Each slot holds a block of 16384 rows, so
		/// 256 slots fit 4,194,304 rows before Add or checkBlockExpansion multiply the count by 8.
		/// </summary>
		private int noBlocks = 256;
		/// <summary>
		/// Uncompiled per-row dictionary codes while fewer than 255 distinct values exist; code 0
		/// is a null row and codes from 1 come from xrefDict. Only one of the byte, ushort and int
		/// forms is live at a time: Add copies every earlier row into the next wider form when
		/// values reaches 255 or 65535.
		/// </summary>
		private byte[][] initialArr_byte;
		private ushort[][] initialArr_ushort;
		private int[][] initialArr_int;
		/// <summary>
		/// Raw row values used instead of the code arrays once values is -1; a null row keeps
		/// default(T) here and its flag in initialArr_Null.
		/// </summary>
		private T[][] initialArr_2D;
		/// <summary>
		/// Each null-flag block holds 512 words of 32 bits, one bit for each row of the matching
		/// 16384-row value block: row r uses block r &gt;&gt; 14, word (r &amp; 16383) &gt;&gt; 5
		/// and bit r &amp; 31.
		/// </summary>
		private uint[][] initialArr_Null; // 2147483647 is 2^31-1. Uses 1 bit to specify if it's null

		//** These fields are serialized to disk ***
		internal int values;
		/// <summary>
		/// True once compile or one of the setters has produced xref and the per-row codes;
		/// setValue refuses to run on a compiled column and compile returns at once when this is
		/// already set.
		/// </summary>
		internal bool compiled;
		internal bool sorted;
		internal bool index;
		/// <summary>
		/// 1 when at least one row is null, otherwise 0; compile sets it when it meets the null
		/// code, and compileExpData uses it to choose nullable expression types.
		/// </summary>
		internal int supportsNulls;
		/// <summary>
		/// Chooses between the plain compiled arrays and the byten, ushortn and intn containers;
		/// BitPack decides it from the value and row counts, and every reader branches on it.
		/// </summary>
		internal bool bitPacked;
		/// <summary>
		/// Compiled codes, one per row plus a virtual row at index rows. Code c reads xref[c] and
		/// the code equal to values means null. Which of these six fields is live depends on values
		/// (below 255, below 65535, otherwise) and on bitPacked; the others stay null.
		/// </summary>
		public byte[] compiledValuesbyte; // compiled values - no comparrison
		public ushort[] compiledValuesushort; // compiled values - no comparrison
		public int[] compiledValuesint; // compiled values - no comparrison
		public byten compiledValuesbyten; // compiled values - no comparrison
		public ushortn compiledValuesushortn; // compiled values - no comparrison
		public intn compiledValuesintn; // compiled values - no comparrison

		/// <summary>
		/// Number of real rows; compiled code arrays are one entry longer because of the virtual
		/// row.
		/// </summary>
		internal int rows;
		internal bool isHiddenCol;
		internal bool isHiddenColCA; 
		internal ColumnVolatility columnVolatility;

		/// <summary>
		/// After compile this holds the distinct non-null values in ascending order followed by one
		/// default(T) placeholder, so its length is values + 1 and the null code indexes the
		/// placeholder.
		/// </summary>
		public T[] xref; //the stored values

		/// <summary>
		/// Staged by setValueToInsert or setValueToInsertNull and written as a new row by
		/// commitValueToInsert.
		/// </summary>
		private T valueToInsert;
		private bool valueToInsertIsNull;

		//** Dates extracted to allow faster grouping by Day/Month/Year
		public byte[] xref_day;
		/// <summary>
		/// xref_day, xref_month and xref_year are filled by setupDMY with one entry per xref slot,
		/// so a row's day, month or year is read with the same code that indexes xref.
		/// </summary>
		public byte[] xref_month;
		public Int16[] xref_year;
		//***

		public bool setupDMY_setup = false;
		internal string tableName;
		internal string columnName;
		internal string datatype;
		/// <summary>
		/// When true, getDataTypeCS asks T for its type name through reflection instead of mapping
		/// datatype.
		/// </summary>
		public bool combinedColumn = false;
		

		/// <summary>
		/// Set on both the source and the copy by Clone because they share xref, the compiled code
		/// arrays and the day/month/year arrays. deClone copies the shared code and date arrays,
		/// and shredColumn leaves bit-packed containers unshredded while this is set.
		/// </summary>
		public bool isClone = false;

		/// <summary>
		/// Codes buffered by addAdditional and addAdditionalByRow; compileAdditionalInts appends
		/// them after the existing rows and then clears the list.
		/// </summary>
		private List<int> additionalInts;
		public Expression defaultExpression;
		/// <summary>
		/// When set through setTheoreticalProperties, determineColumnProperties returns it instead
		/// of measuring the column.
		/// </summary>
		private ColumnProperties theoreticalProperies;
		/// <summary>
		/// Created on first use by getIndexCreationTasks.
		/// </summary>
		private ConcurrentDictionary<string, IndexTaskCreationResult> indexCreationTasks;
		/// <summary>
		/// Hash set of the compiled distinct values, built once by setupExpLookup and cleared by
		/// shredColumn.
		/// </summary>
		private HashSet<T> expLookup;

		/// <summary>
		/// Builds a value-to-code dictionary with a small starting capacity of 2.
		/// </summary>
		private static DictionaryInt4<T0> constructXrefDict<T0>() where T0 : IComparable<T0>, IEquatable<T0>
		{
			return constructXrefDict<T0>(2);
		}

		/// <summary>
		/// Creates the dictionary used while rows are added. Strings use InMemoryDatabase.sComparer
		/// for equality, the same comparer findIndex uses for its binary search. Delta is set to 1,
		/// and the rest of this class treats dictionary codes as starting at 1 so that code 0 stays
		/// free for null rows.
		/// </summary>
		private static DictionaryInt4<T0> constructXrefDict<T0>(int capacity) where T0 : IComparable<T0>, IEquatable<T0>
		{
			DictionaryInt4<T0> dictionary;
			if (typeof(T0) == typeof(string))
			{
				// The cast goes through object because C# cannot convert DictionaryInt4<string> to
				// DictionaryInt4<T0> directly, even when T0 is string.
				dictionary = (DictionaryInt4<T0>)(object)new DictionaryInt4<string>(capacity, (IEqualityComparer<string>)InMemoryDatabase.sComparer);
			}
			else
			{
				dictionary = new DictionaryInt4<T0>(capacity);
			}
			dictionary.Delta = 1;
			return dictionary;
		}

		/// <summary>
		/// Copies a column. Uncompiled code blocks and 2D blocks are copied block by block, but
		/// xref, the compiled code arrays and the day/month/year arrays are shared by reference, so
		/// both columns are flagged as clones; call deClone on one before changing shared code
		/// arrays. A compiled source leaves the copy without a dictionary.
		/// </summary>
		public static InMemoryColumn<T> Clone(InMemoryColumn<T> source)
		{
			if (source == null)
			{
				return null;
			}
			InMemoryColumn<T> destination = new InMemoryColumn<T>();

			destination.noBlocks = source.noBlocks;
			if (source.compiled == true)
			{
				destination.xrefDict = null;
			}
			else
			{

				int noblocks1 = source.noBlocks;
				// noblocks2 is the index of the last used block: 16384 rows give 0 and 16385 rows
				// give 1. Subtracting one keeps a full final block from being counted twice.
				int noblocks2 = (source.rows - 1) >> 14;
				// The destination's own dictionary, created by the field initializer, is handed to
				// the source dictionary's Clone as the target.
				if (source.xrefDict != null && source.xrefDict.Count > 0)
				{
					DictionaryInt4<T> temp_xref = destination.xrefDict;
					source.xrefDict.Clone(temp_xref);
				}

				if (source.rows > 0)
				{
					// Only one width of code blocks is live at a time, so the first non-null form
					// is copied; whole 16384-entry blocks are copied even when the last one is
					// only partly used.
					if (source.initialArr_byte != null)
					{
						destination.initialArr_byte = new byte[destination.noBlocks][];
						for (int i = 0; i <= noblocks2; i++)
						{
							destination.initialArr_byte[i] = new byte[16384]; //array block size is 1<<14 = 16384
							Array.Copy(source.initialArr_byte[i], destination.initialArr_byte[i], 16384);
						}
					}
					else if (source.initialArr_ushort != null)
					{
						destination.initialArr_ushort = new ushort[destination.noBlocks][];
						for (int i = 0; i <= noblocks2; i++)
						{
							destination.initialArr_ushort[i] = new ushort[16384]; //array block size is 1<<14 = 16384
							Array.Copy(source.initialArr_ushort[i], destination.initialArr_ushort[i], 16384);
						}
					}
					else if (source.initialArr_int != null)
					{
						destination.initialArr_int = new int[destination.noBlocks][];
						for (int i = 0; i <= noblocks2; i++)
						{
							destination.initialArr_int[i] = new int[16384]; //array block size is 1<<14 = 16384
							Array.Copy(source.initialArr_int[i], destination.initialArr_int[i], 16384);
						}
					}
				}
				// values of -1 marks the 2D form, where both the raw value blocks and their
				// 512-word null bitmap blocks must be copied.
				if (source.values == -1 && source.initialArr_2D != null)
				{
					destination.initialArr_2D = new T[noblocks1][];
					destination.initialArr_Null = new uint[noblocks1][];
					for (int i = 0; i <= noblocks2; i++)
					{
						destination.initialArr_2D[i] = new T[16384];
						Array.Copy(source.initialArr_2D[i], destination.initialArr_2D[i], 16384);

						destination.initialArr_Null[i] = new uint[512];
						Array.Copy(source.initialArr_Null[i], destination.initialArr_Null[i], 512);
					}
				}
			}


			destination.compiled = source.compiled;
			destination.sorted = source.sorted;
			destination.index = source.index;
			destination.supportsNulls = source.supportsNulls;
			destination.rows = source.rows;
			destination.values = source.values;
			destination.noBlocks = source.noBlocks;

			destination.isHiddenCol = source.isHiddenCol;

			destination.isHiddenColCA = source.isHiddenColCA;

			destination.tableName = source.tableName;
			destination.columnName = source.columnName;
			destination.datatype = source.datatype;
			destination.columnWidth = source.columnWidth;
			destination.precision = source.precision;
			destination.combinedColumn = source.combinedColumn;
			destination.cachedStringSize = source.cachedStringSize;
			destination.cachedColumnIndex = source.cachedColumnIndex;
			destination.defaultExpression = Expression.Clone(source.defaultExpression);

			destination.fileStart = source.fileStart;

			// Arrays are reference types, so this shares the sorted values with the source rather
			// than copying them.
			if (source.xref == null)
			{
				destination.xref = null;
			}
			else
			{
				destination.xref = source.xref;
			}

			destination.compiledValuesbyte = null;
			destination.compiledValuesushort = null;
			destination.compiledValuesint = null;
			destination.compiledValuesbyten = null;
			destination.compiledValuesushortn = null;
			destination.compiledValuesintn = null;

			// Only the code fields of the width that matches values are taken over, using the same
			// 255 and 65535 thresholds as the readers; both the plain and the packed field of that
			// width are assigned, and bitPacked is copied below to say which one is used.
			if (source.values < 255)
			{
				destination.compiledValuesbyte = source.compiledValuesbyte;
				destination.compiledValuesbyten = source.compiledValuesbyten;
			}
			else if (source.values < 65535)
			{
				destination.compiledValuesushort = source.compiledValuesushort;
				destination.compiledValuesushortn = source.compiledValuesushortn;
			}
			else
			{
				destination.compiledValuesint = source.compiledValuesint;
				destination.compiledValuesintn = source.compiledValuesintn;
			}

			if (source.xref_day != null)
			{
				destination.xref_day = source.xref_day;
			}

			if (source.xref_month != null)
			{
				destination.xref_month = source.xref_month;
			}

			if (source.xref_year != null)
			{
				destination.xref_year = source.xref_year; //these only getSetup if DMY options activated
			}
			// From here on both columns are clones, so shredColumn on either leaves the shared
			// bit-packed containers alone.
			destination.isClone = true;
			source.isClone = true; //no point further gb garbage on this columm
			destination.bitPacked = source.bitPacked;
			return destination;
		}

		public void setFileStart(long fileStart)
		{
			this.fileStart = fileStart;
		}

		public long getFileStart()
		{
			return fileStart;
		}

		public bool isCloned()
		{
			return isClone;
		}

		public bool isLoaded()
		{
			return loaded;
		}

		public void setLoaded(bool loaded)
		{
			this.loaded = loaded;
		}

		/// <summary>
		/// Gives a cloned column private copies of the compiled code array of its current width and
		/// of any day/month/year arrays, then clears isClone, so later writes to those arrays no
		/// longer reach the column it was cloned from. xref itself stays shared.
		/// </summary>
		public void deClone()
		{
			if (isClone)
			{
				if (values < 255)
				{
					if (isBitPacked())
					{
						compiledValuesbyten = byten.Clone(compiledValuesbyten);
					}
					else
					{
						byte[] temp88 = compiledValuesbyte;
						compiledValuesbyte = new byte[temp88.Length];
						Array.Copy(temp88, compiledValuesbyte, temp88.Length);
					}
				}
				else if (values < 65535)
				{
					if (isBitPacked())
					{
						compiledValuesushortn = ushortn.Clone(compiledValuesushortn);
					}
					else
					{
						ushort[] temp88 = compiledValuesushort;
						compiledValuesushort = new ushort[temp88.Length];
						Array.Copy(temp88, compiledValuesushort, temp88.Length);
					}
				}
				else
				{
					if (isBitPacked())
					{
						compiledValuesintn = intn.Clone(compiledValuesintn);
					}
					else
					{
						int[] temp88 = compiledValuesint;
						compiledValuesint = new int[temp88.Length];
						Array.Copy(temp88, compiledValuesint, temp88.Length);
					}
				}

				if (xref_day != null)
				{
					byte[] day = xref_day;
					xref_day = new byte[day.Length];
					Array.Copy(day, xref_day, day.Length);
				}

				if (xref_month != null)
				{
					byte[] month = xref_month;
					xref_month = new byte[month.Length];
					Array.Copy(month, xref_month, month.Length);
				}

				if (xref_year != null)
				{
					Int16[] year = xref_year;
					xref_year = new Int16[year.Length];
					Array.Copy(year, xref_year, year.Length);
				}
				isClone = false;

			}
		}

		public void setCloned()
		{
			isClone = true;
		}
		public bool isCompiled()
		{
			return compiled;
		}

		public bool isBitPacked()
		{
			return bitPacked;
		}

		public void setBitPacked(bool bitPacked)
		{
			this.bitPacked = bitPacked;
		}

		public bool isIndex()
		{
			return index;
		}

		public bool isCombinedColumn()
		{
			return combinedColumn;
		}

		public int doesSupportsNulls()
		{
			return supportsNulls;
		}
		/// <summary>
		/// Copies counts, flags, names and the default expression from any column base and takes
		/// the compiled code array of the matching width by reference. xref and the dictionary are
		/// left unset, so rows cannot be read through getValue until xref is supplied.
		/// </summary>
		public void cloneNoneXref(InMemoryColumnBase source)
		{
			if (source == null)
			{
				return;
			}
			xrefDict = null;
			compiled = source.isCompiled();
			sorted = source.isSorted();
			index = source.isIndex();
			supportsNulls = source.doesSupportsNulls();
			rows = source.getRowCount();
			values = source.getValueCount();
			isHiddenCol = source.isHidden();
			tableName = source.getTableName();
			columnName = source.getColumnName();
			defaultExpression = Expression.Clone(source.getDefaultValue());
			combinedColumn = source.isCombinedColumn();
			compiledValuesbyte = null;
			compiledValuesushort = null;
			compiledValuesint = null;
			compiledValuesbyten = null;
			compiledValuesushortn = null;
			compiledValuesintn = null;

			int valCount = source.getValueCount();
			bitPacked = source.isBitPacked();
			if (valCount < 255)
			{
				if (source.isBitPacked())
				{
					compiledValuesbyten = source.getCompiledValuedArraybyten();
				}
				else
				{
					compiledValuesbyte = source.getCompiledValuedArraybyte();
				}
			}
			else if (valCount < 65535)
			{
				if (source.isBitPacked())
				{
					compiledValuesushortn = source.getCompiledValuedArrayushortn();
				}
				else
				{
					compiledValuesushort = source.getCompiledValuedArrayushort();
				}
			}
			else
			{
				if (source.isBitPacked())
				{
					compiledValuesintn = source.getCompiledValuedArrayintn();
				}
				else
				{
					compiledValuesint = source.getCompiledValuedArrayint();
				}
			}

		}

		public InMemoryColumnBase clone()
		{
			return Clone(this);
		}
		/// <summary>
		/// Builds a compiled int column whose row i holds i. xref gets noRows + 1 slots with the
		/// last left at 0, every row's code equals its row number, and the virtual row gets code
		/// noRows, which equals values and so reads as null. For noRows 3: xref 0, 1, 2, 0 and
		/// codes 0, 1, 2, 3.
		/// </summary>
		public static InMemoryColumn<int> createIdentityColumn(int noRows)
		{
			InMemoryColumn<int> column = new InMemoryColumn<int>();

			column.xref = new int[noRows + 1];
			int[] targetArray = column.xref;
			for (int i = 0; i < noRows; i++) //create xref
			{
				targetArray[i] = i;
			}
			// BitPack decides from the value and row counts whether a packed container is used and
			// how many bits each code takes.
			BitPack bitPack2 = new BitPack(noRows,noRows);
			if (bitPack2.bitPack )
			{
				column.bitPacked = true;
			}
			if (noRows < 255)
			{
				if (bitPack2.bitPack)
				{
					column.compiledValuesbyten = new byten(noRows + 1,bitPack2.noBits);
					byten target1 = column.compiledValuesbyten;
					for (int i = 0; i <= noRows; i++) //create xref
					{
						target1[i] = (byte)i;
					}
				}
				else
				{
					column.compiledValuesbyte = new byte[noRows + 1];
					byte[] target1 = column.compiledValuesbyte;
					for (int i = 0; i <= noRows; i++) //create xref
					{
						target1[i] = (byte)i;
					}
				}
			}
			else if (noRows < 65535)
			{
				if (bitPack2.bitPack)
				{
					column.compiledValuesushortn = new ushortn(noRows + 1, bitPack2.noBits);
					ushortn target1 = column.compiledValuesushortn;
					for (int i = 0; i <= noRows; i++) //create xref
					{
						target1[i] = (ushort)i;
					}
				}
				else
				{
					column.compiledValuesushort = new ushort[noRows + 1];
					ushort[] target1 = column.compiledValuesushort;
					for (int i = 0; i <= noRows; i++) //create xref
					{
						target1[i] = (ushort)i;
					}
				}
			}
			else
			{
				if (bitPack2.bitPack)
				{
					column.compiledValuesintn = new intn(noRows + 1,bitPack2.noBits);
					intn target1 = column.compiledValuesintn;
					for (int i = 0; i <= noRows; i++) //create xref
					{
						target1[i] = i;
					}
				}
				else
				{
					column.compiledValuesint = new int[noRows + 1];
					int[] target1 = column.compiledValuesint;
					for (int i = 0; i <= noRows; i++) //create xref
					{
						target1[i] = i;
					}
				}
			}
			column.values = noRows;
			column.rows = noRows;
			column.setSorted();
			column.datatype = "System.Int32";
			column.compiled = true;
			return column;
		}
		#region run from disk variables not in serialized or cloned
		internal DictionaryInt4<T> xrefDict = constructXrefDict<T>();
		
		internal bool loaded = true; //used by xref(not xrefDict) and ByteArray compiled unit. To check if column is loaded. 

		private object setupDMY_lock = new object();

		private int columnWidth = -1;
		private int precision = -1;
		private int cachedColumnIndex = -1;


		private ConcurrentDictionary<string, InMemoryIndex> indexes = new ConcurrentDictionary<string, InMemoryIndex>(StringComparer.OrdinalIgnoreCase); //if this column is a child (or in a few cases a parent) of any indexes - normally only seen on primary key but can occur on others such as non clustered indexes

		private ConcurrentDictionary<string, ForeignKey> foreignKeys = new ConcurrentDictionary<string, ForeignKey>(StringComparer.OrdinalIgnoreCase); //if this column is a parent of  any indexes - this seems to apply to all foreign keys.

		private long cachedStringSize = -1;
		private DateTime lastAccessTime = DateTime.UtcNow;
		private string cachedDatatype = "";
		#endregion
		#region constructor and destructors

		public InMemoryColumn()
		{
		}
		#endregion

		#region interface methods


		/// <summary>
		/// Returns a compiled zero-row column with the same datatype, width and precision, built by
		/// configureConstantColumn with rows 0, which forces the value to null.
		/// </summary>
		public InMemoryColumnBase createEmptyColumnFromParent()
		{
			InMemoryColumn<T> column = new InMemoryColumn<T>();
			column.setDataType(datatype);
			column.configureConstantColumn(default(T),false, 0, true);
			column.columnWidth = columnWidth;
			column.precision = precision;
			return column;
		}

		/// <summary>
		/// Fills the column with rows copies of one value, either already compiled or as uncompiled
		/// byte codes that accept further Add calls. Zero rows, and a DateTime column given a date
		/// number below InMemoryTable.OLE_DATE_CUTOFF_DOUBLE, are both treated as a null value.
		/// </summary>
		public void configureConstantColumn(T value, bool isNull, int rows, bool compileResults)
		{
			if (rows == 0)
			{
				isNull = true;
			}
			// DateTime columns are InMemoryColumn<double> holding OLE Automation date numbers, so
			// the value is checked as a double.
			if (this is InMemoryColumn<double> && ((InMemoryColumn<double>)(object)this).getDataType().CompareTo("System.DateTime") == 0 && ((double)(object)value) < InMemoryTable.OLE_DATE_CUTOFF_DOUBLE)
			{
				isNull = true;
			}


			// Compiled form: a non-null value gives xref [value, default] with values 1; every
			// real row keeps code 0 from the fresh array and the virtual row gets code 1, the null
			// code. For a null value xref holds only the placeholder and on a new column values is
			// 0, so the zero codes all read as null.
			if (compileResults)
			{
				if (!isNull)
				{
					xref = new T[2];
					xref[0] = value;
					values = 1;
				}
				else
				{
					xref = new T[1];
					if (rows > 0)
					{
						supportsNulls = 1;
					}
				}
				// The packed container is created with 1 bit per code, enough for codes 0 and 1.
				BitPack bitPack = new BitPack(1,rows);
				bitPacked = bitPack.bitPack;
				if (bitPacked)
				{
					compiledValuesbyten = new byten(rows + 1,1);
					compiledValuesbyten[rows] = (byte)values;
				}
				else
				{
					compiledValuesbyte = new byte[rows + 1];
					compiledValuesbyte[rows] = (byte)values;
				}

				xrefDict = null;
				compiled = true;
				sorted = true;
				this.rows = rows;
				postCompile();
				return;
			}

			else
			{
				// Uncompiled form: adding the value to xrefDict gives it code 1 and every row is
				// written with that code. For a null value values stays 0 on a fresh column, so
				// each row gets code 0, the uncompiled null marker.
				byte byteValueUsed = 0;

				if (!isNull)
				{
					xrefDict.GetOrAddValueRef(value, out bool isNew); // necessary to call to preset xrefDict.Count = 1
					values = 1;
				}
				// One block more than rows >> 14, so the last row's block exists: 20,000 rows give
				// 2 blocks, and a block is allocated whenever a row index is a multiple of 16384.
				noBlocks = 1 + (rows >> 14);
				initialArr_byte = new byte[noBlocks][];

				byteValueUsed = (byte)values;
				for (int i = 0; i < rows; i++)
				{
					if ((i & 16383) == 0)
					{
						initialArr_byte[i >> 14] = new byte[16384];
					}
					initialArr_byte[i >> 14][i & 16383] = byteValueUsed;
				}
				this.rows = rows;
			}
		}

		public System.Type getBaseType()
		{
			return typeof(T);
		}
		#endregion interface methods

		#region variable accessor and modifiers

		public bool isHidden()
		{
			return isHiddenCol;
		}
		public void setHidden(bool isHiddenCol)
		{
			this.isHiddenCol = isHiddenCol;
		}

		public void setVolatile(ColumnVolatility columnVolatility)
		{
			this.columnVolatility = columnVolatility;
		}

		public bool isVolatile()
		{
			return columnVolatility == ColumnVolatility.VOLATILE || columnVolatility == ColumnVolatility.VOLATILE_PEND_REUSE;
		}

		public ColumnVolatility getColumnVolatility()
		{
			return columnVolatility;
		}

		public void setDataType(string p_datatype)
		{
			datatype = p_datatype;
		}

		/// <summary>
		/// Guid columns are stored as strings unless InMemoryDatabase.PRESERVE_GUID_DURING_IMPORT
		/// is set.
		/// </summary>
		public void setDataTypeWithConversion(string p_datatype)
		{
			datatype = p_datatype;
			if (datatype == "System.Guid" && !InMemoryDatabase.PRESERVE_GUID_DURING_IMPORT)
			{
				datatype = "System.String";
			}
		}

		public object getXref()
		{
			return xref;
		}

		public string getXRefType()
		{
			return typeof(T).ToString(); //returns T
		}
		public byte[] getCompiledValuedArraybyte()
		{
			return compiledValuesbyte;
		}
		public ushort[] getCompiledValuedArrayushort()
		{
			return compiledValuesushort;
		}
		public int[] getCompiledValuedArrayint()
		{
			return compiledValuesint;
		}
		public byten getCompiledValuedArraybyten()
		{
			return compiledValuesbyten;
		}
		public ushortn getCompiledValuedArrayushortn()
		{
			return compiledValuesushortn;
		}
		public intn getCompiledValuedArrayintn()
		{
			return compiledValuesintn;
		}

		public string getDataType()
		{
			return datatype;
		}


		/// <summary>
		/// Maps datatype to the expression type used for this column. The nullable variant is
		/// chosen when the column holds nulls or when the query table's nullsFromJoin flag is set;
		/// a null table counts as not joined. Unknown names fall back to DOUBLE.
		/// </summary>
		public ExpData compileExpData(QueryTable table)
		{
			bool joinedTable = false;
			if (table != null)
			{
				joinedTable = table.nullsFromJoin;
			}
			switch (datatype)
			{
				case "System.String": return ExpData.STRING;
				case "System.Boolean":
					if (((supportsNulls == 1) | joinedTable))
					{
						return ExpData.BOOLEAN_NULL;
					}
					else
					{
						return ExpData.BOOLEAN;
					}

				case "System.Byte":
					if (((supportsNulls == 1) | joinedTable))
					{
						return ExpData.BYTE_NULL;
					}
					else
					{
						return ExpData.BYTE;
					}

				case "System.Byte[]": return ExpData.BYTE_ARRAY;

				case "System.Float[]": return ExpData.VECTOR_FLOAT;

				case "System.Int16":

					if (((supportsNulls == 1) | joinedTable))
					{
						return ExpData.SHORT_NULL;
					}
					else
					{
						return ExpData.SHORT;
					}

				case "System.Int32":

					if (((supportsNulls == 1) | joinedTable))
					{
						return ExpData.INT_NULL;
					}
					else
					{
						return ExpData.INT;
					}

				case "System.Int64":

					if (((supportsNulls == 1) | joinedTable))
					{
						return ExpData.LONG_NULL;
					}
					else
					{
						return ExpData.LONG;
					}

				case "System.DateTime":

					if (((supportsNulls == 1) | joinedTable))
					{
						return ExpData.DATE_NULL;
					}
					else
					{
						return ExpData.DATE;
					}

				case "System.Float":
				case "System.Single":
					if (((supportsNulls == 1) | joinedTable))
					{
						return ExpData.SINGLE_NULL;
					}
					else
					{
						return ExpData.SINGLE;
					}

				case "System.Decimal":
					if (((supportsNulls == 1) | joinedTable))
					{
						return ExpData.DECIMAL_NULL;
					}
					else
					{
						return ExpData.DECIMAL;
					}

				case "System.Guid":
					if (((supportsNulls == 1) | joinedTable))
					{
						return ExpData.GUID_NULL;
					}
					else
					{
						return ExpData.GUID;
					}

				case "System.Double":
					if (((supportsNulls == 1) | joinedTable))
					{
						return ExpData.DOUBLE_NULL;
					}
					else
					{
						return ExpData.DOUBLE;
					}

				default: return ExpData.DOUBLE;
			}
		}

		/// <summary>
		/// Same mapping as compileExpData but always the non-nullable variant, independent of any
		/// table.
		/// </summary>
		public ExpData getBaseExpData()
		{
			switch (datatype)
			{
				case "System.String": return ExpData.STRING;
				case "System.Boolean":  return ExpData.BOOLEAN;
				case "System.Byte": return ExpData.BYTE;
				case "System.Byte[]": return ExpData.BYTE_ARRAY;
				case "System.Int16": return ExpData.SHORT;
				case "System.Int32": return ExpData.INT;
				case "System.Int64":  return ExpData.LONG;
				case "System.DateTime": return ExpData.DATE;
				case "System.Float":
				case "System.Single": return ExpData.SINGLE;
				case "System.Decimal": return ExpData.DECIMAL;
				case "System.Guid": return ExpData.GUID;
				case "System.Double": return ExpData.DOUBLE;
				case "System.Float[]": return ExpData.VECTOR_FLOAT;
				default: return ExpData.DOUBLE;
			}
		}


		/// <summary>
		/// Names the storage form of the compiled codes: the width follows the same 255 and 65535
		/// thresholds as the arrays, with an n suffix for the bit-packed containers.
		/// </summary>
		public string getCompiledValueType()
		{
			if (values >= 65535)
			{
				if (!bitPacked)
				{
					 return "int";
				}
				else
				{
					return "intn";
				}
			}
			else if (values >= 255)
			{
				if (!bitPacked)
				{
					return "ushort";
				}
				else
				{
					return "ushortn";
				}
			}
			else
			{
				if (!bitPacked)
				{
					return "byte";
				}
				else
				{
					return "byten";
				}
			}
		}

		/// <summary>
		/// Width name only, ignoring bit packing.
		/// </summary>
		public string getCompiledQueryValueType()
		{
			if (values >= 65535)
			{
				return "int";

			}
			else if (values >= 255)
			{
				return "ushort";
			}
			else
			{
				return "byte";
			}
		}

		/// <summary>
		/// "[]" for plain arrays and an empty string for the bit-packed containers, which are not
		/// C# arrays.
		/// </summary>
		public string getCompiledValueArrayType()
		{
			if (!bitPacked)
			{
				return "[]";
			}
			else
			{
				return "";
			}
			
		}

		public bool isSortable()
		{
			bool sortable = true;
			if (datatype != null)
			{

				if (datatype.CompareTo("System.Byte[]") == 0 || datatype.CompareTo("System.Float[]") == 0)
				{
					sortable = false;
				}

			}
			return sortable;
		}

		public bool isSorted()
		{
			return sorted;
		}
		public int getRowCount()
		{
			return rows;
		}

		public int getCachedColumnIndex()
		{
			return cachedColumnIndex;
		}
		public void setCachedColumnIndex(int cachedColumnIndex)
		{
			this.cachedColumnIndex = cachedColumnIndex;
		}
		//find works on lists that are both ordered and have unordered values

		public int findIndex(T value)
		{
			// Binary search over the compiled, ascending xref; returns the position of value, or a
			// negative number when it is absent, as Array.BinarySearch does. A column with no
			// distinct values returns -1 straight away.
			if (values == 0)
			{
				return -1;
			}

			// Strings are searched with the database string comparer, which must agree with the
			// order xref was sorted in.
			if (value is string)
			{
				string xvalue = (string)(object)value;
				return Array.BinarySearch((string[])(object)xref, xvalue, InMemoryDatabase.sComparer);
			}

			else
			{
				return Array.BinarySearch(xref, value); // this is faster as void out xrefDict
			}
		}
		/// <summary>
		/// DateTime arguments are turned into the OLE Automation double that date columns store
		/// before the cast to T, so callers may pass either form.
		/// </summary>
		public int findIndex(object value)
		{
			if (value is DateTime)  // convert to double
			{
				value = ((DateTime)value).ToOADate();
			}
			return findIndex((T)value);
		}

		/// <summary>
		/// Converts a constant expression to the column's base type and searches for it.
		/// int.MinValue means no match is possible: the expression is not a constant, the number is
		/// out of range or has a fractional part for an integral column, or the kind cannot be
		/// converted. error is filled only for unparsable strings and impossible kinds. For an int
		/// column 3.0 searches for 3 while 3.5 returns int.MinValue.
		/// </summary>
		public int findIndex(Expression constant, out string error)
		{
			error = "";
			if (!constant.isConstant())
			{ 
				return int.MinValue;
			}
			// removeNullableType lets the nullable and plain forms of a type share one case.
			ExpData dType = getBaseExpData().removeNullableType();
			ExpOp constType = constant.getExpOp();
			switch (dType)
			{
				// Against a string column every constant kind is matched by its ToString text.
				case ExpData.STRING:
					switch (constType)
					{
						case ExpOp.STRINGCONST: return findIndex((T)(object)(constant.getStringConst()));
						case ExpOp.INTCONST: return findIndex((T)(object)(constant.getIntConst().ToString()));
						case ExpOp.LONGCONST: return findIndex((T)(object)(constant.getLongConst().ToString()));
						case ExpOp.DECIMALCONST: return findIndex((T)(object)(constant.getDecimalConst().ToString()));
						case ExpOp.DATECONST: return findIndex((T)(object)(constant.getDateConst().ToString()));
						case ExpOp.REALCONST: return findIndex((T)(object)(constant.getRealConst().ToString()));
						case ExpOp.GUIDCONST: return findIndex((T)(object)(constant.getGuidConst().ToString()));
						case ExpOp.BOOLCONST: return findIndex((T)(object)(constant.getBoolConst().ToString()));
						default: return int.MinValue;
					}
				case ExpData.GUID:
					switch (constType)
					{
						case ExpOp.STRINGCONST:

							Guid tempGui = Guid.Empty;
							if (Guid.TryParse(constant.getStringConst(), out tempGui))
							{
								return findIndex((T)(object)(tempGui));
							}
							error = "Could not parse " + constant.getStringConst() + " as a Guid";
							return int.MinValue;
						case ExpOp.INTCONST:
						case ExpOp.REALCONST:
						case ExpOp.DATECONST:
						case ExpOp.LONGCONST:
						case ExpOp.BOOLCONST:
						case ExpOp.DECIMALCONST:
							error = "Cannot convert non Guid constant to a Guid";
							return int.MinValue;
						case ExpOp.GUIDCONST: return findIndex((T)(object)(constant.getGuidConst()));
						default: return int.MinValue;
					}

				case ExpData.BYTE:
					switch (constType)
					{
						case ExpOp.STRINGCONST:
							byte tempbyte = 0;
							if (byte.TryParse(constant.getStringConst(), out tempbyte))
							{
								return findIndex((T)(object)tempbyte);
							}
							error = "Could not parse " + constant.getStringConst() + " as a tinyint";
							return int.MinValue;
						case ExpOp.INTCONST:
							int intVar = constant.getIntConst();
							// Integers outside 0 to 255 cannot be stored in a tinyint column, so
							// they cannot match any row and no error is reported.
							if (intVar > byte.MaxValue || intVar < 0)
							{
								return int.MinValue;
							}
							else
							{
								return findIndex((T)(object)((byte)intVar));
							}
						case ExpOp.LONGCONST:
							long longVar = constant.getLongConst();
							if (longVar > byte.MaxValue || longVar < 0)
							{
								return int.MinValue;
							}
							else
							{
								return findIndex((T)(object)((byte)longVar));
							}
						case ExpOp.DECIMALCONST:
							decimal decimalVar = constant.getDecimalConst();
							if (decimalVar > byte.MaxValue || decimalVar < decimal.Zero)
							{
								return int.MinValue;
							}
							else
							{
								// A decimal with a fractional part, such as 2.5, can never equal a
								// whole-number column value.
								if (Math.Truncate(decimalVar) == decimalVar)
								{
									return findIndex((T)(object)((byte)decimalVar));
								}
								else
								{
									return int.MinValue;
								}
							}
						case ExpOp.REALCONST:
							double doubleVar = constant.getRealConst();
							if (doubleVar > byte.MaxValue || doubleVar < 0)
							{
								return int.MinValue;
							}
							else
							{
								if (Math.Truncate(doubleVar) == doubleVar)
								{
									return findIndex((T)(object)((byte)doubleVar));
								}
								else
								{
									return int.MinValue;
								}
							}
						case ExpOp.BOOLCONST:
							// Booleans compare as 1 and 0.
							byte boolVar = constant.getBoolConst() ? (byte)1 : (byte)0;
							return findIndex((T)(object)boolVar);
						case ExpOp.DATECONST:
							error = "Cannot match Date Constant " + constant.getDateConst().ToString() + " against a tinyint";
							return int.MinValue;
						case ExpOp.GUIDCONST:
							error = "Cannot match GUID Constant " + constant.getGuidConst().ToString() + " against a tinyint";
							return int.MinValue;

						default:
							error = "Constant Type not found";
							return int.MinValue;
					} //end inner switch

				case ExpData.SHORT:
					switch (constType)
					{
						case ExpOp.STRINGCONST:
							short tempshort = 0;
							if (short.TryParse(constant.getStringConst(), out tempshort))
							{
								return findIndex((T)(object)tempshort);
							}
							error = "Could not parse " + constant.getStringConst() + " as a smallint";
							return int.MinValue;
						case ExpOp.INTCONST:
							int intVar = constant.getIntConst();

							if (intVar > short.MaxValue || intVar < short.MinValue)
							{
								return int.MinValue;
							}
							else
							{
								return findIndex((T)(object)((short)intVar));
							}
						case ExpOp.LONGCONST:
							long longVar = constant.getLongConst();
							if (longVar > short.MaxValue || longVar < short.MinValue)
							{
								return int.MinValue;
							}
							else
							{
								return findIndex((T)(object)((short)longVar));
							}
						case ExpOp.DECIMALCONST:
							decimal decimalVar = constant.getDecimalConst();
							if (decimalVar > short.MaxValue || decimalVar < short.MinValue)
							{
								return int.MinValue;
							}
							else
							{
								if (Math.Truncate(decimalVar) == decimalVar)
								{
									return findIndex((T)(object)((short)decimalVar));
								}
								else
								{
									return int.MinValue;
								}
							}
						case ExpOp.REALCONST:
							double doubleVar = constant.getRealConst();
							if (doubleVar > short.MaxValue || doubleVar < short.MinValue)
							{
								return int.MinValue;
							}
							else
							{
								if (Math.Truncate(doubleVar) == doubleVar)
								{
									return findIndex((T)(object)((short)doubleVar));
								}
								else
								{
									return int.MinValue;
								}
							}
						case ExpOp.BOOLCONST:
							short boolVar = constant.getBoolConst() ? (short)1 : (short)0;
							return findIndex((T)(object)boolVar);
						case ExpOp.DATECONST:
							error = "Cannot match Date Constant " + constant.getDateConst().ToString() + " against a smallint";
							return int.MinValue;
						case ExpOp.GUIDCONST:
							error = "Cannot match GUID Constant " + constant.getGuidConst().ToString() + " against a smallint";
							return int.MinValue;

						default:
							error = "Constant Type not found";
							return int.MinValue;
					} //end inner switch
				case ExpData.INT:
					switch (constType)
					{
						case ExpOp.STRINGCONST:
							int tempint = 0;
							if (int.TryParse(constant.getStringConst(), out tempint))
							{
								return findIndex((T)(object)tempint);
							}
							error = "Could not parse " + constant.getStringConst() + " as integer";
							return int.MinValue;
						case ExpOp.INTCONST:
							return findIndex((T)(object)constant.getIntConst());
						case ExpOp.LONGCONST:
							long longVar = constant.getLongConst();
							if (longVar > int.MaxValue || longVar < int.MinValue)
							{
								return int.MinValue;
							}
							else
							{
								return findIndex((T)(object)((int)longVar));
							}
						case ExpOp.DECIMALCONST:
							decimal decimalVar = constant.getDecimalConst();
							if (decimalVar > int.MaxValue || decimalVar < int.MinValue)
							{
								return int.MinValue;
							}
							else
							{
								if (Math.Truncate(decimalVar) == decimalVar)
								{
									return findIndex((T)(object)((int)decimalVar));
								}
								else
								{
									return int.MinValue;
								}
							}
						case ExpOp.REALCONST:
							double doubleVar = constant.getRealConst();
							if (doubleVar > int.MaxValue || doubleVar < int.MinValue)
							{
								return int.MinValue;
							}
							else
							{
								if (Math.Truncate(doubleVar) == doubleVar)
								{
									return findIndex((T)(object)((int)doubleVar));
								}
								else
								{
									return int.MinValue;
								}
							}
						case ExpOp.BOOLCONST:
							int intvar2 = constant.getBoolConst() ? 1 : 0;
							return findIndex((T)(object)intvar2);
						case ExpOp.DATECONST:
							error = "Cannot match Date Constant " + constant.getDateConst().ToString() + " against an Integer";
							return int.MinValue;
						case ExpOp.GUIDCONST:
							error = "Cannot match GUID Constant " + constant.getGuidConst().ToString() + " against an Integer";
							return int.MinValue;

						default:
							error = "Constant Type not found";
							return int.MinValue;

					} // end inner switch

				case ExpData.LONG:
					switch (constType)
					{
						case ExpOp.STRINGCONST:

							long tempLong = 0L;
							if (long.TryParse(constant.getStringConst(), out tempLong))
							{
								return findIndex((T)(object)tempLong);
							}
							error = "Could not parse " + constant.getStringConst() + " as a bigint";
							return int.MinValue;

						case ExpOp.INTCONST:
							return findIndex((T)(object)((long)constant.getIntConst()));
						case ExpOp.LONGCONST:
							return findIndex((T)(object)constant.getLongConst());
						case ExpOp.DECIMALCONST:
							decimal decimalVar = constant.getDecimalConst();
							if (decimalVar > long.MaxValue || decimalVar < long.MinValue)
							{
								return int.MinValue;
							}
							else
							{
								if (Math.Truncate(decimalVar) == decimalVar)
								{
									return findIndex((T)(object)((long)decimalVar));
								}
								else
								{
									return int.MinValue;
								}
							}
						case ExpOp.REALCONST:
							double doubleVar = constant.getRealConst();
							if (doubleVar > long.MaxValue || doubleVar < long.MinValue)
							{
								return int.MinValue;
							}
							else
							{
								if (Math.Truncate(doubleVar) == doubleVar)
								{
									return findIndex((T)(object)((long)doubleVar));
								}
								else
								{
									return int.MinValue;
								}
							}
						case ExpOp.BOOLCONST:
							long boolVar = constant.getBoolConst() ? (long)1 : (long)0;
							return findIndex((T)(object)boolVar);
						case ExpOp.DATECONST:
							error = "Cannot match Date Constant " + constant.getDateConst().ToString() + " against a bigint";
							return int.MinValue;
						case ExpOp.GUIDCONST:
							error = "Cannot match GUID Constant " + constant.getGuidConst().ToString() + " against a bigint";
							return int.MinValue;

						default:
							error = "Constant Type not found";
							return int.MinValue;
					} //end inner switch
				case ExpData.DECIMAL:
					switch (constType)
					{
						case ExpOp.STRINGCONST:
							decimal tempDecimal;
							tempDecimal = default(decimal);
							if (decimal.TryParse(constant.getStringConst(), out tempDecimal))
							{
								return findIndex((T)(object)tempDecimal);
							}
							error = "Could not parse " + constant.getStringConst() + " as a decimal";
							return int.MinValue;
						case ExpOp.INTCONST:
							return findIndex((T)(object)((decimal)constant.getIntConst()));
						case ExpOp.LONGCONST:
							return findIndex((T)(object)((decimal)constant.getLongConst()));
						case ExpOp.DECIMALCONST:
							return findIndex((T)(object)constant.getDecimalConst());
						case ExpOp.REALCONST:
							double doubleVar = constant.getRealConst();
							// Doubles outside the decimal range would throw on conversion, so they
							// are rejected first; inside the range no fractional check is made
							// because decimals hold fractions.
							if (doubleVar > ((double)decimal.MaxValue) || doubleVar < ((double)decimal.MinValue))
							{
								return int.MinValue;
							}
							else
							{

								return findIndex((T)(object)((decimal)doubleVar));
							}
						case ExpOp.BOOLCONST:
							decimal boolVar = constant.getBoolConst() ? (decimal)1 : (decimal)0;
							return findIndex((T)(object)boolVar);
						case ExpOp.DATECONST:
							error = "Cannot match Date Constant " + constant.getDateConst().ToString() + " against a decimal";
							return int.MinValue;
						case ExpOp.GUIDCONST:
							error = "Cannot match GUID Constant " + constant.getGuidConst().ToString() + " against a decimal";
							return int.MinValue;

						default:
							error = "Constant Type not found";
							return int.MinValue;
					} //end inner switch
				case ExpData.SINGLE:
					switch (constType)
					{
						case ExpOp.STRINGCONST:
							float tempFloat = 0.0f;
							if (float.TryParse(constant.getStringConst(), out tempFloat))
							{
								return findIndex((T)(object)tempFloat);
							}
							error = "Could not parse " + constant.getStringConst() + " as a float";
							return int.MinValue;
						case ExpOp.INTCONST:
							return findIndex((T)(object)((float)constant.getIntConst()));
						case ExpOp.LONGCONST:
							return findIndex((T)(object)((float)constant.getLongConst()));
						case ExpOp.DECIMALCONST:
							return findIndex((T)(object)((float)(float)constant.getDecimalConst()));
						case ExpOp.REALCONST:
							double doubleVar = constant.getRealConst();
							if (doubleVar > Single.MaxValue || doubleVar < Single.MinValue)
							{
								return int.MinValue;
							}
							else
							{
								return findIndex((T)(object)((float)doubleVar));
							}
						case ExpOp.BOOLCONST:
							float boolVar = constant.getBoolConst() ? (float)1 : (float)0;
							return findIndex((T)(object)boolVar);
						case ExpOp.DATECONST:
							error = "Cannot match Date Constant " + constant.getDateConst().ToString() + " against a float";
							return int.MinValue;
						case ExpOp.GUIDCONST:
							error = "Cannot match GUID Constant " + constant.getGuidConst().ToString() + " against a float";
							return int.MinValue;

						default:
							error = "Constant Type not found";
							return int.MinValue;
					} //end inner switch
				case ExpData.DOUBLE:
					switch (constType)
					{
						case ExpOp.STRINGCONST:
							double tempDouble = 0.0;
							if (double.TryParse(constant.getStringConst(), out tempDouble))
							{
								return findIndex((T)(object)tempDouble);
							}
							error = "Could not parse " + constant.getStringConst() + " as a double";
							return int.MinValue;
						case ExpOp.INTCONST:
							return findIndex((T)(object)((double)constant.getIntConst()));
						case ExpOp.LONGCONST:
							return findIndex((T)(object)((double)constant.getLongConst()));
						case ExpOp.DECIMALCONST:
							return findIndex((T)(object)((double)(double)constant.getDecimalConst()));
						case ExpOp.REALCONST:
							return findIndex((T)(object)constant.getRealConst());
						case ExpOp.BOOLCONST:
							double boolVar = constant.getBoolConst() ? (double)1 : (double)0;
							return findIndex((T)(object)boolVar);
						case ExpOp.DATECONST:
							error = "Cannot match Date Constant " + constant.getDateConst().ToString() + " against a double";
							return int.MinValue;
						case ExpOp.GUIDCONST:
							error = "Cannot match GUID Constant " + constant.getGuidConst().ToString() + " against a double";
							return int.MinValue;

						default:
							error = "Constant Type not found";
							return int.MinValue;
					} //end inner switch
				// Date columns hold OLE Automation doubles, so date constants and parsed date
				// strings go through ToOADate, while numeric constants are taken as that double
				// directly.
				case ExpData.DATE:
					switch (constType)
					{
						case ExpOp.STRINGCONST:
							DateTime dtVar = default(DateTime);
							if (DateTime.TryParse(constant.getStringConst(), out dtVar))
							{
								return findIndex((T)(object)(dtVar.ToOADate()));
							}
							error = "Could not parse " + constant.getStringConst() + " as a DateTime";
							return int.MinValue;
						case ExpOp.INTCONST:
							return findIndex((T)(object)((double)constant.getIntConst()));
						case ExpOp.LONGCONST:
							return findIndex((T)(object)((double)constant.getLongConst()));
						case ExpOp.DECIMALCONST:
							return findIndex((T)(object)((double)(double)constant.getDecimalConst()));
						case ExpOp.REALCONST:
							return findIndex((T)(object)constant.getRealConst());
						case ExpOp.BOOLCONST:
							error = "Cannot match Bool Constant " + constant.getBoolConst().ToString() + " against a DateTime";
							return int.MinValue;
						case ExpOp.DATECONST: //the only type that should work
							DateTime dt = constant.getDateConst();
							return findIndex((T)(object)((double)dt.ToOADate()));
						case ExpOp.GUIDCONST:
							error = "Cannot match GUID Constant " + constant.getGuidConst().ToString() + " against a DateTime";
							return int.MinValue;

						default:
							error = "Constant Type not found";
							return int.MinValue;
					} //end inner switch
				default: return int.MinValue;
			}
		}

		public string getTableName()
		{
			return tableName;
		}

		public void setTableName(string p_tableName)
		{
			tableName = p_tableName;
		}

		public string getColumnName()
		{
			return columnName;
		}

		/// <summary>
		/// Key used for indexes and foreign keys, joining table, column and version with double
		/// underscores: table Orders, column Id and version 7 give Orders__Id__7.
		/// </summary>
		public string getComboName(long tableVersionID)
		{
			return tableName + "__" + columnName + "__" + tableVersionID;
		}

		public object getValueObj(int row)
		{
			return getValue(row);
		}
		/// <summary>
		/// Reads a row without forcing the conversion to 2D that getValue performs. Compiled
		/// columns go through getValue; an uncompiled dictionary row with code 0 is null and
		/// returns null, otherwise the code is looked up in xrefDict and a missing code throws.
		/// </summary>
		private object getValueObj2(int row)
		{
			if (compiled)
			{
				return getValue(row);
			}
			if (values == -1)
			{
				return initialArr_2D[row];
			}
			int foundPos = 0;
			if (values < 255)
			{
				foundPos = initialArr_byte[row >> 14][row & 16383];
			}
			else if (values < 65535)
			{
				foundPos = initialArr_ushort[row >> 14][row & 16383];
			}
			else
			{
				foundPos = initialArr_int[row >> 14][row & 16383];
			}
			if (foundPos != 0)
			{
				T foundKey;
				bool value;
				foundKey = xrefDict.findKey(foundPos, out value);

				if (!value)
				{
					throw new Exception("Cannot find index " + foundPos + " in xrefDict");
				}

				return foundKey;
			}

			return null;
		}

		//compiled values does not provide for NULLS to store values must be decompiled first
		//calling this also means the column cannot be modified.
		public int[] getCompiledValues()
		{
			// Widens the compiled codes of any width to int, virtual row included. For the plain
			// int width the column's own array is returned rather than a copy, so changing it
			// changes the column.
			if (values < 255)
			{
				int[] compiled;
				if (isBitPacked())
				{
					compiled = new int[compiledValuesbyten.Length];
					for (int i = 0; i < compiled.Length; i++)
					{
						compiled[i] = compiledValuesbyten[i];
					}
					return compiled;
				}
				else
				{
					int[] compiled2 = new int[compiledValuesbyte.Length];
					for (int i = 0; i < compiled2.Length; i++)
					{
						compiled2[i] = compiledValuesbyte[i];
					}
					return compiled2;
				}
			}
			else if (values < 65535)
			{
				int[] compiled;
				if (isBitPacked())
				{
					compiled = new int[compiledValuesushortn.Length];
					for (int i = 0; i < compiled.Length; i++)
					{
						compiled[i] = compiledValuesushortn[i];
					}
					return compiled;
				}
				else
				{
					int[] compiled2 = new int[compiledValuesushort.Length];
					for (int i = 0; i < compiled2.Length; i++)
					{
						compiled2[i] = compiledValuesushort[i];
					}
					return compiled2;
				}
			}
			else
			{
				if (isBitPacked())
				{
					int[] compiled = new int[compiledValuesintn.Length];
					for (int i = 0; i < compiled.Length; i++)
					{
						compiled[i] = compiledValuesintn[i];
					}
					return compiled;
				}
				else
				{
					return compiledValuesint;
				}
			}
		}
		/// <summary>
		/// A compiled row is null when its code equals values, the code of the xref placeholder. An
		/// uncompiled column is first converted for good to the 2D form so the null bitmap can be
		/// read; row 16420, for example, is block 1, word 1, bit 4.
		/// </summary>
		public bool isRowNull(int row)
		{
			if (compiled)
			{
				if (values < 255)
				{
					if ((bitPacked == true ? compiledValuesbyten[row] : compiledValuesbyte[row]) == values)
					{
						return true;
					}
				}
				else if (values < 65535)
				{
					if ((bitPacked == true ? compiledValuesushortn[row] : compiledValuesushort[row]) == values)
					{
						return true;
					}
				}
				else
				{
					if ((bitPacked == true ? compiledValuesintn[row] : compiledValuesint[row]) == values)
					{
						return true;
					}
				}
				return false;
			}   
			if (values != -1)
			{ 
				convertTo2DList();
			}
			return ((Int64)initialArr_Null[((row >> 14))][((row & 16383) >> 5)] & ((Int64)1 << (row & 31))) > 0;
		}

		//this call does not check for isNull - only to be used if you first checkIsNull
		public T getValue(int row)
		{
			// Compiled rows index xref with their code, so a null row returns the placeholder
			// default. Reading an uncompiled row converts the whole column for good to the 2D form
			// first, after which rows are read straight from their block.
			if (compiled)
			{
				if (values < 255)
				{  
					if (!bitPacked)
					{
						return xref[(int)compiledValuesbyte[row]];
					}
					else
					{
						return xref[(int)compiledValuesbyten[row]];
					}
				}
				else if (values < 65535)
				{
					if (!bitPacked)
					{
						return xref[(int)compiledValuesushort[row]];
					}
					else
					{
						return xref[(int)compiledValuesushortn[row]];
					}
				}
				else
				{
					if (!bitPacked)
					{
						return xref[compiledValuesint[row]];
					}
					else
					{
						return xref[compiledValuesintn[row]];
					}
				}
			}
			else
			{
				if (values != -1)
				{ 
					convertTo2DList();
				}

				return initialArr_2D[row >> 14][row & 16383];
			}
		}

		/// <summary>
		/// Overwrites one row of an uncompiled column, converting it to the 2D form first. A null
		/// row stores default(T) and sets its bit; any other value clears the bit by and-ing with
		/// all ones minus that bit.
		/// </summary>
		public void setValue(int row, T value, bool isNull)
		{
			if (compiled == true)
			{
				throw new Exception("Cannot call set Value on a compiled column");
			}
			if (values != -1)
			{ 
				convertTo2DList();
			}
			if (isNull)
			{
				initialArr_Null[row >> 14][(row & 16383) >> 5] |= ((uint)(1 << (row & 31)));
				initialArr_2D[row >> 14][row & 16383] = default(T);
			}
			else
			{
				initialArr_Null[row >> 14][(row & 16383) >> 5] &= (uint.MaxValue - ((uint)(1 << (row & 31))));
				initialArr_2D[row >> 14][row & 16383] = value;
			}
		}

		public void setValue(int row, object value, bool isItemNull)
		{
			this.setValue(row, (T)value, isItemNull);
		}

		//null sort index
		public int getSortIndexNullLast(int row)
		{
			// Returns the compiled code itself: codes follow ascending xref order and null has the
			// highest code, values, so nulls sort last.
			if (values < 255)
			{
				if (!bitPacked)
				{
					return compiledValuesbyte[row];
				}
				else
				{
					return compiledValuesbyten[row];
				}
			}
			else if (values < 65535)
			{
				if (!bitPacked)
				{
					return compiledValuesushort[row];
				}
				else
				{
					return compiledValuesushortn[row];
				}
			}
			else
			{
				if (!bitPacked)
				{
					return compiledValuesint[row];
				}
				else
				{
					return compiledValuesintn[row];
				}
			}
		}
		//end null sort index
		public int getSortIndex(int row)
		{

			// Shifts codes so nulls sort first: null gives 0 and code c gives c + 1. With values
			// 3, codes 0, 1, 2, 3 give 1, 2, 3, 0.
			if (values < 255)
			{
				int itemRow = (bitPacked ? compiledValuesbyten[row] : compiledValuesbyte[row]);
				if (itemRow != values)
				{
					return 1 + itemRow;
				}
				else
				{
					return 0;
				}
			}
			else if (values < 65535)
			{
				int itemRow = (bitPacked ? compiledValuesushortn[row] : compiledValuesushort[row]);
				if (itemRow != values)
				{
					return 1 + itemRow;
				}
				else
				{
					return 0;
				}
			}
			else
			{
				int itemRow = (bitPacked ? compiledValuesintn[row] : compiledValuesint[row]);
				if (itemRow != values)
				{
					return 1 + itemRow;
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// Staging lets the value be set in one place and written as a row later by
		/// commitValueToInsert.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void setValueToInsert(T item, bool isItemNull)
		{
			valueToInsert = item;
			valueToInsertIsNull = isItemNull;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void commitValueToInsert()
		{
			Add(valueToInsert, valueToInsertIsNull);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void setValueToInsertNull()
		{
			valueToInsert = default(T);
			valueToInsertIsNull = true;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void addNull()
		{
			Add(default(T), true);
		}

		/// <summary>
		/// A null reference always becomes a null row; any other object is unboxed to T, which
		/// throws when it is of another type.
		/// </summary>
		public void addObject(object item, bool isItemNull)
		{

			if (item == null)
			{
				addNull();
				return;
			}
			Add((T)item, isItemNull);
		}

		/// <summary>
		/// Like addObject, but the cast through dynamic applies C#'s runtime conversions, so a
		/// boxed int can, for example, be added to a long column.
		/// </summary>
		public void addObjectDynamic(object item, bool isItemNull)  
		{
			if (item == null)
			{
				addNull();
				return;
			}
			Add((T)(dynamic)item, isItemNull);
		}

		/// <summary>
		/// Adds each element as a non-null row; a null array adds nothing.
		/// </summary>
		public void addArray(T[] values)
		{
			if (values == null)
			{
				return;
			}
			else
			{
				for (int i = 0; i < values.Length; i++)
				{
					this.Add(values[i], false);
				}
			}
		}

		//Parquet null postcompilation nearly all Parquet files store a max definition number definitionLevels[index] == definitionLevels.Max()
		public void addArrayParquet(T[] values, int[] definitionLevels,int maxDefinition)
		{
			// values holds only the non-null entries, so it is consumed in order while
			// definitionLevels decides nulls: a row is null unless its level equals maxDefinition.
			// Levels 2, 1, 2 with maximum 2 and values x, y add x, null, y.
			if (values == null || definitionLevels == null)
			{
				throw new Exception("Inconsistency detected.");
			}
			// Every value needs a definition level of its own, so more values than levels cannot
			// be placed.
			if (values.Length > definitionLevels.Length)
			{
				throw new Exception("Values Length cannot be bigger than definitionLeveles");
			}

			int valuesIndex = 0;
			for (int definitionIndex = 0; definitionIndex < definitionLevels.Length; definitionIndex++)
			{
                bool isNull = !(definitionLevels[definitionIndex] == maxDefinition); // matches same approach as in general compilation
                T value = isNull ? default(T):values[valuesIndex++];
				this.Add(value, isNull);
			}
		}

		/// <summary>
		/// Appends one row to an uncompiled column. In the 2D form the raw value and its null bit
		/// are stored; otherwise the value's dictionary code, 0 for null, is stored in the current
		/// width. The outer arrays grow eightfold when all blocks are full, and at
		/// LARGE_ROWS_CARDINALITY_CHECK rows a sortable column with more than
		/// LARGE_VALUE_CARDINALITY_CHECK distinct values switches to the 2D form.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void Add(T item, bool isItemNull = false)
		{
			int refValue = 0;
			if (rows == 0)
			{
				if (values == -1)
				{
					initialArr_2D = new T[noBlocks][];
					initialArr_Null = new uint[noBlocks][];
				}
				else
				{
					initialArr_byte = new byte[noBlocks][];
				}
			}
			if (values == -1)
			{
				// A new block is allocated whenever the row index starts one, such as rows 0,
				// 16384 and 32768.
				if ((rows & 16383) == 0)
				{
					initialArr_2D[rows >> 14] = new T[16384]; //array block size is 1<<14 = 16384
					initialArr_Null[rows >> 14] = new uint[512]; // 32 bits are stored in each int so		
				}
				initialArr_2D[rows >> 14][rows & 16383] = item;
				if (isItemNull)
				{
					// Bits are only ever set here; a fresh bitmap block starts with every bit
					// clear, so non-null rows need no write.
					initialArr_Null[rows >> 14][(rows & 16383) >> 5] |= ((uint)(1 << (rows & 31)));
				}
				rows++;

				// With 256 blocks this fires at 4,194,304 rows and the outer arrays grow to 2048
				// slots; existing blocks are moved over, not copied.
				if (rows == noBlocks << (14))
				{
					int newBlocks = noBlocks * 8;

					T[][] _initialArr2 = new T[newBlocks][];
					System.UInt32[][] _initialArr3 = new System.UInt32[newBlocks][];

					for (int i = 0; i < noBlocks; i++)
					{
						_initialArr2[i] = initialArr_2D[i];
						_initialArr3[i] = initialArr_Null[i];
					}
					initialArr_2D = _initialArr2;
					initialArr_Null = _initialArr3;
					noBlocks = newBlocks;
				}
				return;
			}
			if (!isItemNull)
			{
				refValue = xrefDict.GetOrAddValueRef(item, out bool isNew); // we don't allow gaps in xrefDict because each number is an index into the xref list
				// A new key raises values. At exactly 255 every earlier row is copied into ushort
				// blocks and the byte blocks are released; at 65535 the same is done from ushort
				// to int. The current row is then written in the wider form below.
				if (isNew)
				{
					values++;
					if (values == 255)
					{
						initialArr_ushort = new ushort[noBlocks][];
						for (int i = 0; i < rows; i++) // need to recreate for all previous indexes
						{
							if ((i & 16383) == 0)
							{
								initialArr_ushort[i >> 14] = new ushort[16384];
							}
							initialArr_ushort[i >> 14][i & 16383] = initialArr_byte[i >> 14][i & 16383];
						}
						shredJaggedArray(initialArr_byte, rows >> 14);
						initialArr_byte = null;
					}
					if (values == 65535)
					{
						initialArr_int = new int[noBlocks][];
						for (int i = 0; i < rows; i++) // need to recreate for all previous indexes
						{
							if ((i & 16383) == 0)
							{
								initialArr_int[i >> 14] = new int[16384];
							}
							initialArr_int[i >> 14][i & 16383] = initialArr_ushort[i >> 14][i & 16383];
						}
						shredJaggedArray(initialArr_ushort, rows >> 16);
						initialArr_ushort = null;
					}
				}
			}
				// Null rows keep refValue 0, the uncompiled null code.
				if (values < 255)
				{
					if ((rows & 16383) == 0)
					{
						initialArr_byte[rows >> 14] = new byte[16384];
					}
					initialArr_byte[rows >> 14][rows & 16383] = (byte)refValue;
				}
				else if (values < 65535)
				{
					if ((rows & 16383) == 0)
					{
						initialArr_ushort[rows >> 14] = new ushort[16384];
					}
					initialArr_ushort[rows >> 14][rows & 16383] = (ushort)refValue;
				}
				else
				{
					if ((rows & 16383) == 0)
					{
						initialArr_int[rows >> 14] = new int[16384];
					}
					initialArr_int[rows >> 14][rows & 16383] = refValue;
				}
				rows++;
				if (rows == noBlocks << (14))
				{
					int newBlocks = noBlocks * 8;
					if (values < 255)
					{
						byte[][] _initialArr = new byte[newBlocks][];
						for (int i = 0; i < noBlocks; i++)
						{
							_initialArr[i] = initialArr_byte[i];
						}
						initialArr_byte = _initialArr;
					}
					else if (values < 65535)
					{
						ushort[][] _initialArr = new ushort[newBlocks][];
						for (int i = 0; i < noBlocks; i++)
						{
							_initialArr[i] = initialArr_ushort[i];
						}
						initialArr_ushort = _initialArr;
					}
					else
					{
						int[][] _initialArr = new int[newBlocks][];
						for (int i = 0; i < noBlocks; i++)
						{
							_initialArr[i] = initialArr_int[i];
						}
						initialArr_int = _initialArr;
					}
					noBlocks = newBlocks;
				}

				// Checked only when the row count equals the threshold exactly, so a column that
				// passes it with few distinct values stays dictionary-encoded even if it later
				// gains many.
				if (rows == InMemoryDatabase.LARGE_ROWS_CARDINALITY_CHECK && values > InMemoryDatabase.LARGE_VALUE_CARDINALITY_CHECK)
				{
					if (isSortable())
					{
						convertTo2DList();
					}
				}
		}

		/// <summary>
		/// Turns dictionary-encoded rows into raw values with a null bitmap. xrefArr is filled from
		/// the dictionary indexed by code, so code 0 becomes a set null bit and code c becomes
		/// xrefArr[c]. Afterwards values is -1, the dictionary and code blocks are gone, and later
		/// Add calls store raw values.
		/// </summary>
		private void convertTo2DList()
		{
			initialArr_2D = new T[noBlocks][];
			initialArr_Null = new uint[noBlocks][];
			T nullValue = default(T);
			int outputValue = 0;
			T[] xrefArr = new T[values + 1];
			xrefDict.copyToXrefArrDeltaBased(xrefArr);

			if (values < 255)
			{
				for (int i = 0; i < rows; i++) // need to recreate for all previous indexes
				{
					if ((i & 16383) == 0)
					{
						initialArr_2D[i >> 14] = new T[16384];
						initialArr_Null[i >> 14] = new uint[512];
					}
					outputValue = initialArr_byte[i >> 14][i & 16383];

					if (outputValue != 0)
					{
						initialArr_2D[i >> 14][i & 16383] = xrefArr[outputValue];
					}
					else
					{
						initialArr_2D[i >> 14][i & 16383] = nullValue;
						initialArr_Null[i >> 14][(i & 16383) >> 5] |= ((uint)(1 << (i & 31)));
					}
				}
				shredJaggedArray(initialArr_byte, rows >> 14);
			}
			else if (values < 65535)
			{
				for (int i = 0; i < rows; i++) // need to recreate for all previous indexes
				{
					if ((i & 16383) == 0)
					{
						initialArr_2D[i >> 14] = new T[16384];
						initialArr_Null[i >> 14] = new uint[512];
					}
					outputValue = initialArr_ushort[i >> 14][i & 16383];
					if (outputValue != 0)
					{
						initialArr_2D[i >> 14][i & 16383] = xrefArr[outputValue];
					}
					else
					{
						initialArr_2D[i >> 14][i & 16383] = nullValue;
						initialArr_Null[i >> 14][(i & 16383) >> 5] |= ((uint)(1 << (i & 31)));
					}
				}
				shredJaggedArray(initialArr_ushort, rows >> 14);
			}
			else
			{
				for (int i = 0; i < rows; i++) // need to recreate for all previous indexes
				{
					if ((i & 16383) == 0)
					{
						initialArr_2D[i >> 14] = new T[16384];
						initialArr_Null[i >> 14] = new uint[512];
					}
					outputValue = initialArr_int[i >> 14][i & 16383];
					if (outputValue != 0)
					{
						initialArr_2D[i >> 14][i & 16383] = xrefArr[outputValue];

					}
					else
					{
						initialArr_2D[i >> 14][i & 16383] = nullValue;
						initialArr_Null[i >> 14][(i & 16383) >> 5] |= ((uint)(1 << (i & 31)));
					}
				}
				shredJaggedArray(initialArr_int, rows >> 14);
			}

			values = -1;
			xrefDict = null;

			initialArr_int = null;
			initialArr_byte = null;
			initialArr_ushort = null;
		}

		/// <summary>
		/// Replaces blocks 0 through elements with one-entry arrays, so the large blocks are no
		/// longer reachable through this outer array even if another reference to it is still held.
		/// A null array is ignored.
		/// </summary>
		private void shredJaggedArray<T0>(T0[][] arrayToShread, int elements)
		{
			if (arrayToShread == null)
			{
				return;
			}

			for (int i = 0; i <= elements; i++)
			{
				arrayToShread[i] = new T0[1];
			}
		}


		/// <summary>
		/// compile and compileParallel both call compile(true); whether loops really run in
		/// parallel is decided by the checks inside.
		/// </summary>
		public void compile()
		{
			compile(true);
		}

		public void compileParallel()
		{
			compile(true);
		}

		/// <summary>
		/// Non-generic comparer per datatype, used by compile2D to detect equal neighbours and by
		/// checkXrefAscending. DateTime columns compare as double because they store OLE Automation
		/// numbers, and byte-array and vector columns get no comparer.
		/// </summary>
		private IComparer getComparer()
		{
			switch (datatype)
			{
				case "System.Guid": return Comparer<Guid>.Default;
				case "System.String": return InMemoryDatabase.sComparer;
				case "System.Boolean": return Comparer<bool>.Default;
				case "System.Byte": return Comparer<byte>.Default;
				case "System.Byte[]": return null;
				case "System.Float[]": return null;
				case "System.Int16": return Comparer<short>.Default;
				case "System.Int32": return Comparer<int>.Default;
				case "System.Int64": return Comparer<long>.Default;
				case "System.Float":
				case "System.Single": return Comparer<float>.Default;
				case "System.Double":
				case "System.DateTime": return Comparer<double>.Default;
				case "System.Decimal": return Comparer<decimal>.Default;
				default: return Comparer<T>.Default; // copes with System.Double
			}
		}

		#region compile
		/// <summary>
		/// Turns the uncompiled column into xref plus per-row codes. Dictionary columns take four
		/// steps: shift codes down by one with null becoming values, copy the dictionary into xref,
		/// sort xref, and remap every row code to its sorted position. For rows b, a, null, b with
		/// codes b=1, a=2, step one gives 0, 1, 2, 0, sorting gives xref a, b, and the remap gives
		/// 1, 0, 2, 1 and sets supportsNulls.
		/// </summary>
		private void compile(bool inParallel)
		{
			if (compiled == true)
			{
				return;
			}
			// The 2D form has no dictionary and is compiled by sorting raw values in compile2D.
			if (values == -1)
			{
				// memory optimisation for high cardinality large cardinality does not gain in performance - a 2d comparer vs string comparer
				compile2D(inParallel);
				xrefDict = null;
				compiled = true;
				sorted = true;
				postCompile();
				return;
			}
			int rowCount = rows;

			// This local named bitPacked is a BitPack result that shadows the field of the same
			// name; the field is set from it.
			BitPack bitPacked = new BitPack(values,rowCount);
			this.bitPacked = bitPacked.bitPack;

			Timer time1 = null;
			Timer time2 = null;
			Timer time2a = null;
			Timer timer3 = null;
			if (InMemoryDatabase.TRACK_COLUMN_COMPILATION_DETAIL)
			{
				time1 = new Timer("Unblock");
				time1.start();
			}

			// Step one for the int width: each stored dictionary code c becomes c - 1 and code 0
			// becomes values, so the null marker sits just past the last real code.
			if ((values) >= 65535)
			{
				int xrefValue = 0; // reduce operations during intensive loop
				int rem = 0;
				int[] arrayOfInterest = null;

				if (bitPacked.bitPack)
				{
					compiledValuesint = null;
					compiledValuesintn = new intn(1 + rowCount,bitPacked.noBits);
				}
				else
				{
					compiledValuesint = new int[1 + rowCount];
					compiledValuesintn = null;
				}
				compiledValuesushort = null;
				compiledValuesbyte = null;
				compiledValuesushortn = null;
				compiledValuesbyten = null;

				// Loops run in parallel only when the caller allows it, the database setting is
				// on, there are at least 4 processors and at least 250,000 rows.
				if (!inParallel || !InMemoryDatabase.parallelCompile || Environment.ProcessorCount < 4 || rows < (250000))
				{
					if (bitPacked.bitPack)
					{
						for (int i = 0; i < rows; i++) //loop a)
						{
							rem = i & 16383;
							if (rem == 0)
							{
								arrayOfInterest = initialArr_int[i >> 14];
							}
							xrefValue = arrayOfInterest[rem];

							compiledValuesintn[i] = xrefValue != 0 ? xrefValue - 1 : values;
						}
					}
					else
					{
						for (int i = 0; i < rows; i++) //loop a)
						{
							rem = i & 16383;
							if (rem == 0)
							{
								arrayOfInterest = initialArr_int[i >> 14];
							}
							xrefValue = arrayOfInterest[rem];

							compiledValuesint[i] = xrefValue != 0 ? xrefValue - 1 : values;
						}
					}
				}
				else
				{
					// Rows are split into 100 chunks run on at most 4 threads. Chunk bounds are
					// rounded down to multiples of 64 and the last chunk ends at rows, so chunks
					// neither overlap nor leave gaps: with 1,000,000 rows chunk 3 covers rows
					// 29,952 to 39,999.
					int parallel_chunks = 100;
					int mainLoopEnd = (int)rows;
					int mainLoopStart = 0;

					ParallelOptions options = new ParallelOptions();
					options.MaxDegreeOfParallelism = 4;

					Parallel.For(0, parallel_chunks, options, k =>
					{
						int localMainLoopStart = mainLoopStart + (int)((long)rowCount * (long)k / parallel_chunks);
						int localMainLoopEnd = mainLoopStart + (int)((long)rowCount * (long)(k + 1) / parallel_chunks);
						localMainLoopStart = localMainLoopStart >> 6 << 6;
						localMainLoopEnd = localMainLoopEnd >> 6 << 6;
						if (k + 1 == parallel_chunks)
						{
							localMainLoopEnd = mainLoopEnd;
						}

						int xrefValue = 0; // reduce operations during intensive loop
						int rem = 0;

						// The block of a chunk's first row is loaded up front because a chunk may
						// start inside a block, where the rem == 0 reload would not fire.
						int[] arrayOfInterest = initialArr_int[localMainLoopStart >> 14];
						if (bitPacked.bitPack)
						{
							for (int i = localMainLoopStart; i < localMainLoopEnd; i++) //loop a)
							{
								rem = i & 16383;
								if (rem == 0)
								{
									arrayOfInterest = initialArr_int[i >> 14];
								}
								xrefValue = arrayOfInterest[rem];
								compiledValuesintn[i] = xrefValue != 0 ? xrefValue - 1 : values;
							}
						}
						else
						{
							for (int i = localMainLoopStart; i < localMainLoopEnd; i++) //loop a)
							{
								rem = i & 16383;
								if (rem == 0)
								{
									arrayOfInterest = initialArr_int[i >> 14];
								}
								xrefValue = arrayOfInterest[rem];
								compiledValuesint[i] = xrefValue != 0 ? xrefValue - 1 : values;
							}
						}
					});
				}

				// The int blocks are released once their codes live in the compiled array.
				shredJaggedArray(initialArr_int, rows >> 14);
				if (bitPacked.bitPack)
				{
					compiledValuesintn[rows] = values; // this is the virtual "1 row".
				}
				else
				{
					compiledValuesint[rows] = values; // this is the virtual "1 row".
				}
			}
			else if (values >= 255)
			{
				// Step one for the ushort width, with the same shift; values is below 65535 here,
				// so every shifted code and the null code fit a ushort.
				ushort xrefValue = 0; // reduce operations during intensive loop
				int rem = 0;
				ushort[] arrayOfInterest = null;

				compiledValuesint = null;
				compiledValuesintn = null;
				compiledValuesbyte = null;
				compiledValuesbyten = null;

				if (bitPacked.bitPack)
				{
					compiledValuesushort = null;
					compiledValuesushortn = new ushortn(1 + rowCount,bitPacked.noBits);
				}
				else
				{
					compiledValuesushort = new ushort[1 + rowCount];
					compiledValuesushortn = null;
				}
				if (!inParallel || !InMemoryDatabase.parallelCompile || Environment.ProcessorCount < 4 || rows < (250000))
				{
					if (bitPacked.bitPack)
					{
						for (int i = 0; i < rows; i++)
						{
							rem = i & 16383;
							if (rem == 0)
							{
								arrayOfInterest = initialArr_ushort[i >> 14];
							}
							xrefValue = arrayOfInterest[rem];

							compiledValuesushortn[i] = (xrefValue != 0 ? (ushort)(xrefValue - 1) : (ushort)values);
						}
					}
					else
					{
						for (int i = 0; i < rows; i++)
						{
							rem = i & 16383;
							if (rem == 0)
							{
								arrayOfInterest = initialArr_ushort[i >> 14];
							}
							xrefValue = arrayOfInterest[rem];

							compiledValuesushort[i] = (xrefValue != 0 ? (ushort)(xrefValue - 1) : (ushort)values);
						}
					}
				}
				else
				{
					int parallel_chunks = 100; // is this a good number in practice?
					int mainLoopEnd = (int)rows;
					int mainLoopStart = 0;

					ParallelOptions options = new ParallelOptions();
					options.MaxDegreeOfParallelism = 4;

					Parallel.For(0, parallel_chunks, options, k =>
					{
						int localMainLoopStart = mainLoopStart + (int)((long)rowCount * (long)k / parallel_chunks);
						int localMainLoopEnd = mainLoopStart + (int)((long)rowCount * (long)(k + 1) / parallel_chunks);
						localMainLoopStart = localMainLoopStart >> 6 << 6;
						localMainLoopEnd = localMainLoopEnd >> 6 << 6;
						if (k + 1 == parallel_chunks)
						{
							localMainLoopEnd = mainLoopEnd;
						}

						ushort xrefValue = 0; // reduce operations during intensive loop
						int rem = 0;
						ushort[] arrayOfInterest = initialArr_ushort[localMainLoopStart >> 14];

						if (bitPacked.bitPack)
						{
							for (int i = localMainLoopStart; i < localMainLoopEnd; i++)
							{
								rem = i & 16383;
								if (rem == 0)
								{
									arrayOfInterest = initialArr_ushort[i >> 14];
								}
								xrefValue = arrayOfInterest[rem];
								compiledValuesushortn[i] = (xrefValue != 0 ? (ushort)(xrefValue - 1) : (ushort)values);
							}
						}
						else
						{
							for (int i = localMainLoopStart; i < localMainLoopEnd; i++)
							{
								rem = i & 16383;
								if (rem == 0)
								{
									arrayOfInterest = initialArr_ushort[i >> 14];
								}
								xrefValue = arrayOfInterest[rem];
								compiledValuesushort[i] = (xrefValue != 0 ? (ushort)(xrefValue - 1) : (ushort)values);
							}
						}
					});
				}
				shredJaggedArray(initialArr_ushort, rows >> 14);

				if (bitPacked.bitPack)
				{
					compiledValuesushortn[rows] = (ushort)values; // this is the virtual "1 row".
				}
				else
				{
					compiledValuesushort[rows] = (ushort)values; // this is the virtual "1 row".
				}
			}
			else
			{
				// Step one for the byte width; with values below 255 the null code values still
				// fits a byte.
				byte xrefValue = 0; // reduce operations during intensive loop
				int rem = 0;
				byte[] arrayOfInterest = null;

				compiledValuesint = null;
				compiledValuesushort = null;
				compiledValuesintn = null;
				compiledValuesushortn = null;

				if (bitPacked.bitPack)
				{
					compiledValuesbyten = new byten(1 + rowCount, bitPacked.noBits);
					compiledValuesbyte = null;
				}
				else
				{
					compiledValuesbyte = new byte[1 + rowCount];
					compiledValuesbyten = null;
				}

				if (!inParallel || !InMemoryDatabase.parallelCompile || Environment.ProcessorCount < 4 || rows < (250000))
				{
					if (bitPacked.bitPack)
					{
						for (int i = 0; i < rows; i++)   //loop a)
						{
							rem = i & 16383;
							if (rem == 0)
							{
								arrayOfInterest = initialArr_byte[i >> 14];
							}
							xrefValue = arrayOfInterest[rem];

							compiledValuesbyten[i] = (xrefValue != 0 ? (byte)(xrefValue - 1) : (byte)values);
						}
					}
					else
					{
						for (int i = 0; i < rows; i++)   //loop a)
						{
							rem = i & 16383;
							if (rem == 0)
							{
								arrayOfInterest = initialArr_byte[i >> 14];
							}
							xrefValue = arrayOfInterest[rem];

							compiledValuesbyte[i] = (xrefValue != 0 ? (byte)(xrefValue - 1) : (byte)values);
						}
					}
				}
				else
				{
					int parallel_chunks = 100;
					int mainLoopEnd = (int)rows;
					int mainLoopStart = 0;

					ParallelOptions options = new ParallelOptions();
					options.MaxDegreeOfParallelism = 4;

					Parallel.For(0, parallel_chunks, options, k =>
					{
						int localMainLoopStart = mainLoopStart + (int)((long)rowCount * (long)k / parallel_chunks);
						int localMainLoopEnd = mainLoopStart + (int)((long)rowCount * (long)(k + 1) / parallel_chunks);
						localMainLoopStart = localMainLoopStart >> 6 << 6;
						localMainLoopEnd = localMainLoopEnd >> 6 << 6;
						if (k + 1 == parallel_chunks)
						{
							localMainLoopEnd = mainLoopEnd;
						}

						byte xrefValue = 0; // reduce operations during intensive loop
						int rem = 0;
						byte[] arrayOfInterest = initialArr_byte[localMainLoopStart >> 14];
						if (bitPacked.bitPack)
						{
							for (int i = localMainLoopStart; i < localMainLoopEnd; i++)   //loop a)
							{
								rem = i & 16383;
								if (rem == 0)
								{
									arrayOfInterest = initialArr_byte[i >> 14];
								}
								xrefValue = arrayOfInterest[rem];
								compiledValuesbyten[i] = (xrefValue != 0 ? (byte)(xrefValue - 1) : (byte)values);
							}
						}
						else
						{
							for (int i = localMainLoopStart; i < localMainLoopEnd; i++)   //loop a)
							{
								rem = i & 16383;
								if (rem == 0)
								{
									arrayOfInterest = initialArr_byte[i >> 14];
								}
								xrefValue = arrayOfInterest[rem];
								compiledValuesbyte[i] = (xrefValue != 0 ? (byte)(xrefValue - 1) : (byte)values);
							}
						}
					});
				}
				shredJaggedArray(initialArr_byte, rows >> 14);
				if (bitPacked.bitPack)
				{
					compiledValuesbyten[rows] = (byte)values; // this is the virtual "1 row".
				}
				else
				{
					compiledValuesbyte[rows] = (byte)values; // this is the virtual "1 row".
				}
			}

			if (InMemoryDatabase.TRACK_COLUMN_COMPILATION_DETAIL)
			{
				time1.stop();
				time2 = new Timer("Xref Setup");
				time2.start();
			}
			// The code blocks are no longer needed once the compiled array holds every row.
			initialArr_int = null;
			initialArr_ushort = null;
			initialArr_byte = null;

			// One slot per dictionary entry plus the trailing placeholder that the null code
			// values points at; copyToXrefArrNoDelta fills the slots before it from the
			// dictionary.
			xref = new T[1 + xrefDict.Count];
			xrefDict.copyToXrefArrNoDelta(xref);

			if (InMemoryDatabase.TRACK_COLUMN_COMPILATION_DETAIL)
			{
				time2.stop();
				time2a = new Timer("Sort");
				time2a.start();
			}
			// Only the first xrefDict.Count slots are sorted, keeping the placeholder last.
			// Byte-array and vector columns are not sorted and keep the order in which the
			// dictionary was copied.
			if (isSortable())
			{
				if (!inParallel || !InMemoryDatabase.parallelCompile || Environment.ProcessorCount < 4 || xrefDict.Count < 250000)
				{
					Array.Sort(xref, 0, xrefDict.Count, Comparers.getComparer<T>());
				}
				else
				{
					PQuickSort.QuicksortParallel(xref, 0, xrefDict.Count);
				}
			}

			if (InMemoryDatabase.TRACK_COLUMN_COMPILATION_DETAIL)
			{
				time2a.stop();
				timer3 = new Timer("Remap");
				timer3.start();
			}
			// Loop b reads each sorted value's dictionary code, so the dictionary must still exist
			// here; it is dropped only at the end of compile.
			int i2 = 0;
			// Indexed by a row's shifted code (dictionary code minus one) and giving that value's
			// sorted position. With xref sorted to a, b and dictionary codes b=1, a=2, it becomes
			// 1, 0.
			int[] xrefReMap = new int[xrefDict.Count]; // xref table needs adjustment with ordering
			if (!inParallel || !InMemoryDatabase.parallelCompile || Environment.ProcessorCount < 4 || values < (250000))
			{
				for (i2 = 0; i2 < values; i2++) //loop b)
				{
					T Value = xref[i2];
					// this is safe even though xref has a blank value at the end because values above the value of the value count will not be found during a map.
					xrefReMap[(xrefDict[Value] - 1)] = i2;
				}
			}
			else
			{
				int parallel_chunks = 100;
				int mainLoopEnd1 = (int)values;
				int mainLoopStart1 = 0;

				ParallelOptions options = new ParallelOptions();
				options.MaxDegreeOfParallelism = 4;

				Parallel.For(0, parallel_chunks, options, k =>
				{
					int localMainLoopStart = mainLoopStart1 + (int)((long)values * (long)k / parallel_chunks);
					int localMainLoopEnd = mainLoopStart1 + (int)((long)values * (long)(k + 1) / parallel_chunks);
					// Each iteration writes the xrefReMap entry of a different value, so chunks
					// never write the same slot.
					if (k == parallel_chunks)
					{
						localMainLoopEnd = mainLoopEnd1;
					}
					T Value;
					for (int localI2 = localMainLoopStart; localI2 < localMainLoopEnd; localI2++) //loop b)
					{
						Value = xref[localI2];

						// this is safe because xref has a blank value at the end because the mapping will never access the largest value.
						xrefReMap[(xrefDict[Value] - 1)] = localI2;
					}
				});
			}
			// Loop C rewrites every row's shifted code to its sorted position. A code equal to
			// values is the null marker, left unchanged, and its presence sets supportsNulls.
			if (!inParallel || !InMemoryDatabase.parallelCompile || Environment.ProcessorCount < 4 || rows < (250000))
			{
				//remap
				if ((values) >= 65535)
				{
					if (bitPacked.bitPack)
					{
						for (int i = 0; i < rows; i++)   //loop C)
						{
							int xrefValue = compiledValuesintn[i];
							if (xrefValue != values)
							{
								compiledValuesintn[i] = xrefReMap[xrefValue];
							}
							else
							{
								supportsNulls = 1;
							}
						}
					}
					else
					{
						for (int i = 0; i < rows; i++)   //loop C)
						{
							if (compiledValuesint[i] != values)
							{
								compiledValuesint[i] = xrefReMap[compiledValuesint[i]];
							}
							else
							{
								supportsNulls = 1;
							}
						}
					}
				}
				else if (values >= 255)
				{
					if (bitPacked.bitPack)
					{
						for (int i = 0; i < rows; i++)   //loop C)
						{
							ushort xrefValue = compiledValuesushortn[i];
							if (xrefValue != values)
							{
								compiledValuesushortn[i] = (ushort)xrefReMap[xrefValue];
							}
							else
							{
								supportsNulls = 1;
							}
						}
					}
					else
					{
						for (int i = 0; i < rows; i++)   //loop C)
						{
							if (compiledValuesushort[i] != values)
							{
								compiledValuesushort[i] = (ushort)xrefReMap[compiledValuesushort[i]];
							}
							else
							{
								supportsNulls = 1;
							}
						}
					}
				}
				else
				{
					if (bitPacked.bitPack)
					{
						for (int i = 0; i < rows; i++)   //loop C)
						{
							byte xrefValue = compiledValuesbyten[i];
							if (xrefValue != values)
							{
								compiledValuesbyten[i] = ((byte)xrefReMap[xrefValue]);
							}
							else
							{
								supportsNulls = 1;
							}
						}
					}
					else
					{
						for (int i = 0; i < rows; i++)   //loop C)
						{
							if (compiledValuesbyte[i] != values)
							{
								compiledValuesbyte[i] = (byte)xrefReMap[compiledValuesbyte[i]];
							}
							else
							{
								supportsNulls = 1;
							}
						}
					}
				}
			}
			else
			{
				int parallel_chunks = 100; // is this a good number in practice?
				int mainLoopEnd = (int)rows;
				int mainLoopStart = 0;

				ParallelOptions options = new ParallelOptions();
				options.MaxDegreeOfParallelism = 4;

				// The parallel remap reuses the 64-aligned row chunks of step one. Several threads
				// may set supportsNulls, but they all write 1.
				Parallel.For(0, parallel_chunks, options, k =>
				{
					int localMainLoopStart = mainLoopStart + (int)((long)rows * (long)k / parallel_chunks);
					int localMainLoopEnd = mainLoopStart + (int)((long)rows * (long)(k + 1) / parallel_chunks);
					localMainLoopStart = localMainLoopStart >> 6 << 6;
					localMainLoopEnd = localMainLoopEnd >> 6 << 6;
					if (k + 1 == parallel_chunks)
					{
						localMainLoopEnd = mainLoopEnd;
					}
					if ((values) >= 65535)
					{
						if (bitPacked.bitPack)
						{
							for (int localI = localMainLoopStart; localI < localMainLoopEnd; localI++)   //loop C)
							{
								int xrefValue = compiledValuesintn[localI];
								if (xrefValue != values)
								{
									compiledValuesintn[localI] = xrefReMap[xrefValue];
								}
								else
								{
									supportsNulls = 1;
								}
							}
						}
						else
						{
							for (int localI = localMainLoopStart; localI < localMainLoopEnd; localI++)   //loop C)
							{
								if (compiledValuesint[localI] != values)
								{
									compiledValuesint[localI] = xrefReMap[compiledValuesint[localI]];
								}
								else
								{
									supportsNulls = 1;
								}
							}
						}
					}
					else if (values >= 255)
					{
						if (bitPacked.bitPack)
						{
							for (int localI = localMainLoopStart; localI < localMainLoopEnd; localI++)   //loop C)
							{
								ushort xrefValue = compiledValuesushortn[localI];
								if (xrefValue != values)
								{
									compiledValuesushortn[localI] = (ushort)xrefReMap[xrefValue];
								}
								else
								{
									supportsNulls = 1;
								}
							}
						}
						else
						{
							for (int localI = localMainLoopStart; localI < localMainLoopEnd; localI++)   //loop C)
							{
								if (compiledValuesushort[localI] != values)
								{
									compiledValuesushort[localI] = (ushort)xrefReMap[compiledValuesushort[localI]];
								}
								else
								{
									supportsNulls = 1;
								}
							}
						}
					}
					else
					{
						if (bitPacked.bitPack)
						{
							for (int localI = localMainLoopStart; localI < localMainLoopEnd; localI++)   //loop C)
							{
								byte xrefValue = compiledValuesbyten[localI];
								if (xrefValue != values)
								{
									compiledValuesbyten[localI] = ((byte)xrefReMap[xrefValue]);
								}
								else
								{
									supportsNulls = 1;
								}
							}
						}
						else
						{
							for (int localI = localMainLoopStart; localI < localMainLoopEnd; localI++)   //loop C)
							{
								if (compiledValuesbyte[localI] != values)
								{
									compiledValuesbyte[localI] = (byte)xrefReMap[compiledValuesbyte[localI]];
								}
								else
								{
									supportsNulls = 1;
								}
							}
						}
					}
				});
			}

			if (InMemoryDatabase.TRACK_COLUMN_COMPILATION_DETAIL)
			{
				timer3.stop();
				ConLogger.WriteLine(tableName + " " + columnName + " rows= " + rowCount + " values=" + values);
				time1.displayTimings();
				time2.displayTimings();
				time2a.displayTimings();
				timer3.displayTimings();
			}
			xrefDict = null;
			compiled = true;
			sorted = true;

			postCompile();
		}

		//this is used where we don't want to do value level analysis due to cardinality being likely to high however we will
		//do analysis if pre-analysis is shows cardinal <65535
		private void compile2DSetup(T[] valueArr, uint[] positionArr)
		{
			// Flattens the 2D blocks into one value array and a matching array of row numbers,
			// adding 0x80000000 to the row number of each null row. After sorting by value the row
			// numbers still lead back to their rows and the top bit still marks nulls, whose
			// default(T) values sort among the real ones.
			uint currentPosition = 0;
			uint nullPosition = 0x80000000; // the top bit marks a null row

			T[] arrayOfInterest_value = null;
			UInt32[] arrayOfInterest_position = null;
			uint remainder = 0;

			for (uint i = 0; i < rows; i++) //create xref
			{
				remainder = i & 16383; //16,383	16383	0011111111111111	0x3FFF
				if (remainder == 0)
				{
					arrayOfInterest_value = initialArr_2D[i >> 14];
					arrayOfInterest_position = initialArr_Null[i >> 14];
				}
				valueArr[i] = arrayOfInterest_value[remainder];
				currentPosition = i;

				if ((arrayOfInterest_position[remainder >> 5] & (1 << (int)(i & 31))) > 0)
				{
					currentPosition += nullPosition;
				}
				positionArr[i] = currentPosition;
			}
		}

		/// <summary>
		/// Compiles a 2D column by sorting values together with their row numbers and walking the
		/// result once: each new distinct value gets the next code, equal neighbours share it, and
		/// null rows are set aside. Null rows then get code values, xref is built from the
		/// collected values plus a placeholder, and the codes are narrowed to the width values
		/// calls for. Rows 5, null, 3, 5 give xref 3, 5 and codes 1, 2, 0, 1.
		/// </summary>
		private void compile2D(bool inParallel)
		{
			Timer time1 = null;
			Timer time2 = null;
			Timer time2a = null;
			Timer timer3 = null;
			Timer timer4 = null;
			if (InMemoryDatabase.TRACK_COLUMN_COMPILATION_DETAIL)
			{
				time1 = new Timer("Setup 2D");
				time1.start();
			}

			uint nullPosition = 0x80000000; // the top bit marks a null row
			// nullMask strips the null flag to recover the row number.
			uint nullMask = nullPosition - 1;
			//SETUP ARRAYS
			T[] valueArr = new T[rows];
			UInt32[] positionArr = new UInt32[rows];
			compile2DSetup(valueArr, positionArr);
			shredJaggedArray(initialArr_2D, rows >> 14);
			shredJaggedArray(initialArr_Null, rows >> 14);
			initialArr_2D = null;
			initialArr_Null = null;

			if (InMemoryDatabase.TRACK_COLUMN_COMPILATION_DETAIL)
			{
				time1.stop();
				time2 = new Timer("Sort 2D");
				time2.start();
			}

			//SORT ARRAYS
			if (!inParallel || !InMemoryDatabase.parallelCompile || Environment.ProcessorCount < 4 || rows < (250000))
			{
				Array.Sort<T, UInt32>(valueArr, positionArr, Comparers.getComparer<T>());
			}
			else
			{
				PQuickSortKV.QuicksortParallel<T, UInt32>(valueArr, positionArr);
			}

			if (InMemoryDatabase.TRACK_COLUMN_COMPILATION_DETAIL)
			{
				time2.stop();
				time2a = new Timer("Process1 2D");
				time2a.start();
			}
			//PROCESS COMPILEDVALUES
			compiledValuesint = new int[rows + 1]; //temporarily int - concerned this is bad for memory.
			// Distinct values are collected in 16384-entry blocks because their final count is
			// unknown until the walk ends; row numbers of null rows are collected the same way in
			// xrefReMap.
			T[][] xrefArr = new T[1 + (rows >> 14)][];
			UInt32[][] xrefReMap = new uint[1 + (rows >> 14)][];
			T[] arrayOfInterest_xref = null;
			UInt32[] arrayOfInterest_xrefReMap = null;

			values = 0;
			int xref_counter = 0;

			UInt32 position = 0;
			T prior;
			prior = default(T);

			IComparer comp = getComparer();

			int i;
			for (i = 0; i < rows; i++)
			{
				position = positionArr[i];
				// Null rows are skipped without touching prior, so a null between two equal values
				// does not split them into two codes.
				if (position >= nullPosition)
				{
					// Allocating the first block of null row numbers is what sets supportsNulls,
					// and that happens for the first null met.
					if ((xref_counter & 16383) == 0)
					{
						xrefReMap[xref_counter >> 14] = new UInt32[16384];
						arrayOfInterest_xrefReMap = xrefReMap[xref_counter >> 14];
						supportsNulls = 1;
					}
					arrayOfInterest_xrefReMap[xref_counter & 16383] = position & nullMask;
					xref_counter++;
				}
				else if (values == 0)
				{
					//First Value in Xref array
					xrefArr[values >> 14] = new T[16384]; //array block size is 1<<14 = 16384
					arrayOfInterest_xref = xrefArr[values >> 14];

					prior = valueArr[i];
					xrefArr[0][0] = prior;

					compiledValuesint[(position)] = values;
					values++;
				}
				else if (comp.Compare(valueArr[i], prior) == 0)
				{
					// Equality here uses the datatype comparer from getComparer, not T.Equals; an
					// equal neighbour reuses the last code handed out.
					compiledValuesint[(positionArr[i])] = values - 1;
				}
				else
				{
					if ((values & 16383) == 0)
					{
						xrefArr[values >> 14] = new T[16384]; //array block size is 1<<14 = 16384
						arrayOfInterest_xref = xrefArr[values >> 14];
					}
					arrayOfInterest_xref[values & 16383] = valueArr[i];

					compiledValuesint[(positionArr[i])] = values;
					prior = valueArr[i];
					values++;
				}
			}

			if (InMemoryDatabase.TRACK_COLUMN_COMPILATION_DETAIL)
			{
				time2a.stop();
				timer3 = new Timer("Process2 2D");
				timer3.start();
			}
			valueArr = null;
			positionArr = null;
			position = 0;

			// Null rows get code values only now, once the final count of distinct values is
			// known.
			for (int i2 = 0; i2 < xref_counter; i2++)
			{
				position = xrefReMap[i2 >> 14][i2 & 16383];
				compiledValuesint[(position)] = values;
			}
			compiledValuesint[rows] = values; // this is the virtual "1 row".
			shredJaggedArray(xrefReMap, xref_counter >> 14);

			xref = new T[values + 1];

			if (InMemoryDatabase.TRACK_COLUMN_COMPILATION_DETAIL)
			{
				timer3.stop();
				timer4 = new Timer("Process3 2D");
				timer4.start();
			}
			arrayOfInterest_xref = null;
			for (int i2 = 0; i2 < values; i2++)
			{
				if ((i2 & 16383) == 0)
				{
					arrayOfInterest_xref = xrefArr[i2 >> 14];
				}
				xref[i2] = arrayOfInterest_xref[i2 & 16383];
			}

			xref[values] = default(T);

			BitPack bitPacked = new BitPack(values,rows);
			this.bitPacked = bitPacked.bitPack;

			// The int codes are copied into the narrowest width the distinct count allows, packed
			// when BitPack says so; for the plain int width the temporary array is kept as it is.
			if (values < 255)
			{
				if (bitPacked.bitPack)
				{
					compiledValuesbyten = new byten(rows + 1,bitPacked.noBits);
					for (int i2 = 0; i2 <= rows; i2++)
					{
						compiledValuesbyten[i2] = (byte)compiledValuesint[i2];
					}
				}
				else
				{
					compiledValuesbyte = new byte[rows + 1];
					for (int i2 = 0; i2 <= rows; i2++)
					{
						compiledValuesbyte[i2] = (byte)compiledValuesint[i2];
					}
				}
				compiledValuesint = null;
			}
			else if (values < 65535)
			{
				if (bitPacked.bitPack)
				{
					compiledValuesushortn = new ushortn(rows + 1,bitPacked.noBits);
					for (int i2 = 0; i2 <= rows; i2++)
					{
						compiledValuesushortn[i2] = (ushort)compiledValuesint[i2];
					}
				}
				else
				{
					compiledValuesushort = new ushort[rows + 1];
					for (int i2 = 0; i2 <= rows; i2++)
					{
						compiledValuesushort[i2] = (ushort)compiledValuesint[i2];
					}
				}
				compiledValuesint = null;
			}
			else
			{
				if (bitPacked.bitPack)
				{
					compiledValuesintn = new intn(rows + 1,bitPacked.noBits);
					for (int i2 = 0; i2 <= rows; i2++)
					{
						compiledValuesintn[i2] = compiledValuesint[i2];
					}
					compiledValuesint = null;
				}
			}
			if (InMemoryDatabase.TRACK_COLUMN_COMPILATION_DETAIL)
			{
				timer4.stop();
				ConLogger.WriteLine(tableName + " " + columnName + " rows= " + rows + " values=" + values);
				time1.displayTimings();
				time2.displayTimings();
				time2a.displayTimings();
				timer3.displayTimings();
				timer4.displayTimings();
			}
		}

		/// <summary>
		/// Installs a sorted value array whose last slot is the null placeholder and marks the
		/// column compiled: a 4-slot array gives values 3 and null code 3.
		/// </summary>
		public void setXref(T[] newXref)
		{
			this.xref = newXref;
			values = xref.Length - 1;
			compiled = true;
			sorted = true;
		}


		public void setRowCount(int p_rows)
		{
			rows = p_rows;
		}


		public void postCompile()
		{
		}

		/// <summary>
		/// Merges another column's compiled xref into this uncompiled dictionary and returns, for
		/// each source code, the code the value has here. The last source slot is that column's
		/// null placeholder, so its code maps to 0, the uncompiled null code, and rows can be
		/// appended by passing mappingColumn[sourceCode] to addIndexValue. Storage widens as in Add
		/// when the count reaches 255 or 65535.
		/// </summary>
		public int[] addXref(T[] xrefToAppend)
		{
			int[] mappingColumn = new int[xrefToAppend.Length];
			bool isNew = false;
			for (int i = 0; i < xrefToAppend.Length - 1; i++) // last value is a place holder so always returns 0
			{
				T Value = xrefToAppend[i];
				mappingColumn[i] = xrefDict.GetOrAddValueRef(Value, out isNew);
				if (isNew)
				{
					this.values++;
					if (values == 255)
					{
						initialArr_ushort = new ushort[noBlocks][];
						for (int j = 0; j < rows; j++) // need to recreate for all previous indexes
						{
							if ((j & 16383) == 0)
							{
								initialArr_ushort[j >> 14] = new ushort[16384];
							}
							initialArr_ushort[j >> 14][j & 16383] = initialArr_byte[j >> 14][j & 16383];
						}
						shredJaggedArray(initialArr_byte, rows >> 14);
						initialArr_byte = null;
					}
					if (values == 65535)
					{
						initialArr_int = new int[noBlocks][];
						for (int j = 0; j < rows; j++) // need to recreate for all previous indexes
						{
							if ((j & 16383) == 0)
							{
								initialArr_int[j >> 14] = new int[16384];
							}
							initialArr_int[j >> 14][j & 16383] = initialArr_ushort[j >> 14][j & 16383];
						}
						shredJaggedArray(initialArr_ushort, rows >> 16);
						initialArr_ushort = null;
					}
				}
			}
			mappingColumn[xrefToAppend.Length - 1] = 0; // the final value should always be NULL 
			return mappingColumn;
		}

		//create the mapping column between the xrefs
		public int[] addXrefDict(IDictionaryInt<T> xrefToAppend)
		{
			// Merges another uncompiled column's dictionary in one bulk call; found is added to
			// values, so it counts the keys that were new here. The stored codes are widened at
			// most once afterwards.
			int found = 0;
			int[] mappingColumn = xrefDict.bulkAdd(xrefToAppend,out found); // mapping column always returns values off by one, this is done for efficiency when looking up during column appends.
			int newValuesCount = this.values + found;

			// Widening is decided from the counts before and after the merge, so a jump across
			// both thresholds goes straight from byte to int.
			if ((this.values < 255) && (newValuesCount >= 255) && (newValuesCount < 65535))
			{
				initialArr_ushort = new ushort[noBlocks][];
				for (int j = 0; j < rows; j++) // need to recreate for all previous indexes
				{
					if ((j & 16383) == 0)
					{
						initialArr_ushort[j >> 14] = new ushort[16384];
					}
					initialArr_ushort[j >> 14][j & 16383] = initialArr_byte[j >> 14][j & 16383];
				}
				shredJaggedArray(initialArr_byte, rows >> 14);
				initialArr_byte = null;
			}
			if ((this.values < 255) && (newValuesCount >= 65535))
			{
				initialArr_int = new int[noBlocks][];
				for (int j = 0; j < rows; j++) // need to recreate for all previous indexes
				{
					if ((j & 16383) == 0)
					{
						initialArr_int[j >> 14] = new int[16384];
					}
					initialArr_int[j >> 14][j & 16383] = initialArr_byte[j >> 14][j & 16383];
				}
				shredJaggedArray(initialArr_byte, rows >> 14);
				initialArr_byte = null;
			}
			if ((this.values >= 255) && (this.values < 65535) && (newValuesCount >= 65535))
			{
				initialArr_int = new int[noBlocks][];
				for (int j = 0; j < rows; j++) // need to recreate for all previous indexes
				{
					if ((j & 16383) == 0)
					{
						initialArr_int[j >> 14] = new int[16384];
					}
					initialArr_int[j >> 14][j & 16383] = initialArr_ushort[j >> 14][j & 16383];
				}
				shredJaggedArray(initialArr_ushort, rows >> 16);
				initialArr_ushort = null;
				
			}

			this.values = newValuesCount;
			return mappingColumn;
		}


		//add various bits of value
		public void addIndexValue(int keyIndex)
		{
			// Appends a row whose dictionary code is already known, in the current width, handling
			// block allocation and growth as Add does. Unlike Add it updates neither values nor
			// the dictionary, so the code must already exist there or be 0 for null.
			if (values < 255)
			{
				if ((rows & 16383) == 0)
				{
					if (rows == 0)
					{
						initialArr_byte = new byte[noBlocks][];
					}
					this.checkBlockExpansion();

					initialArr_byte[rows >> 14] = new byte[16384];
				}
				initialArr_byte[rows >> 14][rows & 16383] = (byte)keyIndex;
			}
			else if (values < 65535)
			{
				if ((rows & 16383) == 0)
				{
					if (rows == 0)
					{
						initialArr_ushort = new ushort[noBlocks][];
					}
					this.checkBlockExpansion();
					initialArr_ushort[rows >> 14] = new ushort[16384];
				}
				initialArr_ushort[rows >> 14][rows & 16383] = (ushort)keyIndex;
			}
			else
			{
				if ((rows & 16383) == 0)
				{
					if (rows == 0)
					{
						initialArr_int = new int[noBlocks][];
					}
					this.checkBlockExpansion();

					initialArr_int[rows >> 14] = new int[16384];
				}
				initialArr_int[rows >> 14][rows & 16383] = keyIndex;
			}
			rows++;
			this.checkBlockExpansion();
		}
		/// <summary>
		/// Grows the outer array of the current code width eightfold once rows fill every block,
		/// for example 256 slots to 2048 at 4,194,304 rows; blocks are moved over, not copied.
		/// </summary>
		public void checkBlockExpansion()
		{
			if (rows == noBlocks << (14))
			{
				int newBlocks = noBlocks * 8;
				if (values < 255)
				{

					byte[][] _initialArr = new byte[newBlocks][];
					for (int i = 0; i < noBlocks; i++)
					{
						_initialArr[i] = initialArr_byte[i];
					}
					initialArr_byte = _initialArr;
				}
				else if (values < 65535)
				{
					ushort[][] _initialArr = new ushort[newBlocks][];
					for (int i = 0; i < noBlocks; i++)
					{
						_initialArr[i] = initialArr_ushort[i];
					}
					initialArr_ushort = _initialArr;
				}
				else
				{
					int[][] _initialArr = new int[newBlocks][];
					for (int i = 0; i < noBlocks; i++)
					{
						_initialArr[i] = initialArr_int[i];
					}
					initialArr_int = _initialArr;
				}
				noBlocks = newBlocks;
			}

		}
		/// <summary>
		/// Builds the day, month and year lookups of a DateTime column once. The unlocked check
		/// skips the lock after setup, and the second check inside the lock stops two threads from
		/// both building them.
		/// </summary>
		public void setupDMY()
		{

			if (this is InMemoryColumn<double>)
			{
				if (setupDMY_setup)
				{
					return;
				}
				lock (setupDMY_lock)
				{
					if (setupDMY_setup)
					{
						return;
					}
					setupDMY((InMemoryColumn<double>)(object)this);
				}
			}
		}
		/// <summary>
		/// Converts every xref entry, the trailing placeholder included, from its OLE Automation
		/// number, so the three arrays line up with xref and a row's code indexes them directly.
		/// Non-DateTime columns are left unchanged and stay marked as not set up.
		/// </summary>
		public void setupDMY(InMemoryColumn<double> dateColumn)
		{
			if (setupDMY_setup)
			{
				return;
			}

			if (dateColumn.getDataType().CompareTo("System.DateTime") == 0)
			{
				byte[] day = new byte[1 + dateColumn.getValueCount()];
				byte[] month = new byte[1 + dateColumn.getValueCount()];
				Int16[] year = new Int16[1 + dateColumn.getValueCount()];

				DateTime dt1;
				int i = 0;
				foreach (double value in dateColumn.xref)
				{
					dt1 = DateTime.FromOADate(value);
					day[i] = (byte)dt1.Day;
					month[i] = (byte)dt1.Month;
					year[i] = (Int16)dt1.Year;
					i++;
				}

				dateColumn.xref_day = day;
				dateColumn.xref_month = month;
				dateColumn.xref_year = year;
				setupDMY_setup = true;
			}

		}

		public int getValueCount()
		{
			return values;
		}

		public void setValueCount(int values)
		{
			this.values = values;
		}

		public void setName(string pTableName, string pColumnName)
		{
			tableName = pTableName;
			columnName = pColumnName;
		}

		public void setName(string pColumnName)
		{
			columnName = pColumnName;
		}
		/// <summary>
		/// Maps datatype to a C# type name; DateTime maps to double because dates are stored as OLE
		/// Automation numbers, and unknown names fall back to double. Combined columns instead call
		/// a public static getDataTypeCS on T through reflection and cache the answer in
		/// cachedDatatype.
		/// </summary>
		public string getDataTypeCS()
		{
			string dataType = "double";
			switch (datatype)
			{
				case "System.String": dataType = "String"; break;
				case "System.Byte": dataType = "byte"; break;
				case "System.Byte[]": dataType = "ByteArray"; break;
				case "System.Int16": dataType = "short"; break;
				case "System.Int32": dataType = "int"; break;
				case "System.Int64": dataType = "long"; break;
				case "System.Float": dataType = "float"; break;
				case "System.Single": dataType = "float"; break;
				case "System.Double": dataType = "double"; break;
				case "System.DateTime": dataType = "double"; break;
				case "System.Boolean": dataType = "bool"; break;
				case "System.Decimal": dataType = "decimal"; break;
				case "System.Guid": dataType = "Guid"; break;
				case "System.Float[]": dataType = "VectorFloat"; break;
				default: dataType = "double"; break;
			}
			if (combinedColumn)
			{
				if (cachedDatatype.Length > 0)
				{
					return cachedDatatype;
				}
				dataType = (string)(typeof(T).InvokeMember("getDataTypeCS", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Static, null, null, null));
				cachedDatatype = dataType;
			}

			return dataType;
		}

		//uses the new order to access the old order data storage
		public void remap(int[] newOrder)
		{
			// Reorders compiled rows: new row i takes the code of old row newOrder[i], and the
			// virtual row is rewritten as null. newOrder 2, 0, 1 turns rows a, b, c into c, a, b.
			if (values < 255)
			{
				if (bitPacked)
				{
					byten newNewOrder = new byten(rows + 1, compiledValuesbyten.NoBits);
					for (int i = 0; i < rows; i++)
					{
						newNewOrder[i] = compiledValuesbyten[newOrder[i]];
					}
					newNewOrder[rows] = (byte)values; //virtual row
					compiledValuesbyten = newNewOrder;
				}
				else
				{
					byte[] newNewOrder = new byte[rows + 1];
					for (int i = 0; i < rows; i++)
					{
						newNewOrder[i] = compiledValuesbyte[newOrder[i]];
					}

					newNewOrder[rows] = (byte)values; //virtual row
					compiledValuesbyte = newNewOrder;
				}
			}
			else if (values < 65535)
			{
				if (bitPacked)
				{
					ushortn newNewOrder = new ushortn(rows + 1,compiledValuesushortn.NoBits);
					for (int i = 0; i < rows; i++)
					{
						newNewOrder[i] = compiledValuesushortn[newOrder[i]];
					}
					newNewOrder[rows] = (ushort)values; //virtual row
					compiledValuesushortn = newNewOrder;
				}
				else
				{
					ushort[] newNewOrder = new ushort[rows + 1];
					for (int i = 0; i < rows; i++)
					{
						newNewOrder[i] = compiledValuesushort[newOrder[i]];
					}
					newNewOrder[rows] = (ushort)values; //virtual row
					compiledValuesushort = newNewOrder;
				}
			}
			else
			{
				if (bitPacked)
				{
					intn newNewOrder = new intn(rows + 1,compiledValuesintn.NoBits);
				for (int i = 0; i < rows; i++)
				{
					newNewOrder[i] = compiledValuesintn[newOrder[i]];
				}
				newNewOrder[rows] = values; //virtual row
					compiledValuesintn = newNewOrder;
				}
				else
				{
					int[] newNewOrder = new int[rows + 1];
				for (int i = 0; i < rows; i++)
				{
					newNewOrder[i] = compiledValuesint[newOrder[i]];
				}
				newNewOrder[rows] = values; //virtual row
					compiledValuesint = newNewOrder;
				}
			}
		}
		#endregion remap

		//handle indexes
		#region handle index creation

		public bool doesIndexExist(string comboName)
		{
			if (indexes == null)
			{
				return false;
			}

			if (indexes.ContainsKey(comboName))
			{
				return true;
			}

			return false;
		}

		public InMemoryIndex getIndex(string comboName)
		{
			InMemoryIndex inMemoryIndex = null;
			if (indexes == null)
			{
				return null;
			}
			if (!indexes.TryGetValue(comboName, out inMemoryIndex))
			{
				return null;
			}
			return inMemoryIndex;
		}

		/// <summary>
		/// Indexes are keyed by their child combo name, compared ignoring case; indexes of type
		/// ERROR and names already present are ignored.
		/// </summary>
		public void addIndex(InMemoryIndex newIndex)
		{
			if (newIndex.getIndexType() != InMemoryIndexType.ERROR)
			{
				if (!doesIndexExist(newIndex.getChildComboName()))
				{
					if (InMemoryIndex.DISPLAY_INDEX_TIMINGS)
					{
						ConLogger.WriteLine("Adding new index " + newIndex.getParentComboName() + " -> " + newIndex.getChildComboName());
					}
					indexes.TryAdd(newIndex.getChildComboName(), newIndex);
				}
			}
		}

		public void removeIndex(string comboName)
		{
			if (indexes == null)
			{
				return;
			}

			if (indexes.ContainsKey(comboName))
			{
				InMemoryIndex inMemoryIndex = null;
				indexes.TryRemove(comboName, out inMemoryIndex);
			}
		}

		/// <summary>
		/// Passes the database to each index so it can remove foreign keys that depend on it.
		/// </summary>
		public void removeDependantForeignKey(InMemoryDatabase db)
		{
			if (indexes == null)
			{
				return;
			}

			foreach (InMemoryIndex index in indexes.Values)
			{
				index.removeDependantForeignKey(db);
			}
		}
		/// <summary>
		/// Lets each index detach its dependent child tables, then forgets every index and foreign
		/// key of this column.
		/// </summary>
		public void removeIndexes(InMemoryDatabase db)
		{
			if (indexes == null)
			{
				return;
			}

			foreach (InMemoryIndex index in indexes.Values)
			{
				index.removeDependentChildTable(db);
			}
			indexes.Clear();
			foreignKeys.Clear();
		} // removeIndexes

		//add a reference to column on which there is a foreign key
		public void addReferenceToIndex(string foreignTableName, string foreignColumnName, long foreignVersionID, long baseVersionID)
		{
		  // Keyed by the key's ToString text; a second key with the same text is ignored.
		  ForeignKey foreignKey = new ForeignKey(foreignTableName, foreignColumnName, foreignVersionID, columnName, baseVersionID);
			if (!foreignKeys.ContainsKey(foreignKey.ToString()))
			{
				foreignKeys.TryAdd(foreignKey.ToString(), foreignKey); //  The foreign key signature is its explicit API key and only 1 can exist for every child column
			}

			// we don't add foreign keys to inMemoryIndex because we don't know what type of index will be created in future.
		} // addReferenceToIndex

		//removes the reference held for a foreign key
		public void removeReferenceToIndex(string foreignTableName, string foreignColumnName, long foreignVersionID)
		{
			// The key is rebuilt with base version -1, so removal finds the stored entry only when
			// ToString gives the same text for both.
			ForeignKey key = new ForeignKey(foreignTableName, foreignColumnName, foreignVersionID,columnName,-1);
			if (foreignKeys.ContainsKey(key.ToString()))
			{
				ForeignKey removed = null;
				foreignKeys.TryRemove(key.ToString(), out removed);
			}
		} // removeReferenceToIndex

		/// <summary>
		/// For each referencing table still present, removes from the referencing column the index
		/// registered under this column's combo name at the key's base version; missing tables or
		/// columns are skipped.
		/// </summary>
		public void dropForeignKeys(InMemoryDatabase db)
		{
			foreach (ForeignKey foreignKey in foreignKeys.Values)
			{
				InMemoryTable foreignTable = db.getTable(foreignKey.tableName);
				if (foreignTable != null)
				{
					InMemoryColumnBase foreignColumn = foreignTable.getColumnBasic(foreignKey.columnName);
					if (foreignColumn != null)
					{
						foreignColumn.removeIndex(getComboName(foreignKey.baseVersionID));
					}
				}
			}
		}//dropForeignKeys
		#endregion

		//setter that won't overwrite
		public void setCompiledValuedArraybyte(byte[] compiled_values)
		{
			compiledValuesbyte = compiled_values ;
		}
		public void setCompiledValuedArrayushort(ushort[] compiled_values)
		{
			compiledValuesushort = compiled_values;
		}
		public void setCompiledValuedArrayint(int[] compiled_values)
		{
			compiledValuesint = compiled_values;
		}
		public void setCompiledValuedArraybyten(byten compiled_values)
		{
				compiledValuesbyten = compiled_values;
		}
		public void setCompiledValuedArrayushortn(ushortn compiled_values)
		{
				compiledValuesushortn = compiled_values;
		}
		public void setCompiledValuedArrayintn(intn compiled_values)
		{
				compiledValuesintn = compiled_values;
		}
		/// <summary>
		/// Stores byte codes, repacking them when BitPack chooses packing for the current value
		/// count and the given row count; the parameter named values is the row count that is
		/// stored afterwards.
		/// </summary>
		public void setCompiledValuedArraybyteAndReallocIfNeeded(byte[] compiledBytes,int values)
		{
			BitPack bitPacked = new BitPack(getValueCount(),values);

			this.bitPacked = bitPacked.bitPack;
			if (bitPacked.bitPack)
			{
				byten compiledBytesNew = new byten(compiledBytes.Length,bitPacked.noBits);
				for (int i = 0; i < compiledBytesNew.Length; i++)
				{
					compiledBytesNew[i] = compiledBytes[i];
				}
				setCompiledValuedArraybyten(compiledBytesNew);
			}
			else
			{
				setCompiledValuedArraybyte(compiledBytes);
			}
			setRowCount(values);
		}
		/// <summary>
		/// Stores ushort codes, narrowing them to bytes when xref holds fewer than 255 values, the
		/// range in which readers use the byte fields. xref must already be set, since its length
		/// decides the width.
		/// </summary>
		public void setCompiledValuedArrayushortAndReallocIfNeeded(ushort[] compiledUshort,int values)
		{
			BitPack bitPacked = new BitPack(getValueCount(),values);
			this.bitPacked = bitPacked.bitPack;

			if (xref.Length - 1 < 255) // special case means that the length of xref means that byte is sufficient.
			{
				if (bitPacked.bitPack)
				{
					byten compiledBytesNew = new byten(compiledUshort.Length,bitPacked.noBits);
					for (int i = 0; i < compiledBytesNew.Length; i++)
					{
						compiledBytesNew[i] = (byte)compiledUshort[i];
					}
					setCompiledValuedArraybyten(compiledBytesNew);
				}
				else
				{
					byte[] compiledBytesNew = new byte[compiledUshort.Length];
					for (int i = 0; i < compiledBytesNew.Length; i++)
					{
						compiledBytesNew[i] = (byte)compiledUshort[i];
					}
					setCompiledValuedArraybyte(compiledBytesNew);
				}
			}
			else
			{
				if (bitPacked.bitPack)
				{
					ushortn compiledBytesNew = new ushortn(compiledUshort.Length,bitPacked.noBits);
					for (int i = 0; i < compiledBytesNew.Length; i++)
					{
						compiledBytesNew[i] = compiledUshort[i];
					}
					setCompiledValuedArrayushortn(compiledBytesNew);
				}
				else
				{
					setCompiledValuedArrayushort(compiledUshort);
				}
			}

			setRowCount(values);
		}
		/// <summary>
		/// Stores int codes in the narrowest width that xref's value count allows, packed when
		/// BitPack says so; records becomes the row count.
		/// </summary>
		public void setCompiledValuedArrayintAndReallocIfNeeded(int[] compiledInt, int records)
		{
			BitPack bitPacked = new BitPack(getValueCount(),records);
			this.bitPacked = bitPacked.bitPack;

			if (xref.Length - 1 < 255) // special case means that the length of xref means that byte is sufficient.
			{
				if (bitPacked.bitPack)
				{
					byten compiledBytesNew = new byten(compiledInt.Length,bitPacked.noBits);
					for (int i = 0; i < compiledBytesNew.Length; i++)
					{
						compiledBytesNew[i] = (byte)compiledInt[i];
					}
					setCompiledValuedArraybyten(compiledBytesNew);
				}
				else
				{
					byte[] compiledBytesNew = new byte[compiledInt.Length];
					for (int i = 0; i < compiledBytesNew.Length; i++)
					{
						compiledBytesNew[i] = (byte)compiledInt[i];
					}
					setCompiledValuedArraybyte(compiledBytesNew);
				}
			}
			else if (xref.Length - 1 < 65535)  // special case means that the length of xref means that ushort is sufficient.
			{
				if (bitPacked.bitPack)
				{
					ushortn compiledBytesNew = new ushortn(compiledInt.Length,bitPacked.noBits);
					for (int i = 0; i < compiledBytesNew.Length; i++)
					{
						compiledBytesNew[i] = (ushort)compiledInt[i];
					}
					setCompiledValuedArrayushortn(compiledBytesNew);
				}
				else
				{
					ushort[] compiledBytesNew = new ushort[compiledInt.Length];
					for (int i = 0; i < compiledBytesNew.Length; i++)
					{
						compiledBytesNew[i] = (ushort)compiledInt[i];
					}
					setCompiledValuedArrayushort(compiledBytesNew);
				}
			}
			else
			{
				if (bitPacked.bitPack)
				{
					intn compiledBytesNew = new intn(compiledInt.Length,bitPacked.noBits);
					for (int i = 0; i < compiledBytesNew.Length; i++)
					{
						compiledBytesNew[i] = compiledInt[i];
					}
					setCompiledValuedArrayintn(compiledBytesNew);
				}
				else
				{
					setCompiledValuedArrayint(compiledInt);
				}
			}
			setRowCount(records); // however we still want to add the extra record because if index xrefs all table behaviour breaks.
		}
		#region miscellaneous functions

		/// <summary>
		/// Sets the counts directly and marks the column compiled and sorted without touching any
		/// array.
		/// </summary>
		public void setCountMetrics(int rowCount, int valueCount)
		{
			this.rows = rowCount;
			this.values = valueCount;
			compiled = true;
			sorted = true;
		}

		//this function is designed to return three types of column.
		//a column with only one row (#, 1). Which should be used as an error value, that can be substituted for any expression that shouldn't return a value to make other queries functional
		//a column with zero rows (#, 0) which can be used for a primary key table placeholder for an uninstantiated table.
		//columns with a constant value - which can be used to generate temporary pivot columns .
		//if the column has no rows - but the is value set then a column with 1 NULL value is returned.

		public static InMemoryColumnBase generateConstantColumn(T value, string columnName, string datatype, int rowCount)
		{
			// Builds the result directly in compiled form: every real row gets code 0, the virtual
			// row code 1, and setXref derives values from the xref length. With rowCount 3, xref
			// is value, default, values is 1 and the codes are 0, 0, 0, 1.
			InMemoryColumn<T> returnValueSingle = new InMemoryColumn<T>();
			T[] xref = null;
			
			if (rowCount > 0)
			{
				xref = new T[2];
				// special case logic
				xref[0] = value;
				xref[1] = default(T);
			}
			else if (rowCount == 0)
			{
				xref = new T[1];
				xref[0] = default(T);
			}
			else
			{
				// A negative row count cannot be represented.
				throw new Exception("Call to InMemoryColumn.generateConstantColumn must have a rowCount>=0");
			}

			BitPack bitPack2 = new BitPack(1,rowCount);
			returnValueSingle.bitPacked = bitPack2.bitPack;

			if (returnValueSingle.bitPacked)
			{
				byten bytes = new byten(rowCount + 1,bitPack2.noBits);
				for (int i = 0; i < rowCount; i++)
				{
					bytes[i] = (byte)0;
				}
				bytes[rowCount] = (byte)1; //last row is the virtual row
				returnValueSingle.compiledValuesbyten = bytes;
			}
			else
			{
				byte[] bytes = new byte[rowCount + 1];
				for (int i = 0; i < rowCount; i++)
				{
					bytes[i] = (byte)0;
				}
				bytes[rowCount] = (byte)1; //last row is the virtual row
				returnValueSingle.compiledValuesbyte = bytes;
			}
			returnValueSingle.columnName = columnName;
			returnValueSingle.rows = rowCount;
			returnValueSingle.datatype = datatype;
			returnValueSingle.setXref(xref);
			returnValueSingle.postCompile();

			return returnValueSingle;
		}

		/// <summary>
		/// Builds a column with one row per distinct value of the source, sharing the source's
		/// xref, so row i has code i. If the source holds nulls, an extra null row is put first and
		/// every value row moves down one: with 3 values the codes are 3, 0, 1, 2 for four rows,
		/// plus a virtual row with code 3.
		/// </summary>
		private InMemoryColumn(InMemoryColumn<T> sourceColumn)
		{

			columnName = sourceColumn.columnName;
			xref = sourceColumn.xref;
			datatype = sourceColumn.datatype;

			//nulls must be included.
			rows = sourceColumn.getValueCount();
			values = rows;

			BitPack bitPacked = new BitPack(values,rows);
			this.bitPacked = bitPacked.bitPack;

			if (sourceColumn.supportsNulls == 1) //means that until the value count it is 1-1 after that
			{
				if (values < 255)
				{
					if (bitPacked.bitPack)
					{
						compiledValuesbyten = new byten(values + 2,bitPacked.noBits); // virtual row is needed to ensure fetch is possible on row that doesn't exist
						compiledValuesbyten[0] = (byte)(values); // the null value
						for (int i = 0; i < (values); i++) //create xref
						{
							compiledValuesbyten[i + 1] = (byte)i;
						}
						compiledValuesbyten[values + 1] = (byte)(values);
					}
					else
					{
						compiledValuesbyte = new byte[values + 2]; // virtual row is needed to ensure fetch is possible on row that doesn't exist
						compiledValuesbyte[0] = (byte)(values); // the null value
						for (int i = 0; i < (values); i++) //create xref
						{
							compiledValuesbyte[i + 1] = (byte)(i);
						}
						compiledValuesbyte[values + 1] = (byte)(values);
					}
				}
				else if (values < 65535)
				{
					if (bitPacked.bitPack)
					{
						compiledValuesushortn = new ushortn(values + 2,bitPacked.noBits); // virtual row is needed to ensure fetch is possible on row that doesn't exist
						compiledValuesushortn[0] = (ushort)values; // the null value	
						for (int i = 0; i < (values); i++) //create xref
						{
							compiledValuesushortn[i + 1] = (ushort)i;
						}
						compiledValuesushortn[values + 1] = (ushort)values;
					}
					else
					{
						compiledValuesushort = new ushort[values + 2]; // virtual row is needed to ensure fetch is possible on row that doesn't exist
						compiledValuesushort[0] = (ushort)values; // the null value	
						for (int i = 0; i < (values); i++) //create xref
						{
							compiledValuesushort[i + 1] = (ushort)(i);
						}
						compiledValuesushort[values + 1] = (ushort)values;
					}
				}
				else
				{
					if (bitPacked.bitPack)
					{
						compiledValuesintn = new intn(values + 2,bitPacked.noBits); // virtual row is needed to ensure fetch is possible on row that doesn't exist
						compiledValuesintn[0] = (int)values; // the null value	
						for (int i = 0; i < (values); i++) //create xref
						{
							compiledValuesintn[i + 1] = (int)i;
						}
						compiledValuesintn[values + 1] = (int)values;
					}
					else
					{
						compiledValuesint = new int[values + 2]; // virtual row is needed to ensure fetch is possible on row that doesn't exist
						compiledValuesint[0] = (int)values; // the null value	
						for (int i = 0; i < (values); i++) //create xref
						{
							compiledValuesint[i + 1] = i;
						}
						compiledValuesint[values + 1] = (int)values;
					}
				}
				rows++; //total logical rows is needed for fetch - though values may only be a count of the number of non nulls.
				supportsNulls = 1;
			}
			else //we don't support nulls - but it may turn out this is not a unique column but a child of a non global index.
			{
				if (rows < 255)
				{
					if (bitPacked.bitPack)
					{
						compiledValuesbyten = new byten(rows + 1,bitPacked.noBits); // virtual row is needed to ensure fetch is possible on row that doesn't exist
						for (int i = 0; i < (rows); i++) //create xref
						{
							compiledValuesbyten[i] = (byte)i;
						}
						compiledValuesbyten[rows] = (byte)(rows);
					}
					else
					{
						compiledValuesbyte = new byte[rows + 1]; // virtual row is needed to ensure fetch is possible on row that doesn't exist
						for (int i = 0; i < (rows); i++) //create xref
						{
							compiledValuesbyte[i] = (byte)(i);
						}
						compiledValuesbyte[rows] = (byte)(rows);
					}
				}
				else if (rows < 65535)
				{
					if (bitPacked.bitPack)
					{
						compiledValuesushortn = new ushortn(rows + 1,bitPacked.noBits); // virtual row is needed to ensure fetch is possible on row that doesn't exist			
						for (int i = 0; i < (rows); i++) //create xref
						{
							compiledValuesushortn[i] = (ushort)i;
						}
						compiledValuesushortn[rows] = (ushort)rows;
					}
					else
					{
						compiledValuesushort = new ushort[rows + 1]; // virtual row is needed to ensure fetch is possible on row that doesn't exist			
						for (int i = 0; i < (rows); i++) //create xref
						{
							compiledValuesushort[i] = (ushort)(i);
						}
						compiledValuesushort[rows] = (ushort)rows;
					}
				}
				else
				{
					if (bitPacked.bitPack)
					{
						compiledValuesintn = new intn(rows + 1,bitPacked.noBits); // virtual row is needed to ensure fetch is possible on row that doesn't exist
						for (int i = 0; i < (rows); i++) //create xref
						{
							compiledValuesintn[i] = i;
						}
						compiledValuesintn[rows] = (int)(rows);
					}
					else
					{
						compiledValuesint = new int[rows + 1]; // virtual row is needed to ensure fetch is possible on row that doesn't exist
						for (int i = 0; i < (rows); i++) //create xref
						{
							compiledValuesint[i] = (int)(i);
						}
						compiledValuesint[rows] = (int)(rows);
					}
				}
			}
			compiled = true;
			sorted = true;
			postCompile();
		}

		public void setCompiled()
		{
			compiled = true;
		}

		public void setSorted()
		{
			sorted = true;
		}

		#region updated for new InMemoryColumn

		/// <summary>
		/// Builds a compiled column from rows startLimit to endLimit of the source, counted from 1
		/// and inclusive, with a new xref holding only the values those rows use. Codes stay in
		/// ascending value order because the source codes already follow sorted xref order and are
		/// sorted before being renumbered.
		/// </summary>
		private InMemoryColumn(InMemoryColumn<T> sourceColumn, int startLimit, int endLimit)
		{
			columnName = sourceColumn.columnName;
			datatype = sourceColumn.datatype;

			if (startLimit < 1)
			{
				startLimit = 1;
			}
			if (endLimit > sourceColumn.rows)
			{
				endLimit = sourceColumn.rows;
			}

			// startLimit becomes 0-based while endLimit stays as an exclusive bound: limits 3 and
			// 5 select source rows 2, 3 and 4.
			startLimit--;
			int rowCount = (endLimit - startLimit);
			if (rowCount < 0)
			{
				rowCount = 0;
			}
			
			int[] compiledValuesLocal = new int[rowCount];//dump all of the compiledValues from the FROM column to here

			int valuesCompiled = sourceColumn.getValueCount();
			if (valuesCompiled < 255)  // we need to know how the COMPILED values are stored to know how we convert them up to ints.
			{
				if (sourceColumn.isBitPacked())
				{
					byten compiledValuesByte = sourceColumn.getCompiledValuedArraybyten();
					for (int i = 0, j = startLimit; j < endLimit; j++, i++)
					{
						compiledValuesLocal[i] = compiledValuesByte[j];
					}
				}
				else
				{
					byte[] compiledValuesByte = sourceColumn.getCompiledValuedArraybyte();
					for (int i = 0, j = startLimit; j < endLimit; j++, i++)
					{
						compiledValuesLocal[i] = compiledValuesByte[j];
					}
				}
			}
			else if (valuesCompiled < 65535)
			{
				if (sourceColumn.isBitPacked())
				{
					ushortn compiledValuesuShort = sourceColumn.getCompiledValuedArrayushortn();
					for (int i = 0, j = startLimit; j < endLimit; j++, i++)
					{
						compiledValuesLocal[i] = compiledValuesuShort[j];
					}
				}
				else
				{
					ushort[] compiledValuesuShort = sourceColumn.getCompiledValuedArrayushort();
					for (int i = 0, j = startLimit; j < endLimit; j++, i++)
					{
						compiledValuesLocal[i] = compiledValuesuShort[j];
					}
				}
			}
			else
			{
				if (sourceColumn.isBitPacked())
				{
					intn compiledValuesuInt = sourceColumn.getCompiledValuedArrayintn();
					for (int i = 0, j = startLimit; j < endLimit; j++, i++)
					{
						compiledValuesLocal[i] = compiledValuesuInt[j];
					}
				}
				else
				{
					int[] compiledValuesuInt = sourceColumn.getCompiledValuedArrayint();
					for (int i = 0, j = startLimit; j < endLimit; j++, i++)
					{
						compiledValuesLocal[i] = compiledValuesuInt[j];
					}
				}
			}


			InMemoryDatabase.limitDict.start();
			// Each distinct source code in the range gets a provisional new code in order of first
			// appearance, and this.values counts them with the null code included.
			DictionarySlim<int,int> xrefDictLocal = new DictionarySlim<int,int>();
			bool isNew = false;
			for (int counter = 0; counter < rowCount; counter++) // inner index can be key of dictionary because it is between 0 and new column counter (which is the number of values in new column)
			{
				/*sets up new xref dict*/
				ref int valueOfInterest = ref xrefDictLocal.GetOrAddValueRef(compiledValuesLocal[counter],out isNew);
				if (isNew)
				{
					valueOfInterest = this.values;
					this.values++;
				}
			}
			InMemoryDatabase.limitDict.stop();

			int counter2 = 0;
			int[] sortOfInterest = new int[xrefDictLocal.Count];
			InMemoryDatabase.limitDict.start();
			foreach (int value in xrefDictLocal.Keys)
			{
				sortOfInterest[counter2] = value;
				counter2++;
			}

			InMemoryDatabase.limitDict.stop();


			// Sorting the source codes and renumbering them 0, 1, 2 in that order keeps xref
			// ascending; the source null code, being the highest, ends up with the last new code.
			Array.Sort(sortOfInterest);
			InMemoryDatabase.limitDict.start();

			counter2 = 0;
			for (; counter2 < sortOfInterest.Length; counter2++)
			{
				xrefDictLocal[sortOfInterest[counter2]] = counter2;
			}
			InMemoryDatabase.limitDict.stop();
			// isNull is 0 when a null row is in the range and 1 when not, in which case xref needs
			// one more slot for the placeholder. With 5 source values, codes 4, 1, 4 give codes 1,
			// 0, 1 and xref src[1], src[4], default; codes 5, 2 give codes 1, 0 with row 0 null.
			int isNull = 1;
			if (xrefDictLocal.ContainsKey(valuesCompiled))
			{
				isNull = 0;
			}

			xref = new T[this.values + isNull];

			T[] x_ref1 = (T[])sourceColumn.getXref();
			InMemoryDatabase.limitDict.start();
			foreach (KeyValuePair<int,int> kvp in xrefDictLocal)
			{
				xref[kvp.Value] = x_ref1[kvp.Key];
			}
			InMemoryDatabase.limitDict.stop();

			InMemoryDatabase.limitDict.start();
			for (int counter = 0; counter < rowCount; counter++)/*passes over the old compiled values and sets the value to the newly created xref*/
			{
				xrefDictLocal.TryGetValue(compiledValuesLocal[counter],out compiledValuesLocal[counter]);
			}
			InMemoryDatabase.limitDict.stop();

			// Removes the null code from the distinct count when a null was present, so the null
			// code equals values as compiled columns require.
			this.values = this.values - (1 - isNull);
			rows = rowCount;
			BitPack bitPacked = new BitPack(values,rows);
			this.bitPacked = bitPacked.bitPack;
			if (values < 255)
			{
				if (bitPacked.bitPack)
				{
					compiledValuesbyten = new byten(rows + 1,bitPacked.noBits); //needed because we have a fake row at the end
					for (int i = 0; i < rowCount; i++)
					{
						compiledValuesbyten[i] = (byte)compiledValuesLocal[i];
					}
					compiledValuesbyten[rows] = (byte)values; //needed because we have a fake row at the end
				}
				else
				{
					compiledValuesbyte = new byte[rows + 1]; //needed because we have a fake row at the end
					for (int i = 0; i < rowCount; i++)
					{
						compiledValuesbyte[i] = (byte)compiledValuesLocal[i];
					}
					compiledValuesbyte[rows] = (byte)values; //needed because we have a fake row at the end
				}
			}
			else if (values < 65535)
			{
				if (bitPacked.bitPack)
				{
					compiledValuesushortn = new ushortn(rows + 1,bitPacked.noBits); //needed because we have a fake row at the end
					for (int i = 0; i < rowCount; i++)
					{
						compiledValuesushortn[i] = (ushort)compiledValuesLocal[i];
					}
					compiledValuesushortn[rows] = (ushort)values; //needed because we have a fake row at the end
				}
				else
				{
					compiledValuesushort = new ushort[rows + 1]; //needed because we have a fake row at the end
					for (int i = 0; i < rowCount; i++)
					{
						compiledValuesushort[i] = (ushort)compiledValuesLocal[i];
					}
					compiledValuesushort[rows] = (ushort)values; //needed because we have a fake row at the end
				}
			}
			else
			{
				if (bitPacked.bitPack)
				{
					compiledValuesintn = new intn(rows + 1,bitPacked.noBits); //needed because we have a fake row at the end
					for (int i = 0; i < rowCount; i++)
					{
						compiledValuesintn[i] = compiledValuesLocal[i];
					}
					compiledValuesintn[rows] = (int)values; //needed because we have a fake row at the end
				}
				else
				{
					compiledValuesint = new int[rows + 1]; //needed because we have a fake row at the end
					for (int i = 0; i < rowCount; i++)
					{
						compiledValuesint[i] = compiledValuesLocal[i];
					}
					compiledValuesint[rows] = (int)values; //needed because we have a fake row at the end
				}
			}
			compiled = true;
			sorted = true;
			if (isNull == 0)
			{
				supportsNulls = 1;
			}

			postCompile();
		}
		#endregion updated for new InMemory Column

		public InMemoryColumnBase createNewColumnFromXref()
		{
			return new InMemoryColumn<T>(this);
		}

		public InMemoryColumnBase createNewLimitedColumn(int startLimit, int endLimit)
		{
			return new InMemoryColumn<T>(this, startLimit, endLimit);
		}

		/// <summary>
		/// Appends every row of another column of the same type. Each source case either re-adds
		/// rows one by one with Add, or maps the source values into this dictionary once through
		/// addXref or addXrefDict and appends the mapped codes with addIndexValue. Afterwards the
		/// column may switch to the 2D form.
		/// </summary>
		public void appendColumn(InMemoryColumnBase columnToAdd)
		{
			InMemoryColumn<T> arrayToAdd = (InMemoryColumn<T>)columnToAdd;
			int rowsToAdd = columnToAdd.getRowCount();
			int rowsOld = this.rows;

		   
			if (arrayToAdd.compiled)  //For compiled column Adds - if one column has many repeated values but is not >0.75 x 65535 it is compiled to make use of this optimisation
			{
				T[] _xref = arrayToAdd.xref;
				int nullshifted = arrayToAdd.values;
				double xrefAvRows = (double)nullshifted / (1.0 + (double)rowsToAdd);
				// && binds tighter than ||, so values == -1, meaning this column is in 2D form, is
				// enough on its own to take the row-by-row path; otherwise it is taken when a
				// small column receives a large batch with many distinct values per row.
				if ((this.rows < InMemoryDatabase.LARGE_VALUE_CARDINALITY_CHECK) && (rowsToAdd > (InMemoryDatabase.LARGE_VALUE_CARDINALITY_CHECK / 2)) && (xrefAvRows > (InMemoryDatabase.LARGE_VALUE_CARDINALITY_CHECK / (double)InMemoryDatabase.LARGE_ROWS_CARDINALITY_CHECK)) || values == -1)
				{
					// A source code equal to the source's value count is null and reads that
					// column's placeholder.
					if (nullshifted < 255)
					{
						if (arrayToAdd.isBitPacked())
						{
							byten cValues = arrayToAdd.compiledValuesbyten;
							for (int i = 0; i < rowsToAdd; i++) // we cannot optimise performance this way because null values need to be determined
							{
								byte xrefValue = cValues[i];
								Add(_xref[xrefValue], xrefValue == nullshifted); //not shifted in the same sense.
							}
						}
						else
						{
							byte[] cValues = arrayToAdd.compiledValuesbyte;
							for (int i = 0; i < rowsToAdd; i++) // we cannot optimise performance this way because null values need to be determined
							{
								Add(_xref[cValues[i]], cValues[i] == nullshifted); //not shifted in the same sense.
							}
						}
					}
					else if (nullshifted < 65535)
					{
						if (arrayToAdd.isBitPacked())
						{
							ushortn cValues = arrayToAdd.compiledValuesushortn;
							for (int i = 0; i < rowsToAdd; i++) //we cannot optimise performance this way because null values need to be determined
							{
								ushort xrefValue = cValues[i];
								Add(_xref[xrefValue], xrefValue == nullshifted);
							}
						}
						else
						{
							ushort[] cValues = arrayToAdd.compiledValuesushort;
							for (int i = 0; i < rowsToAdd; i++) //we cannot optimise performance this way because null values need to be determined
							{
								Add(_xref[cValues[i]], cValues[i] == nullshifted);
							}
						}
					}
					else
					{
						if (arrayToAdd.isBitPacked())
						{
							intn cValues = arrayToAdd.compiledValuesintn;
							for (int i = 0; i < rowsToAdd; i++) //we cannot optimise performance this way because null values need to be determined
							{
								int xrefValue = cValues[i];
								Add(_xref[xrefValue], xrefValue == nullshifted);
							}
						}
						else
						{
							int[] cValues = arrayToAdd.compiledValuesint;
							for (int i = 0; i < rowsToAdd; i++) //we cannot optimise performance this way because null values need to be determined
							{
								Add(_xref[cValues[i]], cValues[i] == nullshifted);
							}
						}
					}
				}
				else
				{
					// mappingColumn turns each source code, the null code included, into this
					// column's uncompiled code.
					int[] mappingColumn = addXref(_xref); //creates the xref map

					if (nullshifted < 255)
					{
						if (arrayToAdd.isBitPacked())
						{
							byten cValues = arrayToAdd.compiledValuesbyten;
							for (int i = 0; i < rowsToAdd; i++)
							{
								addIndexValue(mappingColumn[cValues[i]]);
							}
						}
						else
						{
							byte[] cValues = arrayToAdd.compiledValuesbyte;
							for (int i = 0; i < rowsToAdd; i++)
							{
								addIndexValue(mappingColumn[cValues[i]]);
							}
						}
					}
					else if (nullshifted < 65535)
					{
						if (arrayToAdd.isBitPacked())
						{
							ushortn cValues = arrayToAdd.compiledValuesushortn;
							for (int i = 0; i < rowsToAdd; i++)
							{
								addIndexValue(mappingColumn[cValues[i]]);
							}
						}
						else
						{
							ushort[] cValues = arrayToAdd.compiledValuesushort;
							for (int i = 0; i < rowsToAdd; i++)
							{
								addIndexValue(mappingColumn[cValues[i]]);
							}
						}
					}
					else
					{
						if (arrayToAdd.isBitPacked())
						{
							intn cValues = arrayToAdd.compiledValuesintn;
							for (int i = 0; i < rowsToAdd; i++)
							{
								addIndexValue(mappingColumn[cValues[i]]);
							}
						}
						else
						{
							int[] cValues = arrayToAdd.compiledValuesint;
							for (int i = 0; i < rowsToAdd; i++)
							{
								addIndexValue(mappingColumn[cValues[i]]);
							}
						}
					}
				}
				
				// Switches to 2D when this append carried the row count across
				// LARGE_ROWS_CARDINALITY_CHECK and the distinct values per row exceed the
				// threshold ratio.
				if ((rowsOld < InMemoryDatabase.LARGE_ROWS_CARDINALITY_CHECK) && (this.rows >= InMemoryDatabase.LARGE_ROWS_CARDINALITY_CHECK) && (((double)values / (1.0 + (double)this.rows)) > (((double)InMemoryDatabase.LARGE_VALUE_CARDINALITY_CHECK) / (double)InMemoryDatabase.LARGE_ROWS_CARDINALITY_CHECK)) && (this.isSortable()))
				{
					this.convertTo2DList();
				}
				
			}
			else // arrayToAdd column is not compiled
			{
				// A 2D source has no codes, so each raw value is re-added together with its null
				// bit.
				if (arrayToAdd.values == -1)
				{
					T[][] _initialArr = arrayToAdd.initialArr_2D;
					uint[][] _initialArrnull = arrayToAdd.initialArr_Null;

					for (int i = 0; i < rowsToAdd; i++)
					{
						Add(_initialArr[i >> 14][i & 16383], ((int)_initialArrnull[i >> 14][(i & 16383) >> 5] & (1 << (i & 31))) != 0);
					}
				}
				else
				{
					// Same choice as for compiled sources, here between re-adding values with Add
					// and mapping the source dictionary's codes.
					double xrefAvRows = (double)arrayToAdd.values / (1.0 + (double)rowsToAdd);
					if ((rows < InMemoryDatabase.LARGE_VALUE_CARDINALITY_CHECK) && (rowsToAdd > (InMemoryDatabase.LARGE_VALUE_CARDINALITY_CHECK / 2)) && (xrefAvRows > (InMemoryDatabase.LARGE_VALUE_CARDINALITY_CHECK / (double)InMemoryDatabase.LARGE_ROWS_CARDINALITY_CHECK)) || values == -1)
					{
						// result is indexed by the source's uncompiled code, so code 0 reads the
						// default slot and is flagged null.
						IDictionaryInt<T> xrefToAdd = (IDictionaryInt<T>)arrayToAdd.getXrefDict();
						T[] result = new T[1 + xrefToAdd.Count];
						xrefToAdd.copyToXrefArrDeltaBased(result);

						if (columnToAdd.getValueCount() < 255)
						{
							byte[][] cValues = columnToAdd.getInitialArr_byte();
							byte[] cValues2 = null;
							byte value = 0;
							for (int i = 0; i < rowsToAdd; i++)
							{
								if ((i & 16383) == 0)
								{
									cValues2 = cValues[i >> 14];
								}
								value = cValues2[i & 16383];
								Add(result[value], (value == 0));
							}
						}
						else if (columnToAdd.getValueCount() < 65535)
						{
							ushort[][] cValues = columnToAdd.getInitialArr_ushort();
							ushort[] cValues2 = null;
							ushort value = 0;
							for (int i = 0; i < rowsToAdd; i++)
							{
								if ((i & 16383) == 0)
								{
									cValues2 = cValues[i >> 14];
								}
								value = cValues2[i & 16383];
								Add(result[value], (value == 0));
							}
						}
						else
						{
							int[][] cValues = columnToAdd.getInitialArr_int();
							int[] cValues2 = null;
							int value = 0;
							for (int i = 0; i < rowsToAdd; i++)
							{
								if ((i & 16383) == 0)
								{
									cValues2 = cValues[i >> 14];
								}
								value = cValues2[i & 16383];
								Add(result[value], (value == 0));
							}
						}
					}
					else
					{
						int[] mappingArr = addXrefDict(((IDictionaryInt<T>)arrayToAdd.getXrefDict())); //create the mapping between the indexes

						if (columnToAdd.getValueCount() < 255)
						{
							byte[][] cValues = columnToAdd.getInitialArr_byte();
							byte[] cValues2 = null;
							byte value = 0;
							for (int i = 0; i < rowsToAdd; i++)
							{
								if ((i & 16383) == 0)
								{
									cValues2 = cValues[i >> 14];
								}
								value = cValues2[i & 16383];
								addIndexValue(mappingArr[value]);
							}
						}
						else if (columnToAdd.getValueCount() < 65535)
						{
							ushort[][] cValues = columnToAdd.getInitialArr_ushort();
							ushort[] cValues2 = null;
							ushort value = 0;
							for (int i = 0; i < rowsToAdd; i++)
							{
								if ((i & 16383) == 0)
								{
									cValues2 = cValues[i >> 14];
								}
								value = cValues2[i & 16383];
								addIndexValue(mappingArr[value]);
							}
						}
						else
						{
							int[][] cValues = columnToAdd.getInitialArr_int();
							int[] cValues2 = null;
							int value = 0;
							for (int i = 0; i < rowsToAdd; i++)
							{
								if ((i & 16383) == 0)
								{
									cValues2 = cValues[i >> 14];
								}
								value = cValues2[i & 16383];
								addIndexValue(mappingArr[value]);
							}
						}
					}

					if ((rowsOld < InMemoryDatabase.LARGE_ROWS_CARDINALITY_CHECK) && (rows >= InMemoryDatabase.LARGE_ROWS_CARDINALITY_CHECK) && (((double)values / (1.0 + (double)rows)) > (((double)InMemoryDatabase.LARGE_VALUE_CARDINALITY_CHECK) / (double)InMemoryDatabase.LARGE_ROWS_CARDINALITY_CHECK)) && (this.isSortable()))
					{
						convertTo2DList();
					}
				}
			}
		}

		public byte[][] getInitialArr_byte()
		{
			return initialArr_byte;
		}

		public ushort[][] getInitialArr_ushort()
		{
			return initialArr_ushort;
		}

		public int[][] getInitialArr_int()
		{
			return initialArr_int;
		}

		public object getXrefDict()
		{
			return xrefDict;
		}

		#endregion miscellaneous functions

		#region column properties methods
		/// <summary>
		/// Returns the width set earlier, or measures it once: for string columns the longest value
		/// in xref, placeholder excluded; other types measure 0. The result is cached, so later
		/// changes to xref do not update it.
		/// </summary>
		public int getColumnWidth()
		{
			if (columnWidth >= 0)
			{
				return columnWidth;
			}
			if (((xref) as string[]) != null)
			{
				string[] s = ((string[])(object)(xref));
				int maxCharCount = 0;

				int charCount = 0;
				for (int i = 0, len = s.Length - 1; i < len; i++)
				{
					charCount = s[i].Length;
					if (charCount > maxCharCount)
					{
						maxCharCount = charCount;
					}
				}
				columnWidth = maxCharCount;
			}
			else
			{
				columnWidth = 0;
			}
			return columnWidth;
		}

		/// <summary>
		/// Same measurement as getColumnWidth, recomputed on every call and never cached.
		/// </summary>
		public int getMaxStringLength()
		{
			if (((xref) as string[]) != null)
			{
				string[] s = ((string[])(object)(xref));
				int maxCharCount = 0;

				int charCount = 0;
				for (int i = 0, len = s.Length - 1; i < len; i++)
				{
					charCount = s[i].Length;
					if (charCount > maxCharCount)
					{
						maxCharCount = charCount;
					}
				}
				return maxCharCount;
			}
			return 0;
		}

		/// <summary>
		/// Longest byte array among the distinct values, placeholder excluded; other types give 0.
		/// </summary>
		public int getMaxByteArrayLength()
		{
			if (((xref) as ByteArray[]) != null)
			{
				ByteArray[] s = ((ByteArray[])(object)(xref));
				int maxCharCount = 0;

				int charCount = 0;
				for (int i = 0, len = s.Length - 1; i < len; i++)
				{
					charCount = s[i].bytes.Length;
					if (charCount > maxCharCount)
					{
						maxCharCount = charCount;
					}
				}
				return maxCharCount;
			}
			return 0;
		}

		public void setColumnWidth(int columnWidth)
		{
			this.columnWidth = columnWidth;
		}


		public void setPrecision(int precision)
		{
			this.precision = precision;
		}
		public int getPrecision()
		{
			return precision;
		}

		/// <summary>
		/// Measured properties unless theoretical ones were set.
		/// </summary>
		public ColumnProperties determineColumnProperties()
		{
			if (theoreticalProperies == null)
			{
				return new ColumnProperties()
				{
					columnWidth = this.getColumnWidth(),
					precision = this.precision,
					datatype = this.getBaseExpData()
				};
			}
			else
			{
				return this.theoreticalProperies;
			}
		}

		//this modifies the table
		public void setTheoreticalProperties(ColumnProperties properties)
		{
			theoreticalProperies = properties;
		}
		#endregion

		//Only for USING XrefProvider
		public void setCompiledValues(int[] compiledValues)
		{
			// Converts int codes into the storage of the current width; whether a packed container
			// is used follows the bitPacked field, while the BitPack result only supplies the bit
			// count.
			BitPack bitPack = new BitPack(values, compiledValues.Length);

			if (values < 255)
			{
				if (bitPacked)
				{
					compiledValuesbyten = new byten(compiledValues.Length,bitPack.noBits);
					for (int i = 0; i < compiledValues.Length; i++)
					{
						compiledValuesbyten[i] = (byte)compiledValues[i];
					}
				}
				else
				{
					compiledValuesbyte = new byte[compiledValues.Length];
					for (int i = 0; i < compiledValues.Length; i++)
					{
						compiledValuesbyte[i] = (byte)compiledValues[i];
					}
				}
				
			}
			else if (values < 65535)
			{
				if (bitPacked)
				{
					compiledValuesushortn = new ushortn(compiledValues.Length,bitPack.noBits);
					for (int i = 0; i < compiledValues.Length; i++)
					{
						compiledValuesushortn[i] = (ushort)compiledValues[i];
					}
				}
				else
				{
					compiledValuesushort = new ushort[compiledValues.Length];
					for (int i = 0; i < compiledValues.Length; i++)
					{
						compiledValuesushort[i] = (ushort)compiledValues[i];
					}
				}

			}
			else
			{
				if (bitPacked)
				{
					compiledValuesintn = new intn(compiledValues.Length,bitPack.noBits);
					for (int i = 0; i < compiledValues.Length; i++)
					{
						compiledValuesintn[i] = compiledValues[i];
					}
				}
				else
				{
					compiledValuesint = compiledValues;
				}
				
			}
		} // setCompiledValues


		/// <summary>
		/// Checks that another column of the same type has the same xref entries, value count, name
		/// ignoring case and compiled codes, virtual row included. The first differing xref entry
		/// is logged with its position. Plain and packed arrays are compared through the packed
		/// container's compareWith.
		/// </summary>
		public bool compareWith(InMemoryColumnBase alternateColumn)
		{
			InMemoryColumn<T> alternate = (InMemoryColumn<T>)alternateColumn;
			T[] xref2 = (T[])alternateColumn.getXref();

			if (xref2.Length != xref.Length)
			{
				return false;
			}
			for (int i = 0; i < xref.Length - 1; i++)
			{
				if (!(xref[i].Equals(xref2[i])))
				{
					ConLogger.WriteLine(i);
					ConLogger.WriteLine(xref[i]);
					ConLogger.WriteLine(xref2[i]);
					return false;
				}
			}
			if (alternateColumn.getValueCount() != values)
			{
				return false;
			}

			if (String.Compare(alternateColumn.getColumnName(), this.columnName, StringComparison.OrdinalIgnoreCase) != 0)
			{
				return false;
			}
			

			if (values < 255)
			{
				byte[] testCompiled = alternateColumn.getCompiledValuedArraybyte();
				byten testCompiled2 = alternateColumn.getCompiledValuedArraybyten();

				if (isBitPacked())
				{
					if (alternateColumn.isBitPacked())
					{
						return compiledValuesbyten.compareWith(testCompiled2);
					}
					else
					{
						return compiledValuesbyten.compareWith(testCompiled);
					}
				}
				else
				{
					if (alternateColumn.isBitPacked())
					{
						return testCompiled2.compareWith(compiledValuesbyte);
					}
					else
					{
						for (int i = 0; i <= rows; i++)
						{
							if (compiledValuesbyte[i] != testCompiled[i])
							{
								return false;
							}
						}
					}
				}
			}
			else if (values < 65535)
			{
				ushort[] testCompiled = (ushort[])alternateColumn.getCompiledValuedArrayushort();
				ushortn testCompiled2 = (ushortn)alternateColumn.getCompiledValuedArrayushortn();

				if (isBitPacked())
				{
					if (alternateColumn.isBitPacked())
					{
						return compiledValuesushortn.compareWith(testCompiled2);
					}
					else
					{
						return compiledValuesushortn.compareWith(testCompiled);
					}
				}
				else
				{
					if (alternateColumn.isBitPacked())
					{
						return testCompiled2.compareWith(compiledValuesushort);
					}
					else
					{
						for (int i = 0; i <= rows; i++)
						{
							if (compiledValuesushort[i] != testCompiled[i])
							{
								return false;
							}
						}
					}
				}
			}
			else
			{
				int[] testCompiled = (int[])alternateColumn.getCompiledValuedArrayint();
				intn testCompiled2 = (intn)alternateColumn.getCompiledValuedArrayintn();

				if (isBitPacked())
				{
					if (alternateColumn.isBitPacked())
					{
						return compiledValuesintn.compareWith(testCompiled2);
					}
					else
					{
						return compiledValuesintn.compareWith(testCompiled);
					}
				}
				else
				{
					if (alternateColumn.isBitPacked())
					{
						return testCompiled2.compareWith(compiledValuesint);
					}
					else
					{
						for (int i = 0; i <= rows; i++)
						{
							if (compiledValuesint[i] != testCompiled[i])
							{
								return false;
							}
						}
					}
				}
			}

			return true;
		} // compareWith

		#endregion miscellaneous functions

		#region to string methods
		/// <summary>
		/// Gives, for example, Orders.Id of type Int32; the table prefix is left out when no table
		/// name is set.
		/// </summary>
		public override string ToString()
		{
			string output = "";
			if (tableName != null)
			{
				output = output + tableName + "." ;
			}
			if (columnName != null)
			{
				output = output+ columnName;
			}

			output = output + " of type " +  datatype.Replace("System.", ""); // to make shorter for console output
			return output;
		}

		/// <summary>
		/// Wraps one row's value in an ImpVariable chosen by datatype. Byte, Int16 and Int32 share
		/// an int wrapper, DateTime rows are converted back from their stored OLE Automation
		/// number, null rows get a zero-like value with the null flag set, and byte-array and
		/// vector columns give null.
		/// </summary>
		public ImpVar getImpVar(int row)
		{
			switch (datatype)
			{
				case "System.String": // these have to be objects before we can work with DMY
					ImpVariable<string> impStringVar = new ImpVariable<string>();
					if (isRowNull(row) == false)
					{
						impStringVar.setValue(getValue(row));
					}
					else
					{
						impStringVar.setValue(null);
						impStringVar.setNull(true);
					}
					return impStringVar;
				case "System.Boolean":
					ImpVariable<bool> impBoolVar = new ImpVariable<bool>();
					if (isRowNull(row) == false)
					{
						impBoolVar.setValue(getValue(row));
					}
					else
					{
						impBoolVar.setValue(false);
						impBoolVar.setNull(true);
					}
					return impBoolVar;
				case "System.Byte":
				case "System.Int16":
				case "System.Int32":
					ImpVariable<int> impIntVar = new ImpVariable<int>();
					if (isRowNull(row) == false)
					{
						impIntVar.setValue(getValue(row));
					}
					else
					{
						impIntVar.setValue(0);
						impIntVar.setNull(true);
					}
					return impIntVar;
				case "System.Byte[]":
					return null;
				case "System.Float[]":
					return null;
				case "System.Int64":
					ImpVariable<long> impLongVar = new ImpVariable<long>();
					if (isRowNull(row) == false)
					{
						impLongVar.setValue(getValue(row));
					}
					else
					{
						impLongVar.setValue(0L);
						impLongVar.setNull(true);
					}
					return impLongVar;
				case "System.Guid":
					ImpVariable<Guid> impGuidVar = new ImpVariable<Guid>();
					if (isRowNull(row) == false)
					{
						impGuidVar.setValue(getValue(row));
					}
					else
					{
						impGuidVar.setValue(default(Guid));
						impGuidVar.setNull(true);
					}
					return impGuidVar;
				case "System.DateTime":
					ImpVariable<DateTime> impDateVar = new ImpVariable<DateTime>();
					if (isRowNull(row) == false)
					{
						double dtVar = (dynamic)getValue(row);
						impDateVar.setValue(DateTime.FromOADate(dtVar));

					}
					else
					{
						impDateVar.setValue(DateTime.MinValue);
						impDateVar.setNull(true);
					}
					return impDateVar;
				case "System.Decimal":
					ImpVariable<decimal> impDecimalVar = new ImpVariable<decimal>();
					if (isRowNull(row) == false)
					{
						impDecimalVar.setValue(getValue(row));
					}
					else
					{
						impDecimalVar.setValue(decimal.Zero);
						impDecimalVar.setNull(true);
					}
					return impDecimalVar;
				default:
					ImpVariable<double> impDoubleVar = new ImpVariable<double>();
					if (isRowNull(row) == false)
					{
						impDoubleVar.setValue(getValue(row));
					}
					else
					{
						impDoubleVar.setValue(0.0);
						impDoubleVar.setNull(true);
					}
					return impDoubleVar;
			}
		}

		
		/// <summary>
		/// Same wrappers holding each type's zero value, without the null flag.
		/// </summary>
		public  ImpVar getDefaultImpVar()
		{
			switch (datatype)
			{
				case "System.String": // these have to be objects before we can work with DMY
					ImpVariable<string> impStringVar = new ImpVariable<string>();
					impStringVar.setValue(null);
					return impStringVar;
				case "System.Boolean":
					ImpVariable<bool> impBoolVar = new ImpVariable<bool>();
					impBoolVar.setValue(false);
					return impBoolVar;
				case "System.Byte":
				case "System.Int16":
				case "System.Int32":
					ImpVariable<int> impIntVar = new ImpVariable<int>();
					impIntVar.setValue(0);
					return impIntVar;
				case "System.Byte[]":
					return null;
				case "System.Float[]":
					return null;
				case "System.Int64":
					ImpVariable<long> impLongVar = new ImpVariable<long>();
					impLongVar.setValue(0L);
					return impLongVar;
				case "System.Guid":
					ImpVariable<Guid> impGuidVar = new ImpVariable<Guid>();
					impGuidVar.setValue(default(Guid));
					return impGuidVar;
				case "System.DateTime":
					ImpVariable<DateTime> impDateVar = new ImpVariable<DateTime>();
					impDateVar.setValue(default(DateTime));
					return impDateVar;

				case "System.Decimal":
					ImpVariable<decimal> impDecimalVar = new ImpVariable<decimal>();
					impDecimalVar.setValue(decimal.Zero);
					return impDecimalVar;
				default:
					ImpVariable<double> impDoubleVar = new ImpVariable<double>();
					impDoubleVar.setValue(0.0);
					return impDoubleVar;
			}
		}
		#endregion to string methods

		#region Null compression - only useful where massive numbers of nulls exist. Hasn't been used

		public void setSupportsNull(bool supportsNull)
		{
			supportsNulls = supportsNull ? 1 : 0;
		}

		/// <summary>
		/// Scans compiled codes for the null code and sets supportsNulls at the first match; it
		/// never clears the flag, and uncompiled columns are not examined.
		/// </summary>
		public void setupSupportsNull()
		{
		

			if (compiled)
			{
				if (values < 255)
				{ 
					if (bitPacked)
					{
						for (int row = 0; row < rows; row++)
						{
							if (compiledValuesbyten[row] == values)
							{
								supportsNulls = 1;
								return;
							}
						}
					}
					else
					{
						for (int row = 0; row < rows; row++)
						{
							if (compiledValuesbyte[row] == values)
							{
								supportsNulls = 1;
								return;
							}
						}
					}
				}
				else if (values < 65535)
				{
					if (bitPacked)
					{
						for (int row = 0; row < rows; row++)
						{
							if (compiledValuesushortn[row] == values)
							{
								supportsNulls = 1;
								return;
							}
						}
					}
					else
					{
						for (int row = 0; row < rows; row++)
						{
							if (compiledValuesushort[row] == values)
							{
								supportsNulls = 1;
								return;
							}
						}
					}
				}
				else
				{
					if (bitPacked)
					{
						for (int row = 0; row < rows; row++)
						{
							if (compiledValuesintn[row] == values)
							{
								supportsNulls = 1;
								return;
							}
						}
					}
					else
					{
						for (int row = 0; row < rows; row++)
						{
							if (compiledValuesint[row] == values)
							{
								supportsNulls = 1;
								return;
							}
						}
					}
				}
			}
		}

		#endregion Null compression - only useful where massive numbers of nulls exist. Hasn't been used

		#region For Merges and ReF

		/// <summary>
		/// Walks this column's xref and the child column's xref together in one pass, both
		/// ascending, and for each value found in both stores this column's position at the child's
		/// position in value_xref. Here childIndex moves through this column's xref and parentIndex
		/// through the child's. Child entries without a match keep whatever value_xref held.
		/// Returns false only when the child holds another type.
		/// </summary>
		public bool generateIndexValueXref(InMemoryColumnBase childColumn, int[] value_xref)
		{
			InMemoryColumn<T> childColumn_ = childColumn as InMemoryColumn<T>;
			if (childColumn_ == null)
			{
				return false;
			}

			T[] parentValues = this.xref;
			T[] childValues = childColumn_.xref;

			int parentIndex = 0, childIndex = 0;
			int parentValueCount = this.getValueCount(), childValueCount = childColumn_.getValueCount();
			int comparison = 0;

			while (childIndex < parentValueCount && parentIndex < childValueCount)
			{
				comparison = parentValues[childIndex].CompareTo(childValues[parentIndex]);
				if (comparison == 0)
				{
					value_xref[parentIndex] = childIndex;
					childIndex++;
					parentIndex++;
				}
				else
				{
					if (comparison > 0)
					{
						parentIndex++;
					}
					else
					{
						childIndex++;
					}
				}
			}
			return true;
		} // generateIndexValueXref

		#endregion For Merges and ReF

		#region grouping functions

		public T getMinMax(int start, int end, OverOp op, out bool isNull)
		{
			if (op == OverOp.MIN)
			{
				return getMin(start, end, out isNull);
			}
			return getMax(start, end, out isNull);
		}
		//uses an invariant created during the load of the column that Xref entries are by definition ascending.

		public T getMin(int start, int end, out bool isNull)
		{
			// Finds the smallest code in rows start up to end, end excluded; because xref is
			// ascending the smallest code is the smallest value. Null has the highest code, so it
			// is the result only when every row is null, and isNull then reports it. Codes 3, 1, 4
			// give xref[1]. The row at start is always read, even when end is not greater than
			// start.
			if (values < 255)
			{
				if (this.isBitPacked())
				{
					byten __compiledValues = this.getCompiledValuedArraybyten();

					//loop1
					byte min = __compiledValues[start];
					for (int i = start + 1; i < end; i++)
					{
						byte compiledValue = __compiledValues[i];
						if (compiledValue < min)
						{
							min = compiledValue; //null is the highest code so any non null value is always used as the min.
						}
					}

					isNull = min == (byte)values;
					return xref[min];
				}
				else
				{
					byte[] __compiledValues = this.getCompiledValuedArraybyte();

					//loop1
					byte min = __compiledValues[start];
					for (int i = start + 1; i < end; i++)
					{
						if (__compiledValues[i] < min)
						{
							min = __compiledValues[i]; //null is the highest code so any non null value is always used as the min.
						}
					}

					isNull = min == (byte)values;
					return xref[min];
				}
			}
			else if (values < 65535)
			{
				if (isBitPacked())
				{
					ushortn __compiledValues = getCompiledValuedArrayushortn();
					//loop1
					ushort min = __compiledValues[start];
					for (int i = start + 1; i < end; i++)
					{
						ushort compiledValue = __compiledValues[i];
						if (compiledValue < min)
						{
							min = compiledValue; //null is the highest code so any non null value is always used as the min.
						}
					}

					isNull = min == (ushort)values;
					return xref[min];
				}
				else
				{
					ushort[] __compiledValues = getCompiledValuedArrayushort();
					//loop1
					ushort min = __compiledValues[start];
					for (int i = start + 1; i < end; i++)
					{
						if (__compiledValues[i] < min)
						{
							min = __compiledValues[i]; //null is the highest code so any non null value is always used as the min.
						}
					}

					isNull = min == (ushort)values;
					return xref[min];
				}
			}
			else
			{
				if (isBitPacked())
				{
					intn __compiledValues = getCompiledValuedArrayintn();
					//loop1
					int min = __compiledValues[start];
					for (int i = start + 1; i < end; i++)
					{
						int compiledValue = __compiledValues[i];
						if (compiledValue < min)
						{
							min = compiledValue; //null is the highest code so any non null value is always used as the min.
						}
					}

					isNull = min == (int)values;
					return xref[min];
				}
				else
				{
					int[] __compiledValues = getCompiledValuedArrayint();
					//loop1
					int min = __compiledValues[start];
					for (int i = start + 1; i < end; i++)
					{
						if (__compiledValues[i] < min)
						{
							min = __compiledValues[i]; //null is the highest code so any non null value is always used as the min.
						}
					}

					isNull = min == (int)values;
					return xref[min];
				}
			}
		}

		//uses an invariant created during the load of the column that Xref entries are by definition ascending.
		public T getMax(int start, int end, out bool isNull)
		{
			// Finds the largest non-null code in rows start up to end, end excluded. A null code
			// never replaces a real one, and a null current maximum is replaced by whatever comes
			// next. With values 5, codes 5, 2, 4 give 4; rows that are all null give null.
			if (values < 255)
			{
				if (isBitPacked())
				{
					byten __compiledValues = getCompiledValuedArraybyten();
					//loop1
					byte max = __compiledValues[start];

					for (int i = start + 1; i < end; i++)
					{
						byte compiledValue = __compiledValues[i];


						if (compiledValue > max && compiledValue != values || max == values)
						{
							max = compiledValue;
						}
					}

					isNull = max == (byte)values;
					return xref[max];
				}
				else
				{
					byte[] __compiledValues = getCompiledValuedArraybyte();

					byte max = __compiledValues[start];

					for (int i = start + 1; i < end; i++)
					{
						if(__compiledValues[i] > max && __compiledValues[i] != values || max == values)
						{
							max = __compiledValues[i];
						}
					}

					isNull = max == (byte)values;
					return xref[max];
				}
			}
			else if (values < 65535)
			{
				if (isBitPacked())
				{
					ushortn __compiledValues = getCompiledValuedArrayushortn();
					//loop1
					ushort max = __compiledValues[start];

					for (int i = start + 1; i < end; i++)
					{
						ushort compiledValue = __compiledValues[i];

						if (compiledValue > max && compiledValue != values || max == values)
						{
							max = compiledValue;
						}
					}

					isNull = max == (ushort)values;
					return xref[max];
				}
				else
				{
					ushort[] __compiledValues = getCompiledValuedArrayushort();

					ushort max = __compiledValues[start];

					for (int i = start + 1; i < end; i++)
					{
						if(__compiledValues[i] > max && __compiledValues[i] != values || max == values)
						{
							max = __compiledValues[i];
						}
					}

					isNull = max == (ushort)values;
					return xref[max];
				}
			}
			else
			{
				if (isBitPacked())
				{
					intn __compiledValues = getCompiledValuedArrayintn();
					//loop1
					int max = __compiledValues[start];

					for (int i = start + 1; i < end; i++)
					{
						int compiledValue = __compiledValues[i];

						if (compiledValue > max && compiledValue != values || max == values)
						{
							max = compiledValue;
						}
					}

					isNull = max == (int)values;
					return xref[max];
				}
				else
				{
					int[] __compiledValues = getCompiledValuedArrayint();

					int max = __compiledValues[start];

					for (int i = start + 1; i < end; i++)
					{
						if (__compiledValues[i] > max && __compiledValues[i] != values || max == values)
						{
							max = __compiledValues[i];
						}
					}

					isNull = max == (int)values;
					return xref[max];
				}
			}
		}

		#endregion

		/// <summary>
		/// Estimates memory in bytes for a loaded compiled column: code storage, then values by
		/// type, then day/month/year arrays, names and indexes. Strings count two bytes per
		/// character plus Util's per-string and pointer sizes, byte arrays count their lengths,
		/// JSMeasurer types report their own sizes, and other types use Marshal.SizeOf per xref
		/// slot. Character and byte totals are cached in cachedStringSize after the first call.
		/// </summary>
		public long getEstimatedSize()
		{
			if (!compiled || !loaded)
			{
				return 0;
			}
			long size = 0;
			if (values < 255)
			{
				if (bitPacked)
				{
					size += compiledValuesbyten.getEstimatedSize();
				}
				else
				{
					// One byte per row plus the virtual row.
					size += rows + 1; //byte arr
				}
			}
			else if (values < 65535)
			{
				if (bitPacked)
				{
					size += compiledValuesushortn.getEstimatedSize();
				}
				else
				{
					size += (rows + 1) * 2L; //ushort arr
				}
			}
			else
			{
				if (bitPacked)
				{
					size += compiledValuesintn.getEstimatedSize();
				}
				else
				{
					size += (rows + 1) * 4L; //uint arr
				}
			}

			if (this is InMemoryColumn<string>)
			{
				if (cachedStringSize == -1)
				{
					long charLengthSum = 0;
					string[] strings = (string[])((InMemoryColumn<string>)(object)this).getXref();
					for (int i = 0; i < values; i++)
					{
						charLengthSum += strings[i].Length;
					}

					cachedStringSize = charLengthSum;
				}
				size += cachedStringSize * 2 + ((long)values) * Util.getStringSize(); //chars are 2 bytes - guess that the overhead for strings is 64 bytes for the stringobject, string object ref, string text, string length etc
				size += ((long)values) * Util.getPointerSize();// pointers
			}
			else if (this is InMemoryColumn<ByteArray>)
			{
				if (cachedStringSize == -1)
				{
					long byteArraySizeSum = 0;
					ByteArray[] bytes = (ByteArray[])((InMemoryColumn<ByteArray>)(object)this).getXref();
					for (int i = 0; i < values; i++)
					{
						ByteArray byteArray = bytes[i];
						if (byteArray != null && byteArray.bytes != null)
						{
							byteArraySizeSum += byteArray.bytes.Length;
						}
					}

					cachedStringSize = byteArraySizeSum;
				}
				size += cachedStringSize; //bytes are 1 byte
				size += ((long)values) * Util.getPointerSize();// pointers
			}
			else if (default(T) is JSMeasurer)
			{
				if ((default(T) as JSMeasurer).containsStrings())
				{
					if (cachedStringSize == -1)
					{
						cachedStringSize = 0;
						for (int i = 0; i < values; i++)
						{
							cachedStringSize += (xref[i] as JSMeasurer).getStringLength();
						}
					}
					size += cachedStringSize * 2 + ((long)values + 1) * (default(T) as JSMeasurer).getStructSize();
				}
				else
				{
					size += ((long)values + 1) * System.Runtime.InteropServices.Marshal.SizeOf(default(T));
				}
			}
			else
			{
				size += ((long)values + 1) * System.Runtime.InteropServices.Marshal.SizeOf(default(T));

			}
			if (xref_day != null)
			{
				size += xref_day.Length;
			}
			if (xref_month != null)
			{
				size += xref_month.Length;
			}
			if (xref_year != null)
			{
				size += xref_year.Length * 2; //int16;
			}
			if (tableName != null)
			{
				size += tableName.Length * 2 + Util.getStringSize();
			}
			if (columnName != null)
			{
				size += columnName.Length * 2 + Util.getStringSize();
			}
			if (datatype != null)
			{
				size += datatype.Length * 2 + Util.getStringSize();
			}
			foreach (var index in indexes.Values)
			{
				size += index.getEstimatedSize();
			}

			return size;
		}

		#region Column decompiling operations

		public void decompileColumn()
		{
			if (!compiled)
			{
				return;
			}
			if ((
			(this.rows > InMemoryDatabase.LARGE_ROWS_CARDINALITY_CHECK) &&
			(values / (1 + rows) > ((double)InMemoryDatabase.LARGE_VALUE_CARDINALITY_CHECK) / (double)InMemoryDatabase.LARGE_ROWS_CARDINALITY_CHECK)
			)
			|| values > rows)
			{
				if (this.isSortable())
				{
					decompileColumn2D(); //going to 2D columns can save massive space
					return;
				}
			}
			decompileColumn2();
		}

		/// <summary>
		/// Expands compiled codes into raw values per block: the code values sets the row's null
		/// bit and stores default(T), any other code stores xref[code]. noBlocks is at least 256
		/// and grows with rows, 2441 for 10,000,000 rows. Afterwards values is -1 and every code
		/// array is dropped.
		/// </summary>
		public void decompileColumn2D()
		{
			noBlocks = Math.Max((1 + rows) >> 12, 256);
			initialArr_2D = new T[noBlocks][];
			initialArr_Null = new uint[noBlocks][];

			T nullValue = default(T);
			if (values < 255)
			{

				T[] N = null;
				uint[] M = null;
				int counterMod = 0;
				byte value = 0;
				for (int i = 0; i < rows; i++) // need to recreate for all previous indexes
				{
					counterMod = i & 16383;
					if (counterMod == 0)
					{
						initialArr_2D[i >> 14] = new T[16384];
						initialArr_Null[i >> 14] = new uint[512];
						N = initialArr_2D[i >> 14];
						M = initialArr_Null[i >> 14];
					}

					value = bitPacked ? compiledValuesbyten[i] : compiledValuesbyte[i];
					if (value == values)
					{

						N[counterMod] = nullValue;
						M[counterMod >> 5] |= ((uint)(1 << (counterMod & 31)));
					}
					else
					{
						N[counterMod] = xref[value];
					}
				}
			}
			else if (values < 65535)
			{
				T[] N = null;
				uint[] M = null;
				int counterMod = 0;
				ushort value = 0;
				for (int i = 0; i < rows; i++) // need to recreate for all previous indexes
				{
					counterMod = i & 16383;
					if (counterMod == 0)
					{
						initialArr_2D[i >> 14] = new T[16384];
						initialArr_Null[i >> 14] = new uint[512];
						N = initialArr_2D[i >> 14];
						M = initialArr_Null[i >> 14];
					}

					value = bitPacked ? compiledValuesushortn[i] : compiledValuesushort[i];
					if (value == values)
					{
						N[counterMod] = nullValue;
						M[counterMod >> 5] |= ((uint)(1 << (counterMod & 31)));
					}
					else
					{
						N[counterMod] = xref[value];
					}
				}
			}
			else
			{
				T[] N = null;
				uint[] M = null;
				int counterMod = 0;
				int value = 0;
				for (int i = 0; i < rows; i++) // need to recreate for all previous indexes
				{
					counterMod = i & 16383;
					if (counterMod == 0)
					{
						initialArr_2D[i >> 14] = new T[16384];
						initialArr_Null[i >> 14] = new uint[512];
						N = initialArr_2D[i >> 14];
						M = initialArr_Null[i >> 14];
					}

					value = bitPacked ? compiledValuesintn[i] : compiledValuesint[i];
					if (value == values)
					{
						N[counterMod] = nullValue;
						M[counterMod >> 5] |= ((uint)(1 << (counterMod & 31)));
					}
					else
					{
						N[counterMod] = xref[value];
					}
				}
			}

			values = -1; // mark as cannot be compile
			xrefDict = null;
			initialArr_int = null;
			initialArr_byte = null;
			initialArr_ushort = null;
			compiledValuesbyte = null;
			compiledValuesint = null;
			compiledValuesushort = null;
			compiledValuesbyten = null;
			compiledValuesintn = null;
			compiledValuesushortn = null;

			compiled = false;
			sorted = false;
		}

		/// <summary>
		/// Slow fallback that re-adds each row to a scratch column through Add and then takes over
		/// its counts, dictionary and blocks. Because the scratch column runs Add's own checks, it
		/// may end up dictionary-encoded or in 2D form.
		/// </summary>
		private void decompileColumnByValue()
		{
			InMemoryColumn<T> newColumn = new InMemoryColumn<T>();
			newColumn.setDataType(getDataType());
			int value = -1;
			//calling Add has a check that ensures the column has only x0000-xFFFF number of values.
			for (int i = 0; i < rows; i++)
			{
				if (values < 255)
				{
					value = bitPacked ? compiledValuesbyten[i] : compiledValuesbyte[i];
				}
				else if (values < 65535)
				{
					value = bitPacked ? compiledValuesushortn[i] : compiledValuesushort[i];
				}
				else
				{
					value = bitPacked ? compiledValuesintn[i] : compiledValuesint[i];
				}
				// A null reference in xref is logged; for reference types that includes the
				// placeholder read by null rows.
				if (xref[value] == null)
				{
					ConLogger.WriteLine("Null ");
				}
				newColumn.Add(xref[value], value == values);
			}
			compiledValuesbyte = null;
			compiledValuesint = null;
			compiledValuesushort = null;
			compiledValuesbyten = null;
			compiledValuesintn = null;
			compiledValuesushortn = null;
			compiled = false;
			sorted = false;

			values = newColumn.values;
			xrefDict = newColumn.xrefDict;
			initialArr_int = newColumn.initialArr_int;
			initialArr_byte = newColumn.initialArr_byte;
			initialArr_ushort = newColumn.initialArr_ushort;
			initialArr_2D = newColumn.initialArr_2D;
			initialArr_Null = newColumn.initialArr_Null;
			noBlocks = newColumn.noBlocks;
		}

		private void decompileColumn2()
		{
			xrefDict = constructXrefDict<T>((int)(values * 1.05));

			//populate the xref dictionary
			//we don't use addXref - because we want to preseve the xref we already have (and backward xref mapping is expensive)
			try
			{
				bool isNew;
				for (int i = 0; i < values; i++)
				{
					xrefDict.GetOrAddValueRef(xref[i], out isNew);
				}
			}
			catch (Exception)
			{ //some columns have too many unique values for the dictionary - in this case fall back to adding value by value
				xrefDict = null;
				decompileColumnByValue();
				return;
			}

			// At least 256 blocks, more for large columns; Add grows the outer arrays later when
			// they fill.
			noBlocks = Math.Max((16 + (int)(rows >> 12)), 256);
			xref = null;
			if (values < 255)
			{
				initialArr_byte = new byte[noBlocks][];
				byte xrefValue = 0;
				int counterMod = 0;
				byte[] xref2 = null;
				// With 3 values, compiled codes 0, 1, 2, 3 become uncompiled codes 1, 2, 3, 0.
				byte TRUENULL = (byte)values;
				for (int i = 0; i < rows; i++) // need to recreate for all previous indexes
				{
					counterMod = i & 16383;
					if (counterMod == 0)
					{
						initialArr_byte[i >> 14] = new byte[16384];
						xref2 = initialArr_byte[i >> 14];
					}
					xrefValue = bitPacked ? compiledValuesbyten[i] : compiledValuesbyte[i];
					xref2[counterMod] = ((xrefValue == TRUENULL) ? (byte)0 : (byte)(xrefValue + 1)); // the upper null shifts the range by 1
				}
				compiledValuesbyte = null;
				compiledValuesbyten = null;
			}
			else if (values < 65535)
			{
				initialArr_ushort = new ushort[noBlocks][];
				ushort xrefValue = 0;
				int counterMod = 0;
				ushort[] xref2 = null;
				ushort TRUENULL = (ushort)values;
				for (int i = 0; i < rows; i++) // need to recreate for all previous indexes
				{
					counterMod = i & 16383;
					if (counterMod == 0)
					{
						initialArr_ushort[i >> 14] = new ushort[16384];
						xref2 = initialArr_ushort[i >> 14];
					}
					xrefValue = bitPacked ? compiledValuesushortn[i] : compiledValuesushort[i];
					xref2[counterMod] = (xrefValue == TRUENULL) ? (ushort)0 : (ushort)(xrefValue + 1); // the upper null shifts the range by 1
				}
				compiledValuesushort = null;
				compiledValuesushortn = null;
			}
			else
			{
				initialArr_int = new int[noBlocks][];

				int xrefValue = 0;
				int counterMod = 0;
				int[] xref2 = null;
				int TRUENULL = values;

				for (int i = 0; i < rows; i++) // need to recreate for all previous indexes
				{
					counterMod = i & 16383;
					if (counterMod == 0)
					{
						initialArr_int[i >> 14] = new int[16384];
						xref2 = initialArr_int[i >> 14];
					}
					xrefValue = bitPacked ? compiledValuesintn[i] : compiledValuesint[i];
					xref2[counterMod] = (xrefValue == TRUENULL) ? 0 : (int)(xrefValue + 1); // the upper null shifts the range by 1
				}

				compiledValuesint = null;
				compiledValuesintn = null;
			}
			// we will expand the number of blocks when we add
			compiled = false;
			sorted = false;
		}

		//expands a column with a single row so that every row holds that row's value.

		public void resizeConstantColumn(int noRows)
		{
			// Stretches a one-row column to noRows rows holding the same value. Compiled columns
			// get fresh code arrays whose real rows are all code 0 and whose virtual row is null;
			// uncompiled columns copy the first row's byte code into every row, and a null first
			// row only gets zeroed blocks. Only the byte width is handled, which is enough for a
			// single-row column.
			if (rows != 1)
			{
				throw new Exception("resizeConstantColumn can only be called on a  column with 1 row");
			}

			if (compiled)
			{
				if (rows == 0)
				{
					values = 0;
					xref = new T[1];
					xref[0] = default(T);
				}
				if (bitPacked)
				{
					compiledValuesbyten = new byten(noRows + 1,(uint)values);
					rows = noRows;
					compiledValuesbyten[noRows] = (byte)(values);
				}
				else
				{
					compiledValuesbyte = new byte[noRows + 1];
					rows = noRows;
					compiledValuesbyte[noRows] = (byte)(values);
				}
			}
			else
			{
				rows = noRows;
				byte firstVariable = initialArr_byte[0][0];
				// Resizing an uncompiled column to zero rows resets it to an empty dictionary with
				// a null first slot.
				if (rows == 0)
				{
					xrefDict = constructXrefDict<T>();
					values = 0;
					firstVariable = 0;
					initialArr_byte[0][0] = 0;
				}
				byte[] initialArrByte2 = initialArr_byte[0];
				if (rows > noBlocks << 14)
				{
					noBlocks = Math.Max((int)(1 + rows >> 12), 256);
					initialArr_byte = new byte[noBlocks][];
					initialArr_byte[0] = initialArrByte2;
				}

				if (firstVariable > 0)
				{
					int row = 0;
					for (int i = 1; i < rows; i++)
					{
						row = i & 16383;
						if (row == 0)
						{
							initialArr_byte[i >> 14] = new byte[16384];
							initialArrByte2 = initialArr_byte[i >> 14];
						}
						initialArrByte2[row] = firstVariable;
					}
				}
				else
				{
					for (int i = 1; i < (1 + (rows >> 14)); i++)
					{
						initialArr_byte[i] = new byte[16384];
					}
				}
			}
		}

		/// <summary>
		/// Rough cost of compiling: distinct values times a per-type weight, with a 2D column
		/// (values below 0) counted as 3,000,000,000 values. 1000 distinct strings weigh 100,000.
		/// </summary>
		public long getCompileWeight()
		{
			long size = values;
			if (values < 0)
			{
				size = 3000000000;
			}
			size = size * getDatatypeWeight();//long columns are twice as bad as double/)

			return size;
		}

		private int getDatatypeWeight()
		{
			switch (datatype)
			{
				case "System.Guid":
				case "System.String": return 100;
				case "System.Boolean": return 1;
				case "System.Byte": return 1;
				case "System.Byte[]": return 10;
				case "System.Int16": return 2;
				case "System.Int32": return 4;
				case "System.Int64": return 8;
				case "System.Float":
				case "System.Single": return 4;
				case "System.Double":
				case "System.DateTime": return 8;
				case "System.Decimal": return 16;
				case "System.Float[]": return 10;
				default: return 8;
			}
		}
		#endregion

		#region trailing edge clustering
		/// <summary>
		/// Buffers a compiled code for a row that compileAdditionalInts will append.
		/// </summary>
		public void addAdditional(int value)
		{
			if (additionalInts == null)
			{
				additionalInts = new List<int>();
			}
			additionalInts.Add(value);
		}

		/// <summary>
		/// Buffers a copy of an existing row's code; a null row keeps its code values.
		/// </summary>
		public void addAdditionalByRow(int rowNo)
		{
			if (additionalInts == null)
			{
				additionalInts = new List<int>();
			}
			additionalInts.Add(getSortIndexNullLast(rowNo));
		}
		/// <summary>
		/// Appends the buffered codes after the current rows of a compiled column, overwriting the
		/// old virtual row, and writes a new null virtual row. With 10 rows and 3 buffered codes
		/// the new rows are 10 to 12 and the virtual row is 13. The codes must already fit the
		/// current width and value count.
		/// </summary>
		public void compileAdditionalInts()
		{
			if (additionalInts == null)
			{
				return;
			}
			int totalRows = rows + additionalInts.Count;
			if (values < 255)
			{
				if (bitPacked)
				{
					byten oldCompiledValues = new byten(totalRows + 1,compiledValuesbyten.NoBits);
					oldCompiledValues.Copy(compiledValuesbyten);

					int loop1 = rows, loop2 = 0;
					while (loop1 < totalRows)
					{
						oldCompiledValues[loop1] = (byte)additionalInts[loop2];
						loop1++;
						loop2++;
					}
					oldCompiledValues[totalRows] = (byte)values; //fake row
					compiledValuesbyten = oldCompiledValues;
				}
				else
				{
					byte[] oldCompiledValues = new byte[totalRows + 1];
					Array.Copy(compiledValuesbyte,oldCompiledValues,rows);
					int loop1 = rows, loop2 = 0;
					while (loop1 < totalRows)
					{
						oldCompiledValues[loop1] = (byte)additionalInts[loop2];
						loop1++;
						loop2++;
					}
					oldCompiledValues[totalRows] = (byte)values; //fake row
					compiledValuesbyte = oldCompiledValues;
				}
			}
			else if (values < 65535)
			{
				if (bitPacked)
				{
					ushortn oldCompiledValues = new ushortn(totalRows + 1,compiledValuesushortn.NoBits);
					oldCompiledValues.Copy(compiledValuesushortn);
					int loop1 = rows, loop2 = 0;
					while (loop1 < totalRows)
					{
						oldCompiledValues[loop1] = (ushort)additionalInts[loop2];
						loop1++;
						loop2++;
					}
					oldCompiledValues[totalRows] = (ushort)values; //fake row
					compiledValuesushortn = oldCompiledValues;
				}
				else
				{
					ushort[] oldCompiledValues = new ushort[totalRows + 1];
					Array.Copy(compiledValuesushort,oldCompiledValues,rows);
					int loop1 = rows, loop2 = 0;
					while (loop1 < totalRows)
					{
						oldCompiledValues[loop1] = (ushort)additionalInts[loop2];
						loop1++;
						loop2++;
					}
					oldCompiledValues[totalRows] = (ushort)values; //fake row
					compiledValuesushort = oldCompiledValues;
				}
			}
			else
			{
				if (bitPacked)
				{
					intn oldCompiledValues = new intn(totalRows + 1,compiledValuesintn.NoBits);
					oldCompiledValues.Copy(compiledValuesintn);
					int loop1 = rows, loop2 = 0;
					while (loop1 < totalRows)
					{
						oldCompiledValues[loop1] = additionalInts[loop2];
						loop1++;
						loop2++;
					}
					oldCompiledValues[totalRows] = values; //fake row
					compiledValuesintn = oldCompiledValues;
				}
				else
				{
					int[] oldCompiledValues = new int[totalRows + 1];
					Array.Copy(compiledValuesint,oldCompiledValues,rows);
					int loop1 = rows, loop2 = 0;
					while (loop1 < totalRows)
					{
						oldCompiledValues[loop1] = additionalInts[loop2];
						loop1++;
						loop2++;
					}
					oldCompiledValues[totalRows] = values; //fake row
					compiledValuesint = oldCompiledValues;
				}
			}
			rows = totalRows;
			additionalInts = null;
		}
		#endregion trailing edge clustering

		/// <summary>
		/// Drops every array, dictionary, index and lookup so the column holds no data. Bit-packed
		/// containers are explicitly shredded only when this column is not a clone, because a clone
		/// shares them.
		/// </summary>
		public void shredColumn()
		{
			initialArr_byte = null;
			initialArr_ushort = null;
			initialArr_2D = null;
			initialArr_Null = null;
			if (xrefDict != null)
			{
				xrefDict.Clear();
				xrefDict = null;
			}

			compiledValuesbyte = null;
			compiledValuesushort = null;
			compiledValuesint = null;

			if (isClone == false)
			{
				if (compiledValuesbyten != null)
				{
					compiledValuesbyten.shred();
				}
				if (compiledValuesushortn != null)
				{
					compiledValuesushortn.shred();
				}
				if (compiledValuesintn != null)
				{
					compiledValuesintn.shred();
				}
			}
			compiledValuesbyten = null;
			compiledValuesushortn = null;
			compiledValuesintn = null;
			xref = null;

			xref_day = null;
			xref_month = null;
			xref_year = null;
			if (indexes != null)
			{
				indexes.Clear();
				indexes = null;
			}
			if (expLookup != null)
			{
				expLookup.Clear();
				expLookup = null;
			}
		}

		//normally collation is defined at the database level - this method is used to correct situations where the column is set as column level collation
		//but it was already sorted as database level.
		public bool resortStringColumns(string collation, out string errors)
		{
			// Re-sorts a compiled string column's xref under the named collation and rewrites
			// every row code to match; returns true only when a re-sort happened. An unknown
			// collation fills errors and returns false.
			errors = "";
			if (string.Compare(datatype, "System.String") == 0)
			{
				StringComparer comparer = Util.getStringComparer(collation);
				if (comparer == null)
				{
					errors = "Could not find collation " + collation;
					return false;
				}

				bool fixRequired = false;
				// Any adjacent pair out of order means a re-sort is needed; the placeholder slot
				// is not checked.
				for (int i = 0; i < values - 1; i++)
				{
					if (comparer.Compare(xref[i], xref[i + 1]) > 0)
					{
						fixRequired = true;
					}
				}
				if (fixRequired)
				{
					ConLogger.WriteLine("Column " + columnName + " needs resorting.");
				}

				if (fixRequired)
				{

					// xref2 starts as identity and is sorted alongside xref, so afterwards
					// xref2[new] is the old position, and xref3 inverts it to map old codes to new
					// ones. Only the first values slots are sorted, so the null code maps to
					// itself. Example: xref b, a gives xref2 1, 0, 2 and xref3 1, 0, 2, so old
					// code 0 (b) becomes 1.
					int[] xref2 = new int[values + 1];
					for (int i = 0; i < values + 1; i++)
					{
						xref2[i] = i;
					}

					// Sorting runs in parallel only with the database setting on, at least 4
					// processors and at least 250,000 values.
					if (!(InMemoryDatabase.parallelCompile) || Environment.ProcessorCount < 4 || values < 250000)
					{
						//Order - defines the sortorder
						Array.Sort(xref, xref2, 0, values, comparer);
					}
					else
					{
						PQuickSortKV.QuicksortParallel(xref, xref2, 0, values, comparer);
					}

					int[] xref3 = new int[values + 1];
					for (int i = 0; i < values + 1; i++)
					{
						xref3[xref2[i]] = i;
					}

					if (values < 255)
					{
						if (bitPacked)
						{
							for (int i = 0; i < rows; i++)
							{
								compiledValuesbyten[i] = (byte)xref3[compiledValuesbyten[i]];
							}
						}
						else
						{
							for (int i = 0; i < rows; i++)
							{
								compiledValuesbyte[i] = (byte)xref3[compiledValuesbyte[i]];
							}
						}
					}
					else if (values < 65535)
					{
						if (bitPacked)
						{
							for (int i = 0; i < rows; i++)
							{
								compiledValuesushortn[i] = (ushort)xref3[compiledValuesushortn[i]];
							}
						}
						else
						{
							for (int i = 0; i < rows; i++)
							{
								compiledValuesushort[i] = (ushort)xref3[compiledValuesushort[i]];
							}
						}
					}
					else
					{
						if (bitPacked)
						{
							for (int i = 0; i < rows; i++)
							{
								compiledValuesintn[i] = xref3[compiledValuesintn[i]];
							}
						}
						else
						{
							for (int i = 0; i < rows; i++)
							{
								compiledValuesint[i] = xref3[compiledValuesint[i]];
							}
						}
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Same re-sort using the type's default comparer from Comparers, without reporting a
		/// result.
		/// </summary>
		public void resortStringColumns()
		{
			if (string.Compare(datatype, "System.String") == 0)
			{
				
				IComparer<T> comparer = Comparers.getComparer<T>();

				bool fixRequired = false;
				for (int i = 0; i < values - 1; i++)
				{
					if (comparer.Compare(xref[i], xref[i + 1]) > 0)
					{
						fixRequired = true;
					}
				}
				if (fixRequired)
				{
					ConLogger.WriteLine("Column " + columnName + " needs resorting.");
				}

				if (fixRequired)
				{

					int[] xref2 = new int[values + 1];
					for (int i = 0; i < values + 1; i++)
					{
						xref2[i] = i;
					}
					if (!(InMemoryDatabase.parallelCompile) || Environment.ProcessorCount < 4 || values < 250000)
					{
						Array.Sort(xref, xref2, 0, values, Comparers.getComparer<T>());
					}
					else
					{
						PQuickSortKV.QuicksortParallel(xref, xref2, 0, values);
					}

					int[] xref3 = new int[values + 1];
					for (int i = 0; i < values + 1; i++)
					{
						xref3[xref2[i]] = i;
					}

					if (values < 255)
					{
						if (bitPacked)
						{
							for (int i = 0; i < rows; i++)
							{
								compiledValuesbyten[i] = (byte)xref3[compiledValuesbyten[i]];
							}
						}
						else
						{
							for (int i = 0; i < rows; i++)
							{
								compiledValuesbyte[i] = (byte)xref3[compiledValuesbyte[i]];
							}
						}
					}
					else if (values < 65535)
					{
						if (bitPacked)
						{
							for (int i = 0; i < rows; i++)
							{
								compiledValuesushortn[i] = (ushort)xref3[compiledValuesushortn[i]];
							}
						}
						else
						{
							for (int i = 0; i < rows; i++)
							{
								compiledValuesushort[i] = (ushort)xref3[compiledValuesushort[i]];
							}
						}
					}
					else
					{
						if (bitPacked)
						{
							for (int i = 0; i < rows; i++)
							{
								compiledValuesintn[i] = xref3[compiledValuesintn[i]];
							}
						}
						else
						{
							for (int i = 0; i < rows; i++)
							{
								compiledValuesint[i] = xref3[compiledValuesint[i]];
							}
						}
					}

				}
			}
		}

		public void setDefaultValue(Expression defaultExpression)
		{
			this.defaultExpression = defaultExpression;
		}
		public Expression getDefaultValue()
		{
			return defaultExpression;
		}

		/// <summary>
		/// Checks that no compiled code exceeds values, the null code, and logs and returns false
		/// at the first bad row. Uncompiled columns always pass.
		/// </summary>
		public bool validateRanges()
		{
			if (compiled)
			{
				if (values < 255)
				{ 
					if (bitPacked)
					{
						for (int i = 0; i < rows; i++)
						{
							if (compiledValuesbyten[i] > values)
							{
								ConLogger.WriteLine("Row " + i + " is out of bounds.");
								return false;
							}
						}
					}
					else
					{
						for (int i = 0; i < rows; i++)
						{
							if (compiledValuesbyte[i] > values)
							{
								ConLogger.WriteLine("Row " + i + " is out of bounds.");
								return false;
							}
						}

					}
				}
				else if (values < 65535)
				{
					if (bitPacked)
					{
						for (int i = 0; i < rows; i++)
						{
							if (compiledValuesushortn[i] > values)
							{
								ConLogger.WriteLine("Row " + i + " is out of bounds.");
								return false;
							}
						}
					}
					else
					{
						for (int i = 0; i < rows; i++)
						{
							if (compiledValuesushort[i] > values)
							{
								ConLogger.WriteLine("Row " + i + " is out of bounds.");
								return false;
							}
						}
					}
				}
				else
				{
					for (int i = 0; i < rows; i++)
					{
						if (bitPacked)
						{
							if (compiledValuesintn[i] > values)
							{
								ConLogger.WriteLine("Row " + i + " is out of bounds.");
								return false;
							}
						}
						else
						{
							if (compiledValuesint[i] > values)
							{
								ConLogger.WriteLine("Row " + i + " is out of bounds.");
								return false;
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// True when an int-width column has one distinct value per row and every code, virtual row
		/// included, equals its index, as in codes 0, 1, 2 and so on. Narrower widths always return
		/// false.
		/// </summary>
		public bool isAutoIncreasingIntArray()
		{
			if (values >= 65535)
			{

				if (rows == values)
				{
					if (bitPacked)
					{
						int xrefLength = compiledValuesintn.Length;
						for (int i = 0; i < xrefLength; i++)
						{
							if ((int)i != compiledValuesintn[i])
							{
								return false;
							}
						}
					}
					else
					{
						int xrefLength = compiledValuesint.Length;
						for (int i = 0; i < xrefLength; i++)
						{
							if ((int)i != compiledValuesint[i])
							{
								return false;
							}
						}
					}

					return true;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// For every distinct value in xref order, passes the helper that value's position in the
		/// helper's column, negative when absent.
		/// </summary>
		public void addXrefToClusteredIndex(ClusteredIndexHelper clusteredIndexHelper)
		{
			InMemoryColumnBase columnHelperColumn = clusteredIndexHelper.column;

			for (int index = 0; index < values; index++)
			{
				T xrefValue = xref[index];
				int index2 = columnHelperColumn.findIndex(xrefValue);
				clusteredIndexHelper.addIndex(index2);
			}
		}

		public void setXref(object xref)
		{
			this.xref = (T[])xref;
		}

		/// <summary>
		/// Bit 0 reports whether the column holds nulls; no other bits are set.
		/// </summary>
		public ulong getProperties()
		{
			return (ulong)(supportsNulls == 1 ? 1 : 0);
		}


		/// <summary>
		/// Highest UTF-16 code unit across all distinct values of a compiled string column; other
		/// types and uncompiled columns give 0.
		/// </summary>
		public char getMaxChar()
		{

			if (compiled)
			{
				if (typeof(T).ToString() == "System.String")
				{
					string[] strings = (string[])(object)xref;
					char charValue = (char)0;
					for (int i = 0; i < values; i++)
					{
						string item = strings[i];
						int length = item.Length;
						for (int j = 0; j < length; j++)
						{
							if (item[j] > charValue)
							{
								charValue = item[j];
							}
						}
					}
					return charValue;
				}
				else
				{
					return (char)0;
				}
			}
			return (char)0;
		}

		/// <summary>
		/// Only moves the time forward; an older time is ignored.
		/// </summary>
		public void setLastAccessedTime(DateTime lastAccessTime)
		{
			if (lastAccessTime > this.lastAccessTime)
			{
				this.lastAccessTime = lastAccessTime;
			}
		}

		public DateTime getLastAccessedTime()
		{
			return lastAccessTime;
		}

		public void setNullRowValue(object value)
		{
			if (value == null)
			{
				return;
			}

			T convertedValue = (T)value;

			int valueIndex = findIndex(convertedValue);
			if (valueIndex >= 0)
			{
				if (values < 255)
				{
					if (bitPacked)
					{
						compiledValuesbyten[rows] = (byte)valueIndex;
					}
					else
					{
						compiledValuesbyte[rows] = (byte)valueIndex;
					}
				}
				else if (values < 65535)
				{
					if (bitPacked)
					{
						compiledValuesushortn[rows] = (ushort)valueIndex;
					}
					else
					{
						compiledValuesushort[rows] = (ushort)valueIndex;
					}
				}
				else
				{
					if (bitPacked)
					{
						compiledValuesintn[rows] = (int)valueIndex;
					}
					else
					{
						compiledValuesint[rows] = (int)valueIndex;
					}
				}
			}
			else
			{
				decompileColumn();
				Add(convertedValue, false);
				compile();
			}
		}

		/// <summary>
		/// Releases xref and the compiled codes of a loaded compiled column that has a file offset
		/// once it has gone unaccessed for more than timeoutInMinutes. The loaded flag is cleared
		/// first, and the full memory barrier keeps that write ordered before the arrays are
		/// released.
		/// </summary>
		public void unloadInactiveColumns(DateTime currentTime, int timeoutInMinutes)
		{
			if (compiled && loaded &&  fileStart > 0)
			{
				double seconds = (currentTime - lastAccessTime).TotalSeconds;
				if (seconds > 60.0 * timeoutInMinutes)
				{
					setLoaded(false);
					System.Threading.Thread.MemoryBarrier();
					xref = null;
					compiledValuesbyte = null;
					compiledValuesint = null;
					compiledValuesushort = null;
					compiledValuesbyten = null;
					compiledValuesintn = null;
					compiledValuesushortn = null;
					if (InMemoryDatabase.DEBUG_LAZYLOAD)
					{
						ConLogger.WriteLine(DateTime.UtcNow + " Unload Column " + getTableName() + "." + getColumnName());
					}
				}
			}
		}

		/// <summary>
		/// Copies every index of this column into the caller's list.
		/// </summary>
		public void addOldIndxes(List<InMemoryIndex> oldIndexes)
		{
			if (indexes == null)
			{
				return;
			}
			foreach (InMemoryIndex index in indexes.Values)
			{
				oldIndexes.Add(index);
			}
		}


		public void addOldForeignKeys(List<ForeignKey> oldForeignKeys)
		{
			foreach (ForeignKey foreignKey in foreignKeys.Values)
			{
				oldForeignKeys.Add(foreignKey);
			}
		}

		public List<InMemoryIndex> getIndexes()
		{
			if (indexes == null)
			{
				return null;
			}
			return indexes.Values.ToList();
		}

		public List<ForeignKey> getForeignKeys()
		{
			return foreignKeys.Values.ToList(); // foreignKeys is never null
		}

		/// <summary>
		/// Requires strictly ascending values, so duplicates fail too; the first offending position
		/// is logged.
		/// </summary>
		public bool checkXrefAscending()
		{
			IComparer comparer = getComparer();
			for (int i = 1; i < values; i++)
			{
				if (comparer.Compare(xref[i - 1], xref[i]) >= 0)
				{
					ConLogger.WriteLine("Value " + (i - 1) + " is greater than value" + i);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// A column with no rows keeps only the null placeholder, which setXref turns into values
		/// 0.
		/// </summary>
		public void truncateExtraValuesForZeroRows()
		{
			if (rows == 0 && values > 0)
			{
				ConLogger.WriteLine("Info. Column " + columnName + " in table " + tableName + " value count fixed to 0.");
				xref = new T[1];
				xref[0] = (default(T));
				setXref(xref);
			}
		}

		/// <summary>
		/// Created lazily with double-checked locking on the indexes dictionary; names compare
		/// ignoring case.
		/// </summary>
		public ConcurrentDictionary<string,IndexTaskCreationResult> getIndexCreationTasks()
		{
			if (indexCreationTasks == null)
			{
				lock (indexes)
				{
					if (indexCreationTasks == null)
					{
						indexCreationTasks = new ConcurrentDictionary<string,IndexTaskCreationResult>(StringComparer.OrdinalIgnoreCase);
					}
				}
			}
			return indexCreationTasks;
		}

		/// <summary>
		/// Builds a hash set of the distinct values once, using the database comparer for strings.
		/// The set is filled in a local and stored in the field only when complete. An unset xref
		/// throws.
		/// </summary>
		public void setupExpLookup()
		{
			if (xref == null)
			{
				throw new Exception("Cannot call setupExpLookup when column is not columnized");
			}
			if (expLookup != null)
			{
				return; // don't make the call if we don't need to.
			}
			HashSet<T> localExpLookup = null;
			if (xref is string[])
			{
				localExpLookup = (HashSet<T>)(object)(new HashSet<string>(values,InMemoryDatabase.sComparer));
			}
			else
			{
				localExpLookup = new HashSet<T>(values);
			}

			for (int i = 0; i < values; i++)
			{
				localExpLookup.Add(xref[i]);
			}
			expLookup = localExpLookup;
		}

		public object getExpHashSet()
		{
			setupExpLookup();
			return expLookup;
		}
		/// <summary>
		/// Decodes rows startRow up to endRow, end excluded, into a new array; null rows give the
		/// placeholder value default(T).
		/// </summary>
		public object getValuesAsArray(int startRow, int endRow)
		{
			if (!compiled)
			{
				throw new Exception("Trying to getValues on a column that is not compiled.");
			}
			T[] targetValues = new T[endRow - startRow];

			if (values < 255)
			{
				if (bitPacked)
				{
					for (int i = startRow, j = 0; i < endRow; i++, j++)
					{
						targetValues[j] = xref[compiledValuesbyten[i]];
					}
				}
				else
				{
					for (int i = startRow, j = 0; i < endRow; i++, j++)
					{
						targetValues[j] = xref[compiledValuesbyte[i]];
					}
				}
			}
			else if (values < 65535)
			{
				if (bitPacked)
				{
					for (int i = startRow, j = 0; i < endRow; i++, j++)
					{
						targetValues[j] = xref[compiledValuesushortn[i]];
					}
				}
				else
				{
					for (int i = startRow, j = 0; i < endRow; i++, j++)
					{
						targetValues[j] = xref[compiledValuesushort[i]];
					}
				}
			}
			else
			{
				if (bitPacked)
				{
					for (int i = startRow, j = 0; i < endRow; i++, j++)
					{
						targetValues[j] = xref[compiledValuesintn[i]];
					}
				}
				else
				{
					for (int i = startRow, j = 0; i < endRow; i++, j++)
					{
						targetValues[j] = xref[compiledValuesint[i]];
					}
				}
			}
			return targetValues;
		}
	} // class InMemoryColumn
}
