/*
 * Builds and holds lookup structures that link each distinct value of a parent column to the child
 * rows that carry it, or, for one sorted column, to the row range each value occupies. The
 * two-column constructor merge-joins both columns' sorted distinct values into value_xref, which
 * maps a child value id to a parent value id. PostProcess then tags every child row with its
 * parent value id, sorts the tags, and lays them out either as a one-to-one array or as grouped
 * one-to-many ranges. The finished index registers itself with both columns, and per-phase timers
 * add into a static accumulator. Clone and the two cleanup methods let callers share an index or
 * detach it from a child table.
 */
using System;
using System.Threading.Tasks;

namespace irdb {

/// <summary>
/// An index takes the shape named by indexType. CLUSTERED fills otm_range_start and otm_range_end
/// per value id. ONE_TO_ONE fills oto_index. ONE_TO_MANY fills otm_ranges plus both range arrays.
/// ERROR leaves them unbuilt. Readers should check indexType before choosing which arrays to use.
/// </summary>
public class InMemoryIndex {
    
    public    InMemoryIndexType  indexType; 
    /// <summary>
    /// Indexed by child value id, it holds the matching parent value id, or -1 when the parent has
    /// no equal value. It has one more slot than the child value count, and every slot starts at -1
    /// before the merge.
    /// </summary>
    private   int[]              value_xref;  
    /// <summary>
    /// Parent value count. It sizes indexCounts, oto_index and the one-to-many range arrays. It
    /// stays -1 for instances built by the private or clustered constructors.
    /// </summary>
    private   int                index_length = -1;   
    /// <summary>
    /// For ONE_TO_ONE, this is indexed by parent value id and gives the single child row holding
    /// that value, or -1 when no child row does. It has index_length + 1 slots, and the final slot
    /// is set to -1.
    /// </summary>
    public    int[]              oto_index;
    /// <summary>
    /// For CLUSTERED, these are the first and last row (inclusive) of each value id's run. For
    /// ONE_TO_MANY, they are inclusive start and end positions into otm_ranges per parent value id,
    /// with -1 for values that have no child rows.
    /// </summary>
    public    int[]              otm_range_start;
    public    int[]              otm_range_end;
    /// <summary>
    /// For ONE_TO_MANY, this holds child row numbers grouped by parent value id in ascending id
    /// order, and ascending row order within a group. Its length is the child row count, so slots
    /// past the matched rows keep their default 0.
    /// </summary>
    public    int[]              otm_ranges;
    private   string             parentComboName;
    private   string             childComboName;
    /// <summary>
    /// Built in the two-column constructor from the unique names of both combo names joined with
    /// "_". The reset methods do not rebuild it.
    /// </summary>
    private   string             codeVarName;
    public    string             childTableName;
    public    string             childColumnName;
    /// <summary>
    /// Stays -1 until the two-column constructor or resetChildComboName sets it;
    /// parentTableVersionID follows the same rule.
    /// </summary>
    public    long               childTableVersionID = -1;
    public    string             parentTableName;
    public    string             parentColumnName;
    public    long               parentTableVersionID = -1;
    /// <summary>
    /// Set by PostProcess only when there is a single parent value and every child row, in row
    /// order, maps to it.
    /// </summary>
    public    bool               oneToManyTableScan   = false;
    /// <summary>
    /// Set when the parent column reports null support, or when some parent value id ends up with
    /// no child row.
    /// </summary>
    public    bool               containsUnmatchedChildren   = false;
  
    /// <summary>
    /// One timer per construction phase. The private constructor also creates them, so every clone
    /// and globalTimings gets its own fresh set.
    /// </summary>
    private Timer totalTimer            = new Timer("Index Total");
    private Timer setupTimer            = new Timer("   Index Setup");
    private Timer mergeTimer            = new Timer("   Index Merge");
    private Timer postProcessTimer      = new Timer("   Index Post Process");
    private Timer postProcessListSetup  = new Timer("      Index Post Process - List Setup");
    private Timer postProcessListAdd    = new Timer("      Index Post Process - List Add");
    private Timer postProcessSort       = new Timer("      Index Post Process - Sort");
    private Timer postProcessSimple     = new Timer("      Index Post Process - Simple");
    private Timer postProcessRanges     = new Timer("      Index Post Process - Ranges");
    /// <summary>
    /// Created through the private constructor and used only as a running total: each two-column
    /// build adds its phase times here through addTimings, and resetTimings clears them.
    /// </summary>
    public static InMemoryIndex  globalTimings = new InMemoryIndex();
    public static bool DISPLAY_INDEX_TIMINGS = false;
    /// <summary>
    /// Int32.MaxValue * 2 + 1 is 4294967295, the value with all 32 low bits set. ANDing an
    /// indexWork entry with it extracts the child row number packed into the low half.
    /// </summary>
    private const long RIGHT_INT_MAX = (long)Int32.MaxValue * 2 + 1;
  
    
    /// <summary>
    /// Row or value count below which PostProcess stays on one thread. The same limit is used for
    /// child rows and for parent value counts.
    /// </summary>
    public const int PARALLEL_CUTOFF = 250000;


    /// <summary>
    /// Leaves every array null and index_length at -1. Clone and globalTimings rely on this.
    /// </summary>
    private InMemoryIndex() {}


    /// <summary>
    /// Shallow copy. The arrays are shared by reference, so a change made through one index is
    /// visible through the other. Timers are not copied: the clone starts with its own zeroed
    /// timers from the field initializers. A null source gives null.
    /// </summary>
    public static InMemoryIndex Clone(InMemoryIndex source) {
        if (source == null) return null;
        return new InMemoryIndex {
            indexType = source.indexType,
            index_length = source.index_length,
            value_xref = source.value_xref, 
            oto_index = source.oto_index, 
            otm_range_start = source.otm_range_start, 
            otm_range_end = source.otm_range_end, 
            otm_ranges = source.otm_ranges, 
            codeVarName = source.codeVarName, 
            childTableName = source.childTableName, 
            childColumnName = source.childColumnName, 
            childTableVersionID = source.childTableVersionID, 
            oneToManyTableScan = source.oneToManyTableScan, 
            parentTableName = source.parentTableName, 
            parentColumnName = source.parentColumnName, 
            parentTableVersionID = source.parentTableVersionID,
            containsUnmatchedChildren = source.containsUnmatchedChildren, 
            childComboName = source.childComboName, 
            parentComboName = source.parentComboName};
    }
    
    /// <summary>
    /// Updates the name and version together, but leaves codeVarName as built at construction.
    /// resetChildComboName follows the same pattern.
    /// </summary>
    public void resetParentComboName(string comboName, long parentVersionID) {
        parentComboName = comboName;
        parentTableVersionID = parentVersionID;
    }
    
    public void resetChildComboName(string comboName, long childVersionID) {
        childComboName = comboName;
        childTableVersionID = childVersionID;
    }
    
    public string getChildComboName() {
        return childComboName;
    }

    public string getParentComboName() {
        return parentComboName;
    }
    
    public string getCodeVarName() {
        return codeVarName;
    }

    public InMemoryIndexType getIndexType() {
        return indexType;
    }

    

