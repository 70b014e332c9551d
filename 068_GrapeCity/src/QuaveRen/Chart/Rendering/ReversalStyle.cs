/*
 * Reversal settings: an amount whose kind, Absolute or Percentage, is given by AmountType, plus a
 * main and a secondary line. The defaults are Percentage and 1. The two are set independently, so
 * changing the kind does not change the amount.
 */
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Rendering {
	internal class ReversalStyle : ElementStyle {
		internal enum ReversalAmountType {
			Absolute,
			Percentage
		}

		private ReversalAmountType amountType = ReversalAmountType.Percentage;
		public ReversalAmountType AmountType {
			get {
				return amountType;
			}
			set {
				amountType = value;
			}
		}

		private float amount = 1f;
		public float Amount {
			get {
				return amount;
			}
			set {
				amount = value;
			}
		}

		private Line mainLine;
		public Line MainLine {
			get { return mainLine; }
			set { mainLine = value; }
		}

		private Line secondaryLine;
		public Line SecondaryLine {
			get { return secondaryLine; }
			set { secondaryLine = value; }
		}
	}
}
