using System;
using System.Text;
using System.Collections.Generic;

namespace irdb {
	/// <summary>
	/// Summary description for StatsList.
	/// </summary>
	public class StatsList {

		/// <summary>
		/// (fraction) The percentage given as an argument to an XTILE/PERCENTILE_CONT/PERCENTILE_DISC aggregate operation.
		/// </summary>
		public double percentage;

		/// <summary>
		/// (separator) Separator string ; XTILE/PERCENTILE_CONT/PERCENTILE_DISC aggregate operations.
		/// or the separator used by GROUP_CONCAT.
		/// </summary>
		public string separator;

		/// <summary>
		/// Defaults until the caller sets them. percentage starts at 0 and separator at null.
		/// </summary>
		public AggOp aggop = AggOp.MODE;
		public ExpData expDataOrderBy = ExpData.DOUBLE;
		public bool isDistinct = false;

		/// <summary>
		/// Returns the first highest-count value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static byte calculateMode(List<byte> values) {
			// ToArray copies, so the caller's list keeps its order. Sorting puts equal values side
			// by side, which calculateStreak needs to count each value as one run.
			byte[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);

			return calculateStreak(arrayValues);
		}

		/// <summary>
		/// Returns the first highest-count value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static ushort calculateMode(List<ushort> values) {
			// Sorted copy. On a tie the smallest value wins, because calculateStreak keeps the
			// first longest run.
			ushort[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);

