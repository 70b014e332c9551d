/*
 * Gives a report control designer an editable, serializable Font for text-bearing controls
 * (TextBox, Label, ReportInfo, CheckBox, InputFieldText, Barcode), stored in a nested FontWrapper.
 * Each wrapper setter builds a new Font and raises OnChanged. The designer's handler then writes
 * that font into the control, optionally mirrors it into a StyleSheetRule, and notifies the change
 * service. The rule's CSS text is exposed as FontInternalStyle so the font round-trips through
 * serialization as a string. A type converter and a modal FontDialog editor let the property grid
 * expand or replace the wrapper.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using MivoVia;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Document.Drawing.Internal;
using GrapeCity.QuaveRen.Export.Image;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	/// <summary>
	/// Designer base whose Font property is backed by a FontWrapper tied to the control's own Font.
	/// Initialize must run first, because it captures the change and selection services that the
	/// font path uses.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ReportControlDesignerWithFont : ReportControlDesigner
	{
		/// <summary>
		/// Serialized but not shown in the grid; it carries the font as the CSS text of a private
		/// style rule.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[NotifyParentProperty(true)]
		[Browsable(false)]
		public string FontInternalStyle
		{
			get
			{
				this.EnsureStyle();
				return this._style.CSSText;
			}
			set
			{
				this.EnsureStyle();
				this._style.CSSText = value;
				// Parsing CSS updates the rule's font. Assigning that font through the Font setter
				// pushes it into the control, raises change notifications and writes it back into
				// the rule.
				this.Font = new ReportControlDesignerWithFont.FontWrapper(this._style.Font);
			}
		}

		/// <summary>
		/// Subclasses return false to stop the font from being mirrored into the style rule and to
		/// keep FontInternalStyle out of the CodeDOM property set.
		/// </summary>
		protected virtual bool RequiredFontInternalStyle
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Creates the rule lazily and seeds it from the current Font. This may in turn build the
		/// wrapper from the control's font on first use.
		/// </summary>
		private void EnsureStyle()
		{
			if (this._style != null)
			{
				return;
			}
			this._style = new StyleSheetRule();
			this._style.Font = this.Font.Font;
		}

		/// <summary>
		/// Hidden from serialization, because FontInternalStyle carries the value; edited in the
		/// grid through FontWrapperTypeEditor.
		/// </summary>
		[Editor(typeof(ReportControlDesignerWithFont.FontWrapperTypeEditor), typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[lp("PropertyFontDescription")]
		[Category("Appearance")]
		[NotifyParentProperty(true)]
		public ReportControlDesignerWithFont.FontWrapper Font
		{
			get
			{
				ReportControlDesignerWithFont.FontWrapper fontWrapper = this._fontWrapper;
				// Built once from whichever of the six control types matches. For any other
				// control type the wrapper holds a null font.
				if (fontWrapper == null)
				{
					Font font = null;
					ARControl control = base.Control;
					TextBox textBox;
					if ((textBox = (control as TextBox)) != null)
					{
						font = textBox.Font;
					}
					else
					{
						Label label;
						if ((label = (control as Label)) != null)
						{
							font = label.Font;
						}
						else
						{
							ReportInfo reportInfo;
							if ((reportInfo = (control as ReportInfo)) != null)
							{
								font = reportInfo.Font;
							}
							else
							{
								CheckBox checkBox;
								if ((checkBox = (control as CheckBox)) != null)
								{
									font = checkBox.Font;
								}
								else
								{
									InputFieldText inputFieldText;
									if ((inputFieldText = (control as InputFieldText)) != null)
									{
										font = inputFieldText.Font;
									}
									else
									{
										Barcode barcode;
										if ((barcode = (control as Barcode)) != null)
										{
											font = barcode.Font;
										}
									}
								}
							}
						}
					}
					this._fontWrapper = new ReportControlDesignerWithFont.FontWrapper(font);
					// Subscribing makes sub-property edits in the grid (Bold, Size, and so on)
					// flow back into the control.
					this._fontWrapper.OnChanged += new Action<Font>(this.OnFontWrapperChanged);
				}
				return this._fontWrapper;
			}
			set
			{
				// Detaches the old wrapper so later edits to it no longer reach this control.
				if (this._fontWrapper != null)
				{
					this._fontWrapper.OnChanged -= new Action<Font>(this.OnFontWrapperChanged);
				}
				IComponentChangeService changeService = this._changeService;
				if (changeService != null)
				{
					// Changing is raised here, so the call below passes false to avoid raising it
					// a second time.
					changeService.OnComponentChanging(base.Control, null);
				}
				// Wraps only the incoming Font. The caller's wrapper stays detached and its events
				// never reach this designer.
				this._fontWrapper = new ReportControlDesignerWithFont.FontWrapper(value.Font);
				this._fontWrapper.OnChanged += new Action<Font>(this.OnFontWrapperChanged);
				this.OnFontWrapperChanged(this._fontWrapper.Font, false);
			}
		}

		private void OnFontWrapperChanged(Font font)
		{
			this.OnFontWrapperChanged(font, true);
		}

		/// <summary>
		/// Applies a font to the control in a fixed order: changing notification (optional),
		/// type-specific assignment, style-rule mirror, changed notification, and then a
		/// TypeDescriptor refresh.
		/// </summary>
		private void OnFontWrapperChanged(Font font, bool withChanging)
		{
			if (withChanging)
			{
				IComponentChangeService changeService = this._changeService;
				if (changeService != null)
				{
					changeService.OnComponentChanging(base.Control, null);
				}
			}
			ARControl control = base.Control;
			TextBox textBox;
			if ((textBox = (control as TextBox)) != null)
			{
				textBox.Font = font;
			}
			else
			{
				Label label;
				if ((label = (control as Label)) != null)
				{
					label.Font = font;
				}
				else
				{
					ReportInfo reportInfo;
					if ((reportInfo = (control as ReportInfo)) != null)
					{
						reportInfo.Font = font;
					}
					else
					{
						CheckBox checkBox;
						if ((checkBox = (control as CheckBox)) != null)
						{
							checkBox.Font = font;
						}
						else
						{
							InputFieldText inputFieldText;
							if ((inputFieldText = (control as InputFieldText)) != null)
							{
								inputFieldText.Font = font;
							}
							else
							{
								Barcode barcode;
								if ((barcode = (control as Barcode)) != null)
								{
									barcode.Font = font;
								}
							}
						}
					}
				}
			}
			// For subclasses that opt out, the CSS style rule is not kept in step.
			if (this.RequiredFontInternalStyle)
			{
				this.EnsureStyle();
				this._style.Font = font;
			}
			IComponentChangeService changeService2 = this._changeService;
			if (changeService2 != null)
			{
				changeService2.OnComponentChanged(base.Control, null, null, null);
			}
			// Drops cached property metadata so the grid re-reads the control's values.
			TypeDescriptor.Refresh(base.Control);
		}

		/// <summary>
		/// Captures the designer host and change service from the component's site. It then decides
		/// the CodeDOM mode, which controls selection tracking and property filtering.
		/// </summary>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			this._host = (component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost);
			this._changeService = (component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService);
			ICodeDomPackageService codeDomPackageService = (this._host != null) ? (this._host.GetService(typeof(ICodeDomPackageService)) as ICodeDomPackageService) : null;
			// CodeDOM mode means a CodeDom package service is present that is not also an
			// IPackageService.
			this.IsCodeDOM = (codeDomPackageService != null && !(codeDomPackageService is IPackageService));
			if (this.IsCodeDOM)
			{
				return;
			}
			// Selection tracking is wired up only outside CodeDOM mode, and Dispose removes it.
			this._selectionService = (component.Site.GetService(typeof(ISelectionService)) as ISelectionService);
			if (this._selectionService != null)
			{
				this._selectionService.SelectionChanged += new EventHandler(this.OnSelectionChanged);
			}
		}

		internal bool IsCodeDOM { get; private set; }

		/// <summary>
		/// Toggles the Browsable flag on the Font property of the control's type by writing the
		/// attribute's private field through reflection. Font stays visible for zero or one
		/// selected components and is hidden when two or more are selected.
		/// </summary>
		private void OnSelectionChanged(object sender, EventArgs e)
		{
			BrowsableAttribute browsableAttribute = (BrowsableAttribute)TypeDescriptor.GetProperties(base.Control.GetType())["Font"].Attributes[typeof(BrowsableAttribute)];
			if (browsableAttribute != null)
			{
				// If the field is not found, the attribute is left as it is, but the refresh below
				// still runs.
				FieldInfo field = browsableAttribute.GetType().GetField("browsable", BindingFlags.Instance | BindingFlags.NonPublic);
				if (field != null)
				{
					field.SetValue(browsableAttribute, this._selectionService.SelectionCount <= 1);
				}
			}
			TypeDescriptor.Refresh(base.Control);
		}

		protected override void Dispose(bool disposing)
		{
			// Unhooks from the selection service so it no longer holds this designer.
			if (disposing && this._selectionService != null)
			{
				this._selectionService.SelectionChanged -= new EventHandler(this.OnSelectionChanged);
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// In CodeDOM mode, replaces the control's Font entry with this designer's own Font
		/// descriptor. When the style rule is used, it also adds FontInternalStyle, so the grid and
		/// serializer work with the wrapper.
		/// </summary>
		protected override void PreFilterProperties(IDictionary properties)
		{
			base.PreFilterProperties(properties);
			if (this.IsCodeDOM)
			{
				PropertyDescriptorCollection properties2 = TypeDescriptor.GetProperties(this);
				properties["Font"] = properties2["Font"];
				if (this.RequiredFontInternalStyle)
				{
					properties["FontInternalStyle"] = properties2["FontInternalStyle"];
				}
			}
		}

		private IDesignerHost _host;

		private IComponentChangeService _changeService;

		private ISelectionService _selectionService;

		private ReportControlDesignerWithFont.FontWrapper _fontWrapper;

		private StyleSheetRule _style;

		[EditorBrowsable(EditorBrowsableState.Never)]
		[TypeConverter(typeof(ReportControlDesignerWithFont.FontWrapperConverter))]
		public sealed class FontWrapper : ICustomTypeDescriptor, ICloneable
		{
			internal FontWrapper(Font font)
			{
				this._font = font;
			}

			/// <summary>
			/// Lets a wrapper be used wherever a Font is expected; it returns the held font.
			/// </summary>
			public static implicit operator Font(ReportControlDesignerWithFont.FontWrapper wrapper)
			{
				return wrapper._font;
			}

			internal Font Font
			{
				get
				{
					return this._font;
				}
			}

			internal FontStyle Style
			{
				get
				{
					return this._font.Style;
				}
			}

			internal event Action<Font> OnChanged;

			[NotifyParentProperty(true)]
			public bool Bold
			{
				get
				{
					return this._font.Bold;
				}
				set
				{
					// Only the Bold bit changes and the other style bits are kept. For example,
					// Italic with Bold set to true gives Italic|Bold, and setting it back to false
					// gives Italic.
					this._font = new Font(this._font.Name, this._font.Size, value ? (this._font.Style | FontStyle.Bold) : (this._font.Style & ~FontStyle.Bold), this._font.Unit, this._font.GdiCharSet, this._font.GdiVerticalFont);
					if (this.OnChanged != null)
					{
						this.OnChanged(this._font);
					}
				}
			}

			public byte GdiCharSet
			{
				get
				{
					return this._font.GdiCharSet;
				}
				set
				{
					this._font = new Font(this._font.Name, this._font.Size, this._font.Style, this._font.Unit, value, this._font.GdiVerticalFont);
					if (this.OnChanged != null)
					{
						this.OnChanged(this._font);
					}
				}
			}

			public bool GdiVerticalFont
			{
				get
				{
					return this._font.GdiVerticalFont;
				}
				set
				{
					this._font = new Font(this._font.Name, this._font.Size, this._font.Style, this._font.Unit, this._font.GdiCharSet, value);
					if (this.OnChanged != null)
					{
						this.OnChanged(this._font);
					}
				}
			}

			public bool Italic
			{
				get
				{
					return this._font.Italic;
				}
				set
				{
					this._font = new Font(this._font.Name, this._font.Size, value ? (this._font.Style | FontStyle.Italic) : (this._font.Style & ~FontStyle.Italic), this._font.Unit, this._font.GdiCharSet, this._font.GdiVerticalFont);
					if (this.OnChanged != null)
					{
						this.OnChanged(this._font);
					}
				}
			}

			[Editor("System.Drawing.Design.FontNameEditor, System.Drawing.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
			[TypeConverter(typeof(FontNameConverter))]
			public string Name
			{
				get
				{
					return this._font.Name;
				}
				set
				{
					this._font = new Font(value, this._font.Size, this._font.Style, this._font.Unit, this._font.GdiCharSet, this._font.GdiVerticalFont);
					if (this.OnChanged != null)
					{
						this.OnChanged(this._font);
					}
				}
			}

			public bool Strikeout
			{
				get
				{
					return this._font.Strikeout;
				}
				set
				{
					this._font = new Font(this._font.Name, this._font.Size, value ? (this._font.Style | FontStyle.Strikeout) : (this._font.Style & ~FontStyle.Strikeout), this._font.Unit, this._font.GdiCharSet, this._font.GdiVerticalFont);
					if (this.OnChanged != null)
					{
						this.OnChanged(this._font);
					}
				}
			}

			public bool Underline
			{
				get
				{
					return this._font.Underline;
				}
				set
				{
					this._font = new Font(this._font.Name, this._font.Size, value ? (this._font.Style | FontStyle.Underline) : (this._font.Style & ~FontStyle.Underline), this._font.Unit, this._font.GdiCharSet, this._font.GdiVerticalFont);
					if (this.OnChanged != null)
					{
						this.OnChanged(this._font);
					}
				}
			}

			public float Size
			{
				get
				{
					return this._font.Size;
				}
				set
				{
					this._font = new Font(this._font.Name, value, this._font.Style, this._font.Unit, this._font.GdiCharSet, this._font.GdiVerticalFont);
					if (this.OnChanged != null)
					{
						this.OnChanged(this._font);
					}
				}
			}

			public GraphicsUnit Unit
			{
				get
				{
					return this._font.Unit;
				}
				set
				{
					this._font = new Font(this._font.Name, this._font.Size, this._font.Style, value, this._font.GdiCharSet, this._font.GdiVerticalFont);
					if (this.OnChanged != null)
					{
						this.OnChanged(this._font);
					}
				}
			}

			/// <summary>
			/// Compares name, style, size, unit, character set and vertical flag. Two wrappers
			/// holding different Font objects with the same values are equal.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (this == obj)
				{
					return true;
				}
				ReportControlDesignerWithFont.FontWrapper fontWrapper = obj as ReportControlDesignerWithFont.FontWrapper;
				if (fontWrapper != null)
				{
					return fontWrapper.Name == this.Name && fontWrapper.Style == this.Style && fontWrapper.Size == this.Size && fontWrapper.Unit == this.Unit && fontWrapper.GdiCharSet == this.GdiCharSet && fontWrapper.GdiVerticalFont == this.GdiVerticalFont;
				}
				return false;
			}

			public override int GetHashCode()
			{
				// Mixes only style, unit and size, each rotated by a different amount. Size is
				// truncated to a whole number, so 10 and 10.5 hash alike. Example: Bold(1),
				// Point(3), 10 gives 8192 ^ 201326592 ^ 1280 = 201336064.
				return ((int)this.Style << 13 | (int)((uint)this.Style >> 19)) ^ ((int)this.Unit << 26 | (int)((uint)this.Unit >> 6)) ^ ((int)(uint)this.Size << 7 | (int)((uint)this.Size >> 25));
			}

			public override string ToString()
			{
				// Formats with the invariant culture, so the text does not depend on locale. Style
				// is not included.
				return string.Format(CultureInfo.InvariantCulture, "[Font: Name={0}, Size={1}, Units={2}, GdiCharSet={3}, GdiVerticalFont={4}]", new object[]
				{
					this.Name,
					this.Size,
					(int)this.Unit,
					this.GdiCharSet,
					this.GdiVerticalFont
				});
			}

			/// <summary>
			/// Passing true makes TypeDescriptor skip custom descriptors, so these calls do not
			/// come back into this instance's ICustomTypeDescriptor methods.
			/// </summary>
			public AttributeCollection GetAttributes()
			{
				return TypeDescriptor.GetAttributes(this, true);
			}

			public string GetClassName()
			{
				return TypeDescriptor.GetClassName(this, true);
			}

			public string GetComponentName()
			{
				return TypeDescriptor.GetComponentName(this, true);
			}

			public TypeConverter GetConverter()
			{
				return TypeDescriptor.GetConverter(this, true);
			}

			public EventDescriptor GetDefaultEvent()
			{
				return TypeDescriptor.GetDefaultEvent(this, true);
			}

			public PropertyDescriptor GetDefaultProperty()
			{
				return TypeDescriptor.GetDefaultProperty(this, true);
			}

			public object GetEditor(Type editorBaseType)
			{
				return TypeDescriptor.GetEditor(this, editorBaseType, true);
			}

			public EventDescriptorCollection GetEvents()
			{
				return TypeDescriptor.GetEvents(this, true);
			}

			public EventDescriptorCollection GetEvents(Attribute[] attributes)
			{
				return TypeDescriptor.GetEvents(this, attributes, true);
			}

			public PropertyDescriptorCollection GetProperties()
			{
				return this.GetProperties(new Attribute[0]);
			}

			public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				return TypeDescriptor.GetProperties(this, attributes, true);
			}

			/// <summary>
			/// The wrapper itself owns every property it exposes.
			/// </summary>
			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				return this;
			}

			/// <summary>
			/// The clone shares the same Font instance but has no OnChanged subscribers.
			/// </summary>
			public object Clone()
			{
				return new ReportControlDesignerWithFont.FontWrapper(this._font);
			}

			private Font _font;
		}

		/// <summary>
		/// Makes the wrapper expandable in the grid and converts it to and from strings through the
		/// standard FontConverter.
		/// </summary>
		internal sealed class FontWrapperConverter : ExpandableObjectConverter
		{
			private static FontConverter BaseConverter { get; } = new FontConverter();

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
			}

			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				// InstanceDescriptor support lets design-time code generation describe the value.
				return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				// Parses with FontConverter and wraps the result. A non-Font result leaves the
				// wrapper holding null.
				return new ReportControlDesignerWithFont.FontWrapper(ReportControlDesignerWithFont.FontWrapperConverter.BaseConverter.ConvertFrom(context, culture, value) as Font);
			}

			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				ReportControlDesignerWithFont.FontWrapper fontWrapper = value as ReportControlDesignerWithFont.FontWrapper;
				if (fontWrapper != null)
				{
					// Converts the inner Font, so string and InstanceDescriptor output match a
					// plain Font's.
					return ReportControlDesignerWithFont.FontWrapperConverter.BaseConverter.ConvertTo(context, culture, fontWrapper.Font, destinationType);
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}

			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
			{
				// Shows Name, Size and Unit first among the expanded sub-properties.
				return TypeDescriptor.GetProperties(typeof(ReportControlDesignerWithFont.FontWrapper), attributes).Sort(new string[]
				{
					"Name",
					"Size",
					"Unit"
				});
			}

			/// <summary>
			/// False, so the grid edits sub-properties through the wrapper's setters instead of
			/// rebuilding the object from values.
			/// </summary>
			public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
			{
				return false;
			}

			public override bool GetPropertiesSupported(ITypeDescriptorContext context)
			{
				return true;
			}
		}

		/// <summary>
		/// Modal editor that opens a Windows Forms FontDialog seeded from the current wrapper.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[SecurityCritical]
		[SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		[PermissionSet(SecurityAction.InheritanceDemand, Name = "FullTrust")]
		internal sealed class FontWrapperTypeEditor : UITypeEditor
		{
			public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object val)
			{
				System.Windows.Forms.FontDialog fontDialog = this._fontDialog;
				// One dialog is created lazily and reused for every edit made through this editor
				// instance.
				if (fontDialog == null)
				{
					fontDialog = (this._fontDialog = new System.Windows.Forms.FontDialog());
				}
				ReportControlDesignerWithFont.FontWrapper fontWrapper;
				if ((fontWrapper = (val as ReportControlDesignerWithFont.FontWrapper)) != null)
				{
					this._fontDialog.Font = new System.Drawing.Font(fontWrapper.Font.Name, fontWrapper.Font.Size, fontWrapper.Font.Style, fontWrapper.Font.Unit, fontWrapper.Font.GdiCharSet, fontWrapper.Font.GdiVerticalFont);
				}
				if (this._fontDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					System.Drawing.Font font = this._fontDialog.Font;
					// Returns a new wrapper built from the chosen values. The Font setter then
					// attaches it to the designer.
					val = new ReportControlDesignerWithFont.FontWrapper(new Font(font.Name, font.Size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont));
				}
				// On cancel, or when the value is not a wrapper, the incoming value is returned
				// unchanged.
				return val;
			}

			public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
			{
				return UITypeEditorEditStyle.Modal;
			}

			private System.Windows.Forms.FontDialog _fontDialog;
		}
	}
}
