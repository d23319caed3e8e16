/*
 * Holds a fixed tuple of 51 signed 64-bit integers as a value type, with value equality, a hash
 * code and a total ordering, so it can serve as a key in hashed and sorted collections. The
 * constructor fills the fields in parameter order. Equals and the two operators compare every
 * field, GetHashCode folds every field into one int, and CompareTo orders tuples field by field
 * starting at n1. All four comparison members read the same 51 fields, so any field added later
 * must be added to each of them to keep them consistent.
 */
using System;

namespace irdb {
  /// <summary>
  /// Each instance holds 408 bytes of field data, and every assignment, argument pass or return
  /// copies all of it. A caller that changes a field changes only its own copy, never one already
  /// stored in a collection.
  /// </summary>
  public struct group51f : IEquatable<group51f>, IComparable<group51f> {
    /// <summary>
    /// The first field is the most significant key in CompareTo and the only one added to the hash
    /// with weight 1. Fields n2 through n51 follow with falling significance and rising weights.
    /// </summary>
    public long                 n1;
    public long                 n2;
    public long                 n3;
    public long                 n4;
    public long                 n5;
    public long                 n6;
    public long                 n7;
    public long                 n8;
    public long                 n9;
    public long                 n10;
    public long                 n11;
    public long                 n12;
    public long                 n13;
    public long                 n14;
    public long                 n15;
    public long                 n16;
    public long                 n17;
    public long                 n18;
    public long                 n19;
    public long                 n20;
    public long                 n21;
    public long                 n22;
    public long                 n23;
    public long                 n24;
    public long                 n25;
    public long                 n26;
    public long                 n27;
    public long                 n28;
    public long                 n29;
    public long                 n30;
    public long                 n31;
    public long                 n32;
    public long                 n33;
    public long                 n34;
    public long                 n35;
    public long                 n36;
    public long                 n37;
    public long                 n38;
    public long                 n39;
    public long                 n40;
    public long                 n41;
    public long                 n42;
    public long                 n43;
    public long                 n44;
    public long                 n45;
    public long                 n46;
    public long                 n47;
    public long                 n48;
    public long                 n49;
    public long                 n50;
    /// <summary>
    /// CompareTo reads the last field only when n1 through n50 are all equal, so it acts only as
    /// the final tie-break.
    /// </summary>
    public long                 n51;

    /// <summary>
    /// Parameter pN lands in field nN, so argument order fixes sort priority. Swapping two unequal
    /// arguments yields a different tuple that is neither equal to the first nor ordered like it.
    /// </summary>
    public group51f(long p1, long p2, long p3, long p4, long p5, long p6, long p7, long p8, long p9, long p10, long p11, long p12, long p13, long p14, long p15, long p16, long p17, long p18, long p19, long p20, long p21, long p22, long p23, long p24, long p25, long p26, long p27, long p28, long p29, long p30, long p31, long p32, long p33, long p34, long p35, long p36, long p37, long p38, long p39, long p40, long p41, long p42, long p43, long p44, long p45, long p46, long p47, long p48, long p49, long p50, long p51) {
      n1     =    p1;
      n2     =    p2;
      n3     =    p3;
      n4     =    p4;
      n5     =    p5;
      n6     =    p6;
      n7     =    p7;
      n8     =    p8;
      n9     =    p9;
      n10    =    p10;
      n11    =    p11;
      n12    =    p12;
      n13    =    p13;
      n14    =    p14;
      n15    =    p15;
      n16    =    p16;
      n17    =    p17;
      n18    =    p18;
      n19    =    p19;
      n20    =    p20;
      n21    =    p21;
      n22    =    p22;
      n23    =    p23;
      n24    =    p24;
      n25    =    p25;
      n26    =    p26;
      n27    =    p27;
      n28    =    p28;
      n29    =    p29;
      n30    =    p30;
      n31    =    p31;
      n32    =    p32;
      n33    =    p33;
      n34    =    p34;
      n35    =    p35;
      n36    =    p36;
      n37    =    p37;
      n38    =    p38;
      n39    =    p39;
      n40    =    p40;
      n41    =    p41;
      n42    =    p42;
      n43    =    p43;
      n44    =    p44;
      n45    =    p45;
      n46    =    p46;
      n47    =    p47;
      n48    =    p48;
      n49    =    p49;
      n50    =    p50;
      n51    =    p51;
    }

