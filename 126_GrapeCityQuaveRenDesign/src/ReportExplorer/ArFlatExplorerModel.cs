/*
 * Gives the report explorer tree its flat-style icons and adds public entry points for inserting
 * parameters and calculated fields and for deleting items. Each bitmap is loaded into a static
 * field once for the type, and each Cmd*Image override returns one of them. The insert methods
 * find their target node among Roots by comparing each node's Tag with a RootTag value, then pass
 * that node to the inherited InsertItem. CanDelete decides by the runtime type of an item's Tag
 * and, for fields, by where the item sits in the tree.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ReportExplorer.Wrapper;
using GrapeCity.QuaveRen.Design.Resources.FlatExplorerImages;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
    internal class ArFlatExplorerModel : ArExplorerModel
	{
        #region Property Images

        /// <summary>
        /// These static fields are filled once, when the type is first used, so every instance of
        /// the model shares the same Bitmap objects.
        /// </summary>
        private static Bitmap nodeReport = FlatExplorerImages.NodeReport;
        private static Bitmap nodeBody = FlatExplorerImages.NodeBody;
        private static Bitmap nodePageHeader = FlatExplorerImages.NodePageHeader;
        private static Bitmap nodePageFooter = FlatExplorerImages.NodePageFooter;
        private static Bitmap nodeControl = FlatExplorerImages.NodeControl;
        private static Bitmap nodeFields = FlatExplorerImages.NodeFields;
        private static Bitmap nodeBoundFields = FlatExplorerImages.NodeBoundFields;
        private static Bitmap nodeCalculatedFields = FlatExplorerImages.NodeCalculatedFields;
        private static Bitmap nodeBoundField = FlatExplorerImages.NodeBoundField;
        private static Bitmap nodeCalculatedField = FlatExplorerImages.NodeCalculatedField;
        private static Bitmap nodeParameter = FlatExplorerImages.NodeParameter;
        private static Bitmap nodeProperties = FlatExplorerImages.NodeProperties;
        private static Bitmap nodeXmlDocument = FlatExplorerImages.NodeXmlDocument;
        private static Bitmap nodeXmlAttribute = FlatExplorerImages.NodeXmlAttribute;
        private static Bitmap nodeXmlNode = FlatExplorerImages.NodeXmlNode;
        private static Bitmap nodeXmlArrow = FlatExplorerImages.NodeXmlArrow;

        protected override Bitmap CmdReportImage { get { return nodeReport; } }
        protected override Bitmap CmdDetailImage { get { return nodeBody; } }
        protected override Bitmap CmdPageHeaderImage { get { return nodePageHeader; } }
        protected override Bitmap CmdPageFooterImage { get { return nodePageFooter; } }
        protected override Bitmap CmdControlImage { get { return nodeControl; } }
        protected override Bitmap CmdFieldsImage { get { return nodeFields; } }
        protected override Bitmap CmdBoundFieldsImage { get { return nodeBoundFields; } }
        protected override Bitmap CmdCalculatedFieldsImage { get { return nodeCalculatedFields; } }
        protected override Bitmap CmdBoundFieldImage { get { return nodeBoundField; } }
        protected override Bitmap CmdCalculatedFieldImage { get { return nodeCalculatedField; } }
        /// <summary>
        /// The Parameters root and each single parameter return the same bitmap, so the two look
        /// alike in the tree.
        /// </summary>
        protected override Bitmap CmdParametersImage { get { return nodeParameter; } }
        protected override Bitmap CmdParameterImage { get { return nodeParameter; } }
        protected override Bitmap CmdPropertiesImage { get { return nodeProperties; } }
        protected override Bitmap CmdXmlDocumentImage { get { return nodeXmlDocument; } }
        protected override Bitmap CmdXmlAttributeImage { get { return nodeXmlAttribute; } }
        protected override Bitmap CmdXmlNodeImage { get { return nodeXmlNode; } }
        protected override Bitmap CmdXmlArrowImage { get { return nodeXmlArrow; } }

        #endregion //Properties

        #region Construction
        public ArFlatExplorerModel()
		{
        }
        #endregion //Construction

        #region Public Methods

        public void AddNewParameter()
        {
            // Picks the first root whose Tag equals RootTag.Parameters. If there is no such root,
            // FirstOrDefault yields null and null is what InsertItem receives.
            InsertItem(Roots.FirstOrDefault(item => ArExplorerModel.RootTag.Parameters.Equals(item.Tag)));
        }

        public void AddNewCalculatedField()
        {
            // Two-level lookup: first the Fields root, then its child tagged CalculatedFields. The
            // new item goes under that child, which is the same node CanDelete checks.
            InsertItem(
                Roots.FirstOrDefault(item => ArExplorerModel.RootTag.Fields.Equals(item.Tag)).Children.FirstOrDefault(
                    item => ArExplorerModel.RootTag.CalculatedFields.Equals(item.Tag)));
        }

        /// <summary>
        /// Controls are always deletable, parameters only while they are modifiable,
        /// and fields only when they sit under the CalculatedFields node, so bound fields are never
        /// deletable.
        /// </summary>
        public bool CanDelete(IExplorerItem item)
        {
            // A null Tag gives a null type through the ?. operator. The three tests run in order:
            // controls are checked first, then parameters together with ParametersModifiable, then
            // fields by membership in the CalculatedFields children.
            if (Wrapper.Utils.InheritsFrom(item.Tag?.GetType(), typeof(ARControl)) || 
                (Wrapper.Utils.InheritsFrom(item.Tag?.GetType(), typeof(Parameter)) && ParametersModifiable) ||
                (Wrapper.Utils.InheritsFrom(item.Tag?.GetType(), typeof(GrapeCity.QuaveRen.Data.Field)) && Roots.FirstOrDefault(root => RootTag.Fields.Equals(root.Tag)).Children.FirstOrDefault(root => RootTag.CalculatedFields.Equals(root.Tag)).Children.Contains(item)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The new modifier hides the inherited DeleteItem with a public method that only forwards
        /// to the base implementation.
        /// </summary>
        public new void DeleteItem(IExplorerItem item)
        {
            base.DeleteItem(item);
        }
        #endregion //Public Methods
	}
}
