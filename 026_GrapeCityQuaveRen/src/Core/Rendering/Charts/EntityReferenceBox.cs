/*
 * Represents an XML entity reference as a text box: the base text box gets the entity's inner text
 * as its whole content range, from 0 to its length, and the entity's local name is kept for
 * EntityName.
 */
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
  using System.Xml;
  using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom;
  using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
  using GrapeCity.QuaveRen.FormattedText.Layout;

  internal class EntityReferenceBox : TextBox2
    {
      private string entityName;

      public EntityReferenceBox(XmlEntityReference entity, ContainerBox container, RenderContext2 context) : base(new UnboundTextContentRange(entity.InnerText, 0, entity.InnerText.Length, entity), container, context)
      {
        entityName = entity.LocalName;
      }

      internal string EntityName
        {
          get { return entityName; }
        }
    }
}