			return calculateStreak(arrayValues);
		}
		
		/// <summary>
		/// Returns the first highest-count value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static int calculateMode(List<int> values) {
			// Sorted copy. On a tie the smallest value wins, because calculateStreak keeps the
			// first longest run.
			int[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);

			return calculateStreak(arrayValues);
		}

		/// <summary>
		/// Returns the first highest-count value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static T calculateMode<T>(List<T> values) where T : System.IEquatable<T> {
			// Array.Sort uses the default comparer, so T must also implement IComparable or the
			// sort fails.
			T[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);

			return calculateStreak(arrayValues);
		}


		/// <summary>
		/// Returns the first highest-count value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static string calculateMode(List<string> values, StringComparer comparer) {
			// The same comparer sorts and tests equality, so strings it calls equal form one run.
			// The string returned is the last one in the winning run. Array.Sort is not stable, so
			// which of several equal spellings that is can vary.
			string[] arrayValues = values.ToArray();
			Array.Sort<string>(arrayValues, comparer);
			
			return calculateStreak(arrayValues, comparer);
		}


		/// <summary>
		/// Returns the desired discrete value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static T calculateDisc<T>(List<byte> values, T[] xref, double fraction) {
			// xref maps each code to its value. The sort is on the codes, so the result is the
			// value at that rank only when code order follows value order.
			byte[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);

			// The rank is ceil(fraction * count), counted from 1, turned into an index from 0.
			// With 10 values and fraction 0.25, ceil(2.5) = 3 gives index 2. Fraction 0 gives -1,
			// which is raised to 0. Fraction 1 gives the last value. fraction is expected in 0..1,
			// and above 1 the index passes the end.
			int index = Math.Max(0, (int)Math.Ceiling(fraction * values.Count) - 1);

			int value = arrayValues[index];
			return xref[value];
		}

		/// <summary>
		/// Returns the desired discrete value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static T calculateDisc<T>(List<ushort> values, T[] xref, double fraction) {
			ushort[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);

			// Same rank rule as the List<byte> overload: index = max(0, ceil(fraction * count) -
			// 1).
			int index = Math.Max(0, (int)Math.Ceiling(fraction * values.Count) - 1);

			int value = arrayValues[index];
			return xref[value];
		}

		/// <summary>
		/// Returns the desired discrete value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static T calculateDisc<T>(List<int> values, T[] xref, double fraction) {
			int[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);

			// Same rank rule as the List<byte> overload: index = max(0, ceil(fraction * count) -
			// 1).
			int index = Math.Max(0, (int)Math.Ceiling(fraction * values.Count) - 1);

			int value = arrayValues[index];
			return xref[value];
		}

		/// <summary>
		/// Returns the desired discrete value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static T calculateDisc<T>(List<T> values, double fraction) {
			// Sorted with T's default comparer, so T must be comparable.
			T[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);

			// With 4 values and fraction 0.5, ceil(2) = 2 gives index 1, the second smallest.
			int index = Math.Max(0, (int)Math.Ceiling(fraction * values.Count) - 1);

			return arrayValues[index];
		}

		/// <summary>
		/// Returns the desired discrete value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static string calculateDisc(List<string> values, double fraction, StringComparer comparer) {
			string[] arrayValues = values.ToArray();
			// The rank follows the comparer's order, not ordinal order.
			Array.Sort<string>(arrayValues, comparer);

			int index = Math.Max(0, (int)Math.Ceiling(fraction * values.Count) - 1);

			return arrayValues[index];
		}


		/// <summary>
		/// Returns the desired continuous value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static double calculateCont(List<byte> values, double fraction, double[] xref) {
			// As in calculateDisc, the codes are sorted, not xref's values. The result
			// interpolates between the values found at those code ranks.
			byte[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			// This is a position among the sorted codes, counted from 0, and the result is
			// weighted between its floor and ceiling. With 5 values and fraction 0.3, tmp = 1.2,
			// value1 comes from index 1, value2 from index 2, and the result is value1 + 0.2 *
			// (value2 - value1). With a single value both indexes are 0 and that value is
			// returned.
			double tmp = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(tmp);
			int pos2 = (int)Math.Ceiling(tmp);
			
			int index1 = arrayValues[pos];
			int index2 = arrayValues[pos2];
			double value1 = xref[index1];
			double value2 = xref[index2];

			// Only the fractional part is left as the weight, from 0 up to but not including 1.
			tmp -= pos;
			
			return value1 + ((value2 - value1) * tmp);
		}

		/// <summary>
		/// Returns the desired continuous value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static double calculateCont(List<byte> values, double fraction, float[] xref) {
			byte[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			// value2 - value1 is taken in float precision before it is widened for the multiply.
			double tmp = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(tmp);
			int pos2 = (int)Math.Ceiling(tmp);
			
			int index1 = arrayValues[pos];
			int index2 = arrayValues[pos2];
			float value1 = xref[index1];
			float value2 = xref[index2];

			tmp -= pos;
			
			return value1 + ((value2 - value1) * tmp);
		}

		/// <summary>
		/// Returns the desired continuous value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static double calculateCont(List<byte> values, double fraction, decimal[] xref) {
			byte[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			double tmp = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(tmp);
			int pos2 = (int)Math.Ceiling(tmp);
			
			int index1 = arrayValues[pos];
			int index2 = arrayValues[pos2];
			decimal value1 = xref[index1];
			decimal value2 = xref[index2];

			tmp -= pos;
			
			// The difference is taken in decimal and only then converted to double.
			return (double) value1 + ((double) (value2 - value1) * tmp);
		}

		/// <summary>
		/// Returns the desired continuous value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static double calculateCont(List<byte> values, double fraction, long[] xref) {
			byte[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			double tmp = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(tmp);
			int pos2 = (int)Math.Ceiling(tmp);
			
			int index1 = arrayValues[pos];
			int index2 = arrayValues[pos2];
			long value1 = xref[index1];
			long value2 = xref[index2];

			tmp -= pos;
			
			return value1 + ((value2 - value1) * tmp);
		}

		/// <summary>
		/// Returns the desired continuous value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static double calculateCont(List<byte> values, double fraction, int[] xref) {
			byte[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			double tmp = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(tmp);
			int pos2 = (int)Math.Ceiling(tmp);
			
			int index1 = arrayValues[pos];
			int index2 = arrayValues[pos2];
			int value1 = xref[index1];
			int value2 = xref[index2];

			tmp -= pos;
			
			return value1 + ((value2 - value1) * tmp);
		}

		/// <summary>
		/// Returns the desired continuous value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static double calculateCont(List<byte> values, double fraction, short[] xref) {
			byte[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			double tmp = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(tmp);
			int pos2 = (int)Math.Ceiling(tmp);
			
			int index1 = arrayValues[pos];
			int index2 = arrayValues[pos2];
			int value1 = xref[index1];
			int value2 = xref[index2];

			tmp -= pos;
			
			return value1 + ((value2 - value1) * tmp);
		}

		/// <summary>
		/// Returns the desired continuous value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static double calculateCont(List<byte> values, double fraction, byte[] xref) {
			byte[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			double tmp = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(tmp);
			int pos2 = (int)Math.Ceiling(tmp);
			
			int index1 = arrayValues[pos];
			int index2 = arrayValues[pos2];
			int value1 = xref[index1];
			int value2 = xref[index2];

			tmp -= pos;
			
			return value1 + ((value2 - value1) * tmp);
		}
		

		/// <summary>
		/// Returns the desired continuous value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static double calculateCont(List<ushort> values, double fraction, double[] xref) {
			ushort[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			// Same positions, weighting and code-order rule as the List<byte> overloads above.
			double tmp = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(tmp);
			int pos2 = (int)Math.Ceiling(tmp);
			
			int index1 = arrayValues[pos];
			int index2 = arrayValues[pos2];
			double value1 = xref[index1];
			double value2 = xref[index2];

			tmp -= pos;
			
			return value1 + ((value2 - value1) * tmp);
		}

		/// <summary>
		/// Returns the desired continuous value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static double calculateCont(List<ushort> values, double fraction, float[] xref) {
			// As in the float overload above, the difference is taken in float before widening.
			ushort[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			double tmp = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(tmp);
			int pos2 = (int)Math.Ceiling(tmp);
			
			int index1 = arrayValues[pos];
			int index2 = arrayValues[pos2];
			float value1 = xref[index1];
			float value2 = xref[index2];

			tmp -= pos;
			
			return value1 + ((value2 - value1) * tmp);
		}

		/// <summary>
		/// Returns the desired continuous value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static double calculateCont(List<ushort> values, double fraction, decimal[] xref) {
			// As in the decimal overload above, the difference is taken in decimal before
			// conversion.
			ushort[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			double tmp = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(tmp);
			int pos2 = (int)Math.Ceiling(tmp);
			
			int index1 = arrayValues[pos];
			int index2 = arrayValues[pos2];
			decimal value1 = xref[index1];
			decimal value2 = xref[index2];

			tmp -= pos;
			
			return (double) value1 + ((double) (value2 - value1) * tmp);
		}

		/// <summary>
		/// Returns the desired continuous value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static double calculateCont(List<ushort> values, double fraction, long[] xref) {
			ushort[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			double tmp = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(tmp);
			int pos2 = (int)Math.Ceiling(tmp);
			
			int index1 = arrayValues[pos];
			int index2 = arrayValues[pos2];
			long value1 = xref[index1];
			long value2 = xref[index2];

			tmp -= pos;
			
			return value1 + ((value2 - value1) * tmp);
		}

		/// <summary>
		/// Returns the desired continuous value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static double calculateCont(List<ushort> values, double fraction, int[] xref) {
			ushort[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			double tmp = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(tmp);
			int pos2 = (int)Math.Ceiling(tmp);
			
			int index1 = arrayValues[pos];
			int index2 = arrayValues[pos2];
			int value1 = xref[index1];
			int value2 = xref[index2];

			tmp -= pos;
			
			return value1 + ((value2 - value1) * tmp);
		}

		/// <summary>
		/// Returns the desired continuous value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static double calculateCont(List<ushort> values, double fraction, short[] xref) {
			ushort[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			double tmp = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(tmp);
			int pos2 = (int)Math.Ceiling(tmp);
			
			int index1 = arrayValues[pos];
			int index2 = arrayValues[pos2];
			int value1 = xref[index1];
			int value2 = xref[index2];

			tmp -= pos;
			
			return value1 + ((value2 - value1) * tmp);
		}

		/// <summary>
		/// Returns the desired continuous value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static double calculateCont(List<ushort> values, double fraction, byte[] xref) {
			ushort[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			double tmp = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(tmp);
			int pos2 = (int)Math.Ceiling(tmp);
			
			int index1 = arrayValues[pos];
			int index2 = arrayValues[pos2];
			int value1 = xref[index1];
			int value2 = xref[index2];

			tmp -= pos;
			
			return value1 + ((value2 - value1) * tmp);
		}
		


		/// <summary>
		/// Returns the desired continuous value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static double calculateCont(List<int> values, double fraction, double[] xref) {
			int[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			// Same positions, weighting and code-order rule as the List<byte> overloads above.
			double tmp = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(tmp);
			int pos2 = (int)Math.Ceiling(tmp);
			
			int index1 = arrayValues[pos];
			int index2 = arrayValues[pos2];
			double value1 = xref[index1];
			double value2 = xref[index2];

			tmp -= pos;
			
			return value1 + ((value2 - value1) * tmp);
		}

		/// <summary>
		/// Returns the desired continuous value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static double calculateCont(List<int> values, double fraction, float[] xref) {
			int[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			double tmp = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(tmp);
			int pos2 = (int)Math.Ceiling(tmp);
			
			int index1 = arrayValues[pos];
			int index2 = arrayValues[pos2];
			float value1 = xref[index1];
			float value2 = xref[index2];

			tmp -= pos;
			
			return value1 + ((value2 - value1) * tmp);
		}

		/// <summary>
		/// Returns the desired continuous value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static double calculateCont(List<int> values, double fraction, decimal[] xref) {
			// As in the decimal overload above, the difference is taken in decimal before
			// conversion.
			int[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			double tmp = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(tmp);
			int pos2 = (int)Math.Ceiling(tmp);
			
			int index1 = arrayValues[pos];
			int index2 = arrayValues[pos2];
			decimal value1 = xref[index1];
			decimal value2 = xref[index2];

			tmp -= pos;
			
			return (double) value1 + ((double) (value2 - value1) * tmp);
		}

		/// <summary>
		/// Returns the desired continuous value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static double calculateCont(List<int> values, double fraction, long[] xref) {
			int[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			double tmp = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(tmp);
			int pos2 = (int)Math.Ceiling(tmp);
			
			int index1 = arrayValues[pos];
			int index2 = arrayValues[pos2];
			long value1 = xref[index1];
			long value2 = xref[index2];

			tmp -= pos;
			
			return value1 + ((value2 - value1) * tmp);
		}

		/// <summary>
		/// Returns the desired continuous value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static double calculateCont(List<int> values, double fraction, int[] xref) {
			int[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			double tmp = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(tmp);
			int pos2 = (int)Math.Ceiling(tmp);
			
			int index1 = arrayValues[pos];
			int index2 = arrayValues[pos2];
			int value1 = xref[index1];
			int value2 = xref[index2];

			tmp -= pos;
			
			return value1 + ((value2 - value1) * tmp);
		}

		/// <summary>
		/// Returns the desired continuous value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static double calculateCont(List<int> values, double fraction, short[] xref) {
			int[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			double tmp = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(tmp);
			int pos2 = (int)Math.Ceiling(tmp);
			
			int index1 = arrayValues[pos];
			int index2 = arrayValues[pos2];
			int value1 = xref[index1];
			int value2 = xref[index2];

			tmp -= pos;
			
			return value1 + ((value2 - value1) * tmp);
		}

		/// <summary>
		/// Returns the desired continuous value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static double calculateCont(List<int> values, double fraction, byte[] xref) {
			int[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			double tmp = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(tmp);
			int pos2 = (int)Math.Ceiling(tmp);
			
			int index1 = arrayValues[pos];
			int index2 = arrayValues[pos2];
			int value1 = xref[index1];
			int value2 = xref[index2];

			tmp -= pos;
			
			return value1 + ((value2 - value1) * tmp);
		}
		

		/// <summary>
		/// Counts runs of equal neighbours, so the array must be sorted with equal values together.
		/// A run wins only when it is strictly longer, so on a tie the earliest run stays. For [1,
		/// 1, 2, 3, 3] it returns 1. An empty array throws at sortedValues[0].
		/// </summary>
		public static T calculateStreak<T>(T[] sortedValues) where T : System.IEquatable<T> {
			T currValue = sortedValues[0];
			T lastValue = currValue;
			int lastStreak = 1;
			int currStreak = 1;
			T modeValue = currValue;

			for (int i = 1; i < sortedValues.Length; i++) {
				currValue = sortedValues[i];
				if (currValue.Equals(lastValue)) {
					currStreak++;
				} else {
					if (currStreak > lastStreak) {
						lastStreak = currStreak;
						// lastValue still holds the run that just ended, while currValue already
						// begins the next one.
						modeValue = lastValue;
					}
					currStreak = 1;
				}
				lastValue = currValue;
			}
				
			// The final run has no later value to close it, so it is checked after the loop.
			if (currStreak > lastStreak) {
				lastStreak = currStreak;
				modeValue = lastValue;
			}

			return modeValue;
		}


		/// <summary>
		/// Returns the desired continuous value.
		/// Assumptions: none of the arrays are empty.
		/// </summary>
		public static double calculateCont(List<byte> values, double fraction) {
			// Here the list holds the values themselves, not codes. With 10, 20, 30, 40 and
			// fraction 0.5, curpos is 1.5 and the result is 20 + 0.5 * 10 = 25.
			byte[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			double curpos = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(curpos);
			int pos2 = (int)Math.Ceiling(curpos);
			
			double value1 = arrayValues[pos];
			double value2 = arrayValues[pos2];

			curpos -= pos;
			
			return value1 + ((value2 - value1) * curpos);
		}

		/// <summary>
		/// Returns the desired continuous value.
		/// Assumptions: none of the arrays are empty.
		/// </summary>
		public static double calculateCont(List<short> values, double fraction) {
			short[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			double curpos = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(curpos);
			int pos2 = (int)Math.Ceiling(curpos);
			
			double value1 = arrayValues[pos];
			double value2 = arrayValues[pos2];

			curpos -= pos;
			
			return value1 + ((value2 - value1) * curpos);
		}

		/// <summary>
		/// Returns the desired continuous value.
		/// Assumptions: none of the arrays are empty.
		/// </summary>
		public static double calculateCont(List<int> values, double fraction) {
			int[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			double curpos = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(curpos);
			int pos2 = (int)Math.Ceiling(curpos);
			
			double value1 = arrayValues[pos];
			double value2 = arrayValues[pos2];

			curpos -= pos;
			
			return value1 + ((value2 - value1) * curpos);
		}

		/// <summary>
		/// Returns the desired continuous value.
		/// Assumptions: none of the arrays are empty.
		/// </summary>
		public static double calculateCont(List<long> values, double fraction) {
			// Each long becomes a double before the subtraction, so magnitudes above 2^53 lose
			// exactness.
			long[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			double curpos = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(curpos);
			int pos2 = (int)Math.Ceiling(curpos);
			
			double value1 = arrayValues[pos];
			double value2 = arrayValues[pos2];

			curpos -= pos;
			
			return value1 + ((value2 - value1) * curpos);
		}

		/// <summary>
		/// Returns the desired continuous value.
		/// Assumptions: none of the arrays are empty.
		/// </summary>
		public static double calculateCont(List<float> values, double fraction) {
			float[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			double curpos = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(curpos);
			int pos2 = (int)Math.Ceiling(curpos);
			
			double value1 = arrayValues[pos];
			double value2 = arrayValues[pos2];

			curpos -= pos;
			
			return value1 + ((value2 - value1) * curpos);
		}

		/// <summary>
		/// Returns the desired continuous value.
		/// Assumptions: none of the arrays are empty.
		/// </summary>
		public static double calculateCont(List<double> values, double fraction) {
			double[] arrayValues = values.ToArray();
			// Array.Sort places NaN before every other double.
			Array.Sort(arrayValues);
			
			double curpos = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(curpos);
			int pos2 = (int)Math.Ceiling(curpos);
			
			double value1 = arrayValues[pos];
			double value2 = arrayValues[pos2];

			curpos -= pos;
			
			return value1 + ((value2 - value1) * curpos);
		}

		/// <summary>
		/// Returns the desired continuous value.
		/// Assumptions: none of the arrays are empty.
		/// </summary>
		public static double calculateCont(List<decimal> values, double fraction) {
			decimal[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);
			
			double curpos = fraction * (values.Count - 1);
			int pos = (int)Math.Floor(curpos);
			int pos2 = (int)Math.Ceiling(curpos);
			
			// Each decimal becomes a double before the difference is taken, unlike the xref
			// overloads, which subtract in decimal.
			double value1 = (double) arrayValues[pos];
			double value2 = (double) arrayValues[pos2];

			curpos -= pos;
			
			return value1 + ((value2 - value1) * curpos);
		}

		

		/// <summary>
		/// Returns the first highest-count value
		/// Assumptions:
		///   none of the arrays are empty
		/// </summary>
		public static string calculateStreak(string[] sortedValues, StringComparer comparer) {
			// Same run counting as calculateStreak<T>, with equality decided by comparer. The
			// array must be sorted with that same comparer, or equal strings can fall into
			// separate runs.
			string currValue = sortedValues[0];
			string lastValue = currValue;
			int lastStreak = 1;
			int currStreak = 1;
			string modeValue = currValue;

			for (int i = 1; i < sortedValues.Length; i++) {
				currValue = sortedValues[i];
				if (comparer.Equals(currValue, lastValue)) {
					currStreak++;
				} else {
					if (currStreak > lastStreak) {
						lastStreak = currStreak;
						modeValue = lastValue;
					}
					currStreak = 1;
				}
				lastValue = currValue;
			}
				
			if (currStreak > lastStreak) {
				lastStreak = currStreak;
				modeValue = lastValue;
			}

			return modeValue;
		}

		/// <summary>
		/// The codes are sorted, so the text comes out in code order, each code written through
		/// xref. An empty list gives an empty string.
		/// </summary>
		public static string calculateGroupConcat<T>(List<byte> values, string separator, T[] xref, StringBuilder buffer, bool isDistinct) {
			byte[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);

			// buffer is reused. Clearing it drops text from an earlier call, and ToString copies
			// the result out so the buffer can be reused again.
			buffer.Clear();

			if (isDistinct) {
				if (arrayValues.Length > 0) {
					int curvalue = arrayValues[0];
					// Distinctness is judged on codes, so two codes whose xref values print alike
					// both appear.
					buffer.Append(xref[(int)arrayValues[0]].ToString());

					for (int i = 1; i < arrayValues.Length; i++) {
						int nextvalue = arrayValues[i];
						// The codes are sorted ascending, so a new code is always larger and
						// repeats are skipped.
						if (nextvalue > curvalue) {
							buffer.Append(separator);
							buffer.Append(xref[(int)nextvalue].ToString());
							curvalue = nextvalue;
						}
					}
				}
			} else {
				for (int i = 0; i < arrayValues.Length; i++) {
					if (i > 0) {
						buffer.Append(separator);
					}			
					buffer.Append(xref[(int)arrayValues[i]].ToString());
				}
			}

			return buffer.ToString();
		}

		/// <summary>
		/// Same as the List&lt;byte&gt; overload: code order, and distinct by code.
		/// </summary>
		public static string calculateGroupConcat<T>(List<ushort> values, string separator, T[] xref, StringBuilder buffer, bool isDistinct) {
			ushort[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);

			buffer.Clear();

			if (isDistinct) {
				if (arrayValues.Length > 0) {
					ushort curvalue = arrayValues[0];
					buffer.Append(xref[(int)arrayValues[0]].ToString());

					for (int i = 1; i < arrayValues.Length; i++) {
						ushort nextvalue = arrayValues[i];
						if (nextvalue > curvalue) {
							buffer.Append(separator);
							buffer.Append(xref[(int)nextvalue].ToString());
							curvalue = nextvalue;
						}
					}
				}
			} else {
				for (int i = 0; i < arrayValues.Length; i++) {
					if (i > 0) {
						buffer.Append(separator);
					}			
					buffer.Append(xref[(int)arrayValues[i]].ToString());
				}
			}

			return buffer.ToString();
		}

		/// <summary>
		/// Same as the List&lt;byte&gt; overload: code order, and distinct by code.
		/// </summary>
		public static string calculateGroupConcat<T>(List<int> values, string separator, T[] xref, StringBuilder buffer, bool isDistinct) {
			int[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);

			buffer.Clear();

			if (isDistinct) {
				if (arrayValues.Length > 0) {
					int curvalue = arrayValues[0];
					buffer.Append(xref[arrayValues[0]].ToString());

					for (int i = 1; i < arrayValues.Length; i++) {
						int nextvalue = arrayValues[i];
						if (nextvalue > curvalue) {
							buffer.Append(separator);
							buffer.Append(xref[nextvalue].ToString());
							curvalue = nextvalue;
						}
					}
				}
			} else {
				for (int i = 0; i < arrayValues.Length; i++) {
					if (i > 0) {
						buffer.Append(separator);
					}			
					buffer.Append(xref[arrayValues[i]].ToString());
				}
			}

			return buffer.ToString();
		}

		/// <summary>
		/// The sort uses CompareTo but duplicates are found with Equals, so the two must agree on
		/// which values are equal.
		/// </summary>
		public static string calculateGroupConcat<T>(List<T> values, string separator, StringBuilder buffer, bool isDistinct) where T: IComparable<T>, System.IEquatable<T> {
			T[] arrayValues = values.ToArray();
			Array.Sort(arrayValues);

			buffer.Clear();

			if (isDistinct) {
				if (arrayValues.Length > 0) {
					T curvalue = arrayValues[0];
					buffer.Append(arrayValues[0].ToString());

					T nextvalue = default(T);
					for (int i = 1; i < arrayValues.Length; i++) {
						nextvalue = arrayValues[i];
						if (!nextvalue.Equals(curvalue)) {
							buffer.Append(separator);
							buffer.Append(nextvalue.ToString());
							curvalue = nextvalue;
						}
					}
				}
			} else {
				for (int i = 0; i < arrayValues.Length; i++) {
					if (i > 0) {
						buffer.Append(separator);
					}			
					buffer.Append(arrayValues[i].ToString());
				}
			}

			return buffer.ToString();
		}

		/// <summary>
		/// Sorting and distinctness both go through comparer, so strings it calls equal are written
		/// once, as the first of them in sorted order.
		/// </summary>
		public static string calculateGroupConcat(List<string> values, string separator, StringComparer comparer, StringBuilder buffer, bool isDistinct) {
			string[] arrayValues = values.ToArray();
			Array.Sort<string>(arrayValues,comparer);

			buffer.Clear();

			if (isDistinct) {
				if (arrayValues.Length > 0) {
					string curvalue = arrayValues[0];
					buffer.Append(arrayValues[0].ToString());

					string nextvalue = null;
					for (int i = 1; i < arrayValues.Length; i++) {
						nextvalue = arrayValues[i];
						if (comparer.Compare(nextvalue, curvalue) != 0) {
							buffer.Append(separator);
							buffer.Append(nextvalue.ToString());
							curvalue = nextvalue;
						}
					}
				}
			} else {
				for (int i = 0; i < arrayValues.Length; i++) {
					if (i > 0) {
						buffer.Append(separator);
					}			
					buffer.Append(arrayValues[i]);
				}
			}

			return buffer.ToString();
		}

		
	} // public class StatsList

} // namespace irdb
