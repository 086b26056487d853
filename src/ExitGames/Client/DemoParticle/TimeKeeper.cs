using System;

namespace ExitGames.Client.DemoParticle
{
    /// <summary>
    /// Interval is in milliseconds, measured with Environment.TickCount from creation or the last
    /// Reset.
    /// </summary>
    public class TimeKeeper
    {
        private bool shouldExecute;
        private int lastExecutionTime = Environment.TickCount;

        public TimeKeeper(int interval)
        {
            this.IsEnabled = true;
            this.Interval = interval;
        }

        public int Interval { get; set; }

        // if the time keeper is not enabled it will never trigger

        public bool IsEnabled { get; set; }

        // checks time since last execution and compares it with the interval

        public bool ShouldExecute
        {
            get
            {
                // Reading changes nothing, so once true it stays true until Reset. Example:
                // Interval 100, reset at tick 5000, gives false at 5100 and true at 5101.
                return this.IsEnabled && (this.shouldExecute || Environment.TickCount - this.lastExecutionTime > this.Interval);
            }
            set
            {
                // Setting true forces a trigger before the interval runs out. Setting false does
                // not restart the timer.
                this.shouldExecute = value;
            }
        }

        // this resets the internal variables to a state like it was just created

        public void Reset()
        {
            this.shouldExecute = false;
            this.lastExecutionTime = Environment.TickCount;
        }
    }
}
