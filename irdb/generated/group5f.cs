/*
 * Five long values with equality, hashing and lexicographic ordering over the same fields, so
 * equal values hash alike and compare as zero.
 */
using System;
namespace irdb {

public struct group5f : IEquatable<group5f>, IComparable<group5f> {
	public long n1;
	public long n2;
	public long n3;
	public long n4;
	public long n5;
	public group5f(long p1,long p2,long p3,long p4,long p5) {
	n1=p1;
	n2=p2;
	n3=p3;
	n4=p4;
	n5=p5;
	}
	public override bool Equals(object that) {
		if (!(that is group5f)) {return false;}
		// Null and boxed values of other types, even other group structs with equal numbers,
		// return false here.
		return Equals((group5f)that);
	}
	public bool Equals(group5f that) {
		return this.n1 == that.n1 && this.n2 == that.n2 && this.n3 == that.n3 && this.n4 == that.n4 && this.n5 == that.n5;
	}
	public static bool operator ==(group5f lhs, group5f rhs) { return lhs.Equals(rhs); }
	public static bool operator !=(group5f lhs, group5f rhs) { return !lhs.Equals(rhs); }
	public override int GetHashCode() {
		return n1.GetHashCode() + (n2.GetHashCode()*37) + (n3.GetHashCode()*59) + (n4.GetHashCode()*79) + (n5.GetHashCode()*103);
	}
	public int CompareTo(group5f other) {
		// Example: (2, 0, 0, 0, 0) against (1, 9, 9, 9, 9) is positive from n1 alone; the later
		// fields are never read.
		var result = n1.CompareTo(other.n1);
		if (result == 0) {
		result = n2.CompareTo(other.n2);
		if (result == 0) {
		result = n3.CompareTo(other.n3);
		if (result == 0) {
		result = n4.CompareTo(other.n4);
		if (result == 0) {
		result = n5.CompareTo(other.n5);
		}}}}
		return result;
	}
}}
