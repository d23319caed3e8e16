using System.IO;

namespace irdb
{
    /// <summary>
    /// Tables written to a file of their own by InMemoryDatabase.flush (or a DiskCombiner) and dropped from memory.
    /// The next save copies the file into the save file and merges its block index.
    /// </summary>
    public class FlushedTables
    {
        public string fileName;
        public int tables;
        /// <summary>
        /// Positions stay relative to the start of fileName until they are merged into a save.
        /// </summary>
        public BlockStats blockstats;

        public void deleteFile()
        {
            // An unset or missing file is left alone, so calling this again does nothing.
            if (fileName != null && File.Exists(fileName))
                File.Delete(fileName);
        }
    }
}
