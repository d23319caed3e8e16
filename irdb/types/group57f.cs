/*
 * Holds a fixed tuple of 57 signed 64-bit values as a value type and gives it full value
 * semantics. The constructor fills n1 through n57 in parameter order, and equality, hashing and
 * ordering all work from those same 57 fields. Equals(object) and both operators funnel into the
 * typed Equals, so one field-by-field test settles every equality question. GetHashCode mixes the
 * fields with position-dependent weights, and CompareTo orders instances lexicographically with n1
 * as the most significant key. Because all three consider the same fields in the same roles,
 * instances that are equal also hash alike and compare as 0.
 */
namespace irdb {
    /// <summary>
    /// Being a struct, an instance is copied on assignment and whenever it is passed by value,
    /// which here means 57 × 8 = 456 bytes of field data per copy. default(group57f) leaves every
    /// field at 0. Implementing IEquatable and IComparable over the struct itself lets generic
    /// collections and sorts call the typed Equals and CompareTo without boxing.
    /// </summary>
    public struct group57f : System.IEquatable<group57f>, System.IComparable<group57f> {
        /// <summary>
        /// Takes one value per field, and parameter pi goes to field ni, so argument order is field
        /// order and therefore also the priority order used by CompareTo. Nothing is checked or
        /// normalised: any long, including negative values, long.MinValue and long.MaxValue, is
        /// stored exactly as given.
        /// </summary>
        public group57f(
                    long p1
        ,           long p2
        ,           long p3
        ,           long p4
        ,           long p5
        ,           long p6
        ,           long p7
        ,           long p8
        ,           long p9
        ,           long p10
        ,           long p11
        ,           long p12
        ,           long p13
        ,           long p14
        ,           long p15
        ,           long p16
        ,           long p17
        ,           long p18
        ,           long p19
        ,           long p20
        ,           long p21
        ,           long p22
        ,           long p23
        ,           long p24
        ,           long p25
        ,           long p26
        ,           long p27
        ,           long p28
        ,           long p29
        ,           long p30
        ,           long p31
        ,           long p32
        ,           long p33
        ,           long p34
        ,           long p35
        ,           long p36
        ,           long p37
        ,           long p38
        ,           long p39
        ,           long p40
        ,           long p41
        ,           long p42
        ,           long p43
        ,           long p44
        ,           long p45
        ,           long p46
        ,           long p47
        ,           long p48
        ,           long p49
        ,           long p50
        ,           long p51
        ,           long p52
        ,           long p53
        ,           long p54
        ,           long p55
        ,           long p56
        ,           long p57
                ) {
            // The assignments only copy and never read a field, so the order in which they run has
            // no effect on the resulting value.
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
            // n57 is the final key and decides CompareTo only when n1 through n56 are all equal.
            this.n57 = p57;
        }
        /// <summary>
        /// Object overload for non-generic callers and for code that holds the value as object. It
        /// yields false rather than throwing when the argument is not a boxed group57f, which
        /// includes a boxed group58f whose first 57 fields happen to match.
        /// </summary>
        public override bool Equals(object that) {
            // The is test is false for null, so Equals(null) returns false without reaching the
            // cast.
            if (!(that is group57f)) { return false; }
            // The cast unboxes a copy, and the typed overload then does the real work, so the two
            // overloads always agree.
            return Equals((group57f)that);
        }
        /// <summary>
        /// Typed overload used by IEquatable-aware collections and by both operators. It is true
        /// only when all 57 pairs of fields hold the same long value; there is no tolerance or
        /// partial match.
        /// </summary>
        public bool Equals(group57f that) {
                                                    // The && chain stops at the first differing pair, so
                                                    // early mismatches return quickest: if this.n1 is 4
                                                    // and that.n1 is 7 the result is false without
                                                    // reading n2 through n57, while two equal instances
                                                    // need all 57 comparisons.
                                                    return 
                         this.n1 == that.n1
                    &&
                         this.n2 == that.n2
                    &&
                         this.n3 == that.n3
                    &&
                         this.n4 == that.n4
                    &&
                         this.n5 == that.n5
                    &&
                         this.n6 == that.n6
                    &&
                         this.n7 == that.n7
                    &&
                         this.n8 == that.n8
                    &&
                         this.n9 == that.n9
                    &&
                         this.n10 == that.n10
                    &&
                         this.n11 == that.n11
                    &&
                         this.n12 == that.n12
                    &&
                         this.n13 == that.n13
                    &&
                         this.n14 == that.n14
                    &&
                         this.n15 == that.n15
                    &&
                         this.n16 == that.n16
                    &&
                         this.n17 == that.n17
                    &&
                         this.n18 == that.n18
                    &&
                         this.n19 == that.n19
                    &&
                         this.n20 == that.n20
                    &&
                         this.n21 == that.n21
                    &&
                         this.n22 == that.n22
                    &&
                         this.n23 == that.n23
                    &&
                         this.n24 == that.n24
                    &&
                         this.n25 == that.n25
                    &&
                         this.n26 == that.n26
                    &&
                         this.n27 == that.n27
                    &&
                         this.n28 == that.n28
                    &&
                         this.n29 == that.n29
                    &&
                         this.n30 == that.n30
                    &&
                         this.n31 == that.n31
                    &&
                         this.n32 == that.n32
                    &&
                         this.n33 == that.n33
                    &&
                         this.n34 == that.n34
                    &&
                         this.n35 == that.n35
                    &&
                         this.n36 == that.n36
                    &&
                         this.n37 == that.n37
                    &&
                         this.n38 == that.n38
                    &&
                         this.n39 == that.n39
                    &&
                         this.n40 == that.n40
                    &&
                         this.n41 == that.n41
                    &&
                         this.n42 == that.n42
                    &&
                         this.n43 == that.n43
                    &&
                         this.n44 == that.n44
                    &&
                         this.n45 == that.n45
                    &&
                         this.n46 == that.n46
                    &&
                         this.n47 == that.n47
                    &&
                         this.n48 == that.n48
                    &&
                         this.n49 == that.n49
                    &&
                         this.n50 == that.n50
                    &&
                         this.n51 == that.n51
                    &&
                         this.n52 == that.n52
                    &&
                         this.n53 == that.n53
                    &&
                         this.n54 == that.n54
                    &&
                         this.n55 == that.n55
                    &&
                         this.n56 == that.n56
                    &&
                         this.n57 == that.n57
                    ;
        }
        /// <summary>
        /// Both operands arrive by value and the result comes from Equals, so == and Equals can
        /// never disagree.
        /// </summary>
        public static bool operator ==(group57f lhs, group57f rhs) {
            return lhs.Equals(rhs);
        }
        /// <summary>
        /// Negates the same Equals call, keeping != the exact opposite of ==.
        /// </summary>
        public static bool operator !=(group57f lhs, group57f rhs) {
            return !(lhs.Equals(rhs));
        }
        /// <summary>
        /// Weighted sum of the 57 per-field hashes, with weight 1 for n1 and distinct, increasing
        /// weights from 37 up to 1873 for n2 through n57, so the same value in different fields
        /// usually contributes differently. A long hashes to an int made by XORing its low and high
        /// 32 bits, and the int products and sum wrap around on overflow unless the project enables
        /// checked arithmetic. Equal instances always get equal hashes because every field feeds
        /// in.
        /// </summary>
        public override int GetHashCode() {
            // Worked example: n1 = 1, n2 = 2 and every other field 0 gives 1 + 2 × 37 = 75, while
            // swapping them to n1 = 2, n2 = 1 gives 2 + 37 = 39, so the weights tell the two
            // apart. Different instances can still collide, and hash-based lookups then fall back
            // on Equals.
            return
                                          this.n1.GetHashCode()
+              this.n2.GetHashCode() * 37
+              this.n3.GetHashCode() * 59
+              this.n4.GetHashCode() * 79
+              this.n5.GetHashCode() * 103
+              this.n6.GetHashCode() * 131
+              this.n7.GetHashCode() * 157
+              this.n8.GetHashCode() * 181
+              this.n9.GetHashCode() * 211
+              this.n10.GetHashCode() * 239
+              this.n11.GetHashCode() * 269
+              this.n12.GetHashCode() * 293
+              this.n13.GetHashCode() * 331
+              this.n14.GetHashCode() * 359
+              this.n15.GetHashCode() * 389
+              this.n16.GetHashCode() * 421
+              this.n17.GetHashCode() * 449
+              this.n18.GetHashCode() * 479
+              this.n19.GetHashCode() * 509
+              this.n20.GetHashCode() * 557
+              this.n21.GetHashCode() * 587
+              this.n22.GetHashCode() * 613
+              this.n23.GetHashCode() * 643
+              this.n24.GetHashCode() * 673
+              this.n25.GetHashCode() * 709
+              this.n26.GetHashCode() * 743
+              this.n27.GetHashCode() * 773
+              this.n28.GetHashCode() * 821
+              this.n29.GetHashCode() * 853
+              this.n30.GetHashCode() * 881
+              this.n31.GetHashCode() * 919
+              this.n32.GetHashCode() * 953
+              this.n33.GetHashCode() * 991
+              this.n34.GetHashCode() * 1021
+              this.n35.GetHashCode() * 1051
+              this.n36.GetHashCode() * 1091
+              this.n37.GetHashCode() * 1117
+              this.n38.GetHashCode() * 1163
+              this.n39.GetHashCode() * 1201
+              this.n40.GetHashCode() * 1231
+              this.n41.GetHashCode() * 1279
+              this.n42.GetHashCode() * 1301
+              this.n43.GetHashCode() * 1327
+              this.n44.GetHashCode() * 1399
+              this.n45.GetHashCode() * 1433
+              this.n46.GetHashCode() * 1459
+              this.n47.GetHashCode() * 1489
+              this.n48.GetHashCode() * 1531
+              this.n49.GetHashCode() * 1567
+              this.n50.GetHashCode() * 1601
+              this.n51.GetHashCode() * 1621
+              this.n52.GetHashCode() * 1667
+              this.n53.GetHashCode() * 1709
+              this.n54.GetHashCode() * 1747
+              this.n55.GetHashCode() * 1787
+              this.n56.GetHashCode() * 1831
+              this.n57.GetHashCode() * 1873
            ;
        }
        /// <summary>
        /// Lexicographic order over the fields as signed longs: n1 is compared first, and each
        /// later field is consulted only while all earlier ones are equal, like sorting by n1, then
        /// n2, and so on. The result is whatever long.CompareTo returns for the first differing
        /// pair, so callers should test only its sign. It is 0 exactly when Equals is true, which
        /// keeps sorted and hashed views of the same data consistent.
        /// </summary>
        public int CompareTo(group57f other) {
            // Example: if this.n1 is -3 and other.n1 is 5, tempVar0 is negative and is returned at
            // once, whatever the later fields hold; negative values sort before positive ones
            // because the comparison is signed.
            int tempVar0 = this.n1.CompareTo(other.n1);
            if (tempVar0 == 0) {
            // Reached only when n1 ties; with n1 equal on both sides, this.n2 = 9 and other.n2 = 4
            // give a positive tempVar1, so this instance sorts after other.
            int tempVar1 = this.n2.CompareTo(other.n2);
            if (tempVar1 == 0) {
            // Every further level repeats the same shape: tempVarK holds the comparison of field
            // n(K+1) and is returned by the else branch that pairs with its if.
            int tempVar2 = this.n3.CompareTo(other.n3);
            if (tempVar2 == 0) {
            int tempVar3 = this.n4.CompareTo(other.n4);
            if (tempVar3 == 0) {
            int tempVar4 = this.n5.CompareTo(other.n5);
            if (tempVar4 == 0) {
            int tempVar5 = this.n6.CompareTo(other.n6);
            if (tempVar5 == 0) {
            int tempVar6 = this.n7.CompareTo(other.n7);
            if (tempVar6 == 0) {
            int tempVar7 = this.n8.CompareTo(other.n8);
            if (tempVar7 == 0) {
            int tempVar8 = this.n9.CompareTo(other.n9);
            if (tempVar8 == 0) {
            int tempVar9 = this.n10.CompareTo(other.n10);
            if (tempVar9 == 0) {
            int tempVar10 = this.n11.CompareTo(other.n11);
            if (tempVar10 == 0) {
            int tempVar11 = this.n12.CompareTo(other.n12);
            if (tempVar11 == 0) {
            int tempVar12 = this.n13.CompareTo(other.n13);
            if (tempVar12 == 0) {
            int tempVar13 = this.n14.CompareTo(other.n14);
            if (tempVar13 == 0) {
            int tempVar14 = this.n15.CompareTo(other.n15);
            if (tempVar14 == 0) {
            int tempVar15 = this.n16.CompareTo(other.n16);
            if (tempVar15 == 0) {
            int tempVar16 = this.n17.CompareTo(other.n17);
            if (tempVar16 == 0) {
            int tempVar17 = this.n18.CompareTo(other.n18);
            if (tempVar17 == 0) {
            int tempVar18 = this.n19.CompareTo(other.n19);
            if (tempVar18 == 0) {
            int tempVar19 = this.n20.CompareTo(other.n20);
            if (tempVar19 == 0) {
            int tempVar20 = this.n21.CompareTo(other.n21);
            if (tempVar20 == 0) {
            int tempVar21 = this.n22.CompareTo(other.n22);
            if (tempVar21 == 0) {
            int tempVar22 = this.n23.CompareTo(other.n23);
            if (tempVar22 == 0) {
            int tempVar23 = this.n24.CompareTo(other.n24);
            if (tempVar23 == 0) {
            int tempVar24 = this.n25.CompareTo(other.n25);
            if (tempVar24 == 0) {
            int tempVar25 = this.n26.CompareTo(other.n26);
            if (tempVar25 == 0) {
            int tempVar26 = this.n27.CompareTo(other.n27);
            if (tempVar26 == 0) {
            int tempVar27 = this.n28.CompareTo(other.n28);
            if (tempVar27 == 0) {
            int tempVar28 = this.n29.CompareTo(other.n29);
            if (tempVar28 == 0) {
            int tempVar29 = this.n30.CompareTo(other.n30);
            if (tempVar29 == 0) {
            int tempVar30 = this.n31.CompareTo(other.n31);
            if (tempVar30 == 0) {
            int tempVar31 = this.n32.CompareTo(other.n32);
            if (tempVar31 == 0) {
            int tempVar32 = this.n33.CompareTo(other.n33);
            if (tempVar32 == 0) {
            int tempVar33 = this.n34.CompareTo(other.n34);
            if (tempVar33 == 0) {
            int tempVar34 = this.n35.CompareTo(other.n35);
            if (tempVar34 == 0) {
            int tempVar35 = this.n36.CompareTo(other.n36);
            if (tempVar35 == 0) {
            int tempVar36 = this.n37.CompareTo(other.n37);
            if (tempVar36 == 0) {
            int tempVar37 = this.n38.CompareTo(other.n38);
            if (tempVar37 == 0) {
            int tempVar38 = this.n39.CompareTo(other.n39);
            if (tempVar38 == 0) {
            int tempVar39 = this.n40.CompareTo(other.n40);
            if (tempVar39 == 0) {
            int tempVar40 = this.n41.CompareTo(other.n41);
            if (tempVar40 == 0) {
            int tempVar41 = this.n42.CompareTo(other.n42);
            if (tempVar41 == 0) {
            int tempVar42 = this.n43.CompareTo(other.n43);
            if (tempVar42 == 0) {
            int tempVar43 = this.n44.CompareTo(other.n44);
            if (tempVar43 == 0) {
            int tempVar44 = this.n45.CompareTo(other.n45);
            if (tempVar44 == 0) {
            int tempVar45 = this.n46.CompareTo(other.n46);
            if (tempVar45 == 0) {
            int tempVar46 = this.n47.CompareTo(other.n47);
            if (tempVar46 == 0) {
            int tempVar47 = this.n48.CompareTo(other.n48);
            if (tempVar47 == 0) {
            int tempVar48 = this.n49.CompareTo(other.n49);
            if (tempVar48 == 0) {
            int tempVar49 = this.n50.CompareTo(other.n50);
            if (tempVar49 == 0) {
            int tempVar50 = this.n51.CompareTo(other.n51);
            if (tempVar50 == 0) {
            int tempVar51 = this.n52.CompareTo(other.n52);
            if (tempVar51 == 0) {
            int tempVar52 = this.n53.CompareTo(other.n53);
            if (tempVar52 == 0) {
            int tempVar53 = this.n54.CompareTo(other.n54);
            if (tempVar53 == 0) {
            int tempVar54 = this.n55.CompareTo(other.n55);
            if (tempVar54 == 0) {
            int tempVar55 = this.n56.CompareTo(other.n56);
            if (tempVar55 == 0) {
            // Last tie-breaker, reached only when n1 through n56 all match.
            int tempVar56 = this.n57.CompareTo(other.n57);
            if (tempVar56 == 0) {
            // All 57 fields are equal at this point, the same case in which Equals returns true.
            return 0
            ;}
             else  {return tempVar56;}}
             else  {return tempVar55;}}
             else  {return tempVar54;}}
             else  {return tempVar53;}}
             else  {return tempVar52;}}
             else  {return tempVar51;}}
             else  {return tempVar50;}}
             else  {return tempVar49;}}
             else  {return tempVar48;}}
             else  {return tempVar47;}}
             else  {return tempVar46;}}
             else  {return tempVar45;}}
             else  {return tempVar44;}}
             else  {return tempVar43;}}
             else  {return tempVar42;}}
             else  {return tempVar41;}}
             else  {return tempVar40;}}
             else  {return tempVar39;}}
             else  {return tempVar38;}}
             else  {return tempVar37;}}
             else  {return tempVar36;}}
             else  {return tempVar35;}}
             else  {return tempVar34;}}
             else  {return tempVar33;}}
             else  {return tempVar32;}}
             else  {return tempVar31;}}
             else  {return tempVar30;}}
             else  {return tempVar29;}}
             else  {return tempVar28;}}
             else  {return tempVar27;}}
             else  {return tempVar26;}}
             else  {return tempVar25;}}
             else  {return tempVar24;}}
             else  {return tempVar23;}}
             else  {return tempVar22;}}
             else  {return tempVar21;}}
             else  {return tempVar20;}}
             else  {return tempVar19;}}
             else  {return tempVar18;}}
             else  {return tempVar17;}}
             else  {return tempVar16;}}
             else  {return tempVar15;}}
             else  {return tempVar14;}}
             else  {return tempVar13;}}
             else  {return tempVar12;}}
             else  {return tempVar11;}}
             else  {return tempVar10;}}
             else  {return tempVar9;}}
             else  {return tempVar8;}}
             else  {return tempVar7;}}
             else  {return tempVar6;}}
             else  {return tempVar5;}}
             else  {return tempVar4;}}
             else  {return tempVar3;}}
             else  {return tempVar2;}}
             else  {return tempVar1;}}
             else  {return tempVar0;}
        }

        /// <summary>
        /// Public, mutable fields with no validation; writing one changes the equality, hash and
        /// order of that copy only. A value already stored as a key in a hash-based collection is a
        /// separate copy, so changing a local variable afterwards leaves the stored key alone, but
        /// the changed value may hash to a different bucket and no longer find it.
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
        /// <summary>
        /// The last of the 57 fields; adding one would mean extending the constructor, Equals,
        /// GetHashCode and CompareTo together so that they stay consistent.
        /// </summary>
        public long n57;
    }
}