    /// <summary>
    /// Accepts any object so the struct works with non-generic collections and object.Equals. It
    /// answers false rather than throwing when the argument is null or of another type.
    /// </summary>
    public override bool Equals(object that) {
      // A null reference fails this type test, and so does a boxed value of any other type,
      // including a group52f with the same leading values.
      if (!(that is group51f)) return false;
      // The cast unboxes the argument into a local copy and hands it to the typed overload, so
      // both overloads agree on every input.
      return Equals((group51f) that);
    }

    /// <summary>
    /// Compares field by field from n1 to n51, and the &amp;&amp; chain stops at the first
    /// mismatch. For example, two tuples that differ only in n1 are rejected after one comparison,
    /// while equal tuples need all 51.
    /// </summary>
    public bool Equals(group51f that) {
      return 
             n1.Equals(that.n1) &&
             n2.Equals(that.n2) &&
             n3.Equals(that.n3) &&
             n4.Equals(that.n4) &&
             n5.Equals(that.n5) &&
             n6.Equals(that.n6) &&
             n7.Equals(that.n7) &&
             n8.Equals(that.n8) &&
             n9.Equals(that.n9) &&
             n10.Equals(that.n10) &&
             n11.Equals(that.n11) &&
             n12.Equals(that.n12) &&
             n13.Equals(that.n13) &&
             n14.Equals(that.n14) &&
             n15.Equals(that.n15) &&
             n16.Equals(that.n16) &&
             n17.Equals(that.n17) &&
             n18.Equals(that.n18) &&
             n19.Equals(that.n19) &&
             n20.Equals(that.n20) &&
             n21.Equals(that.n21) &&
             n22.Equals(that.n22) &&
             n23.Equals(that.n23) &&
             n24.Equals(that.n24) &&
             n25.Equals(that.n25) &&
             n26.Equals(that.n26) &&
             n27.Equals(that.n27) &&
             n28.Equals(that.n28) &&
             n29.Equals(that.n29) &&
             n30.Equals(that.n30) &&
             n31.Equals(that.n31) &&
             n32.Equals(that.n32) &&
             n33.Equals(that.n33) &&
             n34.Equals(that.n34) &&
             n35.Equals(that.n35) &&
             n36.Equals(that.n36) &&
             n37.Equals(that.n37) &&
             n38.Equals(that.n38) &&
             n39.Equals(that.n39) &&
             n40.Equals(that.n40) &&
             n41.Equals(that.n41) &&
             n42.Equals(that.n42) &&
             n43.Equals(that.n43) &&
             n44.Equals(that.n44) &&
             n45.Equals(that.n45) &&
             n46.Equals(that.n46) &&
             n47.Equals(that.n47) &&
             n48.Equals(that.n48) &&
             n49.Equals(that.n49) &&
             n50.Equals(that.n50) &&
             n51.Equals(that.n51);
    }

    /// <summary>
    /// Delegates to the typed Equals, so == and Equals can never disagree and no boxing takes
    /// place.
    /// </summary>
    public static bool operator == (group51f lhs, group51f rhs) {
      return  lhs.Equals(rhs);
    }

    /// <summary>
    /// Defined as the exact negation of ==, which C# requires whenever == is overloaded.
    /// </summary>
    public static bool operator != (group51f lhs, group51f rhs) {
      return !lhs.Equals(rhs);
    }

    /// <summary>
    /// Builds the hash as a weighted sum: each field's own hash is multiplied by a distinct odd
    /// weight, from 1 for n1 up to 1621 for n51, and the products are added. Equal tuples have
    /// equal fields, so they always get equal hashes, which keeps this consistent with Equals.
    /// </summary>
    public override int GetHashCode() {
      // The sum of 51 products often exceeds the int range. Unchecked lets it wrap around instead
      // of throwing OverflowException in a build with overflow checking turned on.
      unchecked {
        // Suppose two tuples differ only in n2 and the hashes of their n2 values differ by 1;
        // their results then differ by 37. The distinct weights usually keep a value that moves to
        // another field from producing the same hash. Collisions remain possible, and Equals
        // settles them.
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
               n51.GetHashCode() * 1621;
      }
    }

