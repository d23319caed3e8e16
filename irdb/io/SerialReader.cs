/*
 * Reads a column's bit-packed row indexes on the calling thread, decoding rows as bytes arrive
 * instead of in separate chunks. It computes the packed size the same way ParallelReader does and
 * records whether the column is bit-packed. It then picks one of six layouts: byte, ushort or int
 * storage, each plain or packed. It allocates rows + 1 entries, fills them and stores the array on
 * the column. The writer pads only the final word, and every earlier chunk ends on a word
 * boundary. So the stream is one continuous run of words, and reading it in IO_BUFFER_SIZE pieces
 * decodes the same values.
 */
namespace irdb.io;

public class SerialReader
{
    public void read(InMemoryColumnBase column, BinaryReaderArray reader)
    {
        var bitMasks = InMemoryTable.bitMasks;
        var bitMasksL = InMemoryTable.bitMasksL;
        var valueCount = column.getValueCount();
        var rows = column.getRowCount();

        byte[] temp_buffer = null;
        var temp = 0;
        ulong temp2 = 0;


        var no_bits = Util.noBits(valueCount + 1);

        var byteCounter = 0;
        var bitCounter = 0;


        long bytes_left = 0;
        var bytes_to_read = 0;

        // Bytes to consume, rounded up to whole words. For example, no_bits 5 and rows 99 give 500
        // bits and (15+500)>>4<<1 = 64 bytes.
        if (valueCount < 65535)
            bytes_left = 15L + no_bits * (rows + 1L) >> 4 << 1;
        else
            bytes_left = 31L + no_bits * (rows + 1L) >> 5 << 2;

        // setBitPacked runs before any array is filled, so the flag on the column matches the
        // array stored below.
        var bitpack = new BitPack(valueCount, rows);
        column.setBitPacked(bitpack.bitPack);

        if (valueCount < 255)
        {
            if (bitpack.bitPack)
            {
                // bitpack.noBits sets the width of the packed storage, while no_bits is the width
                // of each value in the stream.
                var arr = new byten(rows + 1, bitpack.noBits);

                for (var j = 0; j <= rows; j++)
                {
                    if (bitCounter < no_bits)
                    {
                        // byteCounter is 0 at the start and again after a full buffer has been
                        // consumed, so this is where the next piece of the stream is fetched.
                        if (byteCounter == 0)
                        {
                            // The last piece is shorter and holds only the remaining bytes.
                            bytes_to_read = bytes_left < InMemoryDatabase.IO_BUFFER_SIZE
                                ? (int)bytes_left
                                : InMemoryDatabase.IO_BUFFER_SIZE;
                            bytes_left -= bytes_to_read;

                            temp_buffer = reader.ReadBytes(bytes_to_read);
                            // A short read is only logged, and decoding carries on.
                            if (temp_buffer.Length != bytes_to_read) ConLogger.WriteLine("Read IN different Amount");
                        }

                        // Reassembles the word low byte first, the order WriterWorkItem stores it.
                        temp = temp << 16 | temp_buffer[byteCounter + 1] << 8 | temp_buffer[byteCounter];
                        bitCounter += 16;
                        byteCounter += 2;

                        // This equality test can only fire if IO_BUFFER_SIZE is a multiple of the
                        // word size, 2 bytes here.
                        if (byteCounter == InMemoryDatabase.IO_BUFFER_SIZE)
                            byteCounter = 0;
                    }

                    // Takes the top no_bits pending bits; for example, with no_bits 5 and a fresh
                    // word, bitCounter becomes 11 and temp >> 11 yields bits 15 to 11.
                    bitCounter -= no_bits;
                    arr[j] = (byte)(temp >> bitCounter);

                    // Clears the bits just taken so temp holds exactly bitCounter pending bits.
                    temp &= bitMasks[bitCounter];
                }

                column.setCompiledValuedArraybyten(arr);
            }
            else
            {
                // Plain byte storage decodes the same stream; only the target array differs.
                var arr = new byte[rows + 1];

                for (var j = 0; j <= rows; j++)
                {
                    if (bitCounter < no_bits)
                    {
                        if (byteCounter == 0)
                        {
                            bytes_to_read = bytes_left < InMemoryDatabase.IO_BUFFER_SIZE
                                ? (int)bytes_left
                                : InMemoryDatabase.IO_BUFFER_SIZE;
                            bytes_left -= bytes_to_read;

                            temp_buffer = reader.ReadBytes(bytes_to_read);
                            if (temp_buffer.Length != bytes_to_read) ConLogger.WriteLine("Read IN different Amount");
                        }

                        temp = temp << 16 | temp_buffer[byteCounter + 1] << 8 | temp_buffer[byteCounter];
                        bitCounter += 16;
                        byteCounter += 2;

                        if (byteCounter == InMemoryDatabase.IO_BUFFER_SIZE)
                            byteCounter = 0;
                    }

                    bitCounter -= no_bits;
                    arr[j] = (byte)(temp >> bitCounter);

                    temp &= bitMasks[bitCounter];
                }

                column.setCompiledValuedArraybyte(arr);
            }
        }
        else if (valueCount < 65535)
        {
            if (bitpack.bitPack)
            {
                var arr = new ushortn(rows + 1, bitpack.noBits);

                for (var j = 0; j <= rows; j++)
                {
                    if (bitCounter < no_bits)
                    {
                        if (byteCounter == 0)
                        {
                            bytes_to_read = bytes_left < InMemoryDatabase.IO_BUFFER_SIZE
                                ? (int)bytes_left
                                : InMemoryDatabase.IO_BUFFER_SIZE;
                            bytes_left -= bytes_to_read;

                            temp_buffer = reader.ReadBytes(bytes_to_read);
                            if (temp_buffer.Length != bytes_to_read) ConLogger.WriteLine("Read IN different Amount");
                        }

                        // ushort columns still use 16-bit words and bitMasks.
                        temp = temp << 16 | (temp_buffer[byteCounter + 1] << 8) | temp_buffer[byteCounter];
                        bitCounter += 16;
                        byteCounter += 2;

                        if (byteCounter == InMemoryDatabase.IO_BUFFER_SIZE)
                            byteCounter = 0;
                    }

                    bitCounter -= no_bits;
                    arr[j] = (ushort)(temp >> bitCounter);

                    temp &= bitMasks[bitCounter];
                }

                column.setCompiledValuedArrayushortn(arr);
            }
            else
            {
                var arr = new ushort[rows + 1];

                for (var j = 0; j <= rows; j++)
                {
                    if (bitCounter < no_bits)
                    {
                        if (byteCounter == 0)
                        {
                            bytes_to_read = bytes_left < InMemoryDatabase.IO_BUFFER_SIZE
                                ? (int)bytes_left
                                : InMemoryDatabase.IO_BUFFER_SIZE;
                            bytes_left -= bytes_to_read;

                            temp_buffer = reader.ReadBytes(bytes_to_read);
                            if (temp_buffer.Length != bytes_to_read) ConLogger.WriteLine("Read IN different Amount");
                        }

                        temp = temp << 16 | (temp_buffer[byteCounter + 1] << 8) | temp_buffer[byteCounter];
                        bitCounter += 16;
                        byteCounter += 2;

                        if (byteCounter == InMemoryDatabase.IO_BUFFER_SIZE)
                            byteCounter = 0;
                    }

                    bitCounter -= no_bits;
                    arr[j] = (ushort)(temp >> bitCounter);

                    temp &= bitMasks[bitCounter];
                }

                column.setCompiledValuedArrayushort(arr);
            }
        }
        else
        {
            if (bitpack.bitPack)
            {
                // Wide layouts read 32-bit little-endian words into a 64-bit accumulator.
                var arr = new intn(rows + 1, bitpack.noBits);

                for (var j = 0; j <= rows; j++)
                {
                    if (bitCounter < no_bits)
                    {
                        if (byteCounter == 0)
                        {
                            bytes_to_read = bytes_left < InMemoryDatabase.IO_BUFFER_SIZE
                                ? (int)bytes_left
                                : InMemoryDatabase.IO_BUFFER_SIZE;
                            bytes_left -= bytes_to_read;

                            temp_buffer = reader.ReadBytes(bytes_to_read);
                            if (temp_buffer.Length != bytes_to_read) ConLogger.WriteLine("Read IN different Amount");
                        }

                        temp2 = temp2 << 32 | (ulong)temp_buffer[byteCounter + 3] << 24 |
                                (ulong)temp_buffer[byteCounter + 2] << 16 | (ulong)temp_buffer[byteCounter + 1] << 8 |
                                temp_buffer[byteCounter];
                        bitCounter += 32;
                        byteCounter += 4;

                        // In the 32-bit case this wrap test needs IO_BUFFER_SIZE to be a multiple
                        // of 4.
                        if (byteCounter == InMemoryDatabase.IO_BUFFER_SIZE)
                            byteCounter = 0;
                    }

                    bitCounter -= no_bits;
                    arr[j] = (int)(temp2 >> bitCounter);

                    // bitMasksL does for the ulong accumulator what bitMasks does for the int one.
                    temp2 &= bitMasksL[bitCounter];
                }

                column.setCompiledValuedArrayintn(arr);
            }
            else
            {
                var arr = new int[rows + 1];

                for (var j = 0; j <= rows; j++)
                {
                    if (bitCounter < no_bits)
                    {
                        if (byteCounter == 0)
                        {
                            bytes_to_read = bytes_left < InMemoryDatabase.IO_BUFFER_SIZE
                                ? (int)bytes_left
                                : InMemoryDatabase.IO_BUFFER_SIZE;
                            bytes_left -= bytes_to_read;

                            temp_buffer = reader.ReadBytes(bytes_to_read);
                            if (temp_buffer.Length != bytes_to_read) ConLogger.WriteLine("Read IN different Amount");
                        }

                        temp2 = temp2 << 32 | (ulong)temp_buffer[byteCounter + 3] << 24 |
                                (ulong)temp_buffer[byteCounter + 2] << 16 | (ulong)temp_buffer[byteCounter + 1] << 8 |
                                temp_buffer[byteCounter];
                        bitCounter += 32;
                        byteCounter += 4;

                        if (byteCounter == InMemoryDatabase.IO_BUFFER_SIZE)
                            byteCounter = 0;
                    }

                    bitCounter -= no_bits;
                    arr[j] = (int)(temp2 >> bitCounter);

                    temp2 &= bitMasksL[bitCounter];
                }

                // Each branch hands its array to the column only after all rows are decoded.
                column.setCompiledValuedArrayint(arr);
            }
        }
    }
}
