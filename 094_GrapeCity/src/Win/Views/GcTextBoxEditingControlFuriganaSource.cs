/*
 * Supplies the selection of editing controls known only by type name, reading their public
 * SelectionStart and SelectionLength through reflection. The constructor throws when either
 * property is missing or not an int, so every constructed instance holds both property infos. The
 * getters fall back to 0 when a property read fails.
 */
namespace GrapeCity.Win.Views
{
    using System;
    using System.Reflection;
    using System.Windows.Forms;
    
    internal class GcTextBoxEditingControlFuriganaSource : BaseFuriganaSource
    {
        private Control _textbox;
        private PropertyInfo _selectionStartPropertyInfo;
        private PropertyInfo _selectionLengthPropertyInfo;

        /// <summary>
        /// The base constructor has already run, so the host's events are wired before the lookups
        /// below.
        /// </summary>
        public GcTextBoxEditingControlFuriganaSource(Control hostControl) : base(hostControl)
        {
            Type type = hostControl.GetType();
            this._textbox = hostControl;

            // The binding flags limit the lookup to public instance properties. The type check
            // below rejects a property of any type other than int.
            PropertyInfo selectionStartPropertyInfo = type.GetProperty(
                "SelectionStart",
                BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public
            );
            if (selectionStartPropertyInfo != null && selectionStartPropertyInfo.PropertyType == typeof(int))
            {
                this._selectionStartPropertyInfo = selectionStartPropertyInfo;
            }
            else
            {
                throw new Exception("Can not get right property info from type.");
            }

            PropertyInfo selectionLengthPropertyInfo = type.GetProperty(
                "SelectionLength",
                BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public
            );
            if (selectionLengthPropertyInfo != null && selectionLengthPropertyInfo.PropertyType == typeof(int))
            {
                this._selectionLengthPropertyInfo = selectionLengthPropertyInfo;
            }
            else
            {
                throw new Exception("Can not get right property info from type.");
            }
        }

        /// <summary>
        /// Any exception from the property getter is swallowed and read as 0, which puts the
        /// tracked caret at the start of the text.
        /// </summary>
        protected override int SelectionStart
        {
            get
            {
                int selectionStart;

                if (this._selectionStartPropertyInfo != null && this._textbox != null)
                {
                    try
                    {
                        selectionStart = (int)_selectionStartPropertyInfo.GetValue(_textbox, null);
                    }
                    catch (Exception)
                    {
                        selectionStart = 0;
                    }
                }
                else
                {
                    return 0;
                }

                return selectionStart;
            }
        }

        /// <summary>
        /// Follows the same fallback as SelectionStart; a failed read gives a zero-length
        /// selection.
        /// </summary>
        protected override int SelectionLength
        {
            get
            {
                int selectionLength;

                if (this._selectionLengthPropertyInfo != null && this._textbox != null)
                {
                    try
                    {
                        selectionLength = (int)_selectionLengthPropertyInfo.GetValue(_textbox, null);
                    }
                    catch (Exception)
                    {
                        selectionLength = 0;
                    }
                }
                else
                {
                    return 0;
                }

                return selectionLength;
            }
        }
    }
}
