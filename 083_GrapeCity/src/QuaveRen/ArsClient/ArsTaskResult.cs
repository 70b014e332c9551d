/*
 * Pairs a result value with an error message; Success is true whenever Error is null or empty.
 */
using System;

namespace GrapeCity.QuaveRen.ArsClient
{
    public class ArsTaskResult<T>
    {
        public T Result { get; set; }

        public string Error { get; set; }

        public bool Success
        {
            get { return String.IsNullOrEmpty(Error); }
        }
    }
}
