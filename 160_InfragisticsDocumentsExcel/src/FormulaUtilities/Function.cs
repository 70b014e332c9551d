/*
 * Holds the metadata for one formula function: its ID, parameter count range, expected token class
 * for each argument, return class, volatility and prefix flags. The constructor normalises
 * negative IDs into add-in entries, and the getters expose the results. Argument classes past the
 * declared list are derived from the tuple settings. CompareTo orders functions by ID, then name,
 * then workbook path. AddFunctionToMap files each function into a dictionary keyed by name length.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Infragistics.Documents.Core;
using Infragistics.Documents.Excel.FormulaUtilities.Tokens;

namespace Infragistics.Documents.Excel.FormulaUtilities
{
    internal partial class Function : IComparable<Function>
    {
        /// <summary>
        /// A negative functionID becomes the add-in ID and marks the function 2007-only with the
        /// add-in path marker. -2 and -3 also set the future prefix, and -4 sets both the future
        /// and conflict prefixes. Any other negative value, such as -1, gets only the add-in ID and
        /// the 2007-only flag.
        /// </summary>
        private Function(string name, int functionID, byte minParameters, int maxParameters, bool isVolatile, bool isMacroFunction, int tuplesStart, int tuplesDegree, int[] forcedReferenceIndices, TokenClass returnClass, params TokenClass[] paramClasses)
        {
            this.name = name;
            this.IsMacroFunction = isMacroFunction;
            if (functionID < 0)
            {
                this.functionID = Function.AddInFunctionID;
                this.isExcel2007OnlyFunction = true;
                if ((functionID == -3) || (functionID == -2))
                {
                    this.needsFutureFunctionPrefix = true;
                }
                else if (functionID == -4)
                {
                    this.needsFutureFunctionPrefix = true;
                    this.needsConflictPrefix = true;
                }
                workbookPath = "<AddInFunctions>";
            }
            else
            {
                this.functionID = functionID;
            }
            this.minParams = minParameters;
            this.maxParams = maxParameters;
            this.isVolatile = isVolatile;
            this.tuplesStart = tuplesStart;
            this.tuplesDegree = tuplesDegree;
            this.forcedReferenceIndices = forcedReferenceIndices;
            this.returnClass = returnClass;
            this.paramClasses = paramClasses;
            // Both casings are worked out once here, using the invariant culture, so they never
            // change with the current thread culture.
            this.nameLower = this.name.ToLower(CultureInfo.InvariantCulture);
            this.nameUpper = this.name.ToUpper(CultureInfo.InvariantCulture);
        }

        public int CompareTo(Function other)
        {
            // Functions that share an ID and a name, such as add-ins from different workbooks, are
            // ordered only by workbookPath. string.Compare sorts a null path before any non-null
            // path.
            int num = this.functionID - other.functionID;
            if (num != 0)
            {
                return num;
            }
            num = string.Compare(this.name, other.name, StringUtilities.StringComparisonInvariantCultureIgnoreCase);
            if (num != 0)
            {
                return num;
            }
            return string.Compare(this.workbookPath, other.workbookPath, StringUtilities.StringComparisonInvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Indexes inside paramClasses return directly. When the list ends exactly at tuplesStart
        /// and the degree is above 1, later indexes cycle through the last tuplesDegree entries.
        /// For example, with classes [A,B,C], start 3 and degree 2, index 3 gives B, 4 gives C and
        /// 5 gives B. Otherwise the last class repeats for every extra argument.
        /// </summary>
        public virtual TokenClass GetExpectedParameterClass(int index)
        {
            if (index < paramClasses.Length)
            {
                return paramClasses[index];
            }
            if (tuplesDegree > 1 && paramClasses.Length == tuplesStart)
            {
                return paramClasses[paramClasses.Length - tuplesDegree + (index - tuplesStart) % tuplesDegree];
            }
            return paramClasses[paramClasses.Length - 1];
        }

        public byte GetMaxParams(WorkbookFormat format)
        {
            // The format's argument limit is 30 for the 2003 format and 255 for later formats.
            byte num = Utilities.Is2003Format(format) ? (byte)30 : (byte)255;
            // -1 means no fixed maximum. The count is the largest one that keeps whole tuples
            // after tuplesStart; for example, 2003 format with start 1 and degree 2 gives 29,
            // lowered to 28, plus the start for 29.
            if (maxParams == -1)
            {
                int i = (int)num - TuplesStart;
                while (i % TuplesDegree != 0)
                {
                    i--;
                }
                return (byte)(i + TuplesStart);
            }
            // A fixed maximum is clamped to the format limit, so a maxParams of 254 gives 30 under
            // the 2003 format.
            return (byte)Math.Min((int)num, maxParams);
        }

        public int ID
        {
            get { return this.functionID; }
        }

        public bool IsAddIn
        {
            get { return (this.functionID == 255); }
        }

        public bool IsExcel2007OnlyFunction
        {
            get { return this.isExcel2007OnlyFunction; }
        }

        /// <summary>
        /// True for add-ins, and for any function whose argument count can vary.
        /// </summary>
        public bool IsFuncV
        {
            get { return (this.functionID == 255 || this.minParams != this.maxParams); }
        }

        public bool IsOptimizableSelector
        {
            get { return (this.functionID == 1 || this.functionID == Function.CHOOSEFunctionID); }
        }

        internal bool IsUnknownAddInFunction
        {
            get { return this.isUnknownAddInFunction; }
        }

        public bool IsVolatile
        {
            get { return this.isVolatile; }
        }

        public int[] ForcedReferenceIndices
        {
            get { return this.forcedReferenceIndices; }
        }

        internal bool MayUseDynamicReferences
        {
            get
            {
                // These IDs are the only ones reported as possibly producing references that are
                // resolved at evaluation time.
                switch (this.functionID)
                {
                    case 1:
                    case Function.LOOKUPFunctionID:
                    case 64:
                    case Function.CHOOSEFunctionID:
                    case 101:
                    case 102:
                        return true;

                    default:
                        return false;
                }
            }
        }

        public byte MinParams
        {
            get { return this.minParams; }
        }

        public string Name
        {
            get { return this.name; }
        }

        public bool NeedsConflictFunctionPrefix
        {
            get { return this.needsConflictPrefix; }
        }

        public bool NeedsFutureFunctionPrefix
        {
            get { return this.needsFutureFunctionPrefix; }
        }

        public TokenClass ReturnClass
        {
            get { return this.returnClass; }
        }

        public int TuplesDegree
        {
            get { return this.tuplesDegree; }
        }

        public int TuplesStart
        {
            get { return this.tuplesStart; }
        }

        public string WorkbookPath
        {
            get { return this.workbookPath; }
        }

        /// <summary>
        /// Functions are grouped by name length, so a lookup only scans names of matching length. A
        /// bucket is created with capacity 1 on first use. Duplicates are not checked, so adding
        /// the same function twice lists it twice.
        /// </summary>
        private static void AddFunctionToMap(Function function, Dictionary<int, List<Function>> map)
        {
            List<Function> list;
            if (!map.TryGetValue(function.Name.Length, out list))
            {
                list = new List<Function>(1);
                map.Add(function.Name.Length, list);
            }
            list.Add(function);
        }
    }
}
