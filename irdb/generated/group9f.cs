/*
 * Holds nine long values as one value type so they can be compared, hashed and sorted together.
 * Equality and ordering both look at all nine fields, n1 through n9, and the two operators route
 * through Equals.
 */
using System;
namespace irdb {

public struct group9f : IEquatable<group9f>, IComparable<group9f> {
	public long n1;
	public long n2;
	public long n3;
	public long n4;
	public long n5;
	public long n6;
	public long n7;
	public long n8;
	public long n9;
	/// <summary>
	/// Copies the nine arguments into the fields in order, so p1 becomes n1 and p9 becomes n9.
	/// </summary>
	public group9f(long p1,long p2,long p3,long p4,long p5,long p6,long p7,long p8,long p9) {
	n1=p1;
	n2=p2;
	n3=p3;
	n4=p4;
	n5=p5;
	n6=p6;
	n7=p7;
	n8=p8;
	n9=p9;
	}
	public override bool Equals(object that) {
		if (!(that is group9f)) {return false;}
		return Equals((group9f)that);
	}
	public bool Equals(group9f that) {
		return this.n1 == that.n1 && this.n2 == that.n2 && this.n3 == that.n3 && this.n4 == that.n4 && this.n5 == that.n5 && this.n6 == that.n6 && this.n7 == that.n7 && this.n8 == that.n8 && this.n9 == that.n9;
	}
	public static bool operator ==(group9f lhs, group9f rhs) { return lhs.Equals(rhs); }
	public static bool operator !=(group9f lhs, group9f rhs) { return !lhs.Equals(rhs); }
	public override int GetHashCode() {
		// The hash is a weighted sum in which each field's hash is multiplied by its own prime, so
		// the same numbers in different fields usually hash differently.
		return n1.GetHashCode() + (n2.GetHashCode()*37) + (n3.GetHashCode()*59) + (n4.GetHashCode()*79) + (n5.GetHashCode()*103) + (n6.GetHashCode()*131) + (n7.GetHashCode()*157) + (n8.GetHashCode()*181) + (n9.GetHashCode()*211);
	}
	public int CompareTo(group9f other) {
		// Compares field by field and stops at the first one that differs. For example, (1,9,…)
		// sorts before (2,0,…) because n1 already decides it, and n9 only matters when the first
		// eight fields are all equal.
		var result = n1.CompareTo(other.n1);
		if (result == 0) {
		result = n2.CompareTo(other.n2);
		if (result == 0) {
		result = n3.CompareTo(other.n3);
		if (result == 0) {
		result = n4.CompareTo(other.n4);
		if (result == 0) {
		result = n5.CompareTo(other.n5);
		if (result == 0) {
		result = n6.CompareTo(other.n6);
		if (result == 0) {
		result = n7.CompareTo(other.n7);
		if (result == 0) {
		result = n8.CompareTo(other.n8);
		if (result == 0) {
		result = n9.CompareTo(other.n9);
		}}}}}}}}
		return result;
	}
}}
