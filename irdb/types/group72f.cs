/*
 * Defines a value type that holds 72 signed 64-bit integers and works as a composite key. Two
 * values are equal only when every field matches, they hash by a weighted sum of the field hashes,
 * and they sort field by field starting at n1. The constructor fills the fields in parameter
 * order, so p1 lands in n1 and p72 in n72. The typed Equals holds the equality logic, and the
 * object overload and both operators route into it. CompareTo returns 0 exactly when all fields
 * match, so ordering and equality agree.
 */
using System;

namespace irdb {

/// <summary>
/// Implementing IEquatable and IComparable on the struct itself lets generic collections such as
/// Dictionary, HashSet, List.Sort or SortedSet call the typed Equals and CompareTo directly,
/// instead of the object overload that needs a boxed argument.
/// </summary>
public struct group72f : IEquatable<group72f>, IComparable<group72f>
{
    /// <summary>
    /// Takes one value per field in positional order and does no validation, so any long is stored
    /// as given, including negatives, zero, long.MinValue and long.MaxValue. Because this is a
    /// struct, default(group72f) still exists and has all 72 fields set to zero.
    /// </summary>
    public group72f(long p1, long p2, long p3, long p4, long p5, long p6, long p7, long p8, long p9, long p10, long p11, long p12, long p13, long p14, long p15, long p16, long p17, long p18, long p19, long p20, long p21, long p22, long p23, long p24, long p25, long p26, long p27, long p28, long p29, long p30, long p31, long p32, long p33, long p34, long p35, long p36, long p37, long p38, long p39, long p40, long p41, long p42, long p43, long p44, long p45, long p46, long p47, long p48, long p49, long p50, long p51, long p52, long p53, long p54, long p55, long p56, long p57, long p58, long p59, long p60, long p61, long p62, long p63, long p64, long p65, long p66, long p67, long p68, long p69, long p70, long p71, long p72)
    {
        // Keep pN matched to nN. Swapping two of these lines would silently change which position
        // a value occupies, and so its weight in hashing and its priority in sorting.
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
        n27 = p27;
        n28 = p28;
        n29 = p29;
        n30 = p30;
        n31 = p31;
        n32 = p32;
        n33 = p33;
        n34 = p34;
        n35 = p35;
        n36 = p36;
        n37 = p37;
        n38 = p38;
        n39 = p39;
        n40 = p40;
        n41 = p41;
        n42 = p42;
        n43 = p43;
        n44 = p44;
        n45 = p45;
        n46 = p46;
        n47 = p47;
        n48 = p48;
        n49 = p49;
        n50 = p50;
        n51 = p51;
        n52 = p52;
        n53 = p53;
        n54 = p54;
        n55 = p55;
        n56 = p56;
        n57 = p57;
        n58 = p58;
        n59 = p59;
        n60 = p60;
        n61 = p61;
        n62 = p62;
        n63 = p63;
        n64 = p64;
        n65 = p65;
        n66 = p66;
        n67 = p67;
        n68 = p68;
        n69 = p69;
        n70 = p70;
        n71 = p71;
        n72 = p72;
    }

    /// <summary>
    /// The fields are public and writable, so code holding a copy can change any of them. Their
    /// order matters: n1 is the most significant position for CompareTo and carries weight 1 in
    /// GetHashCode.
    /// </summary>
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
    public long n70;
    public long n71;
    public long n72;

    /// <summary>
    /// Object-based equality, used by non-generic code and by callers that hold a boxed value.
    /// </summary>
    public override bool Equals(object that)
    {
        // A null reference, or a boxed value of any other type such as a lone long, fails this
        // test and yields false rather than throwing.
        if (!(that is group72f))
            return false;
        // Unboxes a copy and defers to the typed overload, so both paths apply the same 72-field
        // rule.
        return Equals((group72f)that);
    }

