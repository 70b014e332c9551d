using System;
using System.Collections.Generic;
using System.ComponentModel;

using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the Subtotal element in the Tablix tree.  
	/// </summary>
	[ToolboxItem(false)]
	public sealed class Subtotal : ReportComponentContainer, IRdlContainer, IExpressionSource
	{
		/// <summary>
		/// Position starts at the enum's default member. The setter passes each value through
		/// Validator2.ValidateEnum before storing it.
		/// </summary>
		private SubtotalPosition _position;
		private Style _style = new Style();
		internal const string DataElementNameDefaultValue = "Total";
		/// <summary>
		/// The name starts as the same default that the DefaultValue attribute declares. Assigning
		/// null stores an empty name.
		/// </summary>
		private string _dataElementName = DataElementNameDefaultValue;
		/// <summary>
		/// Output is off until set.
		/// </summary>
		private DataElementOutput _dataElementOutput = DataElementOutput.NoOutput;

		/// <summary>
		/// Default Constructor
		/// </summary>
		public Subtotal()
		{
		}

		/// <summary>
		/// Gets or sets the Style associated with the subtotals for the Rows and columns.			
		/// that this table describes. 			
		/// </summary>

		public Style Style
		{
			get { return _style; }
			set { _style = value; }
		}

		/// <summary>
		/// Gets or sets the position (when/where) with in the rows or columns 
		/// the subtotals should be displayed. 
		///  Applies to Dynamic columns and rows. 
		/// </summary> 
		public SubtotalPosition Position
		{
			get { return _position; }
			set
			{
				Validator2.ValidateEnum(value, typeof(SubtotalPosition));
				_position = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the XML element that contains the output for the data region. 
		/// Not valid for reports. 
		/// </summary>
		[DefaultValue(DataElementNameDefaultValue)]
		public string DataElementName
		{
			get { return _dataElementName; }
			set { _dataElementName = value ?? ""; }
		}

		/// <summary>
		/// Gets or sets if the subtotal has to be output or not
		/// </summary>
		public DataElementOutput DataElementOutput
		{
			get { return _dataElementOutput; }
			set { _dataElementOutput = value; }
		}

		#region IExpressionSource Implementation
		/// <summary>
		/// Only the style contributes expressions here. Report items inside the subtotal are not
		/// included.
		/// </summary>
		ExpressionInfo[] IExpressionSource.GetExpressions()
		{
			return ((IExpressionSource)Style).GetExpressions();
		}

		/// <summary>
		/// Gets the name of the subtotal.
		/// </summary>
		public string Name { get { return "Subtotal"; } }
		#endregion

		#region Methods
		/// <summary>
		/// Validate the tree element.
		/// </summary>
		/// <param name="context"></param>
		/// <returns>The validation status at the element</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null) throw new ArgumentNullException("context");
			List<ValidationEntry> entries = new List<ValidationEntry>();

			// Exactly one report item is required, as for static rows and matrix cells. The style
			// is validated whether or not that check fails.
			if (ReportItems.Count != 1)
			{
				string message =
					Resources.InvalidMatrixSubtotalReportItems;
				entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}
			entries.AddRange(Style.Validate(context));
			return entries.ToArray();
		}
		#endregion
	}
}
