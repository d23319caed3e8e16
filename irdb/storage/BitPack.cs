using System;

namespace irdb
{
	// Decides how the compiled values of a column are stored.
	// The compiled values of a column run from 0 to valueCount (valueCount itself marks the null / virtual row),
	// they are kept in a byte[] (valueCount < 255), ushort[] (valueCount < 65535) or int[].
	// When bit packing is switched on (ini "bitpack", import "SET BITPACK") and the column has enough rows
	// (ini "bitpack_rowcutoff"), they are kept in a byten / ushortn / intn with noBits bits per row instead,
	// provided that takes fewer bits than the plain array.
	public class BitPack
	{
		public static bool enableBitPacking = false;

		// same size at which a column counts as large elsewhere (parallel compile kicks in at 250000 rows)
		public static int rowsBeforeBitPickingKicksIn = 250000;

		public bool bitPack;
		public int noBits;

		public BitPack(int valueCount, int rows)
		{
			// bits needed to hold every compiled value 0..valueCount (as the column is written to disk), at least 1
			noBits = Math.Max(1, Util.noBits(valueCount + 1L));

			int plainBits;
			// E.g. valueCount 300 needs a ushort array, 16 bits per row.
			if (valueCount < 255)
			{
				plainBits = 8;
			}
			else if (valueCount < 65535)
			{
				plainBits = 16;
			}
			else
			{
				plainBits = 32;
			}

			// Packing must save bits: next to a byte array noBits has to be 7 or fewer.
			bitPack = enableBitPacking && rows >= rowsBeforeBitPickingKicksIn && noBits < plainBits;
		}
	}
}
