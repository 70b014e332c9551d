/*
 * Flags for allowed selection shapes; the implicit values None=0, Stream=1, Block=2 let Stream |
 * Block combine as 3.
 */
namespace VelneNo.Editor
{
    using System;

    [Flags]
    internal enum AllowedSelectionMode
    {
        None,
        Stream,
        Block
    }
}
