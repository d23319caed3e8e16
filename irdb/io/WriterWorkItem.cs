/*
 * Packs one chunk of a column's per-row value indexes into a byte buffer, the inverse of
 * ReaderWorkItem. Each value contributes no_bits bits, most significant first, flushed as words
 * stored low byte first. Words are 16-bit, or 32-bit when valueCount is 65535 or more. Only the
 * final partial word of the range is zero-padded, which is why callers give every chunk but the
 * last a row count that fills whole words. The caller writes the bytes after process returns.
 */
namespace irdb.io;

public class WriterWorkItem
{
    /// <summary>
    /// Set by ParallelWriter to the chunk's byte size; process neither reads nor updates it.
    /// </summary>
    public int bytesInBuffer;
    public bool bitPacked;
    public int rowStart;
    public int rowEnd;
    public int no_bits;

    private byte[] temp_buffer;
    private InMemoryColumnBase column;

    public WriterWorkItem(int rowStart, int rowEnd, int no_bits, byte[] temp_buffer, InMemoryColumnBase column)
    {
        this.rowStart = rowStart;
        this.rowEnd = rowEnd;
        this.no_bits = no_bits;
        this.temp_buffer = temp_buffer;
        this.column = column;
        // Captured at construction, so the column's bit-packed flag must already match its current
        // index array.
        bitPacked = column.isBitPacked();
    }