    /// <summary>
    /// Orders tuples lexicographically: n1 decides unless tied, then n2, and so on down to n51. It
    /// returns 0 only when all fields match, which is exactly when Equals returns true.
    /// </summary>
    public int CompareTo(group51f other)
    {
        // Example: with this.n1 = 3, other.n1 = 3, this.n2 = 1 and other.n2 = 7, the n1 comparison
        // yields 0. The n2 comparison yields a negative value, which is returned without reading
        // n3 to n51.
        var result = n1.CompareTo(other.n1);
        if (result != 0) return result;
        result = n2.CompareTo(other.n2);
        if (result != 0) return result;
        result = n3.CompareTo(other.n3);
        if (result != 0) return result;
        result = n4.CompareTo(other.n4);
        if (result != 0) return result;
        result = n5.CompareTo(other.n5);
        if (result != 0) return result;
        result = n6.CompareTo(other.n6);
        if (result != 0) return result;
        result = n7.CompareTo(other.n7);
        if (result != 0) return result;
        result = n8.CompareTo(other.n8);
        if (result != 0) return result;
        result = n9.CompareTo(other.n9);
        if (result != 0) return result;
        result = n10.CompareTo(other.n10);
        if (result != 0) return result;
        result = n11.CompareTo(other.n11);
        if (result != 0) return result;
        result = n12.CompareTo(other.n12);
        if (result != 0) return result;
        result = n13.CompareTo(other.n13);
        if (result != 0) return result;
        result = n14.CompareTo(other.n14);
        if (result != 0) return result;
        result = n15.CompareTo(other.n15);
        if (result != 0) return result;
        result = n16.CompareTo(other.n16);
        if (result != 0) return result;
        result = n17.CompareTo(other.n17);
        if (result != 0) return result;
        result = n18.CompareTo(other.n18);
        if (result != 0) return result;
        result = n19.CompareTo(other.n19);
        if (result != 0) return result;
        result = n20.CompareTo(other.n20);
        if (result != 0) return result;
        result = n21.CompareTo(other.n21);
        if (result != 0) return result;
        result = n22.CompareTo(other.n22);
        if (result != 0) return result;
        result = n23.CompareTo(other.n23);
        if (result != 0) return result;
        result = n24.CompareTo(other.n24);
        if (result != 0) return result;
        result = n25.CompareTo(other.n25);
        if (result != 0) return result;
        result = n26.CompareTo(other.n26);
        if (result != 0) return result;
        result = n27.CompareTo(other.n27);
        if (result != 0) return result;
        result = n28.CompareTo(other.n28);
        if (result != 0) return result;
        result = n29.CompareTo(other.n29);
        if (result != 0) return result;
        result = n30.CompareTo(other.n30);
        if (result != 0) return result;
        result = n31.CompareTo(other.n31);
        if (result != 0) return result;
        result = n32.CompareTo(other.n32);
        if (result != 0) return result;
        result = n33.CompareTo(other.n33);
        if (result != 0) return result;
        result = n34.CompareTo(other.n34);
        if (result != 0) return result;
        result = n35.CompareTo(other.n35);
        if (result != 0) return result;
        result = n36.CompareTo(other.n36);
        if (result != 0) return result;
        result = n37.CompareTo(other.n37);
        if (result != 0) return result;
        result = n38.CompareTo(other.n38);
        if (result != 0) return result;
        result = n39.CompareTo(other.n39);
        if (result != 0) return result;
        result = n40.CompareTo(other.n40);
        if (result != 0) return result;
        result = n41.CompareTo(other.n41);
        if (result != 0) return result;
        result = n42.CompareTo(other.n42);
        if (result != 0) return result;
        result = n43.CompareTo(other.n43);
        if (result != 0) return result;
        result = n44.CompareTo(other.n44);
        if (result != 0) return result;
        result = n45.CompareTo(other.n45);
        if (result != 0) return result;
        result = n46.CompareTo(other.n46);
        if (result != 0) return result;
        result = n47.CompareTo(other.n47);
        if (result != 0) return result;
        result = n48.CompareTo(other.n48);
        if (result != 0) return result;
        result = n49.CompareTo(other.n49);
        if (result != 0) return result;
        result = n50.CompareTo(other.n50);
        if (result != 0) return result;
        result = n51.CompareTo(other.n51);
        if (result != 0) return result;
        // Reached only when all 51 fields are equal.
        return 0;
    }
  }
}
