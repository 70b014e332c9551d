/*
 * Alternate text for a DateEditor that applies only while its entity set reports an empty era.
 * Each text change rebuilds an EmptyEraFiller, which then produces DisplayText from the editor's
 * fields.
 */
namespace GrapeCity.Win.Views
{
	internal class DateEmptyEraAlternateText : AlternateText
	{
		private EmptyEraFiller _emptyEraFiller;
		public DateEmptyEraAlternateText(DateEditor owner)
			: base(owner)
		{ }

		internal DateEditor Owner { get { return base.Owner as DateEditor; } }
		public override string DisplayText
		{
			get
			{
				if (_emptyEraFiller != null)
					return _emptyEraFiller.GetFillingText(this.Owner, this.Owner.Fields);
				return base.DisplayText;
			}
		}

		/// <summary>
		/// Rebuilding on every change keeps the filler in step with Text; a malformed text throws
		/// from CreateEmptyEraFiller before base processing runs.
		/// </summary>
		protected override void ProcessTextChanged(string text)
		{
			if (string.IsNullOrEmpty(text))
				_emptyEraFiller = null;
			else
				_emptyEraFiller = EmptyEraFiller.CreateEmptyEraFiller(text);
			base.ProcessTextChanged(text);
		}


		public sealed override bool CheckCondition()
		{
			if (string.IsNullOrEmpty(this.Text))
				return false;
			return Owner.DateTimeEntitySet.IsEmptyEra;
		}

		/// <summary>
		/// Always returns false, so typing this text back never sets a value.
		/// </summary>
		public sealed override bool TrySetText(string text)
		{
			return false;
		}
	}
}
