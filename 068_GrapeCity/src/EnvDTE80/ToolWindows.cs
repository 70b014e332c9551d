/*
 * Declares a COM-imported interface found by its Guid. TypeIdentifier lets it stand in for the
 * embedded interop type of the same identity.
 */
namespace EnvDTE80
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Reflection;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;
  
  
  /// <include file='doc\ToolWindows.uex' path='docs/doc[@for="ToolWindows"]/*' />
  [ComImport]
  [Guid("19AC6F68-3019-4D65-8D98-404DFB96B8E2")]
  [TypeIdentifier]
  [DefaultMember("GetToolWindow")]
  public interface ToolWindows
  {
    /// <summary>
    /// Marshalled as IDispatch, so the window comes back as a late-bound object.
    /// </summary>
    [return: MarshalAs(UnmanagedType.IDispatch)]
    [DispId(0)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    object GetToolWindow([MarshalAs(UnmanagedType.BStr)] string Name);
    
    /// <summary>
    /// DispId 8 appears on both the property and its getter.
    /// </summary>
    [DispId(8)]
    EnvDTE.UIHierarchy SolutionExplorer
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(8)]
      [return: MarshalAs(UnmanagedType.Interface)]
      get;
    }
  }
}
