using System.Collections.Generic;

namespace irdb.sort
{
	public static class Comparers
	{
		// the order values of type T are sorted in: strings follow the collation of the database
		// (InMemoryDatabase.sComparer, see InMemoryDatabase.setCollation), other types their own CompareTo
		public static IComparer<T> getComparer<T>()
		{
			if (typeof(T) == typeof(string))
			{
				return (IComparer<T>)(object)InMemoryDatabase.sComparer;
			}
			return Comparer<T>.Default;
		}
	}
}
