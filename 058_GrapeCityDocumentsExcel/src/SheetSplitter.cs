/*
 * Turns a template sheet whose name holds a template call into one sheet per distinct value of the
 * bound data, renaming each and rewriting defined-name and model entries that use the same call.
 * SplitSheet reads the values, sorts them by the call's Sort argument and captures rewrite actions
 * for matching names. It then reuses the original sheet for the first value and copies it for each
 * further one. UniqueSheetName keeps each name within 31 characters and unique in the workbook.
 * ignoreCount rises by one for an unsplit sheet, or by the number of values after a split.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Excel.Core;
    using GrapeCity.Documents.Excel.Core.Table;

    internal class SheetSplitter
    {
        /// <summary>
        /// Returns a single unbound SheetBinding when the name is not a template call or no values
        /// are found; otherwise one binding per value, pairing the sheet with the call name and
        /// that value.
        /// </summary>
        public static IEnumerable<SheetBinding> SplitSheet(
            Worksheet4 sheet,
            SheetState model,
            TemplateOptions cfg,
            List<Worksheet4> sheetList,
            ref int ignoreCount)
        {
            FunctionCallSpan mixIns = TemplateBinder.CreateSpan(sheet.Name);
            if (mixIns == null)
            {
                ignoreCount++;
                return new[] { new SheetBinding(sheet) };
            }
            // The binding tag is the part before the first '.', so 'a.b' resolves against tag 'a'
            // while values are read for the whole 'a.b'.
            string mixInsValue = mixIns.GetFunctionName();
            string tag = mixInsValue;
            int idx = mixInsValue.IndexOf('.');
            if (idx >= 0)
                tag = tag.Substring(0, idx);
            DataBinder pos = SheetBinding.ResolveView(sheet, tag, null, null);
            Dictionary<string, object> mixedValues = GetMixedValues(mixInsValue, pos);

            IEnumerable<KeyValuePair<string, object>> sortedMixedValues = SortMixedValues(mixedValues, mixIns);

            // Actions are captured once, before any renaming, so each one holds the original
            // template text.
            var oldActions = GetCellChangeActions(((ISheetLookup)sheet.CalculationOptions).Workbook, mixInsValue);

            Worksheet4 modelSheet = null;
            string originSheetName = null;
            // In debug mode an untouched copy of the template is kept at the original index, and
            // Flags is resized so there is still one flag per model entry after the copy.
            if (cfg.DebugMode)
            {
                modelSheet = sheet.CopyTo(sheet.Workbook, sheet.Index);
                sheetList.Add(modelSheet);
                bool[] modelFlags = model.Flags;
                Array.Resize(ref modelFlags, model.Document.Count);
                model.Flags = modelFlags;
                originSheetName = sheet.Name;
            }

            List<SheetBinding> sheets = new List<SheetBinding>();

            int cnt = 0;
            int startIndex = sheet.Index;
            foreach (KeyValuePair<string, object> item in sortedMixedValues)
            {
                // The first value reuses the original sheet; each further one copies the sheet
                // from the previous pass to the next position after the original. Flags grows to
                // the new Document size, and Array.Resize fills new slots with false so those
                // entries are processed.
                if (cnt > 0)
                {
                    sheet = sheet.CopyTo(sheet.Workbook, startIndex + cnt);
                    bool[] ignoreFlags = model.Flags;
                    Array.Resize(ref ignoreFlags, model.Document.Count);
                    model.Flags = ignoreFlags;
                }

                // An empty result from the name replacement is rejected before it is assigned.
                string sheetName = UniqueSheetName(mixIns.Replace(item.Key), sheet);
                if (string.IsNullOrEmpty(sheetName))
                    throw new InvalidOperationException(TemplateMessages.WorksheetNameCanNotBeNull);

                sheet.Name = sheetName;
                ExecuteCellChangeActions(((ISheetLookup)sheet.CalculationOptions).Workbook, oldActions, item.Key);

                ActionsIgnoreCellUpdate(model, mixInsValue, item.Key);

                sheetList.Add(sheet);
                sheets.Add(new SheetBinding(sheet, mixInsValue, item.Value));
                cnt++;
            }

            // Once the original sheet has been renamed, the debug copy takes back the template's
            // name.
            if (!string.IsNullOrEmpty(originSheetName))
            {
                modelSheet.Name = originSheetName;
            }

            if (sheets.Count == 0)
            {
                ignoreCount++;
                return new[] { new SheetBinding(sheet) };
            }

            ignoreCount += mixedValues.Count;
            return sheets;
        }

        /// <summary>
        /// A trailing '(n)' is split off and counting resumes after n, so 'Sales(2)' first tries
        /// 'Sales(3)'. Without one, the first candidate is the name cut to 31 characters, then
        /// 'name(2)', 'name(3)' and so on, with the base cut short enough that the suffix still
        /// fits. Names are compared ignoring case, and p itself is skipped.
        /// </summary>
        internal static string UniqueSheetName(string s, Worksheet4 p)
        {
            bool needContinue = false;

            string pat = @"\(\d+\)$";

            Match m = Regex.Match(s, pat, RegexOptions.CultureInvariant);
            int serial = 0;
            string name = s;
            if (m.Success)
            {
                string tail = m.Groups[0].Value;

                serial = Convert.ToInt32(tail.Substring(1, tail.Length - 2));
                name = s.Substring(0, s.Length - tail.Length);
            }

            do
            {
                serial++;

                string serialStr = "(" + serial.ToString() + ")";

                // 31 is Excel's limit
                if (name.Length > 31 - serialStr.Length)
                    name = name.Substring(0, 31 - serialStr.Length);

                if (serial > 1)
                {
                    s = name + serialStr;
                }
                else if (s.Length > 31)
                {
                    s = s.Substring(0, 31);
                }
                needContinue = false;
                foreach (Worksheet4 item in p.Workbook.Worksheets)
                {
                    if (item.Name.Equals(s, StringComparison.OrdinalIgnoreCase) && !item.Equals(p))
                    {
                        needContinue = true;
                        break;
                    }
                }
            } while (needContinue);

            return s;
        }

        /// <summary>
        /// Runs, index by index, the captured action for the name at that index with the current
        /// key.
        /// </summary>
        private static void ExecuteCellChangeActions(
            INameCollection parseResult,
            Action<ViewState2, string>[] oldActions,
            string key)
        {
            if (oldActions == null)
                return;

            // oldActions was sized from this collection's count when captured; entries added later
            // are not visited.
            for (int i = 0; i < parseResult.Count && i < oldActions.Length; i++)
            {
                Action<ViewState2, string> action = oldActions[i];
                if (action == null)
                    continue;
                ViewState2 t = parseResult[i];
                action(t, key);
            }
        }

        /// <summary>
        /// Returns null when no name uses the call; otherwise an array aligned with the collection.
        /// Each action keeps the parsed original text, so rewriting for the second key starts from
        /// the template again rather than from the first key's result.
        /// </summary>
        private static Action<ViewState2, string>[] GetCellChangeActions(
            INameCollection parseResult,
            string originalTag)
        {
            Action<ViewState2, string>[] oldActions = null;
            for (int i = 0; i < parseResult.Count; i++)
            {
                string s = parseResult[i].Text;

                var ins = TemplateBinder.CreateSpan(s);
                if (ins != null && originalTag == ins.GetFunctionName())
                {
                    if (oldActions == null)
                        oldActions = new Action<ViewState2, string>[parseResult.Count];
                    oldActions[i] = (t, k) =>
                    {
                        string rs = ins.Replace(k);
                        t.Text = rs;
                    };
                }
            }
            return oldActions;
        }

        /// <summary>
        /// Walks model entries not yet flagged: non-template text is flagged as done, text using
        /// the same call is replaced with the value passed as sheetName (the current key) and
        /// flagged, and other calls are left alone. Position counts flagged entries, so when it
        /// equals Count nothing is left.
        /// </summary>
        private static void ActionsIgnoreCellUpdate(SheetState model, string key, string sheetName)
        {
            INameCollection parseResult = model.Document;
            if (model.Position == parseResult.Count)
                return;

            for (int i = 0; i < parseResult.Count; i++)
            {
                ViewState2 t = parseResult[i];
                if (model.Flags[i])
                    continue;

                FunctionCallSpan ins = TemplateBinder.CreateSpan(t.Text);
                if (ins == null)
                {
                    model.Flags[i] = true;
                    model.Position++;
                    continue;
                }

                if (key != ins.GetFunctionName())
                    continue;

                string rs = ins.Replace(sheetName);
                t.Text = rs;
                model.Flags[i] = true;
                model.Position++;
            }
        }

        private static IEnumerable<KeyValuePair<string, object>> SortMixedValues(
            IEnumerable<KeyValuePair<string, object>> mixedValues, FunctionCallSpan mixIns)
        {
            // No arguments or no Sort/S entry sort ascending by key text with the default string
            // comparer; None keeps the dictionary's order.
            switch (GetSortDirection(mixIns.GetArguments()))
            {
                case SortOrder3.Asc: return mixedValues.OrderBy(x => x.Key);
                case SortOrder3.Desc: return mixedValues.OrderByDescending(x => x.Key);
                default: return mixedValues;
            }
        }

        /// <summary>
        /// Arguments are comma-separated key=value pairs, and the first Sort or S key decides,
        /// ignoring case; for example 'S=Desc' gives Desc. Entries without '=' or with nothing
        /// before it are skipped, and any other value throws.
        /// </summary>
        private static SortOrder3 GetSortDirection(string s)
        {
            if (s.Length == 0)
                return SortOrder3.Asc;

            string[] seg = s.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in seg)
            {
                int i = item.IndexOf('=');
                if (i > 0)
                {
                    string key = item.Substring(0, i).Trim();
                    string val = item.Substring(i + 1).Trim();

                    if (key.Equals("Sort", StringComparison.OrdinalIgnoreCase) ||
                        key.Equals("S", StringComparison.OrdinalIgnoreCase))
                    {
                        if (val.Equals("Asc", StringComparison.OrdinalIgnoreCase) ||
                            val.Equals("Ascending", StringComparison.OrdinalIgnoreCase))
                            return SortOrder3.Asc;

                        if (val.Equals("Desc", StringComparison.OrdinalIgnoreCase) ||
                            val.Equals("Descending", StringComparison.OrdinalIgnoreCase))
                            return SortOrder3.Desc;

                        if (val.Equals("None", StringComparison.OrdinalIgnoreCase))
                            return SortOrder3.None;

                        throw new ArgumentException("Syntax error TL30456: '" + val + "' is not a member of '" + key + "'");
                    }
                }
            }

            return SortOrder3.Asc;
        }

        /// <summary>
        /// Values are keyed by their string form, so two values that print the same collapse into
        /// one entry holding the later value.
        /// </summary>
        private static Dictionary<string, object> GetMixedValues(string tagName, DataBinder position)
        {
            TemplateNode stuffs = position.GetNode(tagName, new BindingPathList());

            Dictionary<string, object> dic = new Dictionary<string, object>();
            for (int i = 0; i < stuffs.Count; i++)
            {
                object o = stuffs[i].Value;
                string ss = Convert.ToString(o);
                dic[ss] = o;
            }

            return dic;
        }
    }
}
