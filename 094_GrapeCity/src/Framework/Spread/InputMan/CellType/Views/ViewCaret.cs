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

    /// <summary>Where a tip assistant's tip stands: hidden, waiting for its delay, or showing.</summary>
    internal enum TipState { Hide, Pending, Show }

    /// <summary>
    /// Shows a tip with some content next to its owner, and hides it. With a DelayInterval the tip
    /// shows that many milliseconds after Show; with a DisplayInterval it hides itself after
    /// showing that long (0: at once, and until hidden).
    /// </summary>
    internal class TipAssistant : Assistant
    {
        private readonly Tip _tip;
        private System.Windows.Forms.Timer _timer;
        private TipState _tipState = TipState.Hide;

        public TipAssistant(IElement owner, Tip tip) : base(owner)
        {
            _tip = tip ?? throw new ArgumentNullException(nameof(tip));
        }

        public Tip Tip => _tip;

        public bool IsShowing => _tip.IsShowing;

        public int DelayInterval { get; set; }

        public int DisplayInterval { get; set; }

        public TipState TipState => _tipState;

        public void Show(IElement content)
        {
            StopTimer();
            _tipState = TipState.Pending;
            if (DelayInterval > 0)
                StartTimer(DelayInterval, delegate { ShowNow(content); });
            else
                ShowNow(content);
        }

        public void Hide()
        {
            StopTimer();
            _tipState = TipState.Hide;
            if (_tip.HasFrame)
                _tip.Hide();
        }

        private void ShowNow(IElement content)
        {
            _tipState = TipState.Show;
            _tip.Show(content);
            if (DisplayInterval > 0)
                StartTimer(DisplayInterval, Hide);
        }

        private void StartTimer(int interval, Action action)
        {
            _timer = new System.Windows.Forms.Timer();
            _timer.Interval = interval;
            _timer.Tick += delegate
            {
                StopTimer();
                action();
            };
            _timer.Start();
        }

        private void StopTimer()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }
        }
    }
}
