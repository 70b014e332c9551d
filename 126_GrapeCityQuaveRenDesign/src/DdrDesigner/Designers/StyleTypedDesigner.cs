/*
 * Wraps a report Style as a designer item, exposing its Name and ParentStyle plus a type-specific
 * set of style properties chosen in the constructor. Common, Text, Toc and TocLevel styles each
 * get their own StyleDesigner and property list. Text styles reuse the common list and add more.
 * Renaming goes through the Name setter, which rejects blank names and raises NameChanging before
 * and NameChanged after the underlying Style is updated. Site changes are forwarded to the inner
 * StyleDesigner when there is one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Design.Services.UI.PropertiesView;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Services;
using GrapeCity.QuaveRen.Design.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    using Resources = StyleSheetResources;
    using static ComponentModel.ComponentPropertyHelper;
    internal class StyleTypedDesigner : ItemDesignerBase, IItemDesigner<Style>
    {
        private readonly Style _style;
        /// <summary>
        /// Remains null for any StyleType other than the four handled in the constructor, which is
        /// why the Site setter checks it.
        /// </summary>
        private readonly StyleDesigner _styleDesigner;

        public Style Style { get { return _style; } }

        public new ISite Site
        {
            get { return base.Site; }
            // The wrapped StyleDesigner receives the same site so both designers share one service
            // context.
            set { base.Site = value; if (_styleDesigner != null) _styleDesigner.Site = value; }
        }

        public string Name
        {
            get { return _style.Name; }
            set
            {
                if (value == null)
                    throw new ArgumentException(Resources.ErrorEmptyStyleName);

                // A name made only of whitespace, such as "   ", trims to empty and is rejected. "
                // A " passes and is stored untrimmed.
                if (value.Trim() == string.Empty)
                    throw new ArgumentException(Resources.ErrorEmptyStyleName);

                var oldName = _style.Name;
                // Handlers see the old name still on the Style during NameChanging. If a handler
                // throws, the Style is not renamed and NameChanged is not raised.
                OnNameChanging(oldName, value);
                _style.Name = value;
                OnNameChanged(oldName, value);
            }
        }

        public StyleTypedDesigner(Style style)
        {
            _style = style;
            // Name is registered against this designer, not the Style, so edits go through the
            // validating setter and raise the rename events.
            AddProperty(this, x => x.Name, Categories.General);
            // ParentStyle is registered but hidden from the properties view by
            // BrowsableAttribute(false).
            AddProperty(style, x => x.ParentStyle, Categories.General, new BrowsableAttribute(false));
            switch (style.Type)
            {
                case StyleType.Common:
                    _styleDesigner = new StyleDesigner(style);
                    RegisterCommonStyles(_styleDesigner);
                    break;
                case StyleType.Text:
                    _styleDesigner = new StyleDesigner(style);
                    RegisterTextStyles(_styleDesigner);
                    break;
                case StyleType.Toc:
                    _styleDesigner = new StyleDesigner(style);
                    RegisterTocStyles(_styleDesigner);
                    break;
                case StyleType.TocLevel:
                    _styleDesigner = new StyleDesigner(style);
                    RegisterTocLevelStyles(_styleDesigner);
                    break;
            }
        }

        private void RegisterCommonStyles(StyleDesigner styleDesigner)
        {
            RegisterStyles(this, styleDesigner,
                Styles.BorderColor,
                Styles.BorderStyle,
                Styles.BorderWidth,
                Styles.BackgroundColor,
                Styles.BackgroundImage,
                Styles.Font,
                Styles.Format,
                Styles.TextDecoration,
                Styles.TextAlign,
                Styles.VerticalAlign,
                Styles.Color,
                Styles.Padding,
                Styles.LineSpacing
                );
        }

        private void RegisterTextStyles(StyleDesigner styleDesigner)
        {
            // Text styles get the full common list first, then the text-only properties on top of
            // it.
            RegisterCommonStyles(styleDesigner);
            RegisterStyles(this, styleDesigner,
                Styles.HeadingLevel,
                Styles.CharacterSpacing,
                Styles.WrapMode,
                Styles.TextJustify,
                Styles.ShrinkToFit,
                Styles.Angle,
                Styles.Calendar,
                Styles.Direction,
                Styles.WritingMode,
                Styles.UprightInVerticalText,
                Styles.UnicodeBiDi,
                Styles.NumeralVariant,
                Styles.NumeralLanguage,
                Styles.Language,
                Styles.NumberingStyle,
                Styles.MinCondenseRate
                );
        }

        private void RegisterTocStyles(StyleDesigner styleDesigner)
        {
            // Both settings are applied to the StyleDesigner before any property is registered.
            styleDesigner.SetRdl2008();
            styleDesigner.SetBordersNotExpandableTypeConverters();

            RegisterStyles(this, styleDesigner,
                Styles.BackgroundColor,
                Styles.BorderColor,
                Styles.BorderWidth,
                Styles.BorderStyle,
                Styles.MaxLevel
                );
        }

        private void RegisterTocLevelStyles(StyleDesigner styleDesigner)
        {
            // Unlike Toc styles, border type converters are not changed here, and no border
            // properties are registered.
            styleDesigner.SetRdl2008();

            RegisterStyles(this, styleDesigner,
                Styles.BackgroundColor,
                Styles.Color,
                Styles.Font,
                Styles.Padding,
                Styles.TextAlign,
                Styles.TextDecoration,
                Styles.DisplayFillCharacters,
                Styles.DisplayPageNumber,
                Styles.LeadingChar,
                Styles.TextIndent
                );
        }

        #region Internal events
        /// <summary>
        /// Private delegate fields back the internal events, which only add and remove handlers.
        /// They are invoked through OnNameChanging and OnNameChanged.
        /// </summary>
        private NameChageEventHandler _nameChanging;
        private NameChageEventHandler _nameChanged;

        internal event NameChageEventHandler NameChanging
        {
            add { _nameChanging += value; }
            remove { _nameChanging -= value; }
        }

        internal event NameChageEventHandler NameChanged
        {
            add { _nameChanged += value; }
            remove { _nameChanged -= value; }
        }

        private void OnNameChanging(string oldName, string newName)
        {
            // With no subscribers, the field is null and nothing is raised.
            if (_nameChanging != null)
                _nameChanging(this, new NameChangeEventArgs(this, oldName, newName));
        }

        private void OnNameChanged(string oldName, string newName)
        {
            if (_nameChanged != null)
                _nameChanged(this, new NameChangeEventArgs(this, oldName, newName));
        }

        internal delegate void NameChageEventHandler(object sender, NameChangeEventArgs e);

        /// <summary>
        /// Carries the renamed designer together with the old and new names. Its properties can
        /// only be set by its constructor.
        /// </summary>
        internal class NameChangeEventArgs : EventArgs
        {
            public StyleTypedDesigner StyleTypedDesigner { get; private set; }
            public string OldName { get; private set; }
            public string NewName { get; private set; }

            public NameChangeEventArgs(StyleTypedDesigner styleTypedDesigner, string oldName, string newName)
            {
                StyleTypedDesigner = styleTypedDesigner;
                OldName = oldName;
                NewName = newName;
            }
        }
        #endregion

        /// <summary>
        /// Explicit interface member that returns the same Style as the public Style property.
        /// </summary>
        Style IItemDesigner<Style>.Component => Style;
    }
}
