/*
 * Models a subtotal container that holds report items together with a style, a position and
 * data-element output settings. Its only expressions are those of its Style. Validate requires
 * exactly one report item and then appends the Style's own validation entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

	using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

	/// <include file="Documentation/doc.xml" path="doc/elements[@name='Subtotal']/*" />
	[ToolboxItem(false)]
	public sealed class Subtotal : ReportComponentContainer, IRdlContainer, ExpressionSource
	{
		private Style _style = new Style();
		private SubtotalPosition _position;
		/// <summary>
		/// The field initializer and the DefaultValue attribute both use this constant, so the two
		/// always agree.
		/// </summary>
		internal const string DataElementNameDefaultValue = "Total";
		private string _dataElementName = DataElementNameDefaultValue;
		/// <summary>
		/// Output is off by default, while the data element name starts as Total.
		/// </summary>
		private DataElementOutput _dataElementOutput = PageReportModel.DataElementOutput.NoOutput;

		/// <include file="Documentation/doc.xml" path="doc/Subtotal()/*" />
		public Subtotal()
		{
		}

		/// <include file="Documentation/doc.xml" path="doc/Style/*" />
		public Style Style
		{
			get { return _style; }
			set { _style = value; }
		}

		/// <include file="Documentation/doc.xml" path="doc/Position/*" />
		public SubtotalPosition Position
		{
			get { return _position; }
			set 
			{ 
				// Position values are checked against the SubtotalPosition enum before they are
				// stored.
				ArgumentValidator.ValidateEnum(value, typeof(SubtotalPosition)); 
				_position = value;
			}
		}

		/// <include file="Documentation/doc.xml" path="doc/DataElementName/*" />
		[DefaultValue(DataElementNameDefaultValue)]
		public string DataElementName
		{
			get { return _dataElementName; }
			set
			{
				// A null value is stored as an empty string and does not restore the Total
				// default.
				if (value == null)
					value = "";
				_dataElementName = value;
			}
		}

		/// <include file="Documentation/doc.xml" path="doc/DataElementOutput/*" />
		public DataElementOutput DataElementOutput
		{
			get { return _dataElementOutput; }
			set { _dataElementOutput = value; }
		}

		GrapeCity.Enterprise.Data.Expressions.ExpressionInfo[] IExpressionContainer.GetExpressions()
		{
			// Expressions come only from the Style; the contained report items add none here.
			return ((ExpressionSource)this.Style).GetExpressions();
		}

		/// <include file="Documentation/doc.xml" path="doc/Name/*" />
		public string Name
		{
			// The name is fixed and has no setter, so every subtotal reports the same name.
			get { return "Subtotal"; }
		}

		/// <include file="Documentation/doc.xml" path="doc/Validate/*" />
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			List<ValidationEntry> entries = new List<ValidationEntry>();
			
			// As with a matrix cell, zero items or several items is an error.
			if (this.ReportItems.Count != 1)
			{
				string Message = AssemblyResources.Resources.ent;
				entries.Add(new ValidationEntry(Severity.Error, Message, new InvalidOperationException(Message), this));
			}

			entries.AddRange(Style.Validate(context));

			return entries.ToArray();
		}
	}

}
