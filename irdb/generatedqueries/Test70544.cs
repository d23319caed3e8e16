using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using irdb;
using Timer = irdb.Timer;

/// <summary>
/// Groups rows by the byte value id of the first field and collects, per group, the distinct ushort
/// value ids of the second field, either in a short list or in a shared bitmap.
/// </summary>
public class Test70544 : ExecQuery
{
    public InMemoryTable ExecuteQuery(
      InMemoryDatabase db,
      List<Expression> constants,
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
      List<int[]> inshortvalues,
      List<long> radixes,
      int endLimit,
      Dictionary<int, SumDistinctList> distinctListDict,
      Dictionary<int, StatsList> statsListDict,
      InMemoryQuery q,
      CancellationToken token)
    {

      // Capped at 8192 threads, one more for each 16,384 rows of the row limit; for example,
      // 100,000 rows gives 1 + 6 = 7.
      var n_parallel_threads = Math.Min(8192, 1 + (upperBoundRowLimit >> 14));

    var t_total0_q = (InMemoryColumn<string>)q.getColumnFromQueryDB(tableNames[0], fieldNames[0]);
    var val_t1_c1 = t_total0_q.compiledValuesbyte;
    var xref_t1_c1 = t_total0_q.xref;

    var t_total2_q = (InMemoryColumn<int>)q.getColumnFromQueryDB(tableNames[0], fieldNames[1]);
    var val_t1_c2 = t_total2_q.compiledValuesushort;
    var xref_t1_c2 = t_total2_q.xref;

    // --- BUCKET LOGIC START ---
    var lock_obj = new object();
    int buckets = 8;
    var assigned = new int[buckets];
    int finalBucket = 0;

    for(int i=0;i<buckets;i++){
        assigned[i] = 0;
    }

    var utilized = new int[buckets];

        // A cancelled query returns null instead of a partial table.
        if (token.IsCancellationRequested) {
            return null;
        }

        var parallelOptions = new ParallelOptions();
        parallelOptions.MaxDegreeOfParallelism = buckets;
        parallelOptions.CancellationToken = token;

        // --- INITIAL BUCKET SETUP (Only Bucket 0 is pre-allocated) ---
             int i_index = 0;
            var t_total0 = new byte[buckets][];         // byte arrays to contain group by columns value ids
            var t_total1 = new int[buckets][][];       // value ID bitmap for COUNT DISTINCT if present (queryAggregateStatus == 0)
            var t_totalb1 = new List<ushort>[buckets][];     // temporary lists used to store up to N count distinct records, once full, converted to t_total1 bitmap (queryAggregateStatus == 0)

            // Number of ints for a bitmap with one bit per distinct value; for example,
            // cd_sizes[0] = 100 gives 1 + 3 = 4 ints (128 bits). It is also the list length at
            // which a group switches to a bitmap.
            var cd_size1 = 1 + (cd_sizes[0] >> 5);  // Count Distinct is used and is 1 bit per column value_id, rounded up to the nearest 32nd bit
            var cd_values1 = cd_sizes[0];  // Count Distinct is used and is 1 bit per column value_id, rounded up to the nearest 32nd bit

            int arraySizeToAllocate = (int)(groupFieldCountL);
            int groupFieldCount = arraySizeToAllocate;
            // Group value ids index these arrays directly, so every id must be below
            // arraySizeToAllocate. At least 51 slots are always allocated.
            if (arraySizeToAllocate < 51)
            {
                arraySizeToAllocate = 51;
            }

            var t_groupRowExists = new byte[buckets][]; // used to determine when threads have populated group by columns for a given grouping
            var complexTotalValuesSum = new long[buckets][]; // used to address summation overflows via decimal switch (queryAggregateStatus >=2 )

                // Pre-allocate Bucket 0 (The default/fallback bucket)
                t_total0[i_index] = new byte[arraySizeToAllocate];
                
                // i_index is 0 here, so bucket 0 owns the bitmap array. Every other bucket reuses
                // t_total1[0], so all buckets share one bitmap per group and update it only
                // through atomic operations.
                if (i_index == 0) // no CD present, do not recreate a new array for each t_totalX
                {
                    t_total1[i_index] = new int[arraySizeToAllocate][];
                }
                else
                {
                    t_total1[i_index] = t_total1[0];
                }

                t_totalb1[i_index] = new List<ushort>[arraySizeToAllocate];

                t_groupRowExists[i_index] = new byte[arraySizeToAllocate];

                utilized[i_index] = 1; // Mark Bucket 0 as utilized by default


        var t_table = q.getTableFromQueryDB(tableNames[0]);
        var t_rowCountLimit = t_table.rowCount;
        var t_isDeleted = t_table.containsDeletedRows;
        var t_isRowDeleted = t_table.isRowDeleted;


         
         {
            if (token.IsCancellationRequested) {
                return null;
            }

        var t = new Timer();
        t.start();

            var mainLoopStart = clusteredIndexHelper.startRow; 

            var mainLoopEnd = Math.Min(1+clusteredIndexHelper.endRow, t_rowCountLimit);

            var mainLoopRows = mainLoopEnd - mainLoopStart;


            var parallel_chunks = Math.Min(1000,1+mainLoopRows/1000);

            // At most `buckets` iterations run at once, and each holds its claimed bucket
            // exclusively. Per-bucket arrays other than the shared bitmaps are therefore written
            // without locks.
            System.Threading.Tasks.Parallel.For(0L, parallel_chunks, parallelOptions, (k) => {
                var myBucket = -1;

                bool i_buckets_claimed = false;
                // --- 1. BUCKET CLAIM ---
                lock(lock_obj) {
                    // Priority 1: Find a non-zero bucket that is already initialized/utilized
                    for(int i=0; i<buckets; i++){
                        // Reusing an already allocated bucket keeps the number of buckets to merge
                        // later as low as possible.
                        if(assigned[i]==0 && utilized[i] == 1){
                            assigned[i] = 1;
                            myBucket = i;
                            break;
                        }
                    }
                    
                    // Priority 2: If no initialized buckets are free, take an un-utilized non-zero bucket
                    if(myBucket == -1){
                        for(int i=0; i<buckets; i++){
                            if(assigned[i]==0){
                                assigned[i] = 1;
                                utilized[i] = 1; // Mark as utilized
                                i_buckets_claimed = true;
                                myBucket = i;
                                break;
                            }
                        }
                    }
                }

                // --- 2. ALLOCATION ---
                // If the bucket is being utilized for the first time, allocate its arrays here.
                if (i_buckets_claimed)
                {
                    // Only the claiming iteration allocates, and it does so outside the lock. No
                    // other iteration can use this bucket until it is released.
                    t_total0[myBucket] = new byte[arraySizeToAllocate];
                    
                    if (myBucket == 0) // no CD present, do not recreate a new array for each t_totalX
                    {
                        t_total1[myBucket] = new int[arraySizeToAllocate][];
                    }
                    else
                    {
                        t_total1[myBucket] = t_total1[0];
                    }

                    t_totalb1[myBucket] = new List<ushort>[arraySizeToAllocate];

                    t_groupRowExists[myBucket] = new byte[arraySizeToAllocate];
                }

                        var t_total0L = t_total0[myBucket];  // byte arrays to contain group by columns value ids
                        var t_total1L = t_total1[myBucket];  // value ID bitmap for COUNT DISTINCT if present (queryAggregateStatus == 0)
                        int prev,next = 0; // ints to perform interlock CAS operations
                        SpinWait spin = default;
                        var t_totalb1L = t_totalb1[myBucket];  // temporary lists used to store up to N count distinct records, once full, converted to t_total1 bitmap (queryAggregateStatus == 0)
 var t_groupRowExistsL = t_groupRowExists[myBucket];
                        var total_column_e = 0;
                        bool needs_cd_values = false;

                // k is long, so the product is computed in 64 bits. For example, 1000 rows in 2
                // chunks gives [start, start+500) and [start+500, start+1000). The last chunk
                // always ends at mainLoopEnd.
                var indexStart = mainLoopStart + (int)(mainLoopRows * k / parallel_chunks);
                var indexEnd = mainLoopStart + (int)(mainLoopRows * (k+1) / parallel_chunks); // Adjust end index to match the last chunk

// overwrite to prevent rounding errors from dropping rows
if (k == parallel_chunks)
{
    indexEnd = mainLoopEnd;
}

                for (int v1 = indexStart; v1 < indexEnd; v1++) 
                { 
                    if (token.IsCancellationRequested) {
                        break;
                    }
                    needs_cd_values = false;
                    total_column_e = val_t1_c1[v1];
 
                    // This is the first row of this group in this bucket. The group id is
                    // recorded, and a list is started unless another thread has already built the
                    // shared bitmap.
                    if (t_groupRowExistsL[total_column_e] == 0)
                    {
                        needs_cd_values = true;
                    }
                    t_groupRowExistsL[total_column_e] = 1;

                    if (needs_cd_values == true)
                    {
                        t_total0L[total_column_e] = val_t1_c1[v1];
                        if (t_total1L[total_column_e] == null)
                            t_totalb1L[total_column_e] = new List<ushort>();
                    }

                    // A null list means this group's values go to the shared bitmap in
                    // t_total1[0]. A bit is set with a compare-and-swap retry so that other
                    // threads setting bits in the same word do not lose theirs. For example, value
                    // 70 sets bit 6 of word 2.
                    if (t_totalb1L[total_column_e] == null)
                    {
                        // EXECUTE COUNT DISTINCT vararry handling
                        prev = t_total1[0][total_column_e][val_t1_c2[v1] >> 5];
                        next = prev | (1 << (val_t1_c2[v1] & 31));

                        if (Interlocked.CompareExchange(ref t_total1[0][total_column_e][val_t1_c2[v1] >> 5], next, prev) != prev)
                        {
                            do
                            {
                                spin.SpinOnce();
                                prev = t_total1[0][total_column_e][val_t1_c2[v1] >> 5];
                                next = prev | (1 << (val_t1_c2[v1] & 31));
                            } while (Interlocked.CompareExchange(ref t_total1[0][total_column_e][val_t1_c2[v1] >> 5], next, prev) != prev);
                        }
                    }
                    else
                    {
                        // place value into cd *k list* which if later full will be converted to a cd bitmap
                        t_totalb1L[total_column_e].Add(val_t1_c2[v1]); 
                        // When a list holds cd_size1 entries, it becomes a bitmap of cd_size1
                        // ints. Only one thread can publish it through the CAS on null. A thread
                        // that loses merges its list into the winner's bitmap. The list is then
                        // nulled so later rows take the bitmap path.
                        if (t_totalb1L[total_column_e].Count >= cd_size1)
                        {
                            var t_listCD = new int[cd_size1];
                            for (int listcount = 0; listcount < t_totalb1L[total_column_e].Count; listcount++)
                            {
                                int bitmapRow = (int)t_totalb1L[total_column_e][listcount];
                                t_listCD[bitmapRow >> 5] |= 1 << (bitmapRow & 31);
                            }
                            var test_cd = false;
                            if (t_total1[0][total_column_e] == null && Interlocked.CompareExchange(ref t_total1[0][total_column_e], t_listCD, null) == null)
                            {
                                test_cd = true;
                            }

                            if (test_cd == false)
                            {
                                CDMerge.SyncMerge(t_total1[0][total_column_e], t_totalb1L[total_column_e]);
                            }

                            t_totalb1L[total_column_e] = null;
                        }
                    } // end of cd else full
                } //end of for v1 rows
                
                // --- 3. BUCKET RELEASE ---
                if (myBucket >= 0) // Only release if a bucket was actually claimed
                {
                    // Releasing under the lock lets a later iteration reuse this bucket and keep
                    // adding to its arrays.
                    lock(lock_obj){
                        assigned[myBucket] = 0;
                    }
                }
                return;
            })  ;  // end of buckets parallel loop

            //perform word or double word merge of intermediate arrays so that only arrays, not values, need to be synchronized

                t.stop();

                InMemoryDatabase.mainLoopTimer.addElapsed(t);

// A cancellation seen during the row loop only stops that loop early, so partial totals are
// dropped here.
if(token.IsCancellationRequested)
{
    return null;
}

        var t_red = new Timer();
        t_red.start();

            // Merge output buckets, reducing threads by 2x each pass
            // reduces set of parallel threads by 2x to reduce them all to a single *merged* set of results
            var mergeFunc = new mergeArr(nextParam => { // merge tout in to tin
                var t_in_bucket = nextParam.p1;
                var t_out_bucket = nextParam.p2;


            var t_total0In = t_total0[t_in_bucket];  // Retrieve arrays for the 'In' bucket (target)
            var t_total0agg = t_total0[t_out_bucket];
            var t_total1In = t_total1[t_in_bucket];
            var t_totalb1In = t_totalb1[t_in_bucket];

            var t_total1agg = t_total1[t_out_bucket];
            var t_totalb1agg = t_totalb1[t_out_bucket];

            // Groups present only in the out bucket are moved by reference. Groups present in both
            // are merged by CDMerge, which also returns the resulting list for the in bucket.
            for (int d = 0; d < groupFieldCount; d++)
            {
                if (t_groupRowExists[t_out_bucket][d] == 1)
                {
                    if (t_groupRowExists[t_in_bucket][d] == 0)
                    {
                        t_groupRowExists[t_in_bucket][d] = 1;
                        t_total0In[d] = t_total0agg[d];
                        t_total1In[d] = t_total1agg[d];
                        t_totalb1In[d] = t_totalb1agg[d];
                    }
                    else
                    {
                        CDMerge.SyncMerge(t_total1In, ref t_total1In[d], t_totalb1In[d], t_totalb1agg[d], cd_size1, out t_totalb1In[d]);
                    }
                }
            }
               
                return t_in_bucket; // Return the updated 'In' bucket index
            });


            // --- PARALLEL REDUCTION LOGIC ---
            List<int> remainingBuckets = new List<int>();
            for (int i = 0; i < buckets; i++)
            {
                // Bucket 0 is always included because it is allocated before the parallel loop,
                // even if no chunk ran.
                if (i == 0 || utilized[i] == 1)
                {
                    remainingBuckets.Add(i);
                }
            }

            while (remainingBuckets.Count > 1)
            {
                if(token.IsCancellationRequested)
                {
                    return null;
                }

                // Prepare pairs for merging
                List<int> newMerge = new List<int>();

                var nextFeed = new List<int2p>();

                int currentMergePairs = 0;
                int in_bucket_position = 0;
                int out_bucket_position = 1;

                // Pairs are formed by position: (0,1), (2,3), and so on. For example, 5 buckets
                // give 2 pairs plus one carried bucket, then 3 remain, then 2, then 1.
                while (currentMergePairs < remainingBuckets.Count / 2)
                {
                    var nextParam = new int2p();
                    nextParam.p1 = remainingBuckets[in_bucket_position];
                    nextParam.p2 = remainingBuckets[out_bucket_position];
                    nextFeed.Add(nextParam);
                    currentMergePairs++;
                    in_bucket_position = in_bucket_position + 2;
                    out_bucket_position = out_bucket_position + 2;
                }

                // Pairs never share a bucket, so merges in the same round touch disjoint
                // per-bucket arrays.
                System.Threading.Tasks.Parallel.ForEach(nextFeed, parallelOptions, nextParam =>
                {
                    // The mergeArr function takes the destination bucket (p1) and the source bucket (p2)
                    // and merges them, returning the 'destination' bucket index (inBucket) which contains the result.
                    // Example: nextFeed.Add(new int2p { p1 = 0, p2 = 1 }) merges 1 into 0.

                    var mergedResultBucket = mergeFunc(nextParam);

                    lock (newMerge)
                    {
                        newMerge.Add(mergedResultBucket);
                    }
                });

                if(token.IsCancellationRequested)
                {
                    return null;
                }

                // With an odd count, the last bucket has no partner and passes to the next round
                // unchanged.
                if(remainingBuckets.Count % 2 == 1)
                {
                    newMerge.Add(remainingBuckets[remainingBuckets.Count-1]);
                }

                // The results of the merges (stored in the p1 buckets) become the input for the next pass.
                remainingBuckets = newMerge;
            }

            // The final result is stored in the p1 index of the last bucket remaining.
            if (remainingBuckets.Count > 0)
            {
            finalBucket = remainingBuckets[0];
            }
            else
            {
                finalBucket = 0;
            }

        t_red.stop();
        InMemoryDatabase.reductionTimer.addElapsed(t_red);
        }

if(token.IsCancellationRequested)
{
    return null;
}

        var tableResult = new InMemoryTable(2);

// compress final table

var rowCount = 0;

// Present groups are compacted to the front in place. rowCount never exceeds i, so no slot is
// overwritten before it is read. For example, present groups 2 and 5 become rows 0 and 1.
for (int i = 0; i < groupFieldCount; i++)
{
    var t_merged0 = t_groupRowExists[finalBucket];
    if (t_merged0[i] == 1)
    {
        t_total0[finalBucket][rowCount] = t_total0[finalBucket][i]; 
        t_total1[finalBucket][rowCount] = t_total1[finalBucket][i];
        t_totalb1[finalBucket][rowCount] = t_totalb1[finalBucket][i];
        rowCount = rowCount + 1;
    }
}

        var t_process = new Timer();
        t_process.start();

        InMemoryDatabase.processTimer.addElapsed(t_process);
            // The two output columns are built concurrently. Each branch only reads and nulls its
            // own array set.
            System.Threading.Tasks.Parallel.Invoke(parallelOptions, () =>
            {
                tableResult.processOutput(outputNames[0], t_total0[finalBucket], rowCount, "System.String", xref_t1_c1, 0, compileResults);
                t_total0 = null;
            }, () => {

                // cd_values1 is passed as the number of distinct values the bitmaps can hold.
                tableResult.processOutputCD(outputNames[1], t_total1[finalBucket], t_totalb1[finalBucket], rowCount, 1, compileResults, cd_values1);
                t_total1 = null; 
            });

        t_process.stop();

        InMemoryDatabase.processTimer.addElapsed(t_process);

                if(token.IsCancellationRequested)
                {
                    return null;
                }

        tableResult.isCompiled = compileResults;
        tableResult.compileColumnLookup();

        return tableResult;
        // ended query
    }
}
