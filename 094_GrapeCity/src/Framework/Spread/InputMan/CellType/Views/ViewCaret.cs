using System;
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
    /// <summary>
    /// The caret of one view: its face and its position in the view's coordinates. While the view
    /// has the focus they are given to the caret device of the view's container.
    /// </summary>
    internal sealed class ViewCaret : IDisposable
    {
        private readonly View _owner;
        private CaretFace _face;
        private Point _position;

        public ViewCaret(View owner, Point position, CaretFace face)
        {
            _owner = owner ?? throw new ArgumentNullException(nameof(owner));
            _position = position;
            _face = face;
            _owner.GotFocus += OnOwnerFocusChanged;
            _owner.LostFocus += OnOwnerFocusChanged;
            Update();
        }

        public CaretFace CaretFace
        {
            get { return _face; }
            set
            {
                _face = value;
                Update();
            }
        }

        public Point CartPosition
        {
            get { return _position; }
            set
            {
                _position = value;
                Update();
            }
        }

        private void OnOwnerFocusChanged(object sender, EventArgs e)
        {
            Update();
        }

        /// <summary>Shows the caret in the container while the view is focused; hides it when the view loses the focus.</summary>
        private void Update()
        {
            CaretDevice caret = _owner.Container.Caret;
            if (caret == null)
                return;
            if (_owner.Focused)
            {
                caret.Face = _face;
                caret.Position = _owner.PointVisualToContainer(_position);
            }
            else if (caret.Face == _face)
            {
                caret.Face = null;
            }
        }

        public void Dispose()
        {
            _owner.GotFocus -= OnOwnerFocusChanged;
            _owner.LostFocus -= OnOwnerFocusChanged;
            if (_owner.Focused && _owner.Container.Caret != null && _owner.Container.Caret.Face == _face)
                _owner.Container.Caret.Face = null;
        }
    }

    /// <summary>Shows a tip with some content next to its owner, and hides it.</summary>
    internal class TipAssistant : Assistant
    {
        private readonly Tip _tip;

        public TipAssistant(IElement owner, Tip tip) : base(owner)
        {
            _tip = tip ?? throw new ArgumentNullException(nameof(tip));
        }

        public Tip Tip => _tip;

        public bool IsShowing => _tip.IsShowing;

        public void Show(IElement content)
        {
            _tip.Show(content);
        }

        public void Hide()
        {
            if (_tip.HasFrame)
                _tip.Hide();
        }
    }
}
