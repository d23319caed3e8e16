/*
 * Four long values with field-wise equality, a weighted-sum hash and lexicographic ordering, n1
 * most significant, all reading the same fields.
 */
using System;
namespace irdb {

public struct group4f : IEquatable<group4f>, IComparable<group4f> {
	public long n1;
	public long n2;
	public long n3;
	public long n4;
	public group4f(long p1,long p2,long p3,long p4) {
	n1=p1;
	n2=p2;
	n3=p3;
	n4=p4;
	}
	public override bool Equals(object that) {
		if (!(that is group4f)) {return false;}
		return Equals((group4f)that);
	}
	public bool Equals(group4f that) {
		return this.n1 == that.n1 && this.n2 == that.n2 && this.n3 == that.n3 && this.n4 == that.n4;
	}
	public static bool operator ==(group4f lhs, group4f rhs) { return lhs.Equals(rhs); }
	public static bool operator !=(group4f lhs, group4f rhs) { return !lhs.Equals(rhs); }
	public override int GetHashCode() {
		// Example: (1, 1, 1, 1) hashes to 1 + 37 + 59 + 79 = 176, since a small non-negative long
		// hashes to itself.
		return n1.GetHashCode() + (n2.GetHashCode()*37) + (n3.GetHashCode()*59) + (n4.GetHashCode()*79);
	}
	public int CompareTo(group4f other) {
		var result = n1.CompareTo(other.n1);
		if (result == 0) {
		result = n2.CompareTo(other.n2);
		if (result == 0) {
		result = n3.CompareTo(other.n3);
		if (result == 0) {
		// Reached only when n1 to n3 tie; (0, 0, 0, 5) against (0, 0, 0, 2) is positive.
		result = n4.CompareTo(other.n4);
		}}}
		return result;
	}
}}
