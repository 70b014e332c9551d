/*
 * Reads and writes the ActionInfo element of a report definition. Reading clears the current
 * actions, walks the child elements and, for an Actions child, reads each Action item through a
 * named surrogate. Writing emits nothing for a null or empty action list; otherwise it wraps the
 * actions in ActionInfo and Actions elements.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	using GrapeCity.QuaveRen.PageReportModel;
	using System.Xml;
	using System.Xml.Linq;
	internal class ActionInfoSerializer : GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportElementSerializer<GrapeCity.QuaveRen.PageReportModel.ActionInfo>
	{
		public ActionInfoSerializer(GrapeCity.QuaveRen.Core.Rdl.Serialization.SerializationContext manager) : base(manager, "ActionInfo")
		{
		}
		protected override void ReadItemContent2(GrapeCity.QuaveRen.Core.Rdl.Serialization.NamespaceMappingXmlReader reader, GrapeCity.QuaveRen.PageReportModel.ActionInfo actionInfo)
		{
			actionInfo.Actions.Clear();
			this.ReadChildElements(reader, (XName)ElementName,
				() =>
				{
					// Only the Actions child is consumed here; the returned flag tells
					// ReadChildElements whether this callback handled the current element.
					if (reader.LocalName != "Actions")
					{
						return false;
					}
					this.ReadCollectionItems<GrapeCity.QuaveRen.PageReportModel.Action>(reader, actionInfo.Actions, "Action", (_reader, _surr) => _surr.ReadSurrogateNamed<GrapeCity.QuaveRen.PageReportModel.Action>("Action", _reader), false);
					return true;
				}
			);
			// When the element is missing or holds no Action items, one default Action is added,
			// so the collection is never empty after a read.
			if (actionInfo.Actions.Count == 0)
			{
				actionInfo.Actions.Add(new Action());
			}
		}
		protected override void WriteItemContent2(System.Xml.XmlWriter w, GrapeCity.QuaveRen.PageReportModel.ActionInfo ai)
		{
			if (ai == null || ai.Actions.Count == 0)
			{
				return;
			}
			this.WriteNode<GrapeCity.QuaveRen.PageReportModel.ActionInfo>(w, "ActionInfo", ai,
				(_w, _info, _surr) =>
				{
					_surr.WriteCollectionItems<GrapeCity.QuaveRen.PageReportModel.Action>(_w, "Actions", _info.Actions,
						(_a) =>
						{
							// Null entries are skipped rather than written as Action elements.
							if (_a != null)
								_surr.WriteSurrogateNamed(_a, "Action", _w);
						}
					);
				}
			);
		}
	}

}
