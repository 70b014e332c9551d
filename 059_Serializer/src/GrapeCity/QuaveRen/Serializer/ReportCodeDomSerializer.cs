/*
 * Adjusts the component CodeDOM serializer for section reports. Deserialize empties
 * SectionReport.CurrentMasterReportQueue before the base serializer runs, so the queue starts
 * empty for each load. Serialize takes the base output and, while the report's IsSerializing flag
 * is set, makes sure it contains a MasterReport assignment, inserting one holding the report's
 * current MasterReport value if the base left it out.
 */
namespace GrapeCity.QuaveRen.Serializer
{
    #region Using Directives

    using System.CodeDom;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;
    using GrapeCity.QuaveRen.Design.ArDesigner;
    using GrapeCity.QuaveRen.SectionReportModel;

    #endregion

    public class ReportCodeDomSerializer : CodeDomSerializer
    {
        /// <summary>
        /// Property name both searched for in the base output and used for any inserted assignment.
        /// </summary>
        private static string MASTER_REPORT = "MasterReport";

        #region Serialization
        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            CodeDomSerializer baseSerializer = GetBaseSerializer(manager);
            SectionReport.CurrentMasterReportQueue.Clear();
            object instance = baseSerializer.Deserialize(manager, codeObject);
            return instance;
        }

        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeDomSerializer baseSerializer = GetBaseSerializer(manager);
            object codeExpression = baseSerializer.Serialize(manager, value);

            // The MasterReport check runs only when the base returned a statement collection and
            // the report is flagged as serializing.
            if (codeExpression is CodeStatementCollection && (value as SectionReport).IsSerializing)
            {
                bool containsMasterReport = false; ;
                CodeStatementCollection codeObject = codeExpression as CodeStatementCollection;
                foreach (CodeStatement statement in codeObject)
                {
                    if (statement is CodeAssignStatement)
                    {
                        CodeAssignStatement assignStatement = statement as CodeAssignStatement;
                        if (assignStatement.Left is CodePropertyReferenceExpression)
                        {
                            if ((assignStatement.Left as CodePropertyReferenceExpression).PropertyName == MASTER_REPORT)
                            {
                                containsMasterReport = true;
                                // One matching assignment is enough, so the scan stops at the
                                // first.
                                break;
                            }
                        }
                    }
                }

                if (!containsMasterReport)
                {
                    // The target comes from SerializeToExpression for the report itself, giving an
                    // assignment to its MasterReport property.
                    CodeAssignStatement assign = new CodeAssignStatement(
                        new CodePropertyReferenceExpression(this.SerializeToExpression(manager, value), MASTER_REPORT),
                        new CodePrimitiveExpression((value as SectionReport).MasterReport));
                    // Inserting at index 4 requires at least four statements already in the
                    // collection; with fewer, Insert throws ArgumentOutOfRangeException.
                    codeObject.Insert(4, assign);
                }
            }
            return codeExpression;
        }
        #endregion

        #region Utilities

        /// <summary>
        /// Same lookup as in the control serializer: the manager's CodeDomSerializer for Component.
        /// </summary>
        private CodeDomSerializer GetBaseSerializer(IDesignerSerializationManager manager)
        {
            return (CodeDomSerializer)manager.GetSerializer(typeof(Component),
                typeof(CodeDomSerializer));
        }

        #endregion
    }
}
