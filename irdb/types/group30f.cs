/*
 * Turns 30 long values into one value with content-based equality, hashing and ordering. Equality
 * and the hash cover all 30 fields. CompareTo orders lexicographically from n1 to n30, so sorting
 * by this type sorts by n1, then by n2 among ties, and so on. Equal instances always hash the
 * same, which keeps them usable as hash keys.
 */
using System;
namespace irdb {

/// <summary>
/// Struct semantics apply: passing or assigning a value copies all 30 fields, and the fields are
/// public and mutable.
/// </summary>
public struct group30f : IEquatable<group30f>, IComparable<group30f> {
	public long n1;
	public long n2;
	public long n3;
	public long n4;
	public long n5;
	public long n6;
	public long n7;
	public long n8;
	public long n9;
	public long n10;
	public long n11;
	public long n12;
	public long n13;
	public long n14;
	public long n15;
	public long n16;
	public long n17;
	public long n18;
	public long n19;
	public long n20;
	public long n21;
	public long n22;
	public long n23;
	public long n24;
	public long n25;
	public long n26;
	public long n27;
	public long n28;
	public long n29;
	public long n30;
	/// <summary>
	/// There is no validation here; p1 through p30 are copied into n1 through n30 in the same
	/// order, which is also the comparison order.
	/// </summary>
	public group30f(long p1,long p2,long p3,long p4,long p5,long p6,long p7,long p8,long p9,long p10,long p11,long p12,long p13,long p14,long p15,long p16,long p17,long p18,long p19,long p20,long p21,long p22,long p23,long p24,long p25,long p26,long p27,long p28,long p29,long p30) {
	n1=p1;
	n2=p2;
	n3=p3;
	n4=p4;
	n5=p5;
	n6=p6;
	n7=p7;
	n8=p8;
	n9=p9;
	n10=p10;
	n11=p11;
	n12=p12;
	n13=p13;
	n14=p14;
	n15=p15;
	n16=p16;
	n17=p17;
	n18=p18;
	n19=p19;
	n20=p20;
	n21=p21;
	n22=p22;
	n23=p23;
	n24=p24;
	n25=p25;
	n26=p26;
	n27=p27;
	n28=p28;
	n29=p29;
	n30=p30;
	}
	public override bool Equals(object that) {
		// Returns false for null, for other types, and for other group structs even when their
		// numbers match. Otherwise it unboxes the value and uses the typed overload.
		if (!(that is group30f)) {return false;}
		return Equals((group30f)that);
	}
	public bool Equals(group30f that) {
		// Walks the 30 fields in order and stops at the first difference.
		return this.n1 == that.n1 && this.n2 == that.n2 && this.n3 == that.n3 && this.n4 == that.n4 && this.n5 == that.n5 && this.n6 == that.n6 && this.n7 == that.n7 && this.n8 == that.n8 && this.n9 == that.n9 && this.n10 == that.n10 && this.n11 == that.n11 && this.n12 == that.n12 && this.n13 == that.n13 && this.n14 == that.n14 && this.n15 == that.n15 && this.n16 == that.n16 && this.n17 == that.n17 && this.n18 == that.n18 && this.n19 == that.n19 && this.n20 == that.n20 && this.n21 == that.n21 && this.n22 == that.n22 && this.n23 == that.n23 && this.n24 == that.n24 && this.n25 == that.n25 && this.n26 == that.n26 && this.n27 == that.n27 && this.n28 == that.n28 && this.n29 == that.n29 && this.n30 == that.n30;
	}
	/// <summary>
	/// Both operators reuse Equals, so every form of comparison gives the same answer.
	/// </summary>
	public static bool operator ==(group30f lhs, group30f rhs) { return lhs.Equals(rhs); }
	public static bool operator !=(group30f lhs, group30f rhs) { return !lhs.Equals(rhs); }
	public override int GetHashCode() {
		// Each field's hash gets a distinct factor, from 1 up to 881 for n30, and the terms are
		// added in int arithmetic that wraps on overflow when unchecked. Swapping n1 = 1, n2 = 0
		// for n1 = 0, n2 = 1 changes the sum from 1 to 37, so swapped fields usually hash
		// differently.
		return n1.GetHashCode() + (n2.GetHashCode()*37) + (n3.GetHashCode()*59) + (n4.GetHashCode()*79) + (n5.GetHashCode()*103) + (n6.GetHashCode()*131) + (n7.GetHashCode()*157) + (n8.GetHashCode()*181) + (n9.GetHashCode()*211) + (n10.GetHashCode()*239) + (n11.GetHashCode()*269) + (n12.GetHashCode()*293) + (n13.GetHashCode()*331) + (n14.GetHashCode()*359) + (n15.GetHashCode()*389) + (n16.GetHashCode()*421) + (n17.GetHashCode()*449) + (n18.GetHashCode()*479) + (n19.GetHashCode()*509) + (n20.GetHashCode()*557) + (n21.GetHashCode()*587) + (n22.GetHashCode()*613) + (n23.GetHashCode()*643) + (n24.GetHashCode()*673) + (n25.GetHashCode()*709) + (n26.GetHashCode()*743) + (n27.GetHashCode()*773) + (n28.GetHashCode()*821) + (n29.GetHashCode()*853) + (n30.GetHashCode()*881);
	}
	public int CompareTo(group30f other) {
		// Lexicographic: a field is compared only when all fields before it tie, so (0, 9, …)
		// sorts before (1, 0, …).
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
		if (result == 0) {
		result = n10.CompareTo(other.n10);
		if (result == 0) {
		result = n11.CompareTo(other.n11);
		if (result == 0) {
		result = n12.CompareTo(other.n12);
		if (result == 0) {
		result = n13.CompareTo(other.n13);
		if (result == 0) {
		result = n14.CompareTo(other.n14);
		if (result == 0) {
		result = n15.CompareTo(other.n15);
		if (result == 0) {
		result = n16.CompareTo(other.n16);
		if (result == 0) {
		result = n17.CompareTo(other.n17);
		if (result == 0) {
		result = n18.CompareTo(other.n18);
		if (result == 0) {
		result = n19.CompareTo(other.n19);
		if (result == 0) {
		result = n20.CompareTo(other.n20);
		if (result == 0) {
		result = n21.CompareTo(other.n21);
		if (result == 0) {
		result = n22.CompareTo(other.n22);
		if (result == 0) {
		result = n23.CompareTo(other.n23);
		if (result == 0) {
		result = n24.CompareTo(other.n24);
		if (result == 0) {
		result = n25.CompareTo(other.n25);
		if (result == 0) {
		result = n26.CompareTo(other.n26);
		if (result == 0) {
		result = n27.CompareTo(other.n27);
		if (result == 0) {
		result = n28.CompareTo(other.n28);
		if (result == 0) {
		result = n29.CompareTo(other.n29);
		if (result == 0) {
		result = n30.CompareTo(other.n30);
		}}}}}}}}}}}}}}}}}}}}}}}}}}}}}
		// Negative, zero or positive according to the first unequal field; it is zero exactly when
		// all 30 fields are equal.
		return result;
	}
}}
