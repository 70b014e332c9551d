/*
 * Wizard page for a DocumentMapDesigner, registered under the "DocumentMap_Panel" key. It shows
 * two editors, for Source and NumberingStyle.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal sealed class DocumentMapPropertyPage : ItemBasePage<DocumentMapDesigner>
    {

        public DocumentMapPropertyPage(IServiceProvider serviceProvider) : base(serviceProvider, "DocumentMap_Panel")
        {
        }

        /// <summary>
        /// Editors bind by descriptor Name, so they follow whatever properties the designer's
        /// constructor registered.
        /// </summary>
        protected override void InitializeControls(Control.ControlCollection controls, DocumentMapDesigner designer)
        {
            AddEditor(DocumentMapResources.LabelSource, designer, designer.SourceProperty.Name);
            AddEditor(DocumentMapResources.LabelNumberingStyle, designer, designer.NumberingStyleProperty.Name);
        }

    }
}
