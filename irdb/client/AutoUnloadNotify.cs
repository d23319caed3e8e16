namespace irdb
{
    /// <summary>
    /// Set with InMemoryDBHost.setAutoUnloadNotify by a host that wants a say when an idle database or
    /// tempdb is unloaded by inactivity: canIUnload is asked first, unloadNotification follows the unload.
    /// </summary>
    public interface AutoUnloadNotify
    {
        /// <summary>
        /// Called before an unload by inactivity, with the name of the database or tempdb.
        /// </summary>
        bool canIUnload(string dbName);

        void unloadNotification(string dbName);
    }
}
