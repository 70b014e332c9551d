/*
 * Mirrors a caret face and a point, held for one InteractiveVisual, onto the caret of that
 * visual's container while the visual has keyboard focus. The constructor hooks the owner's focus,
 * location, size and b events. Whenever Face or Position is set, focus is gained or the size
 * changes, UpdateCaret converts the point with PointVisualToContainer and writes it and the face
 * to owner.Container.Caret. Ancestor visuals up to the first IElementContainer are also watched,
 * so moving a parent moves the caret. Losing focus, a container change or disposal clears the
 * caret to a null face and Point.Empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Framework.Views;

internal sealed class CaretTracker : IDisposable {
	CaretFace face;

	Point position;

	InteractiveVisual owner;

	IElementContainer container;

	List<Visual> ancestors;

	public CaretFace Face {
		get {
			return face;
		}
		set {
			face = value;
			if (owner.IsKeyboardFocused) {
				this.UpdateCaret();
			}
		}
	}

	public Point Position {
		get {
			return position;
		}
		set {
			position = value;
			if (owner.IsKeyboardFocused) {
				this.UpdateCaret();
			}
		}
	}

	public CaretTracker(InteractiveVisual element, Point point, CaretFace face) {
		ancestors = new List<Visual>();
		owner = element;
		element.GotFocus += this.OnOwnerGotFocus;
		element.LostFocus += this.OnOwnerLostFocus;
		((AttachedProps)element).b += this.OnContainerChanged;
		element.LocationChanged += this.OnLocationChanged;
		element.SizeChanged += this.OnSizeChanged;
		this.face = face;
		position = point;
		// Run once here so the ancestor list and the container field are filled before any event
		// arrives.
		this.OnContainerChanged(element, EventArgs.Empty);
	}

	void AttachAncestors() {
		IElement element = owner.Parent;
		// Stops at the first IElementContainer, so only visuals between the owner and its
		// container are watched; non-Visual elements are passed over but the walk continues.
		while (element != null && !(element is IElementContainer)) {
			if (element is Visual) {
				ancestors.Add(element as Visual);
				(element as Visual).LocationChanged += this.OnLocationChanged;
			}
			element = element.Parent;
		}
	}

	void DetachAncestors() {
		for (int i = 0; i < ancestors.Count; i++) {
			ancestors[i].LocationChanged -= this.OnLocationChanged;
		}
		ancestors.Clear();
	}

	void OnContainerChanged(object sender, EventArgs e) {
		this.DetachAncestors();
		this.AttachAncestors();
		// The previous container's caret is cleared whether or not the owner had focus, so no
		// caret is left behind after a move.
		if (container != null) {
			container.Caret.Face = null;
			container.Caret.Position = Point.Empty;
		}
		container = null;
		if (owner.Parent != null) {
			container = owner.Container;
		}
	}

	void OnLocationChanged(object sender, EventArgs e) {
		if (owner.IsKeyboardFocused) {
			owner.Container.Caret.Position = owner.PointVisualToContainer(position);
		}
	}

	void OnSizeChanged(object sender, EventArgs e) {
		if (owner.IsKeyboardFocused) {
			this.UpdateCaret();
		}
	}

	void OnOwnerGotFocus(object sender, EventArgs e) {
		this.UpdateCaret();
	}

	void OnOwnerLostFocus(object sender, EventArgs e) {
		if (!owner.IsKeyboardFocused) {
			owner.Container.Caret.Face = null;
			owner.Container.Caret.Position = Point.Empty;
		}
	}

	void UpdateCaret() {
		Point pt = owner.PointVisualToContainer(position);
		if (owner.Container.Caret.Position != pt) {
			owner.Container.Caret.Position = pt;
		}
		// Faces are compared by reference and positions by value, so unchanged values are not
		// written again.
		if (!object.ReferenceEquals(owner.Container.Caret.Face, face)) {
			owner.Container.Caret.Face = face;
		}
	}

	public void Dispose() {
		if (owner.IsKeyboardFocused) {
			owner.Container.Caret.Face = null;
			owner.Container.Caret.Position = Point.Empty;
		}
		owner.GotFocus -= this.OnOwnerGotFocus;
		owner.LostFocus -= this.OnOwnerLostFocus;
		owner.LocationChanged -= this.OnLocationChanged;
		((AttachedProps)owner).b -= this.OnContainerChanged;
		owner.SizeChanged -= this.OnSizeChanged;
	}
}
