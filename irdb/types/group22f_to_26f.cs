/*
 * Defines five value types, group22f through group26f, each holding a fixed set of 22 to 26 long
 * fields that are compared as a unit. Every struct follows the same pattern. A positional
 * constructor fills n1..nN from p1..pN. Equality tests every field, and the hash mixes every field
 * with a fixed per-position multiplier. CompareTo orders the fields lexicographically, with n1 as
 * the most significant. Equals is true exactly when CompareTo returns 0, so each type behaves the
 * same way as a key in hashed collections and in sorted collections or sorts. The types share no
 * state and need no call order.
 */
using System;
using System.Runtime.Caching;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using System.Data.Odbc;
using Antlr4.Runtime.Misc;
using irdb;


namespace irdb {
/// <summary>
/// Holds 22 long values. default(group22f) has every field set to 0 and equals an instance built
/// from 22 zeros. Because this is a struct, assignment copies all 22 fields. A key already stored
/// in a dictionary is therefore unaffected by later edits to the variable it was copied from.
/// </summary>
public struct group22f:IEquatable<group22f>,IComparable<group22f> {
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
 /// <summary>
 /// Assigns pK to nK one to one, with no checks. Argument order decides comparison priority,
 /// because CompareTo tests n1 first.
 /// </summary>
 public group22f(long  p1,long  p2,long  p3,long  p4,long  p5,long  p6,long  p7,long  p8,long  p9,long  p10,long  p11,long  p12,long  p13,long  p14,long  p15,long  p16,long  p17,long  p18,long  p19,long  p20,long  p21,long  p22) {
  n1 = p1;
n2 = p2;
n3 = p3;
n4 = p4;
n5 = p5;
n6 = p6;
n7 = p7;
n8 = p8;
n9 = p9;
n10 = p10;
n11 = p11;
n12 = p12;
n13 = p13;
n14 = p14;
n15 = p15;
n16 = p16;
n17 = p17;
n18 = p18;
n19 = p19;
n20 = p20;
n21 = p21;
n22 = p22;
 }

 /// <summary>
 /// A null argument fails the is test and gives false. So does any other boxed type, including a
 /// group23f whose leading values match. Otherwise the value is unboxed and passed to the typed
 /// overload.
 /// </summary>
 public override bool Equals(object that) {
  if(!(that is group22f)) { return false; }
  return Equals((group22f)that);
 }

 /// <summary>
 /// Stops at the first differing field, so an equality test costs up to 22 comparisons. Its result
 /// agrees with CompareTo returning 0.
 /// </summary>
 public bool Equals(group22f that) {
  return (n1==that.n1) && (n2==that.n2) && (n3==that.n3) && (n4==that.n4) && (n5==that.n5) && (n6==that.n6) && (n7==that.n7) && (n8==that.n8) && (n9==that.n9) && (n10==that.n10) && (n11==that.n11) && (n12==that.n12) && (n13==that.n13) && (n14==that.n14) && (n15==that.n15) && (n16==that.n16) && (n17==that.n17) && (n18==that.n18) && (n19==that.n19) && (n20==that.n20) && (n21==that.n21) && (n22==that.n22);
 }

 /// <summary>
 /// Both operators are built on the typed Equals, so == and != never disagree with Equals or with
 /// each other.
 /// </summary>
 public static bool operator==(group22f lhs,group22f rhs) {
  return lhs.Equals(rhs);
 }

 public static bool operator!=(group22f lhs,group22f rhs) {
  return ! (lhs.Equals(rhs));
 }

