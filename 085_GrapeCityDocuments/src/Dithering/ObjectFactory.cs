/*
 * Turns an element name into a newly built element object. A static table maps each name, compared
 * without regard to case, to a parameterless delegate, and Create looks the name up and invokes
 * that delegate. Every successful call therefore returns a new instance, never a shared one.
 * Several names map to the same element class, which receives the matched key through its
 * constructor, while the last seven entries build their class with no argument. Unknown names
 * yield null rather than an exception.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Dithering
{
  /// <summary>
  /// Holds no instance state; all work goes through the static table and Create.
  /// </summary>
  internal sealed class ObjectFactory
  {
    /// <summary>
    /// Takes no parameters, so each table entry fixes its own constructor arguments inside its
    /// lambda.
    /// </summary>
    private delegate Element Factory();

    /// <summary>
    /// The collection initializer calls Add for each entry, so the keys must stay distinct under
    /// OrdinalIgnoreCase; two names differing only in case would throw while the type is
    /// initialized. Ordinal comparison keeps matching independent of the current culture.
    /// </summary>
    private static readonly Dictionary<string, Factory> Factories = new Dictionary<string, Factory>(StringComparer.OrdinalIgnoreCase)
    {
      {
        ElementNames.a,
        () => new TextElement(ElementNames.a)
      },
      {
        ElementNames.k,
        () => new TextElement(ElementNames.k)
      },
      {
        ElementNames.u,
        () => new TextElement(ElementNames.u)
      },
      {
        ElementNames.b,
        () => new ImageElement(ElementNames.b)
      },
      {
        ElementNames.l,
        () => new ImageElement(ElementNames.l)
      },
      {
        ElementNames.v,
        () => new ImageElement(ElementNames.v)
      },
      {
        ElementNames.c,
        () => new TableElement(ElementNames.c)
      },
      {
        ElementNames.m,
        () => new TableElement(ElementNames.m)
      },
      {
        ElementNames.w,
        () => new TableElement(ElementNames.w)
      },
      {
        ElementNames.j,
        () => new ChartElement(ElementNames.j)
      },
      {
        ElementNames.t,
        () => new ChartElement(ElementNames.t)
      },
      {
        ElementNames.ag,
        () => new ChartElement(ElementNames.ag)
      },
      {
        ElementNames.d,
        () => new ShapeElement(ElementNames.d)
      },
      {
        ElementNames.n,
        () => new ShapeElement(ElementNames.n)
      },
      {
        ElementNames.x,
        () => new ShapeElement(ElementNames.x)
      },
      {
        ElementNames.e,
        () => new LineElement(ElementNames.e)
      },
      {
        ElementNames.o,
        () => new LineElement(ElementNames.o)
      },
      {
        ElementNames.y,
        () => new LineElement(ElementNames.y)
      },
      {
        ElementNames.ah,
        () => new ListElement(ElementNames.ah)
      },
      {
        ElementNames.ai,
        () => new ListElement(ElementNames.ai)
      },
      {
        ElementNames.aj,
        () => new ListElement(ElementNames.aj)
      },
      {
        ElementNames.g,
        () => new FrameElement(ElementNames.g)
      },
      {
        ElementNames.q,
        () => new FrameElement(ElementNames.q)
      },
      {
        ElementNames.aa,
        () => new FrameElement(ElementNames.aa)
      },
      {
        ElementNames.h,
        () => new GroupElement(ElementNames.h)
      },
      {
        ElementNames.r,
        () => new GroupElement(ElementNames.r)
      },
      {
        ElementNames.ab,
        () => new GroupElement(ElementNames.ab)
      },
      {
        ElementNames.i,
        () => new LayoutElement(ElementNames.i)
      },
      {
        ElementNames.s,
        () => new LayoutElement(ElementNames.s)
      },
      {
        ElementNames.ac,
        () => new LayoutElement(ElementNames.ac)
      },
      {
        ElementNames.f,
        () => new StyleElement(ElementNames.f)
      },
      {
        ElementNames.p,
        () => new StyleElement(ElementNames.p)
      },
      {
        ElementNames.z,
        () => new StyleElement(ElementNames.z)
      },
      {
        ElementNames.ad,
        () => new BorderElement()
      },
      {
        ElementNames.ae,
        () => new FontElement()
      },
      {
        ElementNames.af,
        () => new ColorElement()
      },
      {
        ElementNames.ak,
        () => new NoteElement()
      },
      {
        ElementNames.al,
        () => new MarginElement()
      },
      {
        ElementNames.am,
        () => new PageElement()
      },
      {
        ElementNames.an,
        () => new HeaderElement()
      }
    };

    /// <summary>
    /// For example, a name equal to ElementNames.b in any letter case returns a new ImageElement
    /// built with ElementNames.b, while a name absent from the table returns null. A null name
    /// makes TryGetValue throw ArgumentNullException.
    /// </summary>
    public static Element Create(string name)
    {
      Factory factory;
      // The delegate runs only after a successful lookup, so no object is built for unknown names.
      return !Factories.TryGetValue(name, out factory) ? null : factory();
    }
  }
}
