/*
 * Finds the outermost ContainerControl above a control.
 */
using System.Windows.Forms;

#nullable disable

internal static class ControlExtensions
{
  internal static ContainerControl GetContainerControl(this Control control)
  {
    object parent = control.Parent;
    ContainerControl containerControl = null;
    // The loop stops at the first parent that is not a container, so containers above it are never
    // reached. If the direct parent is not a container, the result is null.
    while (parent is ContainerControl current)
    {
      containerControl = current;
      parent = containerControl.Parent;
    }
    return containerControl;
  }
}
