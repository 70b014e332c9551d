namespace GrapeCity.Documents.Excel.Drawing
{
	/// <summary>
	/// Hyperlink details for a drawing item, with an optional structured target.
	/// </summary>
	internal class LinkInfo
	{
		public string Address
		{
			get
			{
				return this.address;
			}
			set
			{
				this.address = value;
			}
		}

		public string SubAddress
		{
			get
			{
				return this.subAddress;
			}
			set
			{
				this.subAddress = value;
			}
		}

		public string ScreenTip
		{
			get
			{
				return this.screenTip;
			}
			set
			{
				this.screenTip = value;
			}
		}

		public string TargetFrame
		{
			get
			{
				return this.targetFrame;
			}
			set
			{
				this.targetFrame = value;
			}
		}

		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
			}
		}

		public string Label
		{
			get
			{
				return this.label;
			}
			set
			{
				this.label = value;
			}
		}

		public string Notes
		{
			get
			{
				return this.notes;
			}
			set
			{
				this.notes = value;
			}
		}

		public LinkTarget2 Target
		{
			get
			{
				return this.target;
			}
			set
			{
				this.target = value;
			}
		}

		public bool IsEmpty {
			get {
				// True only while every member is null. An empty string counts as set, so a link
				// with Text = "" is not empty. Target is compared by reference only, so a
				// LinkTarget2 whose own fields are all unset still makes the link non-empty.
				return this.Address == null && this.SubAddress == null && this.ScreenTip == null && this.TargetFrame == null && this.Text == null && this.Label == null && this.Notes == null && this.Target == null;
			}
		}

		private string address;

		private string subAddress;

		private string screenTip;

		private string targetFrame;

		private string text;

		private string label;

		private string notes;

		private LinkTarget2 target;
	}
}
