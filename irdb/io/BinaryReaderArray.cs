using System;
using System.Collections.Concurrent;
using System.Text;
using System.IO;
using System.Linq.Expressions;
using System.Runtime.Caching;
using System.Security.AccessControl;
using System.Security.Principal;

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace irdb.io
{
    /// <summary>
    /// A BinaryReader that fills large arrays of fixed-size values in chunks through one
    /// 100000-byte buffer. Every Read* call on an instance shares that buffer, so calls on one
    /// reader must not overlap.
    /// </summary>
    public class BinaryReaderArray : BinaryReader
    {
        ConcurrentQueue<byte[]> byteBuffers = null;

        /// <summary>
        /// At 100000 bytes a chunk holds 25000 ints or floats, 50000 shorts, 12500 longs or
        /// doubles, and 6250 decimals or Guids.
        /// </summary>
        byte[] buffer = new byte[100000];

        public BinaryReaderArray(Stream input) : base(input) { }
        public BinaryReaderArray(Stream input, Encoding encoding) : base(input, encoding) { }

        //**************************************************************************
        // read in a large array in optimally sized chunks filling one int
        // by default it sets aside arrays of length 1
        // once culture sensitive String processing has been finished we could set this to 0
        // we can then append primary keys, this saves us making a second pass
        //
        public int[] ReadInts(int arraySize, int zeroElements)
        {
            // The result has arraySize + zeroElements slots. Only the first arraySize are read
            // from the stream; the rest stay zero. For example, arraySize 10 with zeroElements 1
            // gives 11 ints and consumes 40 bytes, and arraySize 0 consumes nothing. Bytes are
            // copied as raw memory, so the file's byte order must match the machine's.
            int numberType = sizeof(Int32);
            int[] objArray = new int[arraySize + zeroElements];

            int[] buffer2 = null;

            // arrays of length longer than the .Net Maximum return error
            //
            int maxLength = (2000000000 / numberType);
   
            // We allocate a buffer2, when the numbers required are too long
            //
            if (objArray.Length > maxLength)
            {
                    // maxLength here is 2000000000 / 4 = 500,000,000 ints. buffer2 is only needed
                    // when the array reaches past that, and it holds one chunk.
                    buffer2 = new int[buffer.Length / numberType];
            }

            int bufferSize = buffer.Length;
            int loopPoint = 0;

            // read in a number of array chunks until arraysize is exceeded

            while (loopPoint < arraySize)
            {
                int readBlockSize = arraySize - loopPoint;
                int numbersRead = 0;
                int returnedBytes = 0;

                // Each pass is capped at one buffer, 100000 / 4 = 25000 ints.
                if (readBlockSize > (bufferSize / numberType))
                {
                    readBlockSize = (bufferSize / numberType);
                }

                // Read can return fewer bytes than asked, so the loop repeats until the chunk is
                // full. A return of 0 means the stream ended mid-array and throws, discarding what
                // was read.
                while (numbersRead < readBlockSize * numberType)
                {
                    returnedBytes = Read(buffer, numbersRead, (readBlockSize * numberType) - numbersRead);

                    if (returnedBytes == 0)
                    {
                        throw new System.IO.IOException("End of Stream Encountered");
                    }
                    numbersRead = numbersRead + returnedBytes;
                }
                //
                // keep unused array positions as arrays are now initialised to zero
                //
                if (loopPoint + readBlockSize > maxLength)
                {
                    // Buffer.BlockCopy takes int byte offsets, and loopPoint * 4 would pass
                    // int.MaxValue beyond about 536,870,912 ints. So these chunks go through
                    // buffer2 and are placed by element index, which has no such limit.
                    Buffer.BlockCopy(buffer, 0, buffer2, 0, readBlockSize * numberType);
                    Array.Copy(buffer2, 0, objArray, loopPoint, readBlockSize);
                }
                else
                {
                    // The byte offset here is at most 500,000,000 * 4 = 2,000,000,000, below
                    // int.MaxValue.
                    Buffer.BlockCopy(buffer, 0, objArray, loopPoint * numberType, readBlockSize * numberType);
                }
                loopPoint = loopPoint + readBlockSize;
            }
            return objArray;
        }

        //**************************************************************************
        // read in a large array in optimally sized chunks filling short
        // by default it sets aside arrays of length 1
        // once culture sensitive String processing has been finished we could set this to 0
        // we can then append primary keys, this saves us making a second pass
        //
        public short[] ReadShorts(int arraySize, int zeroElements)
        {
            // Same scheme as ReadInts with 2-byte values: 50000 per chunk, and buffer2 only past
            // 1,000,000,000 elements.
            short numberType = sizeof(Int16);
            short[] objArray = new short[arraySize + zeroElements];

            short[] buffer2 = null;

            // arrays of length longer than the .Net Maximum return error
            //
            int maxLength = (2000000000 / numberType);

            // We allocate a buffer2, when the numbers required are too long
            //
            if (objArray.Length > maxLength)
            {
                    buffer2 = new short[buffer.Length / numberType];
            }

            int bufferSize = buffer.Length;
            int loopPoint = 0;

            // read in a number of array chunks until arraysize is exceeded

            while (loopPoint < arraySize)
            {
                int readBlockSize = arraySize - loopPoint;
                int numbersRead = 0;
                int returnedBytes = 0;

                if (readBlockSize > (bufferSize / numberType))
                {
                    readBlockSize = (bufferSize / numberType);
                }

                while (numbersRead < readBlockSize * numberType)
                {
                    returnedBytes = Read(buffer, numbersRead, (readBlockSize * numberType) - numbersRead);

                    if (returnedBytes <= 0)
                    {
                        throw new System.IO.IOException("End of Stream Encountered");
                    }
                    numbersRead = numbersRead + returnedBytes;
                }
                //
                // keep unused array positions as arrays are now initialised to zero
                //
                if (loopPoint + readBlockSize > maxLength)
                {
                    Buffer.BlockCopy(buffer, 0, buffer2, 0, readBlockSize * numberType);
                    Array.Copy(buffer2, 0, objArray, loopPoint, readBlockSize);
                }
                else
                {
                    Buffer.BlockCopy(buffer, 0, objArray, loopPoint * numberType, readBlockSize * numberType);
                }
                loopPoint = loopPoint + readBlockSize;
            }
            return objArray;
        }


        //**************************************************************************
        // read in a large array in optimally sized chunks filling long
        // by default it sets aside arrays of length 1
        // once culture sensitive String processing has been finished we could set this to 0
        // we can then append primary keys, this saves us making a second pass
        //
        public long[] ReadLongs(int arraySize, int zeroElements)
        {
            // Same scheme as ReadInts with 8-byte values: 12500 per chunk, and buffer2 only past
            // 250,000,000 elements.
            int numberType = sizeof(Int64);
            long[] objArray = new long[arraySize + zeroElements];

            long[] buffer2 = null;

            // arrays of length longer than the .Net Maximum return error
            //
            int maxLength = (2000000000 / numberType);

            // We allocate a buffer2, when the numbers required are too long
            //
            if (objArray.Length > maxLength)
            {
                    buffer2 = new long[buffer.Length / numberType];
            }

            int bufferSize = buffer.Length;
            int loopPoint = 0;

            // read in a number of array chunks until arraysize is exceeded

            while (loopPoint < arraySize)
            {
                int readBlockSize = arraySize - loopPoint;
                int numbersRead = 0;
                int returnedBytes = 0;

                if (readBlockSize > (bufferSize / numberType))
                {
                    readBlockSize = (bufferSize / numberType);
                }

                while (numbersRead < readBlockSize * numberType)
                {
                    returnedBytes = Read(buffer, numbersRead, (readBlockSize * numberType) - numbersRead);

                    if (returnedBytes <= 0)
                    {
                        throw new System.IO.IOException("End of Stream Encountered");
                    }
                    numbersRead = numbersRead + returnedBytes;
                }
                //
                // keep unused array positions as arrays are now initialised to zero
                //
                if (loopPoint + readBlockSize > maxLength)
                {
                    Buffer.BlockCopy(buffer, 0, buffer2, 0, readBlockSize * numberType);
                    Array.Copy(buffer2, 0, objArray, loopPoint, readBlockSize);
                }
                else
                {
                    Buffer.BlockCopy(buffer, 0, objArray, loopPoint * numberType, readBlockSize * numberType);
                }
                loopPoint = loopPoint + readBlockSize;
            }
            return objArray;
        }
        //**************************************************************************
        // read in a large array in optimally sized chunks filling double
        // by default it sets aside arrays of length 1
        // once culture sensitive String processing has been finished we could set this to 0
        // we can then append primary keys, this saves us making a second pass
        //
        public double[] ReadDoubles(int arraySize, int zeroElements)
        {
            // Same scheme as ReadInts with 8-byte doubles: 12500 per chunk, and buffer2 past
            // 250,000,000 elements.
            int numberType = sizeof(double);
            double[] objArray = new double[arraySize + zeroElements];

            double[] buffer2 = null;

            // arrays of length longer than the .Net Maximum return error
            //
            int maxLength = (2000000000 / numberType);

            // We allocate a buffer2, when the numbers required are too long
            //
            if (objArray.Length > maxLength)
            {
                    buffer2 = new double[buffer.Length / numberType];
            }

            int bufferSize = buffer.Length;
            int loopPoint = 0;

            // read in a number of array chunks until arraysize is exceeded

            while (loopPoint < arraySize)
            {
                int readBlockSize = arraySize - loopPoint;
                int numbersRead = 0;
                int returnedBytes = 0;

                if (readBlockSize > (bufferSize / numberType))
                {
                    readBlockSize = (bufferSize / numberType);
                }

                while (numbersRead < readBlockSize * numberType)
                {
                    returnedBytes = Read(buffer, numbersRead, (readBlockSize * numberType) - numbersRead);

                    if (returnedBytes <= 0)
                    {
                        throw new System.IO.IOException("End of Stream Encountered");
                    }
                    numbersRead = numbersRead + returnedBytes;
                }
                //
                // keep unused array positions as arrays are now initialised to zero
                //
                if (loopPoint + readBlockSize > maxLength)
                {
                    Buffer.BlockCopy(buffer, 0, buffer2, 0, readBlockSize * numberType);
                    Array.Copy(buffer2, 0, objArray, loopPoint, readBlockSize);
                }
                else
                {
                    Buffer.BlockCopy(buffer, 0, objArray, loopPoint * numberType, readBlockSize * numberType);
                }
                loopPoint = loopPoint + readBlockSize;
            }
            return objArray;
        }
        //**************************************************************************
        // read in a large array in optimally sized chunks filling float
        // by default it sets aside arrays of length 1
        // once culture sensitive String processing has been finished we could set this to 0
        // we can then append primary keys, this saves us making a second pass
        //
        public float[] ReadFloats(int arraySize, int zeroElements)
        {
            // Same scheme as ReadInts with 4-byte floats: 25000 per chunk, and buffer2 past
            // 500,000,000 elements.
            int numberType = sizeof(float);
            float[] objArray = new float[arraySize + zeroElements];

            float[] buffer2 = null;

            // arrays of length longer than the .Net Maximum return error
            //
            int maxLength = (2000000000 / numberType);

            // We allocate a buffer2, when the numbers required are too long
            //
            if (objArray.Length > maxLength)
            {
                    buffer2 = new float[buffer.Length / numberType];
            }

            int bufferSize = buffer.Length;
            int loopPoint = 0;

            // read in a number of array chunks until arraysize is exceeded

            while (loopPoint < arraySize)
            {
                int readBlockSize = arraySize - loopPoint;
                int numbersRead = 0;
                int returnedBytes = 0;

                if (readBlockSize > (bufferSize / numberType))
                {
                    readBlockSize = (bufferSize / numberType);
                }

                while (numbersRead < readBlockSize * numberType)
                {
                    returnedBytes = Read(buffer, numbersRead, (readBlockSize * numberType) - numbersRead);

                    if (returnedBytes <= 0)
                    {
                        throw new System.IO.IOException("End of Stream Encountered");
                    }
                    numbersRead = numbersRead + returnedBytes;
                }
                //
                // keep unused array positions as arrays are now initialised to zero
                //
                if (loopPoint + readBlockSize > maxLength)
                {
                    Buffer.BlockCopy(buffer, 0, buffer2, 0, readBlockSize * numberType);
                    Array.Copy(buffer2, 0, objArray, loopPoint, readBlockSize);
                }
                else
                {
                    Buffer.BlockCopy(buffer, 0, objArray, loopPoint * numberType, readBlockSize * numberType);
                }
                loopPoint = loopPoint + readBlockSize;
            }
            return objArray;
        }


        //**************************************************************************
        // read in a large array in optimally sized chunks filling decimal
        // by default it sets aside arrays of length 1
        // once culture sensitive String processing has been finished we could set this to 0
        // we can then append primary keys, this saves us making a second pass
        //
        public decimal[] ReadDecimals(int arraySize, int zeroElements)
        {
            // decimal is not a primitive type, so Buffer.BlockCopy cannot take a decimal array.
            // Each 16-byte value is rebuilt one at a time and stored by index, which needs no
            // byte-offset limit; 6250 fit per chunk.
            int numberType = sizeof(Decimal);
            decimal[] objArray = new decimal[arraySize + zeroElements];

            int bufferSize = buffer.Length;
            int loopPoint = 0;

            // read in a number of array chunks until arraysize is exceeded

            while (loopPoint < arraySize)
            {
                int readBlockSize = arraySize - loopPoint;
                int numbersRead = 0;
                int returnedBytes = 0;

                if (readBlockSize > (bufferSize / numberType))
                {
                    readBlockSize = (bufferSize / numberType);
                }

                while (numbersRead < readBlockSize * numberType)
                {
                    returnedBytes = Read(buffer, numbersRead, (readBlockSize * numberType) - numbersRead);

                    if (returnedBytes <= 0)
                    {
                        throw new System.IO.IOException("End of Stream Encountered");
                    }
                    numbersRead = numbersRead + returnedBytes;
                }
                //
                // keep unused array positions as arrays are now initialised to zero
                //
                for (int i = 0; i < readBlockSize; i++)
                {
                    int offset = i * numberType;
                    // The four ints are lo, mid, hi and flags in the order decimal(int[]) takes
                    // them. Flag bits the constructor rejects make it throw ArgumentException.
                    objArray[loopPoint + i] = new decimal(new int[] { BitConverter.ToInt32(buffer, offset), BitConverter.ToInt32(buffer, offset + 4),
                        BitConverter.ToInt32(buffer, offset + 8), BitConverter.ToInt32(buffer, offset + 12) });
                }
                loopPoint = loopPoint + readBlockSize;
            }
            return objArray;
        }


        //**************************************************************************
        // read in a large array in optimally sized chunks filling Guid
        // by default it sets aside arrays of length 1
        // once culture sensitive String processing has been finished we could set this to 0
        // we can then append primary keys, this saves us making a second pass
        //
        public Guid[] ReadGuids(int arraySize, int zeroElements)
        {
            // Guid is 16 bytes and not primitive, so chunks are copied through CopyBytesToArray
            // instead of Buffer.BlockCopy. buffer2 is needed only past 125,000,000 elements.
            int numberType = 16;
            Guid[] objArray = new Guid[arraySize + zeroElements];

            Guid[] buffer2 = null;

            // arrays of length longer than the .Net Maximum return error
            //
            int maxLength = (2000000000 / numberType);

            // We allocate a buffer2, when the numbers required are too long
            //
            if (objArray.Length > maxLength)
            {
                    buffer2 = new Guid[buffer.Length / numberType];
            }

            int bufferSize = buffer.Length;
            int loopPoint = 0;

            // read in a number of array chunks until arraysize is exceeded

            while (loopPoint < arraySize)
            {
                int readBlockSize = arraySize - loopPoint;
                int numbersRead = 0;
                int returnedBytes = 0;

                if (readBlockSize > (bufferSize / numberType))
                {
                    readBlockSize = (bufferSize / numberType);
                }

                while (numbersRead < readBlockSize * numberType)
                {
                    returnedBytes = Read(buffer, numbersRead, (readBlockSize * numberType) - numbersRead);

                    if (returnedBytes <= 0)
                    {
                        throw new System.IO.IOException("End of Stream Encountered");
                    }
                    numbersRead = numbersRead + returnedBytes;
                }
                //
                // keep unused array positions as arrays are now initialised to zero
                //
                if (loopPoint + readBlockSize > maxLength)
                {
                    CopyBytesToArray(buffer, buffer2, 0, readBlockSize * numberType);
                    Array.Copy(buffer2, 0, objArray, loopPoint, readBlockSize);
                }
                else
                {
                    CopyBytesToArray(buffer, objArray, loopPoint * numberType, readBlockSize * numberType);
                }
                loopPoint = loopPoint + readBlockSize;
            }
            return objArray;
        }

        // raw byte copy into arrays of non-primitive value types
        private static void CopyBytesToArray(byte[] source, Array destination, int destinationByteOffset, int byteCount)
        {
            // Pinning stops the garbage collector moving the array during the raw copy. The handle
            // is freed in finally so a failed copy does not leave it pinned. The caller must keep
            // destinationByteOffset + byteCount within the array's bytes.
            GCHandle handle = GCHandle.Alloc(destination, GCHandleType.Pinned);
            try
            {
                Marshal.Copy(source, 0, IntPtr.Add(handle.AddrOfPinnedObject(), destinationByteOffset), byteCount);
            }
            finally
            {
                handle.Free();
            }
        }



        public long getPos()
        {
            return BaseStream.Position;
        }

        /// <summary>
        /// Buffers are InMemoryDatabase.IO_BUFFER_SIZE + 64 bytes. The queue is created on the
        /// first call, so returnBuffer and getByteBuffers depend on getBuffer having run once.
        /// </summary>
        public byte[] getBuffer()
        {
            if( byteBuffers == null)
            {
                byteBuffers = new ConcurrentQueue<byte[]>();
                return new byte[InMemoryDatabase.IO_BUFFER_SIZE + 64];
            }
            else if(byteBuffers.Count > 0)
            {
                byte[] buffer2 =null;
                // Another thread can empty the queue between the Count check and this call; a
                // fresh buffer is made then.
                if (byteBuffers.TryDequeue(out buffer2))
                {
                    return  buffer2;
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
        /// Null until getBuffer has been called once.
        /// </summary>
        public ConcurrentQueue<byte[]> getByteBuffers()
        {
            return byteBuffers;
        }
    }


}
