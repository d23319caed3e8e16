/*
 * Builds C# source fragments, as strings, that are spliced into generated query code to split work
 * across buckets run under Parallel, and then merge the per-bucket results. The fragments depend
 * on each other's declarations. getParallelSetup declares lock_obj, buckets, assigned, utilized,
 * finalBucket and parallel_options, and getParallelDetailSetup adds recordPointers. The
 * allocation, loop-setup and reduction fragments read those names, together with token,
 * assigned_index, limitReached, bucketEndLimit and endLimit from the surrounding generated code.
 * The constructor fixes the bucket count that is written into the setup text, while
 * getParallelOptions gives a degree of parallelism for callers outside the fragments.
 */
using Antlr4.Runtime.Dfa;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System.Collections.Concurrent;
using System.Text;
using System.Threading.Tasks;

namespace irdb
{
    public class ParallelHelper
    {

		/// <summary>
		/// Optional hook. When set, getParallelOptions passes each new ParallelOptions to it after
		/// the default limit is chosen, so the hook can change the values.
		/// </summary>
		public static PermuteParallelOptions permuteParallelOptions;

        /// <summary>
        /// Bucket count written into the generated setup code; the constructor replaces the initial
        /// 1.
        /// </summary>
        int buckets = 1;
        public ParallelHelper ( InMemoryQuery query, AggFields aggFields )
        {
            // Starts at one bucket per processor and halves for wide or large aggregate queries.
            // Example: 64 processors and an aggregative query with 3 select fields gives 64 > 16,
            // so 32. With ARRAY grouping, over 3,000,000 group values and no WHERE, it is halved
            // again to 16. With 8 processors and 4 select fields nothing is halved.
            buckets = Environment.ProcessorCount;
			int processorCount = buckets;

            // Queries that are not aggregative, or that run with two or fewer processors, keep one
            // bucket per processor.
            if ( buckets>2 && query.isAggregative() )
            {
                if ( query.getSelectFields().Count>5 || processorCount>16)
                {
                    buckets = buckets / 2;

                    if ( aggFields.groupAlg == GroupAlg.ARRAY && aggFields.groupFieldCountL > 3000000 && processorCount>32 &&query.getWhere()==null )
                    {
						buckets = buckets / 2;
                    }
                }
            }

			// A positive maxCpus caps the result; zero or less leaves it uncapped.
			if ( InMemoryDatabase.maxCpus>0 && buckets>InMemoryDatabase.maxCpus)
			{
				buckets = InMemoryDatabase.maxCpus;
			}
		}

        /// <summary>
        /// The limit is maxCpus when positive, otherwise the processor count; there is no halving
        /// for query shape as in the constructor.
        /// </summary>
        public static ParallelOptions getParallelOptions()
        {
            ParallelOptions par_options = new ParallelOptions();

			if ( InMemoryDatabase.maxCpus > 0 )
			{
				par_options.MaxDegreeOfParallelism = InMemoryDatabase.maxCpus;
			} else
			{
				par_options.MaxDegreeOfParallelism = Environment.ProcessorCount;
			}

            if (permuteParallelOptions != null)
            {
                permuteParallelOptions.permuteParallelOptions(par_options);
            }
            
            return par_options;
		}

		public string getParallelSetup()
        {
            // assigned marks buckets a worker currently holds, and utilized marks buckets that
            // have ever held data; both start at zero. The early cancellation check makes the
            // generated method return null before any parallel work, and the token is also placed
            // in parallel_options so Parallel calls stop when it is cancelled.
            return @"
/*ParallelHelper - getParallelSetup */
Object lock_obj = new Object();
	int buckets = "+buckets.ToString()+@";			
	int [] assigned = new int[buckets];
    int finalBucket=0;
    for ( int zz=0;zz<buckets;zz++ ) {
		assigned[zz]=0;
	}

    int [] utilized = new int[buckets];
    int utilizedCount=0;    
	
    if ( token.IsCancellationRequested) { return null; }
	ParallelOptions parallel_options = new ParallelOptions();
	parallel_options.MaxDegreeOfParallelism = buckets;
    parallel_options.CancellationToken = token;
    ";
        }

        public string getParallelDetailSetup ()
        {
            // Per-bucket row count for detail output, which genFurtherDetailLoopSetup reads by
            // assigned_index; no2DArrayBuckets comes from the surrounding generated code.
            return @"
            int [] recordPointers = new int[buckets];
            for (int zz = 0; zz < buckets; zz++)
            {
                recordPointers[zz] = 0;
            }
            int nextRecordD1=0;
            int []blockCounts= new int[no2DArrayBuckets];
            Object lock_newBlockObject = new Object();
";
		} 

