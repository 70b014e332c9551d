/*
 * Lets a property grid show a plain array as one editable row per element, named by index. It also
 * stops empty strings from being stored into the array. GetProperties creates one nested
 * descriptor per slot; each descriptor reads and writes its element directly on the live array
 * instance.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    internal class CustomStringArrayConverter : ArrayConverter
    {
        /// <summary>
        /// The count comes from the first dimension of the array. If the value is not an array,
        /// properties stays null and the collection comes back empty. For example, a string[3]
        /// yields rows "[0]", "[1]" and "[2]".
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptor[] properties = null;
            if (value.GetType().IsArray)
            {
                int length = ((Array)value).GetLength(0);
                properties = new PropertyDescriptor[length];
                Type propType = value.GetType();
                Type elementType = propType.GetElementType();
                for (int i = 0; i < length; i++)
                {
                    properties[i] = new ArrayPropertyDescriptor(propType, elementType, i);
                }
            }
            return new PropertyDescriptorCollection(properties);
        }

        private class ArrayPropertyDescriptor : TypeConverter.SimplePropertyDescriptor
        {
            private int index;

            /// <summary>
            /// The display name is the bracketed index, so index 2 shows as "[2]". The index is
            /// kept so reads and writes address that slot.
            /// </summary>
            public ArrayPropertyDescriptor(Type arrayType, Type elementType, int index) : base(arrayType, "[" + index.ToString() + "]", elementType, null)
            {
                this.index = index;
            }

            /// <summary>
            /// Returns null when the instance is not an array or the array has fewer elements than
            /// the index.
            /// </summary>
            public override object GetValue(object instance)
            {
                if (instance is Array)
                {
                    Array array = (Array)instance;
                    if (array.GetLength(0) > this.index)
                    {
                        return array.GetValue(this.index);
                    }
                }
                return null;
            }

            public override void SetValue(object instance, object value)
            {
                // Only an empty string is rejected here. A null value fails the "is string" test,
                // so it passes on to the write.
                if ((value is string) && string.IsNullOrEmpty(value as string))
                {
                    throw new ArgumentException(SR.GetString("ArgumentException.CanNotAddNullOrEmptyItem"));
                }
                if (instance is Array)
                {
                    Array array = (Array)instance;
                    if (array.GetLength(0) > this.index)
                    {
                        array.SetValue(value, this.index);
                    }
                    this.OnValueChanged(instance, EventArgs.Empty);
                }
            }
        }
    }
}
