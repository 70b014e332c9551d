/*
 * Names the selectable visual themes, plus None and Custom.
 */
namespace VelneNo.Common
{
    internal enum XPThemeName
    {
        None,
        Blue,
        HomeStead,
        Metallic,
        Custom
    }
}
