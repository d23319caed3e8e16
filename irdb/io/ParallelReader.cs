/*
 * Loads a column's bit-packed row indexes from a BinaryReaderArray into a newly allocated per-row
 * array set on the column. The stream is read in chunks sized so each one starts on a whole word
 * and a whole row, which lets each chunk become an independent ReaderWorkItem that decodes its own
 * row range. Above ROW_CUTOFF rows, items go through a bounded queue to a few tasks plus the
 * calling thread. Otherwise each item is decoded inline as soon as it is read. Only the calling
 * thread touches the reader stream.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace irdb.io;

public class ParallelReader
{
    public static int ROW_CUTOFF = 5000; // number of rows

    private CountdownEvent cde;
    public BlockingCollection<ReaderWorkItem> workItems;

    private int MaxThreads = 3;

    /// <summary>
    /// Worker count is one, two or three depending on the processor count, which is first capped by
    /// InMemoryDatabase.maxCpus when that is positive; for example, 6 processors give two workers.
    /// </summary>
    private void SetupChildTasks()
    {
        var processorCount = Environment.ProcessorCount;
        if (InMemoryDatabase.maxCpus > 0 && processorCount > InMemoryDatabase.maxCpus)
            processorCount = InMemoryDatabase.maxCpus;

        if (processorCount <= 4)
            MaxThreads = 1;
        else if (processorCount < 8)
            MaxThreads = 2;
        else
            MaxThreads = 3;

        // The countdown starts at the worker count and each Process call signals once, so Wait
        // returns only after every worker has drained the queue. The queue is bounded to the same
        // count, so Add blocks the reading thread whenever the decoders fall behind.
        cde = new CountdownEvent(MaxThreads);
        workItems = new BlockingCollection<ReaderWorkItem>(MaxThreads);

        for (var i = 0; i < MaxThreads; i++)
            Task.Factory.StartNew(Process);
    }

    public void read(InMemoryColumnBase column, BinaryReaderArray reader)
    {
        var bitMasks = InMemoryTable.bitMasks;
        var bitMasksL = InMemoryTable.bitMasksL;
        var valueCount = column.getValueCount();
        var rows = column.getRowCount();

        byte[] temp_buffer = null;
        var temp_no_bits = 0;
        var bytes_in_buffer = 0;
        long bytes_left = 0;
        var bytes_to_read = 0;
        var bytesRead = 0;
        var bytesRemaining = 0;
        var rowsPerBuffer = 0;

        var no_bits = Util.noBits(valueCount + 1);

        if (no_bits > 0)
        {
            // Full chunk size in bytes, rounded down to a multiple of no_bits*64 bytes, which is
            // 512*no_bits bits. Each chunk therefore holds a multiple of 512 rows and ends on a
            // 16- and 32-bit word boundary. temp_no_bits is that row count. For example, a
            // 65536-byte buffer with no_bits 5 gives 65280 bytes and 104448 rows.
            rowsPerBuffer = InMemoryDatabase.IO_BUFFER_SIZE / (no_bits * 64) * (no_bits * 64);
            temp_no_bits = 8 * rowsPerBuffer / no_bits;
        }
        else
        {
            rowsPerBuffer = InMemoryDatabase.IO_BUFFER_SIZE;
            temp_no_bits = 0;
        }

        // Total packed bytes, rounded up to whole 16-bit words (32-bit in the wide case). Rows run
        // from 0 to rows inclusive, hence rows + 1. For example, no_bits 3 and rows 9 give 30 bits
        // and (15+30)>>4<<1 = 4 bytes. With no_bits 0 this is 0, so no chunk is read.
        if (valueCount < 65535)
            bytes_left = 15L + no_bits * (rows + 1L) >> 4 << 1;
        else
            bytes_left = 31L + no_bits * (rows + 1L) >> 5 << 2;

        if (rows > ROW_CUTOFF)
            SetupChildTasks();

        var bitpack = new BitPack(valueCount, rows);
        column.setBitPacked(bitpack.bitPack);

        // These valueCount thresholds must match the ones ReaderWorkItem uses to fetch the array
        // it fills.
        if (valueCount < 255)
        {
            if (bitpack.bitPack)
            {
                var arr = new byten(rows + 1, bitpack.noBits);
                column.setCompiledValuedArraybyten(arr);
            }
            else
            {
                var arr = new byte[rows + 1];
                column.setCompiledValuedArraybyte(arr);
            }
        }
        else if (valueCount < 65535)
        {
            if (bitpack.bitPack)
            {
                var arr = new ushortn(rows + 1, bitpack.noBits);
                column.setCompiledValuedArrayushortn(arr);
            }
            else
            {
                var arr = new ushort[rows + 1];
                column.setCompiledValuedArrayushort(arr);
            }
        }
        else
        {
            if (bitpack.bitPack)
            {
                var arr = new intn(rows + 1, bitpack.noBits);
                column.setCompiledValuedArrayintn(arr);
            }
            else
            {
                var arr = new int[rows + 1];
                column.setCompiledValuedArrayint(arr);
            }
        }

        var tempCounter = 0;

        while (bytes_left > 0)
        {
            if (bytes_left < rowsPerBuffer)
                bytes_to_read = (int)bytes_left;
            else
                bytes_to_read = rowsPerBuffer;

            bytes_left -= bytes_to_read;

            temp_buffer = reader.getBuffer();

            bytes_in_buffer = 0;
            bytesRemaining = bytes_to_read;

            // Read may return fewer bytes than requested, so the loop continues until the chunk is
            // full; a zero or negative return means the stream ended early.
            while (bytesRemaining > 0)
            {
                bytesRead = reader.Read(temp_buffer, bytes_in_buffer, bytesRemaining);
                if (bytesRead <= 0)
                    throw new Exception("End of Stream reached unexpectedly.");
                bytesRemaining -= bytesRead;

                bytes_in_buffer += bytesRead;
            }

            // Chunk n covers rows n*temp_no_bits up to the row before the next chunk, and the
            // final chunk is stretched to the last row index.
            var rowStart = tempCounter * temp_no_bits;
            var rowEnd = (tempCounter + 1) * temp_no_bits - 1;

            if (bytes_left == 0) // last part contains the remaining rows
                rowEnd = rows;

            tempCounter++;

            // Each item gets its own buffer from reader.getBuffer, and the item hands that buffer
            // back through the reader's byte buffer queue when it finishes.
            var item = new ReaderWorkItem(rowStart, rowEnd, no_bits, temp_buffer, column, reader.getByteBuffers());
            if (rows > ROW_CUTOFF)
                workItems.Add(item);
            else
                item.process();
        }

        if (rows > ROW_CUTOFF)
        {
            // The calling thread also drains the queue, then blocks until every worker has
            // signalled.
            workItems.CompleteAdding(); // let Consuming Enumerator know collection is complete
            Process2();
            cde.Wait();
        }
    }

    private void Process()
    {
        Process2();
        cde.Signal();
    }

    private void Process2()
    {
        foreach (var item in workItems.GetConsumingEnumerable())
            item.process();
    }
}