        public static string genAllocateAssignedIndex ( AggFields aggFields )
        {
            string output = "";

			// The first pass prefers a free bucket that already holds data, so partial results
			// keep collecting in fewer buckets. Only when none exists does the second pass take a
			// fresh bucket and mark it utilized. The whole search runs under lock_obj so two
			// workers cannot claim the same bucket. The -1 test relies on the surrounding code
			// setting assigned_index to -1 first; if every bucket is held, it keeps that value.
			output= @" /*ParallelHelper - genAllocateAssignedIndex */					
                        bool assigned_bucket=false;
					    lock (lock_obj)
					    {
                                int pp=0;
							    for (; pp < buckets; pp++)
							    {
								    if (assigned[pp] == 0 && utilized[pp]==1)
								    {
									    assigned[pp] = 1;
									    assigned_index = pp;
									    break;
								    }
							    }

                                if ( assigned_index==-1 ) {
                                    for (pp=0; pp < buckets; pp++)
							        {
								        if (assigned[pp] == 0)
								        {
									        assigned[pp] = 1;
                                            utilized[pp]=1;
                                            assigned_bucket=true;
									        assigned_index = pp;
                                            break;
								        }
							        }
                                }
					    }";

			// Only a freshly claimed bucket runs the array initialisation code, with its vv
			// placeholder rewritten to assigned_index; a reused bucket keeps its data.
			output += "if (assigned_bucket) { "+aggFields.arrayLoopCode.Replace("vv", "assigned_index")?.ToString() +"}";

            if ( InMemoryDatabase.DEBUG_LOW_LEVEL_QUERY_STATS )
            {
                // k is a variable of the enclosing generated loop.
                output += "ConLogger.WriteLine ( System.Environment.CurrentManagedThreadId +  \" Allocated Chunk \" + k + \" index=\" +  assigned_index );";
            }
			return output;
		}

        public static string genFurtherDetailLoopSetup(InMemoryQuery query)
        {
            // Splits the bucket's row count into a block number and an offset within blocks of
            // 16384 rows. For example, 40000 gives groupRowD1 = 2 and groupRowD2 = 7232, since 2 ×
            // 16384 = 32768.
            string output = @" int groupRowCount=recordPointers[assigned_index];
            int groupRow=0;
            int groupRowD1=groupRowCount>>14;
            int groupRowD2=groupRowCount&16383;
            ";
			if (query.applyDetailLimitStop())
            {
                // When the detail limit applies, a bucket past bucketEndLimit sets the shared
                // limitReached flag and releases its bucket so that assigned stays accurate. It
                // then returns out of the enclosing worker body.
                output = output + @"if (limitReached || groupRowCount>bucketEndLimit) {
                            limitReached=true;
                            assigned[assigned_index]=0;
                            return;
                    }";
            }

            return output;
        }


		public static string genFurtherDetailLoopSetupInWhere(InMemoryQuery query)
		{
			// Same as genFurtherDetailLoopSetup but assigns to variables the surrounding code has
			// already declared, so it can be emitted again in the same scope.
			string output = @" groupRowCount=recordPointers[assigned_index];
            groupRow=0;
            groupRowD1=groupRowCount>>14;
            groupRowD2=groupRowCount&16383;
            ";
			if (query.applyDetailLimitStop())
			{
				output = output + @"if (limitReached || groupRowCount>bucketEndLimit) {
                            limitReached=true;
                            assigned[assigned_index]=0;
                            return;
                    }";
			}