 /// <summary>
 /// Each long hash folds its upper and lower 32 bits with XOR. The result is scaled by a fixed
 /// multiplier for its position and summed in int arithmetic, which wraps on overflow in an
 /// unchecked context. Collisions occur: n1 = 37 with the rest 0 and n2 = 1 with the rest 0 both
 /// hash to 37, and Equals then tells them apart.
 /// </summary>
 public override int GetHashCode() {
  return n1.GetHashCode() + n2.GetHashCode()*37 + n3.GetHashCode()*59 + n4.GetHashCode()*79 + n5.GetHashCode()*103 + n6.GetHashCode()*131 + n7.GetHashCode()*157 + n8.GetHashCode()*181 + n9.GetHashCode()*211 + n10.GetHashCode()*239 + n11.GetHashCode()*269 + n12.GetHashCode()*293 + n13.GetHashCode()*331 + n14.GetHashCode()*359 + n15.GetHashCode()*389 + n16.GetHashCode()*421 + n17.GetHashCode()*449 + n18.GetHashCode()*479 + n19.GetHashCode()*509 + n20.GetHashCode()*557 + n21.GetHashCode()*587 + n22.GetHashCode()*613;
 }

 /// <summary>
 /// Lexicographic order: the first field that differs decides, with n1 most significant. Example:
 /// n1 is 1 on both sides and n2 is 5 against 7, so the n2 step returns -1 and later fields are
 /// never read.
 /// </summary>
 public int CompareTo(group22f other) {
  var c=n1.CompareTo(other.n1);
   if(c!=0)return c;
   c=n2.CompareTo(other.n2);
   if(c!=0)return c;
   c=n3.CompareTo(other.n3);
   if(c!=0)return c;
   c=n4.CompareTo(other.n4);
   if(c!=0)return c;
   c=n5.CompareTo(other.n5);
   if(c!=0)return c;
   c=n6.CompareTo(other.n6);
   if(c!=0)return c;
   c=n7.CompareTo(other.n7);
   if(c!=0)return c;
   c=n8.CompareTo(other.n8);
   if(c!=0)return c;
   c=n9.CompareTo(other.n9);
   if(c!=0)return c;
   c=n10.CompareTo(other.n10);
   if(c!=0)return c;
   c=n11.CompareTo(other.n11);
   if(c!=0)return c;
   c=n12.CompareTo(other.n12);
   if(c!=0)return c;
   c=n13.CompareTo(other.n13);
   if(c!=0)return c;
   c=n14.CompareTo(other.n14);
   if(c!=0)return c;
   c=n15.CompareTo(other.n15);
   if(c!=0)return c;
   c=n16.CompareTo(other.n16);
   if(c!=0)return c;
   c=n17.CompareTo(other.n17);
   if(c!=0)return c;
   c=n18.CompareTo(other.n18);
   if(c!=0)return c;
   c=n19.CompareTo(other.n19);
   if(c!=0)return c;
   c=n20.CompareTo(other.n20);
   if(c!=0)return c;
   c=n21.CompareTo(other.n21);
   if(c!=0)return c;
   c=n22.CompareTo(other.n22);
   if(c!=0)return c;
   // Reached only when all 22 fields are equal, so c is 0 here.
   return c;
 }
}
}
namespace irdb {
/// <summary>
/// Same layout as group22f with a 23rd field, n23. The two types never compare equal to each other,
/// even when their shared fields match.
/// </summary>
public struct group23f:IEquatable<group23f>,IComparable<group23f> {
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
 public group23f(long  p1,long  p2,long  p3,long  p4,long  p5,long  p6,long  p7,long  p8,long  p9,long  p10,long  p11,long  p12,long  p13,long  p14,long  p15,long  p16,long  p17,long  p18,long  p19,long  p20,long  p21,long  p22,long  p23) {
  n1 = p1;
n2 = p2;
n3 = p3;
n4 = p4;
n5 = p5;
n6 = p6;
n7 = p7;
n8 = p8;
n9 = p9;
n10 = p10;
n11 = p11;
n12 = p12;
n13 = p13;
n14 = p14;
n15 = p15;
n16 = p16;
n17 = p17;
n18 = p18;
n19 = p19;
n20 = p20;
n21 = p21;
n22 = p22;
n23 = p23;
 }

 public override bool Equals(object that) {
  // The is test fails for null, so Equals(null) returns false rather than throwing.
  if(!(that is group23f)) { return false; }
  return Equals((group23f)that);
 }

