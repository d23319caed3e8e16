/*
 * Three long values with field-wise equality, a weighted-sum hash and lexicographic ordering from
 * n1 to n3, so equal values hash alike and compare as zero.
 */
using System;
namespace irdb {

public struct group3f : IEquatable<group3f>, IComparable<group3f> {
	public long n1;
	public long n2;
	public long n3;
	public group3f(long p1,long p2,long p3) {
	n1=p1;
	n2=p2;
	n3=p3;
	}
	public override bool Equals(object that) {
		if (!(that is group3f)) {return false;}
		return Equals((group3f)that);
	}
	public bool Equals(group3f that) {
		return this.n1 == that.n1 && this.n2 == that.n2 && this.n3 == that.n3;
	}
	public static bool operator ==(group3f lhs, group3f rhs) { return lhs.Equals(rhs); }
	public static bool operator !=(group3f lhs, group3f rhs) { return !lhs.Equals(rhs); }
	public override int GetHashCode() {
		// Example: (1, 2, 3) hashes to 1 + 2*37 + 3*59 = 252, since a small non-negative long
		// hashes to itself.
		return n1.GetHashCode() + (n2.GetHashCode()*37) + (n3.GetHashCode()*59);
	}
	public int CompareTo(group3f other) {
		var result = n1.CompareTo(other.n1);
		if (result == 0) {
		result = n2.CompareTo(other.n2);
		if (result == 0) {
		result = n3.CompareTo(other.n3);
		}}
		return result;
	}
}}
