/*
 * Keeps a named set of style rules in two structures that are meant to hold the same rules: a list
 * that gives order, indexing and enumeration, and a table that finds rules by class name, ignoring
 * case. The string Add, the object Add and the removal methods update both; Insert and the indexer
 * setters touch only the list. The default constructor leaves the sheet empty, while passing true
 * builds a Normal rule and three heading rules that take it as parent. Dispose disposes the rules
 * held in both structures and then drops both.
 */
using System;
using System.Collections;
using GrapeCity.QuaveRen.AR.CSS;
using GrapeCity.QuaveRen;

namespace MivoVia
{

	public class StyleSheet : IDisposable, IList
	{
        /// <summary>
        /// Maps class name to rule; "normal" and "Normal" are the same key, so a second Add of
        /// either name throws.
        /// </summary>
        private Hashtable m_stylesTable = new Hashtable(System.Collections.CaseInsensitiveHashCodeProvider.Default, System.Collections.CaseInsensitiveComparer.Default);
        /// <summary>
        /// Holds the rules in the order they were added; Count, the int indexers and enumeration
        /// read from here.
        /// </summary>
        private ArrayList m_list = new ArrayList();
		public StyleSheet()
		{
		}

		public StyleSheet(bool CreateDefault)
		{
			if(CreateDefault)
				CreateStandardARStyleSheet();
		}
		
		/// <summary>
		/// The Normal rule is built first because each heading rule names it as parent. Each enum
		/// text must name a member of its enum, or Enum.Parse throws and the sheet is left partly
		/// built.
		/// </summary>
		private void CreateStandardARStyleSheet()
		{
			StyleSheetRule styNormal = Add( CSSResources.NormalStyle_Name, "" );
			StyleSheetRule styParent = styNormal;
				styParent.FontFamily = CSSResources.NormalStyle_FontFamily;
				styParent.FontStyle = (ddFontStyleTypes)Enum.Parse(typeof(ddFontStyleTypes), CSSResources.NormalStyle_FontStyle );
				styParent.TextDecoration = (ddTextDecorationTypes)Enum.Parse( typeof(ddTextDecorationTypes), CSSResources.NormalStyle_FontDecoration );
				styParent.FontWeight = (ddFontWeightTypes)Enum.Parse( typeof(ddFontWeightTypes), CSSResources.NormalStyle_FontWeight );
				// Invariant culture makes a text such as "10.5" read as ten and a half whatever
				// the current culture is.
				styParent.FontSize = float.Parse ( CSSResources.NormalStyle_FontSize, System.Globalization.CultureInfo.InvariantCulture );
				styParent.BackColor = System.Drawing.Color.FromName( CSSResources.NormalStyle_BackColor );
				styParent.ForeColor = System.Drawing.Color.FromName( CSSResources.NormalStyle_ForeColor);
				styParent.TextAlign = (ddTextAlignTypes)Enum.Parse( typeof(ddTextAlignTypes), CSSResources.NormalStyle_TextAlignment );
				styParent.VerticalAlign = (ddVerticalAlignTypes)Enum.Parse( typeof(ddVerticalAlignTypes), CSSResources.NormalStyle_VerticalAlignment );
				styParent.DdCharset = CSSResources.NormalStyle_GdiCharSet;
			
			StyleSheetRule styHeading1 = Add( CSSResources.Heading1Style_Name, "");
				styHeading1.ParentStyleSheetRule = styParent;
				styHeading1.FontFamily = CSSResources.Heading1Style_FontFamily;
				styHeading1.FontSize = float.Parse ( CSSResources.Heading1Style_FontSize, System.Globalization.CultureInfo.InvariantCulture );
				styHeading1.FontStyle = (ddFontStyleTypes)Enum.Parse( typeof(ddFontStyleTypes), CSSResources.Heading1Style_FontStyle);
				styHeading1.FontWeight = (ddFontWeightTypes)Enum.Parse( typeof(ddFontWeightTypes), CSSResources.Heading1Style_FontWeight);
			
			StyleSheetRule styHeading2 = Add(CSSResources.Heading2Style_Name, "" );
				styHeading2.ParentStyleSheetRule = styParent;
				styHeading2.FontFamily = CSSResources.Heading2Style_FontFamily;
				styHeading2.FontSize = float.Parse ( CSSResources.Heading2Style_FontSize, System.Globalization.CultureInfo.InvariantCulture );
				styHeading2.FontStyle =(ddFontStyleTypes)Enum.Parse( typeof(ddFontStyleTypes), CSSResources.Heading2Style_FontStyle);
				styHeading2.FontWeight = (ddFontWeightTypes)Enum.Parse( typeof(ddFontWeightTypes), CSSResources.Heading2Style_FontWeight);
			
			StyleSheetRule styHeading3 = Add(CSSResources.Heading3Style_Name, "");
				styHeading3.ParentStyleSheetRule = styParent;
				styHeading3.FontFamily = CSSResources.Heading3Style_FontFamily;
				styHeading3.FontSize = float.Parse ( CSSResources.Heading3Style_FontSize, System.Globalization.CultureInfo.InvariantCulture );
				styHeading3.FontStyle = (ddFontStyleTypes)Enum.Parse( typeof(ddFontStyleTypes), CSSResources.Heading3Style_FontStyle);
				styHeading3.FontWeight = (ddFontWeightTypes)Enum.Parse( typeof(ddFontWeightTypes), CSSResources.Heading3Style_FontWeight);
		}

