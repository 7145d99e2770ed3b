namespace ExitGames.Client.DemoParticle
{
    /// <summary>
    /// Class to handle interval counting.
    /// </summary>
    public class TimeKeeper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TimeKeeper"/> class.
        /// </summary>
        /// <param name="interval">The interval.</param>
        public TimeKeeper(int interval)
        {
            this.IsEnabled = true;
            this.Interval = interval;
        }

        /// <summary>
        /// If this TimeKeeper should execute. This will override enabled or interval.
        /// If the value is set to true the enabled interval for this timer has to fail again before ShouldExecute turns true again.
        /// </summary>
        private bool shouldExecute;

        /// <summary>
        /// Interval in millseconds after which to execute this timer.
        /// </summary>
        public int Interval {get;set;}

        /// <summary>
        /// If this timer is enabled.
        /// </summary>
        public bool IsEnabled {get;set;}

        /// <summary>
        /// If this timer should execute.
        /// </summary>
        public bool ShouldExecute
        {
            // True when forced via the setter or when more than Interval ms have passed since the
            // last Reset. A disabled timer never executes. In the default unchecked context the
            // TickCount subtraction wraps, so the elapsed time stays right across a TickCount
            // rollover. Example: Interval 100, last 1000, now 1101 gives true.
            get { return this.IsEnabled && (this.shouldExecute || System.Environment.TickCount - this.lastExecutionTime > this.Interval); }
            set { this.shouldExecute = value; }
        }

        /// <summary>
        /// Reset the interval after which the timer should execute again.
        /// </summary>
        public void Reset()
        {
            // Callers must Reset after executing, otherwise ShouldExecute stays true on every
            // later check.
            this.shouldExecute = false;
            this.lastExecutionTime = System.Environment.TickCount;
        }

        /// <summary>
        /// Last execution time of this TimeKeeper.
        /// </summary>
        private int lastExecutionTime = System.Environment.TickCount;
    }
}
