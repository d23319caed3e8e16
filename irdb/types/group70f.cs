/*
 * Holds a fixed tuple of seventy signed 64-bit integers as one value type and gives it value
 * semantics for equality, hashing and ordering. Equals(object), the typed Equals and the == and !=
 * operators all end in the typed Equals, which compares the fields pairwise, so two values are
 * equal only when all seventy fields match. GetHashCode gives each field's hash its own weight and
 * adds the results. CompareTo orders values lexicographically, with n1 as the most significant
 * field and n70 as the least. Hash and comparison read the same fields as Equals, so equal values
 * hash alike and compare as zero. That lets the type work as a key in both hashed and sorted
 * collections.
 */
using System;

namespace irdb {

/// <summary>
/// Each instance carries 560 bytes of field data (seventy 8-byte longs), and every assignment,
/// argument pass or return copies all of it. That includes the by-value parameters of the typed
/// Equals, CompareTo and both operators. The fields are public and writable, so a value stored in a
/// collection is a copy: changing a local variable afterward leaves the stored key as it was.
/// default(group70f) has every field at zero and equals a value built by passing seventy zeros to
/// the constructor.
/// </summary>
public struct group70f : IEquatable<group70f>, IComparable<group70f>
{
  /// <summary>
  /// n1 is the first field tested in Equals and the primary key in CompareTo. In GetHashCode it has
  /// weight 1, so its hash is added unscaled.
  /// </summary>
  public long n1;
  /// <summary>
  /// n2 decides the order only when n1 is equal on both sides, and its hash is multiplied by 37.
  /// For example, a value whose only nonzero field is n2 = 1 hashes to 37.
  /// </summary>
  public long n2;
  /// <summary>
  /// Fields n3 through n69 follow the same pattern. Each is compared only after every
  /// lower-numbered field matched, and each has its own hash weight, which grows with the field
  /// number: 59 for n3 and so on up to 2341 for n69.
  /// </summary>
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
  public long n31;
  public long n32;
  public long n33;
  public long n34;
  public long n35;
  public long n36;
  public long n37;
  public long n38;
  public long n39;
  public long n40;
  public long n41;
  public long n42;
  public long n43;
  public long n44;
  public long n45;
  public long n46;
  public long n47;
  public long n48;
  public long n49;
  public long n50;
  public long n51;
  public long n52;
  public long n53;
  public long n54;
  public long n55;
  public long n56;
  public long n57;
  public long n58;
  public long n59;
  public long n60;
  public long n61;
  public long n62;
  public long n63;
  public long n64;
  public long n65;
  public long n66;
  public long n67;
  public long n68;
  public long n69;
  /// <summary>
  /// n70 is the last term in Equals and the final tiebreaker in CompareTo. Its hash weight is 2377,
  /// the largest of the seventy.
  /// </summary>
  public long n70;

