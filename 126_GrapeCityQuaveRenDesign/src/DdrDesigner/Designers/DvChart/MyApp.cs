/*
 * Property-grid designers, item collections and collection editors for three kinds of chart
 * content: text aggregate encodings, pointers and rules. Each collection wraps a model collection,
 * builds a designer per item through CreateDesigner, and makes new model items with generated
 * default names in CreateItem. Each editor supplies the text shown for an entry in its list.
 * Designers expose chosen model properties with attributes, and the Key and Name setters check the
 * new value against sibling items before writing it to the model.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms.Design;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	/// <summary>
	/// Both Value and Key map onto the first FieldItem of the encoding's field: Value to its
	/// expression and Key to its caption. Every accessor calls First(), so the field needs at least
	/// one item; CreateItem in the collection below always adds one.
	/// </summary>
	internal class TextAggregateEncodingDesigner : ItemDesignerBase<GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.TextAggregateEncoding>, IReportItemChild, IComponent, IDisposable
	{
		public GrapeCity.QuaveRen.PageReportModel.ReportItem Parent
		{
			get;
		}

		public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Value
		{
			get
			{
				return base.Component.Field.Items.First().Value;
			}
			set
			{
				base.Component.Field.Items.First().Value = value;
			}
		}

		public string Key
		{
			get
			{
				return base.Component.Field.Items.First().Caption;
			}
			set
			{
				// Trimming comes before validation, so " Sales " is checked and stored as "Sales",
				// and whitespace-only input reaches ValidateKey as an empty string and is rejected
				// there.
				string text = value.Trim();
				ValidateKey(text);
				// The caption is written only after ValidateKey returns, so any rejected key
				// leaves the previous caption in place.
				base.Component.Field.Items.First().Caption = text;
			}
		}

		public TextAggregateEncodingDesigner(GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.TextAggregateEncoding component, GrapeCity.QuaveRen.PageReportModel.ReportItem parent)
			: base(component)
		{
			Parent = parent;
			ComponentProperty((GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.TextAggregateEncoding x) => x.Aggregate, new Attribute[0]);
			ComponentProperty((GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.TextAggregateEncoding x) => x.Target, new DescriptionAttribute(GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.PropertyDvChartTextEncodingTargetDescription));
			AddProperty(this, (TextAggregateEncodingDesigner x) => x.Value, new TypeConverterAttribute(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Tools.FieldsListStringExpressionInfoConverter)), new ExpressionNodeFilterAttribute("Aggregate", "Document Map"));
			AddProperty(this, (TextAggregateEncodingDesigner x) => x.Key, new DisplayNameAttribute(GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.PropertyDvChartTemplateKeyName), new DescriptionAttribute(GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.PropertyDvChartTemplateKeyDescription));
		}

		public override string ToString()
		{
			return base.Component.Field.Items.First().Caption;
		}

		/// <summary>
		/// Checks run in a fixed order: non-empty, allowed characters, reserved word, then
		/// uniqueness among Text encodings. The first failure throws an Exception carrying a
		/// resource message.
		/// </summary>
		private void ValidateKey(string key)
		{
			string[] array = new string[6] { "lower", "upper", "high", "low", "open", "close" };
			if (string.IsNullOrEmpty(key) || string.IsNullOrWhiteSpace(key))
			{
				throw new Exception(GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.PropertyDvChartTemplateKeyNullOrEmpty);
			}
			// Only Unicode letters, digits and the two listed code-point ranges are accepted, so
			// "Sales2" passes while "Sales_2" or "Sales 2" is rejected.
			if (!Regex.IsMatch(key, "^[\\p{L}\\d\\u0900-\\u097F\\u10A0-\\u10FF]*$"))
			{
				throw new Exception(GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.PropertyDvChartTemplateKeyNotAlphaNumeric);
			}
			// The key is lower-cased before the lookup, so "High" and "CLOSE" are rejected just
			// like "high" and "close".
			if (array.Contains(key.ToLower()))
			{
				throw new Exception(string.Format(GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.PropertyDvChartTemplateKeyIsReserved, key));
			}
			// Parent is expected to be a Chart here. Captions are gathered from the first field
			// item of every Text encoding across all of its plots, and that includes this encoding
			// itself.
			IEnumerable<string> textKeys = (Parent as GrapeCity.QuaveRen.PageReportModel.DV.Chart).Plots.SelectMany((GrapeCity.QuaveRen.PageReportModel.DV.Plot plot) => from text in plot.Encodings.Texts
				select ((GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.Encoding)text).Field.Items[0].Caption);
			// Dropping the current caption lets a user re-enter the existing key. Because the
			// comparison is exact, every entry equal to the current caption is removed: with the
			// current key "Sales" and others "Sales" and "sales", only "sales" remains, so "SALES"
			// still fails.
			textKeys = textKeys.Where((string t) => t != base.Component.Field.Items.First().Caption);
			CheckKeyByEncoding(key, textKeys, "Text");
		}

		/// <summary>
		/// Throws on the first match, which is case-insensitive and culture-invariant; encodingName
		/// only goes into the error message.
		/// </summary>
		private void CheckKeyByEncoding(string key, IEnumerable<string> encodingKeys, string encodingName)
		{
			foreach (string item in encodingKeys)
			{
				if (item.Equals(key, StringComparison.InvariantCultureIgnoreCase))
				{
					throw new Exception(string.Format(GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.PropertyDvChartTemplateKeyNotUnique, encodingName));
				}
			}
		}
	}
	internal sealed class TextAggregateEncodingCollection : DesignCollection<GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.TextAggregateEncoding, TextAggregateEncodingDesigner>
	{
		private readonly GrapeCity.QuaveRen.PageReportModel.ReportItem _parent;

		public TextAggregateEncodingCollection(System.Collections.ObjectModel.Collection<GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.TextAggregateEncoding> details, GrapeCity.QuaveRen.PageReportModel.ReportItem parent)
			: base("Text")
		{
			_parent = parent;
			// _parent is assigned before Initialize, so any designer that CreateDesigner builds
			// during it receives the parent instead of null.
			Initialize(details);
		}

		public override TextAggregateEncodingDesigner CreateDesigner(GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.TextAggregateEncoding item)
		{
			return new TextAggregateEncodingDesigner(item, _parent);
		}

		/// <summary>
		/// The default name comes from the keys of this collection's designers only and is used as
		/// both the field expression and the caption. Target defaults to Inside and Aggregate to
		/// FirstValue; the type argument is not used.
		/// </summary>
		protected override GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.TextAggregateEncoding CreateItem(Type type)
		{
			IEnumerable<string> textKeys = this.Select((TextAggregateEncodingDesigner designer) => designer.Key);
			string nextTextItemName = DvUtils.GetNextTextItemName("Text", textKeys);
			return new GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.TextAggregateEncoding
			{
				Field = new GrapeCity.QuaveRen.PageReportModel.DV.SimpleField
				{
					Items = 
					{
						new GrapeCity.QuaveRen.PageReportModel.DV.FieldItem((GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)nextTextItemName, nextTextItemName)
					}
				},
				Target = GrapeCity.QuaveRen.PageReportModel.DV.TextEncodingTarget.Inside,
				Aggregate = GrapeCity.QuaveRen.PageReportModel.DV.AggregateType.FirstValue
			};
		}
	}
	internal sealed class TextAggregateEncodingCollectionEditor : GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.CollectionTypeEditor
	{
		public TextAggregateEncodingCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override string GetDisplayText(object value)
		{
			// Shows the first field item's caption; any value that is not a
			// TextAggregateEncodingDesigner yields null.
			return (value as TextAggregateEncodingDesigner)?.Component.Field.Items[0].Caption;
		}
	}
	/// <summary>
	/// Pointer editing in the grid: End, NeedleWidth and NeedlePinWidth come from the model, and
	/// background color goes through a StyleDesigner restricted to the BackgroundColor style.
	/// </summary>
	internal class PointerDesigner : ItemDesignerBase<GrapeCity.QuaveRen.PageReportModel.DV.Pointer>, IReportItemChild, IComponent, IDisposable
	{
		private GrapeCity.QuaveRen.PageReportModel.DV.Plot _plot;

		private GrapeCity.QuaveRen.PageReportModel.ReportItem _parent;

		public GrapeCity.QuaveRen.PageReportModel.ReportItem Parent => _parent;

		public StyleDesigner BackgroundColor { get; set; }

		/// <summary>
		/// Both the display name and ToString are derived from the End expression, so renaming a
		/// pointer means changing End.
		/// </summary>
		public string Name => GrapeCity.QuaveRen.Rendering.Components.DV.ExpressionInfoExtensions.GetDisplayName(base.Component.End);

		public PointerDesigner(GrapeCity.QuaveRen.PageReportModel.DV.Pointer component, GrapeCity.QuaveRen.PageReportModel.ReportItem parent, GrapeCity.QuaveRen.PageReportModel.DV.Plot plot)
			: base(component)
		{
			_parent = parent;
			_plot = plot;
			BackgroundColor = new StyleDesigner(component.Style, new Styles[] { Styles.BackgroundColor }, false);
			InitProperties(component, new string[3] { "End", "NeedleWidth", "NeedlePinWidth" });
			GrabProperties(BackgroundColor);
		}

		/// <summary>
		/// Each property is placed in the Config category, and its description is looked up by the
		/// resource key "DvPointer" plus the property name, for example "DvPointerEnd".
		/// </summary>
		private void InitProperties(GrapeCity.QuaveRen.PageReportModel.DV.Pointer component, string[] names)
		{
			GrapeCity.QuaveRen.Design.Win.Internal.cw.ForEach(names, delegate(string x)
			{
				AddProperty(component, x, null, null, Categories.Config, new DescriptionAttribute(GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceManager.GetString("DvPointer" + x)));
			});
		}

		public override string ToString()
		{
			return GrapeCity.QuaveRen.Rendering.Components.DV.ExpressionInfoExtensions.GetDisplayName(base.Component.End);
		}
	}
	internal sealed class PointerCollection : DesignCollection<GrapeCity.QuaveRen.PageReportModel.DV.Pointer, PointerDesigner>
	{
		private GrapeCity.QuaveRen.PageReportModel.ReportItem _parent;

		private GrapeCity.QuaveRen.PageReportModel.DV.Plot _plot;

		public PointerCollection(System.Collections.ObjectModel.Collection<GrapeCity.QuaveRen.PageReportModel.DV.Pointer> overlays, GrapeCity.QuaveRen.PageReportModel.ReportItem parent, GrapeCity.QuaveRen.PageReportModel.DV.Plot plot)
		{
			_parent = parent;
			_plot = plot;
			Initialize(overlays);
		}

		/// <summary>
		/// A new pointer gets a black background, and its End is the next free "Pointer" name given
		/// the End values already in the plot's model Pointers list.
		/// </summary>
		protected override GrapeCity.QuaveRen.PageReportModel.DV.Pointer CreateItem(Type type)
		{
			return new GrapeCity.QuaveRen.PageReportModel.DV.Pointer
			{
				Style = 
				{
					BackgroundColor = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.Parse("Black")
				},
				End = (GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)DvUtils.GetNextItemName("Pointer", _plot.Config.Pointers.Select((GrapeCity.QuaveRen.PageReportModel.DV.Pointer x) => x.End))
			};
		}

		public override PointerDesigner CreateDesigner(GrapeCity.QuaveRen.PageReportModel.DV.Pointer item)
		{
			return new PointerDesigner(item, _parent, _plot);
		}
	}
	internal sealed class PointerCollectionEditor : GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.CollectionTypeEditor
	{
		public PointerCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override string GetDisplayText(object value)
		{
			// The text is "Pointer" followed by the position cw.IndexOf reports for value in the
			// Config.Pointers of the PlotDesigner being edited; Context.Instance must be a
			// PlotDesigner for the cast to succeed.
			return string.Format("Pointer{0}", GrapeCity.QuaveRen.Design.Win.Internal.cw.IndexOf<object>(((PlotDesigner)base.Context.Instance).Config.Pointers, value));
		}
	}
	internal class RuleDesigner : ItemDesignerBase<GrapeCity.QuaveRen.PageReportModel.DV.Rule>
	{
		private GrapeCity.QuaveRen.PageReportModel.DV.Plot _parent;

		public string Name
		{
			get
			{
				return base.Component.Name;
			}
			set
			{
				// A value with leading or trailing spaces is ignored without an error: the setter
				// returns and the name stays unchanged.
				if (!(value != value.Trim()))
				{
					if (_parent != null)
					{
						// The scan covers every rule in the plot, this one included, with an exact
						// case-sensitive match, so only a name that no rule in the plot has is
						// accepted.
						foreach (GrapeCity.QuaveRen.PageReportModel.DV.Rule rule in _parent.Config.Rules)
						{
							if (rule.Name == value)
							{
								throw new Exception(GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.NotUniqueItemName);
							}
						}
					}
					base.Component.Name = value;
				}
			}
		}

		public RulePropertyCollection RuleProperties { get; }

		public RuleDesigner(GrapeCity.QuaveRen.PageReportModel.DV.Rule component, GrapeCity.QuaveRen.PageReportModel.DV.Plot parent)
			: base(component)
		{
			// A missing name becomes "Rule" plus the rule's one-based position, so the third rule
			// becomes "Rule3". This branch dereferences parent, so parent must be non-null
			// whenever the name is empty.
			if (string.IsNullOrEmpty(component.Name))
			{
				System.Collections.ObjectModel.Collection<GrapeCity.QuaveRen.PageReportModel.DV.Rule> rules = parent.Config.Rules;
				component.Name = $"Rule{rules.IndexOf(component) + 1}";
			}
			_parent = parent;
			AddProperty(component, (GrapeCity.QuaveRen.PageReportModel.DV.Rule x) => x.Condition, Categories.Misc, new DescriptionAttribute(GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.DvCondition), new EditorAttribute(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DVExpressionUITypeEditor), typeof(System.Drawing.Design.UITypeEditor)));
			// The nested collection wraps the model's RuleProperties, with the rule passed as
			// their owner.
			RuleProperties = new RulePropertyCollection(component.RuleProperties, component);
			AddProperty(this, (RuleDesigner x) => x.RuleProperties, Categories.Misc, new DescriptionAttribute(GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.DvRuleProperties), new EditorAttribute(typeof(RulePropertyCollectionEditor), typeof(System.Drawing.Design.UITypeEditor)));
			AddProperty(this, (RuleDesigner x) => x.Name, Categories.General, new TypeConverterAttribute(typeof(NameConverter)));
		}

		public override string ToString()
		{
			return Name;
		}
	}
	internal sealed class RuleCollection : DesignCollection<GrapeCity.QuaveRen.PageReportModel.DV.Rule, RuleDesigner>
	{
		private GrapeCity.QuaveRen.PageReportModel.DV.Plot _parent;

		private string _ruleName = "Rule";

		public RuleCollection(System.Collections.ObjectModel.Collection<GrapeCity.QuaveRen.PageReportModel.DV.Rule> rules, GrapeCity.QuaveRen.PageReportModel.DV.Plot parent)
		{
			_parent = parent;
			Initialize(rules);
		}

		/// <summary>
		/// Tries Rule1 through Rule(Count+1) and takes the first name no designer in the collection
		/// uses. Since there are Count names and Count+1 candidates, one is always free: with Rule1
		/// and Rule3 present, Count is 2, Rule1 is taken and Rule2 is chosen.
		/// </summary>
		protected override GrapeCity.QuaveRen.PageReportModel.DV.Rule CreateItem(Type type)
		{
			string name = _ruleName;
			int num = 1;
			while (num <= base.Count + 1)
			{
				name = _ruleName + num;
				if (this.All((RuleDesigner x) => x.Component.Name != name))
				{
					break;
				}
				num++;
			}
			return new GrapeCity.QuaveRen.PageReportModel.DV.Rule
			{
				Name = name
			};
		}

		public override RuleDesigner CreateDesigner(GrapeCity.QuaveRen.PageReportModel.DV.Rule item)
		{
			return new RuleDesigner(item, _parent);
		}
	}
	internal sealed class RuleCollectionEditor : GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.CollectionTypeEditor
	{
		public RuleCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override string GetDisplayText(object value)
		{
			// Lists each rule by its Name; any value that is not a RuleDesigner shows as null.
			return (value as RuleDesigner)?.Component.Name;
		}
	}
}
