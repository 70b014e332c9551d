/*
 * Reads and writes the ActionInfo element of a report's XML, which holds a list of Action entries.
 * Reading clears the list, fills it from the nested Actions block, and adds one default Action if
 * nothing came in. Writing skips a null or empty ActionInfo and hands each non-null Action back to
 * surr under the name Action.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal class ActionInfoSerializer : ElementSerializer<ActionInfo>
    {
        public ActionInfoSerializer(SerializationContext manager)
            : base(manager, "ActionInfo")
        {
        }

        protected override void ReadElement(XmlElementReader reader, ActionInfo actionInfo)
        {
            // Clearing first means the list holds only what this read produces, not entries left
            // over from before.
            actionInfo.Actions.Clear();
            wvj(reader, ElementName, () =>
            {
                // The callback reports true only for the Actions child and false for every other
                // child name.
                if (reader.LocalName != "Actions")
                    return false;
                wvr<Action>(reader, actionInfo.Actions, "Action", (r, surr) => surr.wuv<Action>("Action", r), false);
                return true;
            });

            // Reading always leaves at least one Action, so an absent or empty Actions block still
            // yields a single default entry.
            if (actionInfo.Actions.Count == 0)
                actionInfo.Actions.Add(new Action());
        }

        protected override void WriteElement(XmlWriter writer, ActionInfo actionInfo)
        {
            if ((actionInfo == null) || (actionInfo.Actions.Count == 0))
            {
                bcbg.RegisterVerbose("Empty ActionInfo");
                return;
            }
            this.wvp(writer, "ActionInfo", actionInfo, (w, info, surr) =>
            {
                surr.wvt(w, "Actions", info.Actions,
                    action =>
                    {
                        if (action != null) surr.wuy(action, "Action", w);
                    });
            });
        }
    }
}
