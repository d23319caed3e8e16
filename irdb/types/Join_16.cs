/*
 * Builds a sixteen-field composite value that compares, orders and hashes field by field, and
 * turns sixteen equally long dictionary-coded columns into one combined column of such values.
 * constructColumn reads each source column's per-row value codes, packs a row's sixteen codes into
 * one mixed-radix long key, and collects the distinct keys either in a shared bit set or by
 * sorting a per-row key array. It then decodes each distinct key back into a Join_16 through the
 * source xref arrays and maps every row to the index of its key. Inputs of 500000 rows or fewer,
 * or with fast construction disabled, are built row by row through Add and compileParallel
 * instead. Large inputs whose key space reaches 9e18 are handed to a generated constructor. The
 * static comparers are shared by Equals, GetHashCode and CompareTo, so all three agree on what
 * equal fields are.
 */
using System;

namespace irdb;

/// <summary>
/// A value type holding one value from each of sixteen source columns. Every type parameter must be
/// comparable and equatable with itself, which lets the struct order and compare field by field
/// without boxing through object.
/// </summary>
public struct Join_16<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16>: IComparable<Join_16<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16>> , IEquatable<Join_16<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16>> , JSMeasurer where P1 : IComparable<P1>,IEquatable<P1> where P2 : IComparable<P2>,IEquatable<P2> where P3 : IComparable<P3>,IEquatable<P3> where P4 : IComparable<P4>,IEquatable<P4> where P5 : IComparable<P5>,IEquatable<P5> where P6 : IComparable<P6>,IEquatable<P6> where P7 : IComparable<P7>,IEquatable<P7> where P8 : IComparable<P8>,IEquatable<P8> where P9 : IComparable<P9>,IEquatable<P9> where P10 : IComparable<P10>,IEquatable<P10> where P11 : IComparable<P11>,IEquatable<P11> where P12 : IComparable<P12>,IEquatable<P12> where P13 : IComparable<P13>,IEquatable<P13> where P14 : IComparable<P14>,IEquatable<P14> where P15 : IComparable<P15>,IEquatable<P15> where P16 : IComparable<P16>,IEquatable<P16> {
    /// <summary>
    /// Fields are public and writable because constructColumn fills a single reused instance one
    /// field at a time and then copies it into the output. Since this is a struct, each copy into
    /// an array or column is independent of later writes to the reused instance.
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
    /// Struct members default to private, so only code inside the struct can call this constructor;
    /// constructColumn builds values through default construction and field assignment instead.
    /// </summary>
    Join_16(P1 p1, P2 p2, P3 p3, P4 p4, P5 p5, P6 p6, P7 p7, P8 p8, P9 p9, P10 p10, P11 p11, P12 p12, P13 p13, P14 p14, P15 p15, P16 p16)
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
    }  

    /// <summary>
    /// Static fields of a generic struct exist once per closed type, so each combination of the
    /// sixteen type arguments gets its own comparers, created the first time that combination is
    /// used. Equals and GetHashCode both use these same comparers, which keeps their results
    /// consistent.
    /// </summary>
    static System.Collections.Generic.IEqualityComparer<P1> p1Equality = Util.getDefaultEqualityComparer<P1>();
    static System.Collections.Generic.IEqualityComparer<P2> p2Equality = Util.getDefaultEqualityComparer<P2>();
    static System.Collections.Generic.IEqualityComparer<P3> p3Equality = Util.getDefaultEqualityComparer<P3>();
    static System.Collections.Generic.IEqualityComparer<P4> p4Equality = Util.getDefaultEqualityComparer<P4>();
    static System.Collections.Generic.IEqualityComparer<P5> p5Equality = Util.getDefaultEqualityComparer<P5>();
    static System.Collections.Generic.IEqualityComparer<P6> p6Equality = Util.getDefaultEqualityComparer<P6>();
    static System.Collections.Generic.IEqualityComparer<P7> p7Equality = Util.getDefaultEqualityComparer<P7>();
    static System.Collections.Generic.IEqualityComparer<P8> p8Equality = Util.getDefaultEqualityComparer<P8>();
    static System.Collections.Generic.IEqualityComparer<P9> p9Equality = Util.getDefaultEqualityComparer<P9>();
    static System.Collections.Generic.IEqualityComparer<P10> p10Equality = Util.getDefaultEqualityComparer<P10>();
    static System.Collections.Generic.IEqualityComparer<P11> p11Equality = Util.getDefaultEqualityComparer<P11>();
    static System.Collections.Generic.IEqualityComparer<P12> p12Equality = Util.getDefaultEqualityComparer<P12>();
    static System.Collections.Generic.IEqualityComparer<P13> p13Equality = Util.getDefaultEqualityComparer<P13>();
    static System.Collections.Generic.IEqualityComparer<P14> p14Equality = Util.getDefaultEqualityComparer<P14>();
    static System.Collections.Generic.IEqualityComparer<P15> p15Equality = Util.getDefaultEqualityComparer<P15>();
    static System.Collections.Generic.IEqualityComparer<P16> p16Equality = Util.getDefaultEqualityComparer<P16>();

    /// <summary>
    /// Compares the fields in order from p1 to p16, and &amp;&amp; stops at the first field that
    /// differs, so two values that differ in p1 never touch the other fifteen comparers.
    /// </summary>
    public bool Equals(Join_16<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16> that) {
        return (((((((((((((((p1Equality.Equals(p1, that.p1) && p2Equality.Equals(p2, that.p2)) && p3Equality.Equals(p3, that.p3)) && p4Equality.Equals(p4, that.p4)) && p5Equality.Equals(p5, that.p5)) && p6Equality.Equals(p6, that.p6)) && p7Equality.Equals(p7, that.p7)) && p8Equality.Equals(p8, that.p8)) && p9Equality.Equals(p9, that.p9)) && p10Equality.Equals(p10, that.p10)) && p11Equality.Equals(p11, that.p11)) && p12Equality.Equals(p12, that.p12)) && p13Equality.Equals(p13, that.p13)) && p14Equality.Equals(p14, that.p14)) && p15Equality.Equals(p15, that.p15)) && p16Equality.Equals(p16, that.p16));
    }
    /// <summary>
    /// Both operators forward to Equals, so == and != use the same per-field comparers and never
    /// compare by reference or by raw bits.
    /// </summary>
    public static bool operator ==(Join_16<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16> lhs, Join_16<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16> rhs) {
        return lhs.Equals(rhs);
    }
    public static bool operator !=(Join_16<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16> lhs, Join_16<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16> rhs) {
        return !(lhs.Equals(rhs));
    }
       
    /// <summary>
    /// Ordering comparers, one per field and one per closed generic type, created once and used by
    /// CompareTo.
    /// </summary>
    static System.Collections.Generic.IComparer<P1> p1Comp = Util.getDefaultComparer<P1>();
    static System.Collections.Generic.IComparer<P2> p2Comp = Util.getDefaultComparer<P2>();
    static System.Collections.Generic.IComparer<P3> p3Comp = Util.getDefaultComparer<P3>();
    static System.Collections.Generic.IComparer<P4> p4Comp = Util.getDefaultComparer<P4>();
    static System.Collections.Generic.IComparer<P5> p5Comp = Util.getDefaultComparer<P5>();
    static System.Collections.Generic.IComparer<P6> p6Comp = Util.getDefaultComparer<P6>();
    static System.Collections.Generic.IComparer<P7> p7Comp = Util.getDefaultComparer<P7>();
    static System.Collections.Generic.IComparer<P8> p8Comp = Util.getDefaultComparer<P8>();
    static System.Collections.Generic.IComparer<P9> p9Comp = Util.getDefaultComparer<P9>();
    static System.Collections.Generic.IComparer<P10> p10Comp = Util.getDefaultComparer<P10>();
    static System.Collections.Generic.IComparer<P11> p11Comp = Util.getDefaultComparer<P11>();
    static System.Collections.Generic.IComparer<P12> p12Comp = Util.getDefaultComparer<P12>();
    static System.Collections.Generic.IComparer<P13> p13Comp = Util.getDefaultComparer<P13>();
    static System.Collections.Generic.IComparer<P14> p14Comp = Util.getDefaultComparer<P14>();
    static System.Collections.Generic.IComparer<P15> p15Comp = Util.getDefaultComparer<P15>();
    static System.Collections.Generic.IComparer<P16> p16Comp = Util.getDefaultComparer<P16>();

    /// <summary>
    /// Lexicographic order with p1 most significant. The first field whose comparer gives a nonzero
    /// result decides the outcome. For example, if p1 is equal on both sides and this.p2 sorts
    /// below other.p2, the result is negative, whatever p3 to p16 hold.
    /// </summary>
    public int CompareTo(Join_16<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16> other) {
            int r =  p1Comp.Compare(p1, other.p1);
            if (r != 0)
                return r;


            r =  p2Comp.Compare(p2, other.p2);
            if (r != 0)
                return r;


            r =  p3Comp.Compare(p3, other.p3);
            if (r != 0)
                return r;


            r =  p4Comp.Compare(p4, other.p4);
            if (r != 0)
                return r;


            r =  p5Comp.Compare(p5, other.p5);
            if (r != 0)
                return r;


            r =  p6Comp.Compare(p6, other.p6);
            if (r != 0)
                return r;


            r =  p7Comp.Compare(p7, other.p7);
            if (r != 0)
                return r;


            r =  p8Comp.Compare(p8, other.p8);
            if (r != 0)
                return r;


            r =  p9Comp.Compare(p9, other.p9);
            if (r != 0)
                return r;


            r =  p10Comp.Compare(p10, other.p10);
            if (r != 0)
                return r;


            r =  p11Comp.Compare(p11, other.p11);
            if (r != 0)
                return r;


            r =  p12Comp.Compare(p12, other.p12);
            if (r != 0)
                return r;


            r =  p13Comp.Compare(p13, other.p13);
            if (r != 0)
                return r;


            r =  p14Comp.Compare(p14, other.p14);
            if (r != 0)
                return r;


            r =  p15Comp.Compare(p15, other.p15);
            if (r != 0)
                return r;


            r =  p16Comp.Compare(p16, other.p16);
            if (r != 0)
                return r;

        // Reaching here means the p16 comparison also returned zero, so r is 0 and the two values
        // order as equal.
        return r; 
    }

    /// <summary>
    /// Each field's hash comes from the same comparer Equals uses and is scaled by its own constant
    /// before summing. Two values that Equals treats as equal therefore always hash alike. With
    /// C#'s default unchecked arithmetic, the products and sum wrap instead of throwing.
    /// </summary>
    public override int GetHashCode() { 
        return (p1Equality.GetHashCode(p1) * 40239131 + p2Equality.GetHashCode(p2) * 74293 + p3Equality.GetHashCode(p3) * 901 + p4Equality.GetHashCode(p4) * 39134129 + p5Equality.GetHashCode(p5) * 213449 + p6Equality.GetHashCode(p6) * 3812379 + p7Equality.GetHashCode(p7) * 1103 + p8Equality.GetHashCode(p8) * 1327 + p9Equality.GetHashCode(p9) * 1597 + p10Equality.GetHashCode(p10) * 1931 + p11Equality.GetHashCode(p11) * 2333 + p12Equality.GetHashCode(p12) * 2801 + p13Equality.GetHashCode(p13) * 3371 + p14Equality.GetHashCode(p14) * 4049 + p15Equality.GetHashCode(p15) * 4861 + p16Equality.GetHashCode(p16) * 5839);
    }   

    /// <summary>
    /// Builds a combined column whose row i holds the sixteen values of row i across the given
    /// columns. Every argument must actually be an InMemoryColumn of the matching Pn. The result is
    /// null when the row counts disagree. A non-null result is named after the source columns,
    /// marked hidden and flagged as combined.
    /// </summary>
    public static InMemoryColumn<Join_16<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16>> constructColumn(InMemoryColumnBase p_col1,InMemoryColumnBase p_col2,InMemoryColumnBase p_col3,InMemoryColumnBase p_col4,InMemoryColumnBase p_col5,InMemoryColumnBase p_col6,InMemoryColumnBase p_col7,InMemoryColumnBase p_col8,InMemoryColumnBase p_col9,InMemoryColumnBase p_col10,InMemoryColumnBase p_col11,InMemoryColumnBase p_col12,InMemoryColumnBase p_col13,InMemoryColumnBase p_col14,InMemoryColumnBase p_col15,InMemoryColumnBase p_col16) {
        // A direct cast, so a column whose element type is not the matching Pn throws
        // InvalidCastException here, before any work starts.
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

        // Each column is checked against col1 only. Any column whose length differs makes the
        // whole call return null, and no output column is built.
        if (col1.getRowCount() != col2.getRowCount())
            return null;
        if (col1.getRowCount() != col3.getRowCount())
            return null;
        if (col1.getRowCount() != col4.getRowCount())
            return null;
        if (col1.getRowCount() != col5.getRowCount())
            return null;
        if (col1.getRowCount() != col6.getRowCount())
            return null;
        if (col1.getRowCount() != col7.getRowCount())
            return null;
        if (col1.getRowCount() != col8.getRowCount())
            return null;
        if (col1.getRowCount() != col9.getRowCount())
            return null;
        if (col1.getRowCount() != col10.getRowCount())
            return null;
        if (col1.getRowCount() != col11.getRowCount())
            return null;
        if (col1.getRowCount() != col12.getRowCount())
            return null;
        if (col1.getRowCount() != col13.getRowCount())
            return null;
        if (col1.getRowCount() != col14.getRowCount())
            return null;
        if (col1.getRowCount() != col15.getRowCount())
            return null;
        if (col1.getRowCount() != col16.getRowCount())
            return null;

        // The output column starts empty. Which of the later branches runs decides whether it is
        // filled through setters or through Add and compileParallel.
        InMemoryColumn<Join_16<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16>> outputColumn = new InMemoryColumn<Join_16<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16>>();

        var tc = new Join_16<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16>();

        // setDataType receives the runtime type name of the closed Join_16 type, including its
        // sixteen type arguments.
        tc = default(Join_16<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16>);
        outputColumn.setDataType(tc.GetType().ToString());

        // Each xref array maps a column's integer value code to its actual value. The decoding
        // steps index these arrays with codes recovered from a combined key.
        P1[] p1XRef = col1.xref;
        P2[] p2XRef = col2.xref;
        P3[] p3XRef = col3.xref;
        P4[] p4XRef = col4.xref;
        P5[] p5XRef = col5.xref;
        P6[] p6XRef = col6.xref;
        P7[] p7XRef = col7.xref;
        P8[] p8XRef = col8.xref;
        P9[] p9XRef = col9.xref;
        P10[] p10XRef = col10.xref;
        P11[] p11XRef = col11.xref;
        P12[] p12XRef = col12.xref;
        P13[] p13XRef = col13.xref;
        P14[] p14XRef = col14.xref;
        P15[] p15XRef = col15.xref;
        P16[] p16XRef = col16.xref;
        // A column's value count is both the radix used for its codes and a marker. Wherever a
        // row's code equals its column's value count, the row is kept out of the distinct keys and
        // handled separately.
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

        // Each column exposes its per-row codes in three widths. Only one width is read for a
        // given column, picked by comparing its value count with 255 and 65535.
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
        
        // Bit-packed forms of the same three widths. These are read instead of the plain arrays
        // when the column reports isBitPacked.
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
        
        // Read once here so the per-row loops test a local bool instead of calling the column for
        // every row.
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

        // All sixteen columns share this length, by the row-count checks above.
        int rowCount = col1.getRowCount();

        // The product of (1 + value count) over all sixteen columns is the size of the combined
        // key space. It is computed both as a double and as a long: the double cannot wrap, so it
        // tells whether the long is still exact. For example, sixteen columns of 15 values each
        // give 16^16, about 1.8e19, which fails the 9e18 test below and leaves the fast path.
        double maxGroups = valCount1 + 1 ;
        long groupCardinality = valCount1 + 1 ;
        maxGroups *= (1 + valCount2) ;
        groupCardinality *= (1 + valCount2) ;
        maxGroups *= (1 + valCount3) ;
        groupCardinality *= (1 + valCount3) ;
        maxGroups *= (1 + valCount4) ;
        groupCardinality *= (1 + valCount4) ;
        maxGroups *= (1 + valCount5) ;
        groupCardinality *= (1 + valCount5) ;
        maxGroups *= (1 + valCount6) ;
        groupCardinality *= (1 + valCount6) ;
        maxGroups *= (1 + valCount7) ;
        groupCardinality *= (1 + valCount7) ;
        maxGroups *= (1 + valCount8) ;
        groupCardinality *= (1 + valCount8) ;
        maxGroups *= (1 + valCount9) ;
        groupCardinality *= (1 + valCount9) ;
        maxGroups *= (1 + valCount10) ;
        groupCardinality *= (1 + valCount10) ;
        maxGroups *= (1 + valCount11) ;
        groupCardinality *= (1 + valCount11) ;
        maxGroups *= (1 + valCount12) ;
        groupCardinality *= (1 + valCount12) ;
        maxGroups *= (1 + valCount13) ;
        groupCardinality *= (1 + valCount13) ;
        maxGroups *= (1 + valCount14) ;
        groupCardinality *= (1 + valCount14) ;
        maxGroups *= (1 + valCount15) ;
        groupCardinality *= (1 + valCount15) ;
        maxGroups *= (1 + valCount16) ;
        groupCardinality *= (1 + valCount16) ;

        // Row ranges, and later the distinct-key ranges, are split into this many pieces for
        // Parallel.For.
        int parallel_chunks = 32;

        // The fast path needs a key space that fits in a long with margin (9e18 is below
        // long.MaxValue, about 9.22e18), more than 500000 rows, and the global switch left
        // enabled.
        if ((maxGroups < 9e+18) && (rowCount > 500000) && (!CombinedColumnConstructor.disableFastConstruction))
        {
            long workLongX0;
            long workLongX;
            long workLong1P;
            long workLong2P;
            long workLong3P;
            long workLong4P;
            long workLong5P;
            long workLong6P;
            long workLong7P;
            long workLong8P;
            long workLong9P;
            long workLong10P;
            long workLong11P;
            long workLong12P;
            long workLong13P;
            long workLong14P;
            long workLong15P;
           
            // Set by whichever of the two sub-branches runs. It then becomes the output value
            // count and also the index given to rows that carry a marker code.
            int uniqueValues = 0;

            // Both are assigned in either sub-branch before the shared lookup phase uses them.
            irdb.DictionarySlim.DictionaryInt<long> lookupDict = null;
            Join_16<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16>[] outputXref = null;

            // Mixed-radix place weights, built from the last column backwards. Column 16 has
            // weight 1, and each earlier column's weight is the product of (1 + value count) of
            // every later column. For example, with valCount16 = 2 and valCount15 = 3: workLong15P
            // = 3 and workLong14P = 12, so codes (…, 1, 1, 2) for columns 14 to 16 add 12 + 3 + 2
            // = 17 to the key.
            workLongX0 = 1;
            workLong15P = workLongX0 * (1 + valCount16);
            workLong14P = workLong15P * (1 + valCount15);
            workLong13P = workLong14P * (1 + valCount14);
            workLong12P = workLong13P * (1 + valCount13);
            workLong11P = workLong12P * (1 + valCount12);
            workLong10P = workLong11P * (1 + valCount11);
            workLong9P = workLong10P * (1 + valCount10);
            workLong8P = workLong9P * (1 + valCount9);
            workLong7P = workLong8P * (1 + valCount8);
            workLong6P = workLong7P * (1 + valCount7);
            workLong5P = workLong6P * (1 + valCount6);
            workLong4P = workLong5P * (1 + valCount5);
            workLong3P = workLong4P * (1 + valCount4);
            workLong2P = workLong3P * (1 + valCount3);
            workLong1P = workLong2P * (1 + valCount2);

            // A bit set over the whole key space is used when the key space is under the database
            // cutoff and smaller than 64 times the row count. For example, 1,000,000 rows and
            // 50,000,000 possible keys give 50,000,000 >> 6 = 781,250, which is below 1,000,000,
            // so the bitmap is chosen. Otherwise every row's key is stored and sorted.
            if ((groupCardinality < InMemoryDatabase.JOIN_BITMAP_CUTOFF) && ((groupCardinality >> 6) < rowCount))
            {
                Timer timer4 = new Timer ( "Bitmap" );
                timer4.start();
                // One bit per possible key, packed 32 to an int. groupCardinality >> 5 words plus
                // two spare words cover every key up to groupCardinality - 1, even when the key
                // space is not a multiple of 32.
                int[] uniqueValueBitmap = new int[2+(groupCardinality>>5)];

                // Each of the 32 tasks handles a contiguous block of rows. All of them set bits in
                // the one shared bitmap, which is why the writes below go through CompareExchange.
                System.Threading.Tasks.Parallel.For(0L, (long)parallel_chunks, ParallelHelper.getParallelOptions(), k => {
                    // k is a long, so rowCount * k is computed in 64 bits and cannot overflow int.
                    // For 1,000,003 rows, chunk 31 runs from 31,000,093 / 32 = 968,752 to
                    // 32,000,096 / 32 = 1,000,003, so the last chunk ends exactly at rowCount.
                    int startK = (int) ((rowCount * k) / parallel_chunks);
                    int endK = (int) (rowCount * (k + 1) / parallel_chunks);
                    if (k == parallel_chunks)
                        endK = rowCount;

                    long tWorkLongX = 0;

                    // Each task has its own SpinWait, so backoff after a failed CompareExchange
                    // does not interact with other tasks.
                    System.Threading.SpinWait spinWait = new System.Threading.SpinWait();

                    // Use these for CompareExchange
                    int tw;
                    // Scratch values for the compare-and-swap retry: compareVal is the word value
                    // that was read, and newValue is that word with the row's bit set.
                    int compareVal;
                    int newValue;

                    // These are declared inside the lambda, so every task has its own copies and
                    // no code variables are shared between threads.
                    int cV1 = 0;
                    int cV2 = 0;
                    int cV3 = 0;
                    int cV4 = 0;
                    int cV5 = 0;
                    int cV6 = 0;
                    int cV7 = 0;
                    int cV8 = 0;
                    int cV9 = 0;
                    int cV10 = 0;
                    int cV11 = 0;
                    int cV12 = 0;
                    int cV13 = 0;
                    int cV14 = 0;
                    int cV15 = 0;
                    int cV16 = 0;

                    for (int i = startK; i < endK; i++) {

                        // Picks the storage width from the value count so that every code from 0
                        // up to the value count, marker included, fits. A count of 200 reads
                        // bytes, 300 reads ushorts, and 70000 reads ints; bit packing only changes
                        // which array of that width is read.
                        if (valCount1 < 255 ) {
                            cV1 = (int) (isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i]);
                        } else if (valCount1 < 65535){
                            cV1 = (int) (isBitPacked1 ? compiledShortN1[i] : compiledShort1[i]);
                        } else {
                            cV1 = (int) (isBitPacked1 ? compiledIntN1[i] : compiledInt1[i]);
                        }

                        if (valCount2 < 255 ) {
                            cV2 = (int) (isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i]);
                        } else if (valCount2 < 65535){
                            cV2 = (int) (isBitPacked2 ? compiledShortN2[i] : compiledShort2[i]);
                        } else {
                            cV2 = (int) (isBitPacked2 ? compiledIntN2[i] : compiledInt2[i]);
                        }

                        if (valCount3 < 255 ) {
                            cV3 = (int) (isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i]);
                        } else if (valCount3 < 65535){
                            cV3 = (int) (isBitPacked3 ? compiledShortN3[i] : compiledShort3[i]);
                        } else {
                            cV3 = (int) (isBitPacked3 ? compiledIntN3[i] : compiledInt3[i]);
                        }

                        if (valCount4 < 255 ) {
                            cV4 = (int) (isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i]);
                        } else if (valCount4 < 65535){
                            cV4 = (int) (isBitPacked4 ? compiledShortN4[i] : compiledShort4[i]);
                        } else {
                            cV4 = (int) (isBitPacked4 ? compiledIntN4[i] : compiledInt4[i]);
                        }

                        if (valCount5 < 255 ) {
                            cV5 = (int) (isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i]);
                        } else if (valCount5 < 65535){
                            cV5 = (int) (isBitPacked5 ? compiledShortN5[i] : compiledShort5[i]);
                        } else {
                            cV5 = (int) (isBitPacked5 ? compiledIntN5[i] : compiledInt5[i]);
                        }

                        if (valCount6 < 255 ) {
                            cV6 = (int) (isBitPacked6 ? compiledBytesN6[i] : compiledBytes6[i]);
                        } else if (valCount6 < 65535){
                            cV6 = (int) (isBitPacked6 ? compiledShortN6[i] : compiledShort6[i]);
                        } else {
                            cV6 = (int) (isBitPacked6 ? compiledIntN6[i] : compiledInt6[i]);
                        }

                        if (valCount7 < 255 ) {
                            cV7 = (int) (isBitPacked7 ? compiledBytesN7[i] : compiledBytes7[i]);
                        } else if (valCount7 < 65535){
                            cV7 = (int) (isBitPacked7 ? compiledShortN7[i] : compiledShort7[i]);
                        } else {
                            cV7 = (int) (isBitPacked7 ? compiledIntN7[i] : compiledInt7[i]);
                        }

                        if (valCount8 < 255 ) {
                            cV8 = (int) (isBitPacked8 ? compiledBytesN8[i] : compiledBytes8[i]);
                        } else if (valCount8 < 65535){
                            cV8 = (int) (isBitPacked8 ? compiledShortN8[i] : compiledShort8[i]);
                        } else {
                            cV8 = (int) (isBitPacked8 ? compiledIntN8[i] : compiledInt8[i]);
                        }

                        if (valCount9 < 255 ) {
                            cV9 = (int) (isBitPacked9 ? compiledBytesN9[i] : compiledBytes9[i]);
                        } else if (valCount9 < 65535){
                            cV9 = (int) (isBitPacked9 ? compiledShortN9[i] : compiledShort9[i]);
                        } else {
                            cV9 = (int) (isBitPacked9 ? compiledIntN9[i] : compiledInt9[i]);
                        }

                        if (valCount10 < 255 ) {
                            cV10 = (int) (isBitPacked10 ? compiledBytesN10[i] : compiledBytes10[i]);
                        } else if (valCount10 < 65535){
                            cV10 = (int) (isBitPacked10 ? compiledShortN10[i] : compiledShort10[i]);
                        } else {
                            cV10 = (int) (isBitPacked10 ? compiledIntN10[i] : compiledInt10[i]);
                        }

                        if (valCount11 < 255 ) {
                            cV11 = (int) (isBitPacked11 ? compiledBytesN11[i] : compiledBytes11[i]);
                        } else if (valCount11 < 65535){
                            cV11 = (int) (isBitPacked11 ? compiledShortN11[i] : compiledShort11[i]);
                        } else {
                            cV11 = (int) (isBitPacked11 ? compiledIntN11[i] : compiledInt11[i]);
                        }

                        if (valCount12 < 255 ) {
                            cV12 = (int) (isBitPacked12 ? compiledBytesN12[i] : compiledBytes12[i]);
                        } else if (valCount12 < 65535){
                            cV12 = (int) (isBitPacked12 ? compiledShortN12[i] : compiledShort12[i]);
                        } else {
                            cV12 = (int) (isBitPacked12 ? compiledIntN12[i] : compiledInt12[i]);
                        }

                        if (valCount13 < 255 ) {
                            cV13 = (int) (isBitPacked13 ? compiledBytesN13[i] : compiledBytes13[i]);
                        } else if (valCount13 < 65535){
                            cV13 = (int) (isBitPacked13 ? compiledShortN13[i] : compiledShort13[i]);
                        } else {
                            cV13 = (int) (isBitPacked13 ? compiledIntN13[i] : compiledInt13[i]);
                        }

                        if (valCount14 < 255 ) {
                            cV14 = (int) (isBitPacked14 ? compiledBytesN14[i] : compiledBytes14[i]);
                        } else if (valCount14 < 65535){
                            cV14 = (int) (isBitPacked14 ? compiledShortN14[i] : compiledShort14[i]);
                        } else {
                            cV14 = (int) (isBitPacked14 ? compiledIntN14[i] : compiledInt14[i]);
                        }

                        if (valCount15 < 255 ) {
                            cV15 = (int) (isBitPacked15 ? compiledBytesN15[i] : compiledBytes15[i]);
                        } else if (valCount15 < 65535){
                            cV15 = (int) (isBitPacked15 ? compiledShortN15[i] : compiledShort15[i]);
                        } else {
                            cV15 = (int) (isBitPacked15 ? compiledIntN15[i] : compiledInt15[i]);
                        }

                        if (valCount16 < 255 ) {
                            cV16 = (int) (isBitPacked16 ? compiledBytesN16[i] : compiledBytes16[i]);
                        } else if (valCount16 < 65535){
                            cV16 = (int) (isBitPacked16 ? compiledShortN16[i] : compiledShort16[i]);
                        } else {
                            cV16 = (int) (isBitPacked16 ? compiledIntN16[i] : compiledInt16[i]);
                        }

                        // Packs the sixteen codes into one key with the place weights, column 16
                        // least significant. Because each code is below its column's radix,
                        // different code tuples always give different keys, and ascending keys
                        // follow the lexicographic order of the codes with column 1 first.
                        tWorkLongX = workLong1P * cV1 + workLong2P * cV2 + workLong3P * cV3 + workLong4P * cV4 + workLong5P * cV5 + workLong6P * cV6 + workLong7P * cV7 + workLong8P * cV8 + workLong9P * cV9 + workLong10P * cV10 + workLong11P * cV11 + workLong12P * cV12 + workLong13P * cV13 + workLong14P * cV14 + workLong15P * cV15 + cV16;

                        // Rows where any column holds its marker code set no bit. They are mapped
                        // later to index uniqueValues, so the bitmap counts only keys in which all
                        // sixteen columns carry real values.
                        if (!((cV1 == valCount1) || (cV2 == valCount2) || (cV3 == valCount3) || (cV4 == valCount4) || (cV5 == valCount5) || (cV6 == valCount6) || (cV7 == valCount7) || (cV8 == valCount8) || (cV9 == valCount9) || (cV10 == valCount10) || (cV11 == valCount11) || (cV12 == valCount12) || (cV13 == valCount13) || (cV14 == valCount14) || (cV15 == valCount15) || (cV16 == valCount16))) {

                            // Word index is key >> 5 and bit is key & 31. For key 70 that is word
                            // 2, bit 6. The first attempt assumes no other task changed the word
                            // between the read and the swap.
                            tw = uniqueValueBitmap[tWorkLongX >> 5];
                            newValue = tw | (1 << ((int) tWorkLongX & 31));
                            // If another task changed the word first, CompareExchange returns a
                            // different value and nothing is written. The loop re-reads the word
                            // and retries until this task's bit is merged in, so concurrent
                            // updates to one word are never lost.
                            if (System.Threading.Interlocked.CompareExchange(ref uniqueValueBitmap[tWorkLongX >> 5], newValue, tw) != tw) {
                                while (true) {
                                    spinWait.SpinOnce();
                                    tw = uniqueValueBitmap[tWorkLongX >> 5];
                                    compareVal = tw;
                                    newValue = tw | (1 << ((int) tWorkLongX & 31));
                                    if (System.Threading.Interlocked.CompareExchange(ref uniqueValueBitmap[tWorkLongX >> 5], newValue, compareVal) == compareVal)
                                        break;
                                }
                            }
                        }


    }

});

