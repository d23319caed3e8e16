/*
 * Pairs two 64-bit integers into a value that compares equal field by field, hashes as n1's hash
 * plus 37 times n2's hash, and orders by n1 and then n2.
 */
using System;
namespace irdb {

public struct group2f : IEquatable<group2f>, IComparable<group2f> {
	public long n1;
	public long n2;
	public group2f(long p1,long p2) {
	n1=p1;
	n2=p2;
	}
	public override bool Equals(object that) {
		if (!(that is group2f)) {return false;}
		return Equals((group2f)that);
	}
	public bool Equals(group2f that) {
		return this.n1 == that.n1 && this.n2 == that.n2;
	}
	public static bool operator ==(group2f lhs, group2f rhs) { return lhs.Equals(rhs); }
	public static bool operator !=(group2f lhs, group2f rhs) { return !lhs.Equals(rhs); }
	public override int GetHashCode() {
		// Distinct pairs can collide: (37,0) and (0,1) both hash to 37.
		return n1.GetHashCode() + (n2.GetHashCode()*37);
	}
	public int CompareTo(group2f other) {
		var result = n1.CompareTo(other.n1);
		if (result == 0) {
		result = n2.CompareTo(other.n2);
		}
		return result;
	}
}}
