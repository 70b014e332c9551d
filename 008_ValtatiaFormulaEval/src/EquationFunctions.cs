using System;

namespace Valtatia.FormulaEval
{
    /// <summary>
    /// Adds the functions that read the time a task was triggered to an evaluator, so a formula
    /// such as "Today() - NewTimeSpan(1, 0, 0, 0)" is relative to that time.
    /// </summary>
    public class EquationFunctions
    {
        private readonly DateTime m_dtTimestamp;

        public EquationFunctions(EquationEvaluator evaluator, DateTime timestamp)
        {
            m_dtTimestamp = timestamp;
            evaluator.Functions.Add("Now", new Func<DateTime>(Now));
            evaluator.Functions.Add("Today", new Func<DateTime>(Today));
        }

        /// <summary>
        /// The trigger time
        /// </summary>
        private DateTime Now() { return m_dtTimestamp; }

        /// <summary>
        /// Midnight on the trigger day
        /// </summary>
        private DateTime Today() { return m_dtTimestamp.Date; }
    }
}
