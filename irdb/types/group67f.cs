/*
 * Defines a value type that bundles 67 signed 64-bit integers into one key so it can be tested for
 * equality, hashed and sorted. The constructor fills the fields in order, p1 into n1 through p67
 * into n67. The typed Equals, both operators and the object overload all reduce to one
 * field-by-field comparison. GetHashCode mixes every field with a fixed per-position multiplier,
 * so structs that are equal always hash alike. CompareTo orders lexicographically with n1 most
 * significant, and gives zero exactly when Equals is true, so sorting and hashing agree on which
 * keys are the same.
 */
using System;

namespace irdb;

/// <summary>
/// Being a struct, each assignment or by-value argument copies all 67 fields, at least 536 bytes of
/// data. A default instance, such as one from default(group67f) or a fresh array slot, has every
/// field zero.
/// </summary>
public struct group67f : IEquatable<group67f>, IComparable<group67f>
{
     /// <summary>
     /// The fields are public and writable, so a caller can change a key after it has been hashed
     /// or sorted. Field position, not value, decides its weight in GetHashCode and its rank in
     /// CompareTo, so reordering or inserting fields changes both hashes and sort order.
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
     /// <summary>
     /// n67 is the least significant field in CompareTo, read only when n1 through n66 are all
     /// equal, and it carries the largest hash multiplier, 2269.
     /// </summary>
     public long n67;
    
     /// <summary>
     /// Arguments map by position alone: the k-th parameter becomes the k-th field. No value is
     /// checked or changed, so any long, including negatives, long.MinValue and long.MaxValue, is
     /// stored as given.
     /// </summary>
     public group67f(long p1, long p2, long p3, long p4, long p5, long p6, long p7, long p8, long p9, long p10, long p11, long p12, long p13, long p14, long p15, long p16, long p17, long p18, long p19, long p20, long p21, long p22, long p23, long p24, long p25, long p26, long p27, long p28, long p29, long p30, long p31, long p32, long p33, long p34, long p35, long p36, long p37, long p38, long p39, long p40, long p41, long p42, long p43, long p44, long p45, long p46, long p47, long p48, long p49, long p50, long p51, long p52, long p53, long p54, long p55, long p56, long p57, long p58, long p59, long p60, long p61, long p62, long p63, long p64, long p65, long p66, long p67)
	 {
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
			// After this line every field has been set from its parameter.
			this.n67 = p67;
    }

    /// <summary>
    /// Handles comparison through object, for example from non-generic collections or a boxed key,
    /// and defers to the typed overload for the real work.
    /// </summary>
    public override bool Equals(object? that)
    {
        // A null argument fails the type pattern, as does any other type, so both return false
        // here without throwing.
        if (!(that is group67f))
        {
			return false;
		}
    	
        // The cast unboxes a copy, and because its static type is group67f, overload resolution
        // calls Equals(group67f) rather than recursing into this method.
        return Equals((group67f)that);
    }

    /// <summary>
    /// Generic collections such as Dictionary and HashSet reach this overload through IEquatable,
    /// which avoids the boxing the object overload needs.
    /// </summary>
    public bool Equals(group67f that)
    {
        // The && chain stops at the first field that differs, so keys that differ in n1 cost one
        // comparison while equal keys cost all 67. Two structs are equal only if all 67 pairs
        // match exactly.
        return n1 == that.n1 && n2 == that.n2 && n3 == that.n3 && n4 == that.n4 && n5 == that.n5 && n6 == that.n6 && n7 == that.n7 && n8 == that.n8 && n9 == that.n9 && n10 == that.n10 && n11 == that.n11 && n12 == that.n12 && n13 == that.n13 && n14 == that.n14 && n15 == that.n15 && n16 == that.n16 && n17 == that.n17 && n18 == that.n18 && n19 == that.n19 && n20 == that.n20 && n21 == that.n21 && n22 == that.n22 && n23 == that.n23 && n24 == that.n24 && n25 == that.n25 && n26 == that.n26 && n27 == that.n27 && n28 == that.n28 && n29 == that.n29 && n30 == that.n30 && n31 == that.n31 && n32 == that.n32 && n33 == that.n33 && n34 == that.n34 && n35 == that.n35 && n36 == that.n36 && n37 == that.n37 && n38 == that.n38 && n39 == that.n39 && n40 == that.n40 && n41 == that.n41 && n42 == that.n42 && n43 == that.n43 && n44 == that.n44 && n45 == that.n45 && n46 == that.n46 && n47 == that.n47 && n48 == that.n48 && n49 == that.n49 && n50 == that.n50 && n51 == that.n51 && n52 == that.n52 && n53 == that.n53 && n54 == that.n54 && n55 == that.n55 && n56 == that.n56 && n57 == that.n57 && n58 == that.n58 && n59 == that.n59 && n60 == that.n60 && n61 == that.n61 && n62 == that.n62 && n63 == that.n63 && n64 == that.n64 && n65 == that.n65 && n66 == that.n66 && n67 == that.n67;
    }

