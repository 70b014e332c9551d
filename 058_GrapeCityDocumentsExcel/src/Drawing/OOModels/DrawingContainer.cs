/*
 * Stores a drawing's parts in twenty-eight typed lists, along with a SystemColor theme and a
 * byte-array payload, and can produce an independent copy of itself. The constructor gives every
 * list an empty instance. The properties hand out and replace those same list objects directly, so
 * anything a caller adds through a getter is part of the container. DeepClone starts from a
 * memberwise copy and then rebuilds each non-null list from its elements' Clone results.
 * Afterwards, changes to the lists of either container do not reach the other. Theme and Payload
 * are not rebuilt, so the clone holds the same theme value and the same Payload array as the
 * original.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class DrawingContainer
  {
    /// <summary>
    /// Each list is empty after construction but can become null through its setter. DeepClone
    /// checks every list for null before copying it, so a null list is allowed.
    /// </summary>
    private List<OoSettingGroupC> rootItems;
    private List<OoSettingGroupC> items;
    private List<OoEmptyModelA> markers;
    private List<OoEmptyModelB> labels;
    private List<OoEmptyModelC> groups;
    private List<OoSettingGroupC> outlines;
    private List<OoSettingGroupA> fills;
    private List<OoSettingGroupB> strokes;
    private List<OoIntSettingB> shadows;
    private List<OoSettingGroupA> effects;
    private List<OoIntSettingA> connectors;
    private List<OoIntSettingC> leftShapes;
    private List<OoIntSettingC> rightShapes;
    private List<OoIntSettingC> topShapes;
    private List<OoIntSettingC> bottomShapes;
    private List<OoIntSettingC> frontShapes;
    private List<OoIntSettingC> backShapes;
    private List<OoIntSettingC> innerShapes;
    private List<OoIntSettingC> outerShapes;
    private List<OoIntSettingC> headerShapes;
    private List<OoIntSettingC> footerShapes;
    private List<OoIntSettingC> markerShapes;
    private List<OoIntSettingC> textShapes;
    private List<OoIntSettingC> imageShapes;
    private List<OoIntSettingC> lineShapes;
    private List<OoIntSettingC> areaShapes;
    private List<OoEmptyModelD> notes;
    private List<OoEmptyModelE> annotations;
    /// <summary>
    /// DeepClone does not rebuild theme. It reaches the clone only through the memberwise copy.
    /// </summary>
    private SystemColor theme;

    /// <summary>
    /// Creates all 28 lists empty, so a freshly built container never has a null list. They are
    /// created in the reverse of declaration order, which has no effect because no list depends on
    /// another. Theme and Payload are not assigned here and keep their field defaults.
    /// </summary>
    public DrawingContainer()
    {
      annotations = new List<OoEmptyModelE>();
      notes = new List<OoEmptyModelD>();
      areaShapes = new List<OoIntSettingC>();
      lineShapes = new List<OoIntSettingC>();
      imageShapes = new List<OoIntSettingC>();
      textShapes = new List<OoIntSettingC>();
      markerShapes = new List<OoIntSettingC>();
      footerShapes = new List<OoIntSettingC>();
      headerShapes = new List<OoIntSettingC>();
      outerShapes = new List<OoIntSettingC>();
      innerShapes = new List<OoIntSettingC>();
      backShapes = new List<OoIntSettingC>();
      frontShapes = new List<OoIntSettingC>();
      bottomShapes = new List<OoIntSettingC>();
      topShapes = new List<OoIntSettingC>();
      rightShapes = new List<OoIntSettingC>();
      leftShapes = new List<OoIntSettingC>();
      connectors = new List<OoIntSettingA>();
      effects = new List<OoSettingGroupA>();
      shadows = new List<OoIntSettingB>();
      strokes = new List<OoSettingGroupB>();
      fills = new List<OoSettingGroupA>();
      outlines = new List<OoSettingGroupC>();
      groups = new List<OoEmptyModelC>();
      labels = new List<OoEmptyModelB>();
      markers = new List<OoEmptyModelA>();
      items = new List<OoSettingGroupC>();
      rootItems = new List<OoSettingGroupC>();
    }

    /// <summary>
    /// Builds the copy in two stages. MemberwiseClone first copies every field, which leaves the
    /// clone sharing each list with this instance. Each non-null list is then replaced by a new
    /// list of its elements' Clone results, in the same order. For example, if Fills holds three
    /// entries, the clone's Fills is a new list of three entries, each being Clone of the entry at
    /// the same index. Adding to either list afterwards leaves the other unchanged.
    /// </summary>
    public DrawingContainer DeepClone()
    {
      // The memberwise copy is what carries Theme and Payload across. Payload refers to the same
      // array in both containers, so writing into its bytes through one is seen through the other.
      DrawingContainer clone = (DrawingContainer)MemberwiseClone();

      // A null list stays null in the clone because the memberwise copy already set it that way.
      // An empty list becomes a new empty list.
      if (rootItems != null)
      {
        clone.rootItems = new List<OoSettingGroupC>();
        foreach (OoSettingGroupC item in rootItems)
        {
          // Every element must be non-null, or this call throws and DeepClone returns nothing. How
          // deep each element's copy goes depends on that element type's Clone.
          clone.rootItems.Add(item.Clone());
        }
      }

      if (items != null)
      {
        clone.items = new List<OoSettingGroupC>();
        foreach (OoSettingGroupC item in items)
        {
          clone.items.Add(item.Clone());
        }
      }

      if (markers != null)
      {
        clone.markers = new List<OoEmptyModelA>();
        foreach (OoEmptyModelA item in markers)
        {
          clone.markers.Add(item.Clone());
        }
      }

      if (labels != null)
      {
        clone.labels = new List<OoEmptyModelB>();
        foreach (OoEmptyModelB item in labels)
        {
          clone.labels.Add(item.Clone());
        }
      }

      if (groups != null)
      {
        clone.groups = new List<OoEmptyModelC>();
        foreach (OoEmptyModelC item in groups)
        {
          clone.groups.Add(item.Clone());
        }
      }

      if (outlines != null)
      {
        clone.outlines = new List<OoSettingGroupC>();
        foreach (OoSettingGroupC item in outlines)
        {
          clone.outlines.Add(item.Clone());
        }
      }

      if (fills != null)
      {
        clone.fills = new List<OoSettingGroupA>();
        foreach (OoSettingGroupA item in fills)
        {
          clone.fills.Add(item.Clone());
        }
      }

      if (strokes != null)
      {
        clone.strokes = new List<OoSettingGroupB>();
        foreach (OoSettingGroupB item in strokes)
        {
          clone.strokes.Add(item.Clone());
        }
      }

      if (shadows != null)
      {
        clone.shadows = new List<OoIntSettingB>();
        foreach (OoIntSettingB item in shadows)
        {
          clone.shadows.Add(item.Clone());
        }
      }

      if (effects != null)
      {
        clone.effects = new List<OoSettingGroupA>();
        foreach (OoSettingGroupA item in effects)
        {
          clone.effects.Add(item.Clone());
        }
      }

      if (connectors != null)
      {
        clone.connectors = new List<OoIntSettingA>();
        foreach (OoIntSettingA item in connectors)
        {
          clone.connectors.Add(item.Clone());
        }
      }

      // The fifteen shape lists all hold OoIntSettingC and are copied the same way, each into its
      // own new list. If two properties of the original were given the same list object, the clone
      // gets two separate lists with separately cloned elements.
      if (leftShapes != null)
      {
        clone.leftShapes = new List<OoIntSettingC>();
        foreach (OoIntSettingC item in leftShapes)
        {
          clone.leftShapes.Add(item.Clone());
        }
      }

      if (rightShapes != null)
      {
        clone.rightShapes = new List<OoIntSettingC>();
        foreach (OoIntSettingC item in rightShapes)
        {
          clone.rightShapes.Add(item.Clone());
        }
      }

      if (topShapes != null)
      {
        clone.topShapes = new List<OoIntSettingC>();
        foreach (OoIntSettingC item in topShapes)
        {
          clone.topShapes.Add(item.Clone());
        }
      }

      if (bottomShapes != null)
      {
        clone.bottomShapes = new List<OoIntSettingC>();
        foreach (OoIntSettingC item in bottomShapes)
        {
          clone.bottomShapes.Add(item.Clone());
        }
      }

      if (frontShapes != null)
      {
        clone.frontShapes = new List<OoIntSettingC>();
        foreach (OoIntSettingC item in frontShapes)
        {
          clone.frontShapes.Add(item.Clone());
        }
      }

      if (backShapes != null)
      {
        clone.backShapes = new List<OoIntSettingC>();
        foreach (OoIntSettingC item in backShapes)
        {
          clone.backShapes.Add(item.Clone());
        }
      }

      if (innerShapes != null)
      {
        clone.innerShapes = new List<OoIntSettingC>();
        foreach (OoIntSettingC item in innerShapes)
        {
          clone.innerShapes.Add(item.Clone());
        }
      }

      if (outerShapes != null)
      {
        clone.outerShapes = new List<OoIntSettingC>();
        foreach (OoIntSettingC item in outerShapes)
        {
          clone.outerShapes.Add(item.Clone());
        }
      }

      if (headerShapes != null)
      {
        clone.headerShapes = new List<OoIntSettingC>();
        foreach (OoIntSettingC item in headerShapes)
        {
          clone.headerShapes.Add(item.Clone());
        }
      }

      if (footerShapes != null)
      {
        clone.footerShapes = new List<OoIntSettingC>();
        foreach (OoIntSettingC item in footerShapes)
        {
          clone.footerShapes.Add(item.Clone());
        }
      }

      if (markerShapes != null)
      {
        clone.markerShapes = new List<OoIntSettingC>();
        foreach (OoIntSettingC item in markerShapes)
        {
          clone.markerShapes.Add(item.Clone());
        }
      }

      if (textShapes != null)
      {
        clone.textShapes = new List<OoIntSettingC>();
        foreach (OoIntSettingC item in textShapes)
        {
          clone.textShapes.Add(item.Clone());
        }
      }

      if (imageShapes != null)
      {
        clone.imageShapes = new List<OoIntSettingC>();
        foreach (OoIntSettingC item in imageShapes)
        {
          clone.imageShapes.Add(item.Clone());
        }
      }

      if (lineShapes != null)
      {
        clone.lineShapes = new List<OoIntSettingC>();
        foreach (OoIntSettingC item in lineShapes)
        {
          clone.lineShapes.Add(item.Clone());
        }
      }

      if (areaShapes != null)
      {
        clone.areaShapes = new List<OoIntSettingC>();
        foreach (OoIntSettingC item in areaShapes)
        {
          clone.areaShapes.Add(item.Clone());
        }
      }

      if (notes != null)
      {
        clone.notes = new List<OoEmptyModelD>();
        foreach (OoEmptyModelD item in notes)
        {
          clone.notes.Add(item.Clone());
        }
      }

      if (annotations != null)
      {
        clone.annotations = new List<OoEmptyModelE>();
        foreach (OoEmptyModelE item in annotations)
        {
          clone.annotations.Add(item.Clone());
        }
      }

      // The returned container shares no list object with this one. Only the theme value and the
      // Payload array are held in common.
      return clone;
    }

    /// <summary>
    /// Each getter returns the stored list itself, not a copy, so callers add to and remove from
    /// the container's own list.
    /// </summary>
    public List<OoSettingGroupC> RootItems
    {
      get { return rootItems; }
      // Setting a list replaces the field outright, and null is accepted. The previous list is not
      // cleared, so anyone still holding it keeps its contents.
      set { rootItems = value; }
    }

    public List<OoSettingGroupC> Items
    {
      get { return items; }
      set { items = value; }
    }

    public List<OoEmptyModelA> Markers
    {
      get { return markers; }
      set { markers = value; }
    }

    public List<OoEmptyModelB> Labels
    {
      get { return labels; }
      set { labels = value; }
    }

    public List<OoEmptyModelC> Groups
    {
      get { return groups; }
      set { groups = value; }
    }

    public List<OoSettingGroupC> Outlines
    {
      get { return outlines; }
      set { outlines = value; }
    }

    public List<OoSettingGroupA> Fills
    {
      get { return fills; }
      set { fills = value; }
    }

    public List<OoSettingGroupB> Strokes
    {
      get { return strokes; }
      set { strokes = value; }
    }

    public List<OoIntSettingB> Shadows
    {
      get { return shadows; }
      set { shadows = value; }
    }

    public List<OoSettingGroupA> Effects
    {
      get { return effects; }
      set { effects = value; }
    }

    public List<OoIntSettingA> Connectors
    {
      get { return connectors; }
      set { connectors = value; }
    }

    /// <summary>
    /// Because the setters store whatever list they receive, one list can be assigned to several
    /// properties here. Entries added through one property then show up in all of them.
    /// </summary>
    public List<OoIntSettingC> LeftShapes
    {
      get { return leftShapes; }
      set { leftShapes = value; }
    }

    public List<OoIntSettingC> RightShapes
    {
      get { return rightShapes; }
      set { rightShapes = value; }
    }

    public List<OoIntSettingC> TopShapes
    {
      get { return topShapes; }
      set { topShapes = value; }
    }

    public List<OoIntSettingC> BottomShapes
    {
      get { return bottomShapes; }
      set { bottomShapes = value; }
    }

    public List<OoIntSettingC> FrontShapes
    {
      get { return frontShapes; }
      set { frontShapes = value; }
    }

    public List<OoIntSettingC> BackShapes
    {
      get { return backShapes; }
      set { backShapes = value; }
    }

    public List<OoIntSettingC> InnerShapes
    {
      get { return innerShapes; }
      set { innerShapes = value; }
    }

    public List<OoIntSettingC> OuterShapes
    {
      get { return outerShapes; }
      set { outerShapes = value; }
    }

    public List<OoIntSettingC> HeaderShapes
    {
      get { return headerShapes; }
      set { headerShapes = value; }
    }

    public List<OoIntSettingC> FooterShapes
    {
      get { return footerShapes; }
      set { footerShapes = value; }
    }

    public List<OoIntSettingC> MarkerShapes
    {
      get { return markerShapes; }
      set { markerShapes = value; }
    }

    public List<OoIntSettingC> TextShapes
    {
      get { return textShapes; }
      set { textShapes = value; }
    }

    public List<OoIntSettingC> ImageShapes
    {
      get { return imageShapes; }
      set { imageShapes = value; }
    }

    public List<OoIntSettingC> LineShapes
    {
      get { return lineShapes; }
      set { lineShapes = value; }
    }

    public List<OoIntSettingC> AreaShapes
    {
      get { return areaShapes; }
      set { areaShapes = value; }
    }

    public List<OoEmptyModelD> Notes
    {
      get { return notes; }
      set { notes = value; }
    }

    public List<OoEmptyModelE> Annotations
    {
      get { return annotations; }
      set { annotations = value; }
    }

    /// <summary>
    /// The theme has no check and no copy. The setter stores the value as given, and DeepClone
    /// carries it over unchanged.
    /// </summary>
    public SystemColor Theme
    {
      get { return theme; }
      set { theme = value; }
    }

    /// <summary>
    /// Payload has no initializer, so it is null until set. The array is stored by reference, so
    /// later changes a caller makes to its bytes show through this container and through every
    /// clone taken after it was set.
    /// </summary>
    public byte[] Payload { get; set; }
  }
}
