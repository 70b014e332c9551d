using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>An object with a name, which a named collection finds it by.</summary>
    public interface INamedObject
    {
        string Name { get; set; }
    }

    /// <summary>What a validator does when a control's value is validated: notify (tip, line, balloon) or process the value.</summary>
    internal abstract class ValidateAction : INamedObject
    {
        [DefaultValue("")]
        public string Name { get; set; } = string.Empty;

        /// <summary>Acts on the result of a validation.</summary>
        protected abstract void DoAction(ValidateContext context);

        /// <summary>Undoes what the action shows, when the control is validated again or left.</summary>
        protected virtual void ResetAction(ValidateContext context)
        {
        }

        internal void InternalDoAction(ValidateContext context)
        {
            DoAction(context);
        }

        internal void InternalResetAction(ValidateContext context)
        {
            ResetAction(context);
        }
    }
}

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>The validate actions of a validator or of one control, run in order, found by name.</summary>
    internal class ValidateActionCollection : NamedObjectCollection<ValidateAction>
    {
        public ValidateActionCollection()
        {
        }
    }
}
