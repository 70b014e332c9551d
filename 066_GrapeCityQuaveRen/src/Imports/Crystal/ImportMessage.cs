using SR = GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Imports.Crystal
{
    /// <summary>
    /// Encapsulates a message and its severity to be stored in the conversion messages stack/list.
    /// </summary>
    internal sealed class ImportMessage
    {
        private readonly MessageSeverity _severity;
        private readonly string _message;

        public ImportMessage(MessageSeverity severity, string message)
        {
            _severity = severity;
            _message = message;
        }

        public MessageSeverity Severity
        {
            get { return _severity; }
        }

        public string Message
        {
            get { return _message; }
        }
    }

    #region Line classes
    //Holds converted value of the line.  Used for consolidating into left/right/top/bottom borders
    internal class CrystalLineConversion
    {
        public string SectionStart;
        public string SectionEnd;
        public float X1;
        public float X2;
        public float Y1;
        public float Y2;
        public string Name;
        public bool Visible;
        public float LineWeight;
        public System.Drawing.Color LineColor;        
        public SR.LineStyle LineStyle;
        public Border Border;
        /// <summary>
        /// Only applies when the line has zero width or zero height.
        /// </summary>
        public bool GrowToSection;  //Used to determine if a zero-width or zero-height line should be grown to fit the section
        public float Height; // Used for growing lines; also used for overriding height if growToSection is not on

        /// <summary>
        /// Creates a default instance of the Line, including both a default BorderConversion
        /// and default values
        /// </summary>
        public CrystalLineConversion()
        {
            SectionStart = "";
            SectionEnd = "";
            X1 = 0F;
            X2 = 0F;
            Y1 = 0F;
            Y2 = 0F;
            Name = "";
            Visible = true;
            LineColor = System.Drawing.Color.Black;
            this.Border = new Border();
            LineStyle = SR.LineStyle.Solid;
            GrowToSection = false;
            Height = 0F; 
        }
    }
    #endregion
}
