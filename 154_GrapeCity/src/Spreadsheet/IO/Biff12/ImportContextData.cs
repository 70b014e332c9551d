/*
 * Keeps the shared state for reading BIFF12 formulas: worksheets, defined names, external names
 * and supporting links, plus a reusable ParsedFormula that record visitors fill in.
 * ImportContextData grows its name arrays as records arrive, and LoadDefinedNames later replays
 * the saved defined-name visitors. ParsedFormula is a struct passed by reference to
 * Biff12RecordVisitor.ReadParsedFormula, which leaves its result in Expression. Its constructors
 * copy the context's array references, so a ParsedFormula only sees arrays that were filled or
 * resized before it was built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.IO.Biff12
{
    /// <summary>
    /// A mutable struct, so copies are independent; it must be passed by ref for a callee's writes
    /// to reach the caller.
    /// </summary>
    internal struct ParsedFormula
    {
        public Expression Expression;
        public GrapeCity.CalcEngine.DynamicArray<Expression> FrtHeaderRgFormulas = new GrapeCity.CalcEngine.DynamicArray<Expression>(0);
        public Worksheet Worksheet;
        public Workbook Workbook;
        /// <summary>
        /// Only the external-workbook constructor sets this; for workbook formulas it stays null.
        /// </summary>
        public ExternalWorkbook ExternalWorkbook = null;
        public FormulaEngine FormulaEngine;
        public DefinedName[] DefinedNames;
        public List<ExternalDefinedName>[] ExternalDefinedNameSet;
        public Worksheet[] Worksheets;
        public SupportingLink[] SupportLinks;
        public SupportingLink[] ExternSheets;

        public ParsedType Type;
        public CellValue CellValue;

        /// <summary>
        /// Used for formulas owned by a workbook; with a null contextData every lookup array stays
        /// null.
        /// </summary>
        public ParsedFormula(ParsedType type, Workbook workbook, Worksheet worksheet, ImportContextData contextData)
        {
            Expression = null;
            Worksheet = worksheet;
            Workbook = workbook;
            FormulaEngine = workbook.FormulaEngine;

            if (contextData != null)
            {
                // Shares the array instances without copying elements; a later Array.Resize in
                // ImportContextData swaps in a new array that this struct does not see.
                DefinedNames = contextData.DefinedNames;
                ExternalDefinedNameSet = contextData.ExternalDefinedNameSet;
                Worksheets = contextData.Worksheets;
                SupportLinks = contextData.SupportLinks;
                ExternSheets = contextData.ExternSheets;
            }
            else
            {
                DefinedNames = null;
                ExternalDefinedNameSet = null;
                Worksheets = null;
                SupportLinks = null;
                ExternSheets = null;
            }

            Type = type;
            CellValue = new CellValue();
        }

        /// <summary>
        /// Used for formulas of an external workbook: Worksheet is null, and Workbook and
        /// FormulaEngine come from the external workbook's _ownerWorkbook, so workbook must not be
        /// null.
        /// </summary>
        public ParsedFormula(ParsedType type, ExternalWorkbook workbook, ImportContextData contextData)
        {
            Expression = null;
            Worksheet = null;
            ExternalWorkbook = workbook;
            Workbook = workbook._ownerWorkbook;
            FormulaEngine = Workbook.FormulaEngine;

            if (contextData != null)
            {
                DefinedNames = contextData.DefinedNames;
                ExternalDefinedNameSet = contextData.ExternalDefinedNameSet;
                Worksheets = contextData.Worksheets;
                SupportLinks = contextData.SupportLinks;
                ExternSheets = contextData.ExternSheets;
            }
            else
            {
                DefinedNames = null;
                ExternalDefinedNameSet = null;
                Worksheets = null;
                SupportLinks = null;
                ExternSheets = null;
            }

            Type = type;
            CellValue = new CellValue();
        }

        /// <summary>
        /// Both constructors store the chosen kind in Type.
        /// </summary>
        public enum ParsedType
        {
            Cell,
            Name,
            CF,
            DV,
            List,
            ExternalName,
            Object,
            NamedExpression
        }
    }

    /// <summary>
    /// BIFF12 import context data
    /// </summary>
    internal sealed class ImportContextData
    {
        /// <summary>
        /// Worksheets
        /// </summary>
        public Worksheet[] Worksheets;

        /// <summary>
        /// Defined names 
        /// </summary>
        public DefinedName[] DefinedNames;

        /// <summary>
        /// External defined names 
        /// </summary>
        public List<ExternalDefinedName>[] ExternalDefinedNameSet;

        /// <summary>
        /// Supporting links.
        /// </summary>
        public SupportingLink[] SupportLinks;

        /// <summary>
        /// Supporting links, only for extern sheets.
        /// </summary>
        public SupportingLink[] ExternSheets;

        /// <summary>
        /// Formula parse information.
        /// </summary>
        public ParsedFormula ParsedFormula;

        /// <summary>
        /// Record visitors that parse defined names.
        /// </summary>
        public Biff12RecordVisitor[] DefinedNameRecordVisitors;

        /// <summary>
        /// Record visitors that parse defined names count.
        /// </summary>
        public int DefinedNameRecordVisitorCount;

        /// <summary>
        /// Table calculated column formulas
        /// </summary>
        public Dictionary<uint, Dictionary<int, Biff12RecordVisitor>> TableCalculatedColumnFormulas;

        /// <summary>
        /// Table totals row formulas
        /// </summary>
        public Dictionary<uint, Dictionary<int, Biff12RecordVisitor>> TableTotalFormulas;

        /// <summary>
        /// Add defined name.
        /// </summary>
        /// <param name="index">definedNameIndex</param>
        /// <param name="definedName">defined name</param>
        internal void AddDefinedName(int index, DefinedName definedName)
        {
            int initialLength = DefinedNames == null ? 0 : DefinedNames.Length;
            // When index falls outside the array, the array doubles with a floor of 4: length 0
            // and index 0 give 4 slots, and length 4 and index 4 give 8.
            if (initialLength <= index)
            {
                Array.Resize(ref DefinedNames, Math.Max(4, initialLength << 1));
            }

            // Overwrites any name already stored at index; unused slots stay null.
            DefinedNames[index] = definedName;
        }

        /// <summary>
        /// Add external defined name.
        /// </summary>
        /// <param name="externalWorkbookIndex">external workbook index</param>
        /// <param name="definedName">defined name</param>
        internal void AddExternalDefinedName(int externalWorkbookIndex, ExternalDefinedName definedName)
        {
            // Adjust array
            if (ExternalDefinedNameSet == null || ExternalDefinedNameSet.Length <= externalWorkbookIndex)
            {
                // Grows to exactly index + 1, so index 2 on a null set gives three slots, with the
                // first two null.
                Array.Resize(ref ExternalDefinedNameSet, externalWorkbookIndex + 1);
            }

            List<ExternalDefinedName> externalDefinedNames = ExternalDefinedNameSet[externalWorkbookIndex];
            // Each workbook's list is created on first use.
            if (externalDefinedNames == null)
            {
                ExternalDefinedNameSet[externalWorkbookIndex] = externalDefinedNames = new List<ExternalDefinedName>();
            }

            // Appends without a duplicate check, so names keep their arrival order.
            externalDefinedNames.Add(definedName);
        }

        /// <summary>
        /// Load defined name formuals.
        /// </summary>
        /// <param name="context">Import context</param>
        internal void LoadDefinedNames(OpenXml.ImportContext context)
        {
            // A ref local, so the visitor writes into the stored field rather than into a copy of
            // the struct.
            ref ParsedFormula parsedFormula = ref ParsedFormula;
            Biff12RecordVisitor[] recordVisitors = DefinedNameRecordVisitors;
            int count = DefinedNameRecordVisitorCount;
            // Visitors and context.Biff12Data.DefinedNames are matched by position, so entry i of
            // each must describe the same name, and both must hold at least count entries.
            DefinedName[] definedNames = context.Biff12Data.DefinedNames;
            for (int i = 0; i < count; ++i)
            {
                // Each name's own worksheet is set before parsing, so the visitor reads the
                // formula in that scope.
                parsedFormula.Worksheet = (Worksheet)(object)definedNames[i]._worksheet;
                recordVisitors[i].ReadParsedFormula(0, 0, ref parsedFormula);

                // A null Expression means no formula was read; a name still attached to a workbook
                // is then removed with DeleteInternal(false).
                if (parsedFormula.Expression != null)
                {
                    definedNames[i]._expression = parsedFormula.Expression;
                }
                else if (definedNames[i]._workbook != null)
                {
                    // no formula stream.
                    definedNames[i].DeleteInternal(false);
                }
            }
        }
    }
}
