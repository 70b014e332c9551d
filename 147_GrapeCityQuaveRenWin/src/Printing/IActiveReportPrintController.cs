/*
 * Exposes print-aborted and print-progress events, plus GetDelegates, which returns an array of
 * delegates.
 */
using System;
using GrapeCity.QuaveRen.Printing;
using GrapeCity.QuaveRen.Extensibility.Printing;

namespace GrapeCity.QuaveRen.Win.Printing
{
    internal interface IActiveReportPrintController
    {
        event PrintAbortedEventHandler PrintAborted;
        event PrintProgressEventHandler PrintingProgress;
        Delegate[] GetDelegates();
    }
}
