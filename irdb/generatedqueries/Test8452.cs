/*
 * Adds the integer constant once for each row in a clustered-index row range of the first table,
 * in parallel, and returns the sum as a single long. Rows are cut into chunks. Each Parallel.For
 * body takes its chunk number from a shared interlocked counter, borrows a free accumulator bucket
 * under a lock, accumulates locally, then writes back and releases the bucket. The buckets that
 * were used are reduced pairwise into one, and that bucket's total and row-seen flag become the
 * only column of the result. Cancellation returns null between phases.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Diagnostics.Eventing.Reader;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Runtime;
using System.Threading;
using System.Threading.Tasks;

namespace irdb
{
	public class Test8452 : ExecQuery
	{
		public InMemoryTable ExecuteQuery(InMemoryDatabase db, List<Expression> constants, ClusteredIndexHelper clusteredIndexHelper, int upperBoundRowLimit, List<string> tableNames, List<string> fieldNames, List<string> outputNames, long groupFieldCountL, List<int> cd_sizes, List<InMemoryIndex> indexes, List<int> childColumnSizes, bool compileResults, List<InMemoryColumnBase> insubs, List<uint[]> insubsarr, List<int[]> inshortvalues, List<long> radixes, int endLimit, Dictionary<int, SumDistinctList> distinctListDict, Dictionary<int, StatsList> statsListDict, InMemoryQuery q, CancellationToken token)
		{
			int bigChunkSize = 8192;
			int bigChunkSizeD = Math.Min(bigChunkSize, 1 + (upperBoundRowLimit >> 14));
			int const_0 = constants[0].getIntConst();
			object lock_obj = new object();
			int buckets = 8;
			int[] assigned = new int[buckets];
			int finalBucket = 0;
			// Handle possibility that first call of this query was cancelled
			for (int i = 0; i < buckets; i++)
			{
				assigned[i] = 0;
			}
			int[] utilized = new int[buckets];
			if (token.IsCancellationRequested)
			{
				return null;
			}
			ParallelOptions po = new ParallelOptions();
			// Eight concurrent bodies match the eight buckets, so every body finds one bucket
			// unassigned.
			po.MaxDegreeOfParallelism = buckets;
			po.CancellationToken = token;
			long[] t_total0 = new long[buckets];
			byte[] t_groupRowExists = new byte[buckets];
			InMemoryTable firstTableQDB = q.getTableFromQueryDB(tableNames[0]);
			int tmp_rowCount0 = firstTableQDB.rowCount;
			bool cidt0 = firstTableQDB.containsDeletedRows;
			byte[] idr0 = firstTableQDB.isRowDeleted;
			{
				if (token.IsCancellationRequested)
				{
					return null;
				}
				Timer mainLoop = new Timer();
				mainLoop.start();
				int mainLoopStart = clusteredIndexHelper.startRow;
				// The +1 turns the inclusive endRow into an exclusive bound, and rowCount caps it.
				int mainLoopEnd = Math.Min(1 + clusteredIndexHelper.endRow, tmp_rowCount0);
				int mainLoopRows = mainLoopEnd - mainLoopStart;
				// For example, 2500 rows gives min(1000, 1 + 2) = 3 chunks.
				int parallel_chunks = Math.Min(1000, 1 + mainLoopRows / 1000);
				long kkbase = 0;
				Parallel.For(0, parallel_chunks, po, k2 => {
					// Each body takes the next counter value, so the chunks get distinct indices
					// from 0 to parallel_chunks - 1 in the order the bodies start, whatever k2 is.
					long kk = Interlocked.Increment(ref kkbase)-1;
					// Choose a bucket.
					int b = -1;
					bool added_bucket = false;
					lock (lock_obj)
					{
						// Buckets already utilized are reused first. Only when all of them are
						// taken is a new bucket claimed and marked utilized.
						for (int index = 0; index < buckets; index++)
						{
							if (assigned[index] == 0 && utilized[index] == 1)
							{
								assigned[index] = 1;
								b = index;
								break;
							}
						}
						if (b == -1)
						{
							// Allow more buckets to be used until there are all locked up.
							for (int index = 0; index < buckets; index++)
							{
								if (assigned[index] == 0)          // if no thread has locked onto this index
								{
									assigned[index] = 1;
									utilized[index] = 1;
									added_bucket = true;
									b = index;
									break;
								}
							}
						}
					}
					// Locals avoid touching the shared arrays for every row; bucket b is
					// exclusively held until it is released below.
					long total0 = t_total0[b];
					byte groupRowExists = t_groupRowExists[b];
					bool canSkip = false;
					// With 2500 rows and 3 chunks, kk = 1 covers rows 833 up to 1666; using long
					// keeps mainLoopRows * (1+kk) from overflowing.
					int startRow = mainLoopStart + (int)(((long)mainLoopRows) * (kk) / parallel_chunks);
					int endRow = mainLoopStart + (int)(((long)mainLoopRows) * (1+kk) / parallel_chunks);
					if (kk == parallel_chunks)
					{
						endRow = mainLoopEnd;
					}
					for (int i = startRow; i < endRow; i++)
					{
						if (token.IsCancellationRequested)
						{
							break;
						}
						canSkip = false;
						if (groupRowExists == 0)
						{
							canSkip = true;
						}
						groupRowExists = 1;
						// The total therefore grows by const_0 for every row in the chunk.
						total0 += const_0;
						canSkip = false;
					}
					if (b >= 0)
					{
						t_total0[b] = total0;
						t_groupRowExists[b] = groupRowExists;
						// Once released, the bucket can be taken by a later chunk, which continues
						// from its stored total.
						lock (lock_obj)
						{
							assigned[b] = 0;
						}
					}
					return;
				});
				mainLoop.stop();
				InMemoryDatabase.mainLoopTimer.addElapsed(mainLoop);
				if (token.IsCancellationRequested)
				{
					return null;
				}
				Timer listMerge = new Timer();
				listMerge.start();
				// Adds bucket p2 into p1 only when p2 saw a row, marks p1 as having rows in that
				// case, and returns p1 as the survivor.
				mergeArr merge_func = new mergeArr((irdb.int2p p) =>
				{
					int b0 = p.p1;
					int bothers = p.p2;
					long total0 = t_total0[b0];
					long total0b = t_total0[bothers];
					if (t_groupRowExists[bothers] == 1)
					{
						if (t_groupRowExists[b0] == 0)
						{
							t_groupRowExists[b0] = 1;
						}
						total0 = total0 + total0b;
					}
					t_total0[b0] = total0;
					return b0;
				});
				List<int> bucketNos = new List<int>();
				for (int i = 0; i < buckets; i++)
				{
					// Bucket 0 is always kept, so the reduction has at least one entry.
					if (i == 0 || utilized[i] == 1)
					{
						bucketNos.Add(i);
					}
				}
				while (bucketNos.Count > 1)
				{
					if (token.IsCancellationRequested)
					{
						return null;
					}
					List<int> newMerge = new();
					List<int2p> mergeParams = new List<int2p>();
					int count = 0;
					int iip = 0;
					int iip2 = 1;
					// Each round halves the list. For example, five buckets give two parallel
					// merges plus the carried last bucket, then one merge plus a carry, then one
					// final merge.
					while (count < bucketNos.Count / 2)
					{
						int2p param = new int2p();
						param.p1 = bucketNos[iip];
						param.p2 = bucketNos[iip2];
						mergeParams.Add(param);
						count++;
						iip = iip + 2;
						iip2 = iip2 + 2;
					}
					Parallel.ForEach(mergeParams, po, nextParam =>
					{
						int newv = merge_func(nextParam);
						lock (newMerge)
						{
							newMerge.Add(newv);
						}
						return;
					});
					if (token.IsCancellationRequested)
					{
						return null;
					}
					if (bucketNos.Count % 2 == 1)
					{
						newMerge.Add(bucketNos[bucketNos.Count - 1]);
					}
					bucketNos = newMerge;
				}
				finalBucket = bucketNos.Count > 0 ? bucketNos[0] : 0;
				listMerge.stop();
				InMemoryDatabase.reductionTimer.addElapsed(listMerge);
			}
			if (token.IsCancellationRequested)
			{
				return null;
			}
			InMemoryTable tableResult = new InMemoryTable(1);
			Timer process = new Timer();
			process.start();
			InMemoryDatabase.processTimer.addElapsed(process);
			// The null indicator passed is whether the final bucket never saw a row.
			Parallel.Invoke(po,
			() => { tableResult.processOutputGen<long>(outputNames[0], t_total0[finalBucket], "System.Int64", 0, t_groupRowExists[finalBucket] == 0, compileResults, true); return; }
			);
			process.stop();
			InMemoryDatabase.processTimer.addElapsed(process);
			if (token.IsCancellationRequested)
			{
				return null;
			}
			tableResult.isCompiled = compileResults;
			tableResult.compileColumnLookup();
			return tableResult;

		}
	}
}
