using System;
using System.Collections.Generic;


namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// Char boxes of the char mask cell type: editable, cloned only as one of the three box kinds.
    /// They have no format of their own (the char mask format is edited by CharMaskFormatTypeEditor),
    /// so no templates and no custom pattern.
    /// </summary>
    internal class CharMaskFieldTypesBuilder : BaseTypesBuilder<CharBoxInfo>
    {
        #region Fields

        private List<Type> _cloneableTypes = new List<Type>();

        #endregion

        public CharMaskFieldTypesBuilder()
        {
            _cloneableTypes.Add(typeof(InputBoxInfo));
            _cloneableTypes.Add(typeof(LiteralBoxInfo));
            _cloneableTypes.Add(typeof(SeparatorBoxInfo));
        }

        public override CollecitonAbility Ability
        {
            get { return base.Ability | CollecitonAbility.NoClone; }
        }

        public override List<Type> CloneableTypes
        {
            get
            {
                return _cloneableTypes;
            }
        }
    }
}
