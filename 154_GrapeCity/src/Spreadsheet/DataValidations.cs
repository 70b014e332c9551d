/*
 * Keeps a worksheet's data-validation rules as an array of DataValidation slots indexed by an
 * R-tree, on top of the generic conditional-object base class. The Add overloads check the formula
 * requirements and build BuiltInDataValidation objects. A rule's formulas live either as parsed
 * expressions or as text: import keeps text that LoadAfterImport parses, and
 * ConvertExpressionsToFormulas turns expressions back into text. CircleInvalid and IsValid sweep
 * rectangles row by row, running Execute on each cell, while GetDataRestriction classifies a value
 * or formula against a validation type. Open XML export writes a dataValidations element, hands
 * rules that refer to other sheets to the export context, and ExportExtensionData writes the
 * context's extension items under the x14 namespace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// DataValidations collection of worksheet.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class DataValidations : ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>,
        IOpenXml<DataValidations>,
        IExtension<Worksheet>
    {
        #region Fields & Init

        /// <summary>
        /// Horizontal window value exposed by XWindow. The setter keeps it within 0..65535, export
        /// writes it only when it is non-zero, and both copy methods carry it to the target
        /// collection.
        /// </summary>
        internal int _xWindow;
        /// <summary>
        /// Vertical window value exposed by YWindow, with the same 0..65535 setter range. Export
        /// writes it only when it is positive, and both copy methods carry it across.
        /// </summary>
        internal int _yWindow;
        /// <summary>
        /// Key under which this collection acts as a worksheet extension. ImportExtensionData reads
        /// only data tagged with it, and ExportExtensionData writes only for it.
        /// </summary>
        private static readonly Guid s_extension2010Key = new Guid(3437667671U, 38844, 19337, 173, 182, 217, 201, 60, 170, 179, 223);

        /// <summary>
        /// Backs DisablePrompts. Import reads it from the disablePrompts attribute, and export
        /// writes that attribute as 1 only when the value is true.
        /// </summary>
        private bool _disablePrompts;

        internal DataValidations(Worksheet worksheet) : base(worksheet)
        {
            this._clearEvenIfIntersected = true;
        }

        internal sealed override ActionCategory InvalidateCategory => ActionCategory.DataValidation;

        /// <summary>
        /// Maps a worksheet to its own DataValidations collection, which is this collection's
        /// counterpart on that sheet.
        /// </summary>
        private protected override ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult> GetTargetConditionalObjects(Worksheet worksheet)
        {
            return worksheet.DataValidations;
        }

        /// <summary>
        /// Linear search, skipping deleted ones, over the slots below _objLength for the first live
        /// validation that Equals obj. Returns that slot index, or -1 when nothing matches or the
        /// collection is empty.
        /// </summary>
        internal sealed override int FindMergedSplitableObject(DataValidation obj)
        {
            DataValidation[] objArray = this._objList;
            for (int i = 0, n = this._objLength; i < n; i++)
            {
                if (!this.IsDeletedSplitableObject(i) && objArray[i].Equals(obj))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Creates a plain DataValidation, not a BuiltInDataValidation. Such objects hold their
        /// rules in _items, which CopyTo and SpreadWinCopyTo clone one item at a time.
        /// </summary>
        internal override DataValidation CreateSplitableObject()
        {
            return new DataValidation();
        }

        /// <summary>
        /// Does nothing, so a matched rule adds nothing to the executed result at this step.
        /// </summary>
        internal sealed override void SetMatchedItem(ref DataValidationExecutedResult result)
        {
        }

        /// <summary>
        /// Always false. The indexer below likewise returns only the first R-tree hit for a cell.
        /// </summary>
        internal sealed override bool AllowMultipleConditionalObjects()
        {
            return false;
        }

        /// <summary>
        /// Get or set a <see cref="bool"/> value, indicating whether <see cref="DataValidation"/> controllers show input prompts.
        /// </summary>
        /// <value>A <see cref="bool"/> value, indicating whether <see cref="DataValidation"/> controllers show input prompts.</value>
        public bool DisablePrompts
        {
            get => this._disablePrompts;
            // Any bool is stored without a check; it takes effect on the next export, where only
            // true writes an attribute.
            set => this._disablePrompts = value;
        }

        /// <summary>
        /// Get or set a <see cref="int"/> value, indicating the window left .
        /// </summary>
        /// <value>A <see cref="int"/> value, indicating the window left.</value>
        public int XWindow
        {
            get => this._xWindow;
            set
            {
                // Out-of-range values are dropped silently and the previous value stays. For
                // example, setting 70000 after 10 leaves 10, while 0 and 65535 are both accepted.
                if (0 <= value && value <= 65535)
                {
                    this._xWindow = value;
                }
            }
        }

        /// <summary>
        /// Presents a built-in validation, which carries no item array, to the base class as a
        /// single wrapper item; any other kind of slot gives null.
        /// CreateNewSplitableObjectWithoutItem unwraps the same wrapper type.
        /// </summary>
        internal sealed override DataValidator GetBuiltInItem(int _objIndex)
        {
            var builtInDataValidation = this._objList[_objIndex] as BuiltInDataValidation;
            if (builtInDataValidation != null)
            {
                return new BuiltInDataValidationWrapperDataValidatior(builtInDataValidation);
            }

            return null;
        }

        internal sealed override int CreateNewSplitableObjectWithoutItem(DataValidator[] items)
        {
            // Only a lone wrapper item is handled here. Any other array, including one with
            // several items, falls through to the base implementation.
            if (items.Length == 1 && items[0] is BuiltInDataValidationWrapperDataValidatior builtInDataValidationWrapperItem)
            {
                // A fresh slot is allocated first. The branches below decide whether that slot
                // receives the wrapped object itself or a copy of it.
                var index = this.AllocateSplitableObjectIndex();
                // A validation with no owning collection is taken over as it is, with no clone.
                // AddInternal clears _rangeItems before adding, so an object coming from there is
                // stored itself if it arrives here.
                if (builtInDataValidationWrapperItem._builtInDataValidation._rangeItems == null)
                {
                    this._objList[index] = builtInDataValidationWrapperItem._builtInDataValidation;
                }
                else if ((object)builtInDataValidationWrapperItem._builtInDataValidation != (object)this._objList[index])
                {
                    var citedFormulaEngine = this._worksheet._workbook._formulaEngine;
                    DataValidation clone = builtInDataValidationWrapperItem._builtInDataValidation.CloneInstance(null, citedFormulaEngine, citedFormulaEngine);
                    this._objList[index] = clone;
                }

                // Owner and slot index are set last, on whichever object now sits in the slot.
                this._objList[index]._rangeItems = this;
                this._objList[index]._itemIndex = index;

                return index;
            }

            return base.CreateNewSplitableObjectWithoutItem(items);
        }

        internal sealed override void FinalizeSpliting()
        {
        }

        internal sealed override void FinalizeExecuting(ref MatchData matchingData, ref DataValidationExecutedResult result)
        {
        }

        /// <summary>
        /// A ContextData argument yields its stored value and its flag bits. Anything else is
        /// itself the value to validate, and the mask is -1, which has every bit set. For example,
        /// ContextData(true, false, 5) gives value 5 and mask 1.
        /// </summary>
        protected internal override int GetFilteringMask(object contextData, out object validatedValue)
        {
            if (!(contextData is ContextData cd))
            {
                validatedValue = contextData;
                return -1;
            }

            validatedValue = cd._value;
            return cd._executingFlags;
        }

        internal sealed override DataValidationExecutedResult GetUnmatchedResult(ref MatchData matchingData)
        {
            return DataValidationExecutedResult.Default;
        }

        /// <summary>
        /// Copies the window values and every live validation into another collection, which may
        /// belong to another workbook. Clones are made with this workbook's formula engine as the
        /// source and the target workbook's engine as the cited one.
        /// </summary>
        internal void CopyTo(DataValidations dataValidations)
        {
            var formulaEngine = this._worksheet._workbook._formulaEngine;
            var citedformulaEngine = dataValidations._worksheet._workbook._formulaEngine;
            dataValidations._xWindow = this._xWindow;
            dataValidations._yWindow = this._yWindow;
            // Live slots are copied by position up to _objLength, skipping deleted slots. Each copy is
            // added through Add, so the target lays out its own slots and R-tree.
            if (this._objLength != 0)
            {
                for (int i = 0; i < this._objLength; i++)
                {
                    if (this.IsDeletedSplitableObject(i))
                    {
                        continue;
                    }

                    // The clone is bound to the target collection. The target's Add then receives
                    // ArrayHelper.Clone of the source references, with replacing and importing
                    // false and changePriority true.
                    DataValidation newObject = this._objList[i].CloneInstance(dataValidations, formulaEngine, citedformulaEngine);
                    dataValidations.Add(GrapeCity.CalcEngine.ArrayHelper.Clone(this._objList[i]._refs), newObject, false, false, true);
                    // Built-in validations keep their rule inside the object itself. Any other
                    // DataValidation carries validator items in _items, which must be cloned
                    // separately.
                    var wrappered = newObject as BuiltInDataValidation;
                    if (wrappered == null)
                    {
                        // Sizes the new item array and _itemLength to the source's _items.Length.
                        // Each item is cloned against the new object, and its _conditionalObj
                        // back-pointer is reset to that object.
                        newObject._items = new DataValidator[newObject._itemLength = this._objList[i]._items.Length];
                        for (int j = 0; j < this._objList[i]._items.Length; j++)
                        {
                            newObject._items[j] = this._objList[i]._items[j].Clone(newObject, formulaEngine, citedformulaEngine);
                            newObject._items[j]._conditionalObj = newObject;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns the parsed expressions of live built-in validations back into formula text, then
        /// drops the expressions so that only the text remains. LoadAfterImport does the reverse,
        /// passing _formula1 to SetFormulas and clearing the text.
        /// </summary>
        internal void ConvertExpressionsToFormulas()
        {
            Worksheet sheet = this._worksheet;
            for (int i = 0, n = this._objLength; i < n; i++)
            {
                if (!this.IsDeletedSplitableObject(i))
                {
                    var validation = this._objList[i] as BuiltInDataValidation;
                    if (validation != null)
                    {
                        if (validation._expression1 != null || validation._expression2 != null)
                        {
                            int row;
                            int column;
                            // One anchor cell from FindTopLeft over all the references is used for
                            // both formulas, so relative references in the two formulas stay
                            // consistent with each other.
                            ArrayHelper.FindTopLeft(validation._refs, out row, out column);
                            if (validation._expression1 != null)
                            {
                                validation._formula1 = sheet.UnparseFormula(validation._expression1, row, column, true);
                            }

                            if (validation._expression2 != null)
                            {
                                validation._formula2 = sheet.UnparseFormula(validation._expression2, row, column, true);
                            }

                            // Both expressions are cleared together, even when only one was set,
                            // so later code sees only text.
                            validation._expression1 = validation._expression2 = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the target's slot array directly instead of going through Add. Live source
        /// slots are packed in order, and each clone gets its slot index, owner and R-tree entry,
        /// with no gap left where a deleted slot was.
        /// </summary>
        internal override void SpreadWinCopyTo(ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult> conditionalObjects, int[] dxfMapsStyleIds)
        {
            // The base class copy runs first, before the window values and slots are written
            // below.
            base.SpreadWinCopyTo(conditionalObjects, dxfMapsStyleIds);
            DataValidations dataValidations = (DataValidations)conditionalObjects;
            dataValidations._xWindow = this._xWindow;
            dataValidations._yWindow = this._yWindow;

            // An empty source leaves the target's slots as the base copy left them.
            if (this._objLength != 0)
            {
                var formulaEngine = this._worksheet._workbook._formulaEngine;
                var citedformulaEngine = conditionalObjects._worksheet._workbook._formulaEngine;
                int index = 0;
                int internalArraySize = 0;
                for (int i = 0; i < this._objLength; i++)
                {
                    if (!this.IsDeletedSplitableObject(i))
                    {
                        // Capacity doubles on demand: 1, 2, 4, 8 and so on. Five live validations
                        // therefore leave an array of length 8 with _objLength 5.
                        if (index == internalArraySize)
                        {
                            internalArraySize = Math.Max(1, internalArraySize << 1);
                            Array.Resize(ref dataValidations._objList, internalArraySize);
                        }

                        DataValidation newObject = this._objList[i].CloneInstance(conditionalObjects, formulaEngine, citedformulaEngine);
                        dataValidations._objList[index] = newObject;
                        newObject._refs = GrapeCity.CalcEngine.ArrayHelper.Clone(this._objList[i]._refs);
                        newObject._itemIndex = index;
                        newObject._rangeItems = conditionalObjects;
                        // Indexes the new slot in the target's R-tree. By this point the slot
                        // already holds the clone with its references, index and owner.
                        dataValidations.AddSplitableObjectToRtree(index);

                        var wrappered = newObject as BuiltInDataValidation;
                        // Non-built-in clones get their validator items cloned exactly as in
                        // CopyTo.
                        if (wrappered == null)
                        {
                            newObject._items = new DataValidator[newObject._itemLength = this._objList[i]._items.Length];
                            for (int j = 0; j < this._objList[i]._items.Length; j++)
                            {
                                newObject._items[j] = this._objList[i]._items[j].Clone(newObject, formulaEngine, citedformulaEngine);
                                newObject._items[j]._conditionalObj = newObject;
                            }
                        }
                        else
                        {
                            // Built-in clones have their formulas re-parsed. The source engine is
                            // entered at the top-left cell of the source references, any stored
                            // expressions are unparsed to text, and that text is then parsed again
                            // on the clone.
                            ArrayHelper.FindTopLeft(this._objList[i]._refs, out int row, out int column);
                            formulaEngine.EnterContext(this._worksheet, row, column);
                            var builtInDataValidation = (BuiltInDataValidation)this._objList[i];
                            GrapeCity.CalcEngine.Expression expression;
                            // The stored text serves as the fallback when no parsed expression
                            // exists.
                            string formula1 = builtInDataValidation._formula1;
                            string formula2 = builtInDataValidation._formula2;
                            if ((expression = builtInDataValidation._expression1) != null)
                            {
                                formula1 = formulaEngine.Unparse(expression);
                            }

                            // The second expression is unparsed only when a first formula exists.
                            // With no formula1, SetFormulas is not called on the clone at all.
                            if (formula1 != null && (expression = builtInDataValidation._expression2) != null)
                            {
                                formula2 = formulaEngine.Unparse(expression);
                            }

                            // The owner is set to the target collection before SetFormulas.
                            // SetFormulas runs in Formula mode with -1 for top and left, as
                            // LoadAfterImport also does.
                            wrappered._rangeItems = dataValidations;
                            if (formula1 != null)
                            {
                                wrappered.SetFormulas(formula1, formula2, ParseInputMode.Formula, -1, -1);
                            }

                            // Pairs with EnterContext above and is reached on both paths of the
                            // formula1 check.
                            formulaEngine.ExitContext();
                        }

                        index++;
                    }
                }

                // This is the packed count held in index, not the source's slot count, which
                // includes deleted slots.
                dataValidations._objLength = index;
            }
        }

        /// <summary>
        /// Get or set a <see cref="int"/> value, indicating the window top .
        /// </summary>
        /// <value>A <see cref="int"/> value, indicating the window top.</value>
        public int YWindow
        {
            get => this._yWindow;
            set
            {
                // Same rule as XWindow: values outside 0..65535 are ignored, and the old value
                // stays.
                if (0 <= value && value <= 65535)
                {
                    this._yWindow = value;
                }
            }
        }

        #endregion

        #region Add&Remove

        /// <summary>
        /// Adds a new dataValidator into <see cref="DataValidations"/> at the specified reference.
        /// </summary>
        /// <param name="rangeRef"> A reference range to which to add the format rule.</param>
        /// <param name="item">The dataValidator object to be added.</param>
        /// <param name="replacing">Whether replace existing data validation</param>
        /// <returns>True if successfully be added; otherwise false.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed override bool Add(Reference rangeRef, DataValidator item, bool replacing = false)
        {
            // The replacing argument is ignored, and the base Add always receives true. This
            // overload offers no way to add without replacing.
            return base.Add(rangeRef, item, replacing: true);
        }

        /// <summary>
        /// Adds a new dataValidator into <see cref="DataValidations"/> at the specified reference.
        /// </summary>
        /// <param name="rangeRef"> A reference range to which to add the format rule.</param>
        /// <param name="item">The dataValidator object to be added.</param>
        /// <param name="replacing">Whether replace existing data validation.</param>
        /// <returns>True if successfully be added; otherwise false.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed override bool Add(RangeReference rangeRef, DataValidator item, bool replacing = false)
        {
            // Same as the Reference overload: replacing is forced to true whatever value is
            // passed.
            return base.Add(rangeRef, item, replacing: true);
        }

        /// <summary>
        /// Adds a ready-made validation to one reference, with replacing set to true.
        /// </summary>
        internal bool AddInternal(Reference rangeRef, DataValidation dataValidation)
        {
            return this.Add(rangeRef, dataValidation, true);
        }

        /// <summary>
        /// Passes every flag through unchanged, so importing and changePriority reach the base Add
        /// exactly as given.
        /// </summary>
        internal bool AddInternal(Reference[] rangeRefs, DataValidation dataValidation, bool replacing = false, bool importing = false, bool changePriority = true)
        {
            return this.Add(rangeRefs, dataValidation, replacing, importing, changePriority);
        }

        /// <summary>
        /// Adds a new data validation at the specified reference.
        /// </summary>
        /// <param name="row">The row index of a reference of <see cref="DataValidation"/>.</param>
        /// <param name="column">The column index of a reference of <see cref="DataValidation"/>.</param>
        /// <param name="row2">The row2 index of a reference of <see cref="DataValidation"/>.</param>
        /// <param name="column2">The column2 index of a reference of <see cref="DataValidation"/>.</param>
        /// <param name="type">The type of the<see cref="DataValidationType"/>.</param>
        /// <param name="errorStyle">The errorStyle of the <see cref="DataValidationErrorStyle"/>.</param>
        /// <param name="operator">The operator of the <see cref="DataValidationOperator"/>.</param>
        /// <param name="formula1">The formula1 of the <see cref="DataValidation"/>.</param>
        /// <param name="formula2">The formula2 of the <see cref="DataValidation"/>.</param>
        /// <returns>A new data validation instance.</returns>
        public DataValidation Add(int row, int column, int row2, int column2, DataValidationType type, DataValidationErrorStyle errorStyle, DataValidationOperator @operator, string formula1, string formula2 = null)
        {
            // Builds a single Reference from the two corners and goes through the array overload.
            // Every public typed Add therefore ends in AddInternal with top and left of -1.
            return this.Add(new Reference[] { new Reference(row, column, row2, column2) }, type, errorStyle, @operator, formula1, formula2);
        }

        /// <summary>
        /// Adds a new data validation at the specified reference.
        /// </summary>
        /// <param name="rangeRef"> A reference range to which to add the data validation.</param>
        /// <param name="type">The type of the<see cref="DataValidationType"/>.</param>
        /// <param name="errorStyle">The errorStyle of the <see cref="DataValidationErrorStyle"/>.</param>
        /// <param name="operator">The operator of the <see cref="DataValidationOperator"/>.</param>
        /// <param name="formula1">The formula1 of the <see cref="DataValidation"/>.</param>
        /// <param name="formula2">The formula2 of the <see cref="DataValidation"/>.</param>
        /// <returns>A new data validation instance.</returns>
        public DataValidation Add(Reference rangeRef, DataValidationType type, DataValidationErrorStyle errorStyle, DataValidationOperator @operator, string formula1, string formula2 = null)
        {
            return this.Add(new Reference[] { rangeRef }, type, errorStyle, @operator, formula1, formula2);
        }

        /// <summary>
        /// Adds a new data validation at the specified reference.
        /// </summary>
        /// <param name="rangeRef"> A reference range to which to add the data validation.</param>
        /// <param name="type">The type of the<see cref="DataValidationType"/>.</param>
        /// <param name="errorStyle">The errorStyle of the <see cref="DataValidationErrorStyle"/>.</param>
        /// <param name="operator">The operator of the <see cref="DataValidationOperator"/>.</param>
        /// <param name="formula1">The formula1 of the <see cref="DataValidation"/>.</param>
        /// <param name="formula2">The formula2 of the <see cref="DataValidation"/>.</param>
        /// <returns>A new data validation instance.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This function is deprecated, please use other overload (with Reference argument) instead.")]
        public DataValidation Add(RangeReference rangeRef, DataValidationType type, DataValidationErrorStyle errorStyle, DataValidationOperator @operator, string formula1, string formula2 = null)
        {
            return this.Add(new Reference[] { (Reference)rangeRef }, type, errorStyle, @operator, formula1, formula2);
        }

        /// <summary>
        /// Adds a new data validation at the specified references.
        /// </summary>
        /// <param name="rangeRefs"> An array of reference range to which to add the data validation.</param>
        /// <param name="type">The type of the<see cref="DataValidationType"/>.</param>
        /// <param name="errorStyle">The errorStyle of the <see cref="DataValidationErrorStyle"/>.</param>
        /// <param name="operator">The operator of the <see cref="DataValidationOperator"/>.</param>
        /// <param name="formula1">The formula1 of the <see cref="DataValidation"/>.</param>
        /// <param name="formula2">The formula2 of the <see cref="DataValidation"/>.</param>
        /// <returns>A new data validation instance.</returns>
        public DataValidation Add(Reference[] rangeRefs, DataValidationType type, DataValidationErrorStyle errorStyle, DataValidationOperator @operator, string formula1, string formula2 = null)
        {
            // Passes -1 for top and left on to SetFormulas. Importing is false, so the formula
            // checks in AddInternal apply.
            return this.AddInternal(-1, -1, rangeRefs, type, errorStyle, @operator, false, formula1, formula2);
        }

        /// <summary>
        /// Adds a new data validation at the specified references.
        /// </summary>
        /// <param name="rangeRefs"> An array of reference range to which to add the data validation.</param>
        /// <param name="type">The type of the<see cref="DataValidationType"/>.</param>
        /// <param name="errorStyle">The errorStyle of the <see cref="DataValidationErrorStyle"/>.</param>
        /// <param name="operator">The operator of the <see cref="DataValidationOperator"/>.</param>
        /// <param name="formula1">The formula1 of the <see cref="DataValidation"/>.</param>
        /// <param name="formula2">The formula2 of the <see cref="DataValidation"/>.</param>
        /// <returns>A new data validation instance.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This function is deprecated, please use other overload (with Reference argument) instead.")]
        public DataValidation Add(RangeReference[] rangeRefs, DataValidationType type, DataValidationErrorStyle errorStyle, DataValidationOperator @operator, string formula1, string formula2 = null)
        {
            // Converts the legacy ranges with Reference.ToReference, then follows the same path as
            // the Reference[] overload.
            return this.AddInternal(-1, -1, Reference.ToReference(rangeRefs), type, errorStyle, @operator, false, formula1, formula2);
        }

        /// <summary>
        /// Returns the new BuiltInDataValidation, or null when a required formula is missing or
        /// SetFormulas rejects it. With importing true, nothing is checked or parsed: the raw
        /// strings are stored for LoadAfterImport.
        /// </summary>
        internal DataValidation AddInternal(int top, int left, Reference[] rangeRefs, DataValidationType type, DataValidationErrorStyle errorStyle, DataValidationOperator @operator, bool importing, string formula1, string formula2 = null)
        {
            BuiltInDataValidation dataValidation;
            if (!importing)
            {
                // Every type except InputOnly (any value) needs a first formula; an empty one is rejected rather
                // than stored.
                if (type != DataValidationType.InputOnly && string.IsNullOrEmpty(formula1))
                {
                    return null;
                }
                else
                {
                    // For WholeNumber, Decimal, Date, Time and TextLength, the Between and
                    // NotBetween operators need both bounds. For example, Add with WholeNumber,
                    // Between and formula1 "1" returns null because formula2 is empty.
                    switch (type)
                    {
                        case DataValidationType.WholeNumber:
                        case DataValidationType.Decimal:
                        case DataValidationType.Date:
                        case DataValidationType.Time:
                        case DataValidationType.TextLength:
                            if (@operator == DataValidationOperator.Between || @operator == DataValidationOperator.NotBetween)
                            {
                                if (string.IsNullOrEmpty(formula2))
                                {
                                    return null;
                                }
                            }
                            break;
                        // List and Custom take a single formula, so any second formula is
                        // discarded rather than rejected.
                        case DataValidationType.List:
                        case DataValidationType.Custom:
                            formula2 = null;
                            break;
                    }
                }

                // RefineAccessibleRangeReference receives the same array that then becomes the
                // object's _refs.
                this._worksheet.RefineAccessibleRangeReference(rangeRefs);
                dataValidation = new BuiltInDataValidation(this, type, errorStyle, @operator) { _refs = rangeRefs };
                // Parses in Auto mode with the given top and left. A false result drops the object
                // before anything is added to the collection.
                if (!dataValidation.SetFormulas(formula1, formula2, ParseInputMode.Auto, top, left))
                {
                    return null;
                }
            }
            else
            {
                // Import path: the formulas are kept as text, with no parse and no refining of the
                // references.
                dataValidation = new BuiltInDataValidation(this, type, errorStyle, @operator) { _refs = rangeRefs, _formula1 = formula1, _formula2 = formula2 };
            }

            // _rangeItems is cleared before adding, so CreateNewSplitableObjectWithoutItem, if it
            // receives this object, stores it directly rather than cloning it.
            dataValidation._rangeItems = null;
            // Added with replacing true. The bool result is not checked, so the object is returned
            // either way.
            this.AddInternal(rangeRefs, dataValidation, true, importing);
            return dataValidation;
        }

        #endregion

        /// <summary>
        /// Clears the circles.
        /// </summary>
        public void ClearCircles()
        {
            // A repaint is requested only when a UI manager is attached and its CircleInvalid call
            // with a null cell list returns true. The repaint passes -1 for all four bounds and
            // false.
            Worksheet sheet = this._worksheet;
            WorkbookSet wbSet = sheet._workbookSet;
            if (wbSet._isUIManagerAttached && wbSet._uiManager.CircleInvalid(this._worksheet, null))
            {
                sheet.NotifyPaintingChange2CalcEngine(-1, -1, -1, -1, false);
            }
        }

        /// <summary>
        /// Circles the invalid data.
        /// </summary>
        public void CircleInvalid()
        {
            // Without an attached UI manager nothing is computed. Otherwise up to 255 invalid
            // cells are found, handed to the UI manager, and a repaint is requested.
            Worksheet sheet = this._worksheet;
            WorkbookSet wbSet = sheet._workbookSet;
            if (wbSet._isUIManagerAttached)
            {
                var invalidCells = this.CircleInvalid(255);
                wbSet._uiManager.CircleInvalid(this._worksheet, invalidCells);
                sheet.NotifyPaintingChange2CalcEngine(-1, -1, -1, -1, false);
            }
        }

        /// <summary>
        /// Circles the invalid data.
        /// </summary>
        /// <param name="maximumCells">The maximum number of invalid cell references to return.</param>
        /// <returns>An array of <see cref="CellReference"/> for representing invalid data indication.</returns>
        public CellReference[] CircleInvalid(int maximumCells)
        {
            // Any count below 1, including 0 and negative numbers, falls back to 255.
            if (maximumCells < 1)
            {
                maximumCells = 255;
            }

            // Starts from the shared empty array, which is returned as it is when there is nothing
            // to check.
            CellReference[] cellRefs = EmptyArray<CellReference>.Instance;
            if (this._objLength != 0)
            {
                int cellRefsCount = 0;
                Reference[] refs = EmptyArray<Reference>.Instance;
                int refsCount = 0;
                var rtreeValues = this._rTree._values;
                var rtreeNodes = this._rTree._nodes;
                // Collects the rectangle of every R-tree Entry node into refs; other node types
                // are skipped. The buffer grows by doubling from 4: 4, 8, 16 and so on.
                for (int i = this._rTree._nodeLength, j = 0; j < i; j++)
                {
                    if (rtreeNodes[j].Type == RTreeNodeType.Entry)
                    {
                        if (refsCount == refs.Length)
                        {
                            Array.Resize(ref refs, Math.Max(4, refsCount << 1));
                        }

                        refs[refsCount++] = new Reference(rtreeNodes[j].Top, rtreeNodes[j].Left, rtreeNodes[j].Bottom, rtreeNodes[j].Right);
                    }
                }

                // With no entries there is nothing to check. With more than one, refs is sorted
                // with Reference's own ordering before the row sweep begins.
                switch (refsCount)
                {
                    case 0:
                        return cellRefs;

                    case 1:
                        // Simplify the algorithm for a single element
                        break; // No change

                    default:
                        Array.Sort(refs, 0, refsCount);
                        break;
                }

                // Row sweep: each pass takes the top row of refs[0] and walks the following
                // references that start on that row. A reference that ends on this row is removed
                // by shifting the rest left; otherwise its top row moves down by one, so it joins
                // the next pass.
                for (; ; )
                {
                    // column carries across references on the same row and only moves right. A
                    // cell covered by two references in one row is therefore executed once.
                    int row = refs[0].Row;
                    int column = refs[0].Column;
                    int refIndex = 0;
                    do
                    {
                        // Example: A covers rows 0-1, columns 0-2, and B covers row 0, columns
                        // 1-3. Row 0 checks columns 0-2 for A, then only column 3 for B. B ends
                        // and is removed, and A moves to row 1, where columns 0-2 are checked and
                        // A, the last reference, ends the sweep: seven cells in all.
                        if (column < refs[refIndex].Column)
                        {
                            column = refs[refIndex].Column;
                        }

                        int column2 = refs[refIndex].Column2;
                        for (; column <= column2; column++)
                        {
                            // Each cell is evaluated with Execute and null context data. Cells
                            // whose result has _isValid equal to false are recorded.
                            if (this.Execute(row, column, null)._isValid == false)
                            {
                                if (cellRefsCount == cellRefs.Length)
                                {
                                    // The result array doubles from 1 but is capped at
                                    // maximumCells. For 255 it grows 1, 2, 4 and so on to 128,
                                    // then 255, so reaching the cap returns an array whose length
                                    // equals the count, with no trimming needed.
                                    Array.Resize(ref cellRefs, Math.Min(maximumCells, Math.Max(1, cellRefsCount << 1)));
                                }

                                cellRefs[cellRefsCount++] = new CellReference(row, column);

                                if (cellRefsCount == maximumCells)
                                {
                                    return cellRefs;
                                }
                            }
                        }

                        // The reference ends on this row. If it is the only one left, the sweep is
                        // done. Otherwise it is removed, and refIndex steps back so the loop's
                        // increment lands on the element that moved into its place.
                        if (row == refs[refIndex].Row2)
                        {
                            if (refsCount == 1)
                            {
                                goto Exit;
                            }

                            int num = refIndex + 1;
                            if (num < refsCount)
                            {
                                Array.Copy(refs, num, refs, refIndex, refsCount - num);
                            }

                            refsCount--;
                            refIndex--;
                        }
                        else
                        {
                            // Only the local refs copy is advanced. The R-tree nodes are
                            // untouched, because refs holds new Reference values built from their
                            // bounds.
                            refs[refIndex].Row++;
                        }
                    } while (++refIndex < refsCount && refs[refIndex].Row == row);

                    // After a pass, the advanced references sit at row plus one. If the first
                    // unprocessed reference now has the same top row but starts further left than
                    // its neighbour, refs is sorted again to restore the order.
                    if (refIndex != 0 && refIndex != refsCount
                        && refs[refIndex].Row == refs[refIndex - 1].Row && refs[refIndex].Column < refs[refIndex - 1].Column)
                    {
                        Array.Sort(refs, 0, refsCount);
                    }

                    if (refsCount == 0)
                    {
                        break;
                    }
                }

            // The goto above also lands here when the last reference finishes. The array is then
            // trimmed to the number of cells found.
            Exit:
                if (cellRefs.Length != cellRefsCount)
                {
                    Array.Resize(ref cellRefs, cellRefsCount);
                }
            }

            return cellRefs;
        }

        /// <summary>
        /// Returns false at the first invalid cell inside the given rectangle. Returns true when
        /// every covered cell passes or no validation covers the area. QueryIndexes takes columns
        /// before rows.
        /// </summary>
        internal bool IsValid(int row, int column, int row2, int column2)
        {
            if (this._objLength != 0)
            {
                int[] nodes = this._rTree.QueryIndexes(column, row, column2, row2, out int nodesCount, EmptyArray<int>.Instance);
                if (nodesCount != 0)
                {
                    Reference queryRef = new Reference(row, column, row2, column2);
                    var rtreeNodes = this._rTree._nodes;
                    var rtreeValues = this._rTree._values;
                    var objArray = this._objList;
                    int objIndex;
                    Reference[] refs = EmptyArray<Reference>.Instance;
                    int refsCount = 0;
                    int internalArraySize = 0;
                    for (int i = 0; i < nodesCount; i++)
                    {
                        // The high 32 bits of the R-tree value hold the _objList slot index of the
                        // validation that owns the node.
                        objIndex = (int)(rtreeValues[rtreeNodes[nodes[i]].Index] >> 32);
                        var dataValidation = objArray[objIndex];
                        var refArray = dataValidation._refs;
                        // Every reference of that validation is clipped to the query rectangle,
                        // and empty intersections are dropped. For example, rows 0-9, columns 0-2,
                        // queried with rows 4-5, columns 1-4, contributes only rows 4-5, columns
                        // 1-2.
                        for (int j = 0; j < refArray.Length; j++)
                        {
                            Reference result = refArray[j].IntersectWith(ref queryRef);
                            if (!result.IsEmpty())
                            {
                                if (refsCount == internalArraySize)
                                {
                                    Array.Resize(ref refs, internalArraySize = Math.Max(1, internalArraySize << 1));
                                }

                                refs[refsCount++] = result;
                            }
                        }
                    }

                    switch (refsCount)
                    {
                        case 0:
                            return true;

                        case 1:
                            // Simplify the algorithm for a single element
                            break; // No change

                        default:
                            Array.Sort(refs, 0, refsCount);
                            break;
                    }

                    // Same row sweep as CircleInvalid, except that it stops with false at the
                    // first failing cell instead of collecting cells.
                    for (; ; )
                    {
                        row = refs[0].Row;
                        column = refs[0].Column;
                        int refIndex = 0;
                        do
                        {
                            if (column < refs[refIndex].Column)
                            {
                                column = refs[refIndex].Column;
                            }

                            column2 = refs[refIndex].Column2;
                            for (; column <= column2; column++)
                            {
                                if (this.Execute(row, column, null)._isValid == false)
                                {
                                    return false;
                                }
                            }

                            if (row == refs[refIndex].Row2)
                            {
                                if (refsCount == 1)
                                {
                                    // The last remaining reference has finished without any cell
                                    // failing.
                                    return true;
                                }

                                int num = refIndex + 1;
                                if (num < refsCount)
                                {
                                    Array.Copy(refs, num, refs, refIndex, refsCount - num);
                                }

                                refsCount--;
                                refIndex--;
                            }
                            else
                            {
                                refs[refIndex].Row++;
                            }
                        } while (++refIndex < refsCount && refs[refIndex].Row == row);

                        if (refIndex != 0 && refIndex != refsCount
                            && refs[refIndex].Row == refs[refIndex - 1].Row && refs[refIndex].Column < refs[refIndex - 1].Column)
                        {
                            Array.Sort(refs, 0, refsCount);
                        }

                        if (refsCount == 0)
                        {
                            break;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Rule arrays are matched with DataValidatorArrayComparer, which compares priority, value
        /// count and formula expressions.
        /// </summary>
        internal sealed override IEqualityComparer<DataValidator[]> GetEqualityComparer()
        {
            return DataValidatorArrayComparer.Comparer;
        }

        /// <summary>
        /// Rules are ordered by ascending _priority.
        /// </summary>
        internal override IComparer<DataValidator> GetRuleComparer()
        {
            return PriorityComparer2.Instance;
        }

        /// <summary>
        /// The constants are returned by <see cref="DataValidations.GetDataRestriction(Worksheet, GrapeCity.CalcEngine.Expression, DataValidationType)"/>
        /// </summary>
        public static DataRestrictions GetDataRestriction(Worksheet worksheet, GrapeCity.CalcEngine.Expression expression, DataValidationType type)
        {
            // The public entry point uses forUI true. That adds the checks for undefined names,
            // unresolved reference sources, and List ranges that span both several rows and
            // several columns.
            return GetDataRestriction(worksheet, expression, type, true);
        }

        /// <summary>
        /// Gets the data restriction of a primitive value for the specified validation type.
        /// </summary>
        public static DataRestrictions GetDataRestriction(GrapeCity.CalcEngine.IPrimitiveValue primitiveValue, DataValidationType type)
        {
            // Classifies one evaluated value against a validation type. None means the value
            // raises no restriction; any other member names the reason it does.
            switch (primitiveValue.ValueType)
            {
                // A void value is reported as Missing for every validation type.
                case PrimitiveValueType.Void:
                    return DataRestrictions.Missing;

                case PrimitiveValueType.Error:
                    // Errors: List and Custom accept them, Date and Time call them invalid, and
                    // Decimal wants a number. Every other type accepts only #N/A.
                    switch (type)
                    {
                        case DataValidationType.List:
                        case DataValidationType.Custom:
                            return DataRestrictions.None;

                        case DataValidationType.Date:
                        case DataValidationType.Time:
                            return DataRestrictions.InvalidValue;

                        case DataValidationType.Decimal:
                            return DataRestrictions.NumericOnly;

                        default:
                            return primitiveValue.GetError(null) != CalcError.Na ? DataRestrictions.NumericOnly : DataRestrictions.None;
                    }

                case PrimitiveValueType.Boolean:
                // Booleans and missing values are accepted only by List and Custom. Date and Time
                // report InvalidValue, and the rest report NumericOnly.
                case PrimitiveValueType.Missing:
                    switch (type)
                    {
                        case DataValidationType.List:
                        case DataValidationType.Custom:
                            return DataRestrictions.None;

                        case DataValidationType.Date:
                        case DataValidationType.Time:
                            return DataRestrictions.InvalidValue;

                        default:
                            return DataRestrictions.NumericOnly;
                    }

                case PrimitiveValueType.Number:
                    {
                        var number = ((PrimitiveValue)primitiveValue)._number;
                        switch (type)
                        {
                            case DataValidationType.WholeNumber:
                                // For example, 3 gives None and 3.5 gives IntegerOnly.
                                return number != Math.Floor(number) ? DataRestrictions.IntegerOnly : DataRestrictions.None;

                            case DataValidationType.Date:
                                // The number must lie in [1, 2958466). For example, 0 and 2958466
                                // both give InvalidValue.
                                return number < 1 || number >= 2958466 ? DataRestrictions.InvalidValue : DataRestrictions.None;

                            case DataValidationType.Time:
                                // The number must be a fraction in [0, 1). For example, 0.5 passes
                                // and 1 fails.
                                return number < 0 || number >= 1 ? DataRestrictions.InvalidValue : DataRestrictions.None;

                            case DataValidationType.TextLength:
                                // Lengths must be whole and non-negative. For example, -1 gives
                                // NegativeValue, 2.5 gives IntegerOnly, and 4 gives None.
                                if (number >= 0)
                                {
                                    return number != Math.Floor(number) ? DataRestrictions.IntegerOnly : DataRestrictions.None;
                                }
                                else
                                {
                                    return DataRestrictions.NegativeValue;
                                }

                            default:
                                return DataRestrictions.None;
                        }
                    }

                case PrimitiveValueType.DateTime:
                    switch (type)
                    {
                        case DataValidationType.WholeNumber:
                            // The date is converted to its number form, which must have no
                            // fractional part; otherwise the result is IntegerOnly.
                            var num = CalcHelper.ToNumber(((PrimitiveValue)primitiveValue)._date, false, true);
                            return num != Math.Floor(num) ? DataRestrictions.IntegerOnly : DataRestrictions.None;

                        case DataValidationType.TextLength:
                            {
                                long ticks = ((PrimitiveValue)primitiveValue)._date.Ticks;
                                // Dates below this tick count give NumericOnly. Later dates must
                                // fall exactly on a day boundary, checked as ticks modulo
                                // TicksPerDay, or they give IntegerOnly.
                                if (ticks < 599265216000000000L)
                                {
                                    return DataRestrictions.NumericOnly;
                                }
                                else if ((ticks % TimeSpan.TicksPerDay) != 0L)
                                {
                                    return DataRestrictions.IntegerOnly;
                                }
                                else
                                {
                                    return DataRestrictions.None;
                                }
                            }

                        case DataValidationType.Date:
                            // Date validity is decided by CalcHelper.IsExcelDateValid on the
                            // converted number.
                            return !CalcHelper.IsExcelDateValid(CalcHelper.ToExcelNumber(((PrimitiveValue)primitiveValue)._date.Ticks), false, false) ? DataRestrictions.InvalidValue : DataRestrictions.None;

                        // Decimal and List accept any date, Time rejects it, and the remaining
                        // types want a number.
                        case DataValidationType.Decimal:
                        case DataValidationType.List:
                            return DataRestrictions.None;

                        case DataValidationType.Time:
                            return DataRestrictions.InvalidValue;

                        default:
                            return DataRestrictions.NumericOnly;
                    }

                case PrimitiveValueType.TimeSpan:
                    switch (type)
                    {
                        case DataValidationType.List:
                        // Spans are accepted by List and Time. TextLength needs whole days, so 2
                        // days pass and 36 hours give IntegerOnly.
                        case DataValidationType.Time:
                            return DataRestrictions.None;

                        case DataValidationType.TextLength:
                            if ((((PrimitiveValue)primitiveValue)._timeSpan.Ticks % TimeSpan.TicksPerDay) != 0L)
                            {
                                return DataRestrictions.IntegerOnly;
                            }
                            else
                            {
                                return DataRestrictions.None;
                            }

                        case DataValidationType.WholeNumber:
                            // Only a span of exactly 0 or 1 total day gives None. Any other span,
                            // such as 2.5 days, gives IntegerOnly.
                            double num = ((PrimitiveValue)primitiveValue)._timeSpan.TotalDays;
                            return num != 0 && num != 1 ? DataRestrictions.IntegerOnly : DataRestrictions.None;

                        default:
                            return DataRestrictions.NumericOnly;
                    }

                default:
                    // Any other value type is treated as non-numeric.
                    return DataRestrictions.NumericOnly;
            }
        }

        /// <summary>
        /// Classifies a parsed formula for a validation type. Flag checks run first in a fixed
        /// order, so an expression carrying both MULTIPLE_REFERENCE and CONCATENATE reports
        /// InvalidMultiReference. Only after those checks does the switch on the expression type
        /// decide.
        /// </summary>
        internal static DataRestrictions GetDataRestriction(Worksheet worksheet, GrapeCity.CalcEngine.Expression expression, DataValidationType type, bool forUI)
        {
            bool isParenthesesExpr;
            var exprType = expression._exprType;
            // Nested parentheses are unwrapped to the inner expression. isParenthesesExpr
            // remembers the wrapping, which changes only the WholeNumber check: (2.5) passes where
            // 2.5 gives IntegerOnly.
            if (isParenthesesExpr = exprType == ExpressionTypes.PARENTHESES)
            {
                do
                {
                    expression = ((ParenthesesExpression)expression).GetExpression(0);
                    exprType = expression._exprType;
                }
                while (exprType == ExpressionTypes.PARENTHESES);
            }

            var flags = expression._exprFlags;
            // Defined names: in UI mode an undefined name reports NotFoundNamedRange. A List
            // validation instead checks the name's own expression with forUI false, so UI-only
            // checks are not repeated there. Every other defined name gives None.
            if (exprType == ExpressionTypes.DEFINEDNAME)
            {
                if (forUI)
                {
                    if ((flags & ExpressionFlags.UNDEFINED_NAMED_EXPRESSION) != 0)
                    {
                        return DataRestrictions.NotFoundNamedRange;
                    }
                    else if (type == DataValidationType.List)
                    {
                        expression = ((DefinedNameExpression)expression).GetDefinedName().Expression;
                        return GetDataRestriction(worksheet, expression, type, false);
                    }
                }

                return DataRestrictions.None;
            }

            // An undefined name nested inside a larger formula is reported only in UI mode.
            if (forUI && (flags & ExpressionFlags.UNDEFINED_NAMED_EXPRESSION) != 0)
            {
                return DataRestrictions.NotFoundNamedRange;
            }

            if ((flags & ExpressionFlags.MULTIPLE_REFERENCE) != 0)
            {
                return DataRestrictions.InvalidMultiReference;
            }

            // Structured references are refused in every validation type except Custom.
            if (type != DataValidationType.Custom && (flags & ExpressionFlags.STRUCTURE_REFERENCE) != 0 && expression.ContainsStructuredReferenceDirect())
            {
                return DataRestrictions.InvalidFormula;
            }

            if ((flags & (ExpressionFlags.CONTAINS_ARRAY | ExpressionFlags.HAS_MULTIPLE_REFERENCE_ONLY)) != 0)
            {
                return DataRestrictions.ReferenceOperatorsOrArrayConstants;
            }

            // Concatenation reports ListSource whatever the validation type.
            if ((flags & ExpressionFlags.CONCATENATE) != 0)
            {
                return DataRestrictions.ListSource;
            }

            switch (exprType)
            {
                case ExpressionTypes.RANGEREF:
                    // A plain range is allowed only for List. In UI mode it must also be a single
                    // row or a single column, so rows 0-4 of one column pass while a 2-by-2 block
                    // gives ListSource.
                    if (forUI)
                    {
                        if (type != DataValidationType.List)
                        {
                            return DataRestrictions.InvalidMultiReference;
                        }

                        var range = ((ConstantExpression<RangeReference>)expression).ConstantValue;
                        if (range.Row != range.Row2 && range.Column != range.Column2)
                        {
                            return DataRestrictions.ListSource;
                        }
                    }
                    else
                    {
                        if (type != DataValidationType.List)
                        {
                            return DataRestrictions.InvalidMultiReference;
                        }
                    }

                    return DataRestrictions.None;

                case ExpressionTypes.BINARYOP_REF:
                    // A reference with a source on its left: a null or undefined source gives
                    // ExternalReference in UI mode and None otherwise, and a sheet from another
                    // workbook gives InvalidMultiReference. Otherwise the right side is judged
                    // like a plain cell or range.
                    var source = ((ConstantExpression<IReferenceSource>)expression.GetExpression(0)).ConstantValue;
                    if (source == null || source is UndefinedReferenceSource)
                    {
                        return forUI ? DataRestrictions.ExternalReference : DataRestrictions.None;
                    }
                    else if (source is WorksheetBase sheet && sheet._workbook != worksheet._workbook)
                    {
                        return DataRestrictions.InvalidMultiReference;
                    }

                    switch (((BinaryOperatorExpression)expression)._rightExpr._exprType)
                    {
                        case ExpressionTypes.CELLREF:
                            return DataRestrictions.None;

                        case ExpressionTypes.RANGEREF:
                            if (type == DataValidationType.List)
                            {
                                if (forUI)
                                {
                                    var range = ((ConstantExpression<RangeReference>)((BinaryOperatorExpression)expression)._rightExpr).ConstantValue;
                                    if (range.Row != range.Row2 && range.Column != range.Column2)
                                    {
                                        return DataRestrictions.ListSource;
                                    }
                                }

                                return DataRestrictions.None;
                            }
                            else
                            {
                                return DataRestrictions.InvalidMultiReference;
                            }

                        // Any other right operand reports InvalidReference.
                        default:
                            return DataRestrictions.InvalidReference;
                    }

                case ExpressionTypes.ERROR:
                    // Error constants: List and Custom accept any error. Every other type, Date
                    // and Time included, accepts only #N/A and reports NumericOnly for the rest.
                    if (type == DataValidationType.List || type == DataValidationType.Custom)
                    {
                        return DataRestrictions.None;
                    }
                    else
                    {
                        return ((ConstantExpression<CalcError>)expression).ConstantValue != CalcError.Na ? DataRestrictions.NumericOnly : DataRestrictions.None;
                    }

                case ExpressionTypes.MISSING:
                    // An empty argument: in UI mode, List reports ListSource. Otherwise List and
                    // Custom pass, and the other types want a number.
                    if (forUI)
                    {
                        switch (type)
                        {
                            case DataValidationType.List:
                                return DataRestrictions.ListSource;

                            case DataValidationType.Custom:
                                return DataRestrictions.None;

                            default:
                                return DataRestrictions.NumericOnly;
                        }
                    }
                    else
                    {
                        return type == DataValidationType.List || type == DataValidationType.Custom ? DataRestrictions.None : DataRestrictions.NumericOnly;
                    }

                case ExpressionTypes.TRUE:
                case ExpressionTypes.FALSE:
                    // TRUE and FALSE are acceptable only in Custom validations.
                    return type == DataValidationType.Custom ? DataRestrictions.None : DataRestrictions.NumericOnly;

                case ExpressionTypes.NUMBER:
                    {
                        // Number constants follow the same ranges as evaluated numbers, with two
                        // differences. List rejects a bare number as a list source, and the
                        // WholeNumber test is skipped for a parenthesized value.
                        var number = ((ConstantExpression<double>)expression).ConstantValue;
                        switch (type)
                        {
                            case DataValidationType.WholeNumber:
                                return !isParenthesesExpr && number != Math.Floor(number) ? DataRestrictions.IntegerOnly : DataRestrictions.None;

                            case DataValidationType.Date:
                                return number < 1 || number >= 2958466 ? DataRestrictions.InvalidValue : DataRestrictions.None;

                            case DataValidationType.Time:
                                return number < 0 || number >= 1 ? DataRestrictions.InvalidValue : DataRestrictions.None;

                            case DataValidationType.TextLength:
                                if (number < 0)
                                {
                                    return DataRestrictions.NegativeValue;
                                }
                                else
                                {
                                    return number != Math.Floor(number) ? DataRestrictions.IntegerOnly : DataRestrictions.None;
                                }

                            case DataValidationType.List:
                                return DataRestrictions.ListSource;

                            default:
                                return DataRestrictions.None;
                        }
                    }

                case ExpressionTypes.SECONDS:
                    {
                        // SECONDS constants hold an int. Date applies the same [1, 2958466) range,
                        // Time accepts only 0, and TextLength rejects only negatives, since an int
                        // has no fraction.
                        var seconds = ((ConstantExpression<int>)expression).ConstantValue;
                        switch (type)
                        {
                            case DataValidationType.Date:
                                return seconds < 1 || seconds >= 2958466 ? DataRestrictions.InvalidValue : DataRestrictions.None;

                            case DataValidationType.Time:
                                return seconds != 0 ? DataRestrictions.InvalidValue : DataRestrictions.None;

                            case DataValidationType.TextLength:
                                return seconds < 0 ? DataRestrictions.NegativeValue : DataRestrictions.None;

                            case DataValidationType.List:
                                return DataRestrictions.ListSource;

                            default:
                                return DataRestrictions.None;
                        }
                    }

                case ExpressionTypes.CELLREF:
                    // A single cell reference raises no restriction for any validation type.
                    return DataRestrictions.None;

                case ExpressionTypes.DEFINEDNAME:
                    if (forUI)
                    {
                        var dne = (DefinedNameExpression)expression;
                        return (expression = dne.GetDefinedName().Expression) == null ? DataRestrictions.NotFoundNamedRange : DataRestrictions.None;
                    }
                    else
                    {
                        return DataRestrictions.None;
                    }

                case ExpressionTypes.INTERNAL_REFERENCE:
                    // An internal reference with no source object is reported as a name that was
                    // not found.
                    if (((ConstantExpression<IReferenceSource>)expression).ConstantValue == null)
                    {
                        return DataRestrictions.NotFoundNamedRange;
                    }
                    else
                    {
                        return DataRestrictions.None;
                    }

                case ExpressionTypes.ARRAYCONST:
                    // Array constants are refused for every validation type.
                    return DataRestrictions.ReferenceOperatorsOrArrayConstants;

                case ExpressionTypes.BINARYOP_POW:
                case ExpressionTypes.BINARYOP_MUL:
                case ExpressionTypes.PERCENT:
                    // Power, multiplication and percent operators are refused as InvalidFormula
                    // for every validation type.
                    return DataRestrictions.InvalidFormula;

                case ExpressionTypes.INLINE_ARRAY:
                    // The inline array's returned type decides. For types below DATETIME_TYPES or
                    // exactly STRING_TYPE, List accepts only string arrays, Custom passes, and
                    // other types pass for 0, TIME_TYPE, DATE_TYPE or STRING_TYPE. Any other
                    // returned type passes only for List and Custom.
                    var flags2 = expression.ReturnedType();
                    if (flags2 < ExpressionFlags.DATETIME_TYPES || flags2 == ExpressionFlags.STRING_TYPE)
                    {
                        switch (type)
                        {
                            case DataValidationType.List:
                                return flags2 != ExpressionFlags.STRING_TYPE ? DataRestrictions.ListSource : DataRestrictions.None;

                            case DataValidationType.Custom:
                                return DataRestrictions.None;

                            default:
                                return flags2 == 0 || flags2 == ExpressionFlags.TIME_TYPE || flags2 == ExpressionFlags.DATE_TYPE || flags2 == ExpressionFlags.STRING_TYPE
                                    ? DataRestrictions.None
                                    : DataRestrictions.NumericOnly;
                        }
                    }
                    else
                    {
                        switch (type)
                        {
                            case DataValidationType.List:
                            case DataValidationType.Custom:
                                return DataRestrictions.None;

                            default:
                                return DataRestrictions.NumericOnly;
                        }
                    }

                default:
                    // Other binary operators: List gets ListSource. Date and Time report
                    // InvalidValue when the operator is a division whose constant _value is
                    // negative, and everything else passes.
                    if (expression is BinaryOperatorExpression)
                    {
                        if (type == DataValidationType.List)
                        {
                            return DataRestrictions.ListSource;
                        }
                        else if ((type == DataValidationType.Date || type == DataValidationType.Time)
                            && expression is DivideOperatorExpression.DivideConstantOperatorExpression cexpr && cexpr._value < 0)
                        {
                            return DataRestrictions.InvalidValue;
                        }

                        return DataRestrictions.None;
                    }
                    else
                    {
                        // When the returned flags are below DATETIME_TYPES or exactly STRING_TYPE,
                        // List gets ListSource, Custom passes, and other types pass only for
                        // TIME_TYPE. Any other returned type passes for List and Custom and wants
                        // a number elsewhere.
                        var returnedFlags = expression.ReturnedType();
                        if (returnedFlags < ExpressionFlags.DATETIME_TYPES || returnedFlags == ExpressionFlags.STRING_TYPE)
                        {
                            switch (type)
                            {
                                case DataValidationType.List:
                                    return DataRestrictions.ListSource;

                                case DataValidationType.Custom:
                                    return DataRestrictions.None;

                                default:
                                    return returnedFlags != ExpressionFlags.TIME_TYPE ? DataRestrictions.NumericOnly : DataRestrictions.None;
                            }
                        }
                        else
                        {
                            switch (type)
                            {
                                case DataValidationType.List:
                                case DataValidationType.Custom:
                                    return DataRestrictions.None;

                                default:
                                    return DataRestrictions.NumericOnly;
                            }
                        }
                    }
            }
        }

        /// <summary>
        /// Gets or sets a data validation.
        /// </summary>
        /// <param name="row">A <see cref="int"/> value, indicating a row index for getting data validation.</param>
        /// <param name="column">A <see cref="int"/> value, indicating a column index for getting data validation.</param>
        /// <returns>A <see cref="DataValidation"/> instance.</returns>
        /// <remarks>When setting no-range-ref <see cref="DataValidation"/> object, there is no change.</remarks>
        public DataValidation this[int row, int column]
        {
            get
            {
                // Queries the R-tree with the cell as a one-cell rectangle and returns the
                // validation that owns the first hit. With no hit, or an empty collection, the
                // result is null.
                if (this._objLength != 0)
                {
                    int[] nodes = this._rTree.QueryIndexes(column, row, column, row, out int nodesCount, EmptyArray<int>.Instance);
                    if (nodesCount != 0)
                    {
                        return this._objList[(int)(this._rTree._values[this._rTree._nodes[nodes[0]].Index] >> 32)];
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Treats two rule arrays as equal when they are the same array. Otherwise they must have
        /// the same length, and each pair must be either the same object or a match in priority,
        /// value count and every expression.
        /// </summary>
        private class DataValidatorArrayComparer : IEqualityComparer<DataValidator[]>
        {
            internal static readonly DataValidatorArrayComparer Comparer = new DataValidatorArrayComparer();

            private DataValidatorArrayComparer()
            {
            }

            public bool Equals(DataValidator[] x, DataValidator[] y)
            {
                if (x == y)
                {
                    return true;
                }

                if (x.Length == y.Length)
                {
                    for (int i = 0; i < x.Length; i++)
                    {
                        DataValidator item1 = x[i], item2 = y[i];
                        if ((object)item1 != (object)item2)
                        {
                            if (item1._priority == item2._priority
                                && item1.GetValuesCount() == item2.GetValuesCount())
                            {
                                int count = item1.GetValuesCount();
                                for (int j = 0; j < count; j++)
                                {
                                    var expr1 = item1.GetExpression(j);
                                    var expr2 = item2.GetExpression(j);
                                    if (expr1 != null || expr2 != null)
                                    {
                                        // Two null expressions match, and a pair where only one
                                        // side is null is a mismatch. Otherwise EqualsOptimized
                                        // decides.
                                        if (expr1 == null || expr2 == null || expr1.EqualsOptimized(expr2) == false)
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

            public int GetHashCode(DataValidator[] obj)
            {
                // Built only from priority, value count and length, all of which Equals requires
                // to match, so equal arrays hash alike. Example: priorities 1 and 2, each with 2
                // values: 0^(1^2)=3, then 3^(2^2)=3, and (3<<3)|2 gives 26.
                int hash = 0;
                for (int i = 0; i < obj.Length; i++)
                {
                    hash ^= obj[i]._priority ^ obj[i].GetValuesCount();
                }

                return (hash << 3) | obj.Length;
            }
        }

        private class PriorityComparer2 : IComparer<DataValidator>
        {
            public static readonly PriorityComparer2 Instance;

            static PriorityComparer2()
            {
                Instance = new PriorityComparer2();
            }

            private PriorityComparer2()
            {
            }

            public int Compare(DataValidator x, DataValidator y)
            {
                // Ascending by _priority via subtraction. For priorities 3 and 5 the result is -2,
                // which puts 3 first.
                return x._priority - y._priority;
            }
        }

        #region IOpenXml<DataValidations> members

        bool IOpenXml<DataValidations>.CanExport(ExportContext arg)
        {
            return this.CanExport(arg);
        }

        /// <summary>
        /// Writes the dataValidations element in one of two modes. When the context carries
        /// extension items, only those are written; otherwise the live slots are written. The start
        /// element is emitted lazily, so no element appears when nothing is written.
        /// </summary>
        void IOpenXml<DataValidations>.Export(XmlWriter writer, ExportContext context)
        {
            bool needExportExtLstItems = context != null;
            string xmlns = needExportExtLstItems ? context._namespace : null;
            bool needWriteElement = true;
            var items = needExportExtLstItems ? context._dvExtensionItems : null;
            if (items == null || items.Count == 0)
            {
                int count = this._objLength;
                if (count != 0)
                {
                    Worksheet sheet = this._worksheet;
                    var objArray = this._objList;
                    for (int i = 0; i < count; i++)
                    {
                        if (this.IsDeletedSplitableObject(i) == false)
                        {
                            var dv = objArray[i];
                            // Validations whose own CanExport refuses this context are skipped
                            // entirely.
                            if (((IOpenXml<DataValidation>)dv).CanExport(context))
                            {
                                // With a context, a validation that refers to another sheet is not
                                // written here; it is handed to the context under a new Guid.
                                // Without a context, every exportable validation is written
                                // inline.
                                if (needExportExtLstItems && dv.ContainsOtherSheetReference())
                                {
                                    context.Add(Guid.NewGuid(), (BuiltInDataValidation)dv);
                                }
                                else
                                {
                                    // WriteStart runs once, before the first child element, so the
                                    // attributes come before all children.
                                    if (needWriteElement)
                                    {
                                        needWriteElement = false;
                                        WriteStart();
                                    }

                                    ((IOpenXml<DataValidation>)dv).Export(writer, context);
                                }
                            }
                        }
                    }
                }

                // A null context has no pending validations, so the count is zero.
                int extLstCount = context != null ? context.DataValidations._size : 0;
                // Validations already held in context.DataValidations are written after this
                // collection's own, inside the same element.
                if (extLstCount > 0)
                {
                    var items2 = context.DataValidations._innerArray;
                    for (int i = 0; i < extLstCount; i++)
                    {
                        if (needWriteElement)
                        {
                            needWriteElement = false;
                            WriteStart();
                        }

                        ((IOpenXml<DataValidation>)items2[i]).Export(writer, context);
                    }
                }

                // needWriteElement is false exactly when WriteStart ran, and only then must the
                // element be closed.
                if (!needWriteElement)
                {
                    writer.WriteEndElement();
                }
            }
            else
            {
                // Extension mode: the element is always opened and closed, and each held item's
                // Value is exported in the collection's enumeration order.
                WriteStart();
                foreach (var dv in items)
                {
                    ((IOpenXml<DataValidation>)dv.Value).Export(writer, context);
                }

                writer.WriteEndElement();
            }

            // Opens the element in xmlns, which is null when there is no context, and writes only
            // non-default attributes. These are the xm prefix declaration when a namespace is set,
            // disablePrompts as 1 when true, xWindow when non-zero, and yWindow when positive, all
            // formatted with invariant culture.
            void WriteStart()
            {
                writer.WriteStartElement(xmlns, "dataValidations", null);
                if (xmlns != null)
                {
                    writer.WriteAttributeString("xmlns", "xm", null, "http://schemas.microsoft.com/office/excel/2006/main");
                }

                if (this.DisablePrompts)
                {
                    writer.WriteAttributeString("disablePrompts", "1");
                }

                if (this._xWindow != 0)
                {
                    writer.WriteAttributeString("xWindow", this._xWindow.ToString(SpreadsheetHelper.InvariantCultureInfo));
                }

                if (this._yWindow > 0)
                {
                    writer.WriteAttributeString("yWindow", this._yWindow.ToString(SpreadsheetHelper.InvariantCultureInfo));
                }
            }
        }

        bool IOpenXml<DataValidations>.CanImport()
        {
            return true;
        }

        /// <summary>
        /// Reads the disablePrompts attribute, then one BuiltInDataValidation per child element,
        /// and appends them after the existing _objLength slots. LoadAfterImport later parses any
        /// _formula1 text the new objects hold.
        /// </summary>
        DataValidations IOpenXml<DataValidations>.Import(XmlReader reader, ImportContext context)
        {
            bool isEmptyElement = reader.IsEmptyElement;
            int length = 0;
            DataValidation[] dvs = EmptyArray<DataValidation>.Instance;

            // disablePrompts is the only attribute read.
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "disablePrompts":
                            this.DisablePrompts = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                    }
                }
                while (reader.MoveToNextAttribute());
            }

            // An empty element has no children, so the reader is not advanced past it.
            if (!isEmptyElement)
            {
                // Reads children until the first node that is not an element, such as the closing
                // tag. The buffer grows by doubling from 1.
                while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                {
                    if (dvs.Length == length)
                    {
                        Array.Resize(ref dvs, Math.Max(1, length << 1));
                    }

                    var newObject = new BuiltInDataValidation(this);
                    newObject.Import(reader);
                    // The slot index is the final position after the append: the existing count
                    // plus the position among the new objects. For example, 3 existing slots and
                    // the second new object give 4.
                    newObject._itemIndex = this._objLength + length;
                    dvs[length++] = newObject;
                }

                if (this._objLength != 0)
                {
                    int lengthTotal = this._objLength + length;
                    // When the slot array is too small, a new one of exactly the total length is
                    // built. Otherwise the new objects are copied into the spare capacity.
                    if (this._objList.Length < lengthTotal)
                    {
                        var newArray = new DataValidation[lengthTotal];
                        Array.Copy(this._objList, newArray, this._objLength);
                        Array.Copy(dvs, 0, newArray, this._objLength, length);
                        this._objList = newArray;
                    }
                    else
                    {
                        Array.Copy(dvs, 0, this._objList, this._objLength, length);
                    }

                    this._objLength = lengthTotal;
                }
                else
                {
                    // An empty collection takes the read buffer itself as its slot array. Its
                    // length may exceed the count, for example 3 validations in an array of 4.
                    this._objList = dvs;
                    this._objLength = length;
                }
            }

            return this;
        }

        /// <summary>
        /// Like Import's child loop, except that each validation goes into a slot from
        /// AllocateSplitableObjectIndex, and _itemIndex ends up as that slot.
        /// </summary>
        internal void ReadElement(XmlReader reader)
        {
            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
            {
                BuiltInDataValidation dv = new BuiltInDataValidation(this);
                dv.Import(reader);
                dv._itemIndex = this._objLength;
                int index = this.AllocateSplitableObjectIndex();
                dv._itemIndex = index;
                this._objList[index] = dv;
            }
        }

        /// <summary>
        /// Second phase of import. Built-ins with formula text are parsed in Formula mode and their
        /// text is cleared. List validations without text instead run ProcessInputValue at their
        /// top-left cell, which fills the suggestion list and both hash sets.
        /// </summary>
        internal virtual void LoadAfterImport(ImportContext context, bool buildObjectsGraph = true)
        {
            var objArray = this._objList;
            for (int i = 0, n = this._objLength; i < n; i++)
            {
                if (objArray[i] is BuiltInDataValidation dv)
                {
                    if (dv._formula1 != null)
                    {
                        dv.SetFormulas(dv._formula1, dv._formula2, ParseInputMode.Formula, -1, -1);
                        dv._formula1 = dv._formula2 = null;
                    }
                    else if (dv.Type == DataValidationType.List)
                    {
                        ArrayHelper.FindTopLeft(dv._refs, out int row, out int column);
                        BuiltInDataValidation.ProcessInputValue(DataValidationType.List, this._worksheet, row, column, ref dv._expression1,
                            ref dv._value1, 0, ParseInputMode.Value, out dv._suggestionList, out dv._delimitedHashSet, out dv._doubleHashSet);
                    }
                }
            }
        }

        #endregion

        #region IExtension members

        Guid IExtension<Worksheet>.Key => s_extension2010Key;

        /// <summary>
        /// Does nothing; the constructor already binds the collection to its worksheet.
        /// </summary>
        void IExtension<Worksheet>.Attach(Worksheet item)
        {
        }

        void IExtension<Worksheet>.Detach(Worksheet item)
        {
            throw new InvalidOperationException("You cannot detach the built-in extension.");
        }

        void IExtension<Worksheet>.ImportExtensionData(XmlReader reader, PackagePart part, ImportContext _, IExtensibleObject<Worksheet> parentNode, Guid guid)
        {
            // Data tagged with any other key is skipped. Matching data goes through the normal
            // Import, appending after the existing slots.
            if (guid.Equals(s_extension2010Key))
            {
                ((IOpenXml<DataValidations>)this).Import(reader, _);
            }
        }

        bool IExtension<Worksheet>.IsRequiredExport(ExportContext context, Guid guid)
        {
            // Export is requested whenever the context holds an extension item collection, even an
            // empty one. ExportExtensionData sets it to null afterwards.
            return context._dvExtensionItems != null;
        }

        void IExtension<Worksheet>.ExportExtensionData(XmlWriter writer, ExportContext context, IExtensibleObject<Worksheet> parentNode, Guid guid)
        {
            if (guid.Equals(s_extension2010Key))
            {
                // For the duration of the export, IndexesWrappingEnabled is forced on and the x14
                // namespace is entered. Both are undone afterwards, and _dvExtensionItems is
                // cleared, so IsRequiredExport returns false from then on.
                GrapeCity.CalcEngine.FormulaEngine formulaEngine = this._worksheet._workbook._formulaEngine;
                bool oldIndexesWrappingEnabled = formulaEngine.IndexesWrappingEnabled;
                formulaEngine.IndexesWrappingEnabled = true;
                context.EnterNamespace("x14");
                ((IOpenXml<DataValidations>)this).Export(writer, context);
                context.ExitNamespace();
                context._dvExtensionItems = null;
                formulaEngine.IndexesWrappingEnabled = oldIndexesWrappingEnabled;
            }
        }

        #endregion

        internal override void BeforeExecuting(ref MatchData matchingData, ref DataValidationExecutedResult result)
        {
        }

        /// <summary>
        /// The bits of ContextData._executingFlags, the filtering mask GetFilteringMask returns.
        /// </summary>
        [Flags]
        internal enum ExecutingFlags
        {
            /// <summary>
            /// CAN_SELECT is bit value 1 and INPUT_DATA is 2. Combined as the ContextData
            /// constructor does, they give masks from 0 to 3.
            /// </summary>
            CAN_SELECT = 1,
            INPUT_DATA = 2,
        }

        #region ContextData
        /// <summary>
        /// Provides data necessary for customizing data validation behavior.
        /// </summary>
        protected class ContextData
        {
            /// <summary>
            /// Handed back by GetFilteringMask as the value to validate; it may be null.
            /// </summary>
            internal object _value;
            /// <summary>
            /// ExecutingFlags bits, returned by GetFilteringMask as the filtering mask.
            /// </summary>
            internal int _executingFlags;

            /// <summary>
            /// Initializes a new instance of the <see cref="ContextData"/> class with the specified context information.
            /// </summary>
            /// <param name="selectCell">Whether selecting the cell. Selecting the cell won't run the data validation.</param>
            /// <param name="inputData">Whether inputting the data.</param>
            /// <param name="validatedValue">The object to validate.</param>
            public ContextData(bool selectCell, bool inputData, object validatedValue = null)
            {
                // For example, selectCell and inputData both true give 1 | 2 = 3, and both false
                // give 0.
                this._executingFlags =
                    (selectCell ? (int)ExecutingFlags.CAN_SELECT : 0) | (inputData ? (int)ExecutingFlags.INPUT_DATA : 0);
                this._value = validatedValue;
            }

            internal ContextData(int executingFlags, object validatedValue = null)
            {
                // Takes the raw mask as it is, with no check that only defined bits are set.
                this._executingFlags = executingFlags;
                this._value = validatedValue;
            }
        }
        #endregion ContextData
    }
}
