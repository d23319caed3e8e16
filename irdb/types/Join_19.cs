/*
 * Builds one combined column out of 19 typed columns of equal length, where each row becomes a
 * struct holding that row's value from every column. Equality, ordering and hashing compare the
 * struct field by field, using comparers that are cached once per closed generic type.
 * constructColumn reads each row's per-column codes and packs them into one mixed-radix long key.
 * It finds the distinct keys with either a shared bitmap or a parallel sort, then decodes each
 * distinct key back into a struct through the columns' xref arrays and maps every row to the index
 * of its key. Key spaces too large for a long are passed to a generated-code constructor, and
 * small inputs, or a disabled fast mode, are added row by row and compiled afterwards.
 */
using irdb.sort;
using irdb.DictionarySlim;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace irdb
{
    /// <summary>
    /// Holds one value per source column. The fields are public and mutable, so the construction
    /// code keeps one instance, overwrites its fields, and copies it into arrays. Ordering is
    /// lexicographic with p1 most significant. The last three members report sizing facts that are
    /// derived from the fields or the type arguments.
    /// </summary>
    public struct Join_19<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19> : IComparable<Join_19<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19>>, IEquatable<Join_19<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19>>, JSMeasurer
        where P1: IComparable<P1>, IEquatable<P1>
        where P2: IComparable<P2>, IEquatable<P2>
        where P3: IComparable<P3>, IEquatable<P3>
        where P4: IComparable<P4>, IEquatable<P4>
        where P5: IComparable<P5>, IEquatable<P5>
        where P6: IComparable<P6>, IEquatable<P6>
        where P7: IComparable<P7>, IEquatable<P7>
        where P8: IComparable<P8>, IEquatable<P8>
        where P9: IComparable<P9>, IEquatable<P9>
        where P10: IComparable<P10>, IEquatable<P10>
        where P11: IComparable<P11>, IEquatable<P11>
        where P12: IComparable<P12>, IEquatable<P12>
        where P13: IComparable<P13>, IEquatable<P13>
        where P14: IComparable<P14>, IEquatable<P14>
        where P15: IComparable<P15>, IEquatable<P15>
        where P16: IComparable<P16>, IEquatable<P16>
        where P17: IComparable<P17>, IEquatable<P17>
        where P18: IComparable<P18>, IEquatable<P18>
        where P19: IComparable<P19>, IEquatable<P19>
    {
        /// <summary>
        /// Equality comparers for each field, fetched once per closed generic type, because a
        /// generic struct has a separate set of static fields for every combination of type
        /// arguments. Equals and GetHashCode both use these same comparers, which keeps equal
        /// structs hashing alike.
        /// </summary>
        static IEqualityComparer<P1> p1Equality = Util.getDefaultEqualityComparer<P1>();
        static IEqualityComparer<P2> p2Equality = Util.getDefaultEqualityComparer<P2>();
        static IEqualityComparer<P3> p3Equality = Util.getDefaultEqualityComparer<P3>();
        static IEqualityComparer<P4> p4Equality = Util.getDefaultEqualityComparer<P4>();
        static IEqualityComparer<P5> p5Equality = Util.getDefaultEqualityComparer<P5>();
        static IEqualityComparer<P6> p6Equality = Util.getDefaultEqualityComparer<P6>();
        static IEqualityComparer<P7> p7Equality = Util.getDefaultEqualityComparer<P7>();
        static IEqualityComparer<P8> p8Equality = Util.getDefaultEqualityComparer<P8>();
        static IEqualityComparer<P9> p9Equality = Util.getDefaultEqualityComparer<P9>();
        static IEqualityComparer<P10> p10Equality = Util.getDefaultEqualityComparer<P10>();
        static IEqualityComparer<P11> p11Equality = Util.getDefaultEqualityComparer<P11>();
        static IEqualityComparer<P12> p12Equality = Util.getDefaultEqualityComparer<P12>();
        static IEqualityComparer<P13> p13Equality = Util.getDefaultEqualityComparer<P13>();
        static IEqualityComparer<P14> p14Equality = Util.getDefaultEqualityComparer<P14>();
        static IEqualityComparer<P15> p15Equality = Util.getDefaultEqualityComparer<P15>();
        static IEqualityComparer<P16> p16Equality = Util.getDefaultEqualityComparer<P16>();
        static IEqualityComparer<P17> p17Equality = Util.getDefaultEqualityComparer<P17>();
        static IEqualityComparer<P18> p18Equality = Util.getDefaultEqualityComparer<P18>();
        static IEqualityComparer<P19> p19Equality = Util.getDefaultEqualityComparer<P19>();
        /// <summary>
        /// Ordering comparers for each field, also cached per closed generic type. CompareTo
        /// consults them strictly from p1 to p19.
        /// </summary>
        static IComparer<P1> p1Comp = Util.getDefaultComparer<P1>();
        static IComparer<P2> p2Comp = Util.getDefaultComparer<P2>();
        static IComparer<P3> p3Comp = Util.getDefaultComparer<P3>();
        static IComparer<P4> p4Comp = Util.getDefaultComparer<P4>();
        static IComparer<P5> p5Comp = Util.getDefaultComparer<P5>();
        static IComparer<P6> p6Comp = Util.getDefaultComparer<P6>();
        static IComparer<P7> p7Comp = Util.getDefaultComparer<P7>();
        static IComparer<P8> p8Comp = Util.getDefaultComparer<P8>();
        static IComparer<P9> p9Comp = Util.getDefaultComparer<P9>();
        static IComparer<P10> p10Comp = Util.getDefaultComparer<P10>();
        static IComparer<P11> p11Comp = Util.getDefaultComparer<P11>();
        static IComparer<P12> p12Comp = Util.getDefaultComparer<P12>();
        static IComparer<P13> p13Comp = Util.getDefaultComparer<P13>();
        static IComparer<P14> p14Comp = Util.getDefaultComparer<P14>();
        static IComparer<P15> p15Comp = Util.getDefaultComparer<P15>();
        static IComparer<P16> p16Comp = Util.getDefaultComparer<P16>();
        static IComparer<P17> p17Comp = Util.getDefaultComparer<P17>();
        static IComparer<P18> p18Comp = Util.getDefaultComparer<P18>();
        static IComparer<P19> p19Comp = Util.getDefaultComparer<P19>();
        /// <summary>
        /// Field values. p1 is the most significant field in CompareTo and also the most
        /// significant digit of the packed key in constructColumn; p19 is the least significant in
        /// both.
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

        /// <summary>
        /// Private, so no outside code can call it. constructColumn instead starts from
        /// default(...) and assigns the fields one at a time.
        /// </summary>
        private Join_19(P1 p1, P2 p2, P3 p3, P4 p4, P5 p5, P6 p6, P7 p7, P8 p8, P9 p9, P10 p10, P11 p11, P12 p12, P13 p13, P14 p14, P15 p15, P16 p16, P17 p17, P18 p18, P19 p19)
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
        }

        /// <summary>
        /// Checks fields from p1 to p19 with the cached equality comparers, and &amp;&amp; stops at
        /// the first field reported as different, so later fields are never examined once a
        /// mismatch is found.
        /// </summary>
        public bool Equals(Join_19<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19> that) 
        {
            return
                p1Equality.Equals(p1, that.p1)&&
                p2Equality.Equals(p2, that.p2)&&
                p3Equality.Equals(p3, that.p3)&&
                p4Equality.Equals(p4, that.p4)&&
                p5Equality.Equals(p5, that.p5)&&
                p6Equality.Equals(p6, that.p6)&&
                p7Equality.Equals(p7, that.p7)&&
                p8Equality.Equals(p8, that.p8)&&
                p9Equality.Equals(p9, that.p9)&&
                p10Equality.Equals(p10, that.p10)&&
                p11Equality.Equals(p11, that.p11)&&
                p12Equality.Equals(p12, that.p12)&&
                p13Equality.Equals(p13, that.p13)&&
                p14Equality.Equals(p14, that.p14)&&
                p15Equality.Equals(p15, that.p15)&&
                p16Equality.Equals(p16, that.p16)&&
                p17Equality.Equals(p17, that.p17)&&
                p18Equality.Equals(p18, that.p18)&&
                p19Equality.Equals(p19, that.p19);
        }
        /// <summary>
        /// Delegates to Equals, so == follows the cached field comparers rather than any operator
        /// defined by the field types themselves.
        /// </summary>
        public static bool operator == ( Join_19<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19> lhs, Join_19<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19> rhs)
        {
            return lhs.Equals(rhs);
        }
        /// <summary>
        /// Exact negation of Equals, which keeps == and != consistent for every pair of values.
        /// </summary>
        public static bool operator != (Join_19<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19> lhs, Join_19<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19> rhs)
        {
            return !lhs.Equals(rhs);
        }
        /// <summary>
        /// Lexicographic comparison: returns the first nonzero field result, starting at p1. Only
        /// when p1 through p18 all compare as zero does p19's result decide. Example: if p1
        /// compares equal and p2 returns -1, the method returns -1 without reading p3 or any later
        /// field.
        /// </summary>
        public int CompareTo(Join_19<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19> other)
        {
            int ret;
            ret = p1Comp.Compare(p1, other.p1);
            if(ret != 0)
            {
                return ret;
            }
            ret = p2Comp.Compare(p2, other.p2);
            if (ret != 0)
            {
                return ret;
            }
            ret = p3Comp.Compare(p3, other.p3);
            if (ret != 0)
            {
                return ret;
            }
            ret = p4Comp.Compare(p4, other.p4);
            if (ret != 0)
            {
                return ret;
            }
            ret = p5Comp.Compare(p5, other.p5);
            if (ret != 0)
            {
                return ret;
            }
            ret = p6Comp.Compare(p6, other.p6);
            if (ret != 0)
            {
                return ret;
            }
            ret = p7Comp.Compare(p7, other.p7);
            if (ret != 0)
            {
                return ret;
            }
            ret = p8Comp.Compare(p8, other.p8);
            if (ret != 0)
            {
                return ret;
            }
            ret = p9Comp.Compare(p9, other.p9);
            if (ret != 0)
            {
                return ret;
            }
            ret = p10Comp.Compare(p10, other.p10);
            if (ret != 0)
            {
                return ret;
            }
            ret = p11Comp.Compare(p11, other.p11);
            if (ret != 0)
            {
                return ret;
            }
            ret = p12Comp.Compare(p12, other.p12);
            if (ret != 0)
            {
                return ret;
            }
            ret = p13Comp.Compare(p13, other.p13);
            if (ret != 0)
            {
                return ret;
            }
            ret = p14Comp.Compare(p14, other.p14);
            if (ret != 0)
            {
                return ret;
            }
            ret = p15Comp.Compare(p15, other.p15);
            if (ret != 0)
            {
                return ret;
            }
            ret = p16Comp.Compare(p16, other.p16);
            if (ret != 0)
            {
                return ret;
            }
            ret = p17Comp.Compare(p17, other.p17);
            if (ret != 0)
            {
                return ret;
            }
            ret = p18Comp.Compare(p18, other.p18);
            if (ret != 0)
            {
                return ret;
            }
            // Last field: its result is returned whether or not it is zero, so a struct compared
            // with an equal one yields 0.
            ret = p19Comp.Compare(p19, other.p19);
            return ret;
        }

        /// <summary>
        /// Weighted sum of per-field hashes taken from the same equality comparers used by Equals,
        /// so two structs that are Equal always hash the same. Each field has its own multiplier,
        /// so exchanging the values of two fields will usually change the hash.
        /// </summary>
        public override int GetHashCode()
        {
            return p1Equality.GetHashCode(p1)*40239131+p2Equality.GetHashCode(p2)*74293+p3Equality.GetHashCode(p3)*901+p4Equality.GetHashCode(p4)*39134129+p5Equality.GetHashCode(p5)*213449+p6Equality.GetHashCode(p6)*3812379+p7Equality.GetHashCode(p7)*1103+p8Equality.GetHashCode(p8)*1327+p9Equality.GetHashCode(p9)*1597+p10Equality.GetHashCode(p10)*1931+p11Equality.GetHashCode(p11)*2333+p12Equality.GetHashCode(p12)*2801+p13Equality.GetHashCode(p13)*3371+p14Equality.GetHashCode(p14)*4049+p15Equality.GetHashCode(p15)*4861+p16Equality.GetHashCode(p16)*5839+p17Equality.GetHashCode(p17)*7013+p18Equality.GetHashCode(p18)*8419+p19Equality.GetHashCode(p19)*10103;
        }

        /// <summary>
        /// Builds a hidden combined column whose row j is the struct of row j's values from the 19
        /// inputs, and returns null when the row counts differ. Each input is read through its
        /// compiled code arrays. A code equal to that column's value count marks a row that is
        /// excluded from the distinct set and later pointed at a reserved slot. The two packed-key
        /// strategies below each produce an xref of distinct structs in ascending key order plus a
        /// per-row index array.
        /// </summary>
        public static InMemoryColumn<Join_19<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19>> constructColumn(InMemoryColumnBase p_col1, InMemoryColumnBase p_col2, InMemoryColumnBase p_col3, InMemoryColumnBase p_col4, InMemoryColumnBase p_col5, InMemoryColumnBase p_col6, InMemoryColumnBase p_col7, InMemoryColumnBase p_col8, InMemoryColumnBase p_col9, InMemoryColumnBase p_col10, InMemoryColumnBase p_col11, InMemoryColumnBase p_col12, InMemoryColumnBase p_col13, InMemoryColumnBase p_col14, InMemoryColumnBase p_col15, InMemoryColumnBase p_col16, InMemoryColumnBase p_col17, InMemoryColumnBase p_col18, InMemoryColumnBase p_col19)
        {
            // Each cast throws InvalidCastException when a source column's element type differs
            // from the matching type argument, so callers must pass the columns in P1..P19 order.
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
            // Rows are matched by position, so every column must have col1's row count. The first
            // mismatch returns null before anything is allocated.
            if(col1.getRowCount() != col2.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col3.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col4.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col5.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col6.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col7.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col8.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col9.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col10.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col11.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col12.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col13.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col14.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col15.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col16.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col17.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col18.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col19.getRowCount())
            {
                return null;
            }
            InMemoryColumn<Join_19<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19>> ret = new InMemoryColumn<Join_19<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19>>();
            // temp starts as the default struct and is used twice. Its ToString, which a struct
            // that does not override it answers with the runtime type name, labels the column's
            // data type. The row-by-row path below then reuses it as its row buffer.
            Join_19<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19> temp = default(Join_19<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19>);
            ret.setDataType(temp.ToString());

            // Per-column arrays of distinct values. A row's code indexes into its column's xref,
            // and both decoding a packed key and the row-by-row path look values up here.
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
            // Value counts per column. Every code that takes part in a packed key is below this
            // count, and a code equal to the count excludes the row. The count also decides which
            // code array holds the data: the byte arrays when it is below 255, the ushort arrays
            // when it is below 65535, and the int arrays otherwise.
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
            // All code arrays are fetched for every column up front and captured by the lambdas
            // below. For any one column, only the array matching its width and packing is indexed
            // during the row loops.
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
            // Bit-packed counterparts, indexed the same way as the plain arrays
            // (compiledBytesN1[j] gives row j's code). They are read when the column's isBitPacked
            // flag is set.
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
            // The packing flags choose, per column, between the plain and the N-suffixed arrays on
            // every row read.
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
            // The single row count for all inputs, which the checks above made equal.
            int rowCount = col1.getRowCount();
            // Product of (valueCount + 1) over the 19 columns, computed in double so the product
            // itself cannot overflow. It is tested against 9e18, just below long.MaxValue (about
            // 9.22e18), to learn whether the long product on the next line is exact. Example: 19
            // columns with 9 values each give 10^19, which fails the test and steers the build
            // away from both packed-key strategies.
            double groupCardinalityTest = ((double)(valCount1+1)*(double)(valCount2+1)*(double)(valCount3+1)*(double)(valCount4+1)
                *(double)(valCount5+1)*(double)(valCount6+1)*(double)(valCount7+1)*(double)(valCount8+1)*(double)(valCount9+1)*(double)(valCount10+1)
            *(double)(valCount11+1)*(double)(valCount12+1)*(double)(valCount13+1)*(double)(valCount14+1)*(double)(valCount15+1)*(double)(valCount16+1)*(double)(valCount17+1)*(double)(valCount18+1)*(double)(valCount19+1));
            // Number of possible packed keys, with each column contributing valueCount + 1 digit
            // values including its marker code. It is exact only when the double test passed. The
            // sort path also uses it as a sentinel key, because it is larger than any packed key.
            long groupCardinality = ((long)(valCount1 + 1) * (long)(valCount2 + 1) * (long)(valCount3 + 1) * (long)(valCount4 + 1)
                * (long)(valCount5 + 1) * (long)(valCount6 + 1) * (long)(valCount7 + 1) * (long)(valCount8 + 1) * (long)(valCount9 + 1) * (long)(valCount10 + 1)
                * (long)(valCount11 + 1) * (long)(valCount12 + 1) * (long)(valCount13 + 1) * (long)(valCount14 + 1) * (long)(valCount15 + 1) * (long)(valCount16 + 1) * (long)(valCount17 + 1) * (long)(valCount18 + 1) * (long)(valCount19 + 1));
            // Rows are split into 32 contiguous chunks for Parallel.For. Chunk k covers
            // rowCount*k/32 up to rowCount*(k+1)/32, computed in long so the product cannot
            // overflow int, and for k = 31 the end works out to exactly rowCount.
            int parallel_chunks = 32;
            // Packed-key strategy: requires the key space to fit in a long, more than 500000 rows,
            // and fast construction not being disabled.
            if (groupCardinalityTest < 9e18
                && rowCount > 500000
                && !CombinedColumnConstructor.disableFastConstruction
                )
            {
                // Results shared by whichever sub-strategy runs. uniqueValues counts distinct
                // keys, lookupDict maps each key to its index, and outputXref holds the decoded
                // struct for each index plus one extra slot at the end.
                int uniqueValues = 0;
                DictionaryInt<long> lookupDict = null;
                Join_19<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19>[] outputXref = null;
                long ii = 0;
                // Mixed-radix place values: radixKP is the product of (valueCount + 1) for columns
                // K+1 through 19, so column 19 is the units digit and column 1 the most
                // significant. Example: valueCount19 = 2 and valueCount18 = 3 give radix18P = 3
                // and radix17P = 3 * 4 = 12. Codes 1, 2 and 1 in columns 17, 18 and 19, with zeros
                // elsewhere, then pack to 12 + 6 + 1 = 19.
                long radix18P = 1 * (valCount19 + 1);
                long radix17P = radix18P * (valCount18 + 1);
                long radix16P = radix17P * (valCount17 + 1);
                long radix15P = radix16P * (valCount16 + 1);
                long radix14P = radix15P * (valCount15 + 1);
                long radix13P = radix14P * (valCount14 + 1);
                long radix12P = radix13P * (valCount13 + 1);
                long radix11P = radix12P * (valCount12 + 1);
                long radix10P = radix11P * (valCount11 + 1);
                long radix9P = radix10P * (valCount10 + 1);
                long radix8P = radix9P * (valCount9 + 1);
                long radix7P = radix8P * (valCount8 + 1);
                long radix6P = radix7P * (valCount7 + 1);
                long radix5P = radix6P * (valCount6  + 1);
                long radix4P = radix5P * (valCount5 + 1);
                long radix3P = radix4P * (valCount4 + 1);
                long radix2P = radix3P * (valCount3 + 1);
                // radix1P times (valueCount1 + 1) would equal groupCardinality, so every packed
                // key lies in 0 .. groupCardinality - 1 and every pair of distinct code tuples
                // gets a distinct key.
                long radix1P = radix2P * (valCount2 + 1);
                // Uses the bitmap when the key space is below the cutoff and groupCardinality / 64
                // is under the row count; otherwise the sort strategy runs. Example: 10,000,000
                // possible keys and 1,000,000 rows give 10,000,000 >> 6 = 156,250, which is below
                // 1,000,000, so the bitmap is used if the cutoff also allows it.
                if (groupCardinality < InMemoryDatabase.JOIN_BITMAP_CUTOFF && (groupCardinality >> 6) < rowCount)
                {
                    // Timers only measure and display each phase's duration and do not affect the
                    // result.
                    Timer t0 = new Timer("Bitmap");
                    t0.start();
                    // One bit per possible key, 32 keys per int: key k lives in word k >> 5 at bit
                    // k & 31. Two words beyond groupCardinality >> 5 are allocated, so even the
                    // largest key, groupCardinality - 1, indexes inside the array.
                    int[] uniqueValueBitmap = new int[2 + (groupCardinality >> 5)];
                    ii = 0;
                    // Phase one: every chunk sets the bit for each of its rows' keys. Different
                    // chunks may touch the same word at the same moment, so bits are set with
                    // compare-and-swap rather than plain assignment.
                    System.Threading.Tasks.Parallel.For(0, parallel_chunks, ParallelHelper.getParallelOptions(), (k) =>
                    {
                        // Example: for 1,000,000 rows, chunk 0 covers rows 0..31249 and chunk 31
                        // covers rows 968750..999999. The chunks never overlap and together cover
                        // every row.
                        int startSection = (int)((long)rowCount * k / parallel_chunks);
                        int endSection = (int)((long)rowCount * (k + 1) / parallel_chunks);
                        if (k == parallel_chunks)
                        {
                            endSection = rowCount;
                        }
                        // Per-chunk scratch: the packed key, a SpinWait used to back off when a
                        // word is contended, and the word values read and written by the
                        // compare-and-swap.
                        long temp = 0;
                        System.Threading.SpinWait spinWait = new System.Threading.SpinWait();
                        int oldCellValue = 0;
                        int newCellValue = 0;
                        int col1InLocal = 0;
                        int col2InLocal = 0;
                        int col3InLocal = 0;
                        int col4InLocal = 0;
                        int col5InLocal = 0;
                        int col6InLocal = 0;
                        int col7InLocal = 0;
                        int col8InLocal = 0;
                        int col9InLocal = 0;
                        int col10InLocal = 0;
                        int col11InLocal = 0;
                        int col12InLocal = 0;
                        int col13InLocal = 0;
                        int col14InLocal = 0;
                        int col15InLocal = 0;
                        int col16InLocal = 0;
                        int col17InLocal = 0;
                        int col18InLocal = 0;
                        int col19InLocal = 0;
                        for (int j = startSection; j < endSection; j++)
                        {
                            // Reads row j's code for column 1 from the array matching its width:
                            // byte when the value count is below 255, ushort when it is below
                            // 65535, int otherwise, using the bit-packed variant when the column
                            // is packed. The same choice repeats for each of the 19 columns.
                            if (valCount1 < 255)
                            {
                                col1InLocal = isBitPacked1 ? compiledBytesN1[j] : compiledBytes1[j];
                            }
                            else if (valCount1 < 65535)
                            {
                                col1InLocal = isBitPacked1 ? compiledShortN1[j] : compiledShort1[j];
                            }
                            else
                            {
                                col1InLocal = isBitPacked1 ? compiledIntN1[j] : compiledInt1[j];
                            }
                            if (valCount2 < 255)
                            {
                                col2InLocal = isBitPacked2 ? compiledBytesN2[j] : compiledBytes2[j];
                            }
                            else if (valCount2 < 65535)
                            {
                                col2InLocal = isBitPacked2 ? compiledShortN2[j] : compiledShort2[j];
                            }
                            else
                            {
                                col2InLocal = isBitPacked2 ? compiledIntN2[j] : compiledInt2[j];
                            }
                            if (valCount3 < 255)
                            {
                                col3InLocal = isBitPacked3 ? compiledBytesN3[j] : compiledBytes3[j];
                            }
                            else if (valCount3 < 65535)
                            {
                                col3InLocal = isBitPacked3 ? compiledShortN3[j] : compiledShort3[j];
                            }
                            else
                            {
                                col3InLocal = isBitPacked3 ? compiledIntN3[j] : compiledInt3[j];
                            }
                            if (valCount4 < 255)
                            {
                                col4InLocal = isBitPacked4 ? compiledBytesN4[j] : compiledBytes4[j];
                            }
                            else if (valCount4 < 65535)
                            {
                                col4InLocal = isBitPacked4 ? compiledShortN4[j] : compiledShort4[j];
                            }
                            else
                            {
                                col4InLocal = isBitPacked4 ? compiledIntN4[j] : compiledInt4[j];
                            }
                            if (valCount5 < 255)
                            {
                                col5InLocal = isBitPacked5 ? compiledBytesN5[j] : compiledBytes5[j];
                            }
                            else if (valCount5 < 65535)
                            {
                                col5InLocal = isBitPacked5 ? compiledShortN5[j] : compiledShort5[j];
                            }
                            else
                            {
                                col5InLocal = isBitPacked5 ? compiledIntN5[j] : compiledInt5[j];
                            }
                            if (valCount6 < 255)
                            {
                                col6InLocal = isBitPacked6 ? compiledBytesN6[j] : compiledBytes6[j];
                            }
                            else if (valCount6 < 65535)
                            {
                                col6InLocal = isBitPacked6 ? compiledShortN6[j] : compiledShort6[j];
                            }
                            else
                            {
                                col6InLocal = isBitPacked6 ? compiledIntN6[j] : compiledInt6[j];
                            }
                            if (valCount7 < 255)
                            {
                                col7InLocal = isBitPacked7 ? compiledBytesN7[j] : compiledBytes7[j];
                            }
                            else if (valCount7 < 65535)
                            {
                                col7InLocal = isBitPacked7 ? compiledShortN7[j] : compiledShort7[j];
                            }
                            else
                            {
                                col7InLocal = isBitPacked7 ? compiledIntN7[j] : compiledInt7[j];
                            }
                            if (valCount8 < 255)
                            {
                                col8InLocal = isBitPacked8 ? compiledBytesN8[j] : compiledBytes8[j];
                            }
                            else if (valCount8 < 65535)
                            {
                                col8InLocal = isBitPacked8 ? compiledShortN8[j] : compiledShort8[j];
                            }
                            else
                            {
                                col8InLocal = isBitPacked8 ? compiledIntN8[j] : compiledInt8[j];
                            }
                            if (valCount9 < 255)
                            {
                                col9InLocal = isBitPacked9 ? compiledBytesN9[j] : compiledBytes9[j];
                            }
                            else if (valCount9 < 65535)
                            {
                                col9InLocal = isBitPacked9 ? compiledShortN9[j] : compiledShort9[j];
                            }
                            else
                            {
                                col9InLocal = isBitPacked9 ? compiledIntN9[j] : compiledInt9[j];
                            }
                            if (valCount10 < 255)
                            {
                                col10InLocal = isBitPacked10 ? compiledBytesN10[j] : compiledBytes10[j];
                            }
                            else if (valCount10 < 65535)
                            {
                                col10InLocal = isBitPacked10 ? compiledShortN10[j] : compiledShort10[j];
                            }
                            else
                            {
                                col10InLocal = isBitPacked10 ? compiledIntN10[j] : compiledInt10[j];
                            }
                            if (valCount11 < 255)
                            {
                                col11InLocal = isBitPacked11 ? compiledBytesN11[j] : compiledBytes11[j];
                            }
                            else if (valCount11 < 65535)
                            {
                                col11InLocal = isBitPacked11 ? compiledShortN11[j] : compiledShort11[j];
                            }
                            else
                            {
                                col11InLocal = isBitPacked11 ? compiledIntN11[j] : compiledInt11[j];
                            }
                            if (valCount12 < 255)
                            {
                                col12InLocal = isBitPacked12 ? compiledBytesN12[j] : compiledBytes12[j];
                            }
                            else if (valCount12 < 65535)
                            {
                                col12InLocal = isBitPacked12 ? compiledShortN12[j] : compiledShort12[j];
                            }
                            else
                            {
                                col12InLocal = isBitPacked12 ? compiledIntN12[j] : compiledInt12[j];
                            }
                            if (valCount13 < 255)
                            {
                                col13InLocal = isBitPacked13 ? compiledBytesN13[j] : compiledBytes13[j];
                            }
                            else if (valCount13 < 65535)
                            {
                                col13InLocal = isBitPacked13 ? compiledShortN13[j] : compiledShort13[j];
                            }
                            else
                            {
                                col13InLocal = isBitPacked13 ? compiledIntN13[j] : compiledInt13[j];
                            }
                            if (valCount14 < 255)
                            {
                                col14InLocal = isBitPacked14 ? compiledBytesN14[j] : compiledBytes14[j];
                            }
                            else if (valCount14 < 65535)
                            {
                                col14InLocal = isBitPacked14 ? compiledShortN14[j] : compiledShort14[j];
                            }
                            else
                            {
                                col14InLocal = isBitPacked14 ? compiledIntN14[j] : compiledInt14[j];
                            }
                            if (valCount15 < 255)
                            {
                                col15InLocal = isBitPacked15 ? compiledBytesN15[j] : compiledBytes15[j];
                            }
                            else if (valCount15 < 65535)
                            {
                                col15InLocal = isBitPacked15 ? compiledShortN15[j] : compiledShort15[j];
                            }
                            else
                            {
                                col15InLocal = isBitPacked15 ? compiledIntN15[j] : compiledInt15[j];
                            }
                            if (valCount16 < 255)
                            {
                                col16InLocal = isBitPacked16 ? compiledBytesN16[j] : compiledBytes16[j];
                            }
                            else if (valCount16 < 65535)
                            {
                                col16InLocal = isBitPacked16 ? compiledShortN16[j] : compiledShort16[j];
                            }
                            else
                            {
                                col16InLocal = isBitPacked16 ? compiledIntN16[j] : compiledInt16[j];
                            }
                            if (valCount17 < 255)
                            {
                                col17InLocal = isBitPacked17 ? compiledBytesN17[j] : compiledBytes17[j];
                            }
                            else if (valCount17 < 65535)
                            {
                                col17InLocal = isBitPacked17 ? compiledShortN17[j] : compiledShort17[j];
                            }
                            else
                            {
                                col17InLocal = isBitPacked17 ? compiledIntN17[j] : compiledInt17[j];
                            }
                            if (valCount18 < 255)
                            {
                                col18InLocal = isBitPacked18 ? compiledBytesN18[j] : compiledBytes18[j];
                            }
                            else if (valCount18 < 65535)
                            {
                                col18InLocal = isBitPacked18 ? compiledShortN18[j] : compiledShort18[j];
                            }
                            else
                            {
                                col18InLocal = isBitPacked18 ? compiledIntN18[j] : compiledInt18[j];
                            }
                            if (valCount19 < 255)
                            {
                                col19InLocal = isBitPacked19 ? compiledBytesN19[j] : compiledBytes19[j];
                            }
                            else if (valCount19 < 65535)
                            {
                                col19InLocal = isBitPacked19 ? compiledShortN19[j] : compiledShort19[j];
                            }
                            else
                            {
                                col19InLocal = isBitPacked19 ? compiledIntN19[j] : compiledInt19[j];
                            }
                            // Packs the 19 codes into one key. The radix values are long, so every
                            // product and sum is done in long, and for the rows kept below, the
                            // key stays below groupCardinality.
                            temp = radix1P * col1InLocal + radix2P * col2InLocal + radix3P * col3InLocal + radix4P * col4InLocal + radix5P * col5InLocal
                                 + radix6P * col6InLocal + radix7P * col7InLocal + radix8P * col8InLocal + radix9P * col9InLocal + radix10P * col10InLocal
                                 + radix11P * col11InLocal + radix12P * col12InLocal + radix13P * col13InLocal + radix14P * col14InLocal + radix15P * col15InLocal + radix16P * col16InLocal
                                 + radix17P * col17InLocal + radix18P * col18InLocal + col19InLocal;
                            // Only rows in which no column holds its marker code (code equal to
                            // value count) set a bit. Rows with a marker in any column stay out of
                            // the distinct set and are later mapped to the extra slot.
                            if (col1InLocal != valCount1 && col2InLocal != valCount2 && col3InLocal != valCount3 && col4InLocal != valCount4 && col5InLocal != valCount5 && col6InLocal != valCount6
                            && col7InLocal != valCount7 && col8InLocal != valCount8 && col9InLocal != valCount9 && col10InLocal != valCount10 && col11InLocal != valCount11
                            && col12InLocal != valCount12 && col13InLocal != valCount13 && col14InLocal != valCount14 && col15InLocal != valCount15 && col16InLocal != valCount16
                            && col17InLocal != valCount17 && col18InLocal != valCount18 && col19InLocal != valCount19
                            )
                            {
                                // Optimistic update: read the word, OR in the key's bit, and
                                // publish the result only if the word has not changed meanwhile.
                                // Setting a bit that is already set is harmless, so the many rows
                                // that share a key need no extra handling.
                                oldCellValue = uniqueValueBitmap[temp >> 5];
                                newCellValue = oldCellValue | (1 << ((int)temp & 31));
                                // On a lost race the loop spins briefly, rereads the word and
                                // retries until the swap succeeds, so bits that other chunks set
                                // in the same word are never overwritten.
                                if (System.Threading.Interlocked.CompareExchange(ref uniqueValueBitmap[temp >> 5], newCellValue, oldCellValue) != oldCellValue)
                                {
                                    do
                                    {
                                        spinWait.SpinOnce();
                                        oldCellValue = uniqueValueBitmap[temp >> 5];
                                        newCellValue = oldCellValue | (1 << ((int)temp & 31));
                                    } while (System.Threading.Interlocked.CompareExchange(ref uniqueValueBitmap[temp >> 5], newCellValue
                                    , oldCellValue) != oldCellValue);
                                }
                            }
                        }
                    });
                    t0.stop();
                    t0.displayTimings();
                    Timer t1 = new Timer("Bit Counter");
                    t1.start();
                    // The number of distinct keys is taken as the count of set bits in the bitmap.
                    // It sizes both the dictionary and the xref.
                    uniqueValues = BitCounter.CountBitsParallel(uniqueValueBitmap);
                    t1.stop();
                    t1.displayTimings();
                    Timer t2 = new Timer("xref");
                    t2.start();
                    lookupDict = new DictionaryInt<long>(uniqueValues);
                    // One slot beyond the distinct values. That last slot keeps its default value,
                    // and rows with a marker code are pointed at it.
                    outputXref = new Join_19<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19>[uniqueValues + 1];
                    int[] bits = new int[32];
                    int loop, cellValue, intToLoop;
                    Join_19<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19> rowStruct = default(Join_19<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19>);
                    // bits[i] holds the mask for bit i and is used to test each bit of a bitmap
                    // word in turn.
                    for (int ui = 0; ui < 32; ui++)
                    {
                        bits[ui] = (1 << ui);
                    }
                    loop = 0;
                    cellValue = 0;
                    intToLoop = 0;
                    rowStruct = default(Join_19<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19>);
                    int outputCount = 0;
                    int left_idx = 0;
                    int right_idx = 0;
                    int left_out = 0;
                    int right_out = 0;
                    int orig_idx = 0;
                    // Phase two, sequential: scans the bitmap in ascending key order, so each
                    // distinct key gets the next index. outputXref therefore ends up in ascending
                    // key order, which is lexicographic by column codes with column 1 first. Words
                    // equal to zero are skipped without looking at their bits.
                    for (int intLoop = 0; intLoop < uniqueValueBitmap.Length; intLoop++)
                    {
                        if (uniqueValueBitmap[intLoop] != 0)
                        {
                            cellValue = uniqueValueBitmap[intLoop];
                            // origB is the key of bit 0 in this word (word index times 32) and
                            // advances by one for each bit examined. Example: in word 3, bit 5
                            // stands for key 3 * 32 + 5 = 101.
                            long origB = ((long)intLoop) << 5;
                            loop = 0;
                            while (loop < 32)
                            {
                                ii = origB;
                                if ((cellValue & bits[loop]) != 0)
                                {
                                    // Decodes the key digit by digit from the most significant:
                                    // divide by the place value to get that column's code,
                                    // subtract its contribution, and look up the value in that
                                    // column's xref. With the earlier example, radix17P = 12 and
                                    // radix18P = 3, key 19 gives 19 / 12 = 1 remainder 7, then 7 /
                                    // 3 = 2 remainder 1, leaving code 1 for column 19.
                                    left_idx = (int)((long)ii / radix1P);
                                    ii -= left_idx * radix1P;
                                    rowStruct.p1 = xref1[left_idx];
                                    right_idx = (int)((long)ii / radix2P);
                                    ii -= right_idx * radix2P;
                                    rowStruct.p2 = xref2[right_idx];
                                    orig_idx = (int)((long)ii / radix3P);
                                    ii -= orig_idx * radix3P;
                                    rowStruct.p3 = xref3[orig_idx];
                                    left_out = (int)((long)ii / radix4P);
                                    ii -= left_out * radix4P;
                                    rowStruct.p4 = xref4[left_out];
                                    right_out = (int)((long)ii / radix5P);
                                    ii -= right_out * radix5P;
                                    rowStruct.p5 = xref5[right_out];
                                    int p6In = (int)((long)ii / radix6P);
                                    ii -= p6In * radix6P;
                                    rowStruct.p6 = xref6[p6In];
                                    int p7In = (int)((long)ii / radix7P);
                                    ii -= p7In * radix7P;
                                    rowStruct.p7 = xref7[p7In];
                                    int p8In = (int)((long)ii / radix8P);
                                    ii -= p8In * radix8P;
                                    rowStruct.p8 = xref8[p8In];
                                    int p9In = (int)((long)ii / radix9P);
                                    ii -= p9In * radix9P;
                                    rowStruct.p9 = xref9[p9In];
                                    int p10In = (int)((long)ii / radix10P);
                                    ii -= p10In * radix10P;
                                    rowStruct.p10 = xref10[p10In];
                                    int p11In = (int)((long)ii / radix11P);
                                    ii -= p11In * radix11P;
                                    rowStruct.p11 = xref11[p11In];
                                    int p12In = (int)((long)ii / radix12P);
                                    ii -= p12In * radix12P;
                                    rowStruct.p12 = xref12[p12In];
                                    int p13In = (int)((long)ii / radix13P);
                                    ii -= p13In * radix13P;
                                    rowStruct.p13 = xref13[p13In];
                                    int p14In = (int)((long)ii / radix14P);
                                    ii -= p14In * radix14P;
                                    rowStruct.p14 = xref14[p14In];
                                    int p15In = (int)((long)ii / radix15P);
                                    ii -= p15In * radix15P;
                                    rowStruct.p15 = xref15[p15In];
                                    int p16In = (int)((long)ii / radix16P);
                                    ii -= p16In * radix16P;
                                    rowStruct.p16 = xref16[p16In];
                                    int p17In = (int)((long)ii / radix17P);
                                    ii -= p17In * radix17P;
                                    rowStruct.p17 = xref17[p17In];
                                    int p18In = (int)((long)ii / radix18P);
                                    ii -= p18In * radix18P;
                                    rowStruct.p18 = xref18[p18In];
                                    // What remains after all higher digits are removed is column
                                    // 19's code, since its place value is 1.
                                    int p19In = (int)((long)ii);
                                    rowStruct.p19 = xref19[p19In];
                                    // rowStruct is a struct, so this stores a copy, and
                                    // overwriting rowStruct for the next key leaves the stored
                                    // entry unchanged.
                                    outputXref[outputCount] = rowStruct;
                                    bool unknown;
                                    // Registers the key in the dictionary. The code expects the
                                    // returned value to equal the number of keys registered before
                                    // it, which ties lookupDict[key] to the outputXref slot just
                                    // written; any mismatch throws.
                                    intToLoop = lookupDict.GetOrAddValueRef(origB, out unknown);
                                    if (outputCount != intToLoop)
                                    {
                                        throw new Exception("outputCount Different");
                                    }
                                    outputCount++;
                                }

                                loop++;
                                origB += 1;
                            }
                        }
                    }
                    t2.stop();
                    t2.displayTimings();
                }
                else
                {
                    // Sort strategy: writes every row's key into an array, sorts it, and collects
                    // the distinct keys from the sorted run.
                    Timer ta0 = new Timer("Array Setup");
                    ta0.start();
                    // One long per row. Rows holding a marker code store groupCardinality, which
                    // exceeds every packed key and so sorts to the end.
                    long[] workLong = new long[rowCount];
                    System.Threading.Tasks.Parallel.For(0, parallel_chunks, ParallelHelper.getParallelOptions(), (k) =>
                    {
                        // Same 32-way split of the rows as in the bitmap path; each chunk writes
                        // only its own range of workLong, so no synchronisation is needed.
                        int startSection = (int)((long)rowCount * k / parallel_chunks);
                        int endSection = (int)((long)rowCount * (k + 1) / parallel_chunks);
                        if (k == parallel_chunks)
                        {
                            endSection = rowCount;
                        }
                        int col1InLocal = 0;
                        int col2InLocal = 0;
                        int col3InLocal = 0;
                        int col4InLocal = 0;
                        int col5InLocal = 0;
                        int col6InLocal = 0;
                        int col7InLocal = 0;
                        int col8InLocal = 0;
                        int col9InLocal = 0;
                        int col10InLocal = 0;
                        int col11InLocal = 0;
                        int col12InLocal = 0;
                        int col13InLocal = 0;
                        int col14InLocal = 0;
                        int col15InLocal = 0;
                        int col16InLocal = 0;
                        int col17InLocal = 0;
                        int col18InLocal = 0;
                        int col19InLocal = 0;
                        for (int j = startSection; j < endSection; j++)
                        {
                            // Same per-column width and packing choice as before, repeated for all
                            // 19 columns.
                            if (valCount1 < 255)
                            {
                                col1InLocal = isBitPacked1 ? compiledBytesN1[j] : compiledBytes1[j];
                            }
                            else if (valCount1 < 65535)
                            {
                                col1InLocal = isBitPacked1 ? compiledShortN1[j] : compiledShort1[j];
                            }
                            else
                            {
                                col1InLocal = isBitPacked1 ? compiledIntN1[j] : compiledInt1[j];
                            }
                            if (valCount2 < 255)
                            {
                                col2InLocal = isBitPacked2 ? compiledBytesN2[j] : compiledBytes2[j];
                            }
                            else if (valCount2 < 65535)
                            {
                                col2InLocal = isBitPacked2 ? compiledShortN2[j] : compiledShort2[j];
                            }
                            else
                            {
                                col2InLocal = isBitPacked2 ? compiledIntN2[j] : compiledInt2[j];
                            }
                            if (valCount3 < 255)
                            {
                                col3InLocal = isBitPacked3 ? compiledBytesN3[j] : compiledBytes3[j];
                            }
                            else if (valCount3 < 65535)
                            {
                                col3InLocal = isBitPacked3 ? compiledShortN3[j] : compiledShort3[j];
                            }
                            else
                            {
                                col3InLocal = isBitPacked3 ? compiledIntN3[j] : compiledInt3[j];
                            }
                            if (valCount4 < 255)
                            {
                                col4InLocal = isBitPacked4 ? compiledBytesN4[j] : compiledBytes4[j];
                            }
                            else if (valCount4 < 65535)
                            {
                                col4InLocal = isBitPacked4 ? compiledShortN4[j] : compiledShort4[j];
                            }
                            else
                            {
                                col4InLocal = isBitPacked4 ? compiledIntN4[j] : compiledInt4[j];
                            }
                            if (valCount5 < 255)
                            {
                                col5InLocal = isBitPacked5 ? compiledBytesN5[j] : compiledBytes5[j];
                            }
                            else if (valCount5 < 65535)
                            {
                                col5InLocal = isBitPacked5 ? compiledShortN5[j] : compiledShort5[j];
                            }
                            else
                            {
                                col5InLocal = isBitPacked5 ? compiledIntN5[j] : compiledInt5[j];
                            }
                            if (valCount6 < 255)
                            {
                                col6InLocal = isBitPacked6 ? compiledBytesN6[j] : compiledBytes6[j];
                            }
                            else if (valCount6 < 65535)
                            {
                                col6InLocal = isBitPacked6 ? compiledShortN6[j] : compiledShort6[j];
                            }
                            else
                            {
                                col6InLocal = isBitPacked6 ? compiledIntN6[j] : compiledInt6[j];
                            }
                            if (valCount7 < 255)
                            {
                                col7InLocal = isBitPacked7 ? compiledBytesN7[j] : compiledBytes7[j];
                            }
                            else if (valCount7 < 65535)
                            {
                                col7InLocal = isBitPacked7 ? compiledShortN7[j] : compiledShort7[j];
                            }
                            else
                            {
                                col7InLocal = isBitPacked7 ? compiledIntN7[j] : compiledInt7[j];
                            }
                            if (valCount8 < 255)
                            {
                                col8InLocal = isBitPacked8 ? compiledBytesN8[j] : compiledBytes8[j];
                            }
                            else if (valCount8 < 65535)
                            {
                                col8InLocal = isBitPacked8 ? compiledShortN8[j] : compiledShort8[j];
                            }
                            else
                            {
                                col8InLocal = isBitPacked8 ? compiledIntN8[j] : compiledInt8[j];
                            }
                            if (valCount9 < 255)
                            {
                                col9InLocal = isBitPacked9 ? compiledBytesN9[j] : compiledBytes9[j];
                            }
                            else if (valCount9 < 65535)
                            {
                                col9InLocal = isBitPacked9 ? compiledShortN9[j] : compiledShort9[j];
                            }
                            else
                            {
                                col9InLocal = isBitPacked9 ? compiledIntN9[j] : compiledInt9[j];
                            }
                            if (valCount10 < 255)
                            {
                                col10InLocal = isBitPacked10 ? compiledBytesN10[j] : compiledBytes10[j];
                            }
                            else if (valCount10 < 65535)
                            {
                                col10InLocal = isBitPacked10 ? compiledShortN10[j] : compiledShort10[j];
                            }
                            else
                            {
                                col10InLocal = isBitPacked10 ? compiledIntN10[j] : compiledInt10[j];
                            }
                            if (valCount11 < 255)
                            {
                                col11InLocal = isBitPacked11 ? compiledBytesN11[j] : compiledBytes11[j];
                            }
                            else if (valCount11 < 65535)
                            {
                                col11InLocal = isBitPacked11 ? compiledShortN11[j] : compiledShort11[j];
                            }
                            else
                            {
                                col11InLocal = isBitPacked11 ? compiledIntN11[j] : compiledInt11[j];
                            }
                            if (valCount12 < 255)
                            {
                                col12InLocal = isBitPacked12 ? compiledBytesN12[j] : compiledBytes12[j];
                            }
                            else if (valCount12 < 65535)
                            {
                                col12InLocal = isBitPacked12 ? compiledShortN12[j] : compiledShort12[j];
                            }
                            else
                            {
                                col12InLocal = isBitPacked12 ? compiledIntN12[j] : compiledInt12[j];
                            }
                            if (valCount13 < 255)
                            {
                                col13InLocal = isBitPacked13 ? compiledBytesN13[j] : compiledBytes13[j];
                            }
                            else if (valCount13 < 65535)
                            {
                                col13InLocal = isBitPacked13 ? compiledShortN13[j] : compiledShort13[j];
                            }
                            else
                            {
                                col13InLocal = isBitPacked13 ? compiledIntN13[j] : compiledInt13[j];
                            }
                            if (valCount14 < 255)
                            {
                                col14InLocal = isBitPacked14 ? compiledBytesN14[j] : compiledBytes14[j];
                            }
                            else if (valCount14 < 65535)
                            {
                                col14InLocal = isBitPacked14 ? compiledShortN14[j] : compiledShort14[j];
                            }
                            else
                            {
                                col14InLocal = isBitPacked14 ? compiledIntN14[j] : compiledInt14[j];
                            }
                            if (valCount15 < 255)
                            {
                                col15InLocal = isBitPacked15 ? compiledBytesN15[j] : compiledBytes15[j];
                            }
                            else if (valCount15 < 65535)
                            {
                                col15InLocal = isBitPacked15 ? compiledShortN15[j] : compiledShort15[j];
                            }
                            else
                            {
                                col15InLocal = isBitPacked15 ? compiledIntN15[j] : compiledInt15[j];
                            }
                            if (valCount16 < 255)
                            {
                                col16InLocal = isBitPacked16 ? compiledBytesN16[j] : compiledBytes16[j];
                            }
                            else if (valCount16 < 65535)
                            {
                                col16InLocal = isBitPacked16 ? compiledShortN16[j] : compiledShort16[j];
                            }
                            else
                            {
                                col16InLocal = isBitPacked16 ? compiledIntN16[j] : compiledInt16[j];
                            }
                            if (valCount17 < 255)
                            {
                                col17InLocal = isBitPacked17 ? compiledBytesN17[j] : compiledBytes17[j];
                            }
                            else if (valCount17 < 65535)
                            {
                                col17InLocal = isBitPacked17 ? compiledShortN17[j] : compiledShort17[j];
                            }
                            else
                            {
                                col17InLocal = isBitPacked17 ? compiledIntN17[j] : compiledInt17[j];
                            }
                            if (valCount18 < 255)
                            {
                                col18InLocal = isBitPacked18 ? compiledBytesN18[j] : compiledBytes18[j];
                            }
                            else if (valCount18 < 65535)
                            {
                                col18InLocal = isBitPacked18 ? compiledShortN18[j] : compiledShort18[j];
                            }
                            else
                            {
                                col18InLocal = isBitPacked18 ? compiledIntN18[j] : compiledInt18[j];
                            }
                            if (valCount19 < 255)
                            {
                                col19InLocal = isBitPacked19 ? compiledBytesN19[j] : compiledBytes19[j];
                            }
                            else if (valCount19 < 65535)
                            {
                                col19InLocal = isBitPacked19 ? compiledShortN19[j] : compiledShort19[j];
                            }
                            else
                            {
                                col19InLocal = isBitPacked19 ? compiledIntN19[j] : compiledInt19[j];
                            }
                            // A row with a marker code in any column gets the sentinel instead of
                            // a packed key. This test is the exact negation of the bitmap path's
                            // filter, so both strategies keep the same rows.
                            if (col1InLocal == valCount1 || col2InLocal == valCount2 || col3InLocal == valCount3 || col4InLocal == valCount4 || col5InLocal == valCount5 || col6InLocal == valCount6
                                    || col7InLocal == valCount7 || col8InLocal == valCount8 || col9InLocal == valCount9 || col10InLocal == valCount10 || col11InLocal == valCount11
                                    || col12InLocal == valCount12 || col13InLocal == valCount13 || col14InLocal == valCount14 || col15InLocal == valCount15 || col16InLocal == valCount16
                                    || col17InLocal == valCount17 || col18InLocal == valCount18 || col19InLocal == valCount19
                                   )
                            {
                                workLong[j] = groupCardinality;
                            }
                            else
                            {
                                // Same packing as the bitmap path; every key written here is below
                                // groupCardinality.
                                workLong[j] = radix1P * col1InLocal + radix2P * col2InLocal + radix3P * col3InLocal + radix4P * col4InLocal + radix5P * col5InLocal
                                     + radix6P * col6InLocal + radix7P * col7InLocal + radix8P * col8InLocal + radix9P * col9InLocal + radix10P * col10InLocal
                                     + radix11P * col11InLocal + radix12P * col12InLocal + radix13P * col13InLocal + radix14P * col14InLocal + radix15P * col15InLocal + radix16P * col16InLocal
                                     + radix17P * col17InLocal + radix18P * col18InLocal + col19InLocal;
                            }
                        }
                    });
                    ta0.stop();
                    ta0.displayTimings();
                    Timer ta1 = new Timer("Sort");
                    ta1.start();
                    // Sorted ascending in parallel, so equal keys become adjacent and the sentinel
                    // rows form one tail at the end.
                    irdb.sort.PQuickSort.QuicksortParallel(workLong);
                    ta1.stop();
                    ta1.displayTimings();
                    // Reading workLong[0] needs at least one row, which the rowCount > 500000
                    // condition guarantees. The first key is counted and listed only when it is
                    // not the sentinel.
                    long oldVal = workLong[0];
                    long newVal = 0;
                    List<long> longList = new List<long>();
                    if (oldVal != groupCardinality)
                    {
                        uniqueValues = 1;
                        longList.Add(oldVal);
                    }
                    // Each change between neighbours counts and appends the new value, so longList
                    // holds the distinct keys in ascending order. If the sentinel follows a packed
                    // key, it is appended last.
                    for (ii = 1; ii < rowCount; ii++)
                    {
                        newVal = workLong[ii];
                        if (oldVal != newVal)
                        {
                            uniqueValues++;
                            longList.Add(newVal);
                        }
                        oldVal = newVal;
                    }
                    // Takes the sentinel back out of the count when it was counted. Example:
                    // sorted keys 4, 4, 9, S, S give uniqueValues 3 and longList [4, 9, S], which
                    // becomes 2 after this step. If every row is a sentinel, uniqueValues stays 0.
                    // Only the first uniqueValues entries of longList are read afterwards, so a
                    // trailing sentinel in the list is never decoded.
                    if (oldVal == groupCardinality && uniqueValues > 0)
                    {
                        uniqueValues--;
                    }
                    Timer ta2 = new Timer("xref");
                    ta2.start();
                    lookupDict = new DictionaryInt<long>(uniqueValues);
                    // Sized for the distinct keys plus the extra default slot used by rows with a
                    // marker code.
                    outputXref = new Join_19<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19>[uniqueValues + 1];
                    // Two independent jobs run together, and both only read longList. One decodes
                    // each distinct key into outputXref[i]; the other fills lookupDict in longList
                    // order.
                    System.Threading.Tasks.Parallel.Invoke(
                        () =>
                        {
                            System.Threading.Tasks.Parallel.For(0, parallel_chunks, ParallelHelper.getParallelOptions(), (k) =>
                            {
                                // These chunks split the distinct keys rather than the rows, so
                                // each index i is decoded and written by exactly one chunk.
                                int startSection = (int)((long)uniqueValues * k / parallel_chunks);
                                int endSection = (int)((long)uniqueValues * (k + 1) / parallel_chunks);
                                // Per-chunk buffer struct; each assignment into outputXref stores
                                // a copy of it.
                                Join_19<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19> workStructOut = default(Join_19<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19>);
                                if (k == parallel_chunks)
                                {
                                    endSection = uniqueValues;
                                }
                                long loopLong;
                                int left_idx;
                                int right_idx;
                                int orig_idx;
                                int left_out;
                                int right_out;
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
                                for (int i = startSection; i < endSection; i++)
                                {
                                    // Same most-significant-first decoding as the bitmap path,
                                    // with each step keeping its remainder in a fresh local.
                                    // Indexes line up because outputXref[i] is decoded from
                                    // longList[i].
                                    loopLong = longList[i];
                                    left_idx = (int)((long)loopLong / radix1P);
                                    long left = loopLong - left_idx * radix1P;
                                    workStructOut.p1 = xref1[left_idx];
                                    right_idx = (int)((long)left / radix2P);
                                    long right = left - right_idx * radix2P;
                                    workStructOut.p2 = xref2[right_idx];
                                    orig_idx = (int)((long)right / radix3P);
                                    long orig = right - orig_idx * radix3P;
                                    workStructOut.p3 = xref3[orig_idx];
                                    left_out = (int)((long)orig / radix4P);
                                    long left_o = orig - left_out * radix4P;
                                    workStructOut.p4 = xref4[left_out];
                                    right_out = (int)((long)left_o / radix5P);
                                    long right_o = left_o - right_out * radix5P;
                                    workStructOut.p5 = xref5[right_out];
                                    p6 = (int)((long)right_o / radix6P);
                                    long remain = right_o - p6 * radix6P;
                                    workStructOut.p6 = xref6[p6];
                                    p7 = (int)((long)remain / radix7P);
                                    remain -= p7 * radix7P;
                                    workStructOut.p7 = xref7[p7];
                                    p8 = (int)((long)remain / radix8P);
                                    remain -= p8 * radix8P;
                                    workStructOut.p8 = xref8[p8];
                                    p9 = (int)((long)remain / radix9P);
                                    remain -= p9 * radix9P;
                                    workStructOut.p9 = xref9[p9];
                                    p10 = (int)((long)remain / radix10P);
                                    remain -= p10 * radix10P;
                                    workStructOut.p10 = xref10[p10];
                                    p11 = (int)((long)remain / radix11P);
                                    remain -= p11 * radix11P;
                                    workStructOut.p11 = xref11[p11];
                                    p12 = (int)((long)remain / radix12P);
                                    remain -= p12 * radix12P;
                                    workStructOut.p12 = xref12[p12];
                                    p13 = (int)((long)remain / radix13P);
                                    remain -= p13 * radix13P;
                                    workStructOut.p13 = xref13[p13];
                                    p14 = (int)((long)remain / radix14P);
                                    remain -= p14 * radix14P;
                                    workStructOut.p14 = xref14[p14];
                                    p15 = (int)((long)remain / radix15P);
                                    remain -= p15 * radix15P;
                                    workStructOut.p15 = xref15[p15];
                                    p16 = (int)((long)remain / radix16P);
                                    remain -= p16 * radix16P;
                                    workStructOut.p16 = xref16[p16];
                                    p17 = (int)((long)remain / radix17P);
                                    remain -= p17 * radix17P;
                                    workStructOut.p17 = xref17[p17];
                                    p18 = (int)((long)remain / radix18P);
                                    remain -= p18 * radix18P;
                                    workStructOut.p18 = xref18[p18];
                                    // The remainder left after all higher digits is column 19's
                                    // code, since its place value is 1.
                                    p19 = (int)((long)remain);
                                    workStructOut.p19 = xref19[p19];
                                    outputXref[i] = workStructOut;
                                }
                            });
                        },
                        () =>
                        {  // Populate the dictionary while the xref is being worked out.
                            // Adds keys one at a time in longList order. The lookup phase uses the
                            // dictionary's value for a key as its xref index, so insertion order
                            // has to match outputXref's order.
                            for (int k = 0; k < uniqueValues; k++)
                            {
                                bool unknown;
                                lookupDict.GetOrAddValueRef(longList[k], out unknown);
                            }
                        }
                        );

                    ta2.stop();
                    ta2.displayTimings();
                }
                // Consistency check shared by both strategies. A dictionary holding a different
                // number of keys than was counted would misalign indexes and xref slots, so the
                // build stops with an exception.
                if (lookupDict.Count != uniqueValues)
                {
                    throw new Exception("Combined Column, uniqueness miscount exception");
                }
                Timer t3 = new Timer("Lookup");
                t3.start();
                // One index per row, plus a trailing entry that is set after the loop.
                int[] outputInt = new int[rowCount + 1];
                // Phase three: every row recomputes its packed key exactly as before and stores
                // the dictionary index for that key, which is also the key's position in
                // outputXref.
                System.Threading.Tasks.Parallel.For(0, parallel_chunks, ParallelHelper.getParallelOptions(), (k) =>
                {
                    int startSection = (int)((long)rowCount * k / parallel_chunks);
                    int endSection = (int)((long)rowCount * (k + 1) / parallel_chunks);
                    if (k == parallel_chunks)
                    {
                        endSection = rowCount;
                    }
                    int col1InLocal = 0;
                    int col2InLocal = 0;
                    int col3InLocal = 0;
                    int col4InLocal = 0;
                    int col5InLocal = 0;
                    int col6InLocal = 0;
                    int col7InLocal = 0;
                    int col8InLocal = 0;
                    int col9InLocal = 0;
                    int col10InLocal = 0;
                    int col11InLocal = 0;
                    int col12InLocal = 0;
                    int col13InLocal = 0;
                    int col14InLocal = 0;
                    int col15InLocal = 0;
                    int col16InLocal = 0;
                    int col17InLocal = 0;
                    int col18InLocal = 0;
                    int col19InLocal = 0;
                    long workLong = 0;
                    for (int j = startSection; j < endSection; j++)
                    {
                        // Code reads use the same per-column width and packing choice as the
                        // earlier phases.
                        if (valCount1 < 255)
                        {
                            col1InLocal = isBitPacked1 ? compiledBytesN1[j] : compiledBytes1[j];
                        }
                        else if (valCount1 < 65535)
                        {
                            col1InLocal = isBitPacked1 ? compiledShortN1[j] : compiledShort1[j];
                        }
                        else
                        {
                            col1InLocal = isBitPacked1 ? compiledIntN1[j] : compiledInt1[j];
                        }
                        if (valCount2 < 255)
                        {
                            col2InLocal = isBitPacked2 ? compiledBytesN2[j] : compiledBytes2[j];
                        }
                        else if (valCount2 < 65535)
                        {
                            col2InLocal = isBitPacked2 ? compiledShortN2[j] : compiledShort2[j];
                        }
                        else
                        {
                            col2InLocal = isBitPacked2 ? compiledIntN2[j] : compiledInt2[j];
                        }
                        if (valCount3 < 255)
                        {
                            col3InLocal = isBitPacked3 ? compiledBytesN3[j] : compiledBytes3[j];
                        }
                        else if (valCount3 < 65535)
                        {
                            col3InLocal = isBitPacked3 ? compiledShortN3[j] : compiledShort3[j];
                        }
                        else
                        {
                            col3InLocal = isBitPacked3 ? compiledIntN3[j] : compiledInt3[j];
                        }
                        if (valCount4 < 255)
                        {
                            col4InLocal = isBitPacked4 ? compiledBytesN4[j] : compiledBytes4[j];
                        }
                        else if (valCount4 < 65535)
                        {
                            col4InLocal = isBitPacked4 ? compiledShortN4[j] : compiledShort4[j];
                        }
                        else
                        {
                            col4InLocal = isBitPacked4 ? compiledIntN4[j] : compiledInt4[j];
                        }
                        if (valCount5 < 255)
                        {
                            col5InLocal = isBitPacked5 ? compiledBytesN5[j] : compiledBytes5[j];
                        }
                        else if (valCount5 < 65535)
                        {
                            col5InLocal = isBitPacked5 ? compiledShortN5[j] : compiledShort5[j];
                        }
                        else
                        {
                            col5InLocal = isBitPacked5 ? compiledIntN5[j] : compiledInt5[j];
                        }
                        if (valCount6 < 255)
                        {
                            col6InLocal = isBitPacked6 ? compiledBytesN6[j] : compiledBytes6[j];
                        }
                        else if (valCount6 < 65535)
                        {
                            col6InLocal = isBitPacked6 ? compiledShortN6[j] : compiledShort6[j];
                        }
                        else
                        {
                            col6InLocal = isBitPacked6 ? compiledIntN6[j] : compiledInt6[j];
                        }
                        if (valCount7 < 255)
                        {
                            col7InLocal = isBitPacked7 ? compiledBytesN7[j] : compiledBytes7[j];
                        }
                        else if (valCount7 < 65535)
                        {
                            col7InLocal = isBitPacked7 ? compiledShortN7[j] : compiledShort7[j];
                        }
                        else
                        {
                            col7InLocal = isBitPacked7 ? compiledIntN7[j] : compiledInt7[j];
                        }
                        if (valCount8 < 255)
                        {
                            col8InLocal = isBitPacked8 ? compiledBytesN8[j] : compiledBytes8[j];
                        }
                        else if (valCount8 < 65535)
                        {
                            col8InLocal = isBitPacked8 ? compiledShortN8[j] : compiledShort8[j];
                        }
                        else
                        {
                            col8InLocal = isBitPacked8 ? compiledIntN8[j] : compiledInt8[j];
                        }
                        if (valCount9 < 255)
                        {
                            col9InLocal = isBitPacked9 ? compiledBytesN9[j] : compiledBytes9[j];
                        }
                        else if (valCount9 < 65535)
                        {
                            col9InLocal = isBitPacked9 ? compiledShortN9[j] : compiledShort9[j];
                        }
                        else
                        {
                            col9InLocal = isBitPacked9 ? compiledIntN9[j] : compiledInt9[j];
                        }
                        if (valCount10 < 255)
                        {
                            col10InLocal = isBitPacked10 ? compiledBytesN10[j] : compiledBytes10[j];
                        }
                        else if (valCount10 < 65535)
                        {
                            col10InLocal = isBitPacked10 ? compiledShortN10[j] : compiledShort10[j];
                        }
                        else
                        {
                            col10InLocal = isBitPacked10 ? compiledIntN10[j] : compiledInt10[j];
                        }
                        if (valCount11 < 255)
                        {
                            col11InLocal = isBitPacked11 ? compiledBytesN11[j] : compiledBytes11[j];
                        }
                        else if (valCount11 < 65535)
                        {
                            col11InLocal = isBitPacked11 ? compiledShortN11[j] : compiledShort11[j];
                        }
                        else
                        {
                            col11InLocal = isBitPacked11 ? compiledIntN11[j] : compiledInt11[j];
                        }
                        if (valCount12 < 255)
                        {
                            col12InLocal = isBitPacked12 ? compiledBytesN12[j] : compiledBytes12[j];
                        }
                        else if (valCount12 < 65535)
                        {
                            col12InLocal = isBitPacked12 ? compiledShortN12[j] : compiledShort12[j];
                        }
                        else
                        {
                            col12InLocal = isBitPacked12 ? compiledIntN12[j] : compiledInt12[j];
                        }
                        if (valCount13 < 255)
                        {
                            col13InLocal = isBitPacked13 ? compiledBytesN13[j] : compiledBytes13[j];
                        }
                        else if (valCount13 < 65535)
                        {
                            col13InLocal = isBitPacked13 ? compiledShortN13[j] : compiledShort13[j];
                        }
                        else
                        {
                            col13InLocal = isBitPacked13 ? compiledIntN13[j] : compiledInt13[j];
                        }
                        if (valCount14 < 255)
                        {
                            col14InLocal = isBitPacked14 ? compiledBytesN14[j] : compiledBytes14[j];
                        }
                        else if (valCount14 < 65535)
                        {
                            col14InLocal = isBitPacked14 ? compiledShortN14[j] : compiledShort14[j];
                        }
                        else
                        {
                            col14InLocal = isBitPacked14 ? compiledIntN14[j] : compiledInt14[j];
                        }
                        if (valCount15 < 255)
                        {
                            col15InLocal = isBitPacked15 ? compiledBytesN15[j] : compiledBytes15[j];
                        }
                        else if (valCount15 < 65535)
                        {
                            col15InLocal = isBitPacked15 ? compiledShortN15[j] : compiledShort15[j];
                        }
                        else
                        {
                            col15InLocal = isBitPacked15 ? compiledIntN15[j] : compiledInt15[j];
                        }
                        if (valCount16 < 255)
                        {
                            col16InLocal = isBitPacked16 ? compiledBytesN16[j] : compiledBytes16[j];
                        }
                        else if (valCount16 < 65535)
                        {
                            col16InLocal = isBitPacked16 ? compiledShortN16[j] : compiledShort16[j];
                        }
                        else
                        {
                            col16InLocal = isBitPacked16 ? compiledIntN16[j] : compiledInt16[j];
                        }
                        if (valCount17 < 255)
                        {
                            col17InLocal = isBitPacked17 ? compiledBytesN17[j] : compiledBytes17[j];
                        }
                        else if (valCount17 < 65535)
                        {
                            col17InLocal = isBitPacked17 ? compiledShortN17[j] : compiledShort17[j];
                        }
                        else
                        {
                            col17InLocal = isBitPacked17 ? compiledIntN17[j] : compiledInt17[j];
                        }
                        if (valCount18 < 255)
                        {
                            col18InLocal = isBitPacked18 ? compiledBytesN18[j] : compiledBytes18[j];
                        }
                        else if (valCount18 < 65535)
                        {
                            col18InLocal = isBitPacked18 ? compiledShortN18[j] : compiledShort18[j];
                        }
                        else
                        {
                            col18InLocal = isBitPacked18 ? compiledIntN18[j] : compiledInt18[j];
                        }
                        if (valCount19 < 255)
                        {
                            col19InLocal = isBitPacked19 ? compiledBytesN19[j] : compiledBytes19[j];
                        }
                        else if (valCount19 < 65535)
                        {
                            col19InLocal = isBitPacked19 ? compiledShortN19[j] : compiledShort19[j];
                        }
                        else
                        {
                            col19InLocal = isBitPacked19 ? compiledIntN19[j] : compiledInt19[j];
                        }

                        // Rows with a marker code in any column point to index uniqueValues, the
                        // default slot at the end of outputXref.
                        if (col1InLocal == valCount1 || col2InLocal == valCount2 || col3InLocal == valCount3 || col4InLocal == valCount4 || col5InLocal == valCount5 || col6InLocal == valCount6
                                || col7InLocal == valCount7 || col8InLocal == valCount8 || col9InLocal == valCount9 || col10InLocal == valCount10 || col11InLocal == valCount11
                                || col12InLocal == valCount12 || col13InLocal == valCount13 || col14InLocal == valCount14 || col15InLocal == valCount15 || col16InLocal == valCount16
                                || col17InLocal == valCount17 || col18InLocal == valCount18 || col19InLocal == valCount19
                               )
                        {
                            outputInt[j] = uniqueValues;
                        }
                        else
                        {
                            workLong =  radix1P * col1InLocal + radix2P * col2InLocal + radix3P * col3InLocal + radix4P * col4InLocal + radix5P * col5InLocal
                                     + radix6P * col6InLocal + radix7P * col7InLocal + radix8P * col8InLocal + radix9P * col9InLocal + radix10P * col10InLocal
                                     + radix11P * col11InLocal + radix12P * col12InLocal + radix13P * col13InLocal + radix14P * col14InLocal + radix15P * col15InLocal + radix16P * col16InLocal
                                     + radix17P * col17InLocal + radix18P * col18InLocal + col19InLocal;
                            // Every key reaching this line was recorded by the bitmap or the sort
                            // phase, because those phases scanned the same rows with the same
                            // filter.
                            outputInt[j] = lookupDict[workLong];

                        }
                    }
                });
                // The entry one past the last row also holds uniqueValues.
                outputInt[rowCount] = uniqueValues;
                // Hands the result to the column: the xref of distinct structs, the row and value
                // counts, and the per-row index array. The column is then marked compiled and
                // sorted, since the xref is in ascending packed-key order.
                ret.setXref(outputXref);
                ret.setRowCount(rowCount);
                ret.setValueCount(uniqueValues);
                ret.setCompiledValues(outputInt);
                ret.setCompiled();
                ret.setSorted();
                ret.postCompile();
                t3.stop();
                t3.displayTimings();
            }
            else
            {
                // The key space is too large for a long, but the input is big and fast
                // construction is enabled. Delegates to the generated-code constructor with the
                // columns in P1..P19 order and returns its result directly, so the naming steps
                // below are skipped on this path.
                if (!(groupCardinalityTest < 9e18) && rowCount > 500000
                    && !CombinedColumnConstructor.disableFastConstruction
                    )
                {
                    List<InMemoryColumnBase> cols = new List<InMemoryColumnBase> { col1, col2, col3, col4, col5, col6, col7, col8, col9, col10, col11, col12, col13, col14, col15, col16, col17, col18, col19 };
                    return (InMemoryColumn<Join_19<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19>>)
                        JoinStructConstructColumnCodeGen.constuctColumnAndExec(cols);
                }
                // Row-by-row fallback for small inputs, for disabled fast construction, and for
                // large key spaces with at most 500000 rows.
                int col1InLocal = 0;
                int col2InLocal = 0;
                int col3InLocal = 0;
                int col4InLocal = 0;
                int col5InLocal = 0;
                int col6InLocal = 0;
                int col7InLocal = 0;
                int col8InLocal = 0;
                int col9InLocal = 0;
                int col10InLocal = 0;
                int col11InLocal = 0;
                int col12InLocal = 0;
                int col13InLocal = 0;
                int col14InLocal = 0;
                int col15InLocal = 0;
                int col16InLocal = 0;
                int col17InLocal = 0;
                int col18InLocal = 0;
                int col19InLocal = 0;
                // Sequential pass over all rows. temp is overwritten field by field and passed to
                // Add, one entry per row.
                for (int i = 0; i < rowCount; i++)
                {
                    if (valCount1 < 255)
                    {
                        col1InLocal = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
                    }
                    else if (valCount1 < 65535)
                    {
                        col1InLocal = isBitPacked1 ? compiledShortN1[i] : compiledShort1[i];
                    }
                    else
                    {
                        col1InLocal = isBitPacked1 ? compiledIntN1[i] : compiledInt1[i];
                    }
                    // Each code is resolved immediately to its xref value. A marker code also
                    // indexes the xref here, so this path relies on each xref having an entry at
                    // index valueCount.
                    temp.p1 = xref1[col1InLocal];
                    if (valCount2 < 255)
                    {
                        col2InLocal = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
                    }
                    else if (valCount2 < 65535)
                    {
                        col2InLocal = isBitPacked2 ? compiledShortN2[i] : compiledShort2[i];
                    }
                    else
                    {
                        col2InLocal = isBitPacked2 ? compiledIntN2[i] : compiledInt2[i];
                    }
                    temp.p2 = xref2[col2InLocal];
                    if (valCount3 < 255)
                    {
                        col3InLocal = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
                    }
                    else if (valCount3 < 65535)
                    {
                        col3InLocal = isBitPacked3 ? compiledShortN3[i] : compiledShort3[i];
                    }
                    else
                    {
                        col3InLocal = isBitPacked3 ? compiledIntN3[i] : compiledInt3[i];
                    }
                    temp.p3 = xref3[col3InLocal];
                    if (valCount4 < 255)
                    {
                        col4InLocal = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i];
                    }
                    else if (valCount4 < 65535)
                    {
                        col4InLocal = isBitPacked4 ? compiledShortN4[i] : compiledShort4[i];
                    }
                    else
                    {
                        col4InLocal = isBitPacked4 ? compiledIntN4[i] : compiledInt4[i];
                    }
                    temp.p4 = xref4[col4InLocal];
                    if (valCount5 < 255)
                    {
                        col5InLocal = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i];
                    }
                    else if (valCount5 < 65535)
                    {
                        col5InLocal = isBitPacked5 ? compiledShortN5[i] : compiledShort5[i];
                    }
                    else
                    {
                        col5InLocal = isBitPacked5 ? compiledIntN5[i] : compiledInt5[i];
                    }
                    temp.p5 = xref5[col5InLocal];
                    if (valCount6 < 255)
                    {
                        col6InLocal = isBitPacked6 ? compiledBytesN6[i] : compiledBytes6[i];
                    }
                    else if (valCount6 < 65535)
                    {
                        col6InLocal = isBitPacked6 ? compiledShortN6[i] : compiledShort6[i];
                    }
                    else
                    {
                        col6InLocal = isBitPacked6 ? compiledIntN6[i] : compiledInt6[i];
                    }
                    temp.p6 = xref6[col6InLocal];
                    if (valCount7 < 255)
                    {
                        col7InLocal = isBitPacked7 ? compiledBytesN7[i] : compiledBytes7[i];
                    }
                    else if (valCount7 < 65535)
                    {
                        col7InLocal = isBitPacked7 ? compiledShortN7[i] : compiledShort7[i];
                    }
                    else
                    {
                        col7InLocal = isBitPacked7 ? compiledIntN7[i] : compiledInt7[i];
                    }
                    temp.p7 = xref7[col7InLocal];
                    if (valCount8 < 255)
                    {
                        col8InLocal = isBitPacked8 ? compiledBytesN8[i] : compiledBytes8[i];
                    }
                    else if (valCount8 < 65535)
                    {
                        col8InLocal = isBitPacked8 ? compiledShortN8[i] : compiledShort8[i];
                    }
                    else
                    {
                        col8InLocal = isBitPacked8 ? compiledIntN8[i] : compiledInt8[i];
                    }
                    temp.p8 = xref8[col8InLocal];
                    if (valCount9 < 255)
                    {
                        col9InLocal = isBitPacked9 ? compiledBytesN9[i] : compiledBytes9[i];
                    }
                    else if (valCount9 < 65535)
                    {
                        col9InLocal = isBitPacked9 ? compiledShortN9[i] : compiledShort9[i];
                    }
                    else
                    {
                        col9InLocal = isBitPacked9 ? compiledIntN9[i] : compiledInt9[i];
                    }
                    temp.p9 = xref9[col9InLocal];
                    if (valCount10 < 255)
                    {
                        col10InLocal = isBitPacked10 ? compiledBytesN10[i] : compiledBytes10[i];
                    }
                    else if (valCount10 < 65535)
                    {
                        col10InLocal = isBitPacked10 ? compiledShortN10[i] : compiledShort10[i];
                    }
                    else
                    {
                        col10InLocal = isBitPacked10 ? compiledIntN10[i] : compiledInt10[i];
                    }
                    temp.p10 = xref10[col10InLocal];
                    if (valCount11 < 255)
                    {
                        col11InLocal = isBitPacked11 ? compiledBytesN11[i] : compiledBytes11[i];
                    }
                    else if (valCount11 < 65535)
                    {
                        col11InLocal = isBitPacked11 ? compiledShortN11[i] : compiledShort11[i];
                    }
                    else
                    {
                        col11InLocal = isBitPacked11 ? compiledIntN11[i] : compiledInt11[i];
                    }
                    temp.p11 = xref11[col11InLocal];
                    if (valCount12 < 255)
                    {
                        col12InLocal = isBitPacked12 ? compiledBytesN12[i] : compiledBytes12[i];
                    }
                    else if (valCount12 < 65535)
                    {
                        col12InLocal = isBitPacked12 ? compiledShortN12[i] : compiledShort12[i];
                    }
                    else
                    {
                        col12InLocal = isBitPacked12 ? compiledIntN12[i] : compiledInt12[i];
                    }
                    temp.p12 = xref12[col12InLocal];
                    if (valCount13 < 255)
                    {
                        col13InLocal = isBitPacked13 ? compiledBytesN13[i] : compiledBytes13[i];
                    }
                    else if (valCount13 < 65535)
                    {
                        col13InLocal = isBitPacked13 ? compiledShortN13[i] : compiledShort13[i];
                    }
                    else
                    {
                        col13InLocal = isBitPacked13 ? compiledIntN13[i] : compiledInt13[i];
                    }
                    temp.p13 = xref13[col13InLocal];
                    if (valCount14 < 255)
                    {
                        col14InLocal = isBitPacked14 ? compiledBytesN14[i] : compiledBytes14[i];
                    }
                    else if (valCount14 < 65535)
                    {
                        col14InLocal = isBitPacked14 ? compiledShortN14[i] : compiledShort14[i];
                    }
                    else
                    {
                        col14InLocal = isBitPacked14 ? compiledIntN14[i] : compiledInt14[i];
                    }
                    temp.p14 = xref14[col14InLocal];
                    if (valCount15 < 255)
                    {
                        col15InLocal = isBitPacked15 ? compiledBytesN15[i] : compiledBytes15[i];
                    }
                    else if (valCount15 < 65535)
                    {
                        col15InLocal = isBitPacked15 ? compiledShortN15[i] : compiledShort15[i];
                    }
                    else
                    {
                        col15InLocal = isBitPacked15 ? compiledIntN15[i] : compiledInt15[i];
                    }
                    temp.p15 = xref15[col15InLocal];
                    if (valCount16 < 255)
                    {
                        col16InLocal = isBitPacked16 ? compiledBytesN16[i] : compiledBytes16[i];
                    }
                    else if (valCount16 < 65535)
                    {
                        col16InLocal = isBitPacked16 ? compiledShortN16[i] : compiledShort16[i];
                    }
                    else
                    {
                        col16InLocal = isBitPacked16 ? compiledIntN16[i] : compiledInt16[i];
                    }
                    temp.p16 = xref16[col16InLocal];
                    if (valCount17 < 255)
                    {
                        col17InLocal = isBitPacked17 ? compiledBytesN17[i] : compiledBytes17[i];
                    }
                    else if (valCount17 < 65535)
                    {
                        col17InLocal = isBitPacked17 ? compiledShortN17[i] : compiledShort17[i];
                    }
                    else
                    {
                        col17InLocal = isBitPacked17 ? compiledIntN17[i] : compiledInt17[i];
                    }
                    temp.p17 = xref17[col17InLocal];
                    if (valCount18 < 255)
                    {
                        col18InLocal = isBitPacked18 ? compiledBytesN18[i] : compiledBytes18[i];
                    }
                    else if (valCount18 < 65535)
                    {
                        col18InLocal = isBitPacked18 ? compiledShortN18[i] : compiledShort18[i];
                    }
                    else
                    {
                        col18InLocal = isBitPacked18 ? compiledIntN18[i] : compiledInt18[i];
                    }
                    temp.p18 = xref18[col18InLocal];
                    if (valCount19 < 255)
                    {
                        col19InLocal = isBitPacked19 ? compiledBytesN19[i] : compiledBytes19[i];
                    }
                    else if (valCount19 < 65535)
                    {
                        col19InLocal = isBitPacked19 ? compiledShortN19[i] : compiledShort19[i];
                    }
                    else
                    {
                        col19InLocal = isBitPacked19 ? compiledIntN19[i] : compiledInt19[i];
                    }
                    temp.p19 = xref19[col19InLocal];
                    // The second argument is true when any column holds its marker code. The
                    // non-short-circuit | evaluates all 19 comparisons, none of which has side
                    // effects.
                    ret.Add(temp, col1InLocal == valCount1 | col2InLocal == valCount2 | col3InLocal == valCount3 | col4InLocal == valCount4 | col5InLocal == valCount5 | col6InLocal == valCount6
                            | col7InLocal == valCount7 | col8InLocal == valCount8 | col9InLocal == valCount9 | col10InLocal == valCount10 | col11InLocal == valCount11
                            | col12InLocal == valCount12 | col13InLocal == valCount13 | col14InLocal == valCount14 | col15InLocal == valCount15 | col16InLocal == valCount16
                            | col17InLocal == valCount17 | col18InLocal == valCount18 | col19InLocal == valCount19
                            );
                }
                // Compiled once, after every row has been added.
                ret.compileParallel();
            }

            // Every path that reaches this point names the column: the 19 source column names
            // joined with "||", under col1's table name. Example: columns a, b, ... s give
            // "a||b||...||s".
            StringBuilder temporary = new StringBuilder();
            temporary.Append(col1.getColumnName());
            temporary.Append("||");
            temporary.Append(col2.getColumnName());
            temporary.Append("||");
            temporary.Append(col3.getColumnName());
            temporary.Append("||");
            temporary.Append(col4.getColumnName());
            temporary.Append("||");
            temporary.Append(col5.getColumnName());
            temporary.Append("||");
            temporary.Append(col6.getColumnName());
            temporary.Append("||");
            temporary.Append(col7.getColumnName());
            temporary.Append("||");
            temporary.Append(col8.getColumnName());
            temporary.Append("||");
            temporary.Append(col9.getColumnName());
            temporary.Append("||");
            temporary.Append(col10.getColumnName());
            temporary.Append("||");
            temporary.Append(col11.getColumnName());
            temporary.Append("||");
            temporary.Append(col12.getColumnName());
            temporary.Append("||");
            temporary.Append(col13.getColumnName());
            temporary.Append("||");
            temporary.Append(col14.getColumnName());
            temporary.Append("||");
            temporary.Append(col15.getColumnName());
            temporary.Append("||");
            temporary.Append(col16.getColumnName());
            temporary.Append("||");
            temporary.Append(col17.getColumnName());
            temporary.Append("||");
            temporary.Append(col18.getColumnName());
            temporary.Append("||");
            temporary.Append(col19.getColumnName());
            ret.setName(col1.getTableName(), temporary.ToString());
            // Marked hidden and flagged as a combined column before it is returned.
            ret.setHidden(true);
            ret.combinedColumn = true;
            return ret;
        }

        /// <summary>
        /// Builds a C#-style type name such as Join_19&lt;System.Int32,System.String,...&gt; from
        /// each type argument's Type.ToString(), in P1..P19 order and separated by commas with no
        /// spaces.
        /// </summary>
        public static string getDataTypeCS()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("Join_19<");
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
            builder.Append(",");
            builder.Append(typeof(P18).ToString());
            builder.Append(",");
            builder.Append(typeof(P19).ToString());
            builder.Append(">");
            return builder.ToString();
        }

        /// <summary>
        /// Sum of Util.getStringLength over all 19 field values.
        /// </summary>
        public int getStringLength()
        {
            return Util.getStringLength(p1)+ Util.getStringLength(p2)+ Util.getStringLength(p3)+ Util.getStringLength(p4)+ Util.getStringLength(p5)+ Util.getStringLength(p6)+ Util.getStringLength(p7)+ Util.getStringLength(p8)+ Util.getStringLength(p9)+ Util.getStringLength(p10)+ Util.getStringLength(p11)+ Util.getStringLength(p12)+ Util.getStringLength(p13)+ Util.getStringLength(p14)+ Util.getStringLength(p15)+ Util.getStringLength(p16)+ Util.getStringLength(p17)+ Util.getStringLength(p18)+ Util.getStringLength(p19);
        }
        /// <summary>
        /// Sum of Util.getSize over the 19 type arguments. It depends only on the types and never
        /// on the field values.
        /// </summary>
        public int getStructSize()
        {
            return Util.getSize<P1>()+Util.getSize<P2>()+Util.getSize<P3>()+Util.getSize<P4>()+Util.getSize<P5>()+Util.getSize<P6>()+Util.getSize<P7>()+Util.getSize<P8>()+Util.getSize<P9>()+Util.getSize<P10>()+Util.getSize<P11>()+Util.getSize<P12>()+Util.getSize<P13>()+Util.getSize<P14>()+Util.getSize<P15>()+Util.getSize<P16>()+Util.getSize<P17>()+Util.getSize<P18>()+Util.getSize<P19>();
        }

        /// <summary>
        /// True when any type argument is reported as a string; || stops at the first one found.
        /// </summary>
        public bool containsStrings()
        {
            return Util.isString<P1>()|| Util.isString<P2>()|| Util.isString<P3>()|| Util.isString<P4>()|| Util.isString<P5>()|| Util.isString<P6>()|| Util.isString<P7>()|| Util.isString<P8>()|| Util.isString<P9>()|| Util.isString<P10>()|| Util.isString<P11>()|| Util.isString<P12>()|| Util.isString<P13>()|| Util.isString<P14>()|| Util.isString<P15>()|| Util.isString<P16>()|| Util.isString<P17>()|| Util.isString<P18>()|| Util.isString<P19>();
        }
    }
}
