/*
 * Decodes one chunk of the bit-packed index stream into a row range of the column's already
 * allocated index array. Values are read most significant bit first. The stream is 16-bit
 * little-endian words when valueCount is under 65535 and 32-bit words otherwise. Each item starts
 * at bit 0 of its buffer, which works because chunks begin on word boundaries. The buffer is
 * queued back for reuse once decoding finishes.
 */
using System.Collections.Concurrent;

namespace irdb.io;

public class ReaderWorkItem
{
    /// <summary>
    /// Inclusive row range, and the items from one read cover disjoint ranges.
    /// </summary>
    public int rowStart;
    public int rowEnd;
    public int no_bits;

    public bool bitPacked;

    private byte[] temp_buffer;
    private InMemoryColumnBase column;
    private ConcurrentQueue<byte[]> byteBuffers;

    public ReaderWorkItem(int rowStart, int rowEnd, int no_bits, byte[] temp_buffer, InMemoryColumnBase column,
        ConcurrentQueue<byte[]> byteBuffers)
    {
        this.rowStart = rowStart;
        this.rowEnd = rowEnd;
        this.no_bits = no_bits;
        this.temp_buffer = temp_buffer;
        this.column = column;
        this.byteBuffers = byteBuffers;
        // Read once here, so setBitPacked must already have been called, as ParallelReader does
        // before creating items.
        bitPacked = column.isBitPacked();
    }

    public void process()
    {
        var valueCount = column.getValueCount();
        var byteCounter = 0;
        var bitCounter = 0;
        var temp = 0;
        ulong temp2 = 0;

        var bitMasks = InMemoryTable.bitMasks;
        var bitMasksL = InMemoryTable.bitMasksL;
        // These thresholds must match the ones used when the target array was allocated.
        if (valueCount < 255)
        {
            if (bitPacked)
            {
                var arr = column.getCompiledValuedArraybyten();
                for (var i = rowStart; i <= rowEnd; i++)
                {
                    // Worked case with no_bits 3. The first row loads one word (16 bits) and takes
                    // the top 3, leaving 13. After five rows 1 bit is left, so the sixth row
                    // appends the next word, giving 17 bits, and its value spans both words.
                    if (bitCounter < no_bits)
                    {
                        // The byte at byteCounter+1 is the high byte of the word, matching the
                        // low-byte-first order the writer uses.
                        temp = temp << 16 | temp_buffer[byteCounter + 1] << 8 | temp_buffer[byteCounter];
                        bitCounter += 16;
                        byteCounter += 2;
                    }

                    bitCounter -= no_bits;
                    arr[i] = (byte)(temp >> bitCounter);

                    // Applies the mask for the bitCounter pending bits, so the bits just taken are
                    // gone before the next 16-bit shift.
                    temp &= bitMasks[bitCounter];
                }
            }
            else
            {
                var arr = column.getCompiledValuedArraybyte();
                for (var i = rowStart; i <= rowEnd; i++)
                {
                    if (bitCounter < no_bits)
                    {
                        temp = temp << 16 | temp_buffer[byteCounter + 1] << 8 | temp_buffer[byteCounter];
                        bitCounter += 16;
                        byteCounter += 2;
                    }

                    bitCounter -= no_bits;
                    arr[i] = (byte)(temp >> bitCounter);

                    temp &= bitMasks[bitCounter];
                }
            }
        }
        else if (valueCount < 65535)
        {
            if (bitPacked)
            {
                var arr = column.getCompiledValuedArrayushortn();
                for (var i = rowStart; i <= rowEnd; i++)
                {
                    if (bitCounter < no_bits)
                    {
                        temp = temp << 16 | temp_buffer[byteCounter + 1] << 8 | temp_buffer[byteCounter];
                        bitCounter += 16;
                        byteCounter += 2;
                    }

                    bitCounter -= no_bits;
                    // ushort-range indexes still use 16-bit words and the 16-bit masks.
                    arr[i] = (ushort)(temp >> bitCounter);
                    temp &= bitMasks[bitCounter];
                }
            }
            else
            {
                var arr = column.getCompiledValuedArrayushort();
                for (var i = rowStart; i <= rowEnd; i++)
                {
                    if (bitCounter < no_bits)
                    {
                        temp = temp << 16 | temp_buffer[byteCounter + 1] << 8 | temp_buffer[byteCounter];
                        bitCounter += 16;
                        byteCounter += 2;
                    }

                    bitCounter -= no_bits;
                    arr[i] = (ushort)(temp >> bitCounter);
                    temp &= bitMasks[bitCounter];
                }
            }
        }
        else
        {
            if (bitPacked)
            {
                var arr = column.getCompiledValuedArrayintn();
                for (var i = rowStart; i <= rowEnd; i++)
                {
                    if (bitCounter < no_bits)
                    {
                        // Wide indexes use a 64-bit accumulator fed 32 bits at a time, so the
                        // pending bits plus one new word fit.
                        temp2 = temp2 << 32 | (ulong)temp_buffer[byteCounter + 3] << 24 |
                                (ulong)temp_buffer[byteCounter + 2] << 16 | (ulong)temp_buffer[byteCounter + 1] << 8 |
                                temp_buffer[byteCounter];
                        bitCounter += 32;
                        byteCounter += 4;
                    }

                    bitCounter -= no_bits;
                    arr[i] = (int)(temp2 >> bitCounter);
                    // bitMasksL is the mask table for the ulong accumulator.
                    temp2 &= bitMasksL[bitCounter];
                }
            }
            else
            {
                var arr = column.getCompiledValuedArrayint();
                for (var i = rowStart; i <= rowEnd; i++)
                {
                    if (bitCounter < no_bits)
                    {
                        temp2 = temp2 << 32 | (ulong)temp_buffer[byteCounter + 3] << 24 |
                                (ulong)temp_buffer[byteCounter + 2] << 16 | (ulong)temp_buffer[byteCounter + 1] << 8 |
                                temp_buffer[byteCounter];
                        bitCounter += 32;
                        byteCounter += 4;
                    }

                    bitCounter -= no_bits;
                    arr[i] = (int)(temp2 >> bitCounter);
                    temp2 &= bitMasksL[bitCounter];
                }
            }
        }

        // With a null queue the buffer is not handed back; otherwise it is queued only after every
        // row in the range has been decoded.
        if (byteBuffers != null) byteBuffers.Enqueue(temp_buffer);
    }
}
