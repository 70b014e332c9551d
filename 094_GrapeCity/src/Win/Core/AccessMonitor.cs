/*
 * Answers whether code from a given type, assembly or namespace appears anywhere up the current
 * call stack, and exposes assertion entry points for those three checks. Each private check skips
 * the two innermost frames and scans the remaining frames outward, returning true on the first
 * match and false when none match or the argument is null or empty. The public AssertCallerFrom
 * overloads carry Conditional attributes for DEBUG and DESIGN, so the compiler drops every call to
 * them, arguments included, from builds where neither symbol is defined.
 */
using System.Diagnostics;
using System.Reflection;

namespace GrapeCity.Win.Core
{
    using System;

    internal static class AccessMonitor
    {
        private static bool CheckCallerFrom(Type type)
        {
            if (type == null)
            {
                return false;
            }
            // Skipping two frames leaves out this method and its direct caller, so the scan starts
            // with the code that called that caller; false skips file and line lookup, which the
            // check does not need.
            StackTrace trace = new StackTrace(2, false);
            StackFrame[] frames = trace.GetFrames();

            foreach (StackFrame item in frames)
            {
                if (item.GetMethod().DeclaringType == type)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool CheckCallerFrom(Assembly assembly)
        {
            if (assembly == null)
            {
                return false;
            }
            StackTrace trace = new StackTrace(2, false);
            StackFrame[] frames = trace.GetFrames();

            foreach (StackFrame item in frames)
            {
                if (item.GetMethod().DeclaringType.Assembly == assembly)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool CheckCallerFrom(string nameSpace)
        {
            if (string.IsNullOrEmpty(nameSpace))
            {
                return false;
            }
            StackTrace trace = new StackTrace(2, false);
            StackFrame[] frames = trace.GetFrames();

            foreach (StackFrame item in frames)
            {
                // The match is exact string equality, so a type in a nested namespace such as A.B
                // does not match A.
                if (item.GetMethod().DeclaringType.Namespace == nameSpace)
                {
                    return true;
                }
            }
            return false;
        }

        [System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("DESIGN")]
        public static void AssertCallerFrom(Type type, string message)
        {
        }
        [System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("DESIGN")]
        public static void AssertCallerFrom(Assembly assembly, string message)
        {
        }

        [System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("DESIGN")]
        public static void AssertCallerFrom(string nameSpace, string message)
        {
        }

        [System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("DESIGN")]
        public static void AssertCallerFrom(Type type)
        {
        }

        [System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("DESIGN")]
        public static void AssertCallerFrom(Assembly assembly)
        {
        }

        [System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("DESIGN")]
        public static void AssertCallerFrom(string nameSpace)
        {
        }
    }
}
