/*
 * Builds a hidden combined column whose values are 20-field tuples, one per row, from 20
 * equal-length dictionary-encoded columns, and gives the tuple field-wise equality, ordering and
 * hashing. On large inputs, each row's 20 codes are packed into one long mixed-radix key. The
 * distinct keys are found with a shared bitmap or a parallel sort, and each is decoded through the
 * source xref arrays into a tuple. A key-to-index dictionary then gives every row its compiled
 * code. Otherwise the work goes to a code-generated builder or to a row-by-row Add and
 * compileParallel, and the result is named after its source columns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Text;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using irdb.DictionarySlim;
using irdb.sort;

namespace irdb
{
    /// <summary>
    /// Twenty-field value tuple whose type parameters must each be comparable and equatable with
    /// themselves, so the stored comparers below can order and compare every field; instances serve
    /// as the values of the combined column that constructColumn returns.
    /// </summary>
    public struct Join_20<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20> : IComparable<Join_20<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20>>, IEquatable<Join_20<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20>>, JSMeasurer where P1:IComparable<P1>,IEquatable<P1>  where P2:IComparable<P2>,IEquatable<P2>  where P3:IComparable<P3>,IEquatable<P3>  where P4:IComparable<P4>,IEquatable<P4>  where P5:IComparable<P5>,IEquatable<P5>  where P6:IComparable<P6>,IEquatable<P6>  where P7:IComparable<P7>,IEquatable<P7>  where P8:IComparable<P8>,IEquatable<P8>  where P9:IComparable<P9>,IEquatable<P9>  where P10:IComparable<P10>,IEquatable<P10>  where P11:IComparable<P11>,IEquatable<P11>  where P12:IComparable<P12>,IEquatable<P12>  where P13:IComparable<P13>,IEquatable<P13>  where P14:IComparable<P14>,IEquatable<P14>  where P15:IComparable<P15>,IEquatable<P15>  where P16:IComparable<P16>,IEquatable<P16>  where P17:IComparable<P17>,IEquatable<P17>  where P18:IComparable<P18>,IEquatable<P18>  where P19:IComparable<P19>,IEquatable<P19>  where P20:IComparable<P20>,IEquatable<P20>  
    {
        /// <summary>
        /// One equality comparer per type parameter, fetched once; static fields of a generic
        /// struct exist per closed type, so every distinct Join_20 instantiation holds its own set,
        /// and Equals and GetHashCode both read them so the two stay consistent.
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
        private static IEqualityComparer<P18> p18Equality = Util.getDefaultEqualityComparer<P18>();
        private static IEqualityComparer<P19> p19Equality = Util.getDefaultEqualityComparer<P19>();
        private static IEqualityComparer<P20> p20Equality = Util.getDefaultEqualityComparer<P20>();
        /// <summary>
        /// One ordering comparer per type parameter, again one set per closed generic type;
        /// CompareTo walks them in field order p1 to p20.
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
        private static IComparer<P18> p18Comp = Util.getDefaultComparer<P18>();
        private static IComparer<P19> p19Comp = Util.getDefaultComparer<P19>();
        private static IComparer<P20> p20Comp = Util.getDefaultComparer<P20>();

        /// <summary>
        /// Fields are public and mutable because the builders below start from a default instance
        /// and overwrite fields one by one (workJ, workOutput) instead of going through the private
        /// constructor.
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
        public P17 p17;
        public P18 p18;
        public P19 p19;
        public P20 p20;

        /// <summary>
        /// Copies each argument into the field of the same name; being private, it is reachable
        /// only from inside this struct, and the code shown here never calls it.
        /// </summary>
        private Join_20(P1 p1, P2 p2,P3 p3,P4 p4,P5 p5,P6 p6,P7 p7,P8 p8,P9 p9,P10 p10,P11 p11,P12 p12,P13 p13,P14 p14,P15 p15,P16 p16,P17 p17,P18 p18,P19 p19,P20 p20)
        {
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
            this.p18 = p18;
            this.p19 = p19;
            this.p20 = p20;
        }

        /// <summary>
        /// Returns true only when all 20 fields match under their stored equality comparers; the
        /// &amp;&amp; chain stops at the first differing field, so later comparers are not called
        /// once a mismatch is found.
        /// </summary>
        public bool Equals(Join_20<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20> that)
        {
            return (p1Equality.Equals(this.p1, that.p1) && p2Equality.Equals(this.p2, that.p2) && p3Equality.Equals(this.p3, that.p3) && p4Equality.Equals(this.p4, that.p4) && p5Equality.Equals(this.p5, that.p5) && p6Equality.Equals(this.p6, that.p6) && p7Equality.Equals(this.p7, that.p7) && p8Equality.Equals(this.p8, that.p8) && p9Equality.Equals(this.p9, that.p9) && p10Equality.Equals(this.p10, that.p10) && p11Equality.Equals(this.p11, that.p11) && p12Equality.Equals(this.p12, that.p12) && p13Equality.Equals(this.p13, that.p13) && p14Equality.Equals(this.p14, that.p14) && p15Equality.Equals(this.p15, that.p15) && p16Equality.Equals(this.p16, that.p16) && p17Equality.Equals(this.p17, that.p17) && p18Equality.Equals(this.p18, that.p18) && p19Equality.Equals(this.p19, that.p19) && p20Equality.Equals(this.p20, that.p20));
        }

        /// <summary>
        /// Delegates to Equals(Join_20), so == means field-by-field equality under the stored
        /// comparers, not reference or bitwise identity.
        /// </summary>
        public static bool operator ==(Join_20<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20> lhs, Join_20<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20> rhs)
        {
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Negation of Equals, kept in step with == so exactly one of the two operators is true for
        /// any pair.
        /// </summary>
        public static bool operator != (Join_20<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20> lhs, Join_20<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20> rhs)
        {
            return !lhs.Equals(rhs);
        }

        /// <summary>
        /// Lexicographic order: fields are compared from p1 to p20 and the first non-zero result is
        /// returned, so p1 dominates; for example, if p1 and p2 are equal and this.p3 is smaller,
        /// the result is whatever negative value p3Comp gives, and p4 onward are never looked at.
        /// </summary>
        public int CompareTo(Join_20<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20> other)
        {
            int output;
            // Each following block runs the next field's comparer only while every earlier field
            // compared equal; a non-zero result is returned immediately through the else branch.
            output = p1Comp.Compare(this.p1, other.p1);
            if (output == 0)
            {
                output = p2Comp.Compare(this.p2, other.p2);
            }
            else
            {
                return output;
            }
            if (output == 0)
            {
                output = p3Comp.Compare(this.p3, other.p3);
            }
            else
            {
                return output;
            }
            if (output == 0)
            {
                output = p4Comp.Compare(this.p4, other.p4);
            }
            else
            {
                return output;
            }
            if (output == 0)
            {
                output = p5Comp.Compare(this.p5, other.p5);
            }
            else
            {
                return output;
            }
            if (output == 0)
            {
                output = p6Comp.Compare(this.p6, other.p6);
            }
            else
            {
                return output;
            }
            if (output == 0)
            {
                output = p7Comp.Compare(this.p7, other.p7);
            }
            else
            {
                return output;
            }
            if (output == 0)
            {
                output = p8Comp.Compare(this.p8, other.p8);
            }
            else
            {
                return output;
            }
            if (output == 0)
            {
                output = p9Comp.Compare(this.p9, other.p9);
            }
            else
            {
                return output;
            }
            if (output == 0)
            {
                output = p10Comp.Compare(this.p10, other.p10);
            }
            else
            {
                return output;
            }
            if (output == 0)
            {
                output = p11Comp.Compare(this.p11, other.p11);
            }
            else
            {
                return output;
            }
            if (output == 0)
            {
                output = p12Comp.Compare(this.p12, other.p12);
            }
            else
            {
                return output;
            }
            if (output == 0)
            {
                output = p13Comp.Compare(this.p13, other.p13);
            }
            else
            {
                return output;
            }
            if (output == 0)
            {
                output = p14Comp.Compare(this.p14, other.p14);
            }
            else
            {
                return output;
            }
            if (output == 0)
            {
                output = p15Comp.Compare(this.p15, other.p15);
            }
            else
            {
                return output;
            }
            if (output == 0)
            {
                output = p16Comp.Compare(this.p16, other.p16);
            }
            else
            {
                return output;
            }
            if (output == 0)
            {
                output = p17Comp.Compare(this.p17, other.p17);
            }
            else
            {
                return output;
            }
            if (output == 0)
            {
                output = p18Comp.Compare(this.p18, other.p18);
            }
            else
            {
                return output;
            }
            if (output == 0)
            {
                output = p19Comp.Compare(this.p19, other.p19);
            }
            else
            {
                return output;
            }
            if (output == 0)
            {
                output = p20Comp.Compare(this.p20, other.p20);
            }
            else
            {
                return output;
            }
            // Reached after p20 was compared, so this is p20's result, which is 0 only when all 20
            // fields compared equal.
            return output;
        }

        /// <summary>
        /// Sums each field's hash scaled by its own fixed multiplier, so swapping values between
        /// two fields usually changes the hash; in C#'s default unchecked context the products and
        /// sum wrap around in int instead of throwing. Equal tuples get equal hashes because the
        /// same equality comparers are used here and in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            // 40239131
            // 74293
            // 901
            // 39134129
            // 213449
            // 3812379
            // 1103
            // 1327
            // 1597
            // 1931

            return (p1Equality.GetHashCode(this.p1) * 40239131)
                 + (p2Equality.GetHashCode(this.p2) * 74293) 
                 + (p3Equality.GetHashCode(this.p3) * 901)
                 + (p4Equality.GetHashCode(this.p4) * 39134129)
                 + (p5Equality.GetHashCode(this.p5) * 213449)
                 + (p6Equality.GetHashCode(this.p6) * 3812379)
                 + (p7Equality.GetHashCode(this.p7) * 1103)
                 + (p8Equality.GetHashCode(this.p8) * 1327)
                 + (p9Equality.GetHashCode(this.p9) * 1597)
                 + (p10Equality.GetHashCode(this.p10) * 1931)
                 + (p11Equality.GetHashCode(this.p11) * 2333)
                 + (p12Equality.GetHashCode(this.p12) * 2801)
                 + (p13Equality.GetHashCode(this.p13) * 3371)
                 + (p14Equality.GetHashCode(this.p14) * 4049)
                 + (p15Equality.GetHashCode(this.p15) * 4861)
                 + (p16Equality.GetHashCode(this.p16) * 5839)
                 + (p17Equality.GetHashCode(this.p17) * 7013)
                 + (p18Equality.GetHashCode(this.p18) * 8419)
                 + (p19Equality.GetHashCode(this.p19) * 10103)
                 + (p20Equality.GetHashCode(this.p20) * 12143);
        }

        /// <summary>
        /// Zips 20 columns into one column of Join_20 tuples; returns null when the row counts
        /// differ. The first columns' table name and all 20 column names end up in the result's
        /// name. The fast path needs more than 500,000 rows, a mixed-radix key that fits in a long,
        /// and fast construction not disabled; otherwise the build goes to the code generator or to
        /// a row-by-row loop.
        /// </summary>
        public static InMemoryColumn<Join_20<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20>> constructColumn(InMemoryColumnBase p_col1, InMemoryColumnBase p_col2, InMemoryColumnBase p_col3, InMemoryColumnBase p_col4, InMemoryColumnBase p_col5, InMemoryColumnBase p_col6, InMemoryColumnBase p_col7, InMemoryColumnBase p_col8, InMemoryColumnBase p_col9, InMemoryColumnBase p_col10, InMemoryColumnBase p_col11, InMemoryColumnBase p_col12, InMemoryColumnBase p_col13, InMemoryColumnBase p_col14, InMemoryColumnBase p_col15, InMemoryColumnBase p_col16, InMemoryColumnBase p_col17, InMemoryColumnBase p_col18, InMemoryColumnBase p_col19, InMemoryColumnBase p_col20)
        {

            // Each base column is cast to the typed column matching its type parameter; a column
            // of another element type makes the cast throw InvalidCastException before any work is
            // done.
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
            InMemoryColumn<P18> col18 = (InMemoryColumn<P18>)p_col18;
            InMemoryColumn<P19> col19 = (InMemoryColumn<P19>)p_col19;
            InMemoryColumn<P20> col20 = (InMemoryColumn<P20>)p_col20;

            // Every column is checked against column 1's row count, and any mismatch returns null,
            // so every later loop can index all 20 code arrays with the same row index.
            if (col1.getRowCount() != col2.getRowCount()) { return null; }
            if (col1.getRowCount() != col3.getRowCount()) { return null; }
            if (col1.getRowCount() != col4.getRowCount()) { return null; }
            if (col1.getRowCount() != col5.getRowCount()) { return null; }
            if (col1.getRowCount() != col6.getRowCount()) { return null; }
            if (col1.getRowCount() != col7.getRowCount()) { return null; }
            if (col1.getRowCount() != col8.getRowCount()) { return null; }
            if (col1.getRowCount() != col9.getRowCount()) { return null; }
            if (col1.getRowCount() != col10.getRowCount()) { return null; }
            if (col1.getRowCount() != col11.getRowCount()) { return null; }
            if (col1.getRowCount() != col12.getRowCount()) { return null; }
            if (col1.getRowCount() != col13.getRowCount()) { return null; }
            if (col1.getRowCount() != col14.getRowCount()) { return null; }
            if (col1.getRowCount() != col15.getRowCount()) { return null; }
            if (col1.getRowCount() != col16.getRowCount()) { return null; }
            if (col1.getRowCount() != col17.getRowCount()) { return null; }
            if (col1.getRowCount() != col18.getRowCount()) { return null; }
            if (col1.getRowCount() != col19.getRowCount()) { return null; }
            if (col1.getRowCount() != col20.getRowCount()) { return null; }

            InMemoryColumn<Join_20<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20>> output_join_20;
            Join_20<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20> workJ;
            // workJ supplies the concrete type name for setDataType and is reused as the scratch
            // tuple in the row-by-row path.
            workJ = new Join_20<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19, P20>();

            // The result column is tagged with the runtime type name of Join_20 closed over the
            // actual type parameters.
            output_join_20 = new InMemoryColumn<Join_20<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20>>();
            output_join_20.setDataType(workJ.GetType().ToString());

            // Each xref array turns a column's integer code into its actual value; decoding a
            // combined key yields one code per column, and these arrays give the tuple's field
            // values.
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
            P18[] xref18 = col18.xref;
            P19[] xref19 = col19.xref;
            P20[] xref20 = col20.xref;

            // valCount is a column's number of distinct values; it decides which code array width
            // is read, and a code equal to valCount is treated throughout as a reserved code that
            // keeps a row out of the distinct-tuple set.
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
            int valCount18 = col18.getValueCount();
            int valCount19 = col19.getValueCount();
            int valCount20 = col20.getValueCount();

            // All width variants are fetched for every column even though only one is read per
            // column; the row loops choose by valCount: under 255 the byte arrays, under 65535 the
            // ushort arrays, otherwise the int arrays.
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
            byte[] compiledBytes18 = col18.getCompiledValuedArraybyte();
            byte[] compiledBytes19 = col19.getCompiledValuedArraybyte();
            byte[] compiledBytes20 = col20.getCompiledValuedArraybyte();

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
            ushort[] compiledShort18 = col18.getCompiledValuedArrayushort();
            ushort[] compiledShort19 = col19.getCompiledValuedArrayushort();
            ushort[] compiledShort20 = col20.getCompiledValuedArrayushort();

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
            int[] compiledInt18 = col18.getCompiledValuedArrayint();
            int[] compiledInt19 = col19.getCompiledValuedArrayint();
            int[] compiledInt20 = col20.getCompiledValuedArrayint();

            // The byten, ushortn and intn containers are the variants read when a column reports
            // isBitPacked, indexed like plain arrays.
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
            byten compiledBytesN18 = col18.getCompiledValuedArraybyten();
            byten compiledBytesN19 = col19.getCompiledValuedArraybyten();
            byten compiledBytesN20 = col20.getCompiledValuedArraybyten();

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
            ushortn compiledShortN18 = col18.getCompiledValuedArrayushortn();
            ushortn compiledShortN19 = col19.getCompiledValuedArrayushortn();
            ushortn compiledShortN20 = col20.getCompiledValuedArrayushortn();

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
            intn compiledIntN18 = col18.getCompiledValuedArrayintn();
            intn compiledIntN19 = col19.getCompiledValuedArrayintn();
            intn compiledIntN20 = col20.getCompiledValuedArrayintn();

            // Bit-packing flags are read once here so the row loops only test a local bool for
            // each column.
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
            bool isBitPacked18 = col18.isBitPacked();
            bool isBitPacked19 = col19.isBitPacked();
            bool isBitPacked20 = col20.isBitPacked();

            int rowCount = col1.getRowCount();
            // The product of (1 + valCount) over all 20 columns is the number of possible combined
            // keys; a code can equal valCount, so each column uses 1 + valCount digit values. The
            // double keeps the true magnitude even when the long product would wrap, and the test
            // below uses it to check that keys fit.
            double radixDoub = (double)(1 + valCount1);
            long groupCardinality = (1 + valCount1);

            radixDoub = radixDoub * (double)(1 + valCount2);
            groupCardinality *= (1 + valCount2);

            radixDoub = radixDoub * (double)(1 + valCount3);
            groupCardinality *= (1 + valCount3);

            radixDoub = radixDoub * (double)(1 + valCount4);
            groupCardinality *= (1 + valCount4);

            radixDoub = radixDoub * (double)(1 + valCount5);
            groupCardinality *= (1 + valCount5);

            radixDoub = radixDoub * (double)(1 + valCount6);
            groupCardinality *= (1 + valCount6);

            radixDoub = radixDoub * (double)(1 + valCount7);
            groupCardinality *= (1 + valCount7);

            radixDoub = radixDoub * (double)(1 + valCount8);
            groupCardinality *= (1 + valCount8);

            radixDoub = radixDoub * (double)(1 + valCount9);
            groupCardinality *= (1 + valCount9);

            radixDoub = radixDoub * (double)(1 + valCount10);
            groupCardinality *= (1 + valCount10);

            radixDoub = radixDoub * (double)(1 + valCount11);
            groupCardinality *= (1 + valCount11);

            radixDoub = radixDoub * (double)(1 + valCount12);
            groupCardinality *= (1 + valCount12);

            radixDoub = radixDoub * (double)(1 + valCount13);
            groupCardinality *= (1 + valCount13);

            radixDoub = radixDoub * (double)(1 + valCount14);
            groupCardinality *= (1 + valCount14);

            radixDoub = radixDoub * (double)(1 + valCount15);
            groupCardinality *= (1 + valCount15);

            radixDoub = radixDoub * (double)(1 + valCount16);
            groupCardinality *= (1 + valCount16);

            radixDoub = radixDoub * (double)(1 + valCount17);
            groupCardinality *= (1 + valCount17);

            radixDoub = radixDoub * (double)(1 + valCount18);
            groupCardinality *= (1 + valCount18);

            radixDoub = radixDoub * (double)(1 + valCount19);
            groupCardinality *= (1 + valCount19);

            radixDoub = radixDoub * (double)(1 + valCount20);
            groupCardinality *= (1 + valCount20);

            // Row ranges are split into 32 chunks for each Parallel.For below, independent of how
            // many threads the options allow.
            int parallel_chunks = 32;
            // 9e+18 lies just under long.MaxValue (about 9.22e+18), so passing this test means
            // every key and radix product below fits in a long; small inputs of 500,000 rows or
            // fewer skip to the row-by-row path.
            if ((radixDoub < 9e+18) && (rowCount > 500000) && (!CombinedColumnConstructor.disableFastConstruction))
            {
                // uniqueValues ends as the count of distinct key combinations with no reserved
                // code; it is also the compiled code given to rows that contain a reserved code,
                // and it indexes the extra last slot of outputXref.
                int uniqueValues = 0;
                DictionaryInt<long> lookupDict = null;
                Join_20<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20>[] outputXref = null;
                long in1 = 1;

                // Mixed-radix weights: column 20 has weight 1, and column k has weight radix(k)P,
                // the product of (1 + valCount) over all later columns. For example, with
                // valCount19 = 3 and valCount20 = 4, radix19P = 5 and radix18P = 20, so codes 1,
                // 2, 3 in columns 18, 19, 20 (earlier columns 0) give key 20 + 10 + 3 = 33. Each
                // digit stays below its column's 1 + valCount, so distinct code combinations give
                // distinct keys.
                long radix19P = in1 * (1 + valCount20);
                long radix18P = radix19P * (1 + valCount19);
                long radix17P = radix18P * (1 + valCount18);
                long radix16P = radix17P * (1 + valCount17);
                long radix15P = radix16P * (1 + valCount16);
                long radix14P = radix15P * (1 + valCount15);
                long radix13P = radix14P * (1 + valCount14);
                long radix12P = radix13P * (1 + valCount13);
                long radix11P = radix12P * (1 + valCount12);
                long radix10P = radix11P * (1 + valCount11);
                long radix9P = radix10P * (1 + valCount10);
                long radix8P = radix9P * (1 + valCount9);
                long radix7P = radix8P * (1 + valCount8);
                long radix6P = radix7P * (1 + valCount7);
                long radix5P = radix6P * (1 + valCount6);
                long radix4P = radix5P * (1 + valCount5);
                long radix3P = radix4P * (1 + valCount4);
                long radix2P = radix3P * (1 + valCount3);
                // radix1P is groupCardinality divided by (1 + valCount1); the largest possible key
                // is groupCardinality - 1.
                long radix1P = radix2P * (1 + valCount2);

                // Bitmap branch when the key space is below the cutoff and groupCardinality / 64 <
                // rowCount, which works out to the bitmap's byte size (about groupCardinality / 8)
                // being smaller than the 8 * rowCount bytes of the sort branch's long array. For
                // example, 10,000,000 keys with 600,000 rows gives 156,250 < 600,000, so the
                // bitmap (about 1.25 MB) is used if under the cutoff. The array has
                // groupCardinality / 32 + 2 ints, so the word for key groupCardinality - 1 is in
                // range.
                if ((groupCardinality < InMemoryDatabase.JOIN_BITMAP_CUTOFF) && ((groupCardinality >> 6) < rowCount))
                {
                    // Each phase is bracketed by its own named Timer whose timings are displayed
                    // when the phase ends.
                    Timer bitmapTimer = new Timer("Bitmap");
                    bitmapTimer.start();

                    // Bitmap of the combined values that occur
                    int[] uniqueValueBitmap = new int[(2+(groupCardinality >> 5))];
                    // Scratch for the sequential decode that follows the parallel marking; it is
                    // not touched inside the lambda.
                    long valueOut = 0;

                    // Marks, for every row, the bit of its combined key; threads share
                    // uniqueValueBitmap, so every update goes through the compare-and-swap loop
                    // below.
                    Parallel.For(   0, parallel_chunks, ParallelHelper.getParallelOptions(), k =>
                    {
                        // Chunk bounds are computed in long so rowCount * k cannot overflow int,
                        // for example 100,000,000 rows times k = 31; for k = 31 the formula gives
                        // high = rowCount, so the 32 chunks cover every row exactly once.
                        int low = (int)(((long)rowCount * k) / parallel_chunks);
                        int high = (int)(((long)rowCount * (k + 1)) / parallel_chunks);
                        if (k == parallel_chunks) { high = rowCount; }

                        long thisRadix;
                        // Per-chunk SpinWait and bitmap scratch variables keep each thread's retry
                        // state separate.
                        SpinWait spin = new SpinWait();
                        int loadedValueBitmap = 0;
                        int workValueBitmap = 0;

                        // In this branch the numbers are shifted by one: valueIn2 holds column 1's
                        // code, up to valueIn21 for column 20, matching the in2…in21 names in the
                        // decode loop below.
                        int valueIn1 = 0;
                        int valueIn2 = 0;
                        int valueIn3 = 0;
                        int valueIn4 = 0;
                        int valueIn5 = 0;
                        int valueIn6 = 0;
                        int valueIn7 = 0;
                        int valueIn8 = 0;
                        int valueIn9 = 0;
                        int valueIn10 = 0;
                        int valueIn11 = 0;
                        int valueIn12 = 0;
                        int valueIn13 = 0;
                        int valueIn14 = 0;
                        int valueIn15 = 0;
                        int valueIn16 = 0;
                        int valueIn17 = 0;
                        int valueIn18 = 0;
                        int valueIn19 = 0;
                        int valueIn20 = 0;
                        int valueIn21 = 0;

                        for (int i = low; i < high; i++)
                        {
                            // The width test runs per row, but valCount is fixed for the whole
                            // build, so every row of a column reads the same array variant; byte
                            // codes cover valCount under 255 and ushort codes under 65535.
                            if (valCount1 < 255)
                            {
                                valueIn2 = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
                            }
                            else if (valCount1 < 65535)
                            {
                                valueIn2 = isBitPacked1 ? compiledShortN1[i] : compiledShort1[i];
                            }
                            else
                            {
                                valueIn2 = isBitPacked1 ? compiledIntN1[i] : compiledInt1[i];
                            }
                            if (valCount2 < 255)
                            {
                                valueIn3 = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
                            }
                            else if (valCount2 < 65535)
                            {
                                valueIn3 = isBitPacked2 ? compiledShortN2[i] : compiledShort2[i];
                            }
                            else
                            {
                                valueIn3 = isBitPacked2 ? compiledIntN2[i] : compiledInt2[i];
                            }
                            if (valCount3 < 255)
                            {
                                valueIn4 = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
                            }
                            else if (valCount3 < 65535)
                            {
                                valueIn4 = isBitPacked3 ? compiledShortN3[i] : compiledShort3[i];
                            }
                            else
                            {
                                valueIn4 = isBitPacked3 ? compiledIntN3[i] : compiledInt3[i];
                            }
                            if (valCount4 < 255)
                            {
                                valueIn5 = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i];
                            }
                            else if (valCount4 < 65535)
                            {
                                valueIn5 = isBitPacked4 ? compiledShortN4[i] : compiledShort4[i];
                            }
                            else
                            {
                                valueIn5 = isBitPacked4 ? compiledIntN4[i] : compiledInt4[i];
                            }
                            if (valCount5 < 255)
                            {
                                valueIn6 = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i];
                            }
                            else if (valCount5 < 65535)
                            {
                                valueIn6 = isBitPacked5 ? compiledShortN5[i] : compiledShort5[i];
                            }
                            else
                            {
                                valueIn6 = isBitPacked5 ? compiledIntN5[i] : compiledInt5[i];
                            }
                            if (valCount6 < 255)
                            {
                                valueIn7 = isBitPacked6 ? compiledBytesN6[i] : compiledBytes6[i];
                            }
                            else if (valCount6 < 65535)
                            {
                                valueIn7 = isBitPacked6 ? compiledShortN6[i] : compiledShort6[i];
                            }
                            else
                            {
                                valueIn7 = isBitPacked6 ? compiledIntN6[i] : compiledInt6[i];
                            }
                            if (valCount7 < 255)
                            {
                                valueIn8 = isBitPacked7 ? compiledBytesN7[i] : compiledBytes7[i];
                            }
                            else if (valCount7 < 65535)
                            {
                                valueIn8 = isBitPacked7 ? compiledShortN7[i] : compiledShort7[i];
                            }
                            else
                            {
                                valueIn8 = isBitPacked7 ? compiledIntN7[i] : compiledInt7[i];
                            }
                            if (valCount8 < 255)
                            {
                                valueIn9 = isBitPacked8 ? compiledBytesN8[i] : compiledBytes8[i];
                            }
                            else if (valCount8 < 65535)
                            {
                                valueIn9 = isBitPacked8 ? compiledShortN8[i] : compiledShort8[i];
                            }
                            else
                            {
                                valueIn9 = isBitPacked8 ? compiledIntN8[i] : compiledInt8[i];
                            }
                            if (valCount9 < 255)
                            {
                                valueIn10 = isBitPacked9 ? compiledBytesN9[i] : compiledBytes9[i];
                            }
                            else if (valCount9 < 65535)
                            {
                                valueIn10 = isBitPacked9 ? compiledShortN9[i] : compiledShort9[i];
                            }
                            else
                            {
                                valueIn10 = isBitPacked9 ? compiledIntN9[i] : compiledInt9[i];
                            }
                            if (valCount10 < 255)
                            {
                                valueIn11 = isBitPacked10 ? compiledBytesN10[i] : compiledBytes10[i];
                            }
                            else if (valCount10 < 65535)
                            {
                                valueIn11 = isBitPacked10 ? compiledShortN10[i] : compiledShort10[i];
                            }
                            else
                            {
                                valueIn11 = isBitPacked10 ? compiledIntN10[i] : compiledInt10[i];
                            }
                            if (valCount11 < 255)
                            {
                                valueIn12 = isBitPacked11 ? compiledBytesN11[i] : compiledBytes11[i];
                            }
                            else if (valCount11 < 65535)
                            {
                                valueIn12 = isBitPacked11 ? compiledShortN11[i] : compiledShort11[i];
                            }
                            else
                            {
                                valueIn12 = isBitPacked11 ? compiledIntN11[i] : compiledInt11[i];
                            }
                            if (valCount12 < 255)
                            {
                                valueIn13 = isBitPacked12 ? compiledBytesN12[i] : compiledBytes12[i];
                            }
                            else if (valCount12 < 65535)
                            {
                                valueIn13 = isBitPacked12 ? compiledShortN12[i] : compiledShort12[i];
                            }
                            else
                            {
                                valueIn13 = isBitPacked12 ? compiledIntN12[i] : compiledInt12[i];
                            }
                            if (valCount13 < 255)
                            {
                                valueIn14 = isBitPacked13 ? compiledBytesN13[i] : compiledBytes13[i];
                            }
                            else if (valCount13 < 65535)
                            {
                                valueIn14 = isBitPacked13 ? compiledShortN13[i] : compiledShort13[i];
                            }
                            else
                            {
                                valueIn14 = isBitPacked13 ? compiledIntN13[i] : compiledInt13[i];
                            }
                            if (valCount14 < 255)
                            {
                                valueIn15 = isBitPacked14 ? compiledBytesN14[i] : compiledBytes14[i];
                            }
                            else if (valCount14 < 65535)
                            {
                                valueIn15 = isBitPacked14 ? compiledShortN14[i] : compiledShort14[i];
                            }
                            else
                            {
                                valueIn15 = isBitPacked14 ? compiledIntN14[i] : compiledInt14[i];
                            }
                            if (valCount15 < 255)
                            {
                                valueIn16 = isBitPacked15 ? compiledBytesN15[i] : compiledBytes15[i];
                            }
                            else if (valCount15 < 65535)
                            {
                                valueIn16 = isBitPacked15 ? compiledShortN15[i] : compiledShort15[i];
                            }
                            else
                            {
                                valueIn16 = isBitPacked15 ? compiledIntN15[i] : compiledInt15[i];
                            }
                            if (valCount16 < 255)
                            {
                                valueIn17 = isBitPacked16 ? compiledBytesN16[i] : compiledBytes16[i];
                            }
                            else if (valCount16 < 65535)
                            {
                                valueIn17 = isBitPacked16 ? compiledShortN16[i] : compiledShort16[i];
                            }
                            else
                            {
                                valueIn17 = isBitPacked16 ? compiledIntN16[i] : compiledInt16[i];
                            }
                            if (valCount17 < 255)
                            {
                                valueIn18 = isBitPacked17 ? compiledBytesN17[i] : compiledBytes17[i];
                            }
                            else if (valCount17 < 65535)
                            {
                                valueIn18 = isBitPacked17 ? compiledShortN17[i] : compiledShort17[i];
                            }
                            else
                            {
                                valueIn18 = isBitPacked17 ? compiledIntN17[i] : compiledInt17[i];
                            }
                            if (valCount18 < 255)
                            {
                                valueIn19 = isBitPacked18 ? compiledBytesN18[i] : compiledBytes18[i];
                            }
                            else if (valCount18 < 65535)
                            {
                                valueIn19 = isBitPacked18 ? compiledShortN18[i] : compiledShort18[i];
                            }
                            else
                            {
                                valueIn19 = isBitPacked18 ? compiledIntN18[i] : compiledInt18[i];
                            }
                            if (valCount19 < 255)
                            {
                                valueIn20 = isBitPacked19 ? compiledBytesN19[i] : compiledBytes19[i];
                            }
                            else if (valCount19 < 65535)
                            {
                                valueIn20 = isBitPacked19 ? compiledShortN19[i] : compiledShort19[i];
                            }
                            else
                            {
                                valueIn20 = isBitPacked19 ? compiledIntN19[i] : compiledInt19[i];
                            }
                            if (valCount20 < 255)
                            {
                                valueIn21 = isBitPacked20 ? compiledBytesN20[i] : compiledBytes20[i];
                            }
                            else if (valCount20 < 65535)
                            {
                                valueIn21 = isBitPacked20 ? compiledShortN20[i] : compiledShort20[i];
                            }
                            else
                            {
                                valueIn21 = isBitPacked20 ? compiledIntN20[i] : compiledInt20[i];
                            }
        
                            // Packs the 20 codes into one long; column 1 has the largest weight,
                            // so ascending key order is ordering by column 1's code, then column
                            // 2's, and so on.
                            thisRadix = (radix1P * valueIn2) + (radix2P * valueIn3) + (radix3P * valueIn4) + (radix4P * valueIn5) + (radix5P * valueIn6) + (radix6P * valueIn7) + (radix7P * valueIn8) + (radix8P * valueIn9) + (radix9P * valueIn10) + (radix10P * valueIn11) + (radix11P * valueIn12) + (radix12P * valueIn13) + (radix13P * valueIn14) + (radix14P * valueIn15) + (radix15P * valueIn16) + (radix16P * valueIn17) + (radix17P * valueIn18) + (radix18P * valueIn19) + (radix19P * valueIn20) + valueIn21;
                            // Only rows where no column holds its reserved code valCount are
                            // marked, so the bitmap counts only complete combinations; all other
                            // rows are later given code uniqueValues.
                            if ((valueIn2 != valCount1) && (valueIn3 != valCount2) && (valueIn4 != valCount3) && (valueIn5 != valCount4) && (valueIn6 != valCount5) && (valueIn7 != valCount6) && (valueIn8 != valCount7) && (valueIn9 != valCount8) && (valueIn10 != valCount9) && (valueIn11 != valCount10) && (valueIn12 != valCount11) && (valueIn13 != valCount12) && (valueIn14 != valCount13) && (valueIn15 != valCount14) && (valueIn16 != valCount15) && (valueIn17 != valCount16) && (valueIn18 != valCount17) && (valueIn19 != valCount18) && (valueIn20 != valCount19) && (valueIn21 != valCount20))
                            {
                                // Key k lives in 32-bit word k >> 5 at bit k & 31; for example,
                                // key 100 is word 3, bit 4. The word is read, the bit is ORed in,
                                // and a compare-and-swap commits the result only if no other
                                // thread changed that word meanwhile.
                                loadedValueBitmap = uniqueValueBitmap[thisRadix >> 5];
                                workValueBitmap = loadedValueBitmap | (1 << (int)(thisRadix & 31));

                                if (Interlocked.CompareExchange(ref uniqueValueBitmap[thisRadix >> 5], workValueBitmap, loadedValueBitmap) != loadedValueBitmap)
                                {
                                    // On a lost race, back off with SpinOnce, reload the word
                                    // (which now includes the other thread's bit) and retry. Bits
                                    // are only ever set, so each retry keeps every bit already
                                    // written and ends once this thread's CAS succeeds.
                                    do
                                    {
                                        spin.SpinOnce();
                                        loadedValueBitmap = uniqueValueBitmap[thisRadix >> 5];
                                        workValueBitmap = loadedValueBitmap | (1 << (int)(thisRadix & 31));
                                    } while (Interlocked.CompareExchange(ref uniqueValueBitmap[thisRadix >> 5], workValueBitmap, loadedValueBitmap) != loadedValueBitmap);
                                }
                            }
                        }

                        return;
                    });

                    bitmapTimer.stop();
                    bitmapTimer.displayTimings();

                    Timer bitCountTimer = new Timer("Bit Counter");
                    bitCountTimer.start();

                    // The number of set bits is taken as the count of distinct complete
                    // combinations; the dictionary count check after both branches compares
                    // against it.
                    uniqueValues = (int)BitCounter.CountBitsParallel(uniqueValueBitmap);

                    bitCountTimer.stop();
                    bitCountTimer.displayTimings();

                    Timer xrefTimer = new Timer("xref");
                    xrefTimer.start();

                    // The dictionary is sized for exactly uniqueValues keys, and outputXref gets
                    // one extra slot at index uniqueValues, left at default, for rows that carry a
                    // reserved code.
                    lookupDict = new DictionaryInt<long>(uniqueValues);
                    outputXref = new Join_20<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20>[uniqueValues + 1];

                    int workLoad;
                    int outputCount;
                    Join_20<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20> workOutput;

                    // One scratch tuple is reused for every decoded key; storing it into
                    // outputXref copies the struct, so later overwrites leave stored entries
                    // unchanged.
                    workOutput = default;

                    // bits[j] is the mask for bit j, so the inner loop tests bits in ascending
                    // order within each word.
                    int[] bits = new int[32];

                    for (int i = 0; i < 32; i++)
                    {
                        bits[i] = (1 << i); ;
                    }

                    int j;
                    outputCount = 0;
                    workLoad = 0;

                    // Sequential walk over all words in index order, with bits inside each word in
                    // ascending order, so distinct keys are visited in ascending order and
                    // outputXref comes out ordered by key.
                    for (int i = 0; i < uniqueValueBitmap.Length; i++)
                    {
                        if (uniqueValueBitmap[i] != 0)
                        {
                            workLoad = uniqueValueBitmap[i];
                            long work;
                            int temp;

                            // work is the key of bit 0 of word i and is incremented once per bit;
                            // for example, word 3 starts at key 96, so bit 4 is key 100.
                            work = ((long)i << 5);
                            j = 0;

                            while (j < 32)
                            {
                                // valueOut restarts from the full key for every bit, because the
                                // decode below consumes it by subtracting each column's digit.
                                valueOut = work;
                                if ((workLoad & bits[j]) != 0)
                                {
                                    // Decodes the key from the most significant digit down: divide
                                    // by the column's weight to get its code, subtract that part,
                                    // and look the code up in the column's xref. With the
                                    // three-column example above, 33 / 20 = 1 leaves 13, 13 / 5 =
                                    // 2 leaves 3, and column 20 takes 3.
                                    int in2 = (int)(valueOut / radix1P);
                                    valueOut -= (in2 * radix1P);
                                    workOutput.p1 = xref1[in2];

                                    int in3 = (int)(valueOut / radix2P);
                                    valueOut -= (in3 * radix2P);
                                    workOutput.p2 = xref2[in3];

                                    int in4 = (int)(valueOut / radix3P);
                                    valueOut -= (in4 * radix3P);
                                    workOutput.p3 = xref3[in4];

                                    int in5 = (int)(valueOut / radix4P);
                                    valueOut -= (in5 * radix4P);
                                    workOutput.p4 = xref4[in5];

                                    int in6 = (int)(valueOut / radix5P);
                                    valueOut -= (in6 * radix5P);
                                    workOutput.p5 = xref5[in6];

                                    int in7 = (int)(valueOut / radix6P);
                                    valueOut -= (in7 * radix6P);
                                    workOutput.p6 = xref6[in7];

                                    int in8 = (int)(valueOut / radix7P);
                                    valueOut -= (in8 * radix7P);
                                    workOutput.p7 = xref7[in8];

                                    int in9 = (int)(valueOut / radix8P);
                                    valueOut -= (in9 * radix8P);
                                    workOutput.p8 = xref8[in9];

                                    int in10 = (int)(valueOut / radix9P);
                                    valueOut -= (in10 * radix9P);
                                    workOutput.p9 = xref9[in10];

                                    int in11 = (int)(valueOut / radix10P);
                                    valueOut -= (in11 * radix10P);
                                    workOutput.p10 = xref10[in11];

                                    int in12 = (int)(valueOut / radix11P);
                                    valueOut -= (in12 * radix11P);
                                    workOutput.p11 = xref11[in12];

                                    int in13 = (int)(valueOut / radix12P);
                                    valueOut -= (in13 * radix12P);
                                    workOutput.p12 = xref12[in13];

                                    int in14 = (int)(valueOut / radix13P);
                                    valueOut -= (in14 * radix13P);
                                    workOutput.p13 = xref13[in14];

                                    int in15 = (int)(valueOut / radix14P);
                                    valueOut -= (in15 * radix14P);
                                    workOutput.p14 = xref14[in15];

                                    int in16 = (int)(valueOut / radix15P);
                                    valueOut -= (in16 * radix15P);
                                    workOutput.p15 = xref15[in16];

                                    int in17 = (int)(valueOut / radix16P);
                                    valueOut -= (in17 * radix16P);
                                    workOutput.p16 = xref16[in17];

                                    int in18 = (int)(valueOut / radix17P);
                                    valueOut -= (in18 * radix17P);
                                    workOutput.p17 = xref17[in18];

                                    int in19 = (int)(valueOut / radix18P);
                                    valueOut -= (in19 * radix18P);
                                    workOutput.p18 = xref18[in19];

                                    int in20 = (int)(valueOut / radix19P);
                                    valueOut -= (in20 * radix19P);
                                    workOutput.p19 = xref19[in20];

                                    // What is left after removing columns 1 to 19 is column 20's
                                    // code, since its weight is 1.
                                    int in21 = (int)valueOut;
                                    workOutput.p20 = xref20[in21];

                                    // The decoded tuple goes to slot outputCount, the next free
                                    // position in key order.
                                    outputXref[outputCount] = workOutput;
                                    // The dictionary must give this key index outputCount, meaning
                                    // it numbers new keys 0, 1, 2 and so on in insertion order;
                                    // any other result throws, because outputXref slots and
                                    // dictionary indexes have to agree for the lookup pass to be
                                    // correct.
                                    temp = lookupDict.GetOrAddValueRef(work, out var found3);
                                    if (outputCount != temp)
                                    {
                                        throw new Exception("outputCount Different");
                                    }
                                    // Advanced only for set bits, so after the walk outputCount
                                    // equals the number of keys added.
                                    outputCount++;
                                }
                                j++;
                                // Key and bit index move together across all 32 bits, set or not,
                                // so work stays equal to (i << 5) + j.
                                work++;
                            }
                        }
                    }

                    xrefTimer.stop();
                    xrefTimer.displayTimings();
                }
                else
                {
                    // Sort branch, used when the key space is too large for the bitmap test: every
                    // row's key goes into a long array, which is sorted and collapsed into the
                    // list of distinct keys.
                    Timer setupTimer = new Timer("Array Setup");

                    setupTimer.start();

                    // One key per row; rows with a reserved code get groupCardinality, one more
                    // than the largest real key, so they collect at the end after sorting.
                    long[] workLong = new long[rowCount];


                    // Fills workLong in the same 32 row chunks; each thread writes only its own
                    // index range, so no synchronisation is needed.
                    Parallel.For(   0, parallel_chunks, ParallelHelper.getParallelOptions(), k =>
                    {
                        int low = (int)(((long)rowCount * k) / parallel_chunks);
                        int high = (int)(((long)rowCount * (k + 1)) / parallel_chunks);
                        if (k == parallel_chunks) { high = rowCount; }

                        // Unlike the bitmap branch, valueIn1 to valueIn20 here line up with
                        // columns 1 to 20.
                        int valueIn1 = 0;
                        int valueIn2 = 0;
                        int valueIn3 = 0;
                        int valueIn4 = 0;
                        int valueIn5 = 0;
                        int valueIn6 = 0;
                        int valueIn7 = 0;
                        int valueIn8 = 0;
                        int valueIn9 = 0;
                        int valueIn10 = 0;
                        int valueIn11 = 0;
                        int valueIn12 = 0;
                        int valueIn13 = 0;
                        int valueIn14 = 0;
                        int valueIn15 = 0;
                        int valueIn16 = 0;
                        int valueIn17 = 0;
                        int valueIn18 = 0;
                        int valueIn19 = 0;
                        int valueIn20 = 0;

                        for (int i = low; i < high; i++)
                        {
                            // Width selection is the same per-column scheme as in the bitmap
                            // branch: byte below 255 values, ushort below 65535, int otherwise,
                            // with the bit-packed variant when flagged.
                            if (valCount1 < 255)
                            {
                                valueIn1 = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
                            }
                            else if (valCount1 < 65535)
                            {
                                valueIn1 = isBitPacked1 ? compiledShortN1[i] : compiledShort1[i];
                            }
                            else
                            {
                                valueIn1 = isBitPacked1 ? compiledIntN1[i] : compiledInt1[i];
                            }
                            if (valCount2 < 255)
                            {
                                valueIn2 = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
                            }
                            else if (valCount2 < 65535)
                            {
                                valueIn2 = isBitPacked2 ? compiledShortN2[i] : compiledShort2[i];
                            }
                            else
                            {
                                valueIn2 = isBitPacked2 ? compiledIntN2[i] : compiledInt2[i];
                            }
                            if (valCount3 < 255)
                            {
                                valueIn3 = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
                            }
                            else if (valCount3 < 65535)
                            {
                                valueIn3 = isBitPacked3 ? compiledShortN3[i] : compiledShort3[i];
                            }
                            else
                            {
                                valueIn3 = isBitPacked3 ? compiledIntN3[i] : compiledInt3[i];
                            }
                            if (valCount4 < 255)
                            {
                                valueIn4 = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i];
                            }
                            else if (valCount4 < 65535)
                            {
                                valueIn4 = isBitPacked4 ? compiledShortN4[i] : compiledShort4[i];
                            }
                            else
                            {
                                valueIn4 = isBitPacked4 ? compiledIntN4[i] : compiledInt4[i];
                            }
                            if (valCount5 < 255)
                            {
                                valueIn5 = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i];
                            }
                            else if (valCount5 < 65535)
                            {
                                valueIn5 = isBitPacked5 ? compiledShortN5[i] : compiledShort5[i];
                            }
                            else
                            {
                                valueIn5 = isBitPacked5 ? compiledIntN5[i] : compiledInt5[i];
                            }
                            if (valCount6 < 255)
                            {
                                valueIn6 = isBitPacked6 ? compiledBytesN6[i] : compiledBytes6[i];
                            }
                            else if (valCount6 < 65535)
                            {
                                valueIn6 = isBitPacked6 ? compiledShortN6[i] : compiledShort6[i];
                            }
                            else
                            {
                                valueIn6 = isBitPacked6 ? compiledIntN6[i] : compiledInt6[i];
                            }
                            if (valCount7 < 255)
                            {
                                valueIn7 = isBitPacked7 ? compiledBytesN7[i] : compiledBytes7[i];
                            }
                            else if (valCount7 < 65535)
                            {
                                valueIn7 = isBitPacked7 ? compiledShortN7[i] : compiledShort7[i];
                            }
                            else
                            {
                                valueIn7 = isBitPacked7 ? compiledIntN7[i] : compiledInt7[i];
                            }
                            if (valCount8 < 255)
                            {
                                valueIn8 = isBitPacked8 ? compiledBytesN8[i] : compiledBytes8[i];
                            }
                            else if (valCount8 < 65535)
                            {
                                valueIn8 = isBitPacked8 ? compiledShortN8[i] : compiledShort8[i];
                            }
                            else
                            {
                                valueIn8 = isBitPacked8 ? compiledIntN8[i] : compiledInt8[i];
                            }
                            if (valCount9 < 255)
                            {
                                valueIn9 = isBitPacked9 ? compiledBytesN9[i] : compiledBytes9[i];
                            }
                            else if (valCount9 < 65535)
                            {
                                valueIn9 = isBitPacked9 ? compiledShortN9[i] : compiledShort9[i];
                            }
                            else
                            {
                                valueIn9 = isBitPacked9 ? compiledIntN9[i] : compiledInt9[i];
                            }
                            if (valCount10 < 255)
                            {
                                valueIn10 = isBitPacked10 ? compiledBytesN10[i] : compiledBytes10[i];
                            }
                            else if (valCount10 < 65535)
                            {
                                valueIn10 = isBitPacked10 ? compiledShortN10[i] : compiledShort10[i];
                            }
                            else
                            {
                                valueIn10 = isBitPacked10 ? compiledIntN10[i] : compiledInt10[i];
                            }
                            if (valCount11 < 255)
                            {
                                valueIn11 = isBitPacked11 ? compiledBytesN11[i] : compiledBytes11[i];
                            }
                            else if (valCount11 < 65535)
                            {
                                valueIn11 = isBitPacked11 ? compiledShortN11[i] : compiledShort11[i];
                            }
                            else
                            {
                                valueIn11 = isBitPacked11 ? compiledIntN11[i] : compiledInt11[i];
                            }
                            if (valCount12 < 255)
                            {
                                valueIn12 = isBitPacked12 ? compiledBytesN12[i] : compiledBytes12[i];
                            }
                            else if (valCount12 < 65535)
                            {
                                valueIn12 = isBitPacked12 ? compiledShortN12[i] : compiledShort12[i];
                            }
                            else
                            {
                                valueIn12 = isBitPacked12 ? compiledIntN12[i] : compiledInt12[i];
                            }
                            if (valCount13 < 255)
                            {
                                valueIn13 = isBitPacked13 ? compiledBytesN13[i] : compiledBytes13[i];
                            }
                            else if (valCount13 < 65535)
                            {
                                valueIn13 = isBitPacked13 ? compiledShortN13[i] : compiledShort13[i];
                            }
                            else
                            {
                                valueIn13 = isBitPacked13 ? compiledIntN13[i] : compiledInt13[i];
                            }
                            if (valCount14 < 255)
                            {
                                valueIn14 = isBitPacked14 ? compiledBytesN14[i] : compiledBytes14[i];
                            }
                            else if (valCount14 < 65535)
                            {
                                valueIn14 = isBitPacked14 ? compiledShortN14[i] : compiledShort14[i];
                            }
                            else
                            {
                                valueIn14 = isBitPacked14 ? compiledIntN14[i] : compiledInt14[i];
                            }
                            if (valCount15 < 255)
                            {
                                valueIn15 = isBitPacked15 ? compiledBytesN15[i] : compiledBytes15[i];
                            }
                            else if (valCount15 < 65535)
                            {
                                valueIn15 = isBitPacked15 ? compiledShortN15[i] : compiledShort15[i];
                            }
                            else
                            {
                                valueIn15 = isBitPacked15 ? compiledIntN15[i] : compiledInt15[i];
                            }
                            if (valCount16 < 255)
                            {
                                valueIn16 = isBitPacked16 ? compiledBytesN16[i] : compiledBytes16[i];
                            }
                            else if (valCount16 < 65535)
                            {
                                valueIn16 = isBitPacked16 ? compiledShortN16[i] : compiledShort16[i];
                            }
                            else
                            {
                                valueIn16 = isBitPacked16 ? compiledIntN16[i] : compiledInt16[i];
                            }
                            if (valCount17 < 255)
                            {
                                valueIn17 = isBitPacked17 ? compiledBytesN17[i] : compiledBytes17[i];
                            }
                            else if (valCount17 < 65535)
                            {
                                valueIn17 = isBitPacked17 ? compiledShortN17[i] : compiledShort17[i];
                            }
                            else
                            {
                                valueIn17 = isBitPacked17 ? compiledIntN17[i] : compiledInt17[i];
                            }
                            if (valCount18 < 255)
                            {
                                valueIn18 = isBitPacked18 ? compiledBytesN18[i] : compiledBytes18[i];
                            }
                            else if (valCount18 < 65535)
                            {
                                valueIn18 = isBitPacked18 ? compiledShortN18[i] : compiledShort18[i];
                            }
                            else
                            {
                                valueIn18 = isBitPacked18 ? compiledIntN18[i] : compiledInt18[i];
                            }
                            if (valCount19 < 255)
                            {
                                valueIn19 = isBitPacked19 ? compiledBytesN19[i] : compiledBytes19[i];
                            }
                            else if (valCount19 < 65535)
                            {
                                valueIn19 = isBitPacked19 ? compiledShortN19[i] : compiledShort19[i];
                            }
                            else
                            {
                                valueIn19 = isBitPacked19 ? compiledIntN19[i] : compiledInt19[i];
                            }
                            if (valCount20 < 255)
                            {
                                valueIn20 = isBitPacked20 ? compiledBytesN20[i] : compiledBytes20[i];
                            }
                            else if (valCount20 < 65535)
                            {
                                valueIn20 = isBitPacked20 ? compiledShortN20[i] : compiledShort20[i];
                            }
                            else
                            {
                                valueIn20 = isBitPacked20 ? compiledIntN20[i] : compiledInt20[i];
                            }

                            // Any reserved code in any column sends the row to the
                            // groupCardinality sentinel instead of a real key.
                            if ((valueIn1 == valCount1) || (valueIn2 == valCount2) || (valueIn3 == valCount3) || (valueIn4 == valCount4) || (valueIn5 == valCount5) || (valueIn6 == valCount6) || (valueIn7 == valCount7) || (valueIn8 == valCount8) || (valueIn9 == valCount9) || (valueIn10 == valCount10) || (valueIn11 == valCount11) || (valueIn12 == valCount12) || (valueIn13 == valCount13) || (valueIn14 == valCount14) || (valueIn15 == valCount15) || (valueIn16 == valCount16) || (valueIn17 == valCount17) || (valueIn18 == valCount18) || (valueIn19 == valCount19) || (valueIn20 == valCount20))
                            {
                                workLong[i] = groupCardinality;
                            }
                            else
                            {
                                // Same mixed-radix packing as the bitmap branch; the result is
                                // always below groupCardinality, so it cannot collide with the
                                // sentinel.
                                workLong[i] = (radix1P * valueIn1) + (radix2P * valueIn2) + (radix3P * valueIn3) + (radix4P * valueIn4) + (radix5P * valueIn5) + (radix6P * valueIn6) + (radix7P * valueIn7) + (radix8P * valueIn8) + (radix9P * valueIn9) + (radix10P * valueIn10) + (radix11P * valueIn11) + (radix12P * valueIn12) + (radix13P * valueIn13) + (radix14P * valueIn14) + (radix15P * valueIn15) + (radix16P * valueIn16) + (radix17P * valueIn17) + (radix18P * valueIn18) + (radix19P * valueIn19) + valueIn20;
                            }
                        }

                        return;
                    });


                    setupTimer.stop();
                    setupTimer.displayTimings();
        
                    Timer sortTimer = new Timer("Sort");
                    sortTimer.start();

                    // The code that follows treats workLong as ascending after this call: equal
                    // keys adjacent and the sentinel last.
                    PQuickSort.QuicksortParallel<long>(workLong);

                    sortTimer.stop();
                    sortTimer.displayTimings();

                    // Deduplicates the sorted keys into longList; the first key counts only if it
                    // is not the sentinel. Because rowCount is above 500,000 here, workLong[0]
                    // exists.
                    long last = workLong[0];
                    long current = 0;
                    List<Int64> longList = new List<Int64>();
                    if (last != groupCardinality)
                    {
                        uniqueValues = 1;
                        longList.Add(last);
                    }

                    // A key is added each time it differs from its predecessor, including the
                    // first sentinel if sentinel rows exist, so longList holds every distinct
                    // value once in ascending order.
                    for (int i = 1; i < rowCount; i++)
                    {
                        current = workLong[i];
                        if (last != current)
                        {
                            uniqueValues++;
                            longList.Add(current);
                        }
                        last = current;
                    }
                    // If sentinel rows exist, the sentinel was counted as the last distinct value;
                    // decrementing drops it from the count but leaves it at the end of longList,
                    // outside the range used below. Example: sorted keys 7, 7, 12, 40, S, S give
                    // longList 7, 12, 40, S and uniqueValues 3. If every row is a sentinel,
                    // uniqueValues stays 0.
                    if ((last == groupCardinality) && (uniqueValues > 0))
                    {
                        uniqueValues--;
                    }

                    Timer xrefTimer = new Timer("xref");
                    xrefTimer.start();

                    // Sized as in the bitmap branch, with the extra outputXref slot at index
                    // uniqueValues for rows that carry a reserved code.
                    lookupDict = new DictionaryInt<long>(uniqueValues);
                    outputXref = new Join_20<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20>[uniqueValues + 1];

                    // Two jobs run side by side and Invoke returns when both finish: a parallel
                    // decode of longList[i] into outputXref[i], and a sequential fill of the
                    // dictionary. They share no writes, because each touches a different
                    // structure.
                    Parallel.Invoke(    () =>   {
                                                     Parallel.For(0, parallel_chunks, ParallelHelper.getParallelOptions(), k =>
                                                     {
                                                         // Here the chunks divide the distinct keys, not the
                                                         // rows; each thread writes only
                                                         // outputXref[lowerVal..upperVal), so the writes do
                                                         // not overlap.
                                                         int lowerVal = (int)(((long)uniqueValues * k) / parallel_chunks);
                                                         int upperVal = (int)(((long)uniqueValues * (k + 1)) / parallel_chunks);
                                                         // workOutput is declared per chunk, so each thread
                                                         // has its own scratch tuple.
                                                         Join_20<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20> workOutput;
                                                         workOutput = default;
                                                         if (k == parallel_chunks) { upperVal = uniqueValues; }

                                                         int p1;
                                                         int p2;
                                                         int p3;
                                                         int p4;
                                                         int p5;
                                                         int p6;
                                                         int p7;
                                                         int p8;
                                                         int p9;
                                                         int p10;
                                                         int p11;
                                                         int p12;
                                                         int p13;
                                                         int p14;
                                                         int p15;
                                                         int p16;
                                                         int p17;
                                                         int p18;
                                                         int p19;
                                                         int p20;

                                                         for (int i = lowerVal; i < upperVal; i++)
                                                         {
                                                             // Same top-down digit decode as the bitmap branch,
                                                             // using fresh w1…w19 remainders instead of rewriting
                                                             // one variable; outputXref[i] therefore matches key
                                                             // longList[i].
                                                             long valueOut = longList[i];
                                                             p1 = (int)(valueOut / radix1P);
                                                             long w1 = valueOut - (p1 * radix1P);
                                                             workOutput.p1 = xref1[p1];
                                                             p2 = (int)(w1 / radix2P);
                                                             long w2 = w1 - (p2 * radix2P);
                                                             workOutput.p2 = xref2[p2];
                                                             p3 = (int)(w2 / radix3P);
                                                             long w3 = w2 - (p3 * radix3P);
                                                             workOutput.p3 = xref3[p3];
                                                             p4 = (int)(w3 / radix4P);
                                                             long w4 = w3 - (p4 * radix4P);
                                                             workOutput.p4 = xref4[p4];
                                                             p5 = (int)(w4 / radix5P);
                                                             long w5 = w4 - (p5 * radix5P);
                                                             workOutput.p5 = xref5[p5];
                                                             p6 = (int)(w5 / radix6P);
                                                             long w6 = w5 - (p6 * radix6P);
                                                             workOutput.p6 = xref6[p6];
                                                             p7 = (int)(w6 / radix7P);
                                                             long w7 = w6 - (p7 * radix7P);
                                                             workOutput.p7 = xref7[p7];
                                                             p8 = (int)(w7 / radix8P);
                                                             long w8 = w7 - (p8 * radix8P);
                                                             workOutput.p8 = xref8[p8];
                                                             p9 = (int)(w8 / radix9P);
                                                             long w9 = w8 - (p9 * radix9P);
                                                             workOutput.p9 = xref9[p9];
                                                             p10 = (int)(w9 / radix10P);
                                                             long w10 = w9 - (p10 * radix10P);
                                                             workOutput.p10 = xref10[p10];
                                                             p11 = (int)(w10 / radix11P);
                                                             long w11 = w10 - (p11 * radix11P);
                                                             workOutput.p11 = xref11[p11];
                                                             p12 = (int)(w11 / radix12P);
                                                             long w12 = w11 - (p12 * radix12P);
                                                             workOutput.p12 = xref12[p12];
                                                             p13 = (int)(w12 / radix13P);
                                                             long w13 = w12 - (p13 * radix13P);
                                                             workOutput.p13 = xref13[p13];
                                                             p14 = (int)(w13 / radix14P);
                                                             long w14 = w13 - (p14 * radix14P);
                                                             workOutput.p14 = xref14[p14];
                                                             p15 = (int)(w14 / radix15P);
                                                             long w15 = w14 - (p15 * radix15P);
                                                             workOutput.p15 = xref15[p15];
                                                             p16 = (int)(w15 / radix16P);
                                                             long w16 = w15 - (p16 * radix16P);
                                                             workOutput.p16 = xref16[p16];
                                                             p17 = (int)(w16 / radix17P);
                                                             long w17 = w16 - (p17 * radix17P);
                                                             workOutput.p17 = xref17[p17];
                                                             p18 = (int)(w17 / radix18P);
                                                             long w18 = w17 - (p18 * radix18P);
                                                             workOutput.p18 = xref18[p18];
                                                             p19 = (int)(w18 / radix19P);
                                                             long w19 = w18 - (p19 * radix19P);
                                                             workOutput.p19 = xref19[p19];
                                                             // The last remainder w19 is column 20's code, since
                                                             // its weight is 1.
                                                             p20 = (int)w19;
                                                             workOutput.p20 = xref20[p20];

                                                             outputXref[i] = workOutput;
                                                         }
                                                         return;
                                                     });
                                                     return;
                                                 },
                                                () =>    {
                                                             // Adds keys in longList order from a single thread,
                                                             // so key longList[i] gets dictionary index i, lining
                                                             // up with outputXref[i] from the other job. This
                                                             // relies on the insertion-order numbering that the
                                                             // bitmap branch checks explicitly.
                                                             for (int i = 0; i < uniqueValues; i++)
                                                             {
                                                                 int work = lookupDict.GetOrAddValueRef(longList[i], out var found);
                                                             }
                                                             return;
                                                         }
                    );

                    xrefTimer.stop();
                    xrefTimer.displayTimings();
                }

                // Both branches must leave exactly uniqueValues keys in the dictionary; a mismatch
                // means the distinct count and the key-to-index mapping disagree, and the build
                // stops with an exception.
                if (lookupDict.Count != uniqueValues)
                {
                    throw new Exception("Combined Column, uniqueness miscount exception");
                }

                Timer lookupTimer = new Timer("Lookup");
                lookupTimer.start();

                // 20 columns that have to be extracted

                int[] outputInt = new int[rowCount + 1];

                // Final pass: every row gets the index of its tuple in outputXref. Rows are again
                // split into 32 non-overlapping chunks, and each thread writes only
                // outputInt[low..high).
                Parallel.For(   0, parallel_chunks, ParallelHelper.getParallelOptions(), k =>
                {
                    int low = (int)(((long)rowCount * k) / parallel_chunks);
                    int high = (int)(((long)rowCount * (k + 1)) / parallel_chunks);
                    if (k == parallel_chunks) { high = rowCount; }

                    // localValCnt1…20 hold the per-row codes of columns 1 to 20.
                    int localValCnt1;
                    int localValCnt2;
                    int localValCnt3;
                    int localValCnt4;
                    int localValCnt5;
                    int localValCnt6;
                    int localValCnt7;
                    int localValCnt8;
                    int localValCnt9;
                    int localValCnt10;
                    int localValCnt11;
                    int localValCnt12;
                    int localValCnt13;
                    int localValCnt14;
                    int localValCnt15;
                    int localValCnt16;
                    int localValCnt17;
                    int localValCnt18;
                    int localValCnt19;
                    int localValCnt20;
                    long thisRadix;

                    // Each column's codes are read with the same width and bit-packing choice used
                    // when the keys were built, so the keys computed here equal the keys stored in
                    // the dictionary.
                    for (int m = low; m < high; m++)
                    {
                        if (valCount1 < 255)
                        {
                            localValCnt1 = isBitPacked1 ? compiledBytesN1[m] : compiledBytes1[m];
                        }
                        else if (valCount1 < 65535)
                        {
                            localValCnt1 = isBitPacked1 ? compiledShortN1[m] : compiledShort1[m];
                        }
                        else
                        {
                            localValCnt1 = isBitPacked1 ? compiledIntN1[m] : compiledInt1[m];
                        }
                        if (valCount2 < 255)
                        {
                            localValCnt2 = isBitPacked2 ? compiledBytesN2[m] : compiledBytes2[m];
                        }
                        else if (valCount2 < 65535)
                        {
                            localValCnt2 = isBitPacked2 ? compiledShortN2[m] : compiledShort2[m];
                        }
                        else
                        {
                            localValCnt2 = isBitPacked2 ? compiledIntN2[m] : compiledInt2[m];
                        }
                        if (valCount3 < 255)
                        {
                            localValCnt3 = isBitPacked3 ? compiledBytesN3[m] : compiledBytes3[m];
                        }
                        else if (valCount3 < 65535)
                        {
                            localValCnt3 = isBitPacked3 ? compiledShortN3[m] : compiledShort3[m];
                        }
                        else
                        {
                            localValCnt3 = isBitPacked3 ? compiledIntN3[m] : compiledInt3[m];
                        }
                        if (valCount4 < 255)
                        {
                            localValCnt4 = isBitPacked4 ? compiledBytesN4[m] : compiledBytes4[m];
                        }
                        else if (valCount4 < 65535)
                        {
                            localValCnt4 = isBitPacked4 ? compiledShortN4[m] : compiledShort4[m];
                        }
                        else
                        {
                            localValCnt4 = isBitPacked4 ? compiledIntN4[m] : compiledInt4[m];
                        }
                        if (valCount5 < 255)
                        {
                            localValCnt5 = isBitPacked5 ? compiledBytesN5[m] : compiledBytes5[m];
                        }
                        else if (valCount5 < 65535)
                        {
                            localValCnt5 = isBitPacked5 ? compiledShortN5[m] : compiledShort5[m];
                        }
                        else
                        {
                            localValCnt5 = isBitPacked5 ? compiledIntN5[m] : compiledInt5[m];
                        }
                        if (valCount6 < 255)
                        {
                            localValCnt6 = isBitPacked6 ? compiledBytesN6[m] : compiledBytes6[m];
                        }
                        else if (valCount6 < 65535)
                        {
                            localValCnt6 = isBitPacked6 ? compiledShortN6[m] : compiledShort6[m];
                        }
                        else
                        {
                            localValCnt6 = isBitPacked6 ? compiledIntN6[m] : compiledInt6[m];
                        }
                        if (valCount7 < 255)
                        {
                            localValCnt7 = isBitPacked7 ? compiledBytesN7[m] : compiledBytes7[m];
                        }
                        else if (valCount7 < 65535)
                        {
                            localValCnt7 = isBitPacked7 ? compiledShortN7[m] : compiledShort7[m];
                        }
                        else
                        {
                            localValCnt7 = isBitPacked7 ? compiledIntN7[m] : compiledInt7[m];
                        }
                        if (valCount8 < 255)
                        {
                            localValCnt8 = isBitPacked8 ? compiledBytesN8[m] : compiledBytes8[m];
                        }
                        else if (valCount8 < 65535)
                        {
                            localValCnt8 = isBitPacked8 ? compiledShortN8[m] : compiledShort8[m];
                        }
                        else
                        {
                            localValCnt8 = isBitPacked8 ? compiledIntN8[m] : compiledInt8[m];
                        }
                        if (valCount9 < 255)
                        {
                            localValCnt9 = isBitPacked9 ? compiledBytesN9[m] : compiledBytes9[m];
                        }
                        else if (valCount9 < 65535)
                        {
                            localValCnt9 = isBitPacked9 ? compiledShortN9[m] : compiledShort9[m];
                        }
                        else
                        {
                            localValCnt9 = isBitPacked9 ? compiledIntN9[m] : compiledInt9[m];
                        }
                        if (valCount10 < 255)
                        {
                            localValCnt10 = isBitPacked10 ? compiledBytesN10[m] : compiledBytes10[m];
                        }
                        else if (valCount10 < 65535)
                        {
                            localValCnt10 = isBitPacked10 ? compiledShortN10[m] : compiledShort10[m];
                        }
                        else
                        {
                            localValCnt10 = isBitPacked10 ? compiledIntN10[m] : compiledInt10[m];
                        }
                        if (valCount11 < 255)
                        {
                            localValCnt11 = isBitPacked11 ? compiledBytesN11[m] : compiledBytes11[m];
                        }
                        else if (valCount11 < 65535)
                        {
                            localValCnt11 = isBitPacked11 ? compiledShortN11[m] : compiledShort11[m];
                        }
                        else
                        {
                            localValCnt11 = isBitPacked11 ? compiledIntN11[m] : compiledInt11[m];
                        }
                        if (valCount12 < 255)
                        {
                            localValCnt12 = isBitPacked12 ? compiledBytesN12[m] : compiledBytes12[m];
                        }
                        else if (valCount12 < 65535)
                        {
                            localValCnt12 = isBitPacked12 ? compiledShortN12[m] : compiledShort12[m];
                        }
                        else
                        {
                            localValCnt12 = isBitPacked12 ? compiledIntN12[m] : compiledInt12[m];
                        }
                        if (valCount13 < 255)
                        {
                            localValCnt13 = isBitPacked13 ? compiledBytesN13[m] : compiledBytes13[m];
                        }
                        else if (valCount13 < 65535)
                        {
                            localValCnt13 = isBitPacked13 ? compiledShortN13[m] : compiledShort13[m];
                        }
                        else
                        {
                            localValCnt13 = isBitPacked13 ? compiledIntN13[m] : compiledInt13[m];
                        }
                        if (valCount14 < 255)
                        {
                            localValCnt14 = isBitPacked14 ? compiledBytesN14[m] : compiledBytes14[m];
                        }
                        else if (valCount14 < 65535)
                        {
                            localValCnt14 = isBitPacked14 ? compiledShortN14[m] : compiledShort14[m];
                        }
                        else
                        {
                            localValCnt14 = isBitPacked14 ? compiledIntN14[m] : compiledInt14[m];
                        }
                        if (valCount15 < 255)
                        {
                            localValCnt15 = isBitPacked15 ? compiledBytesN15[m] : compiledBytes15[m];
                        }
                        else if (valCount15 < 65535)
                        {
                            localValCnt15 = isBitPacked15 ? compiledShortN15[m] : compiledShort15[m];
                        }
                        else
                        {
                            localValCnt15 = isBitPacked15 ? compiledIntN15[m] : compiledInt15[m];
                        }
                        if (valCount16 < 255)
                        {
                            localValCnt16 = isBitPacked16 ? compiledBytesN16[m] : compiledBytes16[m];
                        }
                        else if (valCount16 < 65535)
                        {
                            localValCnt16 = isBitPacked16 ? compiledShortN16[m] : compiledShort16[m];
                        }
                        else
                        {
                            localValCnt16 = isBitPacked16 ? compiledIntN16[m] : compiledInt16[m];
                        }
                        if (valCount17 < 255)
                        {
                            localValCnt17 = isBitPacked17 ? compiledBytesN17[m] : compiledBytes17[m];
                        }
                        else if (valCount17 < 65535)
                        {
                            localValCnt17 = isBitPacked17 ? compiledShortN17[m] : compiledShort17[m];
                        }
                        else
                        {
                            localValCnt17 = isBitPacked17 ? compiledIntN17[m] : compiledInt17[m];
                        }
                        if (valCount18 < 255)
                        {
                            localValCnt18 = isBitPacked18 ? compiledBytesN18[m] : compiledBytes18[m];
                        }
                        else if (valCount18 < 65535)
                        {
                            localValCnt18 = isBitPacked18 ? compiledShortN18[m] : compiledShort18[m];
                        }
                        else
                        {
                            localValCnt18 = isBitPacked18 ? compiledIntN18[m] : compiledInt18[m];
                        }
                        if (valCount19 < 255)
                        {
                            localValCnt19 = isBitPacked19 ? compiledBytesN19[m] : compiledBytes19[m];
                        }
                        else if (valCount19 < 65535)
                        {
                            localValCnt19 = isBitPacked19 ? compiledShortN19[m] : compiledShort19[m];
                        }
                        else
                        {
                            localValCnt19 = isBitPacked19 ? compiledIntN19[m] : compiledInt19[m];
                        }
                        if (valCount20 < 255)
                        {
                            localValCnt20 = isBitPacked20 ? compiledBytesN20[m] : compiledBytes20[m];
                        }
                        else if (valCount20 < 65535)
                        {
                            localValCnt20 = isBitPacked20 ? compiledShortN20[m] : compiledShort20[m];
                        }
                        else
                        {
                            localValCnt20 = isBitPacked20 ? compiledIntN20[m] : compiledInt20[m];
                        }

                        // Rows with a reserved code point at index uniqueValues, the extra
                        // default-valued slot at the end of outputXref.
                        if ((localValCnt1 == valCount1) || (localValCnt2 == valCount2) || (localValCnt3 == valCount3) || (localValCnt4 == valCount4) || (localValCnt5 == valCount5) || (localValCnt6 == valCount6) || (localValCnt7 == valCount7) || (localValCnt8 == valCount8) || (localValCnt9 == valCount9) || (localValCnt10 == valCount10) || (localValCnt11 == valCount11) || (localValCnt12 == valCount12) || (localValCnt13 == valCount13) || (localValCnt14 == valCount14) || (localValCnt15 == valCount15) || (localValCnt16 == valCount16) || (localValCnt17 == valCount17) || (localValCnt18 == valCount18) || (localValCnt19 == valCount19) || (localValCnt20 == valCount20))
                        {
                            outputInt[m] = uniqueValues;
                        }
                        else
                        {
                            // Rebuilds the same mixed-radix key and reads the dictionary index
                            // assigned to it. Every complete combination was registered by either
                            // branch, so each such row finds its key.
                            thisRadix = (radix1P * localValCnt1) + (radix2P * localValCnt2) + (radix3P * localValCnt3) + (radix4P * localValCnt4) + (radix5P * localValCnt5) + (radix6P * localValCnt6) + (radix7P * localValCnt7) + (radix8P * localValCnt8) + (radix9P * localValCnt9) + (radix10P * localValCnt10) + (radix11P * localValCnt11) + (radix12P * localValCnt12) + (radix13P * localValCnt13) + (radix14P * localValCnt14) + (radix15P * localValCnt15) + (radix16P * localValCnt16) + (radix17P * localValCnt17) + (radix18P * localValCnt18) + (radix19P * localValCnt19) + localValCnt20;
                            outputInt[m] = lookupDict[thisRadix];
        
                        }
                    }

                    return;
                });

                // outputInt holds rowCount + 1 entries; the trailing one is set to uniqueValues,
                // matching the extra xref slot.
                outputInt[rowCount] = uniqueValues;
                // Installs the precomputed tuples and per-row codes directly into the column and
                // marks it compiled, so the fast path skips the Add and compile steps of the
                // row-by-row path.
                output_join_20.setXref(outputXref);
                output_join_20.setRowCount(rowCount);
                output_join_20.setValueCount(uniqueValues);
                output_join_20.setCompiledValues(outputInt);
                output_join_20.setCompiled();
                // outputXref was filled in ascending key order, which orders tuples by column 1's
                // code first, then column 2's, and so on; the column is marked sorted.
                output_join_20.setSorted();
                output_join_20.postCompile();

                lookupTimer.stop();
                lookupTimer.displayTimings();

            }
            else
            {
                // Large inputs whose key space does not fit in a long are built by the
                // code-generated constructor from the same 20 columns, and its result is returned
                // directly without the naming steps below.
                if (!(radixDoub < 9e+18) && (rowCount > 500000) && (!CombinedColumnConstructor.disableFastConstruction))
                {
                    return (InMemoryColumn<Join_20<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20>>)(JoinStructConstructColumnCodeGen.constuctColumnAndExec(new List<InMemoryColumnBase> {col1, col2, col3, col4, col5, col6, col7, col8, col9, col10, col11, col12, col13, col14, col15, col16, col17, col18, col19, col20}));
                }

                // Row-by-row path, used when the row count is 500,000 or less or fast construction
                // is disabled; it runs on one thread.
                int valueIn1 = 0;
                int valueIn2 = 0;
                int valueIn3 = 0;
                int valueIn4 = 0;
                int valueIn5 = 0;
                int valueIn6 = 0;
                int valueIn7 = 0;
                int valueIn8 = 0;
                int valueIn9 = 0;
                int valueIn10 = 0;
                int valueIn11 = 0;
                int valueIn12 = 0;
                int valueIn13 = 0;
                int valueIn14 = 0;
                int valueIn15 = 0;
                int valueIn16 = 0;
                int valueIn17 = 0;
                int valueIn18 = 0;
                int valueIn19 = 0;
                int valueIn20 = 0;

                // For each row, each column's code is read with the same width selection and
                // turned into its value through the column's xref, filling workJ one field at a
                // time.
                for (int i = 0; i < rowCount; i++)
                {
                    if (valCount1 < 255)
                    {
                        valueIn1 = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
                    }
                    else if (valCount1 < 65535)
                    {
                        valueIn1 = isBitPacked1 ? compiledShortN1[i] : compiledShort1[i];
                    }
                    else
                    {
                        valueIn1 = isBitPacked1 ? compiledIntN1[i] : compiledInt1[i];
                    }

                    // The value is taken from the xref for every code, the reserved code included;
                    // the reserved code is reported to Add separately.
                    workJ.p1 = xref1[valueIn1];

                    if (valCount2 < 255)
                    {
                        valueIn2 = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
                    }
                    else if (valCount2 < 65535)
                    {
                        valueIn2 = isBitPacked2 ? compiledShortN2[i] : compiledShort2[i];
                    }
                    else
                    {
                        valueIn2 = isBitPacked2 ? compiledIntN2[i] : compiledInt2[i];
                    }

                    workJ.p2 = xref2[valueIn2];

                    if (valCount3 < 255)
                    {
                        valueIn3 = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
                    }
                    else if (valCount3 < 65535)
                    {
                        valueIn3 = isBitPacked3 ? compiledShortN3[i] : compiledShort3[i];
                    }
                    else
                    {
                        valueIn3 = isBitPacked3 ? compiledIntN3[i] : compiledInt3[i];
                    }

                    workJ.p3 = xref3[valueIn3];

                    if (valCount4 < 255)
                    {
                        valueIn4 = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i];
                    }
                    else if (valCount4 < 65535)
                    {
                        valueIn4 = isBitPacked4 ? compiledShortN4[i] : compiledShort4[i];
                    }
                    else
                    {
                        valueIn4 = isBitPacked4 ? compiledIntN4[i] : compiledInt4[i];
                    }

                    workJ.p4 = xref4[valueIn4];

                    if (valCount5 < 255)
                    {
                        valueIn5 = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i];
                    }
                    else if (valCount5 < 65535)
                    {
                        valueIn5 = isBitPacked5 ? compiledShortN5[i] : compiledShort5[i];
                    }
                    else
                    {
                        valueIn5 = isBitPacked5 ? compiledIntN5[i] : compiledInt5[i];
                    }

                    workJ.p5 = xref5[valueIn5];

                    if (valCount6 < 255)
                    {
                        valueIn6 = isBitPacked6 ? compiledBytesN6[i] : compiledBytes6[i];
                    }
                    else if (valCount6 < 65535)
                    {
                        valueIn6 = isBitPacked6 ? compiledShortN6[i] : compiledShort6[i];
                    }
                    else
                    {
                        valueIn6 = isBitPacked6 ? compiledIntN6[i] : compiledInt6[i];
                    }

                    workJ.p6 = xref6[valueIn6];

                    if (valCount7 < 255)
                    {
                        valueIn7 = isBitPacked7 ? compiledBytesN7[i] : compiledBytes7[i];
                    }
                    else if (valCount7 < 65535)
                    {
                        valueIn7 = isBitPacked7 ? compiledShortN7[i] : compiledShort7[i];
                    }
                    else
                    {
                        valueIn7 = isBitPacked7 ? compiledIntN7[i] : compiledInt7[i];
                    }

                    workJ.p7 = xref7[valueIn7];

                    if (valCount8 < 255)
                    {
                        valueIn8 = isBitPacked8 ? compiledBytesN8[i] : compiledBytes8[i];
                    }
                    else if (valCount8 < 65535)
                    {
                        valueIn8 = isBitPacked8 ? compiledShortN8[i] : compiledShort8[i];
                    }
                    else
                    {
                        valueIn8 = isBitPacked8 ? compiledIntN8[i] : compiledInt8[i];
                    }

                    workJ.p8 = xref8[valueIn8];

                    if (valCount9 < 255)
                    {
                        valueIn9 = isBitPacked9 ? compiledBytesN9[i] : compiledBytes9[i];
                    }
                    else if (valCount9 < 65535)
                    {
                        valueIn9 = isBitPacked9 ? compiledShortN9[i] : compiledShort9[i];
                    }
                    else
                    {
                        valueIn9 = isBitPacked9 ? compiledIntN9[i] : compiledInt9[i];
                    }

                    workJ.p9 = xref9[valueIn9];

                    if (valCount10 < 255)
                    {
                        valueIn10 = isBitPacked10 ? compiledBytesN10[i] : compiledBytes10[i];
                    }
                    else if (valCount10 < 65535)
                    {
                        valueIn10 = isBitPacked10 ? compiledShortN10[i] : compiledShort10[i];
                    }
                    else
                    {
                        valueIn10 = isBitPacked10 ? compiledIntN10[i] : compiledInt10[i];
                    }

                    workJ.p10 = xref10[valueIn10];

                    if (valCount11 < 255)
                    {
                        valueIn11 = isBitPacked11 ? compiledBytesN11[i] : compiledBytes11[i];
                    }
                    else if (valCount11 < 65535)
                    {
                        valueIn11 = isBitPacked11 ? compiledShortN11[i] : compiledShort11[i];
                    }
                    else
                    {
                        valueIn11 = isBitPacked11 ? compiledIntN11[i] : compiledInt11[i];
                    }

                    workJ.p11 = xref11[valueIn11];

                    if (valCount12 < 255)
                    {
                        valueIn12 = isBitPacked12 ? compiledBytesN12[i] : compiledBytes12[i];
                    }
                    else if (valCount12 < 65535)
                    {
                        valueIn12 = isBitPacked12 ? compiledShortN12[i] : compiledShort12[i];
                    }
                    else
                    {
                        valueIn12 = isBitPacked12 ? compiledIntN12[i] : compiledInt12[i];
                    }

                    workJ.p12 = xref12[valueIn12];

                    if (valCount13 < 255)
                    {
                        valueIn13 = isBitPacked13 ? compiledBytesN13[i] : compiledBytes13[i];
                    }
                    else if (valCount13 < 65535)
                    {
                        valueIn13 = isBitPacked13 ? compiledShortN13[i] : compiledShort13[i];
                    }
                    else
                    {
                        valueIn13 = isBitPacked13 ? compiledIntN13[i] : compiledInt13[i];
                    }

                    workJ.p13 = xref13[valueIn13];

                    if (valCount14 < 255)
                    {
                        valueIn14 = isBitPacked14 ? compiledBytesN14[i] : compiledBytes14[i];
                    }
                    else if (valCount14 < 65535)
                    {
                        valueIn14 = isBitPacked14 ? compiledShortN14[i] : compiledShort14[i];
                    }
                    else
                    {
                        valueIn14 = isBitPacked14 ? compiledIntN14[i] : compiledInt14[i];
                    }

                    workJ.p14 = xref14[valueIn14];

                    if (valCount15 < 255)
                    {
                        valueIn15 = isBitPacked15 ? compiledBytesN15[i] : compiledBytes15[i];
                    }
                    else if (valCount15 < 65535)
                    {
                        valueIn15 = isBitPacked15 ? compiledShortN15[i] : compiledShort15[i];
                    }
                    else
                    {
                        valueIn15 = isBitPacked15 ? compiledIntN15[i] : compiledInt15[i];
                    }

                    workJ.p15 = xref15[valueIn15];

                    if (valCount16 < 255)
                    {
                        valueIn16 = isBitPacked16 ? compiledBytesN16[i] : compiledBytes16[i];
                    }
                    else if (valCount16 < 65535)
                    {
                        valueIn16 = isBitPacked16 ? compiledShortN16[i] : compiledShort16[i];
                    }
                    else
                    {
                        valueIn16 = isBitPacked16 ? compiledIntN16[i] : compiledInt16[i];
                    }

                    workJ.p16 = xref16[valueIn16];

                    if (valCount17 < 255)
                    {
                        valueIn17 = isBitPacked17 ? compiledBytesN17[i] : compiledBytes17[i];
                    }
                    else if (valCount17 < 65535)
                    {
                        valueIn17 = isBitPacked17 ? compiledShortN17[i] : compiledShort17[i];
                    }
                    else
                    {
                        valueIn17 = isBitPacked17 ? compiledIntN17[i] : compiledInt17[i];
                    }

                    workJ.p17 = xref17[valueIn17];

                    if (valCount18 < 255)
                    {
                        valueIn18 = isBitPacked18 ? compiledBytesN18[i] : compiledBytes18[i];
                    }
                    else if (valCount18 < 65535)
                    {
                        valueIn18 = isBitPacked18 ? compiledShortN18[i] : compiledShort18[i];
                    }
                    else
                    {
                        valueIn18 = isBitPacked18 ? compiledIntN18[i] : compiledInt18[i];
                    }

                    workJ.p18 = xref18[valueIn18];

                    if (valCount19 < 255)
                    {
                        valueIn19 = isBitPacked19 ? compiledBytesN19[i] : compiledBytes19[i];
                    }
                    else if (valCount19 < 65535)
                    {
                        valueIn19 = isBitPacked19 ? compiledShortN19[i] : compiledShort19[i];
                    }
                    else
                    {
                        valueIn19 = isBitPacked19 ? compiledIntN19[i] : compiledInt19[i];
                    }

                    workJ.p19 = xref19[valueIn19];

                    if (valCount20 < 255)
                    {
                        valueIn20 = isBitPacked20 ? compiledBytesN20[i] : compiledBytes20[i];
                    }
                    else if (valCount20 < 65535)
                    {
                        valueIn20 = isBitPacked20 ? compiledShortN20[i] : compiledShort20[i];
                    }
                    else
                    {
                        valueIn20 = isBitPacked20 ? compiledIntN20[i] : compiledInt20[i];
                    }

                    workJ.p20 = xref20[valueIn20];

                    // workJ is a struct, so Add receives a copy and reusing workJ for the next row
                    // does not change earlier rows. The second argument is true when any of the 20
                    // codes equals its column's valCount, the same test the fast path uses to send
                    // a row to the reserved slot.
                    output_join_20.Add(workJ, ((valueIn1 == valCount1) || (valueIn2 == valCount2) || (valueIn3 == valCount3) || (valueIn4 == valCount4) || (valueIn5 == valCount5) || (valueIn6 == valCount6) || (valueIn7 == valCount7) || (valueIn8 == valCount8) || (valueIn9 == valCount9) || (valueIn10 == valCount10) || (valueIn11 == valCount11) || (valueIn12 == valCount12) || (valueIn13 == valCount13) || (valueIn14 == valCount14) || (valueIn15 == valCount15) || (valueIn16 == valCount16) || (valueIn17 == valCount17) || (valueIn18 == valCount18) || (valueIn19 == valCount19) || (valueIn20 == valCount20)));
                }

                // Turns the rows added one by one into the compiled form the fast path writes
                // directly.
                output_join_20.compileParallel();

            }
            // The combined column's name is the 20 source column names joined with "||" in
            // argument order, for example a||b||…||t.
            StringBuilder id0 = new StringBuilder();
            id0.Append(col1.getColumnName());
            id0.Append("||");
            id0.Append(col2.getColumnName());
            id0.Append("||");
            id0.Append(col3.getColumnName());
            id0.Append("||");
            id0.Append(col4.getColumnName());
            id0.Append("||");
            id0.Append(col5.getColumnName());
            id0.Append("||");
            id0.Append(col6.getColumnName());
            id0.Append("||");
            id0.Append(col7.getColumnName());
            id0.Append("||");
            id0.Append(col8.getColumnName());
            id0.Append("||");
            id0.Append(col9.getColumnName());
            id0.Append("||");
            id0.Append(col10.getColumnName());
            id0.Append("||");
            id0.Append(col11.getColumnName());
            id0.Append("||");
            id0.Append(col12.getColumnName());
            id0.Append("||");
            id0.Append(col13.getColumnName());
            id0.Append("||");
            id0.Append(col14.getColumnName());
            id0.Append("||");
            id0.Append(col15.getColumnName());
            id0.Append("||");
            id0.Append(col16.getColumnName());
            id0.Append("||");
            id0.Append(col17.getColumnName());
            id0.Append("||");
            id0.Append(col18.getColumnName());
            id0.Append("||");
            id0.Append(col19.getColumnName());
            id0.Append("||");
            id0.Append(col20.getColumnName());
            // The table name comes from column 1 only; the row-count checks above ensure all 20
            // columns have the same length, but table names are never compared.
            output_join_20.setName(col1.getTableName(), id0.ToString());
            // Hidden and flagged as combined on every path that reaches here; the code-generated
            // path returns earlier and does not pass through these lines.
            output_join_20.setHidden(true);
            output_join_20.combinedColumn = true;

            return output_join_20;
        }

        /// <summary>
        /// Builds the C#-style type name from each type parameter's Type.ToString, which gives full
        /// names such as System.Int32, so the result looks like
        /// Join_20&lt;System.Int32,System.String,…&gt;.
        /// </summary>
        public static string getDataTypeCS()
        {
            StringBuilder id = new StringBuilder();
            id.Append("Join_20<");
            id.Append(typeof(P1).ToString());
            id.Append(",");
            id.Append(typeof(P2).ToString());
            id.Append(",");
            id.Append(typeof(P3).ToString());
            id.Append(",");
            id.Append(typeof(P4).ToString());
            id.Append(",");
            id.Append(typeof(P5).ToString());
            id.Append(",");
            id.Append(typeof(P6).ToString());
            id.Append(",");
            id.Append(typeof(P7).ToString());
            id.Append(",");
            id.Append(typeof(P8).ToString());
            id.Append(",");
            id.Append(typeof(P9).ToString());
            id.Append(",");
            id.Append(typeof(P10).ToString());
            id.Append(",");
            id.Append(typeof(P11).ToString());
            id.Append(",");
            id.Append(typeof(P12).ToString());
            id.Append(",");
            id.Append(typeof(P13).ToString());
            id.Append(",");
            id.Append(typeof(P14).ToString());
            id.Append(",");
            id.Append(typeof(P15).ToString());
            id.Append(",");
            id.Append(typeof(P16).ToString());
            id.Append(",");
            id.Append(typeof(P17).ToString());
            id.Append(",");
            id.Append(typeof(P18).ToString());
            id.Append(",");
            id.Append(typeof(P19).ToString());
            id.Append(",");
            id.Append(typeof(P20).ToString());
            id.Append(">");
            return id.ToString();
        }
        /// <summary>
        /// Total of Util.getStringLength for all 20 field values, so it depends on this instance's
        /// contents.
        /// </summary>
        public int getStringLength()
        {
            return Util.getStringLength(p1) + Util.getStringLength(p2) + Util.getStringLength(p3) + Util.getStringLength(p4) + Util.getStringLength(p5) + Util.getStringLength(p6) + Util.getStringLength(p7) + Util.getStringLength(p8) + Util.getStringLength(p9) + Util.getStringLength(p10) + Util.getStringLength(p11) + Util.getStringLength(p12) + Util.getStringLength(p13) + Util.getStringLength(p14) + Util.getStringLength(p15) + Util.getStringLength(p16) + Util.getStringLength(p17) + Util.getStringLength(p18) + Util.getStringLength(p19) + Util.getStringLength(p20);
        }
        /// <summary>
        /// Sum of Util.getSize for all 20 type parameters; it uses only the types, so every
        /// instance of a given closed type returns the same number.
        /// </summary>
        public int getStructSize()
        {
            return Util.getSize<P1>() + Util.getSize<P2>() + Util.getSize<P3>() + Util.getSize<P4>() + Util.getSize<P5>() + Util.getSize<P6>() + Util.getSize<P7>() + Util.getSize<P8>() + Util.getSize<P9>() + Util.getSize<P10>() + Util.getSize<P11>() + Util.getSize<P12>() + Util.getSize<P13>() + Util.getSize<P14>() + Util.getSize<P15>() + Util.getSize<P16>() + Util.getSize<P17>() + Util.getSize<P18>() + Util.getSize<P19>() + Util.getSize<P20>();
        }

        /// <summary>
        /// True if Util.isString reports any of the 20 type parameters as a string type; the ||
        /// chain stops at the first match.
        /// </summary>
        public bool containsStrings()
        {
            return  (Util.isString<P1>()) || (Util.isString<P2>()) || (Util.isString<P3>()) || (Util.isString<P4>()) || (Util.isString<P5>()) || (Util.isString<P6>()) || (Util.isString<P7>()) || (Util.isString<P8>()) || (Util.isString<P9>()) || (Util.isString<P10>()) || (Util.isString<P11>()) || (Util.isString<P12>()) || (Util.isString<P13>()) || (Util.isString<P14>()) || (Util.isString<P15>()) || (Util.isString<P16>()) || (Util.isString<P17>()) || (Util.isString<P18>()) || (Util.isString<P19>()) || (Util.isString<P20>());
        }
    }

}
