using System.IO;

namespace irdb
{
    /// <summary>
    /// Access to the database files (InMemoryDatabase.genericFileIO); DefaultFileIO uses the local file system.
    /// </summary>
    public interface GenericFileIO
    {
        /// <summary>
        /// Replacing DefaultFileIO changes how every database file is found and opened.
        /// </summary>
        Stream openFile(string fileName);

        GenericFileInfo getFileInfo(string fileName);

        string getFileNameWithoutExtension(string fullName);

        bool directoryExists(string data_dir);

        string[] getDatabaseFiles(string data_dir);
    }
}
