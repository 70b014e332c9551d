/*
 * Reads and writes the ActionInfo element, whose Actions child holds Action elements that are each
 * handed to the surrogate for Action. Reading always leaves at least one action, while writing
 * emits nothing for a null or empty ActionInfo.
 */
using System.Xml;
using System.Xml.Linq;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	/// <summary>
	/// Item surrogate for ActionInfo
	/// </summary>
	internal class ActionInfoSurrogate : SurrogateBase<ActionInfo>
	{
		public ActionInfoSurrogate(Manager manager) : base(manager, "ActionInfo") { }

		protected override void ReadElement(ManagedXmlReader reader, ActionInfo actionInfo)
		{
			// Cleared first so that reading into a reused object replaces its actions rather than
			// appending to them.
			actionInfo.Actions.Clear();

			ReadNode(reader, ElementName, () =>
			{
				if (reader.LocalName == "Actions")
				{
					ReadCollection(reader, actionInfo.Actions, (XName)"Action",
						(r, s) => s.ReadUsingSurrogate<Action>("Action", r), false
					);
					return true;
				}
				return false;
			});

			// An ActionInfo with a missing or empty Actions element reads back with one default
			// Action.
			if (actionInfo.Actions.Count == 0)
			{
				actionInfo.Actions.Add(new Action());
			}
		}

		protected override void WriteElement(XmlWriter writer, ActionInfo actionInfo)
		{
			// If there are no actions => do not serialize an empty ActionInfo
			if (actionInfo == null || actionInfo.Actions.Count == 0)
				return;

			this.WriteNode(writer,
				(XName)"ActionInfo",
				actionInfo,
				(w, info, surr) =>
				{
					surr.WriteCollection(w, (XName)"Actions", info.Actions,
						action =>
						{
							// Null entries are skipped, so they produce no Action element.
							if (action != null)
							{
								surr.WriteUsingSurrogate(action, "Action", w);
							}
						}
					);
				});

			return;
		}
	}
}
