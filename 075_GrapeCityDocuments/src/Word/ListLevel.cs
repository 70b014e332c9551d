using System;
using System.Collections.Generic;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	/// <summary>Represents the formatting characteristics for a list level.
	///  </summary>
	public class ListLevel : FormattingBag, IFormattingSource2
	{
		#region Fields

		Font _font;
		ParagraphFormat _paragraphFormat;
		int _index;

		#endregion

		#region object model

		internal ListLevel(ListTemplate listTemplate,
						   int level)
		{
			Index = level;
			ListTemplate = listTemplate;
		}

		// copy c-tor
		internal ListLevel(ListTemplate listTemplate, ListLevel source)
		{
			Index = source.Index;
			ListTemplate = listTemplate;
			((IFormattingSource2)source).CopyDirectFormattingTo(this);
		}

		/// <summary>Gets or sets a value that specifies how list numbers are aligned relative to the list level position.</summary>
		/// <returns>A ListLevelAlignment value that specifies how list numbers are aligned:
		/// Left, Center or Right. Left alignment is the default.
		/// </returns>
		public ListLevelAlignment Alignment
		{
			get
			{
				// Bullet levels ignore any stored alignment and always report Left, so a value set
				// before switching to Bullet stays stored but hidden.
				if (NumberStyle == NumberStyle.Bullet)
					return ListLevelAlignment.Left;

				return GetPropertyFormatting<ListLevelAlignment>(ListLevelAlignment.Left);
			}
			set
			{
				// Setting alignment on a bullet level throws rather than being silently dropped;
				// set NumberStyle first when changing both.
				if (NumberStyle == NumberStyle.Bullet)
					throw new BulletListPropertyException();

				SetPropertyFormatting(value);
			}
		}

		/// <summary>Gets the character formatting that applies to the text in the paragraph mark at this list level. Read-only.</summary>
		/// <returns>A Font object that represents all character formatting for the text in the paragraph mark at the specified list level.
		///  </returns>
		[Navigation]
		[ApiMember]
		public Font Font
		{
			get
			{
				if (_font == null)
					_font = new Font(this, string.Empty);
				return _font;
			}
		}

		/// <summary>Gets or the index of the <see cref="ListLevel"/>.</summary>
		[ApiMember]
		public int Index
		{
			get { return _index; }
			private set { _index = value; }
		}

		/// <summary>Gets or sets a value that specifies whether Arabic numbers (1, 2, 3, ...) are used instead of the number style specified by
		///  the NumberStyle property for all levels that are lower than the specified list level.</summary>
		/// <returns>true if Arabic numbers are used instead of the number style specified by the <see cref="NumberStyle"/> property for all
		///  levels that are lower than the specified list level; otherwise, false. The default value is false.
		///  </returns>
		[Navigation]
		public bool IsLegal
		{
			get
			{
				// Bullet levels always report false, whatever value is stored.
				if (NumberStyle == NumberStyle.Bullet)
					return false;

				return GetPropertyFormatting<bool>(false);
			}
			set
			{
				if (NumberStyle == NumberStyle.Bullet)
					throw new BulletListPropertyException();

				SetPropertyFormatting(value);
			}
		}

		/// <summary>Gets or sets the style that's linked to the list level.
		/// </summary>
		[MapTo("WordName")]
		public Style LinkedStyle
		{
			get
			{
				// An empty or unknown LinkedStyleId yields null from the lookup; a style of
				// another type is also reported as null.
				var style = ListTemplate.Document.Styles.FindStyle(LinkedStyleId);

				if (style != null && style.Type != StyleType.Paragraph)
					return null;

				return style;
			}
			set
			{
				if (value != null && value.Type != StyleType.Paragraph)
					throw new ArgumentException(LocalizedMessages.FormatMessage(LocalizedMessages.Message020, "Paragraph", null, "LinkedStyle"));
				// Null clears the link by storing an empty id, which the Ex setter treats as the
				// default.
				LinkedStyleId = value != null ? value.StyleIdKey : string.Empty;
			}
		}

		/// <summary>Gets the list template that contains the list level formatting.</summary>
		/// <returns>A ListTemplate object that represents the list template that contains the list level formatting.
		///  </returns>
		[Navigation]
		[ApiMember]
		public ListTemplate ListTemplate { get; private set; }

		/// <summary>Gets or sets a value that returns the number format for the list level. For bullet (<see cref="NumberStyle">NumberStyle</see>=<see cref="NumberStyle.Bullet">Bullet</see>) lists the format can contain only one character.
		/// </summary>
		/// <returns>A String object that represents the number format for the list level. The default is an empty string.
		///  </returns>
		public string NumberFormat
		{
			get
			{
				var format = GetPropertyFormatting<string>(string.Empty);

				// Numbered levels return the stored format unchanged; only bullet levels are
				// limited to a single character.
				if (string.IsNullOrEmpty(format) || NumberStyle != NumberStyle.Bullet)
					return format;

				// A multi-character format kept from before a switch to Bullet reads as empty, not
				// truncated.
				return format.Length == 1 ? format : string.Empty;
			}
			set
			{
				// An empty or null format is always accepted, even for bullets; it resets to the
				// default.
				if (!string.IsNullOrEmpty(value) && NumberStyle == NumberStyle.Bullet && value.Length != 1)
					throw new BulletListPropertyException(LocalizedMessages.Message080);

				SetPropertyFormattingEx(value, string.Empty);
			}
		}

		/// <summary>Gets or sets the position of the number, relative to the left indent, for the list level.</summary>
		/// <returns>A Single value that represents the position of the number, relative to the left indent, for the list level.
		///  </returns>
		public float NumberPosition
		{
			// The number sits at the text position plus the first-line indent, e.g. left indent 36
			// with first-line -18 gives 18. Without direct indentation the offset is 0.
			get { return TextPosition + (HasDirectParagraphFormat && ParagraphFormat.IsIndentDirect ? ParagraphFormat.Indentation.FirstLineIndent : 0); }
			// Stored as a first-line indent relative to TextPosition, so set TextPosition first:
			// with TextPosition 36, setting 18 stores -18. Changing TextPosition later moves the
			// number too.
			set { ParagraphFormat.Indentation.FirstLineIndent = -(TextPosition - value); }
		}

		/// <summary>Gets or sets the style of the number for the specified list level.</summary>
		/// <returns>A NumberStyle value that specifies the style of the number for the list. The default is NumberStyle.Decimal.
		///  </returns>
		public NumberStyle NumberStyle
		{
			// Level formatting reads Decimal when no NumberStyle was set directly.
			get { return GetPropertyFormatting<NumberStyle>(NumberStyle.Decimal); }
			set { SetPropertyFormatting(value); }
		}

		[Navigation]
		public string CustomNumberStyle
		{
			get { return GetPropertyFormatting<string>(string.Empty); }
			set { SetPropertyFormatting(value); }
		}

		/// <summary>Gets the paragraph formatting that applies to the paragraph mark at this list level. Read-only.
		///  </summary>
		[Navigation]
		[ApiMember]
		public ParagraphFormat ParagraphFormat
		{
			get
			{
				if (_paragraphFormat == null)
					_paragraphFormat = new ParagraphFormat(this, string.Empty);
				return _paragraphFormat;
			}
		}

		/// <summary>The picture bullet for a bullet (<see cref="NumberStyle">NumberStyle</see>=<see cref="NumberStyle.Bullet">Bullet</see>) list.
		///  </summary>
		/// <returns>A PictureBullet object that represents the picture bullet for a bullet list.
		///  </returns>
		public PictureBullet PictureBullet
		{
			get { return ListTemplate.Document.ListTemplates.PictureBullets.GetById(PictureBulletId); }
			set { PictureBulletId = value != null ? value.Id : -1; }
		}

		/// <summary>Gets or sets the level after which list numbers restart.</summary>
		/// <returns>A Integer value that specifies the level after which list numbers restart.</returns>
		public int RestartAfterLevel
		{
			get
			{
				// Defaults to the level's own index, so an unset level restarts after its parent
				// level.
				return GetPropertyFormatting<int>(Index);
			}
			set
			{
				SetPropertyFormatting(value);
			}
		}

		/// <summary>Gets or sets the starting number for the list.</summary>
		/// <returns>A Integer value that represents the starting number for the list.</returns>
		public int StartAt
		{
			get
			{
				// Bullet levels always report 1; numbered levels default to 0 when unset.
				return NumberStyle == NumberStyle.Bullet ? 1 : GetPropertyFormatting<int>(0);
			}
			set
			{
				if (NumberStyle == NumberStyle.Bullet)
					throw new BulletListPropertyException();

				SetPropertyFormattingEx(value, 0);
			}
		}

		/// <summary>Gets or sets the position at which to indent the next line (or tab to) when the Enter key is pressed for the list level.
		///  </summary>
		/// <returns>A Single value that specifies the position at which to indent the next line (or tab to) when the Enter key is pressed
		///  for the list level.</returns>
		///
		public float TabPosition
		{
			get
			{
				// Only the first direct tab stop counts; with none the position reads 0.
				return (HasDirectParagraphFormat && ParagraphFormat.IsTabStopsDirect &&
						ParagraphFormat.TabStops.Count > 0)
					? ParagraphFormat.TabStops[0].Position
					: 0;
			}
			set
			{
				// Replaces every existing tab stop so that the new value becomes stop 0, the one
				// the getter reads.
				ParagraphFormat.TabStops.Clear();
				ParagraphFormat.TabStops.Add(value);
			}
		}

		/// <summary>Gets or sets the distance between the text and the left side of the column for the specified list level.
		///  </summary>
		/// <returns>A Single value that represents the distance between the text and the left side of the column for the specified list
		///  level.
		///  </returns>
		public float TextPosition
		{
			get
			{
				return (HasDirectParagraphFormat && ParagraphFormat.IsIndentDirect)
					  ? ParagraphFormat.Indentation.LeftIndent
					  : 0;
			}
			set { ParagraphFormat.Indentation.LeftIndent = value; }
		}

		/// <summary>Gets or sets the character that's inserted automatically after the list number when the NumberStyle property
		///  is set to NumberStyle.Bullet or NumberStyle.Heading. The default is a tab.</summary>
		/// <returns>A ListTrailingCharacter value that specifies the character that's inserted automatically after the list number.
		///  </returns>
		public ListTrailingCharacter TrailingCharacter
		{
			get
			{
				return GetPropertyFormatting<ListTrailingCharacter>(ListTrailingCharacter.Tab);
			}
			set
			{
				SetPropertyFormattingEx(value, ListTrailingCharacter.Tab);
			}
		}

		#endregion object model

		#region internal

		DocumentBase IFormattingSource2.Document { get { return ListTemplate.Document; } }

		Dictionary<string, object> _values;

		Dictionary<string, object> IFormattingSource2.DirectFormatting
		{
			// ListLevel should never return null
			get { return _values ?? (_values = new Dictionary<string, object>()); }
		}

		bool IFormattingSource2.HasDirectFormatting(string baseKey)
		{
			// Empty or unset storage means no direct formatting, even for a null key.
			if (_values == null || _values.Count == 0)
				return false;
			// A null or empty key asks whether any value at all is stored.
			if (string.IsNullOrEmpty(baseKey))   // a copy of all formatting values
				return true;

			// Keys are stored in wrapped form, so the prefix must be wrapped before matching.
			baseKey = WrapKey(baseKey);
			foreach (var key in _values.Keys)
			{
				if (key.StartsWith(baseKey))   // looking for any values related to the baseKey
					return true;
			}
			return false;
		}

		void IFormattingSource2.CopyDirectFormattingTo(IFormattingSource2 destination)
		{
			// used to copy whole level formatting into another list level

			if (!((IFormattingSource2)this).HasDirectFormatting(null))
				return;

			var dic = ((IFormattingSource2)this).DirectFormatting;        // source
			var destDic = destination.DirectFormatting;

			foreach (var key in dic.Keys)
			{
				CopyFormattingEntry(dic, destDic, key);
			}
		}

		T IFormattingSource2.GetProperty<T>(string key, T defaultValue)
		{
			int level;
			return ((IFormattingSource2)this).GetProperty(key, defaultValue, out level);
		}

		T IFormattingSource2.GetProperty<T>(string key, T defaultValue, out int inheritLevel)
		{
			// Values live only on this level, so a hit is inheritance level 0 and a miss is
			// int.MaxValue; there is no parent chain.
			if (_values != null && _values.ContainsKey(key))
			{
				inheritLevel = 0;
				// The cast throws if the stored value has a different type than T.
				return (T)_values[key];
			}

			inheritLevel = int.MaxValue;

			return defaultValue;
		}

		/// <summary> Gets all direct formattings which key name starts with specified text.
		/// </summary>
		Dictionary<string, object> IFormattingSource2.GetProperties(string startWithKey)
		{
			var dic = new Dictionary<string, object>();

			if (_values != null)
			{
				foreach (var pair in _values)
				{
					// An empty prefix matches and copies every entry.
					if (pair.Key.StartsWith(startWithKey))
						dic[pair.Key] = pair.Value;
				}
			}

			return dic;
		}

		void IFormattingSource2.SetDirectFormatting(string key, object value)
		{
			((IFormattingSource2)this).DirectFormatting[key] = value;
		}

		void IFormattingSource2.RemoveDirectFormatting(string key)
		{
			((IFormattingSource2)this).DirectFormatting.Remove(key);
		}

		int IFormattingSource2.GetFormattingLevel(string key)
		{
			return _values != null && _values.ContainsKey(key) ? 0 : int.MaxValue;
		}

		IFormattingSource2 IFormattingSource2.GetFormattingSource(string key)
		{
			return (_values != null && _values.ContainsKey(key)) ? this : null;
		}

		internal bool RealLevel
		{
			get { return GetPropertyFormatting<bool>(false); }
			set { SetPropertyFormatting(value); }
		}

		internal int Code
		{
			get { return GetPropertyFormatting<int>(0); }
			set { SetPropertyFormatting(value); }
		}

		internal string LinkedStyleId
		{
			get { return GetPropertyFormatting<string>(string.Empty); }
			set { SetPropertyFormattingEx(value, string.Empty); }
		}

		internal int PictureBulletId
		{
			get { return GetPropertyFormatting<int>(-1); }
			set { SetPropertyFormattingEx(value, -1); }
		}

		internal bool Tentative
		{
			get { return GetPropertyFormatting<bool>(false); }
			set { SetPropertyFormatting(value); }
		}

		/// <summary>
		/// Copies this level's own formatting to <paramref name="target"/> (each level is its own
		/// store, so the keys are the same).
		/// </summary>
		internal void CopyTo(ListLevel target)
		{
			((IFormattingSource2)this).CopyDirectFormattingTo(target);
		}

		internal ListLevel CloneWithoutRealLevel(ListLevel previousLevel)
		{
			// Only values differing from previousLevel are kept; the RealLevel marker is then
			// dropped, so a level that differs only in that marker counts as equal.
			var dic = GetFormattingDifferences(previousLevel);
			var key = GetFormattingKey("RealLevel");
			if (dic.ContainsKey(key))
				dic.Remove(key);
			// Null means no difference remains; IsEquivalentTo relies on this.
			if (dic.Count == 0)
				return null;

			// The clone shares the difference dictionary rather than copying it, and is not added
			// to any collection.
			return new ListLevel(ListTemplate, Index)
			{
				_values = dic
			};
		}

		internal override object GetFormattingSource(string property)
		{
			switch (property)
			{
				case "Alignment":
				case "IsLegal":
				case "StartAt":
				case "NumberFormat":
					// Bullet levels report no source for these properties, matching their getters
					// that ignore stored values.
					if (this.NumberStyle == NumberStyle.Bullet)
						return null;
					break;
				case "LinkedStyle":
					// Public wrapper properties map to the internal id keys under which the values
					// are stored.
					return base.GetFormattingSource("LinkedStyleId");
				case "NumberPosition":
					// Derived positions take their source from the paragraph indentation, or none
					// when no direct indentation exists.
					return HasDirectParagraphFormat && ParagraphFormat.IsIndentDirect ?
							ParagraphFormat.Indentation.GetFormattingSource("FirstLineIndent") : null;
				case "TextPosition":
					return HasDirectParagraphFormat && ParagraphFormat.IsIndentDirect ?
						ParagraphFormat.Indentation.GetFormattingSource("LeftIndent") : null;
				case "PictureBullet":
					return base.GetFormattingSource("PictureBulletId");
				case "TabPosition":
					return (HasDirectParagraphFormat && ParagraphFormat.IsTabStopsDirect &&
							   ParagraphFormat.TabStops.Count > 0) ?
							ParagraphFormat.TabStops[0].GetFormattingSource("Position")
							: null;
			}

			return base.GetFormattingSource(property);
		}

		internal bool HasDirectAlignment { get { return HasDirectPropertyFormatting(); } }
		internal bool HasDirectIsLegal { get { return HasDirectPropertyFormatting(); } }
		internal bool HasDirectNumberFormat { get { return HasDirectPropertyFormatting(); } }
		internal bool HasDirectNumberStyle { get { return HasDirectPropertyFormatting(); } }
		internal bool HasDirectCustomNumberStyle { get { return HasDirectPropertyFormatting(); } }
		internal bool HasDirectRestartAfterLevel { get { return HasDirectPropertyFormatting(); } }
		internal bool HasDirectStartAt { get { return HasDirectPropertyFormatting(); } }
		internal bool HasDirectTrailingCharacter { get { return HasDirectPropertyFormatting(); } }
		internal bool HasDirectCode { get { return HasDirectPropertyFormatting(); } }
		internal bool HasDirectLinkedStyleId { get { return HasDirectPropertyFormatting(); } }
		internal bool HasDirectPictureBulletId { get { return HasDirectPropertyFormatting(); } }
		internal bool HasDirectTentative { get { return HasDirectPropertyFormatting(); } }

		/// <summary>
		/// Gets a value indicates the font particle is exist or not.
		/// </summary>
		internal bool HasDirectFont
		{
			// True once the Font wrapper was created, even if it holds no values.
			get { return _font != null || HasDirectFormatting(BaseKey, FontBase.FontKey); }
		}

		internal bool HasDirectParagraphFormat
		{
			get { return _paragraphFormat != null || HasDirectFormatting(BaseKey, "ParagraphFormat"); }
		}

	 internal ListLevelAlignment DirectAlignment
		{
			get { return GetDirectPropertyFormatting(ListLevelAlignment.Left, "DirectAlignment"); }
			set { SetDirectPropertyFormatting(value, "DirectAlignment"); }
		}

	 internal bool DirectIsLegal
	 {
		 get { return GetDirectPropertyFormatting(false, "DirectIsLegal"); }
		 set { SetDirectPropertyFormatting(value, "DirectIsLegal"); }
	 }

	 internal string DirectNumberFormat
	 {
		 get { return GetDirectPropertyFormatting(string.Empty, "DirectNumberFormat"); }
		 set { SetDirectPropertyFormattingEx(value, string.Empty, "DirectNumberFormat"); }
	 }

	 internal NumberStyle DirectNumberStyle { get { return GetDirectPropertyFormatting(NumberStyle.Decimal, "DirectNumberStyle"); } }
	 internal string DirectCustomNumberStyle { get { return GetDirectPropertyFormatting(string.Empty, "DirectCustomNumberStyle"); } }

	 internal int DirectRestartAfterLevel
	 {
		 get { return GetDirectPropertyFormatting(Index, "DirectRestartAfterLevel"); }

	 }

	 internal int DirectStartAt
	 {
		 get { return GetDirectPropertyFormatting(0, "DirectStartAt"); }
		 set { SetDirectPropertyFormattingEx(value, 0, "DirectStartAt"); }
	 }

	 internal ListTrailingCharacter DirectTrailingCharacter { get { return GetDirectPropertyFormatting(ListTrailingCharacter.Tab, "DirectTrailingCharacter"); } }
	 internal int DirectCode { get { return GetDirectPropertyFormatting(0, "DirectCode"); } }
	 internal string DirectLinkedStyleId { get { return GetDirectPropertyFormatting(string.Empty, "DirectLinkedStyleId"); } }
	 internal int DirectPictureBulletId { get { return GetDirectPropertyFormatting(-1, "DirectPictureBulletId"); } }
	 internal bool DirectTentative { get { return GetDirectPropertyFormatting(false, "DirectTentative"); } }

		protected internal override string BaseKey
		{
			// Empty base key: level properties are stored at the root of the dictionary, and Font
			// and ParagraphFormat add their own prefixes.
			get { return string.Empty; }
		}

		#endregion internal
	}
}