		public StyleSheetRule Add(string className, string cssText)
        {
            return Add(className, cssText, null);
        }

		/// <summary>
		/// Adds a rule to both the table and the list and returns it to the caller.
		/// </summary>
		public StyleSheetRule Add(string className, string cssText, string parentStyle)
		{
				if( "" == className.Trim() )
					throw new ArgumentException(Resources.CSSException10, Resources.CSSException11);
				if( null != cssText )
				{
					// nStart is fixed at -1, so the test below fails when cssText contains '{' or
					// '}'. For example, "color:red" passes, while "p{color:red}" throws. A null
					// cssText skips the check.
					int nStart = -1, nEnd = cssText.IndexOf('{');

					if(-1 != cssText.IndexOf('}') || nStart != nEnd)
						throw new ArgumentException(Resources.CSSException12, Resources.CSSException12);
				}

				StyleSheetRule rule = (null == parentStyle) ? new StyleSheetRule(cssText, className) : new StyleSheetRule(cssText, className, parentStyle);
				
				// On a duplicate name the table throws here, before the list is touched, so both
				// stay in step.
				this.m_stylesTable.Add(className, rule);
				m_list.Add( rule );
				return rule;
		}

		public int Count
		{
			get
			{
				return m_list.Count;
			}
		}


		#region IList Members
		public StyleSheetRule this[int index]
		{
			get
			{
				return m_list[index] as StyleSheetRule;
			}
			set
			{
				m_list[index] = value;
			}
		}

		public StyleSheetRule GetRuleByClassName(string className)
		{
			// A null name falls back to the Normal rule. An unknown name yields null, because the
			// Hashtable indexer returns null for a missing key.
			return (StyleSheetRule)m_stylesTable[className==null ? "Normal" : className];
		}

		internal StyleSheetRule GetRuleByClassNameOrNull(string className)
		{
			return (className==null) ? null : (StyleSheetRule)m_stylesTable[className];
		}

		/// <summary>
		/// The rule is looked up in the table before its entry is removed; reversing the two calls
		/// would leave the rule in the list.
		/// </summary>
		public void RemoveRule(string className )
		{
			m_list.Remove( m_stylesTable[className] );
			m_stylesTable.Remove( className );
		}

