namespace irdb;

public enum SetOperation
{
	UNION_ALL,
	UNION,
	INTERSECT,
	EXCEPT,
	UNION_ALL_NOLASTNULL
}
