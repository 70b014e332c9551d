/*
 * Stores the defined names (ViewState2 entries) of a workbook-level owner (FormulaEngine) or a
 * sheet-level owner (WorksheetCalc), keeping an ordered list and a case-insensitive lookup
 * dictionary in step. Most edits follow one pattern: parse an entry's Text lazily into Value,
 * retrying as absolute when the first parse returns null, walk the parsed tokens to rewrite sheet,
 * table or column names, then call Refresh and serialize Text again in File format. Invalidation
 * and refresh spread from the workbook collection to each sheet's collection, leaving out names
 * the sheet defines itself, and end in the sheet calculator marking or refreshing dependent cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// 名称集合。
	/// </summary>
	internal class DefinedNameCollection : INameCollection, IEnumerable<ViewState2>, IEnumerable
	{
		/// <summary>
		/// Decides scope: workbook-level operations cascade to every sheet's collection,
		/// sheet-level ones act on that sheet only.
		/// </summary>
		private object owner; // FormulaEngine 或 WorksheetCalc 类型。

		public int Count
		{
			get
			{
				return this.items.Count;
			}
		}

		private FormulaEngine Engine
		{
			get
			{
				// Either owner kind leads to the same FormulaEngine.
				if (owner is FormulaEngine)
					return this.owner as FormulaEngine;
				return ((WorksheetCalc)(this.owner)).CalcEngine;
			}
		}

		/// <summary>
		/// 名称定义的列表
		/// </summary>
		private List<ViewState2> items = new List<ViewState2>();

		/// <summary>
		/// 用于快速检索用
		/// </summary>
		private Dictionary<string,ViewState2> lookup = new Dictionary<string,ViewState2>(StringComparer.OrdinalIgnoreCase);

		/// <param name="owner">所有者工作簿 FormulaEngine 或是工作表 WorksheetCalc</param>
		public DefinedNameCollection(object owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// 名称定义中产生了新的工作表，通过这一函数更新
		/// </summary>
		/// <param name="sheetIndex">变化的工作表序号</param>
		/// <param name="sheetIndexes">更新了的序号表，key为表名，value为序号(Index)</param>
		public void UpdateSheetIndexes(int sheetIndex ,IDictionary<string, int> sheetIndexes)
		{
			foreach (ViewState2 data in this.items)
			{
				// Parses lazily; a null result is retried with IsAbsolute set.
				if (data.Value == null)
				{
					FormulaOptions2 dkParam =new FormulaOptions2(this.Engine.Workbook3,0,0,FormulaContext3.DefinedName,false,false,false,false,null);
					data.Value = this.Engine.ParseAndCache(data.Text,dkParam);
					if (data.Value == null)
					{
						dkParam.IsAbsolute = true;
						data.Value = this.Engine.ParseAndCache(data.Text,dkParam);
					}
				}

				// A result of 1 or more means the name involves the changed sheet, so it and its
				// dependents are invalidated.
				if (((ArrayFormulaAnalyzer)data.Value).IndexInNamedRange(sheetIndex,sheetIndexes) >=1)
				{
					this.Invalidate(data.Caption);
				}
			}
		}

		/// <summary>
		/// 让工作表的名称可同时修改
		/// </summary>
		/// <param name="preName"></param>
		/// <param name="sheetName"></param>
		/// <param name="targetName"></param>
		/// <param name="sheetIndexes"></param>
		public void UpdateReferences(string preName, string sheetName,string targetName, IDictionary<string, int> sheetIndexes)
		{
			foreach (ViewState2 data in this.items)
			{
				if (data.Value == null)
				{
					FormulaOptions2 dkParam = new FormulaOptions2(this.Engine.Workbook3, 0, 0, FormulaContext3.DefinedName, false, false, false, false,null);
					data.Value = this.Engine.ParseAndCache(data.Text, dkParam);
					if (data.Value == null)
					{
						dkParam.IsAbsolute = true;
						data.Value = this.Engine.ParseAndCache(data.Text, dkParam);
					}
				}

				// The returned level drives two steps: 2 or more means the tree changed and Text
				// must be serialized again; 1 or more means results are affected. With 1, the name
				// is only invalidated.
				int changed = ((ArrayFormulaAnalyzer)(data.Value)).ReplaceReference(preName, sheetName,targetName,sheetIndexes);
				if (changed >= 2)
				{
					data.Refresh();
					data.Text = this.Engine.SerializeFormula(data.Value  as ArrayFormulaAnalyzer, new FormulaCell(this.Engine.Workbook3, 0, 0, false, FormulaFormat.File, null,false,false,false,null));
				}

				if (changed >= 1)
				{
					this.Invalidate(data.Caption);
				}
			}
		}

		private void RenameReferencesInList(string preName, string newName, List<ViewState2> list)
		{
			// Each entry's rewrite is left to the engine's RenameDefinedName.
			foreach (ViewState2 data in list)
			{ 
				RenameReferencesIn(preName, newName, data);
			}
		}

		public void RenameReferencesIn(string preName, string newName, ViewState2 data)
		{
			Engine.RenameDefinedName(data, preName, newName);
		}

		public void RenameReferences(string preName, string newName)
		{
			RenameReferencesInList(preName, newName,items);
		}
		
		private void ApplySheetNameToList(string newScopeSheetName, List<ViewState2> list)
		{
			// Unlike the other rewrite loops, a second failed parse throws
			// InvalidFormulaException, which ApplySheetName wraps.
			foreach (ViewState2 data in list)
			{
				bool changed = false;
				if (data.Value == null)
				{
					FormulaOptions2 dkParam = new FormulaOptions2(this.Engine.Workbook3, 0, 0, FormulaContext3.DefinedName, false, false, false, false,null);
					data.Value = this.Engine.ParseAndCache(data.Text, dkParam);
					if (data.Value == null)
					{
						dkParam.IsAbsolute = true;
						data.Value = this.Engine.ParseAndCache(data.Text, dkParam);
					}
					if (data.Value == null)
					{
						throw new InvalidFormulaException(data.Text);
					}
				}
				foreach(CellRangeToken cellRef in ((ArrayFormulaAnalyzer)data.Value).GetNodes<CellRangeToken>())
				{
					// Only references with no sheet at all (index 0 and no name) are given the new
					// scope sheet.
					if (cellRef.Reference.SheetIndex == 0 && cellRef.Reference.SheetName == null)
					{
						cellRef.Reference.SheetName = newScopeSheetName;
						changed = true;
					}
				}
				if (changed)
				{
					data.Refresh();
					data.Text = this.Engine.SerializeFormula(data.Value as ArrayFormulaAnalyzer, new FormulaCell(this.Engine.Workbook3, 0, 0, false, FormulaFormat.File,null,false, false, false, null));
				}
			}
		}

		public void ApplySheetName(string newScopeSheetName)
		{	
			try
			{
				ApplySheetNameToList(newScopeSheetName, items);
			}
			catch (InvalidFormulaException ex)
			{
				// Keeps the original message inside brackets.
				throw new InvalidFormulaException("The formula in defined names is invalid! " +"[" +ex.Message +"]");
			}
		}

		public void ReplaceSheetName(string oldSheetName, string newSheetName)
		{
			foreach (ViewState2 data in this.items)
			{
				bool changed = false;
				if (data.Value == null)
				{
					FormulaOptions2 dkParam = new FormulaOptions2(this.Engine.Workbook3, 0, 0, FormulaContext3.DefinedName, false, false, false, false, null);
					data.Value = this.Engine.ParseAndCache(data.Text, dkParam);
					if (data.Value == null)
					{
						dkParam.IsAbsolute = true;
						data.Value = this.Engine.ParseAndCache(data.Text, dkParam);
					}
				}
				foreach (TableReferenceToken name in ((ArrayFormulaAnalyzer)data.Value).GetNodes<TableReferenceToken>())
				{
					// Table references to the old table name are renamed; other tokens are left
					// untouched.
					if (name.TableName == oldSheetName)
					{
						name.TableName = newSheetName;
						changed = true;
					}
				}
				if (changed)
				{
					data.Refresh();
					data.Text = this.Engine.SerializeFormula(data.Value as ArrayFormulaAnalyzer, new FormulaCell(this.Engine.Workbook3, 0, 0, false, FormulaFormat.File, null, false, false, false, null));
				}
			}

			// An entry whose key equals the old name (ignoring case) is re-keyed in lookup only;
			// its Caption and its place in items stay as they were.
			if (lookup.ContainsKey(oldSheetName))
			{
				var item = lookup[oldSheetName];
				lookup.Remove(oldSheetName);
				lookup.Add(newSheetName, item);
			}
		}

		public void ReplaceReference(string sheetName, string oldName, string newName)
		{
			foreach (ViewState2 data in this.items)
			{
				bool changed = false;
				if (data.Value == null)
				{
					FormulaOptions2 dkParam = new FormulaOptions2(this.Engine.Workbook3, 0, 0, FormulaContext3.DefinedName, false, false, false, false, null);
					data.Value = this.Engine.ParseAndCache(data.Text, dkParam);
					if (data.Value == null)
					{
						dkParam.IsAbsolute = true;
						data.Value = this.Engine.ParseAndCache(data.Text, dkParam);
					}
				}
				foreach (TableReferenceToken name in ((ArrayFormulaAnalyzer)data.Value).GetNodes<TableReferenceToken>())
				{
					// Start and end column names are checked separately, so a range such as
					// Col1:Col1 has both ends renamed.
					if (name.TableName == sheetName)
					{
						if (name.ColumnStart == oldName)
						{
							name.ColumnStart = newName;
							changed = true;
						}
						if (name.ColumnEnd == oldName)
						{
							name.ColumnEnd = newName;
							changed = true;
						}
					}
				}
				if (changed)
				{
					data.Refresh();
					data.Text = this.Engine.SerializeFormula(data.Value as ArrayFormulaAnalyzer, new FormulaCell(this.Engine.Workbook3, 0, 0, false, FormulaFormat.File, null, false, false, false, null));
				}
			}
		}

		/// <summary>
		/// 更名
		/// </summary>
		/// <param name="preName"></param>
		/// <param name="newName"></param>
		/// <param name="temp">临时，以防更名时，短时间内报重复</param>
		public void Rename(string preName ,string newName,bool temp = false)
		{
			// Unless temp is set, preName must exist and not be locked.
			if (!temp)
			{
				var itemData = this[preName];
				if (itemData == null || itemData.Locked)
				{
					throw new ArgumentException("temp");
				}
			}
			// The new name must be free here and, for a workbook owner, in every sheet's
			// collection, so a workbook name cannot clash with a sheet-level one.
			if (this.Contains(newName))
			{
				throw new ArgumentException("newName");
			}

			if (owner is FormulaEngine)
			{
				FormulaEngine namespace0 = (FormulaEngine)this.owner;
				foreach (IWorksheet3 worksheet in namespace0.Workbook3.Sheets)
				{
					if (worksheet.Calculator.Workbook.Contains(newName))
					{
						throw new ArgumentException("newName");
					}
				}
			}

			// Caption and lookup key change together so the two collections stay consistent.
			if (lookup.ContainsKey(preName))
			{
				ViewState2 data = lookup[preName];
				data.Caption = newName;
				data.Apply(preName ,newName);
				
				lookup.Remove(preName);
				lookup.Add(newName, data);
			}

			// Workbook renames cascade to every sheet with temp set, which skips the existence
			// check there since most sheets do not define preName; a sheet-level rename updates
			// that sheet's formula text.
			if (owner is FormulaEngine)
			{
				FormulaEngine namespace1 = (FormulaEngine)this.owner;
				foreach (IWorksheet3 worksheet in namespace1.Workbook3.Sheets)
				{
					worksheet.Calculator.Workbook.Rename(preName, newName,true);
				}
			}
			else
			{
				WorksheetCalc worksheet = (WorksheetCalc)this.owner;
				worksheet.ReplaceFormulaText(preName, newName,temp);
			}
			
		}

		public void Invalidate(string name) 
		{
			// Case-insensitive, like lookup.
			HashSet<string> nameset = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			
			nameset.Add(name);
			InvalidateSet(nameset);

		}

		public void InvalidateSet(HashSet<string> nameset)
		{
			// Expands the set to every name depending on it before spreading it.
			MarkDependents(nameset);
			if (owner is FormulaEngine)
			{
				FormulaEngine workbook = (FormulaEngine)owner;
				foreach(IWorksheet3 sheet in workbook.Workbook3.Sheets)
				{
					// Each sheet gets only the names it does not define itself, because its own
					// definitions shadow the workbook's: with {A, B} and a sheet defining B, that
					// sheet is sent {A}.
					var newSet = new HashSet<string>(nameset);
					foreach (ViewState2 jbData in sheet.Calculator.Workbook)
					{
						newSet.Remove(jbData.Caption);
					}
					if (newSet.Count != 0)
					{
						((DefinedNameCollection)(object)sheet.Calculator.Workbook).InvalidateSet(newSet);
					}
				}
			}
			else
			{
				WorksheetCalc sheet = (WorksheetCalc)owner;
				sheet.MarkDirtyByNames(nameset);
			}
		}

		/// <summary>
		/// 通知有某个单元格更新了，指定名称定义计划重新计算
		/// </summary>
		/// <param name="name"></param>
		public void InvalidateLambda(string name)
		{
			// Unlike Invalidate, this goes through Refresh and ends in RefreshNames on the sheets.
			HashSet<string> nameset = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

			nameset.Add(name);
			Refresh(nameset);
		}

		/// <summary>
		/// 通知有名称定义公式更新了，指定的名称定义和依赖于其的计算都需重新计算
		/// </summary>
		/// <param name="nameset"></param>
		public void MarkDependents(HashSet<string> nameset)
		{
			// Repeats until a full pass adds nothing, so chains resolve: if C uses B and B uses A,
			// starting from {A} both B and C are added. The caller's set is modified, then the Tag
			// and Extra caches of every name in it are cleared.
			bool changed;
			do
			{
				changed = false;
				foreach (ViewState2 jbData in items)
				{
					if (!nameset.Contains(jbData.Caption) && ReferencesAnyName(jbData.Tag as FormulaToken2, nameset))
					{
						nameset.Add(jbData.Caption);
						changed = true;
					}
				}
			}
			while (changed);
			foreach (ViewState2 jbData in items)
			{
				if (nameset.Contains(jbData.Caption))
				{
					jbData.Tag = null;
					jbData.Extra = null;
				}
			}
		}

		public void Refresh(HashSet<string> nameset)
		{
			MarkDependents(nameset);
			if (owner is FormulaEngine)
			{
				// Same cascade as InvalidateSet, keeping names a sheet defines itself out of that
				// sheet's set.
				FormulaEngine workbook = (FormulaEngine)owner;
				foreach (IWorksheet3 sheet in workbook.Workbook3.Sheets)
				{
					var newSet = new HashSet<string>(nameset);
					foreach (ViewState2 jbData in sheet.Calculator.Workbook)
					{
						newSet.Remove(jbData.Caption);
					}
					if (newSet.Count != 0)
					{
						((DefinedNameCollection)(object)sheet.Calculator.Workbook).Refresh(newSet);
					}
				}
			}
			else
			{
				WorksheetCalc sheet = (WorksheetCalc)owner;
				sheet.RefreshNames(nameset);
			}
		}

		/// <summary>
		/// Recursive search of the cached token tree through Arguments and ArgumentGroups; only a
		/// FunctionToken whose name is in the set counts as a reference.
		/// </summary>
		private static bool ReferencesAnyName(FormulaToken2 scalc, HashSet<string> nameset)
		{
			if (scalc == null)
			{
				return false;
			}
			var ifcr = scalc as FunctionToken;
			if (ifcr != null && nameset.Contains(ifcr.FunctionName))
			{
				return true;
			}
			foreach(FormulaToken2 optypeCalc in scalc.Arguments)
			{
				if (ReferencesAnyName(optypeCalc, nameset))
				{
					return true;
				}
			}
			foreach(FormulaToken2 fparamCalc in scalc.ArgumentGroups)
			{
				if (ReferencesAnyName(fparamCalc, nameset))
				{
					return true;
				}
			}
			return false;
		}
		
		#region 增删除
		/// <summary>
		/// 新增名称定义
		/// </summary>
		/// <param name="name"></param>
		/// <param name="formula"></param>
		public void Add(string name, string formula)
		{
			ViewState2 data;
			try
			{
				// The formula is normalized before storing, and parse errors are rethrown with the
				// defined-name prefix.
				data = new ViewState2() { Caption = name , Text = NormalizeFormula(formula, false)};
			}
			catch(InvalidFormulaException ex)
			{
				throw new InvalidFormulaException("The formula in defined names is invalid! " + "[" + ex.Message + "]");
			}
			Add(data);
		}

		/// <summary>
		/// 新增名称定义
		/// </summary>
		/// <param name="data"></param>
		public void Add(ViewState2 data)
		{
			// The duplicate check runs before either collection changes, so list and lookup never
			// diverge.
			if (lookup.ContainsKey(data.Caption))
			{
				throw new ArgumentException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionFormulaDuplicateName2);
			}
			items.Add(data);
			lookup.Add(data.Caption, data);
		}
		
		/// <summary>
		/// The scope sheet is the active sheet for a workbook owner and the owner's own sheet for a
		/// sheet owner.
		/// </summary>
		private string NormalizeFormula(string formula,bool xlive)
		{
			IWorksheet3 worksheet = null;
			FormulaEngine workbook;

			if (this.owner is FormulaEngine)
			{
				workbook = this.owner as FormulaEngine;
				worksheet = workbook.Workbook3.ActiveSheet; // 获取名称定义编辑环境中选定的工作表。
			}
			else
			{
				workbook = ((WorksheetCalc)(this.owner)).CalcEngine;
				worksheet = ((WorksheetCalc)(this.owner)).Sheet; // 获取名称定义编辑环境中选定的局部工作表。
			}

			if (formula.StartsWith("=", StringComparison.Ordinal))
			{
				formula = formula.Substring(1); // 先去掉=
				FormulaOptions2 dkParam = new FormulaOptions2(this.Engine.Workbook3, 0, 0, FormulaContext3.DefinedName, xlive, false, false, false,null);
				ArrayFormulaAnalyzer parsedExpr = workbook.ParseAndCache(formula, dkParam);
				if (parsedExpr == null)
				{
					// The retry uses IsAbsolute = !xlive, so for xlive formulas the retry is not
					// absolute.
					dkParam.IsAbsolute = !xlive;
					parsedExpr = workbook.ParseAndCache(formula, dkParam);
					if (parsedExpr == null)
					{
						throw new InvalidFormulaException(formula);
					}
				}

				//对名称定义中的公式相关信息赋值
				foreach (CellRangeToken cellRef in parsedExpr.GetNodes<CellRangeToken>())
				{
					if (cellRef.Reference.SheetName == null)
					{
						cellRef.Reference.SheetName = worksheet.Name;// 给没有工作表的单元格引用加上名称的作用域。
					}
				}
				INameCollection workbookNames = this.Engine.Workbook;
				foreach (NameToken cellRef in parsedExpr.GetNodes<NameToken>())
				{
					if (cellRef.SheetName == null)
					{
						// An unqualified name is tied to the scope sheet only when it is not a
						// workbook name, needs no prefix, and the scope sheet defines it.
						if (!(workbookNames.Contains(cellRef.Name) || cellRef.NeedsPrefix) && worksheet.Calculator.Workbook.Contains(cellRef.Name))
						{
							cellRef.SheetName = worksheet.Name;
						}
					}
				}

				formula = workbook.SerializeFormula(parsedExpr, new FormulaCell(this.Engine.Workbook3, 0, 0, false, FormulaFormat.File,null,false,false,false,null)); // 不用加上=
			}
			else// 如果没有=，说明它是一个常量字符串，那么就把它变成一个字符串：
			{
				ArrayFormulaAnalyzer parsedExpr = workbook.ParseAndCache(formula, new FormulaOptions2(this.Engine.Workbook3, 0, 0, FormulaContext3.DefinedName, false, false, false, false,null));
				// Text without '=' that fails to parse, or parses to a reference, a name or a node
				// with arguments, is stored as a quoted string constant; other text is serialized
				// as parsed.
				if (parsedExpr == null || parsedExpr.Root is CellRangeToken || parsedExpr.Root is NameToken || parsedExpr.Root.Arguments.Count > 0)
				{
					formula = "\"" + formula + "\""; // 不带等号的名称定义即为常量
				}
				else
				{
					formula = workbook.SerializeFormula(parsedExpr, new FormulaCell(this.Engine.Workbook3, 0, 0, false, FormulaFormat.File, null, false, false, false, null));
				}
			}
			return formula;
		}
		#endregion 增删除

		#region 属性
		/// <summary>
		/// 设置新的公式。
		/// </summary>
		/// <param name="preName"></param>
		/// <param name="formula"></param>
		/// <param name="xlive">是否为 xlive 公式。</param>
		public void SetRefersTo(string preName, string formula, bool xlive, bool passCalc = false)
		{
			try
			{
				// Parse errors keep the original message inside the defined-name wrapper.
				this[preName].Text = NormalizeFormula(formula,xlive);
			}
			catch (InvalidFormulaException ex)
			{
				throw new InvalidFormulaException("The formula in defined names is invalid! " + "[" + ex.Message + "]");
			}
			// Unless passCalc is set, dependents are invalidated, and formulas containing LAMBDA
			// (ignoring case) are also refreshed.
			if (!passCalc)
			{
				this.Invalidate(preName);

				if (formula.IndexOf("LAMBDA", StringComparison.OrdinalIgnoreCase) >= 0)
				{
					this.InvalidateLambda(preName);
				}
			}
		}

		public string GetRefersTo(string name, bool xlive, FormulaFormat tokenOptions = FormulaFormat.General)
		{
			IWorksheet3 worksheet = null;
			FormulaEngine workbook;

			if (this.owner is FormulaEngine)
			{
				workbook = this.owner as FormulaEngine;
				worksheet = workbook.Workbook3.ActiveSheet; // 获取名称定义编辑环境中选定的工作表。
			}
			else
			{
				workbook = ((WorksheetCalc)(this.owner)).CalcEngine;
				worksheet = ((WorksheetCalc)(this.owner)).Sheet; // 获取名称定义编辑环境中选定的局部工作表。
			}

			ViewState2 jbData = this[name];
			// Lazily parses without the absolute retry; a null parse throws.
			if (jbData.Value == null)
			{
				try
				{
					FormulaOptions2 dkParam = new FormulaOptions2(this.Engine.Workbook3, 0, 0, FormulaContext3.DefinedName, false, false, false, false,null);
					var expr = workbook.ParseAndCache(jbData.Text, dkParam);
					if (expr == null)
					{
						throw new InvalidFormulaException(jbData.Text);
					}
					jbData.Value = expr;
				}
				catch (InvalidFormulaException ex)
				{
					throw new InvalidFormulaException("The formula in defined names is invalid! " + "[" + ex.Message + "]");
				}
			}

			FormulaCell printOptions = null;
			// General format is serialized relative to the scope sheet's active cell; other
			// formats relative to row 0, column 0.
			if (tokenOptions == FormulaFormat.General)
			{
				printOptions = new FormulaCell(this.Engine.Workbook3, worksheet.ActiveCell.First, worksheet.ActiveCell.Second, xlive, FormulaFormat.General, null, false, false, false, null);
			}
			else
			{
				printOptions = new FormulaCell(this.Engine.Workbook3, 0, 0, xlive, tokenOptions, null, false, false, false, null);
			}

			return workbook.SerializeFormula(jbData.Value as ArrayFormulaAnalyzer, printOptions);
		}
		#endregion 属性

		/// <summary>
		/// 删除
		/// </summary>
		/// <param name="name"></param>
		public void RemoveByName(string name)
		{
			// Removes nothing when the name is absent.
			if (lookup.ContainsKey(name))
			{
				items.Remove(lookup[name]);
				lookup.Remove(name);
			}
		}

		public void RemoveItem(ViewState2 data) 
		{
			// The entry is removed from the list by reference and from lookup by its Caption.
			items.Remove(data);
			lookup.Remove(data.Caption);
		}

		public bool Contains(string name) 
		{
			// Null or empty names are reported as absent instead of being passed to lookup.
			if (string.IsNullOrEmpty(name))
			{
				return false;
			}
			return lookup.ContainsKey(name);
		}

		public void Clear() 
		{
			items.Clear();
			lookup.Clear();
		}

		/// <summary>
		/// Both indexers must share the same IndexerName.
		/// </summary>
		[IndexerName("eg")]
		public ViewState2 this[int index]
		{
			get
			{
				return items[index];
			}
		}

		[IndexerName("eg")]
		public ViewState2 this[string name]
		{
			get
			{
				// Searches the list in order rather than lookup, returning the first
				// case-insensitive match or null.
				foreach (ViewState2 data in items)
				{
					if (string.Equals(data.Caption, name, StringComparison.OrdinalIgnoreCase))
					{ 
						return data;
					}
				}

				return null;
			}
		}

		public bool TryGetName(string name, out ViewState2 data) 
		{
			return lookup.TryGetValue(name, out data);
		}

		public IEnumerator<ViewState2> GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		/// <summary>
		/// 通过工作簿或是工作表复制时拷贝名称定义信息，更新其中涉及的相关工作表了。
		/// </summary>
		/// <param name="oriSheet">copyFrom</param>
		/// <param name="newSheet">copyTo</param>
		/// <returns></returns>
		public DefinedNameCollection CloneForSheet(WorksheetCalc oriSheet, WorksheetCalc newSheet) 
		{
			// A shallow copy; items and lookup are replaced below so the clone shares no entries
			// with this collection.
			DefinedNameCollection result = (DefinedNameCollection)this.MemberwiseClone();
			// True when source and target sheets belong to the same workbook.
			bool flag = (object)oriSheet.CalcEngine.Workbook3 == (object)newSheet.CalcEngine.Workbook3;
			// A collection owned by the source sheet moves to the new sheet; across workbooks, a
			// workbook-level collection moves to the new engine and one owned by another sheet is
			// left with no owner.
			if (this.owner == (object)oriSheet)
			{
				result.owner = newSheet;
			}
			else if (!flag)
			{
				if (this.owner is FormulaEngine)
				{
					result.owner = newSheet.CalcEngine;
				}
				else if (this.owner != (object)oriSheet)
				{
					result.owner = null;
				}
			}
			result.items = new List<ViewState2>();
			result.lookup = new Dictionary<string, ViewState2>(StringComparer.OrdinalIgnoreCase);

			foreach (ViewState2 data in this.items)
			{
				ViewState2 temp = data.Clone();
				result.items.Add(temp);
				result.lookup.Add(temp.Caption, temp);
			}

			// 不能在 foreach 里修改集合，因为集合被冻结了。
			List<ViewState2> list = new List<ViewState2>();
			list.AddRange(result.items);

			foreach (ViewState2 data in list) 
			{
				FormulaOptions2 dkParam = new FormulaOptions2(this.Engine.Workbook3, 0, 0, FormulaContext3.DefinedName, false, false, false, false,null);
				ArrayFormulaAnalyzer expr;
				bool flag2;

				try
				{
					// Every cloned entry is parsed again, so its Value is a separate tree from the
					// source entry's.
					data.Value = this.Engine.ParseAndCache(data.Text,dkParam);
					if (data.Value == null)
					{
						dkParam.IsAbsolute = true;
						data.Value = this.Engine.ParseAndCache(data.Text, dkParam);
					}
				}
				catch(InvalidFormulaException ex)
				{
					throw new InvalidFormulaException("The formula in defined names is invalid! " + "[" + ex.Message + "]");
				}
				

				expr = (ArrayFormulaAnalyzer)data.Value;
				// References to the source sheet's name are renamed to the new sheet's name.
				flag2 = expr.RenameReference(oriSheet.Sheet.Name, newSheet.Sheet.Name);
				if (!flag)
				{
					// Across workbooks, each positive sheet index is mapped with CompareBookOrder,
					// and results are cached in the workbook's IndexRemap or, when that is null,
					// in a local dictionary used only for this entry.
					var dictionary = oriSheet.CalcEngine.Workbook3.IndexRemap;
					if (dictionary == null)
					{
						dictionary = new Dictionary<int, int>();
					}
					foreach (CellRangeToken cellRef in expr.GetNodes<CellRangeToken>())
					{
						if (cellRef.Reference.SheetIndex > 0)
						{
							if (!dictionary.TryGetValue(cellRef.Reference.SheetIndex, out var value2))
							{
								value2 = oriSheet.CalcEngine.Workbook3.CompareBookOrder(cellRef.Reference.SheetIndex, newSheet.CalcEngine.Workbook3);
								dictionary.Add(cellRef.Reference.SheetIndex, value2);
							}
							if (cellRef.Reference.SheetIndex != value2)
							{
								cellRef.Reference.SheetIndex = value2;
								flag2 = true;
							}
						}
					}
				}

				// Text is serialized again only when a rename or an index change occurred.
				if (flag2)
				{
					data.Refresh();
					data.Text = this.Engine.SerializeFormula(data.Value as ArrayFormulaAnalyzer, new FormulaCell(this.Engine.Workbook3, 0, 0, false, FormulaFormat.File,null,false,false,false,null));
				}
			}
			return result;
		}

		public void ReplaceSheetReferences(string sheetName)
		{
			// Runs backwards so removing an entry does not shift entries not yet visited.
			for (int i = items.Count - 1; i >=0; i--)
			{
				// An entry whose Caption equals the name exactly (case-sensitive) is removed; all
				// others have their table references replaced and Text serialized again.
				if (items[i].Caption.Equals(sheetName))
				{
					RemoveItem(items[i]);
					continue;
				}
				if (items[i].Value == null)
				{
					try
					{
						items[i].Value = this.Engine.ParseAndCache(items[i].Text, new FormulaOptions2(this.Engine.Workbook3, 0, 0, FormulaContext3.DefinedName, false, false, false, false,null));
					}
					catch (InvalidFormulaException ex)
					{
						throw new InvalidFormulaException("The formula in defined names is invalid! " + "[" + ex.Message + "]");
					}
				}
				var root = ((ArrayFormulaAnalyzer)(items[i].Value)).Root;
				((ArrayFormulaAnalyzer)(items[i].Value)).Root = ReplaceSheetInTree(sheetName, root);
				items[i].Text = this.Engine.SerializeFormula(((ArrayFormulaAnalyzer)(items[i].Value)), new FormulaCell(this.Engine.Workbook3, 0, 0, false, FormulaFormat.File,null,false,false,false,null));
			}
		}

		public FormulaToken2 ReplaceSheetInTree(string sheetName, FormulaToken2 node)
		{
			if (node == null)
			{
				return null;
			}

			int first = 0, second = 0;
			// A leaf table reference to that table becomes a plain cell range, with its start and
			// end positions kept; the out values from ResolveRange are not used.
			if (node.Arguments.Count <= 0 && node is TableReferenceToken && ((TableReferenceToken)node).TableName.Equals(sheetName))
			{
				return new CellRangeToken(Engine.Workbook3.ResolveRange(sheetName, ((TableReferenceToken)node).Area, ((TableReferenceToken)node).ColumnStart, ((TableReferenceToken)node).ColumnEnd,out first,out second), node.StartIndex, node.EndIndex);
			}

			// Only Arguments are walked here, not ArgumentGroups.
			for (int i = 0; i < node.Arguments.Count; i++)
			{
				node.Arguments[i] = ReplaceSheetInTree(sheetName, node.Arguments[i]);
			}

			return node;
		}

		public void ClearCache() 
		{
			// Clears only the Extra cache; Tag and the parsed Value are kept.
			foreach(ViewState2 name in items)
			{
				name.Extra = null;
			}
		}
	}
}
