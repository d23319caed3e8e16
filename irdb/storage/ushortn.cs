using System;
using System.Runtime.CompilerServices;

namespace irdb
{
	// Bit-packed array of ushort values, NoBits bits (1..16) each (see BitPackedValues).
	// Used for the compiled values of a column (InMemoryColumn<T>.compiledValuesushortn) when BitPack decides to pack.
	public class ushortn : BitPackedValues
	{
		public ushortn(int length, int noBits) : base(length, noBits, 16)
		{
		}

		public ushort this[long index]
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get { return (ushort)getBits(index); }
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			set { setBits(index, value); }
		}

		/// <summary>
		/// Returns null for a null source. Otherwise it returns a new array of the same length and
		/// bit width, with the words copied from source.
		/// </summary>
		public static ushortn Clone(ushortn source)
		{
			if (source == null)
			{
				return null;
			}
			ushortn destination = new ushortn(source.Length, source.NoBits);
			destination.copyWords(source);
			return destination;
		}

		// copies the values of source into this array (this array is at least as long, e.g. when rows are appended)
		public void Copy(ushortn source)
		{
			copyValues(source);
		}

		/// <summary>
		/// False for null or a length mismatch. Otherwise each unpacked value is compared with the
		/// plain array.
		/// </summary>
		public bool compareWith(ushort[] other)
		{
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

		public bool compareWith(ushortn other)
		{
			return sameValues(other);
		}
	}
}
