namespace Infragistics.Documents.Excel
{
    /// <summary>
    /// Holds the workbook's summary and document-summary strings. Every setter goes through a
    /// shared ChangeInfo entry, so validation and change notification work the same way for each
    /// property.
    /// </summary>
    public class DocumentProperties : IChangeInfoContext, IWorkbookProvider, ISheetProvider, System.ComponentModel.INotifyPropertyChanged, IRaisePropChangeEvent
    {
        /// <summary>
        /// These IDs index _ChangeInfos and must stay unique and below NextID, which sizes that
        /// array. A new property needs its own ID, with NextID moved past it.
        /// </summary>
        private const int AuthorID = 0;
        private const int CategoryID = 1;
        private const int CommentsID = 2;
        private const int CompanyID = 3;
        private const int KeywordsID = 4;
        private const int ManagerID = 5;
        private const int StatusID = 6;
        private const int SubjectID = 7;
        private const int TitleID = 8;
        private const int NextID = 9;

        /// <summary>
        /// Built once for the type. Every instance looks up its entry by ID instead of creating its
        /// own.
        /// </summary>
        private static readonly Infragistics.Documents.Excel.ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        private Workbook workbook;
        private string _author;
        private string _category;
        private string _comments;
        private string _company;
        private string _keywords;
        private string _manager;
        private string _status;
        private string _subject;
        private string _title;
        internal DocumentProperties(Workbook owner)
        {
            this.workbook = owner;
        }
        /// <summary>
        /// Author, Comments, Keywords, Subject and Title come from the summary set; Category,
        /// Company, Manager and Status come from the document summary set. The cast to string
        /// passes null through but throws for any other non-string value.
        /// </summary>
        internal void Load(
            Infragistics.Documents.Core.StructuredStorage.FileTypes.SummaryInformation summaryInformation,
            Infragistics.Documents.Core.StructuredStorage.FileTypes.DocumentSummaryInformation documentSummaryInformation)
        {
            string author = (System.String)summaryInformation.Properties[Core.StructuredStorage.FileTypes.SummaryPropertyType.Author];
            string category = (System.String)documentSummaryInformation.Properties[Core.StructuredStorage.FileTypes.DocumentSummaryPropertyType.Category];
            string comments = (System.String)summaryInformation.Properties[Core.StructuredStorage.FileTypes.SummaryPropertyType.Comments];
            string company = (System.String)documentSummaryInformation.Properties[Core.StructuredStorage.FileTypes.DocumentSummaryPropertyType.Company];
            string keywords = (System.String)summaryInformation.Properties[Core.StructuredStorage.FileTypes.SummaryPropertyType.Keywords];
            string manager = (System.String)documentSummaryInformation.Properties[Core.StructuredStorage.FileTypes.DocumentSummaryPropertyType.Manager];
            string subject = (System.String)summaryInformation.Properties[Core.StructuredStorage.FileTypes.SummaryPropertyType.Subject];
            string status = (System.String)documentSummaryInformation.Properties[Core.StructuredStorage.FileTypes.DocumentSummaryPropertyType.Status];
            string title = (System.String)summaryInformation.Properties[Core.StructuredStorage.FileTypes.SummaryPropertyType.Title];
            // The fields are written directly, bypassing the setters, so loading never raises
            // change notifications.
            _author = author;
            _category = category;
            _comments = comments;
            _company = company;
            _keywords = keywords;
            _manager = manager;
            _subject = subject;
            _status = status;
            _title = title;
        }
        /// <summary>
        /// A fresh pair of property sets is built on every save, so nothing read by Load is carried
        /// over except these nine strings.
        /// </summary>
        internal void Save(Core.StructuredStorage.StructuredStorageManager manager)
        {
            var summaryInformation = new Core.StructuredStorage.FileTypes.SummaryInformation();
            var documentSummaryInformation = new Core.StructuredStorage.FileTypes.DocumentSummaryInformation();
            // Only Author and Manager are trimmed, and only in the saved copy; the in-memory
            // values keep their whitespace.
            summaryInformation.Properties[Core.StructuredStorage.FileTypes.SummaryPropertyType.Author] = _author == null ? null : _author.Trim();
            documentSummaryInformation.Properties[Core.StructuredStorage.FileTypes.DocumentSummaryPropertyType.Category] = _category;
            summaryInformation.Properties[Core.StructuredStorage.FileTypes.SummaryPropertyType.Comments] = _comments;
            documentSummaryInformation.Properties[Core.StructuredStorage.FileTypes.DocumentSummaryPropertyType.Company] = _company;
            summaryInformation.Properties[Core.StructuredStorage.FileTypes.SummaryPropertyType.Keywords] = _keywords;
            documentSummaryInformation.Properties[Core.StructuredStorage.FileTypes.DocumentSummaryPropertyType.Manager] = _manager == null ? null : _manager.Trim();
            summaryInformation.Properties[Core.StructuredStorage.FileTypes.SummaryPropertyType.Subject] = _subject;
            documentSummaryInformation.Properties[Core.StructuredStorage.FileTypes.DocumentSummaryPropertyType.Status] = _status;
            summaryInformation.Properties[Core.StructuredStorage.FileTypes.SummaryPropertyType.Title] = _title;
            System.IO.Stream stream = manager.AddFile("\u0005DocumentSummaryInformation");
            if (stream != null)
            {
                documentSummaryInformation.Save(stream);
            }
            stream = manager.AddFile("\u0005SummaryInformation");
            if (stream != null)
            {
                summaryInformation.Save(stream);
            }
        }

