/*
 * Defines a fifty-field struct holding one value from each of fifty columns, with field-by-field
 * equality, hashing and lexicographic ordering through static per-type comparers. Its static
 * constructColumn merges fifty equal-length columns into one combined column of these structs. For
 * large inputs it packs each row's fifty value codes into one long in mixed radix, finds the
 * distinct keys with a shared bitmap or a parallel sort, decodes each key back into a struct
 * through the source value tables, and gives rows the index of their key. Other inputs are added
 * row by row or handed to a generated-code routine.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace irdb
  {
  public partial struct Join_50<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20,P21,P22,P23,P24,P25,P26,P27,P28,P29,P30,P31,P32,P33,P34,P35,P36,P37,P38,P39,P40,P41,P42,P43,P44,P45,P46,P47,P48,P49,P50>
       : IComparable<Join_50<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20,P21,P22,P23,P24,P25,P26,P27,P28,P29,P30,P31,P32,P33,P34,P35,P36,P37,P38,P39,P40,P41,P42,P43,P44,P45,P46,P47,P48,P49,P50>>, IEquatable<Join_50<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20,P21,P22,P23,P24,P25,P26,P27,P28,P29,P30,P31,P32,P33,P34,P35,P36,P37,P38,P39,P40,P41,P42,P43,P44,P45,P46,P47,P48,P49,P50>> , JSMeasurer
       where P1 : System.IComparable<P1>, System.IEquatable<P1> where P2 : System.IComparable<P2>, System.IEquatable<P2> where P3 : System.IComparable<P3>, System.IEquatable<P3> where P4 : System.IComparable<P4>, System.IEquatable<P4> where P5 : System.IComparable<P5>, System.IEquatable<P5> where P6 : System.IComparable<P6>, System.IEquatable<P6> where P7 : System.IComparable<P7>, System.IEquatable<P7> where P8 : System.IComparable<P8>, System.IEquatable<P8> where P9 : System.IComparable<P9>, System.IEquatable<P9> where P10 : System.IComparable<P10>, System.IEquatable<P10> where P11 : System.IComparable<P11>, System.IEquatable<P11> where P12 : System.IComparable<P12>, System.IEquatable<P12> where P13 : System.IComparable<P13>, System.IEquatable<P13> where P14 : System.IComparable<P14>, System.IEquatable<P14> where P15 : System.IComparable<P15>, System.IEquatable<P15> where P16 : System.IComparable<P16>, System.IEquatable<P16> where P17 : System.IComparable<P17>, System.IEquatable<P17> where P18 : System.IComparable<P18>, System.IEquatable<P18> where P19 : System.IComparable<P19>, System.IEquatable<P19> where P20 : System.IComparable<P20>, System.IEquatable<P20> where P21 : System.IComparable<P21>, System.IEquatable<P21> where P22 : System.IComparable<P22>, System.IEquatable<P22> where P23 : System.IComparable<P23>, System.IEquatable<P23> where P24 : System.IComparable<P24>, System.IEquatable<P24> where P25 : System.IComparable<P25>, System.IEquatable<P25> where P26 : System.IComparable<P26>, System.IEquatable<P26> where P27 : System.IComparable<P27>, System.IEquatable<P27> where P28 : System.IComparable<P28>, System.IEquatable<P28> where P29 : System.IComparable<P29>, System.IEquatable<P29> where P30 : System.IComparable<P30>, System.IEquatable<P30> where P31 : System.IComparable<P31>, System.IEquatable<P31> where P32 : System.IComparable<P32>, System.IEquatable<P32> where P33 : System.IComparable<P33>, System.IEquatable<P33> where P34 : System.IComparable<P34>, System.IEquatable<P34> where P35 : System.IComparable<P35>, System.IEquatable<P35> where P36 : System.IComparable<P36>, System.IEquatable<P36> where P37 : System.IComparable<P37>, System.IEquatable<P37> where P38 : System.IComparable<P38>, System.IEquatable<P38> where P39 : System.IComparable<P39>, System.IEquatable<P39> where P40 : System.IComparable<P40>, System.IEquatable<P40> where P41 : System.IComparable<P41>, System.IEquatable<P41> where P42 : System.IComparable<P42>, System.IEquatable<P42> where P43 : System.IComparable<P43>, System.IEquatable<P43> where P44 : System.IComparable<P44>, System.IEquatable<P44> where P45 : System.IComparable<P45>, System.IEquatable<P45> where P46 : System.IComparable<P46>, System.IEquatable<P46> where P47 : System.IComparable<P47>, System.IEquatable<P47> where P48 : System.IComparable<P48>, System.IEquatable<P48> where P49 : System.IComparable<P49>, System.IEquatable<P49> where P50 : System.IComparable<P50>, System.IEquatable<P50>
  {
// Public fields p1 to p50 hold one value per source column, in column order; in constructColumn
// field n is always filled from the nth column argument. As public struct fields they can be set
// one at a time, which is how the builder fills a scratch instance field by field before storing
// it. The declared order matters: CompareTo ranks by p1 first and p50 last, the same order in
// which the packed key gives column 1 the largest weight and column 50 a weight of one.
public P1 p1;
public P2 p2;
public P3 p3;
public P4 p4;
public P5 p5;
public P6 p6;
public P7 p7;
public P8 p8;
public P9 p9;
public P10 p10;
public P11 p11;
public P12 p12;
public P13 p13;
public P14 p14;
public P15 p15;
public P16 p16;
public P17 p17;
public P18 p18;
public P19 p19;
public P20 p20;
public P21 p21;
public P22 p22;
public P23 p23;
public P24 p24;
public P25 p25;
public P26 p26;
public P27 p27;
public P28 p28;
public P29 p29;
public P30 p30;
public P31 p31;
public P32 p32;
public P33 p33;
public P34 p34;
public P35 p35;
public P36 p36;
public P37 p37;
public P38 p38;
public P39 p39;
public P40 p40;
public P41 p41;
public P42 p42;
public P43 p43;
public P44 p44;
public P45 p45;
public P46 p46;
public P47 p47;
public P48 p48;
public P49 p49;
// p50 is the least significant field. CompareTo reaches it only when p1 through p49 all compare
// equal, and in the packed key built by constructColumn its code is added with weight one, so it
// is the digit that changes fastest as keys grow. In both decode loops it is whatever remains
// after the forty-nine divisions, used directly as an index into the fiftieth value table.
public P50 p50;
// One equality comparer per field type, fetched once from Util.getDefaultEqualityComparer and kept
// in static fields. Because the struct is generic, each closed instantiation, meaning each
// distinct list of fifty type arguments, gets its own copy of these fields, initialised once by
// the runtime before first use. Equals and GetHashCode both go through these same comparers, which
// keeps them consistent: two values the comparer calls equal produce equal hashes, the condition
// dictionaries and hash sets depend on.
private static IEqualityComparer<P1> p1Equality = Util.getDefaultEqualityComparer<P1>();
private static IEqualityComparer<P2> p2Equality = Util.getDefaultEqualityComparer<P2>();
private static IEqualityComparer<P3> p3Equality = Util.getDefaultEqualityComparer<P3>();
private static IEqualityComparer<P4> p4Equality = Util.getDefaultEqualityComparer<P4>();
private static IEqualityComparer<P5> p5Equality = Util.getDefaultEqualityComparer<P5>();
private static IEqualityComparer<P6> p6Equality = Util.getDefaultEqualityComparer<P6>();
private static IEqualityComparer<P7> p7Equality = Util.getDefaultEqualityComparer<P7>();
private static IEqualityComparer<P8> p8Equality = Util.getDefaultEqualityComparer<P8>();
private static IEqualityComparer<P9> p9Equality = Util.getDefaultEqualityComparer<P9>();
private static IEqualityComparer<P10> p10Equality = Util.getDefaultEqualityComparer<P10>();
private static IEqualityComparer<P11> p11Equality = Util.getDefaultEqualityComparer<P11>();
private static IEqualityComparer<P12> p12Equality = Util.getDefaultEqualityComparer<P12>();
private static IEqualityComparer<P13> p13Equality = Util.getDefaultEqualityComparer<P13>();
private static IEqualityComparer<P14> p14Equality = Util.getDefaultEqualityComparer<P14>();
private static IEqualityComparer<P15> p15Equality = Util.getDefaultEqualityComparer<P15>();
private static IEqualityComparer<P16> p16Equality = Util.getDefaultEqualityComparer<P16>();
private static IEqualityComparer<P17> p17Equality = Util.getDefaultEqualityComparer<P17>();
private static IEqualityComparer<P18> p18Equality = Util.getDefaultEqualityComparer<P18>();
private static IEqualityComparer<P19> p19Equality = Util.getDefaultEqualityComparer<P19>();
private static IEqualityComparer<P20> p20Equality = Util.getDefaultEqualityComparer<P20>();
private static IEqualityComparer<P21> p21Equality = Util.getDefaultEqualityComparer<P21>();
private static IEqualityComparer<P22> p22Equality = Util.getDefaultEqualityComparer<P22>();
private static IEqualityComparer<P23> p23Equality = Util.getDefaultEqualityComparer<P23>();
private static IEqualityComparer<P24> p24Equality = Util.getDefaultEqualityComparer<P24>();
private static IEqualityComparer<P25> p25Equality = Util.getDefaultEqualityComparer<P25>();
private static IEqualityComparer<P26> p26Equality = Util.getDefaultEqualityComparer<P26>();
private static IEqualityComparer<P27> p27Equality = Util.getDefaultEqualityComparer<P27>();
private static IEqualityComparer<P28> p28Equality = Util.getDefaultEqualityComparer<P28>();
private static IEqualityComparer<P29> p29Equality = Util.getDefaultEqualityComparer<P29>();
private static IEqualityComparer<P30> p30Equality = Util.getDefaultEqualityComparer<P30>();
private static IEqualityComparer<P31> p31Equality = Util.getDefaultEqualityComparer<P31>();
private static IEqualityComparer<P32> p32Equality = Util.getDefaultEqualityComparer<P32>();
private static IEqualityComparer<P33> p33Equality = Util.getDefaultEqualityComparer<P33>();
private static IEqualityComparer<P34> p34Equality = Util.getDefaultEqualityComparer<P34>();
private static IEqualityComparer<P35> p35Equality = Util.getDefaultEqualityComparer<P35>();
private static IEqualityComparer<P36> p36Equality = Util.getDefaultEqualityComparer<P36>();
private static IEqualityComparer<P37> p37Equality = Util.getDefaultEqualityComparer<P37>();
private static IEqualityComparer<P38> p38Equality = Util.getDefaultEqualityComparer<P38>();
private static IEqualityComparer<P39> p39Equality = Util.getDefaultEqualityComparer<P39>();
private static IEqualityComparer<P40> p40Equality = Util.getDefaultEqualityComparer<P40>();
private static IEqualityComparer<P41> p41Equality = Util.getDefaultEqualityComparer<P41>();
private static IEqualityComparer<P42> p42Equality = Util.getDefaultEqualityComparer<P42>();
private static IEqualityComparer<P43> p43Equality = Util.getDefaultEqualityComparer<P43>();
private static IEqualityComparer<P44> p44Equality = Util.getDefaultEqualityComparer<P44>();
private static IEqualityComparer<P45> p45Equality = Util.getDefaultEqualityComparer<P45>();
private static IEqualityComparer<P46> p46Equality = Util.getDefaultEqualityComparer<P46>();
private static IEqualityComparer<P47> p47Equality = Util.getDefaultEqualityComparer<P47>();
private static IEqualityComparer<P48> p48Equality = Util.getDefaultEqualityComparer<P48>();
private static IEqualityComparer<P49> p49Equality = Util.getDefaultEqualityComparer<P49>();
private static IEqualityComparer<P50> p50Equality = Util.getDefaultEqualityComparer<P50>();
// Ordering comparers per field, obtained from Util.getDefaultComparer and shared by all instances
// of the same closed type. CompareTo uses them strictly in field order. The where clauses require
// every type argument to implement IComparable and IEquatable of itself, so each field type has a
// natural ordering to draw on, though which comparer object is returned is decided inside Util.
// Like the equality comparers, these are created once per closed type rather than per comparison.
private static IComparer<P1> p1Comp = Util.getDefaultComparer<P1>();
private static IComparer<P2> p2Comp = Util.getDefaultComparer<P2>();
private static IComparer<P3> p3Comp = Util.getDefaultComparer<P3>();
private static IComparer<P4> p4Comp = Util.getDefaultComparer<P4>();
private static IComparer<P5> p5Comp = Util.getDefaultComparer<P5>();
private static IComparer<P6> p6Comp = Util.getDefaultComparer<P6>();
private static IComparer<P7> p7Comp = Util.getDefaultComparer<P7>();
private static IComparer<P8> p8Comp = Util.getDefaultComparer<P8>();
private static IComparer<P9> p9Comp = Util.getDefaultComparer<P9>();
private static IComparer<P10> p10Comp = Util.getDefaultComparer<P10>();
private static IComparer<P11> p11Comp = Util.getDefaultComparer<P11>();
private static IComparer<P12> p12Comp = Util.getDefaultComparer<P12>();
private static IComparer<P13> p13Comp = Util.getDefaultComparer<P13>();
private static IComparer<P14> p14Comp = Util.getDefaultComparer<P14>();
private static IComparer<P15> p15Comp = Util.getDefaultComparer<P15>();
private static IComparer<P16> p16Comp = Util.getDefaultComparer<P16>();
private static IComparer<P17> p17Comp = Util.getDefaultComparer<P17>();
private static IComparer<P18> p18Comp = Util.getDefaultComparer<P18>();
private static IComparer<P19> p19Comp = Util.getDefaultComparer<P19>();
private static IComparer<P20> p20Comp = Util.getDefaultComparer<P20>();
private static IComparer<P21> p21Comp = Util.getDefaultComparer<P21>();
private static IComparer<P22> p22Comp = Util.getDefaultComparer<P22>();
private static IComparer<P23> p23Comp = Util.getDefaultComparer<P23>();
private static IComparer<P24> p24Comp = Util.getDefaultComparer<P24>();
private static IComparer<P25> p25Comp = Util.getDefaultComparer<P25>();
private static IComparer<P26> p26Comp = Util.getDefaultComparer<P26>();
private static IComparer<P27> p27Comp = Util.getDefaultComparer<P27>();
private static IComparer<P28> p28Comp = Util.getDefaultComparer<P28>();
private static IComparer<P29> p29Comp = Util.getDefaultComparer<P29>();
private static IComparer<P30> p30Comp = Util.getDefaultComparer<P30>();
private static IComparer<P31> p31Comp = Util.getDefaultComparer<P31>();
private static IComparer<P32> p32Comp = Util.getDefaultComparer<P32>();
private static IComparer<P33> p33Comp = Util.getDefaultComparer<P33>();
private static IComparer<P34> p34Comp = Util.getDefaultComparer<P34>();
private static IComparer<P35> p35Comp = Util.getDefaultComparer<P35>();
private static IComparer<P36> p36Comp = Util.getDefaultComparer<P36>();
private static IComparer<P37> p37Comp = Util.getDefaultComparer<P37>();
private static IComparer<P38> p38Comp = Util.getDefaultComparer<P38>();
private static IComparer<P39> p39Comp = Util.getDefaultComparer<P39>();
private static IComparer<P40> p40Comp = Util.getDefaultComparer<P40>();
private static IComparer<P41> p41Comp = Util.getDefaultComparer<P41>();
private static IComparer<P42> p42Comp = Util.getDefaultComparer<P42>();
private static IComparer<P43> p43Comp = Util.getDefaultComparer<P43>();
private static IComparer<P44> p44Comp = Util.getDefaultComparer<P44>();
private static IComparer<P45> p45Comp = Util.getDefaultComparer<P45>();
private static IComparer<P46> p46Comp = Util.getDefaultComparer<P46>();
private static IComparer<P47> p47Comp = Util.getDefaultComparer<P47>();
private static IComparer<P48> p48Comp = Util.getDefaultComparer<P48>();
private static IComparer<P49> p49Comp = Util.getDefaultComparer<P49>();
private static IComparer<P50> p50Comp = Util.getDefaultComparer<P50>();
 // Positional constructor that copies each of the fifty arguments into the field with the same
 // number. It has no access modifier, so outside the struct instances are made with default and
 // field assignment instead, which is what constructColumn does with its scratch values.
 // Value-type arguments are copied in; reference-type arguments such as strings are stored as
 // references to the same objects.
 Join_50(P1 p1,P2 p2,P3 p3,P4 p4,P5 p5,P6 p6,P7 p7,P8 p8,P9 p9,P10 p10,P11 p11,P12 p12,P13 p13,P14 p14,P15 p15,P16 p16,P17 p17,P18 p18,P19 p19,P20 p20,P21 p21,P22 p22,P23 p23,P24 p24,P25 p25,P26 p26,P27 p27,P28 p28,P29 p29,P30 p30,P31 p31,P32 p32,P33 p33,P34 p34,P35 p35,P36 p36,P37 p37,P38 p38,P39 p39,P40 p40,P41 p41,P42 p42,P43 p43,P44 p44,P45 p45,P46 p46,P47 p47,P48 p48,P49 p49,P50 p50) 
{this.p1=p1;
// Assignments run in field order, and nothing reads a field until all fifty are set, so the order
// of these lines has no effect on the finished value.
this.p2=p2;
this.p3=p3;
this.p4=p4;
this.p5=p5;
this.p6=p6;
this.p7=p7;
this.p8=p8;
this.p9=p9;
this.p10=p10;
this.p11=p11;
this.p12=p12;
this.p13=p13;
this.p14=p14;
this.p15=p15;
this.p16=p16;
this.p17=p17;
this.p18=p18;
this.p19=p19;
this.p20=p20;
this.p21=p21;
this.p22=p22;
this.p23=p23;
this.p24=p24;
this.p25=p25;
this.p26=p26;
this.p27=p27;
this.p28=p28;
this.p29=p29;
this.p30=p30;
this.p31=p31;
this.p32=p32;
this.p33=p33;
this.p34=p34;
this.p35=p35;
this.p36=p36;
this.p37=p37;
this.p38=p38;
this.p39=p39;
this.p40=p40;
this.p41=p41;
this.p42=p42;
this.p43=p43;
this.p44=p44;
this.p45=p45;
this.p46=p46;
this.p47=p47;
this.p48=p48;
this.p49=p49;
this.p50=p50;
}
 // Typed equality from IEquatable: returns true only when all fifty fields match under their
 // per-field comparers. Taking the other struct as a typed parameter means generic collections
 // that call through IEquatable do not box either value. The equality operators below delegate
 // here, so this method is the single definition of equality for the type.
 public bool Equals(Join_50<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20,P21,P22,P23,P24,P25,P26,P27,P28,P29,P30,P31,P32,P33,P34,P35,P36,P37,P38,P39,P40,P41,P42,P43,P44,P45,P46,P47,P48,P49,P50> that)
                    {
                    // The && chain stops at the first unequal field, so values that already differ
                    // in p1 cost a single comparer call while fully equal values cost fifty. Field
                    // order changes only the time taken, never the result. Example: (1,2,…)
                    // against (1,3,…) compares p1, finds it equal, then compares p2, finds it
                    // different and returns false without looking at p3 to p50.
                    return p1Equality.Equals(this.p1, that.p1) &&p2Equality.Equals(this.p2, that.p2) &&p3Equality.Equals(this.p3, that.p3) &&p4Equality.Equals(this.p4, that.p4) &&p5Equality.Equals(this.p5, that.p5) &&p6Equality.Equals(this.p6, that.p6) &&p7Equality.Equals(this.p7, that.p7) &&p8Equality.Equals(this.p8, that.p8) &&p9Equality.Equals(this.p9, that.p9) &&p10Equality.Equals(this.p10, that.p10) &&p11Equality.Equals(this.p11, that.p11) &&p12Equality.Equals(this.p12, that.p12) &&p13Equality.Equals(this.p13, that.p13) &&p14Equality.Equals(this.p14, that.p14) &&p15Equality.Equals(this.p15, that.p15) &&p16Equality.Equals(this.p16, that.p16) &&p17Equality.Equals(this.p17, that.p17) &&p18Equality.Equals(this.p18, that.p18) &&p19Equality.Equals(this.p19, that.p19) &&p20Equality.Equals(this.p20, that.p20) &&p21Equality.Equals(this.p21, that.p21) &&p22Equality.Equals(this.p22, that.p22) &&p23Equality.Equals(this.p23, that.p23) &&p24Equality.Equals(this.p24, that.p24) &&p25Equality.Equals(this.p25, that.p25) &&p26Equality.Equals(this.p26, that.p26) &&p27Equality.Equals(this.p27, that.p27) &&p28Equality.Equals(this.p28, that.p28) &&p29Equality.Equals(this.p29, that.p29) &&p30Equality.Equals(this.p30, that.p30) &&p31Equality.Equals(this.p31, that.p31) &&p32Equality.Equals(this.p32, that.p32) &&p33Equality.Equals(this.p33, that.p33) &&p34Equality.Equals(this.p34, that.p34) &&p35Equality.Equals(this.p35, that.p35) &&p36Equality.Equals(this.p36, that.p36) &&p37Equality.Equals(this.p37, that.p37) &&p38Equality.Equals(this.p38, that.p38) &&p39Equality.Equals(this.p39, that.p39) &&p40Equality.Equals(this.p40, that.p40) &&p41Equality.Equals(this.p41, that.p41) &&p42Equality.Equals(this.p42, that.p42) &&p43Equality.Equals(this.p43, that.p43) &&p44Equality.Equals(this.p44, that.p44) &&p45Equality.Equals(this.p45, that.p45) &&p46Equality.Equals(this.p46, that.p46) &&p47Equality.Equals(this.p47, that.p47) &&p48Equality.Equals(this.p48, that.p48) &&p49Equality.Equals(this.p49, that.p49) &&p50Equality.Equals(this.p50, that.p50) ;} public static bool operator ==(Join_50<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20,P21,P22,P23,P24,P25,P26,P27,P28,P29,P30,P31,P32,P33,P34,P35,P36,P37,P38,P39,P40,P41,P42,P43,P44,P45,P46,P47,P48,P49,P50> lhs, Join_50<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20,P21,P22,P23,P24,P25,P26,P27,P28,P29,P30,P31,P32,P33,P34,P35,P36,P37,P38,P39,P40,P41,P42,P43,P44,P45,P46,P47,P48,P49,P50> rhs)
                {
                    // Operator == forwards to the typed Equals, so it uses the per-field comparers
                    // rather than a bitwise or reference comparison of the struct.
                    return lhs.Equals(rhs);
                }
            public static bool operator !=(Join_50<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20,P21,P22,P23,P24,P25,P26,P27,P28,P29,P30,P31,P32,P33,P34,P35,P36,P37,P38,P39,P40,P41,P42,P43,P44,P45,P46,P47,P48,P49,P50> lhs, Join_50<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20,P21,P22,P23,P24,P25,P26,P27,P28,P29,P30,P31,P32,P33,P34,P35,P36,P37,P38,P39,P40,P41,P42,P43,P44,P45,P46,P47,P48,P49,P50> rhs)
                {
                    // != is the exact negation of Equals, so for any pair of values exactly one of
                    // == and != is true; C# requires the two operators to be declared together.
                    return !lhs.Equals(rhs);
                }
               // Lexicographic ordering: fields are compared p1, p2, …, p50 and the first non-zero
               // comparer result decides. Each nested block runs the next comparer only while
               // every earlier field compared equal. Example: (1,5,…) against (1,7,…) gives 0 for
               // p1 and a negative number for p2; that negative value is carried out of the
               // nesting and returned by the final return without p3 to p50 being compared.
               public int CompareTo(Join_50<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20,P21,P22,P23,P24,P25,P26,P27,P28,P29,P30,P31,P32,P33,P34,P35,P36,P37,P38,P39,P40,P41,P42,P43,P44,P45,P46,P47,P48,P49,P50> other)
                {int result=p1Comp.Compare(this.p1, other.p1);
// result==0 is the only condition that lets comparison descend to the next field. Any positive or
// negative value from an earlier comparer skips every deeper block and falls through unchanged to
// the return at the bottom of the method.
if ( result==0 ){
result=p2Comp.Compare(this.p2, other.p2);
if ( result==0 ){
result=p3Comp.Compare(this.p3, other.p3);
if ( result==0 ){
result=p4Comp.Compare(this.p4, other.p4);
if ( result==0 ){
result=p5Comp.Compare(this.p5, other.p5);
if ( result==0 ){
result=p6Comp.Compare(this.p6, other.p6);
if ( result==0 ){
result=p7Comp.Compare(this.p7, other.p7);
if ( result==0 ){
result=p8Comp.Compare(this.p8, other.p8);
if ( result==0 ){
result=p9Comp.Compare(this.p9, other.p9);
if ( result==0 ){
result=p10Comp.Compare(this.p10, other.p10);
if ( result==0 ){
result=p11Comp.Compare(this.p11, other.p11);
if ( result==0 ){
result=p12Comp.Compare(this.p12, other.p12);
if ( result==0 ){
result=p13Comp.Compare(this.p13, other.p13);
if ( result==0 ){
result=p14Comp.Compare(this.p14, other.p14);
if ( result==0 ){
result=p15Comp.Compare(this.p15, other.p15);
if ( result==0 ){
result=p16Comp.Compare(this.p16, other.p16);
if ( result==0 ){
result=p17Comp.Compare(this.p17, other.p17);
if ( result==0 ){
result=p18Comp.Compare(this.p18, other.p18);
if ( result==0 ){
result=p19Comp.Compare(this.p19, other.p19);
if ( result==0 ){
result=p20Comp.Compare(this.p20, other.p20);
if ( result==0 ){
result=p21Comp.Compare(this.p21, other.p21);
if ( result==0 ){
result=p22Comp.Compare(this.p22, other.p22);
if ( result==0 ){
result=p23Comp.Compare(this.p23, other.p23);
if ( result==0 ){
result=p24Comp.Compare(this.p24, other.p24);
if ( result==0 ){
result=p25Comp.Compare(this.p25, other.p25);
if ( result==0 ){
result=p26Comp.Compare(this.p26, other.p26);
if ( result==0 ){
result=p27Comp.Compare(this.p27, other.p27);
if ( result==0 ){
result=p28Comp.Compare(this.p28, other.p28);
if ( result==0 ){
result=p29Comp.Compare(this.p29, other.p29);
if ( result==0 ){
result=p30Comp.Compare(this.p30, other.p30);
if ( result==0 ){
result=p31Comp.Compare(this.p31, other.p31);
if ( result==0 ){
result=p32Comp.Compare(this.p32, other.p32);
if ( result==0 ){
result=p33Comp.Compare(this.p33, other.p33);
if ( result==0 ){
result=p34Comp.Compare(this.p34, other.p34);
if ( result==0 ){
result=p35Comp.Compare(this.p35, other.p35);
if ( result==0 ){
result=p36Comp.Compare(this.p36, other.p36);
if ( result==0 ){
result=p37Comp.Compare(this.p37, other.p37);
if ( result==0 ){
result=p38Comp.Compare(this.p38, other.p38);
if ( result==0 ){
result=p39Comp.Compare(this.p39, other.p39);
if ( result==0 ){
result=p40Comp.Compare(this.p40, other.p40);
if ( result==0 ){
result=p41Comp.Compare(this.p41, other.p41);
if ( result==0 ){
result=p42Comp.Compare(this.p42, other.p42);
if ( result==0 ){
result=p43Comp.Compare(this.p43, other.p43);
if ( result==0 ){
result=p44Comp.Compare(this.p44, other.p44);
if ( result==0 ){
result=p45Comp.Compare(this.p45, other.p45);
if ( result==0 ){
result=p46Comp.Compare(this.p46, other.p46);
if ( result==0 ){
result=p47Comp.Compare(this.p47, other.p47);
if ( result==0 ){
result=p48Comp.Compare(this.p48, other.p48);
if ( result==0 ){
result=p49Comp.Compare(this.p49, other.p49);
if ( result==0 ){
// Innermost level: all forty-nine leading fields matched, so the p50 comparer's result is the
// final answer and is returned directly, including zero when the two structs are equal in every
// field.
return p50Comp.Compare(this.p50, other.p50);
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
// Reached when some field before p50 differed; result still holds that field's comparer output,
// and only its sign is meaningful to callers of CompareTo.
return result;
 
                } public override int GetHashCode()
            {
            // Combines the fifty per-field hashes into one int as a weighted sum, each field's
            // hash multiplied by a fixed constant of its own so that two structs holding the same
            // values in swapped positions usually hash differently. Every field hash comes from
            // the same comparer Equals uses, so structs that are equal under Equals always produce
            // the same hash code.
            int result;
            // unchecked makes the products and the running sum wrap on int overflow instead of
            // throwing even when the build enables overflow checking. With fifty terms and
            // multipliers in the millions, overflow is the normal case here, so without this block
            // hashing ordinary values could raise OverflowException.
            unchecked
            {
                // Each term is the field's comparer hash times its constant, and the terms are
                // added left to right with wrap-around. The constants are fixed in code, so the
                // same field values give the same hash on every call within a process. Changing a
                // constant changes hash values but never what counts as equal.
                result = p1Equality.GetHashCode(p1)*40239131+p2Equality.GetHashCode(p2)*74293+p3Equality.GetHashCode(p3)*901+p4Equality.GetHashCode(p4)*39134129+p5Equality.GetHashCode(p5)*213449+p6Equality.GetHashCode(p6)*3812379+p7Equality.GetHashCode(p7)*1103+p8Equality.GetHashCode(p8)*1327+p9Equality.GetHashCode(p9)*1597+p10Equality.GetHashCode(p10)*1931+p11Equality.GetHashCode(p11)*2333+p12Equality.GetHashCode(p12)*2801+p13Equality.GetHashCode(p13)*3371+p14Equality.GetHashCode(p14)*4049+p15Equality.GetHashCode(p15)*4861+p16Equality.GetHashCode(p16)*5839+p17Equality.GetHashCode(p17)*7013+p18Equality.GetHashCode(p18)*8419+p19Equality.GetHashCode(p19)*10103+p20Equality.GetHashCode(p20)*12143+p21Equality.GetHashCode(p21)*14591+p22Equality.GetHashCode(p22)*17519+p23Equality.GetHashCode(p23)*21023+p24Equality.GetHashCode(p24)*25229+p25Equality.GetHashCode(p25)*30293+p26Equality.GetHashCode(p26)*36353+p27Equality.GetHashCode(p27)*43627+p28Equality.GetHashCode(p28)*52361+p29Equality.GetHashCode(p29)*62851+p30Equality.GetHashCode(p30)*75431+p31Equality.GetHashCode(p31)*90523+p32Equality.GetHashCode(p32)*108631+p33Equality.GetHashCode(p33)*130363+p34Equality.GetHashCode(p34)*156437+p35Equality.GetHashCode(p35)*187751+p36Equality.GetHashCode(p36)*225307+p37Equality.GetHashCode(p37)*270371+p38Equality.GetHashCode(p38)*324449+p39Equality.GetHashCode(p39)*389357+p40Equality.GetHashCode(p40)*467237+p41Equality.GetHashCode(p41)*560689+p42Equality.GetHashCode(p42)*672827+p43Equality.GetHashCode(p43)*807403+p44Equality.GetHashCode(p44)*968897+p45Equality.GetHashCode(p45)*1162687+p46Equality.GetHashCode(p46)*1395263+p47Equality.GetHashCode(p47)*1674319+p48Equality.GetHashCode(p48)*2009191+p49Equality.GetHashCode(p49)*2411033+p50Equality.GetHashCode(p50)*2893249;
            }
            // The wrapped sum is returned as is; negative results are normal and acceptable as
            // hash codes.
            return result;
            }
     // Builds a combined column whose row i represents row i across the fifty input columns.
     // Returns null if any row count differs from column 1's. With more than 500000 rows, fast
     // construction enabled and a key space below 9E18 it uses a parallel packed-key path (bitmap
     // or sort); with the same row count and switch but a larger key space it calls a
     // generated-code routine; otherwise it adds rows one by one and compiles. The bitmap, sort
     // and row-by-row results are then named after the source columns and flagged hidden and
     // combined.
     public static InMemoryColumn<Join_50<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20,P21,P22,P23,P24,P25,P26,P27,P28,P29,P30,P31,P32,P33,P34,P35,P36,P37,P38,P39,P40,P41,P42,P43,P44,P45,P46,P47,P48,P49,P50>> constructColumn(

          InMemoryColumnBase p_col1 , InMemoryColumnBase p_col2 , InMemoryColumnBase p_col3 , InMemoryColumnBase p_col4 , InMemoryColumnBase p_col5 , InMemoryColumnBase p_col6 , InMemoryColumnBase p_col7 , InMemoryColumnBase p_col8 , InMemoryColumnBase p_col9 , InMemoryColumnBase p_col10, InMemoryColumnBase p_col11, InMemoryColumnBase p_col12, InMemoryColumnBase p_col13, InMemoryColumnBase p_col14, InMemoryColumnBase p_col15, InMemoryColumnBase p_col16, InMemoryColumnBase p_col17, InMemoryColumnBase p_col18, InMemoryColumnBase p_col19, InMemoryColumnBase p_col20, InMemoryColumnBase p_col21, InMemoryColumnBase p_col22, InMemoryColumnBase p_col23, InMemoryColumnBase p_col24, InMemoryColumnBase p_col25, InMemoryColumnBase p_col26, InMemoryColumnBase p_col27, InMemoryColumnBase p_col28, InMemoryColumnBase p_col29, InMemoryColumnBase p_col30, InMemoryColumnBase p_col31, InMemoryColumnBase p_col32, InMemoryColumnBase p_col33, InMemoryColumnBase p_col34, InMemoryColumnBase p_col35, InMemoryColumnBase p_col36, InMemoryColumnBase p_col37, InMemoryColumnBase p_col38, InMemoryColumnBase p_col39, InMemoryColumnBase p_col40, InMemoryColumnBase p_col41, InMemoryColumnBase p_col42, InMemoryColumnBase p_col43, InMemoryColumnBase p_col44, InMemoryColumnBase p_col45, InMemoryColumnBase p_col46, InMemoryColumnBase p_col47, InMemoryColumnBase p_col48, InMemoryColumnBase p_col49, InMemoryColumnBase p_col50
           )
{


      // radixNP is the weight of column N's code in the packed row key: the product of one plus
      // the value count over columns N+1 to 50. Column 50 has no radix variable because its weight
      // is one. These are assigned only inside the fast branch, which is also the only place they
      // are read, so C# definite assignment is satisfied there.
      long radix1P; long radix2P; long radix3P; long radix4P; long radix5P; long radix6P; long radix7P; long radix8P; long radix9P; long radix10P; long radix11P; long radix12P; long radix13P; long radix14P; long radix15P; long radix16P; long radix17P; long radix18P; long radix19P; long radix20P; long radix21P; long radix22P; long radix23P; long radix24P; long radix25P; long radix26P; long radix27P; long radix28P; long radix29P; long radix30P; long radix31P; long radix32P; long radix33P; long radix34P; long radix35P; long radix36P; long radix37P; long radix38P; long radix39P; long radix40P; long radix41P; long radix42P; long radix43P; long radix44P; long radix45P; long radix46P; long radix47P; long radix48P; long radix49P; int uniqueValues;
      // Distinct combined values in ascending packed-key order, followed by one extra slot left at
      // its default value; the row code uniqueValues points at that trailing slot.
      Join_50<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20,P21,P22,P23,P24,P25,P26,P27,P28,P29,P30,P31,P32,P33,P34,P35,P36,P37,P38,P39,P40,P41,P42,P43,P44,P45,P46,P47,P48,P49,P50>[] outputXref;
      // Maps each distinct packed key to its position in outputXref, so the lookup phase can turn
      // a row's key into that row's output code.
      irdb.DictionarySlim.DictionaryInt<long> lookupDict;
      // One output code per row plus one trailing entry; becomes the combined column's compiled
      // values.
      int[] outputInt;
      // Each base column is cast to its typed form so its value table and code arrays can be read
      // with the right element types. An explicit reference cast throws InvalidCastException when
      // the object is not of the target type, so callers must pass the columns in the same order
      // as the type arguments P1 to P50.
      InMemoryColumn<P1> _mp_col1 = (InMemoryColumn<P1>) p_col1; InMemoryColumn<P2> _mp_col2 = (InMemoryColumn<P2>) p_col2; InMemoryColumn<P3> _mp_col3 = (InMemoryColumn<P3>) p_col3; InMemoryColumn<P4> _mp_col4 = (InMemoryColumn<P4>) p_col4; InMemoryColumn<P5> _mp_col5 = (InMemoryColumn<P5>) p_col5; InMemoryColumn<P6> _mp_col6 = (InMemoryColumn<P6>) p_col6; InMemoryColumn<P7> _mp_col7 = (InMemoryColumn<P7>) p_col7; InMemoryColumn<P8> _mp_col8 = (InMemoryColumn<P8>) p_col8; InMemoryColumn<P9> _mp_col9 = (InMemoryColumn<P9>) p_col9; InMemoryColumn<P10> _mp_col10 = (InMemoryColumn<P10>) p_col10; InMemoryColumn<P11> _mp_col11 = (InMemoryColumn<P11>) p_col11; InMemoryColumn<P12> _mp_col12 = (InMemoryColumn<P12>) p_col12; InMemoryColumn<P13> _mp_col13 = (InMemoryColumn<P13>) p_col13; InMemoryColumn<P14> _mp_col14 = (InMemoryColumn<P14>) p_col14; InMemoryColumn<P15> _mp_col15 = (InMemoryColumn<P15>) p_col15; InMemoryColumn<P16> _mp_col16 = (InMemoryColumn<P16>) p_col16; InMemoryColumn<P17> _mp_col17 = (InMemoryColumn<P17>) p_col17; InMemoryColumn<P18> _mp_col18 = (InMemoryColumn<P18>) p_col18; InMemoryColumn<P19> _mp_col19 = (InMemoryColumn<P19>) p_col19; InMemoryColumn<P20> _mp_col20 = (InMemoryColumn<P20>) p_col20; InMemoryColumn<P21> _mp_col21 = (InMemoryColumn<P21>) p_col21; InMemoryColumn<P22> _mp_col22 = (InMemoryColumn<P22>) p_col22; InMemoryColumn<P23> _mp_col23 = (InMemoryColumn<P23>) p_col23; InMemoryColumn<P24> _mp_col24 = (InMemoryColumn<P24>) p_col24; InMemoryColumn<P25> _mp_col25 = (InMemoryColumn<P25>) p_col25; InMemoryColumn<P26> _mp_col26 = (InMemoryColumn<P26>) p_col26; InMemoryColumn<P27> _mp_col27 = (InMemoryColumn<P27>) p_col27; InMemoryColumn<P28> _mp_col28 = (InMemoryColumn<P28>) p_col28; InMemoryColumn<P29> _mp_col29 = (InMemoryColumn<P29>) p_col29; InMemoryColumn<P30> _mp_col30 = (InMemoryColumn<P30>) p_col30; InMemoryColumn<P31> _mp_col31 = (InMemoryColumn<P31>) p_col31; InMemoryColumn<P32> _mp_col32 = (InMemoryColumn<P32>) p_col32; InMemoryColumn<P33> _mp_col33 = (InMemoryColumn<P33>) p_col33; InMemoryColumn<P34> _mp_col34 = (InMemoryColumn<P34>) p_col34; InMemoryColumn<P35> _mp_col35 = (InMemoryColumn<P35>) p_col35; InMemoryColumn<P36> _mp_col36 = (InMemoryColumn<P36>) p_col36; InMemoryColumn<P37> _mp_col37 = (InMemoryColumn<P37>) p_col37; InMemoryColumn<P38> _mp_col38 = (InMemoryColumn<P38>) p_col38; InMemoryColumn<P39> _mp_col39 = (InMemoryColumn<P39>) p_col39; InMemoryColumn<P40> _mp_col40 = (InMemoryColumn<P40>) p_col40; InMemoryColumn<P41> _mp_col41 = (InMemoryColumn<P41>) p_col41; InMemoryColumn<P42> _mp_col42 = (InMemoryColumn<P42>) p_col42; InMemoryColumn<P43> _mp_col43 = (InMemoryColumn<P43>) p_col43; InMemoryColumn<P44> _mp_col44 = (InMemoryColumn<P44>) p_col44; InMemoryColumn<P45> _mp_col45 = (InMemoryColumn<P45>) p_col45; InMemoryColumn<P46> _mp_col46 = (InMemoryColumn<P46>) p_col46; InMemoryColumn<P47> _mp_col47 = (InMemoryColumn<P47>) p_col47; InMemoryColumn<P48> _mp_col48 = (InMemoryColumn<P48>) p_col48; InMemoryColumn<P49> _mp_col49 = (InMemoryColumn<P49>) p_col49; InMemoryColumn<P50> _mp_col50 = (InMemoryColumn<P50>) p_col50;

        // Each column must have exactly as many rows as column 1. A single mismatch returns null
        // at once, before any array is read or allocated, so callers have to be ready for a null
        // result.
        if (_mp_col1.getRowCount () != _mp_col2.getRowCount()) {return null;}
        // Every check compares against column 1 rather than a neighbour, so once all pass, each
        // column's row count equals column 1's.
        if (_mp_col1.getRowCount () != _mp_col3.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col4.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col5.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col6.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col7.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col8.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col9.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col10.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col11.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col12.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col13.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col14.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col15.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col16.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col17.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col18.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col19.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col20.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col21.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col22.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col23.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col24.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col25.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col26.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col27.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col28.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col29.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col30.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col31.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col32.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col33.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col34.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col35.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col36.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col37.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col38.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col39.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col40.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col41.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col42.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col43.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col44.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col45.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col46.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col47.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col48.getRowCount()) {return null;}
        if (_mp_col1.getRowCount () != _mp_col49.getRowCount()) {return null;}
        // After this last check rowCount, read from column 1, is a valid bound for every column's
        // code array, which all loops below index with the same row index i.
        if (_mp_col1.getRowCount () != _mp_col50.getRowCount()) {return null;}

        // The result column starts empty and is filled by whichever branch runs below; it is named
        // and flagged after the branches.
        var combinedColumn = new InMemoryColumn<Join_50<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20,P21,P22,P23,P24,P25,P26,P27,P28,P29,P30,P31,P32,P33,P34,P35,P36,P37,P38,P39,P40,P41,P42,P43,P44,P45,P46,P47,P48,P49,P50>>();

        // A default-valued struct, used first to obtain the closed runtime type for setDataType
        // and later, in the row-by-row branch, as the scratch value whose fifty fields are
        // overwritten for each row before it is passed to Add.
        Join_50<P1 ,P2 ,P3 ,P4 ,P5 ,P6 ,P7 ,P8 ,P9 ,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20,P21,P22,P23,P24,P25,P26,P27,P28,P29,P30,P31,P32,P33,P34,P35,P36,P37,P38,P39,P40,P41,P42,P43,P44,P45,P46,P47,P48,P49,P50> xx = default(Join_50<P1 ,P2 ,P3 ,P4 ,P5 ,P6 ,P7 ,P8 ,P9 ,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20,P21,P22,P23,P24,P25,P26,P27,P28,P29,P30,P31,P32,P33,P34,P35,P36,P37,P38,P39,P40,P41,P42,P43,P44,P45,P46,P47,P48,P49,P50>);
        // Type.ToString on a closed generic struct gives the runtime form of the name, the
        // namespace-qualified type with its generic arity and bracketed type arguments, which
        // differs from the C#-style name getDataTypeCS builds.
        combinedColumn.setDataType(xx.GetType().ToString());

        // xrefN is column N's value table: a row code c in that column stands for the value
        // xrefN[c]. Decoding a packed key back into a struct recovers each column's code and reads
        // these tables with it.
        P1 [] xref1 = _mp_col1.xref;P2 [] xref2 = _mp_col2.xref;P3 [] xref3 = _mp_col3.xref;P4 [] xref4 = _mp_col4.xref;P5 [] xref5 = _mp_col5.xref;P6 [] xref6 = _mp_col6.xref;P7 [] xref7 = _mp_col7.xref;P8 [] xref8 = _mp_col8.xref;P9 [] xref9 = _mp_col9.xref;P10[] xref10 = _mp_col10.xref;P11[] xref11 = _mp_col11.xref;P12[] xref12 = _mp_col12.xref;P13[] xref13 = _mp_col13.xref;P14[] xref14 = _mp_col14.xref;P15[] xref15 = _mp_col15.xref;P16[] xref16 = _mp_col16.xref;P17[] xref17 = _mp_col17.xref;P18[] xref18 = _mp_col18.xref;P19[] xref19 = _mp_col19.xref;P20[] xref20 = _mp_col20.xref;P21[] xref21 = _mp_col21.xref;P22[] xref22 = _mp_col22.xref;P23[] xref23 = _mp_col23.xref;P24[] xref24 = _mp_col24.xref;P25[] xref25 = _mp_col25.xref;P26[] xref26 = _mp_col26.xref;P27[] xref27 = _mp_col27.xref;P28[] xref28 = _mp_col28.xref;P29[] xref29 = _mp_col29.xref;P30[] xref30 = _mp_col30.xref;P31[] xref31 = _mp_col31.xref;P32[] xref32 = _mp_col32.xref;P33[] xref33 = _mp_col33.xref;P34[] xref34 = _mp_col34.xref;P35[] xref35 = _mp_col35.xref;P36[] xref36 = _mp_col36.xref;P37[] xref37 = _mp_col37.xref;P38[] xref38 = _mp_col38.xref;P39[] xref39 = _mp_col39.xref;P40[] xref40 = _mp_col40.xref;P41[] xref41 = _mp_col41.xref;P42[] xref42 = _mp_col42.xref;P43[] xref43 = _mp_col43.xref;P44[] xref44 = _mp_col44.xref;P45[] xref45 = _mp_col45.xref;P46[] xref46 = _mp_col46.xref;P47[] xref47 = _mp_col47.xref;P48[] xref48 = _mp_col48.xref;P49[] xref49 = _mp_col49.xref;P50[] xref50 = _mp_col50.xref;

        // valCountN, the number of distinct values in column N, plays three roles below: it
        // selects the width of the code array to read, it is the code value that keeps a row out
        // of the key set (a row with code valCountN in any column is not packed), and one plus it
        // is column N's factor in the radix products.
        int valCount1 = _mp_col1.getValueCount();int valCount2 = _mp_col2.getValueCount();int valCount3 = _mp_col3.getValueCount();int valCount4 = _mp_col4.getValueCount();int valCount5 = _mp_col5.getValueCount();int valCount6 = _mp_col6.getValueCount();int valCount7 = _mp_col7.getValueCount();int valCount8 = _mp_col8.getValueCount();int valCount9 = _mp_col9.getValueCount();int valCount10 = _mp_col10.getValueCount();int valCount11 = _mp_col11.getValueCount();int valCount12 = _mp_col12.getValueCount();int valCount13 = _mp_col13.getValueCount();int valCount14 = _mp_col14.getValueCount();int valCount15 = _mp_col15.getValueCount();int valCount16 = _mp_col16.getValueCount();int valCount17 = _mp_col17.getValueCount();int valCount18 = _mp_col18.getValueCount();int valCount19 = _mp_col19.getValueCount();int valCount20 = _mp_col20.getValueCount();int valCount21 = _mp_col21.getValueCount();int valCount22 = _mp_col22.getValueCount();int valCount23 = _mp_col23.getValueCount();int valCount24 = _mp_col24.getValueCount();int valCount25 = _mp_col25.getValueCount();int valCount26 = _mp_col26.getValueCount();int valCount27 = _mp_col27.getValueCount();int valCount28 = _mp_col28.getValueCount();int valCount29 = _mp_col29.getValueCount();int valCount30 = _mp_col30.getValueCount();int valCount31 = _mp_col31.getValueCount();int valCount32 = _mp_col32.getValueCount();int valCount33 = _mp_col33.getValueCount();int valCount34 = _mp_col34.getValueCount();int valCount35 = _mp_col35.getValueCount();int valCount36 = _mp_col36.getValueCount();int valCount37 = _mp_col37.getValueCount();int valCount38 = _mp_col38.getValueCount();int valCount39 = _mp_col39.getValueCount();int valCount40 = _mp_col40.getValueCount();int valCount41 = _mp_col41.getValueCount();int valCount42 = _mp_col42.getValueCount();int valCount43 = _mp_col43.getValueCount();int valCount44 = _mp_col44.getValueCount();int valCount45 = _mp_col45.getValueCount();int valCount46 = _mp_col46.getValueCount();int valCount47 = _mp_col47.getValueCount();int valCount48 = _mp_col48.getValueCount();int valCount49 = _mp_col49.getValueCount();int valCount50 = _mp_col50.getValueCount();

        // Byte code arrays are fetched for every column up front, as are the ushort and int arrays
        // on the next lines, though each column's valCount means only one width is read for it.
        // Holding them in locals lets the parallel lambdas capture plain arrays rather than
        // calling a column method on every row.
        byte[] compiledBytes1 = _mp_col1.getCompiledValuedArraybyte(); byte[] compiledBytes2 = _mp_col2.getCompiledValuedArraybyte(); byte[] compiledBytes3 = _mp_col3.getCompiledValuedArraybyte(); byte[] compiledBytes4 = _mp_col4.getCompiledValuedArraybyte(); byte[] compiledBytes5 = _mp_col5.getCompiledValuedArraybyte(); byte[] compiledBytes6 = _mp_col6.getCompiledValuedArraybyte(); byte[] compiledBytes7 = _mp_col7.getCompiledValuedArraybyte(); byte[] compiledBytes8 = _mp_col8.getCompiledValuedArraybyte(); byte[] compiledBytes9 = _mp_col9.getCompiledValuedArraybyte(); byte[] compiledBytes10 = _mp_col10.getCompiledValuedArraybyte(); byte[] compiledBytes11 = _mp_col11.getCompiledValuedArraybyte(); byte[] compiledBytes12 = _mp_col12.getCompiledValuedArraybyte(); byte[] compiledBytes13 = _mp_col13.getCompiledValuedArraybyte(); byte[] compiledBytes14 = _mp_col14.getCompiledValuedArraybyte(); byte[] compiledBytes15 = _mp_col15.getCompiledValuedArraybyte(); byte[] compiledBytes16 = _mp_col16.getCompiledValuedArraybyte(); byte[] compiledBytes17 = _mp_col17.getCompiledValuedArraybyte(); byte[] compiledBytes18 = _mp_col18.getCompiledValuedArraybyte(); byte[] compiledBytes19 = _mp_col19.getCompiledValuedArraybyte(); byte[] compiledBytes20 = _mp_col20.getCompiledValuedArraybyte(); byte[] compiledBytes21 = _mp_col21.getCompiledValuedArraybyte(); byte[] compiledBytes22 = _mp_col22.getCompiledValuedArraybyte(); byte[] compiledBytes23 = _mp_col23.getCompiledValuedArraybyte(); byte[] compiledBytes24 = _mp_col24.getCompiledValuedArraybyte(); byte[] compiledBytes25 = _mp_col25.getCompiledValuedArraybyte(); byte[] compiledBytes26 = _mp_col26.getCompiledValuedArraybyte(); byte[] compiledBytes27 = _mp_col27.getCompiledValuedArraybyte(); byte[] compiledBytes28 = _mp_col28.getCompiledValuedArraybyte(); byte[] compiledBytes29 = _mp_col29.getCompiledValuedArraybyte(); byte[] compiledBytes30 = _mp_col30.getCompiledValuedArraybyte(); byte[] compiledBytes31 = _mp_col31.getCompiledValuedArraybyte(); byte[] compiledBytes32 = _mp_col32.getCompiledValuedArraybyte(); byte[] compiledBytes33 = _mp_col33.getCompiledValuedArraybyte(); byte[] compiledBytes34 = _mp_col34.getCompiledValuedArraybyte(); byte[] compiledBytes35 = _mp_col35.getCompiledValuedArraybyte(); byte[] compiledBytes36 = _mp_col36.getCompiledValuedArraybyte(); byte[] compiledBytes37 = _mp_col37.getCompiledValuedArraybyte(); byte[] compiledBytes38 = _mp_col38.getCompiledValuedArraybyte(); byte[] compiledBytes39 = _mp_col39.getCompiledValuedArraybyte(); byte[] compiledBytes40 = _mp_col40.getCompiledValuedArraybyte(); byte[] compiledBytes41 = _mp_col41.getCompiledValuedArraybyte(); byte[] compiledBytes42 = _mp_col42.getCompiledValuedArraybyte(); byte[] compiledBytes43 = _mp_col43.getCompiledValuedArraybyte(); byte[] compiledBytes44 = _mp_col44.getCompiledValuedArraybyte(); byte[] compiledBytes45 = _mp_col45.getCompiledValuedArraybyte(); byte[] compiledBytes46 = _mp_col46.getCompiledValuedArraybyte(); byte[] compiledBytes47 = _mp_col47.getCompiledValuedArraybyte(); byte[] compiledBytes48 = _mp_col48.getCompiledValuedArraybyte(); byte[] compiledBytes49 = _mp_col49.getCompiledValuedArraybyte(); byte[] compiledBytes50 = _mp_col50.getCompiledValuedArraybyte();
        // ushort arrays serve columns with at least 255 but fewer than 65535 values.
        ushort[] compiledShort1 = _mp_col1.getCompiledValuedArrayushort(); ushort[] compiledShort2 = _mp_col2.getCompiledValuedArrayushort(); ushort[] compiledShort3 = _mp_col3.getCompiledValuedArrayushort(); ushort[] compiledShort4 = _mp_col4.getCompiledValuedArrayushort(); ushort[] compiledShort5 = _mp_col5.getCompiledValuedArrayushort(); ushort[] compiledShort6 = _mp_col6.getCompiledValuedArrayushort(); ushort[] compiledShort7 = _mp_col7.getCompiledValuedArrayushort(); ushort[] compiledShort8 = _mp_col8.getCompiledValuedArrayushort(); ushort[] compiledShort9 = _mp_col9.getCompiledValuedArrayushort(); ushort[] compiledShort10 = _mp_col10.getCompiledValuedArrayushort(); ushort[] compiledShort11 = _mp_col11.getCompiledValuedArrayushort(); ushort[] compiledShort12 = _mp_col12.getCompiledValuedArrayushort(); ushort[] compiledShort13 = _mp_col13.getCompiledValuedArrayushort(); ushort[] compiledShort14 = _mp_col14.getCompiledValuedArrayushort(); ushort[] compiledShort15 = _mp_col15.getCompiledValuedArrayushort(); ushort[] compiledShort16 = _mp_col16.getCompiledValuedArrayushort(); ushort[] compiledShort17 = _mp_col17.getCompiledValuedArrayushort(); ushort[] compiledShort18 = _mp_col18.getCompiledValuedArrayushort(); ushort[] compiledShort19 = _mp_col19.getCompiledValuedArrayushort(); ushort[] compiledShort20 = _mp_col20.getCompiledValuedArrayushort(); ushort[] compiledShort21 = _mp_col21.getCompiledValuedArrayushort(); ushort[] compiledShort22 = _mp_col22.getCompiledValuedArrayushort(); ushort[] compiledShort23 = _mp_col23.getCompiledValuedArrayushort(); ushort[] compiledShort24 = _mp_col24.getCompiledValuedArrayushort(); ushort[] compiledShort25 = _mp_col25.getCompiledValuedArrayushort(); ushort[] compiledShort26 = _mp_col26.getCompiledValuedArrayushort(); ushort[] compiledShort27 = _mp_col27.getCompiledValuedArrayushort(); ushort[] compiledShort28 = _mp_col28.getCompiledValuedArrayushort(); ushort[] compiledShort29 = _mp_col29.getCompiledValuedArrayushort(); ushort[] compiledShort30 = _mp_col30.getCompiledValuedArrayushort(); ushort[] compiledShort31 = _mp_col31.getCompiledValuedArrayushort(); ushort[] compiledShort32 = _mp_col32.getCompiledValuedArrayushort(); ushort[] compiledShort33 = _mp_col33.getCompiledValuedArrayushort(); ushort[] compiledShort34 = _mp_col34.getCompiledValuedArrayushort(); ushort[] compiledShort35 = _mp_col35.getCompiledValuedArrayushort(); ushort[] compiledShort36 = _mp_col36.getCompiledValuedArrayushort(); ushort[] compiledShort37 = _mp_col37.getCompiledValuedArrayushort(); ushort[] compiledShort38 = _mp_col38.getCompiledValuedArrayushort(); ushort[] compiledShort39 = _mp_col39.getCompiledValuedArrayushort(); ushort[] compiledShort40 = _mp_col40.getCompiledValuedArrayushort(); ushort[] compiledShort41 = _mp_col41.getCompiledValuedArrayushort(); ushort[] compiledShort42 = _mp_col42.getCompiledValuedArrayushort(); ushort[] compiledShort43 = _mp_col43.getCompiledValuedArrayushort(); ushort[] compiledShort44 = _mp_col44.getCompiledValuedArrayushort(); ushort[] compiledShort45 = _mp_col45.getCompiledValuedArrayushort(); ushort[] compiledShort46 = _mp_col46.getCompiledValuedArrayushort(); ushort[] compiledShort47 = _mp_col47.getCompiledValuedArrayushort(); ushort[] compiledShort48 = _mp_col48.getCompiledValuedArrayushort(); ushort[] compiledShort49 = _mp_col49.getCompiledValuedArrayushort(); ushort[] compiledShort50 = _mp_col50.getCompiledValuedArrayushort();
        // int arrays serve columns with 65535 or more values.
        int[] compiledInt1 = _mp_col1.getCompiledValuedArrayint(); int[] compiledInt2 = _mp_col2.getCompiledValuedArrayint(); int[] compiledInt3 = _mp_col3.getCompiledValuedArrayint(); int[] compiledInt4 = _mp_col4.getCompiledValuedArrayint(); int[] compiledInt5 = _mp_col5.getCompiledValuedArrayint(); int[] compiledInt6 = _mp_col6.getCompiledValuedArrayint(); int[] compiledInt7 = _mp_col7.getCompiledValuedArrayint(); int[] compiledInt8 = _mp_col8.getCompiledValuedArrayint(); int[] compiledInt9 = _mp_col9.getCompiledValuedArrayint(); int[] compiledInt10 = _mp_col10.getCompiledValuedArrayint(); int[] compiledInt11 = _mp_col11.getCompiledValuedArrayint(); int[] compiledInt12 = _mp_col12.getCompiledValuedArrayint(); int[] compiledInt13 = _mp_col13.getCompiledValuedArrayint(); int[] compiledInt14 = _mp_col14.getCompiledValuedArrayint(); int[] compiledInt15 = _mp_col15.getCompiledValuedArrayint(); int[] compiledInt16 = _mp_col16.getCompiledValuedArrayint(); int[] compiledInt17 = _mp_col17.getCompiledValuedArrayint(); int[] compiledInt18 = _mp_col18.getCompiledValuedArrayint(); int[] compiledInt19 = _mp_col19.getCompiledValuedArrayint(); int[] compiledInt20 = _mp_col20.getCompiledValuedArrayint(); int[] compiledInt21 = _mp_col21.getCompiledValuedArrayint(); int[] compiledInt22 = _mp_col22.getCompiledValuedArrayint(); int[] compiledInt23 = _mp_col23.getCompiledValuedArrayint(); int[] compiledInt24 = _mp_col24.getCompiledValuedArrayint(); int[] compiledInt25 = _mp_col25.getCompiledValuedArrayint(); int[] compiledInt26 = _mp_col26.getCompiledValuedArrayint(); int[] compiledInt27 = _mp_col27.getCompiledValuedArrayint(); int[] compiledInt28 = _mp_col28.getCompiledValuedArrayint(); int[] compiledInt29 = _mp_col29.getCompiledValuedArrayint(); int[] compiledInt30 = _mp_col30.getCompiledValuedArrayint(); int[] compiledInt31 = _mp_col31.getCompiledValuedArrayint(); int[] compiledInt32 = _mp_col32.getCompiledValuedArrayint(); int[] compiledInt33 = _mp_col33.getCompiledValuedArrayint(); int[] compiledInt34 = _mp_col34.getCompiledValuedArrayint(); int[] compiledInt35 = _mp_col35.getCompiledValuedArrayint(); int[] compiledInt36 = _mp_col36.getCompiledValuedArrayint(); int[] compiledInt37 = _mp_col37.getCompiledValuedArrayint(); int[] compiledInt38 = _mp_col38.getCompiledValuedArrayint(); int[] compiledInt39 = _mp_col39.getCompiledValuedArrayint(); int[] compiledInt40 = _mp_col40.getCompiledValuedArrayint(); int[] compiledInt41 = _mp_col41.getCompiledValuedArrayint(); int[] compiledInt42 = _mp_col42.getCompiledValuedArrayint(); int[] compiledInt43 = _mp_col43.getCompiledValuedArrayint(); int[] compiledInt44 = _mp_col44.getCompiledValuedArrayint(); int[] compiledInt45 = _mp_col45.getCompiledValuedArrayint(); int[] compiledInt46 = _mp_col46.getCompiledValuedArrayint(); int[] compiledInt47 = _mp_col47.getCompiledValuedArrayint(); int[] compiledInt48 = _mp_col48.getCompiledValuedArrayint(); int[] compiledInt49 = _mp_col49.getCompiledValuedArrayint(); int[] compiledInt50 = _mp_col50.getCompiledValuedArrayint();
        // The byten, ushortn and intn objects are the bit-packed counterparts, read through their
        // indexers when a column's isBitPacked flag is true; each row read picks plain or packed
        // with a ternary on that flag.
        byten compiledBytesN1 =  _mp_col1.getCompiledValuedArraybyten(); byten compiledBytesN2 =  _mp_col2.getCompiledValuedArraybyten(); byten compiledBytesN3 =  _mp_col3.getCompiledValuedArraybyten(); byten compiledBytesN4 =  _mp_col4.getCompiledValuedArraybyten(); byten compiledBytesN5 =  _mp_col5.getCompiledValuedArraybyten(); byten compiledBytesN6 =  _mp_col6.getCompiledValuedArraybyten(); byten compiledBytesN7 =  _mp_col7.getCompiledValuedArraybyten(); byten compiledBytesN8 =  _mp_col8.getCompiledValuedArraybyten(); byten compiledBytesN9 =  _mp_col9.getCompiledValuedArraybyten(); byten compiledBytesN10 =  _mp_col10.getCompiledValuedArraybyten(); byten compiledBytesN11 =  _mp_col11.getCompiledValuedArraybyten(); byten compiledBytesN12 =  _mp_col12.getCompiledValuedArraybyten(); byten compiledBytesN13 =  _mp_col13.getCompiledValuedArraybyten(); byten compiledBytesN14 =  _mp_col14.getCompiledValuedArraybyten(); byten compiledBytesN15 =  _mp_col15.getCompiledValuedArraybyten(); byten compiledBytesN16 =  _mp_col16.getCompiledValuedArraybyten(); byten compiledBytesN17 =  _mp_col17.getCompiledValuedArraybyten(); byten compiledBytesN18 =  _mp_col18.getCompiledValuedArraybyten(); byten compiledBytesN19 =  _mp_col19.getCompiledValuedArraybyten(); byten compiledBytesN20 =  _mp_col20.getCompiledValuedArraybyten(); byten compiledBytesN21 =  _mp_col21.getCompiledValuedArraybyten(); byten compiledBytesN22 =  _mp_col22.getCompiledValuedArraybyten(); byten compiledBytesN23 =  _mp_col23.getCompiledValuedArraybyten(); byten compiledBytesN24 =  _mp_col24.getCompiledValuedArraybyten(); byten compiledBytesN25 =  _mp_col25.getCompiledValuedArraybyten(); byten compiledBytesN26 =  _mp_col26.getCompiledValuedArraybyten(); byten compiledBytesN27 =  _mp_col27.getCompiledValuedArraybyten(); byten compiledBytesN28 =  _mp_col28.getCompiledValuedArraybyten(); byten compiledBytesN29 =  _mp_col29.getCompiledValuedArraybyten(); byten compiledBytesN30 =  _mp_col30.getCompiledValuedArraybyten(); byten compiledBytesN31 =  _mp_col31.getCompiledValuedArraybyten(); byten compiledBytesN32 =  _mp_col32.getCompiledValuedArraybyten(); byten compiledBytesN33 =  _mp_col33.getCompiledValuedArraybyten(); byten compiledBytesN34 =  _mp_col34.getCompiledValuedArraybyten(); byten compiledBytesN35 =  _mp_col35.getCompiledValuedArraybyten(); byten compiledBytesN36 =  _mp_col36.getCompiledValuedArraybyten(); byten compiledBytesN37 =  _mp_col37.getCompiledValuedArraybyten(); byten compiledBytesN38 =  _mp_col38.getCompiledValuedArraybyten(); byten compiledBytesN39 =  _mp_col39.getCompiledValuedArraybyten(); byten compiledBytesN40 =  _mp_col40.getCompiledValuedArraybyten(); byten compiledBytesN41 =  _mp_col41.getCompiledValuedArraybyten(); byten compiledBytesN42 =  _mp_col42.getCompiledValuedArraybyten(); byten compiledBytesN43 =  _mp_col43.getCompiledValuedArraybyten(); byten compiledBytesN44 =  _mp_col44.getCompiledValuedArraybyten(); byten compiledBytesN45 =  _mp_col45.getCompiledValuedArraybyten(); byten compiledBytesN46 =  _mp_col46.getCompiledValuedArraybyten(); byten compiledBytesN47 =  _mp_col47.getCompiledValuedArraybyten(); byten compiledBytesN48 =  _mp_col48.getCompiledValuedArraybyten(); byten compiledBytesN49 =  _mp_col49.getCompiledValuedArraybyten(); byten compiledBytesN50 =  _mp_col50.getCompiledValuedArraybyten();
        ushortn compiledShortN1 =  _mp_col1.getCompiledValuedArrayushortn(); ushortn compiledShortN2 =  _mp_col2.getCompiledValuedArrayushortn(); ushortn compiledShortN3 =  _mp_col3.getCompiledValuedArrayushortn(); ushortn compiledShortN4 =  _mp_col4.getCompiledValuedArrayushortn(); ushortn compiledShortN5 =  _mp_col5.getCompiledValuedArrayushortn(); ushortn compiledShortN6 =  _mp_col6.getCompiledValuedArrayushortn(); ushortn compiledShortN7 =  _mp_col7.getCompiledValuedArrayushortn(); ushortn compiledShortN8 =  _mp_col8.getCompiledValuedArrayushortn(); ushortn compiledShortN9 =  _mp_col9.getCompiledValuedArrayushortn(); ushortn compiledShortN10 =  _mp_col10.getCompiledValuedArrayushortn(); ushortn compiledShortN11 =  _mp_col11.getCompiledValuedArrayushortn(); ushortn compiledShortN12 =  _mp_col12.getCompiledValuedArrayushortn(); ushortn compiledShortN13 =  _mp_col13.getCompiledValuedArrayushortn(); ushortn compiledShortN14 =  _mp_col14.getCompiledValuedArrayushortn(); ushortn compiledShortN15 =  _mp_col15.getCompiledValuedArrayushortn(); ushortn compiledShortN16 =  _mp_col16.getCompiledValuedArrayushortn(); ushortn compiledShortN17 =  _mp_col17.getCompiledValuedArrayushortn(); ushortn compiledShortN18 =  _mp_col18.getCompiledValuedArrayushortn(); ushortn compiledShortN19 =  _mp_col19.getCompiledValuedArrayushortn(); ushortn compiledShortN20 =  _mp_col20.getCompiledValuedArrayushortn(); ushortn compiledShortN21 =  _mp_col21.getCompiledValuedArrayushortn(); ushortn compiledShortN22 =  _mp_col22.getCompiledValuedArrayushortn(); ushortn compiledShortN23 =  _mp_col23.getCompiledValuedArrayushortn(); ushortn compiledShortN24 =  _mp_col24.getCompiledValuedArrayushortn(); ushortn compiledShortN25 =  _mp_col25.getCompiledValuedArrayushortn(); ushortn compiledShortN26 =  _mp_col26.getCompiledValuedArrayushortn(); ushortn compiledShortN27 =  _mp_col27.getCompiledValuedArrayushortn(); ushortn compiledShortN28 =  _mp_col28.getCompiledValuedArrayushortn(); ushortn compiledShortN29 =  _mp_col29.getCompiledValuedArrayushortn(); ushortn compiledShortN30 =  _mp_col30.getCompiledValuedArrayushortn(); ushortn compiledShortN31 =  _mp_col31.getCompiledValuedArrayushortn(); ushortn compiledShortN32 =  _mp_col32.getCompiledValuedArrayushortn(); ushortn compiledShortN33 =  _mp_col33.getCompiledValuedArrayushortn(); ushortn compiledShortN34 =  _mp_col34.getCompiledValuedArrayushortn(); ushortn compiledShortN35 =  _mp_col35.getCompiledValuedArrayushortn(); ushortn compiledShortN36 =  _mp_col36.getCompiledValuedArrayushortn(); ushortn compiledShortN37 =  _mp_col37.getCompiledValuedArrayushortn(); ushortn compiledShortN38 =  _mp_col38.getCompiledValuedArrayushortn(); ushortn compiledShortN39 =  _mp_col39.getCompiledValuedArrayushortn(); ushortn compiledShortN40 =  _mp_col40.getCompiledValuedArrayushortn(); ushortn compiledShortN41 =  _mp_col41.getCompiledValuedArrayushortn(); ushortn compiledShortN42 =  _mp_col42.getCompiledValuedArrayushortn(); ushortn compiledShortN43 =  _mp_col43.getCompiledValuedArrayushortn(); ushortn compiledShortN44 =  _mp_col44.getCompiledValuedArrayushortn(); ushortn compiledShortN45 =  _mp_col45.getCompiledValuedArrayushortn(); ushortn compiledShortN46 =  _mp_col46.getCompiledValuedArrayushortn(); ushortn compiledShortN47 =  _mp_col47.getCompiledValuedArrayushortn(); ushortn compiledShortN48 =  _mp_col48.getCompiledValuedArrayushortn(); ushortn compiledShortN49 =  _mp_col49.getCompiledValuedArrayushortn(); ushortn compiledShortN50 =  _mp_col50.getCompiledValuedArrayushortn();
        intn compiledIntN1 =  _mp_col1.getCompiledValuedArrayintn(); intn compiledIntN2 =  _mp_col2.getCompiledValuedArrayintn(); intn compiledIntN3 =  _mp_col3.getCompiledValuedArrayintn(); intn compiledIntN4 =  _mp_col4.getCompiledValuedArrayintn(); intn compiledIntN5 =  _mp_col5.getCompiledValuedArrayintn(); intn compiledIntN6 =  _mp_col6.getCompiledValuedArrayintn(); intn compiledIntN7 =  _mp_col7.getCompiledValuedArrayintn(); intn compiledIntN8 =  _mp_col8.getCompiledValuedArrayintn(); intn compiledIntN9 =  _mp_col9.getCompiledValuedArrayintn(); intn compiledIntN10 =  _mp_col10.getCompiledValuedArrayintn(); intn compiledIntN11 =  _mp_col11.getCompiledValuedArrayintn(); intn compiledIntN12 =  _mp_col12.getCompiledValuedArrayintn(); intn compiledIntN13 =  _mp_col13.getCompiledValuedArrayintn(); intn compiledIntN14 =  _mp_col14.getCompiledValuedArrayintn(); intn compiledIntN15 =  _mp_col15.getCompiledValuedArrayintn(); intn compiledIntN16 =  _mp_col16.getCompiledValuedArrayintn(); intn compiledIntN17 =  _mp_col17.getCompiledValuedArrayintn(); intn compiledIntN18 =  _mp_col18.getCompiledValuedArrayintn(); intn compiledIntN19 =  _mp_col19.getCompiledValuedArrayintn(); intn compiledIntN20 =  _mp_col20.getCompiledValuedArrayintn(); intn compiledIntN21 =  _mp_col21.getCompiledValuedArrayintn(); intn compiledIntN22 =  _mp_col22.getCompiledValuedArrayintn(); intn compiledIntN23 =  _mp_col23.getCompiledValuedArrayintn(); intn compiledIntN24 =  _mp_col24.getCompiledValuedArrayintn(); intn compiledIntN25 =  _mp_col25.getCompiledValuedArrayintn(); intn compiledIntN26 =  _mp_col26.getCompiledValuedArrayintn(); intn compiledIntN27 =  _mp_col27.getCompiledValuedArrayintn(); intn compiledIntN28 =  _mp_col28.getCompiledValuedArrayintn(); intn compiledIntN29 =  _mp_col29.getCompiledValuedArrayintn(); intn compiledIntN30 =  _mp_col30.getCompiledValuedArrayintn(); intn compiledIntN31 =  _mp_col31.getCompiledValuedArrayintn(); intn compiledIntN32 =  _mp_col32.getCompiledValuedArrayintn(); intn compiledIntN33 =  _mp_col33.getCompiledValuedArrayintn(); intn compiledIntN34 =  _mp_col34.getCompiledValuedArrayintn(); intn compiledIntN35 =  _mp_col35.getCompiledValuedArrayintn(); intn compiledIntN36 =  _mp_col36.getCompiledValuedArrayintn(); intn compiledIntN37 =  _mp_col37.getCompiledValuedArrayintn(); intn compiledIntN38 =  _mp_col38.getCompiledValuedArrayintn(); intn compiledIntN39 =  _mp_col39.getCompiledValuedArrayintn(); intn compiledIntN40 =  _mp_col40.getCompiledValuedArrayintn(); intn compiledIntN41 =  _mp_col41.getCompiledValuedArrayintn(); intn compiledIntN42 =  _mp_col42.getCompiledValuedArrayintn(); intn compiledIntN43 =  _mp_col43.getCompiledValuedArrayintn(); intn compiledIntN44 =  _mp_col44.getCompiledValuedArrayintn(); intn compiledIntN45 =  _mp_col45.getCompiledValuedArrayintn(); intn compiledIntN46 =  _mp_col46.getCompiledValuedArrayintn(); intn compiledIntN47 =  _mp_col47.getCompiledValuedArrayintn(); intn compiledIntN48 =  _mp_col48.getCompiledValuedArrayintn(); intn compiledIntN49 =  _mp_col49.getCompiledValuedArrayintn(); intn compiledIntN50 =  _mp_col50.getCompiledValuedArrayintn();

        // isBitPackedN decides, for every row read, whether column N's code comes from the packed
        // object or from the plain array of the same width.
        bool isBitPacked1 = _mp_col1.isBitPacked();bool isBitPacked2 = _mp_col2.isBitPacked();bool isBitPacked3 = _mp_col3.isBitPacked();bool isBitPacked4 = _mp_col4.isBitPacked();bool isBitPacked5 = _mp_col5.isBitPacked();bool isBitPacked6 = _mp_col6.isBitPacked();bool isBitPacked7 = _mp_col7.isBitPacked();bool isBitPacked8 = _mp_col8.isBitPacked();bool isBitPacked9 = _mp_col9.isBitPacked();bool isBitPacked10 = _mp_col10.isBitPacked();bool isBitPacked11 = _mp_col11.isBitPacked();bool isBitPacked12 = _mp_col12.isBitPacked();bool isBitPacked13 = _mp_col13.isBitPacked();bool isBitPacked14 = _mp_col14.isBitPacked();bool isBitPacked15 = _mp_col15.isBitPacked();bool isBitPacked16 = _mp_col16.isBitPacked();bool isBitPacked17 = _mp_col17.isBitPacked();bool isBitPacked18 = _mp_col18.isBitPacked();bool isBitPacked19 = _mp_col19.isBitPacked();bool isBitPacked20 = _mp_col20.isBitPacked();bool isBitPacked21 = _mp_col21.isBitPacked();bool isBitPacked22 = _mp_col22.isBitPacked();bool isBitPacked23 = _mp_col23.isBitPacked();bool isBitPacked24 = _mp_col24.isBitPacked();bool isBitPacked25 = _mp_col25.isBitPacked();bool isBitPacked26 = _mp_col26.isBitPacked();bool isBitPacked27 = _mp_col27.isBitPacked();bool isBitPacked28 = _mp_col28.isBitPacked();bool isBitPacked29 = _mp_col29.isBitPacked();bool isBitPacked30 = _mp_col30.isBitPacked();bool isBitPacked31 = _mp_col31.isBitPacked();bool isBitPacked32 = _mp_col32.isBitPacked();bool isBitPacked33 = _mp_col33.isBitPacked();bool isBitPacked34 = _mp_col34.isBitPacked();bool isBitPacked35 = _mp_col35.isBitPacked();bool isBitPacked36 = _mp_col36.isBitPacked();bool isBitPacked37 = _mp_col37.isBitPacked();bool isBitPacked38 = _mp_col38.isBitPacked();bool isBitPacked39 = _mp_col39.isBitPacked();bool isBitPacked40 = _mp_col40.isBitPacked();bool isBitPacked41 = _mp_col41.isBitPacked();bool isBitPacked42 = _mp_col42.isBitPacked();bool isBitPacked43 = _mp_col43.isBitPacked();bool isBitPacked44 = _mp_col44.isBitPacked();bool isBitPacked45 = _mp_col45.isBitPacked();bool isBitPacked46 = _mp_col46.isBitPacked();bool isBitPacked47 = _mp_col47.isBitPacked();bool isBitPacked48 = _mp_col48.isBitPacked();bool isBitPacked49 = _mp_col49.isBitPacked();bool isBitPacked50 = _mp_col50.isBitPacked();
        // Column 1's row count, already checked equal to every other column's, bounds all row
        // loops and sizes the per-row arrays.
        int rowCount = _mp_col1.getRowCount ();

        // auuN is the running product of one plus the value count over columns 1 to N, computed in
        // double. A double does not overflow at these magnitudes, so auu50 reflects the true size
        // of the key space even when the long product on the next line has wrapped around.
        double auu1 = (1 + valCount1);
        // groupCardinality is the same product in long: the number of possible packed keys, so
        // every packed key of a row with no reserved code is below it. The sort branch also uses
        // it as the key for rows holding a reserved code, so that those rows sort after all real
        // keys.
        long groupCardinality = (1 + valCount1);
        double auu2 = auu1 * (1 + valCount2);groupCardinality *= (1 + valCount2);
        // Example: three columns with 2, 3 and 4 values give running products 3, 12 and 60 in both
        // auu and groupCardinality; each further column multiplies in one plus its own value count
        // in the same way.
        double auu3 = auu2 * (1 + valCount3);groupCardinality *= (1 + valCount3);
        double auu4 = auu3 * (1 + valCount4);groupCardinality *= (1 + valCount4);
        double auu5 = auu4 * (1 + valCount5);groupCardinality *= (1 + valCount5);
        double auu6 = auu5 * (1 + valCount6);groupCardinality *= (1 + valCount6);
        double auu7 = auu6 * (1 + valCount7);groupCardinality *= (1 + valCount7);
        double auu8 = auu7 * (1 + valCount8);groupCardinality *= (1 + valCount8);
        double auu9 = auu8 * (1 + valCount9);groupCardinality *= (1 + valCount9);
        double auu10 = auu9 * (1 + valCount10);groupCardinality *= (1 + valCount10);
        double auu11 = auu10 * (1 + valCount11);groupCardinality *= (1 + valCount11);
        double auu12 = auu11 * (1 + valCount12);groupCardinality *= (1 + valCount12);
        double auu13 = auu12 * (1 + valCount13);groupCardinality *= (1 + valCount13);
        double auu14 = auu13 * (1 + valCount14);groupCardinality *= (1 + valCount14);
        double auu15 = auu14 * (1 + valCount15);groupCardinality *= (1 + valCount15);
        double auu16 = auu15 * (1 + valCount16);groupCardinality *= (1 + valCount16);
        double auu17 = auu16 * (1 + valCount17);groupCardinality *= (1 + valCount17);
        double auu18 = auu17 * (1 + valCount18);groupCardinality *= (1 + valCount18);
        double auu19 = auu18 * (1 + valCount19);groupCardinality *= (1 + valCount19);
        double auu20 = auu19 * (1 + valCount20);groupCardinality *= (1 + valCount20);
        double auu21 = auu20 * (1 + valCount21);groupCardinality *= (1 + valCount21);
        double auu22 = auu21 * (1 + valCount22);groupCardinality *= (1 + valCount22);
        double auu23 = auu22 * (1 + valCount23);groupCardinality *= (1 + valCount23);
        double auu24 = auu23 * (1 + valCount24);groupCardinality *= (1 + valCount24);
        double auu25 = auu24 * (1 + valCount25);groupCardinality *= (1 + valCount25);
        double auu26 = auu25 * (1 + valCount26);groupCardinality *= (1 + valCount26);
        double auu27 = auu26 * (1 + valCount27);groupCardinality *= (1 + valCount27);
        double auu28 = auu27 * (1 + valCount28);groupCardinality *= (1 + valCount28);
        double auu29 = auu28 * (1 + valCount29);groupCardinality *= (1 + valCount29);
        double auu30 = auu29 * (1 + valCount30);groupCardinality *= (1 + valCount30);
        double auu31 = auu30 * (1 + valCount31);groupCardinality *= (1 + valCount31);
        double auu32 = auu31 * (1 + valCount32);groupCardinality *= (1 + valCount32);
        double auu33 = auu32 * (1 + valCount33);groupCardinality *= (1 + valCount33);
        double auu34 = auu33 * (1 + valCount34);groupCardinality *= (1 + valCount34);
        double auu35 = auu34 * (1 + valCount35);groupCardinality *= (1 + valCount35);
        double auu36 = auu35 * (1 + valCount36);groupCardinality *= (1 + valCount36);
        double auu37 = auu36 * (1 + valCount37);groupCardinality *= (1 + valCount37);
        double auu38 = auu37 * (1 + valCount38);groupCardinality *= (1 + valCount38);
        double auu39 = auu38 * (1 + valCount39);groupCardinality *= (1 + valCount39);
        double auu40 = auu39 * (1 + valCount40);groupCardinality *= (1 + valCount40);
        double auu41 = auu40 * (1 + valCount41);groupCardinality *= (1 + valCount41);
        double auu42 = auu41 * (1 + valCount42);groupCardinality *= (1 + valCount42);
        double auu43 = auu42 * (1 + valCount43);groupCardinality *= (1 + valCount43);
        double auu44 = auu43 * (1 + valCount44);groupCardinality *= (1 + valCount44);
        double auu45 = auu44 * (1 + valCount45);groupCardinality *= (1 + valCount45);
        double auu46 = auu45 * (1 + valCount46);groupCardinality *= (1 + valCount46);
        double auu47 = auu46 * (1 + valCount47);groupCardinality *= (1 + valCount47);
        double auu48 = auu47 * (1 + valCount48);groupCardinality *= (1 + valCount48);
        double auu49 = auu48 * (1 + valCount49);groupCardinality *= (1 + valCount49);
        // auu50 covers all fifty columns and is the only auu value read after this point.
        double auu50 = auu49 * (1 + valCount50);groupCardinality *= (1 + valCount50);

// Every parallel loop below splits its index range into this many chunks, chunk k covering from
// n·k/32 up to n·(k+1)/32. Because k is a long loop variable, n·k is computed in long and cannot
// overflow int. Example: 1,000,000 rows give chunk 0 rows 0 to 31249 and chunk 31 rows 968750 to
// 999999.
int parallel_chunks=32;


      // Fast-path conditions: the key space must be below 9E18, which is under long.MaxValue
      // (about 9.22E18), so no packed key can overflow a long; there must be more than 500000
      // rows; and CombinedColumnConstructor.disableFastConstruction must be false. If any
      // condition fails the else branch at the bottom runs instead.
      if ((auu50 < 9E18) && ((rowCount > 500000) && (CombinedColumnConstructor.disableFastConstruction==false))) {
        // The sort branch sets uniqueValues to 1 only when the smallest key is real and otherwise
        // just increments it, so it must start at zero here; when every row holds a reserved code
        // it stays zero.
        uniqueValues = 0;
        // Both sub-branches allocate the dictionary and xref array themselves once the number of
        // distinct keys is known.
        lookupDict = null;
        outputXref = null;


        // Radixes are built from the last column backwards: column 50 has weight one (tempP1),
        // radix49P is one plus column 50's value count, and each earlier radix multiplies in one
        // more column. Column 1 therefore becomes the most significant digit, and numeric key
        // order equals lexicographic order of the fifty codes, column 1 first.
        long tempP1 = 1;
        // Example: if column 50 has 4 values, radix49P is 5, leaving room for codes 0 to 4 (4
        // being the reserved code) below column 49's weight.
        radix49P = tempP1 * (1+_mp_col50.getValueCount());
        // Continuing the example, if column 49 has 2 values, radix48P is 5 × 3 = 15. A row with
        // codes 1 and 3 in columns 49 and 50 then contributes 1·5 + 3 = 8 to its key, and no other
        // pair of codes in those two columns yields 8.
        radix48P = radix49P * (1+_mp_col49.getValueCount());
        radix47P = radix48P * (1+_mp_col48.getValueCount());
        radix46P = radix47P * (1+_mp_col47.getValueCount());
        radix45P = radix46P * (1+_mp_col46.getValueCount());
        radix44P = radix45P * (1+_mp_col45.getValueCount());
        radix43P = radix44P * (1+_mp_col44.getValueCount());
        radix42P = radix43P * (1+_mp_col43.getValueCount());
        radix41P = radix42P * (1+_mp_col42.getValueCount());
        radix40P = radix41P * (1+_mp_col41.getValueCount());
        radix39P = radix40P * (1+_mp_col40.getValueCount());
        radix38P = radix39P * (1+_mp_col39.getValueCount());
        radix37P = radix38P * (1+_mp_col38.getValueCount());
        radix36P = radix37P * (1+_mp_col37.getValueCount());
        radix35P = radix36P * (1+_mp_col36.getValueCount());
        radix34P = radix35P * (1+_mp_col35.getValueCount());
        radix33P = radix34P * (1+_mp_col34.getValueCount());
        radix32P = radix33P * (1+_mp_col33.getValueCount());
        radix31P = radix32P * (1+_mp_col32.getValueCount());
        radix30P = radix31P * (1+_mp_col31.getValueCount());
        radix29P = radix30P * (1+_mp_col30.getValueCount());
        radix28P = radix29P * (1+_mp_col29.getValueCount());
        radix27P = radix28P * (1+_mp_col28.getValueCount());
        radix26P = radix27P * (1+_mp_col27.getValueCount());
        radix25P = radix26P * (1+_mp_col26.getValueCount());
        radix24P = radix25P * (1+_mp_col25.getValueCount());
        radix23P = radix24P * (1+_mp_col24.getValueCount());
        radix22P = radix23P * (1+_mp_col23.getValueCount());
        radix21P = radix22P * (1+_mp_col22.getValueCount());
        radix20P = radix21P * (1+_mp_col21.getValueCount());
        radix19P = radix20P * (1+_mp_col20.getValueCount());
        radix18P = radix19P * (1+_mp_col19.getValueCount());
        radix17P = radix18P * (1+_mp_col18.getValueCount());
        radix16P = radix17P * (1+_mp_col17.getValueCount());
        radix15P = radix16P * (1+_mp_col16.getValueCount());
        radix14P = radix15P * (1+_mp_col15.getValueCount());
        radix13P = radix14P * (1+_mp_col14.getValueCount());
        radix12P = radix13P * (1+_mp_col13.getValueCount());
        radix11P = radix12P * (1+_mp_col12.getValueCount());
        radix10P = radix11P * (1+_mp_col11.getValueCount());
        radix9P = radix10P * (1+_mp_col10.getValueCount());
        radix8P = radix9P * (1+_mp_col9.getValueCount());
        radix7P = radix8P * (1+_mp_col8.getValueCount());
        radix6P = radix7P * (1+_mp_col7.getValueCount());
        radix5P = radix6P * (1+_mp_col6.getValueCount());
        radix4P = radix5P * (1+_mp_col5.getValueCount());
        radix3P = radix4P * (1+_mp_col4.getValueCount());
        radix2P = radix3P * (1+_mp_col3.getValueCount());
        // radix1P, column 1's weight, is the product over columns 2 to 50; column 1's largest code
        // times it stays below groupCardinality, which the 9E18 check keeps within long range.
        radix1P = radix2P * (1+_mp_col2.getValueCount());

        // Bitmap sub-path: chosen when the key space is below InMemoryDatabase.JOIN_BITMAP_CUTOFF
        // and groupCardinality/64 is less than the row count, meaning the bitmap's
        // groupCardinality/32 ints number fewer than twice the rows. Example: groupCardinality
        // 64,000,000 shifts to 1,000,000 and so needs more than 1,000,000 rows. Otherwise the sort
        // sub-path runs.
        if (((groupCardinality < InMemoryDatabase.JOIN_BITMAP_CUTOFF) && ((groupCardinality >> 6) < rowCount))) {
          // The Timer pairs in this method only measure phases and report them through
          // displayTimings; they do not influence the result.
          Timer t1 = new Timer("Bitmap");
          t1.start();
          // One bit per possible key: key q lives in word q >> 5 at bit q & 31. Length 2 +
          // groupCardinality/32 covers the largest key, groupCardinality − 1, with room to spare.
          // Example: key 70 lands in word 2, bit 6.
          int[] uniqueValueBitmap = new int[2 + (groupCardinality >> 5)];
          // Scratch key for the sequential decoder further down; declared here, outside the
          // parallel lambda, for that later use.
          long workLong0 = 0;

          // Marks every present key in the shared bitmap, one chunk of rows per iteration. Chunks
          // run concurrently and may target the same bitmap word, which is why each update below
          // goes through a compare-exchange loop.
          Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k => {
              int i_start = (int) ((rowCount * k) / parallel_chunks);
              // For the last chunk k + 1 is 32, so i_end equals rowCount and the chunks together
              // cover every row exactly once with no overlap.
              int i_end = (int) ((rowCount * (k + 1)) / parallel_chunks);
              if (k == parallel_chunks) {
                i_end = rowCount;
              }
              // Per-chunk locals: workLocalP1 holds the current row's packed key and spin4a
              // supplies back-off when a compare-exchange loses a race. Being declared inside the
              // lambda, each chunk has its own copies.
              long workLocalP1 = 0;
              var spin4a = new System.Threading.SpinWait();
              
              // q4_j holds the code of column j+1 for the current row (q4_0 is column 1); the same
              // naming is used in all three parallel loops and in the sequential loop.
              int q4_0;
              int q4_1;
              int q4_2;
              int q4_3;
              int q4_4;
              int q4_5;
              int q4_6;
              int q4_7;
              int q4_8;
              int q4_9;
              int q4_10;
              int q4_11;
              int q4_12;
              int q4_13;
              int q4_14;
              int q4_15;
              int q4_16;
              int q4_17;
              int q4_18;
              int q4_19;
              int q4_20;
              int q4_21;
              int q4_22;
              int q4_23;
              int q4_24;
              int q4_25;
              int q4_26;
              int q4_27;
              int q4_28;
              int q4_29;
              int q4_30;
              int q4_31;
              int q4_32;
              int q4_33;
              int q4_34;
              int q4_35;
              int q4_36;
              int q4_37;
              int q4_38;
              int q4_39;
              int q4_40;
              int q4_41;
              int q4_42;
              int q4_43;
              int q4_44;
              int q4_45;
              int q4_46;
              int q4_47;
              int q4_48;
              int q4_49;
              
              // newVal4_0 is the bitmap word as read and newVal4_1 that word with this row's bit
              // set: the expected and replacement values handed to CompareExchange.
              int newVal4_0;
              int newVal4_1;
              
              // Walks this chunk's rows; each row's fifty codes are read, packed, and marked
              // unless a reserved code is present.
              for (int i = i_start; i < i_end; i++) {
                  // Width choice: fewer than 255 values means every code from 0 to valCount, the
                  // reserved code included and at most 254, fits in a byte; fewer than 65535 fits
                  // in a ushort; anything larger uses int. Only the chosen array is read, so this
                  // rule has to match how the column stored its codes.
                  if (valCount1 < 255) {
                      q4_0 = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
                  }
                  else if (valCount1 < 65535) {
                      // ushort codes widen to int implicitly, just as byte codes do above.
                      q4_0 = isBitPacked1 ? compiledShortN1[i] : compiledShort1[i];
                  }
                  else {
                      // int codes are used as they are.
                      q4_0 = isBitPacked1 ? compiledIntN1[i] : compiledInt1[i];
                  }
                  
                  if (valCount2 < 255) {
                      q4_1 = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
                  }
                  else if (valCount2 < 65535) {
                      q4_1 = isBitPacked2 ? compiledShortN2[i] : compiledShort2[i];
                  }
                  else {
                      q4_1 = isBitPacked2 ? compiledIntN2[i] : compiledInt2[i];
                  }
                  
                  if (valCount3 < 255) {
                      q4_2 = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
                  }
                  else if (valCount3 < 65535) {
                      q4_2 = isBitPacked3 ? compiledShortN3[i] : compiledShort3[i];
                  }
                  else {
                      q4_2 = isBitPacked3 ? compiledIntN3[i] : compiledInt3[i];
                  }
                  
                  if (valCount4 < 255) {
                      q4_3 = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i];
                  }
                  else if (valCount4 < 65535) {
                      q4_3 = isBitPacked4 ? compiledShortN4[i] : compiledShort4[i];
                  }
                  else {
                      q4_3 = isBitPacked4 ? compiledIntN4[i] : compiledInt4[i];
                  }
                  
                  if (valCount5 < 255) {
                      q4_4 = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i];
                  }
                  else if (valCount5 < 65535) {
                      q4_4 = isBitPacked5 ? compiledShortN5[i] : compiledShort5[i];
                  }
                  else {
                      q4_4 = isBitPacked5 ? compiledIntN5[i] : compiledInt5[i];
                  }
                  
                  if (valCount6 < 255) {
                      q4_5 = isBitPacked6 ? compiledBytesN6[i] : compiledBytes6[i];
                  }
                  else if (valCount6 < 65535) {
                      q4_5 = isBitPacked6 ? compiledShortN6[i] : compiledShort6[i];
                  }
                  else {
                      q4_5 = isBitPacked6 ? compiledIntN6[i] : compiledInt6[i];
                  }
                  
                  if (valCount7 < 255) {
                      q4_6 = isBitPacked7 ? compiledBytesN7[i] : compiledBytes7[i];
                  }
                  else if (valCount7 < 65535) {
                      q4_6 = isBitPacked7 ? compiledShortN7[i] : compiledShort7[i];
                  }
                  else {
                      q4_6 = isBitPacked7 ? compiledIntN7[i] : compiledInt7[i];
                  }
                  
                  if (valCount8 < 255) {
                      q4_7 = isBitPacked8 ? compiledBytesN8[i] : compiledBytes8[i];
                  }
                  else if (valCount8 < 65535) {
                      q4_7 = isBitPacked8 ? compiledShortN8[i] : compiledShort8[i];
                  }
                  else {
                      q4_7 = isBitPacked8 ? compiledIntN8[i] : compiledInt8[i];
                  }
                  
                  if (valCount9 < 255) {
                      q4_8 = isBitPacked9 ? compiledBytesN9[i] : compiledBytes9[i];
                  }
                  else if (valCount9 < 65535) {
                      q4_8 = isBitPacked9 ? compiledShortN9[i] : compiledShort9[i];
                  }
                  else {
                      q4_8 = isBitPacked9 ? compiledIntN9[i] : compiledInt9[i];
                  }
                  
                  if (valCount10 < 255) {
                      q4_9 = isBitPacked10 ? compiledBytesN10[i] : compiledBytes10[i];
                  }
                  else if (valCount10 < 65535) {
                      q4_9 = isBitPacked10 ? compiledShortN10[i] : compiledShort10[i];
                  }
                  else {
                      q4_9 = isBitPacked10 ? compiledIntN10[i] : compiledInt10[i];
                  }
                  
                  if (valCount11 < 255) {
                      q4_10 = isBitPacked11 ? compiledBytesN11[i] : compiledBytes11[i];
                  }
                  else if (valCount11 < 65535) {
                      q4_10 = isBitPacked11 ? compiledShortN11[i] : compiledShort11[i];
                  }
                  else {
                      q4_10 = isBitPacked11 ? compiledIntN11[i] : compiledInt11[i];
                  }
                  
                  if (valCount12 < 255) {
                      q4_11 = isBitPacked12 ? compiledBytesN12[i] : compiledBytes12[i];
                  }
                  else if (valCount12 < 65535) {
                      q4_11 = isBitPacked12 ? compiledShortN12[i] : compiledShort12[i];
                  }
                  else {
                      q4_11 = isBitPacked12 ? compiledIntN12[i] : compiledInt12[i];
                  }
                  
                  if (valCount13 < 255) {
                      q4_12 = isBitPacked13 ? compiledBytesN13[i] : compiledBytes13[i];
                  }
                  else if (valCount13 < 65535) {
                      q4_12 = isBitPacked13 ? compiledShortN13[i] : compiledShort13[i];
                  }
                  else {
                      q4_12 = isBitPacked13 ? compiledIntN13[i] : compiledInt13[i];
                  }
                  
                  if (valCount14 < 255) {
                      q4_13 = isBitPacked14 ? compiledBytesN14[i] : compiledBytes14[i];
                  }
                  else if (valCount14 < 65535) {
                      q4_13 = isBitPacked14 ? compiledShortN14[i] : compiledShort14[i];
                  }
                  else {
                      q4_13 = isBitPacked14 ? compiledIntN14[i] : compiledInt14[i];
                  }
                  
                  if (valCount15 < 255) {
                      q4_14 = isBitPacked15 ? compiledBytesN15[i] : compiledBytes15[i];
                  }
                  else if (valCount15 < 65535) {
                      q4_14 = isBitPacked15 ? compiledShortN15[i] : compiledShort15[i];
                  }
                  else {
                      q4_14 = isBitPacked15 ? compiledIntN15[i] : compiledInt15[i];
                  }
                  
                  if (valCount16 < 255) {
                      q4_15 = isBitPacked16 ? compiledBytesN16[i] : compiledBytes16[i];
                  }
                  else if (valCount16 < 65535) {
                      q4_15 = isBitPacked16 ? compiledShortN16[i] : compiledShort16[i];
                  }
                  else {
                      q4_15 = isBitPacked16 ? compiledIntN16[i] : compiledInt16[i];
                  }
                  
                  if (valCount17 < 255) {
                      q4_16 = isBitPacked17 ? compiledBytesN17[i] : compiledBytes17[i];
                  }
                  else if (valCount17 < 65535) {
                      q4_16 = isBitPacked17 ? compiledShortN17[i] : compiledShort17[i];
                  }
                  else {
                      q4_16 = isBitPacked17 ? compiledIntN17[i] : compiledInt17[i];
                  }
                  
                  if (valCount18 < 255) {
                      q4_17 = isBitPacked18 ? compiledBytesN18[i] : compiledBytes18[i];
                  }
                  else if (valCount18 < 65535) {
                      q4_17 = isBitPacked18 ? compiledShortN18[i] : compiledShort18[i];
                  }
                  else {
                      q4_17 = isBitPacked18 ? compiledIntN18[i] : compiledInt18[i];
                  }
                  
                  if (valCount19 < 255) {
                      q4_18 = isBitPacked19 ? compiledBytesN19[i] : compiledBytes19[i];
                  }
                  else if (valCount19 < 65535) {
                      q4_18 = isBitPacked19 ? compiledShortN19[i] : compiledShort19[i];
                  }
                  else {
                      q4_18 = isBitPacked19 ? compiledIntN19[i] : compiledInt19[i];
                  }
                  
                  if (valCount20 < 255) {
                      q4_19 = isBitPacked20 ? compiledBytesN20[i] : compiledBytes20[i];
                  }
                  else if (valCount20 < 65535) {
                      q4_19 = isBitPacked20 ? compiledShortN20[i] : compiledShort20[i];
                  }
                  else {
                      q4_19 = isBitPacked20 ? compiledIntN20[i] : compiledInt20[i];
                  }
                  
                  if (valCount21 < 255) {
                      q4_20 = isBitPacked21 ? compiledBytesN21[i] : compiledBytes21[i];
                  }
                  else if (valCount21 < 65535) {
                      q4_20 = isBitPacked21 ? compiledShortN21[i] : compiledShort21[i];
                  }
                  else {
                      q4_20 = isBitPacked21 ? compiledIntN21[i] : compiledInt21[i];
                  }
                  
                  if (valCount22 < 255) {
                      q4_21 = isBitPacked22 ? compiledBytesN22[i] : compiledBytes22[i];
                  }
                  else if (valCount22 < 65535) {
                      q4_21 = isBitPacked22 ? compiledShortN22[i] : compiledShort22[i];
                  }
                  else {
                      q4_21 = isBitPacked22 ? compiledIntN22[i] : compiledInt22[i];
                  }
                  
                  if (valCount23 < 255) {
                      q4_22 = isBitPacked23 ? compiledBytesN23[i] : compiledBytes23[i];
                  }
                  else if (valCount23 < 65535) {
                      q4_22 = isBitPacked23 ? compiledShortN23[i] : compiledShort23[i];
                  }
                  else {
                      q4_22 = isBitPacked23 ? compiledIntN23[i] : compiledInt23[i];
                  }
                  
                  if (valCount24 < 255) {
                      q4_23 = isBitPacked24 ? compiledBytesN24[i] : compiledBytes24[i];
                  }
                  else if (valCount24 < 65535) {
                      q4_23 = isBitPacked24 ? compiledShortN24[i] : compiledShort24[i];
                  }
                  else {
                      q4_23 = isBitPacked24 ? compiledIntN24[i] : compiledInt24[i];
                  }
                  
                  if (valCount25 < 255) {
                      q4_24 = isBitPacked25 ? compiledBytesN25[i] : compiledBytes25[i];
                  }
                  else if (valCount25 < 65535) {
                      q4_24 = isBitPacked25 ? compiledShortN25[i] : compiledShort25[i];
                  }
                  else {
                      q4_24 = isBitPacked25 ? compiledIntN25[i] : compiledInt25[i];
                  }
                  
                  if (valCount26 < 255) {
                      q4_25 = isBitPacked26 ? compiledBytesN26[i] : compiledBytes26[i];
                  }
                  else if (valCount26 < 65535) {
                      q4_25 = isBitPacked26 ? compiledShortN26[i] : compiledShort26[i];
                  }
                  else {
                      q4_25 = isBitPacked26 ? compiledIntN26[i] : compiledInt26[i];
                  }
                  
                  if (valCount27 < 255) {
                      q4_26 = isBitPacked27 ? compiledBytesN27[i] : compiledBytes27[i];
                  }
                  else if (valCount27 < 65535) {
                      q4_26 = isBitPacked27 ? compiledShortN27[i] : compiledShort27[i];
                  }
                  else {
                      q4_26 = isBitPacked27 ? compiledIntN27[i] : compiledInt27[i];
                  }
                  
                  if (valCount28 < 255) {
                      q4_27 = isBitPacked28 ? compiledBytesN28[i] : compiledBytes28[i];
                  }
                  else if (valCount28 < 65535) {
                      q4_27 = isBitPacked28 ? compiledShortN28[i] : compiledShort28[i];
                  }
                  else {
                      q4_27 = isBitPacked28 ? compiledIntN28[i] : compiledInt28[i];
                  }
                  
                  if (valCount29 < 255) {
                      q4_28 = isBitPacked29 ? compiledBytesN29[i] : compiledBytes29[i];
                  }
                  else if (valCount29 < 65535) {
                      q4_28 = isBitPacked29 ? compiledShortN29[i] : compiledShort29[i];
                  }
                  else {
                      q4_28 = isBitPacked29 ? compiledIntN29[i] : compiledInt29[i];
                  }
                  
                  if (valCount30 < 255) {
                      q4_29 = isBitPacked30 ? compiledBytesN30[i] : compiledBytes30[i];
                  }
                  else if (valCount30 < 65535) {
                      q4_29 = isBitPacked30 ? compiledShortN30[i] : compiledShort30[i];
                  }
                  else {
                      q4_29 = isBitPacked30 ? compiledIntN30[i] : compiledInt30[i];
                  }
                  
                  if (valCount31 < 255) {
                      q4_30 = isBitPacked31 ? compiledBytesN31[i] : compiledBytes31[i];
                  }
                  else if (valCount31 < 65535) {
                      q4_30 = isBitPacked31 ? compiledShortN31[i] : compiledShort31[i];
                  }
                  else {
                      q4_30 = isBitPacked31 ? compiledIntN31[i] : compiledInt31[i];
                  }
                  
                  if (valCount32 < 255) {
                      q4_31 = isBitPacked32 ? compiledBytesN32[i] : compiledBytes32[i];
                  }
                  else if (valCount32 < 65535) {
                      q4_31 = isBitPacked32 ? compiledShortN32[i] : compiledShort32[i];
                  }
                  else {
                      q4_31 = isBitPacked32 ? compiledIntN32[i] : compiledInt32[i];
                  }
                  
                  if (valCount33 < 255) {
                      q4_32 = isBitPacked33 ? compiledBytesN33[i] : compiledBytes33[i];
                  }
                  else if (valCount33 < 65535) {
                      q4_32 = isBitPacked33 ? compiledShortN33[i] : compiledShort33[i];
                  }
                  else {
                      q4_32 = isBitPacked33 ? compiledIntN33[i] : compiledInt33[i];
                  }
                  
                  if (valCount34 < 255) {
                      q4_33 = isBitPacked34 ? compiledBytesN34[i] : compiledBytes34[i];
                  }
                  else if (valCount34 < 65535) {
                      q4_33 = isBitPacked34 ? compiledShortN34[i] : compiledShort34[i];
                  }
                  else {
                      q4_33 = isBitPacked34 ? compiledIntN34[i] : compiledInt34[i];
                  }
                  
                  if (valCount35 < 255) {
                      q4_34 = isBitPacked35 ? compiledBytesN35[i] : compiledBytes35[i];
                  }
                  else if (valCount35 < 65535) {
                      q4_34 = isBitPacked35 ? compiledShortN35[i] : compiledShort35[i];
                  }
                  else {
                      q4_34 = isBitPacked35 ? compiledIntN35[i] : compiledInt35[i];
                  }
                  
                  if (valCount36 < 255) {
                      q4_35 = isBitPacked36 ? compiledBytesN36[i] : compiledBytes36[i];
                  }
                  else if (valCount36 < 65535) {
                      q4_35 = isBitPacked36 ? compiledShortN36[i] : compiledShort36[i];
                  }
                  else {
                      q4_35 = isBitPacked36 ? compiledIntN36[i] : compiledInt36[i];
                  }
                  
                  if (valCount37 < 255) {
                      q4_36 = isBitPacked37 ? compiledBytesN37[i] : compiledBytes37[i];
                  }
                  else if (valCount37 < 65535) {
                      q4_36 = isBitPacked37 ? compiledShortN37[i] : compiledShort37[i];
                  }
                  else {
                      q4_36 = isBitPacked37 ? compiledIntN37[i] : compiledInt37[i];
                  }
                  
                  if (valCount38 < 255) {
                      q4_37 = isBitPacked38 ? compiledBytesN38[i] : compiledBytes38[i];
                  }
                  else if (valCount38 < 65535) {
                      q4_37 = isBitPacked38 ? compiledShortN38[i] : compiledShort38[i];
                  }
                  else {
                      q4_37 = isBitPacked38 ? compiledIntN38[i] : compiledInt38[i];
                  }
                  
                  if (valCount39 < 255) {
                      q4_38 = isBitPacked39 ? compiledBytesN39[i] : compiledBytes39[i];
                  }
                  else if (valCount39 < 65535) {
                      q4_38 = isBitPacked39 ? compiledShortN39[i] : compiledShort39[i];
                  }
                  else {
                      q4_38 = isBitPacked39 ? compiledIntN39[i] : compiledInt39[i];
                  }
                  
                  if (valCount40 < 255) {
                      q4_39 = isBitPacked40 ? compiledBytesN40[i] : compiledBytes40[i];
                  }
                  else if (valCount40 < 65535) {
                      q4_39 = isBitPacked40 ? compiledShortN40[i] : compiledShort40[i];
                  }
                  else {
                      q4_39 = isBitPacked40 ? compiledIntN40[i] : compiledInt40[i];
                  }
                  
                  if (valCount41 < 255) {
                      q4_40 = isBitPacked41 ? compiledBytesN41[i] : compiledBytes41[i];
                  }
                  else if (valCount41 < 65535) {
                      q4_40 = isBitPacked41 ? compiledShortN41[i] : compiledShort41[i];
                  }
                  else {
                      q4_40 = isBitPacked41 ? compiledIntN41[i] : compiledInt41[i];
                  }
                  
                  if (valCount42 < 255) {
                      q4_41 = isBitPacked42 ? compiledBytesN42[i] : compiledBytes42[i];
                  }
                  else if (valCount42 < 65535) {
                      q4_41 = isBitPacked42 ? compiledShortN42[i] : compiledShort42[i];
                  }
                  else {
                      q4_41 = isBitPacked42 ? compiledIntN42[i] : compiledInt42[i];
                  }
                  
                  if (valCount43 < 255) {
                      q4_42 = isBitPacked43 ? compiledBytesN43[i] : compiledBytes43[i];
                  }
                  else if (valCount43 < 65535) {
                      q4_42 = isBitPacked43 ? compiledShortN43[i] : compiledShort43[i];
                  }
                  else {
                      q4_42 = isBitPacked43 ? compiledIntN43[i] : compiledInt43[i];
                  }
                  
                  if (valCount44 < 255) {
                      q4_43 = isBitPacked44 ? compiledBytesN44[i] : compiledBytes44[i];
                  }
                  else if (valCount44 < 65535) {
                      q4_43 = isBitPacked44 ? compiledShortN44[i] : compiledShort44[i];
                  }
                  else {
                      q4_43 = isBitPacked44 ? compiledIntN44[i] : compiledInt44[i];
                  }
                  
                  if (valCount45 < 255) {
                      q4_44 = isBitPacked45 ? compiledBytesN45[i] : compiledBytes45[i];
                  }
                  else if (valCount45 < 65535) {
                      q4_44 = isBitPacked45 ? compiledShortN45[i] : compiledShort45[i];
                  }
                  else {
                      q4_44 = isBitPacked45 ? compiledIntN45[i] : compiledInt45[i];
                  }
                  
                  if (valCount46 < 255) {
                      q4_45 = isBitPacked46 ? compiledBytesN46[i] : compiledBytes46[i];
                  }
                  else if (valCount46 < 65535) {
                      q4_45 = isBitPacked46 ? compiledShortN46[i] : compiledShort46[i];
                  }
                  else {
                      q4_45 = isBitPacked46 ? compiledIntN46[i] : compiledInt46[i];
                  }
                  
                  if (valCount47 < 255) {
                      q4_46 = isBitPacked47 ? compiledBytesN47[i] : compiledBytes47[i];
                  }
                  else if (valCount47 < 65535) {
                      q4_46 = isBitPacked47 ? compiledShortN47[i] : compiledShort47[i];
                  }
                  else {
                      q4_46 = isBitPacked47 ? compiledIntN47[i] : compiledInt47[i];
                  }
                  
                  if (valCount48 < 255) {
                      q4_47 = isBitPacked48 ? compiledBytesN48[i] : compiledBytes48[i];
                  }
                  else if (valCount48 < 65535) {
                      q4_47 = isBitPacked48 ? compiledShortN48[i] : compiledShort48[i];
                  }
                  else {
                      q4_47 = isBitPacked48 ? compiledIntN48[i] : compiledInt48[i];
                  }
                  
                  if (valCount49 < 255) {
                      q4_48 = isBitPacked49 ? compiledBytesN49[i] : compiledBytes49[i];
                  }
                  else if (valCount49 < 65535) {
                      q4_48 = isBitPacked49 ? compiledShortN49[i] : compiledShort49[i];
                  }
                  else {
                      q4_48 = isBitPacked49 ? compiledIntN49[i] : compiledInt49[i];
                  }
                  
                  if (valCount50 < 255) {
                      q4_49 = isBitPacked50 ? compiledBytesN50[i] : compiledBytes50[i];
                  }
                  else if (valCount50 < 65535) {
                      q4_49 = isBitPacked50 ? compiledShortN50[i] : compiledShort50[i];
                  }
                  else {
                      q4_49 = isBitPacked50 ? compiledIntN50[i] : compiledInt50[i];
                  }
                  
                  
                  // Mixed-radix packing: each code times its column's radix, with column 50's code
                  // added unweighted. Since every code is below its column's factor, distinct code
                  // tuples give distinct keys, all below groupCardinality. The bitmap, sort and
                  // lookup passes use this identical formula, so their keys for the same row
                  // always agree.
                  workLocalP1 = (radix1P*q4_0) + (radix2P*q4_1) + (radix3P*q4_2) + (radix4P*q4_3) + (radix5P*q4_4) + (radix6P*q4_5) + (radix7P*q4_6) + (radix8P*q4_7) + (radix9P*q4_8) + (radix10P*q4_9) + (radix11P*q4_10) + (radix12P*q4_11) + (radix13P*q4_12) + (radix14P*q4_13) + (radix15P*q4_14) + (radix16P*q4_15) + (radix17P*q4_16) + (radix18P*q4_17) + (radix19P*q4_18) + (radix20P*q4_19) + (radix21P*q4_20) + (radix22P*q4_21) + (radix23P*q4_22) + (radix24P*q4_23) + (radix25P*q4_24) + (radix26P*q4_25) + (radix27P*q4_26) + (radix28P*q4_27) + (radix29P*q4_28) + (radix30P*q4_29) + (radix31P*q4_30) + (radix32P*q4_31) + (radix33P*q4_32) + (radix34P*q4_33) + (radix35P*q4_34) + (radix36P*q4_35) + (radix37P*q4_36) + (radix38P*q4_37) + (radix39P*q4_38) + (radix40P*q4_39) + (radix41P*q4_40) + (radix42P*q4_41) + (radix43P*q4_42) + (radix44P*q4_43) + (radix45P*q4_44) + (radix46P*q4_45) + (radix47P*q4_46) + (radix48P*q4_47) + (radix49P*q4_48) + q4_49;
                  // A row is marked only when no column holds its reserved code, the code equal to
                  // that column's value count. Rows with a reserved code receive the trailing
                  // output code later and must not create a distinct value of their own.
                  if (q4_0 != valCount1 && q4_1 != valCount2 && q4_2 != valCount3 && q4_3 != valCount4 && q4_4 != valCount5 && q4_5 != valCount6 && q4_6 != valCount7 && q4_7 != valCount8 && q4_8 != valCount9 && q4_9 != valCount10 && q4_10 != valCount11 && q4_11 != valCount12 && q4_12 != valCount13 && q4_13 != valCount14 && q4_14 != valCount15 && q4_15 != valCount16 && q4_16 != valCount17 && q4_17 != valCount18 && q4_18 != valCount19 && q4_19 != valCount20 && q4_20 != valCount21 && q4_21 != valCount22 && q4_22 != valCount23 && q4_23 != valCount24 && q4_24 != valCount25 && q4_25 != valCount26 && q4_26 != valCount27 && q4_27 != valCount28 && q4_28 != valCount29 && q4_29 != valCount30 && q4_30 != valCount31 && q4_31 != valCount32 && q4_32 != valCount33 && q4_33 != valCount34 && q4_34 != valCount35 && q4_35 != valCount36 && q4_36 != valCount37 && q4_37 != valCount38 && q4_38 != valCount39 && q4_39 != valCount40 && q4_40 != valCount41 && q4_41 != valCount42 && q4_42 != valCount43 && q4_43 != valCount44 && q4_44 != valCount45 && q4_45 != valCount46 && q4_46 != valCount47 && q4_47 != valCount48 && q4_48 != valCount49 && q4_49 != valCount50) {

                    // Optimistic update: read the word, OR in this row's bit, then try to publish
                    // the new word.
                    newVal4_0 = uniqueValueBitmap[(int)(((workLocalP1) >> 5))];
                    // Shifting an int by the low five bits of the key selects one of 32 bit
                    // positions; for key 70, 70 & 31 is 6, so the mask is 64.
                    newVal4_1 = (newVal4_0 | (1 << ((int)workLocalP1 & 31)));
                    // CompareExchange stores newVal4_1 only if the word still equals newVal4_0,
                    // and returns what it found. A different return value means another chunk
                    // changed the word meanwhile, so this row's bit may be missing and the update
                    // is retried. Example: chunks setting bits 3 and 7 of the same word both read
                    // 0; one stores 8, the other gets 8 back instead of 0 and retries with 8 |
                    // 128.
                    if (System.Threading.Interlocked.CompareExchange(ref uniqueValueBitmap[(int)(((workLocalP1) >> 5))], newVal4_1, newVal4_0) != newVal4_0) {
                      // Retry loop: back off, re-read the latest word, recompute the OR and try
                      // again until no other writer intervenes. Bits are only ever set, never
                      // cleared, so setting an already-set bit changes nothing and duplicate keys
                      // need no special handling.
                      do {
                        // SpinWait.SpinOnce spins briefly at first and begins yielding the thread
                        // after repeated calls, so heavy contention on one word does not keep a
                        // core busy indefinitely.
                        spin4a.SpinOnce();
                        // The word must be re-read: the exchange compares against newVal4_0, so
                        // retrying with the stale value would keep failing.
                        newVal4_0 = uniqueValueBitmap[(int)(((workLocalP1) >> 5))];
                        newVal4_1 = (newVal4_0 | (1 << ((int)workLocalP1 & 31)));
                      } while (System.Threading.Interlocked.CompareExchange(ref uniqueValueBitmap[(int)(((workLocalP1) >> 5))], newVal4_1, newVal4_0) != newVal4_0);
                    }

                  }
                }
          }


    );

          // Parallel.For returns only after every chunk finishes, so from here the bitmap is
          // complete.
          t1.stop();
          t1.displayTimings();
          Timer t2 = new Timer("Bit Counter");
          t2.start();
          // The bit count is taken as the number of distinct real keys and sizes both the
          // dictionary and the xref array.
          uniqueValues = BitCounter.CountBitsParallel(uniqueValueBitmap);
          t2.stop();
          t2.displayTimings();

          Timer t3 = new Timer("xref");
          t3.start();
          // Dictionary keyed by packed longs, sized for the counted keys; each key's value is its
          // output position.
          lookupDict = new irdb.DictionarySlim.DictionaryInt<long>(uniqueValues);
          // One slot per distinct key plus a trailing slot that stays default and stands for rows
          // holding a reserved code.
          outputXref = new Join_50<P1 ,P2 ,P3 ,P4 ,P5 ,P6 ,P7 ,P8 ,P9 ,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20,P21,P22,P23,P24,P25,P26,P27,P28,P29,P30,P31,P32,P33,P34,P35,P36,P37,P38,P39,P40,P41,P42,P43,P44,P45,P46,P47,P48,P49,P50>[uniqueValues + 1];


          // Extraction of Unique values must be sequential.
          int[] bitPositions = new int[32];
          // bitPositions[k] is 1 << k; entry 31 is the int sign bit, which is still non-zero after
          // &, so bit 31 is tested like any other.
          for (int k = 0; k < 32; k++) {
            bitPositions[k] = 1 << k;
          }
          // bitmapValue holds the word being scanned so its bits can be tested without re-reading
          // the array.
          int bitmapValue = 0;
          // Bit index within the current word, from 0 to 31.
          int bitmapRefinementNumber = 0;
          // Next free xref slot, which also equals the number of keys decoded so far.
          int uniqueWritePointer = 0;
          // Scratch struct filled field by field for each key; assigning it into outputXref stores
          // a copy, so refilling it for the next key leaves earlier entries unchanged.
          Join_50<P1 ,P2 ,P3 ,P4 ,P5 ,P6 ,P7 ,P8 ,P9 ,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20,P21,P22,P23,P24,P25,P26,P27,P28,P29,P30,P31,P32,P33,P34,P35,P36,P37,P38,P39,P40,P41,P42,P43,P44,P45,P46,P47,P48,P49,P50> t_xref = default;
          // Holds the position the dictionary reports for the key just inserted.
          int dictionaryUniqueValue;


          // Scans words in ascending order and bits from low to high, so keys appear in increasing
          // numeric order and outputXref comes out sorted by key, exactly as on the sort path.
          for (int uvBitmapPosition = 0; uvBitmapPosition < uniqueValueBitmap.Length; uvBitmapPosition++) {
            // A zero word holds no keys and is skipped whole, saving 32 bit tests per empty word.
            if (uniqueValueBitmap[uvBitmapPosition] != 0) {
              bitmapValue = uniqueValueBitmap[uvBitmapPosition];
              // Key of bit 0 in this word; workingMulti is incremented per bit so it always equals
              // the key of the bit being tested. Example: word 2 starts at key 64, so its bit 6 is
              // key 70.
              long workingMulti = ((long) uvBitmapPosition) << 5;
              // Bit counter restarts at 0 for each non-zero word.
              bitmapRefinementNumber = 0;
              // Tests all 32 bits of a non-zero word, low to high.
              while (bitmapRefinementNumber < 32) {
                // The decoder works on a copy so that workingMulti stays intact for the dictionary
                // insert and the next bit.
                workLong0 = (workingMulti);
                // Only set bits are decoded and recorded; clear bits merely advance the two
                // counters.
                if ((bitmapValue & bitPositions[bitmapRefinementNumber]) != 0) {

                  // Decoding: key / radix1P is column 1's code and indexes xref1; subtracting code
                  // × radix1P leaves the part that encodes columns 2 to 50. The quotient fits in
                  // int because a code is below one plus valCount1.
                  t_xref.p1 = xref1[(int)(((workLong0) / radix1P))];workLong0 -= ((int)((workLong0) / radix1P)) * radix1P;
                  // Each following line repeats the step with the next smaller radix. Example with
                  // radix48P = 15, radix49P = 5 and all earlier quotients zero: key 23 gives code
                  // 1 for column 48 with remainder 8, then code 1 for column 49 and 3 for column
                  // 50.
                  t_xref.p2 = xref2[(int)(((workLong0) / radix2P))];workLong0 -= ((int)((workLong0) / radix2P)) * radix2P;
                  t_xref.p3 = xref3[(int)(((workLong0) / radix3P))];workLong0 -= ((int)((workLong0) / radix3P)) * radix3P;
                  t_xref.p4 = xref4[(int)(((workLong0) / radix4P))];workLong0 -= ((int)((workLong0) / radix4P)) * radix4P;
                  t_xref.p5 = xref5[(int)(((workLong0) / radix5P))];workLong0 -= ((int)((workLong0) / radix5P)) * radix5P;
                  t_xref.p6 = xref6[(int)(((workLong0) / radix6P))];workLong0 -= ((int)((workLong0) / radix6P)) * radix6P;
                  t_xref.p7 = xref7[(int)(((workLong0) / radix7P))];workLong0 -= ((int)((workLong0) / radix7P)) * radix7P;
                  t_xref.p8 = xref8[(int)(((workLong0) / radix8P))];workLong0 -= ((int)((workLong0) / radix8P)) * radix8P;
                  t_xref.p9 = xref9[(int)(((workLong0) / radix9P))];workLong0 -= ((int)((workLong0) / radix9P)) * radix9P;
                  t_xref.p10 = xref10[(int)(((workLong0) / radix10P))];workLong0 -= ((int)((workLong0) / radix10P)) * radix10P;
                  t_xref.p11 = xref11[(int)(((workLong0) / radix11P))];workLong0 -= ((int)((workLong0) / radix11P)) * radix11P;
                  t_xref.p12 = xref12[(int)(((workLong0) / radix12P))];workLong0 -= ((int)((workLong0) / radix12P)) * radix12P;
                  t_xref.p13 = xref13[(int)(((workLong0) / radix13P))];workLong0 -= ((int)((workLong0) / radix13P)) * radix13P;
                  t_xref.p14 = xref14[(int)(((workLong0) / radix14P))];workLong0 -= ((int)((workLong0) / radix14P)) * radix14P;
                  t_xref.p15 = xref15[(int)(((workLong0) / radix15P))];workLong0 -= ((int)((workLong0) / radix15P)) * radix15P;
                  t_xref.p16 = xref16[(int)(((workLong0) / radix16P))];workLong0 -= ((int)((workLong0) / radix16P)) * radix16P;
                  t_xref.p17 = xref17[(int)(((workLong0) / radix17P))];workLong0 -= ((int)((workLong0) / radix17P)) * radix17P;
                  t_xref.p18 = xref18[(int)(((workLong0) / radix18P))];workLong0 -= ((int)((workLong0) / radix18P)) * radix18P;
                  t_xref.p19 = xref19[(int)(((workLong0) / radix19P))];workLong0 -= ((int)((workLong0) / radix19P)) * radix19P;
                  t_xref.p20 = xref20[(int)(((workLong0) / radix20P))];workLong0 -= ((int)((workLong0) / radix20P)) * radix20P;
                  t_xref.p21 = xref21[(int)(((workLong0) / radix21P))];workLong0 -= ((int)((workLong0) / radix21P)) * radix21P;
                  t_xref.p22 = xref22[(int)(((workLong0) / radix22P))];workLong0 -= ((int)((workLong0) / radix22P)) * radix22P;
                  t_xref.p23 = xref23[(int)(((workLong0) / radix23P))];workLong0 -= ((int)((workLong0) / radix23P)) * radix23P;
                  t_xref.p24 = xref24[(int)(((workLong0) / radix24P))];workLong0 -= ((int)((workLong0) / radix24P)) * radix24P;
                  t_xref.p25 = xref25[(int)(((workLong0) / radix25P))];workLong0 -= ((int)((workLong0) / radix25P)) * radix25P;
                  t_xref.p26 = xref26[(int)(((workLong0) / radix26P))];workLong0 -= ((int)((workLong0) / radix26P)) * radix26P;
                  t_xref.p27 = xref27[(int)(((workLong0) / radix27P))];workLong0 -= ((int)((workLong0) / radix27P)) * radix27P;
                  t_xref.p28 = xref28[(int)(((workLong0) / radix28P))];workLong0 -= ((int)((workLong0) / radix28P)) * radix28P;
                  t_xref.p29 = xref29[(int)(((workLong0) / radix29P))];workLong0 -= ((int)((workLong0) / radix29P)) * radix29P;
                  t_xref.p30 = xref30[(int)(((workLong0) / radix30P))];workLong0 -= ((int)((workLong0) / radix30P)) * radix30P;
                  t_xref.p31 = xref31[(int)(((workLong0) / radix31P))];workLong0 -= ((int)((workLong0) / radix31P)) * radix31P;
                  t_xref.p32 = xref32[(int)(((workLong0) / radix32P))];workLong0 -= ((int)((workLong0) / radix32P)) * radix32P;
                  t_xref.p33 = xref33[(int)(((workLong0) / radix33P))];workLong0 -= ((int)((workLong0) / radix33P)) * radix33P;
                  t_xref.p34 = xref34[(int)(((workLong0) / radix34P))];workLong0 -= ((int)((workLong0) / radix34P)) * radix34P;
                  t_xref.p35 = xref35[(int)(((workLong0) / radix35P))];workLong0 -= ((int)((workLong0) / radix35P)) * radix35P;
                  t_xref.p36 = xref36[(int)(((workLong0) / radix36P))];workLong0 -= ((int)((workLong0) / radix36P)) * radix36P;
                  t_xref.p37 = xref37[(int)(((workLong0) / radix37P))];workLong0 -= ((int)((workLong0) / radix37P)) * radix37P;
                  t_xref.p38 = xref38[(int)(((workLong0) / radix38P))];workLong0 -= ((int)((workLong0) / radix38P)) * radix38P;
                  t_xref.p39 = xref39[(int)(((workLong0) / radix39P))];workLong0 -= ((int)((workLong0) / radix39P)) * radix39P;
                  t_xref.p40 = xref40[(int)(((workLong0) / radix40P))];workLong0 -= ((int)((workLong0) / radix40P)) * radix40P;
                  t_xref.p41 = xref41[(int)(((workLong0) / radix41P))];workLong0 -= ((int)((workLong0) / radix41P)) * radix41P;
                  t_xref.p42 = xref42[(int)(((workLong0) / radix42P))];workLong0 -= ((int)((workLong0) / radix42P)) * radix42P;
                  t_xref.p43 = xref43[(int)(((workLong0) / radix43P))];workLong0 -= ((int)((workLong0) / radix43P)) * radix43P;
                  t_xref.p44 = xref44[(int)(((workLong0) / radix44P))];workLong0 -= ((int)((workLong0) / radix44P)) * radix44P;
                  t_xref.p45 = xref45[(int)(((workLong0) / radix45P))];workLong0 -= ((int)((workLong0) / radix45P)) * radix45P;
                  t_xref.p46 = xref46[(int)(((workLong0) / radix46P))];workLong0 -= ((int)((workLong0) / radix46P)) * radix46P;
                  t_xref.p47 = xref47[(int)(((workLong0) / radix47P))];workLong0 -= ((int)((workLong0) / radix47P)) * radix47P;
                  t_xref.p48 = xref48[(int)(((workLong0) / radix48P))];workLong0 -= ((int)((workLong0) / radix48P)) * radix48P;
                  // After removing column 49's share, what remains is below radix49P and is column
                  // 50's code.
                  t_xref.p49 = xref49[(int)(((workLong0) / radix49P))];workLong0 -= ((int)((workLong0) / radix49P)) * radix49P;
                  // The final remainder indexes xref50 directly, with no division, because column
                  // 50's weight is one.
                  t_xref.p50 = xref50[(int)(workLong0)];
                  // Stored at the next free slot; because keys arrive in ascending order, slot
                  // order equals key order.
                  outputXref[uniqueWritePointer] = t_xref;

                  bool wasAdded;
                  // Inserts the packed key; the method returns an int that this code treats as the
                  // position assigned to the key.
                  dictionaryUniqueValue = lookupDict.GetOrAddValueRef(workingMulti, out wasAdded);
                  // Consistency check: the dictionary's position must equal the xref slot just
                  // written, or later row codes would point at the wrong struct. A mismatch throws
                  // rather than producing a wrong column.
                  if (uniqueWritePointer != dictionaryUniqueValue) {
                    throw new System.Exception("outputCount Different");
                  }
                  // Advances only on a set bit, so after the scan it equals the number of set
                  // bits.
                  uniqueWritePointer++;


                }
                // Both counters advance for every bit, set or not, keeping workingMulti equal to
                // the key of the bit under test.
                bitmapRefinementNumber++;
                workingMulti++;
              }
            }
          }

          // Closes the bitmap path's xref timing; the shared count check and lookup phase follow
          // after both sub-branches.
          t3.stop();
          t3.displayTimings();
        }





        else {
          // Sort sub-path, used when the key space is too large for the bitmap: every row's key is
          // written to an array, the array is sorted, and the distinct keys are read off in one
          // pass.
          Timer t1 = new Timer("Array Setup");
          t1.start();
          // One long per row, 8 bytes each. Example: 2,000,000 rows take 16,000,000 bytes.
          long[] workLong = new long[rowCount];
          // Rows are independent and each chunk writes only workLong entries within its own range,
          // so chunks need no synchronisation.
          Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k => {
              // Same chunk split as the bitmap pass; the last chunk ends exactly at rowCount.
              int i_start2 = (int) ((rowCount * k) / parallel_chunks);
              int i_end2 = (int) ((rowCount * (k + 1)) / parallel_chunks);
              if (k == parallel_chunks) {
                i_end2 = rowCount;
              }
              int q4_0;
              int q4_1;
              int q4_2;
              int q4_3;
              int q4_4;
              int q4_5;
              int q4_6;
              int q4_7;
              int q4_8;
              int q4_9;
              int q4_10;
              int q4_11;
              int q4_12;
              int q4_13;
              int q4_14;
              int q4_15;
              int q4_16;
              int q4_17;
              int q4_18;
              int q4_19;
              int q4_20;
              int q4_21;
              int q4_22;
              int q4_23;
              int q4_24;
              int q4_25;
              int q4_26;
              int q4_27;
              int q4_28;
              int q4_29;
              int q4_30;
              int q4_31;
              int q4_32;
              int q4_33;
              int q4_34;
              int q4_35;
              int q4_36;
              int q4_37;
              int q4_38;
              int q4_39;
              int q4_40;
              int q4_41;
              int q4_42;
              int q4_43;
              int q4_44;
              int q4_45;
              int q4_46;
              int q4_47;
              int q4_48;
              int q4_49;
              
              // Code reading here mirrors the bitmap pass, so a row yields the same codes and
              // therefore the same key on either path.
              for (int i = i_start2; i < i_end2; i++) {
                  // Column 1's width choice, repeated for each of the fifty columns with that
                  // column's own value count and flag.
                  if (valCount1 < 255) {
                      q4_0 = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
                  }
                  else if (valCount1 < 65535) {
                      q4_0 = isBitPacked1 ? compiledShortN1[i] : compiledShort1[i];
                  }
                  else {
                      q4_0 = isBitPacked1 ? compiledIntN1[i] : compiledInt1[i];
                  }
                  
                  if (valCount2 < 255) {
                      q4_1 = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
                  }
                  else if (valCount2 < 65535) {
                      q4_1 = isBitPacked2 ? compiledShortN2[i] : compiledShort2[i];
                  }
                  else {
                      q4_1 = isBitPacked2 ? compiledIntN2[i] : compiledInt2[i];
                  }
                  
                  if (valCount3 < 255) {
                      q4_2 = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
                  }
                  else if (valCount3 < 65535) {
                      q4_2 = isBitPacked3 ? compiledShortN3[i] : compiledShort3[i];
                  }
                  else {
                      q4_2 = isBitPacked3 ? compiledIntN3[i] : compiledInt3[i];
                  }
                  
                  if (valCount4 < 255) {
                      q4_3 = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i];
                  }
                  else if (valCount4 < 65535) {
                      q4_3 = isBitPacked4 ? compiledShortN4[i] : compiledShort4[i];
                  }
                  else {
                      q4_3 = isBitPacked4 ? compiledIntN4[i] : compiledInt4[i];
                  }
                  
                  if (valCount5 < 255) {
                      q4_4 = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i];
                  }
                  else if (valCount5 < 65535) {
                      q4_4 = isBitPacked5 ? compiledShortN5[i] : compiledShort5[i];
                  }
                  else {
                      q4_4 = isBitPacked5 ? compiledIntN5[i] : compiledInt5[i];
                  }
                  
                  if (valCount6 < 255) {
                      q4_5 = isBitPacked6 ? compiledBytesN6[i] : compiledBytes6[i];
                  }
                  else if (valCount6 < 65535) {
                      q4_5 = isBitPacked6 ? compiledShortN6[i] : compiledShort6[i];
                  }
                  else {
                      q4_5 = isBitPacked6 ? compiledIntN6[i] : compiledInt6[i];
                  }
                  
                  if (valCount7 < 255) {
                      q4_6 = isBitPacked7 ? compiledBytesN7[i] : compiledBytes7[i];
                  }
                  else if (valCount7 < 65535) {
                      q4_6 = isBitPacked7 ? compiledShortN7[i] : compiledShort7[i];
                  }
                  else {
                      q4_6 = isBitPacked7 ? compiledIntN7[i] : compiledInt7[i];
                  }
                  
                  if (valCount8 < 255) {
                      q4_7 = isBitPacked8 ? compiledBytesN8[i] : compiledBytes8[i];
                  }
                  else if (valCount8 < 65535) {
                      q4_7 = isBitPacked8 ? compiledShortN8[i] : compiledShort8[i];
                  }
                  else {
                      q4_7 = isBitPacked8 ? compiledIntN8[i] : compiledInt8[i];
                  }
                  
                  if (valCount9 < 255) {
                      q4_8 = isBitPacked9 ? compiledBytesN9[i] : compiledBytes9[i];
                  }
                  else if (valCount9 < 65535) {
                      q4_8 = isBitPacked9 ? compiledShortN9[i] : compiledShort9[i];
                  }
                  else {
                      q4_8 = isBitPacked9 ? compiledIntN9[i] : compiledInt9[i];
                  }
                  
                  if (valCount10 < 255) {
                      q4_9 = isBitPacked10 ? compiledBytesN10[i] : compiledBytes10[i];
                  }
                  else if (valCount10 < 65535) {
                      q4_9 = isBitPacked10 ? compiledShortN10[i] : compiledShort10[i];
                  }
                  else {
                      q4_9 = isBitPacked10 ? compiledIntN10[i] : compiledInt10[i];
                  }
                  
                  if (valCount11 < 255) {
                      q4_10 = isBitPacked11 ? compiledBytesN11[i] : compiledBytes11[i];
                  }
                  else if (valCount11 < 65535) {
                      q4_10 = isBitPacked11 ? compiledShortN11[i] : compiledShort11[i];
                  }
                  else {
                      q4_10 = isBitPacked11 ? compiledIntN11[i] : compiledInt11[i];
                  }
                  
                  if (valCount12 < 255) {
                      q4_11 = isBitPacked12 ? compiledBytesN12[i] : compiledBytes12[i];
                  }
                  else if (valCount12 < 65535) {
                      q4_11 = isBitPacked12 ? compiledShortN12[i] : compiledShort12[i];
                  }
                  else {
                      q4_11 = isBitPacked12 ? compiledIntN12[i] : compiledInt12[i];
                  }
                  
                  if (valCount13 < 255) {
                      q4_12 = isBitPacked13 ? compiledBytesN13[i] : compiledBytes13[i];
                  }
                  else if (valCount13 < 65535) {
                      q4_12 = isBitPacked13 ? compiledShortN13[i] : compiledShort13[i];
                  }
                  else {
                      q4_12 = isBitPacked13 ? compiledIntN13[i] : compiledInt13[i];
                  }
                  
                  if (valCount14 < 255) {
                      q4_13 = isBitPacked14 ? compiledBytesN14[i] : compiledBytes14[i];
                  }
                  else if (valCount14 < 65535) {
                      q4_13 = isBitPacked14 ? compiledShortN14[i] : compiledShort14[i];
                  }
                  else {
                      q4_13 = isBitPacked14 ? compiledIntN14[i] : compiledInt14[i];
                  }
                  
                  if (valCount15 < 255) {
                      q4_14 = isBitPacked15 ? compiledBytesN15[i] : compiledBytes15[i];
                  }
                  else if (valCount15 < 65535) {
                      q4_14 = isBitPacked15 ? compiledShortN15[i] : compiledShort15[i];
                  }
                  else {
                      q4_14 = isBitPacked15 ? compiledIntN15[i] : compiledInt15[i];
                  }
                  
                  if (valCount16 < 255) {
                      q4_15 = isBitPacked16 ? compiledBytesN16[i] : compiledBytes16[i];
                  }
                  else if (valCount16 < 65535) {
                      q4_15 = isBitPacked16 ? compiledShortN16[i] : compiledShort16[i];
                  }
                  else {
                      q4_15 = isBitPacked16 ? compiledIntN16[i] : compiledInt16[i];
                  }
                  
                  if (valCount17 < 255) {
                      q4_16 = isBitPacked17 ? compiledBytesN17[i] : compiledBytes17[i];
                  }
                  else if (valCount17 < 65535) {
                      q4_16 = isBitPacked17 ? compiledShortN17[i] : compiledShort17[i];
                  }
                  else {
                      q4_16 = isBitPacked17 ? compiledIntN17[i] : compiledInt17[i];
                  }
                  
                  if (valCount18 < 255) {
                      q4_17 = isBitPacked18 ? compiledBytesN18[i] : compiledBytes18[i];
                  }
                  else if (valCount18 < 65535) {
                      q4_17 = isBitPacked18 ? compiledShortN18[i] : compiledShort18[i];
                  }
                  else {
                      q4_17 = isBitPacked18 ? compiledIntN18[i] : compiledInt18[i];
                  }
                  
                  if (valCount19 < 255) {
                      q4_18 = isBitPacked19 ? compiledBytesN19[i] : compiledBytes19[i];
                  }
                  else if (valCount19 < 65535) {
                      q4_18 = isBitPacked19 ? compiledShortN19[i] : compiledShort19[i];
                  }
                  else {
                      q4_18 = isBitPacked19 ? compiledIntN19[i] : compiledInt19[i];
                  }
                  
                  if (valCount20 < 255) {
                      q4_19 = isBitPacked20 ? compiledBytesN20[i] : compiledBytes20[i];
                  }
                  else if (valCount20 < 65535) {
                      q4_19 = isBitPacked20 ? compiledShortN20[i] : compiledShort20[i];
                  }
                  else {
                      q4_19 = isBitPacked20 ? compiledIntN20[i] : compiledInt20[i];
                  }
                  
                  if (valCount21 < 255) {
                      q4_20 = isBitPacked21 ? compiledBytesN21[i] : compiledBytes21[i];
                  }
                  else if (valCount21 < 65535) {
                      q4_20 = isBitPacked21 ? compiledShortN21[i] : compiledShort21[i];
                  }
                  else {
                      q4_20 = isBitPacked21 ? compiledIntN21[i] : compiledInt21[i];
                  }
                  
                  if (valCount22 < 255) {
                      q4_21 = isBitPacked22 ? compiledBytesN22[i] : compiledBytes22[i];
                  }
                  else if (valCount22 < 65535) {
                      q4_21 = isBitPacked22 ? compiledShortN22[i] : compiledShort22[i];
                  }
                  else {
                      q4_21 = isBitPacked22 ? compiledIntN22[i] : compiledInt22[i];
                  }
                  
                  if (valCount23 < 255) {
                      q4_22 = isBitPacked23 ? compiledBytesN23[i] : compiledBytes23[i];
                  }
                  else if (valCount23 < 65535) {
                      q4_22 = isBitPacked23 ? compiledShortN23[i] : compiledShort23[i];
                  }
                  else {
                      q4_22 = isBitPacked23 ? compiledIntN23[i] : compiledInt23[i];
                  }
                  
                  if (valCount24 < 255) {
                      q4_23 = isBitPacked24 ? compiledBytesN24[i] : compiledBytes24[i];
                  }
                  else if (valCount24 < 65535) {
                      q4_23 = isBitPacked24 ? compiledShortN24[i] : compiledShort24[i];
                  }
                  else {
                      q4_23 = isBitPacked24 ? compiledIntN24[i] : compiledInt24[i];
                  }
                  
                  if (valCount25 < 255) {
                      q4_24 = isBitPacked25 ? compiledBytesN25[i] : compiledBytes25[i];
                  }
                  else if (valCount25 < 65535) {
                      q4_24 = isBitPacked25 ? compiledShortN25[i] : compiledShort25[i];
                  }
                  else {
                      q4_24 = isBitPacked25 ? compiledIntN25[i] : compiledInt25[i];
                  }
                  
                  if (valCount26 < 255) {
                      q4_25 = isBitPacked26 ? compiledBytesN26[i] : compiledBytes26[i];
                  }
                  else if (valCount26 < 65535) {
                      q4_25 = isBitPacked26 ? compiledShortN26[i] : compiledShort26[i];
                  }
                  else {
                      q4_25 = isBitPacked26 ? compiledIntN26[i] : compiledInt26[i];
                  }
                  
                  if (valCount27 < 255) {
                      q4_26 = isBitPacked27 ? compiledBytesN27[i] : compiledBytes27[i];
                  }
                  else if (valCount27 < 65535) {
                      q4_26 = isBitPacked27 ? compiledShortN27[i] : compiledShort27[i];
                  }
                  else {
                      q4_26 = isBitPacked27 ? compiledIntN27[i] : compiledInt27[i];
                  }
                  
                  if (valCount28 < 255) {
                      q4_27 = isBitPacked28 ? compiledBytesN28[i] : compiledBytes28[i];
                  }
                  else if (valCount28 < 65535) {
                      q4_27 = isBitPacked28 ? compiledShortN28[i] : compiledShort28[i];
                  }
                  else {
                      q4_27 = isBitPacked28 ? compiledIntN28[i] : compiledInt28[i];
                  }
                  
                  if (valCount29 < 255) {
                      q4_28 = isBitPacked29 ? compiledBytesN29[i] : compiledBytes29[i];
                  }
                  else if (valCount29 < 65535) {
                      q4_28 = isBitPacked29 ? compiledShortN29[i] : compiledShort29[i];
                  }
                  else {
                      q4_28 = isBitPacked29 ? compiledIntN29[i] : compiledInt29[i];
                  }
                  
                  if (valCount30 < 255) {
                      q4_29 = isBitPacked30 ? compiledBytesN30[i] : compiledBytes30[i];
                  }
                  else if (valCount30 < 65535) {
                      q4_29 = isBitPacked30 ? compiledShortN30[i] : compiledShort30[i];
                  }
                  else {
                      q4_29 = isBitPacked30 ? compiledIntN30[i] : compiledInt30[i];
                  }
                  
                  if (valCount31 < 255) {
                      q4_30 = isBitPacked31 ? compiledBytesN31[i] : compiledBytes31[i];
                  }
                  else if (valCount31 < 65535) {
                      q4_30 = isBitPacked31 ? compiledShortN31[i] : compiledShort31[i];
                  }
                  else {
                      q4_30 = isBitPacked31 ? compiledIntN31[i] : compiledInt31[i];
                  }
                  
                  if (valCount32 < 255) {
                      q4_31 = isBitPacked32 ? compiledBytesN32[i] : compiledBytes32[i];
                  }
                  else if (valCount32 < 65535) {
                      q4_31 = isBitPacked32 ? compiledShortN32[i] : compiledShort32[i];
                  }
                  else {
                      q4_31 = isBitPacked32 ? compiledIntN32[i] : compiledInt32[i];
                  }
                  
                  if (valCount33 < 255) {
                      q4_32 = isBitPacked33 ? compiledBytesN33[i] : compiledBytes33[i];
                  }
                  else if (valCount33 < 65535) {
                      q4_32 = isBitPacked33 ? compiledShortN33[i] : compiledShort33[i];
                  }
                  else {
                      q4_32 = isBitPacked33 ? compiledIntN33[i] : compiledInt33[i];
                  }
                  
                  if (valCount34 < 255) {
                      q4_33 = isBitPacked34 ? compiledBytesN34[i] : compiledBytes34[i];
                  }
                  else if (valCount34 < 65535) {
                      q4_33 = isBitPacked34 ? compiledShortN34[i] : compiledShort34[i];
                  }
                  else {
                      q4_33 = isBitPacked34 ? compiledIntN34[i] : compiledInt34[i];
                  }
                  
                  if (valCount35 < 255) {
                      q4_34 = isBitPacked35 ? compiledBytesN35[i] : compiledBytes35[i];
                  }
                  else if (valCount35 < 65535) {
                      q4_34 = isBitPacked35 ? compiledShortN35[i] : compiledShort35[i];
                  }
                  else {
                      q4_34 = isBitPacked35 ? compiledIntN35[i] : compiledInt35[i];
                  }
                  
                  if (valCount36 < 255) {
                      q4_35 = isBitPacked36 ? compiledBytesN36[i] : compiledBytes36[i];
                  }
                  else if (valCount36 < 65535) {
                      q4_35 = isBitPacked36 ? compiledShortN36[i] : compiledShort36[i];
                  }
                  else {
                      q4_35 = isBitPacked36 ? compiledIntN36[i] : compiledInt36[i];
                  }
                  
                  if (valCount37 < 255) {
                      q4_36 = isBitPacked37 ? compiledBytesN37[i] : compiledBytes37[i];
                  }
                  else if (valCount37 < 65535) {
                      q4_36 = isBitPacked37 ? compiledShortN37[i] : compiledShort37[i];
                  }
                  else {
                      q4_36 = isBitPacked37 ? compiledIntN37[i] : compiledInt37[i];
                  }
                  
                  if (valCount38 < 255) {
                      q4_37 = isBitPacked38 ? compiledBytesN38[i] : compiledBytes38[i];
                  }
                  else if (valCount38 < 65535) {
                      q4_37 = isBitPacked38 ? compiledShortN38[i] : compiledShort38[i];
                  }
                  else {
                      q4_37 = isBitPacked38 ? compiledIntN38[i] : compiledInt38[i];
                  }
                  
                  if (valCount39 < 255) {
                      q4_38 = isBitPacked39 ? compiledBytesN39[i] : compiledBytes39[i];
                  }
                  else if (valCount39 < 65535) {
                      q4_38 = isBitPacked39 ? compiledShortN39[i] : compiledShort39[i];
                  }
                  else {
                      q4_38 = isBitPacked39 ? compiledIntN39[i] : compiledInt39[i];
                  }
                  
                  if (valCount40 < 255) {
                      q4_39 = isBitPacked40 ? compiledBytesN40[i] : compiledBytes40[i];
                  }
                  else if (valCount40 < 65535) {
                      q4_39 = isBitPacked40 ? compiledShortN40[i] : compiledShort40[i];
                  }
                  else {
                      q4_39 = isBitPacked40 ? compiledIntN40[i] : compiledInt40[i];
                  }
                  
                  if (valCount41 < 255) {
                      q4_40 = isBitPacked41 ? compiledBytesN41[i] : compiledBytes41[i];
                  }
                  else if (valCount41 < 65535) {
                      q4_40 = isBitPacked41 ? compiledShortN41[i] : compiledShort41[i];
                  }
                  else {
                      q4_40 = isBitPacked41 ? compiledIntN41[i] : compiledInt41[i];
                  }
                  
                  if (valCount42 < 255) {
                      q4_41 = isBitPacked42 ? compiledBytesN42[i] : compiledBytes42[i];
                  }
                  else if (valCount42 < 65535) {
                      q4_41 = isBitPacked42 ? compiledShortN42[i] : compiledShort42[i];
                  }
                  else {
                      q4_41 = isBitPacked42 ? compiledIntN42[i] : compiledInt42[i];
                  }
                  
                  if (valCount43 < 255) {
                      q4_42 = isBitPacked43 ? compiledBytesN43[i] : compiledBytes43[i];
                  }
                  else if (valCount43 < 65535) {
                      q4_42 = isBitPacked43 ? compiledShortN43[i] : compiledShort43[i];
                  }
                  else {
                      q4_42 = isBitPacked43 ? compiledIntN43[i] : compiledInt43[i];
                  }
                  
                  if (valCount44 < 255) {
                      q4_43 = isBitPacked44 ? compiledBytesN44[i] : compiledBytes44[i];
                  }
                  else if (valCount44 < 65535) {
                      q4_43 = isBitPacked44 ? compiledShortN44[i] : compiledShort44[i];
                  }
                  else {
                      q4_43 = isBitPacked44 ? compiledIntN44[i] : compiledInt44[i];
                  }
                  
                  if (valCount45 < 255) {
                      q4_44 = isBitPacked45 ? compiledBytesN45[i] : compiledBytes45[i];
                  }
                  else if (valCount45 < 65535) {
                      q4_44 = isBitPacked45 ? compiledShortN45[i] : compiledShort45[i];
                  }
                  else {
                      q4_44 = isBitPacked45 ? compiledIntN45[i] : compiledInt45[i];
                  }
                  
                  if (valCount46 < 255) {
                      q4_45 = isBitPacked46 ? compiledBytesN46[i] : compiledBytes46[i];
                  }
                  else if (valCount46 < 65535) {
                      q4_45 = isBitPacked46 ? compiledShortN46[i] : compiledShort46[i];
                  }
                  else {
                      q4_45 = isBitPacked46 ? compiledIntN46[i] : compiledInt46[i];
                  }
                  
                  if (valCount47 < 255) {
                      q4_46 = isBitPacked47 ? compiledBytesN47[i] : compiledBytes47[i];
                  }
                  else if (valCount47 < 65535) {
                      q4_46 = isBitPacked47 ? compiledShortN47[i] : compiledShort47[i];
                  }
                  else {
                      q4_46 = isBitPacked47 ? compiledIntN47[i] : compiledInt47[i];
                  }
                  
                  if (valCount48 < 255) {
                      q4_47 = isBitPacked48 ? compiledBytesN48[i] : compiledBytes48[i];
                  }
                  else if (valCount48 < 65535) {
                      q4_47 = isBitPacked48 ? compiledShortN48[i] : compiledShort48[i];
                  }
                  else {
                      q4_47 = isBitPacked48 ? compiledIntN48[i] : compiledInt48[i];
                  }
                  
                  if (valCount49 < 255) {
                      q4_48 = isBitPacked49 ? compiledBytesN49[i] : compiledBytes49[i];
                  }
                  else if (valCount49 < 65535) {
                      q4_48 = isBitPacked49 ? compiledShortN49[i] : compiledShort49[i];
                  }
                  else {
                      q4_48 = isBitPacked49 ? compiledIntN49[i] : compiledInt49[i];
                  }
                  
                  if (valCount50 < 255) {
                      q4_49 = isBitPacked50 ? compiledBytesN50[i] : compiledBytes50[i];
                  }
                  else if (valCount50 < 65535) {
                      q4_49 = isBitPacked50 ? compiledShortN50[i] : compiledShort50[i];
                  }
                  else {
                      q4_49 = isBitPacked50 ? compiledIntN50[i] : compiledInt50[i];
                  }


                  // Rows holding any reserved code get groupCardinality as their key. Every real
                  // key is below groupCardinality, so after sorting these rows form one block at
                  // the very end, which the counting pass below removes from the count.
                  if (q4_0 == valCount1                   || q4_1 == valCount2                   || q4_2 == valCount3                   || q4_3 == valCount4                   || q4_4 == valCount5                   || q4_5 == valCount6                   || q4_6 == valCount7                   || q4_7 == valCount8                   || q4_8 == valCount9                   || q4_9 == valCount10                   || q4_10 == valCount11                   || q4_11 == valCount12                   || q4_12 == valCount13                   || q4_13 == valCount14                   || q4_14 == valCount15                   || q4_15 == valCount16                   || q4_16 == valCount17                   || q4_17 == valCount18                   || q4_18 == valCount19                   || q4_19 == valCount20                   || q4_20 == valCount21                   || q4_21 == valCount22                   || q4_22 == valCount23                   || q4_23 == valCount24                   || q4_24 == valCount25                   || q4_25 == valCount26                   || q4_26 == valCount27                   || q4_27 == valCount28                   || q4_28 == valCount29                   || q4_29 == valCount30                   || q4_30 == valCount31                   || q4_31 == valCount32                   || q4_32 == valCount33                   || q4_33 == valCount34                   || q4_34 == valCount35                   || q4_35 == valCount36                   || q4_36 == valCount37                   || q4_37 == valCount38                   || q4_38 == valCount39                   || q4_39 == valCount40                   || q4_40 == valCount41                   || q4_41 == valCount42                   || q4_42 == valCount43                   || q4_43 == valCount44                   || q4_44 == valCount45                   || q4_45 == valCount46                   || q4_46 == valCount47                   || q4_47 == valCount48                   || q4_48 == valCount49                   || q4_49 == valCount50 ) {
                    workLong[i] = groupCardinality;
                  }
                  else {
                    // Same packing formula as the bitmap and lookup passes, so the keys match
                    // those the lookup phase recomputes.
                    workLong[i] = (radix1P*q4_0) + (radix2P*q4_1) + (radix3P*q4_2) + (radix4P*q4_3) + (radix5P*q4_4) + (radix6P*q4_5) + (radix7P*q4_6) + (radix8P*q4_7) + (radix9P*q4_8) + (radix10P*q4_9) + (radix11P*q4_10) + (radix12P*q4_11) + (radix13P*q4_12) + (radix14P*q4_13) + (radix15P*q4_14) + (radix16P*q4_15) + (radix17P*q4_16) + (radix18P*q4_17) + (radix19P*q4_18) + (radix20P*q4_19) + (radix21P*q4_20) + (radix22P*q4_21) + (radix23P*q4_22) + (radix24P*q4_23) + (radix25P*q4_24) + (radix26P*q4_25) + (radix27P*q4_26) + (radix28P*q4_27) + (radix29P*q4_28) + (radix30P*q4_29) + (radix31P*q4_30) + (radix32P*q4_31) + (radix33P*q4_32) + (radix34P*q4_33) + (radix35P*q4_34) + (radix36P*q4_35) + (radix37P*q4_36) + (radix38P*q4_37) + (radix39P*q4_38) + (radix40P*q4_39) + (radix41P*q4_40) + (radix42P*q4_41) + (radix43P*q4_42) + (radix44P*q4_43) + (radix45P*q4_44) + (radix46P*q4_45) + (radix47P*q4_46) + (radix48P*q4_47) + (radix49P*q4_48) + q4_49;
                  }

                }
          }


    );
          // Parallel.For has finished, so workLong is fully written before it is sorted.
          t1.stop();
          t1.displayTimings();
          Timer t3 = new Timer("Sort");
          t3.start();
         // Sorts the keys ascending in place with the parallel quicksort. Afterwards equal keys
         // are adjacent, but the link to row order is lost, which is why the lookup phase
         // recomputes each row's key from its codes instead of reusing this array.
         irdb.sort.PQuickSort.QuicksortParallel(workLong);
          
          t3.stop();
          t3.displayTimings();

          // Counting distinct keys: each run of equal values collapses to one list entry. On this
          // path rowCount exceeds 500000, so workLong[0] exists.
          long firstElement = workLong[0];
          // Holds each next key during the scan.
          long nextElement = 0;
          // Collects each distinct key once, in ascending order; a key's index in this list
          // becomes its output code.
          List<long> longList = new List<long>();

          // The smallest key is real unless every row holds a reserved code, because the sentinel
          // is the largest key; only a real first key is counted, otherwise uniqueValues stays 0.
          if (firstElement != groupCardinality) {
            uniqueValues = 1;
            longList.Add(firstElement);
          }

          // Each change between neighbours starts a new run and adds its key. Example: sorted keys
          // 4, 4, 9, G, G (G being groupCardinality) give a count of 3 and the list 4, 9, G.
          for (int i = 1; i < rowCount; i++) {
            nextElement = workLong[i];
            // Keys are compared only with their predecessor, which finds all duplicates because
            // the array is sorted.
            if (firstElement != nextElement) {
              uniqueValues++;
              longList.Add(nextElement);
            }
            // firstElement trails one step behind, so after the loop it holds the largest key.
            firstElement = nextElement;

          }

          // If the largest key is the sentinel it was counted as a run, so the count drops by one;
          // longList keeps G as its last entry but only the first uniqueValues entries are read.
          // In the example the count becomes 2. When every row holds a reserved code the count is
          // already 0 and is left alone.
          if (firstElement == groupCardinality && uniqueValues > 0) {
            uniqueValues--;
          }

          // Times decoding and dictionary building, which run together below.
          Timer tRun = new Timer("xref");
          tRun.start();



          // Dictionary sized for the real distinct keys.
          lookupDict = new irdb.DictionarySlim.DictionaryInt<long>(uniqueValues);
          // Sized uniqueValues + 1 as in the bitmap branch; the trailing slot stays default for
          // rows holding a reserved code.
          outputXref = new Join_50<P1 ,P2 ,P3 ,P4 ,P5 ,P6 ,P7 ,P8 ,P9 ,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20,P21,P22,P23,P24,P25,P26,P27,P28,P29,P30,P31,P32,P33,P34,P35,P36,P37,P38,P39,P40,P41,P42,P43,P44,P45,P46,P47,P48,P49,P50>[uniqueValues + 1];


          // Two independent jobs run together: filling outputXref in parallel chunks, and
          // inserting keys into lookupDict on one thread. Both only read longList and they write
          // to different targets. Slot i and the i-th inserted key both come from longList[i], so
          // xref positions and dictionary positions line up without coordination.
          Parallel.Invoke(new Action(() =>
          {
          // Splits the distinct keys, not the rows, into 32 chunks; each chunk writes only its own
          // outputXref slots.
          Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k => {
              // uniqueValues is an int and k a long, so the product is computed in long and cannot
              // overflow.
              int i_start2 = (int) ((uniqueValues * k) / parallel_chunks);
              int i_end2 = (int) ((uniqueValues * (k + 1)) / parallel_chunks);
              // Each chunk has its own scratch struct; one shared across chunks would be
              // overwritten concurrently.
              Join_50<P1 ,P2 ,P3 ,P4 ,P5 ,P6 ,P7 ,P8 ,P9 ,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20,P21,P22,P23,P24,P25,P26,P27,P28,P29,P30,P31,P32,P33,P34,P35,P36,P37,P38,P39,P40,P41,P42,P43,P44,P45,P46,P47,P48,P49,P50> t_xref1 = default;
              if (k == parallel_chunks) {
                i_end2 = uniqueValues;
              }
              {

                // urefsA carries the remainder from one column to the next; urefAN is the code
                // recovered for a column and urefrAN the remainder left after removing it.
                long urefsA;
                int urefA;long urefrA;
                int urefA1;long urefrA1;
                int urefA2;long urefrA2;
                int urefA3;long urefrA3;
                int urefA4;long urefrA4;
                int urefA5;long urefrA5;
                int urefA6;long urefrA6;
                int urefA7;long urefrA7;
                int urefA8;long urefrA8;
                int urefA9;long urefrA9;
                int urefA10;long urefrA10;
                int urefA11;long urefrA11;
                int urefA12;long urefrA12;
                int urefA13;long urefrA13;
                int urefA14;long urefrA14;
                int urefA15;long urefrA15;
                int urefA16;long urefrA16;
                int urefA17;long urefrA17;
                int urefA18;long urefrA18;
                int urefA19;long urefrA19;
                int urefA20;long urefrA20;
                int urefA21;long urefrA21;
                int urefA22;long urefrA22;
                int urefA23;long urefrA23;
                int urefA24;long urefrA24;
                int urefA25;long urefrA25;
                int urefA26;long urefrA26;
                int urefA27;long urefrA27;
                int urefA28;long urefrA28;
                int urefA29;long urefrA29;
                int urefA30;long urefrA30;
                int urefA31;long urefrA31;
                int urefA32;long urefrA32;
                int urefA33;long urefrA33;
                int urefA34;long urefrA34;
                int urefA35;long urefrA35;
                int urefA36;long urefrA36;
                int urefA37;long urefrA37;
                int urefA38;long urefrA38;
                int urefA39;long urefrA39;
                int urefA40;long urefrA40;
                int urefA41;long urefrA41;
                int urefA42;long urefrA42;
                int urefA43;long urefrA43;
                int urefA44;long urefrA44;
                int urefA45;long urefrA45;
                int urefA46;long urefrA46;
                int urefA47;long urefrA47;
                int urefA48;long urefrA48;
                int urefA49;

              // Decodes each distinct key into its struct by successive division, most significant
              // column first, using the same arithmetic as the bitmap branch.
              for (int currentXref=i_start2; currentXref < i_end2; currentXref++) {
                // Several chunks read longList at the same time; nothing modifies the list during
                // this phase.
                long currValue =longList[currentXref];
                // Column 1's code is the key divided by radix1P, truncated.
                urefA = (int) (currValue/radix1P);
                // Remainder after removing column 1's share; it encodes columns 2 to 50 and is
                // below radix1P.
                urefrA = currValue - (urefA * radix1P);
                t_xref1.p1 = xref1[urefA];
                urefsA = urefrA;
                // The next column's code is the carried remainder divided by its radix; for
                // example remainder 8 with radix 5 gives code 1 and a new remainder of 3.
                urefA1 = (int) (urefsA/radix2P);
                urefrA1 = urefsA - (urefA1 * radix2P);
                t_xref1.p2 = xref2[urefA1];
                urefsA = urefrA1;
                urefA2 = (int) (urefsA/radix3P);
                urefrA2 = urefsA - (urefA2 * radix3P);
                t_xref1.p3 = xref3[urefA2];
                urefsA = urefrA2;
                urefA3 = (int) (urefsA/radix4P);
                urefrA3 = urefsA - (urefA3 * radix4P);
                t_xref1.p4 = xref4[urefA3];
                urefsA = urefrA3;
                urefA4 = (int) (urefsA/radix5P);
                urefrA4 = urefsA - (urefA4 * radix5P);
                t_xref1.p5 = xref5[urefA4];
                urefsA = urefrA4;
                urefA5 = (int) (urefsA/radix6P);
                urefrA5 = urefsA - (urefA5 * radix6P);
                t_xref1.p6 = xref6[urefA5];
                urefsA = urefrA5;
                urefA6 = (int) (urefsA/radix7P);
                urefrA6 = urefsA - (urefA6 * radix7P);
                t_xref1.p7 = xref7[urefA6];
                urefsA = urefrA6;
                urefA7 = (int) (urefsA/radix8P);
                urefrA7 = urefsA - (urefA7 * radix8P);
                t_xref1.p8 = xref8[urefA7];
                urefsA = urefrA7;
                urefA8 = (int) (urefsA/radix9P);
                urefrA8 = urefsA - (urefA8 * radix9P);
                t_xref1.p9 = xref9[urefA8];
                urefsA = urefrA8;
                urefA9 = (int) (urefsA/radix10P);
                urefrA9 = urefsA - (urefA9 * radix10P);
                t_xref1.p10 = xref10[urefA9];
                urefsA = urefrA9;
                urefA10 = (int) (urefsA/radix11P);
                urefrA10 = urefsA - (urefA10 * radix11P);
                t_xref1.p11 = xref11[urefA10];
                urefsA = urefrA10;
                urefA11 = (int) (urefsA/radix12P);
                urefrA11 = urefsA - (urefA11 * radix12P);
                t_xref1.p12 = xref12[urefA11];
                urefsA = urefrA11;
                urefA12 = (int) (urefsA/radix13P);
                urefrA12 = urefsA - (urefA12 * radix13P);
                t_xref1.p13 = xref13[urefA12];
                urefsA = urefrA12;
                urefA13 = (int) (urefsA/radix14P);
                urefrA13 = urefsA - (urefA13 * radix14P);
                t_xref1.p14 = xref14[urefA13];
                urefsA = urefrA13;
                urefA14 = (int) (urefsA/radix15P);
                urefrA14 = urefsA - (urefA14 * radix15P);
                t_xref1.p15 = xref15[urefA14];
                urefsA = urefrA14;
                urefA15 = (int) (urefsA/radix16P);
                urefrA15 = urefsA - (urefA15 * radix16P);
                t_xref1.p16 = xref16[urefA15];
                urefsA = urefrA15;
                urefA16 = (int) (urefsA/radix17P);
                urefrA16 = urefsA - (urefA16 * radix17P);
                t_xref1.p17 = xref17[urefA16];
                urefsA = urefrA16;
                urefA17 = (int) (urefsA/radix18P);
                urefrA17 = urefsA - (urefA17 * radix18P);
                t_xref1.p18 = xref18[urefA17];
                urefsA = urefrA17;
                urefA18 = (int) (urefsA/radix19P);
                urefrA18 = urefsA - (urefA18 * radix19P);
                t_xref1.p19 = xref19[urefA18];
                urefsA = urefrA18;
                urefA19 = (int) (urefsA/radix20P);
                urefrA19 = urefsA - (urefA19 * radix20P);
                t_xref1.p20 = xref20[urefA19];
                urefsA = urefrA19;
                urefA20 = (int) (urefsA/radix21P);
                urefrA20 = urefsA - (urefA20 * radix21P);
                t_xref1.p21 = xref21[urefA20];
                urefsA = urefrA20;
                urefA21 = (int) (urefsA/radix22P);
                urefrA21 = urefsA - (urefA21 * radix22P);
                t_xref1.p22 = xref22[urefA21];
                urefsA = urefrA21;
                urefA22 = (int) (urefsA/radix23P);
                urefrA22 = urefsA - (urefA22 * radix23P);
                t_xref1.p23 = xref23[urefA22];
                urefsA = urefrA22;
                urefA23 = (int) (urefsA/radix24P);
                urefrA23 = urefsA - (urefA23 * radix24P);
                t_xref1.p24 = xref24[urefA23];
                urefsA = urefrA23;
                urefA24 = (int) (urefsA/radix25P);
                urefrA24 = urefsA - (urefA24 * radix25P);
                t_xref1.p25 = xref25[urefA24];
                urefsA = urefrA24;
                urefA25 = (int) (urefsA/radix26P);
                urefrA25 = urefsA - (urefA25 * radix26P);
                t_xref1.p26 = xref26[urefA25];
                urefsA = urefrA25;
                urefA26 = (int) (urefsA/radix27P);
                urefrA26 = urefsA - (urefA26 * radix27P);
                t_xref1.p27 = xref27[urefA26];
                urefsA = urefrA26;
                urefA27 = (int) (urefsA/radix28P);
                urefrA27 = urefsA - (urefA27 * radix28P);
                t_xref1.p28 = xref28[urefA27];
                urefsA = urefrA27;
                urefA28 = (int) (urefsA/radix29P);
                urefrA28 = urefsA - (urefA28 * radix29P);
                t_xref1.p29 = xref29[urefA28];
                urefsA = urefrA28;
                urefA29 = (int) (urefsA/radix30P);
                urefrA29 = urefsA - (urefA29 * radix30P);
                t_xref1.p30 = xref30[urefA29];
                urefsA = urefrA29;
                urefA30 = (int) (urefsA/radix31P);
                urefrA30 = urefsA - (urefA30 * radix31P);
                t_xref1.p31 = xref31[urefA30];
                urefsA = urefrA30;
                urefA31 = (int) (urefsA/radix32P);
                urefrA31 = urefsA - (urefA31 * radix32P);
                t_xref1.p32 = xref32[urefA31];
                urefsA = urefrA31;
                urefA32 = (int) (urefsA/radix33P);
                urefrA32 = urefsA - (urefA32 * radix33P);
                t_xref1.p33 = xref33[urefA32];
                urefsA = urefrA32;
                urefA33 = (int) (urefsA/radix34P);
                urefrA33 = urefsA - (urefA33 * radix34P);
                t_xref1.p34 = xref34[urefA33];
                urefsA = urefrA33;
                urefA34 = (int) (urefsA/radix35P);
                urefrA34 = urefsA - (urefA34 * radix35P);
                t_xref1.p35 = xref35[urefA34];
                urefsA = urefrA34;
                urefA35 = (int) (urefsA/radix36P);
                urefrA35 = urefsA - (urefA35 * radix36P);
                t_xref1.p36 = xref36[urefA35];
                urefsA = urefrA35;
                urefA36 = (int) (urefsA/radix37P);
                urefrA36 = urefsA - (urefA36 * radix37P);
                t_xref1.p37 = xref37[urefA36];
                urefsA = urefrA36;
                urefA37 = (int) (urefsA/radix38P);
                urefrA37 = urefsA - (urefA37 * radix38P);
                t_xref1.p38 = xref38[urefA37];
                urefsA = urefrA37;
                urefA38 = (int) (urefsA/radix39P);
                urefrA38 = urefsA - (urefA38 * radix39P);
                t_xref1.p39 = xref39[urefA38];
                urefsA = urefrA38;
                urefA39 = (int) (urefsA/radix40P);
                urefrA39 = urefsA - (urefA39 * radix40P);
                t_xref1.p40 = xref40[urefA39];
                urefsA = urefrA39;
                urefA40 = (int) (urefsA/radix41P);
                urefrA40 = urefsA - (urefA40 * radix41P);
                t_xref1.p41 = xref41[urefA40];
                urefsA = urefrA40;
                urefA41 = (int) (urefsA/radix42P);
                urefrA41 = urefsA - (urefA41 * radix42P);
                t_xref1.p42 = xref42[urefA41];
                urefsA = urefrA41;
                urefA42 = (int) (urefsA/radix43P);
                urefrA42 = urefsA - (urefA42 * radix43P);
                t_xref1.p43 = xref43[urefA42];
                urefsA = urefrA42;
                urefA43 = (int) (urefsA/radix44P);
                urefrA43 = urefsA - (urefA43 * radix44P);
                t_xref1.p44 = xref44[urefA43];
                urefsA = urefrA43;
                urefA44 = (int) (urefsA/radix45P);
                urefrA44 = urefsA - (urefA44 * radix45P);
                t_xref1.p45 = xref45[urefA44];
                urefsA = urefrA44;
                urefA45 = (int) (urefsA/radix46P);
                urefrA45 = urefsA - (urefA45 * radix46P);
                t_xref1.p46 = xref46[urefA45];
                urefsA = urefrA45;
                urefA46 = (int) (urefsA/radix47P);
                urefrA46 = urefsA - (urefA46 * radix47P);
                t_xref1.p47 = xref47[urefA46];
                urefsA = urefrA46;
                urefA47 = (int) (urefsA/radix48P);
                urefrA47 = urefsA - (urefA47 * radix48P);
                t_xref1.p48 = xref48[urefA47];
                urefsA = urefrA47;
                urefA48 = (int) (urefsA/radix49P);
                urefrA48 = urefsA - (urefA48 * radix49P);
                t_xref1.p49 = xref49[urefA48];
                urefsA = urefrA48;
                // After column 49's division the remainder is below radix49P, so it is already a
                // valid column 50 code.
                urefA49 = (int) (urefsA);
                t_xref1.p50 = xref50[urefA49];
                // Slot currentXref matches list index currentXref and therefore the dictionary
                // position of the same key.
                outputXref[currentXref] = t_xref1;
              }
            } 
         
          }


    );
        }), 
        new Action(() =>
        {
        // Sequential insertion in ascending key order. Only the first uniqueValues entries are
        // added, so a trailing sentinel in longList never becomes a key.
        for (int i = 0; i < uniqueValues; i++) {
          bool added;
          // The returned value is discarded; this branch relies on the i-th inserted key receiving
          // position i, matching outputXref slot i, the relation the bitmap branch checks
          // explicitly.
          lookupDict.GetOrAddValueRef(longList[i], out added);
        }
        }));

          // Parallel.Invoke has returned, so both the dictionary and outputXref are complete.
          tRun.stop();
          tRun.displayTimings();
        }


        // Shared check for both sub-paths: the dictionary must hold exactly uniqueValues keys. A
        // difference means the bitmap count, the run count or the insertions disagree, and the
        // method throws instead of building an inconsistent column.
        if (lookupDict.Count != uniqueValues) {
          throw new Exception("Combined Column, uniqueness miscount exception");
        }

        // The lookup phase and the column setup that follows are timed together.
        Timer t4 = new Timer("Lookup");
        t4.start();
        // Output codes for all rows plus one extra entry at index rowCount.
        outputInt = new int[rowCount + 1];
        // Lookup phase: recomputes each row's key from its codes and maps it to an output code.
        // Each chunk writes only its own rows of outputInt, and the dictionary is only read here.
        Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k => {
            
            // Row range for this chunk, split as in the earlier passes.
            int i_start2 = (int) ((rowCount * k) / parallel_chunks);
            int i_end2 = (int) ((rowCount * (k + 1)) / parallel_chunks);
           
            if (k == parallel_chunks) {
              i_end2 = rowCount;
            }
    // Code holders private to this chunk, laid out as in the earlier passes.
    int q4_0;
    int q4_1;
    int q4_2;
    int q4_3;
    int q4_4;
    int q4_5;
    int q4_6;
    int q4_7;
    int q4_8;
    int q4_9;
    int q4_10;
    int q4_11;
    int q4_12;
    int q4_13;
    int q4_14;
    int q4_15;
    int q4_16;
    int q4_17;
    int q4_18;
    int q4_19;
    int q4_20;
    int q4_21;
    int q4_22;
    int q4_23;
    int q4_24;
    int q4_25;
    int q4_26;
    int q4_27;
    int q4_28;
    int q4_29;
    int q4_30;
    int q4_31;
    int q4_32;
    int q4_33;
    int q4_34;
    int q4_35;
    int q4_36;
    int q4_37;
    int q4_38;
    int q4_39;
    int q4_40;
    int q4_41;
    int q4_42;
    int q4_43;
    int q4_44;
    int q4_45;
    int q4_46;
    int q4_47;
    int q4_48;
    int q4_49;
    
    // Per-chunk key buffer, declared inside the lambda so chunks do not share it.
    long workLong0 = 0;
            // Row reads here must match the earlier passes exactly, or the recomputed key would
            // not be found in the dictionary.
            for (int i = i_start2; i < i_end2; i++) {
                if (valCount1 < 255) {
                    q4_0 = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
                }
                else if (valCount1 < 65535) {
                    q4_0 = isBitPacked1 ? compiledShortN1[i] : compiledShort1[i];
                }
                else {
                    q4_0 = isBitPacked1 ? compiledIntN1[i] : compiledInt1[i];
                }
                
                if (valCount2 < 255) {
                    q4_1 = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
                }
                else if (valCount2 < 65535) {
                    q4_1 = isBitPacked2 ? compiledShortN2[i] : compiledShort2[i];
                }
                else {
                    q4_1 = isBitPacked2 ? compiledIntN2[i] : compiledInt2[i];
                }
                
                if (valCount3 < 255) {
                    q4_2 = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
                }
                else if (valCount3 < 65535) {
                    q4_2 = isBitPacked3 ? compiledShortN3[i] : compiledShort3[i];
                }
                else {
                    q4_2 = isBitPacked3 ? compiledIntN3[i] : compiledInt3[i];
                }
                
                if (valCount4 < 255) {
                    q4_3 = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i];
                }
                else if (valCount4 < 65535) {
                    q4_3 = isBitPacked4 ? compiledShortN4[i] : compiledShort4[i];
                }
                else {
                    q4_3 = isBitPacked4 ? compiledIntN4[i] : compiledInt4[i];
                }
                
                if (valCount5 < 255) {
                    q4_4 = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i];
                }
                else if (valCount5 < 65535) {
                    q4_4 = isBitPacked5 ? compiledShortN5[i] : compiledShort5[i];
                }
                else {
                    q4_4 = isBitPacked5 ? compiledIntN5[i] : compiledInt5[i];
                }
                
                if (valCount6 < 255) {
                    q4_5 = isBitPacked6 ? compiledBytesN6[i] : compiledBytes6[i];
                }
                else if (valCount6 < 65535) {
                    q4_5 = isBitPacked6 ? compiledShortN6[i] : compiledShort6[i];
                }
                else {
                    q4_5 = isBitPacked6 ? compiledIntN6[i] : compiledInt6[i];
                }
                
                if (valCount7 < 255) {
                    q4_6 = isBitPacked7 ? compiledBytesN7[i] : compiledBytes7[i];
                }
                else if (valCount7 < 65535) {
                    q4_6 = isBitPacked7 ? compiledShortN7[i] : compiledShort7[i];
                }
                else {
                    q4_6 = isBitPacked7 ? compiledIntN7[i] : compiledInt7[i];
                }
                
                if (valCount8 < 255) {
                    q4_7 = isBitPacked8 ? compiledBytesN8[i] : compiledBytes8[i];
                }
                else if (valCount8 < 65535) {
                    q4_7 = isBitPacked8 ? compiledShortN8[i] : compiledShort8[i];
                }
                else {
                    q4_7 = isBitPacked8 ? compiledIntN8[i] : compiledInt8[i];
                }
                
                if (valCount9 < 255) {
                    q4_8 = isBitPacked9 ? compiledBytesN9[i] : compiledBytes9[i];
                }
                else if (valCount9 < 65535) {
                    q4_8 = isBitPacked9 ? compiledShortN9[i] : compiledShort9[i];
                }
                else {
                    q4_8 = isBitPacked9 ? compiledIntN9[i] : compiledInt9[i];
                }
                
                if (valCount10 < 255) {
                    q4_9 = isBitPacked10 ? compiledBytesN10[i] : compiledBytes10[i];
                }
                else if (valCount10 < 65535) {
                    q4_9 = isBitPacked10 ? compiledShortN10[i] : compiledShort10[i];
                }
                else {
                    q4_9 = isBitPacked10 ? compiledIntN10[i] : compiledInt10[i];
                }
                
                if (valCount11 < 255) {
                    q4_10 = isBitPacked11 ? compiledBytesN11[i] : compiledBytes11[i];
                }
                else if (valCount11 < 65535) {
                    q4_10 = isBitPacked11 ? compiledShortN11[i] : compiledShort11[i];
                }
                else {
                    q4_10 = isBitPacked11 ? compiledIntN11[i] : compiledInt11[i];
                }
                
                if (valCount12 < 255) {
                    q4_11 = isBitPacked12 ? compiledBytesN12[i] : compiledBytes12[i];
                }
                else if (valCount12 < 65535) {
                    q4_11 = isBitPacked12 ? compiledShortN12[i] : compiledShort12[i];
                }
                else {
                    q4_11 = isBitPacked12 ? compiledIntN12[i] : compiledInt12[i];
                }
                
                if (valCount13 < 255) {
                    q4_12 = isBitPacked13 ? compiledBytesN13[i] : compiledBytes13[i];
                }
                else if (valCount13 < 65535) {
                    q4_12 = isBitPacked13 ? compiledShortN13[i] : compiledShort13[i];
                }
                else {
                    q4_12 = isBitPacked13 ? compiledIntN13[i] : compiledInt13[i];
                }
                
                if (valCount14 < 255) {
                    q4_13 = isBitPacked14 ? compiledBytesN14[i] : compiledBytes14[i];
                }
                else if (valCount14 < 65535) {
                    q4_13 = isBitPacked14 ? compiledShortN14[i] : compiledShort14[i];
                }
                else {
                    q4_13 = isBitPacked14 ? compiledIntN14[i] : compiledInt14[i];
                }
                
                if (valCount15 < 255) {
                    q4_14 = isBitPacked15 ? compiledBytesN15[i] : compiledBytes15[i];
                }
                else if (valCount15 < 65535) {
                    q4_14 = isBitPacked15 ? compiledShortN15[i] : compiledShort15[i];
                }
                else {
                    q4_14 = isBitPacked15 ? compiledIntN15[i] : compiledInt15[i];
                }
                
                if (valCount16 < 255) {
                    q4_15 = isBitPacked16 ? compiledBytesN16[i] : compiledBytes16[i];
                }
                else if (valCount16 < 65535) {
                    q4_15 = isBitPacked16 ? compiledShortN16[i] : compiledShort16[i];
                }
                else {
                    q4_15 = isBitPacked16 ? compiledIntN16[i] : compiledInt16[i];
                }
                
                if (valCount17 < 255) {
                    q4_16 = isBitPacked17 ? compiledBytesN17[i] : compiledBytes17[i];
                }
                else if (valCount17 < 65535) {
                    q4_16 = isBitPacked17 ? compiledShortN17[i] : compiledShort17[i];
                }
                else {
                    q4_16 = isBitPacked17 ? compiledIntN17[i] : compiledInt17[i];
                }
                
                if (valCount18 < 255) {
                    q4_17 = isBitPacked18 ? compiledBytesN18[i] : compiledBytes18[i];
                }
                else if (valCount18 < 65535) {
                    q4_17 = isBitPacked18 ? compiledShortN18[i] : compiledShort18[i];
                }
                else {
                    q4_17 = isBitPacked18 ? compiledIntN18[i] : compiledInt18[i];
                }
                
                if (valCount19 < 255) {
                    q4_18 = isBitPacked19 ? compiledBytesN19[i] : compiledBytes19[i];
                }
                else if (valCount19 < 65535) {
                    q4_18 = isBitPacked19 ? compiledShortN19[i] : compiledShort19[i];
                }
                else {
                    q4_18 = isBitPacked19 ? compiledIntN19[i] : compiledInt19[i];
                }
                
                if (valCount20 < 255) {
                    q4_19 = isBitPacked20 ? compiledBytesN20[i] : compiledBytes20[i];
                }
                else if (valCount20 < 65535) {
                    q4_19 = isBitPacked20 ? compiledShortN20[i] : compiledShort20[i];
                }
                else {
                    q4_19 = isBitPacked20 ? compiledIntN20[i] : compiledInt20[i];
                }
                
                if (valCount21 < 255) {
                    q4_20 = isBitPacked21 ? compiledBytesN21[i] : compiledBytes21[i];
                }
                else if (valCount21 < 65535) {
                    q4_20 = isBitPacked21 ? compiledShortN21[i] : compiledShort21[i];
                }
                else {
                    q4_20 = isBitPacked21 ? compiledIntN21[i] : compiledInt21[i];
                }
                
                if (valCount22 < 255) {
                    q4_21 = isBitPacked22 ? compiledBytesN22[i] : compiledBytes22[i];
                }
                else if (valCount22 < 65535) {
                    q4_21 = isBitPacked22 ? compiledShortN22[i] : compiledShort22[i];
                }
                else {
                    q4_21 = isBitPacked22 ? compiledIntN22[i] : compiledInt22[i];
                }
                
                if (valCount23 < 255) {
                    q4_22 = isBitPacked23 ? compiledBytesN23[i] : compiledBytes23[i];
                }
                else if (valCount23 < 65535) {
                    q4_22 = isBitPacked23 ? compiledShortN23[i] : compiledShort23[i];
                }
                else {
                    q4_22 = isBitPacked23 ? compiledIntN23[i] : compiledInt23[i];
                }
                
                if (valCount24 < 255) {
                    q4_23 = isBitPacked24 ? compiledBytesN24[i] : compiledBytes24[i];
                }
                else if (valCount24 < 65535) {
                    q4_23 = isBitPacked24 ? compiledShortN24[i] : compiledShort24[i];
                }
                else {
                    q4_23 = isBitPacked24 ? compiledIntN24[i] : compiledInt24[i];
                }
                
                if (valCount25 < 255) {
                    q4_24 = isBitPacked25 ? compiledBytesN25[i] : compiledBytes25[i];
                }
                else if (valCount25 < 65535) {
                    q4_24 = isBitPacked25 ? compiledShortN25[i] : compiledShort25[i];
                }
                else {
                    q4_24 = isBitPacked25 ? compiledIntN25[i] : compiledInt25[i];
                }
                
                if (valCount26 < 255) {
                    q4_25 = isBitPacked26 ? compiledBytesN26[i] : compiledBytes26[i];
                }
                else if (valCount26 < 65535) {
                    q4_25 = isBitPacked26 ? compiledShortN26[i] : compiledShort26[i];
                }
                else {
                    q4_25 = isBitPacked26 ? compiledIntN26[i] : compiledInt26[i];
                }
                
                if (valCount27 < 255) {
                    q4_26 = isBitPacked27 ? compiledBytesN27[i] : compiledBytes27[i];
                }
                else if (valCount27 < 65535) {
                    q4_26 = isBitPacked27 ? compiledShortN27[i] : compiledShort27[i];
                }
                else {
                    q4_26 = isBitPacked27 ? compiledIntN27[i] : compiledInt27[i];
                }
                
                if (valCount28 < 255) {
                    q4_27 = isBitPacked28 ? compiledBytesN28[i] : compiledBytes28[i];
                }
                else if (valCount28 < 65535) {
                    q4_27 = isBitPacked28 ? compiledShortN28[i] : compiledShort28[i];
                }
                else {
                    q4_27 = isBitPacked28 ? compiledIntN28[i] : compiledInt28[i];
                }
                
                if (valCount29 < 255) {
                    q4_28 = isBitPacked29 ? compiledBytesN29[i] : compiledBytes29[i];
                }
                else if (valCount29 < 65535) {
                    q4_28 = isBitPacked29 ? compiledShortN29[i] : compiledShort29[i];
                }
                else {
                    q4_28 = isBitPacked29 ? compiledIntN29[i] : compiledInt29[i];
                }
                
                if (valCount30 < 255) {
                    q4_29 = isBitPacked30 ? compiledBytesN30[i] : compiledBytes30[i];
                }
                else if (valCount30 < 65535) {
                    q4_29 = isBitPacked30 ? compiledShortN30[i] : compiledShort30[i];
                }
                else {
                    q4_29 = isBitPacked30 ? compiledIntN30[i] : compiledInt30[i];
                }
                
                if (valCount31 < 255) {
                    q4_30 = isBitPacked31 ? compiledBytesN31[i] : compiledBytes31[i];
                }
                else if (valCount31 < 65535) {
                    q4_30 = isBitPacked31 ? compiledShortN31[i] : compiledShort31[i];
                }
                else {
                    q4_30 = isBitPacked31 ? compiledIntN31[i] : compiledInt31[i];
                }
                
                if (valCount32 < 255) {
                    q4_31 = isBitPacked32 ? compiledBytesN32[i] : compiledBytes32[i];
                }
                else if (valCount32 < 65535) {
                    q4_31 = isBitPacked32 ? compiledShortN32[i] : compiledShort32[i];
                }
                else {
                    q4_31 = isBitPacked32 ? compiledIntN32[i] : compiledInt32[i];
                }
                
                if (valCount33 < 255) {
                    q4_32 = isBitPacked33 ? compiledBytesN33[i] : compiledBytes33[i];
                }
                else if (valCount33 < 65535) {
                    q4_32 = isBitPacked33 ? compiledShortN33[i] : compiledShort33[i];
                }
                else {
                    q4_32 = isBitPacked33 ? compiledIntN33[i] : compiledInt33[i];
                }
                
                if (valCount34 < 255) {
                    q4_33 = isBitPacked34 ? compiledBytesN34[i] : compiledBytes34[i];
                }
                else if (valCount34 < 65535) {
                    q4_33 = isBitPacked34 ? compiledShortN34[i] : compiledShort34[i];
                }
                else {
                    q4_33 = isBitPacked34 ? compiledIntN34[i] : compiledInt34[i];
                }
                
                if (valCount35 < 255) {
                    q4_34 = isBitPacked35 ? compiledBytesN35[i] : compiledBytes35[i];
                }
                else if (valCount35 < 65535) {
                    q4_34 = isBitPacked35 ? compiledShortN35[i] : compiledShort35[i];
                }
                else {
                    q4_34 = isBitPacked35 ? compiledIntN35[i] : compiledInt35[i];
                }
                
                if (valCount36 < 255) {
                    q4_35 = isBitPacked36 ? compiledBytesN36[i] : compiledBytes36[i];
                }
                else if (valCount36 < 65535) {
                    q4_35 = isBitPacked36 ? compiledShortN36[i] : compiledShort36[i];
                }
                else {
                    q4_35 = isBitPacked36 ? compiledIntN36[i] : compiledInt36[i];
                }
                
                if (valCount37 < 255) {
                    q4_36 = isBitPacked37 ? compiledBytesN37[i] : compiledBytes37[i];
                }
                else if (valCount37 < 65535) {
                    q4_36 = isBitPacked37 ? compiledShortN37[i] : compiledShort37[i];
                }
                else {
                    q4_36 = isBitPacked37 ? compiledIntN37[i] : compiledInt37[i];
                }
                
                if (valCount38 < 255) {
                    q4_37 = isBitPacked38 ? compiledBytesN38[i] : compiledBytes38[i];
                }
                else if (valCount38 < 65535) {
                    q4_37 = isBitPacked38 ? compiledShortN38[i] : compiledShort38[i];
                }
                else {
                    q4_37 = isBitPacked38 ? compiledIntN38[i] : compiledInt38[i];
                }
                
                if (valCount39 < 255) {
                    q4_38 = isBitPacked39 ? compiledBytesN39[i] : compiledBytes39[i];
                }
                else if (valCount39 < 65535) {
                    q4_38 = isBitPacked39 ? compiledShortN39[i] : compiledShort39[i];
                }
                else {
                    q4_38 = isBitPacked39 ? compiledIntN39[i] : compiledInt39[i];
                }
                
                if (valCount40 < 255) {
                    q4_39 = isBitPacked40 ? compiledBytesN40[i] : compiledBytes40[i];
                }
                else if (valCount40 < 65535) {
                    q4_39 = isBitPacked40 ? compiledShortN40[i] : compiledShort40[i];
                }
                else {
                    q4_39 = isBitPacked40 ? compiledIntN40[i] : compiledInt40[i];
                }
                
                if (valCount41 < 255) {
                    q4_40 = isBitPacked41 ? compiledBytesN41[i] : compiledBytes41[i];
                }
                else if (valCount41 < 65535) {
                    q4_40 = isBitPacked41 ? compiledShortN41[i] : compiledShort41[i];
                }
                else {
                    q4_40 = isBitPacked41 ? compiledIntN41[i] : compiledInt41[i];
                }
                
                if (valCount42 < 255) {
                    q4_41 = isBitPacked42 ? compiledBytesN42[i] : compiledBytes42[i];
                }
                else if (valCount42 < 65535) {
                    q4_41 = isBitPacked42 ? compiledShortN42[i] : compiledShort42[i];
                }
                else {
                    q4_41 = isBitPacked42 ? compiledIntN42[i] : compiledInt42[i];
                }
                
                if (valCount43 < 255) {
                    q4_42 = isBitPacked43 ? compiledBytesN43[i] : compiledBytes43[i];
                }
                else if (valCount43 < 65535) {
                    q4_42 = isBitPacked43 ? compiledShortN43[i] : compiledShort43[i];
                }
                else {
                    q4_42 = isBitPacked43 ? compiledIntN43[i] : compiledInt43[i];
                }
                
                if (valCount44 < 255) {
                    q4_43 = isBitPacked44 ? compiledBytesN44[i] : compiledBytes44[i];
                }
                else if (valCount44 < 65535) {
                    q4_43 = isBitPacked44 ? compiledShortN44[i] : compiledShort44[i];
                }
                else {
                    q4_43 = isBitPacked44 ? compiledIntN44[i] : compiledInt44[i];
                }
                
                if (valCount45 < 255) {
                    q4_44 = isBitPacked45 ? compiledBytesN45[i] : compiledBytes45[i];
                }
                else if (valCount45 < 65535) {
                    q4_44 = isBitPacked45 ? compiledShortN45[i] : compiledShort45[i];
                }
                else {
                    q4_44 = isBitPacked45 ? compiledIntN45[i] : compiledInt45[i];
                }
                
                if (valCount46 < 255) {
                    q4_45 = isBitPacked46 ? compiledBytesN46[i] : compiledBytes46[i];
                }
                else if (valCount46 < 65535) {
                    q4_45 = isBitPacked46 ? compiledShortN46[i] : compiledShort46[i];
                }
                else {
                    q4_45 = isBitPacked46 ? compiledIntN46[i] : compiledInt46[i];
                }
                
                if (valCount47 < 255) {
                    q4_46 = isBitPacked47 ? compiledBytesN47[i] : compiledBytes47[i];
                }
                else if (valCount47 < 65535) {
                    q4_46 = isBitPacked47 ? compiledShortN47[i] : compiledShort47[i];
                }
                else {
                    q4_46 = isBitPacked47 ? compiledIntN47[i] : compiledInt47[i];
                }
                
                if (valCount48 < 255) {
                    q4_47 = isBitPacked48 ? compiledBytesN48[i] : compiledBytes48[i];
                }
                else if (valCount48 < 65535) {
                    q4_47 = isBitPacked48 ? compiledShortN48[i] : compiledShort48[i];
                }
                else {
                    q4_47 = isBitPacked48 ? compiledIntN48[i] : compiledInt48[i];
                }
                
                if (valCount49 < 255) {
                    q4_48 = isBitPacked49 ? compiledBytesN49[i] : compiledBytes49[i];
                }
                else if (valCount49 < 65535) {
                    q4_48 = isBitPacked49 ? compiledShortN49[i] : compiledShort49[i];
                }
                else {
                    q4_48 = isBitPacked49 ? compiledIntN49[i] : compiledInt49[i];
                }
                
                if (valCount50 < 255) {
                    q4_49 = isBitPacked50 ? compiledBytesN50[i] : compiledBytes50[i];
                }
                else if (valCount50 < 65535) {
                    q4_49 = isBitPacked50 ? compiledShortN50[i] : compiledShort50[i];
                }
                else {
                    q4_49 = isBitPacked50 ? compiledIntN50[i] : compiledInt50[i];
                }
                

              // Rows with a reserved code in any column never reach the dictionary and take code
              // uniqueValues, which points at outputXref's default trailing slot.
              if (q4_0   == valCount1                 || q4_1   == valCount2                 || q4_2   == valCount3                 || q4_3   == valCount4                 || q4_4   == valCount5                 || q4_5   == valCount6                 || q4_6   == valCount7                 || q4_7   == valCount8                 || q4_8   == valCount9                 || q4_9   == valCount10                 || q4_10   == valCount11                 || q4_11   == valCount12                 || q4_12   == valCount13                 || q4_13   == valCount14                 || q4_14   == valCount15                 || q4_15   == valCount16                 || q4_16   == valCount17                 || q4_17   == valCount18                 || q4_18   == valCount19                 || q4_19   == valCount20                 || q4_20   == valCount21                 || q4_21   == valCount22                 || q4_22   == valCount23                 || q4_23   == valCount24                 || q4_24   == valCount25                 || q4_25   == valCount26                 || q4_26   == valCount27                 || q4_27   == valCount28                 || q4_28   == valCount29                 || q4_29   == valCount30                 || q4_30   == valCount31                 || q4_31   == valCount32                 || q4_32   == valCount33                 || q4_33   == valCount34                 || q4_34   == valCount35                 || q4_35   == valCount36                 || q4_36   == valCount37                 || q4_37   == valCount38                 || q4_38   == valCount39                 || q4_39   == valCount40                 || q4_40   == valCount41                 || q4_41   == valCount42                 || q4_42   == valCount43                 || q4_43   == valCount44                 || q4_44   == valCount45                 || q4_45   == valCount46                 || q4_46   == valCount47                 || q4_47   == valCount48                 || q4_48   == valCount49                 || q4_49   == valCount50              ) {
                outputInt[i] = uniqueValues;
              }
              else {
                // Key of a real row; it was seen by the bitmap or sort pass, so the dictionary
                // holds it.
                workLong0 = (radix1P*q4_0) + (radix2P*q4_1) + (radix3P*q4_2) + (radix4P*q4_3) + (radix5P*q4_4) + (radix6P*q4_5) + (radix7P*q4_6) + (radix8P*q4_7) + (radix9P*q4_8) + (radix10P*q4_9) + (radix11P*q4_10) + (radix12P*q4_11) + (radix13P*q4_12) + (radix14P*q4_13) + (radix15P*q4_14) + (radix16P*q4_15) + (radix17P*q4_16) + (radix18P*q4_17) + (radix19P*q4_18) + (radix20P*q4_19) + (radix21P*q4_20) + (radix22P*q4_21) + (radix23P*q4_22) + (radix24P*q4_23) + (radix25P*q4_24) + (radix26P*q4_25) + (radix27P*q4_26) + (radix28P*q4_27) + (radix29P*q4_28) + (radix30P*q4_29) + (radix31P*q4_30) + (radix32P*q4_31) + (radix33P*q4_32) + (radix34P*q4_33) + (radix35P*q4_34) + (radix36P*q4_35) + (radix37P*q4_36) + (radix38P*q4_37) + (radix39P*q4_38) + (radix40P*q4_39) + (radix41P*q4_40) + (radix42P*q4_41) + (radix43P*q4_42) + (radix44P*q4_43) + (radix45P*q4_44) + (radix46P*q4_45) + (radix47P*q4_46) + (radix48P*q4_47) + (radix49P*q4_48) + q4_49;
                // The dictionary indexer yields the key's position, which becomes the row's code.
                // Example: with distinct keys 4 and 9, a row whose key is 9 gets code 1.
                outputInt[i] = lookupDict[workLong0];
              }
            }
      });
      // The trailing entry also receives uniqueValues, the code used for rows holding a reserved
      // code.
      outputInt[rowCount] = uniqueValues;

        // The column receives the arrays built here: the value table first, then the row and value
        // counts, then the per-row codes, after which it is marked compiled and sorted and
        // postCompile runs.
        combinedColumn.setXref(outputXref);
        // Every input row has a code, rows with a reserved code included, so the row count is
        // carried over unchanged.
        combinedColumn.setRowCount(rowCount);
        // The value count leaves out the trailing default slot, so code uniqueValues plays the
        // same role the input columns' valCount code played: one past the last real value.
        combinedColumn.setValueCount(uniqueValues);
        // outputInt holds rowCount + 1 entries, the trailing uniqueValues included.
        combinedColumn.setCompiledValues(outputInt);
        combinedColumn.setCompiled();
        // Marked sorted because outputXref is in ascending packed-key order on both sub-paths.
        combinedColumn.setSorted();
        combinedColumn.postCompile();
      t4.stop();
      t4.displayTimings();

      }

      else {

        // Reached when the fast conditions fail. If only the key-space limit failed (auu50 at or
        // above 9E18), the whole job goes to
        // JoinStructConstructColumnCodeGen.constuctColumnAndExec with the fifty typed columns, and
        // its result is cast through object to this column type and returned at once. Otherwise,
        // with 500000 rows or fewer or fast construction disabled, control falls through to the
        // sequential loop below.
        if ((auu50 < 9E18) == false && (rowCount > 500000) && (CombinedColumnConstructor.disableFastConstruction==false)) { return (InMemoryColumn<Join_50<P1 ,P2 ,P3 ,P4 ,P5 ,P6 ,P7 ,P8 ,P9 ,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20,P21,P22,P23,P24,P25,P26,P27,P28,P29,P30,P31,P32,P33,P34,P35,P36,P37,P38,P39,P40,P41,P42,P43,P44,P45,P46,P47,P48,P49,P50>>) (object) JoinStructConstructColumnCodeGen.constuctColumnAndExec(new List<InMemoryColumnBase>() {_mp_col1 , _mp_col2 , _mp_col3 , _mp_col4 , _mp_col5 , _mp_col6 , _mp_col7 , _mp_col8 , _mp_col9 , _mp_col10, _mp_col11, _mp_col12, _mp_col13, _mp_col14, _mp_col15, _mp_col16, _mp_col17, _mp_col18, _mp_col19, _mp_col20, _mp_col21, _mp_col22, _mp_col23, _mp_col24, _mp_col25, _mp_col26, _mp_col27, _mp_col28, _mp_col29, _mp_col30, _mp_col31, _mp_col32, _mp_col33, _mp_col34, _mp_col35, _mp_col36, _mp_col37, _mp_col38, _mp_col39, _mp_col40, _mp_col41, _mp_col42, _mp_col43, _mp_col44, _mp_col45, _mp_col46, _mp_col47, _mp_col48, _mp_col49, _mp_col50}); }
       
              // Sequential row-by-row build: each row's codes are read, translated through the
              // value tables into the scratch struct xx, and handed to the column.
              int q4_0;
    int q4_1;
    int q4_2;
    int q4_3;
    int q4_4;
    int q4_5;
    int q4_6;
    int q4_7;
    int q4_8;
    int q4_9;
    int q4_10;
    int q4_11;
    int q4_12;
    int q4_13;
    int q4_14;
    int q4_15;
    int q4_16;
    int q4_17;
    int q4_18;
    int q4_19;
    int q4_20;
    int q4_21;
    int q4_22;
    int q4_23;
    int q4_24;
    int q4_25;
    int q4_26;
    int q4_27;
    int q4_28;
    int q4_29;
    int q4_30;
    int q4_31;
    int q4_32;
    int q4_33;
    int q4_34;
    int q4_35;
    int q4_36;
    int q4_37;
    int q4_38;
    int q4_39;
    int q4_40;
    int q4_41;
    int q4_42;
    int q4_43;
    int q4_44;
    int q4_45;
    int q4_46;
    int q4_47;
    int q4_48;
    int q4_49;
        // Runs on the calling thread in row order, so rows are added in their original order.
        for (int i = 0; i < rowCount; i++) {
          // Same width choice as the fast path; here it runs on one thread, so the per-row
          // branching cost is paid sequentially.
          if (valCount1 < 255) {
                    q4_0 = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
                }
                else if (valCount1 < 65535) {
                    q4_0 = isBitPacked1 ? compiledShortN1[i] : compiledShort1[i];
                }
                else {
                    q4_0 = isBitPacked1 ? compiledIntN1[i] : compiledInt1[i];
                }
                // Column 1's value for this row is read through xref1 right after its code; every
                // later column repeats this read-then-lookup pattern.
                xx.p1 = xref1[q4_0];
                if (valCount2 < 255) {
                    q4_1 = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
                }
                else if (valCount2 < 65535) {
                    q4_1 = isBitPacked2 ? compiledShortN2[i] : compiledShort2[i];
                }
                else {
                    q4_1 = isBitPacked2 ? compiledIntN2[i] : compiledInt2[i];
                }
                xx.p2 = xref2[q4_1];
                if (valCount3 < 255) {
                    q4_2 = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
                }
                else if (valCount3 < 65535) {
                    q4_2 = isBitPacked3 ? compiledShortN3[i] : compiledShort3[i];
                }
                else {
                    q4_2 = isBitPacked3 ? compiledIntN3[i] : compiledInt3[i];
                }
                xx.p3 = xref3[q4_2];
                if (valCount4 < 255) {
                    q4_3 = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i];
                }
                else if (valCount4 < 65535) {
                    q4_3 = isBitPacked4 ? compiledShortN4[i] : compiledShort4[i];
                }
                else {
                    q4_3 = isBitPacked4 ? compiledIntN4[i] : compiledInt4[i];
                }
                xx.p4 = xref4[q4_3];
                if (valCount5 < 255) {
                    q4_4 = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i];
                }
                else if (valCount5 < 65535) {
                    q4_4 = isBitPacked5 ? compiledShortN5[i] : compiledShort5[i];
                }
                else {
                    q4_4 = isBitPacked5 ? compiledIntN5[i] : compiledInt5[i];
                }
                xx.p5 = xref5[q4_4];
                if (valCount6 < 255) {
                    q4_5 = isBitPacked6 ? compiledBytesN6[i] : compiledBytes6[i];
                }
                else if (valCount6 < 65535) {
                    q4_5 = isBitPacked6 ? compiledShortN6[i] : compiledShort6[i];
                }
                else {
                    q4_5 = isBitPacked6 ? compiledIntN6[i] : compiledInt6[i];
                }
                xx.p6 = xref6[q4_5];
                if (valCount7 < 255) {
                    q4_6 = isBitPacked7 ? compiledBytesN7[i] : compiledBytes7[i];
                }
                else if (valCount7 < 65535) {
                    q4_6 = isBitPacked7 ? compiledShortN7[i] : compiledShort7[i];
                }
                else {
                    q4_6 = isBitPacked7 ? compiledIntN7[i] : compiledInt7[i];
                }
                xx.p7 = xref7[q4_6];
                if (valCount8 < 255) {
                    q4_7 = isBitPacked8 ? compiledBytesN8[i] : compiledBytes8[i];
                }
                else if (valCount8 < 65535) {
                    q4_7 = isBitPacked8 ? compiledShortN8[i] : compiledShort8[i];
                }
                else {
                    q4_7 = isBitPacked8 ? compiledIntN8[i] : compiledInt8[i];
                }
                xx.p8 = xref8[q4_7];
                if (valCount9 < 255) {
                    q4_8 = isBitPacked9 ? compiledBytesN9[i] : compiledBytes9[i];
                }
                else if (valCount9 < 65535) {
                    q4_8 = isBitPacked9 ? compiledShortN9[i] : compiledShort9[i];
                }
                else {
                    q4_8 = isBitPacked9 ? compiledIntN9[i] : compiledInt9[i];
                }
                xx.p9 = xref9[q4_8];
                if (valCount10 < 255) {
                    q4_9 = isBitPacked10 ? compiledBytesN10[i] : compiledBytes10[i];
                }
                else if (valCount10 < 65535) {
                    q4_9 = isBitPacked10 ? compiledShortN10[i] : compiledShort10[i];
                }
                else {
                    q4_9 = isBitPacked10 ? compiledIntN10[i] : compiledInt10[i];
                }
                xx.p10 = xref10[q4_9];
                if (valCount11 < 255) {
                    q4_10 = isBitPacked11 ? compiledBytesN11[i] : compiledBytes11[i];
                }
                else if (valCount11 < 65535) {
                    q4_10 = isBitPacked11 ? compiledShortN11[i] : compiledShort11[i];
                }
                else {
                    q4_10 = isBitPacked11 ? compiledIntN11[i] : compiledInt11[i];
                }
                xx.p11 = xref11[q4_10];
                if (valCount12 < 255) {
                    q4_11 = isBitPacked12 ? compiledBytesN12[i] : compiledBytes12[i];
                }
                else if (valCount12 < 65535) {
                    q4_11 = isBitPacked12 ? compiledShortN12[i] : compiledShort12[i];
                }
                else {
                    q4_11 = isBitPacked12 ? compiledIntN12[i] : compiledInt12[i];
                }
                xx.p12 = xref12[q4_11];
                if (valCount13 < 255) {
                    q4_12 = isBitPacked13 ? compiledBytesN13[i] : compiledBytes13[i];
                }
                else if (valCount13 < 65535) {
                    q4_12 = isBitPacked13 ? compiledShortN13[i] : compiledShort13[i];
                }
                else {
                    q4_12 = isBitPacked13 ? compiledIntN13[i] : compiledInt13[i];
                }
                xx.p13 = xref13[q4_12];
                if (valCount14 < 255) {
                    q4_13 = isBitPacked14 ? compiledBytesN14[i] : compiledBytes14[i];
                }
                else if (valCount14 < 65535) {
                    q4_13 = isBitPacked14 ? compiledShortN14[i] : compiledShort14[i];
                }
                else {
                    q4_13 = isBitPacked14 ? compiledIntN14[i] : compiledInt14[i];
                }
                xx.p14 = xref14[q4_13];
                if (valCount15 < 255) {
                    q4_14 = isBitPacked15 ? compiledBytesN15[i] : compiledBytes15[i];
                }
                else if (valCount15 < 65535) {
                    q4_14 = isBitPacked15 ? compiledShortN15[i] : compiledShort15[i];
                }
                else {
                    q4_14 = isBitPacked15 ? compiledIntN15[i] : compiledInt15[i];
                }
                xx.p15 = xref15[q4_14];
                if (valCount16 < 255) {
                    q4_15 = isBitPacked16 ? compiledBytesN16[i] : compiledBytes16[i];
                }
                else if (valCount16 < 65535) {
                    q4_15 = isBitPacked16 ? compiledShortN16[i] : compiledShort16[i];
                }
                else {
                    q4_15 = isBitPacked16 ? compiledIntN16[i] : compiledInt16[i];
                }
                xx.p16 = xref16[q4_15];
                if (valCount17 < 255) {
                    q4_16 = isBitPacked17 ? compiledBytesN17[i] : compiledBytes17[i];
                }
                else if (valCount17 < 65535) {
                    q4_16 = isBitPacked17 ? compiledShortN17[i] : compiledShort17[i];
                }
                else {
                    q4_16 = isBitPacked17 ? compiledIntN17[i] : compiledInt17[i];
                }
                xx.p17 = xref17[q4_16];
                if (valCount18 < 255) {
                    q4_17 = isBitPacked18 ? compiledBytesN18[i] : compiledBytes18[i];
                }
                else if (valCount18 < 65535) {
                    q4_17 = isBitPacked18 ? compiledShortN18[i] : compiledShort18[i];
                }
                else {
                    q4_17 = isBitPacked18 ? compiledIntN18[i] : compiledInt18[i];
                }
                xx.p18 = xref18[q4_17];
                if (valCount19 < 255) {
                    q4_18 = isBitPacked19 ? compiledBytesN19[i] : compiledBytes19[i];
                }
                else if (valCount19 < 65535) {
                    q4_18 = isBitPacked19 ? compiledShortN19[i] : compiledShort19[i];
                }
                else {
                    q4_18 = isBitPacked19 ? compiledIntN19[i] : compiledInt19[i];
                }
                xx.p19 = xref19[q4_18];
                if (valCount20 < 255) {
                    q4_19 = isBitPacked20 ? compiledBytesN20[i] : compiledBytes20[i];
                }
                else if (valCount20 < 65535) {
                    q4_19 = isBitPacked20 ? compiledShortN20[i] : compiledShort20[i];
                }
                else {
                    q4_19 = isBitPacked20 ? compiledIntN20[i] : compiledInt20[i];
                }
                xx.p20 = xref20[q4_19];
                if (valCount21 < 255) {
                    q4_20 = isBitPacked21 ? compiledBytesN21[i] : compiledBytes21[i];
                }
                else if (valCount21 < 65535) {
                    q4_20 = isBitPacked21 ? compiledShortN21[i] : compiledShort21[i];
                }
                else {
                    q4_20 = isBitPacked21 ? compiledIntN21[i] : compiledInt21[i];
                }
                xx.p21 = xref21[q4_20];
                if (valCount22 < 255) {
                    q4_21 = isBitPacked22 ? compiledBytesN22[i] : compiledBytes22[i];
                }
                else if (valCount22 < 65535) {
                    q4_21 = isBitPacked22 ? compiledShortN22[i] : compiledShort22[i];
                }
                else {
                    q4_21 = isBitPacked22 ? compiledIntN22[i] : compiledInt22[i];
                }
                xx.p22 = xref22[q4_21];
                if (valCount23 < 255) {
                    q4_22 = isBitPacked23 ? compiledBytesN23[i] : compiledBytes23[i];
                }
                else if (valCount23 < 65535) {
                    q4_22 = isBitPacked23 ? compiledShortN23[i] : compiledShort23[i];
                }
                else {
                    q4_22 = isBitPacked23 ? compiledIntN23[i] : compiledInt23[i];
                }
                xx.p23 = xref23[q4_22];
                if (valCount24 < 255) {
                    q4_23 = isBitPacked24 ? compiledBytesN24[i] : compiledBytes24[i];
                }
                else if (valCount24 < 65535) {
                    q4_23 = isBitPacked24 ? compiledShortN24[i] : compiledShort24[i];
                }
                else {
                    q4_23 = isBitPacked24 ? compiledIntN24[i] : compiledInt24[i];
                }
                xx.p24 = xref24[q4_23];
                if (valCount25 < 255) {
                    q4_24 = isBitPacked25 ? compiledBytesN25[i] : compiledBytes25[i];
                }
                else if (valCount25 < 65535) {
                    q4_24 = isBitPacked25 ? compiledShortN25[i] : compiledShort25[i];
                }
                else {
                    q4_24 = isBitPacked25 ? compiledIntN25[i] : compiledInt25[i];
                }
                xx.p25 = xref25[q4_24];
                if (valCount26 < 255) {
                    q4_25 = isBitPacked26 ? compiledBytesN26[i] : compiledBytes26[i];
                }
                else if (valCount26 < 65535) {
                    q4_25 = isBitPacked26 ? compiledShortN26[i] : compiledShort26[i];
                }
                else {
                    q4_25 = isBitPacked26 ? compiledIntN26[i] : compiledInt26[i];
                }
                xx.p26 = xref26[q4_25];
                if (valCount27 < 255) {
                    q4_26 = isBitPacked27 ? compiledBytesN27[i] : compiledBytes27[i];
                }
                else if (valCount27 < 65535) {
                    q4_26 = isBitPacked27 ? compiledShortN27[i] : compiledShort27[i];
                }
                else {
                    q4_26 = isBitPacked27 ? compiledIntN27[i] : compiledInt27[i];
                }
                xx.p27 = xref27[q4_26];
                if (valCount28 < 255) {
                    q4_27 = isBitPacked28 ? compiledBytesN28[i] : compiledBytes28[i];
                }
                else if (valCount28 < 65535) {
                    q4_27 = isBitPacked28 ? compiledShortN28[i] : compiledShort28[i];
                }
                else {
                    q4_27 = isBitPacked28 ? compiledIntN28[i] : compiledInt28[i];
                }
                xx.p28 = xref28[q4_27];
                if (valCount29 < 255) {
                    q4_28 = isBitPacked29 ? compiledBytesN29[i] : compiledBytes29[i];
                }
                else if (valCount29 < 65535) {
                    q4_28 = isBitPacked29 ? compiledShortN29[i] : compiledShort29[i];
                }
                else {
                    q4_28 = isBitPacked29 ? compiledIntN29[i] : compiledInt29[i];
                }
                xx.p29 = xref29[q4_28];
                if (valCount30 < 255) {
                    q4_29 = isBitPacked30 ? compiledBytesN30[i] : compiledBytes30[i];
                }
                else if (valCount30 < 65535) {
                    q4_29 = isBitPacked30 ? compiledShortN30[i] : compiledShort30[i];
                }
                else {
                    q4_29 = isBitPacked30 ? compiledIntN30[i] : compiledInt30[i];
                }
                xx.p30 = xref30[q4_29];
                if (valCount31 < 255) {
                    q4_30 = isBitPacked31 ? compiledBytesN31[i] : compiledBytes31[i];
                }
                else if (valCount31 < 65535) {
                    q4_30 = isBitPacked31 ? compiledShortN31[i] : compiledShort31[i];
                }
                else {
                    q4_30 = isBitPacked31 ? compiledIntN31[i] : compiledInt31[i];
                }
                xx.p31 = xref31[q4_30];
                if (valCount32 < 255) {
                    q4_31 = isBitPacked32 ? compiledBytesN32[i] : compiledBytes32[i];
                }
                else if (valCount32 < 65535) {
                    q4_31 = isBitPacked32 ? compiledShortN32[i] : compiledShort32[i];
                }
                else {
                    q4_31 = isBitPacked32 ? compiledIntN32[i] : compiledInt32[i];
                }
                xx.p32 = xref32[q4_31];
                if (valCount33 < 255) {
                    q4_32 = isBitPacked33 ? compiledBytesN33[i] : compiledBytes33[i];
                }
                else if (valCount33 < 65535) {
                    q4_32 = isBitPacked33 ? compiledShortN33[i] : compiledShort33[i];
                }
                else {
                    q4_32 = isBitPacked33 ? compiledIntN33[i] : compiledInt33[i];
                }
                xx.p33 = xref33[q4_32];
                if (valCount34 < 255) {
                    q4_33 = isBitPacked34 ? compiledBytesN34[i] : compiledBytes34[i];
                }
                else if (valCount34 < 65535) {
                    q4_33 = isBitPacked34 ? compiledShortN34[i] : compiledShort34[i];
                }
                else {
                    q4_33 = isBitPacked34 ? compiledIntN34[i] : compiledInt34[i];
                }
                xx.p34 = xref34[q4_33];
                if (valCount35 < 255) {
                    q4_34 = isBitPacked35 ? compiledBytesN35[i] : compiledBytes35[i];
                }
                else if (valCount35 < 65535) {
                    q4_34 = isBitPacked35 ? compiledShortN35[i] : compiledShort35[i];
                }
                else {
                    q4_34 = isBitPacked35 ? compiledIntN35[i] : compiledInt35[i];
                }
                xx.p35 = xref35[q4_34];
                if (valCount36 < 255) {
                    q4_35 = isBitPacked36 ? compiledBytesN36[i] : compiledBytes36[i];
                }
                else if (valCount36 < 65535) {
                    q4_35 = isBitPacked36 ? compiledShortN36[i] : compiledShort36[i];
                }
                else {
                    q4_35 = isBitPacked36 ? compiledIntN36[i] : compiledInt36[i];
                }
                xx.p36 = xref36[q4_35];
                if (valCount37 < 255) {
                    q4_36 = isBitPacked37 ? compiledBytesN37[i] : compiledBytes37[i];
                }
                else if (valCount37 < 65535) {
                    q4_36 = isBitPacked37 ? compiledShortN37[i] : compiledShort37[i];
                }
                else {
                    q4_36 = isBitPacked37 ? compiledIntN37[i] : compiledInt37[i];
                }
                xx.p37 = xref37[q4_36];
                if (valCount38 < 255) {
                    q4_37 = isBitPacked38 ? compiledBytesN38[i] : compiledBytes38[i];
                }
                else if (valCount38 < 65535) {
                    q4_37 = isBitPacked38 ? compiledShortN38[i] : compiledShort38[i];
                }
                else {
                    q4_37 = isBitPacked38 ? compiledIntN38[i] : compiledInt38[i];
                }
                xx.p38 = xref38[q4_37];
                if (valCount39 < 255) {
                    q4_38 = isBitPacked39 ? compiledBytesN39[i] : compiledBytes39[i];
                }
                else if (valCount39 < 65535) {
                    q4_38 = isBitPacked39 ? compiledShortN39[i] : compiledShort39[i];
                }
                else {
                    q4_38 = isBitPacked39 ? compiledIntN39[i] : compiledInt39[i];
                }
                xx.p39 = xref39[q4_38];
                if (valCount40 < 255) {
                    q4_39 = isBitPacked40 ? compiledBytesN40[i] : compiledBytes40[i];
                }
                else if (valCount40 < 65535) {
                    q4_39 = isBitPacked40 ? compiledShortN40[i] : compiledShort40[i];
                }
                else {
                    q4_39 = isBitPacked40 ? compiledIntN40[i] : compiledInt40[i];
                }
                xx.p40 = xref40[q4_39];
                if (valCount41 < 255) {
                    q4_40 = isBitPacked41 ? compiledBytesN41[i] : compiledBytes41[i];
                }
                else if (valCount41 < 65535) {
                    q4_40 = isBitPacked41 ? compiledShortN41[i] : compiledShort41[i];
                }
                else {
                    q4_40 = isBitPacked41 ? compiledIntN41[i] : compiledInt41[i];
                }
                xx.p41 = xref41[q4_40];
                if (valCount42 < 255) {
                    q4_41 = isBitPacked42 ? compiledBytesN42[i] : compiledBytes42[i];
                }
                else if (valCount42 < 65535) {
                    q4_41 = isBitPacked42 ? compiledShortN42[i] : compiledShort42[i];
                }
                else {
                    q4_41 = isBitPacked42 ? compiledIntN42[i] : compiledInt42[i];
                }
                xx.p42 = xref42[q4_41];
                if (valCount43 < 255) {
                    q4_42 = isBitPacked43 ? compiledBytesN43[i] : compiledBytes43[i];
                }
                else if (valCount43 < 65535) {
                    q4_42 = isBitPacked43 ? compiledShortN43[i] : compiledShort43[i];
                }
                else {
                    q4_42 = isBitPacked43 ? compiledIntN43[i] : compiledInt43[i];
                }
                xx.p43 = xref43[q4_42];
                if (valCount44 < 255) {
                    q4_43 = isBitPacked44 ? compiledBytesN44[i] : compiledBytes44[i];
                }
                else if (valCount44 < 65535) {
                    q4_43 = isBitPacked44 ? compiledShortN44[i] : compiledShort44[i];
                }
                else {
                    q4_43 = isBitPacked44 ? compiledIntN44[i] : compiledInt44[i];
                }
                xx.p44 = xref44[q4_43];
                if (valCount45 < 255) {
                    q4_44 = isBitPacked45 ? compiledBytesN45[i] : compiledBytes45[i];
                }
                else if (valCount45 < 65535) {
                    q4_44 = isBitPacked45 ? compiledShortN45[i] : compiledShort45[i];
                }
                else {
                    q4_44 = isBitPacked45 ? compiledIntN45[i] : compiledInt45[i];
                }
                xx.p45 = xref45[q4_44];
                if (valCount46 < 255) {
                    q4_45 = isBitPacked46 ? compiledBytesN46[i] : compiledBytes46[i];
                }
                else if (valCount46 < 65535) {
                    q4_45 = isBitPacked46 ? compiledShortN46[i] : compiledShort46[i];
                }
                else {
                    q4_45 = isBitPacked46 ? compiledIntN46[i] : compiledInt46[i];
                }
                xx.p46 = xref46[q4_45];
                if (valCount47 < 255) {
                    q4_46 = isBitPacked47 ? compiledBytesN47[i] : compiledBytes47[i];
                }
                else if (valCount47 < 65535) {
                    q4_46 = isBitPacked47 ? compiledShortN47[i] : compiledShort47[i];
                }
                else {
                    q4_46 = isBitPacked47 ? compiledIntN47[i] : compiledInt47[i];
                }
                xx.p47 = xref47[q4_46];
                if (valCount48 < 255) {
                    q4_47 = isBitPacked48 ? compiledBytesN48[i] : compiledBytes48[i];
                }
                else if (valCount48 < 65535) {
                    q4_47 = isBitPacked48 ? compiledShortN48[i] : compiledShort48[i];
                }
                else {
                    q4_47 = isBitPacked48 ? compiledIntN48[i] : compiledInt48[i];
                }
                xx.p48 = xref48[q4_47];
                if (valCount49 < 255) {
                    q4_48 = isBitPacked49 ? compiledBytesN49[i] : compiledBytes49[i];
                }
                else if (valCount49 < 65535) {
                    q4_48 = isBitPacked49 ? compiledShortN49[i] : compiledShort49[i];
                }
                else {
                    q4_48 = isBitPacked49 ? compiledIntN49[i] : compiledInt49[i];
                }
                xx.p49 = xref49[q4_48];
                if (valCount50 < 255) {
                    q4_49 = isBitPacked50 ? compiledBytesN50[i] : compiledBytes50[i];
                }
                else if (valCount50 < 65535) {
                    q4_49 = isBitPacked50 ? compiledShortN50[i] : compiledShort50[i];
                }
                else {
                    q4_49 = isBitPacked50 ? compiledIntN50[i] : compiledInt50[i];
                }
                // After this lookup xx holds all fifty values for row i.
                xx.p50 = xref50[q4_49];
          // The second argument is true when any column holds its reserved code in this row, the
          // same test the fast path uses to give a row the trailing code.
          combinedColumn.Add(xx, q4_0   == valCount1   || q4_1   == valCount2   || q4_2   == valCount3   || q4_3   == valCount4   || q4_4   == valCount5   || q4_5   == valCount6   || q4_6   == valCount7   || q4_7   == valCount8   || q4_8   == valCount9   || q4_9   == valCount10   || q4_10   == valCount11   || q4_11   == valCount12   || q4_12   == valCount13   || q4_13   == valCount14   || q4_14   == valCount15   || q4_15   == valCount16   || q4_16   == valCount17   || q4_17   == valCount18   || q4_18   == valCount19   || q4_19   == valCount20   || q4_20   == valCount21   || q4_21   == valCount22   || q4_22   == valCount23   || q4_23   == valCount24   || q4_24   == valCount25   || q4_25   == valCount26   || q4_26   == valCount27   || q4_27   == valCount28   || q4_28   == valCount29   || q4_29   == valCount30   || q4_30   == valCount31   || q4_31   == valCount32   || q4_32   == valCount33   || q4_33   == valCount34   || q4_34   == valCount35   || q4_35   == valCount36   || q4_36   == valCount37   || q4_37   == valCount38   || q4_38   == valCount39   || q4_39   == valCount40   || q4_40   == valCount41   || q4_41   == valCount42   || q4_42   == valCount43   || q4_43   == valCount44   || q4_44   == valCount45   || q4_45   == valCount46   || q4_46   == valCount47   || q4_47   == valCount48   || q4_48   == valCount49   || q4_49   == valCount50 );
        } 

        // compileParallel runs once, after all rows have been added, to turn them into the
        // column's compiled form.
        combinedColumn.compileParallel(); 
      }

      // Combined name: the fifty source column names in column order.
      System.Text.StringBuilder sbName = new System.Text.StringBuilder();
      // Names are joined with "||", so the result records which columns were combined and in what
      // order.
      sbName.Append(_mp_col1.getColumnName());sbName.Append("||");sbName.Append(_mp_col2.getColumnName());sbName.Append("||");sbName.Append(_mp_col3.getColumnName());sbName.Append("||");sbName.Append(_mp_col4.getColumnName());sbName.Append("||");sbName.Append(_mp_col5.getColumnName());sbName.Append("||");sbName.Append(_mp_col6.getColumnName());sbName.Append("||");sbName.Append(_mp_col7.getColumnName());sbName.Append("||");sbName.Append(_mp_col8.getColumnName());sbName.Append("||");sbName.Append(_mp_col9.getColumnName());sbName.Append("||");sbName.Append(_mp_col10.getColumnName());sbName.Append("||");sbName.Append(_mp_col11.getColumnName());sbName.Append("||");sbName.Append(_mp_col12.getColumnName());sbName.Append("||");sbName.Append(_mp_col13.getColumnName());sbName.Append("||");sbName.Append(_mp_col14.getColumnName());sbName.Append("||");sbName.Append(_mp_col15.getColumnName());sbName.Append("||");sbName.Append(_mp_col16.getColumnName());sbName.Append("||");sbName.Append(_mp_col17.getColumnName());sbName.Append("||");sbName.Append(_mp_col18.getColumnName());sbName.Append("||");sbName.Append(_mp_col19.getColumnName());sbName.Append("||");sbName.Append(_mp_col20.getColumnName());sbName.Append("||");sbName.Append(_mp_col21.getColumnName());sbName.Append("||");sbName.Append(_mp_col22.getColumnName());sbName.Append("||");sbName.Append(_mp_col23.getColumnName());sbName.Append("||");sbName.Append(_mp_col24.getColumnName());sbName.Append("||");sbName.Append(_mp_col25.getColumnName());sbName.Append("||");sbName.Append(_mp_col26.getColumnName());sbName.Append("||");sbName.Append(_mp_col27.getColumnName());sbName.Append("||");sbName.Append(_mp_col28.getColumnName());sbName.Append("||");sbName.Append(_mp_col29.getColumnName());sbName.Append("||");sbName.Append(_mp_col30.getColumnName());sbName.Append("||");sbName.Append(_mp_col31.getColumnName());sbName.Append("||");sbName.Append(_mp_col32.getColumnName());sbName.Append("||");sbName.Append(_mp_col33.getColumnName());sbName.Append("||");sbName.Append(_mp_col34.getColumnName());sbName.Append("||");sbName.Append(_mp_col35.getColumnName());sbName.Append("||");sbName.Append(_mp_col36.getColumnName());sbName.Append("||");sbName.Append(_mp_col37.getColumnName());sbName.Append("||");sbName.Append(_mp_col38.getColumnName());sbName.Append("||");sbName.Append(_mp_col39.getColumnName());sbName.Append("||");sbName.Append(_mp_col40.getColumnName());sbName.Append("||");sbName.Append(_mp_col41.getColumnName());sbName.Append("||");sbName.Append(_mp_col42.getColumnName());sbName.Append("||");sbName.Append(_mp_col43.getColumnName());sbName.Append("||");sbName.Append(_mp_col44.getColumnName());sbName.Append("||");sbName.Append(_mp_col45.getColumnName());sbName.Append("||");sbName.Append(_mp_col46.getColumnName());sbName.Append("||");sbName.Append(_mp_col47.getColumnName());sbName.Append("||");sbName.Append(_mp_col48.getColumnName());sbName.Append("||");sbName.Append(_mp_col49.getColumnName());sbName.Append("||");sbName.Append(_mp_col50.getColumnName());
      // The table name is taken from column 1 alone.
      combinedColumn.setName(_mp_col1.getTableName(), sbName.ToString());
      // Flags the result as hidden.
      combinedColumn.setHidden(true);
      // Marks the result as a combined column.
      combinedColumn.combinedColumn = true;
      // Returns the column built by the fast path or the sequential loop; the generated-code route
      // returned earlier.
      return combinedColumn;

    }
 // Builds a C#-style type name, Join_50 followed by the fifty type arguments in angle brackets,
 // comma-separated, each from typeof(P).ToString(). It is static and needs no instance. With
 // System.Int32 arguments the result starts Join_50<System.Int32,System.Int32,… A type argument
 // that is itself generic appears in the runtime's backtick-and-bracket form rather than C#
 // syntax.
 public static String getDataTypeCS()
            {StringBuilder sb = new StringBuilder();
sb.Append("Join_50<");sb.Append(typeof(P1).ToString());
sb.Append(",");
sb.Append(typeof(P2).ToString());
sb.Append(",");
sb.Append(typeof(P3).ToString());
sb.Append(",");
sb.Append(typeof(P4).ToString());
sb.Append(",");
sb.Append(typeof(P5).ToString());
sb.Append(",");
sb.Append(typeof(P6).ToString());
sb.Append(",");
sb.Append(typeof(P7).ToString());
sb.Append(",");
sb.Append(typeof(P8).ToString());
sb.Append(",");
sb.Append(typeof(P9).ToString());
sb.Append(",");
sb.Append(typeof(P10).ToString());
sb.Append(",");
sb.Append(typeof(P11).ToString());
sb.Append(",");
sb.Append(typeof(P12).ToString());
sb.Append(",");
sb.Append(typeof(P13).ToString());
sb.Append(",");
sb.Append(typeof(P14).ToString());
sb.Append(",");
sb.Append(typeof(P15).ToString());
sb.Append(",");
sb.Append(typeof(P16).ToString());
sb.Append(",");
sb.Append(typeof(P17).ToString());
sb.Append(",");
sb.Append(typeof(P18).ToString());
sb.Append(",");
sb.Append(typeof(P19).ToString());
sb.Append(",");
sb.Append(typeof(P20).ToString());
sb.Append(",");
sb.Append(typeof(P21).ToString());
sb.Append(",");
sb.Append(typeof(P22).ToString());
sb.Append(",");
sb.Append(typeof(P23).ToString());
sb.Append(",");
sb.Append(typeof(P24).ToString());
sb.Append(",");
sb.Append(typeof(P25).ToString());
sb.Append(",");
sb.Append(typeof(P26).ToString());
sb.Append(",");
sb.Append(typeof(P27).ToString());
sb.Append(",");
sb.Append(typeof(P28).ToString());
sb.Append(",");
sb.Append(typeof(P29).ToString());
sb.Append(",");
sb.Append(typeof(P30).ToString());
sb.Append(",");
sb.Append(typeof(P31).ToString());
sb.Append(",");
sb.Append(typeof(P32).ToString());
sb.Append(",");
sb.Append(typeof(P33).ToString());
sb.Append(",");
sb.Append(typeof(P34).ToString());
sb.Append(",");
sb.Append(typeof(P35).ToString());
sb.Append(",");
sb.Append(typeof(P36).ToString());
sb.Append(",");
sb.Append(typeof(P37).ToString());
sb.Append(",");
sb.Append(typeof(P38).ToString());
sb.Append(",");
sb.Append(typeof(P39).ToString());
sb.Append(",");
sb.Append(typeof(P40).ToString());
sb.Append(",");
sb.Append(typeof(P41).ToString());
sb.Append(",");
sb.Append(typeof(P42).ToString());
sb.Append(",");
sb.Append(typeof(P43).ToString());
sb.Append(",");
sb.Append(typeof(P44).ToString());
sb.Append(",");
sb.Append(typeof(P45).ToString());
sb.Append(",");
sb.Append(typeof(P46).ToString());
sb.Append(",");
sb.Append(typeof(P47).ToString());
sb.Append(",");
sb.Append(typeof(P48).ToString());
sb.Append(",");
sb.Append(typeof(P49).ToString());
sb.Append(",");
sb.Append(typeof(P50).ToString());
// The closing bracket completes the name; Join_50 itself gets no namespace prefix, unlike the
// runtime name passed to setDataType.
sb.Append(">");
return sb.ToString();
 }

            // Sum of the per-field values from Util.getStringLength, taken in field order; each
            // field contributes whatever that helper returns for its type and value.
            public int getStringLength()
            {

                // Each call is generic over its field's own type, so the helper can treat strings
                // and other types differently.
                return Util.getStringLength<P1>(p1)+Util.getStringLength<P2>(p2)+Util.getStringLength<P3>(p3)+Util.getStringLength<P4>(p4)+Util.getStringLength<P5>(p5)+Util.getStringLength<P6>(p6)+Util.getStringLength<P7>(p7)+Util.getStringLength<P8>(p8)+Util.getStringLength<P9>(p9)+Util.getStringLength<P10>(p10)+Util.getStringLength<P11>(p11)+Util.getStringLength<P12>(p12)+Util.getStringLength<P13>(p13)+Util.getStringLength<P14>(p14)+Util.getStringLength<P15>(p15)+Util.getStringLength<P16>(p16)+Util.getStringLength<P17>(p17)+Util.getStringLength<P18>(p18)+Util.getStringLength<P19>(p19)+Util.getStringLength<P20>(p20)+Util.getStringLength<P21>(p21)+Util.getStringLength<P22>(p22)+Util.getStringLength<P23>(p23)+Util.getStringLength<P24>(p24)+Util.getStringLength<P25>(p25)+Util.getStringLength<P26>(p26)+Util.getStringLength<P27>(p27)+Util.getStringLength<P28>(p28)+Util.getStringLength<P29>(p29)+Util.getStringLength<P30>(p30)+Util.getStringLength<P31>(p31)+Util.getStringLength<P32>(p32)+Util.getStringLength<P33>(p33)+Util.getStringLength<P34>(p34)+Util.getStringLength<P35>(p35)+Util.getStringLength<P36>(p36)+Util.getStringLength<P37>(p37)+Util.getStringLength<P38>(p38)+Util.getStringLength<P39>(p39)+Util.getStringLength<P40>(p40)+Util.getStringLength<P41>(p41)+Util.getStringLength<P42>(p42)+Util.getStringLength<P43>(p43)+Util.getStringLength<P44>(p44)+Util.getStringLength<P45>(p45)+Util.getStringLength<P46>(p46)+Util.getStringLength<P47>(p47)+Util.getStringLength<P48>(p48)+Util.getStringLength<P49>(p49)+Util.getStringLength<P50>(p50);}

                // Sum of Util.getSize over the fifty type arguments. It depends only on the types,
                // not on field values, so every instance of one closed type returns the same
                // number, and nothing for padding or alignment is added here.
                public int getStructSize()
                {
                    return Util.getSize<P1>()+Util.getSize<P2>()+Util.getSize<P3>()+Util.getSize<P4>()+Util.getSize<P5>()+Util.getSize<P6>()+Util.getSize<P7>()+Util.getSize<P8>()+Util.getSize<P9>()+Util.getSize<P10>()+Util.getSize<P11>()+Util.getSize<P12>()+Util.getSize<P13>()+Util.getSize<P14>()+Util.getSize<P15>()+Util.getSize<P16>()+Util.getSize<P17>()+Util.getSize<P18>()+Util.getSize<P19>()+Util.getSize<P20>()+Util.getSize<P21>()+Util.getSize<P22>()+Util.getSize<P23>()+Util.getSize<P24>()+Util.getSize<P25>()+Util.getSize<P26>()+Util.getSize<P27>()+Util.getSize<P28>()+Util.getSize<P29>()+Util.getSize<P30>()+Util.getSize<P31>()+Util.getSize<P32>()+Util.getSize<P33>()+Util.getSize<P34>()+Util.getSize<P35>()+Util.getSize<P36>()+Util.getSize<P37>()+Util.getSize<P38>()+Util.getSize<P39>()+Util.getSize<P40>()+Util.getSize<P41>()+Util.getSize<P42>()+Util.getSize<P43>()+Util.getSize<P44>()+Util.getSize<P45>()+Util.getSize<P46>()+Util.getSize<P47>()+Util.getSize<P48>()+Util.getSize<P49>()+Util.getSize<P50>();}
            // True as soon as Util.isString reports any type argument as a string.
            public bool containsStrings()
            {
                // || stops at the first match, so the types after it are not checked; like
                // getStructSize it reads no field values.
                return Util.isString<P1>()||Util.isString<P2>()||Util.isString<P3>()||Util.isString<P4>()||Util.isString<P5>()||Util.isString<P6>()||Util.isString<P7>()||Util.isString<P8>()||Util.isString<P9>()||Util.isString<P10>()||Util.isString<P11>()||Util.isString<P12>()||Util.isString<P13>()||Util.isString<P14>()||Util.isString<P15>()||Util.isString<P16>()||Util.isString<P17>()||Util.isString<P18>()||Util.isString<P19>()||Util.isString<P20>()||Util.isString<P21>()||Util.isString<P22>()||Util.isString<P23>()||Util.isString<P24>()||Util.isString<P25>()||Util.isString<P26>()||Util.isString<P27>()||Util.isString<P28>()||Util.isString<P29>()||Util.isString<P30>()||Util.isString<P31>()||Util.isString<P32>()||Util.isString<P33>()||Util.isString<P34>()||Util.isString<P35>()||Util.isString<P36>()||Util.isString<P37>()||Util.isString<P38>()||Util.isString<P39>()||Util.isString<P40>()||Util.isString<P41>()||Util.isString<P42>()||Util.isString<P43>()||Util.isString<P44>()||Util.isString<P45>()||Util.isString<P46>()||Util.isString<P47>()||Util.isString<P48>()||Util.isString<P49>()||Util.isString<P50>() ;
                }
}
}
