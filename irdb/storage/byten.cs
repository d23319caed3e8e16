using System;
using System.Runtime.CompilerServices;

namespace irdb
{
	// Bit-packed array of byte values, NoBits bits (1..8) each (see BitPackedValues).
	// Used for the compiled values of a column (InMemoryColumn<T>.compiledValuesbyten) when BitPack decides to pack.
	public class byten : BitPackedValues
	{
		public byten(int length, int noBits) : base(length, noBits, 8)
		{
		}

		/// <summary>
		/// Clamping before the cast stops a large uint from wrapping to a negative int; 4000000000
		/// becomes 64.
		/// </summary>
		public byten(int length, uint noBits) : this(length, (int)Math.Min(noBits, 64u))
		{
		}

		public byte this[long index]
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get { return (byte)getBits(index); }
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			set { setBits(index, value); }
		}

		public static byten Clone(byten source)
		{
			if (source == null)
			{
				return null;
			}
			byten destination = new byten(source.Length, source.NoBits);
			// The length and bit width are the same, so the packed words can be copied as they
			// are.
			destination.copyWords(source);
			return destination;
		}

		// copies the values of source into this array (this array is at least as long, e.g. when rows are appended)
		public void Copy(byten source)
		{
			copyValues(source);
		}

		public bool compareWith(byte[] other)
		{
			// A null array or one of another length is never equal.
			if (other == null || other.Length != Length)
			{
				return false;
			}
			for (int i = 0; i < other.Length; i++)
			{
				if (this[i] != other[i])
				{
					return false;
				}
			}
			return true;
		}

		public bool compareWith(byten other)
		{
			return sameValues(other);
		}
	}
}
