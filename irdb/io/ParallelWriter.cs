/*
 * Packs a column's per-row value indexes into the bit stream the readers decode and writes it to a
 * BinaryWriterArray. The chunk and size arithmetic matches ParallelReader, so every chunk except
 * the last fills whole 16- or 32-bit words and a WriterWorkItem can pack it on its own. The serial
 * path reuses one buffer and packs chunks one at a time. It runs for a small packed size, few rows
 * or a single processor. Otherwise up to 32 chunks are packed at once with Parallel.For and then
 * written in order.
 */
using System;
using System.Threading.Tasks;

namespace irdb.io;

public class ParallelWriter
{
    public static int ROW_CUTOFF = 5000; // number of rows

    private int MaxThreads = 3;

    public void write(InMemoryColumnBase column, BinaryWriterArray writer)
    {
        if (!column.isLoaded() || column.getXref() == null)
            throw new LazyLoadException("Column has been unloaded already.");

        var valueCount = column.getValueCount();
        var rows = column.getRowCount();

        var no_bits = Util.noBits(valueCount + 1);

        long bytes_left = 0;

        var temp_no_bits = 0;

        var rowsPerBuffer = 0;

        var bytes_to_write = 0;

        var processorCount = Environment.ProcessorCount;
        if (InMemoryDatabase.maxCpus > 0 && processorCount > InMemoryDatabase.maxCpus)
            processorCount = InMemoryDatabase.maxCpus;

        // Parallel degree is two, three or four depending on the processor count, after the
        // maxCpus cap.
        if (processorCount <= 4)
            MaxThreads = 2;
        else if (processorCount < 8)
            MaxThreads = 3;
        else
            MaxThreads = 4;

        if (no_bits > 0)
        {
            rowsPerBuffer = InMemoryDatabase.IO_BUFFER_SIZE / (no_bits * 64) * (no_bits * 64);
            temp_no_bits = 8 * rowsPerBuffer / no_bits;
        }
        else
        {
            rowsPerBuffer = InMemoryDatabase.IO_BUFFER_SIZE;
            temp_no_bits = 0;
        }


        if (valueCount < 65535)
            bytes_left = 15L + no_bits * (rows + 1L) >> 4 << 1;
        else
            bytes_left = 31L + no_bits * (rows + 1L) >> 5 << 2;

        var tempCounter = 0;

        // The row threshold here is ParallelReader.ROW_CUTOFF, not this class's own field.
        if (bytes_left < InMemoryDatabase.IO_BUFFER_SIZE * 4 || rows < ParallelReader.ROW_CUTOFF || processorCount == 1)
        {
            // The single buffer is filled and written out before the next chunk is packed into it.
            var temp_buffer = writer.getBuffer();
            while (bytes_left > 0)
            {
                if (bytes_left < rowsPerBuffer)
                    bytes_to_write = (int)bytes_left;
                else
                    bytes_to_write = rowsPerBuffer;
                bytes_left -= bytes_to_write;

                var rowStart = tempCounter * temp_no_bits;
                var rowEnd = (tempCounter + 1) * temp_no_bits - 1;

                if (bytes_left == 0) // last part contains the remaining rows
                    rowEnd = rows;

                tempCounter++;

                var item = new WriterWorkItem(rowStart, rowEnd, no_bits, temp_buffer, column);


                item.process();

                writer.Write(temp_buffer, 0, bytes_to_write);
            }

            writer.returnBuffer(temp_buffer);
        }
        else
        {
            // Each slot in tempBufferList keeps its buffer across batches, so at most 32 buffers
            // are taken from the writer, and all of them are returned at the end.
            var maxWorkItems = 32;
            var tempBufferList = new byte[maxWorkItems][];
            var workItems = new WriterWorkItem[maxWorkItems];
            var xx = new ParallelOptions();
            xx.MaxDegreeOfParallelism = MaxThreads;
            var workItemCount = 0;
            while (bytes_left > 0)
            {
                if (bytes_left < rowsPerBuffer)
                    bytes_to_write = (int)bytes_left;
                else
                    bytes_to_write = rowsPerBuffer;
                bytes_left -= bytes_to_write;

                var rowStart = tempCounter * temp_no_bits;
                var rowEnd = (tempCounter + 1) * temp_no_bits - 1;

                if (bytes_left == 0) // last part contains the remaining rows
                    rowEnd = rows;

                if (tempBufferList[workItemCount] == null)
                    tempBufferList[workItemCount] = writer.getBuffer();

                workItems[workItemCount] = new WriterWorkItem(rowStart, rowEnd, no_bits, tempBufferList[workItemCount],
                    column);
                // The chunk's byte size is stored on the item because buffers are written only
                // after the whole batch is packed.
                workItems[workItemCount].bytesInBuffer = bytes_to_write;
                tempCounter++;
                workItemCount++;

                // A batch is flushed once 32 items are pending or the last chunk has been added.
                // Buffers are written after Parallel.For completes and in item order, so the byte
                // order matches the row order.
                if (tempCounter % maxWorkItems == 0 || bytes_left == 0 || workItemCount >= maxWorkItems)
                {
                    Parallel.For(0, workItemCount, xx, mm => { workItems[mm].process(); });

                    for (var icnt = 0; icnt < workItemCount; icnt++)
                        writer.Write(tempBufferList[icnt], 0, workItems[icnt].bytesInBuffer);
                    workItemCount = 0;
                }
            }

            foreach (var item in tempBufferList)
                if (item != null)
                    writer.returnBuffer(item);
        }
    }
}
