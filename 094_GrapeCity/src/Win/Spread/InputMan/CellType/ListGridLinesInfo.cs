namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;
    using System.Drawing;
    using System.Runtime.Serialization;
    using GrapeCity.Win.Spread.InputMan;

	/// <summary>
	/// Specifies a collection of lines that bind to a list GridLines.
	/// </summary>
	[Serializable]
    [System.ComponentModel.TypeConverter(typeof(ListGridLineConverter))]
    [System.ComponentModel.Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.ListGridLinesEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.Drawing.Design.UITypeEditor))]
    [System.ComponentModel.MergableProperty(false)]
	public class ListGridLinesInfo : ISerializable
	{
		private Line _horizontalLines =
			new Line(LineStyle.None, System.Drawing.SystemColors.ControlDark);
		private Line _verticalLines =
			new Line(LineStyle.Single, System.Drawing.SystemColors.ControlDark);

		public ListGridLinesInfo(){}

        const int _saveVersion = 1;

		/// <summary>
		/// Gets or sets the horizontal line to display.
		/// </summary>
		[SRCategory("Category.Appearance")]
		[SRDescription("ListGridLines.HorizontalLine")]
		public Line HorizontalLines
		{
			get
			{
				return _horizontalLines;
			}

			set
			{
				if ( _horizontalLines != value )
				{
					_horizontalLines = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the vertical line to display.
		/// </summary>
		[SRCategory("Category.Appearance")]
		[SRDescription("ListGridLines.VerticalLine")]
		public Line VerticalLines
		{
			get
			{
				return _verticalLines;
			}

			set
			{
				if ( VerticalLines != value )
				{
					_verticalLines = value;
				}
			}
		}
		

		/// <summary>
		/// Returns a value indicating whether the <see cref="VerticalLines"/> property should be persisted.
		/// </summary>
		/// <returns><strong>True</strong> if the <see cref="VerticalLines"/> property should be persisted; otherwise, <strong>false</strong>.</returns>
		protected bool ShouldSerializeVerticalLines()
		{
			// This default must match the initializer of _verticalLines and ResetVerticalLines, or
			// the designer will persist an unchanged value.
			return !(VerticalLines.Equals(new  Line(LineStyle.Single, SystemColors.ControlDark)));
		}

		/// <summary>
		/// Resets the <see cref="VerticalLines"/> property to its default value.
		/// </summary>
		public void ResetVerticalLines()
		{
			VerticalLines = new Line(LineStyle.Single, SystemColors.ControlDark);
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="HorizontalLines"/> property should be persisted.
		/// </summary>
		/// <returns><strong>True</strong> if the <see cref="HorizontalLines"/> property should be persisted; otherwise, <strong>false</strong>.</returns>
		protected bool ShouldSerializeHorizontalLines()
		{
			// This default must match the initializer of _horizontalLines and
			// ResetHorizontalLines; horizontal lines are off by default while vertical lines are
			// single.
			return !(HorizontalLines.Equals(new Line(LineStyle.None, SystemColors.ControlDark)));
		}

		/// <summary>
		/// Resets the <see cref="HorizontalLines"/> property to its default value.
		/// </summary>
		public void ResetHorizontalLines()
		{
			HorizontalLines = new Line(LineStyle.None, SystemColors.ControlDark);
		}

        /// <summary>
        /// Compares color and style field by field against a fresh instance, so it tracks the
        /// initializers without relying on Line.Equals.
        /// </summary>
        internal static bool IsDefaule(ListGridLinesInfo gridLines)
		{
			ListGridLinesInfo defaultGridLines = new ListGridLinesInfo();
			if (defaultGridLines.HorizontalLines.Color == gridLines.HorizontalLines.Color &&
                defaultGridLines.HorizontalLines.Style == gridLines.HorizontalLines.Style &&
				defaultGridLines.VerticalLines.Color == gridLines.VerticalLines.Color &&
                defaultGridLines.VerticalLines.Style == gridLines.VerticalLines.Style)
			{
				return true;
			}
			return false;
		}

        internal object Clone()
        {
            ListGridLinesInfo newInfo = new ListGridLinesInfo();
            // Each Line is cloned so that later edits to the copy do not change this instance.
            newInfo.HorizontalLines = HorizontalLines.Clone() as Line;
            newInfo.VerticalLines = VerticalLines.Clone() as Line;
            return newInfo;
        }

        internal void InitializeEditingControl(ListGridLines gridLines)
		{
            // A value equal to the default is not copied; the editing control is reset instead, so
            // it takes its own default rather than this instance's Line.
            if (this.ShouldSerializeHorizontalLines())
            {
                // The same Line instance is assigned, so the editing control and this object share
                // it.
                gridLines.HorizontalLines = HorizontalLines;
            }
            else
            {
                gridLines.ResetHorizontalLines();
            }

            if (this.ShouldSerializeVerticalLines())
            {
                gridLines.VerticalLines = VerticalLines;
            }
            else
            {
                gridLines.ResetVerticalLines();
            }
        }

        #region ISerializable メンバ
        protected ListGridLinesInfo(SerializationInfo info,
                                    StreamingContext context)
        {
            // The version is read so the key must exist in the stream, but it does not change how
            // the two lines are restored.
            int version = info.GetInt32("ListGridLinesInfo_saveVersion");
            _horizontalLines = (Line)info.GetValue("_horizontalLines",
                                            typeof(Line));
            _verticalLines = (Line)info.GetValue("_verticalLines",
                                            typeof(Line));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The key names written here must match those read by the serialization constructor
            // exactly.
            info.AddValue("ListGridLinesInfo_saveVersion", _saveVersion);
            info.AddValue("_horizontalLines", this._horizontalLines);
            info.AddValue("_verticalLines", this._verticalLines);
        }

        #endregion
    }
}