    /// <summary>
    /// Both operands arrive as copies. The operator gives the same answer as the typed Equals, so
    /// == and Equals never disagree.
    /// </summary>
    public static bool operator == (group67f lhs, group67f rhs)
    {
        return lhs.Equals(rhs);
    }

    /// <summary>
    /// Defined as the exact negation of Equals, so for any pair exactly one of == and != is true.
    /// </summary>
    public static bool operator != (group67f lhs, group67f rhs)
    {
        return !lhs.Equals(rhs);
    }

    /// <summary>
    /// Equal structs have identical fields, and each field gets the same multiplier every time, so
    /// equal values always produce equal hashes, which Dictionary and HashSet rely on.
    /// </summary>
    public override int GetHashCode()
    {
        // Each field's long hash, which folds the high and low 32 bits together, is multiplied by
        // a per-position constant, and the 67 products are summed in int arithmetic. In the
        // default unchecked context, overflow wraps instead of throwing. Example: n1 = 5, n3 = 2
        // and all other fields zero give 5 + 2 * 59 = 123. A struct with every field zero hashes
        // to 0. Different keys can still share a hash, such as n1 = 37 alone and n2 = 1 alone,
        // both 37. Equals then tells them apart.
        return n1.GetHashCode() +
            n2.GetHashCode()* 37 +
            n3.GetHashCode()* 59 +
            n4.GetHashCode()* 79 +
            n5.GetHashCode()* 103 +
            n6.GetHashCode()* 131 +
            n7.GetHashCode()* 157 +
            n8.GetHashCode()* 181 +
            n9.GetHashCode()* 211 +
            n10.GetHashCode()* 239 +
            n11.GetHashCode()* 269 +
            n12.GetHashCode()* 293 +
            n13.GetHashCode()* 331 +
            n14.GetHashCode()* 359 +
            n15.GetHashCode()* 389 +
            n16.GetHashCode()* 421 +
            n17.GetHashCode()* 449 +
            n18.GetHashCode()* 479 +
            n19.GetHashCode()* 509 +
            n20.GetHashCode()* 557 +
            n21.GetHashCode()* 587 +
            n22.GetHashCode()* 613 +
            n23.GetHashCode()* 643 +
            n24.GetHashCode()* 673 +
            n25.GetHashCode()* 709 +
            n26.GetHashCode()* 743 +
            n27.GetHashCode()* 773 +
            n28.GetHashCode()* 821 +
            n29.GetHashCode()* 853 +
            n30.GetHashCode()* 881 +
            n31.GetHashCode()* 919 +
            n32.GetHashCode()* 953 +
            n33.GetHashCode()* 991 +
            n34.GetHashCode()* 1021 +
            n35.GetHashCode()* 1051 +
            n36.GetHashCode()* 1091 +
            n37.GetHashCode()* 1117 +
            n38.GetHashCode()* 1163 +
            n39.GetHashCode()* 1201 +
            n40.GetHashCode()* 1231 +
            n41.GetHashCode()* 1279 +
            n42.GetHashCode()* 1301 +
            n43.GetHashCode()* 1327 +
            n44.GetHashCode()* 1399 +
            n45.GetHashCode()* 1433 +
            n46.GetHashCode()* 1459 +
            n47.GetHashCode()* 1489 +
            n48.GetHashCode()* 1531 +
            n49.GetHashCode()* 1567 +
            n50.GetHashCode()* 1601 +
            n51.GetHashCode()* 1621 +
            n52.GetHashCode()* 1667 +
            n53.GetHashCode()* 1709 +
            n54.GetHashCode()* 1747 +
            n55.GetHashCode()* 1787 +
            n56.GetHashCode()* 1831 +
            n57.GetHashCode()* 1873 +
            n58.GetHashCode()* 1907 +
            n59.GetHashCode()* 1951 +
            n60.GetHashCode()* 1997 +
            n61.GetHashCode()* 2027 +
            n62.GetHashCode()* 2069 +
            n63.GetHashCode()* 2099 +
            n64.GetHashCode()* 2137 +
            n65.GetHashCode()* 2179 +
            n66.GetHashCode()* 2237 +
            n67.GetHashCode()* 2269;
    }