    /// <summary>
    /// Typed equality with no boxing. This is the single place that defines what equal means for
    /// this struct.
    /// </summary>
    public bool Equals(group72f that)
    {
        // The && chain stops at the first mismatching field. Two values that differ in n1 cost one
        // comparison, while identical values cost all 72.
        return this.n1 == that.n1 && this.n2 == that.n2 && this.n3 == that.n3 && this.n4 == that.n4 && this.n5 == that.n5 && this.n6 == that.n6 && this.n7 == that.n7 && this.n8 == that.n8 && this.n9 == that.n9 && this.n10 == that.n10 && this.n11 == that.n11 && this.n12 == that.n12 && this.n13 == that.n13 && this.n14 == that.n14 && this.n15 == that.n15 && this.n16 == that.n16 && this.n17 == that.n17 && this.n18 == that.n18 && this.n19 == that.n19 && this.n20 == that.n20 && this.n21 == that.n21 && this.n22 == that.n22 && this.n23 == that.n23 && this.n24 == that.n24 && this.n25 == that.n25 && this.n26 == that.n26 && this.n27 == that.n27 && this.n28 == that.n28 && this.n29 == that.n29 && this.n30 == that.n30 && this.n31 == that.n31 && this.n32 == that.n32 && this.n33 == that.n33 && this.n34 == that.n34 && this.n35 == that.n35 && this.n36 == that.n36 && this.n37 == that.n37 && this.n38 == that.n38 && this.n39 == that.n39 && this.n40 == that.n40 && this.n41 == that.n41 && this.n42 == that.n42 && this.n43 == that.n43 && this.n44 == that.n44 && this.n45 == that.n45 && this.n46 == that.n46 && this.n47 == that.n47 && this.n48 == that.n48 && this.n49 == that.n49 && this.n50 == that.n50 && this.n51 == that.n51 && this.n52 == that.n52 && this.n53 == that.n53 && this.n54 == that.n54 && this.n55 == that.n55 && this.n56 == that.n56 && this.n57 == that.n57 && this.n58 == that.n58 && this.n59 == that.n59 && this.n60 == that.n60 && this.n61 == that.n61 && this.n62 == that.n62 && this.n63 == that.n63 && this.n64 == that.n64 && this.n65 == that.n65 && this.n66 == that.n66 && this.n67 == that.n67 && this.n68 == that.n68 && this.n69 == that.n69 && this.n70 == that.n70 && this.n71 == that.n71 && this.n72 == that.n72;
    }

    /// <summary>
    /// Delegates to the typed Equals so that == and Equals cannot disagree. Both operands are
    /// structs, so there is no null case to handle.
    /// </summary>
    public static bool operator==(group72f lhs, group72f rhs)
    {
        return lhs.Equals(rhs);
    }

    /// <summary>
    /// Defined as the exact negation of Equals, which keeps != and == complementary.
    /// </summary>
    public static bool operator!=(group72f lhs, group72f rhs)
    {
        return !lhs.Equals(rhs);
    }

    /// <summary>
    /// Combines every field, so values that are equal under Equals always produce the same hash,
    /// which Dictionary and HashSet rely on.
    /// </summary>
    public override int GetHashCode()
    {
        // Each long.GetHashCode folds its value to an int by XOR of its low and high 32 bits, is
        // scaled by its own multiplier (1 for n1, 37 for n2, up to 2441 for n72), and is added to
        // the sum. In the default unchecked context the int arithmetic wraps on overflow instead
        // of throwing. Example: all fields 0 gives 0, n2 = 1 with the rest 0 gives 37, and n1 = 37
        // with the rest 0 also gives 37. Distinct values can therefore share a hash, and equality
        // must still be checked.
        return n1.GetHashCode() + n2.GetHashCode() * 37 + n3.GetHashCode() * 59 + n4.GetHashCode() * 79 + n5.GetHashCode() * 103 + n6.GetHashCode() * 131 + n7.GetHashCode() * 157 + n8.GetHashCode() * 181 + n9.GetHashCode() * 211 + n10.GetHashCode() * 239 + n11.GetHashCode() * 269 + n12.GetHashCode() * 293 + n13.GetHashCode() * 331 + n14.GetHashCode() * 359 + n15.GetHashCode() * 389 + n16.GetHashCode() * 421 + n17.GetHashCode() * 449 + n18.GetHashCode() * 479 + n19.GetHashCode() * 509 + n20.GetHashCode() * 557 + n21.GetHashCode() * 587 + n22.GetHashCode() * 613 + n23.GetHashCode() * 643 + n24.GetHashCode() * 673 + n25.GetHashCode() * 709 + n26.GetHashCode() * 743 + n27.GetHashCode() * 773 + n28.GetHashCode() * 821 + n29.GetHashCode() * 853 + n30.GetHashCode() * 881 + n31.GetHashCode() * 919 + n32.GetHashCode() * 953 + n33.GetHashCode() * 991 + n34.GetHashCode() * 1021 + n35.GetHashCode() * 1051 + n36.GetHashCode() * 1091 + n37.GetHashCode() * 1117 + n38.GetHashCode() * 1163 + n39.GetHashCode() * 1201 + n40.GetHashCode() * 1231 + n41.GetHashCode() * 1279 + n42.GetHashCode() * 1301 + n43.GetHashCode() * 1327 + n44.GetHashCode() * 1399 + n45.GetHashCode() * 1433 + n46.GetHashCode() * 1459 + n47.GetHashCode() * 1489 + n48.GetHashCode() * 1531 + n49.GetHashCode() * 1567 + n50.GetHashCode() * 1601 + n51.GetHashCode() * 1621 + n52.GetHashCode() * 1667 + n53.GetHashCode() * 1709 + n54.GetHashCode() * 1747 + n55.GetHashCode() * 1787 + n56.GetHashCode() * 1831 + n57.GetHashCode() * 1873 + n58.GetHashCode() * 1907 + n59.GetHashCode() * 1951 + n60.GetHashCode() * 1997 + n61.GetHashCode() * 2027 + n62.GetHashCode() * 2069 + n63.GetHashCode() * 2099 + n64.GetHashCode() * 2137 + n65.GetHashCode() * 2179 + n66.GetHashCode() * 2237 + n67.GetHashCode() * 2269 + n68.GetHashCode() * 2297 + n69.GetHashCode() * 2341 + n70.GetHashCode() * 2377 + n71.GetHashCode() * 2399 + n72.GetHashCode() * 2441;
    }