 public bool Equals(group23f that) {
  return (n1==that.n1) && (n2==that.n2) && (n3==that.n3) && (n4==that.n4) && (n5==that.n5) && (n6==that.n6) && (n7==that.n7) && (n8==that.n8) && (n9==that.n9) && (n10==that.n10) && (n11==that.n11) && (n12==that.n12) && (n13==that.n13) && (n14==that.n14) && (n15==that.n15) && (n16==that.n16) && (n17==that.n17) && (n18==that.n18) && (n19==that.n19) && (n20==that.n20) && (n21==that.n21) && (n22==that.n22) && (n23==that.n23);
 }

 public static bool operator==(group23f lhs,group23f rhs) {
  return lhs.Equals(rhs);
 }

 public static bool operator!=(group23f lhs,group23f rhs) {
  return ! (lhs.Equals(rhs));
 }

 public override int GetHashCode() {
  // Reuses the group22f multipliers for n1 through n22 and adds 643 for n23. A group23f whose n23
  // is 0 therefore hashes the same as a group22f with the same first 22 fields. Equals(object)
  // still separates them if both sit in one object-keyed collection.
  return n1.GetHashCode() + n2.GetHashCode()*37 + n3.GetHashCode()*59 + n4.GetHashCode()*79 + n5.GetHashCode()*103 + n6.GetHashCode()*131 + n7.GetHashCode()*157 + n8.GetHashCode()*181 + n9.GetHashCode()*211 + n10.GetHashCode()*239 + n11.GetHashCode()*269 + n12.GetHashCode()*293 + n13.GetHashCode()*331 + n14.GetHashCode()*359 + n15.GetHashCode()*389 + n16.GetHashCode()*421 + n17.GetHashCode()*449 + n18.GetHashCode()*479 + n19.GetHashCode()*509 + n20.GetHashCode()*557 + n21.GetHashCode()*587 + n22.GetHashCode()*613 + n23.GetHashCode()*643;
 }

 /// <summary>
 /// Walks n1 to n23 in order. If n1 to n22 are equal and n23 is -3 against 2, the result is -1.
 /// </summary>
 public int CompareTo(group23f other) {
  var c=n1.CompareTo(other.n1);
   if(c!=0)return c;
   c=n2.CompareTo(other.n2);
   if(c!=0)return c;
   c=n3.CompareTo(other.n3);
   if(c!=0)return c;
   c=n4.CompareTo(other.n4);
   if(c!=0)return c;
   c=n5.CompareTo(other.n5);
   if(c!=0)return c;
   c=n6.CompareTo(other.n6);
   if(c!=0)return c;
   c=n7.CompareTo(other.n7);
   if(c!=0)return c;
   c=n8.CompareTo(other.n8);
   if(c!=0)return c;
   c=n9.CompareTo(other.n9);
   if(c!=0)return c;
   c=n10.CompareTo(other.n10);
   if(c!=0)return c;
   c=n11.CompareTo(other.n11);
   if(c!=0)return c;
   c=n12.CompareTo(other.n12);
   if(c!=0)return c;
   c=n13.CompareTo(other.n13);
   if(c!=0)return c;
   c=n14.CompareTo(other.n14);
   if(c!=0)return c;
   c=n15.CompareTo(other.n15);
   if(c!=0)return c;
   c=n16.CompareTo(other.n16);
   if(c!=0)return c;
   c=n17.CompareTo(other.n17);
   if(c!=0)return c;
   c=n18.CompareTo(other.n18);
   if(c!=0)return c;
   c=n19.CompareTo(other.n19);
   if(c!=0)return c;
   c=n20.CompareTo(other.n20);
   if(c!=0)return c;
   c=n21.CompareTo(other.n21);
   if(c!=0)return c;
   c=n22.CompareTo(other.n22);
   if(c!=0)return c;
   c=n23.CompareTo(other.n23);
   if(c!=0)return c;
   return c;
 }
}
}
namespace irdb {
/// <summary>
/// 24-field variant, holding 192 bytes of field data. Passing it by value copies all of it.
/// </summary>
public struct group24f:IEquatable<group24f>,IComparable<group24f> {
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
 public group24f(long  p1,long  p2,long  p3,long  p4,long  p5,long  p6,long  p7,long  p8,long  p9,long  p10,long  p11,long  p12,long  p13,long  p14,long  p15,long  p16,long  p17,long  p18,long  p19,long  p20,long  p21,long  p22,long  p23,long  p24) {
  n1 = p1;
n2 = p2;
n3 = p3;
n4 = p4;
n5 = p5;
n6 = p6;
n7 = p7;
n8 = p8;
n9 = p9;
n10 = p10;
n11 = p11;
n12 = p12;
n13 = p13;
n14 = p14;
n15 = p15;
n16 = p16;
n17 = p17;
n18 = p18;
n19 = p19;
n20 = p20;
n21 = p21;
n22 = p22;
n23 = p23;
n24 = p24;
 }

