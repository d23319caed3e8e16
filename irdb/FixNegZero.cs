using System.Linq;

namespace irdb
{
    /**
     * Static utiltiy class for fixing -0.0, +0.0 bugs of double and floats
     * existing in early versions of IRDB
     * fixNegZero(ImMemoryColumnBase) will detect fix these bugs
     * if the table that uses the columnToCheck is in persistance
     * the next time the table is loaded from persistance, this bug shouldn't reappear
     */
    public class FixNegZero
    {
        public static void fixNegZero(InMemoryColumnBase columnToCheck)
        {
            #region Fix Double Columns
            // The type-name match ignores case; a column matching neither branch is left
            // untouched.
            if (string.Compare(columnToCheck.getDataType(), "System.Double", true) == 0)
            {
                var fltCol = (InMemoryColumn<double>)(object)columnToCheck;
                if (containsNegZeroBug(fltCol))
                {
                    ConLogger.WriteLine("Extra Zero Values detected in " + columnToCheck.getTableName() + " " + columnToCheck.getColumnName());
                    fltCol.decompileColumn2D(); // remove the zero's
                    fltCol.compile();
                    // A second failure is only logged; nothing is thrown and no retry is made.
                    if (containsNegZeroBug(fltCol))
                    {
                        ConLogger.WriteLine("Fix failed");
                    }
                }  
            }
            #endregion
            #region Fix Float Columns
            else if (string.Compare(columnToCheck.getDataType(), "System.Float", true) == 0)
            {
                var dblCol = (InMemoryColumn<float>)(object)columnToCheck;
                if (containsNegZeroBug(dblCol))
                {
                    ConLogger.WriteLine("Extra Zero Values detected in " + columnToCheck.getTableName() + " " + columnToCheck.getColumnName());
                    dblCol.decompileColumn2D(); // remove the zero's
                    dblCol.compile();
                    if (containsNegZeroBug(dblCol))
                    {
                        ConLogger.WriteLine("Fix failed");
                    }
                } 
            }
            #endregion
        }
        public static bool containsNegZeroBug(InMemoryColumn<double> columnToCheck) 
        {
            if (columnToCheck.isCompiled()) // decompiled don't check
            {
                var outerValArray = (double[])columnToCheck.getXref();
                // findIndex returns a position in the same array that getXref returned, so
                // neighbours can be read directly.
                int index = columnToCheck.findIndex(0.0);
                if (index >= 0 && index < columnToCheck.getValueCount())
                {
                    if (index >= 1)
                    {
                        // IEEE comparison treats -0.0 and 0.0 as equal, so a neighbouring zero of
                        // either sign is caught. For example, with values {-1.0, -0.0, 0.0, 2.0},
                        // if findIndex returns 2, position 1 compares equal to 0.0 and the result
                        // is true.
                        if (outerValArray[index - 1] == 0.0)
                        {
                            return true;
                        }
                    }
                    // The upper bound is getValueCount, not the array length.
                    if (index + 1 < columnToCheck.getValueCount())
                    {
                        if (outerValArray[index + 1] == 0.0)
                        {
                            return true;
                        }
                    }
                }
            }
            // This is also the result when no zero is found or the column is not compiled.
            return false;
        }
        public static bool containsNegZeroBug(InMemoryColumn<float> columnToCheck)
        {
            if (columnToCheck.isCompiled()) // decompiled don't check
            {
                var outerValArray = (float[])columnToCheck.getXref();
                int index = columnToCheck.findIndex(0.0F);
                if (index >= 0 && index < columnToCheck.getValueCount())
                {
                    if (index >= 1)
                    {
                        if (outerValArray[index - 1] == 0.0F)
                        {
                            return true;
                        }
                    }
                    if (index + 1 < columnToCheck.getValueCount())
                    {
                        if (outerValArray[index + 1] == 0.0F)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
