/*
 * Lets the report designer edit a DocumentMap item's Source and NumberingStyle, and its list of
 * levels, through the property grid and a one-step wizard. The constructor registers property
 * descriptors that carry label dictionaries, so the enum editors show readable text instead of raw
 * member names. Levels wraps the item's level list in a collection that builds one level designer
 * per DocumentMapLevel. For the wizard, CreateWizard makes a WizardGroup and AddStep adds a
 * property page bound back to this designer. The numbering-style labels are built once, when the
 * type is first used, by formatting the numbers 1 to 5 in each style.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Linq.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Editor(typeof(SmartPanelComponentEditor), typeof(ComponentEditor))]
    internal sealed class DocumentMapDesigner : ItemDesignerBase, IWizardProvider
    {
        /// <summary>
        /// Shared with DocumentMapLevelDesigner, so the map and each of its levels offer the same
        /// numbering-style captions.
        /// </summary>
        internal static readonly IDictionary<string, object> NumberingStyleLabels = GetNumberingStyleLabels();

        /// <summary>
        /// Maps localized captions to DocumentMapSource values, looked up case-insensitively in the
        /// current culture.
        /// </summary>
        private static readonly IDictionary<string, object> SourceLabels = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase)
        {
            {DocumentMapResources.SourceNone, DocumentMapSource.None},
            {DocumentMapResources.SourceLabels, DocumentMapSource.Labels},
            {DocumentMapResources.SourceHeadings, DocumentMapSource.Headings},
            {DocumentMapResources.SourceAll, DocumentMapSource.All}
        };

        /// <summary>
        /// Public so DocumentMapPropertyPage can bind its editors by each descriptor's Name.
        /// </summary>
        public readonly PropertyDescriptor SourceProperty, NumberingStyleProperty;

        public DocumentMapDesigner(DocumentMap item)
        {
            // Levels is assigned before the last AddProperty call, which describes this designer's
            // own Levels property rather than one on the item.
            Levels = new LevelCollection(item.Levels);
            SourceProperty = AddProperty(item, x => x.Source, Categories.General,
                new EnumLabelsAttribute(SourceLabels),
                new TypeConverterAttribute(typeof(CustomEnumConverter)));
            NumberingStyleProperty = AddProperty(item, x => x.NumberingStyle, Categories.General,
                new EnumLabelsAttribute(NumberingStyleLabels),
                new TypeConverterAttribute(typeof(CustomEnumConverter)));
            AddProperty(this, x => x.Levels, Categories.General);
        }

        public LevelCollection Levels { get; private set; }

        /// <summary>
        /// The ExpandableObjectConverter takes the collapsed grid text from ToString, so an empty
        /// string leaves that cell blank.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }

        public void AddStep(WizardGroup group)
        {
            // The page is attached to this designer, so its editors edit the same descriptors the
            // constructor registered.
            group.AddStep(new DocumentMapPropertyPage(Site).Attach(this), DocumentMapResources.PanelTitle, DocumentMapResources.StepLabel, DocumentMapResources.General_16);
        }

        public IWizardNavigator CreateWizard()
        {
            var group = new WizardGroup(null, null, Site);
            AddStep(group);
            return group;
        }

        /// <summary>
        /// Each label shows how 1 to 5 look in that style: a style that writes plain digits would
        /// read "1, 2, 3, 4, 5". None keeps its enum name. ToDictionary throws if two styles
        /// produce the same text, and these keys are case-sensitive, unlike SourceLabels.
        /// </summary>
        private static IDictionary<string, object> GetNumberingStyleLabels()
        {
            Func<NumberingStyle, string> makeLabel = style =>
            {
                var values = Enumerable.Range(1, 5).Select(i => ConvertNumber.ToString(i, style)).ToArray();
                return string.Join(", ", values);
            };

            return ((NumberingStyle[]) Enum.GetValues(typeof (NumberingStyle))).
                Select(style => new {style, label = style == NumberingStyle.None ? style.ToString() : makeLabel(style)}).
                Select(x => new KeyValuePair<string, object>(x.label, x.style)).
                ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Describes a single level. Only its NumberingStyle is exposed, with the shared labels and
        /// a description attribute.
        /// </summary>
        internal class DocumentMapLevelDesigner : ItemDesignerBase, IItemDesigner<DocumentMapLevel>
        {
            public DocumentMapLevelDesigner(DocumentMapLevel level)
            {
                Component = level;
                AddProperty(level, x => x.NumberingStyle, Categories.General,
                    new EnumLabelsAttribute(NumberingStyleLabels),
                    new TypeConverterAttribute(typeof(CustomEnumConverter)),
                    new DescriptionAttribute(CommonResources.PropertyNumberingStyleDescription));
            }

            public DocumentMapLevel Component { get; private set; }
        }

        /// <summary>
        /// Builds one DocumentMapLevelDesigner for each DocumentMapLevel in the list passed to
        /// Initialize.
        /// </summary>
        internal class LevelCollection : DesignCollection<DocumentMapLevel, DocumentMapLevelDesigner>
        {
            public LevelCollection(IList<DocumentMapLevel> levels)
            {
                Initialize(levels);
            }

            public override DocumentMapLevelDesigner CreateDesigner(DocumentMapLevel item)
            {
                return new DocumentMapLevelDesigner(item);
            }
        }
    }
}
