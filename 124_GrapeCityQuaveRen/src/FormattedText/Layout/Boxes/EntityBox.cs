/*
 * Text box whose content is the whole expanded text of an XML entity reference, from offset 0 to
 * its full length, and which keeps the entity's local name for reading through Entity.
 */
using System.Xml;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
	internal class EntityBox : TextBox
	{
		public EntityBox(XmlEntityReference entity, IContainer container, CreateBoxContext context)
			: base(new UnboundTextContentRange(entity.InnerText, 0, entity.InnerText.Length, entity), container, context)
		{
			_entity = entity.LocalName;
		}


		#region properties

		internal string Entity
		{
			get
			{
				return _entity;
			}
		}

		#endregion
		#region members
		string _entity;
		#endregion
	}
}
