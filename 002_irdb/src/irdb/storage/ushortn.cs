using System;
using System.Runtime.CompilerServices;

namespace irdb
{
	// Bit-packed array of ushort values: every value takes NoBits bits (1..16) in a continuous bit stream of 64 bit words.
	// Used for the compiled values of a column (InMemoryColumn<T>.compiledValuesushortn) when BitPack decides to pack.
	// 64 values always fill exactly NoBits words, so threads writing blocks of rows that start on a multiple of 64
	// never touch the same word (the parallel compile loops align their chunks with >> 6 << 6).
	public class ushortn
	{
		private ulong[] words;
		private int length;
		private readonly int noBits;
		private readonly ulong mask;

		public ushortn(int length, int noBits)
		{
			if (length < 0)
			{
				throw new ArgumentOutOfRangeException("length", "ushortn length cannot be negative");
			}
			if (noBits > 16)
			{
				throw new ArgumentOutOfRangeException("noBits", "ushortn cannot hold more than 16 bits per value, requested " + noBits);
			}
			if (noBits < 1)
			{
				noBits = 1; // a column with only the null value still needs a bit per row
			}
			this.length = length;
			this.noBits = noBits;
			mask = (1UL << noBits) - 1;
			// one spare word, so a value read can always take the following word without a bounds test
			words = new ulong[(int)((((long)length * noBits + 63) >> 6) + 1)];
		}

		public int Length
		{
			get { return length; }
		}

		public int NoBits
		{
			get { return noBits; }
		}

		public ushort this[long index]
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get
			{
				if ((ulong)index >= (ulong)length)
				{
					throw new IndexOutOfRangeException();
				}
				long bitPos = index * noBits;
				int word = (int)(bitPos >> 6);
				int shift = (int)(bitPos & 63);
				ulong value = (words[word] >> shift) | ((words[word + 1] << 1) << (63 - shift));
				return (ushort)(value & mask);
			}
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			set
			{
				if ((ulong)index >= (ulong)length)
				{
					throw new IndexOutOfRangeException();
				}
				long bitPos = index * noBits;
				int word = (int)(bitPos >> 6);
				int shift = (int)(bitPos & 63);
				ulong v = value & mask;
				words[word] = (words[word] & ~(mask << shift)) | (v << shift);
				if (shift + noBits > 64)
				{
					int done = 64 - shift;
					words[word + 1] = (words[word + 1] & ~(mask >> done)) | (v >> done);
				}
			}
		}

		public static ushortn Clone(ushortn source)
		{
			if (source == null)
			{
				return null;
			}
			ushortn destination = new ushortn(source.length, source.noBits);
			Array.Copy(source.words, destination.words, Math.Min(source.words.Length, destination.words.Length));
			return destination;
		}

		// copies the values of source into this array (this array is at least as long, e.g. when rows are appended)
		public void Copy(ushortn source)
		{
			int count = Math.Min(source.length, length);
			if (source.noBits == noBits)
			{
				int wordCount = (int)(((long)count * noBits + 63) >> 6);
				int lastBits = (int)(((long)count * noBits) & 63);
				ulong lastWord = wordCount > 0 ? words[wordCount - 1] : 0;
				Array.Copy(source.words, words, wordCount);
				if (lastBits != 0)
				{
					// the bits after the last copied value keep the values of this array
					ulong keep = (1UL << lastBits) - 1;
					words[wordCount - 1] = (words[wordCount - 1] & keep) | (lastWord & ~keep);
				}
			}
			else
			{
				for (int i = 0; i < count; i++)
				{
					this[i] = source[i];
				}
			}
		}

		public bool compareWith(ushort[] other)
		{
			if (other == null || other.Length != length)
			{
				return false;
			}
			for (int i = 0; i < length; i++)
			{
				if (this[i] != other[i])
				{
					return false;
				}
			}
			return true;
		}

		public bool compareWith(ushortn other)
		{
			if (other == null || other.length != length)
			{
				return false;
			}
			if (other.noBits == noBits)
			{
				int wordCount = (int)(((long)length * noBits + 63) >> 6);
				for (int i = 0; i < wordCount; i++)
				{
					if (words[i] != other.words[i])
					{
						return false;
					}
				}
				return true;
			}
			for (int i = 0; i < length; i++)
			{
				if (this[i] != other[i])
				{
					return false;
				}
			}
			return true;
		}

		public long getEstimatedSize()
		{
			return words.Length * 8L;
		}

		// releases the packed values; the array is empty afterwards
		public void shred()
		{
			words = new ulong[1];
			length = 0;
		}
	}
}
