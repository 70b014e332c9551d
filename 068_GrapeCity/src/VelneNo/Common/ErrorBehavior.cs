/*
 * Chooses whether an error surfaces as a message, an exception, or not at all.
 */
namespace VelneNo.Common
{
    using System;

    internal enum ErrorBehavior
    {
        Message,
        Exception,
        None
    }
}
