/*
 * Runs PostScript-style programs against per-instance interpreter state built on shared, read-only
 * tables. The static constructor interns the built-in names, wraps each operator as an executable
 * object, builds two encoding arrays and the error-handler procedures, and fills the system and
 * operator dictionaries. The Execute overloads check their arguments and call ExecuteCore, which
 * may decrypt an eexec section and then passes each PsScanner token to ExecuteObject. Procedures,
 * ranges and strings recurse through the same dispatch. Exit and stop travel as flag bits that are
 * checked after each executed item, and an error leaves the context failed until Reset.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Holds one interpreter session: operand, dictionary and procedure-building stacks, names
    /// interned after the built-in ones, a current point and matrix with a save stack, and a random
    /// generator state. An instance runs one program at a time. Execute or Reset called while
    /// isBusy is set raises ContextInBusyState, and an exception during a run keeps the context
    /// failed until Reset.
    /// </summary>
    internal class PostScriptContext
    {
        internal const string Version = "1.0";
        internal const string ProductName = "GcDocs PostScript";
        internal const int DefaultFlagValue = 1;
        internal const int DefaultModeValue = 1;
        internal const int OperatorTableSize = 20;
        /// <summary>
        /// Maximum procedure nesting depth. When execDepth reaches this value, ExecStackOverflow is
        /// raised, so depths 1 through 249 are allowed.
        /// </summary>
        internal const int ExecStackLimit = 250;
        /// <summary>
        /// Count of the system names numbered -1 to -10. LookupName uses it both to recognise those
        /// names and to shift operator numbers into ReservedObjects indexes.
        /// </summary>
        internal const int SystemNameCount = 10;
        /// <summary>
        /// A name whose Hash is below this value resolves through ReservedObjects. Hashes from -10
        /// to -1 resolve through SpecialObjects.
        /// </summary>
        internal const int GlobalIndexThreshold = -10;
        internal const int DefaultStackDepth = 3;
        /// <summary>
        /// Bit in flags set by SignalExit. ExecuteRange clears it when it ends a run early; if it
        /// is still set when ExecuteCore's loop ends, the run fails with InvalidExit.
        /// </summary>
        private const uint ExitFlag = 1;
        /// <summary>
        /// Bit in flags set by SignalStop and cleared by ConsumeStop. While it is set, every scan
        /// and execution loop ends after the current item.
        /// </summary>
        private const uint StopFlag = 2;

        /// <summary>
        /// A single process-wide generator supplies nonzero seeds for every context. System.Random
        /// does not support concurrent calls, so NewSeed locks on it.
        /// </summary>
        private static readonly Random SeedGenerator = new();
        /// <summary>
        /// Built-in names keyed by their byte hash, with equal hashes chained through
        /// NameObject.Next. Only the static-constructor helpers add to it, so instance lookups read
        /// it without locking and never change it.
        /// </summary>
        private static readonly Dictionary<int, NameObject> GlobalNames = new();
        internal static readonly PsObjectValue StandardEncodingObject;
        internal static readonly PsObjectValue IsoLatin1EncodingObject;
        internal static readonly DictionaryObject SystemDictionary;
        internal static readonly PsObjectValue SystemDictionaryObject;
        internal static readonly DictionaryObject UserDictionary;
        internal static readonly PsObjectValue UserDictionaryObject;
        /// <summary>
        /// The ten system names in creation order, numbered -1 down to -10. The operator dictionary
        /// maps each of them to a null placeholder, which LookupName replaces with a SpecialObjects
        /// slot.
        /// </summary>
        internal static readonly NameObject[] SystemNames;
        /// <summary>
        /// Executable wrappers of the registered operators, in registration order. The first was
        /// numbered -11, so an operator numbered n sits at index -(n + 11).
        /// </summary>
        internal static readonly PsObjectValue[] ReservedObjects;
        /// <summary>
        /// Maps every system name and operator name to its object. When it is on the dictionary
        /// stack, system names resolve to this context's SpecialObjects.
        /// </summary>
        internal static readonly DictionaryObject OperatorDictionary;
        internal static readonly PsObjectValue OperatorDictionaryObject;
        /// <summary>
        /// Highest positive number handed out during static construction. Each context numbers its
        /// own new names from the next value up.
        /// </summary>
        private static readonly int GlobalNameCount;

        /// <summary>
        /// Read position and remaining byte count of the text being scanned. PsScanner.ReadToken
        /// works through them via the properties, and ExecuteString swaps them out and restores
        /// them to scan a string in the middle of a run.
        /// </summary>
        private unsafe byte* scanPointer;
        private int bytesRemaining;
        private int nameCount;
        /// <summary>
        /// Names first seen by this context, keyed by hash and chained like GlobalNames; Reset
        /// empties it. The dictionary also serves as the lock object guarding isBusy, stopRequested
        /// and the Reset work.
        /// </summary>
        private readonly Dictionary<int, NameObject> localNames;
        private readonly OperandStack operandStack;
        private readonly List<DictionaryObject> dictionaryStack;
        /// <summary>
        /// One list per procedure brace still open, innermost last. currentProcedure always points
        /// at the last list, or is null when this stack is empty.
        /// </summary>
        private readonly List<List<PsObjectValue>> procedureStack;
        /// <summary>
        /// Per-context dictionaries. The primary one is the starting current dictionary and is
        /// searched by LookupName after the dictionary stack. Both appear as SpecialObjects slots 3
        /// and 4, and Reset empties both.
        /// </summary>
        private readonly DictionaryObject primaryDictionary;
        private readonly DictionaryObject secondaryDictionary;
        private IPathRenderer renderer;
        /// <summary>
        /// Saved current point and matrix pairs for SaveState and RestoreState. The list is created
        /// on the first save and dropped by Reset.
        /// </summary>
        private List<GraphicsState> graphicsStates;
        /// <summary>
        /// Null means there is no current point; Reset returns it to null.
        /// </summary>
        private Vector2? currentPoint;
        private Matrix3x2 currentMatrix;
        /// <summary>
        /// Values substituted for the system names. They are per instance because slots 3 and 4
        /// wrap this context's own dictionaries.
        /// </summary>
        internal readonly PsObjectValue[] SpecialObjects;
        private DictionaryObject currentDictionary;
        private List<PsObjectValue> currentProcedure;
        /// <summary>
        /// The exception that ended the last failed run. While it is non-null, ExecuteCore refuses
        /// to run and raises ContextInFailState.
        /// </summary>
        private Exception lastError;
        /// <summary>
        /// Milliseconds since DateTime's epoch at construction. A DateTime tick is 100 nanoseconds,
        /// so 10000 ticks make one millisecond.
        /// </summary>
        private readonly long startTicks;
        private int randomState;
        private int execDepth;
        /// <summary>
        /// Combination of ExitFlag and StopFlag. Any nonzero value makes every execution loop
        /// return after the current item, and ExecuteCore's finally block zeroes it.
        /// </summary>
        private uint flags;
        /// <summary>
        /// True only while ExecuteCore runs. It is set and cleared under the localNames lock, so
        /// RequestStop and Reset on other threads test it in step with the claim.
        /// </summary>
        private bool isBusy;
        private bool stopRequested;
        private bool isMarked;

        /// <summary>
        /// Builds the shared tables once. Name numbering is the contract LookupName depends on:
        /// index counts down from zero, so the ten system names get -1 to -10 and the operators get
        /// -11 onward in registration order. Then index is reset, so glyph names and error-handler
        /// names count upward from 1. ReservedObjects is filled in the same order the operator
        /// numbers are handed out, which keeps the -(n + 11) mapping aligned.
        /// </summary>
        static PostScriptContext()
        {
            int index = 0;

            // Prefix decrement gives systemdict -1 and the last entry -10. LookupName turns a
            // number n in -1..-10 into SpecialObjects index -(n + 1), so systemdict reads slot 0.
            NameObject[] systemNames = new NameObject[]
            {
                CreateSystemName(--index, "systemdict"),
                CreateSystemName(--index, "errordict"),
                CreateSystemName(--index, "$error"),
                CreateSystemName(--index, "userdict"),
                CreateSystemName(--index, "FontDirectory"),
                CreateSystemName(--index, "StandardEncoding"),
                CreateSystemName(--index, "ISOLatin1Encoding"),
                CreateSystemName(--index, "null"),
                CreateSystemName(--index, "false"),
                CreateSystemName(--index, "true")
            };

            SystemNames = systemNames;

            var operators = new List<PsObjectValue>();

            // Each call numbers one operator with the next lower value, starting at -11 for the
            // first, and appends its executable wrapper to operators, which later becomes
            // ReservedObjects.
            RegisterOperator(--index, operators, AbsOperator.Instance);
            RegisterOperator(--index, operators, AddOperator.Instance);
            RegisterOperator(--index, operators, AloadOperator.Instance);
            RegisterOperator(--index, operators, AnchorSearchOperator.Instance);
            RegisterOperator(--index, operators, AndOperator.Instance);
            RegisterOperator(--index, operators, ArrayOperator.Instance);
            RegisterOperator(--index, operators, AstoreOperator.Instance);
            RegisterOperator(--index, operators, AtanOperator.Instance);
            RegisterOperator(--index, operators, BeginOperator.Instance);
            RegisterOperator(--index, operators, BindOperator.BindOperatorInstance);
            RegisterOperator(--index, operators, BitShiftOperator.BitShiftOperatorInstance);
            RegisterOperator(--index, operators, BytesAvailableOperator.BytesAvailableOperatorInstance);
            RegisterOperator(--index, operators, CeilingOperator.CeilingOperatorInstance);
            RegisterOperator(--index, operators, ClearOperator.ClearOperatorInstance);
            RegisterOperator(--index, operators, ClearDictStackOperator.ClearDictStackOperatorInstance);
            RegisterOperator(--index, operators, ClearToMarkOperator.ClearToMarkOperatorInstance);
            RegisterOperator(--index, operators, CloseFileOperator.CloseFileOperatorInstance);
            RegisterOperator(--index, operators, ConcatOperator.ConcatOperatorInstance);
            RegisterOperator(--index, operators, ConcatMatrixOperator.ConcatMatrixOperatorInstance);
            RegisterOperator(--index, operators, CopyOperator.CopyOperatorInstance);
            RegisterOperator(--index, operators, CosOperator.CosOperatorInstance);
            RegisterOperator(--index, operators, CountOperator.CountOperatorInstance);
            RegisterOperator(--index, operators, CountDictStackOperator.CountDictStackOperatorInstance);
            RegisterOperator(--index, operators, CountExecStackOperator.CountExecStackOperatorInstance);
            RegisterOperator(--index, operators, CountToMarkOperator.CountToMarkOperatorInstance);
            RegisterOperator(--index, operators, CurrentDictOperator.CurrentDictOperatorInstance);
            RegisterOperator(--index, operators, CurrentFileOperator.CurrentFileOperatorInstance);
            RegisterOperator(--index, operators, CurrentMatrixOperator.CurrentMatrixOperatorInstance);
            RegisterOperator(--index, operators, CurrentPackingOperator.CurrentPackingOperatorInstance);
            RegisterOperator(--index, operators, CurrentPointOperator.CurrentPointOperatorInstance);
            RegisterOperator(--index, operators, CurveToOperator.CurveToOperatorInstance);
            RegisterOperator(--index, operators, CviOperator.CviOperatorInstance);
            RegisterOperator(--index, operators, CvlitOperator.CvlitOperatorInstance);
            RegisterOperator(--index, operators, CvnOperator.CvnOperatorInstance);
            RegisterOperator(--index, operators, CvrOperator.CvrOperatorInstance);
            RegisterOperator(--index, operators, CvrsOperator.CvrsOperatorInstance);
            RegisterOperator(--index, operators, CvsOperator.CvsOperatorInstance);
            RegisterOperator(--index, operators, CvxOperator.CvxOperatorInstance);
            RegisterOperator(--index, operators, DefOperator.DefOperatorInstance);
            RegisterOperator(--index, operators, DefineFontOperator.DefineFontOperatorInstance);
            RegisterOperator(--index, operators, DictOperator2.DictOperatorInstance);
            RegisterOperator(--index, operators, DictStackOperator.DictStackOperatorInstance);
            RegisterOperator(--index, operators, DivOperator.DivOperatorInstance);
            RegisterOperator(--index, operators, DTransformOperator.DTransformOperatorInstance);
            RegisterOperator(--index, operators, DupOperator.DupOperatorInstance);
            RegisterOperator(--index, operators, EExecOperator.EExecOperatorInstance);
            RegisterOperator(--index, operators, EndOperator.EndOperatorInstance);
            RegisterOperator(--index, operators, EqOperator.EqOperatorInstance);
            RegisterOperator(--index, operators, ExchOperator.ExchOperatorInstance);
            RegisterOperator(--index, operators, ExecOperator.ExecOperatorInstance);
            RegisterOperator(--index, operators, ExecuteOnlyOperator.ExecuteOnlyOperatorInstance);
            RegisterOperator(--index, operators, ExitOperator.ExitOperatorInstance);
            RegisterOperator(--index, operators, ExpOperator.ExpOperatorInstance);
            RegisterOperator(--index, operators, FindFontOperator.FindFontOperatorInstance);
            RegisterOperator(--index, operators, FloorOperator.FloorOperatorInstance);
            RegisterOperator(--index, operators, ForOperator.ForOperatorInstance);
            RegisterOperator(--index, operators, ForAllOperator.ForAllOperatorInstance);
            RegisterOperator(--index, operators, GeOperator.GeOperatorInstance);
            RegisterOperator(--index, operators, GetOperator.GetOperatorInstance);
            RegisterOperator(--index, operators, GetIntervalOperator.GetIntervalOperatorInstance);
            RegisterOperator(--index, operators, GRestoreOperator.GRestoreOperatorInstance);
            RegisterOperator(--index, operators, GSaveOperator.GSaveOperatorInstance);
            RegisterOperator(--index, operators, GtOperator.GtOperatorInstance);
            RegisterOperator(--index, operators, IdentMatrixOperator.IdentMatrixOperatorInstance);
            RegisterOperator(--index, operators, IDivOperator.IDivOperatorInstance);
            RegisterOperator(--index, operators, IDTransformOperator.IDTransformOperatorInstance);
            RegisterOperator(--index, operators, IfOperator.IfOperatorInstance);
            RegisterOperator(--index, operators, IfElseOperator.IfElseOperatorInstance);
            RegisterOperator(--index, operators, IndexOperator.IndexOperatorInstance);
            RegisterOperator(--index, operators, InvertMatrixOperator.InvertMatrixOperatorInstance);
            RegisterOperator(--index, operators, ITransformOperator.ITransformOperatorInstance);
            RegisterOperator(--index, operators, KnownOperator.Instance);
            RegisterOperator(--index, operators, LessOrEqualOperator.Instance);
            RegisterOperator(--index, operators, LengthOperator.Instance);
            RegisterOperator(--index, operators, LineToOperator.Instance);
            RegisterOperator(--index, operators, LnOperator.Instance);
            RegisterOperator(--index, operators, LoadOperator.Instance);
            RegisterOperator(--index, operators, LogOperator.Instance);
            RegisterOperator(--index, operators, LoopOperator.Instance);
            RegisterOperator(--index, operators, LessThanOperator2.Instance);
            RegisterOperator(--index, operators, MarkOperator.Instance);
            RegisterOperator(--index, operators, MatrixOperator.Instance);
            RegisterOperator(--index, operators, MaxLengthOperator.Instance);
            RegisterOperator(--index, operators, ModOperator.Instance);
            RegisterOperator(--index, operators, RLineToOperator.Instance);
            RegisterOperator(--index, operators, MoveToOperator.Instance);
            RegisterOperator(--index, operators, MulOperator.Instance);
            RegisterOperator(--index, operators, NotEqualOperator.Instance);
            RegisterOperator(--index, operators, NegOperator.Instance);
            RegisterOperator(--index, operators, NewPathOperator.Instance);
            RegisterOperator(--index, operators, NoAccessOperator.Instance);
            RegisterOperator(--index, operators, NotOperator.Instance);
            RegisterOperator(--index, operators, OrOperator.Instance);
            RegisterOperator(--index, operators, PackedArrayOperator.Instance);
            RegisterOperator(--index, operators, PopOperator.Instance);
            RegisterOperator(--index, operators, ProductOperator.Instance);
            RegisterOperator(--index, operators, PutOperator.Instance);
            RegisterOperator(--index, operators, PutIntervalOperator.Instance);
            RegisterOperator(--index, operators, QuitOperator.Instance);
            RegisterOperator(--index, operators, RandOperator.Instance);
            RegisterOperator(--index, operators, RCheckOperator.Instance);
            RegisterOperator(--index, operators, RCurveToOperator.Instance);
            RegisterOperator(--index, operators, ReadOperator.Instance);
            RegisterOperator(--index, operators, ReadHexStringOperator.Instance);
            RegisterOperator(--index, operators, ReadLineOperator.Instance);
            RegisterOperator(--index, operators, ReadOnlyOperator.Instance);
            RegisterOperator(--index, operators, ReadStringOperator.Instance);
            RegisterOperator(--index, operators, RealTimeOperator.Instance);
            RegisterOperator(--index, operators, RepeatOperator.Instance);
            RegisterOperator(--index, operators, RevisionOperator.Instance);
            RegisterOperator(--index, operators, RMoveToOperator.Instance);
            RegisterOperator(--index, operators, RollOperator.Instance);
            RegisterOperator(--index, operators, RotateOperator.Instance);
            RegisterOperator(--index, operators, RoundOperator.Instance);
            RegisterOperator(--index, operators, RRandOperator.Instance);
            RegisterOperator(--index, operators, ScaleOperator.Instance);
            RegisterOperator(--index, operators, SearchOperator.Instance);
            RegisterOperator(--index, operators, SerialNumberOperator.Instance);
            RegisterOperator(--index, operators, SetMatrixOperator.Instance);
            RegisterOperator(--index, operators, SetPackingOperator.Instance);
            RegisterOperator(--index, operators, SinOperator.Instance);
            RegisterOperator(--index, operators, SqrtOperator.Instance);
            RegisterOperator(--index, operators, SRandOperator.Instance);
            RegisterOperator(--index, operators, StatusOperator.Instance);
            RegisterOperator(--index, operators, StopOperator.Instance);
            RegisterOperator(--index, operators, StoppedOperator.Instance);
            RegisterOperator(--index, operators, StoreOperator.Instance);
            RegisterOperator(--index, operators, StringOperator.Instance);
            RegisterOperator(--index, operators, SubOperator.Instance);
            RegisterOperator(--index, operators, TransformOperator.Instance);
            RegisterOperator(--index, operators, TranslateOperator.Instance);
            RegisterOperator(--index, operators, TruncateOperator.Instance);
            RegisterOperator(--index, operators, TypeOperator.Instance);
            RegisterOperator(--index, operators, UndefOperator.Instance);
            RegisterOperator(--index, operators, UndefineFontOperator.Instance);
            RegisterOperator(--index, operators, UserTimeOperator.Instance);
            RegisterOperator(--index, operators, VersionOperator.Instance);
            RegisterOperator(--index, operators, WcheckOperator.Instance);
            RegisterOperator(--index, operators, WhereOperator.Instance);
            RegisterOperator(--index, operators, XcheckOperator.Instance);
            RegisterOperator(--index, operators, XorOperator.Instance);
            // Positive numbering restarts here. .notdef takes 1, and each distinct glyph name
            // after it takes the next value.
            index = 0;

            // A single shared .notdef value fills every unassigned code in both encodings.
            var notdef = new PsObjectValue(CreateSystemName(++index, ".notdef"));
            var standardEncoding = new PsObjectValue[256];

            // Codes 0-31 and 127-255 default to .notdef. The named assignments below then
            // overwrite the 32-126 range and selected upper codes, so no slot is left null.
            for (int i = 0; i < 32; i++)
            {
                standardEncoding[i] = notdef;
            }

            for (int i = 127; i < standardEncoding.Length; i++)
            {
                standardEncoding[i] = notdef;
            }

            // GetOrCreateName advances index only when the name is new, so a glyph name that
            // appears in both encodings is interned once and gets one number.
            standardEncoding[32] = new(GetOrCreateName(ref index, "space"));
            standardEncoding[33] = new(GetOrCreateName(ref index, "exclam"));
            standardEncoding[34] = new(GetOrCreateName(ref index, "quotedbl"));
            standardEncoding[35] = new(GetOrCreateName(ref index, "numbersign"));
            standardEncoding[36] = new(GetOrCreateName(ref index, "dollar"));
            standardEncoding[37] = new(GetOrCreateName(ref index, "percent"));
            standardEncoding[38] = new(GetOrCreateName(ref index, "ampersand"));
            standardEncoding[39] = new(GetOrCreateName(ref index, "quoteright"));
            standardEncoding[40] = new(GetOrCreateName(ref index, "parenleft"));
            standardEncoding[41] = new(GetOrCreateName(ref index, "parenright"));
            standardEncoding[42] = new(GetOrCreateName(ref index, "asterisk"));
            standardEncoding[43] = new(GetOrCreateName(ref index, "plus"));
            standardEncoding[44] = new(GetOrCreateName(ref index, "comma"));
            standardEncoding[45] = new(GetOrCreateName(ref index, "hyphen"));
            standardEncoding[46] = new(GetOrCreateName(ref index, "period"));
            standardEncoding[47] = new(GetOrCreateName(ref index, "slash"));
            standardEncoding[48] = new(GetOrCreateName(ref index, "zero"));
            standardEncoding[49] = new(GetOrCreateName(ref index, "one"));
            standardEncoding[50] = new(GetOrCreateName(ref index, "two"));
            standardEncoding[51] = new(GetOrCreateName(ref index, "three"));
            standardEncoding[52] = new(GetOrCreateName(ref index, "four"));
            standardEncoding[53] = new(GetOrCreateName(ref index, "five"));
            standardEncoding[54] = new(GetOrCreateName(ref index, "six"));
            standardEncoding[55] = new(GetOrCreateName(ref index, "seven"));
            standardEncoding[56] = new(GetOrCreateName(ref index, "eight"));
            standardEncoding[57] = new(GetOrCreateName(ref index, "nine"));
            standardEncoding[58] = new(GetOrCreateName(ref index, "colon"));
            standardEncoding[59] = new(GetOrCreateName(ref index, "semicolon"));
            standardEncoding[60] = new(GetOrCreateName(ref index, "less"));
            standardEncoding[61] = new(GetOrCreateName(ref index, "equal"));
            standardEncoding[62] = new(GetOrCreateName(ref index, "greater"));
            standardEncoding[63] = new(GetOrCreateName(ref index, "question"));
            standardEncoding[64] = new(GetOrCreateName(ref index, "at"));
            standardEncoding[65] = new(GetOrCreateName(ref index, "A"));
            standardEncoding[66] = new(GetOrCreateName(ref index, "B"));
            standardEncoding[67] = new(GetOrCreateName(ref index, "C"));
            standardEncoding[68] = new(GetOrCreateName(ref index, "D"));
            standardEncoding[69] = new(GetOrCreateName(ref index, "E"));
            standardEncoding[70] = new(GetOrCreateName(ref index, "F"));
            standardEncoding[71] = new(GetOrCreateName(ref index, "G"));
            standardEncoding[72] = new(GetOrCreateName(ref index, "H"));
            standardEncoding[73] = new(GetOrCreateName(ref index, "I"));
            standardEncoding[74] = new(GetOrCreateName(ref index, "J"));
            standardEncoding[75] = new(GetOrCreateName(ref index, "K"));
            standardEncoding[76] = new(GetOrCreateName(ref index, "L"));
            standardEncoding[77] = new(GetOrCreateName(ref index, "M"));
            standardEncoding[78] = new(GetOrCreateName(ref index, "N"));
            standardEncoding[79] = new(GetOrCreateName(ref index, "O"));
            standardEncoding[80] = new(GetOrCreateName(ref index, "P"));
            standardEncoding[81] = new(GetOrCreateName(ref index, "Q"));
            standardEncoding[82] = new(GetOrCreateName(ref index, "R"));
            standardEncoding[83] = new(GetOrCreateName(ref index, "S"));
            standardEncoding[84] = new(GetOrCreateName(ref index, "T"));
            standardEncoding[85] = new(GetOrCreateName(ref index, "U"));
            standardEncoding[86] = new(GetOrCreateName(ref index, "V"));
            standardEncoding[87] = new(GetOrCreateName(ref index, "W"));
            standardEncoding[88] = new(GetOrCreateName(ref index, "X"));
            standardEncoding[89] = new(GetOrCreateName(ref index, "Y"));
            standardEncoding[90] = new(GetOrCreateName(ref index, "Z"));
            standardEncoding[91] = new(GetOrCreateName(ref index, "bracketleft"));
            standardEncoding[92] = new(GetOrCreateName(ref index, "backslash"));
            standardEncoding[93] = new(GetOrCreateName(ref index, "bracketright"));
            standardEncoding[94] = new(GetOrCreateName(ref index, "asciicircum"));
            standardEncoding[95] = new(GetOrCreateName(ref index, "underscore"));
            standardEncoding[96] = new(GetOrCreateName(ref index, "quoteleft"));
            standardEncoding[97] = new(GetOrCreateName(ref index, "a"));
            standardEncoding[98] = new(GetOrCreateName(ref index, "b"));
            standardEncoding[99] = new(GetOrCreateName(ref index, "c"));
            standardEncoding[100] = new(GetOrCreateName(ref index, "d"));
            standardEncoding[101] = new(GetOrCreateName(ref index, "e"));
            standardEncoding[102] = new(GetOrCreateName(ref index, "f"));
            standardEncoding[103] = new(GetOrCreateName(ref index, "g"));
            standardEncoding[104] = new(GetOrCreateName(ref index, "h"));
            standardEncoding[105] = new(GetOrCreateName(ref index, "i"));
            standardEncoding[106] = new(GetOrCreateName(ref index, "j"));
            standardEncoding[107] = new(GetOrCreateName(ref index, "k"));
            standardEncoding[108] = new(GetOrCreateName(ref index, "l"));
            standardEncoding[109] = new(GetOrCreateName(ref index, "m"));
            standardEncoding[110] = new(GetOrCreateName(ref index, "n"));
            standardEncoding[111] = new(GetOrCreateName(ref index, "o"));
            standardEncoding[112] = new(GetOrCreateName(ref index, "p"));
            standardEncoding[113] = new(GetOrCreateName(ref index, "q"));
            standardEncoding[114] = new(GetOrCreateName(ref index, "r"));
            standardEncoding[115] = new(GetOrCreateName(ref index, "s"));
            standardEncoding[116] = new(GetOrCreateName(ref index, "t"));
            standardEncoding[117] = new(GetOrCreateName(ref index, "u"));
            standardEncoding[118] = new(GetOrCreateName(ref index, "v"));
            standardEncoding[119] = new(GetOrCreateName(ref index, "w"));
            standardEncoding[120] = new(GetOrCreateName(ref index, "x"));
            standardEncoding[121] = new(GetOrCreateName(ref index, "y"));
            standardEncoding[122] = new(GetOrCreateName(ref index, "z"));
            standardEncoding[123] = new(GetOrCreateName(ref index, "braceleft"));
            standardEncoding[124] = new(GetOrCreateName(ref index, "bar"));
            standardEncoding[125] = new(GetOrCreateName(ref index, "braceright"));
            standardEncoding[126] = new(GetOrCreateName(ref index, "asciitilde"));
            // Upper codes not listed here, such as 176 or 181, keep the .notdef default.
            standardEncoding[161] = new(GetOrCreateName(ref index, "exclamdown"));
            standardEncoding[162] = new(GetOrCreateName(ref index, "cent"));
            standardEncoding[163] = new(GetOrCreateName(ref index, "sterling"));
            standardEncoding[164] = new(GetOrCreateName(ref index, "fraction"));
            standardEncoding[165] = new(GetOrCreateName(ref index, "yen"));
            standardEncoding[166] = new(GetOrCreateName(ref index, "florin"));
            standardEncoding[167] = new(GetOrCreateName(ref index, "section"));
            standardEncoding[168] = new(GetOrCreateName(ref index, "currency"));
            standardEncoding[169] = new(GetOrCreateName(ref index, "quotesingle"));
            standardEncoding[170] = new(GetOrCreateName(ref index, "quotedblleft"));
            standardEncoding[171] = new(GetOrCreateName(ref index, "guillemotleft"));
            standardEncoding[172] = new(GetOrCreateName(ref index, "guilsinglleft"));
            standardEncoding[173] = new(GetOrCreateName(ref index, "guilsinglright"));
            standardEncoding[174] = new(GetOrCreateName(ref index, "fi"));
            standardEncoding[175] = new(GetOrCreateName(ref index, "fl"));
            standardEncoding[177] = new(GetOrCreateName(ref index, "endash"));
            standardEncoding[178] = new(GetOrCreateName(ref index, "dagger"));
            standardEncoding[179] = new(GetOrCreateName(ref index, "daggerdbl"));
            standardEncoding[180] = new(GetOrCreateName(ref index, "periodcentered"));
            standardEncoding[182] = new(GetOrCreateName(ref index, "paragraph"));
            standardEncoding[183] = new(GetOrCreateName(ref index, "bullet"));
            standardEncoding[184] = new(GetOrCreateName(ref index, "quotesinglbase"));
            standardEncoding[185] = new(GetOrCreateName(ref index, "quotedblbase"));
            standardEncoding[186] = new(GetOrCreateName(ref index, "quotedblright"));
            standardEncoding[187] = new(GetOrCreateName(ref index, "guillemotright"));
            standardEncoding[188] = new(GetOrCreateName(ref index, "ellipsis"));
            standardEncoding[189] = new(GetOrCreateName(ref index, "perthousand"));
            standardEncoding[191] = new(GetOrCreateName(ref index, "questiondown"));
            standardEncoding[193] = new(GetOrCreateName(ref index, "grave"));
            standardEncoding[194] = new(GetOrCreateName(ref index, "acute"));
            standardEncoding[195] = new(GetOrCreateName(ref index, "circumflex"));
            standardEncoding[196] = new(GetOrCreateName(ref index, "tilde"));
            standardEncoding[197] = new(GetOrCreateName(ref index, "macron"));
            standardEncoding[198] = new(GetOrCreateName(ref index, "breve"));
            standardEncoding[199] = new(GetOrCreateName(ref index, "dotaccent"));
            standardEncoding[200] = new(GetOrCreateName(ref index, "dieresis"));
            standardEncoding[202] = new(GetOrCreateName(ref index, "ring"));
            standardEncoding[203] = new(GetOrCreateName(ref index, "cedilla"));
            standardEncoding[205] = new(GetOrCreateName(ref index, "hungarumlaut"));
            standardEncoding[206] = new(GetOrCreateName(ref index, "ogonek"));
            standardEncoding[207] = new(GetOrCreateName(ref index, "caron"));
            standardEncoding[208] = new(GetOrCreateName(ref index, "emdash"));
            standardEncoding[225] = new(GetOrCreateName(ref index, "AE"));
            standardEncoding[227] = new(GetOrCreateName(ref index, "ordfeminine"));
            standardEncoding[232] = new(GetOrCreateName(ref index, "Lslash"));
            standardEncoding[233] = new(GetOrCreateName(ref index, "Oslash"));
            standardEncoding[234] = new(GetOrCreateName(ref index, "OE"));
            standardEncoding[235] = new(GetOrCreateName(ref index, "ordmasculine"));
            standardEncoding[241] = new(GetOrCreateName(ref index, "ae"));
            standardEncoding[245] = new(GetOrCreateName(ref index, "dotlessi"));
            standardEncoding[248] = new(GetOrCreateName(ref index, "lslash"));
            standardEncoding[249] = new(GetOrCreateName(ref index, "oslash"));
            standardEncoding[250] = new(GetOrCreateName(ref index, "oe"));
            standardEncoding[251] = new(GetOrCreateName(ref index, "germandbls"));

            StandardEncodingObject = new(new ArrayObject(standardEncoding));
            // Second encoding, built the same way. Codes 0-31 and 127-160 default to .notdef, and
            // 161-255 are all assigned explicitly.
            var isoLatin1Encoding = new PsObjectValue[256];

            for (int i = 0; i < 32; i++)
            {
                isoLatin1Encoding[i] = notdef;
            }

            for (int i = 127; i < 161; i++)
            {
                isoLatin1Encoding[i] = notdef;
            }

            // Most names here already exist from the first encoding and are returned as they are.
            // New ones, such as minus, continue the upward numbering.
            isoLatin1Encoding[32] = new(GetOrCreateName(ref index, "space"));
            isoLatin1Encoding[33] = new(GetOrCreateName(ref index, "exclam"));
            isoLatin1Encoding[34] = new(GetOrCreateName(ref index, "quotedbl"));
            isoLatin1Encoding[35] = new(GetOrCreateName(ref index, "numbersign"));
            isoLatin1Encoding[36] = new(GetOrCreateName(ref index, "dollar"));
            isoLatin1Encoding[37] = new(GetOrCreateName(ref index, "percent"));
            isoLatin1Encoding[38] = new(GetOrCreateName(ref index, "ampersand"));
            isoLatin1Encoding[39] = new(GetOrCreateName(ref index, "quoteright"));
            isoLatin1Encoding[40] = new(GetOrCreateName(ref index, "parenleft"));
            isoLatin1Encoding[41] = new(GetOrCreateName(ref index, "parenright"));
            isoLatin1Encoding[42] = new(GetOrCreateName(ref index, "asterisk"));
            isoLatin1Encoding[43] = new(GetOrCreateName(ref index, "plus"));
            isoLatin1Encoding[44] = new(GetOrCreateName(ref index, "comma"));
            isoLatin1Encoding[45] = new(GetOrCreateName(ref index, "minus"));
            isoLatin1Encoding[46] = new(GetOrCreateName(ref index, "period"));
            isoLatin1Encoding[47] = new(GetOrCreateName(ref index, "slash"));
            isoLatin1Encoding[48] = new(GetOrCreateName(ref index, "zero"));
            isoLatin1Encoding[49] = new(GetOrCreateName(ref index, "one"));
            isoLatin1Encoding[50] = new(GetOrCreateName(ref index, "two"));
            isoLatin1Encoding[51] = new(GetOrCreateName(ref index, "three"));
            isoLatin1Encoding[52] = new(GetOrCreateName(ref index, "four"));
            isoLatin1Encoding[53] = new(GetOrCreateName(ref index, "five"));
            isoLatin1Encoding[54] = new(GetOrCreateName(ref index, "six"));
            isoLatin1Encoding[55] = new(GetOrCreateName(ref index, "seven"));
            isoLatin1Encoding[56] = new(GetOrCreateName(ref index, "eight"));
            isoLatin1Encoding[57] = new(GetOrCreateName(ref index, "nine"));
            isoLatin1Encoding[58] = new(GetOrCreateName(ref index, "colon"));
            isoLatin1Encoding[59] = new(GetOrCreateName(ref index, "semicolon"));
            isoLatin1Encoding[60] = new(GetOrCreateName(ref index, "less"));
            isoLatin1Encoding[61] = new(GetOrCreateName(ref index, "equal"));
            isoLatin1Encoding[62] = new(GetOrCreateName(ref index, "greater"));
            isoLatin1Encoding[63] = new(GetOrCreateName(ref index, "question"));
            isoLatin1Encoding[64] = new(GetOrCreateName(ref index, "at"));
            isoLatin1Encoding[65] = new(GetOrCreateName(ref index, "A"));
            isoLatin1Encoding[66] = new(GetOrCreateName(ref index, "B"));
            isoLatin1Encoding[67] = new(GetOrCreateName(ref index, "C"));
            isoLatin1Encoding[68] = new(GetOrCreateName(ref index, "D"));
            isoLatin1Encoding[69] = new(GetOrCreateName(ref index, "E"));
            isoLatin1Encoding[70] = new(GetOrCreateName(ref index, "F"));
            isoLatin1Encoding[71] = new(GetOrCreateName(ref index, "G"));
            isoLatin1Encoding[72] = new(GetOrCreateName(ref index, "H"));
            isoLatin1Encoding[73] = new(GetOrCreateName(ref index, "I"));
            isoLatin1Encoding[74] = new(GetOrCreateName(ref index, "J"));
            isoLatin1Encoding[75] = new(GetOrCreateName(ref index, "K"));
            isoLatin1Encoding[76] = new(GetOrCreateName(ref index, "L"));
            isoLatin1Encoding[77] = new(GetOrCreateName(ref index, "M"));
            isoLatin1Encoding[78] = new(GetOrCreateName(ref index, "N"));
            isoLatin1Encoding[79] = new(GetOrCreateName(ref index, "O"));
            isoLatin1Encoding[80] = new(GetOrCreateName(ref index, "P"));
            isoLatin1Encoding[81] = new(GetOrCreateName(ref index, "Q"));
            isoLatin1Encoding[82] = new(GetOrCreateName(ref index, "R"));
            isoLatin1Encoding[83] = new(GetOrCreateName(ref index, "S"));
            isoLatin1Encoding[84] = new(GetOrCreateName(ref index, "T"));
            isoLatin1Encoding[85] = new(GetOrCreateName(ref index, "U"));
            isoLatin1Encoding[86] = new(GetOrCreateName(ref index, "V"));
            isoLatin1Encoding[87] = new(GetOrCreateName(ref index, "W"));
            isoLatin1Encoding[88] = new(GetOrCreateName(ref index, "X"));
            isoLatin1Encoding[89] = new(GetOrCreateName(ref index, "Y"));
            isoLatin1Encoding[90] = new(GetOrCreateName(ref index, "Z"));
            isoLatin1Encoding[91] = new(GetOrCreateName(ref index, "bracketleft"));
            isoLatin1Encoding[92] = new(GetOrCreateName(ref index, "backslash"));
            isoLatin1Encoding[93] = new(GetOrCreateName(ref index, "bracketright"));
            isoLatin1Encoding[94] = new(GetOrCreateName(ref index, "asciicircum"));
            isoLatin1Encoding[95] = new(GetOrCreateName(ref index, "underscore"));
            isoLatin1Encoding[96] = new(GetOrCreateName(ref index, "quoteleft"));
            isoLatin1Encoding[97] = new(GetOrCreateName(ref index, "a"));
            isoLatin1Encoding[98] = new(GetOrCreateName(ref index, "b"));
            isoLatin1Encoding[99] = new(GetOrCreateName(ref index, "c"));
            isoLatin1Encoding[100] = new(GetOrCreateName(ref index, "d"));
            isoLatin1Encoding[101] = new(GetOrCreateName(ref index, "e"));
            isoLatin1Encoding[102] = new(GetOrCreateName(ref index, "f"));
            isoLatin1Encoding[103] = new(GetOrCreateName(ref index, "g"));
            isoLatin1Encoding[104] = new(GetOrCreateName(ref index, "h"));
            isoLatin1Encoding[105] = new(GetOrCreateName(ref index, "i"));
            isoLatin1Encoding[106] = new(GetOrCreateName(ref index, "j"));
            isoLatin1Encoding[107] = new(GetOrCreateName(ref index, "k"));
            isoLatin1Encoding[108] = new(GetOrCreateName(ref index, "l"));
            isoLatin1Encoding[109] = new(GetOrCreateName(ref index, "m"));
            isoLatin1Encoding[110] = new(GetOrCreateName(ref index, "n"));
            isoLatin1Encoding[111] = new(GetOrCreateName(ref index, "o"));
            isoLatin1Encoding[112] = new(GetOrCreateName(ref index, "p"));
            isoLatin1Encoding[113] = new(GetOrCreateName(ref index, "q"));
            isoLatin1Encoding[114] = new(GetOrCreateName(ref index, "r"));
            isoLatin1Encoding[115] = new(GetOrCreateName(ref index, "s"));
            isoLatin1Encoding[116] = new(GetOrCreateName(ref index, "t"));
            isoLatin1Encoding[117] = new(GetOrCreateName(ref index, "u"));
            isoLatin1Encoding[118] = new(GetOrCreateName(ref index, "v"));
            isoLatin1Encoding[119] = new(GetOrCreateName(ref index, "w"));
            isoLatin1Encoding[120] = new(GetOrCreateName(ref index, "x"));
            isoLatin1Encoding[121] = new(GetOrCreateName(ref index, "y"));
            isoLatin1Encoding[122] = new(GetOrCreateName(ref index, "z"));
            isoLatin1Encoding[123] = new(GetOrCreateName(ref index, "braceleft"));
            isoLatin1Encoding[124] = new(GetOrCreateName(ref index, "bar"));
            isoLatin1Encoding[125] = new(GetOrCreateName(ref index, "braceright"));
            isoLatin1Encoding[126] = new(GetOrCreateName(ref index, "asciitilde"));
            // Codes 144-159 carry accent names, while the other codes in 127-160 stay .notdef; for
            // example, 146 and 149 are not assigned.
            isoLatin1Encoding[144] = new(GetOrCreateName(ref index, "dotlessi"));
            isoLatin1Encoding[145] = new(GetOrCreateName(ref index, "grave"));
            isoLatin1Encoding[147] = new(GetOrCreateName(ref index, "circumflex"));
            isoLatin1Encoding[148] = new(GetOrCreateName(ref index, "tilde"));
            isoLatin1Encoding[150] = new(GetOrCreateName(ref index, "breve"));
            isoLatin1Encoding[151] = new(GetOrCreateName(ref index, "dotaccent"));
            isoLatin1Encoding[154] = new(GetOrCreateName(ref index, "ring"));
            isoLatin1Encoding[157] = new(GetOrCreateName(ref index, "hungarumlaut"));
            isoLatin1Encoding[158] = new(GetOrCreateName(ref index, "ogonek"));
            isoLatin1Encoding[159] = new(GetOrCreateName(ref index, "caron"));
            isoLatin1Encoding[161] = new(GetOrCreateName(ref index, "exclamdown"));
            isoLatin1Encoding[162] = new(GetOrCreateName(ref index, "cent"));
            isoLatin1Encoding[163] = new(GetOrCreateName(ref index, "sterling"));
            isoLatin1Encoding[164] = new(GetOrCreateName(ref index, "currency"));
            isoLatin1Encoding[165] = new(GetOrCreateName(ref index, "yen"));
            isoLatin1Encoding[166] = new(GetOrCreateName(ref index, "brokenbar"));
            isoLatin1Encoding[167] = new(GetOrCreateName(ref index, "section"));
            isoLatin1Encoding[168] = new(GetOrCreateName(ref index, "dieresis"));
            isoLatin1Encoding[169] = new(GetOrCreateName(ref index, "copyright"));
            isoLatin1Encoding[170] = new(GetOrCreateName(ref index, "ordfeminine"));
            isoLatin1Encoding[171] = new(GetOrCreateName(ref index, "guillemotleft"));
            isoLatin1Encoding[172] = new(GetOrCreateName(ref index, "logicalnot"));
            isoLatin1Encoding[173] = new(GetOrCreateName(ref index, "hyphen"));
            isoLatin1Encoding[174] = new(GetOrCreateName(ref index, "registered"));
            isoLatin1Encoding[175] = new(GetOrCreateName(ref index, "macron"));
            isoLatin1Encoding[176] = new(GetOrCreateName(ref index, "degree"));
            isoLatin1Encoding[177] = new(GetOrCreateName(ref index, "plusminus"));
            isoLatin1Encoding[178] = new(GetOrCreateName(ref index, "twosuperior"));
            isoLatin1Encoding[179] = new(GetOrCreateName(ref index, "threesuperior"));
            isoLatin1Encoding[180] = new(GetOrCreateName(ref index, "acute"));
            isoLatin1Encoding[181] = new(GetOrCreateName(ref index, "mu"));
            isoLatin1Encoding[182] = new(GetOrCreateName(ref index, "paragraph"));
            isoLatin1Encoding[183] = new(GetOrCreateName(ref index, "periodcentered"));
            isoLatin1Encoding[184] = new(GetOrCreateName(ref index, "cedilla"));
            isoLatin1Encoding[185] = new(GetOrCreateName(ref index, "onesuperior"));
            isoLatin1Encoding[186] = new(GetOrCreateName(ref index, "ordmasculine"));
            isoLatin1Encoding[187] = new(GetOrCreateName(ref index, "guillemotright"));
            isoLatin1Encoding[188] = new(GetOrCreateName(ref index, "onequarter"));
            isoLatin1Encoding[189] = new(GetOrCreateName(ref index, "onehalf"));
            isoLatin1Encoding[190] = new(GetOrCreateName(ref index, "threequarters"));
            isoLatin1Encoding[191] = new(GetOrCreateName(ref index, "questiondown"));
            isoLatin1Encoding[192] = new(GetOrCreateName(ref index, "Agrave"));
            isoLatin1Encoding[193] = new(GetOrCreateName(ref index, "Aacute"));
            isoLatin1Encoding[194] = new(GetOrCreateName(ref index, "Acircumflex"));
            isoLatin1Encoding[195] = new(GetOrCreateName(ref index, "Atilde"));
            isoLatin1Encoding[196] = new(GetOrCreateName(ref index, "Adieresis"));
            isoLatin1Encoding[197] = new(GetOrCreateName(ref index, "Aring"));
            isoLatin1Encoding[198] = new(GetOrCreateName(ref index, "AE"));
            isoLatin1Encoding[199] = new(GetOrCreateName(ref index, "Ccedilla"));
            isoLatin1Encoding[200] = new(GetOrCreateName(ref index, "Egrave"));
            isoLatin1Encoding[201] = new(GetOrCreateName(ref index, "Eacute"));
            isoLatin1Encoding[202] = new(GetOrCreateName(ref index, "Ecircumflex"));
            isoLatin1Encoding[203] = new(GetOrCreateName(ref index, "Edieresis"));
            isoLatin1Encoding[204] = new(GetOrCreateName(ref index, "Igrave"));
            isoLatin1Encoding[205] = new(GetOrCreateName(ref index, "Iacute"));
            isoLatin1Encoding[206] = new(GetOrCreateName(ref index, "Icircumflex"));
            isoLatin1Encoding[207] = new(GetOrCreateName(ref index, "Idieresis"));
            isoLatin1Encoding[208] = new(GetOrCreateName(ref index, "Eth"));
            isoLatin1Encoding[209] = new(GetOrCreateName(ref index, "Ntilde"));
            isoLatin1Encoding[210] = new(GetOrCreateName(ref index, "Ograve"));
            isoLatin1Encoding[211] = new(GetOrCreateName(ref index, "Oacute"));
            isoLatin1Encoding[212] = new(GetOrCreateName(ref index, "Ocircumflex"));
            isoLatin1Encoding[213] = new(GetOrCreateName(ref index, "Otilde"));
            isoLatin1Encoding[214] = new(GetOrCreateName(ref index, "Odieresis"));
            isoLatin1Encoding[215] = new(GetOrCreateName(ref index, "multiply"));
            isoLatin1Encoding[216] = new(GetOrCreateName(ref index, "Oslash"));
            isoLatin1Encoding[217] = new(GetOrCreateName(ref index, "Ugrave"));
            isoLatin1Encoding[218] = new(GetOrCreateName(ref index, "Uacute"));
            isoLatin1Encoding[219] = new(GetOrCreateName(ref index, "Ucircumflex"));
            isoLatin1Encoding[220] = new(GetOrCreateName(ref index, "Udieresis"));
            isoLatin1Encoding[221] = new(GetOrCreateName(ref index, "Yacute"));
            isoLatin1Encoding[222] = new(GetOrCreateName(ref index, "Thorn"));
            isoLatin1Encoding[223] = new(GetOrCreateName(ref index, "germandbls"));
            isoLatin1Encoding[224] = new(GetOrCreateName(ref index, "agrave"));
            isoLatin1Encoding[225] = new(GetOrCreateName(ref index, "aacute"));
            isoLatin1Encoding[226] = new(GetOrCreateName(ref index, "acircumflex"));
            isoLatin1Encoding[227] = new(GetOrCreateName(ref index, "atilde"));
            isoLatin1Encoding[228] = new(GetOrCreateName(ref index, "adieresis"));
            isoLatin1Encoding[229] = new(GetOrCreateName(ref index, "aring"));
            isoLatin1Encoding[230] = new(GetOrCreateName(ref index, "ae"));
            isoLatin1Encoding[231] = new(GetOrCreateName(ref index, "ccedilla"));
            isoLatin1Encoding[232] = new(GetOrCreateName(ref index, "egrave"));
            isoLatin1Encoding[233] = new(GetOrCreateName(ref index, "eacute"));
            isoLatin1Encoding[234] = new(GetOrCreateName(ref index, "ecircumflex"));
            isoLatin1Encoding[235] = new(GetOrCreateName(ref index, "edieresis"));
            isoLatin1Encoding[236] = new(GetOrCreateName(ref index, "igrave"));
            isoLatin1Encoding[237] = new(GetOrCreateName(ref index, "iacute"));
            isoLatin1Encoding[238] = new(GetOrCreateName(ref index, "icircumflex"));
            isoLatin1Encoding[239] = new(GetOrCreateName(ref index, "idieresis"));
            isoLatin1Encoding[240] = new(GetOrCreateName(ref index, "eth"));
            isoLatin1Encoding[241] = new(GetOrCreateName(ref index, "ntilde"));
            isoLatin1Encoding[242] = new(GetOrCreateName(ref index, "ograve"));
            isoLatin1Encoding[243] = new(GetOrCreateName(ref index, "oacute"));
            isoLatin1Encoding[244] = new(GetOrCreateName(ref index, "ocircumflex"));
            isoLatin1Encoding[245] = new(GetOrCreateName(ref index, "otilde"));
            isoLatin1Encoding[246] = new(GetOrCreateName(ref index, "odieresis"));
            isoLatin1Encoding[247] = new(GetOrCreateName(ref index, "divide"));
            isoLatin1Encoding[248] = new(GetOrCreateName(ref index, "oslash"));
            isoLatin1Encoding[249] = new(GetOrCreateName(ref index, "ugrave"));
            isoLatin1Encoding[250] = new(GetOrCreateName(ref index, "uacute"));
            isoLatin1Encoding[251] = new(GetOrCreateName(ref index, "ucircumflex"));
            isoLatin1Encoding[252] = new(GetOrCreateName(ref index, "udieresis"));
            isoLatin1Encoding[253] = new(GetOrCreateName(ref index, "yacute"));
            isoLatin1Encoding[254] = new(GetOrCreateName(ref index, "thorn"));
            isoLatin1Encoding[255] = new(GetOrCreateName(ref index, "ydieresis"));

            IsoLatin1EncodingObject = new(new ArrayObject(isoLatin1Encoding));

            // Twenty error handlers, each a one-element procedure around an error operator. They
            // take the next upward numbers after the glyph names.
            var errorHandlers = new PsObjectValue[20];

            errorHandlers[0] = CreateErrorHandler(++index, ConfigurationErrorOperator.Instance);
            errorHandlers[1] = CreateErrorHandler(++index, DictFullOperator.Instance);
            errorHandlers[2] = CreateErrorHandler(++index, DictStackOverflowOperator.Instance);
            errorHandlers[3] = CreateErrorHandler(++index, DictStackUnderflowOperator.Instance);
            errorHandlers[4] = CreateErrorHandler(++index, ExecStackOverflowOperator.Instance);
            errorHandlers[5] = CreateErrorHandler(++index, InvalidAccessOperator.Instance);
            errorHandlers[6] = CreateErrorHandler(++index, InvalidExitOperator.Instance);
            errorHandlers[7] = CreateErrorHandler(++index, InvalidFontOperator.Instance);
            errorHandlers[8] = CreateErrorHandler(++index, IoErrorOperator.Instance);
            errorHandlers[9] = CreateErrorHandler(++index, LimitCheckOperator.Instance);
            errorHandlers[10] = CreateErrorHandler(++index, NoCurrentPointOperator.Instance);
            errorHandlers[11] = CreateErrorHandler(++index, RangeCheckOperator.Instance);
            errorHandlers[12] = CreateErrorHandler(++index, StackOverflowOperator.Instance);
            errorHandlers[13] = CreateErrorHandler(++index, StackUnderflowOperator.Instance);
            errorHandlers[14] = CreateErrorHandler(++index, SyntaxErrorOperator.Instance);
            errorHandlers[15] = CreateErrorHandler(++index, TypeCheckOperator.Instance);
            errorHandlers[16] = CreateErrorHandler(++index, UndefinedOperator.Instance);
            errorHandlers[17] = CreateErrorHandler(++index, UndefinedResultOperator.Instance);
            errorHandlers[18] = CreateErrorHandler(++index, UnmatchedMarkOperator.Instance);
            errorHandlers[19] = CreateErrorHandler(++index, UnregisteredOperator.Instance);

            // Records the last number used, so contexts number their own names after every
            // built-in one. If the highest number reached here is N, a context's first new name
            // gets N + 1.
            GlobalNameCount = index;

            // Sized for exactly the error handlers and keyed by each handler operator's name.
            SystemDictionary = new(errorHandlers.Length);

            SystemDictionaryObject = new(SystemDictionary);

            var entries = SystemDictionary.Entries;

            for (int i = 0; i < errorHandlers.Length; i++)
            {
                PsObjectValue handler = errorHandlers[i];
                // Recovers the key from the handler itself: the procedure's first element is the
                // executable operator whose Name CreateErrorHandler assigned.
                NameObject handlerName = ((OperatorObject)((ProcedureObject)handler.Value).Elements[0].Value).Name;
                entries.Add(handlerName, handler);
            }

            UserDictionary = new();

            UserDictionaryObject = new(UserDictionary);

            // ReservedObjects keeps registration order, so a position computed from an operator's
            // number finds that operator.
            var reserved = operators.ToArray();

            ReservedObjects = reserved;

            // Ten extra slots for the system names, which are added first.
            OperatorDictionary = new(operators.Count + 10);

            OperatorDictionaryObject = new(OperatorDictionary);

            entries = OperatorDictionary.Entries;

            // The system names are stored with NullValue placeholders. When a match comes from
            // OperatorDictionary, LookupName returns the context's SpecialObjects entry instead,
            // so one shared dictionary serves every context.
            for (int i = 0; i < 10; i++)
            {
                entries.Add(SystemNames[i], PsObjectValue.NullValue);
            }

            // Each operator is keyed by the Name that RegisterOperator gave it.
            for (int i = 0; i < reserved.Length; i++)
            {
                PsObjectValue op = reserved[i];
                entries.Add(((OperatorObject)op.Value).Name, op);
            }
        }

        /// <summary>
        /// Names the error operator, wraps it as an executable element inside a one-element
        /// procedure, and returns that procedure value. The caller reads the name back out of the
        /// procedure to use as the SystemDictionary key.
        /// </summary>
        private static PsObjectValue CreateErrorHandler(int index, OperatorObject op)
        {
            NameObject name = CreateSystemName(index, op.Text);
            PsObjectValue executable = new(op, PsTokenType.Executable);
            PsObjectValue procedure = new(new ProcedureObject(new PsObjectValue[] { executable }));
            op.Name = name;
            return procedure;
        }

        /// <summary>
        /// Appends the operator's executable wrapper to the list and assigns it a system name made
        /// from its Text and the given number.
        /// </summary>
        private static void RegisterOperator(int index, List<PsObjectValue> operators, OperatorObject op)
        {
            operators.Add(new(op, PsTokenType.Executable));
            op.Name = CreateSystemName(index, op.Text);
        }

        /// <summary>
        /// Interns a name without checking for an existing equal one. It walks to the end of the
        /// chain for the hash and appends there, or starts a new chain. Calling it twice with the
        /// same text creates two entries, and lookups that compare bytes stop at the first of them.
        /// </summary>
        private static NameObject CreateSystemName(int index, string text)
        {
            int length = text.Length;

            var bytes = BytesHelper.GetBytes(text, length);

            int hash = BytesHelper.HashBytes(bytes, 0, length);
            NameObject last = null;

            NameObject name;

            // This loop only finds the chain's tail; it does not compare bytes.
            if (GlobalNames.TryGetValue(hash, out name))
            {
                for (; name != null; name = name.Next)
                {
                    last = name;
                }
            }

            name = new NameObject(bytes, length, index);

            if (last == null)
            {
                GlobalNames.Add(hash, name);
            }
            else
            {
                last.Next = name;
            }

            return name;
        }

        /// <summary>
        /// Returns the interned name for text, creating it with the next number (index + 1) only
        /// when no entry with the same bytes exists. index is passed by ref, so the caller's
        /// counter advances only for new names.
        /// </summary>
        private static NameObject GetOrCreateName(ref int index, string text)
        {
            int length = text.Length;

            var bytes = BytesHelper.GetBytes(text, length);

            int hash = BytesHelper.HashBytes(bytes, 0, length);
            NameObject last = null;

            NameObject name;

            if (GlobalNames.TryGetValue(hash, out name))
            {
                // An entry matches when its Type equals the length and its Bytes equal the text's
                // bytes. last trails the walk, so a miss can be appended at the chain's tail.
                for (; name != null && (name.Type != length || !BytesHelper.BytesEqual(name.Bytes, bytes, length)); name = name.Next)
                {
                    last = name;
                }
            }

            if (name == null)
            {
                index++;
                name = new(bytes, length, index);

                if (last == null)
                {
                    GlobalNames.Add(hash, name);
                }
                else
                {
                    last.Next = name;
                }
            }

            return name;
        }

        /// <summary>
        /// Returns a nonzero seed from the shared generator.
        /// </summary>
        private static int NewSeed()
        {
            int seed;

            lock (SeedGenerator)
            {
                // Zero is rejected because NextRandom's xorshift step maps a zero state to zero
                // forever.
                do
                {
                    seed = SeedGenerator.Next();
                }
                while (seed == 0);
            }

            return seed;
        }

        /// <summary>
        /// Starts a context with empty stacks, the identity matrix, no current point, a fresh
        /// nonzero random seed, and the primary dictionary as the current dictionary.
        /// </summary>
        public PostScriptContext()
        {
            this.startTicks = DateTime.UtcNow.Ticks / 10000L;
            this.randomState = NewSeed();
            localNames = new();
            // Local name numbers begin after the built-in ones. FindName increments before use, so
            // the first local name gets GlobalNameCount + 1.
            nameCount = GlobalNameCount;
            operandStack = new();
            dictionaryStack = new();
            procedureStack = new();
            this.primaryDictionary = new();
            this.secondaryDictionary = new();
            this.currentMatrix = Matrix3x2.Identity;

            // Order matters: LookupName reads slot -(n + 1) for a system name numbered n, so slot
            // 0 answers to number -1 and slot 9 to number -10.
            this.SpecialObjects = new PsObjectValue[]
            {
                OperatorDictionaryObject,
                SystemDictionaryObject,
                UserDictionaryObject,
                new(this.primaryDictionary),
                new(this.secondaryDictionary),
                StandardEncodingObject,
                IsoLatin1EncodingObject,
                PsObjectValue.NullValue,
                PsObjectValue.TrueValue,
                PsObjectValue.FalseValue
            };

            this.currentDictionary = this.primaryDictionary;
        }

        public OperandStack OperandStackProperty
        {
            get
            {
                return operandStack;
            }
        }

        public DictionaryObject SecondaryDictionaryProperty
        {
            get
            {
                return this.secondaryDictionary;
            }
        }

        public DictionaryObject PrimaryDictionaryProperty
        {
            get
            {
                return this.primaryDictionary;
            }
        }

        public Exception LastErrorProperty
        {
            get
            {
                return this.lastError;
            }
        }

        public bool IsBusyProperty
        {
            get
            {
                return this.isBusy;
            }
        }

        /// <summary>
        /// Null and empty text are both ignored. Otherwise the text becomes bytes and runs with no
        /// encrypted part.
        /// </summary>
        public void Execute(string text)
        {
            int length = text == null ? 0 : text.Length;

            if (length != 0)
            {
                this.ExecuteCore(BytesHelper.GetBytes(text, length), 0, length, 0);
            }
        }

        /// <summary>
        /// Runs count bytes starting at offset. A null array throws ArgumentNullException, and a
        /// negative offset or count, or a range past the end, raises RangeCheck. A zero count does
        /// nothing, not even the busy and fail checks.
        /// </summary>
        public void Execute(byte[] postScriptBytes, int offset, int count)
        {
            if (postScriptBytes == null)
            {
                throw new ArgumentNullException(nameof(postScriptBytes));
            }

            if ((offset < 0 || count < 0 || postScriptBytes.Length < offset + count))
            {
                ErrorThrower.ThrowPsError(PsError.RangeCheck);
            }

            if (count != 0)
            {
                this.ExecuteCore(postScriptBytes, offset, count, 0);
            }
        }

        /// <summary>
        /// Same as the three-argument overload, except that the encryptedCount bytes after the
        /// clear part form an eexec section.
        /// </summary>
        public void Execute(byte[] postScriptBytes, int offset, int count, int encryptedCount)
        {
            if (postScriptBytes == null)
            {
                throw new ArgumentNullException(nameof(postScriptBytes));
            }

            if ((offset < 0 || count < 0 || encryptedCount < 0 || postScriptBytes.Length < offset + count + encryptedCount))
            {
                ErrorThrower.ThrowPsError(PsError.RangeCheck);
            }

            // The run is skipped only when there is neither clear text nor at least four encrypted
            // bytes. With clear text and fewer than four encrypted bytes, the encrypted part is
            // not treated as encrypted at all.
            if (count != 0 || encryptedCount >= 4)
            {
                this.ExecuteCore(postScriptBytes, offset, count, encryptedCount);
            }
        }

        /// <summary>
        /// Shared body of all Execute overloads. It claims the context, pins the data, and
        /// optionally splits and decrypts the eexec part. It then reads and executes tokens until
        /// input runs out or an exit or stop is raised. A pending exit then raises InvalidExit, and
        /// an unclosed procedure raises SyntaxError. Any exception is stored in lastError and
        /// rethrown, and the finally block releases the busy state and clears the flags.
        /// </summary>
        private unsafe void ExecuteCore(byte[] data, int offset, int count, int encryptedCount)
        {
            var error = PsError.NoError;

            // The busy and fail checks and the claim happen in one locked step, so two threads
            // cannot both pass the isBusy test.
            lock (localNames)
            {
                if (this.isBusy)
                {
                    error = PsError.ContextInBusyState;
                }
                else if (this.lastError != null)
                {
                    error = PsError.ContextInFailState;
                }
                else
                {
                    this.isBusy = true;
                }
            }

            // Throwing here, before the try block, keeps the finally block from clearing the busy
            // state of a run that another call owns.
            if (error != PsError.NoError)
            {
                ErrorThrower.ThrowPsError(error);
            }

            try
            {
                // Pinning keeps the array from moving while scanPointer holds a raw address into
                // it.
                fixed (byte* p = data)
                {
                    byte* bytes = p + offset;

                    // The eexec part is handled only when at least four encrypted bytes were
                    // given.
                    if (encryptedCount >= 4)
                    {
                        // If the clear part does not already end with the 18-byte header that
                        // PsScanner recognises, search the whole span for it.
                        if (count < 18 || !PsScanner.IsEexecHeader(bytes + (count - 18)))
                        {
                            // Moves the boundary to just after the first header found, keeping the
                            // total length. With count 100 and encryptedCount 500, limit is 582; a
                            // header at i = 50 gives count 68 and encryptedCount 532, still 600
                            // bytes in all. If no header is found, both values stay as given.
                            for (int limit = count + encryptedCount - 18, i = 0; i < limit; i++)
                            {
                                if (PsScanner.IsEexecHeader(bytes + i))
                                {
                                    encryptedCount = limit - i;
                                    count = i + 18;
                                    break;
                                }
                            }
                        }

                        // DecryptEexec returns the number of bytes the scan then covers, starting
                        // at bytes.
                        count = PsScanner.DecryptEexec(bytes, count, encryptedCount);
                    }

                    // The scanner reads and advances these fields through the context, so they
                    // must be set before the first ReadToken.
                    scanPointer = bytes;
                    bytesRemaining = count;

                    // The loop relies on ReadToken consuming input. It ends early when any flag is
                    // set or RequestStop has been called; a stop simply ends the run without an
                    // error.
                    while (bytesRemaining != 0 && (this.flags == 0 && !this.stopRequested))
                    {
                        PsObjectValue token = PsScanner.ReadToken(this);

                        // A null token produces nothing to execute, and the loop moves on.
                        if (token != null)
                        {
                            this.ExecuteObject(token);
                        }
                    }

                    // An exit that no enclosing loop consumed is an error at the top level.
                    if ((this.flags & ExitFlag) != 0)
                    {
                        ErrorThrower.ThrowPsError(PsError.InvalidExit);
                    }

                    // Input ended while a brace was still open.
                    if (this.currentProcedure != null)
                    {
                        ErrorThrower.ThrowPsError(PsError.SyntaxError);
                    }
                }
            }
            catch (System.Exception exception)
            {
                // Recording the exception puts the context into fail state, so later Execute calls
                // raise ContextInFailState until Reset clears it.
                this.lastError = exception;
                throw;
            }
            finally
            {
                // Runs whenever the context was claimed, so a failed run still releases isBusy.
                // The lock pairs these writes with the checks in ExecuteCore, RequestStop and
                // Reset.
                lock (localNames)
                {
                    this.flags = 0;
                    this.isBusy = false;
                    this.stopRequested = false;
                }
            }
        }

        /// <summary>
        /// Converts text to bytes and interns it through the byte overload; null counts as length
        /// 0.
        /// </summary>
        public NameObject FindName(string text)
        {
            int length = text != null ? text.Length : 0;
            byte[] bytes = BytesHelper.GetBytes(text, length);
            return this.FindName(bytes, length);
        }

        /// <summary>
        /// Returns the name object for the given bytes. It looks in the built-in table first, then
        /// in this context's names, and creates a new local name when neither holds it. Built-in
        /// names are never created here, so the same text yields the built-in object whenever one
        /// exists.
        /// </summary>
        public NameObject FindName(byte[] bytes, int length)
        {
            int hash = BytesHelper.HashBytes(bytes, 0, length);
            NameObject name;

            // The built-in walk keeps no tail, because a miss there never adds to GlobalNames.
            if (GlobalNames.TryGetValue(hash, out name))
            {
                for (; name != null && (name.Type != length || !BytesHelper.BytesEqual(name.Bytes, bytes, length)); name = name.Next)
                {
                }
            }

            if (name == null)
            {
                NameObject last = null;

                // The local walk keeps last, so a new name can be linked after the chain's tail.
                if (localNames.TryGetValue(hash, out name))
                {
                    for (; name != null && (name.Type != length || !BytesHelper.BytesEqual(name.Bytes, bytes, length)); name = name.Next)
                    {
                        last = name;
                    }
                }

                if (name == null)
                {
                    // Numbers come from incrementing nameCount. If it already equals int.MaxValue,
                    // the call raises NameSetOverflow instead of wrapping to a negative number,
                    // which LookupName would treat as an operator number.
                    int count = nameCount;

                    if (count == int.MaxValue)
                    {
                        ErrorThrower.ThrowPsError(PsError.NameSetOverflow);
                    }

                    count++;
                    name = new(bytes, length, count);
                    nameCount = count;

                    if (last == null)
                    {
                        localNames.Add(hash, name);
                    }
                    else
                    {
                        last.Next = name;
                    }
                }
            }

            return name;
        }

        /// <summary>
        /// Interns the contents of a string object. A non-empty string is pinned and hashed where
        /// it lies, starting Type bytes into its Bytes and covering Length bytes. An empty string
        /// goes to the byte-array overload with null and 0.
        /// </summary>
        public unsafe NameObject FindNameFromString(StringObject str)
        {
            int length = str.Length;

            if (length > 0)
            {
                fixed (byte* p = str.Bytes)
                {
                    return this.FindNameFromBytes(p + str.Type, length);
                }
            }
            else
            {
                return this.FindName(null, 0);
            }
        }

        /// <summary>
        /// Pointer version of FindName(byte[], int), with the same search order and numbering. It
        /// reads the bytes straight from the pointer, so the caller must keep that memory pinned
        /// for the call.
        /// </summary>
        public unsafe NameObject FindNameFromBytes(byte* bytes, int length)
        {
            // HashPointer must give the same value as HashBytes for equal contents. Otherwise
            // names reached through strings would miss entries made from byte arrays.
            int hash = BytesHelper.HashPointer(bytes, length);
            NameObject name;

            if (GlobalNames.TryGetValue(hash, out name))
            {
                for (; name != null && (name.Type != length || !BytesHelper.BytesEqual(name.Bytes, bytes, length)); name = name.Next)
                {
                }
            }

            if (name == null)
            {
                NameObject last = null;

                if (localNames.TryGetValue(hash, out name))
                {
                    for (; name != null && (name.Type != length || !BytesHelper.BytesEqual(name.Bytes, bytes, length)); name = name.Next)
                    {
                        last = name;
                    }
                }

                if (name == null)
                {
                    int count = nameCount;

                    if (count == int.MaxValue)
                    {
                        ErrorThrower.ThrowPsError(PsError.NameSetOverflow);
                    }

                    count++;
                    name = new(bytes, length, count);
                    nameCount = count;

                    if (last == null)
                    {
                        localNames.Add(hash, name);
                    }
                    else
                    {
                        last.Next = name;
                    }
                }
            }

            return name;
        }

        /// <summary>
        /// Asks a running program to stop after its current item. It takes effect only while the
        /// context is busy: a request made between runs is dropped, and ExecuteCore clears the
        /// request when the run ends.
        /// </summary>
        public void RequestStop()
        {
            lock (localNames)
            {
                if (this.isBusy)
                {
                    this.stopRequested = true;
                }
            }
        }

        /// <summary>
        /// Clears the session after a run, including a failed one: names, stacks, both
        /// dictionaries, graphics state, the open procedure, the error, depth, the mark and the
        /// flags. It raises ContextInBusyState while a run is in progress. The random state, the
        /// renderer and the start time are kept.
        /// </summary>
        public void Reset()
        {
            var error = PsError.NoError;

            lock (localNames)
            {
                if (this.isBusy)
                {
                    error = PsError.ContextInBusyState;
                }
                else
                {
                    // Clearing localNames and restoring nameCount together let new names reuse
                    // numbers from GlobalNameCount + 1.
                    localNames.Clear();
                    nameCount = GlobalNameCount;
                    operandStack.Clear();
                    dictionaryStack.Clear();
                    procedureStack.Clear();
                    this.secondaryDictionary.Entries.Clear();
                    this.primaryDictionary.Entries.Clear();
                    this.currentDictionary = this.primaryDictionary;
                    this.currentMatrix = Matrix3x2.Identity;
                    this.graphicsStates = null;
                    this.currentPoint = default;
                    this.isMarked = false;
                    this.currentProcedure = null;
                    this.lastError = null;
                    this.execDepth = 0;
                    this.flags = 0;
                    this.stopRequested = false;
                }
            }

            if (error != PsError.NoError)
            {
                ErrorThrower.ThrowPsError(error);
            }
        }

        /// <summary>
        /// Receives path segments in three forms: a move to a point, a straight line to a point,
        /// and a cubic curve given by two control points and an end point.
        /// </summary>
        public interface IPathRenderer
        {
            void MoveTo(float x, float y);
            void LineTo(float x, float y);
            void CurveTo(float x1, float y1, float x2, float y2, float x3, float y3);
        }

        /// <summary>
        /// Target for path output. It is null until a caller sets it, and Reset leaves it
        /// unchanged.
        /// </summary>
        public IPathRenderer Renderer2
        {
            get
            {
                return this.renderer;
            }
            set
            {
                this.renderer = value;
            }
        }

        /// <summary>
        /// Null when there is no current point. SaveState and RestoreState save and restore it.
        /// </summary>
        internal System.Numerics.Vector2? CurrentPointProperty
        {
            get
            {
                return this.currentPoint;
            }
            set
            {
                this.currentPoint = value;
            }
        }

        internal Matrix3x2 CurrentMatrixProperty
        {
            get
            {
                return this.currentMatrix;
            }
            set
            {
                this.currentMatrix = value;
            }
        }

        /// <summary>
        /// Pushes a snapshot of the current point and matrix; no other context state is saved. The
        /// list is created on first use.
        /// </summary>
        internal void SaveState()
        {
            List<GraphicsState> states = this.graphicsStates;

            if (states == null)
            {
                states = new();
                this.graphicsStates = states;
            }

            states.Add(new(this));
        }

        /// <summary>
        /// Pops the most recent snapshot back into the current point and matrix. With nothing
        /// saved, it does nothing rather than failing.
        /// </summary>
        internal void RestoreState()
        {
            int last = this.graphicsStates == null ? -1 : this.graphicsStates.Count - 1;

            if (last >= 0)
            {
                var state = this.graphicsStates[last];
                this.graphicsStates.RemoveAt(last);
                this.currentPoint = state.SavedPoint;
                this.currentMatrix = state.SavedMatrix;
            }
        }

        /// <summary>
        /// Snapshot captured at construction. Matrix3x2 and Vector2? are value types, so later
        /// changes to the context do not alter it.
        /// </summary>
        private class GraphicsState
        {
            public System.Numerics.Vector2? SavedPoint;
            public Matrix3x2 SavedMatrix;

            public GraphicsState(PostScriptContext context)
            {
                this.SavedPoint = context.CurrentPointProperty;
                this.SavedMatrix = context.CurrentMatrixProperty;
            }
        }

        /// <summary>
        /// Start time in milliseconds, taken at construction.
        /// </summary>
        internal long StartTicksProperty
        {
            get
            {
                return this.startTicks;
            }
        }

        /// <summary>
        /// Raw scan position inside a pinned buffer. It is meaningful only while ExecuteCore or
        /// ExecuteString holds that buffer fixed.
        /// </summary>
        internal unsafe byte* ScanPointerProperty
        {
            get
            {
                return scanPointer;
            }
            set
            {
                scanPointer = value;
            }
        }

        internal int BytesRemainingProperty
        {
            get
            {
                return bytesRemaining;
            }
            set
            {
                bytesRemaining = value;
            }
        }

        /// <summary>
        /// List collecting the innermost open procedure body, or null when no brace is open.
        /// </summary>
        internal List<PsObjectValue> CurrentProcedureProperty
        {
            get
            {
                return this.currentProcedure;
            }
        }

        /// <summary>
        /// Current procedure nesting depth, as counted by ExecuteProcedure and PushExecDepth.
        /// </summary>
        internal int ExecDepthProperty
        {
            get
            {
                return this.execDepth;
            }
        }

        internal List<DictionaryObject> DictionaryStackProperty
        {
            get
            {
                return dictionaryStack;
            }
        }

        /// <summary>
        /// Starts as the primary dictionary, and Reset sets it back to that.
        /// </summary>
        internal DictionaryObject CurrentDictionaryProperty
        {
            get
            {
                return this.currentDictionary;
            }
            set
            {
                this.currentDictionary = value;
            }
        }

        internal bool IsMarkedProperty
        {
            get
            {
                return this.isMarked;
            }
            set
            {
                this.isMarked = value;
            }
        }

        /// <summary>
        /// Handles one scanned token. With no procedure open, literals are pushed, executables run,
        /// and an opening brace starts a body. Inside a body, tokens are collected rather than run,
        /// except closing braces, which finish the body, and immediately evaluated names, which are
        /// resolved now.
        /// </summary>
        internal void ExecuteObject(PsObjectValue obj)
        {
            var tokenType = obj.TokenType;

            if (this.currentProcedure == null)
            {
                // Literal tokens go straight to the operand stack.
                if (tokenType == PsTokenType.None)
                {
                    operandStack.Push(obj);
                }
                else if (tokenType == PsTokenType.Executable)
                {
                    // An executable name is replaced by its definition, and an undefined name
                    // raises Undefined. The definition then goes through the same checks as a
                    // directly executable object.
                    if (obj.ObjectType == PsObjectType.Name)
                    {
                        obj = this.LookupName((NameObject)obj.Value);

                        if (obj == null)
                        {
                            ErrorThrower.ThrowPsError(PsError.Undefined);
                        }
                    }

                    if (obj.ObjectType == PsObjectType.Operator)
                    {
                        ((OperatorObject)obj.Value).Execute(this);
                    }
                    else if (obj.ObjectType == PsObjectType.Procedure)
                    {
                        this.ExecuteProcedure((ProcedureObject)obj.Value);
                    }
                    else
                    {
                        // Other executable values, including a name whose definition is neither an
                        // operator nor a procedure, are pushed as data.
                        operandStack.Push(obj);
                    }
                }
                else if (tokenType == PsTokenType.ProcStart)
                {
                    // An opening brace at the top level begins the outermost body.
                    var procedure = new List<PsObjectValue>();
                    procedureStack.Add(procedure);
                    this.currentProcedure = procedure;
                }
                else if (tokenType == PsTokenType.ProcEnd)
                {
                    // A closing brace with no open body is a syntax error.
                    ErrorThrower.ThrowPsError(PsError.SyntaxError);
                }
                else
                {
                    // Any other token type that reaches the top level raises DevBugError.
                    ErrorThrower.ThrowPsError(PsError.DevBugError);
                }
            }
            else if (tokenType == PsTokenType.ProcEnd)
            {
                // At a closing brace, the finished body becomes a procedure, or the shared
                // EmptyArray value when it has no elements.
                if (this.currentProcedure.Count != 0)
                {
                    obj = new(new ProcedureObject(this.currentProcedure.ToArray()));
                }
                else
                {
                    obj = PsObjectValue.EmptyArray;
                }

                // Pops the finished list. If it was the outermost, the procedure is pushed as an
                // operand; otherwise it becomes one element of the enclosing body. For example,
                // with { 1 { 2 } } the inner close adds a one-element procedure to the outer list,
                // and the last close pushes the two-element outer procedure.
                int last = procedureStack.Count - 1;

                procedureStack.RemoveAt(last);

                if (last == 0)
                {
                    this.currentProcedure = null;
                    operandStack.Push(obj);
                }
                else
                {
                    this.currentProcedure = procedureStack[last - 1];
                    this.currentProcedure.Add(obj);
                }
            }
            else if (tokenType == PsTokenType.ProcStart)
            {
                // A nested opening brace starts an inner body, which is current until its closing
                // brace.
                var procedure = new List<PsObjectValue>();
                procedureStack.Add(procedure);
                this.currentProcedure = procedure;
            }
            else if (tokenType == PsTokenType.ImmediatelyEvaluated)
            {
                // An immediately evaluated name is bound now from the current dictionaries, and
                // Undefined is raised if it has no value.
                obj = this.LookupName((NameObject)obj.Value);

                if (obj == null)
                {
                    ErrorThrower.ThrowPsError(PsError.Undefined);
                }

                // A looked-up procedure is stored in its executable form, so it runs when the
                // enclosing body executes.
                if (obj.ObjectType == PsObjectType.Procedure)
                {
                    obj = obj.AsExecutable();
                }

                this.currentProcedure.Add(obj);
            }
            else
            {
                // All other tokens, literal or executable, are stored unchanged for later
                // execution.
                this.currentProcedure.Add(obj);
            }
        }

        /// <summary>
        /// Resolves a name by searching the dictionary stack from top to bottom, then the primary
        /// dictionary, then the built-in tables by the name's Hash. It returns null when nothing
        /// matches, and its callers turn that into Undefined.
        /// </summary>
        internal PsObjectValue LookupName(NameObject name)
        {
            PsObjectValue value;
            int hash = name.Hash;

            for (int i = dictionaryStack.Count - 1; i >= 0; i--)
            {
                if (dictionaryStack[i].Entries.TryGetValue(name, out value))
                {
                    // A system name found in the shared OperatorDictionary holds only a NullValue
                    // placeholder, so the per-context SpecialObjects value is returned instead;
                    // for Hash -1 that is slot 0.
                    if (hash < 0 && hash >= -SystemNameCount && dictionaryStack[i] == OperatorDictionary)
                    {
                        value = this.SpecialObjects[-(hash + 1)];
                    }

                    return value;
                }
            }

            // The primary dictionary is consulted even when it is not on the dictionary stack, and
            // its entries take precedence over the built-in fallback below.
            var entries = this.primaryDictionary.Entries;

            if (entries.Count != 0 && entries.TryGetValue(name, out value))
            {
                return value;
            }

            // Built-in fallback: Hash -11 maps to ReservedObjects[0], -12 to [1], and so on, while
            // Hash -1 to -10 maps to SpecialObjects[0] to [9].
            if (hash < GlobalIndexThreshold)
            {
                return ReservedObjects[-(hash + SystemNameCount + 1)];
            }
            else if (hash < 0)
            {
                return this.SpecialObjects[-(hash + 1)];
            }

            // A zero or positive Hash has no built-in value.
            return null;
        }

        /// <summary>
        /// Counts one level of nesting. Reaching ExecStackLimit raises ExecStackOverflow with the
        /// count already incremented. A successful call is undone by PopExecDepth.
        /// </summary>
        internal void PushExecDepth()
        {
            int depth = ++this.execDepth;
            if (depth >= ExecStackLimit)
                ErrorThrower.ThrowPsError(PsError.ExecStackOverflow);
        }

        internal void PopExecDepth()
        {
            this.execDepth--;
        }

        /// <summary>
        /// Runs a procedure's elements in order, recursing into nested procedures and into names
        /// that resolve to procedures. It counts one nesting level for the whole body. It stops
        /// after any executed item that leaves a flag set or a stop requested, and leaves those
        /// flags for the caller to inspect. An empty procedure does nothing and does not touch the
        /// depth.
        /// </summary>
        internal void ExecuteProcedure(ProcedureObject procedure)
        {
            // Type holds the element count and Offset the first element's position in Elements, so
            // a procedure may cover part of a larger array.
            int count = procedure.Type;
            if (count != 0)
            {
                var elements = procedure.Elements;
                // Depth is raised before any element runs. On overflow the exception skips the
                // matching decrement, and Reset later zeroes the count.
                if (++this.execDepth >= ExecStackLimit)
                {
                    ErrorThrower.ThrowPsError(PsError.ExecStackOverflow);
                }
                int end = procedure.Offset + count;
                for (int i = procedure.Offset; i < end; i++)
                {
                    PsObjectValue item = elements[i];
                    // Literal elements are pushed without running anything.
                    if (item.TokenType == PsTokenType.None)
                    {
                        operandStack.Push(item);
                    }
                    else
                    {
                        if (item.ObjectType == PsObjectType.Operator)
                        {
                            ((OperatorObject)item.Value).Execute(this);
                        }
                        else if (item.ObjectType == PsObjectType.Procedure)
                        {
                            this.ExecuteProcedure((ProcedureObject)item.Value);
                        }
                        else if (item.ObjectType == PsObjectType.Name)
                        {
                            // Executable names are looked up at run time, so redefining a name
                            // changes what later runs of this procedure do.
                            item = this.LookupName((NameObject)item.Value);

                            if (item == null)
                            {
                                ErrorThrower.ThrowPsError(PsError.Undefined);
                            }

                            if (item.ObjectType == PsObjectType.Operator)
                            {
                                ((OperatorObject)item.Value).Execute(this);
                            }
                            else if (item.ObjectType == PsObjectType.Procedure)
                            {
                                this.ExecuteProcedure((ProcedureObject)item.Value);
                            }
                            else
                            {
                                // A name whose value is data is pushed; continue skips the flag
                                // check because nothing ran that could set a flag.
                                operandStack.Push(item);
                                continue;
                            }
                        }
                        else if (item.ObjectType == PsObjectType.String)
                        {
                            // An executable string is scanned and run as program text.
                            this.ExecuteString((StringObject)item.Value);
                        }
                        else
                        {
                            continue;
                        }

                        // Checked after each executed item, so exit, stop and RequestStop end the
                        // body promptly. The flags stay set for enclosing loops and ExecuteCore.
                        if (this.flags != 0 || this.stopRequested)
                        {
                            break;
                        }
                    }
                }
                // Reached both on normal completion and on an early break, so the depth is
                // balanced in both cases.
                this.execDepth--;
            }
        }

        /// <summary>
        /// Runs items from start up to, but not including, end, with the same dispatch as
        /// ExecuteProcedure but without counting depth. It returns true when an item left a flag
        /// set or a stop was requested, after clearing ExitFlag so an exit ends only this run. A
        /// pending stop is kept for callers further out. It returns false when all items ran.
        /// </summary>
        internal bool ExecuteRange(PsObjectValue[] items, int start, int end)
        {
            for (var i = start; i < end; i++)
            {
                var item = items[i];

                if (item.TokenType == PsTokenType.None)
                {
                    operandStack.Push(item);
                }
                else
                {
                    if (item.ObjectType == PsObjectType.Operator)
                    {
                        ((OperatorObject)item.Value).Execute(this);
                    }
                    else if (item.ObjectType == PsObjectType.Procedure)
                    {
                        this.ExecuteProcedure((ProcedureObject)item.Value);
                    }
                    else if (item.ObjectType == PsObjectType.Name)
                    {
                        item = this.LookupName((NameObject)item.Value);

                        if (item == null)
                        {
                            ErrorThrower.ThrowPsError(PsError.Undefined);
                        }

                        if (item.ObjectType == PsObjectType.Operator)
                        {
                            ((OperatorObject)item.Value).Execute(this);
                        }
                        else if (item.ObjectType == PsObjectType.Procedure)
                        {
                            this.ExecuteProcedure((ProcedureObject)item.Value);
                        }
                        else
                        {
                            operandStack.Push(item);
                            continue;
                        }
                    }
                    else if (item.ObjectType == PsObjectType.String)
                    {
                        this.ExecuteString((StringObject)item.Value);
                    }
                    else
                    {
                        continue;
                    }

                    if (this.flags != 0 || this.stopRequested)
                    {
                        // Only the exit bit is consumed here; StopFlag and stopRequested still end
                        // every enclosing loop.
                        this.flags &= ~ExitFlag;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Scans and runs a string's bytes as program text in the middle of the current run. The
        /// outer scan position is saved and restored around it, and the string must close every
        /// brace it opens or SyntaxError is raised. An empty string does nothing.
        /// </summary>
        internal unsafe void ExecuteString(StringObject str)
        {
            int length = str.Length;

            if (length == 0)
            {
                return;
            }

            byte* savedPointer = scanPointer;
            int savedRemaining = bytesRemaining;

            fixed (byte* p = str.Bytes)
            {
                // Scanning starts Type bytes into the pinned array and covers Length bytes.
                scanPointer = p + str.Type;
                bytesRemaining = length;

                // A do-while is enough because length is at least 1 here. Flags end the scan
                // early, just as in ExecuteCore.
                do
                {
                    PsObjectValue token = PsScanner.ReadToken(this);

                    if (token != null)
                    {
                        this.ExecuteObject(token);
                    }
                }
                while (bytesRemaining != 0 && (this.flags == 0 && !this.stopRequested));
            }

            // Checked before the outer position is restored. If this throws, the context enters
            // fail state and needs Reset anyway.
            if (this.currentProcedure != null)
            {
                ErrorThrower.ThrowPsError(PsError.SyntaxError);
            }

            // Restoring the outer scan lets the enclosing run continue from where it left off.
            scanPointer = savedPointer;
            bytesRemaining = savedRemaining;
        }

        /// <summary>
        /// True while any flag or a stop request is pending, which is the same condition the
        /// execution loops use to end early.
        /// </summary>
        internal bool IsStopPending()
        {
            return this.flags != 0 || this.stopRequested;
        }

        /// <summary>
        /// Requests that the innermost range run end. ExecuteRange consumes it, and ExecuteCore
        /// reports InvalidExit if nothing does.
        /// </summary>
        internal void SignalExit()
        {
            this.flags |= ExitFlag;
        }

        /// <summary>
        /// Clears StopFlag and reports whether it was set, leaving ExitFlag untouched; a second
        /// call returns false.
        /// </summary>
        internal bool ConsumeStop()
        {
            if ((this.flags & StopFlag) != 0)
            {
                this.flags &= ~StopFlag;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Requests a stop that propagates out through every loop until ConsumeStop clears it or
        /// the run ends.
        /// </summary>
        internal void SignalStop()
        {
            this.flags |= StopFlag;
        }

        /// <summary>
        /// Advances the state with one xorshift step (shifts 13, 17, 5) on the unsigned value. From
        /// state 1: 1 ^ (1 &lt;&lt; 13) = 8193; 8193 &gt;&gt; 17 is 0, so the value stays 8193;
        /// 8193 ^ (8193 &lt;&lt; 5) = 270369, which becomes both the new state and the result.
        /// </summary>
        internal int NextRandom()
        {
            uint state = (uint)this.randomState;
            state ^= state << 13;
            state ^= state >> 17;
            state ^= state << 5;
            this.randomState = (int)state;
            // The full 32-bit state is kept, but the sign bit is masked off, so the result is
            // never negative.
            return (int)(state & 0x7FFFFFFF);
        }

        /// <summary>
        /// Exposes the raw state, which may be negative because all 32 bits are kept.
        /// </summary>
        internal int GetRandomState()
        {
            return this.randomState;
        }

        /// <summary>
        /// Seeds the generator. Zero is replaced with a fresh nonzero seed, because a zero state
        /// would make every result zero.
        /// </summary>
        internal void SetRandomState(int seed)
        {
            if (seed == 0)
            {
                seed = NewSeed();
            }

            this.randomState = seed;
        }
    }
}
