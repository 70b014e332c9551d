/*
 * Holds one optional ActionBase2 per named event slot, eleven slots from Open to Cancel, each a
 * plain get/set pair with no checks. Every slot starts null. ElementStyle creates one ActionSet
 * per instance and exposes it without a setter, so callers fill slots on that object instead of
 * swapping the whole set.
 */
namespace GrapeCity.Documents.Excel
{
    internal class ActionSet
    {
        public ActionBase2 Open
        {
            get { return open; }
            set { open = value; }
        }
        private ActionBase2 open;

        public ActionBase2 Close
        {
            get { return close; }
            set { close = value; }
        }
        private ActionBase2 close;

        public ActionBase2 Click
        {
            get { return click; }
            set { click = value; }
        }
        private ActionBase2 click;

        public ActionBase2 Hover
        {
            get { return hover; }
            set { hover = value; }
        }
        private ActionBase2 hover;

        public ActionBase2 Focus
        {
            get { return focus; }
            set { focus = value; }
        }
        private ActionBase2 focus;

        public ActionBase2 Blur
        {
            get { return blur; }
            set { blur = value; }
        }
        private ActionBase2 blur;

        /// <summary>
        /// Slots are typed as ActionBase2, so any subclass, such as SubmitFormAction,
        /// ResetFormAction or TextAction, fits any slot; nothing here pairs a slot with a
        /// particular subclass.
        /// </summary>
        public ActionBase2 Submit
        {
            get { return submit; }
            set { submit = value; }
        }
        private ActionBase2 submit;

        public ActionBase2 Reset
        {
            get { return reset; }
            set { reset = value; }
        }
        private ActionBase2 reset;

        public ActionBase2 Error
        {
            get { return error; }
            set { error = value; }
        }
        private ActionBase2 error;

        public ActionBase2 Success
        {
            get { return success; }
            set { success = value; }
        }
        private ActionBase2 success;

        public ActionBase2 Cancel
        {
            get { return cancel; }
            set { cancel = value; }
        }
        private ActionBase2 cancel;

    }
}