		public void Clear()
		{
			this.m_stylesTable.Clear();
			this.m_list.Clear();
		}


		#endregion
		#region IDisposable Members
		/// <summary>
		/// Nulls both fields after disposing, so the sheet cannot be used once disposed.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
			{
                if (m_list != null)
				{
                    for(int i = 0; i < m_list.Count; i++)
						( ( IDisposable ) m_list[ i ] ).Dispose();
                    m_list.Clear();
					m_list = null;
				}
				if(m_stylesTable != null)
				{
					foreach (StyleSheetRule item in m_stylesTable.Values)
					{
						if(item != null)
						((IDisposable)item).Dispose();
					}
					m_stylesTable.Clear();
					m_stylesTable = null;

				}
			}
		}
		public void Dispose()
		{
			Dispose(true);
		}
		#endregion

		#region ICollection Members

		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}

		public void CopyTo(Array array, int index)
		{
			m_list.CopyTo (array ,index);
		}

		public object SyncRoot
		{
			get
			{
				return null;
			}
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
			get
			{
				return false;
			}
		}


		object System.Collections.IList.this[int index]
		{
			get
			{
				return this.m_list[index];
			}
			set
			{
				this.m_list[index] = value;
			}
		}

		public void RemoveAt(int index)
		{
			// The rule is read before removal so that its table entry can be dropped afterwards.
			StyleSheetRule rule = this.m_list[index] as StyleSheetRule;
			this.m_list.RemoveAt(index);
			RemoveFromTable(rule);
		}

		/// <summary>
		/// Puts the value only in the list, so GetRuleByClassName will not find it by name.
		/// </summary>
		public void Insert(int index, object value)
		{
			this.m_list.Insert(index, value);
		}

		public void Remove(object value)
		{
			this.m_list.Remove(value);
			RemoveFromTable(value as StyleSheetRule);
		}

		/// <summary>
		/// Removes the entry only when the table maps the name to this same instance, so another
		/// rule stored under the name keeps its entry.
		/// </summary>
		private void RemoveFromTable(StyleSheetRule rule)
		{
			if(null != rule && null != rule.ClassName && (object)rule == this.m_stylesTable[rule.ClassName])
				this.m_stylesTable.Remove(rule.ClassName);
		}

		public bool Contains(object value)
		{
            return this.m_list.Contains(value);
		}

		public int IndexOf(object value)
		{
            return this.m_list.IndexOf(value);
		}

		/// <summary>
		/// Values that are not StyleSheetRule are ignored and -1 is returned. A rule whose name
		/// already exists replaces the table entry and also takes the place of the first list item
		/// with the same ClassName. For example, adding a new Heading1 to [Normal, Heading1]
		/// overwrites slot 1 and returns 1.
		/// </summary>
		public int Add(object value)
		{
            StyleSheetRule rule = value as StyleSheetRule;
            if (rule != null)
			{
                value = rule;
                rule.ParentStyleSheet = this;
				if(this.m_stylesTable.ContainsKey(rule.ClassName))
				{
					this.m_stylesTable[rule.ClassName] = rule;

					bool _have= false;
					int _position=0;
					// Each list item is cast to StyleSheetRule here, so the list must hold only
					// rules when this loop runs.
					foreach(StyleSheetRule sheetRule in m_list)
					{
						if(sheetRule.ClassName.CompareTo(rule.ClassName)==0)
						{
							_have = true;
							break;
						}
						_position++;
					}

					if(_have == true)
					{
						m_list[_position]=value;
						return _position;
					}
					else
					{
						// The name was in the table but no list item matched it, so the rule is
						// appended instead.
						return m_list.Add(value);
					}
				}
				else
				{
					this.m_stylesTable.Add(rule.ClassName, rule);
				}
				return m_list.Add(value);
			}
			return -1;
		}

		public bool IsFixedSize
		{
			get
			{
				return false;
			}
		}

		#endregion
	}
}
