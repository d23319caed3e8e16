namespace irdb;

/// <summary>
/// How the rows of several queries are combined. NONE has the same value as UNION_ALL, so a switch
/// cannot list both as separate cases.
/// </summary>
public enum SetOperation
{
	UNION_ALL,
	UNION,
	INTERSECT,
	EXCEPT,
	UNION_ALL_NOLASTNULL,
	NONE = UNION_ALL // a single query: its rows as they are, like UNION ALL
}
