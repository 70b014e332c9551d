/*
 * Maps Windows Forms key combinations to KeyActions on top of BaseKeyCollection, which stores each
 * entry under the decimal string of the key's integer value; Keys parses those strings back. Adds,
 * inserts and the key indexer accept only defined actions or the two combined next and previous
 * moves. NumberShortCutCollectionConverter lets a designer serializer recreate the collection
 * through the constructor that takes key names and actions, or through the parameterless
 * constructor when the collection is empty.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;
using System.Globalization;

namespace GrapeCity.Win.Views
{
	/// <summary>
	/// ShortcutKeyのKey配列
	/// </summary>
	[  
	Serializable(), 
	TypeConverter(typeof(NumberShortCutCollectionConverter))
	]
	internal class NumberShortCutCollection : BaseKeyCollection, ICloneable
	{

		/// <summary>
		/// Cached enum type for the Enum.IsDefined check in IsValidAction.
		/// </summary>
		private static System.Type keyactionType = typeof(KeyActions);

		public NumberShortCutCollection() : base()
		{
		}

		public NumberShortCutCollection(System.Windows.Forms.Keys[] keys, KeyActions[] actions) : base()
		{
			AddRange(keys, actions);
		}

		public NumberShortCutCollection(string[] keys, KeyActions[] actions) : base()
		{
			// Every name is converted with KeysConverter before any entry is added. Any conversion
			// failure is reported as one ArgumentException, and in that case nothing is added.
			int len = keys.Length;
			System.Windows.Forms.Keys[] key = new System.Windows.Forms.Keys[len];
			KeysConverter kc = new KeysConverter();
			try
			{
				for (int i = 0; i < len; i++)
				{
					key[i] = (System.Windows.Forms.Keys)kc.ConvertFrom(keys[i]);
				}
			}
            catch
			{
				throw new System.ArgumentException("Invalid key.");
			}
			AddRange(key, actions);
		}

		[SRDescription("NumberShortcutCollection.this[System.Windows.Forms.Keys]")]
		new public KeyActions this[System.Windows.Forms.Keys key]
		{
			get
			{
				// The key is looked up by the same decimal string that Add stored it under.
				return (KeyActions)base[((int)key).ToString()];
			}
			set
			{
				// Unlike the int indexer, this setter rejects any action that IsValidAction
				// refuses.
				if (!IsValidAction(value))
				
					throw new InvalidEnumArgumentException("value", (int)value, typeof(KeyActions));
				
				base[((int)key).ToString()] = value;
			}
		}

		[SRDescription("NumberShortcutCollection.this[int]")]
		new public KeyActions this[int index]
		{
			get
			{
				return (KeyActions) base[index];
			}
			set
			{
				base[index] = value;
			}
		}

		[SRDescription("NumberShortcutCollection.Keys")]
		new public Keys[] Keys
		{
			get
			{
				// Each call parses every stored string into a new array.
				string[] tmp = base.Keys;
				System.Windows.Forms.Keys[] key = new System.Windows.Forms.Keys[tmp.Length];
				for (int i = 0; i < tmp.Length; i++)
				{
					key[i] = (System.Windows.Forms.Keys)Int32.Parse(tmp[i], CultureInfo.CurrentCulture);
				}
				return key;
			}
		}

		public object Clone()
		{
			// Builds the copy through Add, so each action is checked again.
			NumberShortCutCollection shortCutCollection = new NumberShortCutCollection();
			for (int i = 0; i < Count; i++)
			{
				shortCutCollection.Add(Keys[i], this[i]);
			}
			return shortCutCollection;
		}

		public int Add(System.Windows.Forms.Keys key, KeyActions action)
		{
			if (!IsValidAction(action))
			{
				throw new System.ArgumentException("Invalid action.");
			}
			return base.Add(((int)key).ToString(), action);
		}

		public void CopyTo(KeyActions[] array)
		{
			CopyTo(array, 0);
		}

		public void CopyTo(KeyActions[] array, int arrayIndex)
		{
			// Copies the base's stored actions directly into the array, starting at arrayIndex.
			ItemList.CopyTo(array, arrayIndex);
		}
        
        new public bool ContainsKey(System.Windows.Forms.Keys key)
		{
			return base.ContainsKey(((int)key).ToString());
		}

		private bool IsValidAction(KeyActions action)
		{
			// Besides single defined values, only the two paired combinations below are accepted;
			// any other mix of flags is refused.
			if(Enum.IsDefined(keyactionType, action))
				return true;

			if (action == (KeyActions.NextControl | KeyActions.NextField))
			{
				return true;
			}

			if (action == (KeyActions.PreviousControl |  KeyActions.PreviousField))
			{
				return true;
			}

			return false;
		}

		new public void Insert(int index, System.Windows.Forms.Keys key, KeyActions action)
		{
			if (!IsValidAction(action))
			{
				throw new System.ArgumentException("Invalid action.");
			}
			base.Insert(index, ((int)key).ToString(), action);
		}

		/// <summary>
		/// 指定したキーを削除します。
		/// </summary>
		/// <param name="key"></param>
		new public void Remove(System.Windows.Forms.Keys key)
		{
			base.Remove(((int)key).ToString());
		}

		/// <summary>
		/// 指定したキー列を追加します。
		/// </summary>
		/// <param name="keys"></param>
		/// <param name="actions"></param>
		public void AddRange(System.Windows.Forms.Keys[] keys, KeyActions[] actions)
		{
			if (keys == null || actions == null)
			{
				throw new System.ArgumentNullException("keys");
			}
			if (keys.Length != actions.Length)
			{
				throw new System.ArgumentException("Invalid arguments.");
			}

			// Confirm the keys.
			int len = keys.Length;
			for (int i = 0; i < len; i++)
			{
				// Masking with Keys.KeyCode drops the modifier bits, so an entry made only of
				// modifiers, such as Keys.Shift, is refused.
				if (((int)keys[i] & (int)System.Windows.Forms.Keys.KeyCode) == 0)
				{
					throw new System.ArgumentException("Empty key is included in parameters.");
				}
			}

			// Confirm the actions
			int len2 = actions.Length;
			// Every key and action is checked before the first Add, so a bad key or action is
			// caught before anything is added.
			for (int i = 0; i < len2; i++)
			{
				if (!IsValidAction(actions[i]))
				{
					throw new System.ArgumentException("Invalid action is included in parameters.");
				}
			}

			for (int i = 0; i < len; i++)
			{
				this.Add(keys[i], actions[i]);
			}
		}

		public new int IndexOf(System.Windows.Forms.Keys key)
		{
			int index;
			// Any negative base result is reported as -1.
			if ((index = base.IndexOf(((int)key).ToString())) >= 0)
			{
				return index;
			}
			return -1;
		}

		/// <summary>
		/// Retrieves a key by its index.
		/// </summary>
		/// <param name="index">The zero-based index of the key to retrieve.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentOutOfRangeException"></exception>
		public System.Windows.Forms.Keys GetKey(int index)
		{
			// Parses the whole Keys array in order to return one entry.
			return this.Keys[index];
		}
	}

	#region NumberShortCutCollectionConverter

	/// <summary>
	/// 型変換用の ShortcutKeyの Key配列
	/// </summary>
	internal class NumberShortCutCollectionConverter : TypeConverter
	{
		/// <summary>
		/// Adds InstanceDescriptor to the base converter's targets.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }
			if ((destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) && (value is NumberShortCutCollection))
			{
				// 返回用于在InitializeComponent中重建集合的实例描述符。 
				NumberShortCutCollection shortCutCol = (NumberShortCutCollection)value;
				// A non-empty collection is rebuilt by the constructor that takes key names and
				// actions. Each key is turned into its KeysConverter name, the same form that
				// constructor parses back.
				if (shortCutCol.Count > 0)
				{
					System.Reflection.ConstructorInfo constructorInfo = typeof(NumberShortCutCollection).GetConstructor(new System.Type[] {
                                                                                                                            typeof(string[]),
                                                                                                                            typeof(KeyActions[])});
					if (constructorInfo != null)
					{
						KeysConverter keysConverter = new KeysConverter();
						System.Type strType = typeof(string);

						int count = shortCutCol.Count;
						string[] keys = new string[count];
						KeyActions[] actions = new KeyActions[count];
						for (int i = 0; i < count; i++)
						{
							keys[i] = (string)keysConverter.ConvertTo(shortCutCol.Keys[i], strType);
							actions[i] = shortCutCol[i];
						}
						return new System.ComponentModel.Design.Serialization.InstanceDescriptor(constructorInfo, new object[] { keys, actions });
					}
				}
				else
				{
					// An empty collection maps to the parameterless constructor.
					System.Reflection.ConstructorInfo constructorInfo = typeof(NumberShortCutCollection).GetConstructor(new System.Type[] { });

					if (constructorInfo != null)
					{
						return new System.ComponentModel.Design.Serialization.InstanceDescriptor(constructorInfo, new object[] { });
					}
				}
			}
			// Other targets and values go to the base converter.
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
	#endregion
}
