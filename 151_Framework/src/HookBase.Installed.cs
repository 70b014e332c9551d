using System;

/// <summary>The part of HookBase its install and dispose paths read, written from them.</summary>
internal abstract partial class HookBase
{
    /// <summary>True between Install and Uninstall: the hook handle is held.</summary>
    public bool Installed
    {
        get { return _hookHandle != IntPtr.Zero; }
    }
}
