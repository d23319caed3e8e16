/*
 * Joins two in-memory tables row by row and builds a new 19-column result table from the joined
 * rows. Rows of the first table in the clustered-index range are split into chunks that
 * Parallel.For runs concurrently. Each chunk looks up a partner row in the second table through a
 * prebuilt index and appends the pair of row numbers to blocked arrays. Up to eight buckets each
 * keep a write pointer into those blocks; new 16384-entry blocks are claimed from a shared counter
 * under a lock, and blockCounts records how full each block is. After the join, the block counts
 * are summed and nineteen actions run in parallel, each building one output column from the first
 * or second table's row numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using irdb;
    public class Test79410 : ExecQuery
    {
        public InMemoryTable ExecuteQuery(
InMemoryDatabase db,
List<irdb.Expression> constants,
ClusteredIndexHelper clusteredIndexHelper,
int upperBoundRowLimit,
List<string> tableNames,
List<string> fieldNames,
List<string> outputNames,
long groupFieldCountL,
List<int> cd_sizes,
List<InMemoryIndex> indexes,
List<int> childColumnSizes,
bool compileResults,
List<InMemoryColumnBase> insubs,
List<uint[]> insubsarr,
List<long> radixes,
int endLimit,
Dictionary<int, SumDistinctList> distinctListDict,
Dictionary<int, StatsList> statsListDict,
InMemoryQuery q,
System.Threading.CancellationToken token)
        { // BEGIN: 
// Row-number storage is split into blocks of 2^14 = 16384 entries, and a record pointer rp maps to
// block rp >> 14 and slot rp & 16383.
int blockSizePower = 14;
int blockSize = (int)Math.Pow(2,blockSizePower);
// For rp = 16390, the block is 16390 >> 14 = 1 and the slot is 16390 & 16383 = 6.
int blockSizeMask = blockSize - 1;
// Eight buckets limit both the number of chunks running at once and the number of separate write
// pointers.
int buckets = 8;
// b is the number of block slots: 256 spare slots plus one per full block of the row limit, so an
// upperBoundRowLimit of 1,000,000 gives 256 + 61 = 317.
int b = 256 + (upperBoundRowLimit >> blockSizePower);
// Each column is cast to its element type, and its compiled value array (byte or ushort, as
// fetched here) and its xref are kept for the output step.
var Tab_c0 = q.getColumnFromQueryDB(tableNames[0],fieldNames[0]) as InMemoryColumn<string>;
var val_t1_c1 = Tab_c0.compiledValuesbyte;
var xref_t1_c1 = Tab_c0.xref;
var Tab_c1 = q.getColumnFromQueryDB(tableNames[0],fieldNames[1]) as InMemoryColumn<long>;
var val_t1_c2 = Tab_c1.compiledValuesbyte;
var xref_t1_c2 = Tab_c1.xref;
var Tab_c2 = q.getColumnFromQueryDB(tableNames[0],fieldNames[2]) as InMemoryColumn<string>;
var val_t1_c3 = Tab_c2.compiledValuesbyte;
var xref_t1_c3 = Tab_c2.xref;
var Tab_c3 = q.getColumnFromQueryDB(tableNames[0],fieldNames[3]) as InMemoryColumn<string>;
var val_t1_c4 = Tab_c3.compiledValuesbyte;
var xref_t1_c4 = Tab_c3.xref;
var Tab_c4 = q.getColumnFromQueryDB(tableNames[0],fieldNames[4]) as InMemoryColumn<string>;
var val_t1_c5 = Tab_c4.compiledValuesbyte;
var xref_t1_c5 = Tab_c4.xref;
var Tab_c5 = q.getColumnFromQueryDB(tableNames[1],fieldNames[5]) as InMemoryColumn<string>;
var val_t2_c6 = Tab_c5.compiledValuesushort;
var xref_t2_c6 = Tab_c5.xref;
var Tab_c6 = q.getColumnFromQueryDB(tableNames[1],fieldNames[6]) as InMemoryColumn<string>;
var val_t2_c7 = Tab_c6.compiledValuesbyte;
var xref_t2_c7 = Tab_c6.xref;
var Tab_c7 = q.getColumnFromQueryDB(tableNames[1],fieldNames[7]) as InMemoryColumn<string>;
var val_t2_c8 = Tab_c7.compiledValuesushort;
var xref_t2_c8 = Tab_c7.xref;
var Tab_c8 = q.getColumnFromQueryDB(tableNames[1],fieldNames[8]) as InMemoryColumn<string>;
var val_t2_c9 = Tab_c8.compiledValuesushort;
var xref_t2_c9 = Tab_c8.xref;
var Tab_c9 = q.getColumnFromQueryDB(tableNames[1],fieldNames[9]) as InMemoryColumn<long>;
var val_t2_c10 = Tab_c9.compiledValuesbyte;
var xref_t2_c10 = Tab_c9.xref;
var Tab_c10 = q.getColumnFromQueryDB(tableNames[1],fieldNames[10]) as InMemoryColumn<string>;
var val_t2_c11 = Tab_c10.compiledValuesbyte;
var xref_t2_c11 = Tab_c10.xref;
var Tab_c11 = q.getColumnFromQueryDB(tableNames[1],fieldNames[11]) as InMemoryColumn<long>;
var val_t2_c12 = Tab_c11.compiledValuesbyte;
var xref_t2_c12 = Tab_c11.xref;
var Tab_c12 = q.getColumnFromQueryDB(tableNames[1],fieldNames[12]) as InMemoryColumn<long>;
var val_t2_c13 = Tab_c12.compiledValuesbyte;
var xref_t2_c13 = Tab_c12.xref;
var Tab_c13 = q.getColumnFromQueryDB(tableNames[1],fieldNames[13]) as InMemoryColumn<long>;
var val_t2_c14 = Tab_c13.compiledValuesbyte;
var xref_t2_c14 = Tab_c13.xref;
var Tab_c14 = q.getColumnFromQueryDB(tableNames[1],fieldNames[14]) as InMemoryColumn<long>;
var val_t2_c15 = Tab_c14.compiledValuesbyte;
var xref_t2_c15 = Tab_c14.xref;
var Tab_c15 = q.getColumnFromQueryDB(tableNames[1],fieldNames[15]) as InMemoryColumn<long>;
var val_t2_c16 = Tab_c15.compiledValuesbyte;
var xref_t2_c16 = Tab_c15.xref;
var Tab_c16 = q.getColumnFromQueryDB(tableNames[1],fieldNames[16]) as InMemoryColumn<long>;
var val_t2_c17 = Tab_c16.compiledValuesbyte;
var xref_t2_c17 = Tab_c16.xref;
var Tab_c17 = q.getColumnFromQueryDB(tableNames[1],fieldNames[17]) as InMemoryColumn<double>;
var val_t2_c18 = Tab_c17.compiledValuesbyte;
var xref_t2_c18 = Tab_c17.xref;
var xref_day_t2_c18 = Tab_c17.xref_day;
var xref_month_t2_c18 = Tab_c17.xref_month;
var xref_year_t2_c18 = Tab_c17.xref_year;
var Tab_c18 = q.getColumnFromQueryDB(tableNames[1],fieldNames[18]) as InMemoryColumn<double>;
var val_t2_c19 = Tab_c18.compiledValuesbyte;
var xref_t2_c19 = Tab_c18.xref;
var xref_day_t2_c19 = Tab_c18.xref_day;
var xref_month_t2_c19 = Tab_c18.xref_month;
var xref_year_t2_c19 = Tab_c18.xref_year;
var Tab_c19 = q.getColumnFromQueryDB(tableNames[0],fieldNames[19]) as InMemoryColumn<string>;
var val_t1_c20 = Tab_c19.compiledValuesbyte;
var xref_t1_c20 = Tab_c19.xref;
var Tab_c20 = q.getColumnFromQueryDB(tableNames[0],fieldNames[20]) as InMemoryColumn<string>;
var val_t1_c21 = Tab_c20.compiledValuesbyte;
var xref_t1_c21 = Tab_c20.xref;
var Tab_c21 = q.getColumnFromQueryDB(tableNames[0],fieldNames[21]) as InMemoryColumn<string>;
var val_t1_c22 = Tab_c21.compiledValuesbyte;
var xref_t1_c22 = Tab_c21.xref;
var Tab_c22 = q.getColumnFromQueryDB(tableNames[0],fieldNames[22]) as InMemoryColumn<long>;
var val_t1_c23 = Tab_c22.compiledValuesbyte;
var xref_t1_c23 = Tab_c22.xref;
var Tab_c23 = q.getColumnFromQueryDB(tableNames[1],fieldNames[23]) as InMemoryColumn<long>;
var val_t2_c24 = Tab_c23.compiledValuesbyte;
var xref_t2_c24 = Tab_c23.xref;
// These two columns hold four-part composite values, and the join loop reads only the first
// table's compiled values.
var Tab_c24 = q.getColumnFromQueryDB(tableNames[0],fieldNames[24]) as InMemoryColumn<Join_4<string,string,string,long>>;
var val_t1_c25 = Tab_c24.compiledValuesbyte;
var xref_t1_c25 = Tab_c24.xref;
var Tab_c25 = q.getColumnFromQueryDB(tableNames[1],fieldNames[25]) as InMemoryColumn<Join_4<string,string,string,long>>;
var val_t2_c26 = Tab_c25.compiledValuesbyte;
var xref_t2_c26 = Tab_c25.xref;
            // lock_obj guards assigned and utilized, which chunks read and change while claiming
            // and releasing buckets.
            object lock_obj = new object();
// assigned[k] is 1 while a running chunk owns bucket k; the zeroing loop only restates the default
// of a new array.
var assigned = new int[buckets];
			for(int k = 0; k < buckets; k++)
			{
				assigned[k] = 0;
			}
			// utilized[k] becomes 1 the first time bucket k is claimed and is never cleared, so
			// later chunks prefer buckets that already hold a partly filled block.
			int[] utilized = new int[buckets];
			
            if (token.IsCancellationRequested)
            { //BEGIN: if (token.IsCancellationRequested)
                return null;
            } //END: if(token.IsCancellationRequested)
            
			// Capping parallelism at the bucket count means at most eight chunks run at once, so a
			// chunk claiming a bucket finds one unassigned; the token makes Parallel.For stop and
			// throw OperationCanceledException once cancellation is requested.
			var parallel_options = new System.Threading.Tasks.ParallelOptions();
            parallel_options.MaxDegreeOfParallelism = buckets;
			parallel_options.CancellationToken = token;
			
			// recordPointers[i] holds bucket i's next write position as a global record index; it
			// is stored back only when a chunk ends.
			int[] recordPointers = new int[buckets];
            for (int i = 0; i < buckets; i++)
            {
                recordPointers[i] = 0;
            }
            
            // nextRecordD1 is the next unclaimed block index, shared by all buckets and changed
            // only under lock_newBlockObject.
            int nextRecordD1 = 0;
            // blockCounts[d] is the number of filled slots in block d: full blocks record
            // blockSize, and a bucket's last block records its partial fill.
            int[] blockCounts = new int[b];
            object lock_newBlockObject = new object();

            // t_rownum0 and t_rownum1 are parallel block arrays in which the same slot holds the
            // first table's row number and its paired row in the second table; blocks are
            // allocated on demand.
            int[][] t_rownum0 = new int[b][];

            int[][] t_rownum1 = new int[b][];

var t_850cbf = q.getTableFromQueryDB(tableNames[0]);
int t_850cbf_rowCount = t_850cbf.rowCount;
bool containsDeletedRows_850cbf = t_850cbf.containsDeletedRows;
HashSet<int>  isRowDeleted_850cbf = t_850cbf.isRowDeleted;

var t_def044 = q.getTableFromQueryDB(tableNames[1]);
int t_def044_rowCount = t_def044.rowCount;
bool containsDeletedRows_def044 = t_def044.containsDeletedRows;
HashSet<int>  isRowDeleted_def044 = t_def044.isRowDeleted;

// BEGIN Join 0 variables 
int query_join_0_nv = childColumnSizes[0];
// Indexing t_f16bba with a first-table row's compiled value gives the value that is stored and
// later used as the second table's row number.
var join_0_index = indexes[0];
int[]  t_f16bba = join_0_index.oto_index;

if (token.IsCancellationRequested)
{ //BEGIN: if (token.IsCancellationRequested)
    return null;
} //END: if(token.IsCancellationRequested)
// Time spent in the join loop is added to the shared InMemoryDatabase.mainLoopTimer.
var mainLoopTimer = new Timer();
mainLoopTimer.start();
{ // BEGIN: Main Loop Joiner
// The scanned range runs from the clustered index's start row through its end row inclusive,
// clipped to the table's row count.
int mainLoopStart = clusteredIndexHelper.startRow;
int mainLoopEnd = Math.Min(1 + clusteredIndexHelper.endRow, t_850cbf_rowCount);
int mainLoopRows = mainLoopEnd - mainLoopStart;
// Rows are cut into about one chunk per 1000 rows, with at most 1000 chunks; 250,000 rows give
// min(1000, 1 + 250) = 251 chunks, and an empty range still gives one empty chunk.
int parallel_chunks = Math.Min(1000, 1 + mainLoopRows / 1000);

// Each iteration claims a bucket, joins its row range into that bucket's blocks, then publishes
// the write pointer and releases the bucket.
System.Threading.Tasks.Parallel.For((long) 0, parallel_chunks, parallel_options, (k) => { // BEGIN: Parallel For Loop
int local_i = -1;
bool new_bucket = false;
lock(lock_obj)
{
 for(int local_k = 0; local_k < buckets; local_k++)
 { // BEGIN: for 
  // The first choice is a free bucket that has been used before, so its partly filled block keeps
  // filling instead of being left with a gap.
  if(assigned[local_k] == 0 && utilized[local_k] == 1)
  {
   assigned[local_k] = 1;
   local_i = local_k;
   break;
  }
 } // END: for
    
 // Otherwise the first free bucket is taken and marked as used.
 if(local_i == -1)
 { // BEGIN: if 
  for(int local_k = 0; local_k < buckets; local_k++)
  { // BEGIN: for 
   if(assigned[local_k] == 0)
   {
    assigned[local_k] = 1;
    utilized[local_k] = 1;
    new_bucket = true;
    local_i = local_k;
    break;
   } // END: if 
  } // END: for 
 } // END: if
} //END: lock(lock_obj)
int rp = recordPointers[local_i];
int d1 = rp >> blockSizePower;
int d2 = rp & blockSizeMask;
// When rp is 0 or sits on a block boundary, these references may be null or point to a full block,
// but the d2 == 0 branch replaces them before the first write.
int[] local_t_rownum0 = t_rownum0[d1];
int[] local_t_rownum1 = t_rownum1[d1];
int sum = -1;
// Chunk k covers rows mainLoopRows*k/parallel_chunks up to mainLoopRows*(k+1)/parallel_chunks,
// offset by mainLoopStart. With 250,000 rows and 251 chunks, chunk 3 starts at 750000/251 = 2988.
// Because k is a long, the product is computed in 64 bits.
int joinBy = (int)(mainLoopRows * k / parallel_chunks) + mainLoopStart;
int joinEnd = (int)(mainLoopRows * (k + 1) / parallel_chunks) + mainLoopStart;
if(k == parallel_chunks)
{
 joinEnd = mainLoopEnd;
}
for(
int JoinRow0 = joinBy;
JoinRow0 < joinEnd;
JoinRow0++)
{ // BEGIN: for 
// On cancellation the chunk stops early but still publishes its pointer and releases its bucket
// below.
if (token.IsCancellationRequested)
{
break;
}
    // The row's compiled value indexes the join array, and a negative entry is replaced by
    // childColumnSizes[0], so every scanned row emits a pair.
    sum = t_f16bba[(int)val_t1_c25[JoinRow0]];
    if (sum < 0)
    {
        sum = query_join_0_nv;
    }
d1 = rp >> blockSizePower;
d2 = rp & blockSizeMask;
// A slot of 0 means the bucket has either filled its current block or not started one, so a fresh
// block is claimed before writing.
if(d2 == 0)
{
    if(d1 > 0)
    {
        blockCounts[d1 - 1] = blockSize;
    }
    // Block claiming is serialized so two buckets never receive the same block index.
    lock(lock_newBlockObject)
    {
        rp = nextRecordD1 << blockSizePower;
        // Shifting 131072 into block position gives 2^31, which wraps negative, so this check
        // throws once block addresses would pass the int range.
        if (rp > 2147483646 || rp < 0)
        {
            throw new Exception("Row Limit of " + 2147483646 + " exceeded.");
        };
        nextRecordD1 = nextRecordD1 + 1;
    }
    d1 = rp >> blockSizePower;
    // Both arrays get a new block at the same index, which keeps the two row numbers of each pair
    // aligned.
    t_rownum0[d1] = new int[blockSize];
    local_t_rownum0 = t_rownum0[d1];
    t_rownum1[d1] = new int[blockSize];
    local_t_rownum1 = t_rownum1[d1];
}
local_t_rownum0[d2] = JoinRow0;
local_t_rownum1[d2] = (int) sum;
rp = rp + 1;
// When this increment fills the block, its count is recorded as full here, because the next write
// claims a different block.
if((rp & blockSizeMask) == 0)
{
    blockCounts[d1] = blockSize;
}
} // END: for 

// Publishing happens after the row loop, so the next chunk that claims this bucket resumes at rp.
if(local_i >= 0)
{ // BEGIN: if 
    // A pointer of 0 means nothing was ever written; otherwise a partly filled last block records
    // its fill, so rp = 16390 stores 6 into blockCounts[1].
    if(rp > 0)
    {
        recordPointers[local_i] = rp;
        d2 = rp & blockSizeMask;
        if(d2 != 0)
        {
            blockCounts[rp >> blockSizePower] = d2;
        }
    }
    // Releasing under the same lock used for claiming makes the bucket and its saved pointer
    // available to the next chunk.
    lock(lock_obj)
    {
        assigned[local_i] = 0;
    }
} // END: if

return;
}); // END: Parallel For Loop
} // END: Main Loop Joiner
mainLoopTimer.stop();
InMemoryDatabase.mainLoopTimer.addElapsed(mainLoopTimer);
if (token.IsCancellationRequested)
{ //BEGIN: if (token.IsCancellationRequested)
    return null;
} //END: if(token.IsCancellationRequested)
if (token.IsCancellationRequested)
{ //BEGIN: if (token.IsCancellationRequested)
    return null;
} //END: if(token.IsCancellationRequested)

// The result table is created with 19 columns, one for each output action below.
InMemoryTable tableResult = new InMemoryTable(19);
var rowCount = 0;
// Every block index below nextRecordD1 was claimed, and their counts are summed; blocks holding
// 16384, 16384 and 500 entries give 33,268 rows.
for(int d1 = 0; d1 < nextRecordD1; d1++)
{ // BEGIN: for
    int rowAdd = blockCounts[d1];
    rowCount += rowAdd;
} // END: for
var processTimer = new Timer();
processTimer.start();
InMemoryDatabase.processTimer.addElapsed(processTimer);

    // Each action builds output column i from one source column, passing the row-number blocks of
    // the table that column belongs to, together with blockCounts and nextRecordD1, which describe
    // the block layout.
    var action_0 = new Action(() => // BEGIN: Lambda Function - Parallel Loop 0
    {
tableResult.processOutputRowNums<string>(outputNames[0], t_rownum0, rowCount, "System.String", xref_t1_c1, val_t1_c1, 0, blockCounts, nextRecordD1, compileResults, false);
    }); // END: Function - Parallel Loop 0
    var action_1 = new Action(() => // BEGIN: Lambda Function - Parallel Loop 1
    {
tableResult.processOutputRowNums<long>(outputNames[1], t_rownum0, rowCount, "System.Int64", xref_t1_c2, val_t1_c2, 1, blockCounts, nextRecordD1, compileResults, false);
    }); // END: Function - Parallel Loop 1
    var action_2 = new Action(() => // BEGIN: Lambda Function - Parallel Loop 2
    {
tableResult.processOutputRowNums<string>(outputNames[2], t_rownum0, rowCount, "System.String", xref_t1_c3, val_t1_c3, 2, blockCounts, nextRecordD1, compileResults, false);
    }); // END: Function - Parallel Loop 2
    var action_3 = new Action(() => // BEGIN: Lambda Function - Parallel Loop 3
    {
tableResult.processOutputRowNums<string>(outputNames[3], t_rownum0, rowCount, "System.String", xref_t1_c4, val_t1_c4, 3, blockCounts, nextRecordD1, compileResults, false);
    }); // END: Function - Parallel Loop 3
    var action_4 = new Action(() => // BEGIN: Lambda Function - Parallel Loop 4
    {
tableResult.processOutputRowNums<string>(outputNames[4], t_rownum0, rowCount, "System.String", xref_t1_c5, val_t1_c5, 4, blockCounts, nextRecordD1, compileResults, false);
    }); // END: Function - Parallel Loop 4
    var action_5 = new Action(() => // BEGIN: Lambda Function - Parallel Loop 5
    {
// From column 5 on, values come from the second table, so the paired row numbers in t_rownum1 are
// used.
tableResult.processOutputRowNums<string>(outputNames[5], t_rownum1, rowCount, "System.String", xref_t2_c6, val_t2_c6, 5, blockCounts, nextRecordD1, compileResults, false);
    }); // END: Function - Parallel Loop 5
    var action_6 = new Action(() => // BEGIN: Lambda Function - Parallel Loop 6
    {
tableResult.processOutputRowNums<string>(outputNames[6], t_rownum1, rowCount, "System.String", xref_t2_c7, val_t2_c7, 6, blockCounts, nextRecordD1, compileResults, false);
    }); // END: Function - Parallel Loop 6
    var action_7 = new Action(() => // BEGIN: Lambda Function - Parallel Loop 7
    {
tableResult.processOutputRowNums<string>(outputNames[7], t_rownum1, rowCount, "System.String", xref_t2_c8, val_t2_c8, 7, blockCounts, nextRecordD1, compileResults, false);
    }); // END: Function - Parallel Loop 7
    var action_8 = new Action(() => // BEGIN: Lambda Function - Parallel Loop 8
    {
tableResult.processOutputRowNums<string>(outputNames[8], t_rownum1, rowCount, "System.String", xref_t2_c9, val_t2_c9, 8, blockCounts, nextRecordD1, compileResults, false);
    }); // END: Function - Parallel Loop 8
    var action_9 = new Action(() => // BEGIN: Lambda Function - Parallel Loop 9
    {
tableResult.processOutputRowNums<long>(outputNames[9], t_rownum1, rowCount, "System.Int64", xref_t2_c10, val_t2_c10, 9, blockCounts, nextRecordD1, compileResults, false);
    }); // END: Function - Parallel Loop 9
    var action_10 = new Action(() => // BEGIN: Lambda Function - Parallel Loop 10
    {
tableResult.processOutputRowNums<string>(outputNames[10], t_rownum1, rowCount, "System.String", xref_t2_c11, val_t2_c11, 10, blockCounts, nextRecordD1, compileResults, false);
    }); // END: Function - Parallel Loop 10
    var action_11 = new Action(() => // BEGIN: Lambda Function - Parallel Loop 11
    {
tableResult.processOutputRowNums<long>(outputNames[11], t_rownum1, rowCount, "System.Int64", xref_t2_c12, val_t2_c12, 11, blockCounts, nextRecordD1, compileResults, false);
    }); // END: Function - Parallel Loop 11
    var action_12 = new Action(() => // BEGIN: Lambda Function - Parallel Loop 12
    {
tableResult.processOutputRowNums<long>(outputNames[12], t_rownum1, rowCount, "System.Int64", xref_t2_c13, val_t2_c13, 12, blockCounts, nextRecordD1, compileResults, false);
    }); // END: Function - Parallel Loop 12
    var action_13 = new Action(() => // BEGIN: Lambda Function - Parallel Loop 13
    {
tableResult.processOutputRowNums<long>(outputNames[13], t_rownum1, rowCount, "System.Int64", xref_t2_c14, val_t2_c14, 13, blockCounts, nextRecordD1, compileResults, false);
    }); // END: Function - Parallel Loop 13
    var action_14 = new Action(() => // BEGIN: Lambda Function - Parallel Loop 14
    {
tableResult.processOutputRowNums<long>(outputNames[14], t_rownum1, rowCount, "System.Int64", xref_t2_c15, val_t2_c15, 14, blockCounts, nextRecordD1, compileResults, false);
    }); // END: Function - Parallel Loop 14
    var action_15 = new Action(() => // BEGIN: Lambda Function - Parallel Loop 15
    {
tableResult.processOutputRowNums<long>(outputNames[15], t_rownum1, rowCount, "System.Int64", xref_t2_c16, val_t2_c16, 15, blockCounts, nextRecordD1, compileResults, false);
    }); // END: Function - Parallel Loop 15
    var action_16 = new Action(() => // BEGIN: Lambda Function - Parallel Loop 16
    {
tableResult.processOutputRowNums<long>(outputNames[16], t_rownum1, rowCount, "System.Int64", xref_t2_c17, val_t2_c17, 16, blockCounts, nextRecordD1, compileResults, false);
    }); // END: Function - Parallel Loop 16
    var action_17 = new Action(() => // BEGIN: Lambda Function - Parallel Loop 17
    {
// The two double-typed source columns are output with the System.DateTime type name.
tableResult.processOutputRowNums<double>(outputNames[17], t_rownum1, rowCount, "System.DateTime", xref_t2_c18, val_t2_c18, 17, blockCounts, nextRecordD1, compileResults, false);
    }); // END: Function - Parallel Loop 17
    var action_18 = new Action(() => // BEGIN: Lambda Function - Parallel Loop 18
    {
tableResult.processOutputRowNums<double>(outputNames[18], t_rownum1, rowCount, "System.DateTime", xref_t2_c19, val_t2_c19, 18, blockCounts, nextRecordD1, compileResults, false);
    }); // END: Function - Parallel Loop 18

    var array_of_actions = new Action[19];
    array_of_actions[0] = action_0;
    array_of_actions[1] = action_1;
    array_of_actions[2] = action_2;
    array_of_actions[3] = action_3;
    array_of_actions[4] = action_4;
    array_of_actions[5] = action_5;
    array_of_actions[6] = action_6;
    array_of_actions[7] = action_7;
    array_of_actions[8] = action_8;
    array_of_actions[9] = action_9;
    array_of_actions[10] = action_10;
    array_of_actions[11] = action_11;
    array_of_actions[12] = action_12;
    array_of_actions[13] = action_13;
    array_of_actions[14] = action_14;
    array_of_actions[15] = action_15;
    array_of_actions[16] = action_16;
    array_of_actions[17] = action_17;
    array_of_actions[18] = action_18;
    // Parallel.Invoke returns once every column action has finished; the same options cap it at
    // eight concurrent actions and pass the token.
    System.Threading.Tasks.Parallel.Invoke(parallel_options, array_of_actions);
processTimer.stop();
InMemoryDatabase.processTimer.addElapsed(processTimer);
if (token.IsCancellationRequested)
{ //BEGIN: if (token.IsCancellationRequested)
    return null;
} //END: if(token.IsCancellationRequested)
tableResult.isCompiled = compileResults;
tableResult.compileColumnLookup();

            return tableResult;




        } // END:
    }
