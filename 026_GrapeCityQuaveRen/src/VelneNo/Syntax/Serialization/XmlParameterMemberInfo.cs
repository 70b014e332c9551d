/*
 * Adapts a parameter member for XML serialization. While it is bound to an owner, every property
 * reads from that owner and writes through to it. While it is unbound, it keeps values in private
 * fields, which a serializer fills through the setters after using the parameterless constructor.
 * FixupReferences then binds the owner and pushes the stored values into it, and Load does the
 * reverse by copying the owner's current values into the fields. Properties that equal their
 * DefaultValue are left out of XmlSerializer output.
 */
using System.Xml.Serialization;
using System.ComponentModel;
using VelneNo.Syntax.CodeCompletion;
using VelneNo.Common;

namespace VelneNo.Syntax.Serialization
{
    internal class XmlParameterMemberInfo : ISerializationInfo
    {
        private IParameterMember owner;

        public XmlParameterMemberInfo()
        {}
        
        public XmlParameterMemberInfo(IParameterMember owner)
        {
            this.owner = owner;
        }
        
        #region ISerializationInfo Members

        public virtual void FixupReferences(object owner)
        {
            // The owner is bound first so that the property setters below forward each stored
            // field to it; with the assignments first, they would only rewrite the fields. The
            // cast throws InvalidCastException if owner is not an IParameterMember.
            this.owner = (IParameterMember)owner;
            // Save the values to properties.
            this.Name = this.name;
            this.Description = this.description;
            this.Qualifier = this.qualifier;
            this.DataType = this.dataType;
            this.Modifiers = this.modifiers;
        }

        /// <summary>
        /// Snapshots the owner's current values into the fields so they stay available after the
        /// owner is gone. Without an owner it does nothing, since the getters would just return the
        /// fields.
        /// </summary>
        public virtual void Load()
        {
            // Check whether the owner has been initialized already.
            if (this.owner == null)
                return;
            // Save the values to fields.
            this.name = this.Name;
            this.description = this.Description;
            this.qualifier = this.Qualifier;
            this.dataType = this.DataType;
            this.modifiers = this.Modifiers;
        }

        #endregion

        /// <summary>
        /// Unbound storage starts empty so that a fresh instance reports the same values its
        /// DefaultValue attributes declare and writes none of them.
        /// </summary>
        private string name = string.Empty;

        private string description = string.Empty;

        private string qualifier = string.Empty;

        private string dataType = string.Empty;

        /// <summary>
        /// Starts at None to match the DefaultValue on Modifiers.
        /// </summary>
        private ParameterModifer modifiers = ParameterModifer.None;

        #region Properties

        [DefaultValue("")]
        public string Name
        {
            get
            {
                // While bound, the owner is the only source; the field can lag behind if the owner
                // was changed directly since the last Load or set.
                return this.owner != null ? this.owner.Name : this.name;
            }
            set
            {
                // The field is written even when bound, so it always holds the last value set
                // through this wrapper.
                this.name = value;
                if (this.owner != null)
                    this.owner.Name = value;
            }
        }
        
        [DefaultValue("")]
        public string Description
        {
            get
            {
                return this.owner != null ? this.owner.Description : this.description;
            }
            set
            {
                this.description = value;
                if (this.owner != null)
                    this.owner.Description = value;
            }
        }
        
        [DefaultValue("")]
        public string Qualifier
        {
            get
            {
                return this.owner != null ? this.owner.Qualifier : this.qualifier;
            }
            set
            {
                this.qualifier = value;
                if (this.owner != null)
                    this.owner.Qualifier = value;
            }
        }

        [DefaultValue("")]
        public string DataType
        {
            get
            {
                return this.owner != null ? this.owner.DataType : this.dataType;
            }
            set
            {
                this.dataType = value;
                if (this.owner != null)
                    this.owner.DataType = value;
            }
        }

        [DefaultValue(ParameterModifer.None)]
        public ParameterModifer Modifiers
        {
            get
            {
                return this.owner != null ? this.owner.Modifiers : this.modifiers;
            }
            set
            {
                this.modifiers = value;
                if (this.owner != null)
                    this.owner.Modifiers = value;
            }
        }

        #endregion
    }
}