        /// <summary>
        /// Every document property shares the DocumentProperties change action and
        /// WorksheetPermissions.None. The remaining arguments are fixed for all entries.
        /// </summary>
        private static ChangeInfo<DocumentProperties, TValue> CreateChangeInfo<TValue>(string name, System.Func<DocumentProperties, TValue> getter, System.Action<DocumentProperties, TValue> setter)
        {
            return new ChangeInfo<DocumentProperties, TValue>(
                name,
                ExcelChangeAction.DocumentProperties,
                getter,
                setter, null, true, WorksheetPermissions.None, false, null, null
            );
        }

        /// <summary>
        /// Each entry is stored in the slot given by its ID, so the setters can find it with a
        /// single array lookup.
        /// </summary>
        private static ChangeInfo[] CreateChangeInfos()
        {
            var changeInfos = new ChangeInfo[NextID];

            ChangeInfo.PopulateArray(changeInfos, AuthorID, CreateChangeInfo(
                "Author",
                d => d.Author,
                (d, v) => d.Author = v
            ));
            ChangeInfo.PopulateArray(changeInfos, CategoryID, CreateChangeInfo(
                "Category",
                d => d.Category,
                (d, v) => d.Category = v
            ));
            ChangeInfo.PopulateArray(changeInfos, CommentsID, CreateChangeInfo(
                "Comments",
                d => d.Comments,
                (d, v) => d.Comments = v
            ));
            ChangeInfo.PopulateArray(changeInfos, CompanyID, CreateChangeInfo(
                "Company",
                d => d.Company,
                (d, v) => d.Company = v
            ));
            ChangeInfo.PopulateArray(changeInfos, KeywordsID, CreateChangeInfo(
                "Keywords",
                d => d.Keywords,
                (d, v) => d.Keywords = v
            ));
            ChangeInfo.PopulateArray(changeInfos, ManagerID, CreateChangeInfo(
                "Manager",
                d => d.Manager,
                (d, v) => d.Manager = v
            ));
            ChangeInfo.PopulateArray(changeInfos, StatusID, CreateChangeInfo(
                "Status",
                d => d.Status,
                (d, v) => d.Status = v
            ));
            ChangeInfo.PopulateArray(changeInfos, SubjectID, CreateChangeInfo(
                "Subject",
                d => d.Subject,
                (d, v) => d.Subject = v
            ));
            ChangeInfo.PopulateArray(changeInfos, TitleID, CreateChangeInfo(
                "Title",
                d => d.Title,
                (d, v) => d.Title = v
            ));

            return changeInfos;
        }
        #region Properties
        /// <summary>Gets/sets the author value property of the document properties collection.</summary>
        /// <remarks>
        /// <para class="body">
        /// This value specifies the author of the document.
        /// </para>
        /// </remarks>
        public string Author
        {
            get
            {
                return _author;
            }
            // A null value is passed through to UpdateField unchanged. Load and Save both accept
            // null for every property.
            set
            {
                // Copy to a local.
                //
                var changeInfo = _ChangeInfos[AuthorID];

                // Change/update the value, validating and firing the appropriate
                // property change events.
                //
                changeInfo.UpdateField(this, ref _author, value, false);
            }
        }

        /// <summary>Gets/sets the category value property of the document properties collection.</summary>
        /// <remarks>
        /// <para class="body">
        /// This value determines the category that the document belongs to.
        /// </para>
        /// </remarks>
        public string Category
        {
            get
            {
                return _category;
            }
            set
            {
                // Copy to a local.
                //
                var changeInfo = _ChangeInfos[CategoryID];

                // Change/update the value, validating and firing the appropriate
                // property change events.
                //
                changeInfo.UpdateField(this, ref _category, value, false);
            }
        }