 public override bool Equals(object that) {
  if(!(that is group24f)) { return false; }
  return Equals((group24f)that);
 }

 /// <summary>
 /// Equal only when all 24 pairs match, so a difference in n24 alone makes the result false.
 /// </summary>
 public bool Equals(group24f that) {
  return (n1==that.n1) && (n2==that.n2) && (n3==that.n3) && (n4==that.n4) && (n5==that.n5) && (n6==that.n6) && (n7==that.n7) && (n8==that.n8) && (n9==that.n9) && (n10==that.n10) && (n11==that.n11) && (n12==that.n12) && (n13==that.n13) && (n14==that.n14) && (n15==that.n15) && (n16==that.n16) && (n17==that.n17) && (n18==that.n18) && (n19==that.n19) && (n20==that.n20) && (n21==that.n21) && (n22==that.n22) && (n23==that.n23) && (n24==that.n24);
 }

 public static bool operator==(group24f lhs,group24f rhs) {
  return lhs.Equals(rhs);
 }

 public static bool operator!=(group24f lhs,group24f rhs) {
  return ! (lhs.Equals(rhs));
 }

 public override int GetHashCode() {
  // The multiplier for n24 is 673. Example: a value whose only nonzero field is n24 = -1 hashes to
  // 0, because -1L folds to (int)-1 XOR (int)-1 = 0. That is the same hash as default(group24f).
  return n1.GetHashCode() + n2.GetHashCode()*37 + n3.GetHashCode()*59 + n4.GetHashCode()*79 + n5.GetHashCode()*103 + n6.GetHashCode()*131 + n7.GetHashCode()*157 + n8.GetHashCode()*181 + n9.GetHashCode()*211 + n10.GetHashCode()*239 + n11.GetHashCode()*269 + n12.GetHashCode()*293 + n13.GetHashCode()*331 + n14.GetHashCode()*359 + n15.GetHashCode()*389 + n16.GetHashCode()*421 + n17.GetHashCode()*449 + n18.GetHashCode()*479 + n19.GetHashCode()*509 + n20.GetHashCode()*557 + n21.GetHashCode()*587 + n22.GetHashCode()*613 + n23.GetHashCode()*643 + n24.GetHashCode()*673;
 }

