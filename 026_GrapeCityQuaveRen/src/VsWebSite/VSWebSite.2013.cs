/*
 * Declares COM interop views of web site projects, matched to native objects by the fixed GUID on
 * each interface. VSWebSite exposes the site's project, URL, Refresh and WaitUntilReady.
 * VSWebProjectItem wraps a project item with Load, Unload and its RelatedFiles, a countable,
 * enumerable collection of project items.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace VsWebSite
{
    /// <summary>
    /// The GUID, member order and DispId values must match the COM definition, or calls bind to the
    /// wrong members.
    /// </summary>
    [ComImport, Guid("7C55A332-A2EC-4387-A242-CD1B9A29F1D2"), TypeIdentifier, DefaultMember("Count")]
    public interface RelatedFiles : System.Collections.IEnumerable
    {
        [DispId(0)]
        int Count { [DispId(0), MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        EnvDTE.ProjectItem Item([In] int index);
    }

    [ComImport, TypeIdentifier, Guid("C77EB2D2-F01E-4C87-8C91-262213C40B31")]
    public interface VSWebProjectItem
    {
        [DispId(2)]
        EnvDTE.ProjectItem ProjectItem { [DispId(2), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
        void Load();

        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        void Unload();

        [DispId(9)]
        RelatedFiles RelatedFiles { [DispId(9), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    [ComImport, TypeIdentifier, DefaultMember("URL"), Guid("70758CA4-91F8-46AD-80A7-73BC21BAE68B")]
    public interface VSWebSite
    {
        [DispId(2)]
        EnvDTE.Project Project { [DispId(2), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// DispId 0 marks URL as the dispatch default member, agreeing with DefaultMember("URL") on
        /// the interface.
        /// </summary>
        [DispId(0)]
        string URL { [DispId(0), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        void Refresh();

        [DispId(15), MethodImpl(MethodImplOptions.InternalCall)]
        void WaitUntilReady();
    }
}
