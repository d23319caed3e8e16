using System.IO;

namespace irdb
{
    /// <summary>
    /// Plug-in that wraps the streams of database files, e.g. to encrypt them at rest
    /// (loaded by Util.initCustomIO from the customioassembly/customioclassname ini keys).
    /// </summary>
    public interface CustomIO
    {
        Stream constructOutputStream(FileStream fileStream);

        /// <summary>
        /// It must undo what constructOutputStream does, or saved files cannot be read back.
        /// </summary>
        Stream constructInputStream(Stream stream);
    }
}
