/*
 * Lookup strategies with fixed int codes: field lookups, binary search, hash search.
 */
namespace irdb;

public enum InSubAlgorithmType : int
{
	DBFieldLookup = 0,
	BinarySearch = 1,
	HashSearch = 2,
	DBFieldLookupBytes = 3
}
