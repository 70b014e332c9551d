/*
 * Action list for text input field designers. It combines edit commands with a property list. The
 * UICommand handlers send delete, copy, cut, paste and select-all to the designer's in-place text
 * editor. The status method named in each attribute enables its command from the editor's active,
 * focused, selection and clipboard state. GetSortedActionItems lists shadow properties under three
 * headers and then appends inferred command items. JustifyCommandStatusCheck marks an alignment
 * command as checked when it matches the current alignment.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.InputField
{
	using Actions;
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows.Forms;
	using Tools;

	internal class TextActionList : FormatActionList
	{
		#region Editor-related methods

		[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 17, "UpdateDeleteStatus")]
		CommandStatus OnDelete(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			// Nothing is deleted unless the editor is both active and focused. NoError is returned
			// in both cases.
			if (TextEditor.Active && TextEditor.Focused)
			{
				TextEditor.DeleteSelection();
				return CommandStatus.NoError;
			}
			return CommandStatus.NoError;
		}

		[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 15, "UpdateCopyCutStatus")]
		CommandStatus OnCopy(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			// With no active editor or an empty selection, the call is only traced and still
			// reports NoError.
			if (!TextEditor.Active || TextEditor.Editor.SelectedText.Length == 0)
			{
				System.Diagnostics.Trace.TraceError("Invalid text to copy/cut");
				return CommandStatus.NoError;
			}

			TextEditor.Editor.Copy();
			return CommandStatus.NoError;
		}

		[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 16, "UpdateCopyCutStatus")]
		CommandStatus OnCut(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			if (!TextEditor.Active || TextEditor.Editor.SelectedText.Length == 0)
			{
				System.Diagnostics.Trace.TraceError("Invalid text to copy/cut");
				return CommandStatus.NoError;
			}

			TextEditor.Editor.Cut();
			return CommandStatus.NoError;
		}

		[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 26, "UpdatePasteStatus")]
		CommandStatus OnPaste(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			// The handler requires only an active editor. UpdatePasteStatus also requires focus
			// and a pasteable clipboard format before the command is enabled.
			if (!TextEditor.Active)
			{
				System.Diagnostics.Trace.TraceError("Invalid editor");
				return CommandStatus.NoError;
			}

			TextEditor.Editor.Paste();
			return CommandStatus.NoError;
		}

		[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 31)]
		CommandStatus OnSelectAll(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			if (TextEditor.Active && TextEditor.Focused)
			{
				TextEditor.Editor.SelectAll();
			}
			return CommandStatus.NoError;
		}

		#endregion

		private readonly BaseTextInputFieldDesigner _designer;
		private readonly System.Type _componentType;

		private TextEditorController TextEditor => ((ITextEditorDesigner)_designer)?.TextEditor;

		public TextActionList(BaseTextInputFieldDesigner designer, System.Type componentType) : base(designer.ReportItem)
		{
			_designer = designer;
			_componentType = componentType;
			// This check runs after the base constructor has already received the report item.
			if (designer.ReportItem == null)
				throw new ArgumentException("component");
		}

		public override DesignerActionItemCollection GetSortedActionItems()
		{
			// The headers are added first, so these three categories appear in this order ahead of
			// the property items.
			var actionItems = new DesignerActionItemCollection
			{
				new DesignerActionHeaderItem("Appearance"),
				new DesignerActionHeaderItem("Data"),
				new DesignerActionHeaderItem("International"),
			};
			
			foreach (PropertyDescriptor property in _designer.ShadowProperties.PropertyDescriptors)
			{
				// A property is kept if it is a designer property of either the component type
				// given to the constructor or CustomReportItem.
				if (ReportComponentDesigner.IsDesignerProperty(property, _componentType) || ReportComponentDesigner.IsDesignerProperty(property, typeof(PageReportModel.CustomReportItem)))
				{
					// Only properties declared exactly on BaseTextInputFieldDesigner are bound to
					// the designer. All others are bound to the report item.
					actionItems.Add(new DesignerActionPropertyItem(property, property.ComponentType == typeof(BaseTextInputFieldDesigner) ? (IComponent)_designer : _designer.ReportItem));
				}
			}

			InferCommandItems(this, actionItems);
			return actionItems;
		}

		private CommandState UpdateCopyCutStatus(int cookie)
		{
			// Copy and cut are enabled only when the editor is active and its selection length is
			// above zero.
			bool active = TextEditor.Active && TextEditor.Editor.SelectionLength > 0;
			return new CommandState(true, active, false);
		}

		private CommandState UpdateDeleteStatus(int cookie)
		{
			bool active = TextEditor.Active && TextEditor.Focused;
			return new CommandState(true, active, false);
		}

		private CommandState UpdatePasteStatus(int cookie)
		{
			bool active = false;
			// Paste is enabled when any clipboard format can be pasted into the editor. A
			// Win32Exception from that check is traced and leaves paste disabled.
			if (TextEditor.Active && TextEditor.Focused)
			{
				IDataObject dataObject = Clipboard.GetDataObject();
				if (dataObject != null)
				{
					string[] formats = dataObject.GetFormats();
					if (formats != null)
					{
						try
						{
							if (formats.Any(format => TextEditor.Editor.CanPaste(DataFormats.GetFormat(format))))
							{
								active = true;
							}
						}
						catch (Win32Exception ex)
						{
							System.Diagnostics.Trace.TraceError(ex.Message);
						}
					}
				}
			}
			return new CommandState(true, active, false);
		}

		protected override CommandState JustifyCommandStatusCheck(int justifyCommandID)
		{
			bool active = true;

			// The alignment is read once before the command id is matched.
			ComponentAlignment componentAlignment = GetAlignment();
			bool status = false;
			// Id 73 is checked for Left, 74 for Right and 71 for Center. Id 30 is disabled. Id 72
			// and any other id stay enabled and unchecked. For example, a Right-aligned item with
			// id 74 gives (true, true, true).
			switch (justifyCommandID)
			{
				case 73:
					status = componentAlignment == ComponentAlignment.Left;
					break;
				case 74:
					status = componentAlignment == ComponentAlignment.Right;
					break;
				case 71:
					status = componentAlignment == ComponentAlignment.Center;
					break;
				case 30:
					active = false;
					break;
				case 72:
					break;
			}

			return new CommandState(true, active, status);
		}
	}
}
