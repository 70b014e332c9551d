/*
 * Pairs an integer index with an OoIntSettingD style, and Clone is a MemberwiseClone only, so the
 * style field is not cloned separately.
 */
using System;
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class BorderSpacing
	{
		private int index;

		private OoIntSettingD style = new OoIntSettingD();

		[System.ComponentModel.DefaultValue(0)]
		public int Index
		{
			get
			{
				return index;
			}
			set
			{
				index = value;
			}
		}

		[System.ComponentModel.DefaultValue(0)]
		public OoIntSettingD Style
		{
			get
			{
				return this.style;
			}
			set
			{
				this.style = value;
			}
		}

		public BorderSpacing Clone()
		{
			return (BorderSpacing)base.MemberwiseClone();
		}

		public BorderSpacing()
			: base()
		{
			// Index starts at 0 to match its DefaultValue attribute, which only describes a
			// default and does not assign it.
			index = 0;
		}
	}
}
