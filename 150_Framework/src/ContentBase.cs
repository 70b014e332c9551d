/*
 * Declares an abstract subclass of BackgroundRenderer that adds no members of its own.
 */
using System.Windows.Forms;

internal abstract class ContentBase : BackgroundRenderer
{
}