 /// <summary>
 /// Returns the result of the first long comparison that is nonzero, so its sign reflects the
 /// earliest differing field. Later fields only matter when every earlier pair is equal.
 /// </summary>
 public int CompareTo(group24f other) {
  var c=n1.CompareTo(other.n1);
   if(c!=0)return c;
   c=n2.CompareTo(other.n2);
   if(c!=0)return c;
   c=n3.CompareTo(other.n3);
   if(c!=0)return c;
   c=n4.CompareTo(other.n4);
   if(c!=0)return c;
   c=n5.CompareTo(other.n5);
   if(c!=0)return c;
   c=n6.CompareTo(other.n6);
   if(c!=0)return c;
   c=n7.CompareTo(other.n7);
   if(c!=0)return c;
   c=n8.CompareTo(other.n8);
   if(c!=0)return c;
   c=n9.CompareTo(other.n9);
   if(c!=0)return c;
   c=n10.CompareTo(other.n10);
   if(c!=0)return c;
   c=n11.CompareTo(other.n11);
   if(c!=0)return c;
   c=n12.CompareTo(other.n12);
   if(c!=0)return c;
   c=n13.CompareTo(other.n13);
   if(c!=0)return c;
   c=n14.CompareTo(other.n14);
   if(c!=0)return c;
   c=n15.CompareTo(other.n15);
   if(c!=0)return c;
   c=n16.CompareTo(other.n16);
   if(c!=0)return c;
   c=n17.CompareTo(other.n17);
   if(c!=0)return c;
   c=n18.CompareTo(other.n18);
   if(c!=0)return c;
   c=n19.CompareTo(other.n19);
   if(c!=0)return c;
   c=n20.CompareTo(other.n20);
   if(c!=0)return c;
   c=n21.CompareTo(other.n21);
   if(c!=0)return c;
   c=n22.CompareTo(other.n22);
   if(c!=0)return c;
   c=n23.CompareTo(other.n23);
   if(c!=0)return c;
   c=n24.CompareTo(other.n24);
   if(c!=0)return c;
   return c;
 }
}
}
namespace irdb {
/// <summary>
/// 25-field variant with the same rules for equality, hashing and ordering. Here n25 is the least
/// significant field for ordering.
/// </summary>
public struct group25f:IEquatable<group25f>,IComparable<group25f> {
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
 public group25f(long  p1,long  p2,long  p3,long  p4,long  p5,long  p6,long  p7,long  p8,long  p9,long  p10,long  p11,long  p12,long  p13,long  p14,long  p15,long  p16,long  p17,long  p18,long  p19,long  p20,long  p21,long  p22,long  p23,long  p24,long  p25) {
  n1 = p1;
n2 = p2;
n3 = p3;
n4 = p4;
n5 = p5;
n6 = p6;
n7 = p7;
n8 = p8;
n9 = p9;
n10 = p10;
n11 = p11;
n12 = p12;
n13 = p13;
n14 = p14;
n15 = p15;
n16 = p16;
n17 = p17;
n18 = p18;
n19 = p19;
n20 = p20;
n21 = p21;
n22 = p22;
n23 = p23;
n24 = p24;
n25 = p25;
 }

 /// <summary>
 /// Checks the type before unboxing, so the cast on the next line cannot fail.
 /// </summary>
 public override bool Equals(object that) {
  if(!(that is group25f)) { return false; }
  return Equals((group25f)that);
 }

 public bool Equals(group25f that) {
  return (n1==that.n1) && (n2==that.n2) && (n3==that.n3) && (n4==that.n4) && (n5==that.n5) && (n6==that.n6) && (n7==that.n7) && (n8==that.n8) && (n9==that.n9) && (n10==that.n10) && (n11==that.n11) && (n12==that.n12) && (n13==that.n13) && (n14==that.n14) && (n15==that.n15) && (n16==that.n16) && (n17==that.n17) && (n18==that.n18) && (n19==that.n19) && (n20==that.n20) && (n21==that.n21) && (n22==that.n22) && (n23==that.n23) && (n24==that.n24) && (n25==that.n25);
 }

 public static bool operator==(group25f lhs,group25f rhs) {
  return lhs.Equals(rhs);
 }

 public static bool operator!=(group25f lhs,group25f rhs) {
  return ! (lhs.Equals(rhs));
 }

 public override int GetHashCode() {
  // Adds n25 scaled by 709 to the same terms used by group24f. Example: n1 = 4294967296 with the
  // rest 0 hashes to 1, because its upper half 1 XOR its lower half 0 gives 1.
  return n1.GetHashCode() + n2.GetHashCode()*37 + n3.GetHashCode()*59 + n4.GetHashCode()*79 + n5.GetHashCode()*103 + n6.GetHashCode()*131 + n7.GetHashCode()*157 + n8.GetHashCode()*181 + n9.GetHashCode()*211 + n10.GetHashCode()*239 + n11.GetHashCode()*269 + n12.GetHashCode()*293 + n13.GetHashCode()*331 + n14.GetHashCode()*359 + n15.GetHashCode()*389 + n16.GetHashCode()*421 + n17.GetHashCode()*449 + n18.GetHashCode()*479 + n19.GetHashCode()*509 + n20.GetHashCode()*557 + n21.GetHashCode()*587 + n22.GetHashCode()*613 + n23.GetHashCode()*643 + n24.GetHashCode()*673 + n25.GetHashCode()*709;
 }

