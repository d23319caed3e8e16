/*
 * Holds 61 long values as one value-type key and gives it value equality, hashing and a total
 * order, so it can serve in hash-based and sorted collections. Equals(object) type-checks and
 * unboxes, then defers to the typed Equals, which the == and != operators also use, so every
 * equality path gives the same answer. GetHashCode folds every field into one int using a
 * per-position multiplier. CompareTo orders instances lexicographically from n1 to n61. The struct
 * keeps no state beyond its fields, and its methods need no particular call order.
 */
using System;

namespace irdb
{
  /// <summary>
  /// Implements IEquatable and IComparable over the same 61 fields, so CompareTo returns 0 exactly
  /// when Equals returns true; both must be kept in step if a field is added or removed.
  /// </summary>
  public struct group61f : IEquatable<group61f>, IComparable<group61f>
  {
    /// <summary>
    /// Fields are public and writable with no validation, so any long, including negatives and
    /// long.MinValue, is accepted. Their order matters: n1 is the most significant key in CompareTo
    /// and each position has its own hash multiplier, so renumbering fields changes both sort order
    /// and hash values.
    /// </summary>
    public long n1;    public long n2;    public long n3;    public long n4;    public long n5;    public long n6;    public long n7;    public long n8;    public long n9;    public long n10;    public long n11;    public long n12;    public long n13;    public long n14;    public long n15;    public long n16;    public long n17;    public long n18;    public long n19;    public long n20;    public long n21;    public long n22;    public long n23;    public long n24;    public long n25;    public long n26;    public long n27;    public long n28;    public long n29;    public long n30;    public long n31;    public long n32;    public long n33;    public long n34;    public long n35;    public long n36;    public long n37;    public long n38;    public long n39;    public long n40;    public long n41;    public long n42;    public long n43;    public long n44;    public long n45;    public long n46;    public long n47;    public long n48;    public long n49;    public long n50;    public long n51;    public long n52;    public long n53;    public long n54;    public long n55;    public long n56;    public long n57;    public long n58;    public long n59;    public long n60;    public long n61;
    
    /// <summary>
    /// Takes values by position, p1 into n1 through p61 into n61; default(group61f) or new
    /// group61f() instead leaves every field at 0.
    /// </summary>
    public group61f(
      long p1, long p2, long p3, long p4, long p5,       long p6, long p7, long p8, long p9, long p10,       long p11, long p12, long p13, long p14, long p15,       long p16, long p17, long p18, long p19, long p20,       long p21, long p22, long p23, long p24, long p25,       long p26, long p27, long p28, long p29, long p30,       long p31, long p32, long p33, long p34, long p35,       long p36, long p37, long p38, long p39, long p40,       long p41, long p42, long p43, long p44, long p45,       long p46, long p47, long p48, long p49, long p50,       long p51, long p52, long p53, long p54, long p55,       long p56, long p57, long p58, long p59, long p60,       long p61)
    {
      // Every field is assigned here, because a struct constructor must leave all fields
      // definitely assigned before it returns.
      n1 = p1;n2 = p2;n3 = p3;n4 = p4;n5 = p5;n6 = p6;n7 = p7;n8 = p8;n9 = p9;n10 = p10;n11 = p11;n12 = p12;n13 = p13;n14 = p14;n15 = p15;n16 = p16;n17 = p17;n18 = p18;n19 = p19;n20 = p20;n21 = p21;n22 = p22;n23 = p23;n24 = p24;n25 = p25;n26 = p26;n27 = p27;n28 = p28;n29 = p29;n30 = p30;n31 = p31;n32 = p32;n33 = p33;n34 = p34;n35 = p35;n36 = p36;n37 = p37;n38 = p38;n39 = p39;n40 = p40;n41 = p41;n42 = p42;n43 = p43;n44 = p44;n45 = p45;n46 = p46;n47 = p47;n48 = p48;n49 = p49;n50 = p50;n51 = p51;n52 = p52;n53 = p53;n54 = p54;n55 = p55;n56 = p56;n57 = p57;n58 = p58;n59 = p59;n60 = p60;n61 = p61;
    }
    