    /// <summary>
    /// Builds a CLUSTERED index over a column whose rows are ordered by value id. For each id, it
    /// records the first and last row of the id's run.
    /// </summary>
    public InMemoryIndex(InMemoryColumnBase column) {

        Timer endTimer = new Timer();
        if (!InMemoryDatabase.DisableTimers) {
            endTimer.start();
        }

        indexType = InMemoryIndexType.CLUSTERED;
        int rowCount   = column.getRowCount();
        int valueCount = column.getValueCount();
        // Sized by value count plus one so any value id up to valueCount can be written. Ids that
        // never appear keep start and end at 0.
        otm_range_start = new int[valueCount+1];
        otm_range_end   = new int[valueCount+1];
        // Chooses the element width of the compiled value-id array: byte below 255 distinct
        // values, ushort below 65535, and int otherwise. The bit-packed variants are read through
        // byten, ushortn and intn. All six branches run the same run-detection loop.
        if (valueCount < 255) {
            if (column.isBitPacked()) {
                byten array = column.getCompiledValuedArraybyten(); 
                int start = 0;
                // Seeds the run with row 0's id. For rows [0,0,1,1,1,3] with rowCount 6, the loop
                // closes id 0 at rows 0..1 when it sees 1 at row 2, and closes id 1 at rows 2..4
                // when it sees 3 at row 5. The tail step then records id 3 as rows 5..5.
                byte currentValue = array[0]; 
                byte newValue = 0;
                for (int i = 1; i < rowCount; i++) {
                    newValue = array[i];
                    // Only an increase ends a run. An equal id extends the current run, and a
                    // smaller id is absorbed into it, so ranges are correct only for ascending
                    // input.
                    if (newValue > currentValue) {
                        otm_range_start[currentValue] = start;
                        otm_range_end[currentValue] = i-1;
                        currentValue = newValue;
                        start = i;
                    }
                }
                // Closes the final run, which the loop never closes because no larger id follows
                // it.
                otm_range_start[currentValue] = start;
                otm_range_end[currentValue] = rowCount-1;
            } else {
                byte[] array = column.getCompiledValuedArraybyte(); 
                int start = 0;
                byte currentValue = array[0]; 
                byte newValue = 0;
                for (int i = 1; i < rowCount; i++) {
                    newValue = array[i];
                    if (newValue > currentValue) {
                        otm_range_start[currentValue] = start;
                        otm_range_end[currentValue] = i-1;
                        currentValue = newValue;
                        start = i;
                    }
                }
                otm_range_start[currentValue] = start;
                otm_range_end[currentValue] = rowCount-1;
            }
        } else if (valueCount < 65535) {
            if (column.isBitPacked()) {
                // Same run detection as the byte branch, with ushort ids for value counts from 255
                // up to 65534.
                ushortn array = column.getCompiledValuedArrayushortn();
                int start = 0;
                ushort currentValue = array[0]; 
                ushort newValue = 0;
                for (int i = 1; i < rowCount; i++) {
                    newValue = array[i];
                    if (newValue > currentValue) {
                        otm_range_start[currentValue] = start;
                        otm_range_end[currentValue] = i-1;
                        currentValue = newValue;
                        start = i;
                    }
                }
                otm_range_start[currentValue] = start;
                otm_range_end[currentValue] = rowCount-1;
            } else {
                ushort[] array = column.getCompiledValuedArrayushort();
                int start = 0;
                ushort currentValue = array[0]; 
                ushort newValue = 0;
                for (int i = 1; i < rowCount; i++) {
                    newValue = array[i];
                    if (newValue > currentValue) {
                        otm_range_start[currentValue] = start;
                        otm_range_end[currentValue] = i-1;
                        currentValue = newValue;
                        start = i;
                    }
                }
                otm_range_start[currentValue] = start;
                otm_range_end[currentValue] = rowCount-1;
            }
        } else {
            if (column.isBitPacked()) {
                // Same run detection again, with int ids for value counts of 65535 and more.
                intn array = column.getCompiledValuedArrayintn();
                int start = 0;
                int currentValue = array[0]; 
                int newValue = 0;
                for (int i = 1; i < rowCount; i++) {
                    newValue = array[i];
                    if (newValue > currentValue) {
                        otm_range_start[currentValue] = start;
                        otm_range_end[currentValue] = i-1;
                        currentValue = newValue;
                        start = i;
                    }
                }
                otm_range_start[currentValue] = start;
                otm_range_end[currentValue] = rowCount-1;
             } else {
                int[] array = column.getCompiledValuedArrayint();
                int start = 0;
                int currentValue = array[0]; 
                int newValue = 0;
                for (int i = 1; i < rowCount; i++) {
                    newValue = array[i];
                    if (newValue > currentValue) {
                        otm_range_start[currentValue] = start;
                        otm_range_end[currentValue] = i-1;
                        currentValue = newValue;
                        start = i;
                    }
                }
                otm_range_start[currentValue] = start;
                otm_range_end[currentValue] = rowCount-1;
            }
        }
        
        // A clustered index is built from a single column, so no value can be left without rows in
        // this sense.
        containsUnmatchedChildren = false;
        if (!InMemoryDatabase.DisableTimers) {
            endTimer.stop();
            InMemoryDatabase.clusteredIndexTimer.addElapsed(endTimer);
        }
    }
    
    
    /// <summary>
    /// Builds a parent/child index between two columns. A type-specific merge fills value_xref, and
    /// PostProcess then builds the row-level arrays and registers the index. Any type pair that no
    /// branch accepts, or a failed multi-column merge, leaves indexType as ERROR with no arrays and
    /// no registration.
    /// </summary>
    public InMemoryIndex(
            InMemoryColumnBase parentColumn, InMemoryColumnBase childColumn, 
            long parentVersionID, long childVersionID) {

        Timer endTimer = new Timer();
        if (!InMemoryDatabase.DisableTimers) {
            endTimer.start();
            totalTimer.start();
            setupTimer.start();
        }
        // One slot per child value id plus one spare. Parent positions written here stay below
        // index_length.
        value_xref = new int[childColumn.getValueCount() + 1];
        index_length     = parentColumn.getValueCount();
        string parentDataType = parentColumn.getDataType();
        string childDataType  = childColumn.getDataType();
        parentComboName = parentColumn.getComboName(parentVersionID);
        childComboName  = childColumn.getComboName(childVersionID);
        // Combines both columns' unique names, so the same parent/child/version combination always
        // yields the same identifier.
        codeVarName = 
            InMemoryDatabase.getUniqueName(parentComboName) + "_" +
            InMemoryDatabase.getUniqueName(childComboName);
        childTableName = childColumn.getTableName();
        childColumnName = childColumn.getColumnName();
        parentTableName = parentColumn.getTableName();
        parentColumnName = parentColumn.getColumnName();
        parentTableVersionID = parentVersionID;
        childTableVersionID = childVersionID;
        // The int result is compared with 1. Any other value leaves the flag for PostProcess to
        // decide.
        if (parentColumn.doesSupportsNulls() == 1) {
            containsUnmatchedChildren = true;
        }
        // Despite the names, both hold distinct value counts, because the merge walks the columns'
        // distinct value arrays rather than their rows.
        int parentRowCount = parentColumn.getValueCount();
        int childRowCount  = childColumn.getValueCount();
        // Every child value starts unmatched, so any value the merge skips reads as -1 in
        // PostProcess.
        for (int i=0; i<value_xref.Length; i++) {
            value_xref[i] = -1;
        }
        int index1 = 0;
        int index2 = 0;
        if (!InMemoryDatabase.DisableTimers) {
            setupTimer.stop();
            mergeTimer.start();
        }

        // Branches are tested in order: integer pairs first; then Int64 paired with Int64 or a
        // small integer; then string, Guid, decimal-compatible, "Join" multi-column,
        // float-compatible and double-compatible pairs. The first branch that accepts the pair
        // decides how both sides are widened before comparing.
        if (isIntegerType(parentDataType) && isIntegerType(childDataType)) {
            int[] parentArray = getIntXref(parentColumn); 
            int[] childArray  = getIntXref(childColumn);
            // A merge join over two ascending distinct-value arrays. On equality it records the
            // pair and advances both sides; otherwise it advances the smaller side. For parent
            // [10,20,30] and child [20,30,40], it sets value_xref[0]=1 and value_xref[1]=2, while
            // value_xref[2] stays -1.
            while (index1 < parentRowCount && index2 < childRowCount) {
                if (parentArray[index1] == childArray[index2]) {
                    value_xref[index2] = index1;
                    index1++; index2++;
                } else if (parentArray[index1] <= childArray[index2]) {
                    index1++;
                } else {
                    index2++;
                }
            }
            if (!InMemoryDatabase.DisableTimers) {
                mergeTimer.stop();
            }
            PostProcess(value_xref, parentColumn, childColumn, parentVersionID, childVersionID);
        } else if ((isLongType(parentDataType) && 
                     (isLongType(childDataType) || isIntegerType(childDataType))) ||
                   (isLongType(childDataType) && 
                     (isLongType(parentDataType) || isIntegerType(parentDataType)))) {
            // Both sides are widened to long, so an Int64 column can join an Int32, Int16, Byte or
            // Boolean column. Boolean becomes 0 or 1.
            long[] parentArray = getLongXref(parentColumn); 
            long[] childArray  = getLongXref(childColumn);
            while (index1 < parentRowCount && index2 < childRowCount) {
                if (parentArray[index1] == childArray[index2]) {
                    value_xref[index2] = index1;
                    index1++; index2++;
                } else if (parentArray[index1] <= childArray[index2]) {
                    index1++;
                } else {
                    index2++;
                }
            }
            if (!InMemoryDatabase.DisableTimers) {
                mergeTimer.stop();
            }
            PostProcess(value_xref, parentColumn, childColumn, parentVersionID, childVersionID);
        } else if (isStringType(parentDataType) && isStringType(childDataType)) {
            string[] parentArray = getStringXref(parentColumn); 
            string[] childArray  = getStringXref(childColumn);
            // The ordering used here must be the one both string xref arrays were sorted by, or
            // the merge skips real matches.
            System.StringComparison comparison = 
                InMemoryDatabase.sComparison;
            int comp = 0;
            while (index1 < parentRowCount && index2 <= childRowCount) {
                comp = String.Compare(parentArray[index1], childArray[index2], comparison);
                if (comp == 0) {
                    value_xref[index2] = index1;
                    index1++; index2++;
                } else if (comp < 0) {
                    index1++;
                } else {
                    index2++;
                }
            }
            if (!InMemoryDatabase.DisableTimers) {
                mergeTimer.stop();
            }
            PostProcess(value_xref, parentColumn, childColumn, parentVersionID, childVersionID);
        } else if (isGuidType(parentDataType) && isGuidType(childDataType)) {
            System.Guid[] parentArray = getGuidXref(parentColumn); 
            System.Guid[] childArray  = getGuidXref(childColumn);
            while (index1 < parentRowCount && index2 < childRowCount) {
                if (parentArray[index1] == childArray[index2]) {
                    value_xref[index2] = index1;
                    index1++; index2++;
                } else if (parentArray[index1].CompareTo(childArray[index2]) < 0) {
                    index1++;
                } else {
                    index2++;
                }
            }
            if (!InMemoryDatabase.DisableTimers) {
                mergeTimer.stop();
            }
            PostProcess(value_xref, parentColumn, childColumn, parentVersionID, childVersionID);
        } else if ((isDecimalType(parentDataType) && isDecimalCompatibleType(childDataType)) ||
                   (isDecimalType(childDataType) && isDecimalCompatibleType(parentDataType))) {
            // Either side may be Decimal while the other is Decimal or an integer type. Integers
            // convert to decimal exactly.
            decimal[] parentArray = getDecimalXref(parentColumn); 
            decimal[] childArray  = getDecimalXref(childColumn);
            while (index1 < parentRowCount && index2 < childRowCount) {
                if (parentArray[index1] == childArray[index2]) {
                    value_xref[index2] = index1;
                    index1++; index2++;
                } else if (parentArray[index1] <= childArray[index2]) {
                    index1++;
                } else {
                    index2++;
                }
            }
            if (!InMemoryDatabase.DisableTimers) {
                mergeTimer.stop();
            }
            PostProcess(value_xref, parentColumn, childColumn, parentVersionID, childVersionID);

        } else if (isMultiType(parentDataType) && isMultiType(childDataType)) {
            // Multi-column ("Join") types merge through the parent column's own routine, which
            // fills value_xref directly.
            bool success = parentColumn.generateIndexValueXref(childColumn, value_xref);
            if (!InMemoryDatabase.DisableTimers) {
                mergeTimer.stop();
            }
            // Returns before the final timers stop and before addTimings runs. PostProcess is
            // skipped, so the index is never registered with either column.
            if (!success) {
                indexType = InMemoryIndexType.ERROR;
                return;
            }
            PostProcess(value_xref, parentColumn, childColumn, parentVersionID, childVersionID);
        } else if ((isFloatType(parentDataType) && isFloatCompatibleType(childDataType)) ||
                   (isFloatType(childDataType) && isFloatCompatibleType(parentDataType))) {
            // Int32, Int64 and Decimal values are turned into float, whose 24-bit significand can
            // round large values, so two different source values may compare equal here.
            float[] parentArray = getFloatXref(parentColumn); 
            float[] childArray  = getFloatXref(childColumn); 
            while (index1 < parentRowCount && index2 <= childRowCount) {
                if (parentArray[index1] == childArray[index2]) {
                    value_xref[index2] = index1;
                    index1++; index2++;
                } else if (parentArray[index1] <= childArray[index2]) {
                    index1++;
                } else {
                    index2++;
                }
            }
            if (!InMemoryDatabase.DisableTimers) {
                mergeTimer.stop();
            }
            PostProcess(value_xref, parentColumn, childColumn, parentVersionID, childVersionID);

        } else if ((isDoubleType(parentDataType) && isDoubleCompatibleType(childDataType)) ||
                   (isDoubleType(childDataType) && isDoubleCompatibleType(parentDataType))) {
            // DateTime counts as a double type, so a DateTime column joins through its double xref
            // values. Those values can be compared against numeric columns too.
            double[] parentArray = getDoubleXref(parentColumn); 
            double[] childArray  = getDoubleXref(childColumn); 
            while (index1 < parentRowCount && index2 <= childRowCount) {
                if (parentArray[index1] == childArray[index2]) {
                    value_xref[index2] = index1;
                    index1++; index2++;
                } else if (parentArray[index1] <= childArray[index2]) {
                    index1++;
                } else {
                    index2++;
                }
            }
            if (!InMemoryDatabase.DisableTimers) {
                mergeTimer.stop();
            }
            PostProcess(value_xref, parentColumn, childColumn, parentVersionID, childVersionID);
        } else {
            // No array is built and PostProcess does not run, but the elapsed time is still
            // recorded below.
            indexType = InMemoryIndexType.ERROR;
        }
        if (!InMemoryDatabase.DisableTimers) {
            endTimer.stop();
            InMemoryDatabase.indexTimer.addElapsed(endTimer);
            totalTimer.stop();
        }
        // Per-index display is controlled by the static flag. addTimings runs regardless of that
        // flag, unless the multi-type merge failed and returned early.
        if (DISPLAY_INDEX_TIMINGS) {
            displayIndexTimings();
        }
        addTimings();
    }
    