// Stops and reports the time of the bitmap-filling phase; the other timers in this method follow
// the same start, stop and display pattern.
timer4.stop();
timer4.displayTimings();

Timer timer5 = new Timer ( "Bit Counter" );
timer5.start();

// Every set bit is one distinct key present in the data, so the number of set bits is the number
// of distinct rows in the output.
uniqueValues = BitCounter.CountBitsParallel(uniqueValueBitmap);

timer5.stop();
timer5.displayTimings();
#pragma warning disable
                // This step runs on one thread, walking the bitmap from its lowest word to its
                // highest.
                Timer timer6 = new Timer ("xref");
                timer6.start();

                // The dictionary maps each distinct key to its output index, and the lookup phase
                // uses it to give every row its index.
                lookupDict = new irdb.DictionarySlim.DictionaryInt<long>(uniqueValues);
                // One slot more than the number of distinct values. The extra slot at index
                // uniqueValues stays default and corresponds to the index given to rows that carry
                // a marker code.
                outputXref = new Join_16<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16>[1 + uniqueValues];

                // Mask table where entry i is 1 << i, used to test each bit of a bitmap word.
                int[] workInt = new int[32];
                for (int i = 0; i < 32; i++)
                    workInt[i] = 1 << i;

                int i2 = 0;
                int tbw = 0;
                int outputCount = 0;

                // One instance is refilled for every distinct key. Storing it into outputXref
                // copies the struct, so later refills do not change entries already stored.
                Join_16<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16> col;
                col = new Join_16<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16>();
                int pos = 0;
                // Words are visited in ascending order and zero words are skipped. Keys therefore
                // come out in ascending order, which is also the lexicographic order of their code
                // tuples.
                for (int j = 0; j < uniqueValueBitmap.Length; j++) {
                    if (uniqueValueBitmap[j] != 0) {
                        tbw = uniqueValueBitmap[j];
                        // Bit 0 of word j stands for key j * 32. workLongX then advances by one
                        // for each bit tested.
                        workLongX = ((long) j) << 5;
                        i2 = 0;
                        while (i2 < 32) {
                            // The decode below consumes workLongX0, so it is reset from the
                            // current key on every bit.
                            workLongX0 = workLongX;

                            if ((tbw & workInt[i2]) != 0 ) {

                                // Dividing by the column's place weight gives that column's code,
                                // and subtracting code times weight leaves the rest for the later
                                // columns. With weights 12, 3 and 1 and a remainder of 17: 17 / 12
                                // = 1 leaves 5, 5 / 3 = 1 leaves 2, and 2 is the last code.
                                pos = (int)(workLongX0 / workLong1P);
                                workLongX0 -= pos * workLong1P;
                                col.p1 = p1XRef[pos];

                                pos = (int)(workLongX0 / workLong2P);
                                workLongX0 -= pos * workLong2P;
                                col.p2 = p2XRef[pos];

                                pos = (int)(workLongX0 / workLong3P);
                                workLongX0 -= pos * workLong3P;
                                col.p3 = p3XRef[pos];

                                pos = (int)(workLongX0 / workLong4P);
                                workLongX0 -= pos * workLong4P;
                                col.p4 = p4XRef[pos];

                                pos = (int)(workLongX0 / workLong5P);
                                workLongX0 -= pos * workLong5P;
                                col.p5 = p5XRef[pos];

                                pos = (int)(workLongX0 / workLong6P);
                                workLongX0 -= pos * workLong6P;
                                col.p6 = p6XRef[pos];

                                pos = (int)(workLongX0 / workLong7P);
                                workLongX0 -= pos * workLong7P;
                                col.p7 = p7XRef[pos];

                                pos = (int)(workLongX0 / workLong8P);
                                workLongX0 -= pos * workLong8P;
                                col.p8 = p8XRef[pos];

                                pos = (int)(workLongX0 / workLong9P);
                                workLongX0 -= pos * workLong9P;
                                col.p9 = p9XRef[pos];

                                pos = (int)(workLongX0 / workLong10P);
                                workLongX0 -= pos * workLong10P;
                                col.p10 = p10XRef[pos];

                                pos = (int)(workLongX0 / workLong11P);
                                workLongX0 -= pos * workLong11P;
                                col.p11 = p11XRef[pos];

                                pos = (int)(workLongX0 / workLong12P);
                                workLongX0 -= pos * workLong12P;
                                col.p12 = p12XRef[pos];

                                pos = (int)(workLongX0 / workLong13P);
                                workLongX0 -= pos * workLong13P;
                                col.p13 = p13XRef[pos];

                                pos = (int)(workLongX0 / workLong14P);
                                workLongX0 -= pos * workLong14P;
                                col.p14 = p14XRef[pos];

                                pos = (int)(workLongX0 / workLong15P);
                                workLongX0 -= pos * workLong15P;
                                col.p15 = p15XRef[pos];

                                // After fifteen divisions, whatever remains is column 16's code,
                                // since its place weight is 1.
                                pos = (int) workLongX0;
                                col.p16 = p16XRef[pos];

                                // Entries are stored in ascending-key order, so index outputCount
                                // is the output code for this key.
                                outputXref[outputCount] = col;

                                bool weJustAddedIt;
                                // The dictionary is expected to hand out indexes in insertion
                                // order. The check requires that the index it returns equals the
                                // position just written in outputXref, and throws if they ever
                                // disagree.
                                int index = lookupDict.GetOrAddValueRef(workLongX, out weJustAddedIt);
                                if (outputCount != index)
                                    throw new Exception("outputCount Different");
                                outputCount++;

                            }

                            // Key and bit position advance together, whether or not the bit was
                            // set.
                            i2++;
                            workLongX++;
                        }

                    }
                }

                timer6.stop();
                timer6.displayTimings();

            } else {

                // The sort path stores one key per row, sorts the keys and keeps one copy of each.
                Timer timer8 = new Timer ( "Array Setup" );
                timer8.start();

                // One long per row, filled in parallel. Each task writes only its own index range,
                // so the writes need no synchronization.
                long[] workLong = new long[rowCount];
                long k2;

                // Same chunking as the bitmap pass. The end bound here also reaches rowCount for
                // the last chunk, because rowCount * 32 / 32 = rowCount.
                System.Threading.Tasks.Parallel.For(0L, (long)parallel_chunks, ParallelHelper.getParallelOptions(), k => {
                    int end = (int) (rowCount * (k + 1) / parallel_chunks);
                    if (k == parallel_chunks)
                        end = rowCount;

                    int cV1 = 0;
                    int cV2 = 0;
                    int cV3 = 0;
                    int cV4 = 0;
                    int cV5 = 0;
                    int cV6 = 0;
                    int cV7 = 0;
                    int cV8 = 0;
                    int cV9 = 0;
                    int cV10 = 0;
                    int cV11 = 0;
                    int cV12 = 0;
                    int cV13 = 0;
                    int cV14 = 0;
                    int cV15 = 0;
                    int cV16 = 0;

                    for (int i = (int) ((rowCount * k) / parallel_chunks); i < end; i++) {

                        if (valCount1 < 255 ) {
                            cV1 = (int) (isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i]);
                        } else if (valCount1 < 65535){
                            cV1 = (int) (isBitPacked1 ? compiledShortN1[i] : compiledShort1[i]);
                        } else {
                            cV1 = (int) (isBitPacked1 ? compiledIntN1[i] : compiledInt1[i]);
                        }

                        if (valCount2 < 255 ) {
                            cV2 = (int) (isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i]);
                        } else if (valCount2 < 65535){
                            cV2 = (int) (isBitPacked2 ? compiledShortN2[i] : compiledShort2[i]);
                        } else {
                            cV2 = (int) (isBitPacked2 ? compiledIntN2[i] : compiledInt2[i]);
                        }

                        if (valCount3 < 255 ) {
                            cV3 = (int) (isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i]);
                        } else if (valCount3 < 65535){
                            cV3 = (int) (isBitPacked3 ? compiledShortN3[i] : compiledShort3[i]);
                        } else {
                            cV3 = (int) (isBitPacked3 ? compiledIntN3[i] : compiledInt3[i]);
                        }

                        if (valCount4 < 255 ) {
                            cV4 = (int) (isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i]);
                        } else if (valCount4 < 65535){
                            cV4 = (int) (isBitPacked4 ? compiledShortN4[i] : compiledShort4[i]);
                        } else {
                            cV4 = (int) (isBitPacked4 ? compiledIntN4[i] : compiledInt4[i]);
                        }

                        if (valCount5 < 255 ) {
                            cV5 = (int) (isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i]);
                        } else if (valCount5 < 65535){
                            cV5 = (int) (isBitPacked5 ? compiledShortN5[i] : compiledShort5[i]);
                        } else {
                            cV5 = (int) (isBitPacked5 ? compiledIntN5[i] : compiledInt5[i]);
                        }

                        if (valCount6 < 255 ) {
                            cV6 = (int) (isBitPacked6 ? compiledBytesN6[i] : compiledBytes6[i]);
                        } else if (valCount6 < 65535){
                            cV6 = (int) (isBitPacked6 ? compiledShortN6[i] : compiledShort6[i]);
                        } else {
                            cV6 = (int) (isBitPacked6 ? compiledIntN6[i] : compiledInt6[i]);
                        }

                        if (valCount7 < 255 ) {
                            cV7 = (int) (isBitPacked7 ? compiledBytesN7[i] : compiledBytes7[i]);
                        } else if (valCount7 < 65535){
                            cV7 = (int) (isBitPacked7 ? compiledShortN7[i] : compiledShort7[i]);
                        } else {
                            cV7 = (int) (isBitPacked7 ? compiledIntN7[i] : compiledInt7[i]);
                        }

                        if (valCount8 < 255 ) {
                            cV8 = (int) (isBitPacked8 ? compiledBytesN8[i] : compiledBytes8[i]);
                        } else if (valCount8 < 65535){
                            cV8 = (int) (isBitPacked8 ? compiledShortN8[i] : compiledShort8[i]);
                        } else {
                            cV8 = (int) (isBitPacked8 ? compiledIntN8[i] : compiledInt8[i]);
                        }

                        if (valCount9 < 255 ) {
                            cV9 = (int) (isBitPacked9 ? compiledBytesN9[i] : compiledBytes9[i]);
                        } else if (valCount9 < 65535){
                            cV9 = (int) (isBitPacked9 ? compiledShortN9[i] : compiledShort9[i]);
                        } else {
                            cV9 = (int) (isBitPacked9 ? compiledIntN9[i] : compiledInt9[i]);
                        }

                        if (valCount10 < 255 ) {
                            cV10 = (int) (isBitPacked10 ? compiledBytesN10[i] : compiledBytes10[i]);
                        } else if (valCount10 < 65535){
                            cV10 = (int) (isBitPacked10 ? compiledShortN10[i] : compiledShort10[i]);
                        } else {
                            cV10 = (int) (isBitPacked10 ? compiledIntN10[i] : compiledInt10[i]);
                        }

                        if (valCount11 < 255 ) {
                            cV11 = (int) (isBitPacked11 ? compiledBytesN11[i] : compiledBytes11[i]);
                        } else if (valCount11 < 65535){
                            cV11 = (int) (isBitPacked11 ? compiledShortN11[i] : compiledShort11[i]);
                        } else {
                            cV11 = (int) (isBitPacked11 ? compiledIntN11[i] : compiledInt11[i]);
                        }

                        if (valCount12 < 255 ) {
                            cV12 = (int) (isBitPacked12 ? compiledBytesN12[i] : compiledBytes12[i]);
                        } else if (valCount12 < 65535){
                            cV12 = (int) (isBitPacked12 ? compiledShortN12[i] : compiledShort12[i]);
                        } else {
                            cV12 = (int) (isBitPacked12 ? compiledIntN12[i] : compiledInt12[i]);
                        }

                        if (valCount13 < 255 ) {
                            cV13 = (int) (isBitPacked13 ? compiledBytesN13[i] : compiledBytes13[i]);
                        } else if (valCount13 < 65535){
                            cV13 = (int) (isBitPacked13 ? compiledShortN13[i] : compiledShort13[i]);
                        } else {
                            cV13 = (int) (isBitPacked13 ? compiledIntN13[i] : compiledInt13[i]);
                        }

                        if (valCount14 < 255 ) {
                            cV14 = (int) (isBitPacked14 ? compiledBytesN14[i] : compiledBytes14[i]);
                        } else if (valCount14 < 65535){
                            cV14 = (int) (isBitPacked14 ? compiledShortN14[i] : compiledShort14[i]);
                        } else {
                            cV14 = (int) (isBitPacked14 ? compiledIntN14[i] : compiledInt14[i]);
                        }

                        if (valCount15 < 255 ) {
                            cV15 = (int) (isBitPacked15 ? compiledBytesN15[i] : compiledBytes15[i]);
                        } else if (valCount15 < 65535){
                            cV15 = (int) (isBitPacked15 ? compiledShortN15[i] : compiledShort15[i]);
                        } else {
                            cV15 = (int) (isBitPacked15 ? compiledIntN15[i] : compiledInt15[i]);
                        }

                        if (valCount16 < 255 ) {
                            cV16 = (int) (isBitPacked16 ? compiledBytesN16[i] : compiledBytes16[i]);
                        } else if (valCount16 < 65535){
                            cV16 = (int) (isBitPacked16 ? compiledShortN16[i] : compiledShort16[i]);
                        } else {
                            cV16 = (int) (isBitPacked16 ? compiledIntN16[i] : compiledInt16[i]);
                        }

                        // Rows with any marker code get groupCardinality. That is one more than
                        // the largest possible key (groupCardinality - 1), so these rows sort
                        // after every real key.
                        if ((cV1 == valCount1) || (cV2 == valCount2) || (cV3 == valCount3) || (cV4 == valCount4) || (cV5 == valCount5) || (cV6 == valCount6) || (cV7 == valCount7) || (cV8 == valCount8) || (cV9 == valCount9) || (cV10 == valCount10) || (cV11 == valCount11) || (cV12 == valCount12) || (cV13 == valCount13) || (cV14 == valCount14) || (cV15 == valCount15) || (cV16 == valCount16))
                            workLong[i] = groupCardinality;
                        else
                            workLong[i] = workLong1P * cV1 + workLong2P * cV2 + workLong3P * cV3 + workLong4P * cV4 + workLong5P * cV5 + workLong6P * cV6 + workLong7P * cV7 + workLong8P * cV8 + workLong9P * cV9 + workLong10P * cV10 + workLong11P * cV11 + workLong12P * cV12 + workLong13P * cV13 + workLong14P * cV14 + workLong15P * cV15 + cV16;
                    }

                });

                timer8.stop();
                timer8.displayTimings();
                Timer timer9 = new Timer ( "Sort" );
                timer9.start();

                // The dedup steps below rely on ascending order, with equal keys adjacent and the
                // marker value groupCardinality last.
                irdb.sort.PQuickSort.QuicksortParallel<long>(workLong);

                timer9.stop();
                timer9.displayTimings();

                // Seeded from the first sorted key; the fast path guarantees more than 500000
                // rows, so index 0 exists.
                long distinctLast = (workLong[0]);
                long distinctCurrent = 0;

                System.Collections.Generic.List<long> longList = new System.Collections.Generic.List<long>();

                // The first key counts as a distinct value only when it is a real key. If it is
                // the marker value, every row carries a marker, because the marker sorts last.
                if (distinctLast != groupCardinality)
                {
                    uniqueValues = 1;
                    longList.Add(distinctLast);
                }

                // Each time the value changes, the new value is appended to longList and counted.
                // This can also append the marker value once, at the very end.
                for (k2 = 1; k2 < (rowCount); k2++)
                {
                    distinctCurrent = (workLong[k2]);
                    if (distinctLast != distinctCurrent)
                    {
                        longList.Add(distinctCurrent);
                        uniqueValues++;
                    }

                    distinctLast = distinctCurrent;
                }

                // If the last sorted value is the marker and it was counted, the count drops by
                // one. The marker then sits in longList just past the uniqueValues entries the
                // next phase reads. For example, sorted keys 4, 4, 9, M, M give longList 4, 9, M,
                // a count of 3 before the decrement and 2 after it.
                if (distinctLast == groupCardinality && uniqueValues > 0)
                {
                    uniqueValues--;
                }

                Timer timer10 = new Timer ("xref");
                timer10.start();

                // Sized and shaped as in the bitmap path: uniqueValues dictionary entries and one
                // extra default output slot.
                lookupDict = new irdb.DictionarySlim.DictionaryInt<long>(uniqueValues);
                outputXref = new Join_16<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16>[1 + uniqueValues];

                // Decoding into outputXref and filling the dictionary run at the same time. Both
                // only read longList, and they write different structures.
                System.Threading.Tasks.Parallel.Invoke(
                    () => {
                        System.Threading.Tasks.Parallel.For(0L, (long)parallel_chunks, ParallelHelper.getParallelOptions(), k => {
                            // Splits the distinct keys into 32 ranges. uniqueValues * k is a long,
                            // since k is a long. The last range ends at uniqueValues because
                            // uniqueValues * 32 / 32 = uniqueValues.
                            int binStart = (int) (uniqueValues * (k) / parallel_chunks);
                            int binEnd = (int) (uniqueValues * (k+1) / parallel_chunks);
                            // Each task reuses one instance for its range; outputXref receives
                            // copies.
                            Join_16<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16> outputValue = new Join_16<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16>();
                            if (k == parallel_chunks)
                                binEnd = uniqueValues;

                            long l16;
                            int t1,t2,t3,t4,t5,t6,t7,t8,t9,t10,t11,t12,t13,t14,t15,t16;
                            for (int j = binStart; j < binEnd; j++)
                            {
                                // Entry j of longList is the j-th smallest distinct key, so
                                // outputXref ends up in ascending key order, as in the bitmap
                                // path.
                                l16 = longList[j];

                                // Same divide-and-subtract decoding as the bitmap path, one column
                                // per step, from the largest place weight down to 1.
                                t1 = (int)(l16 / workLong1P);
                                l16 -= t1 * workLong1P;

                                outputValue.p1 = p1XRef[t1];
                                
                                t2 = (int)(l16 / workLong2P);
                                l16 -= t2 * workLong2P;

                                outputValue.p2 = p2XRef[t2];
                                
                                t3 = (int)(l16 / workLong3P);
                                l16 -= t3 * workLong3P;

                                outputValue.p3 = p3XRef[t3];
                                
                                t4 = (int)(l16 / workLong4P);
                                l16 -= t4 * workLong4P;

                                outputValue.p4 = p4XRef[t4];
                                
                                t5 = (int)(l16 / workLong5P);
                                l16 -= t5 * workLong5P;

                                outputValue.p5 = p5XRef[t5];
                                
                                t6 = (int)(l16 / workLong6P);
                                l16 -= t6 * workLong6P;

                                outputValue.p6 = p6XRef[t6];
                                
                                t7 = (int)(l16 / workLong7P);
                                l16 -= t7 * workLong7P;

                                outputValue.p7 = p7XRef[t7];
                                
                                t8 = (int)(l16 / workLong8P);
                                l16 -= t8 * workLong8P;

                                outputValue.p8 = p8XRef[t8];
                                
                                t9 = (int)(l16 / workLong9P);
                                l16 -= t9 * workLong9P;

                                outputValue.p9 = p9XRef[t9];
                                
                                t10 = (int)(l16 / workLong10P);
                                l16 -= t10 * workLong10P;

                                outputValue.p10 = p10XRef[t10];
                                
                                t11 = (int)(l16 / workLong11P);
                                l16 -= t11 * workLong11P;

                                outputValue.p11 = p11XRef[t11];
                                
                                t12 = (int)(l16 / workLong12P);
                                l16 -= t12 * workLong12P;

                                outputValue.p12 = p12XRef[t12];
                                
                                t13 = (int)(l16 / workLong13P);
                                l16 -= t13 * workLong13P;

                                outputValue.p13 = p13XRef[t13];
                                
                                t14 = (int)(l16 / workLong14P);
                                l16 -= t14 * workLong14P;

                                outputValue.p14 = p14XRef[t14];
                                
                                t15 = (int)(l16 / workLong15P);
                                l16 -= t15 * workLong15P;

                                outputValue.p15 = p15XRef[t15];
                                
                                t16 = (int) l16;
                                outputValue.p16 = p16XRef[t16];
                                

                                // Written at index j, matching the index the dictionary gives the
                                // same key in the concurrent loop below.
                                outputXref[j] = outputValue;


                            }
                        });

                    },
                    () => {
                        // Inserted sequentially in longList order, so key j receives index j,
                        // given the dictionary's insertion-order indexing. That makes the indexes
                        // agree with the positions used in outputXref.
                        for (int j = 0; j < uniqueValues; j++)
                        {
                            bool weJustAddedIt;
                            lookupDict.GetOrAddValueRef(longList[j], out weJustAddedIt);
                        }
                    });
                timer10.stop();
                timer10.displayTimings();

            }
            // Whichever sub-branch ran, the dictionary must hold exactly one entry per distinct
            // value; otherwise the method throws rather than building a column with mismatched
            // codes.
            if (lookupDict.Count != uniqueValues)
                throw new Exception("Combined Column, uniqueness miscount exception");

            Timer timer7 = new Timer ( "Lookup" );
            timer7.start();

            // One code per row plus a final slot at index rowCount, which is set to uniqueValues
            // below.
            int[] outputInt = new int[rowCount + 1];

            // The last pass rebuilds each row's key from its codes and converts it to an output
            // index. It is chunked the same way as the earlier passes and only reads the
            // dictionary.
            System.Threading.Tasks.Parallel.For(0L, (long)parallel_chunks, ParallelHelper.getParallelOptions(), k => {
                int startK = (int) ((rowCount * k) / parallel_chunks);
                int endK = (int) (rowCount * (k + 1) / parallel_chunks);
                if (k == parallel_chunks)
                    endK = rowCount;

                long tWorkLongX = 0;

                int tv1 = 0;
                int tv2 = 0;
                int tv3 = 0;
                int tv4 = 0;
                int tv5 = 0;
                int tv6 = 0;
                int tv7 = 0;
                int tv8 = 0;
                int tv9 = 0;
                int tv10 = 0;
                int tv11 = 0;
                int tv12 = 0;
                int tv13 = 0;
                int tv14 = 0;
                int tv15 = 0;
                int tv16 = 0;

                for (int i = startK; i < endK; i++)
                {

                    if (valCount1 < 255 ) {
                        tv1 = (int) (isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i]);
                    } else if (valCount1 < 65535){
                        tv1 = (int) (isBitPacked1 ? compiledShortN1[i] : compiledShort1[i]);
                    } else {
                        tv1 = (int) (isBitPacked1 ? compiledIntN1[i] : compiledInt1[i]);
                    }

                    if (valCount2 < 255 ) {
                        tv2 = (int) (isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i]);
                    } else if (valCount2 < 65535){
                        tv2 = (int) (isBitPacked2 ? compiledShortN2[i] : compiledShort2[i]);
                    } else {
                        tv2 = (int) (isBitPacked2 ? compiledIntN2[i] : compiledInt2[i]);
                    }

                    if (valCount3 < 255 ) {
                        tv3 = (int) (isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i]);
                    } else if (valCount3 < 65535){
                        tv3 = (int) (isBitPacked3 ? compiledShortN3[i] : compiledShort3[i]);
                    } else {
                        tv3 = (int) (isBitPacked3 ? compiledIntN3[i] : compiledInt3[i]);
                    }

                    if (valCount4 < 255 ) {
                        tv4 = (int) (isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i]);
                    } else if (valCount4 < 65535){
                        tv4 = (int) (isBitPacked4 ? compiledShortN4[i] : compiledShort4[i]);
                    } else {
                        tv4 = (int) (isBitPacked4 ? compiledIntN4[i] : compiledInt4[i]);
                    }

                    if (valCount5 < 255 ) {
                        tv5 = (int) (isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i]);
                    } else if (valCount5 < 65535){
                        tv5 = (int) (isBitPacked5 ? compiledShortN5[i] : compiledShort5[i]);
                    } else {
                        tv5 = (int) (isBitPacked5 ? compiledIntN5[i] : compiledInt5[i]);
                    }

                    if (valCount6 < 255 ) {
                        tv6 = (int) (isBitPacked6 ? compiledBytesN6[i] : compiledBytes6[i]);
                    } else if (valCount6 < 65535){
                        tv6 = (int) (isBitPacked6 ? compiledShortN6[i] : compiledShort6[i]);
                    } else {
                        tv6 = (int) (isBitPacked6 ? compiledIntN6[i] : compiledInt6[i]);
                    }

                    if (valCount7 < 255 ) {
                        tv7 = (int) (isBitPacked7 ? compiledBytesN7[i] : compiledBytes7[i]);
                    } else if (valCount7 < 65535){
                        tv7 = (int) (isBitPacked7 ? compiledShortN7[i] : compiledShort7[i]);
                    } else {
                        tv7 = (int) (isBitPacked7 ? compiledIntN7[i] : compiledInt7[i]);
                    }

                    if (valCount8 < 255 ) {
                        tv8 = (int) (isBitPacked8 ? compiledBytesN8[i] : compiledBytes8[i]);
                    } else if (valCount8 < 65535){
                        tv8 = (int) (isBitPacked8 ? compiledShortN8[i] : compiledShort8[i]);
                    } else {
                        tv8 = (int) (isBitPacked8 ? compiledIntN8[i] : compiledInt8[i]);
                    }

                    if (valCount9 < 255 ) {
                        tv9 = (int) (isBitPacked9 ? compiledBytesN9[i] : compiledBytes9[i]);
                    } else if (valCount9 < 65535){
                        tv9 = (int) (isBitPacked9 ? compiledShortN9[i] : compiledShort9[i]);
                    } else {
                        tv9 = (int) (isBitPacked9 ? compiledIntN9[i] : compiledInt9[i]);
                    }

                    if (valCount10 < 255 ) {
                        tv10 = (int) (isBitPacked10 ? compiledBytesN10[i] : compiledBytes10[i]);
                    } else if (valCount10 < 65535){
                        tv10 = (int) (isBitPacked10 ? compiledShortN10[i] : compiledShort10[i]);
                    } else {
                        tv10 = (int) (isBitPacked10 ? compiledIntN10[i] : compiledInt10[i]);
                    }

                    if (valCount11 < 255 ) {
                        tv11 = (int) (isBitPacked11 ? compiledBytesN11[i] : compiledBytes11[i]);
                    } else if (valCount11 < 65535){
                        tv11 = (int) (isBitPacked11 ? compiledShortN11[i] : compiledShort11[i]);
                    } else {
                        tv11 = (int) (isBitPacked11 ? compiledIntN11[i] : compiledInt11[i]);
                    }

                    if (valCount12 < 255 ) {
                        tv12 = (int) (isBitPacked12 ? compiledBytesN12[i] : compiledBytes12[i]);
                    } else if (valCount12 < 65535){
                        tv12 = (int) (isBitPacked12 ? compiledShortN12[i] : compiledShort12[i]);
                    } else {
                        tv12 = (int) (isBitPacked12 ? compiledIntN12[i] : compiledInt12[i]);
                    }

                    if (valCount13 < 255 ) {
                        tv13 = (int) (isBitPacked13 ? compiledBytesN13[i] : compiledBytes13[i]);
                    } else if (valCount13 < 65535){
                        tv13 = (int) (isBitPacked13 ? compiledShortN13[i] : compiledShort13[i]);
                    } else {
                        tv13 = (int) (isBitPacked13 ? compiledIntN13[i] : compiledInt13[i]);
                    }

                    if (valCount14 < 255 ) {
                        tv14 = (int) (isBitPacked14 ? compiledBytesN14[i] : compiledBytes14[i]);
                    } else if (valCount14 < 65535){
                        tv14 = (int) (isBitPacked14 ? compiledShortN14[i] : compiledShort14[i]);
                    } else {
                        tv14 = (int) (isBitPacked14 ? compiledIntN14[i] : compiledInt14[i]);
                    }

                    if (valCount15 < 255 ) {
                        tv15 = (int) (isBitPacked15 ? compiledBytesN15[i] : compiledBytes15[i]);
                    } else if (valCount15 < 65535){
                        tv15 = (int) (isBitPacked15 ? compiledShortN15[i] : compiledShort15[i]);
                    } else {
                        tv15 = (int) (isBitPacked15 ? compiledIntN15[i] : compiledInt15[i]);
                    }

                    if (valCount16 < 255 ) {
                        tv16 = (int) (isBitPacked16 ? compiledBytesN16[i] : compiledBytes16[i]);
                    } else if (valCount16 < 65535){
                        tv16 = (int) (isBitPacked16 ? compiledShortN16[i] : compiledShort16[i]);
                    } else {
                        tv16 = (int) (isBitPacked16 ? compiledIntN16[i] : compiledInt16[i]);
                    }

                    // Rows with any marker code get index uniqueValues, the extra slot of
                    // outputXref, rather than a dictionary index.
                    if ((tv1 == valCount1) || (tv2 == valCount2) || (tv3 == valCount3) || (tv4 == valCount4) || (tv5 == valCount5) || (tv6 == valCount6) || (tv7 == valCount7) || (tv8 == valCount8) || (tv9 == valCount9) || (tv10 == valCount10) || (tv11 == valCount11) || (tv12 == valCount12) || (tv13 == valCount13) || (tv14 == valCount14) || (tv15 == valCount15) || (tv16 == valCount16))
                        outputInt[i] = uniqueValues;
                    else {
                        // Same key formula as the earlier passes, so every real key found here was
                        // added to the dictionary in one of the two sub-branches.
                        tWorkLongX = workLong1P * tv1 + workLong2P * tv2 + workLong3P * tv3 + workLong4P * tv4 + workLong5P * tv5 + workLong6P * tv6 + workLong7P * tv7 + workLong8P * tv8 + workLong9P * tv9 + workLong10P * tv10 + workLong11P * tv11 + workLong12P * tv12 + workLong13P * tv13 + workLong14P * tv14 + workLong15P * tv15 + tv16;
                        outputInt[i] = lookupDict[tWorkLongX];
                    }

                }
            });

            // The trailing slot past the last row also holds uniqueValues.
            outputInt[rowCount] = uniqueValues;

            // The distinct values, row count, value count and per-row codes are installed before
            // setCompiled, and postCompile runs last. setSorted is applied because outputXref was
            // filled in ascending key order in both sub-branches.
            outputColumn.setXref(outputXref);
            outputColumn.setRowCount(rowCount);
            outputColumn.setValueCount(uniqueValues);
            outputColumn.setCompiledValues(outputInt);
            outputColumn.setCompiled();
            
            outputColumn.setSorted();
            
            outputColumn.postCompile();


            timer7.stop();
            timer7.displayTimings();

        } else {

            // With more than 500000 rows but a key space too large for exact long keys, the whole
            // job is handed to JoinStructConstructColumnCodeGen. Its result is returned directly,
            // so the naming steps at the end of this method are not applied here.
            if ((maxGroups >= 9e+18) && (rowCount > 500000) && (!CombinedColumnConstructor.disableFastConstruction))
            {
                return (InMemoryColumn<Join_16<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16>>)JoinStructConstructColumnCodeGen.constuctColumnAndExec(new System.Collections.Generic.List<InMemoryColumnBase>() { col1, col2, col3, col4, col5, col6, col7, col8, col9, col10, col11, col12, col13, col14, col15, col16 });
            }

            // Reached when the row count is 500000 or less, or fast construction is disabled. Each
            // row's sixteen values are assembled into tc and appended one row at a time.
            int cV1 = 0;
            int cV2 = 0;
            int cV3 = 0;
            int cV4 = 0;
            int cV5 = 0;
            int cV6 = 0;
            int cV7 = 0;
            int cV8 = 0;
            int cV9 = 0;
            int cV10 = 0;
            int cV11 = 0;
            int cV12 = 0;
            int cV13 = 0;
            int cV14 = 0;
            int cV15 = 0;
            int cV16 = 0;

            // Runs on one thread. tc is reused for every row and handed to Add by value.
            for (int i = 0; i < rowCount; i++) {

                if (valCount1 < 255 ) {
                    cV1 = (int) (isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i]);
                } else if (valCount1 < 65535){
                    cV1 = (int) (isBitPacked1 ? compiledShortN1[i] : compiledShort1[i]);
                } else {
                    cV1 = (int) (isBitPacked1 ? compiledIntN1[i] : compiledInt1[i]);
                }
                // The value is read even when the code is the marker, so for such rows this
                // indexes the xref array at position valCount1.
                tc.p1 = p1XRef[cV1];

                if (valCount2 < 255 ) {
                    cV2 = (int) (isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i]);
                } else if (valCount2 < 65535){
                    cV2 = (int) (isBitPacked2 ? compiledShortN2[i] : compiledShort2[i]);
                } else {
                    cV2 = (int) (isBitPacked2 ? compiledIntN2[i] : compiledInt2[i]);
                }
                tc.p2 = p2XRef[cV2];

                if (valCount3 < 255 ) {
                    cV3 = (int) (isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i]);
                } else if (valCount3 < 65535){
                    cV3 = (int) (isBitPacked3 ? compiledShortN3[i] : compiledShort3[i]);
                } else {
                    cV3 = (int) (isBitPacked3 ? compiledIntN3[i] : compiledInt3[i]);
                }
                tc.p3 = p3XRef[cV3];

                if (valCount4 < 255 ) {
                    cV4 = (int) (isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i]);
                } else if (valCount4 < 65535){
                    cV4 = (int) (isBitPacked4 ? compiledShortN4[i] : compiledShort4[i]);
                } else {
                    cV4 = (int) (isBitPacked4 ? compiledIntN4[i] : compiledInt4[i]);
                }
                tc.p4 = p4XRef[cV4];

                if (valCount5 < 255 ) {
                    cV5 = (int) (isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i]);
                } else if (valCount5 < 65535){
                    cV5 = (int) (isBitPacked5 ? compiledShortN5[i] : compiledShort5[i]);
                } else {
                    cV5 = (int) (isBitPacked5 ? compiledIntN5[i] : compiledInt5[i]);
                }
                tc.p5 = p5XRef[cV5];

                if (valCount6 < 255 ) {
                    cV6 = (int) (isBitPacked6 ? compiledBytesN6[i] : compiledBytes6[i]);
                } else if (valCount6 < 65535){
                    cV6 = (int) (isBitPacked6 ? compiledShortN6[i] : compiledShort6[i]);
                } else {
                    cV6 = (int) (isBitPacked6 ? compiledIntN6[i] : compiledInt6[i]);
                }
                tc.p6 = p6XRef[cV6];

                if (valCount7 < 255 ) {
                    cV7 = (int) (isBitPacked7 ? compiledBytesN7[i] : compiledBytes7[i]);
                } else if (valCount7 < 65535){
                    cV7 = (int) (isBitPacked7 ? compiledShortN7[i] : compiledShort7[i]);
                } else {
                    cV7 = (int) (isBitPacked7 ? compiledIntN7[i] : compiledInt7[i]);
                }
                tc.p7 = p7XRef[cV7];

                if (valCount8 < 255 ) {
                    cV8 = (int) (isBitPacked8 ? compiledBytesN8[i] : compiledBytes8[i]);
                } else if (valCount8 < 65535){
                    cV8 = (int) (isBitPacked8 ? compiledShortN8[i] : compiledShort8[i]);
                } else {
                    cV8 = (int) (isBitPacked8 ? compiledIntN8[i] : compiledInt8[i]);
                }
                tc.p8 = p8XRef[cV8];

                if (valCount9 < 255 ) {
                    cV9 = (int) (isBitPacked9 ? compiledBytesN9[i] : compiledBytes9[i]);
                } else if (valCount9 < 65535){
                    cV9 = (int) (isBitPacked9 ? compiledShortN9[i] : compiledShort9[i]);
                } else {
                    cV9 = (int) (isBitPacked9 ? compiledIntN9[i] : compiledInt9[i]);
                }
                tc.p9 = p9XRef[cV9];

                if (valCount10 < 255 ) {
                    cV10 = (int) (isBitPacked10 ? compiledBytesN10[i] : compiledBytes10[i]);
                } else if (valCount10 < 65535){
                    cV10 = (int) (isBitPacked10 ? compiledShortN10[i] : compiledShort10[i]);
                } else {
                    cV10 = (int) (isBitPacked10 ? compiledIntN10[i] : compiledInt10[i]);
                }
                tc.p10 = p10XRef[cV10];

                if (valCount11 < 255 ) {
                    cV11 = (int) (isBitPacked11 ? compiledBytesN11[i] : compiledBytes11[i]);
                } else if (valCount11 < 65535){
                    cV11 = (int) (isBitPacked11 ? compiledShortN11[i] : compiledShort11[i]);
                } else {
                    cV11 = (int) (isBitPacked11 ? compiledIntN11[i] : compiledInt11[i]);
                }
                tc.p11 = p11XRef[cV11];

                if (valCount12 < 255 ) {
                    cV12 = (int) (isBitPacked12 ? compiledBytesN12[i] : compiledBytes12[i]);
                } else if (valCount12 < 65535){
                    cV12 = (int) (isBitPacked12 ? compiledShortN12[i] : compiledShort12[i]);
                } else {
                    cV12 = (int) (isBitPacked12 ? compiledIntN12[i] : compiledInt12[i]);
                }
                tc.p12 = p12XRef[cV12];

                if (valCount13 < 255 ) {
                    cV13 = (int) (isBitPacked13 ? compiledBytesN13[i] : compiledBytes13[i]);
                } else if (valCount13 < 65535){
                    cV13 = (int) (isBitPacked13 ? compiledShortN13[i] : compiledShort13[i]);
                } else {
                    cV13 = (int) (isBitPacked13 ? compiledIntN13[i] : compiledInt13[i]);
                }
                tc.p13 = p13XRef[cV13];

                if (valCount14 < 255 ) {
                    cV14 = (int) (isBitPacked14 ? compiledBytesN14[i] : compiledBytes14[i]);
                } else if (valCount14 < 65535){
                    cV14 = (int) (isBitPacked14 ? compiledShortN14[i] : compiledShort14[i]);
                } else {
                    cV14 = (int) (isBitPacked14 ? compiledIntN14[i] : compiledInt14[i]);
                }
                tc.p14 = p14XRef[cV14];

                if (valCount15 < 255 ) {
                    cV15 = (int) (isBitPacked15 ? compiledBytesN15[i] : compiledBytes15[i]);
                } else if (valCount15 < 65535){
                    cV15 = (int) (isBitPacked15 ? compiledShortN15[i] : compiledShort15[i]);
                } else {
                    cV15 = (int) (isBitPacked15 ? compiledIntN15[i] : compiledInt15[i]);
                }
                tc.p15 = p15XRef[cV15];

                if (valCount16 < 255 ) {
                    cV16 = (int) (isBitPacked16 ? compiledBytesN16[i] : compiledBytes16[i]);
                } else if (valCount16 < 65535){
                    cV16 = (int) (isBitPacked16 ? compiledShortN16[i] : compiledShort16[i]);
                } else {
                    cV16 = (int) (isBitPacked16 ? compiledIntN16[i] : compiledInt16[i]);
                }
                tc.p16 = p16XRef[cV16];

                // The second argument is true when any of the sixteen codes is its column's
                // marker, so the column can tell these rows apart from ones whose values are all
                // real.
                outputColumn.Add(tc, ((cV1 == valCount1) || (cV2 == valCount2) || (cV3 == valCount3) || (cV4 == valCount4) || (cV5 == valCount5) || (cV6 == valCount6) || (cV7 == valCount7) || (cV8 == valCount8) || (cV9 == valCount9) || (cV10 == valCount10) || (cV11 == valCount11) || (cV12 == valCount12) || (cV13 == valCount13) || (cV14 == valCount14) || (cV15 == valCount15) || (cV16 == valCount16)));
            }

            // Done once after all rows are added, so the column builds its own distinct values and
            // codes from the appended rows.
            outputColumn.compileParallel();
        }

        // The combined column's name is the sixteen source column names in argument order, joined
        // with "||".
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append(col1.getColumnName());
        sb.Append("||");
        sb.Append(col2.getColumnName());
        sb.Append("||");
        sb.Append(col3.getColumnName());
        sb.Append("||");
        sb.Append(col4.getColumnName());
        sb.Append("||");
        sb.Append(col5.getColumnName());
        sb.Append("||");
        sb.Append(col6.getColumnName());
        sb.Append("||");
        sb.Append(col7.getColumnName());
        sb.Append("||");
        sb.Append(col8.getColumnName());
        sb.Append("||");
        sb.Append(col9.getColumnName());
        sb.Append("||");
        sb.Append(col10.getColumnName());
        sb.Append("||");
        sb.Append(col11.getColumnName());
        sb.Append("||");
        sb.Append(col12.getColumnName());
        sb.Append("||");
        sb.Append(col13.getColumnName());
        sb.Append("||");
        sb.Append(col14.getColumnName());
        sb.Append("||");
        sb.Append(col15.getColumnName());
        sb.Append("||");
        sb.Append(col16.getColumnName());

        // The table name is taken from col1 alone.
        outputColumn.setName(col1.getTableName(), sb.ToString());
        // Marked hidden and flagged as combined, after whichever branch built the contents.
        outputColumn.setHidden(true);
        outputColumn.combinedColumn = true;

        return outputColumn;

    }
    /// <summary>
    /// Returns a type string such as Join_16&lt;System.Int32,System.String,…&gt; with sixteen
    /// arguments, built from each type argument's Type.ToString() in order and separated by commas
    /// without spaces.
    /// </summary>
    public static string getDataTypeCS() {
        System.Text.StringBuilder returnString = new System.Text.StringBuilder();
        returnString.Append("Join_16<");
        returnString.Append((typeof (P1)).ToString());

        returnString.Append(",");
        returnString.Append((typeof (P2)).ToString());

        returnString.Append(",");
        returnString.Append((typeof (P3)).ToString());

        returnString.Append(",");
        returnString.Append((typeof (P4)).ToString());

        returnString.Append(",");
        returnString.Append((typeof (P5)).ToString());

        returnString.Append(",");
        returnString.Append((typeof (P6)).ToString());

        returnString.Append(",");
        returnString.Append((typeof (P7)).ToString());

        returnString.Append(",");
        returnString.Append((typeof (P8)).ToString());

        returnString.Append(",");
        returnString.Append((typeof (P9)).ToString());

        returnString.Append(",");
        returnString.Append((typeof (P10)).ToString());

        returnString.Append(",");
        returnString.Append((typeof (P11)).ToString());

        returnString.Append(",");
        returnString.Append((typeof (P12)).ToString());

        returnString.Append(",");
        returnString.Append((typeof (P13)).ToString());

        returnString.Append(",");
        returnString.Append((typeof (P14)).ToString());

        returnString.Append(",");
        returnString.Append((typeof (P15)).ToString());

        returnString.Append(",");
        returnString.Append((typeof (P16)).ToString());

        returnString.Append(">");
        return returnString.ToString();
    }

    /// <summary>
    /// Sums Util.getStringLength over the sixteen field values of this instance, so the result
    /// depends on the data held, not only on the types.
    /// </summary>
    public int getStringLength() {
        return Util.getStringLength(p1) + Util.getStringLength(p2) + Util.getStringLength(p3) + Util.getStringLength(p4) + Util.getStringLength(p5) + Util.getStringLength(p6) + Util.getStringLength(p7) + Util.getStringLength(p8) + Util.getStringLength(p9) + Util.getStringLength(p10) + Util.getStringLength(p11) + Util.getStringLength(p12) + Util.getStringLength(p13) + Util.getStringLength(p14) + Util.getStringLength(p15) + Util.getStringLength(p16);
    }

    /// <summary>
    /// Depends only on the type arguments. It adds Util.getSize for each of the sixteen types,
    /// whatever values this instance holds.
    /// </summary>
    public int getStructSize() {
        return Util.getSize<P1>() + Util.getSize<P2>() + Util.getSize<P3>() + Util.getSize<P4>() + Util.getSize<P5>() + Util.getSize<P6>() + Util.getSize<P7>() + Util.getSize<P8>() + Util.getSize<P9>() + Util.getSize<P10>() + Util.getSize<P11>() + Util.getSize<P12>() + Util.getSize<P13>() + Util.getSize<P14>() + Util.getSize<P15>() + Util.getSize<P16>();
    }

    /// <summary>
    /// True when Util.isString reports any of the sixteen type arguments. It stops at the first
    /// match and looks only at types, never at field values.
    /// </summary>
    public bool containsStrings() {
        return Util.isString<P1>() || Util.isString<P2>() || Util.isString<P3>() || Util.isString<P4>() || Util.isString<P5>() || Util.isString<P6>() || Util.isString<P7>() || Util.isString<P8>() || Util.isString<P9>() || Util.isString<P10>() || Util.isString<P11>() || Util.isString<P12>() || Util.isString<P13>() || Util.isString<P14>() || Util.isString<P15>() || Util.isString<P16>();
    }

}