    /// <summary>
    /// Object overload used by non-generic callers and boxed comparisons; it returns false for null
    /// and for any other type, including a group62f whose first 61 fields match.
    /// </summary>
    public override bool Equals(object that)
    {
      // The is test is false for a null reference, so no separate null check is needed before the
      // cast.
      if (!(that is group61f))
      {
        return false;
      }
      // Unboxes a copy and reuses the typed overload, so boxed and unboxed comparisons cannot
      // disagree.
      return Equals((group61f)that);
    }
    
    /// <summary>
    /// Field-wise equality with no boxing; &amp;&amp; stops at the first mismatch, so two values
    /// differing in n1 cost one comparison while fully equal values cost all 61.
    /// </summary>
    public bool Equals(group61f that)
    {
      return
        this.n1 == that.n1 &&
        this.n2 == that.n2 &&
        this.n3 == that.n3 &&
        this.n4 == that.n4 &&
        this.n5 == that.n5 &&
        this.n6 == that.n6 &&
        this.n7 == that.n7 &&
        this.n8 == that.n8 &&
        this.n9 == that.n9 &&
        this.n10 == that.n10 &&
        this.n11 == that.n11 &&
        this.n12 == that.n12 &&
        this.n13 == that.n13 &&
        this.n14 == that.n14 &&
        this.n15 == that.n15 &&
        this.n16 == that.n16 &&
        this.n17 == that.n17 &&
        this.n18 == that.n18 &&
        this.n19 == that.n19 &&
        this.n20 == that.n20 &&
        this.n21 == that.n21 &&
        this.n22 == that.n22 &&
        this.n23 == that.n23 &&
        this.n24 == that.n24 &&
        this.n25 == that.n25 &&
        this.n26 == that.n26 &&
        this.n27 == that.n27 &&
        this.n28 == that.n28 &&
        this.n29 == that.n29 &&
        this.n30 == that.n30 &&
        this.n31 == that.n31 &&
        this.n32 == that.n32 &&
        this.n33 == that.n33 &&
        this.n34 == that.n34 &&
        this.n35 == that.n35 &&
        this.n36 == that.n36 &&
        this.n37 == that.n37 &&
        this.n38 == that.n38 &&
        this.n39 == that.n39 &&
        this.n40 == that.n40 &&
        this.n41 == that.n41 &&
        this.n42 == that.n42 &&
        this.n43 == that.n43 &&
        this.n44 == that.n44 &&
        this.n45 == that.n45 &&
        this.n46 == that.n46 &&
        this.n47 == that.n47 &&
        this.n48 == that.n48 &&
        this.n49 == that.n49 &&
        this.n50 == that.n50 &&
        this.n51 == that.n51 &&
        this.n52 == that.n52 &&
        this.n53 == that.n53 &&
        this.n54 == that.n54 &&
        this.n55 == that.n55 &&
        this.n56 == that.n56 &&
        this.n57 == that.n57 &&
        this.n58 == that.n58 &&
        this.n59 == that.n59 &&
        this.n60 == that.n60 &&
        this.n61 == that.n61;
    }
    
    /// <summary>
    /// Value equality, not reference identity; both operands arrive as copies of the struct.
    /// </summary>
    public static bool operator ==(group61f lhs, group61f rhs)
    {
      return lhs.Equals(rhs);
    }
    
    /// <summary>
    /// Defined as the exact negation of ==, and C# requires the two operators to be declared as a
    /// pair.
    /// </summary>
    public static bool operator !=(group61f lhs, group61f rhs)
    {
      return !lhs.Equals(rhs);
    }
    
