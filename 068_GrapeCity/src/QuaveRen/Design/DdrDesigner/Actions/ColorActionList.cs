/*
 * Shared base for designer action lists that read and write a component's Color property as an
 * expression through UI commands. Both command handlers funnel into DoSetColor. DoSetColor either
 * queries the current color when the input is null, applies a single string, or first takes a
 * color from a ColorChooser and then applies it. Properties are reached by name through
 * TypeDescriptor, and the lazily created Evaluator turns stored expressions into strings for
 * output.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Actions
{
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
	using GrapeCity.Enterprise.Data.Expressions;
	using System;
	using System.Collections;
	using System.Linq;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
	using System.Collections.Generic;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Utility;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Common;
	using System.Windows.Forms;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;

	internal abstract class ColorActionList : DesignerActionList
	{
		protected ColorActionList(IComponent component)
				: base(component)
		{
		}

		#region Implementation of UI Commands

		[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 69, "GenericStatusCheck")]
		protected virtual CommandStatus OnColor(ICollection paramsIn, out ICollection paramsOut)
		{
			return DoSetColor(paramsIn, out paramsOut, false);
		}

		[UICommand("ACCADCAF-FAE7-4AF4-A337-92CF8C7C4C0D", 1809, "GenericStatusCheck")]
		protected virtual CommandStatus OnColorDlg(ICollection paramsIn, out ICollection paramsOut)
		{
			// The dialog path is taken when no usable input arrives: null, an empty collection
			// (All is true for no elements) or { null }. An input such as { "Red" } skips the
			// dialog and is applied directly.
			return DoSetColor(paramsIn, out paramsOut, paramsIn == null || paramsIn.Cast<object>().All(o => o == null));
		}

		private CommandStatus DoSetColor(ICollection paramsIn, out ICollection paramsOut, bool showDlg)
		{
			// Echoing the input is the default output, and the query and dialog branches replace
			// it. A component without a Color property gets no change but still reports NoError.
			paramsOut = paramsIn;
			if (!ContainsProperty("Color"))
				return CommandStatus.NoError;

			if (showDlg)
			{
				var color = GetColorWithDialog("Color");
				if (color.IsEmpty)
					return CommandStatus.NoError;
				string colorName = color.ToDdrColor();
				// Replacing paramsIn lets the chosen name fall through to the set branch below, so
				// picking a color both stores it and returns it.
				paramsIn = new[] { colorName };
				paramsOut = CommandProcessorService.StringToOutputParams(colorName);
			}
			if (paramsIn == null)
			{
				var color = Evaluator.EvaluateAsString(this.GetComponentProperty("Color") as ExpressionInfo);
				paramsOut = CommandProcessorService.StringToOutputParams(color);
			}
			else
			{
				// Only a single string item is applied; any other count or item type is ignored
				// with NoError.
				if (paramsIn.Count != 1)
					return CommandStatus.NoError;
				var insertColorParameter = paramsIn.Cast<object>().First();
				if (!(insertColorParameter is string))
				{
					return CommandStatus.NoError;
				}
				SetComponentProperty("Color", ExpressionInfo.FromString(insertColorParameter as string));
			}
			return CommandStatus.NoError;
		}
		#endregion

		#region Implementation of ColorList methods
		/// <summary>
		/// Seeds a ColorChooser with the property's current evaluated value, mapped through
		/// Color.FromName, and returns the chooser's Color. Callers treat an empty result as no
		/// choice.
		/// </summary>
		protected Color GetColorWithDialog(string propertyName)
		{
			var colorDialog = new ColorChooser(this.Component.Site);
			var colName = this.Evaluator.EvaluateAsString(this.GetComponentProperty(propertyName) as ExpressionInfo);
			colorDialog.Color = Color.FromName(colName);
			return colorDialog.Color;
		}
		protected virtual CommandState GenericStatusCheck(int cookie)
		{
			string propName = null;
			// Only cookies 69 and 1809, the two color commands above, map to a property. Any other
			// cookie leaves propName null, which ContainsProperty rejects, so it gets the
			// three-argument state.
			if(cookie == 69 || cookie == 1809)
				propName = "Color";
			if (!this.ContainsProperty(propName))
				return new CommandState(true, false, false);

			return new CommandState(false);
		}
		#endregion

		#region DesignerActionList methods
		protected virtual object GetComponentProperty(string propertyName)
		{
			var property = TypeDescriptor.GetProperties(this.Component)[propertyName];
			if (property == null)
				throw new ArgumentException(propertyName);
			return property.GetComputedValue(this.Component);
		}
		protected virtual void SetComponentProperty(string propertyName, object propertyValue)
		{
			var property = TypeDescriptor.GetProperties(this.Component)[propertyName];
			if (property == null)
				throw new ArgumentException(propertyName);
			property.SetValue(this.Component, propertyValue);
		}
		protected virtual bool ContainsProperty(string propertyName)
		{
			return !string.IsNullOrEmpty(propertyName) && TypeDescriptor.GetProperties(this.Component)[propertyName] != null;
		}
		#endregion

		#region Private fields

		private ExpressionEvaluator expressionEvaluator;

		#endregion

		#region Properties
		protected ExpressionEvaluator Evaluator
		{
			get
			{
				// Created on first use and then reused, bound to this list's Component.
				return this.expressionEvaluator ?? (this.expressionEvaluator = new ExpressionEvaluator(this.Component));
			}
		}
		#endregion
	}
}
