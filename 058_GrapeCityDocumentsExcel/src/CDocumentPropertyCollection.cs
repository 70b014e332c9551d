/*
 * Implements the two document-property collections of a workbook on top of its model. The custom
 * collection's Add overloads first reject a name already present, using the inherited Contains.
 * They then wrap the value in a CustomDocumentProperty tagged with the matching CellValueType,
 * append it to the model's CustomDocumentProperties list and return a DocumentProperty wrapper.
 * AddLinkToContent instead takes its value from a linked cell. The built-in collection maps each
 * property onto a field of the model, and each setter records the property's name in the model's
 * BuiltInDocumentProperties list if the name is not there yet; getters never touch that list.
 */
using System;
using System.Linq;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    internal class CustomDocumentPropertyCollection : WorkbookDocumentProperties, ICustomDocumentPropertyCollection, IDocumentPropertyCollection
    {
        /// <summary>
        /// The workbook's model, captured at construction; every Add writes into its
        /// CustomDocumentProperties list.
        /// </summary>
        private readonly IWorkbook2 _workbookModel;

        internal CustomDocumentPropertyCollection(Workbook book) :base( book, false)
        {
            _workbookModel = book.WorkbookModel;
        }

        /// <summary>
        /// The duplicate check runs before anything is built, so a rejected name leaves the list
        /// unchanged. The new entry is not linked (false) and has no link target (null), and the
        /// returned DocumentProperty is built over the same entry that is appended.
        /// </summary>
        public IDocumentProperty Add(String name, String value)
        {
            if (Contains(name))
            {
                throw new ArgumentException(ResourceStrings.ExceptionDocumentPropertyDulicateName);
            }
            CustomDocumentProperty dp = new CustomDocumentProperty(name, CellValueType.String, value, false, null);
            DocumentProperty docProp = new DocumentProperty(_workbookModel,dp);
            _workbookModel.CustomDocumentProperties.Add(dp);
            return docProp;
        }

        /// <summary>
        /// Same steps as the string overload, with the value tagged Int32.
        /// </summary>
        public IDocumentProperty Add(String name, int value)
        {
            if (Contains(name))
            {
                throw new ArgumentException(ResourceStrings.ExceptionDocumentPropertyDulicateName);
            }
            CustomDocumentProperty dp = new CustomDocumentProperty(name, CellValueType.Int32, value, false, null);
            DocumentProperty docProp = new DocumentProperty(_workbookModel,dp);
            _workbookModel.CustomDocumentProperties.Add(dp);
            return docProp;
        }

        /// <summary>
        /// Same steps, tagged DateTime; the Boolean and double overloads below follow the same
        /// pattern, tagged Boolean and Double.
        /// </summary>
        public IDocumentProperty Add(String name, DateTime value)
        {
            if (Contains(name))
            {
                throw new ArgumentException(ResourceStrings.ExceptionDocumentPropertyDulicateName);
            }
            CustomDocumentProperty dp = new CustomDocumentProperty(name, CellValueType.DateTime, value, false, null);
            DocumentProperty docProp = new DocumentProperty(_workbookModel,dp);
            _workbookModel.CustomDocumentProperties.Add(dp);
            return docProp;
        }

        public IDocumentProperty Add(String name, Boolean value)
        {
            if (Contains(name))
            {
                throw new ArgumentException(ResourceStrings.ExceptionDocumentPropertyDulicateName);
            }
            CustomDocumentProperty dp = new CustomDocumentProperty(name, CellValueType.Boolean, value, false, null);
            DocumentProperty docProp = new DocumentProperty(_workbookModel,dp);
            _workbookModel.CustomDocumentProperties.Add(dp);
            return docProp;
        }

        public IDocumentProperty Add(String name, double value)
        {
            if (Contains(name))
            {
                throw new ArgumentException(ResourceStrings.ExceptionDocumentPropertyDulicateName);
            }
            CustomDocumentProperty dp = new CustomDocumentProperty(name, CellValueType.Double, value, false, null);
            DocumentProperty docProp = new DocumentProperty(_workbookModel,dp);
            _workbookModel.CustomDocumentProperties.Add(dp);
            return docProp;
        }

        /// <summary>
        /// Creates a linked property whose value is read from the target cell at the time of this
        /// call. The target is looked up in the calculation engine's workbook and its Text is
        /// parsed. A leading quote is dropped, and a trailing one too if present, so a quoted
        /// Sheet1!B2 becomes Sheet1!B2. The part before '!' names the sheet, and CellRange4.Parse
        /// on the whole text supplies the row and column to read.
        /// </summary>
        public IDocumentProperty AddLinkToContent(string name, String linktarget)
        {
            if (Contains(name))
            {
                throw new ArgumentException(ResourceStrings.ExceptionDocumentPropertyDulicateName);
            }
            object oValue = null;
            var formula = _workbookModel.CalculationEngine.Workbook[linktarget].Text;
            if (formula.StartsWith("\""))
            {
                formula = formula.Substring(1);
                if (formula.EndsWith("\"")) formula = formula.Substring(0, formula.Length - 1);

            }
            // Without a '!' no sheet is searched, so oValue stays null and the property is stored
            // as a String with a null value.
            int index = formula.IndexOf('!');
            CellValueType type;
            if (index >= 0)
            {
                string sheetName = formula.Substring(0, index);
                CellRange4 cr = CellRange4.Parse(formula);
                foreach (IWorksheet2 worksheet in _workbookModel.Worksheets)
                {
                    // Sheet names are compared with string.Equals, which is ordinal and
                    // case-sensitive; if no sheet matches, the value stays null.
                    if (worksheet.Name.Equals(sheetName))
                    {
                        oValue = worksheet.GetValue(cr.Row, cr.Column, false, true);
                        break;
                    }
                }
            }
            // String is the default, so null and any type not listed below are tagged String; a
            // cell holding 12.5 as a double, for example, is tagged Double.
            type = CellValueType.String;
            if (oValue is string) type = CellValueType.String;
            else if (oValue is DateTime) type = CellValueType.DateTime;
            else if (oValue is int) type = CellValueType.Int32;
            else if (oValue is double) type = CellValueType.Double;
            else if (oValue is Boolean) type = CellValueType.Boolean;

            // Unlike Add, the entry is marked linked (true) and keeps linktarget exactly as given,
            // not the unquoted text.
            CustomDocumentProperty dp = new CustomDocumentProperty(name, type, oValue, true, linktarget);
            DocumentProperty docProp = new DocumentProperty(_workbookModel,dp);
            _workbookModel.CustomDocumentProperties.Add(dp);
            return docProp;
        }

    }

    internal class BuiltInDocumentPropertyCollection : WorkbookDocumentProperties, IBuiltInDocumentPropertyCollection, IDocumentPropertyCollection
    {
        /// <summary>
        /// The workbook's model; every built-in property is read from and written to one of its
        /// fields.
        /// </summary>
        private readonly IWorkbook2 _del;
        #region Implement of interface IBuiltInDocumentPropertyCollection
        /// <summary>
        /// Appends the name only when it is absent, so setting a property twice leaves a single
        /// entry. The names passed in are the public property names, not the names of the model
        /// fields.
        /// </summary>
        private void _CheckModifiedProperty(string name)
        {
            if (!_del.BuiltInDocumentProperties.Contains(name))
            {
                _del.BuiltInDocumentProperties.Add(name);
            }
        }

        /// <summary>
        /// The accessors pair each public name with a model field whose name often differs, and the
        /// field decides where a value lands. NameOfApplication uses Company, Template uses Author,
        /// Author uses ActiveSheetName and Company uses Category. Check the field inside each
        /// accessor before moving a value.
        /// </summary>
        public String Manager { get { return _del.Manager; } 
        set {
            _del.Manager = value;
                  _CheckModifiedProperty("Manager");
            }
        }
        public String NameOfApplication
        {
            get
            {
               return _del.Company;
            }

            set
            {
                _del.Company = value;
                _CheckModifiedProperty("NameOfApplication");
            }
        }

        public int Pages
        {
            get
            {
                return _del.Pages;
            }

            set
            {
                _del.Pages = value;
                _CheckModifiedProperty("Pages");
            }
        }

        public String RevisionNumber
        {
            get
            {
                return _del.Version;
            }

            set
            {
                _del.Version = value;
                _CheckModifiedProperty("RevisionNumber");
            }
        }

        public String Template
        {
            get
            {
                return _del.Author;
            }

            set
            {
                _del.Author = value;
                _CheckModifiedProperty("Template");
            }
        }

        public String Title
        {
            get
            {
                return _del.Title;
            }

            set
            {
                _del.Title = value;
                _CheckModifiedProperty("Title");
            }
        }

        /// <summary>
        /// Stored as an int in the model's Revision field, and written without any range check.
        /// </summary>
        public int TotalEditingTime
        {
            get
            {
                return _del.Revision;
            }

            set
            {
                _del.Revision = value;
                _CheckModifiedProperty("TotalEditingTime");
            }
        }

        public String ApplicationVersion
        {
            get
            {
                return _del.Keywords;
            }

            set
            {
                _del.Keywords = value;
                _CheckModifiedProperty("ApplicationVersion");
            }
        }

        public String DocumentVersion
        {
            get
            {
                return _del.Identifier;
            }

            set
            {
                _del.Identifier = value;
                _CheckModifiedProperty("DocumentVersion");
            }
        }

        /// <summary>
        /// A bool kept in the model's IsShared field.
        /// </summary>
        public bool ScaleCrop
        {
            get
            {
                return _del.IsShared;
            }

            set
            {
                _del.IsShared = value;
                _CheckModifiedProperty("ScaleCrop");
            }
        }
        
        public String Subject
        {
            get
            {
                return _del.Description;
            }

            set
            {
                _del.Description = value;
                _CheckModifiedProperty("Subject");
            }
        }

        /// <summary>
        /// The three date properties each use a different model date field: LastSavedTime uses
        /// PrintedDate, LastPrinted uses CreatedDate, and CreatedDate uses ModifiedDate.
        /// </summary>
        public DateTime LastSavedTime
        {
            get
            {
                return _del.PrintedDate;
            }

            set
            {
                _del.PrintedDate = value;
                _CheckModifiedProperty("LastSavedTime");
            }
        }

        public String LastSavedBy
        {
            get
            {
                return _del.Language;
            }

            set
            {
                _del.Language = value;
                _CheckModifiedProperty("LastSavedBy");
            }
        }

        public DateTime LastPrinted
        {
            get
            {
                return _del.CreatedDate;
            }

            set
            {
                _del.CreatedDate = value;
                _CheckModifiedProperty("LastPrinted");
            }
        }

        public String Language
        {
            get
            {
                return _del.Status;
            }

            set
            {
                _del.Status = value;
                _CheckModifiedProperty("Language");
            }
        }

        /// <summary>
        /// Reading Author returns the model's ActiveSheetName, and setting Author replaces that
        /// field.
        /// </summary>
        public String Author
        {
            get
            {
                return _del.ActiveSheetName;
            }

            set
            {
                _del.ActiveSheetName = value;
                _CheckModifiedProperty("Author");
            }
        }

        public String Comments
        {
            get
            {
                return _del.Comments;
            }

            set
            {
                _del.Comments = value;
                _CheckModifiedProperty("Comments");
            }
        }

        public String Category
        {
            get
            {
                return _del.Owner;
            }

            set
            {
                _del.Owner = value;
                _CheckModifiedProperty("Category");
            }
        }

        public String ContentType
        {
            get
            {
                return _del.Location;
            }

            set
            {
                _del.Location = value;
                _CheckModifiedProperty("ContentType");
            }
        }

        public String ContentStatus
        {
            get
            {
                return _del.Tags;
            }

            set
            {
                _del.Tags = value;
                _CheckModifiedProperty("ContentStatus");
            }
        }

        /// <summary>
        /// Company and Category use the model's Category and Owner fields respectively.
        /// </summary>
        public String Company
        {
            get
            {
                return _del.Category;
            }

            set
            {
                _del.Category = value;
                _CheckModifiedProperty("Company");
            }
        }

        /// <summary>
        /// HyperlinkBase is kept in the model's Subject field, while the Subject property uses
        /// Description.
        /// </summary>
        public string HyperlinkBase
        {
            get
            {
                return _del.Subject;
            }
            set
            {
                _del.Subject = value;
                _CheckModifiedProperty("HyperlinkBase");
            }
        }

        public DateTime CreatedDate
        {
            get
            {
                return _del.ModifiedDate;
            }

            set
            {
                _del.ModifiedDate = value;
                _CheckModifiedProperty("CreatedDate");
            }
        }

        public String Keywords
        {
            get
            {
                return _del.LastAuthor;
            }

            set
            {
                _del.LastAuthor = value;
                _CheckModifiedProperty("Keywords");
            }
        }
        /// <summary>
        /// A bool kept in the model's IsLinked field; as with the others, setting it records
        /// "LinksUpToDate" in the list of set names.
        /// </summary>
        public bool LinksUpToDate
        {
            get
            {
                return _del.IsLinked;
            }
            set
            {
                _del.IsLinked = value;
                _CheckModifiedProperty("LinksUpToDate");
            }
        }
        public int Words
        {
            get
            {
                return _del.Words;
            }

            set
            {
                _del.Words = value;
                _CheckModifiedProperty("Words");
            }
        }
        #endregion

        /// <summary>
        /// Passes true to the base constructor where the custom collection passes false, and
        /// captures the model used by all the accessors.
        /// </summary>
        internal BuiltInDocumentPropertyCollection(Workbook book) : base(book, true)
        {
            _del = book.WorkbookModel;
        }
    }
}