    /// <summary>
    /// Sums each field's hash times a fixed multiplier, n1 with weight 1, n2 with 37, up to n61
    /// with 2027, so one value placed in different positions usually hashes differently. For
    /// example, if only n2 is nonzero and its hash is h, the result is 37*h, while the same value
    /// in n1 alone gives h. Equal instances always hash equally because only compared fields feed
    /// in, but distinct instances can collide, so hashed lookups still rely on Equals.
    /// </summary>
    public override int GetHashCode()
    {
      // The arithmetic is int and wraps on overflow in the default unchecked context; building
      // with checked arithmetic on would make large hashes throw OverflowException.
      return
        n1.GetHashCode() +
        n2.GetHashCode() * 37 +
        n3.GetHashCode() * 59 +
        n4.GetHashCode() * 79 +
        n5.GetHashCode() * 103 +
        n6.GetHashCode() * 131 +
        n7.GetHashCode() * 157 +
        n8.GetHashCode() * 181 +
        n9.GetHashCode() * 211 +
        n10.GetHashCode() * 239 +
        n11.GetHashCode() * 269 +
        n12.GetHashCode() * 293 +
        n13.GetHashCode() * 331 +
        n14.GetHashCode() * 359 +
        n15.GetHashCode() * 389 +
        n16.GetHashCode() * 421 +
        n17.GetHashCode() * 449 +
        n18.GetHashCode() * 479 +
        n19.GetHashCode() * 509 +
        n20.GetHashCode() * 557 +
        n21.GetHashCode() * 587 +
        n22.GetHashCode() * 613 +
        n23.GetHashCode() * 643 +
        n24.GetHashCode() * 673 +
        n25.GetHashCode() * 709 +
        n26.GetHashCode() * 743 +
        n27.GetHashCode() * 773 +
        n28.GetHashCode() * 821 +
        n29.GetHashCode() * 853 +
        n30.GetHashCode() * 881 +
        n31.GetHashCode() * 919 +
        n32.GetHashCode() * 953 +
        n33.GetHashCode() * 991 +
        n34.GetHashCode() * 1021 +
        n35.GetHashCode() * 1051 +
        n36.GetHashCode() * 1091 +
        n37.GetHashCode() * 1117 +
        n38.GetHashCode() * 1163 +
        n39.GetHashCode() * 1201 +
        n40.GetHashCode() * 1231 +
        n41.GetHashCode() * 1279 +
        n42.GetHashCode() * 1301 +
        n43.GetHashCode() * 1327 +
        n44.GetHashCode() * 1399 +
        n45.GetHashCode() * 1433 +
        n46.GetHashCode() * 1459 +
        n47.GetHashCode() * 1489 +
        n48.GetHashCode() * 1531 +
        n49.GetHashCode() * 1567 +
        n50.GetHashCode() * 1601 +
        n51.GetHashCode() * 1621 +
        n52.GetHashCode() * 1667 +
        n53.GetHashCode() * 1709 +
        n54.GetHashCode() * 1747 +
        n55.GetHashCode() * 1787 +
        n56.GetHashCode() * 1831 +
        n57.GetHashCode() * 1873 +
        n58.GetHashCode() * 1907 +
        n59.GetHashCode() * 1951 +
        n60.GetHashCode() * 1997 +
        n61.GetHashCode() * 2027;
    }
    