 /// <summary>
 /// Sorting an array of group25f with this method orders by n1, then by n2 among ties, and so on
 /// down to n25.
 /// </summary>
 public int CompareTo(group25f other) {
  var c=n1.CompareTo(other.n1);
   if(c!=0)return c;
   c=n2.CompareTo(other.n2);
   if(c!=0)return c;
   c=n3.CompareTo(other.n3);
   if(c!=0)return c;
   c=n4.CompareTo(other.n4);
   if(c!=0)return c;
   c=n5.CompareTo(other.n5);
   if(c!=0)return c;
   c=n6.CompareTo(other.n6);
   if(c!=0)return c;
   c=n7.CompareTo(other.n7);
   if(c!=0)return c;
   c=n8.CompareTo(other.n8);
   if(c!=0)return c;
   c=n9.CompareTo(other.n9);
   if(c!=0)return c;
   c=n10.CompareTo(other.n10);
   if(c!=0)return c;
   c=n11.CompareTo(other.n11);
   if(c!=0)return c;
   c=n12.CompareTo(other.n12);
   if(c!=0)return c;
   c=n13.CompareTo(other.n13);
   if(c!=0)return c;
   c=n14.CompareTo(other.n14);
   if(c!=0)return c;
   c=n15.CompareTo(other.n15);
   if(c!=0)return c;
   c=n16.CompareTo(other.n16);
   if(c!=0)return c;
   c=n17.CompareTo(other.n17);
   if(c!=0)return c;
   c=n18.CompareTo(other.n18);
   if(c!=0)return c;
   c=n19.CompareTo(other.n19);
   if(c!=0)return c;
   c=n20.CompareTo(other.n20);
   if(c!=0)return c;
   c=n21.CompareTo(other.n21);
   if(c!=0)return c;
   c=n22.CompareTo(other.n22);
   if(c!=0)return c;
   c=n23.CompareTo(other.n23);
   if(c!=0)return c;
   c=n24.CompareTo(other.n24);
   if(c!=0)return c;
   c=n25.CompareTo(other.n25);
   if(c!=0)return c;
   // All 25 comparisons returned 0, so the values are equal and 0 is returned.
   return c;
 }
}
}
namespace irdb {
/// <summary>
/// Largest variant here, with fields n1 through n26. Adding a field means updating the constructor,
/// Equals, GetHashCode and CompareTo together, so that equality, hashing and ordering stay
/// consistent.
/// </summary>
public struct group26f:IEquatable<group26f>,IComparable<group26f> {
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
 /// <summary>
 /// Positional constructor with 26 parameters. Swapping two arguments yields a different value that
 /// neither equals nor sorts with the intended one.
 /// </summary>
 public group26f(long  p1,long  p2,long  p3,long  p4,long  p5,long  p6,long  p7,long  p8,long  p9,long  p10,long  p11,long  p12,long  p13,long  p14,long  p15,long  p16,long  p17,long  p18,long  p19,long  p20,long  p21,long  p22,long  p23,long  p24,long  p25,long  p26) {
  n1 = p1;
n2 = p2;
n3 = p3;
n4 = p4;
n5 = p5;
n6 = p6;
n7 = p7;
n8 = p8;
n9 = p9;
n10 = p10;
n11 = p11;
n12 = p12;
n13 = p13;
n14 = p14;
n15 = p15;
n16 = p16;
n17 = p17;
n18 = p18;
n19 = p19;
n20 = p20;
n21 = p21;
n22 = p22;
n23 = p23;
n24 = p24;
n25 = p25;
n26 = p26;
 }

 public override bool Equals(object that) {
  if(!(that is group26f)) { return false; }
  return Equals((group26f)that);
 }

