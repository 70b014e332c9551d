/*
 * Edits a string collection as one block of multiline text in a dialog. On load the text comes
 * from the server view model, and on OK it is sent back; a false Completed flag turns the result
 * into Cancel. The dialog's layout and texts come from the resources of the design tools client's
 * own string collection editor.
 */
using Ja = GrapeCity.Win.Spread.Protocol.Endpoints.StringCollection;
using Jb = Microsoft.DotNet.DesignTools.Client.Editors;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    internal class StringCollectionEditor :
        Microsoft.DotNet.DesignTools.Client.Editors.CollectionEditor
    {
        public StringCollectionEditor(System.Type collectionType) : base(collectionType)
        {
        }

        protected override ICollectionForm CreateCollectionForm(
            Microsoft.DotNet.DesignTools.Client.Proxies.ObjectProxy viewModel) =>
            new StringCollectionForm(
                this,
                new StringCollectionFormClient(viewModel));

        protected override string Name => "FarPoint.Win.Chart.Design.StringCollectionEditor";

        private class StringCollectionForm :
            Jb.CollectionEditor.CollectionForm<StringCollectionFormClient>
        {
            private System.Windows.Forms.Label _instruction;
            private System.Windows.Forms.TextBox _stringsEntry;
            private System.Windows.Forms.Button _okButton;
            private System.Windows.Forms.Button _cancelButton;
            private System.Windows.Forms.TableLayoutPanel _overarchingLayoutPanel;

            public StringCollectionForm(
                Microsoft.DotNet.DesignTools.Client.Editors.CollectionEditor editor,
                StringCollectionFormClient client) : base(editor, client)
            {
                // Controls must exist before HookEvents attaches handlers to them.
                InitializeComponent();
                HookEvents();
            }

            private void HookEvents()
            {
                _stringsEntry.KeyDown += StringsEntry_keyDown;
                _okButton.Click += OKButton_click;
            }

            /// <summary>
            /// Loads the design tools client assembly by name and uses its StringCollectionEditor
            /// type as the resource source, so texts, sizes and positions come from that editor;
            /// the panel spans the instruction and text box across both columns and puts the two
            /// buttons in row 3.
            /// </summary>
            void InitializeComponent()
            {
                this._instruction = new System.Windows.Forms.Label();
                this._stringsEntry = new System.Windows.Forms.TextBox();
                this._okButton = new System.Windows.Forms.Button();
                this._cancelButton = new System.Windows.Forms.Button();
                this._overarchingLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
                this._overarchingLayoutPanel.SuspendLayout();
                this.SuspendLayout();
                // 
                // instruction
                // 
                System.Reflection.Assembly asm = System.Reflection.Assembly.Load("Microsoft.DotNet.DesignTools.Client");
                var resources = new System.ComponentModel.ComponentResourceManager(asm.GetType("Microsoft.DotNet.DesignTools.Client.Editors.StringCollectionEditor"));
                resources.ApplyResources(this._instruction, "instruction");
                this._overarchingLayoutPanel.SetColumnSpan(this._instruction, 2);
                this._instruction.Name = "instruction";
                // 
                // stringsEntry
                // 
                resources.ApplyResources(this._stringsEntry, "stringsEntry");
                this._overarchingLayoutPanel.SetColumnSpan(this._stringsEntry, 2);
                this._stringsEntry.AcceptsTab = true;
                this._stringsEntry.AcceptsReturn = true;
                this._stringsEntry.HideSelection = false;
                this._stringsEntry.Multiline = true;
                this._stringsEntry.Name = "stringsEntry";
                // 
                // okButton
                // 
                resources.ApplyResources(this._okButton, "okButton");
                this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
                this._okButton.Name = "okButton";
                // 
                // cancelButton
                // 
                resources.ApplyResources(this._cancelButton, "cancelButton");
                this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                this._cancelButton.Name = "cancelButton";
                // 
                // overarchingLayoutPanel
                // 
                resources.ApplyResources(this._overarchingLayoutPanel, "overarchingLayoutPanel");
                this._overarchingLayoutPanel.Controls.Add(this._instruction, 0, 0);
                this._overarchingLayoutPanel.Controls.Add(this._stringsEntry, 0, 2);
                this._overarchingLayoutPanel.Controls.Add(this._okButton, 0, 3);
                this._overarchingLayoutPanel.Controls.Add(this._cancelButton, 1, 3);
                this._overarchingLayoutPanel.Name = "overarchingLayoutPanel";
                // 
                // StringCollectionEditor
                // 
                resources.ApplyResources(this, "$this");
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.Controls.Add(this._overarchingLayoutPanel);
                this.HelpButton = true;
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.Name = "StringCollectionEditor";
                this.ShowIcon = false;
                this.ShowInTaskbar = false;
                this._overarchingLayoutPanel.ResumeLayout(false);
                this._overarchingLayoutPanel.PerformLayout();
                this.ResumeLayout(false);
                this.PerformLayout();
            }

            private void OKButton_click(object sender, System.EventArgs e)
            {
                // The OK button already carries DialogResult.OK, so the dialog closes with OK
                // unless the server reports that the text was not accepted.
                if (!Client.OKClick(_stringsEntry.Text))
                {
                    DialogResult = System.Windows.Forms.DialogResult.Cancel;
                }
            }

            protected override void OnLoad(System.EventArgs e)
            {
                base.OnLoad(e);

                // Replaces whatever the resources put in the box with the server's current text.
                _stringsEntry.Text = Client.GetText();
            }

            private void StringsEntry_keyDown(object sender, System.Windows.Forms.KeyEventArgs e)
            {
                // The text box accepts Return and Tab, so Escape is turned into a cancel click
                // here and marked handled so it goes no further.
                if (e.KeyCode == System.Windows.Forms.Keys.Escape)
                {
                    _cancelButton.PerformClick();
                    e.Handled = true;
                }
            }
        }

        internal class StringCollectionFormClient :
            Microsoft.DotNet.DesignTools.Client.Views.ViewModelClient
        {
            private readonly Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<Ja.GetStringCollectionRequest, Ja.GetStringCollectionResponse>.Sender _getStringItems;
            private readonly Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<Ja.StringCollectionOKClickRequest, Ja.StringCollectionOKClickResponse>.Sender _okClick;

            public StringCollectionFormClient(Microsoft.DotNet.DesignTools.Client.Proxies.ObjectProxy viewModel) : base(viewModel)
            {
                _getStringItems = Client.Protocol.GetEndpoint<Ja.GetStringCollectionEndpoint>().GetSender(Client);
                _okClick = Client.Protocol.GetEndpoint<Ja.StringCollectionOKClickEndpoint>().GetSender(Client);
            }

            /// <summary>
            /// Returns the whole collection from the server as a single string.
            /// </summary>
            public string GetText() => _getStringItems.Send(new Ja.GetStringCollectionRequest(ViewModel)).Text;

            /// <summary>Sends the edited text; false when the server did not accept it.</summary>
            public bool OKClick(string text) => _okClick.Send(new Ja.StringCollectionOKClickRequest(ViewModel, text)).Completed;
        }
    }
}
