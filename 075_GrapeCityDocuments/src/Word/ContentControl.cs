/*
 * Models a content control in a Word document body and keeps its type-specific settings in
 * nullable fields, so an unset value can be told apart from an explicit one. Public properties
 * check ControlType before reading or writing those fields. Formatting lookups go through
 * IFormattingSource2 and IFlagFormattable, which stack direct formatting, the character style's
 * inherited layers and the document defaults; these results are cached per document Version when
 * CacheFormatting is on. Setters for Checked and the date settings call FindAncestor to rebuild
 * the displayed text. Child validation ties allowed children to ControlType and to the level that
 * n derives from the parent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// The class is a container object: its children live in the ControlContent returned by
    /// Content, not directly under the control. Its level (Inline, Block, Row or Cell) is never
    /// stored; it is recomputed from ParentContent each time Level is read.
    /// </summary>
    public class ContentControl : ContentObject, IFormattingSource2, IFlagFormattable, IBrowsable<ContentControl>, IStyleFormatting
    {
        #region Fields

        /// <summary>
        /// Set through AutoUpdateActive. Display updates from FindAncestor run only once this is
        /// true, so settings applied while the control is being built do not rewrite its content.
        /// </summary>
        private bool isInitialized;
        /// <summary>
        /// The type-specific flags are nullable so that the Has...Value properties can report
        /// whether each flag was ever assigned. The public getters treat null as the default.
        /// </summary>
        private bool? isChecked;
        private bool? multiLine;
        private bool? temporary;
        private bool? lockControl;
        private bool? builtInBuildingBlock;
        private bool? showingPlaceholderText;
        private bool? allowInsertDeleteSection;
        private string dateFormat;
        private string dateLocale;
        private string buildingBlockGallery;
        private string buildingBlockCategory;
        private string repeatingSectionItemTitle;
        /// <summary>
        /// Stays null until DateCalendar is assigned. In that case the getter returns the enum's
        /// default value through GetValueOrDefault.
        /// </summary>
        private CalendarType? dateCalendar;
        private DateStorageFormat? dateStorageFormat;
        /// <summary>
        /// The Font, Color, XmlMapping, Content, symbols, EndMark and drop-down fields are created
        /// lazily by their getters. While one is still null, the Has...Formatting checks and Clone
        /// treat that part as absent.
        /// </summary>
        private Font _font;
        private WordColor color;
        private XmlMapping xmlMapping;
        private ControlContent content;
        private CheckBoxSymbol checkBoxAdvSymbol;
        private CheckBoxSymbol checkBoxUnknownSymbol;
        private ContentControlEndMark endMark;
        private DropDownItemCollection dropDownItemCollection;
        /// <summary>
        /// Holds the document Version at which formattingTree was built. When the Version differs,
        /// GetFormattingLayers rebuilds the layer list.
        /// </summary>
        private ulong formattingTreeRev;
        private List<Dictionary<string, object>> formattingTree;
        /// <summary>
        /// Direct formatting of the control itself, keyed by formatting property name. It is
        /// created on first access to IFormattingSource2.DirectFormatting.
        /// </summary>
        private Dictionary<string, object> formatting;
        /// <summary>
        /// Cached flag record, valid while its Id equals the document Version. GetFieldRecord
        /// replaces it when the Version moves on.
        /// </summary>
        private FieldRecord fieldRecord;
        private int id;
        private string title;
        private string tag;
        private ContentControlType controlType;
        private ContentControlAppearance appearance;
        private WebExtensionRelationship webExtensionRelationship;
        /// <summary>
        /// Key of the character style. It is resolved by GetCharacterStyle and exposed as StyleKey
        /// and IStyleFormatting.StyleName.
        /// </summary>
        private string _styleId;
        /// <summary>
        /// Name of the placeholder building block, not its text. PlaceholderText resolves this name
        /// against the glossary document.
        /// </summary>
        private string _placeholderText;
        private bool updatesSuspended;

        #endregion

        #region Constructor
        
        /// <summary>
        /// The control is created with no type or settings. Callers fill the fields afterwards, as
        /// Clone does through an object initializer.
        /// </summary>
        internal ContentControl(Body body):base(body)
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Previous ContentControl
        /// </summary>
        public ContentControl Previous
        {
            // Walks the body's doubly linked list backwards from this control's Start marker. It
            // returns the nearest earlier ContentControl start.
            get { return ParentBody.findPreviousContentByDoubleLinkedList<ContentControl>(Start, null, MarkerType.Start); }
        }
        
        /// <summary>Next ContentControl</summary>
        public ContentControl Next
        {
            // Walks the body's doubly linked list forwards from this control's Start marker to the
            // next ContentControl start.
            get { return ParentBody.findNextContentByDoubleLinkedList<ContentControl>(Start, null, MarkerType.Start); }
        }

        /// <summary>Content Control ID</summary>
        public int Id
        {
            get { return id; }
            set { id = value; }
        }           
        
        /// <summary>Content Control Title</summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>Content Control Tag</summary>
        public string Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        /// <summary>Content Control Type</summary>
        public ContentControlType ControlType
        {
            // The setter is internal, so ControlType can be set only when the control is created
            // or cloned. Many properties below throw or return fallbacks depending on this value.
            get { return controlType; }
            internal set { controlType = value;  }
        }

        /// <summary>Content Control Level</summary>
        public ContentControlLevel Level
        {
            get
            {
                // The level comes from the parent container, not from the control itself. For
                // example, a control whose ParentContent is a Row is Cell-level, and one inside a
                // Cell2 is Block-level.
                return n(ParentContent);
            }
        }

        /// <summary>
        /// ContentControl appearance type.
        /// </summary>
        public ContentControlAppearance Appearance
        {
            get { return appearance; }
            set { appearance = value;  }
        }

        /// <summary>A flag indicating whether a content control should be read only/locked.</summary>
        public bool LockControl
        {
            // An unset value (null) reads as false.
            get => lockControl == true;
            set
            {
                lockControl = value;
                if (value) // opposite values are mutually exclusive; changing one resets the other
                    temporary = false;
            }
        }

        /// <summary>A flag indicating whether contents of a content control are read only/locked</summary>
        public bool LockContents
        {
            // When no explicit value is stored, a Group control reports locked contents and every
            // other type reports unlocked. An explicit value of true or false overrides that
            // default for all types.
            get => LockContentsValue ?? ControlType == ContentControlType.Group;
            set => LockContentsValue = value;
        }

        /// <summary>
        /// A flag indicating whether a content control should be deleted after its content is edited.
        /// </summary>
        public bool Temporary
        {
            // An unset value (null) reads as false, the same as LockControl.
            get => temporary == true;
            set
            {
                temporary = value;
                if (value)  // opposite values are mutually exclusive; changing one resets the other
                    lockControl = false;
            }
        }

        /// <summary>
        /// Placeholder building block which is displayed in content control, if its content is empty.
        /// </summary>
        /// <remarks>
        /// This property does not affect the output if <see cref="ShowingPlaceholderText"/> is false.
        /// Throws if <see cref="ControlType"/> is <see cref="ContentControlType.RepeatingSection"/>.
        /// </remarks>
        public BuildingBlock PlaceholderText
        {
            get
            {
                // The lookup runs only when a placeholder name is stored. It returns the first
                // glossary building block whose type is ContentControlPlaceholder and whose name
                // matches PlaceholderName, or null if none matches.
                if(ControlType != ContentControlType.RepeatingSection && PlaceholderName != null)
                    return Document.Document.GlossaryDocument.BuildingBlocks.FirstOrDefault(Match);
                return null;
            }
            set
            {
                // The type check runs before any content is changed, so a rejected assignment
                // leaves the control untouched.
                if(ControlType == ContentControlType.RepeatingSection)
                    throw new InvalidContentControlTypeException(string.Format(LocalizedMessages.Message069, "PlaceholderText"));
                if(value != null && value.Type != BuildingBlockType.ContentControlPlaceholder)
                    throw new ArgumentException(LocalizedMessages.Message073);

                // The displayed content is replaced only while the placeholder is showing.
                // Otherwise only the stored name changes, and the user's content stays as it is.
                if(ShowingPlaceholderText)
                {
                    // Clears the current content before inserting the block. GetChildTarget then
                    // supplies a row/cell for Row-level and Cell-level controls, so the block
                    // lands in a valid container.
                    Content.GetRange().Clear();
                    var end = GetChildTarget();
                    // Inline-level controls ask for inline insertion. Assigning null inserts
                    // nothing and leaves the content empty until EnsureParagraphContent runs.
                    value?.InsertContent(end, Level == ContentControlLevel.Inline);
                    // Called after the insert so that an empty content, for example after
                    // assigning null, gets a paragraph or repeating section item when the control
                    // sits under a Cell2 ancestor.
                    EnsureParagraphContent();
                }
                // The name is stored whether or not the content was replaced. A null value clears
                // the link.
                PlaceholderName = value?.Name;
            }
        }

        /// <summary>
        /// Indicates whether <see cref="PlaceholderText"/> is displayed.
        /// </summary>
        /// <remarks>Throws if <see cref="ControlType"/> is <see cref="ContentControlType.RepeatingSection"/>.</remarks>
        public bool ShowingPlaceholderText
        {
            // A RepeatingSection always reports false, whatever was stored. For other types, null
            // counts as false.
            get => ControlType != ContentControlType.RepeatingSection && showingPlaceholderText == true;
            set
            {
                if(ControlType == ContentControlType.RepeatingSection)
                    throw new InvalidContentControlTypeException(string.Format(LocalizedMessages.Message069, "PlaceholderText"));
                showingPlaceholderText = value;
            }
        }
        
        /// <summary>
        /// Data binding object.
        /// </summary>
        /// <remarks>
        /// Returns null if ControlType is <see cref="ContentControlType.BuildingBlockGallery"/>.
        /// </remarks>
        public XmlMapping XmlMapping
        {
            get
            {
                // A BuildingBlockGallery control never creates a mapping object, so the cached
                // field stays null for that type.
                if (ControlType == ContentControlType.BuildingBlockGallery)
                {
                    return null;
                }
                if (xmlMapping == null)
                {
                    // Created once and cached, so repeated reads return the same XmlMapping
                    // instance bound to this control.
                    xmlMapping = new XmlMapping(this);
                }
                return xmlMapping;
            }
        }

        /// <summary>
        /// Web extension relationship object
        /// </summary>
        public WebExtensionRelationship WebExtensionRelationship
        {
            get{ return webExtensionRelationship; }
            set { webExtensionRelationship = value; }
        }
        #endregion

        #region Child Properties

        /// <summary>
        /// Parent control
        /// </summary>
        public ContentControl ParentControl
        {
            get 
            {
                // Returns the inherited ParentControl2 value.
                return ParentControl2;
            }
        }
        
        /// <summary>
        /// Accessing contents
        /// </summary>
        public ControlContent Content
        {
            get 
            {
                if (content == null)
                {
                    // Created on first access. HasControlContentRuns reads the field directly, so
                    // it does not force this creation.
                    content = new ControlContent(this);
                }         
                return content;
            }
        }

        /// <summary>
        /// Gets Font of the ContentControl.
        /// </summary>
        [Navigation]
        public Font Font
        {
            get
            {
                if (_font == null)
                {
                    // The Font is bound to this control as its formatting source with an empty key
                    // prefix, so its properties are read and written through the
                    // IFormattingSource2 members below.
                    _font = new Font(this, string.Empty);
                }
                return _font;
            }
        }

        /// <summary>
        /// Gets/sets Style of the ContentControl.
        /// </summary>
        [MapTo("WordName")]
        public Style Style
        {
            get
            {
                // GetCharacterStyle never returns a non-character style. If StyleKey is unset or
                // invalid, it falls back to the document's default character style.
                var style = GetCharacterStyle();
                // When the document hides linked character styles, the linked paragraph style is
                // returned in place of the character style; a style without a link is returned
                // unchanged.
                return Document.Document.HideLinkedCharacterStyles ? style?.LinkStyle ?? style : style;
            }
            set
            {
                // ToCharacterStyle maps the given style to a character style, and only its key is
                // stored. A null result clears StyleKey, which makes the getter fall back to the
                // default character style.
                StyleKey = Word.Style.ToCharacterStyle(value)?.StyleIdKey;
            }
        }

        /// <summary>
        /// Gets a Paragraph mark between the ContentControl.
        /// </summary>
        [Navigation]
        public ContentControlEndMark EndMark
        {
            get
            {
                // Created lazily. HasEndMarkFormatting treats a missing end mark as having no
                // formatting.
                if (endMark == null)
                {
                    endMark = new ContentControlEndMark(this);
                }
                return endMark;
            }
        }

        /// <summary>
        /// Gets Color of the ContentControl.
        /// </summary>
        public WordColor Color
        {
            get
            {
                if (color == null)
                {
                    // Like Font, the color reads and writes this control's direct formatting under
                    // an empty key.
                    color = new WordColor((IFormattingSource2)this, string.Empty);
                }
                return color;
            }
        }

        /// <summary>
        /// Determines whether the control allows a single line or multiple lines of content.
        /// </summary>
        /// <remarks>
        /// <para>Throws if <see cref="ControlType"/> is neither <see cref="ContentControlType.Text"/> nor <see cref="ContentControlType.ExternalContentEntityPicker"/>.</para>
        /// <para>If set to false and the control has multiple runs with text, then runs (except the first run) are deleted.
        /// This behavior is similar to Microsoft Word's Rich Text content control.</para>
        /// </remarks>
        public bool MultiLine
        {
            // Types other than Text and ExternalContentEntityPicker always report false, even if
            // multiLine was stored before.
            get => (ControlType == ContentControlType.Text ||
                    ControlType == ContentControlType.ExternalContentEntityPicker)
                   && multiLine == true;
            set
            {
                if(ControlType != ContentControlType.Text && ControlType != ContentControlType.ExternalContentEntityPicker)
                    throw new InvalidContentControlTypeException(string.Format(LocalizedMessages.Message069, "MultiLine"));
                // Compares against the nullable field. An unset field (null) never equals the new
                // value, so the first assignment always stores it, and the merge below runs when
                // false is assigned.
                if(value == multiLine)
                    return;

                // The merge is skipped while updates are suspended, so bulk edits such as loading
                // can set the flag without touching content.
                if(!value && !UpdatesSuspended)
                {
                    // remove extra runs
                    var runs = Content.GetRange().Runs.Where(IsTopLevelRun).ToArray();
                    if(runs.Length > 0)
                    {
                        var sb = new StringBuilder();
                        foreach(var run in runs)
                        {
                            foreach(var text in run.GetRange().Texts)
                            {
                                // Only Text-kind entries contribute characters; breaks and other
                                // run children are dropped. For example, runs "ab" and "c" + break
                                // + "d" give "abcd".
                                if(text.ContentKind == ContentKind.Text)
                                    sb.Append(text.Value);
                            }
                        }
                        // The first run keeps its formatting and receives the merged string.
                        // Everything from the end of that run to the end of the content is then
                        // cleared, which removes the other runs.
                        var r = runs[0].GetRange();
                        r.Clear();
                        r.Texts.Add(sb.ToString());
                        ParentBody.GetPersistentRange(r.End, Content.End).Clear();
                    }
                }
                multiLine = value;
            }
        }

        /// <summary>
        /// Gets dropdown items for the content control.
        /// </summary>
        /// <remarks>
        /// Will return null if ControlType is neither <see cref="ContentControlType.ComboBox"/> nor <see cref="ContentControlType.DropdownList"/>
        /// </remarks>
        public DropDownItemCollection DropDownItems
        {
            get
            {
                // Other types get null and no collection is created. A collection created earlier
                // is kept in the field and is copied by Clone.
                if(ControlType != ContentControlType.ComboBox && ControlType != ContentControlType.DropdownList)
                    return null;
                if(dropDownItemCollection == null)
                {
                    dropDownItemCollection = new DropDownItemCollection();
                }
                return dropDownItemCollection;
            }
        }
                
        /// <summary>
        /// Indicates whether repeating sections can be inserted and deleted by end users.
        /// </summary>
        /// <remarks>
        /// Throws if <see cref="ControlType"/> is not <see cref="ContentControlType.RepeatingSection"/>.
        /// </remarks>
        public bool AllowInsertDeleteSection
        {
            // Non-repeating types always read true. For a RepeatingSection, only an explicit false
            // returns false, so an unset value means insertion and deletion are allowed.
            get => ControlType != ContentControlType.RepeatingSection || allowInsertDeleteSection != false;
            set
            {
                if(ControlType != ContentControlType.RepeatingSection)
                    throw new InvalidContentControlTypeException(ContentControlType.RepeatingSection, nameof(AllowInsertDeleteSection));

                allowInsertDeleteSection = value;
            }
        }

        /// <summary>
        /// Gets/sets title for items in repeating sections. This title will be used in the UI that allows end users 
        /// to insert and delete items in the repeating section.
        /// </summary>
        /// <remarks>
        /// Throws if <see cref="ControlType"/> is not <see cref="ContentControlType.RepeatingSection"/>.
        /// </remarks>
        public string RepeatingSectionItemTitle
        {
            // Returns null for other types even when a title is stored.
            get => ControlType != ContentControlType.RepeatingSection ? null : repeatingSectionItemTitle;
            set
            {
                // Assigning null is accepted for any type. This lets Clone copy the value through
                // the property without throwing.
                if(ControlType != ContentControlType.RepeatingSection && value != null)
                    throw new InvalidContentControlTypeException(ContentControlType.RepeatingSection, nameof(RepeatingSectionItemTitle));
                repeatingSectionItemTitle = value;
            }
        }

        /// <summary>
        /// Gets or sets the current date.
        /// </summary>
        /// <remarks>
        /// Throws if <see cref="ControlType"/> is not <see cref="ContentControlType.Date"/>.
        /// </remarks>
        [Navigation]
        public DateTime? Date
        {
            // The value is parsed from the stored DateString each time it is read. Non-date
            // controls give null.
            get => ControlType == ContentControlType.Date ? DocumentProperty.ParseDateTime(DateString) : null;
            set
            {
                if(ControlType != ContentControlType.Date)
                    throw new InvalidContentControlTypeException(ContentControlType.Date, nameof(Date));
                // The date is stored as an Open XML string. FindAncestor then rewrites the
                // displayed text if automatic updates are active.
                DateString = DocumentProperty.ToOpenXmlString(value);
                FindAncestor();
            }
        }

        /// <summary>
        /// Gets/sets the date format of the content control.
        /// </summary>
        public string DateFormat
        {
            // A non-date control returns a fixed localized message instead of the stored format.
            get => ControlType != ContentControlType.Date ? LocalizedMessages.Message153 : dateFormat;
            set
            {
                if(ControlType != ContentControlType.Date)
                    throw new InvalidContentControlTypeException(ContentControlType.Date, nameof(DateFormat));

                dateFormat = value;
                // Refreshes the displayed date so that it follows the new format.
                FindAncestor();
            }
        }

        /// <summary>
        /// Gets/sets the language and locale of the content control.
        /// </summary>
        public string DateLocale
        {
            // A non-date control returns a fixed localized message instead of the stored locale.
            get => ControlType != ContentControlType.Date ? LocalizedMessages.Message154 : dateLocale;
            set
            {
                if(ControlType != ContentControlType.Date)
                    throw new InvalidContentControlTypeException(ContentControlType.Date, nameof(DateLocale));

                dateLocale = value;
                FindAncestor();
            }
        }

        /// <summary>
        /// Gets/sets calendar type used to display the contents of the content control.
        /// </summary>
        /// <remarks>
        /// Returns <see cref="CalendarType.Gregorian"/> if <see cref="ControlType"/> is not <see cref="ContentControlType.Date"/>.
        /// </remarks>
        public CalendarType DateCalendar
        {
            // An unset calendar reads as the enum default. UpdateDateTime only rewrites text when
            // this property equals Gregorian.
            get => ControlType != ContentControlType.Date ? CalendarType.Gregorian : dateCalendar.GetValueOrDefault();
            set
            {
                if(ControlType != ContentControlType.Date)
                    throw new InvalidContentControlTypeException(ContentControlType.Date, nameof(DateCalendar));

                dateCalendar = value;
                FindAncestor();
            }
        }
        /// <summary>
        /// Determines how the date is stored in the content control.
        /// </summary>
        /// <remarks>
        /// Returns <see cref="DateStorageFormat.Text"/> if <see cref="ControlType"/> is not <see cref="ContentControlType.Date"/>.
        /// </remarks>
        public DateStorageFormat DateStorageFormat
        {
            // An unset storage format reads as the enum default. UpdateDateTime skips the refresh
            // whenever the format equals that default.
            get => ControlType != ContentControlType.Date ? DateStorageFormat.Text : dateStorageFormat.GetValueOrDefault();
            set
            {
                if(ControlType != ContentControlType.Date)
                    throw new InvalidContentControlTypeException(ContentControlType.Date, nameof(DateStorageFormat));

                dateStorageFormat = value;
                FindAncestor();
            }
        }

        /// <summary>
        /// Indicates whether a CheckBox content control is checked. Returns false if <see cref="ContentControl.ControlType"/> is not 
        /// <see cref="ContentControlType.CheckBox"/>.
        /// </summary>
        /// <remarks>
        /// Throws if <see cref="ControlType"/> is not <see cref="ContentControlType.CheckBox"/>.
        /// </remarks>
        public bool Checked
        {
            // An unset value and any non-CheckBox type both read as false.
            get => ControlType == ContentControlType.CheckBox && isChecked == true;
            set
            {
                if(ControlType != ContentControlType.CheckBox)
                    throw new InvalidContentControlTypeException(ContentControlType.CheckBox, nameof(Checked));
                isChecked = value;
                // Rewrites the displayed symbol to match the new state when automatic updates are
                // active.
                FindAncestor();
            }
        }

        /// <summary>
        /// Represents a symbol that is displayed by a checkbox content control when it is selected. 
        /// </summary>
        /// <remarks>
        /// Will return null if ContentControl.ControlType is not <see cref="ContentControlType.CheckBox"/>.
        /// </remarks>
        [Navigation]
        public CheckBoxSymbol CheckedState
        {
            get
            {
                if(ControlType != ContentControlType.CheckBox)
                    return null;
                // Created once on first read with the checked flag true. UpdateCheckBoxState uses
                // it when Checked is true.
                return checkBoxAdvSymbol ?? (checkBoxAdvSymbol = new CheckBoxSymbol(true, this));
            }
        }

        /// <summary>
        /// Represents a symbol that is displayed by a checkbox content control when it is not selected. 
        /// </summary>
        /// <remarks>
        /// Will return null if ContentControl.ControlType is not <see cref="ContentControlType.CheckBox"/>
        /// </remarks>
        [Navigation]
        public CheckBoxSymbol UncheckedState
        {
            get
            {
                if (ControlType != ContentControlType.CheckBox)
                    return null;
                // Created once on first read with the checked flag false. It is used for the
                // unchecked display.
                return checkBoxUnknownSymbol ?? (checkBoxUnknownSymbol = new CheckBoxSymbol(false, this));
            }
        }

        /// <summary>
        /// Indicates the building block gallery that is displayed in the drop-down list for a building block picker content control.
        /// </summary>
        /// <remarks>
        /// Throws if <see cref="ControlType"/> is not <see cref="ContentControlType.BuildingBlockGallery"/> and is not <see cref="ContentControlType.BuildingBlock"/>.
        /// Returns null if <see cref="ControlType"/> is neither <see cref="ContentControlType.BuildingBlockGallery"/> nor <see cref="ContentControlType.BuildingBlock"/>.
        /// </remarks>
        public string BuildingBlockGallery
        {
            // Both the gallery and the building block types share this value. All other types read
            // null.
            get => ControlType != ContentControlType.BuildingBlockGallery && ControlType != ContentControlType.BuildingBlock ? null : buildingBlockGallery;
            set
            {
                // As with RepeatingSectionItemTitle, null is accepted for every type so that
                // copying a null value never throws.
                if(ControlType != ContentControlType.BuildingBlockGallery && ControlType != ContentControlType.BuildingBlock && value != null)
                    throw new InvalidContentControlTypeException(ContentControlType.BuildingBlockGallery, nameof(BuildingBlockGallery));
                buildingBlockGallery = value;
            }
        }

        /// <summary>
        /// Indicates the building block category that is displayed in the drop-down list for a building block picker content control.
        /// </summary>
        /// <remarks>
        /// Throws if <see cref="ControlType"/> is not <see cref="ContentControlType.BuildingBlockGallery"/> and is not <see cref="ContentControlType.BuildingBlock"/>
        /// Returns null if <see cref="ControlType"/> is neither <see cref="ContentControlType.BuildingBlockGallery"/> nor <see cref="ContentControlType.BuildingBlock"/>
        /// </remarks>
        public string BuildingBlockCategory
        {
            get => ControlType != ContentControlType.BuildingBlockGallery && ControlType != ContentControlType.BuildingBlock ? null : buildingBlockCategory;
            set
            {
                if(ControlType != ContentControlType.BuildingBlockGallery && ControlType != ContentControlType.BuildingBlock && value != null)
                    throw new InvalidContentControlTypeException(ContentControlType.BuildingBlockGallery, nameof(BuildingBlockCategory));
                buildingBlockCategory = value;
            }
        }

        /// <summary>
        /// Indicates whether a built-in building block is displayed by a building block picker content control.
        /// </summary>
        /// <remarks>Throws if <see cref="ControlType"/> is neither <see cref="ContentControlType.BuildingBlockGallery"/> nor <see cref="ContentControlType.BuildingBlock"/>.</remarks>
        [Navigation]
        public bool BuiltInBuildingBlock
        {
            // Types other than BuildingBlockGallery and BuildingBlock always read false.
            get => (ControlType == ContentControlType.BuildingBlockGallery ||
                    ControlType == ContentControlType.BuildingBlock) &&
                   builtInBuildingBlock == true;
            set
            {
                if(ControlType != ContentControlType.BuildingBlockGallery && ControlType != ContentControlType.BuildingBlock)
                    throw new InvalidContentControlTypeException(ContentControlType.BuildingBlockGallery, nameof(BuiltInBuildingBlock));
                builtInBuildingBlock = value;
            }
        }
        
        #endregion

        #region Internal Properties

        /// <summary>
        /// Regenerates the visible content from the stored settings, but only when AutoUpdateActive
        /// is true. That requires the control to be initialized and not suspended. Date controls
        /// are re-rendered and check boxes get their symbol; other types are untouched.
        /// </summary>
        internal void FindAncestor()
        {
            if(!AutoUpdateActive)
                return;
            switch(ControlType)
            {
                case ContentControlType.Date:
                    UpdateDateTime();
                    break;
                case ContentControlType.CheckBox:
                    UpdateCheckBoxState();
                    break;
            }
        }

        Dictionary<string, object> IFormattingSource2.DirectFormatting
        {
            get
            {
                // Created on demand, so reading this property makes HasDirectFormatting able to
                // see entries added through it later.
                if(formatting == null)
                    formatting = new Dictionary<string, object>();
                return formatting;
            }
        }

        bool IFormattingSource2.HasDirectFormatting(string name)
        {
            // A missing or empty dictionary means no direct formatting for any name, including the
            // null or empty name.
            if(formatting == null || formatting.Count == 0)
                return false;

            // A null or empty name asks whether any direct formatting exists at all.
            if(string.IsNullOrEmpty(name))
                return true;

            // Matching is by prefix on the wrapped key, so asking for a group key reports true
            // when any property under that group is set directly.
            name = FormattingBag.WrapKey(name);

            foreach(var n in formatting.Keys)
            {
                if(n.StartsWith(name))
                    return true;
            }
            return false;
        }

        void IFormattingSource2.CopyDirectFormattingTo(IFormattingSource2 style)
        {
            // Does nothing when there is no direct formatting, so the target's dictionary is not
            // created for nothing.
            if(!((IFormattingSource2)this).HasDirectFormatting(null))
                return;

            var f = ((IFormattingSource2)this).DirectFormatting;
            var sf = style.DirectFormatting;
            foreach(var n in f.Keys)
            {
                FormattingBag.CopyFormattingEntry(f, sf, n);
            }
        }

        T IFormattingSource2.GetProperty<T>(string a, T b)
        {
            int l;
            // Convenience overload that drops the nesting level.
            return ((IFormattingSource2)this).GetProperty(a, b, out l);
        }

        T IFormattingSource2.GetProperty<T>(string name, T defaultValue, out int nesting)
        {
            // Without caching, each lookup walks the formatting chain live. Known font flags use
            // the combined flag rule, and other names take the first layer that defines them. A
            // miss returns the default with nesting int.MaxValue.
            if(!((IFormattingSource2)this).Document.CacheFormatting)
            {
                nesting = 0;
                if(FieldRecord.KnownFontFlags.Contains(name) && GetFlagProperty(name, defaultValue, out T flag, out _, ref nesting))
                    return flag;
                if(GetProperty(name, defaultValue, out T v, out _, ref nesting, true, true, TableStyleOverride.WholeTable))
                    return v;
                nesting = int.MaxValue;
                return defaultValue;
            }

            // Cached path: the nesting stays int.MaxValue and the result stays the default unless
            // a layer or the flag record supplies a value.
            nesting = int.MaxValue;
            T result = defaultValue;
            if(FieldRecord.KnownFontFlags.Contains(name))
            {
                var record = GetFieldRecord();
                // Flags are resolved from the cached FieldRecord, which combines the direct, style
                // and default values by the rule in TryGetRecordFlag.
                if(TryGetRecordFlag(record, name, out bool val, ref nesting))
                    // ReSharper disable once PossibleInvalidCastException  This can work
                    result = (T)(object)val;
            }
            else
            {
                var props = GetFormattingLayers();
                // The loop runs from the outermost layer inward and overwrites on each hit, so the
                // innermost defining layer wins. For example, with layers [direct, style,
                // defaults], a name found in layers 2 and 0 ends with the value from 0 and nesting
                // 0.
                for(int i = props.Count - 1; i >= 0; i--)
                {
                    var p = props[i];
                    if(p.ContainsKey(name))
                    {
                        result = (T)p[name];
                        nesting = i;
                    }
                }
            }
            return result;
        }

        Dictionary<string, object> IFormattingSource2.GetProperties(string name)
        {
            // Builds a merged view of every property under the prefix. Flags come first, from the
            // flag record.
            var comb = new Dictionary<string, object>();
            var props = GetFormattingLayers();
            foreach(var flag in ((IFlagFormattable)this).GetFlagsWithPrefix(name))
            {
                comb[flag.Key] = flag.Value;
            }
            // Layers are applied outermost first, so inner layers overwrite outer ones. Known font
            // flags are skipped because their combined value was already set above.
            for(int i = props.Count - 1; i >= 0; i--)
            {
                var p = props[i];
                foreach(var n in p.Keys)
                {
                    if(n.StartsWith(name) && !FieldRecord.KnownFontFlags.Contains(n))
                        comb[n] = p[n];
                }
            }

            return comb;
        }

        void IFormattingSource2.SetDirectFormatting(string name, object value)
        {
            ((IFormattingSource2)this).DirectFormatting[name] = value;
        }

        void IFormattingSource2.RemoveDirectFormatting(string name)
        {
            ((IFormattingSource2)this).DirectFormatting.Remove(name);
        }

        /// <summary>
        /// Returns the index of the innermost layer that defines the name, or int.MaxValue when no
        /// layer does. Lower numbers mean closer to the control.
        /// </summary>
        int IFormattingSource2.GetFormattingLevel(string name)
        {
            if(!((IFormattingSource2)this).Document.CacheFormatting)
            {
                int nesting = 0;
                if(FieldRecord.KnownFontFlags.Contains(name))
                {
                    if(!GetFlagProperty<object>(name, null, out _, out _, ref nesting))
                        return int.MaxValue;
                    return nesting;
                }
                if(!GetProperty<object>(name, null, out _, out _, ref nesting, true, true, TableStyleOverride.WholeTable))
                    return int.MaxValue;
                return nesting;
            }
            if(FieldRecord.KnownFontFlags.Contains(name))
            {
                // For flags, the cached record supplies the level. TryGetRecordFlag leaves
                // flagNesting at int.MaxValue when no layer defines the flag.
                int flagNesting = int.MaxValue;
                var record = GetFieldRecord();
                TryGetRecordFlag(record, name, out _, ref flagNesting);
                return flagNesting;
            }
            var props = GetFormattingLayers();
            // The scan runs from index 0, so the first hit is the innermost layer.
            for(int i = 0; i < props.Count; i++)
            {
                if(props[i].ContainsKey(name))
                    return i;
            }
            return int.MaxValue;
        }

        /// <summary>
        /// Returns the object that actually supplies the property, which can be this control, the
        /// character style or the document styles. It returns null when nothing defines the name.
        /// </summary>
        IFormattingSource2 IFormattingSource2.GetFormattingSource(string name)
        {
            int nesting = 0;
            IFormattingSource2 comb;
            if(FieldRecord.KnownFontFlags.Contains(name))
            {
                if(!GetFlagProperty<object>(name, null, out _, out comb, ref nesting))
                    return null;
                return comb;
            }
            if(GetProperty<object>(name, null, out _, out comb, ref nesting, true, true, TableStyleOverride.WholeTable))
            {
                return comb;
            }
            else
                return null;
        }
        
        #endregion // internal

        #region Internal Methods

        /// <summary>
        /// Builds the ordered layer list, innermost first: the control's direct formatting, then
        /// the character style's inherited layers, then document defaults. Empty direct formatting
        /// is left out rather than added as an empty layer.
        /// </summary>
        private List<Dictionary<string, object>> GetPropertiesImpl(bool document, bool first = true, TableStyleOverride tableStyleOverride = TableStyleOverride.WholeTable)
        {
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();

            // 1. Run/Paragraph properties
            if(((IFormattingSource2)this).HasDirectFormatting(null))
                result.Add(((IFormattingSource2)this).DirectFormatting);

            // 2. Content Control Character Style properties.
            if(first)
            {
                var csr = GetCharacterStyle();
                if(csr != null)
                {
                    result.AddRange(((IFormattingChain)csr).GetInheritedFormattingLayers(false, true, tableStyleOverride));
                }
            }

            // 5. Document Default properties.
            if(document)
            {
                if (((IFormattingSource2)Document.Styles).HasDirectFormatting(null))
                    result.Add(((IFormattingSource2)Document.Styles).DirectFormatting);
            }
            return result;
        }

        /// <summary>
        /// Walks the same order as GetPropertiesImpl and stops at the first source that defines the
        /// name. It reports the value, the supplying source and a nesting depth.
        /// </summary>
        private bool GetProperty<T>(string name, T defaultValue, out T val, out IFormattingSource2 comb, ref int nesting, bool allDocument, bool first = true, TableStyleOverride tableStyleOverride = TableStyleOverride.WholeTable)
        {
            comb = null;
            val = default(T);

            // 1. Run/Paragraph properties
            if (((IFormattingSource2)this).HasDirectFormatting(null))
            {
                if (((IFormattingSource2)this).DirectFormatting.ContainsKey(name))
                {
                    val = (T)((IFormattingSource2)this).DirectFormatting[name];
                    comb = this;
                    return true;
                }
            }

            // Direct formatting counts as level 0. Anything found further out starts at level 1,
            // and the style and document lookups keep counting through the same ref variable.
            nesting++;
            // 2. Content Control Character Style properties.
            if (first)
            {
                var csr = GetCharacterStyle();
                if (csr != null && ((IFormattingChain)csr).TryGetPropertyValue<T>(name, defaultValue, out val, out comb, ref nesting, false, true, tableStyleOverride))
                {
                    return true;
                }
            }

            // 5. Document Default properties.
            if (allDocument)
            {
                if (((IFormattingChain)Document.Styles).TryGetPropertyValue<T>(name, defaultValue, out val, out comb, ref nesting, false, true, TableStyleOverride.WholeTable))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the layer list used by the cached lookups. With caching off, the list is rebuilt
        /// on every call and the cache is dropped. With caching on, it is rebuilt only when the
        /// document Version changes.
        /// </summary>
        protected private List<Dictionary<string, object>> GetFormattingLayers()
        {
            var document = ((IFormattingSource2)this).Document;
            if(!document.CacheFormatting)
            {
                formattingTree = null;
                return GetPropertiesImpl(true, true, TableStyleOverride.WholeTable);
            }
            else
            {
                // Any document change that bumps Version invalidates the cached layers. Callers
                // must not keep the returned list across edits.
                if(formattingTreeRev != document.Version)
                {
                    formattingTreeRev = ((IFormattingSource2)this).Document.Version;
                    formattingTree = GetPropertiesImpl(true, true, TableStyleOverride.WholeTable);
                }
                return formattingTree;
            }
        }

        bool IFlagFormattable.GetFlag(string name, bool defaultValue)
        {
            int nesting;
            return ((IFlagFormattable)this).GetFlag(name, defaultValue, out nesting);
        }

        bool IFlagFormattable.GetFlag(string name, bool defaultValue, out int nesting)
        {
            nesting = 0;
            // A flag is looked up live through GetFlagProperty. A miss returns the default with
            // nesting int.MaxValue.
            if(GetFlagProperty(name, defaultValue, out bool val, out _, ref nesting))
                return val;
            nesting = int.MaxValue;
            return defaultValue;
        }

        Dictionary<string, object> IFlagFormattable.GetFlagsWithPrefix(string name)
        {
            var record = GetFieldRecord();
            var flags = new Dictionary<string, object>();
            // Only the known font flags are checked, and only those whose names begin with the
            // prefix and resolve in the record are returned.
            foreach(var key in FieldRecord.KnownFontFlags)
            {
                if(key.StartsWith(name))
                {
                    int nesting = 0;
                    if(TryGetRecordFlag(record, key, out bool val, ref nesting))
                        flags[key] = val;
                }
            }
            return flags;
        }

        /// <summary>
        /// Resolves a boolean flag from a FieldRecord. A direct value wins outright at level 0.
        /// Otherwise the Parameters value starts from false and is XORed in, then the Results value
        /// is ORed in. For example, Parameters false with Results true gives true.
        /// </summary>
        private bool TryGetRecordFlag(FieldRecord record, string name, out bool value, ref int nesting)
        {
            if(record.Properties.ContainsKey(name))
            {
                value = (bool)record.Properties[name];
                nesting = 0;
                return true;
            }
            // Each lookup gives whether the flag was found, its value, and the index of the first
            // layer that has it.
            var (inStyle, styleValue, styleNesting) = GetFlagLookup(record.Parameters, name);
            var (inDefaults, defaultsValue, defaultsNesting) = GetFlagLookup(record.Results, name);
            bool result = false;
            if(inStyle)
                result ^= styleValue;
            if(inDefaults)
                result |= defaultsValue;
            value = result;
            // The nesting counts Parameters layers before Results layers. For example, with two
            // Parameters layers and the flag only in Results layer 0, the nesting is 2 + 0 + 1 =
            // 3.
            if(inStyle)
                nesting = styleNesting + 1;
            else if(inDefaults)
                nesting = record.Parameters.Count + defaultsNesting + 1;
            return inStyle | inDefaults;
        }

        /// <summary>
        /// Snapshots the direct formatting, the character style layers and the document default
        /// layers into a record stamped with the current document Version. GetFieldRecord uses that
        /// stamp to detect staleness.
        /// </summary>
        private FieldRecord CreateFieldRecord()
        {
            var defaults = ((IFormattingChain)Document.Styles).GetInheritedFormattingLayers(false, true, TableStyleOverride.WholeTable);
            var style = GetCharacterStyle();
            var styleLayers = style == null ? null : ((IFormattingChain)style).GetInheritedFormattingLayers(false, true, TableStyleOverride.WholeTable);
            return new FieldRecord(((IFormattingSource2)this).DirectFormatting, styleLayers, null, null, defaults, ((IFormattingSource2)this).Document.Version);
        }

        /// <summary>
        /// Live flag resolution. Direct formatting wins. Otherwise the style and the document
        /// defaults are each queried, and the result is true if either one has the flag true. comb
        /// ends up as the last source queried.
        /// </summary>
        private bool GetFlagProperty<T>(string name, T defaultValue, out T val, out IFormattingSource2 comb, ref int nesting)
        {
            if(((IFormattingSource2)this).HasDirectFormatting(null) && ((IFormattingSource2)this).DirectFormatting.ContainsKey(name))
            {
                val = (T)((IFormattingSource2)this).DirectFormatting[name];
                comb = this;
                return true;
            }
            int defaultsNesting = int.MaxValue;
            bool inDefaults = ((IFormattingChain)Document.Styles).TryGetPropertyValue<T>(name, defaultValue, out T defaultsValue, out comb, ref defaultsNesting, false, true, TableStyleOverride.WholeTable);
            var style = GetCharacterStyle();
            int styleNesting = int.MaxValue;
            T styleValue = default(T);
            bool inStyle = style != null && ((IFormattingChain)style).TryGetPropertyValue<T>(name, defaultValue, out styleValue, out comb, ref styleNesting, false, true, TableStyleOverride.WholeTable);
            bool result = false;
            if(inStyle)
                result ^= (bool)(object)styleValue;
            if(inDefaults)
                result |= (bool)(object)defaultsValue;
            val = (T)(object)result;
            // The reported depth comes from GetFormattingLevel, not from the two nesting counters
            // computed above.
            nesting = ((IFormattingSource2)this).GetFormattingLevel(name);
            bool found = inStyle | inDefaults;
            // When neither the style nor the defaults define the flag, all outputs are reset to
            // their not-found values.
            if(!found)
            {
                val = default(T);
                comb = null;
                nesting = int.MaxValue;
            }
            return found;
        }

        private FieldRecord GetFieldRecord()
        {
            var document = ((IFormattingSource2)this).Document;
            // With caching off, a fresh record is built per call and the cached one is discarded.
            if(!document.CacheFormatting)
            {
                fieldRecord = null;
                return CreateFieldRecord();
            }
            if(fieldRecord == null || fieldRecord.Id != document.Version)
                fieldRecord = CreateFieldRecord();
            return fieldRecord;
        }

        internal override ContentKind ContentKind
        {
            get { return ContentKind.ContentControl; }
        }

        internal string StyleKey
        {
            get { return _styleId; }
            set { _styleId = value; }
        }

        string IStyleFormatting.StyleName
        {
            get { return StyleKey; }
            set { StyleKey = value; }
        }

        internal Style GetCharacterStyle()
        {
            // A key that names a missing style or a non-character style is ignored.
            var style = StyleKey != null ? Document.Styles.FindStyle(StyleKey) : null;
            if(style != null && style.Type != StyleType.Character)
                style = null;

            // Falls back to the document's default character style. The result can still be null
            // only if the document has none.
            return style ?? Document.Styles.GetDefaultStyle(StyleType.Character);
        }

        internal string PlaceholderName
        {
            get { return _placeholderText; }
            set { _placeholderText = value; }
        }

        internal override bool IsSplittable
        {
            // A content control is never split. Split2 returns the control itself.
            get { return false; }
        }

        internal override ContentObject Split2()
        {
            return this;
        }

        internal override ContentCategory ParentRelation
        {
            get { return ContentCategory.Container; }
        }

        internal override ContentObject Clone(Body newContainer)
        {
            // Object initializers run in order, so ControlType is assigned before
            // RepeatingSectionItemTitle and BuildingBlockCategory go through their setters. Those
            // getters return null for non-matching types, so the setters receive null and do not
            // throw.
            ContentControl contentControl = new ContentControl(newContainer)
            {
                Appearance = Appearance, 
                Id = Id,
                ControlType = ControlType,
                Tag = Tag,
                Title = Title,
                _styleId = _styleId,
                isChecked = isChecked,
                temporary = temporary,
                LockContentsValue = LockContentsValue,
                lockControl = lockControl,
                multiLine = multiLine,               
                DateString = DateString                ,
                dateFormat = dateFormat              ,
                dateLocale = dateLocale              ,
                dateCalendar = dateCalendar         ,
                dateStorageFormat = dateStorageFormat      ,
                showingPlaceholderText = showingPlaceholderText,
                _placeholderText = _placeholderText            ,
                WebExtensionRelationship = WebExtensionRelationship,
                allowInsertDeleteSection = allowInsertDeleteSection,
                RepeatingSectionItemTitle = RepeatingSectionItemTitle,
                buildingBlockGallery = buildingBlockGallery,
                BuildingBlockCategory = BuildingBlockCategory,
                builtInBuildingBlock = builtInBuildingBlock
            };
            // The lazily created parts are copied only if they exist on the source, so a clone of
            // an untouched control stays just as lazy.
            if(endMark != null)
            {
                contentControl.endMark = endMark.Create(contentControl);
            }
            if (xmlMapping != null)
            {
                contentControl.xmlMapping = new XmlMapping(contentControl, xmlMapping);
            }
            if (dropDownItemCollection != null)
            {
                contentControl.dropDownItemCollection = new DropDownItemCollection(dropDownItemCollection);
            }
            if (checkBoxAdvSymbol != null)
            {
                contentControl.checkBoxAdvSymbol = new CheckBoxSymbol(checkBoxAdvSymbol);
            }
            if (checkBoxUnknownSymbol != null)
            {
                contentControl.checkBoxUnknownSymbol = new CheckBoxSymbol(checkBoxUnknownSymbol);
            }
            // A placeholder that resolves is re-linked. Across documents, the building block is
            // copied into the target's glossary and the copy's name is stored. Within the same
            // document, the same name is reused.
            if(PlaceholderText != null)
            {
                if(!ReferenceEquals(contentControl.Document, Document))
                {
                    contentControl._placeholderText = PlaceholderText
                            .CopyInto(newContainer.Document.Document.GlossaryDocument).Name;
                }
                else
                    contentControl._placeholderText = PlaceholderText.Name;
            }
            ((IFormattingSource2)this).CopyDirectFormattingTo(contentControl);
            return contentControl;
        }
        
        internal bool AutoUpdateActive
        {
            // True only when initialized and not suspended. Setting it true has no visible effect
            // while UpdatesSuspended is on.
            get { return isInitialized && !UpdatesSuspended; }
            set { isInitialized = value; }
        }

        /// <summary>
        /// Compares every setting through the public getters, which apply type-based fallbacks.
        /// Stored values that a getter hides for the current ControlType therefore do not affect
        /// the result. Sub-objects are compared with Object.Equals, and the base comparison runs
        /// last.
        /// </summary>
        internal override bool MatchesStructure(ContentObject other)
        {
            ContentControl c = other as ContentControl;
            if (c.Id != Id)
            {
                return false;
            }
            if (c.Tag != Tag)
            {
                return false;
            }
            if (c.Title != Title)
            {
                return false;
            }
            if (c.ControlType != ControlType)
            {
                return false;
            }
            if (c.Level != Level)
            {
                return false;
            }
            if (c._styleId != _styleId)
            {
                return false;
            }
            if (c.Appearance != Appearance)
            {
                return false;
            }
            if (c.LockContents != LockContents)
            {
                return false;
            }
            if (c.LockControl != LockControl)
            {
                return false;
            }
            if (c.Temporary != Temporary)
            {
                return false;
            }
            if (c.Checked != Checked)
            {
                return false;
            }
            if (c.MultiLine != MultiLine)
            {
                return false;
            }
            if (c.DateString != DateString)
            {
                return false;
            }
            if (c.DateFormat != DateFormat)
            {
                return false;
            }
            if (c.DateLocale != DateLocale)
            {
                return false;
            }
            if (c.DateCalendar != DateCalendar)
            {
                return false;
            }
            if (c.DateStorageFormat != DateStorageFormat)
            {
                return false;
            }
            // The placeholder is compared by reference to the resolved building block. Two
            // controls in different documents therefore differ here unless both resolve to null.
            if (!ReferenceEquals(c.PlaceholderText, PlaceholderText))
            {
                return false;
            }
            if (c.ShowingPlaceholderText != ShowingPlaceholderText)
            {
                return false;
            }
            if (c.WebExtensionRelationship != WebExtensionRelationship)
            {
                return false;
            }
            if (c.AllowInsertDeleteSection != AllowInsertDeleteSection)
            {
                return false;
            }
            if (c.RepeatingSectionItemTitle != RepeatingSectionItemTitle)
            {
                return false;
            }
            if (c.BuildingBlockGallery != BuildingBlockGallery)
            {
                return false;
            }
            if (c.BuildingBlockCategory != BuildingBlockCategory)
            {
                return false;
            }
            if (c.BuiltInBuildingBlock != BuiltInBuildingBlock)
            {
                return false;
            }

            if (!Object.Equals(c.xmlMapping, xmlMapping))
            {
                return false;
            }
            if (!Object.Equals(c.dropDownItemCollection, dropDownItemCollection))
            {
                return false;
            }
            if (!Object.Equals(c.checkBoxAdvSymbol, checkBoxAdvSymbol))
            {
                return false;
            }
            if (!Object.Equals(c.checkBoxUnknownSymbol, checkBoxUnknownSymbol))
            {
                return false;
            }            

            return base.MatchesStructure(other);
        }

        internal bool UpdatesSuspended
        {
            get { return updatesSuspended; }
            set { updatesSuspended = value; }
        }

        internal override Type[] AllowedParentTypes
        {
            // Shared static arrays. Callers must not modify them.
            get { return unitedTypes; }
        }

        internal override ContentControlLevel[] AllowedControlLevels
        {
            get { return unitedLevels; }
        }

        /// <summary>
        /// Picks the allowed child types by the level that n gives for the candidate object. A null
        /// object is treated as a Body, and n(null) is Block, so null is accepted.
        /// </summary>
        internal override bool AcceptsChild(ContentObject obj)
        {
            Type type = obj?.GetType() ?? typeof(Body);
            switch (n(obj))
            {
                case ContentControlLevel.Block:
                    return blockLevelChildContents.Contains(type);
                case ContentControlLevel.Row:
                    return rowLevelChildContents.Contains(type);
                case ContentControlLevel.Cell:
                    return cellLevelChildContents.Contains(type);
                case ContentControlLevel.Inline:
                default:
                    return inlineLevelChildContents.Contains(type);
            }
        }

        internal override bool AcceptsControlLevel(ContentObject child, out ContentControlLevel level)
        {
            // Children that are not a control's content are accepted and report Inline. Nested
            // control contents must have a level equal to the level n computes for that content.
            level = ContentControlLevel.Inline;
            ControlContent sdt = child as ControlContent;
            if (sdt == null)
            {
                return true;
            }
            level = sdt.Control.Level;
            return level == n(child);
        }

        /// <summary>
        /// After the base checks, a RepeatingSectionItem must be placed directly in a
        /// RepeatingSection's content.
        /// </summary>
        internal override bool ValidateChild(ContentObject obj, bool document, out Exception error)
        {
            if (!base.ValidateChild(obj, document, out error))
            {
                return false;
            }
            if (ControlType == ContentControlType.RepeatingSectionItem)
            {
                ContentControl c = (obj as ControlContent)?.Control;
                if (c == null || c.ControlType != ContentControlType.RepeatingSection)
                {
                    error = new InvalidParentContentException(LocalizedMessages.Message076);
                    return false;
                }
            }

            // The level rules come from n applied to the new parent. Row-level placement allows
            // only RichText and repeating section types. Inline placement rejects both repeating
            // section types.
            switch (n(obj))
            {
                case ContentControlLevel.Row:
                    if (!rowLevelTypes.Contains(ControlType))
                    {
                        error = new InvalidContentControlTypeException(string.Format(
                            LocalizedMessages.Message075, string.Join(", " , rowLevelTypes.Select(x => x.ToString()).ToArray())
                        ));
                        return false;
                    }
                    break;
                case ContentControlLevel.Inline:
                    if (inlineLevelTypes.Contains(ControlType))
                    {
                        error = new InvalidContentControlTypeException(string.Format(
                            LocalizedMessages.Message074, string.Join(", " , inlineLevelTypes.Select(x => x.ToString()).ToArray())
                        ));
                        return false;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Checks whether a child may be added under a parent inside this control, and returns a
        /// result code plus an exception instead of throwing. Paragraph2 is the kind of a control's
        /// content, as n casts it to ControlContent. Types not listed in the switch, such as
        /// RichText, accept any child.
        /// </summary>
        internal bool TryValidateChild(ContentObject parent, ContentObject child, out (ValidationResult, Exception) errorInfo)
        {
            errorInfo = (ValidationResult.Ok, null);
            ContentKind childType = child.ContentKind;
            if (childType == ContentKind.Paragraph2)
            {
                // nested content control is fine.
                return true;
            }

            ContentKind parentType = parent.ContentKind;

            switch (ControlType)
            {
                case ContentControlType.Text:
                case ContentControlType.Picture:
                case ContentControlType.ComboBox:
                case ContentControlType.DropdownList:
                case ContentControlType.Date:
                case ContentControlType.CheckBox:
                case ContentControlType.ExternalContentEntityPicker:
                    // When the parent is this control's own content, the Level decides the allowed
                    // child kind. When the parent is deeper (Paragraph, Run, Cell2), the checks
                    // fall through to the parent-kind switch below.
                    switch (Level)
                    {
                        case ContentControlLevel.Inline:
                            if (parentType != ContentKind.Run)
                            {
                                if (parentType == ContentKind.Paragraph2)
                                {
                                    if (childType != ContentKind.Run)
                                    {
                                        errorInfo = (ValidationResult.LevelParentChildMismatch, new InvalidContentControlLevelParentChildException(this, parent, typeof(Run)));
                                        return false;
                                    }
                                    // In the control's own content, at most one run is allowed,
                                    // except for Text and picker controls, which may hold more
                                    // when MultiLine is true.
                                    if (ControlType != ContentControlType.Text &&
                                        ControlType != ContentControlType.ExternalContentEntityPicker &&
                                        parent.HasChildren)
                                    {
                                        errorInfo = (
                                            ValidationResult.InvalidChildCount,
                                            new InvalidContentControlSingleChildException(this, typeof(Run), true));
                                        return false;
                                    }
                                    if (ControlType == ContentControlType.Text ||
                                        ControlType == ContentControlType.ExternalContentEntityPicker)
                                    {
                                        if (!MultiLine && parent.HasChildren)
                                        {
                                            errorInfo =
                                            (
                                                ValidationResult.InvalidChildCount,
                                                new InvalidContentControlSingleChildException(this, typeof(Run), false));
                                            return false;
                                        }
                                    }
                                    return true;
                                }
                                else
                                {
                                    errorInfo = (ValidationResult.InvalidContentControlLevelChildResult, new InvalidContentControlLevelChildException(this, child));
                                    return false;
                                }
                            }
                            break;
                        case ContentControlLevel.Block:
                            if (parentType != ContentKind.Paragraph &&
                                parentType != ContentKind.Run)
                            {
                                if (parentType == ContentKind.Paragraph2)
                                {
                                    // Tables are always allowed directly in a block-level
                                    // control's content.
                                    if (childType == ContentKind.Table)
                                        return true;
                                    if (childType != ContentKind.Paragraph)
                                    {
                                        errorInfo =
                                            (ValidationResult.LevelParentChildMismatch,
                                                new InvalidContentControlLevelParentChildException(this, parent,
                                                    typeof(Paragraph)));
                                        return false;
                                    }
                                    // A paragraph may be added only when every existing child is a
                                    // table. For example, content [Table] accepts a paragraph, but
                                    // [Paragraph] or [Table, Paragraph] rejects another.
                                    foreach (var child2 in parent.Children)
                                    {
                                        var type2 = child2.ContentKind;
                                        if (type2 != ContentKind.Table)
                                        {
                                            errorInfo =
                                                (ValidationResult.InvalidChildCount,
                                                    new InvalidContentControlSingleChildException(this, typeof(Paragraph), true));
                                            return false;
                                        }
                                    }
                                    return true;
                                }
                                else
                                {
                                    errorInfo = (ValidationResult.InvalidContentControlLevelChildResult, new InvalidContentControlLevelChildException(this, child));
                                    return false;
                                }
                            }
                            break;

                        case ContentControlLevel.Cell:
                            if (parentType != ContentKind.Cell2 &&
                                parentType != ContentKind.Paragraph &&
                                parentType != ContentKind.Run)
                            {
                                if(parentType == ContentKind.Paragraph2)
                                {
                                    if (childType != ContentKind.Cell2)
                                    {
                                        errorInfo =
                                        (ValidationResult.LevelParentChildMismatch,
                                            new InvalidContentControlLevelParentChildException(this, parent, typeof(Cell)));
                                        return false;
                                    }
                                    // A cell-level control holds exactly one cell, so any existing
                                    // child blocks a new one.
                                    if (parent.HasChildren)
                                    {
                                        errorInfo = (
                                            ValidationResult.InvalidChildCount,
                                            new InvalidContentControlSingleChildException(this, typeof(Cell), true));
                                        return false;
                                    }
                                    return true;
                                }
                                else
                                {
                                    errorInfo = (ValidationResult.InvalidContentControlLevelChildResult, new InvalidContentControlLevelChildException(this, child));
                                    return false;
                                }
                            }
                            break;
                    }
                    // Nested parents: a Cell2 takes one paragraph, a Paragraph takes runs, and a
                    // Run takes the single value the control type allows. Any other parent kind is
                    // rejected.
                    switch (parentType)
                    {
                        case ContentKind.Cell2:
                            if (childType != ContentKind.Paragraph)
                            {
                                errorInfo = (ValidationResult.ParentChildMismatch, new InvalidContentControlParentChildException(this, parent, typeof(Paragraph)));
                                return false;
                            }
                            else if (parent.HasChildren)
                            {
                                errorInfo = (
                                    ValidationResult.InvalidChildCount,
                                    new InvalidContentControlSingleChildException(this, typeof(Paragraph), true));
                                return false;
                            }
                            break;

                        case ContentKind.Paragraph:
                            if (childType != ContentKind.Run)
                            {
                                errorInfo = (ValidationResult.ParentChildMismatch, new InvalidContentControlParentChildException(this, parent, typeof(Run)));
                                return false;
                            }
                            if(ControlType != ContentControlType.Text &&
                                ControlType != ContentControlType.ExternalContentEntityPicker &&
                                parent.HasChildren)
                            {
                                errorInfo = (
                                    ValidationResult.InvalidChildCount,
                                    new InvalidContentControlSingleChildException(this, typeof(Run), true));
                                return false;
                            }
                            if(ControlType == ContentControlType.Text ||
                               ControlType == ContentControlType.ExternalContentEntityPicker)
                            {
                                if(!MultiLine && parent.HasChildren)
                                {
                                    errorInfo =
                                    (
                                        ValidationResult.InvalidChildCount,
                                        new InvalidContentControlSingleChildException(this, typeof(Run), false));
                                    return false;
                                }
                            }
                            break;

                        case ContentKind.Run:
                            // A Picture control's run may hold exactly one Picture.
                            if(ControlType == ContentControlType.Picture)
                            {
                                if (childType != ContentKind.Picture)
                                {
                                    errorInfo = (ValidationResult.ParentChildMismatch, new InvalidContentControlParentChildException(this, parent, typeof(Picture)));
                                    return false;
                                }
                                else if (parent.HasChildren)
                                {
                                    errorInfo = (
                                        ValidationResult.InvalidChildCount,
                                        new InvalidContentControlSingleChildException(this, typeof(Picture), true));
                                    return false;
                                }
                            }
                            else
                            {
                                // Multi-line text and picker runs may mix Text and Break children,
                                // with no count limit.
                                if ((ControlType == ContentControlType.Text ||
                                     ControlType == ContentControlType.ExternalContentEntityPicker) && MultiLine)
                                {
                                    switch (childType)
                                    {
                                        case ContentKind.Text:
                                        case ContentKind.Break:
                                            return true;

                                        default:
                                            errorInfo =
                                            (ValidationResult.ParentChildMismatch,
                                                new InvalidContentControlParentChildException(this, parent,
                                                    new Type[] {typeof(Text), typeof(Break)}));
                                            return false;
                                    }
                                }

                                // Every other value type accepts only Text children in a run.
                                if (childType != ContentKind.Text)
                                {
                                    errorInfo = (ValidationResult.ParentChildMismatch, new InvalidContentControlParentChildException(this, parent, typeof(Text)));
                                    return false;
                                }
                                if(ControlType == ContentControlType.CheckBox)
                                {
                                    // A check box run holds exactly one Text of exactly one
                                    // character, the checked or unchecked symbol.
                                    if((child as Text).Value.Length != 1)
                                    {
                                        errorInfo = (ValidationResult.InvalidCheckBoxChild, new InvalidContentControlSingleCharException(this));
                                        return false;
                                    }
                                    if(parent.HasChildren)
                                    {
                                        errorInfo =
                                        (
                                            ValidationResult.InvalidChildCount,
                                            new InvalidContentControlSingleChildException(this, typeof(Text), true));
                                        return false;
                                    }
                                }
                            }
                            break;

                        default:
                            errorInfo = (ValidationResult.InvalidChildResult, new InvalidContentControlChildException(this, child));
                            return false;
                    }
                    break;
                case ContentControlType.RepeatingSection:
                    // Only the control's own content is restricted: its direct children must be
                    // RepeatingSectionItem controls. Deeper content is not checked here.
                    if (parentType == ContentKind.Paragraph2)
                    {
                        if (childType != ContentKind.ContentControl ||
                            (child as ContentControl).ControlType != ContentControlType.RepeatingSectionItem)
                        {
                            errorInfo = (ValidationResult.InvalidChildControl, new InvalidContentControlChildControlException(this, ContentControlType.RepeatingSectionItem));
                            return false;
                        }
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Throwing wrapper over TryValidateChild. It throws the exception carried in the error
        /// tuple.
        /// </summary>
        internal void ValidateChild(ContentObject parent, ContentObject child)
        {
            if(!TryValidateChild(parent, child, out var error))
            {
                throw error.Item2;
            }
        }

        /// <summary>
        /// Returns where inserted content should go. Row-level controls first get a new row at the
        /// end with one added cell, and that cell is returned. Cell-level controls get a new cell
        /// at the end. Other levels and repeating sections use Content directly.
        /// </summary>
        internal ContentObject GetChildTarget()
        {
            ContentObject content = Content;
            if (ControlType != ContentControlType.RepeatingSection)
            {
                switch (Level)
                {
                    case ContentControlLevel.Row:
                        content = content.GetRange().Rows.Insert((string[])null, InsertLocation.End);
                        content = content.GetRange().Cells.Add();
                        break;
                    case ContentControlLevel.Cell:
                        content = content.GetRange().Cells.Insert((string)null, InsertLocation.End);
                        break;
                }
            }
            return content;
        }

        /// <summary>
        /// Keeps a control that sits under a Cell2 ancestor from ending up empty. An empty
        /// repeating section gets one item; any other type gets one paragraph.
        /// </summary>
        internal void EnsureParagraphContent()
        {
            if (HasBodyAncestor(this) && !Content.HasChildren)
            {
                if (ControlType == ContentControlType.RepeatingSection)
                {
                    Content.GetRange().ContentControls.Add(ContentControlType.RepeatingSectionItem, false);
                }
                else
                {
                    Content.GetRange().Paragraphs.Add();
                }
            }
        }

        /// <summary>
        /// Computes the level a control would have inside the given container. Null, Cell2 and
        /// Table2 give Block, Section2 gives Row, Row gives Cell, and a control's content inherits
        /// that control's level. Custom XML is mapped by element type name, and everything else is
        /// Inline.
        /// </summary>
        internal static ContentControlLevel n(ContentObject container)
        {
            if (container == null)
            {
                return ContentControlLevel.Block;
            }
            switch (container.ContentKind)
            {
                case ContentKind.Cell2:
                case ContentKind.Table2:
                    return ContentControlLevel.Block;
                case ContentKind.Section2:
                    return ContentControlLevel.Row;
                case ContentKind.Row:
                    return ContentControlLevel.Cell;
                case ContentKind.Paragraph2:
                    return ((ControlContent)container).Control.Level;
                case ContentKind.Custom:
                    {
                        // Unknown content is classified by the runtime type name of its XML
                        // element. Names not listed fall through to Inline.
                        var custom = ((UnknownContent)container).XmlSource.Element;
                        switch (custom.GetType().Name)
                        {
                            case "CustomXmlBlock":
                            case "TextBoxContent":
                                return ContentControlLevel.Block;
                            case "CustomXmlRow":
                                return ContentControlLevel.Row;
                            case "CustomXmlCell":
                                return ContentControlLevel.Cell;
                        }
                    }
                    break;
            }
            return ContentControlLevel.Inline;
        }

        /// <summary>
        /// Stored Open XML text of the date. Date parses it on read, and MatchesStructure compares
        /// it directly.
        /// </summary>
        internal string DateString { get; set; }

        /// <summary>
        /// Null means not set. LockContents then applies the Group-based default.
        /// </summary>
        internal bool? LockContentsValue
        {
            get;
            set;
        }

        internal bool HasXmlPath
        {
            get
            {
                // True only when a mapping object exists and has an XPath. It does not create the
                // mapping as the XmlMapping property would.
                return xmlMapping?.XPath != null;
            }
        }

        internal bool HasControlContentRuns
        {
            get 
            {
                // Reads the field so that the check never creates the content object.
                return content != null && content.HasChildren;
            }
        }

        internal bool HasFontFormatting
        {
            // True once the Font object has been created, even if nothing was set on it, or when
            // direct formatting exists under the font key prefix.
            get { return _font != null || ((IFormattingSource2)this).HasDirectFormatting(FontBase.FontKey); }
        }

        bool IStyleFormatting.HasOwnFont
        {
            get { return HasFontFormatting; }
        }

        internal bool HasColorFormatting
        {
            get { return color != null || ((IFormattingSource2)this).HasDirectFormatting("WordColor"); }
        }

        internal bool HasEndMarkFormatting
        {
            // Requires an existing end mark with direct formatting; an empty name asks about any
            // entry.
            get { return endMark != null && ((IFormattingSource2)endMark).HasDirectFormatting(string.Empty); }
        }

        internal bool HasDropDownItems
        {
            get { return dropDownItemCollection != null; }
        }

        internal bool HasCheckedSymbolOverride
        {
            // A symbol object counts as an override only if it has a character or a font name set,
            // not merely because it was created by reading CheckedState.
            get { return checkBoxAdvSymbol != null && (checkBoxAdvSymbol.HasCharacter || checkBoxAdvSymbol.HasFontName); }
        }

        internal bool HasUncheckedSymbolOverride
        {
            get { return checkBoxUnknownSymbol != null && (checkBoxUnknownSymbol.HasCharacter || checkBoxUnknownSymbol.HasFontName); }
        }
        
        internal bool HasCheckedValue
        {
            // The Has...Value properties report whether the nullable field was ever assigned. For
            // example, HasCheckedValue is false for a new control even though Checked reads false.
            get { return isChecked != null; }
        }

        internal bool HasMultiLineValue
        {
            get { return multiLine != null; }
        }

        internal bool HasTemporaryValue
        {
            get { return temporary != null;  }
        }

        internal bool HasLockControlValue
        {
            get { return lockControl != null; }
        }

        internal bool HasBuiltInValue
        {
            get { return builtInBuildingBlock != null; }
        }

        internal bool HasAllowInsertDeleteValue
        {
            get { return allowInsertDeleteSection != null; }
        }

        internal bool HasShowingPlaceholderValue
        {
            get { return showingPlaceholderText != null; }
        }

        internal bool HasDateCalendarValue
        {
            get { return dateCalendar != null; }
        }

        internal bool HasDateStorageValue
        {
            get { return dateStorageFormat != null; }
        }

        #endregion // inenternal


        #region Public Methods

        /// <summary>
        /// ToString.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Uses the invariant culture, for example "ContentControl: Text: <guid>: <parent>".
            // The last part is empty when there is no parent.
            return string.Format(CultureInfo.InvariantCulture,
                     "{0}: {1}: {2}: {3}", GetType().Name, ControlType.ToString(), Guid,
                ParentContent != null ? ParentContent.ToString() : string.Empty);
        }
        #endregion       

        #region Private
        /// <summary>
        /// Every parent type a content control may sit in, at any level.
        /// </summary>
        private static readonly Type[] unitedTypes = new Type[] {
            typeof(Body),
            typeof(Cell),
            typeof(Table),  
            typeof(Row),
            typeof(Paragraph),
            typeof(SimpleField),
            typeof(Hyperlink), 
            typeof(ControlContent),
            typeof(BidirectionalOverride), 
            typeof(TextFrame),
            typeof(OMath),
            typeof(OMathElement)
        };

        /// <summary>
        /// Each ...ChildContents array lists the object types AcceptsChild allows for one level
        /// that n computes.
        /// </summary>
        private static readonly Type[] blockLevelChildContents = new Type[] {
            typeof(Body),
            typeof(Cell),
            typeof(ControlContent),
            typeof(TextFrame)
        };

        private static readonly Type[] rowLevelChildContents = new Type[] {
            typeof(Table),
            typeof(ControlContent)
        };

        private static readonly Type[] cellLevelChildContents = new Type[] {
            typeof(Row),
            typeof(ControlContent)
        };

        private static readonly Type[] inlineLevelChildContents = new Type[] {
            typeof(Paragraph),
            typeof(SimpleField), 
            typeof(Hyperlink), 
            typeof(ControlContent),
            typeof(BidirectionalOverride),
            typeof(OMath),
            typeof(OMathElement)
        };

        private static readonly ContentControlLevel[] unitedLevels = new ContentControlLevel[] {
            ContentControlLevel.Block,
            ContentControlLevel.Row,
            ContentControlLevel.Cell,
            ContentControlLevel.Inline
        };

        /// <summary>
        /// Types that ValidateChild rejects when placed at Inline level.
        /// </summary>
        private static readonly ContentControlType[] inlineLevelTypes = new ContentControlType[] {
            ContentControlType.RepeatingSection,
            ContentControlType.RepeatingSectionItem
        };

        /// <summary>
        /// The only types that ValidateChild allows at Row level.
        /// </summary>
        private static readonly ContentControlType[] rowLevelTypes = new ContentControlType[] {
            ContentControlType.RichText,
            ContentControlType.RepeatingSection,
            ContentControlType.RepeatingSectionItem
        };

        /// <summary>
        /// Predicate used by PlaceholderText to find the glossary block. Type and name must both
        /// match.
        /// </summary>
        private bool Match(BuildingBlock bb)
        {
            return bb.Type == BuildingBlockType.ContentControlPlaceholder &&
                bb.Name == PlaceholderName;
        }

        private bool IsTopLevelRun(Run run)
        {
            // A run is top-level when the ControlContent found from it is this control's own
            // Content. Runs inside nested controls map to another content and fail.
            return ReferenceEquals(ParentBody.subcontentByDoubleLinkedList<ControlContent>(run, Content, false), Content);
        }

        /// <summary>
        /// Scans the layers in order and returns the first hit with its index. For example, [{},
        /// {"x": true}] gives (true, true, 1), and a miss gives (false, false, int.MaxValue).
        /// </summary>
        internal static (bool, bool, int) GetFlagLookup(List<Dictionary<string, object>> localPropList, string name)
        {
            int nest = 0;
            foreach(var d in localPropList)
            {
                // The stored value is cast to bool, so flag entries must hold bool values.
                if(d.ContainsKey(name))
                    return (true, (bool)d[name], nest);
                nest++;
            }
            return (false, false, int.MaxValue);
        }

        /// <summary>
        /// Recursive walk: true when the parent is a Cell2, or when the parent is a control's
        /// content whose control passes the same test. It stops with false at a null parent or any
        /// other kind.
        /// </summary>
        private bool HasBodyAncestor(ContentControl control)
        {
            ContentObject parent = control.ParentContent;
            if (parent == null)
            {
                return false;
            }
            if (parent.ContentKind == ContentKind.Cell2)
            {
                return true;
            }
            ControlContent controlContent = parent as ControlContent;
            return controlContent != null && HasBodyAncestor(controlContent.Control);
        }

        private Text GetCheckBoxText()
        {
            // The content is rebuilt from scratch by FillContent before the first Text is taken.
            // First throws if the refill produced no Text.
            Content.GetRange().Clear();
            ContentControlCollection.FillContent(this, Content);
            return Content.GetRange().Texts.First();
        }

        private void SetCheckBoxSymbol_(CheckBoxSymbol symbol, Text text)
        {
            // The symbol's font goes on the parent run and its character becomes the text,
            // formatted with the invariant culture.
            text.ParentRun.Font.Name = symbol.FontName;
            text.Value = symbol.Character.ToString(CultureInfo.InvariantCulture);
        }

        private void UpdateCheckBoxState()
        {
            if (ControlType != ContentControlType.CheckBox)
            {
                return;
            }
            Text text = GetCheckBoxText();
            if (Checked)
            {
                SetCheckBoxSymbol_(CheckedState, text);
            }
            else
            {
                SetCheckBoxSymbol_(UncheckedState, text);
            }
        }

        private void UpdateDateTime()
        {
            if (ControlType != ContentControlType.Date)
            {
                return;
            }
            // The text is not rewritten when the storage format is the enum default or the
            // calendar is not Gregorian. The existing text then stays as it was.
            if (DateStorageFormat == default(DateStorageFormat))
            {
                return;
            }
            if (!IsGregorian)
            {
                return;
            }
            // Reuses or creates a Text with an empty value, then fills it with the formatted date.
            Text text = GetTextForDate(string.Empty);
            text.Value = FormatDate(Date, DateFormat, DateStorageFormat, DateLocale);
            // Clears the run's style name so that the date text carries no character style.
            text.ParentRun.StyleName = null;
        }

        private Paragraph AddParagraph_()
        {
            // Returns null instead of throwing when the content does not accept paragraphs, for
            // example at inline level. The caller then tries a run.
            if(!Content.CanAdd(typeof(Paragraph)))
                return null;
            return Content.AddParagraph();
        }

        private Run AddRun_()
        {
            if(!Content.CanAdd(typeof(Run)))
                return null;
            return Content.AddRun();
        }

        /// <summary>
        /// Finds or builds a Text in this order: the first existing Text anywhere in the content,
        /// or a new run and text in the first paragraph (added if allowed), or a new run directly
        /// in the content. InvalidOperationException is thrown when neither a paragraph nor a run
        /// can be placed.
        /// </summary>
        private Text GetTextForDate(string a)
        {
            var param = (a, this);
            Text text = Content.GetRange().Texts.FirstOrDefault();
            if(text != null)
            {
                text.Value = param.a;
                return text;
            }

            // The paragraph path clears that paragraph and adds a fresh run and text.
            Paragraph paragraph = Content.GetChildren<Paragraph>().FirstOrDefault() ?? AddParagraph_();
            if (paragraph != null)
            {
                return GetTextForDate(paragraph, ref param);
            }
            Run run = Content.GetChildren<Run>().FirstOrDefault() ?? AddRun_();
            if (run != null)
            {
                // The run path clears the whole content and adds a new run directly to it. It does
                // not reuse the run found above.
                return GetTextForDate(ref param);
            }
            throw new InvalidOperationException();
        }

        private string FormatDate(DateTime? date, string dateFormat, DateStorageFormat dateStorageFormat, string dateLocale)
        {
            // A new DateFormatter is created per call. Null dates and locales are passed through
            // to it unchanged.
            return new DateFormatter().FormatDate(date, dateFormat, dateStorageFormat, dateLocale);
        }

        private bool IsGregorian
        {
            get { return DateCalendar == CalendarType.Gregorian; }
        }

        private Text GetTextForDate(Paragraph paragraph, ref (string a, ContentControl b) param)
        {
            // Clears the paragraph so that the date becomes its only content.
            paragraph.GetRange().Clear();
            return paragraph.AddRun().AddText(param.a);
        }

        private Text GetTextForDate(ref (string a, ContentControl b) param)
        {
            // Clears the whole content before adding a run, so any earlier runs are removed.
            Content.GetRange().Clear();
            return Content.AddRun().AddText(param.a);
        }
        #endregion
    }
}
