/*
 * Holds three style trees built by CreateEmptyTheme: an empty theme, a default theme and the
 * current theme. ApplyTheme loads a theme object into the current and default trees, or copies the
 * empty tree into both when the theme is null. Property changes of the current tree and font
 * changes of the attached control are raised as PropertyChanged. These notifications are held back
 * while an update is open and after disposal.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.Themes
{
    internal abstract class BaseThemeProvider : INotifyPropertyChanged, IDisposable
    {
        private Control cntrl;
        private int updater;
        public bool IsDisposed
        {
            get;
            private set;
        }

        public object InnerTheme
        {
            get;
            private set;
        }
        /// <summary>
        /// Called three times from the base constructor, so it runs before the derived constructor
        /// body, when that body's field assignments have not yet happened.
        /// </summary>
        protected abstract BaseStyle CreateEmptyTheme();

        protected BaseThemeProvider() : this(null) { }

        protected BaseThemeProvider(Control control)
        {
            Control = control;
            EmptyTheme = CreateEmptyTheme();
            DefaultTheme = CreateEmptyTheme();
            CurrentTheme = CreateEmptyTheme();
            CurrentTheme.PropertyChanged += OnPropertyChanged;
        }

        public BaseStyle EmptyTheme { get; }

        public BaseStyle DefaultTheme { get; private set; }

        public BaseStyle CurrentTheme {
            get;
            private set;
        }

        public void ApplyTheme(object newTheme)
        {
            if (IsDisposed)
                return;
            // The whole change is one update, so listeners get a single CurrentTheme notification
            // from the outermost EndUpdate instead of one per property. Both trees receive the
            // theme, so default comparisons follow it.
            BeginUpdate();
            InnerTheme = newTheme;
            if (newTheme == null)
            {
                CurrentTheme.Copy(EmptyTheme);
                DefaultTheme.Copy(EmptyTheme);
            }
            else
            {
                CurrentTheme.ApplyTheme(newTheme);
                DefaultTheme.ApplyTheme(newTheme);
            }
            EndUpdate();
        }

        public Control Control
        {
            get { return cntrl; }
            set
            {
                // Moves the FontChanged subscription from the old control to the new one.
                if (cntrl != value)
                {
                    if (cntrl != null)
                        cntrl.FontChanged -= OnControlFontChanged;
                    cntrl = value;
                    if (cntrl != null)
                        cntrl.FontChanged += OnControlFontChanged;
                }
            }
        }

        protected bool Updating
        {
            get
            {
                return updater > 0;
            }
        }

        public virtual void BeginUpdate()
        {
            updater++;
        }

        public virtual void EndUpdate()
        {
            // Only the call that brings the count back to zero raises CurrentTheme. An unmatched
            // call takes the count from 0 to -1, raises nothing, and is clamped back to 0.
            if (--updater == 0)
                OnPropertyChanged(this, new PropertyChangedEventArgs(nameof(CurrentTheme)));
            if (updater < 0)
                updater = 0;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!Updating && !IsDisposed)
                PropertyChanged?.Invoke(this, e);
        }

        private void OnControlFontChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(this, new PropertyChangedEventArgs("CurrentTheme"));
        }

        protected virtual void Dispose(bool disposing)
        {
            // Marks the provider disposed first, so no further notifications are raised, then
            // unhooks the events and disposes all three trees.
            if (disposing)
            {
                IsDisposed = true;
                if (CurrentTheme != null)
                {
                    CurrentTheme.PropertyChanged -= OnPropertyChanged;
                    CurrentTheme.Dispose();
                }
                if (Control != null)
                    Control.FontChanged -= OnControlFontChanged;
                DefaultTheme?.Dispose();
                EmptyTheme?.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