  /// <summary>
  /// Arguments map by position, p1 to n1 through p70 to n70, with no checks, so any long, including
  /// negative values and long.MinValue, is stored exactly as given. Field order decides CompareTo
  /// precedence, so swapping two arguments gives a value that is unequal and usually sorts
  /// elsewhere. Callers must keep the exact order.
  /// </summary>
  public group70f(long p1, long p2, long p3, long p4, long p5, long p6, long p7, long p8, long p9, long p10, long p11, long p12, long p13, long p14, long p15, long p16, long p17, long p18, long p19, long p20, long p21, long p22, long p23, long p24, long p25, long p26, long p27, long p28, long p29, long p30, long p31, long p32, long p33, long p34, long p35, long p36, long p37, long p38, long p39, long p40, long p41, long p42, long p43, long p44, long p45, long p46, long p47, long p48, long p49, long p50, long p51, long p52, long p53, long p54, long p55, long p56, long p57, long p58, long p59, long p60, long p61, long p62, long p63, long p64, long p65, long p66, long p67, long p68, long p69, long p70)
  {
    // Each line copies one parameter into the field with the same number. A new field needs a
    // matching parameter and assignment here, plus a term in Equals, in GetHashCode and in
    // CompareTo, so that the four members keep agreeing.
    this.n1 = p1;
    this.n2 = p2;
    this.n3 = p3;
    this.n4 = p4;
    this.n5 = p5;
    this.n6 = p6;
    this.n7 = p7;
    this.n8 = p8;
    this.n9 = p9;
    this.n10 = p10;
    this.n11 = p11;
    this.n12 = p12;
    this.n13 = p13;
    this.n14 = p14;
    this.n15 = p15;
    this.n16 = p16;
    this.n17 = p17;
    this.n18 = p18;
    this.n19 = p19;
    this.n20 = p20;
    this.n21 = p21;
    this.n22 = p22;
    this.n23 = p23;
    this.n24 = p24;
    this.n25 = p25;
    this.n26 = p26;
    this.n27 = p27;
    this.n28 = p28;
    this.n29 = p29;
    this.n30 = p30;
    this.n31 = p31;
    this.n32 = p32;
    this.n33 = p33;
    this.n34 = p34;
    this.n35 = p35;
    this.n36 = p36;
    this.n37 = p37;
    this.n38 = p38;
    this.n39 = p39;
    this.n40 = p40;
    this.n41 = p41;
    this.n42 = p42;
    this.n43 = p43;
    this.n44 = p44;
    this.n45 = p45;
    this.n46 = p46;
    this.n47 = p47;
    this.n48 = p48;
    this.n49 = p49;
    this.n50 = p50;
    this.n51 = p51;
    this.n52 = p52;
    this.n53 = p53;
    this.n54 = p54;
    this.n55 = p55;
    this.n56 = p56;
    this.n57 = p57;
    this.n58 = p58;
    this.n59 = p59;
    this.n60 = p60;
    this.n61 = p61;
    this.n62 = p62;
    this.n63 = p63;
    this.n64 = p64;
    this.n65 = p65;
    this.n66 = p66;
    this.n67 = p67;
    this.n68 = p68;
    this.n69 = p69;
    this.n70 = p70;
  }

  /// <summary>
  /// Used when a group70f is compared through object, for example by non-generic code or
  /// collections typed to object. It receives whatever the caller boxed. It returns false for null
  /// and for every other type, including other structs with identical fields, and otherwise defers
  /// to the typed overload.
  /// </summary>
  public override bool Equals(object that)
  {
    // The is test rejects null and boxed values of any other type before the unboxing cast, so the
    // cast below cannot throw InvalidCastException. A Nullable<group70f> that holds a value boxes
    // to a plain group70f and passes this test.
    if (that == null || !(that is group70f))
    {
      return false;
    }
    // Unboxing copies the boxed fields into the parameter of the typed Equals, which does the
    // actual comparison, so both Equals paths give the same answer for the same pair.
    return Equals((group70f)that);
  }

  /// <summary>
  /// This is the typed equality required by IEquatable&lt;group70f&gt;. Generic collections such as
  /// Dictionary and HashSet reach it through EqualityComparer&lt;group70f&gt;.Default without
  /// boxing. It is true only when every one of the seventy field pairs is equal.
  /// </summary>
  public bool Equals(group70f that)
  {
    // The && chain short-circuits, so evaluation stops at the first field that differs. Two values
    // that differ in n1 cost one comparison, while fully equal values cost all seventy. The order
    // of the terms changes only how soon a mismatch is found, never the result.
    return n1 == that.n1 && n2 == that.n2 && n3 == that.n3 && n4 == that.n4 && n5 == that.n5 && n6 == that.n6 && n7 == that.n7 && n8 == that.n8 && n9 == that.n9 && n10 == that.n10 && n11 == that.n11 && n12 == that.n12 && n13 == that.n13 && n14 == that.n14 && n15 == that.n15 && n16 == that.n16 && n17 == that.n17 && n18 == that.n18 && n19 == that.n19 && n20 == that.n20 && n21 == that.n21 && n22 == that.n22 && n23 == that.n23 && n24 == that.n24 && n25 == that.n25 && n26 == that.n26 && n27 == that.n27 && n28 == that.n28 && n29 == that.n29 && n30 == that.n30 && n31 == that.n31 && n32 == that.n32 && n33 == that.n33 && n34 == that.n34 && n35 == that.n35 && n36 == that.n36 && n37 == that.n37 && n38 == that.n38 && n39 == that.n39 && n40 == that.n40 && n41 == that.n41 && n42 == that.n42 && n43 == that.n43 && n44 == that.n44 && n45 == that.n45 && n46 == that.n46 && n47 == that.n47 && n48 == that.n48 && n49 == that.n49 && n50 == that.n50 && n51 == that.n51 && n52 == that.n52 && n53 == that.n53 && n54 == that.n54 && n55 == that.n55 && n56 == that.n56 && n57 == that.n57 && n58 == that.n58 && n59 == that.n59 && n60 == that.n60 && n61 == that.n61 && n62 == that.n62 && n63 == that.n63 && n64 == that.n64 && n65 == that.n65 && n66 == that.n66 && n67 == that.n67 && n68 == that.n68 && n69 == that.n69 && n70 == that.n70;
  }