    /// <summary>
    /// Lexicographic order by position: the first unequal field decides and later fields are
    /// ignored. For (1, 5, ...) against (1, 3, ...), n1 ties at 0, n2 gives a positive result, and
    /// that is returned without looking at n3 onward. The sign follows long.CompareTo, so callers
    /// should test against zero rather than for exactly -1 or 1.
    /// </summary>
    public int CompareTo(group61f other)
    {
      // n1 is the most significant key.
      var cmp = n1.CompareTo(other.n1);
      // Each nested block is entered only while every earlier field has tied, which is what makes
      // the order lexicographic.
      if (cmp == 0) {
      cmp = n2.CompareTo(other.n2);
      if (cmp == 0) {
      cmp = n3.CompareTo(other.n3);
      if (cmp == 0) {
      cmp = n4.CompareTo(other.n4);
      if (cmp == 0) {
      cmp = n5.CompareTo(other.n5);
      if (cmp == 0) {
      cmp = n6.CompareTo(other.n6);
      if (cmp == 0) {
      cmp = n7.CompareTo(other.n7);
      if (cmp == 0) {
      cmp = n8.CompareTo(other.n8);
      if (cmp == 0) {
      cmp = n9.CompareTo(other.n9);
      if (cmp == 0) {
      cmp = n10.CompareTo(other.n10);
      if (cmp == 0) {
      cmp = n11.CompareTo(other.n11);
      if (cmp == 0) {
      cmp = n12.CompareTo(other.n12);
      if (cmp == 0) {
      cmp = n13.CompareTo(other.n13);
      if (cmp == 0) {
      cmp = n14.CompareTo(other.n14);
      if (cmp == 0) {
      cmp = n15.CompareTo(other.n15);
      if (cmp == 0) {
      cmp = n16.CompareTo(other.n16);
      if (cmp == 0) {
      cmp = n17.CompareTo(other.n17);
      if (cmp == 0) {
      cmp = n18.CompareTo(other.n18);
      if (cmp == 0) {
      cmp = n19.CompareTo(other.n19);
      if (cmp == 0) {
      cmp = n20.CompareTo(other.n20);
      if (cmp == 0) {
      cmp = n21.CompareTo(other.n21);
      if (cmp == 0) {
      cmp = n22.CompareTo(other.n22);
      if (cmp == 0) {
      cmp = n23.CompareTo(other.n23);
      if (cmp == 0) {
      cmp = n24.CompareTo(other.n24);
      if (cmp == 0) {
      cmp = n25.CompareTo(other.n25);
      if (cmp == 0) {
      cmp = n26.CompareTo(other.n26);
      if (cmp == 0) {
      cmp = n27.CompareTo(other.n27);
      if (cmp == 0) {
      cmp = n28.CompareTo(other.n28);
      if (cmp == 0) {
      cmp = n29.CompareTo(other.n29);
      if (cmp == 0) {
      cmp = n30.CompareTo(other.n30);
      if (cmp == 0) {
      cmp = n31.CompareTo(other.n31);
      if (cmp == 0) {
      cmp = n32.CompareTo(other.n32);
      if (cmp == 0) {
      cmp = n33.CompareTo(other.n33);
      if (cmp == 0) {
      cmp = n34.CompareTo(other.n34);
      if (cmp == 0) {
      cmp = n35.CompareTo(other.n35);
      if (cmp == 0) {
      cmp = n36.CompareTo(other.n36);
      if (cmp == 0) {
      cmp = n37.CompareTo(other.n37);
      if (cmp == 0) {
      cmp = n38.CompareTo(other.n38);
      if (cmp == 0) {
      cmp = n39.CompareTo(other.n39);
      if (cmp == 0) {
      cmp = n40.CompareTo(other.n40);
      if (cmp == 0) {
      cmp = n41.CompareTo(other.n41);
      if (cmp == 0) {
      cmp = n42.CompareTo(other.n42);
      if (cmp == 0) {
      cmp = n43.CompareTo(other.n43);
      if (cmp == 0) {
      cmp = n44.CompareTo(other.n44);
      if (cmp == 0) {
      cmp = n45.CompareTo(other.n45);
      if (cmp == 0) {
      cmp = n46.CompareTo(other.n46);
      if (cmp == 0) {
      cmp = n47.CompareTo(other.n47);
      if (cmp == 0) {
      cmp = n48.CompareTo(other.n48);
      if (cmp == 0) {
      cmp = n49.CompareTo(other.n49);
      if (cmp == 0) {
      cmp = n50.CompareTo(other.n50);
      if (cmp == 0) {
      cmp = n51.CompareTo(other.n51);
      if (cmp == 0) {
      cmp = n52.CompareTo(other.n52);
      if (cmp == 0) {
      cmp = n53.CompareTo(other.n53);
      if (cmp == 0) {
      cmp = n54.CompareTo(other.n54);
      if (cmp == 0) {
      cmp = n55.CompareTo(other.n55);
      if (cmp == 0) {
      cmp = n56.CompareTo(other.n56);
      if (cmp == 0) {
      cmp = n57.CompareTo(other.n57);
      if (cmp == 0) {
      cmp = n58.CompareTo(other.n58);
      if (cmp == 0) {
      cmp = n59.CompareTo(other.n59);
      if (cmp == 0) {
      cmp = n60.CompareTo(other.n60);
      if (cmp == 0) {
      // All 60 earlier fields tied, so the last field alone decides, and 0 here means the two
      // values match in every field.
      return n61.CompareTo(other.n61);
      }}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}
      // Reached only when some earlier field differed; cmp still holds that field's nonzero
      // result.
      return cmp;
    }
  }
}
