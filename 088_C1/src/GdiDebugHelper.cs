/*
 * Debug tracing hooks for GDI object creation, deletion and trace sessions; being Conditional on
 * DEBUG, calls to them are dropped from builds without that symbol, and their bodies are empty.
 */
#nullable disable
using System.Diagnostics;

/// <summary>
/// Class encapsulating logging/debug helper methods.
/// </summary>
internal sealed class GdiDebugHelper
{
  [Conditional("DEBUG")]
  internal static void TraceCreate(C1.Framework.Drawing.Gdi.GdiObject obj)
  {
  }

  [Conditional("DEBUG")]
  internal static void TraceDelete(C1.Framework.Drawing.Gdi.GdiObject obj)
  {
  }

  [Conditional("DEBUG")]
  public static void BeginTrace()
  {
  }

  [Conditional("DEBUG")]
  public static void EndTrace()
  {
  }
}
