namespace irdb
{
    /// <summary>
    /// The result of flushing a table to a file of its own while loading: success, the file, and the block index
    /// of the file (positions relative to its start). InMemoryDatabase.addFlushedTableOnDisk takes it over.
    /// debug shows the column start positions written while tracking them (BinaryWriterArray.markColumn).
    /// </summary>
    public class DiskCombiner
    {
        /// <summary>
        /// This is static, so it is shared by every flush at once.
        /// </summary>
        public static bool debug = false;

        public bool success;
        public string flushedFileName;
        /// <summary>
        /// Positions are relative to flushedFileName. mergeBlockStats adds the offset at which that
        /// file is copied.
        /// </summary>
        public BlockStats blockStats;
    }
}
