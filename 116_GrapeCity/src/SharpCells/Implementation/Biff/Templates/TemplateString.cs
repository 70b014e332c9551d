/*
 * Parses one template cell string beginning with "%%" into binding settings: the data source and
 * column, the level, direction, sort and layout flags, and any master-child link. ParseString
 * strips the prefix, cuts off the comma-separated options, resolves the source part with
 * ParseDataSource and then applies the options with ParseOptions. A source part that names no
 * known column becomes a user tag, which is matched to a named parameter or otherwise parsed by
 * ReadArgument into TagInfo nodes that BuildTree turns into CustomTag, FieldTag or ValueTag
 * objects. Sheet names are parsed the same way, without options.
 */
using System;
using System.Globalization;
using System.Collections;
using System.IO;
using System.Text;
using GrapeCity.SharpCells.Templates;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	internal class TemplateString : CellRecord
	{
		public CustomTag CustomTag = null;
		public object ParameterValue;

		public string RawString = string.Empty;

		public Direction Direction = Direction.Unspecified;
		public int ImageHeight = 1;
		public int ImageWidth = 1;

        public bool Merged = false;

		public bool IsSheetName = false;
		public bool IsFirst = false;
		public bool IsLast = false;
		public bool IsSorted = false;
		public bool AutoFit = false;
		public bool SortAscending = false;
		public bool IsParameter = false;
		public int SortLevel = 0;
		public bool EmptyTag = false;
		public bool UserTag = false;
		public bool NoRepeat;
		public bool PageBreak;
		public bool IsOutlined = false;

		public int ColumnNameIndex = 0;
		public RandomAccessDataSource DataSource = null;

		/// <summary>
		/// Maps column index to column index: DefineRelatedColumns adds i to i, and the masterchild
		/// option adds parent column to child column; a duplicate key makes Hashtable.Add throw.
		/// </summary>
		public Hashtable relatedColumns = new Hashtable();

		public bool IsMasterChild = false;
		public int MasterDataSourceIndex = 0;

		/// <summary>
		/// Takes position and format from the label record after the text is parsed.
		/// </summary>
		public TemplateString(LabelSstRecord record, TemplateProcessingContext context)
		{
			ParseString(record.s, context);
			row = record.Row;
			column = record.Column;
			Xf = record.Xf;
		}

		/// <summary>
		/// Treats the sheet name as a template without its first two characters and without
		/// options, at level 0; a name shorter than two characters makes Substring throw.
		/// </summary>
		private TemplateString(string sheetName, TemplateProcessingContext context)
		{
			IsSheetName = true;
			ParseDataSource(sheetName.Substring(2,sheetName.Length - 2), context);
			Level = 0;
		}

		public static TemplateString GetSheetTemplateString(Worksheet ws)
		{
			return new TemplateString(ws.Name, ws.context);
		}
		
		/// <summary>
		/// Marks every column with a non-negative level below this tag's level: for levels {0, 2,
		/// 1} and Level 2, the keys 0 and 2 are added.
		/// </summary>
		public void DefineRelatedColumns(int[] ColumnLevels)
		{
			for (int i = 0; i < ColumnLevels.Length; i++)
			{
				if (ColumnLevels[i] < this.Level && ColumnLevels[i] >= 0 && !relatedColumns.Contains(i))
				{
					relatedColumns.Add(i, i);
				}
			}
        }

        private void ParseString(string s, TemplateProcessingContext context)
        {
            DataSourceCollection dataSourceCollection = context.DataSource;

            string[] options;
            s = s.Substring(2, s.Length - 2);

            if (s.IndexOf(',') != -1)
            {
                // Options start at the first comma, so Split yields an empty first entry, which
                // matches no option: ",level(1),norepeat" gives ["", "level(1)", "norepeat"].
                options = s.Substring(s.IndexOf(',')).Split(',');
            }
            else
            {
                options = new string[0];
            }

            // Gets the whole remainder, which it cuts at the first comma itself.
            this.ParseDataSource(s, context);
            this.ParseOptions(options, dataSourceCollection);
        }

		private void ParseDataSource(string s, TemplateProcessingContext context)
		{
			DataSourceCollection dataSourceCollection = context.DataSource;

			int iComma = s.IndexOf(',');
			int iParameters = s.IndexOf('(');
            // An opening parenthesis before the first comma marks a tag with arguments, such as
            // "Sum(a;b),level(1)".
            if (iParameters != -1 && iComma != -1 && iParameters < iComma)
                this.UserTag = true;


			if (iComma >= 0)
			{
				s = s.Substring(0, iComma);
			}
			else if (s.Length == 0)

			{
				s = string.Empty;
			}

			// "Orders.Name" splits into source "Orders" and column "Name"; a single part refers to
			// the default source.
			string[] sourceColumnPair = s.Split(new char[] { '.' });

			if (sourceColumnPair.Length > 1)
			{
				// get the datasource, choose either sourceindex or name
				if (sourceColumnPair[0].IndexOf('[') != -1)
				{
					// In the "[n]" form only the one character after '[' is parsed, so only
					// indices 0 to 9 can be given; names are looked up in lower case.
					DataSource = (RandomAccessDataSource)dataSourceCollection[int.Parse(sourceColumnPair[0].Substring(sourceColumnPair[0].IndexOf('[') + 1, 1), CultureInfo.InvariantCulture)];
				}
				else
				{
					DataSource = (RandomAccessDataSource)dataSourceCollection[sourceColumnPair[0].ToLower(CultureInfo.InvariantCulture)];
				}
				if (sourceColumnPair[1].IndexOf('[') != -1)
				{
                    ColumnNameIndex = int.Parse(sourceColumnPair[1].Substring(sourceColumnPair[1].IndexOf('[') + 1, 1), CultureInfo.InvariantCulture);
				}
				else
				{
					// When the source is not found, the column text is kept as a user tag instead
					// of a column.
					if (DataSource != null)
					{
						// get columnnameindex
						ColumnNameIndex = DataSource.GetColumnIndex(sourceColumnPair[1]);
					}
					else
					{
						ColumnNameIndex = -1;
						RawString = sourceColumnPair[1];
						UserTag = true;
					}
				}
			}
			else if (sourceColumnPair.Length != 0)
			{
				// assume default source
				DataSource = (RandomAccessDataSource)dataSourceCollection[GrapeCity.SharpCells.Templates.DataSource.Default];

				if (sourceColumnPair[0].Length > 0)
				{
					if (sourceColumnPair[0].IndexOf('[') == -1)
					{
						if (DataSource != null)
						{
							ColumnNameIndex = DataSource.GetColumnIndex(sourceColumnPair[0]);
						}
						else
						{
							ColumnNameIndex = -1;
						}
							
						// An unknown column name that matches a data source name makes an empty
						// tag bound to that source; otherwise it becomes a user tag.
						if (ColumnNameIndex == -1)
						{
							if (!CheckForEmptyTag(sourceColumnPair[0], context))
							{
								RawString = sourceColumnPair[0];
								UserTag = true;
							}
						}
                    }
                    else
					{
						ColumnNameIndex = int.Parse(sourceColumnPair[0].Substring(sourceColumnPair[0].IndexOf('[') + 1, 1), CultureInfo.InvariantCulture);
					}
				}
				else
				{
					// Nothing after the prefix, as in "%%" or "%%,level(1)", gives an empty tag.
					EmptyTag = true;
				}
			}

			// A user tag whose text matches a parameter name, compared case-insensitively, becomes
			// a parameter holding that value; any other text is parsed into a tag tree.
			if(UserTag)
			{
				if(this.CheckForParameter(RawString, dataSourceCollection, ref this.ParameterValue))
				{
					UserTag = false;
					this.IsParameter = true;
				}
				else
				{
					this.BuildCustomTag(this.RawString, context);
				}
			}
		}

		/// <summary>
		/// Leaves ColumnNameIndex at -1 whether or not a source with this name is found.
		/// </summary>
		private bool CheckForEmptyTag(string s, TemplateProcessingContext context)
		{
			ColumnNameIndex = -1;
			if (context.DataSource.ContainsName(s))
			{
				DataSource = (RandomAccessDataSource)context.DataSource[s];
				EmptyTag = true;
				return true;
			}
			return false;
		}

		void BuildCustomTag(string rawString, TemplateProcessingContext context)
		{
			TagInfo tagInfo = ReadArgument(new StringReader(rawString));
			this.CustomTag = this.BuildTree(context, tagInfo);
		}

		/// <summary>
		/// Creates the node before its children, in depth-first order, and CreateTag overwrites
		/// DataSource and ColumnNameIndex for each node, so the last node created sets their final
		/// values.
		/// </summary>
		CustomTag BuildTree(TemplateProcessingContext context, TagInfo tagInfo)
		{
			CustomTag tag = this.CreateTag(context, tagInfo.name);
			
			foreach(TagInfo childTagInfo in tagInfo.Parameters)
			{
				tag.Parameters.Add(this.BuildTree(context, childTagInfo));
			}

			return tag;
		}

		/// <summary>
		/// "src.col" names set the source and column and yield a plain CustomTag under the full
		/// name. A single name yields a FieldTag when it is a column of the default source, a
		/// ValueTag when it is a parameter, and a CustomTag otherwise.
		/// </summary>
		CustomTag CreateTag(TemplateProcessingContext context, string name)
		{
			string[] tagSpecifiers = name.Split('.');
			
			if(tagSpecifiers.Length > 1)
			{
				this.DataSource = (RandomAccessDataSource)context.DataSource[this.Psdi(tagSpecifiers[0], context.DataSource)];
				this.ColumnNameIndex = this.DataSource.GetColumnIndex(tagSpecifiers[1]);
			}
			else
			{
				this.DataSource = (RandomAccessDataSource)context.DataSource[GrapeCity.SharpCells.Templates.DataSource.Default];
				this.ColumnNameIndex = this.DataSource != null ? this.DataSource.GetColumnIndex(tagSpecifiers[0]) : -1;

				if (this.ColumnNameIndex != -1)
				{
					return new FieldTag(context, this.DataSource, this.ColumnNameIndex);
				}

				object value = null;
				if (this.CheckForParameter(tagSpecifiers[0], context.DataSource, ref value))
				{
					return new ValueTag(context, value);
				}
			}

			return new CustomTag(context, name);
		}
		
		/// <summary>
		/// Reads name characters, skipping '%' and spaces, until ';', ')' or the end. An opening
		/// parenthesis starts the arguments, each read recursively and separated by ';' or spaces.
		/// For "SUM(a; b)" the result is name "SUM" with arguments "a" and "b", and the closing
		/// parenthesis is consumed.
		/// </summary>
		TagInfo ReadArgument(StringReader sr)
		{
			TagInfo tagInfo = new TagInfo();
			int chr = -1;

			while((chr = sr.Peek()) != ';' && (chr != ')') && chr != -1)
			{
				if(chr == '(')
				{
					// a formula parameter begins
					sr.Read();

					// now parse the paramers
					while(((chr = sr.Peek()) != ')') && chr != -1)
					{
						if(chr != ';' && chr != ' ')
						{
							// read another parameter
							tagInfo.Parameters.Add(this.ReadArgument(sr));
						}
						else
						{
							sr.Read();
						}
					}
					sr.Read();
				}
				else
				{
					if(chr != '%' && chr != ' ')
						tagInfo.name += ((char)chr).ToString();
					sr.Read();
				}
			}

			return tagInfo;
		}
	    
		/// <summary>
		/// Keys are compared in lower case, one entry at a time; on a match the value is read with
		/// the lower-cased name as the key.
		/// </summary>
		bool CheckForParameter(string name, DataSourceCollection dsc, ref object parameterValue)
		{
			foreach(DictionaryEntry entry in dsc.Parameters)
			{
				if(entry.Key.ToString().ToLower(CultureInfo.InvariantCulture) == name.ToLower(CultureInfo.InvariantCulture))
				{
					parameterValue = dsc.Parameters[name.ToLower(CultureInfo.InvariantCulture)];
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Each option is tested against the keywords below in order, and the first keyword it
		/// contains wins, because most tests are substring tests.
		/// </summary>
		private void ParseOptions(string[] options, DataSourceCollection dataSourceCollection)
		{
			foreach (string s in options)
			{
				if (s.Length > 5 && s.Substring(0, 5) == "level")
				{
					// Only the character at position 6 is read, so "level(3)" gives 3 and only
					// single-digit levels work.
					string level = s.Substring(6, 1);
					Level = Convert.ToInt16(level, CultureInfo.InvariantCulture);
				}
				else if (s.IndexOf("norepeat") >= 0)
				{
                    NoRepeat = true;
				}
				else if (s.IndexOf("sort") >= 0)
				{
					IsSorted = true;
					// The format is "sort(level;order)": "sort(2;asc)" gives SortLevel 2,
					// ascending; any order text other than "asc" means descending.
					SortLevel = Convert.ToInt32(s.Substring(s.IndexOf("(") + 1, s.IndexOf(";") - s.IndexOf("(") - 1), CultureInfo.InvariantCulture);
					SortAscending = s.Substring(s.IndexOf(";") + 1, s.IndexOf(")") - s.IndexOf(";") - 1) == "asc";
				}
				else if (s.IndexOf("first") != -1)
				{
					IsFirst = true;
				}
				else if (s.IndexOf("last") != -1)
				{
					IsLast = true;
				}
				else if (s.IndexOf("horizontal") != -1)
				{
					Direction = Direction.Horizontal;
				}
				else if (s.IndexOf("vertical") != -1)
				{
					Direction = Direction.Vertical;
				}
				else if (s.IndexOf("autofit") != -1)
				{
					AutoFit = true;
				}
                else if (s.IndexOf("merged") != -1)
                {
                    Merged = true;
                }
				else if (s.IndexOf("pagebreak") != -1) 			    
				{
					PageBreak=true;
				}
				else if (s.IndexOf("outline") != -1)
				{
					IsOutlined = true;
				}
				else if (s.IndexOf("masterchild") >= 0)
				{
					// masterchild(DataSourceName; ParentColumns; ChildColumns)
					IsMasterChild = true;
					// get values in parentheses ()
					string[] sParentheses = s.Substring(s.IndexOf("(") + 1, s.IndexOf(")") - s.IndexOf("(") - 1).Split(';');
					// get datasource for master
					MasterDataSourceIndex = Psdi(sParentheses[0], dataSourceCollection);
					// get columns for the master and child
                    string[] sMasterColumns = sParentheses[1].Split("|".ToCharArray());
                    string[] sChildColumns = sParentheses[2].Split("|".ToCharArray());
                    // Needs this tag's DataSource to be resolved already; the master and child
                    // links are made before the column counts are checked, so they stay in place
                    // if the check throws.
                    GrapeCity.SharpCells.Templates.DataSource targetDS = dataSourceCollection[MasterDataSourceIndex];
                    targetDS.DependentSources.Add(DataSource.Index);
                    DataSource.ParentIndex = MasterDataSourceIndex;
                    if (sMasterColumns.Length != sChildColumns.Length)
                    {
                        throw new NotSupportedException(
                            string.Format(Resources.GetString("InvalidTemplate"), row, column, "Number of parent column and child columns in masterdetail option must be the same")
                            );
                    }
                    else
                    {
                        // Pairs columns by position, so "Id|Region" with "OrderId|Region" links Id
                        // to OrderId and Region to Region; each child column is also added to the
                        // child's sort keys.
                        for (int i = 0; i < sMasterColumns.Length; i++)
                        {
                            relatedColumns.Add(targetDS.GetColumnIndex(sMasterColumns[i]), DataSource.GetColumnIndex(sChildColumns[i]));
                            DataSource.SortInfo.Add(DataSource.GetColumnIndex(sChildColumns[i]));
                        }
                    }
					// The data source gets this same table, not a copy.
					DataSource.RelatedColumns = this.relatedColumns;
				}
			}
		}

        /// <summary>
        /// Unlike the single-digit parsing above, the "[n]" form here reads everything between the
        /// brackets after trimming, so "[12]" gives 12; a plain name is looked up by name.
        /// </summary>
        private int Psdi(string s, DataSourceCollection dsc)
        {
            if (s.IndexOf('[') != -1)
                return int.Parse(s.Substring(s.IndexOf('[') + 1, s.IndexOf(']') - s.IndexOf('[') - 1).Trim(), CultureInfo.InvariantCulture);
            return dsc.GetDataSourceIndex(s);
        }

		#region Check for Tag

		/// <summary>
		/// Returns true only for text of at least two characters that starts with "%%"; SstList
		/// uses it to find template strings.
		/// </summary>
		public static bool IsTemplate(string s)
		{
			if(s.Length<2)
				return false;
			if(s.Substring(0, 2) == "%%")
				return true;
			return false;
		}
		#endregion

		private class TagInfo
		{
			public string name;
			public ArrayList Parameters = new ArrayList();
		}

	}
}
