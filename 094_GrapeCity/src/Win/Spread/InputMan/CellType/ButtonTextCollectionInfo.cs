using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	/// <summary>
	/// Specifies properties that settings of key and text for the CalculatorButtonItemCollection.
	/// </summary>
	[Serializable, MergableProperty(false)]
	public class ButtonTextCollectionInfo : BaseKeyCollection, ICloneable
	{
		/// <summary>
		/// Creates a new instance of the ButtonTextCollection class.
		/// </summary>
		public ButtonTextCollectionInfo()
		{
		}

		/// <summary>
		///	Creates a new instance of the ButtonTextCollectionInfo class, containing the given values, by copying the values and keys from the given array.
		/// </summary>
		/// <param name="keys">An array of keys to copy into the new CalculatorButtonItemCollection</param>
		/// <param name="values">An array of values to copy into the new CalculatorButtonItemCollection</param>
		public ButtonTextCollectionInfo(string[] keys, string[] values)
		{
			// Throws when the arrays differ in length; any invalid key throws before that item is
			// added, leaving earlier items in place.
			AddRange(keys, values);
		}

		/// <summary>
		/// Copies a ButtonTextCollectionInfo to the specified array.
		/// </summary>
		/// <param name="array">An array of keys to copy into the new ButtonTextCollectionInfo</param>
		public void CopyTo(string[] array)
		{
			CopyTo(array, 0);
		}

		/// <summary>
		/// Copies a ButtonTextCollectionInfo to the specified array.
		/// </summary>
		/// <param name="array">An array of keys to copy into the new ButtonTextCollectionInfo</param>
		/// <param name="arrayIndex">The index into item values to start copying from.</param>
		public void CopyTo(string[] array, int arrayIndex)
		{
            // Copies the stored texts, not the keys, despite the parameter description.
            ItemList.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Gets or sets a button text.
		/// </summary>
		[SRDescription("ButtonTextCollection.this[string]")]
		public string this[string key]
		{
			get
			{
				return (string)(base[key]);
			}
		}

		/// <summary>
		/// Gets or sets a button text.
		/// </summary>
		[SRDescription("ButtonTextCollection.this[int]")]
		public string this[int index]
		{
			get
			{
				return (string)(base[index]);
			}
		}

		/// <summary>
		/// Adds an item to this ButtonTextCollection.
		/// </summary>
		/// <param name="key">Key for the added item, can be null</param>
		/// <param name="value">Text for the added item</param>
		/// <returns>Index of the added item</returns>
		public int Add(string key, string value)
		{
			// IsKeyValid throws instead of returning false, so invalid keys never reach base.Add.
			if (IsKeyValid(key))
			{
				base.Add(key, value);
			}
			// This method returns int for compatibility with CollectionBase::Add.
			return this.Count - 1;
		}

		/// <summary>
		/// Adds the contents of another ButtonItemCollection to the end of this ButtonItemCollection.
		/// </summary>
		/// <param name="keys">An array of keys to copy into the ButtonTextCollectionInfo</param>
		/// <param name="values">An array of values to copy into the ButtonTextCollectionInfo</param>
		public void AddRange(string[] keys, string[] values)
		{
			// A null array throws NullReferenceException here rather than ArgumentNullException.
			if (keys.Length != values.Length)
			{
				throw new ArgumentException(SR.GetString("ButtonTextCollection.AddRange"));
			}
			for (int i = 0; i < keys.Length; i++)
			{
				this.Add(keys[i], values[i]);
			}
		}

		/// <summary>
		/// Insert a ButtonTextCollection item at a specified index in this ButtonTextCollection.
		/// </summary>
		/// <param name="index">The zero-based index at which <c>item</c> should be inserted.</param>
		/// <param name="key">Key for the inserted item</param>
		/// <param name="value">Text for the inserted item</param>
		public void Insert(int index, string key, string value)
		{
			if (IsKeyValid(key))
			{
				base.Insert(index, key, value);
			}
		}

		/// <summary>
		/// Checks whether a given key can be added to this ButtonTextCollection.
		/// </summary>
		/// <param name="key">The key to check.</param>
		/// <returns>true if the key can be added, false otherwise</returns>
		protected bool IsKeyValid(string key)
		{
			// Empty and null keys both raise ArgumentNullException.
			if (key == null || key.Length == 0)
			{
				throw new System.ArgumentNullException("key");
			}
			// Only names listed in CalculatorBase.ButtonNames.Names are accepted; the lookup is
			// exact, so spelling and case must match.
			int index = CalculatorBase.ButtonNames.Names.IndexOf(key);
			if (index == -1)
			{
				throw new ArgumentException(SR.GetString("ButtonTextCollection.IsKeyValid"));
			}

			return true;
		}

		#region IClone Support
		/// <summary>
		/// Replaces the control's whole collection, so entries the control had that are missing
		/// here are removed.
		/// </summary>
		internal void InitializeEditingControl(ButtonTextCollection buttonTextCollection)
		{
			// Clean the buttonTextCollection
			if( buttonTextCollection.Count > 0 )
			{
				// The count check only skips a needless Clear on an empty collection.
				buttonTextCollection.Clear();
			}
			for( int i = 0; i < this.Count; i++ )
			{
				string key = GetKey(i);
				// Looked up by key; with duplicate keys this returns the text for that key rather
				// than the text at index i.
				string text = this[key];

				buttonTextCollection.Add( key, text );
			}
		}

		/// <summary>
		/// Items go back through Add, so every key is checked again; that always succeeds here
		/// because each one passed the check when added.
		/// </summary>
		internal ButtonTextCollectionInfo Clone()
		{
			ButtonTextCollectionInfo buttonTextCollectionInfo = new ButtonTextCollectionInfo();
			for( int i = 0; i < this.Count; i++ )
			{
				string key = GetKey(i);
				string text = this[key];

				buttonTextCollectionInfo.Add( key, text );
			}
			return buttonTextCollectionInfo;
		}

		object ICloneable.Clone()
		{
			return Clone();
		}

		#endregion
	}
}