    /// <summary>
    /// Orders the structs lexicographically: the first field that differs decides the result, with
    /// n1 weighted most and n67 least. Fields compare as signed values, so -1 sorts before 0.
    /// Example: if this has n1 = 1 and other has n1 = 2, the result is negative after one
    /// comparison and n2 onward are never read.
    /// </summary>
    public int CompareTo(group67f other)
    {
		// a holds the result of the most recent field comparison. A nonzero value falls through
		// every enclosing block to the final return unchanged.
		int a;
		// n1 is always compared. Each nested level below runs only when every field before it
		// compared equal.
		a = n1.CompareTo(other.n1);
		// Zero means the fields so far are tied, so the next field must break the tie. Any nonzero
		// value ends the comparison at this depth.
		if (a == 0) 
		{
			a = n2.CompareTo(other.n2);
			if (a == 0) 
			{
				a = n3.CompareTo(other.n3);
				if (a == 0) 
				{
					a = n4.CompareTo(other.n4);
					if (a == 0) 
					{
						a = n5.CompareTo(other.n5);
						if (a == 0) 
						{
							a = n6.CompareTo(other.n6);
							if (a == 0) 
							{
								a = n7.CompareTo(other.n7);
								if (a == 0) 
								{
									a = n8.CompareTo(other.n8);
									if (a == 0) 
									{
										a = n9.CompareTo(other.n9);
										if (a == 0) 
										{
											a = n10.CompareTo(other.n10);
											if (a == 0) 
											{
												a = n11.CompareTo(other.n11);
												if (a == 0) 
												{
													a = n12.CompareTo(other.n12);
													if (a == 0) 
													{
														a = n13.CompareTo(other.n13);
														if (a == 0) 
														{
															a = n14.CompareTo(other.n14);
															if (a == 0) 
															{
																a = n15.CompareTo(other.n15);
																if (a == 0) 
																{
																	a = n16.CompareTo(other.n16);
																	if (a == 0) 
																	{
																		a = n17.CompareTo(other.n17);
																		if (a == 0) 
																		{
																			a = n18.CompareTo(other.n18);
																			if (a == 0) 
																			{
																				// Reaching here means n1 through n18 are all equal.
																				// The same pattern continues field by field down to
																				// n66.
																				a = n19.CompareTo(other.n19);
																				if (a == 0) 
																				{
																					a = n20.CompareTo(other.n20);
																					if (a == 0) 
																					{
																						a = n21.CompareTo(other.n21);
																						if (a == 0) 
																						{
																							a = n22.CompareTo(other.n22);
																							if (a == 0) 
																							{
																								a = n23.CompareTo(other.n23);
																								if (a == 0) 
																								{
																									a = n24.CompareTo(other.n24);
																									if (a == 0) 
																									{
																										a = n25.CompareTo(other.n25);
																										if (a == 0) 
																										{
																											a = n26.CompareTo(other.n26);
																											if (a == 0) 
																											{
																												a = n27.CompareTo(other.n27);
																												if (a == 0) 
																												{
																													a = n28.CompareTo(other.n28);
																													if (a == 0) 
																													{
																														a = n29.CompareTo(other.n29);
																														if (a == 0) 
																														{
																															a = n30.CompareTo(other.n30);
																															if (a == 0) 
																															{
																																a = n31.CompareTo(other.n31);
																																if (a == 0) 
																																{
																																	a = n32.CompareTo(other.n32);
																																	if (a == 0) 
																																	{
																																		a = n33.CompareTo(other.n33);
																																		if (a == 0) 
																																		{
																																			a = n34.CompareTo(other.n34);
																																			if (a == 0) 
																																			{
																																				a = n35.CompareTo(other.n35);
																																				if (a == 0) 
																																				{
																																					a = n36.CompareTo(other.n36);
																																					if (a == 0) 
																																					{
																																						a = n37.CompareTo(other.n37);
																																						if (a == 0) 
																																						{
																																							a = n38.CompareTo(other.n38);
																																							if (a == 0) 
																																							{
																																								a = n39.CompareTo(other.n39);
																																								if (a == 0) 
																																								{
																																									// Reaching here means n1 through n39 match, so only
																																									// n40 and later fields can still tell the two
																																									// structs apart.
																																									a = n40.CompareTo(other.n40);
																																									if (a == 0) 
																																									{
																																										a = n41.CompareTo(other.n41);
																																										if (a == 0) 
																																										{
																																											a = n42.CompareTo(other.n42);
																																											if (a == 0) 
																																											{
																																												a = n43.CompareTo(other.n43);
																																												if (a == 0) 
																																												{
																																													a = n44.CompareTo(other.n44);
																																													if (a == 0) 
																																													{
																																														a = n45.CompareTo(other.n45);
																																														if (a == 0) 
																																														{
																																															a = n46.CompareTo(other.n46);
																																															if (a == 0) 
																																															{
																																																a = n47.CompareTo(other.n47);
																																																if (a == 0) 
																																																{
																																																	a = n48.CompareTo(other.n48);
																																																	if (a == 0) 
																																																	{
																																																		a = n49.CompareTo(other.n49);
																																																		if (a == 0) 
																																																		{
																																																			a = n50.CompareTo(other.n50);
																																																			if (a == 0) 
																																																			{
																																																				a = n51.CompareTo(other.n51);
																																																				if (a == 0) 
																																																				{
																																																					a = n52.CompareTo(other.n52);
																																																					if (a == 0) 
																																																					{
																																																						a = n53.CompareTo(other.n53);
																																																						if (a == 0) 
																																																						{
																																																							a = n54.CompareTo(other.n54);
																																																							if (a == 0) 
																																																							{
																																																								a = n55.CompareTo(other.n55);
																																																								if (a == 0) 
																																																								{
																																																									a = n56.CompareTo(other.n56);
																																																									if (a == 0) 
																																																									{
																																																										a = n57.CompareTo(other.n57);
																																																										if (a == 0) 
																																																										{
																																																											a = n58.CompareTo(other.n58);
																																																											if (a == 0) 
																																																											{
																																																												a = n59.CompareTo(other.n59);
																																																												if (a == 0) 
																																																												{
																																																													// Reaching here means n1 through n59 match. The last
																																																													// eight fields settle the order.
																																																													a = n60.CompareTo(other.n60);
																																																													if (a == 0) 
																																																													{
																																																														a = n61.CompareTo(other.n61);
																																																														if (a == 0) 
																																																														{
																																																															a = n62.CompareTo(other.n62);
																																																															if (a == 0) 
																																																															{
																																																																a = n63.CompareTo(other.n63);
																																																																if (a == 0) 
																																																																{
																																																																	a = n64.CompareTo(other.n64);
																																																																	if (a == 0) 
																																																																	{
																																																																		a = n65.CompareTo(other.n65);
																																																																		if (a == 0) 
																																																																		{
																																																																			a = n66.CompareTo(other.n66);
																																																																			if (a == 0) 
																																																																			{
																																																																				// Only when n1 through n66 all tie does n67 decide,
																																																																				// and its result is returned directly, including
																																																																				// zero when the structs are fully equal. Zero
																																																																				// therefore comes back exactly when Equals would
																																																																				// return true.
																																																																				return n67.CompareTo(other.n67);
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
		// Reached when some field from n1 to n66 differed. a is that field's nonzero comparison
		// result, negative when this struct sorts first and positive when other does.
		return a;
	}
}