  /// <summary>
  /// Both operators take copies of their operands and delegate to the typed Equals, so == means
  /// value equality. Because struct operands are never null, there is no null case to handle.
  /// </summary>
  public static bool operator == (group70f lhs, group70f rhs)
  {
    // Since rhs is a group70f, this call binds to the typed Equals rather than Equals(object), so
    // no boxing takes place.
    return lhs.Equals(rhs);
  }

  /// <summary>
  /// This is the exact negation of the same Equals call, so != and == cannot disagree for any pair
  /// of values.
  /// </summary>
  public static bool operator != (group70f lhs, group70f rhs)
  {
    return !lhs.Equals(rhs);
  }

  /// <summary>
  /// Equal values always produce equal hashes, because the result depends only on the seventy
  /// fields, the same fields Equals compares. Different values can still collide. For example, a
  /// value whose only nonzero field is n1 = 37 and one whose only nonzero field is n2 = 1 both hash
  /// to 37, and Equals then tells them apart.
  /// </summary>
  public override int GetHashCode()
  {
    // long.GetHashCode folds the 64 bits into an int by XOR of the low and high 32-bit halves, so
    // any value from 0 to int.MaxValue hashes to itself. Worked example: n1 = 2, n3 = 1 and all
    // other fields 0 gives 2 + 1 * 59 = 61, while all fields zero gives 0. The multiplications and
    // the sum are int arithmetic. In C#'s default unchecked context they wrap on overflow, so
    // large field values still yield an int.
    return n1.GetHashCode() + (n2.GetHashCode() * 37) + (n3.GetHashCode() * 59) + (n4.GetHashCode() * 79) + (n5.GetHashCode() * 103) + (n6.GetHashCode() * 131) + (n7.GetHashCode() * 157) + (n8.GetHashCode() * 181) + (n9.GetHashCode() * 211) + (n10.GetHashCode() * 239) + (n11.GetHashCode() * 269) + (n12.GetHashCode() * 293) + (n13.GetHashCode() * 331) + (n14.GetHashCode() * 359) + (n15.GetHashCode() * 389) + (n16.GetHashCode() * 421) + (n17.GetHashCode() * 449) + (n18.GetHashCode() * 479) + (n19.GetHashCode() * 509) + (n20.GetHashCode() * 557) + (n21.GetHashCode() * 587) + (n22.GetHashCode() * 613) + (n23.GetHashCode() * 643) + (n24.GetHashCode() * 673) + (n25.GetHashCode() * 709) + (n26.GetHashCode() * 743) + (n27.GetHashCode() * 773) + (n28.GetHashCode() * 821) + (n29.GetHashCode() * 853) + (n30.GetHashCode() * 881) + (n31.GetHashCode() * 919) + (n32.GetHashCode() * 953) + (n33.GetHashCode() * 991) + (n34.GetHashCode() * 1021) + (n35.GetHashCode() * 1051) + (n36.GetHashCode() * 1091) + (n37.GetHashCode() * 1117) + (n38.GetHashCode() * 1163) + (n39.GetHashCode() * 1201) + (n40.GetHashCode() * 1231) + (n41.GetHashCode() * 1279) + (n42.GetHashCode() * 1301) + (n43.GetHashCode() * 1327) + (n44.GetHashCode() * 1399) + (n45.GetHashCode() * 1433) + (n46.GetHashCode() * 1459) + (n47.GetHashCode() * 1489) + (n48.GetHashCode() * 1531) + (n49.GetHashCode() * 1567) + (n50.GetHashCode() * 1601) + (n51.GetHashCode() * 1621) + (n52.GetHashCode() * 1667) + (n53.GetHashCode() * 1709) + (n54.GetHashCode() * 1747) + (n55.GetHashCode() * 1787) + (n56.GetHashCode() * 1831) + (n57.GetHashCode() * 1873) + (n58.GetHashCode() * 1907) + (n59.GetHashCode() * 1951) + (n60.GetHashCode() * 1997) + (n61.GetHashCode() * 2027) + (n62.GetHashCode() * 2069) + (n63.GetHashCode() * 2099) + (n64.GetHashCode() * 2137) + (n65.GetHashCode() * 2179) + (n66.GetHashCode() * 2237) + (n67.GetHashCode() * 2269) + (n68.GetHashCode() * 2297) + (n69.GetHashCode() * 2341) + (n70.GetHashCode() * 2377);
  }

