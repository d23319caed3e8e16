/*
 * Public-field record of one database's load status, estimated size, load time, and loaded and
 * current file details.
 */
using System;

namespace irdb
{
	public class DBStats
	{
		public string dbName;

		public LoadStatus loadStatus;

		public long estimatedSize;

		public DateTime loadedTime;

		public DateTime loadedFileCreated;

		public long loadedFileSize;

		public DateTime currentFileCreated;

		public long currentFileSize;
	}
}
