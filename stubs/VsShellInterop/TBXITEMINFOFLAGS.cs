// Stand-in for a Visual Studio shell interop enum that no served package holds: the report editor's
// toolbox service (026 VisualStudio/Editor/ToolBoxServiceVS.cs) sets TBXITEMINFO.dwFlags from it.
// The served interop's __TBXITEMINFOFLAGS has no transparency bit, and the shell takes the item's
// transparent colour from TBXITEMINFO.clrTransparent, so the member carries no bit.
namespace Microsoft.VisualStudio.Shell.Interop
{
    public enum _TBXITEMINFOFLAGS : uint
    {
        TBXIF_USETRANSPARENTCOLOR = 0
    }
}
