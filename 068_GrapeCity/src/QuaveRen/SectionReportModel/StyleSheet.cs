using System;
using System.Collections;
using System.Drawing.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.SectionReportModel {
	/// <summary>
	/// IList facade over the style sheet. Changed is raised after each change made through this
	/// wrapper, except the IList indexer setter.
	/// </summary>
	public sealed class StyleSheet : IList {
		private readonly MivoVia.StyleSheet m_styles;

		internal StyleSheet( MivoVia.StyleSheet styleSheet ) {
			m_styles = styleSheet;
		}

		internal MivoVia.StyleSheet Styles {
			get {
				return m_styles;
			}
		}

		public Style this[int index] {
			get {
				// Checks bounds first so callers get the resource message, not the inner
				// collection's error.
				if( ( index < 0 ) || ( index > m_styles.Count - 1 ) ) {
					throw new ArgumentOutOfRangeException( Resources.StyleException1, Resources.StyleException2 );
				}

				// Returns a new Style wrapper each time; edits through it still reach the shared
				// rule.
				return new Style( m_styles[index] );
			}
		}

		public Style this[string name] {
			get {
				// Returns null when the name is not found; this throws instead.
				MivoVia.StyleSheetRule rule = m_styles.GetRuleByClassName( name );
				if( rule == null ) {
					throw new ArgumentException( Resources.StyleException3, Resources.StyleException4 );
				}

				return new Style( rule );
			}
		}

		/// <summary>
		/// Gets the number of styles.
		/// </summary>
		public int Count {
			get {
				return m_styles.Count;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the StyleSheet is read-only.
		/// </summary>
		public bool IsReadOnly {
			get {
				return false;
			}
		}

		/// <summary>
		/// Gets or sets the object at the specified index.
		/// </summary>
		object IList.this[int index] {
			get {
				// Returns the raw rule, not a Style wrapper as the typed indexer does.
				return m_styles[index];
			}
			set {
				// A value that is not a StyleSheetRule is stored as null.
				m_styles[index] = value as MivoVia.StyleSheetRule;
			}
		}

		/// <summary>
		/// Removes the item at the specified index.
		/// </summary>
		/// <param name="index">The index of the item to remove.</param>
		public void RemoveAt(int index) {
			m_styles.RemoveAt(index);
			OnChanged();
		}

		/// <summary>
		/// Inserts the specified item at the specified index.
		/// </summary>
		/// <param name="index">The index to insert the item.</param>
		/// <param name="value">The item to insert.</param>
		public void Insert(int index, object value) {
			m_styles.Insert(index,value);
			OnChanged();
		}

		/// <summary>
		/// Removes the specified item.
		/// </summary>
		/// <param name="value">The item to remove.</param>
		void IList.Remove(object value) {
			m_styles.Remove(value);
			OnChanged();
		}

		/// <summary>
		/// Determines whether the StyleSheet contains a specific item.
		/// </summary>
		/// <param name="value">The value to locate.</param>
		/// <returns>True if item is found in the collection; otherwise - false.</returns>
		public bool Contains(object value) {
			return m_styles.Contains(value);
		}

		/// <summary>
		/// Removes all the items from the StyleSheet.
		/// </summary>
		public void Clear() {
			m_styles.Clear();
			OnChanged();
		}

		/// <summary>
		/// Determines the index of the specified item.
		/// </summary>
		/// <param name="value">The item to locate.</param>
		/// <returns>The index of value is value is found in the collection; otherwise, -1.</returns>
		public int IndexOf(object value) {
			return m_styles.IndexOf(value);
		}

		/// <summary>
		/// Adds the item to the IList.
		/// </summary>
		/// <param name="value">The item to add.</param>
		/// <returns>The position where added item is placed, or -1 if no placement occurred, such as when duplicates are not allowed using the Add method.</returns>
		int IList.Add(object value) {
			// Raised after the add runs, so handlers see the new contents.
			int result = m_styles.Add((object)(value as MivoVia.StyleSheetRule));
			OnChanged();
			return result;
		}

		/// <summary>
		/// Gets a value indicating whether the IList has a fixed length.
		/// </summary>
		public bool IsFixedSize {
			get {
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the IList is synchronized.
		/// </summary>
		public bool IsSynchronized {
			get {
				return false;
			}
		}

		/// <summary>
		/// Copies the entire ArrayList to a compatible one-dimensional Array, starting at the specified index of the target array.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the elements copied from IList. 
		/// The array must have zero-based indexing.</param>
		/// <param name="index">The zero-based index in array at which copying begins.</param>
		public void CopyTo(Array array, int index) {
			m_styles.CopyTo(array,index);
		}

		/// <summary>
		/// Gets an object that can be used to synchronize access to the IList.
		/// </summary>
		public Object SyncRoot {
			get {
				// Null even though IsSynchronized is false; callers cannot lock on it.
				return null;
			}
		}

		/// <summary>
		/// Returns an enumerator that can iterate through the IList.
		/// </summary>
		/// <returns>An IEnumerator for the entire IList. </returns>
		public IEnumerator GetEnumerator() {
			return m_styles.GetEnumerator();
		}

		public event EventHandler Changed;

		public void Remove(int index)
		{
			if((index<0) || (index > m_styles.Count - 1))
			{
				throw new ArgumentOutOfRangeException(Resources.StyleException1);
			}
			// Removes by class name, so if names repeat, the rule removed may not be the one at
			// this index.
			m_styles.RemoveRule(m_styles[index].ClassName);
			OnChanged();
		}

		public void Remove(string name)
		{
			MivoVia.StyleSheetRule rule = m_styles.GetRuleByClassName(name);
			if(rule==null)
			{
				throw new ArgumentException(Resources.StyleException3,Resources.StyleException4);
			}
			m_styles.RemoveRule(name);
			OnChanged();
		}

		public void Add(string name)
		{
			// A new style copies the first style's CSS text; on an empty sheet it starts with no
			// CSS.
			if(m_styles.Count==0)
			{
				m_styles.Add(name,"");
			}else{
				m_styles.Add(name, m_styles[0].CSSText);
			}
			OnChanged();
		}

		public void Add(string name, string nameOfParent)
		{
			MivoVia.StyleSheetRule rule = m_styles.GetRuleByClassName(name);

			// Duplicate names are rejected here, unlike Add(name), which does not check.
			if(rule!=null)
			{
				throw new ArgumentException(Resources.StyleException3, Resources.StyleException5 );
			}
			
			rule = m_styles.GetRuleByClassName(nameOfParent);
			if(rule==null)
			{
				throw new ArgumentException(Resources.StyleException6, Resources.StyleException7 );
			}
			m_styles.Add(name,"");
			
			// The new rule is assumed to be appended last, so its parent is set through the final
			// index.
			m_styles[m_styles.Count-1].ParentStyleSheetRule = rule;
			
			OnChanged();
		}

		public int Add(MivoVia.StyleSheetRule value)
		{
			// Raised after the add runs, as in IList.Add.
			int result = m_styles.Add((object)value);
			OnChanged();
			return result;
		}

		private void OnChanged()
		{
			// The null check and call are not atomic, so removing a handler from another thread
			// can race.
			if(Changed!=null)
			{
				Changed(this, EventArgs.Empty);
			}
		}
	}
}
