/*
 * Edits a section's control collection in a modal collection dialog that offers a fixed list of
 * control types to add. When the edited section is sited in a designer, controls are created and
 * destroyed through its IDesignerHost, so they become or stop being designer components. Otherwise
 * the base CollectionEditor creates and destroys them.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
	internal sealed class ControlsCollectionTypeEditor : System.ComponentModel.Design.CollectionEditor
	{
		private Section _section;
		private IDesignerHost _host;
		/// <summary>
		/// Types offered by the dialog's Add button, in this order.
		/// </summary>
		private readonly Type[] _controlTypes = new[]
		{
			typeof (Label),
			typeof (TextBox),
			typeof (CheckBox),
			typeof (Picture),
			typeof(RichTextBox),
			typeof (Shape),
			typeof (Barcode),
			typeof (ChartControl),
			typeof (CustomControl),
			typeof (Line),
			typeof (OleObject),
			typeof (PageBreak),
			typeof (ReportInfo)
		};

		public ControlsCollectionTypeEditor() : base(typeof (ControlCollection))
		{
		}

		public ControlsCollectionTypeEditor(Type type) : base(type)
		{
		}

		protected override Type[] CreateNewItemTypes()
		{
			return _controlTypes;
		}

		protected override object CreateInstance(Type type)
		{
			if (_host == null)
				return base.CreateInstance(type);
			return _host.CreateComponent(type);
		}

		protected override void DestroyInstance(object instance)
		{
			if (_host == null)
				base.DestroyInstance(instance);
			else
			{
				_host.DestroyComponent(instance as IComponent);
			}
		}

		/// <summary>
		/// Also captures the section and its designer host. The host is set only here, so
		/// CreateInstance and DestroyInstance keep the base behavior until this runs for a sited
		/// section.
		/// </summary>
		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			_section = context.Instance as Section;
			if (_section != null)
			{
				IComponent component = _section as IComponent;
				if ((component != null) && (component.Site != null))
				{
					_host = component.Site.GetService(typeof (IDesignerHost)) as IDesignerHost;
				}
			}
			if ((context != null) && (context.Instance != null))
			{
				return System.Drawing.Design.UITypeEditorEditStyle.Modal;
			}
			return base.GetEditStyle(context);
		}
	}
}
