/*
 * Immutable value holding a command's visible, enabled and latched flags; the shorter constructors
 * fill each omitted flag with true.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Actions
{
    public struct CommandState
    {
        private bool visible, latched, enabled;
        /// <summary>
        /// Parameters run visible, enabled, latched, which differs from the field order above.
        /// </summary>
        public CommandState(bool visible, bool enabled, bool latched)
        {
            this.visible = visible;
            this.enabled = enabled;
            this.latched = latched;
        }

        public CommandState(bool enabled, bool latched) : this(true, enabled, latched) { }
        public CommandState(bool latched) : this(true, true, latched) { }

        public bool Visible { get { return this.visible; } }
        public bool Latched { get { return this.latched; } }
        public bool Enabled { get { return this.enabled; } }

        /// <summary>
        /// Returns an all-false state whatever this instance holds; default(CommandState) yields
        /// the same values.
        /// </summary>
        public CommandState Hidden { get { return new CommandState(false, false, false); } }
    }
}
