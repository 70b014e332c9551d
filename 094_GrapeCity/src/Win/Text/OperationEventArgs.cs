/*
 * Wraps the OperationContext of one action run so that the executor's ActionExecuting,
 * ActionExecuted, BeforeExecuteAction and AfterExecuteAction events can pass it to their handlers;
 * the context is set once at construction and only read afterwards.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.Win.Text
{
    /// <summary>
    /// 操作事件参数
    /// </summary>
    internal class OperationEventArgs : EventArgs
    {
        #region Field

        //操作上下文
        private OperationContext _operationContext;

        #endregion Field
        #region Constructor
        /// <summary>
        /// OperationEventArgs构造函数
        /// </summary>
        /// <param name="operationContext">
        /// OperationContext是对于一次运行的运行上下文
        /// </param>
        public OperationEventArgs(OperationContext operationContext)
        {
            // A null context is rejected here, so handlers can read OperationContext without a
            // null check.
            if (operationContext == null)
            {
                throw new ArgumentNullException("operationContext");
            }

            this._operationContext = operationContext;
        }
        #endregion Constructor
        #region Property
        /// <summary>
        /// 获取操作上下文
        /// </summary>
        public OperationContext OperationContext
        {
            get
            {
                return this._operationContext;
            }
        }
        #endregion Property
    }
}