  /// <summary>
  /// Defines the ordering required by IComparable&lt;group70f&gt;. List.Sort, Array.Sort, SortedSet
  /// and SortedDictionary reach it through Comparer&lt;group70f&gt;.Default. The sign of the result
  /// is that of long.CompareTo on the first field that differs, and a negative result means this
  /// instance sorts before other. It returns zero exactly when all fields are equal, the same
  /// condition Equals uses, so sorted and hashed collections agree on what counts as a duplicate.
  /// </summary>
  public int CompareTo(group70f other) {
    // The comparison is signed, so a negative field sorts before a positive one. A value with n1 =
    // -5 sorts ahead of any value with n1 = 3, whatever its other 69 fields hold.
    var cmp__n1 = n1.CompareTo(other.n1);
    if (cmp__n1 != 0)
    {
      // A nonzero result from a more significant field settles the order at once, and later fields
      // are never read. Example: this.n1 = 1 and other.n1 = 2 returns a negative number even if
      // this.n2 is far larger than other.n2.
      return cmp__n1;
    } 
    else 
    {
      // This branch is reached only when n1 is equal on both sides, making n2 the secondary key.
      // Example: both values have n1 = 7, this.n2 = 4 and other.n2 = 9, so a negative result is
      // returned here.
      var cmp__n2 = n2.CompareTo(other.n2);
      if (cmp__n2 != 0)
      {
        return cmp__n2;
      } 
      else 
      {
        // Each deeper level repeats the same step. It runs only when every lower-numbered field
        // matched, compares the next field, and returns that result if it is nonzero. The work
        // done therefore equals the position of the first differing field, up to seventy
        // comparisons for equal values.
        var cmp__n3 = n3.CompareTo(other.n3);
        if (cmp__n3 != 0)
        {
          return cmp__n3;
        } 
        else 
        {
          var cmp__n4 = n4.CompareTo(other.n4);
          if (cmp__n4 != 0)
          {
            return cmp__n4;
          } 
          else 
          {
            var cmp__n5 = n5.CompareTo(other.n5);
            if (cmp__n5 != 0)
            {
              return cmp__n5;
            } 
            else 
            {
              var cmp__n6 = n6.CompareTo(other.n6);
              if (cmp__n6 != 0)
              {
                return cmp__n6;
              } 
              else 
              {
                var cmp__n7 = n7.CompareTo(other.n7);
                if (cmp__n7 != 0)
                {
                  return cmp__n7;
                } 
                else 
                {
                  var cmp__n8 = n8.CompareTo(other.n8);
                  if (cmp__n8 != 0)
                  {
                    return cmp__n8;
                  } 
                  else 
                  {
                    var cmp__n9 = n9.CompareTo(other.n9);
                    if (cmp__n9 != 0)
                    {
                      return cmp__n9;
                    } 
                    else 
                    {
                      var cmp__n10 = n10.CompareTo(other.n10);
                      if (cmp__n10 != 0)
                      {
                        return cmp__n10;
                      } 
                      else 
                      {
                        var cmp__n11 = n11.CompareTo(other.n11);
                        if (cmp__n11 != 0)
                        {
                          return cmp__n11;
                        } 
                        else 
                        {
                          var cmp__n12 = n12.CompareTo(other.n12);
                          if (cmp__n12 != 0)
                          {
                            return cmp__n12;
                          } 
                          else 
                          {
                            var cmp__n13 = n13.CompareTo(other.n13);
                            if (cmp__n13 != 0)
                            {
                              return cmp__n13;
                            } 
                            else 
                            {
                              var cmp__n14 = n14.CompareTo(other.n14);
                              if (cmp__n14 != 0)
                              {
                                return cmp__n14;
                              } 
                              else 
                              {
                                var cmp__n15 = n15.CompareTo(other.n15);
                                if (cmp__n15 != 0)
                                {
                                  return cmp__n15;
                                } 
                                else 
                                {
                                  var cmp__n16 = n16.CompareTo(other.n16);
                                  if (cmp__n16 != 0)
                                  {
                                    return cmp__n16;
                                  } 
                                  else 
                                  {
                                    var cmp__n17 = n17.CompareTo(other.n17);
                                    if (cmp__n17 != 0)
                                    {
                                      return cmp__n17;
                                    } 
                                    else 
                                    {
                                      var cmp__n18 = n18.CompareTo(other.n18);
                                      if (cmp__n18 != 0)
                                      {
                                        return cmp__n18;
                                      } 
                                      else 
                                      {
                                        var cmp__n19 = n19.CompareTo(other.n19);
                                        if (cmp__n19 != 0)
                                        {
                                          return cmp__n19;
                                        } 
                                        else 
                                        {
                                          var cmp__n20 = n20.CompareTo(other.n20);
                                          if (cmp__n20 != 0)
                                          {
                                            return cmp__n20;
                                          } 
                                          else 
                                          {
                                            var cmp__n21 = n21.CompareTo(other.n21);
                                            if (cmp__n21 != 0)
                                            {
                                              return cmp__n21;
                                            } 
                                            else 
                                            {
                                              var cmp__n22 = n22.CompareTo(other.n22);
                                              if (cmp__n22 != 0)
                                              {
                                                return cmp__n22;
                                              } 
                                              else 
                                              {
                                                var cmp__n23 = n23.CompareTo(other.n23);
                                                if (cmp__n23 != 0)
                                                {
                                                  return cmp__n23;
                                                } 
                                                else 
                                                {
                                                  var cmp__n24 = n24.CompareTo(other.n24);
                                                  if (cmp__n24 != 0)
                                                  {
                                                    return cmp__n24;
                                                  } 
                                                  else 
                                                  {
                                                    var cmp__n25 = n25.CompareTo(other.n25);
                                                    if (cmp__n25 != 0)
                                                    {
                                                      return cmp__n25;
                                                    } 
                                                    else 
                                                    {
                                                      var cmp__n26 = n26.CompareTo(other.n26);
                                                      if (cmp__n26 != 0)
                                                      {
                                                        return cmp__n26;
                                                      } 
                                                      else 
                                                      {
                                                        var cmp__n27 = n27.CompareTo(other.n27);
                                                        if (cmp__n27 != 0)
                                                        {
                                                          return cmp__n27;
                                                        } 
                                                        else 
                                                        {
                                                          var cmp__n28 = n28.CompareTo(other.n28);
                                                          if (cmp__n28 != 0)
                                                          {
                                                            return cmp__n28;
                                                          } 
                                                          else 
                                                          {
                                                            var cmp__n29 = n29.CompareTo(other.n29);
                                                            if (cmp__n29 != 0)
                                                            {
                                                              return cmp__n29;
                                                            } 
                                                            else 
                                                            {
                                                              var cmp__n30 = n30.CompareTo(other.n30);
                                                              if (cmp__n30 != 0)
                                                              {
                                                                return cmp__n30;
                                                              } 
                                                              else 
                                                              {
                                                                var cmp__n31 = n31.CompareTo(other.n31);
                                                                if (cmp__n31 != 0)
                                                                {
                                                                  return cmp__n31;
                                                                } 
                                                                else 
                                                                {
                                                                  var cmp__n32 = n32.CompareTo(other.n32);
                                                                  if (cmp__n32 != 0)
                                                                  {
                                                                    return cmp__n32;
                                                                  } 
                                                                  else 
                                                                  {
                                                                    var cmp__n33 = n33.CompareTo(other.n33);
                                                                    if (cmp__n33 != 0)
                                                                    {
                                                                      return cmp__n33;
                                                                    } 
                                                                    else 
                                                                    {
                                                                      var cmp__n34 = n34.CompareTo(other.n34);
                                                                      if (cmp__n34 != 0)
                                                                      {
                                                                        return cmp__n34;
                                                                      } 
                                                                      else 
                                                                      {
                                                                        var cmp__n35 = n35.CompareTo(other.n35);
                                                                        if (cmp__n35 != 0)
                                                                        {
                                                                          return cmp__n35;
                                                                        } 
                                                                        else 
                                                                        {
                                                                          var cmp__n36 = n36.CompareTo(other.n36);
                                                                          if (cmp__n36 != 0)
                                                                          {
                                                                            return cmp__n36;
                                                                          } 
                                                                          else 
                                                                          {
                                                                            var cmp__n37 = n37.CompareTo(other.n37);
                                                                            if (cmp__n37 != 0)
                                                                            {
                                                                              return cmp__n37;
                                                                            } 
                                                                            else 
                                                                            {
                                                                              var cmp__n38 = n38.CompareTo(other.n38);
                                                                              if (cmp__n38 != 0)
                                                                              {
                                                                                return cmp__n38;
                                                                              } 
                                                                              else 
                                                                              {
                                                                                var cmp__n39 = n39.CompareTo(other.n39);
                                                                                if (cmp__n39 != 0)
                                                                                {
                                                                                  return cmp__n39;
                                                                                } 
                                                                                else 
                                                                                {
                                                                                  var cmp__n40 = n40.CompareTo(other.n40);
                                                                                  if (cmp__n40 != 0)
                                                                                  {
                                                                                    return cmp__n40;
                                                                                  } 
                                                                                  else 
                                                                                  {
                                                                                    var cmp__n41 = n41.CompareTo(other.n41);
                                                                                    if (cmp__n41 != 0)
                                                                                    {
                                                                                      return cmp__n41;
                                                                                    } 
                                                                                    else 
                                                                                    {
                                                                                      var cmp__n42 = n42.CompareTo(other.n42);
                                                                                      if (cmp__n42 != 0)
                                                                                      {
                                                                                        return cmp__n42;
                                                                                      } 
                                                                                      else 
                                                                                      {
                                                                                        var cmp__n43 = n43.CompareTo(other.n43);
                                                                                        if (cmp__n43 != 0)
                                                                                        {
                                                                                          return cmp__n43;
                                                                                        } 
                                                                                        else 
                                                                                        {
                                                                                          var cmp__n44 = n44.CompareTo(other.n44);
                                                                                          if (cmp__n44 != 0)
                                                                                          {
                                                                                            return cmp__n44;
                                                                                          } 
                                                                                          else 
                                                                                          {
                                                                                            var cmp__n45 = n45.CompareTo(other.n45);
                                                                                            if (cmp__n45 != 0)
                                                                                            {
                                                                                              return cmp__n45;
                                                                                            } 
                                                                                            else 
                                                                                            {
                                                                                              var cmp__n46 = n46.CompareTo(other.n46);
                                                                                              if (cmp__n46 != 0)
                                                                                              {
                                                                                                return cmp__n46;
                                                                                              } 
                                                                                              else 
                                                                                              {
                                                                                                var cmp__n47 = n47.CompareTo(other.n47);
                                                                                                if (cmp__n47 != 0)
                                                                                                {
                                                                                                  return cmp__n47;
                                                                                                } 
                                                                                                else 
                                                                                                {
                                                                                                  var cmp__n48 = n48.CompareTo(other.n48);
                                                                                                  if (cmp__n48 != 0)
                                                                                                  {
                                                                                                    return cmp__n48;
                                                                                                  } 
                                                                                                  else 
                                                                                                  {
                                                                                                    var cmp__n49 = n49.CompareTo(other.n49);
                                                                                                    if (cmp__n49 != 0)
                                                                                                    {
                                                                                                      return cmp__n49;
                                                                                                    } 
                                                                                                    else 
                                                                                                    {
                                                                                                      // Reaching this level means n1 through n49 are
                                                                                                      // identical, so values that share long prefixes cost
                                                                                                      // more to order than values that differ early.
                                                                                                      var cmp__n50 = n50.CompareTo(other.n50);
                                                                                                      if (cmp__n50 != 0)
                                                                                                      {
                                                                                                        return cmp__n50;
                                                                                                      } 
                                                                                                      else 
                                                                                                      {
                                                                                                        var cmp__n51 = n51.CompareTo(other.n51);
                                                                                                        if (cmp__n51 != 0)
                                                                                                        {
                                                                                                          return cmp__n51;
                                                                                                        } 
                                                                                                        else 
                                                                                                        {
                                                                                                          var cmp__n52 = n52.CompareTo(other.n52);
                                                                                                          if (cmp__n52 != 0)
                                                                                                          {
                                                                                                            return cmp__n52;
                                                                                                          } 
                                                                                                          else 
                                                                                                          {
                                                                                                            var cmp__n53 = n53.CompareTo(other.n53);
                                                                                                            if (cmp__n53 != 0)
                                                                                                            {
                                                                                                              return cmp__n53;
                                                                                                            } 
                                                                                                            else 
                                                                                                            {
                                                                                                              var cmp__n54 = n54.CompareTo(other.n54);
                                                                                                              if (cmp__n54 != 0)
                                                                                                              {
                                                                                                                return cmp__n54;
                                                                                                              } 
                                                                                                              else 
                                                                                                              {
                                                                                                                var cmp__n55 = n55.CompareTo(other.n55);
                                                                                                                if (cmp__n55 != 0)
                                                                                                                {
                                                                                                                  return cmp__n55;
                                                                                                                } 
                                                                                                                else 
                                                                                                                {
                                                                                                                  var cmp__n56 = n56.CompareTo(other.n56);
                                                                                                                  if (cmp__n56 != 0)
                                                                                                                  {
                                                                                                                    return cmp__n56;
                                                                                                                  } 
                                                                                                                  else 
                                                                                                                  {
                                                                                                                    var cmp__n57 = n57.CompareTo(other.n57);
                                                                                                                    if (cmp__n57 != 0)
                                                                                                                    {
                                                                                                                      return cmp__n57;
                                                                                                                    } 
                                                                                                                    else 
                                                                                                                    {
                                                                                                                      var cmp__n58 = n58.CompareTo(other.n58);
                                                                                                                      if (cmp__n58 != 0)
                                                                                                                      {
                                                                                                                        return cmp__n58;
                                                                                                                      } 
                                                                                                                      else 
                                                                                                                      {
                                                                                                                        var cmp__n59 = n59.CompareTo(other.n59);
                                                                                                                        if (cmp__n59 != 0)
                                                                                                                        {
                                                                                                                          return cmp__n59;
                                                                                                                        } 
                                                                                                                        else 
                                                                                                                        {
                                                                                                                          var cmp__n60 = n60.CompareTo(other.n60);
                                                                                                                          if (cmp__n60 != 0)
                                                                                                                          {
                                                                                                                            return cmp__n60;
                                                                                                                          } 
                                                                                                                          else 
                                                                                                                          {
                                                                                                                            var cmp__n61 = n61.CompareTo(other.n61);
                                                                                                                            if (cmp__n61 != 0)
                                                                                                                            {
                                                                                                                              return cmp__n61;
                                                                                                                            } 
                                                                                                                            else 
                                                                                                                            {
                                                                                                                              var cmp__n62 = n62.CompareTo(other.n62);
                                                                                                                              if (cmp__n62 != 0)
                                                                                                                              {
                                                                                                                                return cmp__n62;
                                                                                                                              } 
                                                                                                                              else 
                                                                                                                              {
                                                                                                                                var cmp__n63 = n63.CompareTo(other.n63);
                                                                                                                                if (cmp__n63 != 0)
                                                                                                                                {
                                                                                                                                  return cmp__n63;
                                                                                                                                } 
                                                                                                                                else 
                                                                                                                                {
                                                                                                                                  var cmp__n64 = n64.CompareTo(other.n64);
                                                                                                                                  if (cmp__n64 != 0)
                                                                                                                                  {
                                                                                                                                    return cmp__n64;
                                                                                                                                  } 
                                                                                                                                  else 
                                                                                                                                  {
                                                                                                                                    var cmp__n65 = n65.CompareTo(other.n65);
                                                                                                                                    if (cmp__n65 != 0)
                                                                                                                                    {
                                                                                                                                      return cmp__n65;
                                                                                                                                    } 
                                                                                                                                    else 
                                                                                                                                    {
                                                                                                                                      var cmp__n66 = n66.CompareTo(other.n66);
                                                                                                                                      if (cmp__n66 != 0)
                                                                                                                                      {
                                                                                                                                        return cmp__n66;
                                                                                                                                      } 
                                                                                                                                      else 
                                                                                                                                      {
                                                                                                                                        var cmp__n67 = n67.CompareTo(other.n67);
                                                                                                                                        if (cmp__n67 != 0)
                                                                                                                                        {
                                                                                                                                          return cmp__n67;
                                                                                                                                        } 
                                                                                                                                        else 
                                                                                                                                        {
                                                                                                                                          var cmp__n68 = n68.CompareTo(other.n68);
                                                                                                                                          if (cmp__n68 != 0)
                                                                                                                                          {
                                                                                                                                            return cmp__n68;
                                                                                                                                          } 
                                                                                                                                          else 
                                                                                                                                          {
                                                                                                                                            var cmp__n69 = n69.CompareTo(other.n69);
                                                                                                                                            if (cmp__n69 != 0)
                                                                                                                                            {
                                                                                                                                              return cmp__n69;
                                                                                                                                            } 
                                                                                                                                            else 
                                                                                                                                            {
                                                                                                                                              // n70 is the last key, and reaching it means n1
                                                                                                                                              // through n69 all match, so it alone decides the
                                                                                                                                              // order. Example: this.n70 = 0 and other.n70 = -1
                                                                                                                                              // returns a positive result.
                                                                                                                                              var cmp__n70 = n70.CompareTo(other.n70);
                                                                                                                                              if (cmp__n70 != 0)
                                                                                                                                              {
                                                                                                                                                return cmp__n70;
                                                                                                                                              } 
                                                                                                                                              else 
                                                                                                                                              {
                                                                                                                                                // Zero is returned only after all seventy fields
                                                                                                                                                // have compared equal, which is exactly when Equals
                                                                                                                                                // returns true. This keeps ordering consistent with
                                                                                                                                                // equality, so a sorted set treats such a value as
                                                                                                                                                // already present.
                                                                                                                                                return 0;
                                                                                                                                              }
                                                                                                                                            }
                                                                                                                                          }
                                                                                                                                        }
                                                                                                                                      }
                                                                                                                                    }
                                                                                                                                  }
                                                                                                                                }
                                                                                                                              }
                                                                                                                            }
                                                                                                                          }
                                                                                                                        }
                                                                                                                      }
                                                                                                                    }
                                                                                                                  }
                                                                                                                }
                                                                                                              }
                                                                                                            }
                                                                                                          }
                                                                                                        }
                                                                                                      }
                                                                                                    }
                                                                                                  }
                                                                                                }
                                                                                              }
                                                                                            }
                                                                                          }
                                                                                        }
                                                                                      }
                                                                                    }
                                                                                  }
                                                                                }
                                                                              }
                                                                            }
                                                                          }
                                                                        }
                                                                      }
                                                                    }
                                                                  }
                                                                }
                                                              }
                                                            }
                                                          }
                                                        }
                                                      }
                                                    }
                                                  }
                                                }
                                              }
                                            }
                                          }
                                        }
                                      }
                                    }
                                  }
                                }
                              }
                            }
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }
  }
}

}
