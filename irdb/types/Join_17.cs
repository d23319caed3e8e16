/*
 * Defines a value-type key of seventeen fields that compares them lexicographically, and a builder
 * that merges seventeen source columns into one combined column. constructColumn reads each row's
 * per-column integer codes, where a code equal to that column's value count means null, and packs
 * the seventeen codes into one long with column 1 most significant. Above 500,000 rows with a
 * range that fits a long, it finds distinct non-null keys via a shared bitmap or a sort, numbers
 * them in ascending order and stores each row as an index. Other inputs go to generated code or
 * are added row by row.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System.Collections.Concurrent;
using System.Text;
using irdb.sort;

namespace irdb
{
    /// <summary>
    /// A value-type key holding one value per source column. Equality, ordering and hashing all
    /// work field by field through the static comparers below, so two keys are equal only when all
    /// 17 positions match. Because it is a struct, every assignment copies all 17 fields.
    /// constructColumn relies on that when it reuses one scratch instance per loop and stores it
    /// into arrays or passes it to Add.
    /// </summary>
    public struct Join_17<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17> :
   IComparable<Join_17<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17>>,
   IEquatable<Join_17<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17>>,
   JSMeasurer
   where P1 : IComparable<P1>, IEquatable<P1>
   where P2 : IComparable<P2>, IEquatable<P2>
   where P3 : IComparable<P3>, IEquatable<P3>
   where P4 : IComparable<P4>, IEquatable<P4>
   where P5 : IComparable<P5>, IEquatable<P5>
   where P6 : IComparable<P6>, IEquatable<P6>
   where P7 : IComparable<P7>, IEquatable<P7>
   where P8 : IComparable<P8>, IEquatable<P8>
   where P9 : IComparable<P9>, IEquatable<P9>
   where P10 : IComparable<P10>, IEquatable<P10>
   where P11 : IComparable<P11>, IEquatable<P11>
   where P12 : IComparable<P12>, IEquatable<P12>
   where P13 : IComparable<P13>, IEquatable<P13>
   where P14 : IComparable<P14>, IEquatable<P14>
   where P15 : IComparable<P15>, IEquatable<P15>
   where P16 : IComparable<P16>, IEquatable<P16>
   where P17 : IComparable<P17>, IEquatable<P17> {
        /// <summary>
        /// These fields are public and mutable, and constructColumn fills them directly on a
        /// default instance rather than through the constructor. p1 is the most significant field
        /// both for CompareTo and for the packed integer key built in constructColumn.
        /// </summary>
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
        /// <summary>
        /// p17 is the least significant field. CompareTo reaches it only when the first sixteen
        /// fields compare equal, and in the packed key it is the digit added without a place value.
        /// </summary>
        public P17 p17;

        /// <summary>
        /// A static field of a generic struct exists once per closed type. Each distinct
        /// combination of P1..P17 therefore fetches its seventeen comparers from Util a single
        /// time, when the type initializes, and every instance shares them. Equals and GetHashCode
        /// both go through these same equality comparers, so keys that compare equal also hash
        /// alike.
        /// </summary>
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

        /// <summary>
        /// These are the ordering comparers, one per field, and only CompareTo uses them. Like the
        /// equality comparers, each is resolved once per closed generic type through
        /// Util.getDefaultComparer.
        /// </summary>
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


        /// <summary>
        /// Copies each argument into the field at the same position. It does no validation and no
        /// null handling of its own.
        /// </summary>
        private Join_17(P1 p1, P2 p2, P3 p3, P4 p4, P5 p5, P6 p6, P7 p7, P8 p8, P9 p9, P10 p10, P11 p11, P12 p12, P13 p13, P14 p14, P15 p15, P16 p16, P17 p17) {
            this.p1 = p1;
            this.p2 = p2;
            this.p3 = p3;
            this.p4 = p4;
            this.p5 = p5;
            this.p6 = p6;
            this.p7 = p7;
            this.p8 = p8;
            this.p9 = p9;
            this.p10 = p10;
            this.p11 = p11;
            this.p12 = p12;
            this.p13 = p13;
            this.p14 = p14;
            this.p15 = p15;
            this.p16 = p16;
            this.p17 = p17;
        }

        /// <summary>
        /// Two keys are equal only when every field pair matches under that field's equality
        /// comparer. How a null field value is treated is decided entirely by the comparer returned
        /// from Util.
        /// </summary>
        public bool Equals(Join_17<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17> that) {
            // The && chain stops at the first field that differs. Keys that already differ in p1
            // cost one comparison, while keys that are fully equal cost seventeen.
            return
                p1Equality.Equals(this.p1, that.p1) &&
                p2Equality.Equals(this.p2, that.p2) &&
                p3Equality.Equals(this.p3, that.p3) &&
                p4Equality.Equals(this.p4, that.p4) &&
                p5Equality.Equals(this.p5, that.p5) &&
                p6Equality.Equals(this.p6, that.p6) &&
                p7Equality.Equals(this.p7, that.p7) &&
                p8Equality.Equals(this.p8, that.p8) &&
                p9Equality.Equals(this.p9, that.p9) &&
                p10Equality.Equals(this.p10, that.p10) &&
                p11Equality.Equals(this.p11, that.p11) &&
                p12Equality.Equals(this.p12, that.p12) &&
                p13Equality.Equals(this.p13, that.p13) &&
                p14Equality.Equals(this.p14, that.p14) &&
                p15Equality.Equals(this.p15, that.p15) &&
                p16Equality.Equals(this.p16, that.p16) &&
                p17Equality.Equals(this.p17, that.p17) ;
        }

        /// <summary>
        /// Both operators defer to Equals, so == and != use the same per-field comparers. They do
        /// not perform a reference or bitwise test.
        /// </summary>
        public static bool operator ==(Join_17<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17> lhs, Join_17<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17> rhs) {
            return lhs.Equals(rhs);
        }
        public static bool operator !=(Join_17<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17> lhs, Join_17<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17> rhs) {
            return !lhs.Equals(rhs);
        }

        /// <summary>
        /// Gives a lexicographic ordering. Fields are compared from p1 to p17, and the first
        /// nonzero comparer result is returned unchanged. Callers therefore see that comparer's own
        /// sign and magnitude, not a value normalized to -1 or 1.
        /// </summary>
        public int CompareTo(Join_17<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17> other) {
            int result;

            // Suppose p1Comp reports two keys equal and p2Comp reports this key's p2 as smaller.
            // The method then returns p2Comp's negative result without looking at p3 onward. Only
            // when all 17 comparers return 0 does the method return 0.
            result = p1Comp.Compare(this.p1, other.p1);
            if (result == 0) {
                result = p2Comp.Compare(this.p2, other.p2);
                if (result == 0) {
                    result = p3Comp.Compare(this.p3, other.p3);
                    if (result == 0) {
                        result = p4Comp.Compare(this.p4, other.p4);
                        if (result == 0) {
                            result = p5Comp.Compare(this.p5, other.p5);
                            if (result == 0) {
                                result = p6Comp.Compare(this.p6, other.p6);
                                if (result == 0) {
                                    result = p7Comp.Compare(this.p7, other.p7);
                                    if (result == 0) {
                                        result = p8Comp.Compare(this.p8, other.p8);
                                        if (result == 0) {
                                            result = p9Comp.Compare(this.p9, other.p9);
                                            if (result == 0) {
                                                result = p10Comp.Compare(this.p10, other.p10);
                                                if (result == 0) {
                                                    result = p11Comp.Compare(this.p11, other.p11);
                                                    if (result == 0) {
                                                        result = p12Comp.Compare(this.p12, other.p12);
                                                        if (result == 0) {
                                                            result = p13Comp.Compare(this.p13, other.p13);
                                                            if (result == 0) {
                                                                result = p14Comp.Compare(this.p14, other.p14);
                                                                if (result == 0) {
                                                                    result = p15Comp.Compare(this.p15, other.p15);
                                                                    if (result == 0) {
                                                                        result = p16Comp.Compare(this.p16, other.p16);
                                                                        if (result == 0) {
                                                                            result = p17Comp.Compare(this.p17, other.p17);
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
            return result;
        }


        /// <summary>
        /// Combines the 17 field hashes as a weighted sum, with each hash multiplied by its own
        /// fixed constant. Because the weights differ, the same values placed in different fields
        /// usually give different totals. The hashes come from the same comparers Equals uses, so
        /// equal keys always produce equal hash codes.
        /// </summary>
        override public int GetHashCode() {
            return
                p1Equality.GetHashCode(p1) * 40239131 +
                p2Equality.GetHashCode(p2) * 74293 +
                p3Equality.GetHashCode(p3) * 901 +
                p4Equality.GetHashCode(p4) * 39134129 +
                p5Equality.GetHashCode(p5) * 213449 +
                p6Equality.GetHashCode(p6) * 3812379 +
                p7Equality.GetHashCode(p7) * 1103 +
                p8Equality.GetHashCode(p8) * 1327 +
                p9Equality.GetHashCode(p9) * 1597 +
                p10Equality.GetHashCode(p10) * 1931 +
                p11Equality.GetHashCode(p11) * 2333 +
                p12Equality.GetHashCode(p12) * 2801 +
                p13Equality.GetHashCode(p13) * 3371 +
                p14Equality.GetHashCode(p14) * 4049 +
                p15Equality.GetHashCode(p15) * 4861 +
                p16Equality.GetHashCode(p16) * 5839 +
                p17Equality.GetHashCode(p17) * 7013 ;
        }




        /// <summary>
        /// Builds one combined column whose value for each row is the 17-field key taken from that
        /// row of every source column. It returns null when the row counts disagree. On the packed
        /// path the result is dictionary-encoded: outputXref holds the distinct non-null keys in
        /// ascending key order, and each row stores an index into it. The index uniqueValues stands
        /// for a row in which any source column is null.
        /// </summary>
        public static InMemoryColumn<Join_17<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17>> constructColumn(
    InMemoryColumnBase p_col1,
    InMemoryColumnBase p_col2,
    InMemoryColumnBase p_col3,
    InMemoryColumnBase p_col4,
    InMemoryColumnBase p_col5,
    InMemoryColumnBase p_col6,
    InMemoryColumnBase p_col7,
    InMemoryColumnBase p_col8,
    InMemoryColumnBase p_col9,
    InMemoryColumnBase p_col10,
    InMemoryColumnBase p_col11,
    InMemoryColumnBase p_col12,
    InMemoryColumnBase p_col13,
    InMemoryColumnBase p_col14,
    InMemoryColumnBase p_col15,
    InMemoryColumnBase p_col16,
    InMemoryColumnBase p_col17
) {
            // Each argument must really be an InMemoryColumn of the matching type parameter. A
            // mismatch throws InvalidCastException here, before any work is done. A null argument
            // passes the cast and fails at the first method call made on it.
            InMemoryColumn<P1> col1 = (InMemoryColumn<P1>)p_col1;
            InMemoryColumn<P2> col2 = (InMemoryColumn<P2>)p_col2;
            InMemoryColumn<P3> col3 = (InMemoryColumn<P3>)p_col3;
            InMemoryColumn<P4> col4 = (InMemoryColumn<P4>)p_col4;
            InMemoryColumn<P5> col5 = (InMemoryColumn<P5>)p_col5;
            InMemoryColumn<P6> col6 = (InMemoryColumn<P6>)p_col6;
            InMemoryColumn<P7> col7 = (InMemoryColumn<P7>)p_col7;
            InMemoryColumn<P8> col8 = (InMemoryColumn<P8>)p_col8;
            InMemoryColumn<P9> col9 = (InMemoryColumn<P9>)p_col9;
            InMemoryColumn<P10> col10 = (InMemoryColumn<P10>)p_col10;
            InMemoryColumn<P11> col11 = (InMemoryColumn<P11>)p_col11;
            InMemoryColumn<P12> col12 = (InMemoryColumn<P12>)p_col12;
            InMemoryColumn<P13> col13 = (InMemoryColumn<P13>)p_col13;
            InMemoryColumn<P14> col14 = (InMemoryColumn<P14>)p_col14;
            InMemoryColumn<P15> col15 = (InMemoryColumn<P15>)p_col15;
            InMemoryColumn<P16> col16 = (InMemoryColumn<P16>)p_col16;
            InMemoryColumn<P17> col17 = (InMemoryColumn<P17>)p_col17;

            // Every column is checked against col1's row count, and any mismatch returns null
            // instead of throwing, so callers must test the result. Once the counts are equal, the
            // same row index can be read from every column's code arrays below.
            if (col1.getRowCount() != col2.getRowCount()) return null;
            if (col1.getRowCount() != col3.getRowCount()) return null;
            if (col1.getRowCount() != col4.getRowCount()) return null;
            if (col1.getRowCount() != col5.getRowCount()) return null;
            if (col1.getRowCount() != col6.getRowCount()) return null;
            if (col1.getRowCount() != col7.getRowCount()) return null;
            if (col1.getRowCount() != col8.getRowCount()) return null;
            if (col1.getRowCount() != col9.getRowCount()) return null;
            if (col1.getRowCount() != col10.getRowCount()) return null;
            if (col1.getRowCount() != col11.getRowCount()) return null;
            if (col1.getRowCount() != col12.getRowCount()) return null;
            if (col1.getRowCount() != col13.getRowCount()) return null;
            if (col1.getRowCount() != col14.getRowCount()) return null;
            if (col1.getRowCount() != col15.getRowCount()) return null;
            if (col1.getRowCount() != col16.getRowCount()) return null;
            if (col1.getRowCount() != col17.getRowCount()) return null;

            // The result starts empty. Depending on the path taken, it is filled either all at
            // once through setXref and setCompiledValues, or row by row through Add followed by
            // compileParallel.
            InMemoryColumn<Join_17<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17>> result = new InMemoryColumn<Join_17<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17>>();
            Join_17<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17> dummy = default(Join_17<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17>);
            // The data type string is the runtime name of this closed generic struct. It is taken
            // from a default instance because GetType needs a value to call on.
            result.setDataType(dummy.GetType().ToString());

            // Each xref array maps a column's integer code back to its value. Decoding a packed
            // key later reads one entry from each of these arrays, indexed by the code recovered
            // for that column.
            P1[] xref1 = col1.xref;
            P2[] xref2 = col2.xref;
            P3[] xref3 = col3.xref;
            P4[] xref4 = col4.xref;
            P5[] xref5 = col5.xref;
            P6[] xref6 = col6.xref;
            P7[] xref7 = col7.xref;
            P8[] xref8 = col8.xref;
            P9[] xref9 = col9.xref;
            P10[] xref10 = col10.xref;
            P11[] xref11 = col11.xref;
            P12[] xref12 = col12.xref;
            P13[] xref13 = col13.xref;
            P14[] xref14 = col14.xref;
            P15[] xref15 = col15.xref;
            P16[] xref16 = col16.xref;
            P17[] xref17 = col17.xref;




            // A value count is the number of distinct values in a column. Throughout this method,
            // a code equal to its column's value count marks a null in that row. Valid codes
            // therefore run from 0 to valCount - 1, and every column contributes 1 + valCount
            // possible digits to the packed key.
            int valCount1 = col1.getValueCount();
            int valCount2 = col2.getValueCount();
            int valCount3 = col3.getValueCount();
            int valCount4 = col4.getValueCount();
            int valCount5 = col5.getValueCount();
            int valCount6 = col6.getValueCount();
            int valCount7 = col7.getValueCount();
            int valCount8 = col8.getValueCount();
            int valCount9 = col9.getValueCount();
            int valCount10 = col10.getValueCount();
            int valCount11 = col11.getValueCount();
            int valCount12 = col12.getValueCount();
            int valCount13 = col13.getValueCount();
            int valCount14 = col14.getValueCount();
            int valCount15 = col15.getValueCount();
            int valCount16 = col16.getValueCount();
            int valCount17 = col17.getValueCount();

            // All six code arrays are fetched for every column. Each read below picks one of them
            // for the column, based on its value count and isBitPacked.
            byte[] compiledBytes1 = col1.getCompiledValuedArraybyte();
            byte[] compiledBytes2 = col2.getCompiledValuedArraybyte();
            byte[] compiledBytes3 = col3.getCompiledValuedArraybyte();
            byte[] compiledBytes4 = col4.getCompiledValuedArraybyte();
            byte[] compiledBytes5 = col5.getCompiledValuedArraybyte();
            byte[] compiledBytes6 = col6.getCompiledValuedArraybyte();
            byte[] compiledBytes7 = col7.getCompiledValuedArraybyte();
            byte[] compiledBytes8 = col8.getCompiledValuedArraybyte();
            byte[] compiledBytes9 = col9.getCompiledValuedArraybyte();
            byte[] compiledBytes10 = col10.getCompiledValuedArraybyte();
            byte[] compiledBytes11 = col11.getCompiledValuedArraybyte();
            byte[] compiledBytes12 = col12.getCompiledValuedArraybyte();
            byte[] compiledBytes13 = col13.getCompiledValuedArraybyte();
            byte[] compiledBytes14 = col14.getCompiledValuedArraybyte();
            byte[] compiledBytes15 = col15.getCompiledValuedArraybyte();
            byte[] compiledBytes16 = col16.getCompiledValuedArraybyte();
            byte[] compiledBytes17 = col17.getCompiledValuedArraybyte();

            ushort[] compiledShort1 = col1.getCompiledValuedArrayushort();
            ushort[] compiledShort2 = col2.getCompiledValuedArrayushort();
            ushort[] compiledShort3 = col3.getCompiledValuedArrayushort();
            ushort[] compiledShort4 = col4.getCompiledValuedArrayushort();
            ushort[] compiledShort5 = col5.getCompiledValuedArrayushort();
            ushort[] compiledShort6 = col6.getCompiledValuedArrayushort();
            ushort[] compiledShort7 = col7.getCompiledValuedArrayushort();
            ushort[] compiledShort8 = col8.getCompiledValuedArrayushort();
            ushort[] compiledShort9 = col9.getCompiledValuedArrayushort();
            ushort[] compiledShort10 = col10.getCompiledValuedArrayushort();
            ushort[] compiledShort11 = col11.getCompiledValuedArrayushort();
            ushort[] compiledShort12 = col12.getCompiledValuedArrayushort();
            ushort[] compiledShort13 = col13.getCompiledValuedArrayushort();
            ushort[] compiledShort14 = col14.getCompiledValuedArrayushort();
            ushort[] compiledShort15 = col15.getCompiledValuedArrayushort();
            ushort[] compiledShort16 = col16.getCompiledValuedArrayushort();
            ushort[] compiledShort17 = col17.getCompiledValuedArrayushort();

            int[] compiledInt1 = col1.getCompiledValuedArrayint();
            int[] compiledInt2 = col2.getCompiledValuedArrayint();
            int[] compiledInt3 = col3.getCompiledValuedArrayint();
            int[] compiledInt4 = col4.getCompiledValuedArrayint();
            int[] compiledInt5 = col5.getCompiledValuedArrayint();
            int[] compiledInt6 = col6.getCompiledValuedArrayint();
            int[] compiledInt7 = col7.getCompiledValuedArrayint();
            int[] compiledInt8 = col8.getCompiledValuedArrayint();
            int[] compiledInt9 = col9.getCompiledValuedArrayint();
            int[] compiledInt10 = col10.getCompiledValuedArrayint();
            int[] compiledInt11 = col11.getCompiledValuedArrayint();
            int[] compiledInt12 = col12.getCompiledValuedArrayint();
            int[] compiledInt13 = col13.getCompiledValuedArrayint();
            int[] compiledInt14 = col14.getCompiledValuedArrayint();
            int[] compiledInt15 = col15.getCompiledValuedArrayint();
            int[] compiledInt16 = col16.getCompiledValuedArrayint();
            int[] compiledInt17 = col17.getCompiledValuedArrayint();

            // The byten, ushortn and intn holders are indexed like arrays. They are the ones read
            // when a column reports isBitPacked, at the same width the plain arrays would have.
            byten compiledBytesN1 = col1.getCompiledValuedArraybyten();
            byten compiledBytesN2 = col2.getCompiledValuedArraybyten();
            byten compiledBytesN3 = col3.getCompiledValuedArraybyten();
            byten compiledBytesN4 = col4.getCompiledValuedArraybyten();
            byten compiledBytesN5 = col5.getCompiledValuedArraybyten();
            byten compiledBytesN6 = col6.getCompiledValuedArraybyten();
            byten compiledBytesN7 = col7.getCompiledValuedArraybyten();
            byten compiledBytesN8 = col8.getCompiledValuedArraybyten();
            byten compiledBytesN9 = col9.getCompiledValuedArraybyten();
            byten compiledBytesN10 = col10.getCompiledValuedArraybyten();
            byten compiledBytesN11 = col11.getCompiledValuedArraybyten();
            byten compiledBytesN12 = col12.getCompiledValuedArraybyten();
            byten compiledBytesN13 = col13.getCompiledValuedArraybyten();
            byten compiledBytesN14 = col14.getCompiledValuedArraybyten();
            byten compiledBytesN15 = col15.getCompiledValuedArraybyten();
            byten compiledBytesN16 = col16.getCompiledValuedArraybyten();
            byten compiledBytesN17 = col17.getCompiledValuedArraybyten();

            ushortn compiledShortN1 = col1.getCompiledValuedArrayushortn();
            ushortn compiledShortN2 = col2.getCompiledValuedArrayushortn();
            ushortn compiledShortN3 = col3.getCompiledValuedArrayushortn();
            ushortn compiledShortN4 = col4.getCompiledValuedArrayushortn();
            ushortn compiledShortN5 = col5.getCompiledValuedArrayushortn();
            ushortn compiledShortN6 = col6.getCompiledValuedArrayushortn();
            ushortn compiledShortN7 = col7.getCompiledValuedArrayushortn();
            ushortn compiledShortN8 = col8.getCompiledValuedArrayushortn();
            ushortn compiledShortN9 = col9.getCompiledValuedArrayushortn();
            ushortn compiledShortN10 = col10.getCompiledValuedArrayushortn();
            ushortn compiledShortN11 = col11.getCompiledValuedArrayushortn();
            ushortn compiledShortN12 = col12.getCompiledValuedArrayushortn();
            ushortn compiledShortN13 = col13.getCompiledValuedArrayushortn();
            ushortn compiledShortN14 = col14.getCompiledValuedArrayushortn();
            ushortn compiledShortN15 = col15.getCompiledValuedArrayushortn();
            ushortn compiledShortN16 = col16.getCompiledValuedArrayushortn();
            ushortn compiledShortN17 = col17.getCompiledValuedArrayushortn();

            intn compiledIntN1 = col1.getCompiledValuedArrayintn();
            intn compiledIntN2 = col2.getCompiledValuedArrayintn();
            intn compiledIntN3 = col3.getCompiledValuedArrayintn();
            intn compiledIntN4 = col4.getCompiledValuedArrayintn();
            intn compiledIntN5 = col5.getCompiledValuedArrayintn();
            intn compiledIntN6 = col6.getCompiledValuedArrayintn();
            intn compiledIntN7 = col7.getCompiledValuedArrayintn();
            intn compiledIntN8 = col8.getCompiledValuedArrayintn();
            intn compiledIntN9 = col9.getCompiledValuedArrayintn();
            intn compiledIntN10 = col10.getCompiledValuedArrayintn();
            intn compiledIntN11 = col11.getCompiledValuedArrayintn();
            intn compiledIntN12 = col12.getCompiledValuedArrayintn();
            intn compiledIntN13 = col13.getCompiledValuedArrayintn();
            intn compiledIntN14 = col14.getCompiledValuedArrayintn();
            intn compiledIntN15 = col15.getCompiledValuedArrayintn();
            intn compiledIntN16 = col16.getCompiledValuedArrayintn();
            intn compiledIntN17 = col17.getCompiledValuedArrayintn();

            bool isBitPacked1 = col1.isBitPacked();
            bool isBitPacked2 = col2.isBitPacked();
            bool isBitPacked3 = col3.isBitPacked();
            bool isBitPacked4 = col4.isBitPacked();
            bool isBitPacked5 = col5.isBitPacked();
            bool isBitPacked6 = col6.isBitPacked();
            bool isBitPacked7 = col7.isBitPacked();
            bool isBitPacked8 = col8.isBitPacked();
            bool isBitPacked9 = col9.isBitPacked();
            bool isBitPacked10 = col10.isBitPacked();
            bool isBitPacked11 = col11.isBitPacked();
            bool isBitPacked12 = col12.isBitPacked();
            bool isBitPacked13 = col13.isBitPacked();
            bool isBitPacked14 = col14.isBitPacked();
            bool isBitPacked15 = col15.isBitPacked();
            bool isBitPacked16 = col16.isBitPacked();
            bool isBitPacked17 = col17.isBitPacked();

            // rowCount is taken from col1, which the checks above have made equal to every other
            // column's count. It bounds every row loop that follows.
            int rowCount = col1.getRowCount();



            // The product of (1 + valCount) over all columns is the number of possible packed
            // keys, counting the null code of each column. It is tracked twice: test holds it as a
            // double, which cannot wrap, and groupCardinality holds it as a long, which is only
            // relied on when test shows the product stays in range.
            double test = 1L;
            long groupCardinality = 1;

            // For example, with two distinct values in every column each factor is 3. After all 17
            // factors, groupCardinality is 3^17 = 129,140,163, and test holds the same value.
            test *= (1 + valCount1);
            groupCardinality *= (1 + valCount1);

            test *= (1 + valCount2);
            groupCardinality *= (1 + valCount2);

            test *= (1 + valCount3);
            groupCardinality *= (1 + valCount3);

            test *= (1 + valCount4);
            groupCardinality *= (1 + valCount4);

            test *= (1 + valCount5);
            groupCardinality *= (1 + valCount5);

            test *= (1 + valCount6);
            groupCardinality *= (1 + valCount6);

            test *= (1 + valCount7);
            groupCardinality *= (1 + valCount7);

            test *= (1 + valCount8);
            groupCardinality *= (1 + valCount8);

            test *= (1 + valCount9);
            groupCardinality *= (1 + valCount9);

            test *= (1 + valCount10);
            groupCardinality *= (1 + valCount10);

            test *= (1 + valCount11);
            groupCardinality *= (1 + valCount11);

            test *= (1 + valCount12);
            groupCardinality *= (1 + valCount12);

            test *= (1 + valCount13);
            groupCardinality *= (1 + valCount13);

            test *= (1 + valCount14);
            groupCardinality *= (1 + valCount14);

            test *= (1 + valCount15);
            groupCardinality *= (1 + valCount15);

            test *= (1 + valCount16);
            groupCardinality *= (1 + valCount16);

            test *= (1 + valCount17);
            groupCardinality *= (1 + valCount17);


            // Each parallel phase below splits its range into this many contiguous chunks, and
            // each Parallel.For iteration processes one chunk.
            int parallel_chunks = 32;

            // Seventeen codes can be packed into one long only if the key range stays below 9e18,
            // which is under long.MaxValue (about 9.22e18). That keeps every place value and every
            // packed key from wrapping. When the test fails, the packed path is not taken.
            bool longRadix = (test < 9e18);
            int uniqueValues;
            Join_17<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17>[] outputXref;
            // The packed path requires more than 500,000 rows, a key range that fits a long, and
            // CombinedColumnConstructor.disableFastConstruction switched off. It finds the
            // distinct keys, gives each one an index, and writes per-row indexes straight into the
            // result.
            if ((longRadix) && (rowCount) > 500000 && !CombinedColumnConstructor.disableFastConstruction) {

                uniqueValues = 0;
                DictionarySlim.DictionaryInt<long> lookupDict = null;
                outputXref = null;
                long firstElement = 1L;
                // These are mixed-radix place values. The last column is the least significant
                // digit, and each earlier column's place value is the product of (1 + valCount)
                // over every column after it. radix1P is therefore groupCardinality divided by (1
                // + valCount1), which keeps every packed key below groupCardinality.
                long radix16P = firstElement * (1 + col17.getValueCount());
                long radix15P = radix16P * (1 + col16.getValueCount());
                long radix14P = radix15P * (1 + col15.getValueCount());
                long radix13P = radix14P * (1 + col14.getValueCount());
                long radix12P = radix13P * (1 + col13.getValueCount());
                long radix11P = radix12P * (1 + col12.getValueCount());
                long radix10P = radix11P * (1 + col11.getValueCount());
                long radix9P = radix10P * (1 + col10.getValueCount());
                long radix8P = radix9P * (1 + col9.getValueCount());
                long radix7P = radix8P * (1 + col8.getValueCount());
                long radix6P = radix7P * (1 + col7.getValueCount());
                long radix5P = radix6P * (1 + col6.getValueCount());
                long radix4P = radix5P * (1 + col5.getValueCount());
                long radix3P = radix4P * (1 + col4.getValueCount());
                long radix2P = radix3P * (1 + col3.getValueCount());
                // With two distinct values in every column, each base is 3, so radix16P is 3 and
                // radix1P is 3^16 = 43,046,721. A row with val1 = 1, val16 = 1, val17 = 1 and all
                // other codes 0 packs to 43,046,721 + 3 + 1 = 43,046,725.
                long radix1P = radix2P * (1 + col2.getValueCount());

                // The bitmap branch uses one bit per possible key. It is chosen when the key range
                // is under InMemoryDatabase.JOIN_BITMAP_CUTOFF and groupCardinality / 64 is below
                // the row count. For 3^17 possible keys, 129,140,163 >> 6 is 2,017,815, so this
                // branch would need more rows than that. Otherwise the sort branch further down
                // runs.
                if ((groupCardinality < InMemoryDatabase.JOIN_BITMAP_CUTOFF) && ((groupCardinality >> 6) < rowCount)) {
                    Timer firstTiming2 = new Timer("Bitmap");
                    firstTiming2.start();
                    // One int holds 32 bits, so groupCardinality >> 5 ints cover the key range,
                    // and the two added ints leave room for the keys the shift rounds off. For
                    // 129,140,163 keys this is 2 + 4,035,630 = 4,035,632 ints.
                    int arrayLength = (int)(2 + (groupCardinality >> 5));
                    int[] uniqueValueBitmap = new int[arrayLength];

                    // mark the group ID in the boolean bitmap
                    long id = 0L;

                    // Workers mark keys in the shared bitmap. Chunk k covers rows from rowCount *
                    // k / 32 up to, but excluding, rowCount * (k + 1) / 32. Because k is a long,
                    // these products are computed in long arithmetic, and the last chunk's end
                    // works out to exactly rowCount.
                    Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k => {

                        // For 1,000,000 rows, chunk k = 3 runs from 3,000,000 / 32 = 93,750 up to,
                        // but excluding, 4,000,000 / 32 = 125,000. Each chunk ends where the next
                        // one starts, so every row is visited exactly once.
                        int chunk_start = (int)((rowCount * k) / parallel_chunks);
                        int chunk_end = (int)((rowCount * (k + 1)) / parallel_chunks);
                        if (k == parallel_chunks) chunk_end = rowCount;


                        long workLong = 0L;

                        {
                            // Each worker keeps its own SpinWait and scratch locals. The only
                            // state the threads share is the bitmap and the code arrays, which
                            // they only read.
                            System.Threading.SpinWait sw = new System.Threading.SpinWait();
                            int val1, val2, val3, val4, val5, val6, val7, val8, val9, val10, val11, val12, val13, val14, val15, val16, val17;
                            int i;
                            int arrayOffset;
                            int existingValue;
                            int updatedValue;
                            int arrayIndex;
                            for (int k7 = chunk_start; k7 < chunk_end; k7++) {
                                // The code width follows the value count. Below 255, the codes,
                                // including the null code, fit in a byte; below 65535 they fit in
                                // a ushort; otherwise they are ints. isBitPacked then picks the
                                // packed or plain holder of that width. The same choice is
                                // repeated for each of the 17 columns on every row.
                                if (valCount1 < 255) {
                                    val1 = isBitPacked1 ? compiledBytesN1[k7] : compiledBytes1[k7];
                                } else if (valCount1 < 65535) {
                                    val1 = isBitPacked1 ? compiledShortN1[k7] : compiledShort1[k7];
                                } else {
                                    val1 = isBitPacked1 ? compiledIntN1[k7] : compiledInt1[k7];
                                }

                                if (valCount2 < 255) {
                                    val2 = isBitPacked2 ? compiledBytesN2[k7] : compiledBytes2[k7];
                                } else if (valCount2 < 65535) {
                                    val2 = isBitPacked2 ? compiledShortN2[k7] : compiledShort2[k7];
                                } else {
                                    val2 = isBitPacked2 ? compiledIntN2[k7] : compiledInt2[k7];
                                }
                                if (valCount3 < 255) {
                                    val3 = isBitPacked3 ? compiledBytesN3[k7] : compiledBytes3[k7];
                                } else if (valCount3 < 65535) {
                                    val3 = isBitPacked3 ? compiledShortN3[k7] : compiledShort3[k7];
                                } else {
                                    val3 = isBitPacked3 ? compiledIntN3[k7] : compiledInt3[k7];
                                }
                                if (valCount4 < 255) {
                                    val4 = isBitPacked4 ? compiledBytesN4[k7] : compiledBytes4[k7];
                                } else if (valCount4 < 65535) {
                                    val4 = isBitPacked4 ? compiledShortN4[k7] : compiledShort4[k7];
                                } else {
                                    val4 = isBitPacked4 ? compiledIntN4[k7] : compiledInt4[k7];
                                }
                                if (valCount5 < 255) {
                                    val5 = isBitPacked5 ? compiledBytesN5[k7] : compiledBytes5[k7];
                                } else if (valCount5 < 65535) {
                                    val5 = isBitPacked5 ? compiledShortN5[k7] : compiledShort5[k7];
                                } else {
                                    val5 = isBitPacked5 ? compiledIntN5[k7] : compiledInt5[k7];
                                }
                                if (valCount6 < 255) {
                                    val6 = isBitPacked6 ? compiledBytesN6[k7] : compiledBytes6[k7];
                                } else if (valCount6 < 65535) {
                                    val6 = isBitPacked6 ? compiledShortN6[k7] : compiledShort6[k7];
                                } else {
                                    val6 = isBitPacked6 ? compiledIntN6[k7] : compiledInt6[k7];
                                }
                                if (valCount7 < 255) {
                                    val7 = isBitPacked7 ? compiledBytesN7[k7] : compiledBytes7[k7];
                                } else if (valCount7 < 65535) {
                                    val7 = isBitPacked7 ? compiledShortN7[k7] : compiledShort7[k7];
                                } else {
                                    val7 = isBitPacked7 ? compiledIntN7[k7] : compiledInt7[k7];
                                }
                                if (valCount8 < 255) {
                                    val8 = isBitPacked8 ? compiledBytesN8[k7] : compiledBytes8[k7];
                                } else if (valCount8 < 65535) {
                                    val8 = isBitPacked8 ? compiledShortN8[k7] : compiledShort8[k7];
                                } else {
                                    val8 = isBitPacked8 ? compiledIntN8[k7] : compiledInt8[k7];
                                }
                                if (valCount9 < 255) {
                                    val9 = isBitPacked9 ? compiledBytesN9[k7] : compiledBytes9[k7];
                                } else if (valCount9 < 65535) {
                                    val9 = isBitPacked9 ? compiledShortN9[k7] : compiledShort9[k7];
                                } else {
                                    val9 = isBitPacked9 ? compiledIntN9[k7] : compiledInt9[k7];
                                }
                                if (valCount10 < 255) {
                                    val10 = isBitPacked10 ? compiledBytesN10[k7] : compiledBytes10[k7];
                                } else if (valCount10 < 65535) {
                                    val10 = isBitPacked10 ? compiledShortN10[k7] : compiledShort10[k7];
                                } else {
                                    val10 = isBitPacked10 ? compiledIntN10[k7] : compiledInt10[k7];
                                }
                                if (valCount11 < 255) {
                                    val11 = isBitPacked11 ? compiledBytesN11[k7] : compiledBytes11[k7];
                                } else if (valCount11 < 65535) {
                                    val11 = isBitPacked11 ? compiledShortN11[k7] : compiledShort11[k7];
                                } else {
                                    val11 = isBitPacked11 ? compiledIntN11[k7] : compiledInt11[k7];
                                }
                                if (valCount12 < 255) {
                                    val12 = isBitPacked12 ? compiledBytesN12[k7] : compiledBytes12[k7];
                                } else if (valCount12 < 65535) {
                                    val12 = isBitPacked12 ? compiledShortN12[k7] : compiledShort12[k7];
                                } else {
                                    val12 = isBitPacked12 ? compiledIntN12[k7] : compiledInt12[k7];
                                }
                                if (valCount13 < 255) {
                                    val13 = isBitPacked13 ? compiledBytesN13[k7] : compiledBytes13[k7];
                                } else if (valCount13 < 65535) {
                                    val13 = isBitPacked13 ? compiledShortN13[k7] : compiledShort13[k7];
                                } else {
                                    val13 = isBitPacked13 ? compiledIntN13[k7] : compiledInt13[k7];
                                }
                                if (valCount14 < 255) {
                                    val14 = isBitPacked14 ? compiledBytesN14[k7] : compiledBytes14[k7];
                                } else if (valCount14 < 65535) {
                                    val14 = isBitPacked14 ? compiledShortN14[k7] : compiledShort14[k7];
                                } else {
                                    val14 = isBitPacked14 ? compiledIntN14[k7] : compiledInt14[k7];
                                }
                                if (valCount15 < 255) {
                                    val15 = isBitPacked15 ? compiledBytesN15[k7] : compiledBytes15[k7];
                                } else if (valCount15 < 65535) {
                                    val15 = isBitPacked15 ? compiledShortN15[k7] : compiledShort15[k7];
                                } else {
                                    val15 = isBitPacked15 ? compiledIntN15[k7] : compiledInt15[k7];
                                }
                                if (valCount16 < 255) {
                                    val16 = isBitPacked16 ? compiledBytesN16[k7] : compiledBytes16[k7];
                                } else if (valCount16 < 65535) {
                                    val16 = isBitPacked16 ? compiledShortN16[k7] : compiledShort16[k7];
                                } else {
                                    val16 = isBitPacked16 ? compiledIntN16[k7] : compiledInt16[k7];
                                }
                                // Column 17 is read the same way. After this point all 17 codes
                                // for row k7 are in locals, ready to be packed.
                                if (valCount17 < 255) {
                                    val17 = isBitPacked17 ? compiledBytesN17[k7] : compiledBytes17[k7];
                                } else if (valCount17 < 65535) {
                                    val17 = isBitPacked17 ? compiledShortN17[k7] : compiledShort17[k7];
                                } else {
                                    val17 = isBitPacked17 ? compiledIntN17[k7] : compiledInt17[k7];
                                }

                                // Packs the row's codes into its mixed-radix key. Each code is at
                                // most its column's value count, so every digit stays below its
                                // base, and distinct code tuples give distinct keys. Rows
                                // containing a null are packed too, but the test below throws
                                // their key away.
                                workLong =
                                radix1P * val1 +
                                radix2P * val2 +
                                radix3P * val3 +
                                radix4P * val4 +
                                radix5P * val5 +
                                radix6P * val6 +
                                radix7P * val7 +
                                radix8P * val8 +
                                radix9P * val9 +
                                radix10P * val10 +
                                radix11P * val11 +
                                radix12P * val12 +
                                radix13P * val13 +
                                radix14P * val14 +
                                radix15P * val15 +
                                radix16P * val16 +
                                val17;

                                // A row with any null code is not marked. The bitmap therefore
                                // only records keys whose 17 codes are all real values, and such
                                // rows receive the reserved null index later, in the lookup phase.
                                if (!((val1 == valCount1) || (val2 == valCount2) || (val3 == valCount3) || (val4 == valCount4) || (val5 == valCount5) || (val6 == valCount6) || (val7 == valCount7) || (val8 == valCount8) || (val9 == valCount9) || (val10 == valCount10) || (val11 == valCount11) || (val12 == valCount12) || (val13 == valCount13) || (val14 == valCount14) || (val15 == valCount15) || (val16 == valCount16) || (val17 == valCount17))) {
                                    // This is the key's bit address: word i = key / 32, and the
                                    // bit offset is key mod 32. For key 43,046,725, i is 1,345,210
                                    // and the offset is 5.
                                    i = (int)(workLong >> 5);
                                    arrayOffset = (((int)workLong) & (32 - 1));
                                    existingValue = uniqueValueBitmap[i];
                                    updatedValue = existingValue | (1 << arrayOffset);
                                    arrayIndex = i;


                                    {
                                        // A lock-free OR: CompareExchange writes the new word only
                                        // if the word still equals the value that was read. If
                                        // another thread changed the word in between, the loop
                                        // below re-reads it, recomputes the OR and tries again.
                                        // This way bits set by other workers in the same word are
                                        // kept.
                                        if (System.Threading.Interlocked.CompareExchange(ref uniqueValueBitmap[arrayIndex], updatedValue, existingValue) != existingValue) {
                                            // Wait 
                                            while (System.Threading.Interlocked.CompareExchange(ref uniqueValueBitmap[arrayIndex], updatedValue, existingValue) != existingValue) {
                                                // SpinOnce backs off between attempts, so threads
                                                // contending for the same word retry more and more
                                                // slowly.
                                                sw.SpinOnce();
                                                // The word is re-read after every failed attempt, so
                                                // the next CompareExchange compares against the
                                                // current contents and ORs into them.
                                                existingValue = uniqueValueBitmap[arrayIndex];
                                                updatedValue = existingValue | (1 << arrayOffset);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    });


                    // Parallel.For returns only after every chunk has finished, so the bitmap is
                    // complete before it is counted and scanned.
                    firstTiming2.stop();
                    firstTiming2.displayTimings();

                    Timer firstTiming = new Timer("Bit Counter");
                    firstTiming.start();
                    // The bitmap's set-bit count is taken as the number of distinct non-null keys.
                    // The array sizes below, the scan's indexes and the later check against
                    // lookupDict.Count all depend on this number matching the bits the scan finds.
                    uniqueValues = BitCounter.CountBitsParallel(uniqueValueBitmap);

                    firstTiming.stop();
                    firstTiming.displayTimings();
                    Timer firstTiming3 = new Timer("xref");
                    firstTiming3.start();

                    {

                        // There is one slot per distinct key, plus a final slot at index
                        // uniqueValues for rows with a null code. That last slot is never written
                        // here, so it keeps the default struct.
                        outputXref = new Join_17<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17>[uniqueValues + 1];

                        // lookupDict maps a packed key to its index in outputXref. The lookup
                        // phase uses it to turn each row into that index.
                        lookupDict = new DictionarySlim.DictionaryInt<long>((int)uniqueValues);
                        {
                            int loopLength = 32;
                            int[] possibleValues = new int[loopLength];
                            for (int k = 0; k < loopLength; k++) {
                                // These are single-bit masks for bit positions 0 to 31. 1 << 31 is
                                // int.MinValue, which still tests correctly with & and != 0.
                                possibleValues[k] = 1 << k;
                            }

                            int j, workValue;
                            // One scratch key is reused for every group. Each store into
                            // outputXref copies the struct, so later overwrites do not change
                            // entries already stored.
                            Join_17<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17> dummy2 = default(Join_17<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17>);
                            int work1, work2, work3, work4, work5, work6, work7, work8, work9, work10, work11, work12, work13, work14, work15, work16, work17;
                            int length = uniqueValueBitmap.Length;

                            int uniqueValueCounter = 0;
                            // Scans the bitmap sequentially, in word order and then bit order,
                            // which visits keys in ascending numeric order. Indexes are therefore
                            // assigned in ascending key order, that is, lexicographic order of the
                            // 17 codes with column 1 first. This is the same order the sort branch
                            // produces.
                            for (int i = 0; i < length; i++) {
                                // Words with no bits set are skipped entirely, which matters when
                                // the key range is far larger than the number of distinct keys.
                                if (uniqueValueBitmap[i] != 0) {
                                    workValue = uniqueValueBitmap[i];

                                    for (j = 0; j < loopLength; j++) {
                                        // Rebuilds the key from the word index and the bit
                                        // position as key = i * 32 + j, reversing the split made
                                        // while marking. It is computed in long, so large word
                                        // indexes do not wrap.
                                        id = ((long)i << 5) + j;
                                        if ((workValue & possibleValues[j]) != 0) {
                                            long work;
                                            work = id;
                                            // Decodes the key back into codes by repeated
                                            // division, starting from the most significant place
                                            // value. For 43,046,725, dividing by 43,046,721 gives
                                            // work1 = 1 with remainder 4. The places from 3^15
                                            // down to 9 all give 0, and dividing by 3 gives work16
                                            // = 1 with remainder 1, which becomes work17.
                                            work1 = (int)(work / radix1P);
                                            work = work - (work1 * radix1P);
                                            dummy2.p1 = xref1[work1];
                                            work2 = (int)(work / radix2P);
                                            work = work - (work2 * radix2P);
                                            dummy2.p2 = xref2[work2];
                                            work3 = (int)(work / radix3P);
                                            work = work - (work3 * radix3P);
                                            dummy2.p3 = xref3[work3];
                                            work4 = (int)(work / radix4P);
                                            work = work - (work4 * radix4P);
                                            dummy2.p4 = xref4[work4];
                                            work5 = (int)(work / radix5P);
                                            work = work - (work5 * radix5P);
                                            dummy2.p5 = xref5[work5];
                                            work6 = (int)(work / radix6P);
                                            work = work - (work6 * radix6P);
                                            dummy2.p6 = xref6[work6];
                                            work7 = (int)(work / radix7P);
                                            work = work - (work7 * radix7P);
                                            dummy2.p7 = xref7[work7];
                                            work8 = (int)(work / radix8P);
                                            work = work - (work8 * radix8P);
                                            dummy2.p8 = xref8[work8];
                                            work9 = (int)(work / radix9P);
                                            work = work - (work9 * radix9P);
                                            dummy2.p9 = xref9[work9];
                                            work10 = (int)(work / radix10P);
                                            work = work - (work10 * radix10P);
                                            dummy2.p10 = xref10[work10];
                                            work11 = (int)(work / radix11P);
                                            work = work - (work11 * radix11P);
                                            dummy2.p11 = xref11[work11];
                                            work12 = (int)(work / radix12P);
                                            work = work - (work12 * radix12P);
                                            dummy2.p12 = xref12[work12];
                                            work13 = (int)(work / radix13P);
                                            work = work - (work13 * radix13P);
                                            dummy2.p13 = xref13[work13];
                                            work14 = (int)(work / radix14P);
                                            work = work - (work14 * radix14P);
                                            dummy2.p14 = xref14[work14];
                                            work15 = (int)(work / radix15P);
                                            work = work - (work15 * radix15P);
                                            dummy2.p15 = xref15[work15];
                                            work16 = (int)(work / radix16P);
                                            work = work - (work16 * radix16P);
                                            dummy2.p16 = xref16[work16];
                                            // What remains after the last division is below
                                            // radix16P, which equals 1 + valCount17, so it is
                                            // already column 17's code.
                                            work17 = (int)(work);
                                            dummy2.p17 = xref17[work17];
                                            outputXref[uniqueValueCounter] = dummy2;

                                            bool found;
                                            // Adds the key to the dictionary. The returned index
                                            // is expected to be the next sequential one, which is
                                            // the slot just written in outputXref.
                                            int foundValue = lookupDict.GetOrAddValueRef(id, out found);

                                            // If the dictionary's index for this key differed from
                                            // the slot just written, the key-to-index mapping and
                                            // outputXref would disagree. In that case construction
                                            // stops with an exception.
                                            if (uniqueValueCounter != foundValue) {
                                                throw new Exception("outputCount Different");
                                            }
                                            uniqueValueCounter++;

                                        }
                                    }
                                }
                            }
                        }
                        firstTiming3.stop();
                        firstTiming3.displayTimings();
                    }
                }
                else {
                    // The sort branch runs when the key range is too large or too sparse for the
                    // bitmap. It stores one packed key per row, sorts the keys, and collects the
                    // distinct ones in ascending order.
                    Timer firstTiming = new Timer("Array Setup");
                    firstTiming.start();
                    {
                        // One long per row, so this branch needs 8 bytes per row of extra memory,
                        // however few of the keys are distinct.
                        long[] workLong = new long[rowCount];

                        Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k => {

                            int chunk_start = (int)((rowCount * k) / parallel_chunks);
                            int chunk_end = (int)((rowCount * (k + 1)) / parallel_chunks);
                            if (k == parallel_chunks) chunk_end = rowCount;


                            int val1, val2, val3, val4, val5, val6, val7, val8, val9, val10, val11, val12, val13, val14, val15, val16, val17;

                            for (int k7 = chunk_start; k7 < chunk_end; k7++) {
                                if (valCount1 < 255) {
                                    val1 = isBitPacked1 ? compiledBytesN1[k7] : compiledBytes1[k7];
                                } else if (valCount1 < 65535) {
                                    val1 = isBitPacked1 ? compiledShortN1[k7] : compiledShort1[k7];
                                } else {
                                    val1 = isBitPacked1 ? compiledIntN1[k7] : compiledInt1[k7];
                                }

                                if (valCount2 < 255) {
                                    val2 = isBitPacked2 ? compiledBytesN2[k7] : compiledBytes2[k7];
                                } else if (valCount2 < 65535) {
                                    val2 = isBitPacked2 ? compiledShortN2[k7] : compiledShort2[k7];
                                } else {
                                    val2 = isBitPacked2 ? compiledIntN2[k7] : compiledInt2[k7];
                                }
                                if (valCount3 < 255) {
                                    val3 = isBitPacked3 ? compiledBytesN3[k7] : compiledBytes3[k7];
                                } else if (valCount3 < 65535) {
                                    val3 = isBitPacked3 ? compiledShortN3[k7] : compiledShort3[k7];
                                } else {
                                    val3 = isBitPacked3 ? compiledIntN3[k7] : compiledInt3[k7];
                                }
                                if (valCount4 < 255) {
                                    val4 = isBitPacked4 ? compiledBytesN4[k7] : compiledBytes4[k7];
                                } else if (valCount4 < 65535) {
                                    val4 = isBitPacked4 ? compiledShortN4[k7] : compiledShort4[k7];
                                } else {
                                    val4 = isBitPacked4 ? compiledIntN4[k7] : compiledInt4[k7];
                                }
                                if (valCount5 < 255) {
                                    val5 = isBitPacked5 ? compiledBytesN5[k7] : compiledBytes5[k7];
                                } else if (valCount5 < 65535) {
                                    val5 = isBitPacked5 ? compiledShortN5[k7] : compiledShort5[k7];
                                } else {
                                    val5 = isBitPacked5 ? compiledIntN5[k7] : compiledInt5[k7];
                                }
                                if (valCount6 < 255) {
                                    val6 = isBitPacked6 ? compiledBytesN6[k7] : compiledBytes6[k7];
                                } else if (valCount6 < 65535) {
                                    val6 = isBitPacked6 ? compiledShortN6[k7] : compiledShort6[k7];
                                } else {
                                    val6 = isBitPacked6 ? compiledIntN6[k7] : compiledInt6[k7];
                                }
                                if (valCount7 < 255) {
                                    val7 = isBitPacked7 ? compiledBytesN7[k7] : compiledBytes7[k7];
                                } else if (valCount7 < 65535) {
                                    val7 = isBitPacked7 ? compiledShortN7[k7] : compiledShort7[k7];
                                } else {
                                    val7 = isBitPacked7 ? compiledIntN7[k7] : compiledInt7[k7];
                                }
                                if (valCount8 < 255) {
                                    val8 = isBitPacked8 ? compiledBytesN8[k7] : compiledBytes8[k7];
                                } else if (valCount8 < 65535) {
                                    val8 = isBitPacked8 ? compiledShortN8[k7] : compiledShort8[k7];
                                } else {
                                    val8 = isBitPacked8 ? compiledIntN8[k7] : compiledInt8[k7];
                                }
                                if (valCount9 < 255) {
                                    val9 = isBitPacked9 ? compiledBytesN9[k7] : compiledBytes9[k7];
                                } else if (valCount9 < 65535) {
                                    val9 = isBitPacked9 ? compiledShortN9[k7] : compiledShort9[k7];
                                } else {
                                    val9 = isBitPacked9 ? compiledIntN9[k7] : compiledInt9[k7];
                                }
                                if (valCount10 < 255) {
                                    val10 = isBitPacked10 ? compiledBytesN10[k7] : compiledBytes10[k7];
                                } else if (valCount10 < 65535) {
                                    val10 = isBitPacked10 ? compiledShortN10[k7] : compiledShort10[k7];
                                } else {
                                    val10 = isBitPacked10 ? compiledIntN10[k7] : compiledInt10[k7];
                                }
                                if (valCount11 < 255) {
                                    val11 = isBitPacked11 ? compiledBytesN11[k7] : compiledBytes11[k7];
                                } else if (valCount11 < 65535) {
                                    val11 = isBitPacked11 ? compiledShortN11[k7] : compiledShort11[k7];
                                } else {
                                    val11 = isBitPacked11 ? compiledIntN11[k7] : compiledInt11[k7];
                                }
                                if (valCount12 < 255) {
                                    val12 = isBitPacked12 ? compiledBytesN12[k7] : compiledBytes12[k7];
                                } else if (valCount12 < 65535) {
                                    val12 = isBitPacked12 ? compiledShortN12[k7] : compiledShort12[k7];
                                } else {
                                    val12 = isBitPacked12 ? compiledIntN12[k7] : compiledInt12[k7];
                                }
                                if (valCount13 < 255) {
                                    val13 = isBitPacked13 ? compiledBytesN13[k7] : compiledBytes13[k7];
                                } else if (valCount13 < 65535) {
                                    val13 = isBitPacked13 ? compiledShortN13[k7] : compiledShort13[k7];
                                } else {
                                    val13 = isBitPacked13 ? compiledIntN13[k7] : compiledInt13[k7];
                                }
                                if (valCount14 < 255) {
                                    val14 = isBitPacked14 ? compiledBytesN14[k7] : compiledBytes14[k7];
                                } else if (valCount14 < 65535) {
                                    val14 = isBitPacked14 ? compiledShortN14[k7] : compiledShort14[k7];
                                } else {
                                    val14 = isBitPacked14 ? compiledIntN14[k7] : compiledInt14[k7];
                                }
                                if (valCount15 < 255) {
                                    val15 = isBitPacked15 ? compiledBytesN15[k7] : compiledBytes15[k7];
                                } else if (valCount15 < 65535) {
                                    val15 = isBitPacked15 ? compiledShortN15[k7] : compiledShort15[k7];
                                } else {
                                    val15 = isBitPacked15 ? compiledIntN15[k7] : compiledInt15[k7];
                                }
                                if (valCount16 < 255) {
                                    val16 = isBitPacked16 ? compiledBytesN16[k7] : compiledBytes16[k7];
                                } else if (valCount16 < 65535) {
                                    val16 = isBitPacked16 ? compiledShortN16[k7] : compiledShort16[k7];
                                } else {
                                    val16 = isBitPacked16 ? compiledIntN16[k7] : compiledInt16[k7];
                                }
                                if (valCount17 < 255) {
                                    val17 = isBitPacked17 ? compiledBytesN17[k7] : compiledBytes17[k7];
                                } else if (valCount17 < 65535) {
                                    val17 = isBitPacked17 ? compiledShortN17[k7] : compiledShort17[k7];
                                } else {
                                    val17 = isBitPacked17 ? compiledIntN17[k7] : compiledInt17[k7];
                                }

                                // A row with any null code gets groupCardinality as its key. Every
                                // real key is below groupCardinality, so after sorting these rows
                                // collect at the end, where the duplicate scan recognizes them.
                                if ((val1 == valCount1) || (val2 == valCount2) || (val3 == valCount3) || (val4 == valCount4) || (val5 == valCount5) || (val6 == valCount6) || (val7 == valCount7) || (val8 == valCount8) || (val9 == valCount9) || (val10 == valCount10) || (val11 == valCount11) || (val12 == valCount12) || (val13 == valCount13) || (val14 == valCount14) || (val15 == valCount15) || (val16 == valCount16) || (val17 == valCount17)) {
                                    workLong[k7] = groupCardinality;
                                }
                                else {
                                    workLong[k7] = radix1P * val1 +
                                    radix2P * val2 +
                                    radix3P * val3 +
                                    radix4P * val4 +
                                    radix5P * val5 +
                                    radix6P * val6 +
                                    radix7P * val7 +
                                    radix8P * val8 +
                                    radix9P * val9 +
                                    radix10P * val10 +
                                    radix11P * val11 +
                                    radix12P * val12 +
                                    radix13P * val13 +
                                    radix14P * val14 +
                                    radix15P * val15 +
                                    radix16P * val16 +
                                    val17;
                                }
                            }


                        });


                        firstTiming.stop();
                        firstTiming.displayTimings();

                        Timer firstTiming2 = new Timer("Sort");
                        firstTiming2.start();

                        // Sorts the keys in place in ascending order, so equal keys become
                        // adjacent. Distinct keys can then be collected by comparing each key with
                        // its neighbour.
                        PQuickSort.QuicksortParallel<long>(workLong);


                        firstTiming2.stop();
                        firstTiming2.displayTimings();

                        // Counts runs of equal keys and appends the first key of each run to
                        // foundLong. A leading null sentinel is not counted, because after sorting
                        // that can only happen when every row holds it.
                        uniqueValues = 0;
                        long prev = workLong[0];
                        long curr = 0;
                        List<long> foundLong = new List<long>();
                        if (prev != groupCardinality) {
                            uniqueValues = 1;
                            foundLong.Add(prev);
                        }
                        // Starts at 1 because row 0 was handled above. workLong[0] always exists,
                        // since this branch only runs with more than 500,000 rows.
                        for (int k6 = 1; k6 < rowCount; k6++) {
                            curr = workLong[k6];
                            if (prev != curr) {
                                uniqueValues++;
                                foundLong.Add(curr);
                            }
                            prev = curr;
                        }
                        // Removes the sentinel when it was counted as the last run. For sorted
                        // keys [5, 5, 9, S, S], the count reaches 3 with foundLong = [5, 9, S] and
                        // drops to 2 here. S stays in foundLong, but both later loops stop at
                        // uniqueValues. When every row is null the count is already 0 and is left
                        // unchanged.
                        if ((prev == groupCardinality) && (uniqueValues > 0)) uniqueValues--;

                        Timer firstTiming4 = new Timer("xref");
                        firstTiming4.start();

                        // The dictionary is sized for exactly the distinct non-null keys, the same
                        // capacity the bitmap branch gives it.
                        lookupDict = new DictionarySlim.DictionaryInt<long>((int)uniqueValues);

                        outputXref = new Join_17<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17>[uniqueValues + 1];


                        // Runs two independent jobs at the same time: decoding the distinct keys
                        // into outputXref, and inserting them into lookupDict. Both jobs only read
                        // foundLong, and only the second job writes to the dictionary.
                        Parallel.Invoke(
                            () => {
                                Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k => {
                                    // Splits the distinct keys into 32 ranges. uniqueValues is an
                                    // int and k is a long, so uniqueValues * k is computed in long
                                    // and cannot wrap.
                                    int chunk_start = (int)((uniqueValues * k) / parallel_chunks);
                                    int chunk_end = (int)((uniqueValues * (k + 1)) / parallel_chunks);
                                    // This scratch key is declared inside the chunk body, so each
                                    // worker has its own. It is copied on every store into
                                    // outputXref.
                                    Join_17<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17> dummy = default(Join_17<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17>);
                                    if (k == parallel_chunks) chunk_end = (int)uniqueValues;
                                    int work1, work2, work3, work4, work5, work6, work7, work8, work9, work10, work11, work12, work13, work14, work15, work16, work17;
                                    long idValue;
                                    for (int i = chunk_start; i < chunk_end; i++) {
                                        // foundLong is sorted, so slot i receives the i-th
                                        // smallest key. That is the same position the dictionary
                                        // gives the key in the other job.
                                        idValue = foundLong[i];
                                        long work;
                                        work = idValue;
                                        work1 = (int)(work / radix1P);
                                        work = work - (work1 * radix1P);
                                        dummy.p1 = xref1[work1];
                                        work2 = (int)(work / radix2P);
                                        work = work - (work2 * radix2P);
                                        dummy.p2 = xref2[work2];
                                        work3 = (int)(work / radix3P);
                                        work = work - (work3 * radix3P);
                                        dummy.p3 = xref3[work3];
                                        work4 = (int)(work / radix4P);
                                        work = work - (work4 * radix4P);
                                        dummy.p4 = xref4[work4];
                                        work5 = (int)(work / radix5P);
                                        work = work - (work5 * radix5P);
                                        dummy.p5 = xref5[work5];
                                        work6 = (int)(work / radix6P);
                                        work = work - (work6 * radix6P);
                                        dummy.p6 = xref6[work6];
                                        work7 = (int)(work / radix7P);
                                        work = work - (work7 * radix7P);
                                        dummy.p7 = xref7[work7];
                                        work8 = (int)(work / radix8P);
                                        work = work - (work8 * radix8P);
                                        dummy.p8 = xref8[work8];
                                        work9 = (int)(work / radix9P);
                                        work = work - (work9 * radix9P);
                                        dummy.p9 = xref9[work9];
                                        work10 = (int)(work / radix10P);
                                        work = work - (work10 * radix10P);
                                        dummy.p10 = xref10[work10];
                                        work11 = (int)(work / radix11P);
                                        work = work - (work11 * radix11P);
                                        dummy.p11 = xref11[work11];
                                        work12 = (int)(work / radix12P);
                                        work = work - (work12 * radix12P);
                                        dummy.p12 = xref12[work12];
                                        work13 = (int)(work / radix13P);
                                        work = work - (work13 * radix13P);
                                        dummy.p13 = xref13[work13];
                                        work14 = (int)(work / radix14P);
                                        work = work - (work14 * radix14P);
                                        dummy.p14 = xref14[work14];
                                        work15 = (int)(work / radix15P);
                                        work = work - (work15 * radix15P);
                                        dummy.p15 = xref15[work15];
                                        work16 = (int)(work / radix16P);
                                        work = work - (work16 * radix16P);
                                        dummy.p16 = xref16[work16];
                                        work17 = (int)(work);
                                        dummy.p17 = xref17[work17];
                                        outputXref[i] = dummy;
                                    }
                                });
                            },
                            () => {
                                // Inserts keys one at a time in ascending order, so the
                                // dictionary's sequential index for foundLong[i] is i, which
                                // matches outputXref[i]. Stopping at uniqueValues leaves out a
                                // trailing null sentinel.
                                for (int i = 0; i < uniqueValues; i++) {
                                    bool found;

                                    lookupDict.GetOrAddValueRef(foundLong[i], out found);
                                }
                            }
                        );

                        firstTiming4.stop();
                        firstTiming4.displayTimings();
                    }
                }

                // Both branches must leave exactly one dictionary entry per distinct key. A
                // mismatch means keys were lost or duplicated, and construction stops.
                if (lookupDict.Count != uniqueValues) {
                    throw new Exception("Combined Column, uniqueness miscount exception");
                }

                Timer firstTiming5 = new Timer("Lookup");
                firstTiming5.start();

                // Holds each row's index into outputXref, plus one extra element after the last
                // row.
                int[] outputInt = new int[rowCount + 1];

                {
                    // The final pass re-reads every row's codes, packs them again, and replaces
                    // each row with its index. All dictionary inserts have finished before this
                    // phase begins, so the workers only read lookupDict.
                    Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k => {

                        int chunk_start = (int)((rowCount * k) / parallel_chunks);
                        int chunk_end = (int)((rowCount * (k + 1)) / parallel_chunks);
                        if (k == parallel_chunks) chunk_end = rowCount;

                        int val1, val2, val3, val4, val5, val6, val7, val8, val9, val10, val11, val12, val13, val14, val15, val16, val17;

                        long workLong;
                        for (int i7 = chunk_start; i7 < chunk_end; i7++) {
                            if (valCount1 < 255) {
                                val1 = isBitPacked1 ? compiledBytesN1[i7] : compiledBytes1[i7];
                            } else if (valCount1 < 65535) {
                                val1 = isBitPacked1 ? compiledShortN1[i7] : compiledShort1[i7];
                            } else {
                                val1 = isBitPacked1 ? compiledIntN1[i7] : compiledInt1[i7];
                            }

                            if (valCount2 < 255) {
                                val2 = isBitPacked2 ? compiledBytesN2[i7] : compiledBytes2[i7];
                            } else if (valCount2 < 65535) {
                                val2 = isBitPacked2 ? compiledShortN2[i7] : compiledShort2[i7];
                            } else {
                                val2 = isBitPacked2 ? compiledIntN2[i7] : compiledInt2[i7];
                            }
                            if (valCount3 < 255) {
                                val3 = isBitPacked3 ? compiledBytesN3[i7] : compiledBytes3[i7];
                            } else if (valCount3 < 65535) {
                                val3 = isBitPacked3 ? compiledShortN3[i7] : compiledShort3[i7];
                            } else {
                                val3 = isBitPacked3 ? compiledIntN3[i7] : compiledInt3[i7];
                            }
                            if (valCount4 < 255) {
                                val4 = isBitPacked4 ? compiledBytesN4[i7] : compiledBytes4[i7];
                            } else if (valCount4 < 65535) {
                                val4 = isBitPacked4 ? compiledShortN4[i7] : compiledShort4[i7];
                            } else {
                                val4 = isBitPacked4 ? compiledIntN4[i7] : compiledInt4[i7];
                            }
                            if (valCount5 < 255) {
                                val5 = isBitPacked5 ? compiledBytesN5[i7] : compiledBytes5[i7];
                            } else if (valCount5 < 65535) {
                                val5 = isBitPacked5 ? compiledShortN5[i7] : compiledShort5[i7];
                            } else {
                                val5 = isBitPacked5 ? compiledIntN5[i7] : compiledInt5[i7];
                            }
                            if (valCount6 < 255) {
                                val6 = isBitPacked6 ? compiledBytesN6[i7] : compiledBytes6[i7];
                            } else if (valCount6 < 65535) {
                                val6 = isBitPacked6 ? compiledShortN6[i7] : compiledShort6[i7];
                            } else {
                                val6 = isBitPacked6 ? compiledIntN6[i7] : compiledInt6[i7];
                            }
                            if (valCount7 < 255) {
                                val7 = isBitPacked7 ? compiledBytesN7[i7] : compiledBytes7[i7];
                            } else if (valCount7 < 65535) {
                                val7 = isBitPacked7 ? compiledShortN7[i7] : compiledShort7[i7];
                            } else {
                                val7 = isBitPacked7 ? compiledIntN7[i7] : compiledInt7[i7];
                            }
                            if (valCount8 < 255) {
                                val8 = isBitPacked8 ? compiledBytesN8[i7] : compiledBytes8[i7];
                            } else if (valCount8 < 65535) {
                                val8 = isBitPacked8 ? compiledShortN8[i7] : compiledShort8[i7];
                            } else {
                                val8 = isBitPacked8 ? compiledIntN8[i7] : compiledInt8[i7];
                            }
                            if (valCount9 < 255) {
                                val9 = isBitPacked9 ? compiledBytesN9[i7] : compiledBytes9[i7];
                            } else if (valCount9 < 65535) {
                                val9 = isBitPacked9 ? compiledShortN9[i7] : compiledShort9[i7];
                            } else {
                                val9 = isBitPacked9 ? compiledIntN9[i7] : compiledInt9[i7];
                            }
                            if (valCount10 < 255) {
                                val10 = isBitPacked10 ? compiledBytesN10[i7] : compiledBytes10[i7];
                            } else if (valCount10 < 65535) {
                                val10 = isBitPacked10 ? compiledShortN10[i7] : compiledShort10[i7];
                            } else {
                                val10 = isBitPacked10 ? compiledIntN10[i7] : compiledInt10[i7];
                            }
                            if (valCount11 < 255) {
                                val11 = isBitPacked11 ? compiledBytesN11[i7] : compiledBytes11[i7];
                            } else if (valCount11 < 65535) {
                                val11 = isBitPacked11 ? compiledShortN11[i7] : compiledShort11[i7];
                            } else {
                                val11 = isBitPacked11 ? compiledIntN11[i7] : compiledInt11[i7];
                            }
                            if (valCount12 < 255) {
                                val12 = isBitPacked12 ? compiledBytesN12[i7] : compiledBytes12[i7];
                            } else if (valCount12 < 65535) {
                                val12 = isBitPacked12 ? compiledShortN12[i7] : compiledShort12[i7];
                            } else {
                                val12 = isBitPacked12 ? compiledIntN12[i7] : compiledInt12[i7];
                            }
                            if (valCount13 < 255) {
                                val13 = isBitPacked13 ? compiledBytesN13[i7] : compiledBytes13[i7];
                            } else if (valCount13 < 65535) {
                                val13 = isBitPacked13 ? compiledShortN13[i7] : compiledShort13[i7];
                            } else {
                                val13 = isBitPacked13 ? compiledIntN13[i7] : compiledInt13[i7];
                            }
                            if (valCount14 < 255) {
                                val14 = isBitPacked14 ? compiledBytesN14[i7] : compiledBytes14[i7];
                            } else if (valCount14 < 65535) {
                                val14 = isBitPacked14 ? compiledShortN14[i7] : compiledShort14[i7];
                            } else {
                                val14 = isBitPacked14 ? compiledIntN14[i7] : compiledInt14[i7];
                            }
                            if (valCount15 < 255) {
                                val15 = isBitPacked15 ? compiledBytesN15[i7] : compiledBytes15[i7];
                            } else if (valCount15 < 65535) {
                                val15 = isBitPacked15 ? compiledShortN15[i7] : compiledShort15[i7];
                            } else {
                                val15 = isBitPacked15 ? compiledIntN15[i7] : compiledInt15[i7];
                            }
                            if (valCount16 < 255) {
                                val16 = isBitPacked16 ? compiledBytesN16[i7] : compiledBytes16[i7];
                            } else if (valCount16 < 65535) {
                                val16 = isBitPacked16 ? compiledShortN16[i7] : compiledShort16[i7];
                            } else {
                                val16 = isBitPacked16 ? compiledIntN16[i7] : compiledInt16[i7];
                            }
                            if (valCount17 < 255) {
                                val17 = isBitPacked17 ? compiledBytesN17[i7] : compiledBytes17[i7];
                            } else if (valCount17 < 65535) {
                                val17 = isBitPacked17 ? compiledShortN17[i7] : compiledShort17[i7];
                            } else {
                                val17 = isBitPacked17 ? compiledIntN17[i7] : compiledInt17[i7];
                            }

                            // bothIsNull is true when any one of the 17 codes equals its column's
                            // value count, not only when all of them do.
                            bool bothIsNull = (val1 == valCount1) || (val2 == valCount2) || (val3 == valCount3) || (val4 == valCount4) || (val5 == valCount5) || (val6 == valCount6) || (val7 == valCount7) || (val8 == valCount8) || (val9 == valCount9) || (val10 == valCount10) || (val11 == valCount11) || (val12 == valCount12) || (val13 == valCount13) || (val14 == valCount14) || (val15 == valCount15) || (val16 == valCount16) || (val17 == valCount17);
                            if (bothIsNull) {
                                // We map it to the one possibility we left free i.e. all the parameters present but the corresponding value not present
                                outputInt[i7] = uniqueValues;
                            }
                            else {
                                workLong = radix1P * val1 +
                                        radix2P * val2 +
                                        radix3P * val3 +
                                        radix4P * val4 +
                                        radix5P * val5 +
                                        radix6P * val6 +
                                        radix7P * val7 +
                                        radix8P * val8 +
                                        radix9P * val9 +
                                        radix10P * val10 +
                                        radix11P * val11 +
                                        radix12P * val12 +
                                        radix13P * val13 +
                                        radix14P * val14 +
                                        radix15P * val15 +
                                        radix16P * val16 +
                                        val17;

                                // Every non-null row's key was recorded by whichever branch ran
                                // above, so this lookup finds it. The stored int is the key's
                                // position in outputXref.
                                outputInt[i7] = lookupDict[workLong];
                            }
                        }
                    });

                    // The element after the last row is also set to the null index.
                    outputInt[rowCount] = uniqueValues;
                    result.setXref(outputXref);
                    result.setRowCount(rowCount);

                    // The distinct non-null count becomes the result's value count. Index
                    // uniqueValues, used for null rows, is therefore exactly the result's own null
                    // code, the same convention the source columns follow.
                    result.setValueCount((int)uniqueValues);
                    result.setCompiledValues(outputInt);
                    // The column is marked compiled and sorted, and postCompile runs after that,
                    // once the xref has been filled in ascending key order and every row index is
                    // in place.
                    result.setCompiled();
                    result.setSorted();
                    result.postCompile();
                }
                firstTiming5.stop();
                firstTiming5.displayTimings();
            }
            else {
                // Large inputs whose key range does not fit in a long go to
                // JoinStructConstructColumnCodeGen, with all 17 columns passed in argument order.
                // Its column is returned as it is, without the naming, hiding and combined flag
                // set at the end of this method.
                if (!longRadix && rowCount > 500000 && !CombinedColumnConstructor.disableFastConstruction) {
                    
                    return (InMemoryColumn<Join_17<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17>>)JoinStructConstructColumnCodeGen.constuctColumnAndExec(
            new List<InMemoryColumnBase> { col1, col2, col3, col4, col5, col6, col7, col8, col9, col10, col11, col12, col13, col14, col15, col16, col17 });
                  

                }

                // The row-by-row path is used for 500,000 rows or fewer, or when fast construction
                // is disabled. Every row becomes a full key that is appended to the result, and
                // the result then compiles itself.
                int val1, val2, val3, val4, val5, val6, val7, val8, val9, val10, val11, val12, val13, val14, val15, val16, val17;
                for (int i7 = 0; i7 < rowCount; i7++) {
                    if (valCount1 < 255) {
                        val1 = isBitPacked1 ? compiledBytesN1[i7] : compiledBytes1[i7];
                    } else if (valCount1 < 65535) {
                        val1 = isBitPacked1 ? compiledShortN1[i7] : compiledShort1[i7];
                    } else {
                        val1 = isBitPacked1 ? compiledIntN1[i7] : compiledInt1[i7];
                    }
                    // A null code still indexes xref1 at position valCount1. This read relies on
                    // each source xref having that extra slot, just as this method reserves one in
                    // its own output.
                    dummy.p1 = xref1[val1];
                    if (valCount2 < 255) {
                        val2 = isBitPacked2 ? compiledBytesN2[i7] : compiledBytes2[i7];
                    } else if (valCount2 < 65535) {
                        val2 = isBitPacked2 ? compiledShortN2[i7] : compiledShort2[i7];
                    } else {
                        val2 = isBitPacked2 ? compiledIntN2[i7] : compiledInt2[i7];
                    }
                    dummy.p2 = xref2[val2];
                    if (valCount3 < 255) {
                        val3 = isBitPacked3 ? compiledBytesN3[i7] : compiledBytes3[i7];
                    } else if (valCount3 < 65535) {
                        val3 = isBitPacked3 ? compiledShortN3[i7] : compiledShort3[i7];
                    } else {
                        val3 = isBitPacked3 ? compiledIntN3[i7] : compiledInt3[i7];
                    }
                    dummy.p3 = xref3[val3];
                    if (valCount4 < 255) {
                        val4 = isBitPacked4 ? compiledBytesN4[i7] : compiledBytes4[i7];
                    } else if (valCount4 < 65535) {
                        val4 = isBitPacked4 ? compiledShortN4[i7] : compiledShort4[i7];
                    } else {
                        val4 = isBitPacked4 ? compiledIntN4[i7] : compiledInt4[i7];
                    }
                    dummy.p4 = xref4[val4];
                    if (valCount5 < 255) {
                        val5 = isBitPacked5 ? compiledBytesN5[i7] : compiledBytes5[i7];
                    } else if (valCount5 < 65535) {
                        val5 = isBitPacked5 ? compiledShortN5[i7] : compiledShort5[i7];
                    } else {
                        val5 = isBitPacked5 ? compiledIntN5[i7] : compiledInt5[i7];
                    }
                    dummy.p5 = xref5[val5];
                    if (valCount6 < 255) {
                        val6 = isBitPacked6 ? compiledBytesN6[i7] : compiledBytes6[i7];
                    } else if (valCount6 < 65535) {
                        val6 = isBitPacked6 ? compiledShortN6[i7] : compiledShort6[i7];
                    } else {
                        val6 = isBitPacked6 ? compiledIntN6[i7] : compiledInt6[i7];
                    }
                    dummy.p6 = xref6[val6];
                    if (valCount7 < 255) {
                        val7 = isBitPacked7 ? compiledBytesN7[i7] : compiledBytes7[i7];
                    } else if (valCount7 < 65535) {
                        val7 = isBitPacked7 ? compiledShortN7[i7] : compiledShort7[i7];
                    } else {
                        val7 = isBitPacked7 ? compiledIntN7[i7] : compiledInt7[i7];
                    }
                    dummy.p7 = xref7[val7];
                    if (valCount8 < 255) {
                        val8 = isBitPacked8 ? compiledBytesN8[i7] : compiledBytes8[i7];
                    } else if (valCount8 < 65535) {
                        val8 = isBitPacked8 ? compiledShortN8[i7] : compiledShort8[i7];
                    } else {
                        val8 = isBitPacked8 ? compiledIntN8[i7] : compiledInt8[i7];
                    }
                    dummy.p8 = xref8[val8];
                    if (valCount9 < 255) {
                        val9 = isBitPacked9 ? compiledBytesN9[i7] : compiledBytes9[i7];
                    } else if (valCount9 < 65535) {
                        val9 = isBitPacked9 ? compiledShortN9[i7] : compiledShort9[i7];
                    } else {
                        val9 = isBitPacked9 ? compiledIntN9[i7] : compiledInt9[i7];
                    }
                    dummy.p9 = xref9[val9];
                    if (valCount10 < 255) {
                        val10 = isBitPacked10 ? compiledBytesN10[i7] : compiledBytes10[i7];
                    } else if (valCount10 < 65535) {
                        val10 = isBitPacked10 ? compiledShortN10[i7] : compiledShort10[i7];
                    } else {
                        val10 = isBitPacked10 ? compiledIntN10[i7] : compiledInt10[i7];
                    }
                    dummy.p10 = xref10[val10];
                    if (valCount11 < 255) {
                        val11 = isBitPacked11 ? compiledBytesN11[i7] : compiledBytes11[i7];
                    } else if (valCount11 < 65535) {
                        val11 = isBitPacked11 ? compiledShortN11[i7] : compiledShort11[i7];
                    } else {
                        val11 = isBitPacked11 ? compiledIntN11[i7] : compiledInt11[i7];
                    }
                    dummy.p11 = xref11[val11];
                    if (valCount12 < 255) {
                        val12 = isBitPacked12 ? compiledBytesN12[i7] : compiledBytes12[i7];
                    } else if (valCount12 < 65535) {
                        val12 = isBitPacked12 ? compiledShortN12[i7] : compiledShort12[i7];
                    } else {
                        val12 = isBitPacked12 ? compiledIntN12[i7] : compiledInt12[i7];
                    }
                    dummy.p12 = xref12[val12];
                    if (valCount13 < 255) {
                        val13 = isBitPacked13 ? compiledBytesN13[i7] : compiledBytes13[i7];
                    } else if (valCount13 < 65535) {
                        val13 = isBitPacked13 ? compiledShortN13[i7] : compiledShort13[i7];
                    } else {
                        val13 = isBitPacked13 ? compiledIntN13[i7] : compiledInt13[i7];
                    }
                    dummy.p13 = xref13[val13];
                    if (valCount14 < 255) {
                        val14 = isBitPacked14 ? compiledBytesN14[i7] : compiledBytes14[i7];
                    } else if (valCount14 < 65535) {
                        val14 = isBitPacked14 ? compiledShortN14[i7] : compiledShort14[i7];
                    } else {
                        val14 = isBitPacked14 ? compiledIntN14[i7] : compiledInt14[i7];
                    }
                    dummy.p14 = xref14[val14];
                    if (valCount15 < 255) {
                        val15 = isBitPacked15 ? compiledBytesN15[i7] : compiledBytes15[i7];
                    } else if (valCount15 < 65535) {
                        val15 = isBitPacked15 ? compiledShortN15[i7] : compiledShort15[i7];
                    } else {
                        val15 = isBitPacked15 ? compiledIntN15[i7] : compiledInt15[i7];
                    }
                    dummy.p15 = xref15[val15];
                    if (valCount16 < 255) {
                        val16 = isBitPacked16 ? compiledBytesN16[i7] : compiledBytes16[i7];
                    } else if (valCount16 < 65535) {
                        val16 = isBitPacked16 ? compiledShortN16[i7] : compiledShort16[i7];
                    } else {
                        val16 = isBitPacked16 ? compiledIntN16[i7] : compiledInt16[i7];
                    }
                    dummy.p16 = xref16[val16];
                    if (valCount17 < 255) {
                        val17 = isBitPacked17 ? compiledBytesN17[i7] : compiledBytes17[i7];
                    } else if (valCount17 < 65535) {
                        val17 = isBitPacked17 ? compiledShortN17[i7] : compiledShort17[i7];
                    } else {
                        val17 = isBitPacked17 ? compiledIntN17[i7] : compiledInt17[i7];
                    }
                    dummy.p17 = xref17[val17];
                    // dummy is passed by value, so Add receives a copy and the next row can
                    // overwrite the scratch key. The second argument marks the row as null when
                    // any column's code is its null code.
                    result.Add(dummy, (val1 == valCount1) || (val2 == valCount2) || (val3 == valCount3) || (val4 == valCount4) || (val5 == valCount5) || (val6 == valCount6) || (val7 == valCount7) || (val8 == valCount8) || (val9 == valCount9) || (val10 == valCount10) || (val11 == valCount11) || (val12 == valCount12) || (val13 == valCount13) || (val14 == valCount14) || (val15 == valCount15) || (val16 == valCount16) || (val17 == valCount17));
                }
                // Compiles the accumulated rows in one step, after the last Add.
                result.compileParallel();
            }

            // The combined column's name is the 17 source column names in argument order, joined
            // with "||".
            StringBuilder name = new StringBuilder();
            name.Append(col1.getColumnName());
            name.Append("||");
            name.Append(col2.getColumnName());
            name.Append("||");
            name.Append(col3.getColumnName());
            name.Append("||");
            name.Append(col4.getColumnName());
            name.Append("||");
            name.Append(col5.getColumnName());
            name.Append("||");
            name.Append(col6.getColumnName());
            name.Append("||");
            name.Append(col7.getColumnName());
            name.Append("||");
            name.Append(col8.getColumnName());
            name.Append("||");
            name.Append(col9.getColumnName());
            name.Append("||");
            name.Append(col10.getColumnName());
            name.Append("||");
            name.Append(col11.getColumnName());
            name.Append("||");
            name.Append(col12.getColumnName());
            name.Append("||");
            name.Append(col13.getColumnName());
            name.Append("||");
            name.Append(col14.getColumnName());
            name.Append("||");
            name.Append(col15.getColumnName());
            name.Append("||");
            name.Append(col16.getColumnName());
            name.Append("||");
            name.Append(col17.getColumnName());
            // The table name is taken from col1 alone; the other columns' table names are not
            // consulted.
            result.setName(col1.getTableName(), name.ToString());
            // The result is marked hidden and flagged as a combined column on both paths that
            // reach this point.
            result.setHidden(true);
            result.combinedColumn = true;
            return result;
        }

        /// <summary>
        /// Builds a type name of the form Join_17&lt;A,B,...&gt; from each type parameter's
        /// Type.ToString, which gives namespace-qualified names such as System.Int32. No spaces are
        /// put after the commas.
        /// </summary>
        public static string getDataTypeCS() {
            StringBuilder builder = new StringBuilder();
            builder.Append("Join_17<");
            builder.Append(typeof(P1).ToString());
            builder.Append(",");
            builder.Append(typeof(P2).ToString());
            builder.Append(",");
            builder.Append(typeof(P3).ToString());
            builder.Append(",");
            builder.Append(typeof(P4).ToString());
            builder.Append(",");
            builder.Append(typeof(P5).ToString());
            builder.Append(",");
            builder.Append(typeof(P6).ToString());
            builder.Append(",");
            builder.Append(typeof(P7).ToString());
            builder.Append(",");
            builder.Append(typeof(P8).ToString());
            builder.Append(",");
            builder.Append(typeof(P9).ToString());
            builder.Append(",");
            builder.Append(typeof(P10).ToString());
            builder.Append(",");
            builder.Append(typeof(P11).ToString());
            builder.Append(",");
            builder.Append(typeof(P12).ToString());
            builder.Append(",");
            builder.Append(typeof(P13).ToString());
            builder.Append(",");
            builder.Append(typeof(P14).ToString());
            builder.Append(",");
            builder.Append(typeof(P15).ToString());
            builder.Append(",");
            builder.Append(typeof(P16).ToString());
            builder.Append(",");
            builder.Append(typeof(P17).ToString());
            builder.Append(">");
            return builder.ToString();
        }

        /// <summary>
        /// Sums Util.getStringLength over the 17 field values of this instance, so the result
        /// depends on the values held, not only on their types.
        /// </summary>
        public int getStringLength() {
            return Util.getStringLength(p1)
                + Util.getStringLength(p2)
                + Util.getStringLength(p3)
                + Util.getStringLength(p4)
                + Util.getStringLength(p5)
                + Util.getStringLength(p6)
                + Util.getStringLength(p7)
                + Util.getStringLength(p8)
                + Util.getStringLength(p9)
                + Util.getStringLength(p10)
                + Util.getStringLength(p11)
                + Util.getStringLength(p12)
                + Util.getStringLength(p13)
                + Util.getStringLength(p14)
                + Util.getStringLength(p15)
                + Util.getStringLength(p16)
                + Util.getStringLength(p17)
                ;
        }

        /// <summary>
        /// Adds Util.getSize for each type parameter. It depends only on the types, so every
        /// instance of the same closed type returns the same number.
        /// </summary>
        public int getStructSize() {
            return Util.getSize<P1>()
                + Util.getSize<P2>()
                + Util.getSize<P3>()
                + Util.getSize<P4>()
                + Util.getSize<P5>()
                + Util.getSize<P6>()
                + Util.getSize<P7>()
                + Util.getSize<P8>()
                + Util.getSize<P9>()
                + Util.getSize<P10>()
                + Util.getSize<P11>()
                + Util.getSize<P12>()
                + Util.getSize<P13>()
                + Util.getSize<P14>()
                + Util.getSize<P15>()
                + Util.getSize<P16>()
                + Util.getSize<P17>()
                ;
        }

        /// <summary>
        /// Returns true when Util.isString holds for at least one type parameter; the || chain
        /// stops at the first match.
        /// </summary>
        public bool containsStrings() {
            return (Util.isString<P1>())
                || (Util.isString<P2>())
                || (Util.isString<P3>())
                || (Util.isString<P4>())
                || (Util.isString<P5>())
                || (Util.isString<P6>())
                || (Util.isString<P7>())
                || (Util.isString<P8>())
                || (Util.isString<P9>())
                || (Util.isString<P10>())
                || (Util.isString<P11>())
                || (Util.isString<P12>())
                || (Util.isString<P13>())
                || (Util.isString<P14>())
                || (Util.isString<P15>())
                || (Util.isString<P16>())
                || (Util.isString<P17>())
                ;
        }
    }
}
