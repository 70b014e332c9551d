/*
 * Moves conditional formatting between the sheet's rule objects and spreadsheet XML. Import reads
 * one conditionalFormatting element into a new object, maps each cfRule type attribute to a rule
 * type and lets the rule read itself, then maps its differential format id. Export writes each
 * live object as a conditionalFormatting element holding its directly exportable rules, and passes
 * the other rules to the export context. In both directions the formula engine is anchored at the
 * top-left cell of the object's ranges, because rule formulas are relative to that cell.
 * ConvertExpressionsToFormulas turns parsed rule expressions back into formula text at the same
 * anchor.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System.Xml;

namespace GrapeCity.Spreadsheet
{
	public partial class FormatConditions : ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>
	{
		/// <summary>
		/// Replaces each parsed expression in the rules of live objects with formula text unparsed
		/// at the object's top-left cell, then clears the expression so only the text form remains.
		/// The changed value is written back through SetValue.
		/// </summary>
		internal void ConvertExpressionsToFormulas()
		{
			var worksheet = _worksheet;
			for (int i = 0, n = _objLength; i < n; i++)
			{
				if (IsDeletedSplitableObject(i))
				{
					continue;
				}
				var obj = _objList[i];
				var cells = obj._refs;
				ArrayHelper.FindTopLeft(cells, out var row, out var column);

				var items = obj._items;
				int length = obj._itemLength;
				for (int j = 0; j < length; j++)
				{
					var i1 = items[j];
					for (int k = i1.ValuesCount, k1 = 0; k1 < k; k1++)
					{
						var v = i1.GetValue(k1);
						if (v._expression != null)
						{
							v._importingFormula = worksheet.UnparseFormula(v._expression, row, column, true);
							v._expression = null;
							i1.SetValue(k1, v);
						}
					}
				}
			}
		}

		/// <summary>
		/// A conditional formatting match carries no per-rule data, so a match only sets Success.
		/// </summary>
		internal sealed override void SetMatchedItem(ref CfExecutedResult result)
		{
			result.Success = true;
		}

		internal void Export(XmlWriter writer, ExportContext context)
        {
			var worksheet = _worksheet;

			// When headers are exported as part of the sheet, references shift: rows move by the
			// column header's row count and columns by the row header's column count.
			int columnIndexOffset = (context.Options & ExportOptions.ColumnHeader) != 0 ? worksheet.ColumnHeader.RowCount : 0;
			int columnIndexOffset2 = (context.Options & ExportOptions.RowHeader) != 0 ? worksheet.RowHeader.ColumnCount : 0;
            var engine = context._formulaEngine;
            for (int i = 0; i < _objLength; i++)
            {
                if (IsDeletedSplitableObject(i))
                {
                    continue;
                }
                var item = _objList[i];
                var cells = context.AdjustCFRerefences(item._refs, worksheet);
                ArrayHelper.FindTopLeft(cells, out var row, out var column);
                // Rule formulas are written relative to the top-left cell of the adjusted ranges,
                // with the header offsets added.
                engine.ContextRow = row + columnIndexOffset;
                engine.ContextColumn = column + columnIndexOffset2;

                var rules = item._items;
                bool isCfNodeStarted = false; // For reducing unused xml data
                for (int j = 0, n = item._itemLength; j < n; j++)
                {
                    if (rules[j] is BuiltInCfRule rule)
                    {
						if (rule.CanExportDirectly())
                        {
                            // The element and its sqref are opened only when the first directly
                            // exportable rule appears, so an object whose rules all go to the
                            // context writes nothing here.
                            if (!isCfNodeStarted)
                            {
                                isCfNodeStarted = true;

                                writer.WriteStartElement("conditionalFormatting");
                                writer.WriteStartAttribute("sqref");
                                writer.WriteSequenceReferences(cells, cells.Length, columnIndexOffset, columnIndexOffset2, true);
                                writer.WriteEndAttribute();
                                if (item._pivot)
                                {
                                    writer.WriteAttributeString("pivot", "1");
                                }
                            }

                            rule.Export(writer, context, _worksheet, null);
                        }
                        else
                        {
                            // A rule that cannot be written here is queued in the export context
                            // under a fresh Guid.
                            context.Add(System.Guid.NewGuid(), rule);
                        }
                    }
                }
                if (isCfNodeStarted)
                {
                    writer.WriteEndElement(); // conditionalFormatting
                }
            }
            // Resets the engine anchor so that later export work does not inherit the last
            // object's cell.
            engine.ContextRow = engine.ContextColumn = 0;
        }

		internal void ImportExcel(XmlReader reader, ImportContext context)
		{
			var workbook = _worksheet._workbook;
			if (!workbook._styles.IsFlattenStyles)
			{
				context.EnsureReversedColorsDxfTracker();
			}

			// Each imported element becomes a new object, even when its ranges equal those of an
			// existing one.
			int objIndex = CreateNewSplitableObjectWithoutItem(null);
			var importingObj = _objList[objIndex];

			reader.MoveToFirstAttribute();
			do
			{
				// The first letter of the attribute's local name tells pivot apart from sqref; any
				// other attribute is read as sqref.
				if (reader.LocalName[0] == 'p') // use local name, pivot/sqref
				{
					importingObj._pivot = reader.ReadAttributeAsBoolean();
				}
				else
				{
					importingObj._refs = reader.Value.ParseSequenceReferences(' ', true);
				}
			} while (reader.MoveToNextAttribute());

			var engine = workbook._formulaEngine;
			// The engine's anchor and reference source are saved, pointed at this sheet and the
			// top-left cell while rules parse their formulas, and restored once the element ends.
			int backupContextRow = engine.ContextRow;
			int backupContextColumn = engine.ContextColumn;
			IReferenceSource backupRefSource = engine.ReferenceSource;
			ArrayHelper.FindTopLeft(importingObj._refs, out int topRow, out int leftColumn);
			engine.ContextRow = topRow;
			engine.ContextColumn = leftColumn;
			engine.ReferenceSource = _worksheet;

			int maxPriority = 0;
			while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
			{
				// Children whose local name starts with c are read as cfRule; any other child is
				// skipped whole.
				if (reader.LocalName[0] == 'c') // cfRule
				{
					var rule = ImportCfRule(reader, context);
					importingObj.ImportNewRule(rule);

					if (maxPriority < rule.Priority)
					{
						maxPriority = rule.Priority;
					}
				}
				else
				{
					reader.IgnoreReadingElement();
				}
			}

			engine.ReferenceSource = backupRefSource;
			engine.ContextRow = backupContextRow;
			engine.ContextColumn = backupContextColumn;

			// NextPriority is only raised, so importing a later element with lower
			// priorities cannot make it smaller.
			NextPriority = System.Math.Max(NextPriority, maxPriority + 1);
		}

		/// <summary>
		/// Picks the rule type from the type attribute by its first letter and, where letters
		/// repeat, by its length or by one fixed character. For example, cellIs has six characters
		/// and colorScale has ten. A value starting with an unlisted letter becomes UniqueValues.
		/// The factory rule then reads itself, and its format id is mapped to the workbook.
		/// </summary>
		internal BuiltInCfRule ImportCfRule(XmlReader reader, ImportContext context)
		{
			BaseFormatConditionType type;
			var typeString = reader.GetAttribute("type");
			switch (typeString[0])
			{
				case 'a':
					type = BaseFormatConditionType.Average;
					break;
				case 'b':
					type = BaseFormatConditionType.BeginsWith;
					break;
				case 'c':
					switch (typeString.Length)
					{
						case 6:
							type = BaseFormatConditionType.CellIs;
							break;
						case 10:
							type = BaseFormatConditionType.ColorScale;
							break;
						case 12:
							type = BaseFormatConditionType.ContainsText;
							break;
						default:
							// containsBlanks and containsErrors have the same length, so the ninth
							// character, B or E, decides between them.
							type = typeString[8] == 'B' ? BaseFormatConditionType.ContainsBlank : BaseFormatConditionType.ContainsErrors;
							break;
					}
					break;
				case 'd':
					type = typeString.Length == 7 ? BaseFormatConditionType.Databar : BaseFormatConditionType.DuplicateValues;
					break;
				case 'e':
					type = typeString.Length == 8 ? BaseFormatConditionType.EndsWith : BaseFormatConditionType.Expression;
					break;
				case 'i':
					type = BaseFormatConditionType.IconSet;
					break;
				case 'n':
					// notContainsBlanks and notContainsErrors differ from the text form at the
					// twelfth character, B or E; any other character gives DoesNotContainsText.
					switch (typeString[11])
					{
						case 'B':
							type = BaseFormatConditionType.ContainsNoBlank;
							break;
						case 'E':
							type = BaseFormatConditionType.ContainsNoErrors;
							break;
						default:
							type = BaseFormatConditionType.DoesNotContainsText;
							break;
					}
					break;
				case 't':
					type = typeString.Length == 5 ? BaseFormatConditionType.Top10 : BaseFormatConditionType.TimePeriod;
					break;
				default:
					type = BaseFormatConditionType.UniqueValues;
					break;
			}

			var rule = _worksheet._workbookSet._factory.GetRule(type);
			rule.ImportExcel(reader, _worksheet, context);

			if (rule._formatting != null)
			{
				// The file's dxf id is mapped to the workbook's id. int.MinValue means no format
				// matched, and the rule then keeps no formatting.
				int dxfId = context.DifferentialFormatIDMapper[rule._formatting._dxfId];
				if (dxfId == int.MinValue) // dxf is not found
				{
					rule._formatting = null;
				}
				else
				{
					if (!_worksheet._workbook._styles.IsFlattenStyles)
					{
						// Without flattened styles, the mapped format is swapped for the
						// reversed-colors format tracked by the import context.
						dxfId = context.GetReversedColorsDxf(dxfId);
					}
					rule._formatting.LoadStyleData(dxfId);
				}
			}
			return rule;
		}
	}
}
