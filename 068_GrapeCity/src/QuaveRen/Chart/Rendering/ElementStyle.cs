/*
 * Base style with a name and a visibility flag. Name never holds null, and Clone makes a shallow
 * copy.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering {
	internal class ElementStyle {
		private string name = string.Empty;
		public string Name {
			get {
				return name;
			}
			set {
				if (value == null)
					value = string.Empty;
				name = value;
			}
		}

		private bool visible = true;
		public bool Visible {
			get {
				return visible;
			}
			set {
				visible = value;
			}
		}

		/// <summary>
		/// MemberwiseClone copies reference fields as references, so a clone shares its lines and
		/// backdrops with the source.
		/// </summary>
		public virtual ElementStyle Clone() {
			return MemberwiseClone() as ElementStyle;
		}
	}
}