    /// <summary>
    /// Orders values lexicographically, like comparing words letter by letter. The first field that
    /// differs decides, and later fields are read only when all earlier ones are equal.
    /// </summary>
    public int CompareTo(group72f other)
    {
        // long.CompareTo returns a negative, zero or positive int, and that result is returned
        // unchanged, so callers should test its sign. Example: n1 = 2 against n1 = 5 ends here
        // with a negative result, whatever the other 71 fields hold.
        var cmp = n1.CompareTo(other.n1);
        if (cmp != 0)
            return cmp;
        var cmp2 = n2.CompareTo(other.n2);
        if (cmp2 != 0)
            return cmp2;
        var cmp3 = n3.CompareTo(other.n3);
        if (cmp3 != 0)
            return cmp3;
        var cmp4 = n4.CompareTo(other.n4);
        if (cmp4 != 0)
            return cmp4;
        var cmp5 = n5.CompareTo(other.n5);
        if (cmp5 != 0)
            return cmp5;
        var cmp6 = n6.CompareTo(other.n6);
        if (cmp6 != 0)
            return cmp6;
        var cmp7 = n7.CompareTo(other.n7);
        if (cmp7 != 0)
            return cmp7;
        var cmp8 = n8.CompareTo(other.n8);
        if (cmp8 != 0)
            return cmp8;
        var cmp9 = n9.CompareTo(other.n9);
        if (cmp9 != 0)
            return cmp9;
        // Each step repeats the same pattern for the next field, and an early return means the
        // remaining fields are never read. A new field's step must go at the position that matches
        // its sort priority.
        var cmp10 = n10.CompareTo(other.n10);
        if (cmp10 != 0)
            return cmp10;
        var cmp11 = n11.CompareTo(other.n11);
        if (cmp11 != 0)
            return cmp11;
        var cmp12 = n12.CompareTo(other.n12);
        if (cmp12 != 0)
            return cmp12;
        var cmp13 = n13.CompareTo(other.n13);
        if (cmp13 != 0)
            return cmp13;
        var cmp14 = n14.CompareTo(other.n14);
        if (cmp14 != 0)
            return cmp14;
        var cmp15 = n15.CompareTo(other.n15);
        if (cmp15 != 0)
            return cmp15;
        var cmp16 = n16.CompareTo(other.n16);
        if (cmp16 != 0)
            return cmp16;
        var cmp17 = n17.CompareTo(other.n17);
        if (cmp17 != 0)
            return cmp17;
        var cmp18 = n18.CompareTo(other.n18);
        if (cmp18 != 0)
            return cmp18;
        var cmp19 = n19.CompareTo(other.n19);
        if (cmp19 != 0)
            return cmp19;
        var cmp20 = n20.CompareTo(other.n20);
        if (cmp20 != 0)
            return cmp20;
        var cmp21 = n21.CompareTo(other.n21);
        if (cmp21 != 0)
            return cmp21;
        var cmp22 = n22.CompareTo(other.n22);
        if (cmp22 != 0)
            return cmp22;
        var cmp23 = n23.CompareTo(other.n23);
        if (cmp23 != 0)
            return cmp23;
        var cmp24 = n24.CompareTo(other.n24);
        if (cmp24 != 0)
            return cmp24;
        var cmp25 = n25.CompareTo(other.n25);
        if (cmp25 != 0)
            return cmp25;
        var cmp26 = n26.CompareTo(other.n26);
        if (cmp26 != 0)
            return cmp26;
        var cmp27 = n27.CompareTo(other.n27);
        if (cmp27 != 0)
            return cmp27;
        var cmp28 = n28.CompareTo(other.n28);
        if (cmp28 != 0)
            return cmp28;
        var cmp29 = n29.CompareTo(other.n29);
        if (cmp29 != 0)
            return cmp29;
        var cmp30 = n30.CompareTo(other.n30);
        if (cmp30 != 0)
            return cmp30;
        var cmp31 = n31.CompareTo(other.n31);
        if (cmp31 != 0)
            return cmp31;
        var cmp32 = n32.CompareTo(other.n32);
        if (cmp32 != 0)
            return cmp32;
        var cmp33 = n33.CompareTo(other.n33);
        if (cmp33 != 0)
            return cmp33;
        var cmp34 = n34.CompareTo(other.n34);
        if (cmp34 != 0)
            return cmp34;
        var cmp35 = n35.CompareTo(other.n35);
        if (cmp35 != 0)
            return cmp35;
        var cmp36 = n36.CompareTo(other.n36);
        if (cmp36 != 0)
            return cmp36;
        var cmp37 = n37.CompareTo(other.n37);
        if (cmp37 != 0)
            return cmp37;
        var cmp38 = n38.CompareTo(other.n38);
        if (cmp38 != 0)
            return cmp38;
        var cmp39 = n39.CompareTo(other.n39);
        if (cmp39 != 0)
            return cmp39;
        var cmp40 = n40.CompareTo(other.n40);
        if (cmp40 != 0)
            return cmp40;
        var cmp41 = n41.CompareTo(other.n41);
        if (cmp41 != 0)
            return cmp41;
        var cmp42 = n42.CompareTo(other.n42);
        if (cmp42 != 0)
            return cmp42;
        var cmp43 = n43.CompareTo(other.n43);
        if (cmp43 != 0)
            return cmp43;
        var cmp44 = n44.CompareTo(other.n44);
        if (cmp44 != 0)
            return cmp44;
        var cmp45 = n45.CompareTo(other.n45);
        if (cmp45 != 0)
            return cmp45;
        var cmp46 = n46.CompareTo(other.n46);
        if (cmp46 != 0)
            return cmp46;
        var cmp47 = n47.CompareTo(other.n47);
        if (cmp47 != 0)
            return cmp47;
        var cmp48 = n48.CompareTo(other.n48);
        if (cmp48 != 0)
            return cmp48;
        var cmp49 = n49.CompareTo(other.n49);
        if (cmp49 != 0)
            return cmp49;
        var cmp50 = n50.CompareTo(other.n50);
        if (cmp50 != 0)
            return cmp50;
        var cmp51 = n51.CompareTo(other.n51);
        if (cmp51 != 0)
            return cmp51;
        var cmp52 = n52.CompareTo(other.n52);
        if (cmp52 != 0)
            return cmp52;
        var cmp53 = n53.CompareTo(other.n53);
        if (cmp53 != 0)
            return cmp53;
        var cmp54 = n54.CompareTo(other.n54);
        if (cmp54 != 0)
            return cmp54;
        var cmp55 = n55.CompareTo(other.n55);
        if (cmp55 != 0)
            return cmp55;
        var cmp56 = n56.CompareTo(other.n56);
        if (cmp56 != 0)
            return cmp56;
        var cmp57 = n57.CompareTo(other.n57);
        if (cmp57 != 0)
            return cmp57;
        var cmp58 = n58.CompareTo(other.n58);
        if (cmp58 != 0)
            return cmp58;
        var cmp59 = n59.CompareTo(other.n59);
        if (cmp59 != 0)
            return cmp59;
        var cmp60 = n60.CompareTo(other.n60);
        if (cmp60 != 0)
            return cmp60;
        var cmp61 = n61.CompareTo(other.n61);
        if (cmp61 != 0)
            return cmp61;
        var cmp62 = n62.CompareTo(other.n62);
        if (cmp62 != 0)
            return cmp62;
        var cmp63 = n63.CompareTo(other.n63);
        if (cmp63 != 0)
            return cmp63;
        var cmp64 = n64.CompareTo(other.n64);
        if (cmp64 != 0)
            return cmp64;
        var cmp65 = n65.CompareTo(other.n65);
        if (cmp65 != 0)
            return cmp65;
        var cmp66 = n66.CompareTo(other.n66);
        if (cmp66 != 0)
            return cmp66;
        var cmp67 = n67.CompareTo(other.n67);
        if (cmp67 != 0)
            return cmp67;
        var cmp68 = n68.CompareTo(other.n68);
        if (cmp68 != 0)
            return cmp68;
        var cmp69 = n69.CompareTo(other.n69);
        if (cmp69 != 0)
            return cmp69;
        var cmp70 = n70.CompareTo(other.n70);
        if (cmp70 != 0)
            return cmp70;
        var cmp71 = n71.CompareTo(other.n71);
        if (cmp71 != 0)
            return cmp71;
        // n72 is the least significant position and matters only when n1 through n71 all match.
        var cmp72 = n72.CompareTo(other.n72);
        if (cmp72 != 0)
            return cmp72;
        // Reaching here means all 72 fields are equal, which is exactly when Equals returns true.
        // Sorting and equality therefore stay consistent for SortedSet or a binary search.
        return 0;
    }
}

} // namespace irdb
