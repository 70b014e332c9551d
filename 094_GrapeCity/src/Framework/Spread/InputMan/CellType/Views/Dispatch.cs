/*
 * Builds a chain of processing units joined by delegates. Each unit's Import runs InnerProcess,
 * which by default passes the message to whatever is subscribed to Export. The pipe wires pump,
 * process filter, processor, notify filter and notifier in that order, so a message exported by
 * the pump travels through each stage unless one stops it. Filters stop a message when Cancel is
 * set. The processor and notifier run a pre-hook that can cancel, then their main handlers, then
 * the later stages, then a post-hook; the post-hook therefore runs only after every later stage
 * has finished.
 */
using System.ComponentModel;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views {
    internal abstract class DispatchingElementMessageProcessUnit {
        public DispatchingElementMessageProcessUnit() {
            // Import is made once per unit as a delegate to InternalImport; adding it to another
            // unit's Export is what links two units. The sending unit passed as the first argument
            // is ignored.
            this.Import = new DispatchingElementMessageProcessEventHandler(this.InternalImport);
        }
        private void InternalImport(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m) {
            this.InnerProcess(m);
        }
        /// <summary>
        /// Forwards to the next unit only when Export has a subscriber; the pipe subscribes nothing
        /// to the notifier's Export, so a message stops there unless outside code subscribes.
        /// </summary>
        protected virtual void InnerProcess(DispatchingElementMessage m) {
            if (this.Export != null) {
                this.Export(this, m);
            }
        }
        /// <summary>
        /// A field, not an event; adding it to another unit's Export copies the delegate, so
        /// replacing the field later does not change links already made.
        /// </summary>
        internal DispatchingElementMessageProcessEventHandler Import;
        internal event DispatchingElementMessageProcessEventHandler Export;
    }

    internal abstract class DispatchingElementMessagePump : DispatchingElementMessageProcessUnit {
        public abstract void Post(DispatchingElementMessage m);
        public abstract void Send(DispatchingElementMessage m);

        /// <summary>
        /// Registered once, when the type is first initialized.
        /// </summary>
        public static ElementMessage RunPumpMessage =
            ViewSystem.ElementMessageManager.Register("RunPump");

    }

    internal sealed class DispatchingElementMessageFilter : DispatchingElementMessageProcessUnit {
        protected override void InnerProcess(DispatchingElementMessage m) {
            // A new CancelEventArgs is made for each message, so a cancel never carries over to
            // the next one. Every Filter subscriber runs in turn, and a later one can clear Cancel
            // after an earlier one set it; only the final value decides.
            CancelEventArgs e = new CancelEventArgs();
            if (this.Filter != null) {
                this.Filter(this, m, e);
            }
            if (e.Cancel) {
                return;
            }
            base.InnerProcess(m);
        }
        public event CancelDispatchingElementMessageProcessEventHandler Filter;
    }

    internal sealed class DispatchingElementMessageProcessor : DispatchingElementMessageProcessUnit {
        /// <summary>
        /// Order is PreProcess, Process, the later stages (notify filter and notifier), then
        /// PostProcess. Cancel set in PreProcess skips the other three.
        /// </summary>
        protected override void InnerProcess(DispatchingElementMessage m) {
            CancelEventArgs e = new CancelEventArgs();
            if (this.PreProcess != null) {
                this.PreProcess(this, m, e);
            }
            if (e.Cancel) {
                return;
            }
            if (this.Process != null) {
                this.Process(this, m);
            }
            base.InnerProcess(m);
            if (this.PostProcess != null) {
                this.PostProcess(this, m);
            }
        }
        public event CancelDispatchingElementMessageProcessEventHandler PreProcess;
        public event DispatchingElementMessageProcessEventHandler Process;
        public event DispatchingElementMessageProcessEventHandler PostProcess;
    }

    internal sealed class DispatchingElementMessageNotifier : DispatchingElementMessageProcessUnit {
        /// <summary>
        /// Same shape as the processor: a cancel in PreNotify skips Notify, any further stage and
        /// PostNotify.
        /// </summary>
        protected override void InnerProcess(DispatchingElementMessage m) {
            CancelEventArgs e = new CancelEventArgs();
            if (this.PreNotify != null) {
                this.PreNotify(this, m, e);
            }
            if (e.Cancel) {
                return;
            }
            if (this.Notify != null) {
                this.Notify(this, m);
            }
            base.InnerProcess(m);
            if (this.PostNotify != null) {
                this.PostNotify(this, m);
            }
        }
        public event CancelDispatchingElementMessageProcessEventHandler PreNotify;
        public event DispatchingElementMessageProcessEventHandler Notify;
        public event DispatchingElementMessageProcessEventHandler PostNotify;
    }

    internal sealed class DispatchingElementMessagePipe {
        private DispatchingElementMessagePump _pump;

        private DispatchingElementMessageFilter _processFilter;
        private DispatchingElementMessageProcessor _processor;

        private DispatchingElementMessageFilter _notifyFilter;
        private DispatchingElementMessageNotifier _notifier;

        /// <summary>
        /// The pump is dereferenced at once, so it must not be null. The chain is fixed here;
        /// callers attach handlers to each stage's events through the properties below.
        /// </summary>
        internal DispatchingElementMessagePipe(DispatchingElementMessagePump pump) {
            this._pump = pump;

            this._processFilter = new DispatchingElementMessageFilter();
            this._processor = new DispatchingElementMessageProcessor();

            this._notifyFilter = new DispatchingElementMessageFilter();
            this._notifier = new DispatchingElementMessageNotifier();

            // Each += adds the next unit's Import delegate, joining pump to process filter and so
            // on down to the notifier.
            this._pump.Export += this._processFilter.Import;
            this._processFilter.Export += this._processor.Import;
            this._processor.Export += this._notifyFilter.Import;
            this._notifyFilter.Export += this._notifier.Import;
        }

        public DispatchingElementMessagePump Pump {
            get { return this._pump; }
        }

        public DispatchingElementMessageFilter ProcessFilter {
            get { return this._processFilter; }
        }

        public DispatchingElementMessageProcessor Processor {
            get { return this._processor; }
        }

        public DispatchingElementMessageFilter NotifyFilter {
            get { return this._notifyFilter; }
        }

        public DispatchingElementMessageNotifier Notifier {
            get { return this._notifier; }
        }
    }
}
