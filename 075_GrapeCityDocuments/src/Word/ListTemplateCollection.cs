using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a collection of <see cref="ListTemplate"/> objects.
    /// </summary>
    public class ListTemplateCollection : IReadOnlyList<ListTemplate>
    {
        /// <summary>
        /// Definition-side templates, searched by ListIndex; DefinitionTemplates returns a snapshot
        /// array of this list.
        /// </summary>
        private readonly List<ListTemplate> _multiIndex;
        /// <summary>
        /// User-visible templates in insertion order; indexers, Count and enumeration all read this
        /// list.
        /// </summary>
        private readonly List<ListTemplate> _listTemplates;
        /// <summary>
        /// Maps a hex template code to its built-in id, filled from HexValueAttribute.
        /// InitializeBuiltIns later keeps only the negative codes.
        /// </summary>
        private Dictionary<int, BuiltInListTemplateId> _builtInId;
        private Dictionary<BuiltInListTemplateId, ListTemplate> _builtInListTemplates;
        /// <summary>
        /// Templates keyed by ListIndex. RegisterTemplate uses Dictionary.Add, so a repeated
        /// ListIndex throws.
        /// </summary>
        private Dictionary<int, ListTemplate> _simpleIndex;
        /// <summary>
        /// Built lazily by LinkStyleToTemplate and set back to null at the end of
        /// InitializeBuiltIns.
        /// </summary>
        private Dictionary<int, Style> _styleIdMapping;
        private ReadOnlyDictionary<BuiltInListTemplateId, ListTemplate> _readOnlyDefault;
        private Dictionary<string, FormatDefinition> _pictureBulletInfo;
        private DocumentBase _document;
        private PictureBulletCollection _pictureBullets;
        private string _cachedPrefix;
        private int _serialIndex;

        /// <summary>
        /// Every enum member without a HexValueAttribute is left out of _builtInId. A duplicate hex
        /// value would throw on Add.
        /// </summary>
        internal ListTemplateCollection(DocumentBase document)
        {
            Document = document;
            _multiIndex = new List<ListTemplate>();
            _listTemplates = new List<ListTemplate>();
            _pictureBulletInfo = new Dictionary<string, FormatDefinition>();
            PictureBullets = new PictureBulletCollection(Document);
            _builtInListTemplates = new Dictionary<BuiltInListTemplateId, ListTemplate>();
            _simpleIndex = new Dictionary<int, ListTemplate>();
            _readOnlyDefault = new ReadOnlyDictionary<BuiltInListTemplateId, ListTemplate>(_builtInListTemplates);
            _builtInId = new Dictionary<int, BuiltInListTemplateId>();
            TypeInfo typeInfo = typeof(BuiltInListTemplateId).GetTypeInfo();
            foreach (BuiltInListTemplateId templateId in Enum.GetValues(typeof(BuiltInListTemplateId)))
            {
                HexValueAttribute hexValue = typeInfo.GetMember(templateId.ToString()).First().GetCustomAttribute<HexValueAttribute>();
                if (hexValue != null)
                {
                    _builtInId.Add(hexValue.Index, templateId);
                }
            }
        }

        /// <summary>
        /// Deep-copies the template lists, picture bullet data and built-in presets so that they
        /// belong to the new document. PictureBullets is not assigned here.
        /// </summary>
        internal ListTemplateCollection(DocumentBase document, ListTemplateCollection source)
        {
            Document = document;
            // Each copy is built against the target document so that later lookups resolve its
            // styles.
            _multiIndex = source._multiIndex.ConvertAll(l => new ListTemplate(document, l));
            _listTemplates = source._listTemplates.ConvertAll(l => new ListTemplate(document, l));
            _pictureBulletInfo = source._pictureBulletInfo.ToDictionary(p => p.Key, p => new FormatDefinition(p.Value));
            _builtInListTemplates = source._builtInListTemplates.ToDictionary(p => p.Key, p => new ListTemplate(document, p.Value));
            _simpleIndex = source._simpleIndex.ToDictionary(p => p.Key, p => new ListTemplate(document, p.Value));
            // The read-only view wraps the new dictionary, so it shows the copied presets and not
            // the source's.
            _readOnlyDefault = new ReadOnlyDictionary<BuiltInListTemplateId, ListTemplate>(_builtInListTemplates);
            _builtInId = new Dictionary<int, BuiltInListTemplateId>(source._builtInId);
            ExportTag = source.ExportTag;
            ExportIndex = source.ExportIndex;
        }

        /// <summary>
        /// Gets the <see cref="DocumentBase"/> that owns the collection.
        /// </summary>
        [Navigation]
        public DocumentBase Document
        {
            get
            {
                return _document;
            }
            private set
            {
                _document = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="PictureBulletCollection" /> of the document.
        /// </summary>
        [Navigation]
        public PictureBulletCollection PictureBullets
        {
            get
            {
                return _pictureBullets;
            }
            internal set
            {
                _pictureBullets = value;
            }
        }

        /// <summary>
        /// Gets a list template at the specified index.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than 0 or greater than or equal to <see cref="Count"/>.</exception>
        public ListTemplate this[int index]
        {
            get
            {
                return _listTemplates[index];
            }
        }

        /// <summary>
        /// Gets a list template with the specified name.
        /// When there are more than one list template with the same name, this property gets the first one inserted.
        /// </summary>
        /// <exception cref="ArgumentException"><paramref name="name"/> is an empty or null string
        /// or <paramref name="name"/> does not exist as a list template name in the collection.</exception>
        public ListTemplate this[string name]
        {
            get
            {
                // Null, empty and whitespace-only names are all rejected. An unknown name makes
                // First throw InvalidOperationException.
                if (string.IsNullOrWhiteSpace(name))
                    throw new ArgumentException(LocalizedMessages.Message036);
                // The comparison uses the current culture and ignores case, so a match can depend
                // on the thread's culture.
                return _listTemplates.First(l => string.Equals(l.Name, name, StringComparison.CurrentCultureIgnoreCase));
            }
        }

        /// <summary>
		/// Determines whether the <see cref="ListTemplateCollection"/> contains a list template with the specified name.
		/// </summary>
		/// <param name="name">The name of the List Template to find.</param>
		/// <returns><c>true</c> if the  object is found in <see cref="ListTemplateCollection"/>; otherwise, <c>false</c>.</returns>
		public bool Contains(string name)
        {
            ListTemplate lt;
            return TryGetValue(name, out lt);
        }

        /// <summary>
        /// Tries to get the <see cref="ListTemplate" /> with the specified name from the collection.
        /// </summary>
        /// <param name="name">the name of the list template to get.</param>
        /// <param name="listTemplate">When this method returns, the list template associated with the specified key,
        /// if the key is found; otherwise, null.</param>
        /// <returns>true if the <see cref="ListTemplateCollection" /> contains an element with the specified name; otherwise, false.</returns>
        public bool TryGetValue(string name, out ListTemplate listTemplate)
        {
            // TryGetValue throws on blank names instead of returning false, and Contains inherits
            // this.
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException(LocalizedMessages.Message036);
            listTemplate = _listTemplates.FirstOrDefault(l => string.Equals(l.Name, name, StringComparison.CurrentCultureIgnoreCase));
            return listTemplate != null;
        }

        /// <summary>
        /// Gets the number of list templates in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return _listTemplates.Count;
            }
        }

        /// <summary>
        /// Creates a new <see cref="ListTemplate"/> object and adds it to this collection.
        /// </summary>
        /// <param name="isMultiLevel">
        /// The value indicating whether the newly created <see cref="ListTemplate"/> is a multi-level list.
        /// </param>
        /// <returns>
        /// The newly created and added <see cref="ListTemplate"/> object.
        /// </returns>
        public ListTemplate Add(bool isMultiLevel)
        {
            return Add(isMultiLevel, null);
        }

        /// <summary>
        /// Creates a new <see cref="ListTemplate"/> object and adds it to this collection.
        /// </summary>
        /// <param name="isMultiLevel">
        /// The value indicating whether the newly created <see cref="ListTemplate"/> is a multi-level list.
        /// </param>
        /// <param name="name">The name of the new list template.</param>
        /// <returns>
        /// The newly created and added <see cref="ListTemplate"/> object.
        /// </returns>
        public ListTemplate Add(bool isMultiLevel, string name)
        {
            ListTemplate listTemplate = new ListTemplate(Document);
            // Ids are unique only within this collection; see NextTemplateId.
            listTemplate.Id = NextTemplateId();
            listTemplate.Name = name;
            // the first level attribute is accessible even for simple list
            listTemplate.ListLevels.Add(new ListLevel(listTemplate, 0));
            listTemplate.IsMultiLevel = isMultiLevel;
            _listTemplates.Add(listTemplate);
            return listTemplate;
        }

        /// <summary>
        /// Creates a new <see cref="ListTemplate"/> object and adds it to this collection.
        /// </summary>
        /// <param name="style">
        /// The <see cref="Style"/> to link to the newly created <see cref="ListTemplate"/>.
        /// The style must be of type <see cref="StyleType.List"/>.
        /// </param>
        /// <param name="name">The name of the new list template.</param>
        /// <returns>
        /// The newly created and added <see cref="ListTemplate"/> object.
        /// </returns>
        public ListTemplate Add(Style style, string name)
        {
            if (style == null)
                throw new ArgumentNullException("style");
            if (style.Type != StyleType.List)
                throw new ArgumentException(string.Format(LocalizedMessages.Message035, "style", "List"));

            ListTemplate listTemplate = new ListTemplate(Document);
            listTemplate.Id = NextTemplateId();
            listTemplate.Name = name;

            // The template takes only the style's key. No levels are created here.
            listTemplate.StyleReferenceId = style.StyleIdKey;

            _listTemplates.Add(listTemplate);
            return listTemplate;
        }

        /// <summary>
        /// Creates a new <see cref="ListTemplate"/> based on specified <see cref="BuiltInListTemplateId"/> and adds it to this collection.
        /// </summary>
        /// <param name="templateId">built-in template ID</param>
        /// <param name="name">The name of the new list template.</param>
        /// <returns>the newly created and added <see cref="ListTemplate"/> object.</returns>
        public ListTemplate Add(BuiltInListTemplateId templateId, string name)
        {
            // Throws KeyNotFoundException when the preset was never registered from the document.
            ListTemplate tmpSource = _builtInListTemplates[templateId];
            ListTemplate newListTemplate = Add(tmpSource.IsMultiLevel, name);
            foreach (ListLevel tmpLevel in tmpSource.ListLevels)
            {
                ListLevel levelSource = newListTemplate.ListLevels[tmpLevel.Index];
                tmpLevel.CopyFormattingsTo(levelSource);
                // A directly assigned picture bullet gets a fresh copy of its image in this
                // document's PictureBullets, so the new template does not share the preset's
                // bullet id.
                if (tmpLevel.HasDirectPictureBulletId)
                {
                    var imageData = _pictureBulletInfo[tmpLevel.PictureBullet.ImageData.BytesHash];
                    // The shared FormatDefinition is changed in place. This affects every later
                    // use of the same image type.
                    imageData.IsExcluded = false;
                    PictureBullet q = PictureBullets.Add(imageData.Data, imageData.Description);
                    q.PrimaryFormat = tmpLevel.PictureBullet.PrimaryFormat?.Clone();
                    q.SecondaryFormat = tmpLevel.PictureBullet.SecondaryFormat?.Clone();
                    levelSource.PictureBulletId = q.Id;
                }
            }
            // Ids below 14 are the bullet (0-6) and number (7-13) presets that InitializeBuiltIns
            // expands to nine levels.
            if ((int)templateId < 14)
                newListTemplate.IsHybrid = true;
            return newListTemplate;
        }

        /// <summary>
        /// Exposes strongly typed enumerator over list template collection.
        /// </summary>
        /// <returns>Strongly typed enumerator.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _listTemplates.GetEnumerator();
        }

        /// <summary>
        /// Exposes strongly typed enumerator over list template collection.
        /// </summary>
        /// <returns>Strongly typed enumerator.</returns>
        IEnumerator<ListTemplate> IEnumerable<ListTemplate>.GetEnumerator()
        {
            return _listTemplates.GetEnumerator();
        }

        internal string ExportTag
        {
            get
            {
                return _cachedPrefix;
            }
            set
            {
                _cachedPrefix = value;
            }
        }

        internal int ExportIndex
        {
            get
            {
                return _serialIndex;
            }
            set
            {
                _serialIndex = value;
            }
        }

        internal ListTemplate[] DefinitionTemplates
        {
            get
            {
                return _multiIndex.ToArray();
            }
        }

        internal ReadOnlyDictionary<BuiltInListTemplateId, ListTemplate> ReadOnlyBuiltInTemplates
        {
            get
            {
                return _readOnlyDefault;
            }
        }

        internal void AddTemplate(ListTemplate listTemplate)
        {
            _listTemplates.Add(listTemplate);
        }

        internal ListTemplate CloneTemplate(ListTemplate listTemplate, bool keepId)
        {
            var newList = listTemplate.Clone();

            // The clone always gets a fresh Id. keepId only controls whether ListIndex and Code
            // are kept.
            newList.Id = NextTemplateId();
            if (!keepId)
            {
                newList.ListIndex = -1;
                // The key is taken from the document's collection, which may differ from this one
                // when the clone targets another document.
                newList.Code = this.Document.ListTemplates.NextTemplateKey();
            }

            AddTemplate(newList);
            return newList;
        }

        internal void AddDefinition(ListTemplate listTemplate)
        {
            _multiIndex.Add(listTemplate);
        }

        internal void RegisterTemplate(ListTemplate listTemplate)
        {
            // Every template is indexed first; only those with a known built-in code and no style
            // go on to become presets.
            _simpleIndex.Add(listTemplate.ListIndex, listTemplate);
            if (!_builtInId.ContainsKey(listTemplate.TemplateCode))
                return;

            // styled lists are not predefined
            if (listTemplate.StyleReferenceId != null)
                return;

            var newListTemplate = listTemplate.Clone();
            // The preset copy has Id 0 and ListIndex -1, so it is detached from any concrete list.
            newListTemplate.Id = 0;
            newListTemplate.ListIndex = -1;
            var builtInKey = _builtInId[newListTemplate.TemplateCode];
            if (!_builtInListTemplates.ContainsKey(builtInKey))
            {
                _builtInListTemplates.Add(builtInKey, newListTemplate);
                return;
            }
            // When a later template carries the same built-in code, it is merged into the existing
            // preset rather than replacing it.
            _builtInListTemplates[builtInKey].MergeFrom(newListTemplate);
        }

        internal ListTemplate FindTemplateById(int id)
        {
            // Negative ids live only in _simpleIndex, which LinkStyleToTemplate rekeys.
            // Non-negative ids are searched linearly in _listTemplates.
            if (id < 0)
            {
                ListTemplate tmp;
                _simpleIndex.TryGetValue(id, out tmp);
                return tmp;
            }
            return _listTemplates.FirstOrDefault(l => l.Id == id);
        }

        internal ListTemplate FindDefinitionByKey(int key)
        {
            return _multiIndex.FirstOrDefault(l => l.ListIndex == key);
        }

        /// <summary>
        /// Starts at Count and steps past taken keys. For example, with 3 definitions keyed 0, 3
        /// and 4, it returns 5.
        /// </summary>
        internal int NextDefinitionKey()
        {
            int key = _multiIndex.Count;
            while (_multiIndex.Exists(l => l.ListIndex == key))
                key++;
            return key;
        }

        internal int NextTemplateKey()
        {
            int key = _listTemplates.Count;
            while (_listTemplates.Exists(l => l.Code == key))
                key++;
            return key;
        }

        /// <summary>
        /// Starts at Count+1, so ids are 1-based. For example, with ids {1,2} it returns 3; with
        /// {1,3} it tries 3, then returns 4.
        /// </summary>
        internal int NextTemplateId()
        {
            int id = _listTemplates.Count + 1;
            while (_listTemplates.Exists(l => l.Id == id))
                id++;
            return id;
        }

        internal ListTemplate[] FindTemplatesByKey(int key)
        {
            return _listTemplates.Where(l => l.ListIndex == key).ToArray();
        }

        /// <summary>
        /// Returns an enumerator over the list templates.
        /// </summary>
        public IEnumerator<ListTemplate> GetEnumerator() => _listTemplates.GetEnumerator();

        /// <summary>
        /// The list definitions read from the file.
        /// </summary>
        internal IEnumerable<ListTemplate> Definitions => _multiIndex;

        internal ListTemplate[] AllKeyedTemplates
        {
            get
            {
                return _simpleIndex.Values.ToArray();
            }
        }

        internal Dictionary<string, FormatDefinition> ImageDataByName
        {
            get
            {
                return _pictureBulletInfo;
            }
        }

        /// <summary>
        /// The order matters. Bullet ids are shifted before the presets are expanded, and the
        /// numbered presets copy levels from presets 0-13, which must already be registered.
        /// </summary>
        internal void InitializeBuiltIns()
        {
            ShiftPictureBulletIds();

            for (var i = 0; i < 7; i++)
            {
                DefineBulletsListTemplate((BuiltInListTemplateId)i);
            }
            for (var i = 7; i < 14; i++)
            {
                DefineNumbersListTemplate((BuiltInListTemplateId)i);
            }
            // Presets 17-20 have their nine levels linked to Heading1 through Heading9.
            for (var i = 17; i <= 20; i++)
            {
                LinkHeadingStyles((BuiltInListTemplateId)i);
            }
            _styleIdMapping = null; // release style mapping resource

            // Once setup is done, only negative codes stay resolvable, so later RegisterTemplate
            // calls stop creating presets for the others.
            _builtInId = _builtInId.Where(bmp => bmp.Key < 0).ToDictionary(bmp => bmp.Key, bmp => bmp.Value);
        }

        internal void LinkStyleToTemplate(int listPosition, int styleId)
        {
            // On the first call, the template id of every built-in heading style is reset and a
            // map from numbering level to style is built. The loop counts downward, so the Heading
            // ids fall as the heading number rises.
            if (_styleIdMapping == null)
            {
                // all the built in heading styles.
                for (var i = BuiltInStyleId.Heading1; i >= BuiltInStyleId.Heading9; i--)
                {
                    Document.Styles[i].ListFormat.TemplateId = 0;
                }
                // ToDictionary throws if two styles share a NumberingLevel.
                _styleIdMapping = Document.Styles.Where(l => l.NumberingLevel != 0).ToDictionary(l => l.NumberingLevel);
            }
            if (!_styleIdMapping.ContainsKey(styleId))
                return;

            var tmpStyle = _styleIdMapping[styleId];
            var buildInId = (int)tmpStyle.BuiltInId;

            tmpStyle.EnsureParagraphFormat().ListFormatInternal.TemplateId = buildInId;
            // The template is moved in _simpleIndex from listPosition to the style's built-in id,
            // and its ListIndex and Id change to match. Throws if listPosition is absent.
            var tmpList = _simpleIndex[listPosition];
            tmpList.ListIndex = buildInId;
            tmpList.Id = buildInId;
            _simpleIndex.Remove(listPosition);
            _simpleIndex.Add(buildInId, tmpList);
        }

        private void ShiftPictureBulletIds()
        {
            foreach (var tmpPictureBullet in PictureBullets)
            {
                // Maps id n to -n-2, so 0 becomes -2 and 5 becomes -7. Results are at most -2,
                // which keeps them clear of the -1 "none" marker and of positive ids.
                tmpPictureBullet.Id = -tmpPictureBullet.Id - 2;
            }

            foreach (var item in _builtInListTemplates.Values)
            {
                foreach (var level in item.ListLevels)
                    if (level.PictureBulletId != -1)
                    {
                        level.PictureBulletId = -level.PictureBulletId - 2;
                    }
            }
        }

        private void LinkHeadingStyles(BuiltInListTemplateId templateId)
        {
            var item = _builtInListTemplates[templateId];
            var headingId = BuiltInStyleId.Heading1;
            for (var i = 0; i < 9; i++)
            {
                // headingId falls by one per level: level 0 gets Heading1 and level 8 gets
                // Heading9.
                item.ListLevels[i].LinkedStyleId = Document.Styles[headingId--].StyleIdKey;
            }
        }

        private void DefineBulletsListTemplate(BuiltInListTemplateId templateId)
        {
            var item = _builtInListTemplates[templateId];
            item.IsMultiLevel = true;
            item.ListLevels[0].Code = item.TemplateCode;
            // Levels 1, 4 and 7 take the circle bullet, 2, 5 and 8 the square bullet, and 3 and 6
            // the default bullet. Level 0 keeps its own format.
            CopyListLevel(item, 1, _builtInListTemplates[BuiltInListTemplateId.BulletCircle]);
            CopyListLevel(item, 2, _builtInListTemplates[BuiltInListTemplateId.BulletSquare]);
            CopyListLevel(item, 3, _builtInListTemplates[BuiltInListTemplateId.BulletDefault]);
        }

        private void DefineNumbersListTemplate(BuiltInListTemplateId templateId)
        {
            var item = _builtInListTemplates[templateId];
            item.IsMultiLevel = true;
            item.ListLevels[0].Code = item.TemplateCode;
            CopyListLevel(item, 1, _builtInListTemplates[BuiltInListTemplateId.NumberLowercaseLetterDot]);
            CopyListLevel(item, 2, _builtInListTemplates[BuiltInListTemplateId.NumberLowercaseRomanDot]);
            CopyListLevel(item, 3, _builtInListTemplates[BuiltInListTemplateId.NumberDefault]);
        }

        private void CopyListLevel(ListTemplate dest, int start, ListTemplate source)
        {
            var sourceListLevel = source.ListLevels[0];
            dest.ListLevels[0].Code = dest.TemplateCode;
            // Fills every third level from start up to level 8. For example, start=2 fills levels
            // 2, 5 and 8.
            for (var i = start; i < 9; i += 3)
            {
                var destListLevel = dest.ListLevels[i];
                sourceListLevel.CopyFormattingsTo(destListLevel);
                // Adds 18 per level index. For example, level 5 gets the source's position plus
                // 90.
                destListLevel.TextPosition = destListLevel.TextPosition + i * 18;
                // Every "1" in the format becomes the level number. For example, at level 4 "%1."
                // becomes "%5.".
                destListLevel.DirectNumberFormat = destListLevel.DirectNumberFormat.Replace("1", (i + 1).ToString(CultureInfo.InvariantCulture));
                destListLevel.Code = source.TemplateCode;
            }
        }
    }
}