 public bool Equals(group26f that) {
  return (n1==that.n1) && (n2==that.n2) && (n3==that.n3) && (n4==that.n4) && (n5==that.n5) && (n6==that.n6) && (n7==that.n7) && (n8==that.n8) && (n9==that.n9) && (n10==that.n10) && (n11==that.n11) && (n12==that.n12) && (n13==that.n13) && (n14==that.n14) && (n15==that.n15) && (n16==that.n16) && (n17==that.n17) && (n18==that.n18) && (n19==that.n19) && (n20==that.n20) && (n21==that.n21) && (n22==that.n22) && (n23==that.n23) && (n24==that.n24) && (n25==that.n25) && (n26==that.n26);
 }

 public static bool operator==(group26f lhs,group26f rhs) {
  return lhs.Equals(rhs);
 }

 /// <summary>
 /// Negates the typed Equals, so a != b is true whenever any of the 26 fields differ.
 /// </summary>
 public static bool operator!=(group26f lhs,group26f rhs) {
  return ! (lhs.Equals(rhs));
 }

 public override int GetHashCode() {
  // n26 uses the multiplier 743. The sum is built left to right in int, so large field hashes make
  // intermediate results wrap rather than throw in an unchecked context. The hash is still the
  // same for equal values.
  return n1.GetHashCode() + n2.GetHashCode()*37 + n3.GetHashCode()*59 + n4.GetHashCode()*79 + n5.GetHashCode()*103 + n6.GetHashCode()*131 + n7.GetHashCode()*157 + n8.GetHashCode()*181 + n9.GetHashCode()*211 + n10.GetHashCode()*239 + n11.GetHashCode()*269 + n12.GetHashCode()*293 + n13.GetHashCode()*331 + n14.GetHashCode()*359 + n15.GetHashCode()*389 + n16.GetHashCode()*421 + n17.GetHashCode()*449 + n18.GetHashCode()*479 + n19.GetHashCode()*509 + n20.GetHashCode()*557 + n21.GetHashCode()*587 + n22.GetHashCode()*613 + n23.GetHashCode()*643 + n24.GetHashCode()*673 + n25.GetHashCode()*709 + n26.GetHashCode()*743;
 }

 /// <summary>
 /// Ties on n1 through n25 fall through to n26, the last tiebreaker. Since every long comparison is
 /// total, the whole ordering is total and consistent with Equals.
 /// </summary>
 public int CompareTo(group26f other) {
  var c=n1.CompareTo(other.n1);
   if(c!=0)return c;
   c=n2.CompareTo(other.n2);
   if(c!=0)return c;
   c=n3.CompareTo(other.n3);
   if(c!=0)return c;
   c=n4.CompareTo(other.n4);
   if(c!=0)return c;
   c=n5.CompareTo(other.n5);
   if(c!=0)return c;
   c=n6.CompareTo(other.n6);
   if(c!=0)return c;
   c=n7.CompareTo(other.n7);
   if(c!=0)return c;
   c=n8.CompareTo(other.n8);
   if(c!=0)return c;
   c=n9.CompareTo(other.n9);
   if(c!=0)return c;
   c=n10.CompareTo(other.n10);
   if(c!=0)return c;
   c=n11.CompareTo(other.n11);
   if(c!=0)return c;
   c=n12.CompareTo(other.n12);
   if(c!=0)return c;
   c=n13.CompareTo(other.n13);
   if(c!=0)return c;
   c=n14.CompareTo(other.n14);
   if(c!=0)return c;
   c=n15.CompareTo(other.n15);
   if(c!=0)return c;
   c=n16.CompareTo(other.n16);
   if(c!=0)return c;
   c=n17.CompareTo(other.n17);
   if(c!=0)return c;
   c=n18.CompareTo(other.n18);
   if(c!=0)return c;
   c=n19.CompareTo(other.n19);
   if(c!=0)return c;
   c=n20.CompareTo(other.n20);
   if(c!=0)return c;
   c=n21.CompareTo(other.n21);
   if(c!=0)return c;
   c=n22.CompareTo(other.n22);
   if(c!=0)return c;
   c=n23.CompareTo(other.n23);
   if(c!=0)return c;
   c=n24.CompareTo(other.n24);
   if(c!=0)return c;
   c=n25.CompareTo(other.n25);
   if(c!=0)return c;
   c=n26.CompareTo(other.n26);
   if(c!=0)return c;
   return c;
 }
}
}
