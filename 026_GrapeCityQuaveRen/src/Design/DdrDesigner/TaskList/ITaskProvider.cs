using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TaskList
{
    internal interface ITaskProvider : IDisposable
    {
        #region Properties

        /// <summary>
        /// How the task items will be enumerated by the task list. The provider can enumerate them or through some utility
        /// class like HybridArrayList.
        /// </summary>
        IEnumerator TaskItems { get; }

        /// <summary>
        /// The list of subcategories. This list is merged into the filter applied on the tasks and new subcategories are appended.
        /// The subcategory index has to map to the task's subcategory index field
        /// </summary>
        string[] SubcategoryList { get; }

        #endregion Properties
    }

    /// <summary>
    /// Values are explicit and do not follow declaration order: Comments is 20 while CodeSense is
    /// 30. A value's number never follows from its position, so keep the numbers when adding
    /// members.
    /// </summary>
    internal enum TaskCategory
    {
        All = 1,
        BuildCompile = 10,
        CodeSense = 30,
        Comments = 20,
        Html = 70,
        Miscellaneous = 60,
        Shortcuts = 40,
        User = 50,
    }
}
