/*
 * Produces a one-column result: for each row of the first table in the clustered-index row range,
 * the row's compiled ushort code is copied once for every entry in that code's one-to-many index
 * range. Parallel chunks each claim one of eight buckets, and each bucket appends into 16384-slot
 * blocks taken from a shared pool. Per-block fill counts go in array_19_24. After the loop the
 * counts are summed, and the blocks, counts and the column's xref are handed to processOutput2D to
 * build the output table.
 */
using irdb;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

public class Test19397 : irdb.ExecQuery
{
  public InMemoryTable ExecuteQuery(InMemoryDatabase db, List<Expression> constants, ClusteredIndexHelper clusteredIndexHelper, int upperBoundRowLimit, List<string> tableNames, List<string> fieldNames, List<string> outputNames, long groupFieldCountL, List<int> cd_sizes, List<InMemoryIndex> indexes, List<int> childColumnSizes, bool compileResults, List<InMemoryColumnBase> insubs, List<uint[]> insubsarr, List<long> radixes, int endLimit, Dictionary<int, SumDistinctList> distinctListDict, Dictionary<int, StatsList> statsListDict, InMemoryQuery q, CancellationToken token)
  {
    // One block holds 16384 entries; for example, upperBoundRowLimit 1,000,000 gives 256 + 61 =
    // 317 block slots.
    int blockCapacity = (256 + (upperBoundRowLimit >> 14));
    Math.Min(8192, (1 + (upperBoundRowLimit >> 14)));
    InMemoryColumn<int> inMemoryColumn1_19 = (InMemoryColumn<int>)q.getColumnFromQueryDB(tableNames[0], fieldNames[0]);
    ushort[] array_19_0 = inMemoryColumn1_19.compiledValuesushort;
    int[] array_19_1 = inMemoryColumn1_19.xref;
    InMemoryColumn<int> inMemoryColumn2_19 = (InMemoryColumn<int>)q.getColumnFromQueryDB(tableNames[1], fieldNames[1]);
    ushort[] array_19_3 = inMemoryColumn2_19.compiledValuesushort;
    int[] array_19_4 = inMemoryColumn2_19.xref;
    // Guards assigned and utilized so that no two chunks claim the same bucket at once.
    object lock_obj = new object();
    int buckets = 8;
    int[] assigned = new int[buckets];
    for (int index = 0; index < buckets; index++)
    {
      assigned[index] = 0;
    }
    // Marks buckets used earlier, so a later chunk can continue filling that bucket's partly
    // filled block.
    int[] utilized = new int[buckets];
    if (token.IsCancellationRequested)
    {
      return null;
    }
    ParallelOptions parallelOptions = new ParallelOptions();
    parallelOptions.MaxDegreeOfParallelism = buckets;
    parallelOptions.CancellationToken = token;
    // Each bucket's pointer holds the block index in its high bits and the offset in its low 14
    // bits; 16385 means block 1, offset 1.
    int[] recordPointers = new int[buckets];
    for (int index = 0; index < buckets; index++)
    {
      recordPointers[index] = 0;
    }
    // Count of blocks handed out so far, changed only under lock_newBlockObject; it also bounds
    // the block loops after the parallel step.
    int nextRecordD1 = 0;
    // Number of filled entries in each block.
    int[] array_19_24 = new int[blockCapacity];
    object lock_newBlockObject = new object();
    ushort[][] array_19_26 = new ushort[blockCapacity][];
    InMemoryTable table_19_0 = q.getTableFromQueryDB(tableNames[0]);
    int row_size_19_0 = table_19_0.rowCount;
    bool boolean_19_1 = table_19_0.containsDeletedRows;
    bool[] array_19_5 = table_19_0.isRowDeleted;
    InMemoryTable table_19_1 = q.getTableFromQueryDB(tableNames[1]);
    int row_size_19_1 = table_19_1.rowCount;
    bool boolean_19_4 = table_19_1.containsDeletedRows;
    bool[] array_19_6 = table_19_1.isRowDeleted;
    InMemoryIndex inMemoryIndex_19_0 = indexes[0];
    int full_size_19_0 = childColumnSizes[0];
    // For a key value v, entries otm_range_start[v] through otm_range_end[v] of otm_ranges are its
    // matching child rows.
    int[] array_19_9 = inMemoryIndex_19_0.otm_range_start;
    int[] array_19_10 = inMemoryIndex_19_0.otm_range_end;
    int[] array_19_11 = inMemoryIndex_19_0.otm_ranges;
    {
      if (token.IsCancellationRequested)
      {
        return null;
      }
      irdb.Timer task_19_0 = new irdb.Timer();
      task_19_0.start();
      int mainLoopStart = clusteredIndexHelper.startRow;
      int endRowExclusive = 1 + clusteredIndexHelper.endRow;
      int mainLoopEnd = Math.Min(endRowExclusive, row_size_19_0);
      int mainLoopRows = mainLoopEnd - mainLoopStart;
      // For example, 2500 rows give min(1000, 1 + 2) = 3 chunks.
      int parallel_chunks = Math.Min(1000, (1 + mainLoopRows / 1000));
      Parallel.For(0, parallel_chunks, parallelOptions, delegate(long j)
      {
        int bucket = -1;
        int recordPointer;
        lock (lock_obj)
        {
          // A bucket that is used but idle is preferred, so its open block fills before a new one
          // is taken.
          for (int index = 0; index < buckets; index++)
          {
            if (assigned[index] == 0 && utilized[index] == 1)
            {
              assigned[index] = 1;
              bucket = index;
              break;
            }
          }
          if (bucket == -1)
          {
            for (int index = 0; index < buckets; index++)
            {
              if (assigned[index] == 0)
              {
                assigned[index] = 1;
                utilized[index] = 1;
                bucket = index;
                break;
              }
            }
          }
        }
        recordPointer = recordPointers[bucket];
        int blockIndex = recordPointer >> 14;
        int blockOffset = recordPointer & 16383;
        ushort[] currentBlock = array_19_26[blockIndex];
        // With 2500 rows and 3 chunks, the bounds are 0–833, 833–1666 and 1666–2500 from
        // mainLoopStart.
        int chunkStart = mainLoopStart + (int)(mainLoopRows * j / parallel_chunks);
        int chunkEnd = mainLoopStart + (int)(mainLoopRows * (j + 1) / parallel_chunks);
        if (j == parallel_chunks)
        {
          chunkEnd = mainLoopEnd;
        }

        for (int i = chunkStart; i < chunkEnd; i++)
        {
          if (token.IsCancellationRequested)
          {
            break;
          }

          // The row emits one entry per index position in its code's range, so a code with three
          // matches is written three times and an empty range writes nothing.
          int rangeIndex = array_19_9[array_19_0[i]];
          while (rangeIndex <= array_19_10[array_19_0[i]])
          {
            if (token.IsCancellationRequested)
            {
              break;
            }

            if (rangeIndex < 0)
            {
              int matchRow = full_size_19_0;
            }
            else
            {
              int matchRow = array_19_11[rangeIndex];
            }

            blockIndex = recordPointer >> 14;
            blockOffset = recordPointer & 16383;
            // Offset 0 means the bucket has no block yet or its block has just filled, so a new
            // block is needed before writing.
            if (blockOffset == 0)
            {
              if (blockIndex > 0)
              {
                array_19_24[blockIndex - 1] = 16384;
              }

              lock (lock_newBlockObject)
              {
                // Blocks are handed out in order, so block n starts at pointer n << 14; when
                // nextRecordD1 reaches 131072 the shift turns negative and the limit exception is
                // thrown.
                recordPointer = nextRecordD1 << 14;
                int nextBlock;
                if (recordPointer > 2147483646 || recordPointer < 0)
                {
                  string message = "Row Limit of ";
                  nextBlock = 2147483646;
                  throw new Exception(message + nextBlock.ToString() + " exceeded.");
                }

                nextBlock = nextRecordD1;
                nextRecordD1 = nextBlock + 1;
              }

              blockIndex = recordPointer >> 14;
              array_19_26[blockIndex] = new ushort[16384];
              currentBlock = array_19_26[blockIndex];
            }

            // Stores the row's ushort code rather than its row number.
            currentBlock[blockOffset] = array_19_0[i];
            recordPointer++;
            // A block that has just filled gets its full count here, since the next allocation may
            // come from another chunk.
            if ((recordPointer & 16383) == 0)
            {
              array_19_24[blockIndex] = 16384;
            }

            rangeIndex++;
          }
        }

        if (bucket >= 0)
        {
          if (recordPointer > 0)
          {
            // The pointer is saved so the next chunk using this bucket keeps writing in the same
            // block, and a partial block gets its exact count.
            recordPointers[bucket] = recordPointer;
            if ((recordPointer & 16383) != 0)
            {
              array_19_24[recordPointer >> 14] = (recordPointer & 16383);
            }
          }

          lock (lock_obj)
          {
            // Frees the bucket for another chunk; utilized stays set.
            assigned[bucket] = 0;
          }
        }
      });
      task_19_0.stop();
      InMemoryDatabase.mainLoopTimer.addElapsed(task_19_0);
    }

    if (token.IsCancellationRequested)
    {
      return null;
    }

    if (token.IsCancellationRequested)
    {
      return null;
    }

    InMemoryTable inMemoryTable = new InMemoryTable(1);
    int rowCount = 0;
    // Adds the counts of all allocated blocks, including partly filled ones.
    for (int i = 0; i < nextRecordD1; i++)
    {
      rowCount += array_19_24[i];
    }

    irdb.Timer task_19_1 = new irdb.Timer();
    task_19_1.start();
    InMemoryDatabase.processTimer.addElapsed(task_19_1);
    Parallel.Invoke(parallelOptions, delegate
    {
      // The column's xref is passed with the blocks and counts; the block array is then released.
      inMemoryTable.processOutput2D<int>(outputNames[0], array_19_26, rowCount, typeof(int).ToString(), array_19_1, 0, array_19_24, nextRecordD1, compileResults, false);
      array_19_26 = null;
    });
    task_19_1.stop();
    InMemoryDatabase.processTimer.addElapsed(task_19_1);
    if (token.IsCancellationRequested)
    {
      return null;
    }

    // Builds the column lookup only after the compiled flag is set.
    inMemoryTable.isCompiled = compileResults;
    inMemoryTable.compileColumnLookup();
    return inMemoryTable;
  }
}
