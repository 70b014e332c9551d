using System;
using System.Collections.Generic;
using GrapeCity.Core;
using System.ComponentModel;
using System.Text;
using GrapeCity.CalcEngine;

#if INTERNAL_COMPILER
namespace GrapeCity.Spreadsheet.Compiler
#else
namespace GrapeCity.Spreadsheet
#endif
{
    /// <hidden/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class DocumentProperties : CustomDocumentProperties
    {
        internal DocumentProperties()
            : base(true)
        {
            //Core built-in document properties 
            AddBuiltinPropertyDefinition("Title", DocumentPropertyType.String, null);
            AddBuiltinPropertyDefinition("Subject", DocumentPropertyType.String, null);
            AddBuiltinPropertyDefinition("Author", DocumentPropertyType.String, null);
            AddBuiltinPropertyDefinition("Keywords", DocumentPropertyType.String, null);
            AddBuiltinPropertyDefinition("Comments", DocumentPropertyType.String, null);
            AddBuiltinPropertyDefinition("Template", DocumentPropertyType.String, null);
            AddBuiltinPropertyDefinition("Last author", DocumentPropertyType.String, null);
            AddBuiltinPropertyDefinition("Revision number", DocumentPropertyType.String, null);
            AddBuiltinPropertyDefinition("Application name", DocumentPropertyType.String, null);
            AddBuiltinPropertyDefinition("Last print date", DocumentPropertyType.Date, DateTime.MinValue);
            AddBuiltinPropertyDefinition("Creation date", DocumentPropertyType.Date, DateTime.Now);
            AddBuiltinPropertyDefinition("Last save time", DocumentPropertyType.Date, DateTime.MinValue);
            AddBuiltinPropertyDefinition("Total editing time", DocumentPropertyType.Number, 0);
            AddBuiltinPropertyDefinition("Number of pages", DocumentPropertyType.Number, 0);
            AddBuiltinPropertyDefinition("Number of words", DocumentPropertyType.Number, 0);
            AddBuiltinPropertyDefinition("Number of characters", DocumentPropertyType.Number, 0);
            AddBuiltinPropertyDefinition("Security", DocumentPropertyType.Number, 0);

            //Extended document properties
            AddBuiltinPropertyDefinition("Category", DocumentPropertyType.String, null);
            AddBuiltinPropertyDefinition("Format", DocumentPropertyType.String, null);
            AddBuiltinPropertyDefinition("Manager", DocumentPropertyType.String, null);
            AddBuiltinPropertyDefinition("Company", DocumentPropertyType.String, null);
            AddBuiltinPropertyDefinition("Number of bytes", DocumentPropertyType.Number, 0);
            AddBuiltinPropertyDefinition("Number of lines", DocumentPropertyType.Number, 0);
            AddBuiltinPropertyDefinition("Number of paragraphs", DocumentPropertyType.Number, 0);
            AddBuiltinPropertyDefinition("Number of slides", DocumentPropertyType.Number, 0);
            AddBuiltinPropertyDefinition("Number of notes", DocumentPropertyType.Number, 0);
            AddBuiltinPropertyDefinition("Number of hidden Slides", DocumentPropertyType.Number, 0);
            AddBuiltinPropertyDefinition("Number of multimedia clips", DocumentPropertyType.Number, 0);
            AddBuiltinPropertyDefinition("Hyperlink base", DocumentPropertyType.String, null);
            AddBuiltinPropertyDefinition("Number of characters (with spaces)", DocumentPropertyType.Number, 0);

            //Extended document properties added in Microsoft Office Excel 2007
            AddBuiltinPropertyDefinition("Content type", DocumentPropertyType.String, null);
            AddBuiltinPropertyDefinition("Content status", DocumentPropertyType.String, null);  
            AddBuiltinPropertyDefinition("Language", DocumentPropertyType.String, null);
            AddBuiltinPropertyDefinition("Document version", DocumentPropertyType.String, null);
        }

        /// <summary>
        /// Gets or sets the Title property of a workbook.
        /// </summary>
        /// <value>The Title property.</value>
        public string Title 
        {
            get
            {
                return this[0].Text;
            }
            set
            {
                this[0].Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the Subject property of a workbook.
        /// </summary>
        /// <value>The Subject property.</value>
        public string Subject
        {
            get
            {
                return this[1].Text;
            }
            set
            {
                this[1].Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the creator of the workbook.
        /// </summary>
        /// <value>The creator of the workbook.</value>
        public string Creator
        {
            get
            {
                return this[2].Text;
            }
            set
            {
                this[2].Text = value;
            }
        }
        internal void ParseList(string value, ref List<string> listValues)
        {
            const char delimiter = ';';
            if (string.IsNullOrEmpty(value))
            {
                if (listValues == null)
                {
                    listValues = new List<string>();
                    return;
                }

                listValues.Clear();
                return;
            }

            List<string> list = listValues;
            if (list == null)
			    listValues = list = new List<string>();
            else
                list.Clear();

            string str;
            int length = value.Length;
            int beginIndex = 0;
            int endIndex = CoreRT.IndexOf(value, delimiter, 0, length);
            while (endIndex != -1)
            {
                str = value.Substring(beginIndex, endIndex - beginIndex).Trim();
                if (str.Length != 0)
                    list.Add(str);

                beginIndex = endIndex + 1;
                while (beginIndex != length && char.IsWhiteSpace(value[beginIndex]))
                    beginIndex++;
				
                endIndex = CoreRT.IndexOf(value, delimiter, beginIndex, length - beginIndex);
            }

            str = value.Substring(beginIndex, length - beginIndex).Trim();
            if (str.Length != 0)
                list.Add(str);
        }
		
        internal string GenerateList(List<string> listValues)
        {
            int count;
            if (listValues == null || (count = listValues.Count) == 0)
                return null;

            StringBuilder builder = StringBuilderCache.Acquire();
            count--;
            for (int i = 0; i < count; i++)
            {
                string originalValue = listValues[i];
                string value        = originalValue.Trim();

                if (!ReferenceEquals(originalValue, value))
                    listValues[i] = value;

                builder.Append(value);
                builder.Append(';');
            }
            builder.Append(listValues[count]);
            return StringBuilderCache.GetStringAndRelease(builder);
        }

        /// <summary>
        /// Creators of this worksheet.
        /// </summary>
        public List<string> Creators
        {
            get
            {
                List<string> creators = new List<string>();
                ParseList(this[2].Text, ref creators);
                return creators;
            }
        }

        /// <summary>
        /// Gets the delimited keywords of the worksheet.
        /// </summary>
        public List<string> Keywords
        {
            get
            {
                List<string> keywords = new List<string>();
                ParseList(this[3].Text, ref keywords);
                return keywords;
            }
        }

        /// <summary>
        /// Sets keywords of the worksheet.
        /// </summary>
        /// <param name="keywords">The keywords delimited by semicolon.</param>
        public void SetKeywords(string keywords)
        {
            this[3].Text = keywords;
        }

        /// <summary>
        /// Gets keywords of the worksheet.
        /// </summary>
        /// <returns>The keywords delimited by semicolon.</returns>
        public string GetKeywords()
        {
            return this[3].Text;
        }

        /// <summary>
        /// Gets or sets description of the current workbook.
        /// </summary>
        /// <value>The description of the current workbook.</value>
        public string Description
        {
            get
            {
                return this[4].Text;
            }
            set
            {
                this[4].Text = value;
            }
        }

        /// <summary>
        /// Indicates the user name of the last save operation performed on this worksheet.
        /// </summary>
        public string LastModifiedBy
        {
            get
            {
                return this[6].Text;
            }
            set
            {
                this[6].Text = value;
            }
        }

        /// <summary>
        /// Indicates the number of times a workbook has been modified.
        /// </summary>
        public int Revision
        {
            get
            {
                return (int)this[7].Number;
            }
            set
            {
                this[7].Number = value;
            }
        }

        /// <summary>
        /// Specifies the date and time that this reference was created.
        /// </summary>
        public DateTime Created
        {
            get
            {
                return this[10].Date;
            }
            set
            {
                this[10].Date = value;
            }
        }

        /// <summary>
        /// Returns the date on which this reference was last modified.
        /// </summary>
        public DateTime LastModified
        {
            get
            {
                return this[11].Date;
            }
            set
            {
                this[11].Date = value;
            }
        }

        /// <summary>
        /// Gets or sets the category of the worksheet.
        /// </summary>
        public string Category
        {
            get
            {
                return this[17].Text;
            }
            set
            {
                this[17].Text = value;
            }
        }

        /// <summary>
        /// Gets the delimited categories for current worksheet.
        /// </summary>
        public List<string> Categories
        {
            get
            {
                List<string> categories = new List<string>();
                ParseList(this[17].Text, ref categories);
                return categories;
            }
        }

        /// <summary>
        /// Content status of current worksheet.
        /// </summary>
        public string ContentStatus
        {
            get
            {
                return this[31].Text;
            }
            set
            {
                this[31].Text = value;
            }
        }

        /// <summary>
        /// Language of current worksheet.
        /// </summary>
        public string Language
        {
            get
            {
                return this[32].Text;
            }
            set
            {
                this[32].Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the document version.
        /// </summary>
        public string Version
        {
            get
            {
                return this[33].Text;
            }
            set
            {
                this[33].Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the application used to create the spreadsheet.
        /// </summary>
        public string Application
        {
            get
            {
                return this[8].Text;
            }
            set
            {
                this[8].Text = value;
            }
        }

        internal long Security
        {
            get
            {
                return this[16].Number;
            }
            set
            {
                this[16].Number = value;
            }
        }

        string _appVersion;

        /// <summary>
        /// Gets the application version used to create the spreadsheet.
        /// </summary>
        public string ApplicationVersion
        {
            get
            {
                return _appVersion;
            }
            set
            {
                _appVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the company for the worksheet.
        /// </summary>
        public string Company
        {
            get
            {
                return this[20].Text;
            }
            set
            {
                this[20].Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the manager for the worksheet.
        /// </summary>
        public string Manager
        {
            get
            {
                return this[19].Text;
            }
            set
            {
                this[19].Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the base for hyperlinks contained in the document.
        /// </summary>
        public string HyperlinkBase
        {
            get
            {
                return this[28].Text;
            }
            set
            {
                this[28].Text = value;
            }
        }
    }
}
