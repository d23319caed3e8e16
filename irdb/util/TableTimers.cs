namespace irdb
{
    /// <summary>
    /// The timers of loading or saving one table (or, summed, of all tables: InMemoryDatabase.loadTimers/saveTimers):
    /// total time, value lists (xref), compiled row values and the null setup after loading.
    /// </summary>
    public class TableTimers
    {
        public Timer total;
        public Timer xref;
        public Timer values;
        public Timer nullsetup;

        /// <summary>
        /// The name prefixes each timer's label, so "t" gives "t Total", "t Xref" and so on.
        /// </summary>
        public TableTimers(string name)
        {
            total = new Timer(name + " Total");
            xref = new Timer(name + " Xref");
            values = new Timer(name + " Values");
            nullsetup = new Timer(name + " Null Setup");
        }

        public void addElapsed(TableTimers timers)
        {
            // A null set adds nothing, so a table without timers can still be summed.
            if (timers == null)
                return;
            total.addElapsed(timers.total);
            xref.addElapsed(timers.xref);
            values.addElapsed(timers.values);
            nullsetup.addElapsed(timers.nullsetup);
        }

        public void reset()
        {
            total.reset();
            xref.reset();
            values.reset();
            nullsetup.reset();
        }

        public void displayTimings()
        {
            // Timings are always shown in the order total, xref, values, null setup.
            total.displayTimings();
            xref.displayTimings();
            values.displayTimings();
            nullsetup.displayTimings();
        }
    }
}
