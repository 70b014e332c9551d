/*
 * Opens a PreviewPropertyPageForm for a component, using the page types from
 * GetComponentEditorPages and starting on the page from GetInitialComponentEditorPageIndex.
 * Nothing is shown when there are no pages or the form has no preview control.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal abstract class PreviewControlEditorBase : WindowsFormsComponentEditor
    {

        public override bool EditComponent(ITypeDescriptorContext context, object component, IWin32Window owner)
        {
            bool retValue = false;
            Type[] componentEditorPages = GetComponentEditorPages();
            if (componentEditorPages != null && componentEditorPages.Length > 0)
            {
                PreviewPropertyPageForm form = CreatPreviewPropertyPageForm(component, componentEditorPages);
                if (form.PreviewControl!=null)
                {
                    // With no owner window given, a sited component lets the designer's IUIService
                    // supply the dialog owner; only this path sets the result to true, so a
                    // caller-supplied owner gives false.
                    if (owner == null && (component as IComponent).Site != null)
                    {
                        IUIService uiService =
                            ((IServiceProvider) ((IComponent) component).Site).GetService(typeof (IUIService)) as
                            IUIService;
                        if (uiService != null)
                        {
                            owner = uiService.GetDialogOwnerWindow();
                            retValue = true;
                        }
                    }
                    form.ShowForm(owner, GetInitialComponentEditorPageIndex());
                }
            }
            return retValue;
        }


        /// <summary>
        /// Subclasses can override this to build a derived form with its own layout.
        /// </summary>
        protected virtual PreviewPropertyPageForm CreatPreviewPropertyPageForm(object component, Type[] pageTypes)
        {
            return new PreviewPropertyPageForm(component, pageTypes);
        }


    }
}
