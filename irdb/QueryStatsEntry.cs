/*
 * Records one query's statistics: its SQL, its start time as an OLE Automation date, success or
 * error, cache use and elapsed time. An entry is created when the query starts, and then the
 * setters and finishedQuery are called.
 */
using System;

namespace irdb
{
    public struct QueryStatsEntry
    {
        public double queryExecTime;
        public string sql;
        public double queryStartTime;
        public bool success;
        public string error;
        public bool usedCache;

        public QueryStatsEntry(string sql, DateTime queryStartTime)
        {
            this.sql = sql;
            this.queryStartTime = queryStartTime.ToOADate();
            this.queryExecTime = 0;
            this.error = null;
            this.usedCache = false;
            this.success = false;
        }

        public void setSuccess()
        {
            this.success = true;
            this.error = "";
        }

        public void setError(string error)
        {
            this.success = false;
            this.error = error;
        }

        public void setCached()
        {
            this.usedCache = true;
        }

        public void finishedQuery()
        {
            // OA dates count days, so multiplying by 86400 gives seconds; 0.5 days becomes 43200
            // seconds.
            this.queryExecTime = (DateTime.UtcNow.ToOADate() - this.queryStartTime) * 24 * 60 * 60;
        }
    }
}
