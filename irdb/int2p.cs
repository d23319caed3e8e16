/*
 * Holds two public 32-bit integer fields and has no behavior.
 */
using System;

namespace irdb
{
	public class int2p
	{
		public Int32 p1;
		public Int32 p2;

		public int2p()
		{
		}
	}
}