    /// <summary>
    /// The type tests below compare the column's data type name with fixed names and need an exact
    /// match.
    /// </summary>
    private bool isStringType(string dataType) {
        if (dataType.CompareTo("System.String") == 0) {
            return true;
        }
        return false;
    }

    private bool isGuidType(string dataType) {
        if (dataType.CompareTo("System.Guid") == 0) {
            return true;
        }
        return false;
    }
    
    private bool isDecimalType(string dataType) {
        if (dataType.CompareTo("System.Decimal") == 0) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Integer and Boolean types count as decimal-compatible because getDecimalXref can widen them.
    /// Single and Double are not in the list, so those pairs fall through to the float or double
    /// branches.
    /// </summary>
    private bool isDecimalCompatibleType(string dataType) {
        if (dataType.CompareTo("System.Decimal") == 0 ||
            dataType.CompareTo("System.Int16") == 0 ||
            dataType.CompareTo("System.Int32") == 0 ||
            dataType.CompareTo("System.Int64") == 0 ||
            dataType.CompareTo("System.Byte") == 0 ||
            dataType.CompareTo("System.Boolean") == 0) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// "System.Float" is accepted next to "System.Single". Both are read as
    /// InMemoryColumn&lt;float&gt;.
    /// </summary>
    private bool isFloatType(string dataType) {
        if (dataType.CompareTo("System.Single") == 0 ||
            dataType.CompareTo("System.Float") == 0) {
            return true;
        }
        return false;
    }

    private bool isFloatCompatibleType(string dataType) {
        if (dataType.CompareTo("System.Single") == 0 ||
            dataType.CompareTo("System.Float") == 0 ||
            dataType.CompareTo("System.Decimal") == 0 ||
            dataType.CompareTo("System.Int16") == 0 ||
            dataType.CompareTo("System.Int32") == 0 ||
            dataType.CompareTo("System.Int64") == 0 ||
            dataType.CompareTo("System.Byte") == 0 ||
            dataType.CompareTo("System.Boolean") == 0) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// DateTime is grouped with Double here, so every double-compatible test also admits DateTime.
    /// </summary>
    private bool isDoubleType(string dataType) {
        if (dataType.CompareTo("System.DateTime") == 0 ||
            dataType.CompareTo("System.Double") == 0) {
            return true;
        }
        return false;
    }

    private bool isDoubleCompatibleType(string dataType) {
        if (isDoubleType(dataType) ||
            dataType.CompareTo("System.Decimal") == 0 ||
            dataType.CompareTo("System.Int16") == 0 ||
            dataType.CompareTo("System.Int32") == 0 ||
            dataType.CompareTo("System.Int64") == 0 ||
            dataType.CompareTo("System.Byte") == 0 ||
            dataType.CompareTo("System.Single") == 0 ||
            dataType.CompareTo("System.Float") == 0 ||
            dataType.CompareTo("System.Boolean") == 0) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Any data type name containing "Join" counts as multi-column, wherever the word appears in
    /// the name.
    /// </summary>
    private bool isMultiType(string dataType) {
        if (dataType.IndexOf("Join") >= 0) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Int64 is left out on purpose for the branch order: Int64 pairs reach the long branch instead
    /// of being narrowed to int.
    /// </summary>
    private bool isIntegerType(string dataType) {
        if (dataType.CompareTo("System.Int32") == 0 ||
            dataType.CompareTo("System.Int16") == 0 ||
            dataType.CompareTo("System.Byte") == 0 ||
            dataType.CompareTo("System.Boolean") == 0) {
            return true;
        } 
        return false;
    }

    private bool isLongType(string dataType) {
        if (dataType.CompareTo("System.Int64") == 0) {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Returns the Int32 xref array itself. The other types are widened into new int arrays, with
    /// Boolean mapped to 1 or 0. Unlisted types give null; the constructor calls this only after
    /// isIntegerType admits exactly these four names.
    /// </summary>
    private int[] getIntXref(InMemoryColumnBase column) {
        int[] result;
        string dataType = column.getDataType();
        switch (dataType) {
            case "System.Int32":   result = ((InMemoryColumn<int>)column).xref;
                                   break;
            case "System.Int16":   short[] shortArray = ((InMemoryColumn<short>)column).xref;
                                   result = new int[shortArray.Length];
                                   for (int i=0; i<shortArray.Length; i++) {
                                       result[i] = shortArray[i];
                                   }
                                   break;
            case "System.Byte":    byte[]  byteArray  = ((InMemoryColumn<byte>)column).xref;
                                   result = new int[byteArray.Length];
                                   for (int i=0; i<byteArray.Length; i++) {
                                       result[i] = byteArray[i];
                                   }
                                   break;
            case "System.Boolean": bool[]  boolArray  = ((InMemoryColumn<bool>)column).xref;
                                   result = new int[boolArray.Length];
                                   for (int i=0; i<boolArray.Length; i++) {
                                       result[i] = (boolArray[i] == true) ? 1 : 0;
                                   }
                                   break;
            default:               result = null;
                                   break;
        }
        return result;
    }


    /// <summary>
    /// Same pattern as getIntXref, widened to long. Only Int64 returns the column's own array; the
    /// other cases copy.
    /// </summary>
    private long[] getLongXref(InMemoryColumnBase column) {
        long[] result;
        string dataType = column.getDataType();
        switch (dataType) {
            case "System.Int64":   result = ((InMemoryColumn<long>)column).xref;
                                   break;
            case "System.Int32":   int[] intArray = ((InMemoryColumn<int>)column).xref;
                                   result = new long[intArray.Length];
                                   for (int i=0; i<intArray.Length; i++) {
                                       result[i] = intArray[i];
                                   }
                                   break;
            case "System.Int16":   short[] shortArray = ((InMemoryColumn<short>)column).xref;
                                   result = new long[shortArray.Length];
                                   for (int i=0; i<shortArray.Length; i++) {
                                       result[i] = shortArray[i];
                                   }
                                   break;
            case "System.Byte":    byte[]  byteArray  = ((InMemoryColumn<byte>)column).xref;
                                   result = new long[byteArray.Length];
                                   for (int i=0; i<byteArray.Length; i++) {
                                       result[i] = byteArray[i];
                                   }
                                   break;
            case "System.Boolean": bool[]  boolArray  = ((InMemoryColumn<bool>)column).xref;
                                   result = new long[boolArray.Length];
                                   for (int i=0; i<boolArray.Length; i++) {
                                       result[i] = (boolArray[i] == true) ? 1 : 0;
                                   }
                                   break;
            default:               result = null;
                                   break;
        }
        return result;
    }


    /// <summary>
    /// The cast throws InvalidCastException if the column is not an InMemoryColumn&lt;string&gt;.
    /// getGuidXref relies on the same cast for Guid.
    /// </summary>
    public string[] getStringXref(InMemoryColumnBase column) {
        return ((InMemoryColumn<string>)column).xref;
    }
    
    public System.Guid[] getGuidXref(InMemoryColumnBase column) {
        return ((InMemoryColumn<System.Guid>)column).xref;
    }

    /// <summary>
    /// Decimal returns the column's array. Integer and Boolean types are copied into a new decimal
    /// array, and unlisted types give null.
    /// </summary>
    public decimal[] getDecimalXref(InMemoryColumnBase column) {
        decimal[] result;
        string dataType = column.getDataType();
        switch (dataType) {
            case "System.Decimal":  result = ((InMemoryColumn<decimal>)column).xref;
                                    break;
            case "System.Int64":    long[] longArray = ((InMemoryColumn<long>)column).xref;
                                    result = new decimal[longArray.Length];
                                    for (int i=0; i<longArray.Length; i++) {
                                        result[i] = longArray[i];
                                    }
                                    break;
            case "System.Int32":    int[] intArray = ((InMemoryColumn<int>)column).xref;
                                    result = new decimal[intArray.Length];
                                    for (int i=0; i<intArray.Length; i++) {
                                        result[i] = intArray[i];
                                    }
                                    break;
            case "System.Int16":    short[] shortArray = ((InMemoryColumn<short>)column).xref;
                                    result = new decimal[shortArray.Length];
                                    for (int i=0; i<shortArray.Length; i++) {
                                        result[i] = shortArray[i];
                                    }
                                    break;
            case "System.Byte":     byte[]  byteArray  = ((InMemoryColumn<byte>)column).xref;
                                    result = new decimal[byteArray.Length];
                                    for (int i=0; i<byteArray.Length; i++) {
                                        result[i] = byteArray[i];
                                    }
                                    break;
            case "System.Boolean":  bool[]  boolArray  = ((InMemoryColumn<bool>)column).xref;
                                    result = new decimal[boolArray.Length];
                                    for (int i=0; i<boolArray.Length; i++) {
                                        result[i] = (boolArray[i] == true) ? 1 : 0;
                                    }
                                    break;
            default:                result = null;
                                    break;
        }
        return result;
    }

    /// <summary>
    /// Single and Float both read the column as InMemoryColumn&lt;float&gt;. Decimal is narrowed
    /// with an explicit cast, while integers convert implicitly and may round.
    /// </summary>
    public float[] getFloatXref(InMemoryColumnBase column) {
        float[] result;
        string dataType = column.getDataType();
        switch (dataType) {
            case "System.Single":   result = ((InMemoryColumn<float>)column).xref;
                                    break;
            case "System.Float":    result = ((InMemoryColumn<float>)column).xref;
                                    break;
            case "System.Decimal":  decimal[] decimalArray  = ((InMemoryColumn<decimal>)column).xref;
                                    result = new float[decimalArray.Length];
                                    for (int i=0; i<decimalArray.Length; i++) {
                                        result[i] = (float)decimalArray[i];
                                    }
                                    break;
            case "System.Int64":    long[] longArray = ((InMemoryColumn<long>)column).xref;
                                    result = new float[longArray.Length];
                                    for (int i=0; i<longArray.Length; i++) {
                                        result[i] = longArray[i];
                                    }
                                    break;
            case "System.Int32":    int[] intArray = ((InMemoryColumn<int>)column).xref;
                                    result = new float[intArray.Length];
                                    for (int i=0; i<intArray.Length; i++) {
                                        result[i] = intArray[i];
                                    }
                                    break;
            case "System.Int16":    short[] shortArray = ((InMemoryColumn<short>)column).xref;
                                    result = new float[shortArray.Length];
                                    for (int i=0; i<shortArray.Length; i++) {
                                        result[i] = shortArray[i];
                                    }
                                    break;
            case "System.Byte":     byte[]  byteArray  = ((InMemoryColumn<byte>)column).xref;
                                    result = new float[byteArray.Length];
                                    for (int i=0; i<byteArray.Length; i++) {
                                        result[i] = byteArray[i];
                                    }
                                    break;
            case "System.Boolean":  bool[]  boolArray  = ((InMemoryColumn<bool>)column).xref;
                                    result = new float[boolArray.Length];
                                    for (int i=0; i<boolArray.Length; i++) {
                                        result[i] = (boolArray[i] == true) ? 1 : 0;
                                    }
                                    break;
            default:                result = null;
                                    break;
        }
        return result;
    }


    /// <summary>
    /// DateTime columns are read as InMemoryColumn&lt;double&gt;, so their xref must already be
    /// stored as double or the cast throws. The other numeric types are widened into a new double
    /// array.
    /// </summary>
    public double[] getDoubleXref(InMemoryColumnBase column) {
        double[] result;
        string dataType = column.getDataType();
        switch (dataType) {
            case "System.DateTime": result = ((InMemoryColumn<double>)column).xref;
                                    break;
            case "System.Double":   result = ((InMemoryColumn<double>)column).xref;
                                    break;
            case "System.Decimal":  decimal[] decimalArray  = ((InMemoryColumn<decimal>)column).xref;
                                    result = new double[decimalArray.Length];
                                    for (int i=0; i<decimalArray.Length; i++) {
                                        result[i] = (double)decimalArray[i];
                                    }
                                    break;
            case "System.Single":   float[] singleArray  = ((InMemoryColumn<float>)column).xref;
                                    result = new double[singleArray.Length];
                                    for (int i=0; i<singleArray.Length; i++) {
                                        result[i] = singleArray[i];
                                    }
                                    break;
            case "System.Float":    float[] floatArray  = ((InMemoryColumn<float>)column).xref;
                                    result = new double[floatArray.Length];
                                    for (int i=0; i<floatArray.Length; i++) {
                                        result[i] = floatArray[i];
                                    }
                                    break;
            case "System.Int64":    long[] longArray = ((InMemoryColumn<long>)column).xref;
                                    result = new double[longArray.Length];
                                    for (int i=0; i<longArray.Length; i++) {
                                        result[i] = longArray[i];
                                    }
                                    break;
            case "System.Int32":    int[] intArray = ((InMemoryColumn<int>)column).xref;
                                    result = new double[intArray.Length];
                                    for (int i=0; i<intArray.Length; i++) {
                                        result[i] = intArray[i];
                                    }
                                    break;
            case "System.Int16":    short[] shortArray = ((InMemoryColumn<short>)column).xref;
                                    result = new double[shortArray.Length];
                                    for (int i=0; i<shortArray.Length; i++) {
                                        result[i] = shortArray[i];
                                    }
                                    break;
            case "System.Byte":     byte[]  byteArray  = ((InMemoryColumn<byte>)column).xref;
                                    result = new double[byteArray.Length];
                                    for (int i=0; i<byteArray.Length; i++) {
                                        result[i] = byteArray[i];
                                    }
                                    break;
            case "System.Boolean":  bool[]  boolArray  = ((InMemoryColumn<bool>)column).xref;
                                    result = new double[boolArray.Length];
                                    for (int i=0; i<boolArray.Length; i++) {
                                        result[i] = (boolArray[i] == true) ? 1 : 0;
                                    }
                                    break;
            default:                result = null;
                                    break;
        }
        return result;
    }

    /// <summary>
    /// Returns the multi-column xref untyped. The constructor's Join branch does not call this; it
    /// uses generateIndexValueXref instead.
    /// </summary>
    public object getMultiXref(InMemoryColumnBase column) {
        return column.getXref();
    }


    /// <summary>
    /// Turns the value-level match in value_xref into row-level arrays in four steps. First, it
    /// tags each child row as (parent value id &lt;&lt; 32) + row, or endValue when unmatched,
    /// while counting rows per parent id. Second, it sorts the tags. Third, it picks one-to-one or
    /// one-to-many from the counts. Fourth, it writes the chosen arrays and registers the index
    /// with both columns.
    /// </summary>
    private void PostProcess(
        int[] value_xref, InMemoryColumnBase parentColumn, InMemoryColumnBase childColumn, 
        long parentVersionID, long childVersionID) {
        if (!InMemoryDatabase.DisableTimers) {
            postProcessTimer.start();
            postProcessListSetup.start();
        }
        int child_unique_values = childColumn.getValueCount();
        int childRowCount = childColumn.getRowCount();
        int parentRowCount = parentColumn.getRowCount();
        // Number of child rows per parent value id. A count above 1 anywhere makes the index
        // one-to-many, and a count of 0 marks that parent value as unmatched.
        int[] indexCounts = new int[index_length];
        // One extra slot beyond the child rows holds a long.MaxValue sentinel that the one-to-many
        // walk stops on.
        long[] indexWork  = new long[childRowCount+1];
        int matchedValues = 0;
        // The high half of endValue exceeds any parent value id below max(childRowCount,
        // parentRowCount) + 3, so unmatched rows sort after all matched ones. For 5 child rows and
        // 3 parent rows, it is (1+5+2) << 32, with a high half of 8.
        long endValue = (1+(long)Math.Max(childRowCount, parentRowCount)+2) << 32;
        if (!InMemoryDatabase.DisableTimers) {
            postProcessListSetup.stop();
            postProcessListAdd.start();
        }

        // One work partition per processor, capped by maxCpus when that is positive. Fewer than
        // four partitions falls back to the serial loop.
        int buckets = Environment.ProcessorCount;
        if (InMemoryDatabase.maxCpus > 0 && InMemoryDatabase.maxCpus < buckets) {
            buckets = InMemoryDatabase.maxCpus;
        }

        // Child value ids are read at the width the child column was compiled to, using the same
        // byte/ushort/int thresholds as the clustered constructor.
        if (child_unique_values < 255) {
            bool useBitPack = childColumn.isBitPacked();
            byte[] child_values = childColumn.getCompiledValuedArraybyte();
            byten child_valuesn = childColumn.getCompiledValuedArraybyten();
            if (buckets < 4 || childRowCount < PARALLEL_CUTOFF) {
                byte dbValueID = 0;
                int aliasValueID = 0;
                for (int loop=0; loop<childRowCount; loop++) {
                    // Reads the row's value id and maps it to a parent value id. A negative result
                    // means the child value had no equal parent value.
                    dbValueID  = useBitPack ? child_valuesn[loop] : child_values[loop];
                    aliasValueID = value_xref[dbValueID];
                    if (aliasValueID >= 0) {
                        indexCounts[aliasValueID]++; 
                        // Packs the parent id in the high 32 bits and the row in the low 32, so
                        // sorting orders by parent id and then by row. Parent id 2 at row 7 gives
                        // (2 << 32) + 7 = 8589934599.
                        indexWork[loop] = ((long)aliasValueID << 32) + loop;
                        matchedValues++;
                    } else {
                        indexWork[loop] = endValue;
                    }
                }
            } else {
                int[] matched_totals = new int[buckets];
                // Each partition k covers rows childRowCount*k/buckets up to
                // childRowCount*(k+1)/buckets. k is a long, so the product cannot overflow int.
                // With 1,000,000 rows and 8 partitions, k=3 covers 375000..499999, and the last
                // partition ends exactly at childRowCount.
                Parallel.For(0L, buckets, new ParallelOptions {
                    MaxDegreeOfParallelism = buckets}, 
                    k => {
                        int start_loop = (int)(childRowCount * k / buckets);
                        byte dbValueID;
                        int  aliasValueID;
                        int end_loop = (int)(childRowCount * (k+1) / buckets);
                        if (k == buckets) {
                            end_loop = childRowCount;
                        }
                        int matched = 0;
                        for (int loop=start_loop; loop<end_loop; loop++) {
                            dbValueID  = useBitPack ? child_valuesn[loop] : child_values[loop];
                            aliasValueID = value_xref[dbValueID];
                            if (aliasValueID >= 0) {
                                 // Several partitions can hit the same parent id, so the count is
                                 // incremented atomically. indexWork writes go to each partition's
                                 // own rows and need no locking.
                                 System.Threading.Interlocked.Increment(ref indexCounts[aliasValueID]);
                                 indexWork[loop] = ((long)aliasValueID << 32) + loop;
                                 matched++;
                            } else {
                                indexWork[loop] = endValue; 
                            }
                        }
                        // Each partition keeps its own match count in its own slot; the counts are
                        // summed after Parallel.For returns, so matchedValues is never shared
                        // between threads.
                        matched_totals[k] = matched;
                    });
                for (int k=0; k<buckets; k++) {
                    matchedValues += matched_totals[k];
                }
            }
        } else if (child_unique_values < 65535) {
            // Same tagging as the byte branch, with ushort value ids for child value counts from
            // 255 to 65534.
            bool useBitPack = childColumn.isBitPacked();
            ushort[]  child_values  = childColumn.getCompiledValuedArrayushort();
            ushortn child_valuesn = childColumn.getCompiledValuedArrayushortn();
            if (buckets < 4 || childRowCount < PARALLEL_CUTOFF) {
                ushort dbValueID = 0;
                int aliasValueID = 0;
                for (int loop=0; loop<childRowCount; loop++) {
                    dbValueID  = useBitPack ? child_valuesn[loop] : child_values[loop];
                    aliasValueID = value_xref[dbValueID];
                    if (aliasValueID >= 0) {
                        indexCounts[aliasValueID]++; 
                        indexWork[loop] = ((long)aliasValueID << 32) + loop;
                        matchedValues++;
                    } else {
                        indexWork[loop] = endValue;
                    }
                }
            } else {
                int[] matched_totals = new int[buckets];
                Parallel.For(0L, buckets, ParallelHelper.getParallelOptions(), 
                    k => {
                        int start_loop = (int)(childRowCount * k / buckets);
                        ushort dbValueID;
                        int  aliasValueID;
                        int end_loop = (int)(childRowCount * (k+1) / buckets);
                        if (k == buckets) {
                            end_loop = childRowCount;
                        }
                        int matched = 0;
                        for (int loop=start_loop; loop<end_loop; loop++) {
                            dbValueID  = useBitPack ? child_valuesn[loop] : child_values[loop];
                            aliasValueID = value_xref[dbValueID];
                            if (aliasValueID >= 0) {
                                 System.Threading.Interlocked.Increment(ref indexCounts[aliasValueID]);
                                 indexWork[loop] = ((long)aliasValueID << 32) + loop;
                                 matched++;
                            } else {
                                indexWork[loop] = endValue; 
                            }
                        }
                        matched_totals[k] = matched;
                    });
                for (int k=0; k<buckets; k++) {
                    matchedValues += matched_totals[k];
                }
            }
        } else {
            // Same tagging again, with int value ids for child value counts of 65535 and above.
            bool useBitPack = childColumn.isBitPacked();
            int[] child_values = childColumn.getCompiledValuedArrayint();
            intn child_valuesn = childColumn.getCompiledValuedArrayintn();
            if (buckets < 4 || childRowCount < PARALLEL_CUTOFF) {
                int dbValueID = 0;
                int aliasValueID = 0;
                for (int loop=0; loop<childRowCount; loop++) {
                    dbValueID  = useBitPack ? child_valuesn[loop] : child_values[loop];
                    aliasValueID = value_xref[dbValueID];
                    if (aliasValueID >= 0) {
                        indexCounts[aliasValueID]++; 
                        indexWork[loop] = ((long)aliasValueID << 32) + loop;
                        matchedValues++;
                    } else {
                        indexWork[loop] = endValue;
                    }
                }
            } else {
                int[] matched_totals = new int[buckets];
                Parallel.For(0L, buckets, ParallelHelper.getParallelOptions(), 
                    k => {
                        int start_loop = (int)(childRowCount * k / buckets);
                        int dbValueID;
                        int  aliasValueID;
                        int end_loop = (int)(childRowCount * (k+1) / buckets);
                        if (k == buckets) {
                            end_loop = childRowCount;
                        }
                        int matched = 0;
                        for (int loop=start_loop; loop<end_loop; loop++) {
                            dbValueID  = useBitPack ? child_valuesn[loop] : child_values[loop];
                            aliasValueID = value_xref[dbValueID];
                            if (aliasValueID >= 0) {
                                 System.Threading.Interlocked.Increment(ref indexCounts[aliasValueID]);
                                 indexWork[loop] = ((long)aliasValueID << 32) + loop;
                                 matched++;
                            } else {
                                indexWork[loop] = endValue; 
                            }
                        }
                        matched_totals[k] = matched;
                    });
                for (int k=0; k<buckets; k++) {
                    matchedValues += matched_totals[k];
                }
            }
        }
        if (!InMemoryDatabase.DisableTimers) {
            postProcessListAdd.stop();
            postProcessSort.start();
        }
        // The sentinel sits outside the sorted range, so it stays last and ends the one-to-many
        // walk even when every child row matched.
        indexWork[childRowCount] = long.MaxValue;
        if (buckets < 4 || childRowCount < PARALLEL_CUTOFF) {
            // Sorting packed longs groups rows by parent id, with rows ascending inside each
            // group. The first matchedValues entries are exactly the matched rows.
            Array.Sort(indexWork, 0, childRowCount);
        } else {
            irdb.sort.PQuickSort.QuicksortParallel(
                indexWork, 0, childRowCount);
        }
        if (!InMemoryDatabase.DisableTimers) {
            postProcessSort.stop();
            postProcessSimple.start();
        }
        // The index is one-to-one only if no parent value id has more than one child row. Parent
        // ids with zero rows do not prevent it.
        bool one_to_one = true;
        for (int k=0; k < index_length; k++) {
            if (indexCounts[k] > 1) {
                one_to_one = false;
                break;
            }
        }
        if (!InMemoryDatabase.DisableTimers) {
            postProcessSimple.stop();
            postProcessRanges.start();
        }
        if (one_to_one) {
            indexType = InMemoryIndexType.ONE_TO_ONE;
            oto_index = new int[index_length + 1];
            // The serial path walks parent ids in order and takes the next sorted entry for each
            // id whose count is 1. With counts [1,0,1] and sorted tags (0,r4),(2,r1), it gives
            // oto_index = [4,-1,1].
            if (index_length < PARALLEL_CUTOFF) {
                int writeLoop = 0;
                long indexWorkValue = 0;
                for (int k=0; k<index_length; k++) {
                    if (indexCounts[k] == 0) {
                        oto_index[k] = -1;
                        containsUnmatchedChildren = true;
                    } else {
                        indexWorkValue = indexWork[writeLoop];
                        writeLoop++;
                        // The mask keeps only the low half, which is the child row number.
                        oto_index[k] = (int)(indexWorkValue & RIGHT_INT_MAX);
                    }
                }
            } else {
                // First pass: every slot becomes -1, so parent ids without a matched row stay
                // marked. The scatter pass must run after this one, which Parallel.For returning
                // guarantees.
                Parallel.For(0L, buckets,
                    ParallelHelper.getParallelOptions(), 
                    k => {
                        int start_loop = (int)(index_length * k / buckets);
                        int end_loop = (int)(index_length * (k+1) / buckets);
                        if (k == buckets) {
                            end_loop = index_length;
                        }
                        for (int loop=start_loop; loop<end_loop; loop++) {
                            oto_index[loop] = -1;
                        }
                        });
                // Second pass: the first matchedValues sorted entries are split across partitions,
                // and each writes its row to the slot for its own parent id. Parent ids are unique
                // here, so writes never collide.
                Parallel.For(0L, buckets,
                    ParallelHelper.getParallelOptions(), 

                    k => {
                        int start_loop = (int)(matchedValues * k / buckets);
                        int end_loop = (int)(matchedValues * (k+1) / buckets);
                        if (k == buckets) {
                            end_loop = matchedValues;
                        }
                        long indexWorkValue = 0;
                        for (int loop=start_loop; loop<end_loop; loop++) {
                            indexWorkValue = indexWork[loop];
                            // >>> shifts without sign extension, giving the parent id from the
                            // high half.
                            oto_index[(int)(indexWorkValue >>> 32)] = (int)(indexWorkValue & RIGHT_INT_MAX);
                        }
                        });
                // The scan stops at the first -1 because a single unmatched parent id is enough to
                // set the flag.
                for (int k=0; k<index_length; k++) {
                    if (oto_index[k] == -1) {
                        containsUnmatchedChildren = true;
                        break;
                    }
                }
            }
            // Extra trailing slot kept at -1; the one-to-many branch does the same for its range
            // arrays.
            oto_index[index_length] = -1;
        } else {
            indexType = InMemoryIndexType.ONE_TO_MANY;
            otm_range_end   = new int[index_length+1];
            otm_range_start = new int[index_length+1];
            // Sized by child row count, so every matched row gets a slot. With counts [2,0,1] and
            // sorted tags (0,r5),(0,r7),(2,r1), it becomes [5,7,1,...], with starts [0,-1,2] and
            // ends [1,-1,2].
            otm_ranges      = new int[childColumn.getRowCount()];
            int writeLoop = 0;
            long indexWorkValue = 0;
            for (int k=0; k<index_length; k++) {
                if (indexCounts[k] == 0) {
                    otm_range_start[k] = -1;
                    otm_range_end[k] = -1;
                    containsUnmatchedChildren = true;
                } else {
                    otm_range_start[k] = writeLoop;
                    indexWorkValue = indexWork[writeLoop];
                    // Copies rows while the tag's parent id equals k. The loop ends at the next
                    // group, at an unmatched endValue tag, or at the long.MaxValue sentinel, whose
                    // high half never equals a parent id below index_length.
                    while ((indexWorkValue>>>32) == k) {
                        otm_ranges[writeLoop] = (int)(indexWorkValue & RIGHT_INT_MAX);
                        writeLoop++;
                        indexWorkValue = indexWork[writeLoop];
                    }
                    otm_range_end[k] = writeLoop - 1;
                }
            }
            otm_range_start[index_length] = -1;
            otm_range_end[index_length]   = -1;
            // With one parent value, the local flag records whether any otm_ranges slot differs
            // from its position. The field is set only when none does, meaning every child row, in
            // order, belongs to that value. Unmatched rows leave 0 in later slots, which also
            // clears the field.
            if (index_length == 1) {
                bool oneToManyTableScan = false;
                for (int i=0; i<otm_ranges.Length; i++) {
                    if (otm_ranges[i] != i) {
                        oneToManyTableScan = true;
                        break;
                    }
                }
                if (!oneToManyTableScan) {
                    this.oneToManyTableScan = true;
                }
            }
        }
        if (!InMemoryDatabase.DisableTimers) {
            postProcessRanges.stop();
        }
        // Registration happens only here, after the arrays are complete, so ERROR indexes are
        // never added to a column.
        parentColumn.addIndex(this);
        childColumn.addReferenceToIndex(parentColumn.getTableName(), parentColumn.getColumnName(),
            parentVersionID, childVersionID);
        if (!InMemoryDatabase.DisableTimers) {
            postProcessTimer.stop();
        }
    }

    /// <summary>
    /// Prints this index's own phase timers, from the total down to the post-process sub-phases.
    /// </summary>
    public void displayIndexTimings() {
        totalTimer.displayTimings();
        setupTimer.displayTimings();
        mergeTimer.displayTimings();
        postProcessTimer.displayTimings();
        postProcessListSetup.displayTimings();
        postProcessListAdd.displayTimings();
        postProcessSort.displayTimings();
        postProcessSimple.displayTimings();
        postProcessRanges.displayTimings();
    }

    /// <summary>
    /// Adds this index's phase times into the static globalTimings instance. Calling it twice for
    /// the same index counts those times twice.
    /// </summary>
    public void addTimings() {
        globalTimings.totalTimer.addElapsed(totalTimer.getElapsed());
        globalTimings.setupTimer.addElapsed(setupTimer.getElapsed());
        globalTimings.mergeTimer.addElapsed(mergeTimer.getElapsed());
        globalTimings.postProcessTimer.addElapsed(postProcessTimer.getElapsed());
        globalTimings.postProcessListSetup.addElapsed(postProcessListSetup.getElapsed());
        globalTimings.postProcessListAdd.addElapsed(postProcessListAdd.getElapsed());
        globalTimings.postProcessSort.addElapsed(postProcessSort.getElapsed());
        globalTimings.postProcessSimple.addElapsed(postProcessSimple.getElapsed());
        globalTimings.postProcessRanges.addElapsed(postProcessRanges.getElapsed());
    }

    /// <summary>
    /// Clears only the accumulated totals in globalTimings. Timers of existing index instances keep
    /// their values.
    /// </summary>
    public static void resetTimings() {
        globalTimings.totalTimer.reset();
        globalTimings.setupTimer.reset();
        globalTimings.mergeTimer.reset();
        globalTimings.postProcessTimer.reset();
        globalTimings.postProcessListSetup.reset();
        globalTimings.postProcessListAdd.reset();
        globalTimings.postProcessSort.reset();
        globalTimings.postProcessSimple.reset();
        globalTimings.postProcessRanges.reset();
    }
       
    /// <summary>
    /// Counts 4 bytes per element of each allocated int array, plus 2 bytes per character and a
    /// per-string amount from Util.getStringSize for each name. Arrays shared with clones are
    /// counted again in each clone.
    /// </summary>
    public long getEstimatedSize() {
       long retVal = 0;
       if (value_xref != null) {
            retVal += value_xref.Length * 4L;
       }
       if (oto_index != null) {
            retVal += oto_index.Length * 4L;
       }
       if (otm_ranges != null) {
            retVal += otm_ranges.Length * 4L;
       }
       if (otm_range_start != null) {
            retVal += otm_range_start.Length * 4L;
       }
       if (otm_range_end != null) {
            retVal += otm_range_end.Length * 4L;
       }
       if (parentComboName != null) {
            retVal += parentComboName.Length * 2 + Util.getStringSize();
       }
       if (childComboName != null) {
            retVal += childComboName.Length * 2 + Util.getStringSize();
       }
       if (codeVarName != null) {
            retVal += codeVarName.Length * 2 + Util.getStringSize();
       }
       return retVal;
    }

    /// <summary>
    /// Drops the child table only when it exists, is a temp table and is marked dependent on a
    /// foreign table. Every other child table is left in place.
    /// </summary>
    public void removeDependentChildTable(InMemoryDatabase db) {
        if (childTableName != null) {
            InMemoryTable childTable = db.getTable(childTableName);
            if (childTable != null &&
                childTable.isDependentOnForeignTable &&
                childTable.isTempTable) {
                db.dropTable(childTableName, false);
            }
        }

    }

    /// <summary>
    /// Removes the reference that PostProcess added to the child column. The lookup uses parent
    /// table, column and parent version only. Missing child tables or columns are skipped without
    /// error.
    /// </summary>
    public void removeDependantForeignKey(InMemoryDatabase db) {
        if (childTableName != null) {
            InMemoryTable childTable = db.getTable(childTableName);
            if (childTable != null) {
                InMemoryColumnBase childColumnBasic = 
                    childTable.getColumnBasic(childColumnName);
                if (childColumnBasic != null) {
                    childColumnBasic.removeReferenceToIndex(
                        parentTableName, parentColumnName,
                        parentTableVersionID);
                }
            }
        }
    }
}
}
