/*
 * A plain holder for a kind string, an int index, and prefix and suffix strings, with no logic.
 * Unset strings stay null and Index starts at 0; LinkInfo keeps one in its Target property.
 */
using System;

namespace GrapeCity.Documents.Excel.Drawing
{
	internal class LinkTarget2
	{
		public string Kind
		{
			get
			{
				return this.kind;
			}
			set
			{
				this.kind = value;
			}
		}

		public int Index
		{
			get
			{
				return this.index;
			}
			set
			{
				this.index = value;
			}
		}

		public string Prefix
		{
			get
			{
				return this.prefix;
			}
			set
			{
				this.prefix = value;
			}
		}

		public string Suffix
		{
			get
			{
				return this.suffix;
			}
			set
			{
				this.suffix = value;
			}
		}

		private string kind;

		private int index;

		private string prefix;

		private string suffix;
	}
}
