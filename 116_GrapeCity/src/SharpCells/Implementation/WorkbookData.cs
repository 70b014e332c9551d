/*
 * Holds a workbook's in-memory model and moves it to and from compound-document storage through
 * the BIFF read and write directors. Worksheets and charts sit in ordered lists, and dictionaries
 * keyed by sheet name track the same objects. Every add, delete and rename runs under one lock and
 * keeps the lists and dictionaries in step. New sheet names come from a prefix plus a counter, and
 * new sheets and charts draw their indexes from a shared counter. Style, font, number-format,
 * cell-format, image and external-link tables are each created on first access.
 */
using System;
using System.IO;
using System.Globalization;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Text;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.SharpCells.Implementation
{
    using Internal = GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal;

    /// <summary>
    /// Internal use only.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class WorkbookData : Internal.ISheetNameSource, ExternalData.IWorkbookDataProvider
    {
        #region Fields
        /// <summary>
        /// Save passes this value to the serialization manager. The FileFormat setter accepts only
        /// two formats.
        /// </summary>
        private FileFormat _fileFormat = FileFormat.WorkbookNormal;
        private StyleTable styleTable;
        public bool Protect;
        public bool WindowProtect;
        public string WriteAccess = "";
        public string Name = "Book1";
        internal string codeName = "ThisWorkbook";

        /// <summary>
        /// Sheets holds worksheets and charts together, in insertion order. Worksheets and Charts
        /// each hold a subset of it, and each of the three lists has a name-keyed dictionary
        /// holding the same objects.
        /// </summary>
        public IList<SheetData> Sheets { get; } = new List<SheetData>();
        internal IList<Charts.ChartData> Charts { get; } = new List<Charts.ChartData>();
        public IList<WorksheetData> Worksheets { get; } = new List<WorksheetData>();
        private IDictionary<string, SheetData> _sheetsByNames { get; } = new Dictionary<string, SheetData>();
        private IDictionary<string, Charts.ChartData> _chartsByNames { get; } = new Dictionary<string, Charts.ChartData>() ;
        private IDictionary<string, WorksheetData> _worksheetsByNames { get; } = new Dictionary<string, WorksheetData>();
        public ArrayList Windows { get; } = new ArrayList();
        public SortedList Names { get; } = new SortedList();
        public string Path = string.Empty;

        /// <summary>
        /// The prefix for generated sheet names, so "Sheet" plus a number gives "Sheet1", "Sheet2"
        /// and so on.
        /// </summary>
        private string _sheetName = "Sheet";
        /// <summary>
        /// The next sheet index. AddWorksheet and AddChart both draw from it, so a worksheet and a
        /// chart never get the same new index.
        /// </summary>
        private int _sheetCounter = 1;
        /// <summary>
        /// The numeric suffix for the next generated name. It is reset when no worksheets remain,
        /// and recomputed by UpdatePageNameIndex.
        /// </summary>
        private int _nameCounter = 1;

        /// <summary>
        /// Guards the sheet lists and name dictionaries. Monitor locks are reentrant, so
        /// AddWorksheet can call GetNextName, and DeleteAllWorksheets can call DeleteWorksheet,
        /// while already holding it.
        /// </summary>
        private readonly object _sync = new object();
        #endregion

        public WorkbookData()
        {
            // A hash of 0 means no write-protect password is set.
            WriteProtectPasswordHash = 0;
            ReadOnlyRecommended = false;
        }

        public void Save(Stream workbookStream)
        {
            // Writes the whole workbook into the given stream, in the format held in _fileFormat.
            var workbookWriter = new Biff.WorkbookWriteDirector(new Biff.Biff8.WorkbookBuilder());
            var workbookContext = new Biff.WorkbookContext(null){ Workbook = this };
            workbookWriter.Compose(Biff.SerializationManager.GetManager(_fileFormat, workbookStream), workbookContext);
        }

        public void SaveToStream(Stream stream, Uri uri)
        {
            // Forces a full collection and waits for pending finalizers. It then collects again so
            // objects released by those finalizers are reclaimed before the save.
            GC.Collect(GC.MaxGeneration);
            GC.WaitForPendingFinalizers();
            GC.Collect(GC.MaxGeneration);

            CompoundDocument.IStorage storage = CompoundDocument.Managed.Storage.CreateStorage();
            Stream workbookStream = null;
            // An absolute URI is unescaped, so "%20" becomes a space. A relative URI is used as
            // written. Name and Path are taken from the result before saving.
            string filePath = uri.IsAbsoluteUri ? Uri.UnescapeDataString(uri.AbsolutePath) : uri.ToString();
            Name = System.IO.Path.GetFileNameWithoutExtension(filePath);
            this.Path = System.IO.Path.GetDirectoryName(filePath);

            // If a "Workbook" stream cannot be created, an existing one is opened. Any failure to
            // open is ignored. Only when both attempts fail is the creation error wrapped and
            // thrown.
            try
            {
                workbookStream = storage.CreateStream("Workbook");
            }
            catch (Exception e)
            {
                try { workbookStream = storage.OpenStream("Workbook"); }
                catch { }
                if (workbookStream == null)
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.GetString("FileFormatError"), "workbook stream"), e);
            }

            this.Save(workbookStream);

            // The workbook is first written into the in-memory storage, and only then is the
            // storage copied to the output stream.
            storage.WriteToStream(stream);
        }

        public void SaveAs(string filename)
        {
            GC.Collect(GC.MaxGeneration);
            GC.WaitForPendingFinalizers();
            GC.Collect(GC.MaxGeneration);

            Name = System.IO.Path.GetFileNameWithoutExtension(filename);
            this.Path = System.IO.Path.GetDirectoryName(filename);
            // The storage is bound to the file path itself, so the data goes to the file rather
            // than to a caller's stream. The Close call at the end finishes it.
            var storage = CompoundDocument.Managed.Storage.CreateStorage(filename);
            Stream workbookStream = null;
            try { workbookStream = storage.CreateStream("Workbook"); }
            catch (Exception e)
            {
                try { workbookStream = storage.OpenStream("Workbook"); }
                catch { }
                if (workbookStream == null)
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.GetString("FileFormatError"), "workbook stream"), e);
            }

            this.Save(workbookStream);

            storage.Close();
        }

        /// <summary>
        /// Because of the Conditional attribute, the compiler drops every call to this method
        /// outside DEBUG builds.
        /// </summary>
        [Conditional("DEBUG")]
        private static void DebugAssemblyResourceNames()
        {
            Array.ForEach(Assembly.GetExecutingAssembly().GetManifestResourceNames(), s => Debug.WriteLine(s));
        }
        
        /// <summary>
        /// Opens the file's storage and reads its "Workbook" stream into a new WorkbookData.
        /// Runtime optimization is turned on for the number-format, cell-format and font tables
        /// before reading starts. After the read, ReadOnly and Path are set, and Name is set again
        /// from the file name, replacing whatever the read left there.
        /// </summary>
        public static WorkbookData Open(string filename, bool readOnly)
        {
            CompoundDocument.IStorage storage = CompoundDocument.Managed.Storage.OpenStorage(filename, readOnly);
            Stream workbookStream = storage.OpenStream("Workbook");
            var workbookReadDirector = new Biff.WorkbookReadDirector(new Biff.WorkbookReader());
            var workbookContext = new Biff.WorkbookContext(null);
            workbookContext.Workbook = new WorkbookData();
            workbookContext.Workbook.Name = System.IO.Path.GetFileNameWithoutExtension(filename);

            var optimizeEnabled = true;
            workbookContext.Workbook.NumberFormatTable.RuntimeOptimization = optimizeEnabled;
            workbookContext.Workbook.XfTable.RuntimeOptimization = optimizeEnabled;
            workbookContext.Workbook.FontTable.RuntimeOptimization = optimizeEnabled;
            
            workbookReadDirector.Read(Biff.SerializationManager.GetManager(FileFormat.WorkbookNormal, workbookStream), workbookContext);

            storage.Close();
            workbookContext.Workbook.ReadOnly = readOnly;
            workbookContext.Workbook.Path = System.IO.Path.GetDirectoryName(filename);
            workbookContext.Workbook.Name = System.IO.Path.GetFileNameWithoutExtension(filename);

            return workbookContext.Workbook;
        }

        /// <summary>
        /// Any value other than the two accepted formats throws ArgumentException and leaves the
        /// current format unchanged.
        /// </summary>
        public FileFormat FileFormat
        {
            get { return _fileFormat; }
            set
            {
                if (value == FileFormat.Excel7 || value == FileFormat.WorkbookNormal)
                    _fileFormat = value;
                else throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.GetString("UnsupportedBiff"), "setting file format"));
            }
        }

        /// <summary>
        /// Created on first access and then reused for the life of the workbook.
        /// </summary>
        internal StyleTable StyleTable
        {
            get
            {
                if (styleTable == null)
                    styleTable = new StyleTable(this);
                return styleTable;
            }
        }
        
        /// <summary>
        /// Null or empty values are ignored, so the prefix is never blank.
        /// </summary>
        internal string SheetName
        {
            get
            {
                return _sheetName;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    _sheetName = value;
            }
        }
        
        /// <summary>
        /// Uses the next generated name, which advances _nameCounter.
        /// </summary>
        public WorksheetData AddWorksheet()
        {
            return AddWorksheet(GetName());
        }
        
        /// <summary>
        /// Adds a worksheet, or replaces one that has the same name. A null or empty name, or one
        /// equal to the prefix, gets a generated name. Any other name goes through GetNextName. For
        /// example, if a sheet "Data" already exists, adding "Data" renames the old sheet to
        /// "Data1" and adds "Data2". A replaced sheet keeps its index, and its old object is
        /// removed from both lists before the new one is appended. The event is raised with a null
        /// old name, inside the lock.
        /// </summary>
        public WorksheetData AddWorksheet(string name, int? order)
        {
            lock (_sync)
            {
                var sheetName = string.IsNullOrEmpty(name) || name == _sheetName ? GetName(order) : GetNextName(name);
                WorksheetData worksheetData = GetWorksheetData(sheetName);
                if (RightToleft)
                {
                    worksheetData.Windows.Add(new Window2Data(){ Arabic = true});
                }

                if (_sheetsByNames.ContainsKey(sheetName))
                {
                    Sheets.Remove(_sheetsByNames[sheetName]);
                }
                Sheets.Add(worksheetData);
                _sheetsByNames[worksheetData.Name] = worksheetData;
                
                if (_worksheetsByNames.ContainsKey(sheetName))
                {
                    Worksheets.Remove(_worksheetsByNames[sheetName]);
                }
                Worksheets.Add(worksheetData);
                _worksheetsByNames[worksheetData.Name] = worksheetData;

                OnSheetNameChanged(new NameChangedEventArgs(null, worksheetData.Name));
                return worksheetData;
            }
        }

        public WorksheetData AddWorksheet(string name)
        {
            return AddWorksheet(name, null);

        }

        /// <summary>
        /// With no order given, the counter supplies the number and then advances. It first resets
        /// to 1 if there are no worksheets. With an order given, that number is used and the
        /// counter does not move. So with prefix "Sheet" and counter 3, the result is "Sheet3" and
        /// the counter becomes 4, while an order of 7 gives "Sheet7" and leaves the counter at 3.
        /// </summary>
        private string GetName(int? order = null)
        {
            int number;

            if (order is null)
            {
                if (this.Worksheets.Count == 0)
                {
                    _nameCounter = 1;
                }
                number = _nameCounter++;
            }
            else
            {
                number = order.Value;
            }

            var result = string.Format(CultureInfo, "{0}{1}", _sheetName, number);
            return result;
        }
        
        /// <summary>
        /// A name already in use keeps that sheet's index. Only a new name consumes a value from
        /// _sheetCounter.
        /// </summary>
        private WorksheetData GetWorksheetData(string name)
        {
            int index;
            if (!_sheetsByNames.ContainsKey(name))
                index = _sheetCounter++;
            else
                index = _sheetsByNames[name].Index;
            return new WorksheetData(this, index, name);
        }

        /// <summary>
        /// The chart's name and index both come from the current sheet counter, so a counter of 4
        /// gives "Chart4" at index 4. Dictionary.Add throws if that name is already present in
        /// either dictionary.
        /// </summary>
        internal Charts.ChartData AddChart()
        {
            lock (_sync)
            {
                var chart = new Charts.ChartData(this, _sheetCounter, string.Format(CultureInfo, "Chart{0}", _sheetCounter));
                Charts.Add(chart);
                _chartsByNames.Add(chart.Name, chart);
                Sheets.Add(chart);
                _sheetsByNames.Add(chart.Name, chart);                
                _sheetCounter++;
                OnSheetNameChanged(new NameChangedEventArgs(null, chart.Name));
                return chart;
            }
        }

        /// <summary>
        /// Rekeys the three dictionaries only; the lists hold the objects themselves and need no
        /// change. An old name missing from a dictionary leaves that dictionary untouched.
        /// </summary>
        public void OnSheetNameChanged(string oldName, string newName)
        {
            lock (_sync)
            {
                if (_worksheetsByNames.TryGetValue(oldName, out var worksheetData))
                {
                    _worksheetsByNames.Remove(oldName);
                    _worksheetsByNames[newName] = worksheetData;
                }

                if (_chartsByNames.TryGetValue(oldName, out var chart))
                {
                    _chartsByNames.Remove(oldName);
                    _chartsByNames[newName] = chart;
                }

                if (_sheetsByNames.TryGetValue(oldName, out var sheetData))
                {
                    _sheetsByNames.Remove(oldName);
                    _sheetsByNames[newName] = sheetData;
                }
            }
        }

        /// <summary>
        /// Searches the Worksheets list in order and returns the first match. GetWorksheetByNames
        /// looks in the dictionary instead. Both return null when nothing matches.
        /// </summary>
        public WorksheetData GetWorksheet(string name)
        {
            lock (_sync)
            {
                foreach (WorksheetData worksheetData in Worksheets)
                {
                    if (worksheetData.Name == name)
                    {
                        return worksheetData;
                    }
                }

                return null;
            }
        }
        public WorksheetData GetWorksheetByNames(string name)
        {
            lock (_sync)
            {
                if (_worksheetsByNames.TryGetValue(name, out var worksheetData))
                {
                    return worksheetData;
                }

                return null;
            }
        }
        internal Charts.ChartData GetChart(string name)
        {
            lock (_sync)
            {
                foreach (var chart in Charts)
                {
                    if (chart.Name == name)
                    {
                        return chart;
                    }
                }

                return null;
            }
        }
        internal Charts.ChartData GetChartByNames(string name)
        {
            lock (_sync)
            {
                if (_chartsByNames.TryGetValue(name, out var chart))
                {
                    return chart;
                }

                return null;
            }
        }
        public SheetData GetSheetByNames(string name)
        {
            lock (_sync)
            {
                if (_sheetsByNames.TryGetValue(name, out var sheet))
                {
                    return sheet;
                }

                return null;
            }
        }
        /// <summary>
        /// Removes the worksheet from both lists and both dictionaries, then raises the event with
        /// a null new name.
        /// </summary>
        private void DeleteWorksheet(WorksheetData worksheet) 
        {
            lock (_sync)
            {
                Worksheets.Remove(worksheet);
                _worksheetsByNames.Remove(worksheet.Name);
                Sheets.Remove(worksheet);
                _sheetsByNames.Remove(worksheet.Name);
                OnSheetNameChanged(new NameChangedEventArgs(worksheet.Name, null));
            }
        }
        /// <summary>
        /// Walks backwards so that each removal does not shift the entries still to be visited.
        /// Afterwards, the index and name counters are recomputed from whatever sheets remain, such
        /// as charts.
        /// </summary>
        internal void DeleteAllWorksheets() 
        {
            lock (_sync)
            {
                for (var i = Worksheets.Count - 1; i >= 0; i--)
                {
                    DeleteWorksheet(Worksheets[i]);
                }
            }
            UpdateSheetCounterToMaxIndex();
            UpdatePageNameIndex();
        }
        internal void DeleteChart(Charts.ChartData chart) 
        {
            lock (_sync)
            {
                Charts.Remove(chart);
                _chartsByNames.Remove(chart.Name);
                Sheets.Remove(chart);
                _sheetsByNames.Remove(chart.Name);
            }
        }
        

        /// <summary>
        /// The next index follows the highest one still in use, so indexes 2 and 5 give 6, and an
        /// empty workbook gives 1.
        /// </summary>
        private void UpdateSheetCounterToMaxIndex()
        {
            lock (_sync)
            {
                if (Sheets.Count == 0)
                {
                    _sheetCounter = 1;
                    return;
                }

                var max = Sheets.Select(x => x.Index).Max();
                _sheetCounter = max + 1;
            }
        }
        /// <summary>
        /// Only names made of the prefix followed by digits count. For example, "Sheet1", "Sheet7"
        /// and "Data" give a next suffix of 8. If nothing matches, or there are no sheets, the
        /// suffix is 1.
        /// </summary>
        internal void UpdatePageNameIndex()
        {
            lock (_sync)
            {
                if (Sheets.Count == 0)
                {
                    _nameCounter = 1;
                    return;
                }

                {
                    var regExp = new Regex("^" + Regex.Escape(_sheetName) + @"\d+$");
                    var numbers = Sheets.Where(x => regExp.IsMatch(x.Name))
                        .Select(x =>
                        {
                            int number;
                            return int.TryParse(x.Name.Substring(_sheetName.Length), out number) ? number : 0;
                        });
                    _nameCounter = numbers.Any() ? numbers.Max() + 1 : 1;
                }
            }
        }
        
        /// <summary>
        /// If any sheet names are this name plus digits, the result is this name plus one more than
        /// the highest suffix, so "Data1" and "Data3" give "Data4". If only an exact match exists,
        /// that sheet is renamed with a "1" suffix and "2" is returned. Otherwise the name is
        /// returned unchanged.
        /// </summary>
        private string GetNextName(string name)
        {
            lock (_sync)
            {
                var regExp = new Regex("^" + Regex.Escape(name) + @"\d+$");
                var sheetDataList = Sheets.Where(x => regExp.IsMatch(x.Name)).ToList();
                if (sheetDataList.Any())
                {
                    int postfix = sheetDataList.Max(x => int.Parse(x.Name.Substring(name.Length))) + 1;
                    return name + postfix;
                }

                var sheetData = Sheets.FirstOrDefault(x => x.Name == name);
                if (sheetData != null)
                {
                    sheetData.Name += 1;
                    return name + 2;
                }
            }
            return name;
        }

        /// <summary>
        /// The named sheet gets a selected window: one is created if it has none, and its first
        /// window is marked selected if none is. Every other sheet has all its windows deselected.
        /// </summary>
        internal void SetSelectedSheet(string selectedSheetName)
        {
            lock (_sync)
            {
                foreach (var sheet in Sheets)
                {
                    if (sheet.Name == selectedSheetName)
                    {
                        if (sheet.Windows.Count == 0)
                        {
                            var window = new Window2Data();
                            window.Selected = true;
                            sheet.Windows.Add(window);
                        }
                        else if (sheet.Windows.All(x => x.Selected == false))
                            sheet.Windows[0].Selected = true;
                    }
                    else
                    {
                        foreach (var window in sheet.Windows)
                        {
                            window.Selected = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The culture used to format generated sheet and chart names.
        /// </summary>
        public CultureInfo CultureInfo = CultureInfo.InvariantCulture;

        internal Colors Colors
        {
            get
            {
                if (_colors == null)
                {
                    _colors = new Colors();
                }

                return _colors;
            }
        }
        private Colors _colors;

        private FontTable _fontTable;
        public FontTable FontTable
        {
            get
            {
                if (_fontTable == null)
                    _fontTable = new FontTable(this);
                return _fontTable;
            }
        }

        private NumberFormatTable _numberFormatTable;
        public NumberFormatTable NumberFormatTable
        {
            get
            {
                if (_numberFormatTable == null)
                    _numberFormatTable = new NumberFormatTable();
                return _numberFormatTable;
            }
        }

        private XfTable _xfTable;
        public XfTable XfTable
        {
            get
            {
                if (_xfTable == null)
                    _xfTable = new XfTable(this);
                return _xfTable;
            }
        }

        private StorageOfUnrecognizedRecords _storage;
        internal StorageOfUnrecognizedRecords Storage
        {
            get
            {
                if (_storage == null)
                    _storage = new StorageOfUnrecognizedRecords();
                return _storage;
            }
        }

        /// <summary>
        /// Set by Open from the caller's readOnly argument.
        /// </summary>
        public bool ReadOnly;
        /// <summary>
        /// The links to sheets that formulas and names refer to; a workbook that has none yet
        /// gets an empty set on first use.
        /// </summary>
        internal ExternalData.ExternalDataBlock ExternalData
        {
            // Built from a new, empty BIFF8 external-data set the first time it is read. A value
            // assigned through the setter replaces it.
            get
            {
                if (_externalData == null)
                    _externalData = new Biff.Biff8.ExternalData.Biff8ExternalData().ToExternalDataBlock(this);
                return _externalData;
            }
            set { _externalData = value; }
        }
        private ExternalData.ExternalDataBlock _externalData;
        internal DisplayDrawingObjects DisplayDrawingObjects { get; set; }
        internal ShapeGroupHelper MsoDrawingGroup;
        public bool ReadOnlyRecommended { get; set; }
        public string Password { get; set; }
        public string WritePassword { get; set; }
        public bool RightToleft { get; set; }

        /// <summary>
        /// Set by SetWriteProtectPassword.
        /// </summary>
        internal ushort WriteProtectPasswordHash { get; set; }

        /// <summary>
        /// Looks up the format's index in the number-format table and asks each worksheet to delete
        /// that index. Charts are not visited.
        /// </summary>
        public void DeleteNumberFormat(string format)
        {
            var tuple = NumberFormatTable[format];
            foreach (var worksheet in Worksheets)
            {
                worksheet.DeleteNumberFormat(tuple.Index);
            }
        }
        
        #region Events
        /// <summary>
        /// Fires when a sheet is added or removed.
        /// </summary>
        public event EventHandler<NameChangedEventArgs> SheetNameChanged;

        public event EventHandler<NameChangedEventArgs> NameNameChanged;

        internal void OnSheetNameChanged(NameChangedEventArgs e)
        {
            // Copying the delegate to a local first means a handler removed by another thread
            // between the null check and the call cannot cause a null reference.
            EventHandler<NameChangedEventArgs> sheetNameChanged = SheetNameChanged;
            if (sheetNameChanged != null)
            {
                sheetNameChanged(this, e);
            }
        }

        internal void OnNameNameChanged(NameChangedEventArgs e)
        {
            EventHandler<NameChangedEventArgs> nameNameChanged = NameNameChanged;
            if (nameNameChanged != null)
            {
                nameNameChanged(this, e);
            }
        }

        #endregion

        /// <summary>
        /// Forwards to the ISheetNameSource implementation, so both interfaces return the same
        /// list.
        /// </summary>
        string[] ExternalData.IWorkbookDataProvider.SheetNames
        {
            get { return ((Internal.ISheetNameSource)this).SheetNames; }
        }

        /// <summary>
        /// Returns the names in the order of the Sheets list, charts included.
        /// </summary>
        string[] Internal.ISheetNameSource.SheetNames
        {
            get
            {
                var result = new string[Sheets.Count];
                for (var i = 0; i < Sheets.Count; i++)
                {
                    result[i] = Sheets[i].Name;
                }
                return result;
            }
        }

        internal ShapeGroupHelper ShapeGroupHelper { get; set; }
        private ImageTable uniqueImages;
        
        internal ImageTable UniqueImages
        {
            get
            {
                if (uniqueImages == null)
                {
                    uniqueImages = new ImageTable();
                }

                return uniqueImages;
            }
        }


        /// <summary>
        /// Sets write protect password.
        /// </summary>
        internal void SetWriteProtectPassword(string password)
        {
            // A null or empty password stores 0, which means no password. Any other password is
            // hashed with SheetData.Hash.
            WriteProtectPasswordHash = string.IsNullOrEmpty(password) ? (ushort) 0 : SheetData.Hash(password);
        }
    }
}
