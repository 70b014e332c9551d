/*
 * Wraps a report Style for the designer, exposing Name and a hidden ParentStyle property. It also
 * registers a type-specific set of style properties through an inner StyleDesigner. Renames are
 * validated for blank names, then announced through NameChanging before the style changes and
 * NameChanged after. A handler on NameChanging can veto a rename by throwing. Setting Site updates
 * both this designer and the inner StyleDesigner.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using Attribute = System.Attribute;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal class StyleTypedDesigner : ItemDesignerBase, IItemDesigner<Style>, IComponentInternal
	{
		private readonly Style _style;
		private readonly StyleDesigner _styleDesigner;

		public Style Style
		{
			get
			{
				return _style;
			}
		}

		/// <summary>
		/// The setter assigns the same site to the inner StyleDesigner, so it relies on
		/// _styleDesigner having been created by the constructor.
		/// </summary>
		public new ISite Site
		{
			get
			{
				return base.Site;
			}
			set
			{
				base.Site = _styleDesigner.Site = value;
			}
		}

		/// <summary>
		/// Null, empty or whitespace-only names are rejected. NameChanging fires before the
		/// assignment, so an exception from a handler leaves the old name in place.
		/// </summary>
		public string Name
		{
			get
			{
				return _style.Name;
			}
			set
			{
				if (value == null || value.Trim() == string.Empty)
					throw new ArgumentException(StyleSheetResources.ErrorEmptyStyleName);
				var oldName = _style.Name;
				OnNameChanging(oldName, value);
				_style.Name = value;
				OnNameChanged(oldName, value);
			}
		}

		public StyleTypedDesigner(Style style)
		{
			_style = style;

			AddProperty(this, x => x.Name,
				Categories.General);

			// ParentStyle is registered on the Style itself but hidden from the property grid.
			AddProperty(style, x => x.ParentStyle, 
				Categories.General,
				new BrowsableAttribute(false));

			// Each known style type gets its own StyleDesigner and property set. For any other
			// type _styleDesigner stays null and only Name and ParentStyle are registered.
			switch (style.Type)
			{
				case StyleType.Common:
					_styleDesigner = new StyleDesigner(style);
					RegisterCommonStyles(_styleDesigner);
					return;
				case StyleType.Text:
					_styleDesigner = new StyleDesigner(style);
					RegisterTextStyles(_styleDesigner);
					return;
				case StyleType.TableOfContent:
					_styleDesigner = new StyleDesigner(style);
					RegisterTocStyles(_styleDesigner);
					return;
				case StyleType.TableOfContentLevel:
					_styleDesigner = new StyleDesigner(style);
					RegisterTocLevelStyles(_styleDesigner);
					return;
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
				Styles.LineSpacing);
		}

		/// <summary>
		/// Text styles get every common style first, then text layout and language properties on
		/// top.
		/// </summary>
		private void RegisterTextStyles(StyleDesigner styleDesigner)
		{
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
				Styles.UnicodeBiDi,
				Styles.NumeralVariant,
				Styles.NumeralLanguage,
				Styles.Language,
				Styles.NumberingStyle,
				Styles.MinCondenseRate);
		}

		/// <summary>
		/// Table-of-contents styles do not include the common set. Before registering a small
		/// border, background and MaxLevel set, they switch the designer to non-expandable border
		/// converters and RDL 2008.
		/// </summary>
		private void RegisterTocStyles(StyleDesigner styleDesigner)
		{
			styleDesigner.SetBordersNotExpandableTypeConverters();
			styleDesigner.SetRdl2008();

			RegisterStyles(this, styleDesigner,
				Styles.BackgroundColor,
				Styles.BorderColor,
				Styles.BorderWidth,
				Styles.BorderStyle,
				Styles.MaxLevel);
		}

		/// <summary>
		/// Level styles also switch to RDL 2008, then register font, text and TOC-entry properties.
		/// </summary>
		private void RegisterTocLevelStyles(StyleDesigner styleDesigner)
		{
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
				Styles.TextIndent);
		}

		/// <summary>
		/// Carries the designer being renamed and both names, so list-level handlers can check or
		/// forward the change.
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

		internal delegate void NameChageEventHandler(object sender, NameChangeEventArgs e);

		internal event NameChageEventHandler NameChanging;
		internal event NameChageEventHandler NameChanged;

		private void OnNameChanging(string oldName, string newName)
		{
			NameChanging?.Invoke(this, new NameChangeEventArgs(this, oldName, newName));
		}

		private void OnNameChanged(string oldName, string newName)
		{
			NameChanged?.Invoke(this, new NameChangeEventArgs(this, oldName, newName));
		}

		Style IItemDesigner<Style>.Component => this.Style;
	}
}
