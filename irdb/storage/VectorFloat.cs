using System;
using System.Globalization;
using System.Text;

namespace irdb
{
	// Value of a VECTOR_FLOAT column ("System.Float[]"): a vector of floats. Vectors are ordered element by element
	// (a shorter vector that is a prefix of a longer one comes first); its text form is the floats separated by commas.
	public class VectorFloat : IComparable<VectorFloat>, IEquatable<VectorFloat>
	{
		public float[] floats;

		public VectorFloat()
		{
		}

		public VectorFloat(float[] floats)
		{
			this.floats = floats;
		}

		// parses "1.5,2,3" (optionally in brackets "[1.5, 2, 3]"); worked is false if an element is not a number
		public static VectorFloat constructFromString(string vectorString, out bool worked)
		{
			worked = false;
			if (vectorString == null)
			{
				return null;
			}
			string text = vectorString.Trim();
			if (text.Length >= 2 && text[0] == '[' && text[text.Length - 1] == ']')
			{
				text = text.Substring(1, text.Length - 2).Trim();
			}
			if (text.Length == 0)
			{
				worked = true;
				// Both "" and "[]" give an empty vector with worked true, not null.
				return new VectorFloat(new float[0]);
			}
			string[] split = text.Split(',');
			float[] values = new float[split.Length];
			for (int i = 0; i < split.Length; i++)
			{
				if (!float.TryParse(split[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
				{
					// worked stays false, so callers can tell a bad element from a null input.
					return null;
				}
			}
			worked = true;
			return new VectorFloat(values);
		}

		public int CompareTo(VectorFloat other)
		{
			if (other == null)
			{
				return 1;
			}
			if (floats == null || other.floats == null)
			{
				// A null float array sorts before a non-null one; two nulls compare equal.
				return (floats == null ? 0 : 1) - (other.floats == null ? 0 : 1);
			}
			int common = Math.Min(floats.Length, other.floats.Length);
			for (int i = 0; i < common; i++)
			{
				// float.CompareTo puts NaN below every number and treats two NaNs as equal.
				int result = floats[i].CompareTo(other.floats[i]);
				if (result != 0)
				{
					return result;
				}
			}
			// All shared elements are equal, so the shorter vector comes first: [1,2] before
			// [1,2,3].
			return floats.Length.CompareTo(other.floats.Length);
		}

		public bool Equals(VectorFloat other)
		{
			if (other == null)
			{
				return false;
			}
			if (floats == null || other.floats == null)
			{
				return floats == other.floats;
			}
			// SequenceEqual uses float.Equals, so NaN equals NaN, which keeps it consistent with
			// the per-element hash.
			return ((ReadOnlySpan<float>)floats).SequenceEqual(other.floats);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as VectorFloat);
		}

		public override int GetHashCode()
		{
			HashCode hash = new HashCode();
			if (floats != null)
			{
				foreach (float f in floats)
				{
					hash.Add(f);
				}
			}
			return hash.ToHashCode();
		}

		public override string ToString()
		{
			if (floats == null)
			{
				return "";
			}
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < floats.Length; i++)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				// InvariantCulture always writes '.' as the decimal point, so it never clashes
				// with the ',' separator the parser splits on.
				sb.Append(floats[i].ToString(CultureInfo.InvariantCulture));
			}
			return sb.ToString();
		}
	}
}
