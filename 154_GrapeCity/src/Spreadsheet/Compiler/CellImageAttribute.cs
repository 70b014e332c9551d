using System;

#if INTERNAL_COMPILER
namespace GrapeCity.Spreadsheet.Compiler
#else
namespace GrapeCity.Spreadsheet
#endif
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class CellImageAttribute : Attribute
    {
        private string _member;
        private bool _isField;
        public CellImageAttribute(string member, bool isField = false)
        {
            Member = member;
            IsField = isField;
        }

        public string Member
        {
            get => _member;
            private set => _member = value;
        }

        public bool IsField
        {
            get => _isField;
            private set => _isField = value;
        }
    }
}
