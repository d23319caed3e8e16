using System;

namespace irdb
{
	// Value of a BYTE_ARRAY column ("System.Byte[]"): wraps the bytes so they can be compared, sorted and hashed
	// by content. Byte arrays are ordered byte by byte (unsigned), a shorter array that is a prefix of a longer one first.
	public class ByteArray : IComparable<ByteArray>, IEquatable<ByteArray>
	{
		/// <summary>
		/// Hash and order follow the content, so these bytes must not change while the ByteArray is
		/// a dictionary key or sits in a sorted xref.
		/// </summary>
		public byte[] bytes;

		public ByteArray()
		{
		}

		public ByteArray(byte[] bytes)
		{
			this.bytes = bytes;
		}

		public int CompareTo(ByteArray other)
		{
			if (other == null)
			{
				// Any ByteArray sorts after a null ByteArray.
				return 1;
			}
			if (bytes == null || other.bytes == null)
			{
				// Null bytes sort first. Null against [1] gives -1, and two nulls give 0.
				return (bytes == null ? 0 : 1) - (other.bytes == null ? 0 : 1);
			}
			return ((ReadOnlySpan<byte>)bytes).SequenceCompareTo(other.bytes);
		}

		public bool Equals(ByteArray other)
		{
			if (other == null)
			{
				return false;
			}
			if (bytes == null || other.bytes == null)
			{
				return bytes == other.bytes;
			}
			return ((ReadOnlySpan<byte>)bytes).SequenceEqual(other.bytes);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as ByteArray);
		}

		public override int GetHashCode()
		{
			HashCode hash = new HashCode();
			if (bytes != null)
			{
				// Hashes the content, so equal arrays hash alike. Null bytes and empty bytes both
				// add nothing to the hash.
				hash.AddBytes(bytes);
			}
			return hash.ToHashCode();
		}

		public override string ToString()
		{
			return bytes == null ? "" : Convert.ToHexString(bytes);
		}
	}
}
