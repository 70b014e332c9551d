/*
 * Opens the chart's modal designer and wizard forms for a SharpGraph, optionally starting them on
 * a clicked Item, and reports failures to the user. A launcher holds the chart and the element
 * under the mouse, and CreateClickHandler wraps it as an EventHandler that runs ShowChartDesigner.
 * Dialogs go through the designer host's IUIService when the host offers one. Otherwise
 * DesignUIService, a minimal IUIService owned by the chart window, shows the form and the error
 * boxes. Both launch methods catch every exception, so a failing form never reaches the caller.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Chart.Win.Designer;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Wizard;

namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
    internal sealed class DesignerLauncher
    {
        /// <summary>
        /// Chart handed to each form's Init and asked for its designer host. It is also the dialog
        /// owner when there is no host.
        /// </summary>
        private SharpGraph chart;

        /// <summary>
        /// Element that was under the mouse. Only an Item becomes the form's ActiveItem; any other
        /// value is ignored.
        /// </summary>
        private IMouseEnabled mouseTarget;

        public DesignerLauncher(SharpGraph chart, IMouseEnabled element)
        {
            this.chart = chart;
            this.mouseTarget = element;
        }

        public IMouseEnabled MouseTarget
        {
            get
            {
                return this.mouseTarget;
            }
            set
            {
                this.mouseTarget = value;
            }
        }

        private DesignerLauncher()
        {
        }

        public EventHandler CreateClickHandler()
        {
            return new EventHandler(this.OnClick);
        }

        private void OnClick(object sender, EventArgs e)
        {
            ShowChartDesigner();
        }

        /// <summary>
        /// Shows the chart designer modally and passes initArgs unchanged to
        /// ChartDesignerForm.Init. The form is disposed when the using block ends. Any exception
        /// from creating, initializing or showing it is traced and then shown through the UIService
        /// property rather than rethrown.
        /// </summary>
        public void ShowChartDesigner(params object[] initArgs)
        {
            try
            {
                using (ChartDesignerForm form = new ChartDesignerForm())
                {
                    form.Init(this.chart, this.chart.GetDesignerHost(), initArgs);
                    Item item = this.mouseTarget as Item;
                    if (item != null)
                    {
                        form.ActiveItem = item;
                    }
                    UIService.ShowDialog(form);
                    System.GC.Collect();
                }
            }
            catch (Exception exc)
            {
                System.Diagnostics.Trace.TraceError(exc.ToString());
                this.UIService.ShowError(exc);
            }
        }

        /// <summary>
        /// Looked up afresh on each access. A null host, or a host without IUIService, yields a new
        /// DesignUIService bound to the chart, so callers never get null.
        /// </summary>
        private IUIService UIService
        {
            get
            {
                IDesignerHost host = this.chart.GetDesignerHost();
                IUIService uis = host == null ? null : host.GetService(typeof(IUIService)) as IUIService;
                if (uis == null)
                {
                    // provide a simple fallback implementation
                    uis = new DesignUIService(this.chart);
                }
                return uis;
            }
        }

        /// <summary>
        /// Fallback IUIService for use outside a designer host. Only ShowDialog, ShowError(string),
        /// ShowError(Exception), ShowMessage(string) and Styles work; every other member throws
        /// NotSupportedException.
        /// </summary>
        private class DesignUIService : IUIService
        {
            private IWin32Window helper;
            private readonly System.Collections.IDictionary styles;

            public DesignUIService(IWin32Window owner)
            {
                this.helper = owner;
            }

            #region IUIService Members

            public bool CanShowComponentEditor(object component)
            {
                throw new NotSupportedException();
            }

            public IWin32Window GetDialogOwnerWindow()
            {
                throw new NotSupportedException();
            }

            public void SetUIDirty()
            {
                throw new NotSupportedException();
            }

            public bool ShowComponentEditor(object component, IWin32Window parent)
            {
                throw new NotSupportedException();
            }

            public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.Form form)
            {
                return form.ShowDialog( this.helper );
            }

            public void ShowError(string message)
            {
                MessageBox.Show(
                    message,
                    "Error");
            }

            public void ShowError(Exception ex)
            {
                // Only the exception message is shown. For example, message "x" appears as "An
                // Exception occured: x".
                ShowError( "An Exception occured: " + ex.Message );
            }

            public void ShowError(Exception ex, string message)
            {
                throw new NotSupportedException();
            }

            public void ShowMessage(string message)
            {
                MessageBox.Show(message);
            }

            public void ShowMessage(string message, string caption)
            {
                throw new NotSupportedException();
            }

            public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons)
            {
                throw new NotSupportedException();
            }

            public bool ShowToolWindow(Guid toolWindow)
            {
                throw new NotSupportedException();
            }

            public System.Collections.IDictionary Styles
            {
                get { return this.styles; }
            }


            #endregion
        }

        /// <summary>
        /// Shows the chart wizard. Unlike ShowChartDesigner, it hands the chart's CanvasFactory to
        /// the form before Init. Without a host, the chart owns the dialog and its result is
        /// returned. Any exception shows a message box with the stack trace and returns
        /// DialogResult.Abort.
        /// </summary>
        public DialogResult ShowWizard( params object[] initArgs )
        {
            try
            {
                DialogResult result = DialogResult.None;
                using ( WizardForm wf = new WizardForm( ) )
                {
                    IDesignerHost host = this.chart.GetDesignerHost();
                    wf.SetCanvasFactory( this.chart.CanvasFactory );

                    wf.Init( this.chart, host, initArgs );
                    if ( this.mouseTarget is Item )
                        wf.ActiveItem = (Item)this.mouseTarget;
                    if ( host != null )
                    {
                        IUIService uiService = host.GetService(typeof(IUIService)) as IUIService;
                        if ( uiService != null )
                            uiService.ShowDialog((Form)wf);
                    }
                    else
                        result = wf.ShowDialog( this.chart );
                }
                System.GC.Collect();
                return result;
            }
            catch ( Exception exc )
            {
                MessageBox.Show(
                    "An Exception occured: " + exc.StackTrace,
                    "ErrorMessage" );
                return DialogResult.Abort;
            }
        }
    }
}
