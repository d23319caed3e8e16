/*
 * Writes typed numeric, decimal and Guid arrays to the underlying stream in chunks staged through
 * one 100000-byte scratch array. It can also record where each table column begins and patch a
 * block-statistics header once data is written. Both extras are opt-in: markColumn does nothing
 * until trackColumnStarts has run, and writeBlockStats and mergeBlockStats do nothing until
 * trackBlockStats or trackFlushedBlockStats has set blockStats. The expected order is to start
 * stats tracking, write the data, then call writeBlockStats, which seeks back to patch the header.
 * A queue of reusable byte arrays is handed out by getBuffer and taken back by returnBuffer.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Text;
using System.IO;
using System.Linq.Expressions;
using System.Runtime.Caching;
using System.Security.AccessControl;
using System.Security.Principal;

using System.Runtime.CompilerServices;

namespace irdb.io
{
    // subclass that can track loaded column positions
    //
    public class BinaryWriterArray : BinaryWriter
    {
        /// <summary>
        /// Pool of reusable I/O arrays, created lazily on the first getBuffer call. returnBuffer
        /// enqueues into it, so getBuffer must have run at least once before any buffer is
        /// returned.
        /// </summary>
        ConcurrentQueue<byte[]> byteBuffers = null;
        /// <summary>
        /// Maps "table$$$$column" keys, compared case-insensitively, to the stream offset where
        /// that column was marked. Null means column tracking is off.
        /// </summary>
        public Dictionary<String, long> columnStarts;
        /// <summary>
        /// Statistics for the block being written. While this is null, writeBlockStats and
        /// mergeBlockStats do nothing.
        /// </summary>
        public BlockStats blockStats;

        /// <summary>
        /// Shared scratch space for every array Write overload, so one instance must not run two of
        /// those writes at once. Its size sets the chunk length, e.g. 25000 ints, 12500 longs or
        /// 6250 decimals per underlying Write.
        /// </summary>
        byte[] buffer = new byte[100000];

        public BinaryWriterArray(Stream output) : base(output) { }
        public BinaryWriterArray(Stream output,  Encoding encoding) : base(output, encoding) { }

        /// <summary>
        /// A second call keeps the offsets already recorded instead of clearing them.
        /// </summary>
        public void trackColumnStarts()
        {
            if (columnStarts == null)
            {
                columnStarts = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Records the current stream position only for the first mark of a table and column pair.
        /// Later marks of the same pair keep the original offset, including ones that differ only
        /// in letter case, such as Orders/Id after orders/ID (both become the key "Orders$$$$Id"
        /// under the ordinal ignore-case comparer).
        /// </summary>
        public void markColumn(string tableName, string columnName)
        {
            if (columnStarts != null)
            {
                string key = tableName + "$$$$" + columnName;
                if (!columnStarts.ContainsKey(key))
                {
                    columnStarts.Add(key, BaseStream.Position);

                    if (DiskCombiner.debug)
                    {
                        ConLogger.WriteLine(BaseStream.Position.ToString() + " " + key);
                    }
                }
            }
        }

        /// <summary>
        /// Starts a fresh statistics object whose header pointer is 10 bytes before the current
        /// position. writeBlockStats later seeks there and overwrites 8 bytes with the end-of-data
        /// offset, so those bytes must already be in the stream when this is called.
        /// </summary>
        public void trackBlockStats()
        {
            blockStats = new BlockStats();
            blockStats.headerPointer = BaseStream.Position - 10;
        }

        /// <summary>
        /// In DiskCombiner.dumb_copy_to_single_instead_of_sort_ascending() to merge multiple observations
        /// into a single segment observation, when we flush the buffer, we want to track the blockstats
        /// along the way, so we can write them to disk after dumb_copy..., but we don't want to start
        /// the block stats object tracking. The flush procedure uses the variable blockStats as a method for
        /// determining whether to track blockstats. We can also use this blockStats object as the final aggregated
        /// blockStats object in DiskCombiner.dumb_copy_to_single_instead_of_sort_ascending(),
        /// which will have the blockStats.save() method run on it after the blocks have been merged.
        /// 
        /// NOTE, the final aggregated blockStats object returned by this method CANNOT be used
        /// until after the dumb_copy block merges/mediums/flushes are complete.
        /// </summary>
        /// <returns> The completed blockStats object after a flush of every value in
        /// any block passed to BinaryWriter.Write() </returns>
        public BlockStats trackFlushedBlockStats()
        {
            // Unlike trackBlockStats, the header pointer is 0, so a later writeBlockStats patches
            // the first 8 bytes of the stream.
            blockStats = new BlockStats();
            blockStats.headerPointer = 0;
            return blockStats;
        }

        public void writeBlockStats()
        {
            if (blockStats != null)
            {
                // Captured before save runs, so the value patched into the header is where the
                // data ended, not where the saved statistics end.
                long endOfDataPosition = BaseStream.Position;
                blockStats.save(this);
                // Flushing before the seek pushes everything written so far out to the stream, so
                // the patch lands on bytes that are already there.
                Flush();
                BaseStream.Seek(blockStats.headerPointer, SeekOrigin.Begin);
                // Writes the offset as an 8-byte long. Afterwards the stream sits just past that
                // long rather than at the end, so a caller that keeps appending must seek back
                // first.
                this.Write(endOfDataPosition);
                Flush();
            }
        }

        public void mergeBlockStats(BlockStats blockStatsToMerge)
        {
            if (blockStats != null && blockStatsToMerge != null)
            {
                // The current stream position is passed along with the incoming statistics.
                // Nothing happens unless both objects exist.
                blockStats.mergeBlockStats(BaseStream.Position, blockStatsToMerge);
            }
        }

        /// <summary>
        /// Writes the first numbers.Length - endEntriesToSkip elements in memory byte order, so
        /// trailing slots can be left off, such as the extra zeroElements slots that the reader's
        /// ReadInts appends. E.g. a 10-element array with endEntriesToSkip 1 writes 9 ints, 36
        /// bytes; if endEntriesToSkip is at least the length, nothing is written.
        /// </summary>
        public void Write(int[] numbers, int endEntriesToSkip )
        {
            int numberType = sizeof(Int32);

            int fullArraysize = numbers.Length - endEntriesToSkip;

            int[] buffer2 = null;

            // arrays of length longer than the .Net Maximum return error
            //
            int maxLength = (2000000000 / numberType);

            // Buffer.BlockCopy takes int byte offsets, and an element index times 4 passes
            // int.MaxValue once it nears 537 million. Arrays longer than 500,000,000 elements
            // therefore get a typed staging array of 25000 slots.
            if (numbers.Length > maxLength)
            {
                buffer2 = new int[buffer.Length / numberType];
            }

            int bufferSize = buffer.Length;
            int loopPoint = 0;

            while (loopPoint < fullArraysize)
            {
                int writeBlockSize = fullArraysize - loopPoint;

                if (writeBlockSize > (bufferSize / numberType))
                {
                    writeBlockSize = (bufferSize / numberType);
                }

                // Chunks reaching past maxLength are moved by element index with Array.Copy into
                // buffer2, then block-copied from offset 0, so no byte offset is computed from
                // loopPoint. E.g. loopPoint 500,000,000 would otherwise need byte offset
                // 2,000,000,000 plus the chunk.
                if (loopPoint + writeBlockSize > maxLength)
                {
                    Array.Copy(numbers, loopPoint, buffer2, 0, writeBlockSize);
                    Buffer.BlockCopy(buffer2, 0, buffer, 0, writeBlockSize * numberType);
                }
                else
                {
                    Buffer.BlockCopy(numbers, loopPoint * numberType, buffer, 0, writeBlockSize * numberType);
                }

                // Only the filled prefix of buffer is written, since the final chunk is usually
                // shorter than a full one.
                Write(buffer, 0, writeBlockSize * numberType);

                loopPoint = loopPoint + writeBlockSize;
            }
        }

        /// <summary>
        /// Same chunking as the int overload with 8-byte elements: 12500 per chunk, and the staging
        /// path applies above 250,000,000 elements.
        /// </summary>
        public void Write(long[] numbers, int endEntriesToSkip)
        {
            int numberType = sizeof(Int64);

            int fullArraysize = numbers.Length - endEntriesToSkip;

            long[] buffer2 = null;

            // arrays of length longer than the .Net Maximum return error
            //
            int maxLength = (2000000000 / numberType);

            if (numbers.Length > maxLength)
            {
                buffer2 = new long[buffer.Length / numberType];
            }

            int bufferSize = buffer.Length;
            int loopPoint = 0;

            while (loopPoint < fullArraysize)
            {
                int writeBlockSize = fullArraysize - loopPoint;

                if (writeBlockSize > (bufferSize / numberType))
                {
                    writeBlockSize = (bufferSize / numberType);
                }

                if (loopPoint + writeBlockSize > maxLength)
                {
                    Array.Copy(numbers, loopPoint, buffer2, 0, writeBlockSize);
                    Buffer.BlockCopy(buffer2, 0, buffer, 0, writeBlockSize * numberType);
                }
                else
                {
                    Buffer.BlockCopy(numbers, loopPoint * numberType, buffer, 0, writeBlockSize * numberType);
                }

                Write(buffer, 0, writeBlockSize * numberType);

                loopPoint = loopPoint + writeBlockSize;
            }
        }

        /// <summary>
        /// Same as the int overload with 2-byte elements: 50000 per chunk, and the staging path
        /// applies above 1,000,000,000 elements.
        /// </summary>
        public void Write(short[] numbers, int endEntriesToSkip)
        {
            short numberType = sizeof(Int16);

            int fullArraysize = numbers.Length - endEntriesToSkip;

            short[] buffer2 = null;

            // arrays of length longer than the .Net Maximum return error
            //
            int maxLength = (2000000000 / numberType);

            if (numbers.Length > maxLength)
            {
                buffer2 = new short[buffer.Length / numberType];
            }

            int bufferSize = buffer.Length;
            int loopPoint = 0;

            while (loopPoint < fullArraysize)
            {
                int writeBlockSize = fullArraysize - loopPoint;

                if (writeBlockSize > (bufferSize / numberType))
                {
                    writeBlockSize = (bufferSize / numberType);
                }

                if (loopPoint + writeBlockSize > maxLength)
                {
                    Array.Copy(numbers, loopPoint, buffer2, 0, writeBlockSize);
                    Buffer.BlockCopy(buffer2, 0, buffer, 0, writeBlockSize * numberType);
                }
                else
                {
                    Buffer.BlockCopy(numbers, loopPoint * numberType, buffer, 0, writeBlockSize * numberType);
                }

                Write(buffer, 0, writeBlockSize * numberType);

                loopPoint = loopPoint + writeBlockSize;
            }
        }

        /// <summary>
        /// Uses 4-byte elements, so chunk size and staging threshold match the int overload.
        /// </summary>
        public void Write(float[] numbers, int endEntriesToSkip)
        {
            int numberType = sizeof(float);

            int fullArraysize = numbers.Length - endEntriesToSkip;

            float[] buffer2 = null;

            // arrays of length longer than the .Net Maximum return error
            //
            int maxLength = (2000000000 / numberType);

            if (numbers.Length > maxLength)
            {
                buffer2 = new float[buffer.Length / numberType];
            }

            int bufferSize = buffer.Length;
            int loopPoint = 0;

            while (loopPoint < fullArraysize)
            {
                int writeBlockSize = fullArraysize - loopPoint;

                if (writeBlockSize > (bufferSize / numberType))
                {
                    writeBlockSize = (bufferSize / numberType);
                }

                if (loopPoint + writeBlockSize > maxLength)
                {
                    Array.Copy(numbers, loopPoint, buffer2, 0, writeBlockSize);
                    Buffer.BlockCopy(buffer2, 0, buffer, 0, writeBlockSize * numberType);
                }
                else
                {
                    Buffer.BlockCopy(numbers, loopPoint * numberType, buffer, 0, writeBlockSize * numberType);
                }

                Write(buffer, 0, writeBlockSize * numberType);

                loopPoint = loopPoint + writeBlockSize;
            }
        }


        /// <summary>
        /// Uses 8-byte elements, with chunking and threshold as in the long overload.
        /// </summary>
        public void Write(double[] numbers, int endEntriesToSkip)
        {
            int numberType = sizeof(double);

            int fullArraysize = numbers.Length - endEntriesToSkip;

            double[] buffer2 = null;

            // arrays of length longer than the .Net Maximum return error
            //
            int maxLength = (2000000000 / numberType);

            if (numbers.Length > maxLength)
            {
                buffer2 = new double[buffer.Length / numberType];
            }

            int bufferSize = buffer.Length;
            int loopPoint = 0;

            while (loopPoint < fullArraysize)
            {
                int writeBlockSize = fullArraysize - loopPoint;

                if (writeBlockSize > (bufferSize / numberType))
                {
                    writeBlockSize = (bufferSize / numberType);
                }

                if (loopPoint + writeBlockSize > maxLength)
                {
                    Array.Copy(numbers, loopPoint, buffer2, 0, writeBlockSize);
                    Buffer.BlockCopy(buffer2, 0, buffer, 0, writeBlockSize * numberType);
                }
                else
                {
                    Buffer.BlockCopy(numbers, loopPoint * numberType, buffer, 0, writeBlockSize * numberType);
                }

                Write(buffer, 0, writeBlockSize * numberType);

                loopPoint = loopPoint + writeBlockSize;
            }
        }


        /// <summary>
        /// Decimals are not copied as a block. Each is split by decimal.GetBits into four ints (16
        /// bytes) laid out one after another, 6250 per chunk, and the reader's ReadDecimals
        /// rebuilds each value from those four ints in the same order.
        /// </summary>
        public void Write(decimal[] numbers, int endEntriesToSkip)
        {
            int numberType = sizeof(decimal);

            int fullArraysize = numbers.Length - endEntriesToSkip;

            int bufferSize = buffer.Length;
            int loopPoint = 0;

            while (loopPoint < fullArraysize)
            {
                int writeBlockSize = fullArraysize - loopPoint;

                if (writeBlockSize > (bufferSize / numberType))
                {
                    writeBlockSize = (bufferSize / numberType);
                }

                for (int i = 0; i < writeBlockSize; i++)
                {
                    int[] bits = decimal.GetBits(numbers[loopPoint + i]);
                    Buffer.BlockCopy(bits, 0, buffer, i * numberType, numberType);
                }

                Write(buffer, 0, writeBlockSize * numberType);

                loopPoint = loopPoint + writeBlockSize;
            }
        }

        /// <summary>
        /// Each Guid is serialised with ToByteArray, 16 bytes, 6250 per chunk. new Guid(byte[]), as
        /// used by ColumnReader, reverses it.
        /// </summary>
        public void Write(Guid[] numbers, int endEntriesToSkip)
        {
            int numberType = 16;

            int fullArraysize = numbers.Length - endEntriesToSkip;

            int bufferSize = buffer.Length;
            int loopPoint = 0;

            while (loopPoint < fullArraysize)
            {
                int writeBlockSize = fullArraysize - loopPoint;

                if (writeBlockSize > (bufferSize / numberType))
                {
                    writeBlockSize = (bufferSize / numberType);
                }

                for (int i = 0; i < writeBlockSize; i++)
                {
                    byte[] guidBytes = numbers[loopPoint + i].ToByteArray();
                    Buffer.BlockCopy(guidBytes, 0, buffer, i * numberType, numberType);
                }

                Write(buffer, 0, writeBlockSize * numberType);

                loopPoint = loopPoint + writeBlockSize;
            }
        }


        /// <summary>
        /// The first call only creates the pool and returns a fresh array; later calls reuse a
        /// returned array when one can be dequeued and otherwise allocate. The Count check and
        /// TryDequeue are separate steps, so another thread may empty the queue in between, and the
        /// failed dequeue then falls back to allocating.
        /// </summary>
        public byte[] getBuffer()
        {
            if (byteBuffers == null)
            {
                byteBuffers = new ConcurrentQueue<byte[]>();
                return new byte[InMemoryDatabase.IO_BUFFER_SIZE + 64];
            }
            else if (byteBuffers.Count > 0)
            {
                byte[] buffer2 = null;
                if (byteBuffers.TryDequeue(out buffer2))
                {
                    return buffer2;
                }
                return new byte[InMemoryDatabase.IO_BUFFER_SIZE + 64];
            }
            return new byte[InMemoryDatabase.IO_BUFFER_SIZE + 64];
        }

        public void returnBuffer(byte[] buffer)
        {
            byteBuffers.Enqueue(buffer);
        }

        /// <summary>
        /// Exposes the live pool, which is null until getBuffer has been called.
        /// </summary>
        public ConcurrentQueue<byte[]> getByteBuffers()
        {
            return byteBuffers;
        }

    }

}
