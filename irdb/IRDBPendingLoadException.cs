/*
 * Exception that sets no message or data, so only its type signals anything.
 */
using System;

namespace irdb
{
	public class IRDBPendingLoadException : Exception
	{
		public IRDBPendingLoadException()
		{
		}
	}
}
