/*
 * Works on an element tree: one helper empties an element's children after disposing their styles,
 * the other searches the tree depth-first for the first image.
 */
using C1.Framework;
using System.Drawing;

#nullable disable

internal static class ElementExtensions
{
  internal static void ClearChildren(this C1.Framework.Element element)
  {
    if (!element.HasChildren)
      return;
    // Each style is disposed before Clear, while the children are still listed. Grandchildren are
    // not visited.
    foreach (C1.Framework.Element child in element.Children)
    {
      if (child.Style != null)
        child.Style.Dispose();
    }
    element.Children.Clear();
  }

  internal static Image FindFirstImage(this C1.Framework.Element element)
  {
    if (element.HasChildren)
    {
      foreach (C1.Framework.Element child in element.Children)
      {
        // A child is tested before its subtree, so the first ImageElement in preorder wins. If
        // that element's Image is null, the search ends with null.
        if (child is ImageElement imageElement)
          return imageElement.Image;
        Image image = child.FindFirstImage();
        if (image != null)
          return image;
      }
    }
    return (Image) null;
  }
}
