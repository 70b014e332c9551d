using System;
using System.CodeDom;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;
using System.Threading;

using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Extensions
{
  public static class EnumerableExtension
  {
    /// <summary>
    /// Yields at most <paramref name="count"/> items of the list, starting at <paramref name="startIndex"/>.
    /// </summary>
    /// <typeparam name="T">Type of list elements.</typeparam>
    /// <param name="list">List to enumerate.</param>
    /// <param name="startIndex">index to enumerate from.</param>
    /// <param name="count">Number of items to enumerate.</param>
    public static IEnumerable<T> Range<T>(this IList<T> list, int startIndex, int count)
    {
      // Both bounds are checked, so a range past the end stops at list.Count; for example
      // startIndex 8, count 5 on 10 items yields items 8 and 9.
      for (int i = startIndex; i < list.Count && i < startIndex + count; i++)
        yield return list[i];
    }

    /// <summary>
    /// Process IEnumerable in dedicated thread
    /// </summary>
    /// <remarks>
    /// This method does not really guarantee that enumeration will terminate immediately after cancellation.
    /// There could be unenumerated elements dangling in the queue.
    /// </remarks>
    public static IEnumerable<T> ForceInBackground<T>(this IEnumerable<T> src, CancellationToken cancellationToken)
    {
      // buffered enumeration is used here.
      // we never know how much time will eat next do loop body:
      // for example fetching new batch from server may take several seconds
      // we need to be responsive and stop processing ASAP if cancel requested

      var buffer = new ConcurrentQueue<T>();
      ManualResetEvent readyEvent = new ManualResetEvent(false);
      ManualResetEvent stopEvent = new ManualResetEvent(false);

      Exception iteratorException = null;

      // Runs on the worker thread: every item is queued before readyEvent is raised, and stopEvent
      // is always set last, even after an exception, so the consumer loop ends.
      void iterateInBackground(object o)
      {
        try
        {
          foreach (var val in src)
          {
            buffer.Enqueue(val);
            readyEvent.Set();
            // Cancellation is checked only after each item, so a slow source step still completes
            // before the worker stops.
            if (cancellationToken.IsCancellationRequested)
              break;
          }
        }
        catch (Exception e)
        {
          iteratorException = e;
        }
        stopEvent.Set();
      }

      var iteratorThread = new Thread(iterateInBackground);
      try
      {
        iteratorThread.Start();

        var handles = new WaitHandle[] { readyEvent, stopEvent };
        var waitResult = 0;

        do
        {
          while (buffer.Count > 0 && buffer.TryDequeue(out T val1))
            yield return val1;
          // Reset after draining; an item queued between the drain and the reset is still picked
          // up by the final drain after stopEvent.
          readyEvent.Reset();
        }
        while ((waitResult = WaitHandle.WaitAny(handles, TimeSpan.FromMinutes(10))) == 0);

        if (waitResult == WaitHandle.WaitTimeout)
          throw new TimeoutException();

        while (buffer.Count > 0 && buffer.TryDequeue(out T val2))
          yield return val2;

        // The source's exception is rethrown on the consumer only after all buffered items have
        // been yielded.
        if (iteratorException != null)
          throw iteratorException;

        iteratorThread.Join(TimeSpan.FromMinutes(10));
      }
      finally
      {
        // Also runs when the consumer stops enumerating early; Abort throws
        // PlatformNotSupportedException on runtimes without it, which is ignored.
        try
        {
          if (iteratorThread.IsAlive)
            iteratorThread.Abort();
        }
        catch (PlatformNotSupportedException)
        {
        }
      }
    }

    /// <summary>
    /// IEnumerable wrapper for cancellation token
    /// </summary>
    public static IEnumerable<T> WithCancellation<T>(this IEnumerable<T> items, CancellationToken token)
    {
      foreach (var item in items)
      {
        // The token is checked after the next item is fetched, so that fetch happens even once
        // cancelled; the sequence then ends quietly.
        if (token.IsCancellationRequested)
        {
          yield break;
        }

        yield return item;
      }
    }

    /// <summary>
    /// IEnumerable wrapper for cancellation token
    /// </summary>
    public static IEnumerable<T> ThrowIfCancelled<T>(this IEnumerable<T> items, CancellationToken token)
    {
      foreach (var item in items)
      {
        // Unlike WithCancellation, this throws OperationCanceledException instead of ending
        // quietly.
        token.ThrowIfCancellationRequested();

        yield return item;
      }
    }

    /// <summary>
    /// Yields items round-robin: first items of every sequence, then second items, and so on; for
    /// {a1,a2} and {b1} the order is a1, b1, a2.
    /// </summary>
    public static IEnumerable<T> SelectManyTransposed<T>(this IEnumerable<IEnumerable<T>> src)
    {
      // All enumerators are created up front, so src itself is enumerated once and fully.
      var enumerators = src.Select(e => e.GetEnumerator()).ToArray();

      try
      {
        var hasNext = false;
        do
        {
          hasNext = false;
          foreach (var e in enumerators)
          {
            // A finished enumerator keeps being asked for MoveNext in later rounds; the loop stops
            // only when a whole round yields nothing.
            if (e.MoveNext())
            {
              yield return e.Current;
              hasNext = true;
            }
          }
        }
        while (hasNext);
      }
      finally
      {
        // Disposes every enumerator even when the consumer stops early.
        Array.ForEach(enumerators, e => e.Dispose());
      }
    }
  }

  /// <summary>
  /// IServiceProvider extension that uses generics to retrieve services.
  /// </summary>
  public static class ServiceProviderExtension
  {
    /// <summary>
    /// Gets the service object of the specified type.
    /// </summary>
    /// <typeparam name="T">The type of service to be retrieved.</typeparam>
    /// <param name="provider">The IServiceProvider interface provided from this extension method.</param>
    /// <returns>
    /// A service object of type T or null if there is no such service.
    /// </returns>
    public static T GetService<T>(this IServiceProvider provider) where T : class
    {
      // A null provider, a missing service, or one not of type T all give null.
      return provider == null ? null : provider.GetService(typeof(T)) as T;
    }
  }
}
