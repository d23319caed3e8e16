using System;


namespace ConsoleApplication1
{
    /// <summary>
    ///  A simple timer.
    ///  Takes a label in the constructor that is used when displaying
    ///  total elapsed time.
    ///  May be started, stopped multiple times. All Elapsed times will
    ///  be cumulative.
    /// </summary>
    public class Timer
    {
        long elapsed;
        long lastStarted;

        string timerName = "";

        public Timer(string name)
        {
            timerName = name;
        }

        /// <summary>
        ///      Start timer
        /// </summary>
        public void start()
        {
            lastStarted = DateTime.Now.Ticks;
        }

        /// <summary>
        ///     Stop the timer and add elapsed ticks to the total
        /// </summary>
        public void stop()
        {
            elapsed += DateTime.Now.Ticks - lastStarted;
            lastStarted = 0;
        }



        /// <summary>
        ///  Displays total elapsed time with the timer's label.
        /// </summary>
        public void displayTimings()
        {
            Console.WriteLine("{0} Timer : {1}", timerName, elapsed / 10000000.0);
        }
    }
}
