using System;
using System.IO;
using System.Threading;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Support;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Represents a section's edge spacing.
	/// </summary>
	public class Margins : ICloneable
	{
		private EventHandler changed;
        private float left = 1f;
        private float top = 1f;
        private float right = 1f;
        private float bottom = 1f;

		/// <summary>
		/// Initializes a new instance of the <see cref="Margins"/> class with default values.
		/// </summary>
		public Margins()
		{
		}

		/// <summary>
		/// Initializes the <see cref="Margins"/>.
		/// </summary>
		public Margins(float left, float top, float right, float bottom)
		{
			if (left >= 0)
				this.left = left;
			else
                throw new ArgumentException(ResourceStrings.GetString(38394));

			if (top >= 0)
				this.top = top;
			else
                throw new ArgumentException(ResourceStrings.GetString(38357));

			if (right >= 0)
				this.right = right;
			else
                throw new ArgumentException(ResourceStrings.GetString(43565));

			if (bottom >= 0)
				this.bottom = bottom;
			else
                throw new ArgumentException(ResourceStrings.GetString(43527));
		}

		internal bool WriteBinary(BinaryWriter bw, short sectionVersion)
		{
			// Version 3 and later store the four values as raw inches in single-precision floats.
			// Older versions store them as Int32 twips, so the reader must pick the same branch
			// for the same version or the stream falls out of alignment.
			if (sectionVersion >= 3)
			{
				bw.Write(left);
				bw.Write(top);
				bw.Write(right);
				bw.Write(bottom);
			}
			else
			{
				bw.Write(Globals.InchesToTwips(left));
				// Top and bottom go through the rounded conversion and left and right through the
				// plain one. ReadBinary mirrors this pairing field by field, so keep both methods
				// in step.
				bw.Write(Globals.RoundedInchesToTwips(top));
				bw.Write(Globals.InchesToTwips(right));
				bw.Write(Globals.RoundedInchesToTwips(bottom));
			}

			return true;
		}

		/// <summary>
		/// Reads fields in the same order as WriteBinary: left, top, right, bottom. No negative
		/// check is made here, unlike the constructor and setters.
		/// </summary>
		internal bool ReadBinary(BinaryReader br, short sectionVersion)
		{
			if (sectionVersion >= 3)
			{
				left = br.ReadSingle();
				top = br.ReadSingle();
				right = br.ReadSingle();
				bottom = br.ReadSingle();
			}
			else
			{
				left = Globals.TwipsToInches(br.ReadInt32());
				top = Globals.RoundedTwipsToInches(br.ReadInt32());
				right = Globals.TwipsToInches(br.ReadInt32());
				bottom = Globals.RoundedTwipsToInches(br.ReadInt32());
			}

			return true;
		}

		/// <summary>
		/// Gets or sets the left margin.
		/// </summary>
		/// <value>The left.</value>
		[System.ComponentModel.DefaultValue(1f)]
		public float Left
		{
			get { return left; }
			set
			{
				if (value < 0)
					throw new ArgumentException(ResourceStrings.GetString(43600));
				// The new value is stored and Changed is raised even when it equals the old one.
				left = value;
				OnMarginsModified();
			}
		}

		/// <summary>
		/// Gets or sets the top margin.
		/// </summary>
		/// <value>The top.</value>
		[System.ComponentModel.DefaultValue(1f)]
		public float Top
		{
			get { return top; }
			set
			{
				if (value < 0)
					throw new ArgumentException(ResourceStrings.GetString(43691));
				top = value;
				OnMarginsModified();
			}
		}

		/// <summary>
		/// Gets or sets the right margin.
		/// </summary>
		/// <value>The right.</value>
		[System.ComponentModel.DefaultValue(1f)]
		public float Right
		{
			get { return right; }
			set
			{
				if (value < 0)
					throw new ArgumentException(ResourceStrings.GetString(43651));
				right = value;
				OnMarginsModified();
			}
		}

		/// <summary>
		/// Gets or sets the bottom margin.
		/// </summary>
		/// <value>The bottom.</value>
		[System.ComponentModel.DefaultValue(1f)]
		public float Bottom
		{
			get { return bottom; }
			set
			{
				if (value < 0)
					throw new ArgumentException(ResourceStrings.GetString(43739));
				bottom = value;
				OnMarginsModified();
			}
		}

		/// <summary>
		/// Occurs when the margins change.
		/// </summary>
		public event EventHandler Changed
		{
			add
			{
				EventHandler eh, eh1;
				// Lock-free add: retry until no other thread has replaced the handler list between
				// the read and the swap.
				do
				{
					eh = changed;
					eh1 = (EventHandler)Delegate.Combine(eh, value);
				} while (eh != Interlocked.CompareExchange(ref changed, eh1, eh));
			}
			remove
			{
				EventHandler eh, eh1;
				do
				{
					eh = changed;
					eh1 = (EventHandler)Delegate.Remove(eh, value);
				} while (eh != Interlocked.CompareExchange(ref changed, eh1, eh));
			}
		}

		private void OnMarginsModified()
		{
			// The field is read twice, so a handler removed on another thread between the check
			// and the call can leave it null here.
			if (changed != null)
			{
				changed(this, EventArgs.Empty);
			}
		}

		#region ICloneable Members

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>A copy of this instance.</returns>
		public object Clone()
		{
			// Goes through the validating constructor, so a negative value loaded by ReadBinary
			// makes Clone throw.
			return new Margins(left, top, right, bottom);
		}

		#endregion ICloneable Members

		/// <summary>
		/// Determines whether the specified object holds the same margins.
		/// </summary>
		public override bool Equals(object obj)
		{
			var m = obj as Margins;
			if (m != null)
			{
				// Exact float comparison, so values that differ only by rounding after a twips
				// round trip are not equal.
				return left == m.left && top == m.top && right == m.right &&
					bottom == m.bottom;
			}

			return false;
		}
	}
}
