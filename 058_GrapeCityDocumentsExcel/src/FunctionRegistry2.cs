/*
 * Counts how often each function is called, in one shared registry keyed by the first entry of the
 * function's ParameterNames. RecordCall looks up that key, creates a CallStatistic with a zero
 * count on first sight, and increments the count; the registry is only ever filled through this
 * call.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;


namespace GrapeCity.Documents.Excel
{
    internal class FunctionRegistry2
    {
        public static FunctionRegistry2 Instance { get { return instance; } }

        private readonly IDictionary<string, CallStatistic> entries = new ConcurrentDictionary<string, CallStatistic>();

        protected FunctionRegistry2()
        {

        }

        public IDictionary<string, CallStatistic> Entries
        {
            get { return this.entries; }
        }

        /// <summary>
        /// Synchronized on a static method locks on the type, so the lookup-then-add and the
        /// increment of Count run for one caller at a time; Conditional("DEBUG") removes each call
        /// site from builds without DEBUG defined.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        [Conditional("DEBUG")]
        public static void RecordCall(FunctionCallInfo function)
        {
            var name = function.ParameterNames[0];
            CallStatistic cv;

            if (!Instance.Entries.TryGetValue(name, out cv))
            {
                cv = new CallStatistic() { Name = name };
                Instance.Entries.Add(name, cv);
            }

            cv.Count++;
        }

        static readonly FunctionRegistry2 instance = new FunctionRegistry2();
    }

    internal class CallStatistic
    {
        private string name;
        private long count;

        public string Name { get { return this.name; } set { this.name = value; } }
        public long Count { get { return this.count; } set { this.count = value; } }
    }
}
