using System.ComponentModel;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;
namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents the progress bar in the command space of the ribbon.
	/// </summary>
	internal class RibbonProgressBar : RibbonItem
	{
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonProgressBar"/> class.
		/// </summary>
		public RibbonProgressBar() {}
		#endregion

		#region RibbonItem overrides
		/// <summary>
		/// XRibbonProgressBar is the element that SpecialAccess casts back to, so the two must
		/// match.
		/// </summary>
		internal override void CreateXRibbonItem()
		{
			this.XRibbonElement = new XRibbonProgressBar(this);
		}

		internal override void CreateSharedItem()
		{
			// SharedAccess casts SharedItem to SharedProgressBar, so every property here depends
			// on this exact type.
			this.SharedItem = new SharedProgressBar(this.SpecialAccess);
		}

		internal override RibbonItemTypeCode GetItemTypeCode()
		{
			return RibbonItemTypeCode.ProgressBar;
		}

		/// <summary>
		/// The base handling runs first. A height above 21 is then cut down, because 21 is the
		/// status bar limit the Height setter enforces there. The value 21 also passes the general
		/// limit of 24, so it is accepted whichever parent the setter still sees.
		/// </summary>
		internal override bool OnParentChanging(IRibbonControl parent)
		{
			bool result = base.OnParentChanging(parent);
			// Inside a status bar the progress bar is at most 21 pixels high.
			if (parent is C1StatusBar && this.Height > 21)
			{
				this.Height = 21;
			}
			return result;
		}

		/// <summary>
		/// Loads the given <paramref name="node"/> into the <see cref="RibbonProgressBar"/> instance.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Load(XmlNode node, ISupportDeserialization rc)
		{
			// The range is read before Value so that Value is checked against the loaded range.
			// For example, with minimum 200 and maximum 300, setting Minimum first pulls Maximum
			// and Value up to 200, then Maximum becomes 300, and Value 250 is then in range.
			this.LoadCommonAttributes(node);
			Minimum = XmlUtil.Read(node, "minimum", 0);
			Maximum = XmlUtil.Read(node, "maximum", 100);
			Value = XmlUtil.Read(node, "value", 0);
			Step = XmlUtil.Read(node, "step", 10);
			// Height is validated against the current Parent, so a stored height above 21 is
			// rejected while the bar sits in a status bar.
			Height = XmlUtil.Read(node, "height", 14);
			Width = XmlUtil.Read(node, "width", 100);
		}

		/// <summary>
		/// Saves the <see cref="RibbonProgressBar"/> instance to the given <paramref name="writer"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("progressBar");
			this.SaveCommonAttributes(writer);
			// The default passed to each Write matches the default Load uses for the same
			// attribute, so a saved and reloaded bar keeps its values.
			XmlUtil.Write(writer, "minimum", Minimum, 0);
			XmlUtil.Write(writer, "maximum", Maximum, 100);
			XmlUtil.Write(writer, "value", Value, 0);
			XmlUtil.Write(writer, "step", Step, 10);
			XmlUtil.Write(writer, "height", Height, 14);
			XmlUtil.Write(writer, "width", Width, 100);
			writer.WriteEndElement();
		}
		#endregion

		#region Properties

		#region Public
		/// <summary>
		/// Gets or sets the minimum value of the progress bar range.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonProgressBar.Minimum", "Gets or sets the minimum value of the progress bar range.")]
		[DefaultValue(0), RefreshProperties(RefreshProperties.Repaint)]
		public int Minimum
		{
			get
			{
				return SharedAccess.Minimum;
			}
			// Maximum is raised before Minimum is stored, so the Maximum setter still sees the old
			// Minimum and does not call back into this setter. Value is moved only after the
			// store, so the range check in the Value setter passes. For example, with range 0..100
			// and Value 0, setting Minimum to 150 gives Maximum 150, then Minimum 150, then Value
			// 150.
			set
			{
				if (this.Minimum != value)
				{
					if (this.Maximum < value)
					{	// Move the Maximum value with the value user specified.
						this.Maximum = value;
					}

					SharedAccess.Minimum = value;

					if (this.Value < value)
					{		// Move the Value with the Minimum value.
						this.Value = value;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum value of the progress bar range.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonProgressBar.Maximum", "Gets or sets the maximum value of the progress bar range.")]
		[DefaultValue(100), RefreshProperties(RefreshProperties.Repaint)]
		public int Maximum
		{
			get
			{
				return SharedAccess.Maximum;
			}
			// This mirrors the Minimum setter. For example, with range 0..100 and Value 0, setting
			// Maximum to -10 first lowers Minimum to -10, then stores Maximum -10, then lowers
			// Value to -10.
			set
			{
				if (this.Maximum != value)
				{
					if (this.Minimum > value)
					{	// Move the Minimum value with the value user specified.
						this.Minimum = value;
					}

					SharedAccess.Maximum = value;

					if (this.Value > value)
					{		// Move the Value with the Maximum value.
						this.Value = value;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the current value of the progress bar range.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonProgressBar.Value", "Gets or sets the current value of the progress bar range.")]
		[DefaultValue(0)]
		public int Value
		{
			get
			{
				return SharedAccess.Value;
			}
			// Assigning the current value does nothing and raises no event. A value outside
			// Minimum..Maximum is reported through ErrorHelper before anything is stored.
			set
			{
				if (this.Value != value)
				{
					if (value < this.Minimum)
					{
						ErrorHelper.ValueTooSmall("RibbonProgressBar.Value", value, this.Minimum);
					}
					if (value > this.Maximum)
					{
						ErrorHelper.ValueTooLarge("RibbonProgressBar.Value", value, this.Maximum);
					}

					SharedAccess.Value = value;
					// The event fires only after the new value is stored, so handlers read the
					// updated Value.
					OnValueChanged();
				}
			}
		}

		/// <summary>
		/// The amount to increment current value of the progress bar by when the PerformStep() method is called.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonProgressBar.Step", "The amount to increment current value of the progress bar by when the PerformStep() method is called.")]
		[DefaultValue(10)]
		public int Step
		{
			get
			{
				return SharedAccess.Step;
			}
			// Step is not validated. A negative step makes PerformStep count down, and Increment
			// stops it at Minimum.
			set
			{
				SharedAccess.Step = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the height of the progress bar.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("RibbonProgressBar.Height", "Gets or sets the height of the progress bar.")]
		[DefaultValue(14), Localizable(true)]
		public int Height
		{
			get
			{
				return SharedAccess.Height;
			}
			// The allowed range is 5..21 inside a status bar and 5..24 elsewhere.
			set
			{
				if (this.Height != value)
				{
					// The minimum height is 5 pixel.
					if (value < 5)
					{
						ErrorHelper.ValueTooSmall("RibbonProgressBar.Height", value, 5);
					}

					if (this.Parent is C1StatusBar)
					{
						// Within the status bar the maximum height is 21 pixel.
						if (value > 21)
						{
							ErrorHelper.ValueTooLarge("RibbonProgressBar.Height", value, 21);
						}
					}
					else if (value > 24)
					{
						// Elsewhere the maximum height is 24 pixel.
						ErrorHelper.ValueTooLarge("RibbonProgressBar.Height", value, 24);
					}

					SharedAccess.Height = value;
				}
			}
		}
		/// <summary>
		/// Gets or sets the width of the progress bar.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("RibbonProgressBar.Width", "Gets or sets the width of the progress bar.")]
		[DefaultValue(100), Localizable(true)]
		public int Width
		{
			get
			{
				return SharedAccess.Width;
			}
			set 
			{
				// Zero and negative widths are reported as invalid.
				if (this.Width != value)
				{
					// Change the progress bar's width if the specified value is positive.
					if (value <= 0)
					{
						ErrorHelper.InvalidValue("RibbonProgressBar.Width");
					}
					SharedAccess.Width = value;
				}
			}
		}
		#endregion
		#region Hidden
		/// <summary>
		/// Group size options that the item supports.
		/// This is not applicable to RibbonProgressBar.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override SupportedGroupSizing SupportedGroupSizing
		{
			get { return SupportedGroupSizing.Any; }
			set {}
		}
		#endregion
		#endregion

		/// <summary>
		/// Occurs when the value of the <see cref="RibbonProgressBar.Value"/> property changes in
		/// certain ways, either programmatically or through user interaction.
		/// </summary>
		[C1Category("Action")]
		[C1Description("RibbonProgressBar.ValueChanged", "Fires when the Value property changes.")]
		public event System.EventHandler ValueChanged
		{
			add
			{
				SharedAccess.ValueChanged += value;
			}
			// Removing a handler tolerates a missing shared item. Adding one does not.
			remove
			{
				if (SharedAccess != null) 
					SharedAccess.ValueChanged -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="RibbonProgressBar.ValueChanged"/> event when the value of the RibbonProgressBar changes.
		/// </summary>
		/// <param name="e">A <see cref="System.EventArgs"/> that contains the event data.</param>
		protected virtual void OnValueChanged(System.EventArgs e)
		{
			System.EventHandler eventHandler = SharedAccess.GetValueChangedHandlers();
			if(eventHandler != null) eventHandler(this, e);
		}

		/// <summary>
		/// No events are raised once the item is disposed.
		/// </summary>
		internal void OnValueChanged()
		{
			if (!this.IsDisposed)
			{
				this.OnValueChanged(System.EventArgs.Empty);
				this.OnEvent(RibbonEventType.ValueChanged);
			}
		}

		/// <summary>
		/// Increments the value of the progress bar by the amount specified in the Step property.
		/// For example, if the Step value is 5, calling this method increases the Value by 5.
		/// If this increment would cause the Value to exceed the Maximum, PerformStep stops at Maximum.
		/// </summary>
		public void PerformStep()
		{
			this.Increment(this.Step);
		}

		/// <summary>
		/// Advances the current position of the progress bar by the amount of
		/// the value parameter.
		/// </summary>
		/// <param name="value">The amount by which to increment the progress bar's current position.</param>
		public void Increment(int value)
		{
			// The result is clamped to Minimum..Maximum, so the Value setter never sees an
			// out-of-range value. For example, Value 95 with increment 10 and Maximum 100 gives
			// 100.
			int newValue = this.Value + value;
			if (newValue < this.Minimum)
			{
				newValue = this.Minimum;
			}
			if (newValue > this.Maximum)
			{
				newValue = this.Maximum;
			}
			this.Value = newValue;
		}

		#region Security
		internal XRibbonProgressBar SpecialAccess
		{
			get { return (XRibbonProgressBar)this.XRibbonElement; }
		}

		internal SharedProgressBar SharedAccess
		{
			get { return (SharedProgressBar)this.SharedItem; }
		}
		#endregion
	}
}
