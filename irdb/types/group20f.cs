/*
 * Holds twenty long values as one value type usable as a hash key or sort key. The == and !=
 * operators and the object overload of Equals all defer to the typed Equals, which compares the
 * fields one by one. GetHashCode combines the twenty field hashes into an int with fixed weights,
 * and CompareTo orders values by n1, then n2, and so on to n20. Equality and ordering use the same
 * fields and exact comparison, so CompareTo is zero exactly when Equals is true.
 */
using System;

namespace irdb
{
    public struct group20f : IEquatable<group20f>, IComparable<group20f>
    {
        /// <summary>
        /// Each pk goes to nk. Reordering the arguments changes both equality and the value's
        /// position in a sort.
        /// </summary>
        public group20f(long p1, long p2, long p3, long p4, long p5, long p6, long p7, long p8, long p9, long p10, long p11, long p12, long p13, long p14, long p15, long p16, long p17, long p18, long p19, long p20)
        {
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
        }
        /// <summary>
        /// These fields are public and writable, yet all twenty define equality, hash and order.
        /// Changing one while the value is a key in a hash table or sorted set misplaces it.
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

        /// <summary>
        /// Generated Equals
        /// </summary>
        /// <param name="that"></param>
        /// <returns></returns>
        public override bool Equals(object that)
        {
            // Null and boxed objects of other types fail the is test and yield false, so the
            // unboxing cast cannot throw.
            if (!(that is group20f))
                return false;
            return Equals((group20f)that);
        }
        public bool Equals(group20f that)
        {
            // Stops at the first mismatched pair and returns true only when all twenty fields
            // match.
            return n1 == that.n1 && n2 == that.n2 && n3 == that.n3 && n4 == that.n4 && n5 == that.n5 && n6 == that.n6 && n7 == that.n7 && n8 == that.n8 && n9 == that.n9 && n10 == that.n10 && n11 == that.n11 && n12 == that.n12 && n13 == that.n13 && n14 == that.n14 && n15 == that.n15 && n16 == that.n16 && n17 == that.n17 && n18 == that.n18 && n19 == that.n19 && n20 == that.n20;
        }

        /// <summary>
        /// Generated equality operator.
        /// </summary>
        public static bool operator ==(group20f lhs, group20f rhs)
        {
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Generated inequality operator.
        /// </summary>
        public static bool operator !=(group20f lhs, group20f rhs)
        {
            return !lhs.Equals(rhs);
        }
        /// <summary>
        /// Generated GetHashCode()
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Writing hk for the hash of nk, the result is h1 + 37*h2 + ... + 509*h19 + 557*h20 in
            // int arithmetic, wrapping on overflow under the default unchecked context. With h2 =
            // h20 = 1 and the rest 0, the result is 37 + 557 = 594.
            return n1.GetHashCode()
                  + n2.GetHashCode() * 37
                 + n3.GetHashCode() * 59
                + n4.GetHashCode() * 79
               + n5.GetHashCode() * 103
              + n6.GetHashCode() * 131
             + n7.GetHashCode() * 157
            + n8.GetHashCode() * 181
           + n9.GetHashCode() * 211
          + n10.GetHashCode() * 239
         + n11.GetHashCode() * 269
        + n12.GetHashCode() * 293
       + n13.GetHashCode() * 331
      + n14.GetHashCode() * 359
     + n15.GetHashCode() * 389
    + n16.GetHashCode() * 421
   + n17.GetHashCode() * 449
  + n18.GetHashCode() * 479
 + n19.GetHashCode() * 509
+ n20.GetHashCode() * 557;
        }

        /// <summary>
        /// Generated CompareTo.
        /// </summary>
        public int CompareTo(group20f other)
        {
            int c;
            // The first field that differs decides the sign, and later fields are never read once
            // one does.
            c = n1.CompareTo(other.n1);
            if (c != 0) return c;
            c = n2.CompareTo(other.n2);
            if (c != 0) return c;
            c = n3.CompareTo(other.n3);
            if (c != 0) return c;
            c = n4.CompareTo(other.n4);
            if (c != 0) return c;
            c = n5.CompareTo(other.n5);
            if (c != 0) return c;
            c = n6.CompareTo(other.n6);
            if (c != 0) return c;
            c = n7.CompareTo(other.n7);
            if (c != 0) return c;
            c = n8.CompareTo(other.n8);
            if (c != 0) return c;
            c = n9.CompareTo(other.n9);
            if (c != 0) return c;
            c = n10.CompareTo(other.n10);
            if (c != 0) return c;
            c = n11.CompareTo(other.n11);
            if (c != 0) return c;
            c = n12.CompareTo(other.n12);
            if (c != 0) return c;
            c = n13.CompareTo(other.n13);
            if (c != 0) return c;
            c = n14.CompareTo(other.n14);
            if (c != 0) return c;
            c = n15.CompareTo(other.n15);
            if (c != 0) return c;
            c = n16.CompareTo(other.n16);
            if (c != 0) return c;
            c = n17.CompareTo(other.n17);
            if (c != 0) return c;
            c = n18.CompareTo(other.n18);
            if (c != 0) return c;
            c = n19.CompareTo(other.n19);
            if (c != 0) return c;
            c = n20.CompareTo(other.n20);
            // Only n20 remains after nineteen ties, and its comparison is returned as the final
            // result.
            return c;
        }
    }
}
