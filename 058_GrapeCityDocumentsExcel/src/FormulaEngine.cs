/*
 * Central calculation engine for a workbook. It turns formula text into bound syntax trees,
 * resolves defined names, works out which cells an edit makes dirty, and evaluates single formula
 * cells. Text enters through ParseFormula or ParseAndCache, where the parser's tree gets kernels
 * bound, collapsed nodes wrapped in SINGLE and LET/LAMBDA variables scoped, and is then registered
 * in the lazily created dependency graph. Ranges that each sheet's WorksheetCalc collects are
 * pulled by CalculateDirty and closed over dependents through ApplyCalcResults, CollectDependents
 * and CalcAffected, then marked dirty and handed to the scheduler. CalculateCore evaluates one
 * cell on a stack shared with InvalidateCalc and CalculateCell, and CalcAll adds iteration rounds.
 * Batch, nest and manual-calculation counters must be kept balanced by their Begin/End pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel {
    /// <summary>
    /// Implements both ISheetViewState and ISheetLookup, so one instance receives sheet callbacks
    /// and also serves as the lookup passed into name resolution (ResolveDefinedName is called with
    /// this as caller from FindSheet). Most sheet loops cast each sheet's Calculator to
    /// WorksheetCalc, which holds because GetSheetEngine creates one for every sheet.
    /// </summary>
    internal class FormulaEngine : ISheetViewState, ISheetLookup {
        /// <summary>
        /// One parser per engine, shared by ParseFormula, ParseAndCache, SerializeFormula and
        /// WriteFormula.
        /// </summary>
        private readonly FormulaParser parser = new FormulaParser();
        /// <summary>
        /// Cells whose CalculateCore call is still in progress, innermost on top. A cell stays here
        /// when the depth cap stops its evaluation, so the outermost call can finish it later;
        /// InvalidateCalc and CalculateCell walk it to change the state of unfinished cells.
        /// </summary>
        private readonly Stack<SheetRange> calcStack = new Stack<SheetRange>();
        /// <summary>
        /// Matches a numeric character reference with exactly five decimal digits, such as
        /// &amp;#12345;. Shorter forms like &amp;#34; are left to UnescapeXmlEntities, which
        /// ParseFormula runs before this pattern.
        /// </summary>
        internal static readonly Regex EntityPattern = new Regex(@"&#(\d{5});", RegexOptions.CultureInvariant);
        /// <summary>
        /// Set by CalculateCore when an iterating cell's number moves by at least IterationDelta;
        /// CalcAll clears it before each round and stops once a round leaves it false.
        /// </summary>
        internal bool iterationChanged;
        /// <summary>
        /// Raised when CalculateCore nesting reaches 50. While it is set, nested calls return at
        /// once and their cells stay on calcStack; it is cleared by the outermost call before it
        /// recalculates each leftover cell, and when depth returns to zero.
        /// </summary>
        private bool calcOverflow = false;
        /// <summary>
        /// True between BeginIteration and EndIteration. It keeps interruptRequested set when the
        /// outermost calculation ends, and makes InvalidateCalc request an interrupt.
        /// </summary>
        private bool iterating = false;
        /// <summary>
        /// While true, InvalidateCalc does nothing; CalcAll sets it for the duration of its
        /// iteration rounds.
        /// </summary>
        private bool importing = false;
        private bool recalculating = false;
        /// <summary>
        /// When set, CalculateCore returns before evaluating and skips writing results of a cell
        /// already in progress. It is cleared by EndIteration once calcStack is empty, or when the
        /// outermost calculation ends outside iteration.
        /// </summary>
        internal bool interruptRequested = false;
        private bool autoCalc = true;
        /// <summary>
        /// Time of the last full RefreshVolatileCells pass, used to throttle it to at most one pass
        /// per minute.
        /// </summary>
        private DateTime lastVolatileRefresh = DateTime.Now;
        private readonly object syncRoot = new object();
        private CalculationScheduler scheduler = null;
        /// <summary>
        /// Nesting depth of BeginBatch/EndBatch; every BeginBatch also enters a nest, so batches
        /// count toward nestDepth too.
        /// </summary>
        private int batchDepth;
        /// <summary>
        /// Nesting depth of BeginNest/EndNest; IsCalcEnabled only consults calcEnabled while this
        /// is above zero.
        /// </summary>
        private int nestDepth;
        /// <summary>
        /// Cached serial date-time returned by NowTimestamp; null means the next read takes the
        /// current time again.
        /// </summary>
        private double? nowTimestamp = null;
        /// <summary>
        /// Cached answer of HasDirtyCells, recomputed only on the first read after IsFirstCalc is
        /// set.
        /// </summary>
        private bool hasListeners = false;
        private bool calcEnabled = false;
        /// <summary>
        /// Null means ManualCalcOverride falls back to defaultManualCalc.
        /// </summary>
        private bool? manualCalcOverride = null;
        private bool defaultManualCalc = false;
        private CellStore2 cellStore = null;
        private DefinedNameCollection definedNames = null;
        private int iterationLimit = 100;
        private double iterationDelta = 0.001;
        /// <summary>
        /// Depth of BeginManualCalc scopes. While above zero, unforced CalculateDirty calls return
        /// without work, and the EndManualCalc that brings it to zero runs them.
        /// </summary>
        private int manualCalcDepth = 0;
        private bool trackDirtyCells = false;
        private IWorkbookModel workbook;
        private string sourceName;
        /// <summary>
        /// Gate for CalculateDirty: it returns at once while this is false, and clears it before
        /// collecting ranges, so each batch of edits is spread once.
        /// </summary>
        private bool hasPendingChanges = false;
        private bool isFirstCalc = true;
        private bool deferred = false;
        private int calcDepth = 0;
        private bool suspended;
        /// <summary>
        /// Static, so the guard against re-entering CommitAll from CalculateCore is shared by every
        /// engine in the process, not kept per workbook.
        /// </summary>
        private static bool committing;
        /// <summary>
        /// Creates the scheduler on first access. Members that only read scheduler state
        /// (CalcThread, IsCalcPending, SetThreadFlag, ResetThread, ClearThread, ApplyCalcResults)
        /// test the field instead, so they never create one.
        /// </summary>
        public CalculationScheduler CalcPass {
            get {
                if (this.scheduler == null) {
                    this.scheduler = new CalculationScheduler(this);
                }
                return this.scheduler;
            }
        }
        public object SyncRoot {
            get {
                return this.syncRoot;
            }
        }
        /// <summary>
        /// Null until a scheduler exists; CalculateCell compares the current thread with it to
        /// choose between dropping a request and locking.
        /// </summary>
        public System.Threading.Thread CalcThread {
            get {
                if (this.scheduler == null) {
                    return null;
                }
                return this.scheduler.WorkerThread;
            }
        }
        /// <summary>
        /// False while no scheduler exists; otherwise the scheduler's dirty flag, which
        /// CalculateCell reads on the worker thread to decide whether to abandon a cell.
        /// </summary>
        public bool IsCalcPending {
            get {
                if (this.scheduler == null) {
                    return false;
                }
                return this.scheduler.IsDirty;
            }
        }
        /// <summary>
        /// Forwards to the scheduler's BeginBatch only when a scheduler exists; without one, this
        /// and the two methods below do nothing.
        /// </summary>
        public void SetThreadFlag(bool a) {
            if (this.scheduler != null) {
                this.scheduler.BeginBatch(a);
            }
        }
        public void ResetThread() {
            if (this.scheduler != null) {
                this.scheduler.EndBatch();
            }
        }
        public void ClearThread() {
            if (this.scheduler != null) {
                this.scheduler.MarkDirty();
            }
        }
        /// <summary>
        /// Converts the last capture group of an EntityPattern match into a string with
        /// char.ConvertFromUtf32, so &amp;#12345; becomes the single character with code 12345.
        /// Five digits cap the value at 99999, but a value in the surrogate range 55296 to 57343
        /// makes ConvertFromUtf32 throw ArgumentOutOfRangeException.
        /// </summary>
        internal static string DecodeCharEntity(Match a) {
            return char.ConvertFromUtf32(int.Parse(a.Groups[a.Groups.Count - 1].Value));
        }
        public IWorkbookModel Workbook3 {
            get {
                return this.workbook;
            }
            set {
                this.workbook = value;
            }
        }
        /// <summary>
        /// Reports true outside every nest (nestDepth zero) whatever the flag holds. Inside a nest
        /// it reports calcEnabled, which BeginNest turns on when entering the outermost nest and
        /// EndNest leaves alone, so a caller must set it false inside the nest to turn calculation
        /// off there.
        /// </summary>
        public bool IsCalcEnabled
        {
            get {
                return this.calcEnabled || !(this.nestDepth > 0);
            }
            set { this.calcEnabled = value; }
        }
        /// <summary>
        /// True when the dependency graph is dirty or volatile; both read false while the graph has
        /// not been created.
        /// </summary>
        public bool HasVolatileCells {
            get { return this.IsDirty || this.IsVolatile; }
        }
        /// <summary>
        /// Reads and writes reach the cell store only once it exists; assigning before
        /// DependencyGraph has been touched is dropped without effect.
        /// </summary>
        public bool IsDirty {
            get {
                if (this.cellStore == null) {
                    return false;
                }
                return this.cellStore.IsDirty;
            }
            set {
                if (this.cellStore == null) {
                    return;
                }
                this.cellStore.IsDirty = value;
            }
        }
        public bool IsVolatile {
            get {
                if (this.cellStore == null) {
                    return false;
                }
                return this.cellStore.IsVolatile;
            }
        }
        /// <summary>
        /// Only a real change acts. Going from suspended to not suspended runs
        /// CalculateDirty(true), which spreads edits made while suspended, provided automatic
        /// calculation is on and changes are pending.
        /// </summary>
        public bool IsSuspended {
            get {
                return this.suspended;
            }
            set {
                if (this.suspended != value) {
                    this.suspended = value;
                    if (!this.suspended) {
                        this.CalculateDirty(true);
                    }
                }
            }
        }
        /// <summary>
        /// Returns a LockScope over this engine for a using block; CalculateCell uses (true, false)
        /// for evaluation off the worker thread and RecalcAll uses (true, true).
        /// </summary>
        public System.IDisposable CreateCalcScope(bool a, bool b) {
            return new LockScope(this, a, b);
        }
        /// <summary>
        /// Only objects implementing ICalcTask are added to the scheduler, which is created if
        /// needed; anything else, null included, is ignored.
        /// </summary>
        public void RegisterListener(object a) {
            ICalcTask uxAgent = a as ICalcTask;
            if (uxAgent != null) {
                    this.CalcPass.Add(uxAgent);
                }
        }
        /// <summary>
        /// Entering the outermost nest turns calcEnabled on, so IsCalcEnabled starts out true at
        /// the beginning of every top-level nest.
        /// </summary>
        public void BeginNest() {
            if (this.nestDepth == 0) {
                calcEnabled = true;
            }
            this.nestDepth++;
        }
        /// <summary>
        /// Must pair with a BeginNest; the counter is not clamped here, unlike batchDepth in
        /// EndBatch.
        /// </summary>
        public void EndNest() {
            this.nestDepth--;
        }
        /// <summary>
        /// Sheet caches are reset only by the outermost BeginBatch, before the depth rises, so
        /// nested batches share the state the first one set up.
        /// </summary>
        public void BeginBatch() {
            this.BeginNest();
            if (this.batchDepth == 0) {
                ResetSheetCaches();
            }
            this.batchDepth++;
        }
        /// <summary>
        /// The depth is clamped at zero, so an extra EndBatch cannot drive it negative. Each time
        /// it reaches zero the sheets are refreshed and their result caches cleared again, so
        /// results cached inside the batch are not reused after it; the nest opened by BeginBatch
        /// is closed last.
        /// </summary>
        public void EndBatch() {
            this.batchDepth--;
            if (this.batchDepth <= 0) {
                this.batchDepth = 0;
                ResetSheetCaches();
            }
            this.EndNest();
        }
        /// <summary>
        /// Refreshes every sheet and clears its WorksheetCalc result cache; used at both ends of
        /// the outermost batch.
        /// </summary>
        private void ResetSheetCaches() {
            foreach (IWorksheet3 sheetAgent in this.Workbook3.Sheets) {
                sheetAgent.Refresh();
                ((WorksheetCalc)sheetAgent.Calculator).ClearResultCache();
            }
        }
        public bool IsInBatch {
            get {
                return this.batchDepth > 0;
            }
        }
        /// <summary>
        /// Takes the current time, rounded to a serial date, once, and returns that same value
        /// until ResetNowTimestamp, ApplyCalcResults, Initialize or the eb callback clears it, so
        /// every read in between sees one instant.
        /// </summary>
        public double NowTimestamp {
            get {
                if (!this.nowTimestamp.HasValue) {
                    this.nowTimestamp = DateSerial.DateTimeToSerialRounded(DateTime.Now);
                }
                return this.nowTimestamp.Value;
            }
        }
        /// <summary>
        /// Created on first use with this engine as owner; the read-only flags above test the field
        /// instead so they never force creation.
        /// </summary>
        public CellStore2 DependencyGraph {
            get {
                if (this.cellStore == null) {
                    this.cellStore = new CellStore2(this);
                }
                return this.cellStore;
            }
        }
        public SharedStringSink Strings {
            get {
                return Workbook3.StringTable;
            }
        }
        public UserTable Objects {
            get {
                return Workbook3.ObjectTable;
            }
        }
        public string SourceName {
            get {
                return this.sourceName;
            }
            set {
                this.sourceName = value;
            }
        }
        /// <summary>
        /// Workbook-scope defined names, created on first use; sheet-scope names live in each
        /// sheet's Calculator.Workbook instead.
        /// </summary>
        public INameCollection Workbook {
            get {
                if (this.definedNames == null) {
                    this.definedNames = new DefinedNameCollection(this);
                }
                return this.definedNames;
            }
        }
        public bool IsImporting {
            get {
                return importing;
            }
            set {
                importing = value;
            }
        }
        public bool IsRecalculating {
            get {
                return this.recalculating;
            }
            set {
                this.recalculating = value;
            }
        }
        /// <summary>
        /// Once assigned, the override is never reset to null, so from then on DefaultManualCalc no
        /// longer affects this getter.
        /// </summary>
        public bool ManualCalcOverride {
            get {
                if (this.manualCalcOverride.HasValue) {
                    return this.manualCalcOverride.Value;
                }
                return this.defaultManualCalc;
            }
            set {
                this.manualCalcOverride = value;
            }
        }
        public bool DefaultManualCalc {
            get {
                return this.defaultManualCalc;
            }
            set {
                this.defaultManualCalc = value;
            }
        }
        public int IterationLimit {
            get {
                return this.iterationLimit;
            }
            set {
                this.iterationLimit = value;
            }
        }
        public double IterationDelta {
            get {
                return this.iterationDelta;
            }
            set {
                this.iterationDelta = value;
            }
        }
        public bool TrackDirtyCells {
            get {
                return this.trackDirtyCells;
            }
            set {
                this.trackDirtyCells = value;
            }
        }
        /// <summary>
        /// Computed on the first read after IsFirstCalc becomes true (construction or Initialize)
        /// and then cached in hasListeners; later reads return the cached result even if sheets
        /// gain entries or watches afterwards. The scan stops at the first sheet with a non-empty
        /// cell index or at least one watch.
        /// </summary>
        public bool HasDirtyCells
        {
            get
            {
                if (IsFirstCalc)
                {
                    // Cleared before scanning, so only this one read pays for the scan.
                    IsFirstCalc = false;
                    hasListeners = false;
                    foreach (IWorksheet3 sheet in Workbook3.Sheets)
                    {
                        var v = (WorksheetCalc)sheet.Calculator;
                        if (
                            v.CellIndex != null &&
                            !v.CellIndex.IsEmpty ||
                            v.Watches.Count > 0)
                        {
                            hasListeners = true;
                            break;
                        }
                    }
                }
                return hasListeners;
            }
        }
        public bool HasPendingChanges {
            get {
                return this.hasPendingChanges;
            }
            set {
                this.hasPendingChanges = value;
            }
        }
        public bool IsFirstCalc
        {
            get
            {
                return isFirstCalc;
            }
            set
            {
                isFirstCalc = value;
            }
        }
        public bool IsDeferred {
            get {
                return this.deferred;
            }
            set {
                this.deferred = value;
            }
        }
        /// <summary>
        /// Turning automatic calculation back on commits all pending edits. SetCalcOptions does so
        /// only when b is also true.
        /// </summary>
        public bool IsAutoCalc {
            get {
                return this.autoCalc;
            }
            // Assigning the current value does nothing; only a change from off to on commits.
            set { 
                if (this.autoCalc != value) {
                    this.autoCalc = value;
                    if (this.autoCalc) {
                        this.Workbook3.CommitAll();
                    }
                }
            }
        }
        /// <summary>
        /// Sets the same defaults as Initialize, and loads the function table before any formula
        /// can be bound against FunctionTable.ByName.
        /// </summary>
        public FormulaEngine() {
            this.autoCalc = true;
            this.lastVolatileRefresh = DateTime.Now;
            this.iterationLimit = 100;
            this.iterationDelta = 0.001;
            this.manualCalcDepth = 0;
            this.IsFirstCalc = true;
            GrapeCity.Documents.Excel.Functions.FunctionTable.EnsureLoaded();
        }
        /// <summary>
        /// Switching on commits pending edits only when b is also true. The non-short-circuit &amp;
        /// evaluates both flags but gives the same outcome as &amp;&amp;. Assigning the mode
        /// already in effect does nothing, even with b true.
        /// </summary>
        public void SetCalcOptions(bool a, bool b) {
            if (this.autoCalc != a) {
                this.autoCalc = a;
                if (this.autoCalc & b) {
                    this.Workbook3.CommitAll();
                }
            }
        }
        /// <summary>
        /// Has no counter: one EndIteration ends iteration however many times this was called.
        /// </summary>
        public void BeginIteration() {
            iterating = true;
        }
        /// <summary>
        /// Iterative calculation of circular references is allowed (the workbook's iterate flag):
        /// a cell met again while it is calculating is then iterated instead of being an error.
        /// </summary>
        public bool IterativeCalculations { get; set; }
        /// <summary>A cell in iterative state was read: the engine is iterating.</summary>
        void ISheetViewState.ia() {
            BeginIteration();
        }
        /// <summary>A full pass starts (CommitAll): NOW and TODAY take the time anew.</summary>
        void ISheetViewState.eb() {
            ResetNowTimestamp();
        }
        /// <summary>Back to the state of a new engine: automatic calculation, default iteration limits.</summary>
        public void Initialize() {
            this.autoCalc = true;
            this.iterationLimit = 100;
            this.iterationDelta = 0.001;
            this.manualCalcDepth = 0;
            // Unlike the constructor, also drops a cached NOW timestamp. Batch and nest depths,
            // the manual-calc override and the default manual flag keep their values.
            this.nowTimestamp = null;
            this.IsFirstCalc = true;
            GrapeCity.Documents.Excel.Functions.FunctionTable.EnsureLoaded();
        }
        /// <summary>
        /// The interrupt flag is cleared only when no cell is mid-calculation; while cells remain
        /// on calcStack it stays set, so their evaluations keep skipping result writes as they
        /// unwind.
        /// </summary>
        public void EndIteration() {
            iterating = false;
            if (this.calcStack.Count == 0) {
                this.interruptRequested = false;
            }
        }
        public void ResetNowTimestamp() {
            this.nowTimestamp = null;
        }
        /// <summary>
        /// Throttled: a call less than one minute after the previous pass returns without work.
        /// Otherwise each sheet from GetSheets(true) marks, in an array indexed by formula id, the
        /// formulas it uses, and the graph then marks the volatile ones among them dirty, so
        /// formulas used only on sheets that GetSheets(true) leaves out are not refreshed.
        /// </summary>
        public void RefreshVolatileCells() {
            DateTime now = DateTime.Now;
            if (now.Subtract(lastVolatileRefresh) < new TimeSpan(0, 1, 0))
            {
                return;
            }
            lastVolatileRefresh = now;
            bool[] visibleModels = new bool[DependencyGraph.Count];
            foreach (IWorksheet3 sheet in Workbook3.GetSheets(true)) {
                sheet.MarkUsedFormulas(visibleModels);
            }
            DependencyGraph.MarkVolatileDirty(visibleModels);
        }
        /// <summary>
        /// Parses text for the cell at b.First, b.Second and returns the parser's normalized text,
        /// throwing InvalidFormulaException with the caller's text when no attempt succeeds;
        /// StripIgnoredChars signals failure by returning null.
        /// </summary>
        public string ParseFormula(string a, IntPair b, bool c, bool d, bool e = false, bool f = false) {
                // Kept before any decoding so the exception at the end reports the text exactly as
                // passed in.
                string parseFormulaSync = a;
                // Order matters: XML entities first, then five-digit references, then escaped
                // newlines, so "&amp;#12345;" first becomes "&#12345;" and then the single decoded
                // character.
                if (c)
                {
                    a = UnescapeXmlEntities(a);
                    a = NewlineEscaper.UnescapeNewlines(EntityPattern.Replace(a, new MatchEvaluator(FormulaEngine.DecodeCharEntity)));
                }
                string str2;
                FormulaOptions2 dkVar = new FormulaOptions2(this.Workbook3, b.First, b.Second, FormulaContext3.General, true, f, false, false, null);
                // With d set and e clear, the decoded text is returned as is without parsing. With
                // both set, the options as constructed are tried first and IsAbsolute false is
                // tried when that fails.
                if (d)
                {
                    if (e)
                    {
                        str2 = this.parser.StripIgnoredChars(a, dkVar);
                        if (str2 == null)
                        {
                            dkVar.IsAbsolute = false;
                            str2 = this.parser.StripIgnoredChars(a, dkVar);
                        }
                    }
                    else
                    {
                        str2 = a;
                    }
                }
                else
                {
                    // With d clear, IsAbsolute false is tried first, and IsAbsolute true only as a
                    // retry when e is set.
                    dkVar.IsAbsolute = false;
                    str2 = this.parser.StripIgnoredChars(a, dkVar);
                    if ((str2 == null) & e)
                    {
                        dkVar.IsAbsolute = true;
                        str2 = this.parser.StripIgnoredChars(a, dkVar);
                    }
                }
                if (str2 == null)
                {
                    throw new InvalidFormulaException(parseFormulaSync);
                }
                return str2;
        }
        /// <summary>
        /// Parses like ParseFormula and registers the normalized text in the dependency graph under
        /// context g, returning the id the graph gives. A parse failure is rethrown with the cell
        /// position and the original text, replacing the first exception's message.
        /// </summary>
        public int CalculateFormula(string a, IntPair b, bool c, bool d, bool e = false, bool f = false, FormulaContext3 g = FormulaContext3.General) {
            try {
                var formulaAst = this.ParseFormula(a, b, c, d, e, f);
                return this.DependencyGraph.GetId(formulaAst, g);
            }
            catch (InvalidFormulaException) {
                throw new InvalidFormulaException($"The formula in {new CellRange4(b.First, b.Second, 1, 1)} is Invalid! [{a}]");
            }
        }
        /// <summary>
        /// Decodes &amp;apos;, &amp;amp;, &amp;quot;, &amp;gt;, &amp;lt; and the numeric forms
        /// &amp;#34;, &amp;#38;, &amp;#39;, &amp;#60; and &amp;#62; in one left-to-right pass over
        /// a char array. The decoded character overwrites the '&amp;', the tail shifts left, and
        /// num tracks the shrinking logical length, so only the first num characters form the
        /// result. Each '&amp;' is examined once, so "&amp;amp;lt;" yields "&amp;lt;", not "&lt;".
        /// Sequences that match none of these are kept unchanged.
        /// </summary>
        internal string UnescapeXmlEntities(string a) {
            char[] chArray = a.ToCharArray();
            int num = chArray.Length;
            for (int i = 0; i < num; i++) {
                if (chArray[i] == '&' && i < num - 4) {
                    char c = chArray[i + 1];
                    if (c == 'a') {
                        c = chArray[i + 2];
                        if (c == 'p') {
                            if (i <= num - 6 && chArray[i + 3] == 'o' && chArray[i + 4] == 's' && chArray[i + 5] == ';') {
                                chArray[i] = '\'';
                                // For "a&apos;b" (num 8) at i 1, the one character at index 7
                                // moves to index 2 ((8 - 1) - 6 = 1 character) and num drops by 5
                                // to 3, giving "a'b".
                                Array.Copy(chArray, i + 6, chArray, i + 1, (num - i) - 6);
                                num -= 5;
                            }
                        }
                        else if (c == 'm' && i <= num - 5 && chArray[i + 3] == 'p' && chArray[i + 4] == ';') {
                            chArray[i] = '&';
                            // Same shift for a five-character entity: "&amp;" collapses to one '&'
                            // and the tail moves four places left.
                            Array.Copy(chArray, i + 5, chArray, i + 1, (num - i) - 5);
                            num -= 4;
                        }
                    }
                    else if (c == 'q') {
                        if (i <= num - 6 && chArray[i + 2] == 'u' && chArray[i + 3] == 'o' && chArray[i + 4] == 't' && chArray[i + 5] == ';') {
                            chArray[i] = '"';
                            Array.Copy(chArray, i + 6, chArray, i + 1, (num - i) - 6);
                            num -= 5;
                        }
                    }
                    else if (c == 'g') {
                        if (chArray[i + 2] == 't' && chArray[i + 3] == ';') {
                            chArray[i] = '>';
                            Array.Copy(chArray, i + 4, chArray, i + 1, (num - i) - 4);
                            num -= 3;
                        }
                    }
                    else if (c == 'l' && chArray[i + 2] == 't' && chArray[i + 3] == ';') {
                        chArray[i] = '<';
                        Array.Copy(chArray, i + 4, chArray, i + 1, (num - i) - 4);
                        num -= 3;
                    }
                    else if (c == '#' && i < num - 5) {
                        if (chArray[i + 2] == '3') {
                            if (chArray[i + 3] == '4' && chArray[i + 4] == ';') {
                                chArray[i] = '"';
                                Array.Copy(chArray, i + 5, chArray, i + 1, (num - i) - 5);
                                num -= 4;
                            }
                            else if (chArray[i + 3] == '8' && chArray[i + 4] == ';') {
                                chArray[i] = '&';
                                Array.Copy(chArray, i + 5, chArray, i + 1, (num - i) - 5);
                                num -= 4;
                            }
                            else if (chArray[i + 3] == '9' && chArray[i + 4] == ';') {
                                chArray[i] = '\'';
                                Array.Copy(chArray, i + 5, chArray, i + 1, (num - i) - 5);
                                num -= 4;
                            }
                        }
                        else if (chArray[i + 2] == '6') {
                            if (chArray[i + 3] == '0' && chArray[i + 4] == ';') {
                                chArray[i] = '<';
                                Array.Copy(chArray, i + 5, chArray, i + 1, (num - i) - 5);
                                num -= 4;
                            }
                            else if (chArray[i + 3] == '2' && chArray[i + 4] == ';') {
                                chArray[i] = '>';
                                Array.Copy(chArray, i + 5, chArray, i + 1, (num - i) - 5);
                                num -= 4;
                            }
                        }
                    }
                }
            }
            return new string(chArray, 0, num);
        }
        /// <summary>
        /// Stores text through the workbook's shared string table and returns the index it gives;
        /// GetStringById reads the text back by that index.
        /// </summary>
        public int GetStringId(string a) {
            return this.Strings.Add(a, false, false);
        }
        public string GetStringById(int a) {
            return this.Strings.GetString(a);
        }
        /// <summary>
        /// Returns the reference a defined name stands for only when its resolved Tag is a single
        /// cell-range token with no positive sheet index, a non-empty sheet name and no end sheet
        /// name. Every other case, including a null or unresolved name, yields a default reference
        /// flagged Error.
        /// </summary>
        public CellReference GetNameReference(ViewState2 a) {
            CellReference safe = default(CellReference);
            safe.Flags = ReferenceFlags.Error;
            if (a == null) {
                return safe;
            }
            var rng = a.Tag as CellRangeToken;
            if (rng == null) {
                return safe;
            }

            if (rng.Reference.SheetIndex > 0 || string.IsNullOrEmpty(rng.Reference.SheetName) || rng.Reference.EndSheetName != null) {
                return safe;
            }
            return rng.Reference;
        }
        /// <summary>
        /// Reads back an object stored through GetObjectId from the workbook's object table.
        /// </summary>
        public object GetCachedValue(int a) {
            return this.Objects.GetObject(a);
        }
        /// <summary>
        /// Looks up a workbook-scope defined name by text and returns null when it is unknown. The
        /// first lookup of a name whose Extra is still null resolves it with this engine as caller,
        /// so later lookups get the cached evaluation object directly.
        /// </summary>
        public ViewState2 FindSheet(string a) {
            ViewState2 res;
            if (!this.Workbook.TryGetName(a, out res)) {
                return null;
            }
            if (res.Extra == null) {
                this.ResolveDefinedName(res, this);
            }
            return res;
        }
        /// <summary>
        /// Parses text with the given options and prepares the tree for evaluation; a null parse
        /// result is returned as null so callers can retry or throw. Binding runs once, collapsed
        /// nodes are then wrapped in SINGLE, and when any wrapper was added, binding and ApplyKind
        /// run again so the wrappers get kernels and types. treatAsExtFunc ends true when any bound
        /// kernel is asynchronous and is stored in IsMarked.
        /// </summary>
        public ArrayFormulaAnalyzer ParseAndCache(string formula, FormulaOptions2 env) {
            ArrayFormulaAnalyzer ast = this.parser.Parse(formula, env);
            if (ast != null) {
                bool treatAsExtFunc = false;
                BindFunctions(ast.Root, true, ref treatAsExtFunc);
                ast.ApplyKind(env.Kind);
                // General formulas keep implicit nodes unwrapped (the keep flag is true); formulas
                // of any other kind wrap every collapsed node.
                if (WrapRootImplicit(ast, ast.Kind == FormulaContext3.General)) {
                    BindFunctions(ast.Root, true, ref treatAsExtFunc);
                    ast.ApplyKind(env.Kind);
                }
                ast.IsMarked = treatAsExtFunc;
                // Scoped-name resolution runs only when FormulaUtil.CompareNames matches the
                // formula text against LET or LAMBDA under the options' locale.
                if (FormulaUtil.CompareNames(formula, "LET", env.Locale) || FormulaUtil.CompareNames(formula, "LAMBDA", env.Locale)) {
                    ResolveScopes(ast.Root, new Stack<Dictionary<string, FormulaToken2>>(), ast, env);
                }
            }
            return ast;
        }
        /// <summary>
        /// Walks the tree with a stack of LET/LAMBDA scopes, innermost on top, keyed by names
        /// upper-cased in the formula's locale. LET and LAMBDA calls open scopes of their own;
        /// other calls may mark their own name and then resolve their arguments; plain names are
        /// marked when scoped and their argument groups walked; parentheses recurse into their
        /// members. Tokens of any other kind are left untouched.
        /// </summary>
        private void ResolveScopes(FormulaToken2 model, Stack<Dictionary<string, FormulaToken2>> stack, ArrayFormulaAnalyzer ast, FormulaOptions2 env) {
            var em = model as FunctionToken;
            IList<FormulaToken2> plist;
            if (em != null) {
                plist = em.Arguments;
                if (FormulaUtil.IsLetFunction(em.FunctionName)) {
                    this.ResolveLet(plist, stack, ast, env);
                    return;
                }
                if (FormulaUtil.IsLambdaFunction(em.FunctionName)) {
                    this.ResolveLambda(em, stack, ast, env);
                    return;
                }
                // A call already bound to a built-in kernel (Qualifier set) is never marked as a
                // call of a scoped variable, even when a variable has the same name; its arguments
                // are still resolved.
                if (em.Qualifier == null) {
                    if (LookupScopedName(em.FunctionName, stack, env) != null) {
                        em.NeedsPrefix = true;
                    }
                    this.ResolveArguments(em.Arguments, stack, ast, env);
                    return;
                }
                else {
                    this.ResolveArguments(em.Arguments, stack, ast, env);
                    return;
                }
            }
            var customName = model as NameToken;
            if (customName != null) {
                if (LookupScopedName(customName.Name, stack, env) != null) {
                    customName.NeedsPrefix = true;
                }
                if (customName.ArgumentGroups.Count > 0) {
                    foreach (var item in customName.ArgumentGroups) {
                        this.ResolveScopes(item, stack, ast, env);
                    }
                }
            }
            else {
                var eem = model as ParenthesisToken;
                if (eem != null && eem.Arguments != null) {
                    foreach (var item in eem.Arguments) {
                        this.ResolveScopes(item, stack, ast, env);
                    }
                }
            }
        }

        /// <summary>
        /// LET needs an odd count of at least three arguments: name/value pairs followed by one
        /// calculation, as in LET(x, 1, y, x+1, y*2) with five. Each name must be a plain name
        /// token without a dot. Its value is resolved before the name is added, so a value can use
        /// earlier names of the same LET but not its own name or later ones. Repeating a name,
        /// compared case-insensitively under the locale, throws.
        /// </summary>
        private void ResolveLet(IList<FormulaToken2> plist, Stack<Dictionary<string, FormulaToken2>> stack, ArrayFormulaAnalyzer ast, FormulaOptions2 env) {
            int count = plist.Count();
            if (count < 3 || count%2==0) {
                throw new InvalidFormulaException("You've entered too few arguments for this function: " + '"' + new string(ast.Text) + '"');
            }
            Dictionary<string, FormulaToken2> scopeDic = new Dictionary<string, FormulaToken2>();
            stack.Push(scopeDic);
            // Stops two short of the end: for five arguments i takes 0 and 2, pairing indexes 0-1
            // and 2-3 and leaving index 4 as the calculation.
            for (int i = 0; i < plist.Count() - 2; i+=2){
                if (!(plist[i] is NameToken)) {
                    throw new InvalidFormulaException(new string(ast.Text));
                }
                NameToken varName = plist[i] as NameToken;
                varName.NeedsPrefix = true;
                string varNameString = varName.Name;
                if (varNameString.Contains(".")) {
                    throw new InvalidFormulaException(new string(ast.Text));
                }
                FormulaToken2 varModel = plist[i + 1];
                this.ResolveScopes(varModel, stack, ast, env);
                string key = varNameString.ToUpper(env.Locale.cc);
                if (scopeDic.ContainsKey(key)) {
                    throw new InvalidFormulaException("You can't define the same name " + '"' + varNameString + '"' + " twice in formula " + '"' + new string(ast.Text) + '"');
                }
                // A missing value is stored as a MissingToken so the scope entry is never null and
                // lookups still find the name.
                if (varModel == null) {
                    varModel = new MissingToken();
                }
                scopeDic.Add(key, varModel);
            }
            // A calculation that is a bare name is only marked when it resolves in some scope; any
            // other calculation is walked while the LET scope is still open. The scope is popped
            // afterwards so tokens outside the LET cannot see its names.
            FormulaToken2 calcModel = plist[plist.Count - 1];
            NameToken varCalcName = calcModel as NameToken;
            if (varCalcName != null) {
                if (LookupScopedName(varCalcName.Name, stack, env) != null) {
                    varCalcName.NeedsPrefix = true;
                }
            } else {
                this.ResolveScopes(calcModel, stack, ast, env);
            }
            stack.Pop();
        }

        /// <summary>
        /// Every argument but the last is a parameter, and the last is the body. A parameter the
        /// parser read as a table reference is rebuilt as a NameToken in place, and any other
        /// non-name token throws. Each parameter is stored with the token that follows it as its
        /// entry, so in LAMBDA(x, y, x+y) x maps to the y token and y to the body.
        /// </summary>
        private void ResolveLambda(FormulaToken2 model, Stack<Dictionary<string, FormulaToken2>> stack, ArrayFormulaAnalyzer ast, FormulaOptions2 env) {
            IList<FormulaToken2> lambdaPList = model.Arguments;
            Dictionary<string, FormulaToken2> scopeDic = new Dictionary<string, FormulaToken2>();
            stack.Push(scopeDic);
            for (int i = 0; i < lambdaPList.Count() - 1; i++) {
                if (!(lambdaPList[i] is NameToken)) {
                    var v2 = lambdaPList[i] as TableReferenceToken;
                    if (v2 != null) {
                        var v = new NameToken(v2.TableName, v2.StartIndex, v2.EndIndex);
                        lambdaPList[i] = v;
                    } else {
                        throw new InvalidFormulaException(new string(ast.Text));
                    }
                }
                NameToken varName = lambdaPList[i] as NameToken;
                varName.NeedsPrefix = true;
                string varNameString = varName.Name;
                if (varNameString.Contains(".")) {
                    throw new InvalidFormulaException(new string(ast.Text));
                }
                FormulaToken2 varModel = lambdaPList[i + 1];
                var key = varNameString.ToUpper(env.Locale.cc);
                if (scopeDic.ContainsKey(key)) {
                    throw new InvalidFormulaException("You can't define the same name " + '"' + varNameString + '"' + " twice in formula " + '"' + new string(ast.Text) + '"');
                }
                scopeDic.Add(key, varModel);
            }
            // The body is resolved with the parameter scope open; argument groups attached to the
            // call are walked after the pop, in the enclosing scope, so they cannot see the
            // parameters.
            FormulaToken2 calcModel = lambdaPList[lambdaPList.Count - 1];
            NameToken varCalcName = calcModel as NameToken;
            if (varCalcName != null) {
                if (LookupScopedName(varCalcName.Name, stack, env) != null)
                {
                    varCalcName.NeedsPrefix = true;
                }
            } else {
                this.ResolveScopes(calcModel, stack, ast, env);
            }
            stack.Pop();
            if (model.ArgumentGroups.Count > 0) {
                foreach (var item in model.ArgumentGroups) {
                    this.ResolveScopes(item, stack, ast, env);
                }
            }
        }

        /// <summary>
        /// Rewrites the argument list in place. A name found in scope gets NeedsPrefix; a table
        /// reference whose table name matches a scoped variable is replaced by a plain NameToken
        /// over the same text span; anything else is walked recursively. Table references that
        /// match no variable stay as they are.
        /// </summary>
        private void ResolveArguments( IList<FormulaToken2> plist, Stack<Dictionary<string, FormulaToken2>> stack, ArrayFormulaAnalyzer ast, FormulaOptions2 env) {
            for (int i = 0; i < plist.Count; i++) {
                FormulaToken2 currentModel = plist[i];
                var customName = currentModel as NameToken;
                if (customName != null) {
                    if (LookupScopedName(customName.Name, stack, env) != null) {
                        customName.NeedsPrefix = true;
                    }
                } else {
                    var missingArg = currentModel as TableReferenceToken;
                    if (missingArg != null) {
                        if (LookupScopedName(missingArg.TableName, stack, env) != null) {
                            currentModel = new NameToken(missingArg.TableName, missingArg.StartIndex, missingArg.EndIndex);
                        }
                    } else {
                        this.ResolveScopes(currentModel, stack, ast, env);
                    }
                }
                plist[i] = currentModel;
            }
        }

        /// <summary>
        /// Searches scopes from the innermost outward by popping the top scope, recursing into the
        /// rest and pushing it back, so the stack is the same on return. A hit whose entry is
        /// itself a prefixed NameToken, one variable naming another, is followed one level further
        /// out: the outer entry is returned if found, else the entry itself. Returns null when no
        /// scope holds the name.
        /// </summary>
        private FormulaToken2 LookupScopedName(string name, Stack<Dictionary<string, FormulaToken2>> stack, FormulaOptions2 env) {
            if (stack.Count == 0) {
                return null;
            }
            var scopeDic = stack.Pop();
            FormulaToken2 res;
            var key = name.ToUpper(env.Locale.cc);
            if (scopeDic.ContainsKey(key)) {
                var v = scopeDic[key] as NameToken;
                if (v != null && v.NeedsPrefix) {
                    FormulaToken2 lambdaParam = LookupScopedName(v.Name, stack, env);
                    if (lambdaParam == null) {
                        res = scopeDic[key];
                    } else {
                        res = lambdaParam;
                    }
                } else {
                    res = scopeDic[key];
                }
            } else {
                res = LookupScopedName(name, stack, env);
            }
            stack.Push(scopeDic);
            return res;
        }
        /// <summary>
        /// Renames sheet b to c inside one defined name. The name's text is parsed and cached in
        /// Value when needed, retried with IsAbsolute true, and any parse error is rethrown as an
        /// invalid defined-name formula. Ranges with sheet index 0 have their start and end sheet
        /// names compared exactly; name tokens with index 0 or less have their sheet qualifier
        /// compared.
        /// </summary>
        public void RenameDefinedName(ViewState2 a, string b, string c) {
            bool flag = false;
            if (a.Value == null) {
                FormulaOptions2 env = new FormulaOptions2(Workbook3, 0, 0, FormulaContext3.DefinedName, false, false, false, false, null);
                try {
                    a.Value = this.ParseAndCache(a.Text, env);
                    if (a.Value == null) {
                        env.IsAbsolute = true;
                        a.Value = this.ParseAndCache(a.Text, env);
                    }
                }
                catch (InvalidFormulaException ex) {
                    throw new InvalidFormulaException("The formula in defined names is invalid! [" + ex.Message + "]");
                }
            }
            foreach (CellRangeToken dxVar in ((ArrayFormulaAnalyzer)a.Value).GetNodes<CellRangeToken>()) {
                if (dxVar.Reference.SheetIndex == 0) {
                    if (dxVar.Reference.SheetName == b) {
                        dxVar.Reference.SheetName = c;
                        flag = true;
                    }
                    if (dxVar.Reference.EndSheetName == b) {
                        dxVar.Reference.EndSheetName = c;
                        flag = true;
                    }
                }
            }
            foreach (NameToken dyVar in ((ArrayFormulaAnalyzer)a.Value).GetNodes<NameToken>()) {
                if (dyVar.SheetIndex <= 0 && dyVar.SheetName == b) {
                    dyVar.SheetName = c;
                    flag = true;
                }
            }
            // Only when something matched is the name refreshed and its Text rebuilt from the tree
            // in file format at origin 0,0; untouched names keep their text exactly as it was.
            if (flag) {
                a.Refresh();
                a.Text = this.SerializeFormula(a.Value as ArrayFormulaAnalyzer, new FormulaCell(this.Workbook3, 0, 0, false, FormulaFormat.File, null, false, false, false, null));
            }
        }

        /// <summary>
        /// Wraps collapsed nodes in a SINGLE call, first everything below the root and then the
        /// root itself; a node is left alone only when keep is true and the node is implicit. The
        /// root's collapsed flag is cleared once wrapped, so a later pass does not wrap it twice.
        /// Returns whether anything was wrapped, which makes ParseAndCache bind again.
        /// </summary>
        private static bool WrapRootImplicit(ArrayFormulaAnalyzer model, bool temporatyFixKeep) {
            bool changed = WrapImplicitArguments(model.Root, temporatyFixKeep);
            if (model.Root != null && model.Root.IsCollapsed) {
                if (!temporatyFixKeep || !model.Root.IsImplicit) {
                    FunctionToken cse = new FunctionToken(0, 0, 0, "SINGLE");
                    cse.Arguments.Add(model.Root);
                    model.Root.IsCollapsed = false;
                    model.Root = cse;
                    changed = true;
                }
            }
            return changed;
        }

        /// <summary>
        /// After a child is wrapped, the recursion continues into the original child rather than
        /// the new SINGLE node, so each level is checked once. Null arguments are skipped by the
        /// null test at the start of the recursive call.
        /// </summary>
        private static bool WrapImplicitArguments(FormulaToken2 model, bool temporatyFixKeep) {
            if (model == null) {
                return false;
            }
            bool result = false;
            for (int i = 0; i < model.Arguments.Count; i++) {
                var alltocse = model.Arguments[i];
                if (alltocse != null && alltocse.IsCollapsed) {
                    if (!temporatyFixKeep || !alltocse.IsImplicit) {
                        FunctionToken cse = new FunctionToken(0, 0, 0, "SINGLE");
                        cse.Arguments.Add(alltocse);
                        model.Arguments[i] = cse;
                        alltocse.IsCollapsed = false;
                        result = true;
                    }
                }
                if (WrapImplicitArguments(alltocse, temporatyFixKeep)) {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Binds each call and operator to a FunctionCallInfo kernel top-down, then after its
        /// children are bound derives the call's result type bottom-up through ResolveResultType.
        /// buildupPass starts true at the root and stays true for children only below an add or
        /// subtract bound during it: in 1+2-3 at the top the minus binds SUBPLUS and the plus
        /// ADDPLUS, while the plus inside SUM(1+2) binds ADD1. Any asynchronous kernel sets
        /// treatAsExtFunc.
        /// </summary>
        private void BindFunctions(FormulaToken2 model, bool buildupPass, ref bool treatAsExtFunc)
        {
            if (model == null)
            {
                return;
            }
            bool hasNewFunc = false;
            if (model is FunctionToken)
            {
                FunctionToken em = model as FunctionToken;
                FunctionCallInfo func = null;
                if (em.IsOperator)
                {
                    if (em.Operator == BinaryOperatorKind.Add)
                    {
                        // An add with exactly two arguments whose first is null binds ADD2, in
                        // either pass.
                        if (em.Arguments.Count == 2 && em.Arguments[0] == null)
                        {
                            func = FunctionTable.ByName["ADD2"][0];
                        }
                        else if (buildupPass)
                        {
                            func = FunctionTable.ByName["ADDPLUS"][0];
                        }
                        else {
                            func = FunctionTable.ByName["ADD1"][0];
                        }
                    }
                    else if (em.Operator == BinaryOperatorKind.Sub && buildupPass)
                    {
                        func = FunctionTable.ByName["SUBPLUS"][0];
                    }
                    else
                    {
                        // Other operators look up the kernel list under their upper-cased operator
                        // name and choose among overloads by argument count and type.
                        string opName = OperatorNames.ToName(em.Operator).ToUpperInvariant();
                        func = SelectKernel(model, FunctionTable.ByName[opName], false);
                    }
                    if (buildupPass && (em.Operator == BinaryOperatorKind.Add || em.Operator == BinaryOperatorKind.Sub)) {
                        hasNewFunc = true;
                    }
                }
                else
                {
                    string funName = em.FunctionName.ToUpperInvariant();
                    bool isLambda = IsLambdaName(funName);
                    // Only calls with sheet index 0 are matched against built-in kernels. Calls
                    // with another index, and unknown names, keep a null Qualifier and skip the
                    // type filling below.
                    if (em.SheetIndex == 0 && FunctionTable.ByName.ContainsKey(funName))
                    {
                        func = SelectKernel(model, FunctionTable.ByName[funName],isLambda);
                    }
                }
                if (func != null)
                {
                    em.Qualifier = func;
                    if (func.IsAsync)
                    {
                        treatAsExtFunc = true;
                    }
                    em.ValueType = ValueKindConverter.ToValueKind(func.ResultType);
                    em.IsSpilled = func.IsRangeResult;
                    em.Subtype = func.ResultFormat;
                    em.Condition = func.ResultCategory;
                    // A bound call that carries argument groups must produce a plain Value type,
                    // otherwise the whole formula is rejected.
                    if (em.ArgumentGroups.Count > 0 && em.ValueType != ValueKindFlags.Value) {
                        throw new InvalidFormulaException("There's a problem with this formula.");
                    }
                    for (int i = 0; i < em.Arguments.Count; i++)
                    {
                        FormulaToken2 cChild = em.Arguments[i];
                        ValueKindFlags required;
                        Operand paramDesc = func.GetArgument(i);
                        if (paramDesc != null)
                        {
                            required = ValueKindConverter.ToValueKind(paramDesc.Type);
                        }
                        else
                        {
                            required = ValueKindFlags.None;
                        }
                        // An omitted argument is replaced by a literal of the parameter's declared
                        // type, using the declared default when present and otherwise 0, null text
                        // or false; Element and Value parameters get a MissingToken. A parameter
                        // with no type, a Number|Text type or any other combination gets nothing,
                        // and the formula is rejected. Filled arguments are flagged IsOmitted.
                        if (cChild == null)
                        {
                            switch (required)
                            {
                                case ValueKindFlags.Number:
                                    cChild = new NumberToken(0, 0, paramDesc != null && paramDesc.Value != null ? (double)paramDesc.Value : 0);
                                    break;

                                case ValueKindFlags.Text:
                                    cChild = new TextToken(0, 0, paramDesc != null && paramDesc.Value != null ? (string)paramDesc.Value : null);
                                    break;

                                case ValueKindFlags.Logical:
                                    cChild = new LogicalToken(0, 0, paramDesc != null && paramDesc.Value != null ? (bool)paramDesc.Value : false);
                                    break;

                                case ValueKindFlags.Element:
                                    cChild = new MissingToken();
                                    break;
                                case ValueKindFlags.Value:
                                    cChild = new MissingToken();
                                    break;
                                case ValueKindFlags.None:
                                    break;
                                case ValueKindFlags.Number | ValueKindFlags.Text:
                                    break;
                                default:
                                    break;
                            }
                            if (cChild == null)
                            {
                                throw new InvalidFormulaException("expectedType doesn't match");
                            }
                            cChild.IsOmitted = true;
                            em.Arguments[i] = cChild;
                        }
                        // Every argument records the type its parameter expects, or None when the
                        // kernel has no descriptor at that position.
                        cChild.SecondaryValueType = required;
                    }
                }
            }
            // Children inherit the build-up pass only from an add or subtract operator bound
            // during that pass; a function call, or any other operator, ends it for the whole
            // subtree.
            if (!hasNewFunc) {
                buildupPass = false;
            }
            foreach (FormulaToken2 cChild in model.Arguments) {
                this.BindFunctions(cChild, buildupPass, ref treatAsExtFunc);
            }
            foreach (FormulaToken2 cChild in model.ArgumentGroups) {
                this.BindFunctions(cChild, buildupPass, ref treatAsExtFunc);
            }
            // Runs after the children have been bound, so the argument types passed to
            // ResolveResultType are already final; null arguments count as None.
            if (model is FunctionToken) {
                FunctionToken me = model as FunctionToken;
                if (me.Qualifier != null) {
                    List<ArgumentValueFlags> inputType = new List<ArgumentValueFlags>();
                    foreach (var input in me.Arguments) {
                        if (input == null) {
                            inputType.Add(ArgumentValueFlags.None);
                        } else {
                            inputType.Add((ArgumentValueFlags)input.ValueType);
                        }
                    }
                    me.ValueType = (ValueKindFlags)me.Qualifier.ResolveResultType(inputType.ToArray());
                }
            }
        }
        /// <summary>
        /// Finds the first sheet-scope name with this text, checking sheets in order, and falls
        /// back to the workbook-scope name. It counts as a LAMBDA when its text contains LAMBDA in
        /// any case; SelectKernel then returns null for IsSpecial kernels, so the call binds no
        /// kernel.
        /// </summary>
        private bool IsLambdaName(string funName) {
            ViewState2 fun = null;
            foreach (IWorksheet3 sheet in Workbook3.Sheets) {
                if (sheet.Calculator.Workbook.Contains(funName)) {
                    fun = sheet.Calculator.Workbook[funName];
                    break;
                }
            }
            if (fun == null && this.Workbook.Contains(funName)) {
                fun = Workbook[funName];
            }
            if (fun == null) {
                return false;
            }
            return fun.Text.ToUpperInvariant().Contains("LAMBDA");
        }

        /// <summary>
        /// With one candidate it is returned without any check. With several, three passes run and
        /// the first hit wins: argument count in range and every non-null argument's type equal to
        /// its parameter type; then the same with Element and Value parameters accepting anything;
        /// then count alone. An IsSpecial hit for a LAMBDA-named call returns null instead of
        /// trying further candidates, and no count match returns null.
        /// </summary>
        private FunctionCallInfo SelectKernel(FormulaToken2 model, IList<FunctionCallInfo> kernels, bool isLambda = false) {
            if (kernels.Count > 1) {
                for (int i = 0; i < kernels.Count; i++) {
                    if (model.Arguments.Count >= kernels[i].ArgumentCount && model.Arguments.Count <= kernels[i].MaxArgumentCount) {
                        bool matchType = true;
                        int index = 0;
                        for (int j = 0; j < model.Arguments.Count; j++) {
                            Operand param = kernels[i].GetArgument(index);
                            if (model.Arguments[j] != null) {
                                if (param == null || ValueKindConverter.ToValueKind(param.Type) != model.Arguments[j].ValueType) {
                                    matchType = false;
                                    break;
                                }
                            }
                        }
                        if (matchType) {
                            if (isLambda && kernels[i].IsSpecial) {
                                return null;
                            }
                            return kernels[i];
                        }
                    }
                }
                for (int i = 0; i < kernels.Count; i++) {
                    if (model.Arguments.Count >= kernels[i].ArgumentCount && model.Arguments.Count <= kernels[i].MaxArgumentCount) {
                        bool matchType = true;
                        int index = 0;
                        for (int j = 0; j < model.Arguments.Count; j++) {
                            Operand param = kernels[i].GetArgument(index);
                            if (param.Type != ArgumentValueFlags.Element && param.Type != ArgumentValueFlags.Value && model.Arguments[j] != null  && ValueKindConverter.ToValueKind(param.Type) != model.Arguments[j].ValueType) {
                                matchType = false;
                                break;
                            }
                        }
                        if (matchType) {
                            if (isLambda && kernels[i].IsSpecial) {
                                return null;
                            }
                            return kernels[i];
                        }
                    }
                }
                for (int i = 0; i < kernels.Count; i++) {
                    if (model.Arguments.Count >= kernels[i].ArgumentCount && model.Arguments.Count <= kernels[i].MaxArgumentCount) {
                        if (isLambda && kernels[i].IsSpecial) {
                            return null;
                        }
                        return kernels[i];
                    }
                }
            }
            else {
                if (isLambda && kernels[0].IsSpecial) {
                    return null;
                }
                return kernels[0];
            }
            return null;
        }
        /// <summary>
        /// Both output methods delegate to the shared parser; env picks the text form, for example
        /// FormulaFormat.File at 0,0 when defined names are rewritten.
        /// </summary>
        public string SerializeFormula(ArrayFormulaAnalyzer ast, FormulaCell env) {
            return this.parser.ToFormulaString(ast, env);
        }
        public void WriteFormula(FragmentBuilder rcm, ArrayFormulaAnalyzer ast, FormulaCell env) {
            this.parser.WriteFormula(rcm, ast, env);
        }
        /// <summary>
        /// Builds the evaluation object for text in defined-name context at b,c without storing it
        /// anywhere. A root literal becomes a CalcRange holding that value, a single range the
        /// workbook's formula object for it, a tree made only of ranges joined by union operators a
        /// CalcRange listing them, and anything else a Formula2 with no caller. A null parse result
        /// returns null.
        /// </summary>
        public object EvaluateDefinedName(string a, int b = 0, int c = 0) {
            ArrayFormulaAnalyzer item;
            try {
                item = this.ParseAndCache(a, new FormulaOptions2(this.Workbook3, b, c, FormulaContext3.DefinedName, false, false, false, false, null));
            }
            catch (InvalidFormulaException ex) {
                throw new InvalidFormulaException("The formula is invalid! [" + ex.Message + "]");
            }
            if (item == null) {
                return null;
            }
            // Only a root without arguments can be a bare literal or bare range; other roots go on
            // to the union check below.
            if (item.Root.Arguments.Count == 0) {
                CalcRange iqr = new CalcRange(null, true);
                if (item.Root is NumberToken) {
                    iqr.OnNumber((item.Root as NumberToken).Value);
                    return iqr;
                }
                else if (item.Root is TextToken) {
                    iqr.OnText((item.Root as TextToken).Text);
                    return iqr;
                }
                else if (item.Root is LogicalToken) {
                    iqr.OnLogical((item.Root as LogicalToken).Flag);
                    return iqr;
                }
                else if (item.Root is ErrorToken) {
                    iqr.OnError(((ErrorToken)item.Root).Code);
                    return iqr;
                }
                else if (item.Root is CellRangeToken) {
                    var rangeModel = (CellRangeToken)item.Root;
                    return Workbook3.CreateFormula(rangeModel.Reference, false);
                }
            }
            List<CellReference> rvalues = new List<CellReference>();
            foreach (FormulaToken2 currentModel in item.GetNodes<FormulaToken2>()) {
                var em = currentModel as FunctionToken;
                // A nonzero operator byte marks an operator call. A union keeps the list going;
                // any other operator, or any node that is not a range such as a function call,
                // abandons it. For A1,B1 the union root is skipped and both ranges are collected.
                if (em != null && (byte)(em.Operator) != 0) {
                    if (em.Operator == BinaryOperatorKind.Union) {
                        continue;
                    } else {
                        rvalues = null;
                        break;
                    }
                }
                var erefm = currentModel as CellRangeToken;
                if (erefm == null) {
                    rvalues = null;
                    break;
                }
                rvalues.Add(erefm.Reference);
            }
            if (rvalues != null && rvalues.Count > 0) {
                return new CalcRange(null, true) {
                    Ranges = rvalues
                };
            }
            return new Formula2(a, item, this.Workbook3, null, FormulaContext3.DefinedName);
        }
        /// <summary>
        /// Fills a defined name's cached fields. Value holds the parsed tree (parsed on first use
        /// with an IsAbsolute retry), Tag the root of a separate clone, and Extra an evaluation
        /// object chosen as in EvaluateDefinedName, except that a range flagged Error becomes a
        /// #REF value and the Formula2 records caller. A name with neither Value nor Text is left
        /// unresolved.
        /// </summary>
        public void ResolveDefinedName(ViewState2 fimDefinedName, ISheetLookup caller) {
            ArrayFormulaAnalyzer result = null;
            if (fimDefinedName.Value != null) {
                // Cloned, so the Tag tree is never the same object as the cached Value tree.
                result = ((ArrayFormulaAnalyzer)fimDefinedName.Value).Clone();
            } else {
                if (fimDefinedName.Text == null) {
                    return;
                }
                FormulaOptions2 env = new FormulaOptions2(this.Workbook3, 0, 0, FormulaContext3.DefinedName, false, false, false, false, null);
                try {
                    result = this.ParseAndCache(fimDefinedName.Text, env);
                    if (result == null) {
                        env.IsAbsolute = true;
                        result = this.ParseAndCache(fimDefinedName.Text, env);
                    }
                    if (result == null) {
                        throw new InvalidFormulaException(fimDefinedName.Text);
                    }
                }
                catch (InvalidFormulaException ex) {
                    throw new InvalidFormulaException("The formula in defined names is invalid! [" + ex.Message + "]");
                }
                // The freshly parsed tree is cloned into Value, so Tag and Value again refer to
                // separate trees.
                fimDefinedName.Value = result.Clone();
            }
            fimDefinedName.Tag = result.Root;
            if (result.Root.Arguments.Count == 0) {
                CalcRange iqr = new CalcRange(null, true);
                if (result.Root is NumberToken) {
                    iqr.OnNumber((result.Root as NumberToken).Value);
                    fimDefinedName.Extra = iqr;
                    return;
                } else if (result.Root is TextToken) {
                    iqr.OnText((result.Root as TextToken).Text);
                    fimDefinedName.Extra = iqr;
                    return;
                } else if (result.Root is LogicalToken) {
                    iqr.OnLogical((result.Root as LogicalToken).Flag);
                    fimDefinedName.Extra = iqr;
                    return;
                } else if (result.Root is ErrorToken) {
                    iqr.OnError(((ErrorToken)result.Root).Code);
                    fimDefinedName.Extra = iqr;
                    return;
                } else if (result.Root is CellRangeToken) {
                    var rangeModel = (CellRangeToken)result.Root;
                    if (rangeModel.Reference.IsError) {
                        iqr.OnError(CalcError.Ref);
                        fimDefinedName.Extra = iqr;
                        return;
                    }
                    fimDefinedName.Extra =  this.Workbook3.CreateFormula(rangeModel.Reference, false);
                    return;
                }
            }
            List<CellReference> rvalues = new List<CellReference>();
            foreach (FormulaToken2 currentModel in result.GetNodes<FormulaToken2>()) {
                var em = currentModel as FunctionToken;
                if (em != null && (byte)(em.Operator) != 0) {
                    if (em.Operator == BinaryOperatorKind.Union) {
                        continue;
                    } else {
                        rvalues = null;
                        break;
                    }
                }
                var erefm = currentModel as CellRangeToken;
                if (erefm == null) {
                    rvalues = null;
                    break;
                }
                rvalues.Add(erefm.Reference);
            }
            if (rvalues != null && rvalues.Count > 0) {
                CalcRange iqr = new CalcRange(null, true);
                iqr.Ranges = rvalues;
                fimDefinedName.Extra = iqr;
                return;
            }
            var val = new Formula2(fimDefinedName.Text, result, this.Workbook3, caller, FormulaContext3.DefinedName);
            fimDefinedName.Extra = val;
        }
        /// <summary>
        /// Returns a CalcRange only when the text is a single range reference, filling a missing
        /// sheet name from b; any other formula returns null. There is no IsAbsolute retry on this
        /// path, unlike the defined-name paths.
        /// </summary>
        public CalcReferenceBase ParseReferenceFormula(string a, string b = null)         {
            ArrayFormulaAnalyzer cValue;
            try            {
                cValue = this.ParseAndCache(a, new FormulaOptions2(this.Workbook3, 0, 0, FormulaContext3.General, false, true, false, false, null));
            }
            catch (InvalidFormulaException ex)            {
                throw new InvalidFormulaException("The formula is invalid! [" + ex.Message + "]");
            }
            if (cValue.Root.Arguments.Count == 0 && cValue.Root is CellRangeToken)            {
                CalcRange val = new CalcRange(null, true);
                CellReference reference = (cValue.Root as CellRangeToken).Reference;
                if (reference.SheetName == null) {
                    reference.SheetName = b;
                }
                val.Ranges = new CellReference[] { reference };
                return val;
            }
            return null;
        }
        /// <summary>
        /// Every sheet gets a WorksheetCalc, which is what the casts throughout this class rely on.
        /// </summary>
        ICalcEngine ISheetViewState.GetSheetEngine(IWorksheet3 a) {
            return new WorksheetCalc(a);
        }
        /// <summary>
        /// Gives each source provider a ReferenceShifter bound to this workbook.
        /// </summary>
        IAreaCollector ISheetViewState.CreateAreaCollector(ISourceProvider a) {
            return new ReferenceShifter(this.Workbook3, a);
        }
        /// <summary>
        /// Pushes a sheet index change to the graph, the workbook names and every sheet's names, in
        /// that order; only failures from the name collections are rewrapped as invalid
        /// defined-name formulas.
        /// </summary>
        void ISheetViewState.UpdateSheetIndexes(int a, string b, IDictionary<string, int> c) {
            this.DependencyGraph.UpdateSheetIndexes(a, b, c);
            try {
                this.Workbook.UpdateSheetIndexes(a, c);
                foreach (IWorksheet3 sheet in Workbook3.Sheets) {
                    sheet.Calculator.Workbook.UpdateSheetIndexes(a, c);
                }
            }
            catch (InvalidFormulaException ex) {
                throw new InvalidFormulaException("The formula in defined names is invalid! [" + ex.Message + "]");
            }
        }
        /// <summary>
        /// Same propagation order as UpdateSheetIndexes: graph first, then workbook names, then
        /// each sheet's names.
        /// </summary>
        void ISheetViewState.UpdateReferences(string a, string b, string c, IDictionary<string, int> d) {
            this.DependencyGraph.UpdateReferences(a, b, c, d);
            try {
                this.Workbook.UpdateReferences(a, b, c, d);
                foreach (IWorksheet3 sheet in Workbook3.Sheets) {
                    sheet.Calculator.Workbook.UpdateReferences(a, b, c, d);
                }
            }
            catch (InvalidFormulaException ex) {
                throw new InvalidFormulaException("The formula in defined names is invalid! [" + ex.Message + "]");
            }
        }
        /// <summary>
        /// Does nothing when both names are equal or the old name is null. Otherwise updates the
        /// graph, the workbook names and each sheet's names, then refreshes each sheet's watches so
        /// they read the renamed references.
        /// </summary>
        void ISheetViewState.RenameReferences(string a, string b) {
            if (a == b) {
                return;
            }
            if (a != null) {
                this.DependencyGraph.RenameReferences(a, b);
                try {
                    this.Workbook.RenameReferences(a, b);
                }
                catch (InvalidFormulaException ex) {
                    throw new InvalidFormulaException("The formula in defined names is invalid! [" + ex.Message + "]");
                }
                foreach (IWorksheet3 sheet in Workbook3.Sheets) {
                    try {
                        sheet.Calculator.Workbook.RenameReferences(a, b);
                    }
                    catch (InvalidFormulaException ex) {
                        throw new InvalidFormulaException("The formula in defined names is invalid! [" + ex.Message + "]");
                    }
                    foreach (var wb in ((WorksheetCalc)sheet.Calculator).Watches) {
                        wb.Refresh();
                    }
                }
            }
        }
        void ISheetViewState.CopyDefinedName(string a, string b, IWorksheet3 c, IWorksheet3 d) {
            this.DependencyGraph.CopyDefinedName(a, b, c, d);
        }
        /// <summary>
        /// Skips equal names and a null old name; graph first, then all name collections.
        /// </summary>
        void ISheetViewState.ReplaceSheetName(string a, string b) {
            if (a == b) {
                return;
            }
            if (a != null)  {
                this.DependencyGraph.ReplaceSheetName(a, b);
                try {
                    this.Workbook.ReplaceSheetName(a, b);
                    foreach (IWorksheet3 sheet in Workbook3.Sheets) {
                        sheet.Calculator.Workbook.ReplaceSheetName(a, b);
                    }
                }
                catch (InvalidFormulaException ex) {
                    throw new InvalidFormulaException("The formula in defined names is invalid! [" + ex.Message + "]");
                }
            }
        }
        /// <summary>
        /// The early exit compares b with c, and the update requires both a and b to be non-null.
        /// </summary>
        void ISheetViewState.ReplaceReference(string a, string b, string c) {
            if (b == c) {
                return;
            }
            if (a != null && b != null) {
                this.DependencyGraph.ReplaceReference(a, b, c);
                try {
                    this.Workbook.ReplaceReference(a, b, c);
                    foreach (IWorksheet3 sheet in Workbook3.Sheets) {
                        sheet.Calculator.Workbook.ReplaceReference(a, b, c);
                    }
                }
                catch (InvalidFormulaException ex) {
                    throw new InvalidFormulaException("The formula in defined names is invalid! [" + ex.Message + "]");
                }
            }
        }
        /// <summary>
        /// Only the graph is told about a removed sheet; the name collections are not updated here.
        /// </summary>
        void ISheetViewState.RemoveSheetReferences(string a) {
            if (a != null) {
                this.DependencyGraph.RemoveSheetReferences(a);
            }
        }
        public void RemoveFormulaName(string a) {
            if (a != null) {
                this.DependencyGraph.RemoveFormulaName(a);
            }
        }
        public void InvalidateTable(string a) {
            if (a != null) {
                this.DependencyGraph.InvalidateTable(a);
            }
        }
        /// <summary>
        /// These callbacks cast the opaque object to FormulaBody, so passing anything else throws
        /// InvalidCastException.
        /// </summary>
        bool ISheetViewState.IsRegistered(object a) {
            return ((FormulaBody)a).IsRootFlagged;
        }
        IEnumerable<CellReference> ISheetViewState.GetReferences(object a) {
            return ((FormulaBody)a).RefNodes;
        }
        /// <summary>
        /// Yields lazily one entry per name token in the parsed tree; the token's name goes into
        /// Formula and its sheet qualifier into Name.
        /// </summary>
        IEnumerable<NameDefinition> ISheetViewState.GetNameDefinitions(object a) {
            foreach (NameToken sym in ((FormulaBody)a).Parsed.GetNodes<NameToken>()) {
                var name = new NameDefinition();
                name.Formula = sym.Name;
                name.Name = sym.SheetName;
                yield return name;
            }
        }
        /// <summary>
        /// Returns the function number only when the formula's root is exactly SUBTOTAL(number,
        /// table reference) naming table b and single column c with area 0; SUBTOTAL(109,
        /// Table1[Sales]) with b "Table1" and c "Sales" gives 109. Any other shape, including a
        /// column range or a third argument, gives -1.
        /// </summary>
        int ISheetViewState.GetSubtotalFunctionNumber(int a, string b, string c) {
            FunctionToken mc = this.DependencyGraph.GetBody(a).Parsed.Root as FunctionToken;
            if (mc != null) {
                if (string.Equals(mc.FunctionName, "SUBTOTAL", StringComparison.OrdinalIgnoreCase) && mc.Arguments.Count == 2) {
                    var c2 = mc.Arguments[0] as NumberToken;
                    var c3 = mc.Arguments[1] as TableReferenceToken;
                    if (c2 != null && c3 != null && c3.TableName == b && c3.ColumnStart == c && c3.ColumnEnd == null && c3.Area == 0) {
                        return (int)c2.Value;
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Drops every manual-calc scope and runs a forced CalculateDirty, which still returns
        /// early when automatic calculation is off or nothing is pending.
        /// </summary>
        public void ResetCalcState() {
            this.manualCalcDepth = 0;
            CalculateDirty(true);
        }
        public void BeginManualCalc() {
            this.manualCalcDepth++;
        }
        /// <summary>
        /// Unmatched calls at depth zero are ignored; only the call that brings the depth from one
        /// to zero runs CalculateDirty.
        /// </summary>
        public void EndManualCalc() {
            if (this.manualCalcDepth > 0) {
                this.manualCalcDepth--;
                if (this.manualCalcDepth == 0) {
                    CalculateDirty();
                }
            }
        }
        /// <summary>
        /// Returns early when automatic calculation is off or nothing is pending, whatever
        /// forceCalc says; forceCalc only bypasses open manual-calc scopes and suspension. It takes
        /// ownership of the ranges each sheet collected: changedRanges and dirtyRanges move into
        /// local maps and the sheet fields are set to null, so later edits start fresh.
        /// </summary>
        public void CalculateDirty(bool forceCalc = true) {
            if (!this.IsAutoCalc || !this.HasPendingChanges || !forceCalc && (this.manualCalcDepth > 0 || this.suspended)) {
                return;
            }
            this.HasPendingChanges = false;
            var newResults = new Dictionary<IWorksheet3, IntervalList>();
            foreach (IWorksheet3 sheet in this.Workbook3.Sheets) {
                WorksheetCalc sheetAgent = (WorksheetCalc)sheet.Calculator;
                if (sheetAgent.changedRanges != null) {
                    newResults.Add(sheet, sheetAgent.changedRanges);
                    sheetAgent.changedRanges = null;
                }
            }
            var subTotalResults = new Dictionary<IWorksheet3, IntervalList>();
            foreach (IWorksheet3 sheet in this.Workbook3.Sheets) {
                WorksheetCalc sheetAgent = (WorksheetCalc)sheet.Calculator;
                if (sheetAgent.dirtyRanges != null) {
                    subTotalResults.Add(sheet, sheetAgent.dirtyRanges);
                    sheetAgent.dirtyRanges = null;
                }
            }
            // ApplyCalcResults runs only when at least one sheet had changed or dirty ranges.
            if (newResults.Count > 0 || subTotalResults.Count > 0) {
                this.ApplyCalcResults(newResults, subTotalResults);
            }
        }
        /// <summary>
        /// Each integer is looked up as a key of every sheet's FormulaEntries, and the cells of
        /// each match are reported changed. Dependents are then cleared on every sheet before an
        /// unforced CalculateDirty, which does nothing while a manual-calc scope is open or the
        /// engine is suspended.
        /// </summary>
        public void RecalcSheets(IEnumerable<int> sheetIndexs) {
            foreach (IWorksheet3 sheet in this.Workbook3.Sheets) {
                WorksheetCalc sheetAgent = (WorksheetCalc)sheet.Calculator;
                foreach (int index in sheetIndexs)
                {
                    if (sheetAgent.FormulaEntries.Keys.Contains(index))
                    {
                        sheetAgent.NotifyRangesChanged(sheetAgent.FormulaEntries[index].Cells, false);
                    }
                }
            }
            foreach (IWorksheet3 sheet in this.Workbook3.Sheets) {
                ((WorksheetCalc)sheet.Calculator).ClearDependents();
            }
            this.CalculateDirty(false);
        }

        /// <summary>
        /// Round-based expansion from cells on one sheet. Each round first replaces any part of the
        /// current range lying in an array-formula area with that area's top-left cell, then maps
        /// the part of each formula's cells inside the range through GetReferenceBindings onto the
        /// sheets and ranges those formulas refer to.
        /// </summary>
        public IDictionary<IWorksheet3, IntervalList> GetDependents(IWorksheet3 sheet, IntervalList result, bool shouldAddSelfIfNoDependents) {
            Dictionary<IWorksheet3, IntervalList> allAffactedRanges = new Dictionary<IWorksheet3, IntervalList>();
            Dictionary<IWorksheet3, IntervalList> dependentDict0 = new Dictionary<IWorksheet3, IntervalList>();
            Dictionary<IWorksheet3, IntervalList> dependentDict1 = new Dictionary<IWorksheet3, IntervalList>();
            dependentDict0.Add(sheet, result);
            while (dependentDict0.Count > 0)
            {
                foreach (var dictEntry in dependentDict0)
                {
                    var currentRange = dictEntry.Value.Clone();
                    var parentSheet = dictEntry.Key;
                    var parentSheetAgent = parentSheet.Calculator as WorksheetCalc;
                    foreach (var kv in parentSheet.ArrayFormulaMap)
                    {
                        foreach (var relate in kv.Value)
                        {
                            if (currentRange.Intersects(relate))
                            {
                                currentRange.TryClearRegion(relate);
                                currentRange.AddRegion(new CellRange4(relate.Row, relate.Column, 1, 1));
                            }
                        }
                    }

                    foreach (var v in parentSheetAgent.FormulaEntries.Values) {
                        if (v.Body != null)
                        {
                            var subRange = v.Cells.Clone();
                            subRange.IntersectWith(currentRange);
                            if (!subRange.IsEmpty)
                            {
                                foreach (var item in GetReferenceBindings(parentSheet, subRange, v.Body))
                                {
                                    IntervalList rs = null;
                                    if (!dependentDict1.TryGetValue(item.boundSheet as IWorksheet3, out rs))
                                    {
                                        rs = new IntervalList();
                                        dependentDict1.Add(item.boundSheet as IWorksheet3, rs);
                                    }
                                    rs.UnionWith(item.binding);
                                }
                            }
                        }
                    }
                }
                // With shouldAddSelfIfNoDependents false, only the first round's result is
                // returned.
                if (!shouldAddSelfIfNoDependents)
                {
                    allAffactedRanges = dependentDict1;
                    break;
                }
                // Otherwise ranges already in the result are removed, what remains becomes the
                // next round and is merged into the result, and the loop ends once a round adds
                // nothing new.
                dependentDict0.Clear();
                foreach (var kv in dependentDict1)
                {
                    IntervalList alltocell = null;
                    if (allAffactedRanges.TryGetValue(kv.Key, out alltocell))
                    {
                        kv.Value.ExceptWith(alltocell);
                    }
                    if (!kv.Value.IsEmpty)
                    {
                        dependentDict0.Add(kv.Key, kv.Value);
                    }
                }
                foreach (var kv in dependentDict0)
                {
                    IntervalList alltocell = null;
                    if (!allAffactedRanges.TryGetValue(kv.Key, out alltocell))
                    {
                        alltocell = new IntervalList();
                        allAffactedRanges.Add(kv.Key, alltocell);
                    }
                    alltocell.UnionWith(kv.Value);
                }
                dependentDict1.Clear();
            }
            return allAffactedRanges;
        }
        /// <summary>
        /// Reports whether formula b refers anywhere through a positive sheet index: directly
        /// through a range, name or function token, or indirectly through a defined name looked up
        /// on a first and then at workbook scope and checked with ReferencesOtherSheets. An unknown
        /// id returns false. A name qualified with a sheet name is looked up on that sheet.
        /// </summary>
        public bool HasExternalRefs(IWorksheet3 a, int b) {
            FormulaBody fim2 = this.DependencyGraph.GetBody(b);
            if (fim2 == null) {
                return false;
            }
            foreach (FormulaToken2 currentModel in fim2.Parsed.GetNodes<FormulaToken2>()) {
                var dx2 = currentModel as CellRangeToken;
                if (dx2 != null) {
                    if (dx2.Reference.SheetIndex <= 0) {
                        continue;
                    }
                    return true;
                }
                var eym = currentModel as NameToken;
                if (eym != null) {
                    if (eym.SheetIndex > 0) {
                        return true;
                    }
                    IWorksheet3 sheet = a;
                    if (!string.IsNullOrEmpty(eym.SheetName)) {
                        sheet = a.Workbook.Sheets[eym.SheetName];
                    }
                    ViewState2 referencedDefinedName = sheet.Calculator.FindSheet(eym.Name);
                    if (referencedDefinedName == null) {
                        referencedDefinedName = a.Workbook.CalcEngine.FindSheet(eym.Name);
                    }
                    if (!ReferencesOtherSheets(sheet, sheet.Workbook, referencedDefinedName)) {
                        continue;
                    }
                    return true;
                }
                var ed = currentModel as FunctionToken;
                if (ed != null && ed.SheetIndex > 0) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks a resolved defined name in three places: the token tree in its Tag, the ranges of
        /// a CalcReferenceBase in Extra, or, for a Formula2, its graph's reference values and the
        /// names it depends on. Any positive sheet index answers true.
        /// </summary>
        private static bool ReferencesOtherSheets(IWorksheet3 sheet, IWorkbookModel workbook, ViewState2 definedName) {
            if (definedName == null) {
                return false;
            }
            if (workbook == null && sheet != null) {
                workbook = sheet.Workbook;
            }
            FormulaToken2 cModel = definedName.Tag as FormulaToken2;
            if (cModel != null) {
                foreach (var cSubModel in ArrayFormulaAnalyzer.EnumerateNodes<FormulaToken2>(cModel)) {
                    var dx2 = cSubModel as CellRangeToken;
                    if (dx2 != null) {
                        if (dx2.Reference.SheetIndex <= 0) {
                            continue;
                        }
                        return true;
                    }
                    var eym = cSubModel as NameToken;
                    if (eym != null && eym.SheetIndex > 0) {
                        return true;
                    }
                }
            }
            var val = definedName.Extra as CalcReferenceBase;
            if (val != null) {
                if (val.RefKind == ReferenceKind2.Reference) {
                    foreach (var refrange in val.Ranges) {
                        if (refrange.SheetIndex > 0) {
                            return true;
                        }
                    }
                }
            } else {
                var val2 = definedName.Extra as Formula2;
                if (val2 != null) {
                        foreach (var r in val2.Graph.Values)
                        {
                            if (r.RefKind == ReferenceKind2.Reference)
                            {
                                foreach (var refrange in r.Ranges)
                                {
                                    if (refrange.SheetIndex > 0)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                        foreach (var nameRef in val2.Graph.Dependencies)
                        {
                            if (nameRef.SheetIndex > 0) {
                                return true;
                            }
                            // A dependency with this name's own caption and no other sheet
                            // qualifier is not followed, which keeps a name that mentions itself
                            // from recursing; every other dependency is resolved on its sheet, or
                            // on the current sheet and then at workbook scope, and checked
                            // recursively.
                            if (nameRef.LocalName != definedName.Caption ||
                                !string.IsNullOrEmpty(nameRef.SheetName) &&
                                (sheet == null || nameRef.SheetName != sheet.Name)) {
                                ViewState2 fun = null;
                                IWorksheet3 cSheet = sheet;
                                if (!string.IsNullOrEmpty(nameRef.SheetName) && workbook!= null) {
                                    cSheet = workbook.Sheets[nameRef.SheetName];
                                    fun = cSheet.Calculator.FindSheet(nameRef.LocalName);
                                }
                                else {
                                    if (cSheet != null) {
                                        fun = cSheet.Calculator.FindSheet(nameRef.LocalName);
                                    }
                                    if (fun == null) {
                                        fun = workbook.CalcEngine.FindSheet(nameRef.LocalName);
                                    }
                                }
                                if (fun != null && ReferencesOtherSheets(cSheet, workbook, fun))
                                {
                                    return true;
                                }
                            }
                        }
                    }
            }
            return false;
        }
        /// <summary>
        /// Applies a sheet reorder given as indexMap, where indexMap[old zero-based index] is the
        /// new zero-based position and a negative entry leaves that index as it is. Stored indexes
        /// are one-based, so SheetIndex 3 with indexMap[2] = 0 becomes 1. A range whose index lies
        /// beyond the map turns into an error reference with its sheet names cleared.
        /// </summary>
        public void ShiftReferences(int[] indexMap) {
            this.DependencyGraph.Remap(indexMap);
            foreach (var definedName in this.EnumerateDefinedNames()) {
                if (definedName.Value != null) {
                    ArrayFormulaAnalyzer ast = definedName.Value as ArrayFormulaAnalyzer;
                    bool isUpdate = false;
                    foreach (FormulaToken2 currentModel in ast.GetNodes<FormulaToken2>()) {
                        var dx2 = currentModel as CellRangeToken;
                        if (dx2 != null) {
                            if (dx2.Reference.SheetIndex > 0) {
                                var src = dx2.Reference.SheetIndex - 1;
                                if (src >= indexMap.Length) {
                                    dx2.Reference.Flags = ReferenceFlags.Error;
                                    dx2.Reference.SheetIndex = 0;
                                    dx2.Reference.SheetName = null;
                                    dx2.Reference.EndSheetName = null;
                                    isUpdate = true;
                                } else if (indexMap[src] >= 0) {
                                    dx2.Reference.SheetIndex = indexMap[src] + 1;
                                    isUpdate = true;
                                }
                            }
                            continue;
                        }
                        var eym = currentModel as NameToken;
                        if (eym != null ) {
                            if (eym.SheetIndex > 0) {
                                var src = eym.SheetIndex - 1;
                                if (indexMap[src] >= 0) {
                                    eym.SheetIndex = indexMap[src] + 1;
                                    isUpdate = true;
                                }
                            }
                            continue;
                        }
                        var reference = currentModel as FunctionToken;
                        if (reference != null && reference.SheetIndex > 0) {
                            var src = reference.SheetIndex - 1;
                            if (indexMap[src] >= 0) {
                                reference.SheetIndex = indexMap[src] + 1;
                                isUpdate = true;
                            }
                        }
                    }
                    // Names whose trees changed get their Text regenerated in file format;
                    // unchanged names keep their text. All watches are refreshed once the names
                    // are done.
                    if (isUpdate) {
                        definedName.Text = this.SerializeFormula(definedName.Value as ArrayFormulaAnalyzer, new FormulaCell(this.Workbook3, 0, 0, false, FormulaFormat.File, null, false, false, false, null));
                    }
                }
            }
            foreach (IWorksheet3 sheet in this.Workbook3.Sheets) {
                foreach (var curVV in ((WorksheetCalc)sheet.Calculator).Watches) {
                    if (curVV != null) {
                        curVV.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Starts from the graph's map of sheet index to sheet name to names and adds every name
        /// token with a positive sheet index found in the defined names; a null sheet name is
        /// stored under the empty string.
        /// </summary>
        public Dictionary<int, Dictionary<string, HashSet<string>>> GetReferencedNames() {
            Dictionary<int, Dictionary<string, HashSet<string>>> result = this.DependencyGraph.GetReferencedNames();
            foreach (var definedName in this.EnumerateDefinedNames()) {
                if (definedName.Value != null) {
                    ArrayFormulaAnalyzer ast = definedName.Value as ArrayFormulaAnalyzer;
                    foreach (var customName in ast.GetNodes<NameToken>()) {
                        if (customName.SheetIndex <= 0) {
                            continue;
                        }
                        Dictionary<string, HashSet<string>> value;
                        if (!result.TryGetValue(customName.SheetIndex, out value)) {
                            value = new Dictionary<string, HashSet<string>>();
                            result.Add(customName.SheetIndex, value);
                        }
                        var key = customName.SheetName;
                        if (key == null) {
                            key = string.Empty;
                        }
                        HashSet<string> hashSet;
                        if (!value.TryGetValue(key, out hashSet)) {
                            hashSet = new HashSet<string>();
                            value.Add(key, hashSet);
                        }
                        hashSet.Add(customName.Name);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds an array indexed by sheet index minus one, with a list created for every index
        /// that the graph, the defined names or the watches use and null for gaps. Each formula
        /// entry's non-error references are added to their sheet's list: absolute ones as their own
        /// rectangle, others expanded over the formula's cells with ExpandReference. Watch
        /// references are always added as written. name and text carry the start and end sheet
        /// names.
        /// </summary>
        public List<FormulaCell2>[] GetDependencyLevels()
        {
            var results = new List<List<FormulaCell2>>();
            var indexList = new List<int>();
            indexList.AddRange(this.DependencyGraph.GetReferencedSheets().ToList());
            indexList.AddRange(GetNameSheetIndexes().ToList());
            indexList.AddRange(this.GetWatchSheetIndexes().ToList());
            foreach (int eachIndex in indexList)
            {
                var value = eachIndex - 1;
                while (results.Count <= value)
                {
                    results.Add(null);
                }
                if (results[value] == null)
                {
                    results[value] = new List<FormulaCell2>();
                }
            }
            foreach (IWorksheet3 sheet in Workbook3.Sheets)
            {
                foreach (var r in ((WorksheetCalc)sheet.Calculator).FormulaEntries.Values)
                {
                    foreach (var eachReferenceInfo in GetCellRefs(sheet, r.Body))
                    {
                        if (!eachReferenceInfo.IsError)
                        {
                            var key = eachReferenceInfo.SheetIndex - 1;
                            while (results.Count <= key)
                            {
                                results.Add(null);
                            }
                            if (results[key] == null)
                            {
                                results[key] = new List<FormulaCell2>();
                            }
                            var resultcc = results[key];
                            if (eachReferenceInfo.IsAbsolute)
                            {
                                var val2 = new FormulaCell2();
                                val2.name = eachReferenceInfo.SheetName;
                                val2.text = eachReferenceInfo.EndSheetName;
                                var col = new CellRange4(){
                                    Row = eachReferenceInfo.Row,
                                    Column = eachReferenceInfo.Column,
                                    RowCount = eachReferenceInfo.RowCount,
                                    ColumnCount = eachReferenceInfo.ColumnCount
                                };
                                val2.tokens = new IntervalList();
                                val2.tokens.AddRegion(col);
                                resultcc.Add(val2);
                            }
                            else
                            {
                                var val = new FormulaCell2();
                                val.name = eachReferenceInfo.SheetName;
                                val.text = eachReferenceInfo.EndSheetName;
                                val.tokens = this.ExpandReference(eachReferenceInfo, r.Cells);
                                resultcc.Add(val);
                            }
                        }
                    }

                }
                foreach (var dfa in ((WorksheetCalc)sheet.Calculator).Watches) {
                    foreach (var eachReferenceInfo in GetCellRefs(sheet, dfa.Body))
                    {
                        if (!eachReferenceInfo.IsError)
                        {
                            var key = eachReferenceInfo.SheetIndex - 1;
                            while (results.Count <= key)
                            {
                                results.Add(null);
                            }
                            if (results[key] == null)
                            {
                                results[key] = new List<FormulaCell2>();
                            }
                            var resultsCc = results[key];
                            var val2 = new FormulaCell2();
                            val2.name = eachReferenceInfo.SheetName;
                            val2.text = eachReferenceInfo.EndSheetName;
                            var col = new CellRange4()
                            {
                                Row = eachReferenceInfo.Row,
                                Column = eachReferenceInfo.Column,
                                RowCount = eachReferenceInfo.RowCount,
                                ColumnCount = eachReferenceInfo.ColumnCount
                            };
                            val2.tokens = new IntervalList();
                            val2.tokens.AddRegion(col);
                            resultsCc.Add(val2);
                        }
                    }
                }
            }
            return results.ToArray();
        }
        /// <summary>
        /// Distinct positive sheet indexes used by range, name, table and function tokens of every
        /// resolved defined name, sorted ascending.
        /// </summary>
        private IList<int> GetNameSheetIndexes() {
            var result = new HashSet<int>();
            foreach (var definedName in this.EnumerateDefinedNames()) {
                if (definedName.Value != null) {
                    ArrayFormulaAnalyzer ast = definedName.Value as ArrayFormulaAnalyzer;
                    foreach (var currentModel in ast.GetNodes<FormulaToken2>()) {
                        var erefm = currentModel as CellRangeToken;
                        if (erefm != null) {
                            if (erefm.Reference.SheetIndex > 0) {
                                result.Add(erefm.Reference.SheetIndex);
                            }
                            continue;
                        }
                        var eym = currentModel as NameToken;
                        if (eym != null) {
                            if (eym.SheetIndex > 0) {
                                result.Add(eym.SheetIndex);
                            }
                            continue;
                        }
                        var etm = currentModel as TableReferenceToken;
                        if (etm != null) {
                            if (etm.SheetIndex > 0) {
                                result.Add(etm.SheetIndex);
                            }
                            continue;
                        }
                        FunctionToken ed = currentModel as FunctionToken;
                        if (ed != null && ed.SheetIndex > 0) {
                            result.Add(ed.SheetIndex);
                        }
                    }
                }
            }
            List<int> resultOrdered = result.ToList();
            resultOrdered.Sort();
            return resultOrdered;
        }
        /// <summary>
        /// Same collection as GetNameSheetIndexes but over watches whose body has been parsed.
        /// </summary>
        private IList<int> GetWatchSheetIndexes() {
            var result = new HashSet<int>();
            foreach (IWorksheet3 sheet in this.Workbook3.Sheets) {
                foreach (var dfa in ((WorksheetCalc)sheet.Calculator).Watches) {
                    if (dfa.Body != null && dfa.Body.Parsed != null) {
                        foreach (var currentModel in dfa.Body.Parsed.GetNodes<FormulaToken2>())
                        {
                            var erefm = currentModel as CellRangeToken;
                            if (erefm != null) {
                                if (erefm.Reference.SheetIndex > 0)
                                {
                                    result.Add(erefm.Reference.SheetIndex);
                                }
                                continue;
                            }
                            var eym = currentModel as NameToken;
                            if (eym != null) {
                                if (eym.SheetIndex > 0)
                                {
                                    result.Add(eym.SheetIndex);
                                }
                                continue;
                            }
                            var etm = currentModel as TableReferenceToken;
                            if (etm != null) {
                                if (etm.SheetIndex > 0)
                                {
                                    result.Add(etm.SheetIndex);
                                }
                                continue;
                            }
                            FunctionToken ed = currentModel as FunctionToken;
                            if (ed != null && ed.SheetIndex > 0) {
                                result.Add(ed.SheetIndex);
                            }
                        };
                    }
                }
            }
            List<int> resultOrdered = result.ToList();
            resultOrdered.Sort();
            return resultOrdered;
        }
        /// <summary>
        /// Turns sheet or workbook names kept as text into one-based indexes, across every formula
        /// body in the graph and every defined name with a parsed tree.
        /// </summary>
        public void ResolveDeferredRefs() {
            for (int bug = 0; bug < this.DependencyGraph.Count; bug++) {
                FormulaBody j = this.DependencyGraph.GetBody(bug);
                if (j != null) {
                    ResolveSheetIndexes(j.Parsed);
                }
            }
            foreach (var definedName in this.EnumerateDefinedNames()) {
                if (definedName.Value != null) {
                    ArrayFormulaAnalyzer ast = definedName.Value as ArrayFormulaAnalyzer;
                    ResolveSheetIndexes(ast);
                }
            }
        }

        /// <summary>
        /// Only tokens with no positive index and a non-empty pending name change; the index
        /// becomes GetSheetIndex + 1 and the pending text is cleared, so each token is resolved
        /// once.
        /// </summary>
        private void ResolveSheetIndexes(ArrayFormulaAnalyzer ast) {
            foreach (FormulaToken2 currentModel in ast.GetNodes<FormulaToken2>()) {
                var erefm = currentModel as CellRangeToken;
                if (erefm != null) {
                    if (erefm.Reference.SheetIndex <= 0 && !string.IsNullOrEmpty(erefm.Reference.SheetPrefix)) {
                        erefm.Reference.SheetIndex = Workbook3.GetSheetIndex(erefm.Reference.SheetPrefix) + 1;
                        erefm.Reference.SheetPrefix = null;
                    }
                    continue;
                }
                var eyre = currentModel as NameToken;
                if (eyre != null) {
                    if (eyre.SheetIndex <= 0 && !string.IsNullOrEmpty(eyre.WorkbookName)) {
                        eyre.SheetIndex = Workbook3.GetSheetIndex(eyre.WorkbookName) + 1;
                        eyre.WorkbookName = null;
                    }
                    continue;
                }
                var etm = currentModel as TableReferenceToken;
                if (etm != null) {
                    if (etm.SheetIndex <= 0 && !string.IsNullOrEmpty(etm.SheetName)) {
                        etm.SheetIndex = Workbook3.GetSheetIndex(etm.SheetName) + 1;
                        etm.SheetName = null;
                    }
                    continue;
                }
            }
        }

        /// <summary>
        /// Yields workbook-scope names first, then each sheet's names, each through FindSheet, so
        /// enumerating resolves any name not resolved yet as a side effect.
        /// </summary>
        private IEnumerable<ViewState2> EnumerateDefinedNames() {
            foreach (var shallowDefinedName in this.Workbook) {
                yield return this.FindSheet(shallowDefinedName.Caption);
            }
            foreach (IWorksheet3 sheet in this.Workbook3.Sheets) {
                foreach (var definedNameInSheet in sheet.Calculator.Workbook) {
                    yield return sheet.Calculator.FindSheet(definedNameInSheet.Caption);
                }
            }
        }
        /// <summary>
        /// Turns a partly relative reference into the cells it reaches from each formula cell: a
        /// relative start adds the span start and a relative end adds the span end minus one, spans
        /// being end-exclusive. For column span Start 3, End 5 and row span Start 2, End 6 with
        /// relative Column -1, LastColumn -1, Row 0, LastRow 0, the result is rows 2 to 5 by
        /// columns 2 to 3.
        /// </summary>
        private IntervalList ExpandReference(CellReference ri, IntervalList result) {
            IntervalList resultEdit = new IntervalList();
            foreach (var rang in result) {
                int reservedRow = ri.Column;
                if (ri.IsColumnRelative) {
                    reservedRow += rang.Start;
                }
                int reservedRow2 = ri.LastColumn;
                if (ri.IsLastColumnRelative) {
                    reservedRow2 += rang.End - 1;
                }
                foreach (var item in rang.Formats) {
                    int reservedCol = ri.Row;
                    if (ri.IsRowRelative) {
                        reservedCol += item.Start;
                    }
                    int reservedCol2 = ri.LastRow;
                    if (ri.IsLastRowRelative) {
                        reservedCol2 += item.End - 1;
                    }
                    CellRange4 ro2 = new CellRange4(reservedCol, reservedRow, reservedCol2 - reservedCol + 1, reservedRow2 - reservedRow + 1);
                    resultEdit.AddRegion(ro2);
                }
            }
            return resultEdit;
        }
        /// <summary>
        /// Same expansion as ApplyCalcResults but returned as a map. Each round takes formulas
        /// listed in each sheet's Dependents whose scope meets the current ranges, narrows them
        /// with CalcAffected (with g true) and adds the sheet's own ExpandCells result. With
        /// dependsOnSelf false only the first round is returned; otherwise known cells are
        /// subtracted and the loop repeats until a round adds nothing.
        /// </summary>
        public IDictionary<IWorksheet3, IntervalList> GetDependencyChain(IWorksheet3 sheet, IntervalList result, bool shouldAddSelfIfNoDependents, bool dependsOnSelf) {
            Dictionary<IWorksheet3, IntervalList> allAffactedRanges = new Dictionary<IWorksheet3, IntervalList>();
            IDictionary<IWorksheet3, IntervalList> dependentDict0 = new Dictionary<IWorksheet3, IntervalList>();
            dependentDict0.Add(sheet, result);
            do {
                Dictionary<IWorksheet3, IntervalList> dependentDict1Temp = new Dictionary<IWorksheet3, IntervalList>();
                foreach (var dictEntry in dependentDict0)
                {
                    IDictionary<IWorksheet3, IList<FormulaEntry>> terceroDescription = ((WorksheetCalc)dictEntry.Key.Calculator).Dependents;
                    if (terceroDescription == null)
                    {
                        continue;
                    }
                    foreach (var idLsitDictEntry in terceroDescription)
                    {
                        IntervalList dependentsDictIDListVal = new IntervalList();
                        foreach (var v in idLsitDictEntry.Value)
                        {
                            IntervalList shareParentRange = dictEntry.Value.Clone();
                            IntervalList childRangeIDDictEntryValue = v.GetScope(idLsitDictEntry.Key, dictEntry.Key);
                            if (childRangeIDDictEntryValue != null)
                            {
                                shareParentRange.IntersectWith(childRangeIDDictEntryValue);
                                if (!shareParentRange.IsEmpty)
                                {
                                    dependentsDictIDListVal.UnionWith(CalcAffected(dictEntry.Key, shareParentRange, idLsitDictEntry.Key, v.Cells.Clone(), v.Body, v.Id, true));
                                }
                            }
                        }
                        if (!dependentsDictIDListVal.IsEmpty)
                        {
                            IntervalList originalDependent = null;
                            if (dependentDict1Temp.TryGetValue(idLsitDictEntry.Key, out originalDependent))
                            {
                                originalDependent.UnionWith(dependentsDictIDListVal);
                            }
                            else
                            {
                                dependentDict1Temp.Add(idLsitDictEntry.Key, dependentsDictIDListVal);
                            }
                        }
                    }
                    var fooR = dictEntry.Key.ExpandCells(dictEntry.Value.Clone(), false);
                    if (fooR != null && !fooR.IsEmpty) {
                        IntervalList originalDependent = null;
                        if (dependentDict1Temp.TryGetValue(dictEntry.Key, out originalDependent))
                        {
                            originalDependent.UnionWith(fooR);
                        }
                        else
                        {
                            dependentDict1Temp.Add(dictEntry.Key, fooR);
                        }
                    }

                }
                if (!dependsOnSelf)
                {
                    allAffactedRanges = dependentDict1Temp;
                    break;
                }
                dependentDict0 = new Dictionary<IWorksheet3, IntervalList>();
                foreach (var kv in dependentDict1Temp) {
                    IntervalList originalDependent = null;
                    if (allAffactedRanges.TryGetValue(kv.Key, out originalDependent))
                    {
                        kv.Value.ExceptWith(originalDependent.Clone());
                        if (!kv.Value.IsEmpty)
                        {
                            dependentDict0.Add(kv.Key, kv.Value);
                            originalDependent.UnionWith(kv.Value.Clone());
                        }
                    }
                    else
                    {
                        dependentDict0.Add(kv.Key, kv.Value);
                        allAffactedRanges.Add(kv.Key, kv.Value);
                    }
                }
            } while (dependentDict0.Count != 0);
            return allAffactedRanges;
        }
        /// <summary>
        /// Turns changed and dirty ranges into the full set of cells to recalculate, marks them
        /// dirty on their sheets, notifies affected watches and wakes the scheduler.
        /// </summary>
        public void ApplyCalcResults(IDictionary<IWorksheet3, IntervalList> newResults, IDictionary<IWorksheet3, IntervalList> subTotalResults, bool shouldAddSelfIfNoDependents = false) {
            // The next NowTimestamp read after a change takes the time again.
            nowTimestamp = null;
            // Starts as a copy of the changed cells and ends as every cell to mark dirty; it is
            // also the seen-set that stops the closure loop below.
            var finallyResults = new Dictionary<IWorksheet3, IntervalList>();
            foreach (var kv in newResults) {
                finallyResults.Add(kv.Key, kv.Value.Clone());
            }
            var newDependents = CollectDependents(newResults, shouldAddSelfIfNoDependents);
            // Dirty ranges only reach formulas whose bodies report HasSubtotalOrAggregate, so only
            // those dependents are collected for them.
            if (subTotalResults != null) {
                foreach (var kv in subTotalResults) {
                    var terceroDescription = ((WorksheetCalc)kv.Key.Calculator).Dependents;
                    if (terceroDescription != null) {
                        foreach (var omegaidDictEntry in terceroDescription)
                        {
                            IntervalList dependentsDictIDListVal = new IntervalList();
                            foreach (FormulaEntry v in omegaidDictEntry.Value)
                            {
                                if (v.Body.HasSubtotalOrAggregate)
                                {
                                    IntervalList result = v.GetScope(omegaidDictEntry.Key, kv.Key);
                                    if (result != null)
                                    {
                                        IntervalList dependentsDictIDListValTemp = kv.Value.Clone();
                                        dependentsDictIDListValTemp.IntersectWith(result);
                                        if (!dependentsDictIDListValTemp.IsEmpty)
                                        {
                                            dependentsDictIDListVal.UnionWith(CalcAffected(kv.Key, dependentsDictIDListValTemp, omegaidDictEntry.Key, v.Cells.Clone(), v.Body, v.Id));
                                        }
                                    }
                                }
                            }
                            if (!dependentsDictIDListVal.IsEmpty)
                            {
                                IntervalList originalDependent = null;
                                if (newDependents.TryGetValue(omegaidDictEntry.Key, out originalDependent))
                                {
                                    originalDependent.UnionWith(dependentsDictIDListVal);
                                }
                                else
                                {
                                    newDependents.Add(omegaidDictEntry.Key, dependentsDictIDListVal);
                                }
                            }
                        }
                    }
                }
            }

            // Volatile formulas are added on every call, whether or not anything they read
            // changed.
            foreach (IWorksheet3 kv in Workbook3.Sheets) {
                foreach (var kva in ((WorksheetCalc)kv.Calculator).FormulaEntries.Values) {
                    if (kva.Body != null && kva.IsVolatile) {
                        IntervalList originalDependent = null;
                        if (newDependents.TryGetValue(kv, out originalDependent))
                        {
                            originalDependent.UnionWith(kva.Cells.Clone());
                        }
                        else
                        {
                            newDependents.Add(kv, kva.Cells.Clone());
                        }
                    }
                }
            }
            // First-round dependents minus cells already known; new cells become both the next
            // frontier and part of finallyResults.
            var allAffactedRanges = new Dictionary<IWorksheet3, IntervalList>();
            foreach (var kv in newDependents) {
                IntervalList originalDependent = null;
                if (finallyResults.TryGetValue(kv.Key, out originalDependent))
                {
                    kv.Value.ExceptWith(originalDependent.Clone());
                    if (!kv.Value.IsEmpty)
                    {
                        allAffactedRanges.Add(kv.Key, kv.Value);
                        originalDependent.UnionWith(kv.Value.Clone());
                    }
                }
                else
                {
                    allAffactedRanges.Add(kv.Key, kv.Value);
                    finallyResults.Add(kv.Key, kv.Value);
                }
            }
            // Repeats until a round finds nothing new, so a chain A1 to B1 to C1 is followed to
            // its end and a cycle stops once its cells are known.
            while (allAffactedRanges.Count > 0) {
                newDependents = CollectDependents(allAffactedRanges, false);
                allAffactedRanges = new Dictionary<IWorksheet3, IntervalList>();
                foreach (var kv in newDependents) {
                    IntervalList originalDependent = null;
                    if (finallyResults.TryGetValue(kv.Key, out originalDependent))
                    {
                        kv.Value.ExceptWith(originalDependent.Clone());
                        if (!kv.Value.IsEmpty)
                        {
                            allAffactedRanges.Add(kv.Key, kv.Value);
                            originalDependent.UnionWith(kv.Value.Clone());
                        }
                    }
                    else
                    {
                        allAffactedRanges.Add(kv.Key, kv.Value);
                        finallyResults.Add(kv.Key, kv.Value);
                    }
                }
            }
            // Removes the changed cells again, leaving only cells reached through dependencies; a
            // sheet left empty is dropped.
            if (shouldAddSelfIfNoDependents) {
                foreach (var kv in newResults) {
                    IntervalList originalDependent = null;
                    if (finallyResults.TryGetValue(kv.Key, out originalDependent))
                    {
                        originalDependent.ExceptWith(kv.Value.Clone());
                        if (originalDependent.IsEmpty) {
                            finallyResults.Remove(kv.Key);
                        }
                    }
                }
            }
            // Marking happens before the dirty ranges are merged in, so those ranges take part in
            // the watch checks below without being marked here.
            foreach (var kv in finallyResults) {
                kv.Key.MarkSpillDirty(kv.Value);
                kv.Key.Calculator.NotifyDirty(kv.Value);
            }
            if (subTotalResults != null) {
                foreach (var kv in subTotalResults) {
                    IntervalList originalDependent = null;
                    if (finallyResults.TryGetValue(kv.Key, out originalDependent))
                    {
                        originalDependent.UnionWith(kv.Value);
                    }
                    else
                    {
                        finallyResults.Add(kv.Key, kv.Value);
                    }
                }
            }
            // A watch is notified at most once, when any sheet binding of its body meets a range
            // in finallyResults; its own cell, when it has one, seeds the bindings.
            foreach (IWorksheet3 kv in Workbook3.Sheets) {
                foreach (var cb in ((WorksheetCalc)kv.Calculator).Watches) {
                    if (cb.Body != null) {
                        IntervalList enu = new IntervalList();
                        if (cb.HasValue) {
                            enu.AddRegion(new CellRange4 { Row = cb.FirstIndex, Column = cb.LastIndex, RowCount = 1, ColumnCount = 1 });
                        }
                        bool newd = false;
                        foreach (var item in cb.Body.GetBindings(enu, kv))
                        {
                            foreach (var kv2 in finallyResults)
                            {
                                if (item.boundSheet == (object)kv2.Key)
                                {
                                    IntervalList bean = kv2.Value.Clone();
                                    bean.IntersectWith(item.binding);
                                    if (!bean.IsEmpty)
                                    {
                                        cb.NotifyChanged();
                                        newd = true;
                                        break;
                                    }
                                }
                            }
                            if (newd)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            // Wakes the scheduler only if one already exists.
            if (this.scheduler != null)
            {
                this.scheduler.ScheduleRun();
            }
        }
        /// <summary>
        /// One round of dependents: for each sheet in result, every formula that sheet's Dependents
        /// lists is narrowed with CalcAffected against the changed cells its scope covers, and the
        /// sheet's own ExpandCells result is added.
        /// </summary>
        private IDictionary<IWorksheet3, IntervalList> CollectDependents(IDictionary<IWorksheet3, IntervalList> result, bool shouldAddSelfIfNoDependents) {
            Dictionary<IWorksheet3, IntervalList> allAffactedRanges = new Dictionary<IWorksheet3, IntervalList>();
            foreach (var dictEntry in result) {
                IDictionary<IWorksheet3, IList<FormulaEntry>> terceroDescription = ((WorksheetCalc)dictEntry.Key.Calculator).Dependents;
                if (terceroDescription != null) {
                    foreach (var omegaidDictEntry in terceroDescription)
                    {
                        IntervalList dependentsDictIDListVal = new IntervalList();
                        foreach (var v in omegaidDictEntry.Value)
                        {
                            IntervalList changed = dictEntry.Value.Clone();
                            IntervalList child = v.GetScope(omegaidDictEntry.Key, dictEntry.Key);
                            if (child != null)
                            {
                                changed.IntersectWith(child);
                                if (!changed.IsEmpty)
                                {
                                    dependentsDictIDListVal.UnionWith(CalcAffected(dictEntry.Key, changed, omegaidDictEntry.Key, v.Cells.Clone(), v.Body, v.Id));
                                }
                            }
                        }
                        if (!dependentsDictIDListVal.IsEmpty)
                        {
                            IntervalList originalDependent = null;
                            if (allAffactedRanges.TryGetValue(omegaidDictEntry.Key, out originalDependent))
                            {
                                originalDependent.UnionWith(dependentsDictIDListVal);
                            }
                            else
                            {
                                allAffactedRanges.Add(omegaidDictEntry.Key, dependentsDictIDListVal);
                            }
                        }
                    }
                }
                var foo = dictEntry.Key.ExpandCells(dictEntry.Value.Clone(), shouldAddSelfIfNoDependents);
                if (foo != null && !foo.IsEmpty) {
                    IntervalList originalDependent = null;
                    if (allAffactedRanges.TryGetValue(dictEntry.Key, out originalDependent))
                    {
                        originalDependent.UnionWith(foo);
                    }
                    else
                    {
                        allAffactedRanges.Add(dictEntry.Key, foo);
                    }
                }
            }
            return allAffactedRanges;
        }
        /// <summary>
        /// Finds which cells d of a formula on sheet c must recalculate when cells b on sheet a
        /// change. Without references to sheet a the result is empty. An absolute range meeting b
        /// marks all of d.
        /// </summary>
        public static IntervalList CalcAffected(IWorksheet3 a, IntervalList b, IWorksheet3 c, IntervalList d, FormulaBody e, int f, bool g = false) {
            var j = FormulaEngine.GetAffectedSheets(c, e);
            SheetRanges model = null;
            foreach (SheetRanges md in j) {
                if (md.sheetScope == (object)a) {
                    model = md;
                    break;
                }
            }
            if (model == null) {
                return new IntervalList();
            }
            bool dependsIntersect = false;
            IntervalList an = new IntervalList();
            foreach (var cc in model.spanRanges) {
                if (b.Intersects(cc)) {
                    an = d.Clone();
                    dependsIntersect = true;
                    break;
                }
            }
            if (!dependsIntersect) {
                // For each relative range, b is mapped back to the formula cells that could reach
                // it. A range whose offset magnitudes are no larger than its size in both
                // directions (Row 0, Column -1 and 1 by 1, say) when g is false, or one whose
                // shift would leave the limits checked by ExceedsSheetLimits, marks all of d.
                foreach (var cc in model.anchorRanges) {
                    if (!g && Math.Abs(cc.Row) <= cc.RowCount && Math.Abs(cc.Column) <= cc.ColumnCount || FormulaEngine.ExceedsSheetLimits(d, cc)) {
                        an = d.Clone();
                        dependsIntersect = true;
                        break;
                    }
                    IntervalList b2 = b.Clone();
                    // For Row -1, RowCount 1 the row argument is -(-1) - 1 + 1 = 1 and the extra
                    // size 0, so a change in row 5 lands on row 6, the formula row that points one
                    // row up.
                    b2.Translate(-cc.Row - cc.RowCount + 1, -cc.Column - cc.ColumnCount + 1, cc.RowCount - 1, cc.ColumnCount - 1);
                    an.UnionWith(b2);
                }
                if (!dependsIntersect) {
                    // Mixed ranges, which fix some edges and leave others relative, are projected
                    // using the bounds of d for the relative edges; b is clipped to that region,
                    // and each remaining piece adds a rectangle built from the fixed edges and the
                    // pieces' offsets.
                    if (model.rectRanges.Count > 0) {
                        CellRange4 ParentSheetSeapath = d.Bounds;
                        foreach (var cc in model.rectRanges)
                        {
                            int startColumn = cc.FirstRow;
                            int endColumn = cc.FirstColumn;
                            int startRow = cc.LastRow;
                            int endRow = cc.LastColumn;
                            if (!cc.HasTop)
                            {
                                startColumn = ParentSheetSeapath.FirstColumn + startColumn;
                            }
                            if (!cc.HasBottom)
                            {
                                startRow = ParentSheetSeapath.FirstRow + startRow;
                            }
                            if (!cc.HasLeft)
                            {
                                endColumn = ParentSheetSeapath.EndColumn + endColumn;
                            }
                            if (!cc.HasRight)
                            {
                                endRow = ParentSheetSeapath.EndRow + endRow;
                            }
                            var r2 = new CellRange4() {
                                Column = startColumn,
                                Row = startRow,
                                ColumnCount = endColumn - startColumn,
                                RowCount = endRow - startRow
                            };
                            IntervalList referencedRange = b.Clone();
                            referencedRange.KeepOnly(r2);
                            for (int ColIndex = 0; ColIndex < referencedRange.Count; ColIndex++)
                            {
                                var fooR = referencedRange[ColIndex];
                                for (int RowIndex = 0; RowIndex < fooR.Formats.Count; RowIndex++)
                                {
                                    CellRange4 r3 = new CellRange4()
                                    {
                                        Column = fooR.Start,
                                        ColumnCount = fooR.Length,
                                        Row = fooR.Formats[RowIndex].Start,
                                        RowCount = fooR.Formats[RowIndex].Length
                                    };
                                    int referencedStartRow = 0;
                                    int referencedEndRow = 0;
                                    int referencedStartCol = 0;
                                    int referencedEndCol = 0;
                                    if (cc.HasTop)
                                    {
                                        referencedEndRow = ParentSheetSeapath.EndColumn;
                                    }
                                    else
                                    {
                                        referencedEndRow = r3.EndColumn - cc.FirstRow;
                                    }
                                    if (cc.HasLeft)
                                    {
                                        referencedStartRow = ParentSheetSeapath.FirstColumn;
                                    }
                                    else
                                    {
                                        referencedStartRow = r3.FirstColumn - cc.FirstColumn + 1;
                                    }
                                    if (cc.HasBottom)
                                    {
                                        referencedEndCol = ParentSheetSeapath.EndRow;
                                    }
                                    else
                                    {
                                        referencedEndCol = r3.EndRow - cc.LastRow;
                                    }
                                    if (cc.HasRight)
                                    {
                                        referencedStartCol = ParentSheetSeapath.FirstRow;
                                    }
                                    else
                                    {
                                        referencedStartCol = r3.FirstRow - cc.LastColumn + 1;
                                    }
                                    IntervalList v = an;
                                    v.AddRegion(new CellRange4 { Column = referencedStartRow, Row = referencedStartCol, ColumnCount = referencedEndRow - referencedStartRow, RowCount = referencedEndCol - referencedStartCol });

                                }
                            }
                        }
                    }
                    // Whatever the relative and mixed ranges produced is clipped to the formula's
                    // own cells d.
                    an.IntersectWith(d);
                }
            }

            // For array formulas, each area of formula f that the result meets is added whole, so
            // a hit on one member marks the entire area.
            if (e.IsArrayFormula) {
                var rangeFromFiml = c.GetArea(f);
                if (rangeFromFiml != null) {
                    foreach (var cc in rangeFromFiml) {
                        if (an.Intersects(cc)) {
                            an.AddRegion(cc);
                        }
                    }
                }
            }
            return an;
        }
        /// <summary>
        /// True when any row span, shifted by b's end row, reaches 1048576, or any column span,
        /// shifted by b's end column, reaches 16384.
        /// </summary>
        private static bool ExceedsSheetLimits(IntervalList a, CellRange4 b) {
            bool res = false;
            foreach (TextSpan rangeItem in a) {
                bool flag = false;
                foreach (IndexSpan cc in rangeItem.Formats) {
                    if (cc.Start + b.EndRow >= 1048576 || cc.End + b.EndRow >= 1048576) {
                        flag = true;
                        res = true;
                        break;
                    }
                }
                if (flag) {
                    break;
                }
                if (rangeItem.Start + b.EndColumn >= 16384 || rangeItem.End + b.EndColumn >= 16384) {
                    res = true;
                    break;
                }
            }
            return res;
        }
        /// <summary>
        /// Per referenced sheet of body d, collects ranges placed at offsets b and c: relative
        /// anchors moved with Offset(c, b), mixed ranges with b or c added to their relative edges
        /// only, absolute ranges unchanged. Sheets with nothing collected are left out.
        /// </summary>
        public static IList<ReferenceBinding> GetChangedRanges(IWorksheet3 a, int b, int c, FormulaBody d) {
            List<ReferenceBinding> list = new List<ReferenceBinding>();
            foreach (SheetRanges cchainfo in FormulaEngine.GetAffectedSheets(a, d)) {
                ReferenceBinding entryRangeInfo = new ReferenceBinding() { boundSheet = cchainfo.sheetScope, binding = new IntervalList() };
                foreach (CellRange4 item in cchainfo.anchorRanges) {
                    item.Offset(c, b);
                    entryRangeInfo.binding.AddRegion(item);
                }
                foreach (RangeBounds2 cc in cchainfo.rectRanges) {
                    int startRow = cc.HasBottom ? cc.LastRow : cc.LastRow + b;
                    int endRow = cc.HasRight ? cc.LastColumn : cc.LastColumn + b;
                    int startCol = cc.HasTop ? cc.FirstRow : cc.FirstRow + c;
                    int endCol = cc.HasLeft ? cc.FirstColumn : cc.FirstColumn + c;
                    CellRange4 item = new CellRange4(){Row = startRow, Column = startCol, RowCount = endRow - startRow, ColumnCount = endCol - startCol};
                    entryRangeInfo.binding.AddRegion(item);
                }
                foreach (CellRange4 item in cchainfo.spanRanges) {
                    entryRangeInfo.binding.AddRegion(item);
                }
                if (!entryRangeInfo.binding.IsEmpty) {
                    list.Add(entryRangeInfo);
                }
            }
            return list;
        }
        /// <summary>
        /// Maps formula cells b through every reference of body c onto the sheets they point to:
        /// relative anchors by translating b, mixed ranges by adding each span's bounds to the
        /// relative edges, absolute ranges as they are. Sheets with an empty binding are left out.
        /// </summary>
        public static IList<ReferenceBinding> GetReferenceBindings(IWorksheet3 a, IntervalList b, FormulaBody c) {
            List<ReferenceBinding> list = new List<ReferenceBinding>();
            foreach (SheetRanges item in GetAffectedSheets(a, c)) {
                ReferenceBinding result = new ReferenceBinding() { boundSheet = item.sheetScope, binding = new IntervalList() };
                foreach (CellRange4 rect in item.anchorRanges) {
                    IntervalList foo = b.Clone();
                    foo.Translate(rect.Row, rect.Column, rect.RowCount - 1, rect.ColumnCount - 1);
                    foreach (TextSpan cc in foo) {
                        RangeSet iniclepage = new RangeSet();
                        RangeSet fimPage = new RangeSet();
                        foreach (IndexSpan c1 in cc.Formats) {
                            // Row spans translated to 1048576 or beyond are replaced by spans
                            // taken modulo 1048576; a span starting at 1048577 with length 2
                            // becomes one starting at 1 with length 2.
                            if (c1.Start >= 1048576) {
                                iniclepage.InsertMerge(c1.Start, c1.Length);
                                fimPage.InsertMerge(c1.Start % 1048576, c1.Length % 1048576);
                            }
                        }
                        cc.Formats.SymmetricExceptWith(iniclepage);
                        cc.Formats.UnionWith(fimPage);
                    }
                    result.binding.UnionWith(foo);
                }
                foreach (RangeBounds2 range2 in item.rectRanges) {
                    for (int j = 0; j < b.Count; j++) {
                        TextSpan range1 = b[j];
                        for (int k = 0; k < range1.Formats.Count; k++) {
                            int startRow = range2.HasBottom ? range2.LastRow : range2.LastRow + range1.Formats[k].Start;
                            int endRow = range2.HasRight ? range2.LastColumn : range2.LastColumn - 1 + range1.Formats[k].End;
                            int startCol = range2.HasTop ? range2.FirstRow : range2.FirstRow + range1.Start;
                            int endCol = range2.HasLeft ? range2.FirstColumn : range2.FirstColumn - 1 + range1.End;
                            result.binding.AddRegion(new CellRange4() { Column = startCol, Row = startRow, ColumnCount = endCol - startCol, RowCount = endRow - startRow });
                        }
                    }
                }
                foreach (CellRange4 rect2 in item.spanRanges) {
                    result.binding.AddRegion(rect2);
                }
                if (!result.binding.IsEmpty) {
                    list.Add(result);
                }
            }
            return list;
        }
        /// <summary>
        /// Groups every range body b reaches by sheet. References that come through defined names
        /// (ExtraRefs) are looked up on their sheet, or a, then at workbook scope, and only those
        /// with no positive sheet index are used: absolute ones go to spanRanges, relative ones to
        /// anchorRanges and mixed ones to rectRanges. The body's own RangeGroups are then merged,
        /// and groups with no sheet are filed under a.
        /// </summary>
        public static IList<SheetRanges> GetAffectedSheets(IWorksheet3 a, FormulaBody b) {
            Dictionary<IWorksheet3, SheetRanges> dictionary = new Dictionary<IWorksheet3, SheetRanges>();
            if (b.ExtraRefs != null)
            {
                foreach (SheetRemapper referencedInfo in b.ExtraRefs)
                {
                    ViewState2 nameOfTheDependentModule = (referencedInfo.Sheet ?? a).Calculator.FindSheet(referencedInfo.Tag);
                    if (nameOfTheDependentModule == null)
                    {
                        nameOfTheDependentModule = a.Workbook.CalcEngine.FindSheet(referencedInfo.Tag);
                    }
                    foreach (CellReference rangeItem in EnumerateNameRefs(a, nameOfTheDependentModule, null))
                    {
                        if (rangeItem.SheetIndex <= 0)
                        {
                            string sheetName = rangeItem.SheetName;
                            IWorksheet3 eh = a.Workbook.Sheets[sheetName];
                            if (eh != null)
                            {
                                SheetRanges vb;
                                if (!dictionary.TryGetValue(eh, out vb))
                                {
                                    vb = new SheetRanges { sheetScope = eh };
                                    dictionary.Add(eh, vb);
                                }
                                CellRange4 rangInAllRow;
                                rangInAllRow = new CellRange4();
                                if (rangeItem.IsAbsolute || rangeItem.IsRelative)
                                {
                                    rangInAllRow.Row = rangeItem.Row;
                                    rangInAllRow.Column = rangeItem.Column;
                                    rangInAllRow.RowCount = rangeItem.LastRow - rangInAllRow.Row + 1;
                                    rangInAllRow.ColumnCount = rangeItem.LastColumn - rangInAllRow.Column + 1;
                                    if (rangeItem.IsAbsolute)
                                    {
                                        vb.spanRanges.Add(rangInAllRow);
                                    }
                                    else
                                    {
                                        vb.anchorRanges.Add(rangInAllRow);
                                    }
                                }
                                else
                                {
                                    RangeBounds2 cci = new RangeBounds2() { FirstRow = rangeItem.Column, LastRow = rangeItem.Row, FirstColumn = rangeItem.LastColumn + 1, LastColumn = rangeItem.LastRow + 1 };
                                    // Each Has flag is set for an edge that is not relative, which
                                    // tells CalcAffected and the binding methods to keep that edge
                                    // fixed.
                                    cci.HasTop = !rangeItem.IsColumnRelative;
                                    cci.HasLeft = !rangeItem.IsLastColumnRelative;
                                    cci.HasBottom = !rangeItem.IsRowRelative;
                                    cci.HasRight = !rangeItem.IsLastRowRelative;
                                    vb.rectRanges.Add(cci);
                                }
                            }
                        }
                    }
                }
            }
            foreach (SheetRanges Nameti in b.RangeGroups)
            {
                SheetRanges vo2 = null;
                IWorksheet3 eh = Nameti.sheetScope as IWorksheet3;
                if (eh == null)
                {
                    eh = a;
                }
                if (!dictionary.TryGetValue(eh, out vo2))
                {
                    vo2 = new SheetRanges { sheetScope = eh };
                    dictionary.Add(eh, vo2);
                }
                vo2.anchorRanges.AddRange(Nameti.anchorRanges);
                vo2.spanRanges.AddRange(Nameti.spanRanges);
                vo2.rectRanges.AddRange(Nameti.rectRanges);
            }
            return dictionary.Values.ToList();
        }
        /// <summary>
        /// Flattens the references of body b: positive-index references reached through defined
        /// names, resolved span references, then the body's own cell references. Any exception ends
        /// collection and returns what was gathered so far.
        /// </summary>
        public static IList<CellReference> GetCellRefs(IWorksheet3 a, FormulaBody b) {
            List<CellReference> result = new List<CellReference>();
            try
            {
                if (b.ExtraRefs != null)
                {
                    foreach (SheetRemapper referencedInfo in b.ExtraRefs)
                    {
                        ViewState2 eh = (referencedInfo.Sheet ?? a).Calculator.FindSheet(referencedInfo.Tag);
                        if (eh == null)
                        {
                            eh = a.Workbook.CalcEngine.FindSheet(referencedInfo.Tag);
                        }
                        foreach (var item in EnumerateNameRefs(a, eh, null))
                        {
                            if (item.SheetIndex > 0)
                            {
                                result.Add(item);
                            }
                        }
                    }
                }
                if (b.Spans != null)
                {
                    foreach (FormulaRef nameOfTheDependentModule in b.Spans)
                    {
                        var item = a.Workbook.ResolveReference(nameOfTheDependentModule.SheetIndex, nameOfTheDependentModule.SheetName, nameOfTheDependentModule.LocalName);
                        result.Add(item);
                    }
                }
                foreach (CellReference item in b.CellRefs)
                {
                    result.Add(item);
                }
            }catch (Exception){
            }
            return result;
        }
        /// <summary>
        /// Yields the ranges a defined name stands for, following the names it depends on
        /// recursively; the visited set c stops each name from being entered twice, so cycles end.
        /// Missing sheet names are filled with sheet a's name, and positive-index dependencies are
        /// resolved through the workbook and yielded unless they are errors.
        /// </summary>
        private static IEnumerable<CellReference> EnumerateNameRefs(IWorksheet3 a, ViewState2 b, HashSet<ViewState2> c = null) {
            if (b == null) {
                yield break;
            }
            if (c == null) {
                c = new HashSet<ViewState2>();
            }
            if (c.Contains(b)) {
                yield break;
            }
            c.Add(b);
            var jcValue = b.Extra as CalcReferenceBase;
            if (jcValue != null) {
                if (jcValue.RefKind != ReferenceKind2.Reference) {
                    yield break;
                }
                foreach (var jvRange in jcValue.Ranges) {
                    CellReference reference = jvRange;
                    if (string.IsNullOrEmpty(reference.SheetName)) {
                        reference.SheetName = a.Name;
                    }
                    yield return reference;
                }
            } else {
                var jcValue2 = b.Extra as Formula2;
                if (jcValue2 == null) {
                    yield break;
                }
                var rangeModels = jcValue2.Graph.Values;
                foreach (var rangeModel1 in rangeModels) {
                    if (rangeModel1.RefKind != ReferenceKind2.Reference) {
                        continue;
                    }
                    foreach (var rangeModel2 in rangeModel1.Ranges) {
                        CellReference reference = rangeModel2;
                        if (string.IsNullOrEmpty(reference.SheetName)) {
                            reference.SheetName = a.Name;
                        }
                        yield return reference;
                    }
                }
                foreach (var refInfo in jcValue2.Graph.Dependencies) {
                    ViewState2 jb4 = null;
                    IWorksheet3 currentSheet = a;
                    if (refInfo.SheetIndex > 0) {
                        CellReference reference = currentSheet.Workbook.ResolveReference(refInfo.SheetIndex, refInfo.SheetName, refInfo.LocalName);
                        if (!reference.IsError) {
                            yield return reference;
                        }
                        continue;
                    }
                    if (!string.IsNullOrEmpty(refInfo.SheetName)) {
                        currentSheet = currentSheet.Workbook.Sheets[refInfo.SheetName];
                        jb4 = currentSheet.Calculator.FindSheet(refInfo.LocalName);
                    } else {
                        jb4 = currentSheet.Calculator.FindSheet(refInfo.LocalName);
                        if (jb4 == null) {
                            jb4 = currentSheet.Workbook.CalcEngine.FindSheet(refInfo.LocalName);
                        }
                    }
                    // Names whose text starts with _xlfn.LAMBDA are skipped, so a function-valued
                    // name contributes no ranges.
                    if (jb4 == null || jb4.Text != null && jb4.Text.StartsWith("_xlfn.LAMBDA", StringComparison.OrdinalIgnoreCase)) {
                        continue;
                    }
                    foreach (var jb2 in EnumerateNameRefs(currentSheet, jb4, c)) {
                        yield return jb2;
                    }
                }
            }
        }

        public ITableSpec GetCellRecord(int a) {
            return this.DependencyGraph.GetBody(a);
        }
        public int GetNameId(string a, FormulaContext3 b) {
            return this.DependencyGraph.GetId(a, b);
        }
        /// <summary>
        /// Convenience overload that drops the text result.
        /// </summary>
        public void CalculateCell(SheetRange a) {
            string result = null;
            this.CalculateCell(a, out result);
        }
        /// <summary>
        /// On the scheduler's worker thread, a request made while a calculation is pending is
        /// dropped: cells on calcStack still marked Calculating go back to Dirty so they are
        /// computed again, the stack is emptied and result stays null. Other threads evaluate
        /// inside a calc scope.
        /// </summary>
        public void CalculateCell(SheetRange rf, out string result) {
            if (System.Threading.Thread.CurrentThread == this.CalcThread)
            {
                if (this.IsCalcPending)
                {
                    result = null;
                    if (this.calcStack != null && this.calcStack.Count > 0)
                    {
                        foreach (var value in this.calcStack)
                        {
                            CellValue4 calcInfo2 = value.Sheet.GetFormulaAt(value.Column, value.FormulaIndex);
                            if (calcInfo2.State == CalcState.Calculating)
                            {
                                calcInfo2.State = CalcState.Dirty;
                                value.Sheet.SetFormulaAt(value.Column, value.FormulaIndex, calcInfo2);
                            }
                        }
                        this.calcStack.Clear();
                    }
                    return;
                }
                CalculateCore(rf, out result);
            }
            else
            {
                using (this.CreateCalcScope(true, false)) {
                    CalculateCore(rf, out result);
                }
            }
        }
        /// <summary>
        /// Evaluates one formula cell and writes its value back, returning text only for the
        /// HYPERLINK case below. Does nothing when automatic calculation is off.
        /// </summary>
        public void CalculateCore(SheetRange ri, out string stringNoncell) 
        {
            stringNoncell = null;
            if (!IsAutoCalc) {
                return;
            }
            // With manual calculation as default and no recalculation in progress, the single cell
            // is not evaluated on its own: pending edits are committed once (the static flag stops
            // CommitAll from re-entering itself) and the whole workbook is recalculated; RecalcAll
            // sets IsRecalculating, so nested calls take the normal path.
            if (this.DefaultManualCalc && !this.IsRecalculating)
            {
                if (!committing)
                {
                    committing = true;
                    try
                    {
                        Workbook3.CommitAll();
                    }
                    finally
                    {
                        committing = false;
                    }
                }
                RecalcAll(false);
                return;
            }
            else if (this.calcOverflow || this.interruptRequested) {
                return;
            }
            // Nesting is capped at 50. The cell that would exceed it is not pushed, and the
            // overflow flag makes every caller up the chain skip its write and leave its cell on
            // calcStack for the drain below.
            if (this.calcDepth >= 50)
            {
                this.calcOverflow = true;
                return;
            }

            this.calcStack.Push(ri);
            this.calcDepth++;
            BeginNest();
            try {
                CellValue4 calcInfo = ri.Sheet.GetFormulaAt(ri.Column, ri.FormulaIndex);
                // Cells already calculating, iterating or waiting on an async result keep their
                // state, so a re-entry on a circular reference does not reset it.
                if (calcInfo.State != CalcState.Calculating && calcInfo.State != CalcState.Interative && calcInfo.State != CalcState.AsyncWait)
                {
                    calcInfo.State = CalcState.Calculating;
                    ri.Sheet.SetFormulaAt(ri.Column, ri.FormulaIndex, calcInfo);
                }
                FormulaBody murphyOperatorWizardModel = DependencyGraph.GetBody(calcInfo.Index);

                CellRange4 incepPage = CellRange4.Empty;
                // An array formula needs the area that holds this cell: inside a batch the sheet
                // gives it directly, otherwise the areas of this formula id are searched for the
                // one containing the cell.
                if (murphyOperatorWizardModel.IsArrayFormula)
                {
                    if (this.IsInBatch)
                    {
                        incepPage = ri.Sheet.GetArea(ri.Row, ri.Column);
                    }
                    else
                    {
                        foreach (CellRange4 incheckoutpage in ri.Sheet.GetArea(calcInfo.Index))
                        {
                            if (incheckoutpage.ContainsCell(ri.Column, ri.Row))
                            {
                                incepPage = incheckoutpage;
                                break;
                            }
                        }
                    }
                }

                FunctionToken cModel2 = murphyOperatorWizardModel.Parsed.Root as FunctionToken;
                bool flag = false;
                if (cModel2 != null)
                {
                    // A HYPERLINK root evaluated through an array request returns its text through
                    // the out parameter instead of writing the cell.
                    if (cModel2.FunctionName == "HYPERLINK")
                    {
                        flag = ri.IsArray;
                    }
                }

                CalcValue hyperlinkCall = default(CalcValue);
                CellMatrix defferedCall = null;
                bool isAsyncWait;
                // Dynamic-array formulas evaluate to a matrix; when the body has no marked nodes
                // the top-left value is used as a plain scalar result instead.
                if (murphyOperatorWizardModel.IsDynamicArray)
                {
                    defferedCall = ri.Sheet.Calculator.GetCellMatrix(calcInfo.Index, ri.Row, ri.Column, out isAsyncWait, flag, null);
                    if (!murphyOperatorWizardModel.HasMarkedNodes)
                    {
                        hyperlinkCall = defferedCall[0, 0];
                        defferedCall = null;
                    }
                }
                else {
                    hyperlinkCall = ri.Sheet.Calculator.GetCellCalcValue(calcInfo.Index, ri.Row, ri.Column, incepPage, out isAsyncWait, flag, null);
                }
                if (!this.calcOverflow)
                {
                    if (!this.interruptRequested)
                    {
                        // An iterating numeric cell whose value moves by at least IterationDelta
                        // flags another round; with delta 0.001, a move from 10 to 10.0005 does
                        // not, a move to 10.002 does. An empty (zero) kind counts as numeric.
                        if (calcInfo.State == CalcState.Interative && hyperlinkCall.Type == ValueKind2.Number && (calcInfo.Kind == ValueKind2.Number || (int)calcInfo.Kind == 0)) {
                            if (Math.Abs(hyperlinkCall.NumberValue - calcInfo.GetNumber()) >= this.IterationDelta) {
                                this.iterationChanged = true;
                            }
                        }
                        
                        if (defferedCall != null) {
                            if (isAsyncWait) {
                                calcInfo.State = CalcState.AsyncWait;
                                calcInfo.HasChanged = true;
                            }
                            ri.Sheet.SetDynamicFormula(ri.Row, ri.Column, ri.FormulaIndex, calcInfo, defferedCall);
                        } else if (flag) {
                            if (hyperlinkCall.Type == ValueKind2.Text) {
                                if (hyperlinkCall.TextIndex >= 0)
                                {
                                    stringNoncell = this.Workbook3.StringTable.GetString(hyperlinkCall.TextIndex);
                                }
                                else
                                {
                                    stringNoncell = hyperlinkCall.TextValue;
                                }
                            }
                        } else {
                            hyperlinkCall.WriteToCellWithContext(ref calcInfo, this.Workbook3.StringTable, this.Workbook3.ObjectTable);
                            if (isAsyncWait) {
                                calcInfo.State = CalcState.AsyncWait;
                                calcInfo.HasChanged = true;
                            }
                            ri.Sheet.SetFormulaAt(ri.Column, ri.FormulaIndex, calcInfo);
                        }
                    }
                    // Popped only when no overflow occurred; an interrupted cell is popped without
                    // its result being written.
                    this.calcStack.Pop();
                }
                
                // Only the outermost call drains what the cap left behind, deepest first, clearing
                // the overflow flag before each, so a chain longer than 50 is finished in pieces
                // rather than abandoned.
                if (this.calcDepth == 1)
                {
                    while (this.calcStack.Count > 0)
                    {
                        this.calcOverflow = false;
                        string value2;
                        this.CalculateCell(this.calcStack.Pop(), out value2);
                    }
                }
            }
            finally {
                // Runs even on exceptions, so depth and nest stay balanced. Back at depth zero the
                // overflow flag is cleared, and the interrupt flag too unless iteration is under
                // way.
                this.calcDepth--;
                if (this.calcDepth == 0) {
                    this.calcOverflow = false;
                    if (!this.iterating)
                    {
                        interruptRequested = false;
                    }
                }
                EndNest();
            }
        }
        /// <summary>
        /// Returns true as soon as one sheet's IsNotDirty reports true, false when none does or the
        /// workbook has no sheets.
        /// </summary>
        public bool HasDirtySheets() {
            foreach (IWorksheet3 sheet in this.Workbook3.Sheets) {
                if (((WorksheetCalc)sheet.Calculator).IsNotDirty())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Recalculates every sheet from GetSheets(true) inside a locked scope, with the workbook
        /// cache on for the pass only. With manual calculation as default, CalcAll then runs the
        /// iteration rounds. The finally block turns the cache and IsRecalculating off again on
        /// every exit, early return included.
        /// </summary>
        public void RecalcAll(bool bUseThread) {
            using (this.CreateCalcScope(true, true))
            { 
                if (!this.IsAutoCalc)
                {
                    return;
                }
                this.IsRecalculating = true;
                try
                {
                    this.Workbook3.Cache.IsEnabled = true;
                    foreach (IWorksheet3 sheet in this.Workbook3.GetSheets(true))
                    {
                        sheet.Calculator.Recalculate(bUseThread);
                    }
                    if (this.DefaultManualCalc)
                    {
                        this.CalcAll();
                    }
                    return;
                }
                finally {
                    this.Workbook3.Cache.IsEnabled = false;
                    this.IsRecalculating = false;
                }
            }
        }
        /// <summary>
        /// Marks which defined names are used: every name starts false and is set true when any
        /// formula entry or watch reaches it, directly or through other names. Names beginning with
        /// _xlchart are marked used regardless of formulas.
        /// </summary>
        public Dictionary<StringPairKey, bool> GetUsedNames() {
            Dictionary<StringPairKey, bool> dictionary = CreateNameUsage();
            foreach (IWorksheet3 sheet in this.Workbook3.Sheets) {
                string name = sheet.Name;
                foreach (var v in ((WorksheetCalc)sheet.Calculator).FormulaEntries.Values )
                {
                    MarkUsedNames(v.Body.Parsed, dictionary, name);
                }
                foreach (var v in ((WorksheetCalc)sheet.Calculator).Watches)
                {
                    MarkUsedNames(v.Body.Parsed, dictionary, name);
                }
            }
            if (dictionary != null)
            {
                List<StringPairKey> list = new List<StringPairKey>();
                foreach (KeyValuePair<StringPairKey, bool> keyValuePair in dictionary)
                {
                    if (keyValuePair.Key != null && keyValuePair.Key.First != null && keyValuePair.Key.First.StartsWith("_xlchart"))
                    {
                        list.Add(keyValuePair.Key);
                    }
                }
                foreach (StringPairKey key in list)
                {
                    dictionary[key] = true;
                }
            }
            return dictionary;
        }
        /// <summary>
        /// Workbook-scope names are keyed with a null sheet and sheet-scope names with their
        /// sheet's name, so the same caption on two sheets gives separate entries.
        /// </summary>
        private Dictionary<StringPairKey, bool> CreateNameUsage() {
            Dictionary<StringPairKey,bool> dictionary  =new Dictionary<StringPairKey,bool>();
            foreach (var jb3 in Workbook){
                StringPairKey jl = new StringPairKey(jb3.Caption, null);
                dictionary.Add(jl, false);
            }
            foreach (IWorksheet3 sheet in Workbook3.Sheets){
                foreach (var jb2 in sheet.Calculator.Workbook){
                    StringPairKey jl2 = new StringPairKey(jb2.Caption, sheet.Name);
                    dictionary.Add(jl2, false);
                }
            }
            return dictionary;
        }
        /// <summary>
        /// Uses the cached parsed tree when there is one, otherwise parses the name's text in
        /// defined-name context without storing the result.
        /// </summary>
        private ArrayFormulaAnalyzer GetNameDefinition(StringPairKey jl) {
            ViewState2 jb;
            if (string.IsNullOrEmpty(jl.Second)) {
                jb = Workbook[jl.First];
            }
            else {
                jb = Workbook3.Sheets[jl.Second].Calculator.Workbook[jl.First];
            }
            ArrayFormulaAnalyzer jc;
            if (jb.Value != null) {
                jc = (ArrayFormulaAnalyzer)jb.Value;
            }
            else {
                FormulaOptions2 cEnv = new FormulaOptions2(Workbook3, 0, 0, FormulaContext3.DefinedName, false, false, false, false, null);
                jc = ParseAndCache(jb.Text, cEnv);
            }
            return jc;
        }
        /// <summary>
        /// Each name is walked into at most once, since its flag is set before recursing, which
        /// also ends cycles between names. Prefixed tokens are LET/LAMBDA variables and are
        /// skipped. An unqualified name is tried at workbook scope first, then as a name of the
        /// sheet being scanned; a qualified name must match an existing entry.
        /// </summary>
        private void MarkUsedNames(ArrayFormulaAnalyzer ast,Dictionary<StringPairKey,bool> dictionary,string sheetName)
        {
            foreach (NameToken dy in ast.GetNodes<NameToken>())
            {
                if (!dy.NeedsPrefix)
                {
                    StringPairKey jl = new StringPairKey(dy.Name, dy.SheetName);
                    bool flag = false;
                    if (string.IsNullOrEmpty(dy.SheetName))
                    {
                        if (dictionary.ContainsKey(jl))
                        {
                            flag = dictionary[jl];
                        }
                        else
                        {
                            jl.Second = sheetName;
                            if (!dictionary.ContainsKey(jl))
                            {
                                continue;
                            }
                            flag = dictionary[jl];
                        }
                    }
                    else if (!dictionary.ContainsKey(jl))
                    {
                        continue;
                    }
                    else
                    {
                        flag = dictionary[jl];
                    }
                    if (!flag)
                    {
                        dictionary[jl] = true;
                        ArrayFormulaAnalyzer jb = GetNameDefinition(jl);
                        MarkUsedNames(jb, dictionary, sheetName);
                    }
                }
            }
        }
        /// <summary>
        /// Iterates circular references: every sheet enters interactive mode, then up to
        /// IterationLimit rounds refresh interactive cells, stopping early when a round moves no
        /// value by IterationDelta or more. With the defaults, at most 100 rounds stopping once all
        /// changes stay below 0.001. IsImporting is true only during the rounds, so InvalidateCalc
        /// is ignored there.
        /// </summary>
        public void CalcAll() {
            if (!this.IsAutoCalc)
            {
                return;
            }

            foreach (IWorksheet3 sheet in this.Workbook3.GetSheets(true)) {
                sheet.Calculator.BeginInteractive();
            }
            this.IsImporting = true;

            try {
                for (int index = 0; index < this.IterationLimit; index++)
                {
                    this.iterationChanged = false;
                    foreach (IWorksheet3 sheet in this.Workbook3.GetSheets(true)) {
                        sheet.Calculator.RefreshInteractiveCells();
                    }
                    if (!this.iterationChanged) {
                        break;
                    }
                }
            } finally {
                this.IsImporting = false;
            }

            foreach (IWorksheet3 sheet in this.Workbook3.GetSheets(true)) {
                sheet.Calculator.EndInteractive();
            }
        }
        public void ResetCache() {
            this.DependencyGraph.ClearCaches();
        }
        /// <summary>
        /// Ignored while importing. Otherwise, during iteration or while any cell is
        /// mid-calculation, the interrupt flag stops CalculateCore from writing results, and each
        /// stacked cell is put in the iterative state, so CalculateCore keeps that state on
        /// re-entry and applies the IterationDelta check to it.
        /// </summary>
        public void InvalidateCalc() {
            if (this.IsImporting) {
                return;
            }
            if (this.iterating) {
                this.interruptRequested = true;
            }
            if (this.calcStack.Count > 0) {
                this.interruptRequested = true;
                foreach (var value in this.calcStack) {
                    CellValue4 calcInfo2 = value.Sheet.GetFormulaAt(value.Column, value.FormulaIndex);
                    if (calcInfo2.State != CalcState.Interative) {
                        calcInfo2.State = CalcState.Interative;
                        value.Sheet.SetFormulaAt(value.Column, value.FormulaIndex, calcInfo2);
                    }
                }
            }
        }
        /// <summary>
        /// Stores the object in the workbook's object table; GetCachedValue reads it back by the
        /// returned id.
        /// </summary>
        public int GetObjectId(object a) {
            return this.Objects.Add(a, 1);
        }
        /// <summary>
        /// Cheap case-insensitive substring test for any key, so text that cannot contain a listed
        /// function name is returned before any parsing.
        /// </summary>
        private static bool ContainsAnyKey(string a, IReadOnlyDictionary<string, string> b) {
            if (b == null || string.IsNullOrEmpty(a)) {
                return false;
            }
            foreach (string key in b.Keys) {
                if (a.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Replaces calls of functions named in b with the mapped text, leaving the rest of the
        /// formula as typed. A leading "=" is removed for parsing and its length added back to each
        /// token's StartIndex, so offsets refer to the original string. Operators are skipped, and
        /// the lookup uses b's own comparer on the exact FunctionName. Each replaced span runs from
        /// StartIndex up to EndIndex.
        /// </summary>
        public string ReplaceFormulaText(string a, IReadOnlyDictionary<string, string> b, bool c, bool d) {
            if (!FormulaEngine.ContainsAnyKey(a, b)) {
                return a;
            }
            bool result = a.StartsWith("=", StringComparison.Ordinal);
            string formula = result ? a.Substring(1) : a;
            ArrayFormulaAnalyzer fooModel = this.ParseAndCache(formula, new FormulaOptions2(this.Workbook3, 0, 0, (d ? FormulaContext3.DefinedName : FormulaContext3.General), c, false, false, false, null));
            List<TextReplacement> replaceAstList = new List<TextReplacement>();
            foreach (var eModel in fooModel.GetNodes<FunctionToken>()) {
                if (eModel.IsOperator) {
                    continue;
                }
                string text;
                if (b.TryGetValue(eModel.FunctionName, out text)) {
                    short col = eModel.StartIndex;
                    int equalsOffset = (result) ? 1 : 0;
                    int length = eModel.EndIndex - (int)col;
                    var v = new TextReplacement {
                        Start = (int)col + equalsOffset,
                        Length = length,
                        Text = text
                    };
                    replaceAstList.Add(v);
                }
            }
            // With no matching call the original string is returned, not a reformatted one.
            if (replaceAstList.Count < 1) {
                return a;
            }
            // Applied from the highest start down so earlier edits do not shift offsets still to
            // be used; for hits at 1 and 10, the one at 10 is replaced first.
            replaceAstList.Sort(TextReplacement.CompareDescending);
            StringBuilder stringBuilder = new StringBuilder(a);
            foreach (var replaceAst in replaceAstList) {
                stringBuilder.Remove(replaceAst.Start, replaceAst.Length);
                stringBuilder.Insert(replaceAst.Start, replaceAst.Text);
            }
            return stringBuilder.ToString();
        }
        /// <summary>
        /// Creates the scheduler if none exists yet, then waits until it is idle.
        /// </summary>
        public void ResetThreadState() {
            this.CalcPass.WaitIdle();
        }
        /// <summary>
        /// One pending text edit for ReplaceFormulaText: remove Length characters at Start and
        /// insert Text there.
        /// </summary>
        private struct TextReplacement {
            public int Start { get; set; }

            public int Length { get; set; }

            public string Text { get; set; }

            /// <summary>
            /// Orders by Start descending; equal starts compare as 0, so their relative order after
            /// sorting is not fixed.
            /// </summary>
            public static int CompareDescending(TextReplacement a, TextReplacement b) {
                if (a.Start == b.Start) {
                    return 0;
                } else if (a.Start > b.Start) {
                    return -1;
                }
                return 1;
            }
        }
    }
}
