/*
 * Keeps style sheet rules in two stores: an ordered list for access by position and a
 * case-insensitive table for lookup by class name. The typed Add builds a rule from declaration
 * text and puts it in both stores, while the IList Add replaces a rule of the same class name in
 * place. RemoveRule, RemoveAt and Remove update both stores; Insert and the indexers change only
 * the list. The constructor given true seeds a root rule and three heading rules from resource
 * strings, each heading parented to the root. Dispose disposes the rules and then drops both
 * stores.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Globalization;
using System.Drawing.Design;
using GrapeCity.QuaveRen.CSS;
using Resources = GrapeCity.QuaveRen.Resources;
namespace MivoVia
{
	/// <summary>
	/// A collection of style sheet rules, looked up by class name.
	/// </summary>
	public class StyleSheet : IDisposable, IList
	{
		/// <summary>
		/// Keys compare without regard to case, so "Normal" and "normal" name the same rule;
		/// Hashtable.Add throws on a repeated key, which makes the typed Add reject a class name
		/// already present.
		/// </summary>
		private Hashtable m_stylesTable = new Hashtable(CaseInsensitiveHashCodeProvider.Default, CaseInsensitiveComparer.Default);
		private ArrayList m_list = new ArrayList();

		public StyleSheet()
		{
		}

		public StyleSheet(bool CreateDefault)
		{
			if (CreateDefault)
				CreateStandardARStyleSheet();
		}

		/// <summary>
		/// Each resource string must parse as an enum member name or as an invariant-culture float,
		/// or Enum.Parse or float.Parse throws out of the constructor.
		/// </summary>
		private void CreateStandardARStyleSheet()
		{
			StyleSheetRule root = Add(CSSResources.NormalStyle_Name, "");
			root.FontFamily = CSSResources.NormalStyle_FontFamily;
			root.FontStyle = (ddFontStyleTypes)Enum.Parse(typeof(ddFontStyleTypes), CSSResources.NormalStyle_FontStyle);
			root.TextDecoration = (ddTextDecorationTypes)Enum.Parse(typeof(ddTextDecorationTypes), CSSResources.NormalStyle_FontDecoration);
			root.FontWeight = (ddFontWeightTypes)Enum.Parse(typeof(ddFontWeightTypes), CSSResources.NormalStyle_FontWeight);
			root.FontSize = float.Parse(CSSResources.NormalStyle_FontSize, CultureInfo.InvariantCulture);
			root.BackColor = System.Drawing.Color.FromName(CSSResources.NormalStyle_BackColor);
			root.ForeColor = System.Drawing.Color.FromName(CSSResources.NormalStyle_ForeColor);
			root.TextAlign = (ddTextAlignTypes)Enum.Parse(typeof(ddTextAlignTypes), CSSResources.NormalStyle_TextAlignment);
			root.VerticalAlign = (ddVerticalAlignTypes)Enum.Parse(typeof(ddVerticalAlignTypes), CSSResources.NormalStyle_VerticalAlignment);
			root.DdCharset = CSSResources.NormalStyle_GdiCharSet;

			StyleSheetRule child = Add(CSSResources.Heading1Style_Name, "");
			child.ParentStyleSheetRule = root;
			child.FontFamily = CSSResources.Heading1Style_FontFamily;
			child.FontSize = float.Parse(CSSResources.Heading1Style_FontSize, CultureInfo.InvariantCulture);
			child.FontStyle = (ddFontStyleTypes)Enum.Parse(typeof(ddFontStyleTypes), CSSResources.Heading1Style_FontStyle);
			child.FontWeight = (ddFontWeightTypes)Enum.Parse(typeof(ddFontWeightTypes), CSSResources.Heading1Style_FontWeight);

			child = Add(CSSResources.Heading2Style_Name, "");
			child.ParentStyleSheetRule = root;
			child.FontFamily = CSSResources.Heading2Style_FontFamily;
			child.FontSize = float.Parse(CSSResources.Heading2Style_FontSize, CultureInfo.InvariantCulture);
			child.FontStyle = (ddFontStyleTypes)Enum.Parse(typeof(ddFontStyleTypes), CSSResources.Heading2Style_FontStyle);
			child.FontWeight = (ddFontWeightTypes)Enum.Parse(typeof(ddFontWeightTypes), CSSResources.Heading2Style_FontWeight);

			child = Add(CSSResources.Heading3Style_Name, "");
			child.ParentStyleSheetRule = root;
			child.FontFamily = CSSResources.Heading3Style_FontFamily;
			child.FontSize = float.Parse(CSSResources.Heading3Style_FontSize, CultureInfo.InvariantCulture);
			child.FontStyle = (ddFontStyleTypes)Enum.Parse(typeof(ddFontStyleTypes), CSSResources.Heading3Style_FontStyle);
			child.FontWeight = (ddFontWeightTypes)Enum.Parse(typeof(ddFontWeightTypes), CSSResources.Heading3Style_FontWeight);
		}

		public StyleSheetRule Add(string className, string cssText)
		{
			return Add(className, cssText, null);
		}
		
		public StyleSheetRule Add(string className, string cssText, string parentStyle)
		{
			// A blank or whitespace-only name is rejected here; a null name fails earlier, at the
			// Trim call.
			if(String.Empty == className.Trim())
				throw new ArgumentException(Resources.CSSException10,Resources.CSSException11);
			// cssText may hold only the body of a rule, so any brace is rejected; null is allowed
			// through to the rule constructor.
			if(null != cssText)
			{
				if(-1 != cssText.IndexOf('{'))
					throw new ArgumentException(Resources.CSSException12,Resources.CSSException12);
				if(-1 != cssText.IndexOf('}'))
					throw new ArgumentException(Resources.CSSException12,Resources.CSSException12);
			}
			// Without a parent name the new rule is handed this sheet; with one, the parent's name
			// is passed instead of the sheet.
			StyleSheetRule ssr = ((parentStyle == null) ? new StyleSheetRule(cssText, className, this) : new StyleSheetRule(cssText, className, parentStyle));
			// The table is written first, so a duplicate name throws before the list changes and
			// the two stores stay matched.
			this.m_stylesTable.Add(className, ssr);
			this.m_list.Add(ssr);
			
			return ssr;
		}

		/// <summary>
		/// Count of styles in this sheet
		/// </summary>
		public int Count
		{
			get { return this.m_list.Count; }
		}

		/// <summary>
		/// This gets a specific style rule based on an index
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public StyleSheetRule this [int index]
		{
			get{ return m_list[index] as StyleSheetRule; }
			set{m_list[index] = value;}
		}
		/// <summary>
		/// This will return a style rule based on a class name passed in
		/// </summary>
		public StyleSheetRule GetRuleByClassName(string className)
		{
			// A null name is looked up as "Normal"; a name not in the table gives null, because
			// the Hashtable indexer returns null for a missing key.
			return (StyleSheetRule)this.m_stylesTable[className == null ? "Normal" : className];
		}

		/// <summary>
		/// You can use this to remove a rule based on the class name where it was inserted
		/// </summary>
		/// <param name="className">name of class rule to remove</param>
		public void RemoveRule(string className)
		{
			// The rule is read from the table before its key is removed, since after removal the
			// table could no longer supply the list entry.
			m_list.Remove(m_stylesTable[className]);
			m_stylesTable.Remove(className);
		}
		/// <summary>
		/// This clears any style rules out of the style sheet
		/// </summary>
		public void Clear()
		{
			m_stylesTable.Clear();
			m_list.Clear();
		}

		protected virtual void Dispose(bool disposing)
		{
			if ( disposing )
			{
				if (m_list != null) 
				{
					// Every list entry is cast to IDisposable, so an object put in through Insert
					// or the indexer must implement it or the cast throws.
					int count = m_list.Count;
					for (int i = 0; i < count; i++)
						((IDisposable)m_list[i]).Dispose();
					m_list.Clear();
					m_list = null;
				}
				if (m_stylesTable != null) 
				{
					foreach (StyleSheetRule ssr in m_stylesTable.Values)
						if (ssr != null)
							((IDisposable)ssr).Dispose();
					m_stylesTable.Clear();
					m_stylesTable = null;
				}
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
		}

		#endregion

		#region ICollection Members

		public bool IsSynchronized
		{
			get { return false; }
		}

		public void CopyTo(Array array, int index)
		{
			m_list.CopyTo(array, index);
		}

		public object SyncRoot
		{
			get { return null; }
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return m_list.GetEnumerator();
		}

		#endregion

		#region IList Members

		public bool IsReadOnly
		{
			get { return false; }
		}

		object IList.this[int index] {
			get { return m_list[index]; }
			set { m_list[index] = value; }
		}

		public void RemoveAt(int index)
		{
			// The IList member Insert changes only the list, so the name table can still
			// return rules that are no longer listed.
			StyleSheetRule ssr = this.m_list[index] as StyleSheetRule;
			this.m_list.RemoveAt(index);
			RemoveFromTable(ssr);
		}

		public void Insert(int index, object value)
		{
			this.m_list.Insert(index, value);
		}

		public void Remove(object value)
		{
			this.m_list.Remove(value);
			RemoveFromTable(value as StyleSheetRule);
		}

		private void RemoveFromTable(StyleSheetRule ssr)
		{
			// The key is dropped only when the table still maps it to this exact rule, so removing
			// an older rule leaves a newer rule of the same name findable.
			if(null != ssr && null != ssr.ClassName && (object)ssr == m_stylesTable[ssr.ClassName])
				m_stylesTable.Remove(ssr.ClassName);
		}

		public bool Contains(object value)
		{
			return this.m_list.Contains(value);
		}

		public int IndexOf(object value)
		{
			return this.m_list.IndexOf(value);
		}

		public int Add(object value)
		{
			StyleSheetRule ssr = value as StyleSheetRule;
			// A value that is not a StyleSheetRule is not stored and gives -1; otherwise the rule
			// is bound to this sheet before its name is checked.
			if(null == ssr)
				return -1;
			else
				ssr.ParentStyleSheet = this;
			// For example, with "Title" at list index 2, adding another rule named "Title"
			// replaces the table entry and slot 2 and returns 2.
			if(m_stylesTable.ContainsKey(ssr.ClassName))
			{
				m_stylesTable[ssr.ClassName] = ssr;
				bool found = false;
				int i = 0;
				foreach(StyleSheetRule g in this.m_list)
				{
					// CompareTo here is case-sensitive while the table is not, so a rule named
					// "title" replaces a "Title" table entry but is appended to the list as a new
					// entry.
					if(0 == g.ClassName.CompareTo(ssr.ClassName))
					{
						found = true;
						break;
					}
					i++;
				}
				if(found)
				{
					m_list[i] = ssr;
					return i;
				}
				else
					return m_list.Add(ssr);
			}
			else
			{
				m_stylesTable.Add(ssr.ClassName, ssr);
				// A new name goes into the table and is appended, and the returned value is its
				// list index.
				return m_list.Add(ssr);
			}
		}

		public bool IsFixedSize
		{
			get { return false; }
		}

		#endregion
	}
}
