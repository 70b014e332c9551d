/*
 * Holds a worksheet's conditional formatting as objects, each with ranges and a list of rules, and
 * adds formatting-specific behaviour to the shared conditional-object base. Cell evaluation seeds
 * a result with the cell's format or border and lets the base apply all matching rules. Finalizing
 * a run keeps the data bar and icon item indexes. Other parts compare rule arrays, order rules by
 * ascending priority number, filter rows by icon, and judge whether an expression may serve as a
 * rule formula. They also copy objects to another sheet, parse formulas after import, and read and
 * write the worksheet extension data for rules the main element cannot carry. Copying and parsing
 * enter a formula engine context and exit it when done.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Text;
using System.Linq;
using GrapeCity.IO.Packaging;
using System.Xml;

namespace GrapeCity.Spreadsheet
{
	/// <include file='CommonDoc.xml' path='GrapeCity/Documents/Spreadsheet/FormatConditions/type[@name="FormatConditions"]/*' />
	[EditorBrowsable(EditorBrowsableState.Never)]
	public partial class FormatConditions : ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>, IExtension<Worksheet>
	{
		/// <summary>
		/// Identifies this extension; extension data is read or written only when the given Guid
		/// equals this key.
		/// </summary>
		private static System.Guid _extensionKey = new System.Guid("78c0d931-6437-407d-a8ee-f0aad7539e65");

		internal FormatConditions(Worksheet worksheet)
			: base(worksheet)
		{
			// Every matching rule of a cell is applied, not only the first.
			_executeAllItems = true;
		}

		internal sealed override ActionCategory InvalidateCategory
		{
			get
			{
				return ActionCategory.ConditionalFormatting;
			}
		}

		internal DifferentialFormatStorage DifferentialFormats
		{
			get
			{
				return _worksheet._workbook._styles._workbookStyleStorage._differentialFormats;
			}
		}

#region Add

		private protected override ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult> GetTargetConditionalObjects(Worksheet worksheet)
		{
			return worksheet.FormatConditions;
		}

		internal sealed override int FindMergedSplitableObject(ConditionalFormatting obj)
		{
			// Returning -1 means a new object is never merged into an existing one.
			return -1;
		}

		public sealed override bool Add(Reference rangeRef, CfRule item, bool replacing = false)
		{
			return base.Add(rangeRef, item, replacing);
		}

		internal override ConditionalFormatting CreateSplitableObject()
		{
			return new ConditionalFormatting();
		}
#endregion

#region Execute

		/// <summary>
		/// Seeds the result with the cell's current format so that matching rules change it there;
		/// the caller reads the outcome from result.
		/// </summary>
		internal void Execute(int row, int column, ref StyleFormat styleFormat, ref CfExecutedResult result)
		{
			MatchData matchData = MatchData.Create(_worksheet);
			matchData.SetContextCell(_worksheet, row, column);
			result.Format = styleFormat;

			ExecuteInternal(row, column, ref matchData, ref result, null);
		}

		/// <summary>
		/// Evaluates the rules for the border alone, copies the resulting border back into border,
		/// and returns the sides reported through the match data's extra integer.
		/// </summary>
		internal BorderSides ExecuteBorder(int row, int column, ref Border border)
		{
			MatchData matchData = MatchData.Create(_worksheet);
			matchData.SetContextCell(_worksheet, row, column);
			CfExecutedResult result = CfExecutedResult.EmptyInternal;
			result.Format.Border = border;
			ExecuteInternal(row, column, ref matchData, ref result, null);
			border = result.Format._border;
			return (BorderSides)matchData.ExtraDataInt32;
		}

		internal override void BeforeExecuting(ref MatchData matchingData, ref CfExecutedResult result)
		{
		}

		internal override void FinalizeExecuting(ref MatchData matchingData, ref CfExecutedResult result)
		{
			// Replaces the match data with the final one but carries over the data bar and icon
			// item indexes recorded during execution, which the assignment would otherwise
			// overwrite.
			int executedDataBarItemIndex = result._matchData._databarItemIndex;
			int executedIconItemIndex = result._matchData._iconItemIndex;
			result._matchData = matchingData;
			result._matchData._databarItemIndex = executedDataBarItemIndex;
			result._matchData._iconItemIndex = executedIconItemIndex;
		}

		internal sealed override CfExecutedResult GetUnmatchedResult(ref MatchData matchingData)
		{
			return CfExecutedResult.EmptyInternal;
		}
#endregion

		internal sealed override IEqualityComparer<CfRule[]> GetEqualityComparer()
		{
			return RuleArrayComparer.Comparer;
		}

		/// <summary>
		/// Treats two rule arrays as equal when, position by position, the rules are the same
		/// instance or share priority, rule type, value count and every expression. Two null
		/// expressions count as equal; one null does not.
		/// </summary>
		private sealed class RuleArrayComparer : IEqualityComparer<CfRule[]>
		{
			internal static RuleArrayComparer Comparer = new RuleArrayComparer();

			private RuleArrayComparer()
			{
			}

			public bool Equals(CfRule[] x, CfRule[] y)
			{
				if (x == y) return true;
				if (x.Length == y.Length)
				{
					for (int i = 0; i < x.Length; i++)
					{
						CfRule x1 = x[i];
						CfRule y1 = y[i];

						if (!ReferenceEquals(x1, y1))
						{
							if (x1._priority == y1._priority && x1._ruleType == y1._ruleType && x1.ValuesCount == y1.ValuesCount)
							{
								for (int j = 0; j < x1.ValuesCount; j++)
								{
									Expression e1 = x1.GetValue(j)._expression;
									Expression e2 = y1.GetValue(j)._expression;
									if (e1 != null || e2 != null)
									{
										if (e1 == null || e2 == null || !e1.EqualsOptimized(e2))
										{
											return false;
										}
									}
								}
							}
							else
							{
								return false;
							}
						}
					}
					return true;
				}
				return false;
			}

			/// <summary>
			/// Hashes only priority, rule type and value count, fields that Equals always compares,
			/// so equal arrays hash alike. For one rule with priority 2, type value 3 and 1 value,
			/// 2^3^1 gives 0, and the xor with length 1 gives 1.
			/// </summary>
			public int GetHashCode(CfRule[] obj)
			{
				int hashCode = 0;
				for (int i = 0; i < obj.Length; i++)
				{
					hashCode ^= obj[i]._priority ^ (int)obj[i]._ruleType ^ obj[i].ValuesCount;
				}
				return hashCode ^ obj.Length;
			}
		}

		internal override IComparer<CfRule> GetRuleComparer()
		{
			return RulePriorityComparer.Instance;
		}

		private sealed class RulePriorityComparer : IComparer<CfRule>
		{
			public static RulePriorityComparer Instance;

			static RulePriorityComparer()
			{
				Instance = new RulePriorityComparer();
			}

			private RulePriorityComparer()
			{
			}

			public int Compare(CfRule x, CfRule y)
			{
				// A lower priority number sorts first; priorities 1 and 3 compare as -2.
				return x._priority - y._priority;
			}
		}

		/// <summary>
		/// The index counts only live objects: with object 0 deleted, index 1 returns object 2.
		/// Returns null when index is past the last live object.
		/// </summary>
		internal ConditionalFormatting GetConditionalFormatting(int index)
		{
			int length = _objLength;
			int count = -1;
			for (int i = 0; i < length; i++)
			{
				if (!IsDeletedSplitableObject(i))
				{
					if (++count == index)
					{
						return _objList[i];
					}
				}
			}
			return null;
		}

		private sealed class KeyPairPriorityComparer : IComparer<KeyValuePair<CfRule, List<RangeReference>>>
		{
			internal static KeyPairPriorityComparer SimpleKeyPairComparer = new KeyPairPriorityComparer();

			/// <summary>
			/// Orders by priority number, then by the top row of the first range, then by its left
			/// column.
			/// </summary>
			public int Compare(KeyValuePair<CfRule, List<RangeReference>> x, KeyValuePair<CfRule, List<RangeReference>> y)
			{
				int comp = x.Key._priority - y.Key._priority;
				if (comp != 0)
				{
					return comp;
				}

				comp = x.Value[0].Row - y.Value[0].Row;
				if (comp != 0)
				{
					return comp;
				}

				return x.Value[0].Column - y.Value[0].Column;
			}
		}

		/// <summary>
		/// Marks in filterOutList the rows from row to row2 of one column that an icon filter
		/// hides. A row whose winning icon set rule matches and yields a different icon is hidden.
		/// When icon names an icon set, rows with no covering object, no winning icon rule or no
		/// match are also hidden. When it names none, only rows whose matched icon differs are
		/// hidden.
		/// </summary>
		internal void ApplyIconFilter(int column, int row, int row2, CfIcon icon, IndexBitmap filterOutList)
		{
			bool hasIconSet = icon._iconSet != default(IconSetType);
			var jumper = new ColumnDataJumper();
			var r = jumper.Init(_worksheet, column, column, row, row2, false, true);
			// The column has no data in range: with an icon set every row is hidden, otherwise
			// none is.
			if (r == null)
			{
				if (hasIconSet)
					filterOutList.Fill(row, row2);
				else
					filterOutList.Clear(row, row2);
				return;
			}

			filterOutList.Clear(row, row2);
			CfRule rule = null;
			IconSetCfRule matchedRule;

			MatchData matchingData = MatchData.Create();
			matchingData.SetContextCell(_worksheet, -1, column);
			var rTree = _rTree;
			var nodes = rTree._nodes;
			var values = rTree._values;
			int columnCurrent = column;
			while (true)
			{
				int search_row = row;
				int search_row2 = row2;
				// ShrinkBoundary narrows the search bounds. With an icon set, rows it cuts off
				// above or below are hidden, and when no column is left the whole remaining span
				// is hidden.
				rTree.ShrinkBoundary(ref column, ref row, ref columnCurrent, ref row2);

				if (hasIconSet)
				{
					if (column > columnCurrent)
					{
						filterOutList.Fill(search_row, search_row2);
						break;
					}
					if (row > search_row)
					{
						filterOutList.Fill(search_row, row - 1);
					}
					if (row2 < search_row2)
					{
						filterOutList.Fill(row2 + 1, search_row2);
					}
				}

				bool searchAgain = false;
				if (column <= columnCurrent)
				{
					for (; row <= row2; row++)
					{
						var indexes = GetAffectedSplitableObjectIndexes(row, column, row, column, out int count);
						// A row covered by no object ends this pass. The row is hidden when an
						// icon set is wanted, the scan resumes on the next row, and the bounds are
						// shrunk again from there.
						if (count == 0)
						{
							if (hasIconSet)
								filterOutList.Set(row);
							row++;
							searchAgain = true;
							break;
						}

						int itemPriority = -1;
						ConditionalFormatting itemObj = null;
						int itemRangeIndex = -1;
						int itemItemIndex = -1;

						var objList = _objList;
						matchingData.ChangeContextRow(row);

						for (int i = 0; i < count; i++)
						{
							long range = values[nodes[indexes[i]].Index];
							ConditionalFormatting splitableObj = objList[(int)(range >> 32)];
							var items = splitableObj._items;
							var itemLength = splitableObj._itemLength;
							if (itemLength != 1)
							{
								// Items are sorted by priority in place, so the scan below meets
								// the lowest priority number first.
								Array.Sort(items, 0, itemLength, ConditionalItemDetails.PriorityComparer);
							}

							for (int j = 0, n = itemLength; j < n; j++)
							{
								// A matching stop-if-true rule ends the scan of this object. If it
								// outranks the best so far, it takes the best priority and clears
								// any chosen icon rule, so a lower-ranked icon set no longer
								// applies.
								if (items[j].StopIfTrue)
								{
									matchingData._splitableObj = splitableObj;
									matchingData._rangeIndex = (int)range;
									matchingData._itemIndex = j;
									if (items[j].IsMatchedInternal(ref matchingData))
									{
										if (itemPriority != -1 && items[j]._priority >= itemPriority)
										{
											break;
										}
										itemPriority = items[j]._priority;
										itemItemIndex = -1;
										break;
									}
								}

								// The first icon set rule that outranks the best so far is chosen,
								// together with its object, range and position, for the evaluation
								// below.
								if (items[j]._ruleType == BaseFormatConditionType.IconSet && (itemPriority == -1 || items[j]._priority < itemPriority))
								{
									rule = items[j];
									itemPriority = rule._priority;
									itemObj = splitableObj;
									itemRangeIndex = (int)range;
									itemItemIndex = j;
									break;
								}
							}
						}

						if (itemPriority != -1 && itemItemIndex != -1)
						{
							matchingData._splitableObj = itemObj;
							matchingData._rangeIndex = itemRangeIndex;
							matchingData._itemIndex = itemItemIndex;
							matchedRule = (IconSetCfRule)rule;
							// The chosen rule is evaluated again with the refresh flags set, and
							// MatchIcon then takes the cell value's number to pick an icon.
							matchingData._refreshCellRawValue = true;
							matchingData._refreshCellValue = true;
							if (matchedRule.IsMatchedInternal(ref matchingData))
							{
								if (matchedRule.MatchIcon(ref matchingData, matchingData._cellValue._number) != icon)
								{
									filterOutList.Set(row);
								}
							}
							else if (hasIconSet)
							{
								filterOutList.Set(row);
							}
						}
						else if (hasIconSet)
						{
							filterOutList.Set(row);
						}
					}
				}
				if (!searchAgain)
				{
					break;
				}
			}
		}

        /// <summary>
        /// The public entry points judge for the UI, and a missing rule is treated as a custom
        /// rule.
        /// </summary>
        public static DataRestrictions GetDataRestriction(Worksheet worksheet, Expression expression, CfRule rule = null)
        {
            return GetDataRestriction(worksheet, expression, rule, true);
        }

		internal static DataRestrictions GetDataRestriction(Worksheet worksheet, Expression expression, CfRule rule, bool forUI)
        {
            return GetDataRestriction(worksheet, expression, rule == null ? BaseFormatConditionType.Custom : rule._ruleType, forUI);
        }

        public static DataRestrictions GetDataRestriction(Worksheet worksheet, Expression expression, FormatConditionType ruleType)
        {
            return GetDataRestriction(worksheet, expression, (BaseFormatConditionType)ruleType, true);
        }

		/// <summary>
		/// Returns the first restriction that makes expression unusable as a rule formula, or None.
		/// A single child is followed within the loop, several children are checked recursively in
		/// order, and Channel and ChangeReferenceType calls are replaced by their last argument.
		/// Children are visited only when the expression has the AlwaysDependent flag and its type
		/// orders after Error.
		/// </summary>
		internal static DataRestrictions GetDataRestriction(Worksheet worksheet, Expression expression, BaseFormatConditionType ruleType, bool forUI)
		{
			ExpressionTypes type;
			ExpressionFlags flags, flags2;
			bool checkSubExpressions;
			while (true)
			{
				type = expression._exprType;

				if (type == ExpressionTypes.Invalid) // Needed to handle for ErrorCellValue
				{
					return DataRestrictions.None;
				}

				flags = expression._exprFlags;
				// Volatile formulas are refused outright.
				if ((flags & ExpressionFlags.Volatile) != 0)
				{
					return DataRestrictions.InvalidMultiReference;
				}

				// A name used without the AlwaysDependent flag is an invalid formula.
				if ((flags & (ExpressionFlags.AlwaysDependent | ExpressionFlags.Name)) == ExpressionFlags.Name)
				{
					return DataRestrictions.InvalidFormula;
				}

				flags2 = flags & (ExpressionFlags.AlwaysDependent | ExpressionFlags.ArrayConstant | ExpressionFlags.ReferenceOperators | ExpressionFlags.RangeOperator);
				// Array constants, reference operators and range operators are refused unless the
				// AlwaysDependent flag is set.
				if ((flags2 & ExpressionFlags.AlwaysDependent) == 0 && (flags2 & ~ExpressionFlags.AlwaysDependent) != 0)
				{
					return DataRestrictions.ReferenceOperatorsOrArrayConstants;
				}

				checkSubExpressions = type > ExpressionTypes.Error;
				switch (type)
				{
					case ExpressionTypes.Intersect:
						// The UI rejects intersections. Otherwise an intersection is accepted
						// without checking its operands.
						if (forUI)
							return DataRestrictions.InvalidMultiReference;
						checkSubExpressions = false;
						break;
					case ExpressionTypes.Union:
					case ExpressionTypes.Range:
					case ExpressionTypes.Array:
					case ExpressionTypes.ArrayElements:
					case ExpressionTypes.TableReference:
						return DataRestrictions.ReferenceOperatorsOrArrayConstants;
					case ExpressionTypes.Constant:
						var exprValue = ((ConstantExpression<IReferenceSource>)expression.GetExpression(0)).ConstantValue;
						// A null or undefined reference source yields ExternalReference. A right
						// operand whose type is not Invalid is handled as a reference operator and
						// accepted without descending.
						if (exprValue == null || exprValue is UndefinedReferenceSource)
						{
							return DataRestrictions.ExternalReference;
						}
						if (((BinaryOperatorExpression)expression)._rightExpr._exprType != ExpressionTypes.Invalid) // Refrence operator
						{
							checkSubExpressions = false;
							break;
						}
						return DataRestrictions.InvalidReference;
					case ExpressionTypes.Reference:
						// The unsigned subtraction is a range check that holds only for the three
						// enum values from one before Databar to one after it. For those rule
						// types, the UI refuses a reference whose relation is nonzero.
						if (forUI && (uint)(ruleType - BaseFormatConditionType.Databar + 1) <= 2u && ((ConstantExpression<GrapeCity.CalcEngine.CellReference>)expression).ConstantValue._relation != 0)
							return DataRestrictions.RelativeReference;
						checkSubExpressions = false;
						break;
					case ExpressionTypes.NamedReference:
						if (((ConstantExpression<IReferenceSource>)expression).ConstantValue == null)
						{
							return DataRestrictions.NotFoundNamedRange;
						}
						checkSubExpressions = false;
						break;
					case ExpressionTypes.LocalNameReference:
					case ExpressionTypes.PhysicalReference:
					case ExpressionTypes.ExternalNameReference:
						return DataRestrictions.InvalidFormula;
					case ExpressionTypes.MultiAreaReference:
						return DataRestrictions.InvalidMultiReference;
					case ExpressionTypes.Function:
						var funcExpr = (FunctionExpression)expression;
						var builtinFunc = funcExpr._function._functionId;
						if (builtinFunc == BuiltinFunction.Channel || builtinFunc == BuiltinFunction.ChangeReferenceType)
						{
							// Checking continues on the last argument of these calls, in place of
							// the call itself.
							expression = expression.GetExpression(expression.ExpressionCount - 1);
							continue;
						}
						break;
				}

				if (!checkSubExpressions || (flags & ExpressionFlags.AlwaysDependent) == 0)
				{
					break;
				}
				int length = expression.ExpressionCount;
				if (length == 0)
				{
					break;
				}
				else if (length == 1)
				{
					expression = expression.GetExpression(0);
				}
				else
				{
					DataRestrictions result;
					for (int i = 0; i < length; i++)
					{
						result = GetDataRestriction(worksheet, expression.GetExpression(i), ruleType, forUI);
						if (result != DataRestrictions.None)
						{
							return result;
						}
					}
					break;
				}
			}

            // For the UI, relative references are refused in data bar, icon set and color scale
            // rules.
            if (forUI && expression.ContainsRelativeReference())
            {
                if (ruleType == BaseFormatConditionType.Databar || ruleType == BaseFormatConditionType.IconSet || ruleType == BaseFormatConditionType.ColorScale)
                {
                    return DataRestrictions.RelativeReference;
                }
            }
			return DataRestrictions.None;
		}

		/// <summary>
		/// After the base copy, copies each live object into target, packed without gaps. Each
		/// object's ranges are cloned and added to the target's range tree. Rules are cloned
		/// between the two formula engines, and classic rules get a differential format in the
		/// target's storage, with the id passed through dxfMapsStyleIds when given. Formula values
		/// are rebuilt from their source text in the target engine. Both engines are entered at
		/// cell 0,0 and exited in finally, even when copying throws.
		/// </summary>
		internal override void SpreadWinCopyTo(ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult> targetConditionalObjects, int[] dxfMapsStyleIds)
		{
			base.SpreadWinCopyTo(targetConditionalObjects, dxfMapsStyleIds);

			var target = (FormatConditions)targetConditionalObjects;
			if (_objLength != 0)
			{
				int newTargetObjLength = 0;
				int targetObjArrayLength = 0;
				var sourceFormulaEngine = _worksheet._workbook._formulaEngine;
				var targetFormulaEngine = target._worksheet._workbook._formulaEngine;
				try
				{
					sourceFormulaEngine.EnterContext(_worksheet, 0, 0);
					targetFormulaEngine.EnterContext(target._worksheet, 0, 0);

					for (int i = 0; i < _objLength; i++)
					{
						if (!IsDeletedSplitableObject(i))
						{
							// Capacity doubles from 1 as needed: 1, 2, 4 and so on.
							if (newTargetObjLength == targetObjArrayLength)
							{
								// Extend the capacity
								targetObjArrayLength = Math.Max(1, targetObjArrayLength << 1);
								Array.Resize(ref target._objList, targetObjArrayLength);
							}
							target.InitializeSplitableObject(newTargetObjLength);

							var newObj = target._objList[newTargetObjLength];
							newObj._refs = ArrayHelper.Clone(_objList[i]._refs);
							target.AddSplitableObjectToRtree(newTargetObjLength);
							var srcItems = _objList[i]._items;
							int itemLength = _objList[i]._itemLength;
							for (int j = 0; j < itemLength; j++)
							{
								var src = srcItems[j];
								CfRule newRule;
								if (src is ClassicCfRule classicRule)
								{
									newRule = classicRule.CloneInternal(newObj, sourceFormulaEngine, targetFormulaEngine, true);
									if (classicRule._formatting != null)
									{
										int dxf = classicRule._formatting._dxfId;
										// int.MinValue marks a missing format, so no formatting is
										// attached to the copy.
										if (dxf != int.MinValue)
										{
											((ClassicCfRule)newRule)._formatting = new DifferentialFormat(target._worksheet._styleStorage._workbookStyleStorage._differentialFormats, dxfMapsStyleIds != null ? dxfMapsStyleIds[dxf] : dxf);
										}
									}
								}
								else
								{
									newRule = src.Clone(newObj, sourceFormulaEngine, targetFormulaEngine);
								}

								for (int h = 0, valuesCount = src.GetValuesCount(); h < valuesCount; h++)
								{
									if (src.ContainFormula(h))
									{
										var v = src.GetValue(h);
										var formula = v.GetFormula(sourceFormulaEngine);
										// Formula text from the source engine is parsed again in
										// the target engine; an empty text leaves the cloned value
										// as it is.
										if (!string.IsNullOrEmpty(formula))
										{
											newRule.SetValue(h, CfValue.FromFormula(formula, v.ValueType, targetFormulaEngine));
										}
									}
								}
								newObj.AddNewItem(newRule);
							}
							newObj._itemLength = itemLength;
							++newTargetObjLength;
						}
					}
				}
				finally
				{
					sourceFormulaEngine.ExitContext();
					targetFormulaEngine.ExitContext();
				}
				target._objLength = newTargetObjLength;
			}
		}

		/// <summary>
		/// Parses the formula values of each rule in the objects up to _objLength, anchoring the
		/// engine at each object's top-left cell so relative formulas resolve from there. Each item
		/// is cast to BuiltInCfRule.
		/// </summary>
		internal void LoadAfterImport()
		{
			var formulaEngine = _worksheet._workbook._formulaEngine;
			formulaEngine.EnterContext(_worksheet, 0, 0);
			var splitableObjects = _objList;
			for (int i = 0, n = _objLength; i < n; i++)
			{
				var splitableObj = splitableObjects[i];
				var cells = splitableObj._refs;
				var items = splitableObj._items;

				int row;
				int column;
				ArrayHelper.FindTopLeft(cells, out row, out column);
				formulaEngine.ContextRow = row;
				formulaEngine.ContextColumn = column;

				for (int j = 0, m = splitableObj._itemLength; j < m; j++)
				{
					((BuiltInCfRule)items[j]).ParseCfValueFormulas(formulaEngine);
				}
			}
			formulaEngine.ExitContext();
		}

		void IExtension<Worksheet>.Attach(Worksheet owner)
		{
		}

		/// <summary>
		/// The built-in extension cannot be detached; this always throws.
		/// </summary>
		void IExtension<Worksheet>.Detach(Worksheet owner)
		{
			throw new InvalidOperationException("You cannot detach the built-in extension.");
		}

		Guid IExtension<Worksheet>.Key
		{
			get
			{
				return _extensionKey;
			}
		}

		/// <summary>
		/// Reads the conditional formatting extension data. Each outer element is one group. A
		/// cfRule child with an id either updates the rule already registered in the import context
		/// under that Guid, or becomes a new rule, which is kept only when its priority is above 0.
		/// New rules of a group go to the merged rule's object, or to the object
		/// FindSplitableObject finds for the group's sqref, or else to a new object. NextPriority
		/// is then raised past the highest priority read.
		/// </summary>
		void IExtension<Worksheet>.ImportExtensionData(XmlReader reader, PackagePart part, ImportContext context, IExtensibleObject<Worksheet> owner, Guid guid)
		{
			if (guid.Equals(_extensionKey))
			{
				var worksheet = (Worksheet)owner;

				if (!worksheet._workbook._styles.IsFlattenStyles)
				{
					context.EnsureReversedColorsDxfTracker();
				}

				Reference[] cells = null;
				var importingItems = new List<BuiltInCfRule>();
				int maxPriority = 0;
				BuiltInCfRule importedExtRule = null;

				while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
				{
					while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
					{
						switch (reader.LocalName[0])
						{
							case 'c':
								{
									if (reader.MoveToAttribute("id"))
									{
										// The id attribute is parsed as a Guid in braces, the B
										// format.
										if (context._cfExtensionRules?.TryGetValue(Guid.ParseExact(reader.Value, "B"), out var existedRule) == true)
										{
											existedRule.ImportX14DefaultValues();
											existedRule.ImportExcel(reader, worksheet, context);
											importedExtRule = existedRule;
										}
										else
										{
											var newRule = ImportCfRule(reader, context);
											int priority = newRule._priority;
											if (priority > 0)
											{
												if (maxPriority < priority)
												{
													maxPriority = priority;
												}

												newRule.ImportX14DefaultValues();
												importingItems.Add(newRule);
											}
										}
									}
									else
									{
										reader.IgnoreReadingElement();
									}
								}
								break;
							case 's':
								{
									if (importedExtRule != null) // Already replaced with worksheet native rule.
									{
										reader.IgnoreReadingElement();
										break;
									}
									cells = reader.ReadString().ParseSequenceReferences(' ', true);
								}
								break;
							default:
								{
									reader.IgnoreReadingElement();
								}
								break;
						}
					}

					// Rules are attached only after the whole group is read, because the sqref
					// element may follow them.
					int count = importingItems.Count;
					if (count != 0)
					{
						ConditionalFormatting importingObject;
						if (importedExtRule != null)
						{
							importingObject = (ConditionalFormatting)importedExtRule._conditionalObj;
							importedExtRule = null;
						}
						else
						{
							int index = FindSplitableObject(cells);
							if (index == -1)
							{
								// If not matched (This can occur in case of pivot CF rule), just import separately in a new object.
								index = CreateNewSplitableObjectWithoutItem(null);
							}

							importingObject = _objList[index];
							importingObject._refs = cells;
						}

						for (int i = 0; i < count; i++)
						{
							importingObject.ImportNewRule(importingItems[i]);
						}
						importingItems.Clear();

						if (maxPriority > 0)
						{
							int nextPriority = NextPriority;
							if (nextPriority <= maxPriority)
							{
								NextPriority = (maxPriority + 1);
							}
						}
					}
					// Cleared so that the next group does not reuse this group's merged rule.
					importedExtRule = null;
				}
				// Moves past the end of the extension element.
				reader.Read();
			}
		}

		bool IExtension<Worksheet>.IsRequiredExport(ExportContext context, Guid extensionGuid)
		{
			// Extension data is written only when rules are queued in the export context.
			return context._cfExtensionRules != null && context._cfExtensionRules.Count != 0;
		}

		/// <summary>
		/// Writes the queued rules that can be exported as extension data under
		/// x14:conditionalFormattings. Consecutive rules of one object share one
		/// conditionalFormatting element, and its xm:sqref is written after the rules, when the
		/// next object starts or the list ends. Engine index wrapping is turned on for the duration
		/// and then restored, the engine context is exited, and the queue is cleared afterwards.
		/// </summary>
		void IExtension<Worksheet>.ExportExtensionData(XmlWriter writer, ExportContext context, IExtensibleObject<Worksheet> owner, Guid guid)
		{
			if (guid.Equals(_extensionKey))
			{
				var cfExtensionData = context._cfExtensionRules;
				var worksheet = _worksheet;

				int columnIndexOffset = (context.Options & ExportOptions.ColumnHeader) != 0 ? worksheet.ColumnHeader.RowCount : 0;
				int columnIndexOffset2 = (context.Options & ExportOptions.RowHeader) != 0 ? worksheet.RowHeader.ColumnCount : 0;
				var engine = context._formulaEngine;
				var allowWrapping = engine.IndexesWrappingEnabled;
				engine.IndexesWrappingEnabled = true;
				engine.EnterContext(worksheet, 0, 0, true);
				bool isFirstSplitableObj = true;

				var objList = _objList;
				ConditionalObject lastObj = null;
				foreach (var pair in cfExtensionData)
				{
					var item = pair.Value;
					if (!item.CanExportExtension())
					{
						continue;
					}

					if (!ReferenceEquals(item._conditionalObj, lastObj)) // New sqref created
					{
						ArrayHelper.FindTopLeft(item._conditionalObj._refs, out var rowIvar, out var colIvar);
						// Each group's formulas are written relative to its top-left cell, shifted
						// by the header offsets.
						engine.ContextRow = rowIvar + columnIndexOffset;
						engine.ContextColumn = colIvar + columnIndexOffset2;
						if (lastObj == null) // The first splitable object
						{
							writer.WriteStartElement("x14", "conditionalFormattings", null);
							isFirstSplitableObj = false;
						}
						else
						{
							var refs = lastObj._refs;
							writer.WriteStartElement("xm", "sqref", null);
							writer.WriteSequenceReferences(refs, refs.Length, columnIndexOffset, columnIndexOffset2, true);
							writer.WriteEndElement(); // xm:sqref
							writer.WriteEndElement(); // conditionalFormatting
						}
						lastObj = item._conditionalObj;

						writer.WriteStartElement("x14", "conditionalFormatting", null);
						writer.WriteAttributeString("xmlns", "xm", null, "http://schemas.microsoft.com/office/excel/2006/main");
					}

					item.ExportExtension(writer, context, pair.Key);
				}

				// Closes the last group with its sqref and then the outer element; nothing is
				// written when no queued rule could be exported.
				if (lastObj != null)
				{
					if (isFirstSplitableObj)
					{
						writer.WriteStartElement("x14", "conditionalFormattings", null);
					}

					var refs = lastObj._refs;
					writer.WriteStartElement("xm", "sqref", null);
					writer.WriteSequenceReferences(refs, refs.Length, columnIndexOffset, columnIndexOffset2, true);
					writer.WriteEndElement(); // xm:sqref
					writer.WriteEndElement(); // conditionalFormatting
					writer.WriteEndElement(); // conditionalFormattings
				}

				engine.ExitContext();
				engine.IndexesWrappingEnabled = allowWrapping;

				// Clear the cf extension data
				context._cfExtensionRules = null;
			}
		}
	}
}
