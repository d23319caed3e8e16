namespace irdb
{
    /// <summary>
    /// Counts the server connections currently running a command on the database with this identifier
    /// (InMemoryDatabase.getDBIdentifier()). The server passes ServerClient.countActiveConnections, so that
    /// a reload or save waits for, or shreds when idle, the database copy being replaced.
    /// </summary>
    public delegate long CountServerConnections(long databaseIdentifier);
}
