namespace GrapeCity.Win.Spread.Protocol.Names
{
    /// <summary>
    /// Notification names sent one way, with no reply expected. Begin and End must come in pairs so
    /// the host knows when a modal dialog loop starts and stops.
    /// </summary>
    public static class NotificationNames
    {
        public const string BeginModalMessageLoop = "FarPoint.Win.Spread.RalraNo/BeginModalMessageLoop";
        public const string EndModalMessageLoop = "FarPoint.Win.Spread.RalraNo/EndModalMessageLoop";
        /// <summary>
        /// Chart controls send their own pair under FpChart; they are not interchangeable with the
        /// RalraNo names.
        /// </summary>
        public const string BeginModalMessageLoopFpChart = "FarPoint.Win.Chart.FpChart/BeginModalMessageLoop";
        public const string EndModalMessageLoopFpChart = "FarPoint.Win.Chart.FpChart/EndModalMessageLoop";
    }      
}