        /// <summary>Gets/sets the comments value property of the document properties collection.</summary>
        /// <remarks>
        /// <para class="body">
        /// This value specifies the comments of the document.
        /// </para>
        /// </remarks>
        public string Comments
        {
            get
            {
                return _comments;
            }
            set
            {
                // Copy to a local.
                //
                var changeInfo = _ChangeInfos[CommentsID];

                // Change/update the value, validating and firing the appropriate
                // property change events.
                //
                changeInfo.UpdateField(this, ref _comments, value, false);
            }
        }

        /// <summary>Gets/sets the company value property of the document properties collection.</summary>
        /// <remarks>
        /// <para class="body">
        /// This value specifies the company of the document.
        /// </para>
        /// </remarks>
        public string Company
        {
            get
            {
                return _company;
            }
            set
            {
                // Copy to a local.
                //
                var changeInfo = _ChangeInfos[CompanyID];

                // Change/update the value, validating and firing the appropriate
                // property change events.
                //
                changeInfo.UpdateField(this, ref _company, value, false);
            }
        }

        /// <summary>Gets/sets the keyword value property of the document properties collection.</summary>
        /// <remarks>
        /// <para class="body">
        /// This value specifies the keywords of the document.
        /// </para>
        /// </remarks>
        public string Keywords
        {
            get
            {
                return _keywords;
            }
            set
            {
                // Copy to a local.
                //
                var changeInfo = _ChangeInfos[KeywordsID];

                // Change/update the value, validating and firing the appropriate
                // property change events.
                //
                changeInfo.UpdateField(this, ref _keywords, value, false);
            }
        }

        /// <summary>Gets/sets the manager value property of the document properties collection.</summary>
        /// <remarks>
        /// <para class="body">
        /// This value specifies the manager of the document.
        /// </para>
        /// </remarks>
        public string Manager
        {
            get
            {
                return _manager;
            }
            set
            {
                // Copy to a local.
                //
                var changeInfo = _ChangeInfos[ManagerID];

                // Change/update the value, validating and firing the appropriate
                // property change events.
                //
                changeInfo.UpdateField(this, ref _manager, value, false);
            }
        }

        /// <summary>Gets/sets the status value property of the document properties collection.</summary>
        /// <remarks>
        /// <para class="body">
        /// This value specifies the status of the document.
        /// </para>
        /// </remarks>
        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                // Copy to a local.
                //
                var changeInfo = _ChangeInfos[StatusID];

                // Change/update the value, validating and firing the appropriate
                // property change events.
                //
                changeInfo.UpdateField(this, ref _status, value, false);
            }
        }

        /// <summary>Gets/sets the subject value property of the document properties collection.</summary>
        /// <remarks>
        /// <para class="body">
        /// This value specifies the subject of the document.
        /// </para>
        /// </remarks>
        public string Subject
        {
            get
            {
                return _subject;
            }
            set
            {
                // Copy to a local.
                //
                var changeInfo = _ChangeInfos[SubjectID];

                // Change/update the value, validating and firing the appropriate
                // property change events.
                //
                changeInfo.UpdateField(this, ref _subject, value, false);
            }
        }

        /// <summary>Gets/sets the title value property of the document properties collection.</summary>
        /// <remarks>
        /// <para class="body">
        /// This value specifies the title of the document.
        /// </para>
        /// </remarks>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                // Copy to a local.
                //
                var changeInfo = _ChangeInfos[TitleID];

                // Change/update the value, validating and firing the appropriate
                // property change events.
                //
                changeInfo.UpdateField(this, ref _title, value, false);
            }
        }
        #endregion

        #region Implementation of IWorkbookProvider

        Workbook IWorkbookProvider.Workbook
        {
            get
            {
                return this.workbook;
            }
        }
        #endregion
        #region Implementation of ISheetProvider

        /// <summary>
        /// Document properties belong to the workbook rather than to a sheet, so this is always
        /// null.
        /// </summary>
        Sheet ISheetProvider.Sheet
        {
            get
            {
                return null;
            }
        }
        #endregion
        #region Implementation of IChangeInfoContext

        /// <summary>
        /// The change context reports this object itself as the source of the change.
        /// </summary>
        object IChangeInfoContext.Source
        {
            get
            {
                return this;
            }
        }
        #endregion // IChangeInfoContext Implementation

        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local first, so a subscriber that unsubscribes between the
        /// null check and the call cannot cause a null invocation.
        /// </summary>
        private void RaisePropertyChanged(string propname)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propname));
        }

        #endregion

        #region IRaisePropChangeEvent

        /// <summary>
        /// Implemented explicitly, so code that holds the interface can raise PropertyChanged while
        /// the raiser stays private on the class.
        /// </summary>
        void IRaisePropChangeEvent.RaisePropertyChanged(string property)
        {
            this.RaisePropertyChanged(property);
        }

        #endregion
    }
}