    public void process()
    {
        var valueCount = column.getValueCount();
        var byteCounter = 0;
        var bitCounter = 0;
        var temp = 0;
        ulong temp2 = 0;
        ushort bittemp = 0;

        // These thresholds select the same getter and word size as the readers, keeping both sides
        // of the format paired.
        if (valueCount < 255)
        {
            if (bitPacked)
            {
                var arr = column.getCompiledValuedArraybyten();
                var bitMasks = InMemoryTable.bitMasks;
                for (var i = rowStart; i <= rowEnd; i++)
                {
                    // The low no_bits bits of temp are free here because temp was shifted left
                    // after the previous value.
                    temp |= arr[i];
                    bitCounter += no_bits;

                    // Worked case with no_bits 3. After five values 15 bits are pending, and the
                    // sixth makes 18, so the top 16 bits are emitted via temp >> 2 and 2 bits
                    // remain.
                    if (bitCounter >= 16)
                    {
                        bitCounter -= 16;
                        bittemp = (ushort)(temp >> bitCounter);
                        // Low byte first, then high byte.
                        temp_buffer[byteCounter] = (byte)bittemp;
                        temp_buffer[byteCounter + 1] = (byte)(bittemp >> 8);
                        byteCounter += 2;
                        // Keeps only the bitCounter bits not yet written.
                        temp &= bitMasks[bitCounter];
                    }

                    // This shift also runs after the last value, and the tail step below undoes
                    // it.
                    temp <<= no_bits;
                }

                // Flushes leftover bits as one final word. Continuing the example, if the range
                // ended at the sixth value, 2 bits would remain: temp is shifted back by 3, then
                // left by 14, so those bits sit at the top of the word.
                if (bitCounter > 0)
                {
                    // Undoes the shift made after the last value.
                    temp >>= no_bits;
                    // pad on right with zeros
                    temp <<= 16 - bitCounter;
                    bittemp = (ushort)temp;
                    temp_buffer[byteCounter] = (byte)bittemp;
                    temp_buffer[byteCounter + 1] = (byte)(bittemp >> 8);
                    byteCounter += 2;
                }
            }
            else
            {
                // Plain byte storage packs identically; only the source array differs.
                var arr = column.getCompiledValuedArraybyte();
                var bitMasks = InMemoryTable.bitMasks;
                for (var i = rowStart; i <= rowEnd; i++)
                {
                    temp |= arr[i];
                    bitCounter += no_bits;

                    if (bitCounter >= 16)
                    {
                        bitCounter -= 16;
                        bittemp = (ushort)(temp >> bitCounter);
                        temp_buffer[byteCounter] = (byte)bittemp;
                        temp_buffer[byteCounter + 1] = (byte)(bittemp >> 8);
                        byteCounter += 2;
                        temp &= bitMasks[bitCounter];
                    }

                    temp <<= no_bits;
                }

                if (bitCounter > 0)
                {
                    temp >>= no_bits;
                    // pad on right with zeros
                    temp <<= 16 - bitCounter;
                    bittemp = (ushort)temp;
                    temp_buffer[byteCounter] = (byte)bittemp;
                    temp_buffer[byteCounter + 1] = (byte)(bittemp >> 8);
                    byteCounter += 2;
                }
            }
        }
        else if (valueCount < 65535)
        {
            if (bitPacked)
            {
                var arr = column.getCompiledValuedArrayushortn();
                // ushort-range indexes still use 16-bit words and the 16-bit masks.
                var bitMasks = InMemoryTable.bitMasks;

                for (var i = rowStart; i <= rowEnd; i++)
                {
                    temp |= arr[i];
                    bitCounter += no_bits;

                    if (bitCounter >= 16)
                    {
                        bitCounter -= 16;
                        bittemp = (ushort)(temp >> bitCounter);
                        temp_buffer[byteCounter] = (byte)bittemp;
                        temp_buffer[byteCounter + 1] = (byte)(bittemp >> 8);
                        byteCounter += 2;
                        temp &= bitMasks[bitCounter];
                    }

                    temp <<= no_bits;
                }

                if (bitCounter > 0)
                {
                    temp >>= no_bits;
                    // pad on right with zeros
                    temp <<= 16 - bitCounter;

                    bittemp = (ushort)temp;
                    temp_buffer[byteCounter] = (byte)bittemp;
                    temp_buffer[byteCounter + 1] = (byte)(bittemp >> 8);
                    byteCounter += 2;
                }
            }
            else
            {
                var arr = column.getCompiledValuedArrayushort();
                var bitMasks = InMemoryTable.bitMasks;
                for (var i = rowStart; i <= rowEnd; i++)
                {
                    temp |= arr[i];
                    bitCounter += no_bits;

                    if (bitCounter >= 16)
                    {
                        bitCounter -= 16;
                        bittemp = (ushort)(temp >> bitCounter);
                        temp_buffer[byteCounter] = (byte)bittemp;
                        temp_buffer[byteCounter + 1] = (byte)(bittemp >> 8);
                        byteCounter += 2;
                        temp &= bitMasks[bitCounter];
                    }

                    temp <<= no_bits;
                }

                if (bitCounter > 0)
                {
                    temp >>= no_bits;
                    // pad on right with zeros
                    temp <<= 16 - bitCounter;

                    bittemp = (ushort)temp;
                    temp_buffer[byteCounter] = (byte)bittemp;
                    temp_buffer[byteCounter + 1] = (byte)(bittemp >> 8);
                    byteCounter += 2;
                }
            }
        }
        else
        {
            if (bitPacked)
            {
                var arr = column.getCompiledValuedArrayintn();

                // Wide indexes use a ulong accumulator with 32-bit words, so the pending bits plus
                // one value stay within 64 bits.
                var bitMasks = InMemoryTable.bitMasksL;

                uint temp3 = 0;

                for (var i = rowStart; i <= rowEnd; i++)
                {
                    // The int index is widened to ulong before being merged into the accumulator.
                    temp2 |= (ulong)arr[i];
                    bitCounter += no_bits;

                    if (bitCounter >= 32)
                    {
                        bitCounter -= 32;
                        temp3 = (uint)(temp2 >> bitCounter);
                        // The 32-bit word is stored low byte first, the order ReaderWorkItem
                        // reassembles it in.
                        temp_buffer[byteCounter++] = (byte)temp3;
                        temp_buffer[byteCounter++] = (byte)(temp3 >> 8);
                        temp_buffer[byteCounter++] = (byte)(temp3 >> 16);
                        temp_buffer[byteCounter++] = (byte)(temp3 >> 24);

                        // Keeps only the bits not yet written, using the 64-bit mask table.
                        temp2 &= bitMasks[bitCounter];
                    }

                    temp2 <<= no_bits;
                }

                // Same final-word flush as the 16-bit case, with a 32-bit word.
                if (bitCounter > 0)
                {
                    // Undoes the shift made after the last value.
                    temp2 >>= no_bits;

                    // pad on right with zeros
                    temp2 <<= 32 - bitCounter;

                    temp3 = (uint)temp2;
                    temp_buffer[byteCounter++] = (byte)temp3;
                    temp_buffer[byteCounter++] = (byte)(temp3 >> 8);
                    temp_buffer[byteCounter++] = (byte)(temp3 >> 16);
                    temp_buffer[byteCounter++] = (byte)(temp3 >> 24);
                }
            }
            else
            {
                var bitMasks = InMemoryTable.bitMasksL;
                var arr = column.getCompiledValuedArrayint();

                uint temp3 = 0;

                for (var i = rowStart; i <= rowEnd; i++)
                {
                    // Plain int storage packs the same way as the bit-packed int layout.
                    temp2 |= (ulong)arr[i];
                    bitCounter += no_bits;

                    if (bitCounter >= 32)
                    {
                        bitCounter -= 32;
                        temp3 = (uint)(temp2 >> bitCounter);

                        temp_buffer[byteCounter++] = (byte)temp3;
                        temp_buffer[byteCounter++] = (byte)(temp3 >> 8);
                        temp_buffer[byteCounter++] = (byte)(temp3 >> 16);
                        temp_buffer[byteCounter++] = (byte)(temp3 >> 24);

                        temp2 &= bitMasks[bitCounter];
                    }

                    temp2 <<= no_bits;
                }

                if (bitCounter > 0)
                {
                    temp2 >>= no_bits;

                    // pad on right with zeros
                    temp2 <<= 32 - bitCounter;

                    temp3 = (uint)temp2;
                    temp_buffer[byteCounter++] = (byte)temp3;
                    temp_buffer[byteCounter++] = (byte)(temp3 >> 8);
                    temp_buffer[byteCounter++] = (byte)(temp3 >> 16);
                    temp_buffer[byteCounter++] = (byte)(temp3 >> 24);
                }
            }
        }
    }
}
