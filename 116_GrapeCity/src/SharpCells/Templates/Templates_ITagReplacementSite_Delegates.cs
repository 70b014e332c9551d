/*
 * The handler signature for TagNotFound events, which receive the sender and TagNotFoundEventArgs.
 */
using System;

namespace GrapeCity.SharpCells.Templates
{
    internal delegate void TagNotFoundEventHandler(Object sender, TagNotFoundEventArgs e);
}
