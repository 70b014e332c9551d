/*
 * Holds an item's hidden-state expression and the name of a toggle item. Validation uses the
 * report item currently on the context's component stack to decide whether Hidden may reference
 * other report items.
 */
using System;
using GrapeCity.Enterprise.Data.Expressions;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public sealed class Visibility : IValidateable
	{
		string _toggleItem;
		/// <summary>
		/// Hidden defaults to the parsed expression "false". The setter checks new values with
		/// Validator2.ValidateBoolean.
		/// </summary>
		ExpressionInfo _hidden = ExpressionInfo.Parse("false");

		public Visibility() 
		{}

		public ExpressionInfo Hidden
		{
			get { return _hidden; }
			set 
			{
				Validator2.ValidateBoolean(value);
				_hidden = value; 
			}
		}

		public string ToggleItem
		{
			// A null toggle item is read as "".
			get { return _toggleItem ?? ""; }
			set { _toggleItem = value; }
		}

		public ValidationEntry [] Validate(ValidationContext context)
		{
			if(context == null)
				throw new ArgumentNullException("context");

			List<ValidationEntry> vel = new List<ValidationEntry>();
			// If the current component is not a ReportItem, owner is null, parentIsOwner stays
			// false, and only the expression check below runs.
			ReportItem ri = context.ComponentStack.Current as ReportItem;
			ReportItem owner = ri;

			// True only when the owner and its parent exist and IsParentValidScope accepts the
			// parent for the owner's name.
			bool parentIsOwner = (owner != null && owner.Parent != null ) ? ExpressionValidator.IsParentValidScope(owner.Parent, context, owner.Name ) : false;
			ExpressionValidator.ValidateHiddenExpression(Hidden, vel, context, "InvalidHiddenExpression", new object[] { "Visibility", 
			"Hidden", Hidden }, this, parentIsOwner );
			
			// When the owner's parent is not a valid scope, any report-item reference in Hidden is
			// an error named after the owner.
			if (owner != null && !parentIsOwner && Hidden.GetReferencedReportItems().Length > 0)
			{
				string error = string.Format(Resources.bchu, owner.Name);
				vel.Add(new ValidationEntry(Severity.Error, error, new InvalidOperationException(error), this));
			}

			return vel.ToArray();
		}
	}
}
