using System;
using System.Runtime.CompilerServices;

namespace irdb
{
	// Bit-packed array of int values, NoBits bits (1..32) each (see BitPackedValues).
	// Used for the compiled values of a column (InMemoryColumn<T>.compiledValuesintn) when BitPack decides to pack.
	public class intn : BitPackedValues
	{
		public intn(int length, int noBits) : base(length, noBits, 32)
		{
		}

		public int this[long index]
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get { return (int)getBits(index); }
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			set { setBits(index, (uint)value); }
		}

		public static intn Clone(intn source)
		{
			if (source == null)
			{
				return null;
			}
			// Same length and bit width, so the words are copied directly without repacking.
			intn destination = new intn(source.Length, source.NoBits);
			destination.copyWords(source);
			return destination;
		}

		// copies the values of source into this array (this array is at least as long, e.g. when rows are appended)
		public void Copy(intn source)
		{
			copyValues(source);
		}

		public bool compareWith(int[] other)
		{
			// A null array or one of another length is never equal.
			if (other == null || other.Length != Length)
			{
				return false;
			}
			for (int i = 0; i < other.Length; i++)
			{
				// This reads each packed value back as an int before comparing.
				if (this[i] != other[i])
				{
					return false;
				}
			}
			return true;
		}

		public bool compareWith(intn other)
		{
			return sameValues(other);
		}
	}
}
