using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines the common properties, methods and events for a CheckBox report item.
	/// </summary>
	[DisplayNameKey( "CheckBoxDisplayName" ), System.ComponentModel.ToolboxItem(false)]
	public sealed class CheckBox : TextItem
	{
		#region Public constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckBox"/> class.
		/// </summary>
		public CheckBox()
		{
			// The default checked state is the literal text of false, not a parsed expression.
			Checked = ExpressionInfo.FromString( bool.FalseString );
			CheckAlignment = CheckAlignment.MiddleLeft;
		}

		#endregion

		#region Public properties
		/// <summary>
		/// Gets or sets the check alignment.
		/// </summary>
		/// <value>
		/// The check alignment.
		/// </value>
		public CheckAlignment CheckAlignment { get; set; }

		/// <summary>
		/// Gets or sets an expression indicating whether the associated report item is checked. Must 
		/// evaluate to a boolean value. Boolean expressions in RDL are expressed as 1=true or 0=false.
		/// </summary>
		/// <value>
		/// A string expression to indicate whether the item is checked. 
		/// </value>
		public ExpressionInfo Checked { get; set; }

		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		public ExpressionInfo Text { get => Value; set => Value = value; }

		/// <summary>
		/// Hides the inherited Value, so callers reach the same stored expression only through
		/// Text.
		/// </summary>
		private new ExpressionInfo Value { get => base.Value; set => base.Value = value; }
		#endregion

		#region Public methods

		/// <inheritdoc />
		public override ExpressionInfo[] GetExpressions()
		{
			var baseExpressions = base.GetExpressions();
			// Two slots follow the inherited expressions: Checked at len - 2 and Text at len - 1.
			// For 5 base expressions, len is 7, Checked sits at 5 and Text at 6.
			int len = baseExpressions.Length + 2;

			var e = new ExpressionInfo[ len ];
			baseExpressions.CopyTo( e, 0 );

			// Null properties are replaced by the empty string expression so the array holds no
			// nulls.
			e[ len - 2 ] = Checked ?? ExpressionInfo.EmptyString;
			e[ len - 1 ] = Text ?? ExpressionInfo.EmptyString;
			return e;
		}

		/// <summary>
		/// Validates the CheckBox.
		/// </summary>
		/// <param name="context">The <see cref="ValidationContext"/> to use for validation.</param>
		/// <exception cref="System.ArgumentNullException">Parameter value cannot be <c>null</c>.</exception>
		public override ValidationEntry[] Validate(ValidationContext context )
		{
			if( context == null )
			{
				throw new System.ArgumentNullException( nameof( context ) );
			}

			var entries = new List<ValidationEntry>();

			// The CheckBox's own warnings come before the entries from the base class.
			ReportComponentChecks.AddWarning( Checked, entries, context, "InvalidCheckBoxExpression", new object[]{ nameof( CheckBox ), "Checked", Checked }, this );
			ReportComponentChecks.AddWarning( Text, entries, context, "InvalidCheckBoxExpression", new object[]{ nameof( CheckBox ), "Text", Text }, this );

			entries.AddRange( base.Validate( context ) );

			return entries.ToArray();
		}
		#endregion
	}
}
