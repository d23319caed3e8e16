using System.Collections.Generic;

namespace irdb.sort
{
	public static class Comparers
	{
		// the order values of type T are sorted in: strings follow the collation of the database
		// (InMemoryDatabase.sComparer, see InMemoryDatabase.setCollation), other types their own CompareTo:
		// the order the Join_N structs use (Util.getDefaultComparer)
		public static IComparer<T> getComparer<T>()
		{
			// Both PQuickSort and PQuickSortKV take their default order from here.
			return Util.getDefaultComparer<T>();
		}
	}
}
