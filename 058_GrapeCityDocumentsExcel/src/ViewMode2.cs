/*
 * Sheet view mode; Normal is 0, the default, and Split is 1.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum ViewMode2
    {
        Normal = 0x00,
        
        Split  = 0x01
    }
}
