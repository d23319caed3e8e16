using System;
using System.Runtime.CompilerServices;

namespace irdb
{
	// The storage of byten, ushortn and intn: every value takes NoBits bits (1 up to the bits of the value type)
	// in a continuous bit stream of 64 bit words. 64 values always fill exactly NoBits words, so threads writing
	// blocks of rows that start on a multiple of 64 never touch the same word (the parallel compile loops align
	// their chunks with >> 6 << 6).
	public abstract class BitPackedValues
	{
		/// <summary>
		/// Bit i of the stream is bit (i &amp; 63) of words[i &gt;&gt; 6], and value n starts at
		/// bit n * NoBits.
		/// </summary>
		private ulong[] words;
		private int length;
		private readonly int noBits;
		private readonly ulong mask;

		/// <summary>
		/// noBits is checked against maxBits, the bit width of the value type. A count of 0 is then
		/// raised to 1.
		/// </summary>
		protected BitPackedValues(int length, int noBits, int maxBits)
		{
			string name = GetType().Name;
			if (length < 0)
			{
				throw new ArgumentOutOfRangeException("length", name + " length cannot be negative");
			}
			if (noBits > maxBits)
			{
				throw new ArgumentOutOfRangeException("noBits", name + " cannot hold more than " + maxBits + " bits per value, requested " + noBits);
			}
			if (noBits < 1)
			{
				noBits = 1; // a column with only the null value still needs a bit per row
			}
			this.length = length;
			this.noBits = noBits;
			// Keeps the low noBits bits of a value. With noBits 5 the mask is 0x1F.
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

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		protected ulong getBits(long index)
		{
			// The cast to ulong turns a negative index into a huge one, so one comparison rejects
			// both ends.
			if ((ulong)index >= (ulong)length)
			{
				throw new IndexOutOfRangeException();
			}
			// The product is long so it cannot overflow int. Index 1000 with noBits 13 gives
			// bitPos 13000, which is word 203 at shift 8.
			long bitPos = index * noBits;
			int word = (int)(bitPos >> 6);
			int shift = (int)(bitPos & 63);
			// The next word is shifted twice, by 1 and then by 63 - shift. C# masks a shift count
			// to 6 bits, so at shift 0 a single shift by 64 would leave the word unchanged, while
			// the two shifts clear it. The spare word makes word + 1 always valid.
			ulong value = (words[word] >> shift) | ((words[word + 1] << 1) << (63 - shift));
			return value & mask;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		protected void setBits(long index, ulong value)
		{
			if ((ulong)index >= (ulong)length)
			{
				throw new IndexOutOfRangeException();
			}
			long bitPos = index * noBits;
			int word = (int)(bitPos >> 6);
			int shift = (int)(bitPos & 63);
			ulong v = value & mask;
			// Only this value's bits are cleared and set in the first word. Bits shifted past bit
			// 63 drop out here.
			words[word] = (words[word] & ~(mask << shift)) | (v << shift);
			// The value crosses into the next word. With shift 60 and noBits 7, done is 4, so the
			// top 3 bits go to the low end of words[word + 1].
			if (shift + noBits > 64)
			{
				int done = 64 - shift;
				words[word + 1] = (words[word + 1] & ~(mask >> done)) | (v >> done);
			}
		}

		// the words of source into this array of the same length and bits (Clone)
		protected void copyWords(BitPackedValues source)
		{
			// Copies only as many words as both arrays hold.
			Array.Copy(source.words, words, Math.Min(source.words.Length, words.Length));
		}

		// copies the values of source into this array (this array is at least as long, e.g. when rows are appended)
		protected void copyValues(BitPackedValues source)
		{
			int count = Math.Min(source.length, length);
			if (source.noBits == noBits)
			{
				int wordCount = (int)(((long)count * noBits + 63) >> 6);
				int lastBits = (int)(((long)count * noBits) & 63);
				// The last word of this array is read before Array.Copy overwrites it.
				ulong lastWord = wordCount > 0 ? words[wordCount - 1] : 0;
				Array.Copy(source.words, words, wordCount);
				if (lastBits != 0)
				{
					// the bits after the last copied value keep the values of this array
					ulong keep = (1UL << lastBits) - 1;
					// Example: count 10 with noBits 5 fills 50 bits. The low 50 bits of word 0
					// come from source and the top 14 bits stay as they were.
					words[wordCount - 1] = (words[wordCount - 1] & keep) | (lastWord & ~keep);
				}
			}
			else
			{
				// With different widths the copy goes value by value. setBits masks each value to
				// this array's NoBits, so a wider value keeps only its low bits.
				for (int i = 0; i < count; i++)
				{
					setBits(i, source.getBits(i));
				}
			}
		}

		// the same values as other
		protected bool sameValues(BitPackedValues other)
		{
			if (other == null || other.length != length)
			{
				return false;
			}
			if (other.noBits == noBits)
			{
				// Same width, so the words can be compared directly, up to the last used word. The
				// spare word is not compared.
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
				if (getBits(i) != other.getBits(i))
				{
					return false;
				}
			}
			return true;
		}

		public long getEstimatedSize()
		{
			// Counts only the words array: 8 bytes per word, including the spare word.
			return words.Length * 8L;
		}

		// releases the packed values; the array is empty afterwards
		public void shred()
		{
			// One word keeps the spare-word layout. Length 0 makes every index throw.
			words = new ulong[1];
			length = 0;
		}
	}
}
