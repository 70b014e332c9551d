using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
  using System;
  using System.Collections;
  using System.Xml;

  /// <summary>
  /// Represents an ElementKey.
  /// </summary>
  internal class ElementKey : IComparable
  {
    private readonly object[] keyValues;
    private readonly int keyHash;
    internal ElementKey(StyledElement element,
      PseudoSelectors pseudoSelector)
    {
      // Depth starts at 1 for the element itself, and each ancestor walked below adds one.
      int depth = 1;
      XmlNode parent = element.ParentNode;
      int idx = 0;
      string strAttr = string.Empty;

      // Element local attributes.
      foreach (XmlAttribute a in element.Attributes)
      {
        if (!string.IsNullOrEmpty(strAttr))
          strAttr += ";";

        strAttr += a.Name + ":" + a.Value;
      }

      // idx is the element's position among its parent's child nodes, counting text and other
      // non-element nodes; a node with no parent keeps 0.
      if (parent != null)
      {
        foreach (XmlNode child in parent.ChildNodes)
        {
          if (child == element)
            break;
          idx++;
        }
      }

      // Ancestor names and attributes are appended after the element's own attributes, nearest
      // ancestor first, so two elements with the same own attributes but different ancestors give
      // different keys.
      while (parent != null)
      {
        depth++;
        strAttr += "/" + parent.Name + "/";
        // parent is an ancestor to the target element.
        if (parent.Attributes != null)
        {
          foreach (XmlAttribute a in parent.Attributes)
          {
            if (!string.IsNullOrEmpty(strAttr))
              strAttr += ";";

            strAttr += a.Name + ":" + a.Value;
          }
        }

        parent = parent.ParentNode;
      }
      // "none" stands in when the element has neither attributes nor ancestors.
      if (string.IsNullOrEmpty(strAttr))
        strAttr = "none";
      // The order of this array is the order CompareTo uses, and Equals requires both arrays to be
      // the same length.
      this.keyValues = new object[]
                           {
                             idx,
                             depth,
                             element.LocalName,
                             element.InnerText,
                             element.Name,
                             strAttr,
                             element.NodeType,
                             pseudoSelector
                           };
      int hashCode = 0;

      foreach (object obj in this.keyValues)
      {
        // The hash code must not depend globally on the order of the object hash
        // codes. Therefore it's constructed with xor.
        if (obj != null)
          hashCode ^= obj.GetHashCode();
      }

      this.keyHash = hashCode;
    }

    /// <summary>
    /// Returns the HashCode of the underlying object arrays.
    /// </summary>
    /// <returns>An integer which is the hashcode for the object.</returns>
    public override int GetHashCode()
    {
      return this.keyHash;
    }

    /// <summary>
    /// Determines if an ElementKey is equal to another ElementKey
    /// </summary>
    /// <param name="obj">An ElementKey (or derived type) to 
    /// be compared with this ElementKey.</param>
    /// <returns>True if the object is an ElementKey and the two
    /// ElementKey's have the same value.</returns>
    public override bool Equals(Object obj)
    {
      if (obj == null)
        return false;

      ElementKey that = obj as ElementKey;

      if (that == null)
        return false;

      // Different hashes mean different keys; equal hashes still need the element-by-element check
      // below.
      if (this.keyHash != that.keyHash)
        return false;

      int sharedLength = this.keyValues.Length;

      if (sharedLength != that.keyValues.Length)
        throw new InvalidOperationException(
          "Incompatable Schemas found in ElementKey.Equals");

      for (int idx = 0; idx < sharedLength; idx++)
      {
        // This compares values, so two separately built keys with matching values are equal even
        // though idx, depth, NodeType and pseudoSelector are boxed on their own.
        if (!object.Equals(this.keyValues[idx], that.keyValues[idx]))
          return false;
      }

      return true;
    }

    /// <summary>
    /// Compares an ElementKey to another ElementKey for alphabetical 
    /// order (used soley for binary search efficiency, no real 'useful'
    /// meaning).
    /// </summary>
    /// <param name="obj">An ElementKey (or derived type) to be compared
    /// with this ElementKey.</param>
    /// <returns>-1 if this instance is less than the specified 'obj',
    /// 0 if the object is 'equal' to 'obj', 1 if this instance is greater
    /// than the 'obj', or any additional extention value, if an object
    /// is considered as 'out of order' or 'incompatable'.</returns>
    public int CompareTo(ElementKey obj)
    {
      if (obj == null)
        return 1;

      int sharedLength = this.keyValues.Length;

      // Every key built by the constructor has eight values, so this throws only if the layout of
      // keyValues changes.
      if (sharedLength != obj.keyValues.Length)
        throw new InvalidOperationException(
          "Incompatable Schemas found in ElementKey.CompareTo");

      // Compare each point of *this* ElementKey with the other.
      for (int idx = 0; idx < sharedLength; idx++)
      {
        int result = CompareTo(this.keyValues[idx], obj.keyValues[idx]);

        if (result != 0)
          return result; // Shortcut it, we have a match or an imcompatablity.
      }

      return 0;
    }

    private int CompareTo(object x, object y)
    {
      // The invariant comparer orders strings without regard to the current culture, so sorting
      // does not depend on locale.
      return Comparer.DefaultInvariant.Compare(x, y);
    }

    #region IComparable Members

    int IComparable.CompareTo(object obj)
    {
      return this.CompareTo((ElementKey)obj);
    }

    #endregion
  }
}
