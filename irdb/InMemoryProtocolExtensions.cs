/*
 * Extension method that sorts InMemoryProtocol values into killable or not: a fixed set of
 * execute, prepare, parse, cursor-fetch and drop-statement operations gives true, and every other
 * value falls through to false.
 */
namespace irdb
{
	public static class InMemoryProtocolExtensions
	{
		public static bool isKillableOperation(this InMemoryProtocol lastOp)
		{
			switch (lastOp)
			{
				case InMemoryProtocol.CREATE_CURSOR:
				case InMemoryProtocol.DROP_STATEMENT:
				case InMemoryProtocol.EXECUTE:
				case InMemoryProtocol.EXECUTE_WITH_TAG:
				case InMemoryProtocol.EXECUTE_SP_WITH_PARAMS:
				case InMemoryProtocol.EXECUTE_TEMPDB:
				case InMemoryProtocol.EXECUTE_WITH_PARAMS:
				case InMemoryProtocol.PARSE_WITH_PARAMS:
				case InMemoryProtocol.FETCH_FROM_CURSOR:
				case InMemoryProtocol.PREPARE_STATEMENT:
				case InMemoryProtocol.STATEMENT_CREATE_CURSOR:
				case InMemoryProtocol.STATEMENT_EXECUTE:
				case InMemoryProtocol.STATEMENT_EXECUTE_WITH_TAG:
					return true;
			}
			// Any value not named above, including any enum value without a case, counts as not
			// killable.
			return false;
		}
	}
}