			return output;
		}

		public static string genFurtherDetailLoopSetupNull(InMemoryQuery query)
        {
            // For code with no assigned bucket: all counters start at zero, and only limitReached
            // is checked, with no bucket to release.
            string output = @" int groupRowCount=0;
            int groupRow=0;
            int groupRowD1=0;
            int groupRowD2=0;
            ";
			if (query.applyDetailLimitStop())
			{
				output = output + @"if (limitReached ) {
                            limitReached=true;
                            return;
                    }";
			}

			return output;
		}

		/// <summary>
		/// Adds the smaller set into the larger and returns the larger, so callers must use the
		/// return value; either argument may be changed in place. A null argument returns the other
		/// one unchanged, and on equal counts set1 is merged into set2.
		/// </summary>
		public static HashSet<T> mergeHashSet<T>(HashSet<T> set1, HashSet<T> set2)
        {
            if (set1 == null)
            {
                return set2;
            }

            if (set2 == null) { return set1; }

            if ( set1.Count>set2.Count)
            {
				foreach (T item in set2)
				{
					set1.Add(item);
				}

				return set1;
            }

			foreach (T item in set1)
			{
				set2.Add(item);
			}
			return set2;
		}

        /// <summary>
        /// Works like mergeHashSet but appends and keeps duplicates. With set1 of 2 items and set2
        /// of 5, set1's items go after set2's and set2 is returned, so the order of the result
        /// depends on the sizes.
        /// </summary>
        public static List<T> mergeList<T>( List<T> set1, List<T> set2)
        {
			if (set1 == null)
			{
				return set2;
			}

			if (set2 == null) { return set1; }

			if (set1.Count > set2.Count)
			{
				set1.AddRange(set2);
				return set1;
			}
			set2.AddRange(set1);
			return set2;
		}

		public static StringBuilder getParallelReductionHelper(StringBuilder reductionInnerLoop, AggFields aggFields)
        {
			// Emits a merge lambda m that folds bucket p.p2 into p.p1 through the supplied inner
			// loop and returns the destination, followed by a pairwise tree reduction over the
			// buckets.
			StringBuilder output = new StringBuilder(@" /*ParallelHelper - getParallelReductionHelper */
            mergeArr m = (p) =>
            {
                //ConLogger.WriteLine(""Merging "" + p.p1 + "","" + p.p2);
                int destBucket = p.p1;
                int bucketIndex = p.p2; ");

			output.Append(reductionInnerLoop);
            // Bucket 0 always enters the merge list. Other buckets enter only if utilized, and for
            // HASH grouping only if they hold rows.
            output.Append(@"
                return destBucket;
            };

            
            List<int> mergeList = new List<int>();
            for (int i = 0; i < buckets; i++)
            {
                if (i==0 || (utilized[i]==1 ");

			if (aggFields.groupAlg == GroupAlg.HASH)
            {
				output.Append(" && t_groupRowCount[i]>0   ");
			}
            output.Append(" ) )");
			output.Append(@"
                {
                    mergeList.Add(i);
                }
            }");

			if (aggFields.groupAlg == GroupAlg.HASH && aggFields.applyAggLimitStop)
			{
                output.Append("bool foundFinalBucket = false;");
			}

            output.Append(@"while (mergeList.Count > 1)
            {
                if ( token.IsCancellationRequested) { return null;} ");

			if (aggFields.groupAlg == GroupAlg.HASH && aggFields.applyAggLimitStop)
			{
				// With a HASH aggregate limit, any bucket already holding more rows than endLimit
				// becomes the final bucket, and merging stops early.
				output.Append(@"
                foreach (int mergeBucketIndex in mergeList)
                {
                    if (t_groupRowCount[mergeBucketIndex] > endLimit)
                    {
                        foundFinalBucket = true;
                        finalBucket = mergeBucketIndex;

                        break;

                    }
                }

                if ( foundFinalBucket)
                {
                    break;
                }");
			}

			// Each round pairs neighbouring entries and merges the pairs in parallel, while an odd
			// last entry passes through. With buckets 0 to 4, pairs (0,1) and (2,3) leave 0, 2 and
			// then 4. The next round merges (0,2), leaving two entries, and then one. newMerge
			// fills in completion order, not bucket order.
			output.Append(@"            
                List<int> newMerge = new List<int>();

                List<int2p> mergeParams = new List<int2p>();

                for (int kk = 0,  param1 = 0, param2 = 1; kk < mergeList.Count / 2; kk++, param1 += 2, param2 += 2)
                {
                    int2p newParam = new int2p();
                    newParam.p1 = mergeList[param1];
                    newParam.p2 = mergeList[param2];
                    mergeParams.Add(newParam);
                
                }

                Parallel.ForEach(mergeParams, parallel_options,nextParam => { 
                       int newNumber = m(nextParam);
                       lock (newMerge) {
                            newMerge.Add(newNumber); 
                       }
                });

                if ( token.IsCancellationRequested) { return null;}
            
                if ((mergeList.Count % 2) == 1)
                {
                    newMerge.Add(mergeList[mergeList.Count - 1]);
                }

                mergeList = newMerge;

            }
            
");

			if (aggFields.groupAlg == GroupAlg.HASH && aggFields.applyAggLimitStop)
			{
                output.Append("if (!foundFinalBucket) { ");
			}
            // Falls back to bucket 0 only when the list is empty; when the early stop found a
            // bucket, this assignment is skipped.
            output.Append("finalBucket = mergeList.Count>0? mergeList[0]:0;\r\n");

			if (aggFields.groupAlg == GroupAlg.HASH && aggFields.applyAggLimitStop)
			{
				output.Append("} ");
			}

			return output;
		}
    }
}
