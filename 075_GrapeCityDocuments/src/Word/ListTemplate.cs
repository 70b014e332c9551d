using System;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	/// <summary>A template for bulleted, numbered, and outline lists that ha one or more list levels.
	///  </summary>
	public class ListTemplate
	{
		#region object model

		string _name;
		readonly ListLevelCollection _listLevels;

		[Navigation]
		public DocumentBase Document { get; private set; }

		/// <summary>Gets a unique identifer for the list template.
		///  </summary>
		/// <returns>A Integer value that identifies the list template.</returns>
		[Navigation]
		public int Id { get; internal set; }

		/// <summary>Gets or sets the name for the list template.</summary>
		/// <returns>A String that represents the name for the list template.</returns>
		public string Name
		{
			get { return _name; }
			set
			{
				// Null if empty
				var newValue = value;
				// Whitespace-only names are stored as null, so they never clash in the uniqueness
				// check.
				if (string.IsNullOrWhiteSpace(newValue))
					newValue = null;

				if (newValue == _name)
					return;

				// check unique
				if (newValue != null)
				{
					// Names are unique, ignoring case, across both the document's templates and
					// those read from the Word document; only a different Id counts as a clash.
					var found1 = Document.ListTemplates.FirstOrDefault(s => string.Equals(s.Name, newValue, StringComparison.CurrentCultureIgnoreCase));
					var found2 = found1 ?? Document.ListTemplates.Definitions.FirstOrDefault(s => string.Equals(s.Name, newValue, StringComparison.CurrentCultureIgnoreCase));
					if (found2 != null && found2.Id != Id)
						throw new ArgumentException(string.Format(LocalizedMessages.Message037, newValue));
				}

				if (_idWord >= 0)
				{
					// When other templates share this Word id, renaming splits it off: a clone
					// keeps the old name and this template takes a new Word id.
					if (Document.ListTemplates.FindTemplatesByKey(_idWord).Length > 1)
					{
						var newTemplate = Clone();
						newTemplate._name = newValue;
						newTemplate._idWord = Document.ListTemplates.NextDefinitionKey();
						_idWord = newTemplate._idWord;
					}
					else
					{
						// Otherwise the imported template with this id is renamed to keep both
						// names in step.
						var template = Document.ListTemplates.FindDefinitionByKey(_idWord);
						if (template != null)
							template._name = newValue;
					}
				}

				_name = newValue;
			}
		}

		/// <summary>Gets or sets a value indicating whether the list template is a single-level list or a multilevel list.
		///  </summary>
		/// <returns>true if the list template is a multilevel list; otherwise, false. The default value depends on how the list template was created.
		///  </returns>
		public bool IsMultiLevel
		{
			// Levels may come from the referenced list style, so the count can reflect another
			// template.
			get { return ListLevels.Count > 1; }
			internal set
			{
				var levels = ListLevels;
				if (!value && levels.Count > 1)
				{
					// remove all levels except the first
					for (var i = levels.Count - 1; i >= 1; i--)
					{
						// Remove from the end so the indices still to be removed stay valid.
						levels.Remove(levels[i]);
					}
				}
				else if (value && levels.Count <= 1)
				{
					// add additional levels
					for (var i = levels.Count; i < 9; i++)
					{
						levels.Add(new ListLevel(this, i));
					}
				}
				// when single level
				if (!value)
				{
					_isTentative = false;
				}
			}
		}

		/// <summary>Gets the list levels for the list template. Read-only.</summary>
		public ListLevelCollection ListLevels { get { return StyleReference?.ListTemplate?.ListLevels ?? _listLevels; } }

		/// <summary>Gets the list style that defines this list template, if any.</summary>
		/// <returns>A list Style object, or null if the template is not defined by a list style.
		///  </returns>
		[Navigation]
		public Style StyleDefinition
		{
			get
			{
				if (_styleDef == null)
					return null;

				var style = Document.Styles.FindStyle(_styleDef);
				if (style == null || style.Type != StyleType.List)
					return null;

				return style;
			}
		}

		/// <summary>Gets the list style referenced by this list template, if any. Read-only.
		///  </summary>
		[Navigation]
		public Style StyleReference
		{
			get
			{
				if (_styleRef == null)
					return null;

				var style = Document.Styles.FindStyle(_styleRef);
				if (style == null || style.Type != StyleType.List)
					return null;

				return style;
			}
		}

		#endregion object model

		#region private

		int _idWord = -1;
		int _definitionCode, _templateCode;
		string _styleDef;
		string _styleRef;
		bool _isTentative;

		#endregion

		internal ListTemplate(DocumentBase documentBase)
		{
			Document = documentBase;
			_listLevels = new ListLevelCollection();
		}

		// copy c-tor
		internal ListTemplate(DocumentBase documentBase, ListTemplate source) : this(documentBase)
		{
			Id = source.Id;
			MergeFrom(source);
		}

		internal int ListIndex
		{
			get { return _idWord; }
			set	{ _idWord = value; }
		}

		internal int Code
		{
			get { return _definitionCode; }
			set { _definitionCode = value; }
		}

		internal int TemplateCode
		{
			get { return _templateCode; }
			set { _templateCode = value; }
		}

		internal string StyleDefinitionId
		{
			get { return _styleDef; }
			set { _styleDef = value; }
		}

		internal string StyleReferenceId
		{
			get { return _styleRef; }
			set { _styleRef = value; }
		}

		internal bool IsHybrid
		{
			get { return _isTentative; }
			set { _isTentative = value; }
		}

		internal void SetNameRaw(string name)
		{
			_name = name;
		}

		internal ListTemplate Clone()
		{
			ListTemplate newTemplate = new ListTemplate(Document);
			newTemplate.MergeFrom(this);

			return newTemplate;
		}

		internal void MergeFrom(ListTemplate template)
		{
			// Only unset fields (0, -1, null or empty) are filled from the source; values already
			// here win.
			if (_templateCode == 0)
				_templateCode = template._templateCode;
			if (_idWord == -1)
				_idWord = template._idWord;
			if (_definitionCode == 0)
				_definitionCode = template._definitionCode;
			if (string.IsNullOrEmpty(_styleDef))
				_styleDef = template._styleDef;
			if (string.IsNullOrEmpty(_styleRef))
				_styleRef = template._styleRef;
			if (string.IsNullOrEmpty(_name))
				_name = template._name;
			_isTentative = _isTentative || template._isTentative;

			// Templates bound to a list style take their levels from the style, so no copy is
			// made.
			if (_styleRef != null)
			{
				// If List is associated with StyleReference, it is not necessary to create ListLevel copy.
				return;
			}

			// if single level overwrite to multi-level
			if (!IsMultiLevel)
				IsMultiLevel = template.ListLevels.Count > 1;

			// Ensures level 0 exists when the source has levels but IsMultiLevel left this one
			// empty.
			if (template.ListLevels.Count > 0 && _listLevels.Count == 0)
				_listLevels.Add(new ListLevel(this, 0));

			// Copy list level settings.
			foreach (var level in template._listLevels)
			{
				// Indexes by the source level's Index; this relies on the preceding steps giving
				// this template at least as many levels.
				level.CopyFormattingsTo(_listLevels[level.Index]);
				// Clears the RealLevel marker on the source level after copying.
				level.RemoveDirectFormatting("RealLevel");
			}
		}

		internal void CopyPictureBullets(ListTemplate template)
		{
			// Copy list level's picture bullet into another ListTemplate object
			foreach (var level in template._listLevels)
			{
				if (level.HasDirectPictureBulletId)
				{
					// The image is looked up in the source document and marked as not owned, then
					// a new bullet is registered in this document and its formats copied.
					var bi = template.Document.ListTemplates.ImageDataByName[level.PictureBullet.ImageData.BytesHash];
					bi.IsExcluded = false;
					var id = Document.ListTemplates.PictureBullets.Add(bi.Data, bi.Description);
					id.PrimaryFormat = level.PictureBullet.PrimaryFormat?.Clone();
					id.SecondaryFormat = level.PictureBullet.SecondaryFormat?.Clone();

					_listLevels[level.Index].PictureBulletId = id.Id;
				}
			}
		}

		internal bool IsEquivalentTo(ListTemplate t)
		{
			if (_isTentative != t._isTentative)
				return false;

			if (IsMultiLevel != t.IsMultiLevel)
				return false;

			if (ListLevels.Count != t.ListLevels.Count)
				return false;

			for (int i = 0; i != ListLevels.Count; ++i)
			{
				var l1 = ListLevels[i];
				var l2 = t.ListLevels[i];
				l1.CloneWithoutRealLevel(l2);

				// Any difference other than RealLevel makes the templates unequal.
				if (l1.CloneWithoutRealLevel(l2) != null)
					return false;
			}

			return true;
		}
	}
}
