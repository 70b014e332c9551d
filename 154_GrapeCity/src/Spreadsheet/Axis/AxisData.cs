/*
 * Holds the settings of one row or column entry of a spreadsheet axis (size, flag sets, merge
 * policy and optional extended data) as a value type with value equality and custom binary
 * serialization. GetObjectData always writes a SaveVersion entry and leaves out fields that hold
 * their defaults. The serialization constructor reads entries by name and keeps defaults for any
 * that are absent. When SaveVersion is absent, it rebuilds Flags and BooleanProperties from the
 * stored bits by a fixed remapping instead of copying them.
 */
using System;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Axis
{
    [Serializable]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    internal struct AxisData : IEquatable<AxisData>, ISizeMeasurable, System.Runtime.Serialization.ISerializable
    {
        /// <summary>
        /// Optional and null when the entry has no extended data; Equals compares it only when both
        /// sides are non-null.
        /// </summary>
        public IExtendedData ExtendedData;
        public int Size;
        public BooleanProps BooleanProperties;
        public AxisDataFlags Flags;
        public MergePolicy MergePolicy;

        /// <summary>
        /// Flags that define the row and column behavior.
        /// </summary>
        [Flags]
        public enum BooleanProps : short
        {
            None = 0,
            Hidden = 1,
            CustomSize = 2,
            BestFit = 4,
            ShowPhonetic = 8,
            Resizable = 0x10,
            Pinned = 0x20
        }

        public AxisData(AxisDataFlags flags, BooleanProps props, int size)
        {
            Flags = flags;
            BooleanProperties = props;
            Size = size;
            ExtendedData = null;
            MergePolicy = MergePolicy.None;
        }

        /// <summary>
        /// Leaves Size at 0, a value that GetObjectData treats as default and does not write.
        /// </summary>
        public AxisData(AxisDataFlags flags, BooleanProps props)
        {
            Flags = flags;
            BooleanProperties = props;
            Size = 0;
            ExtendedData = null;
            MergePolicy = MergePolicy.None;
        }

        public bool Equals(AxisData other)
        {
            return Flags == other.Flags && BooleanProperties == other.BooleanProperties && Size == other.Size && MergePolicy == other.MergePolicy
                && ((ExtendedData == null && other.ExtendedData == null) || (ExtendedData != null && other.ExtendedData != null && ExtendedData.Equals(other.ExtendedData)));
        }

        public override bool Equals(object obj)
        {
            return Equals((AxisData)obj);
        }

        /// <summary>
        /// Packs Flags, BooleanProperties shifted left by 5 and Size shifted left by 9 into one
        /// int, XORs in the extended data's hash when there is one, and passes the result to
        /// MathOptimizer.ComputeHash. For example, Flags 1, CustomSize (2) and Size 3 give 1 | 64 |
        /// 1536 = 1601. MergePolicy is left out, so values that differ only in it hash alike but
        /// still compare unequal.
        /// </summary>
        public override int GetHashCode()
        {
            if (ExtendedData is null)
                return MathOptimizer.ComputeHash((int)Flags | ((int)BooleanProperties << 5) | (Size << 9));
            return MathOptimizer.ComputeHash(((int)Flags | ((int)BooleanProperties << 5) | (Size << 9)) ^ ExtendedData.GetHashCode());
        }

        int ISizeMeasurable.GetInstanceSize()
        {
            // Reports 8 bytes plus one pointer, for example 16 in a 64-bit process.
            return 8 + IntPtr.Size;
        }

        public bool CustomSize => (BooleanProperties & BooleanProps.CustomSize) != 0;

        /// <summary>
        /// Reads whatever entries are present, in any order; unknown names are skipped and absent
        /// ones keep the defaults set first.
        /// </summary>
        public AxisData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            ExtendedData = null;
            MergePolicy = MergePolicy.None;
            Size = 0;
            BooleanProperties = BooleanProps.None;

            Flags = AxisDataFlags.Empty;
            // Stays -1 unless a SaveVersion entry is found, and that choice decides between the
            // remapping branch and the direct copy below.
            int version = -1;
            var enumerator = info.GetEnumerator();
            AxisDataFlags oldFlags = AxisDataFlags.Empty;
            BooleanProps oldProps = BooleanProps.None;

            while (enumerator.MoveNext())
            {
                var current = enumerator.Current;
                switch (current.Name)
                {
                    case "Size":
                        Size = (int)current.Value;
                        break;
                    case "Flags":
                        oldFlags = (AxisDataFlags)enumerator.Value;
                        break;
                    case "BooleanProperties":
                        oldProps = (BooleanProps)enumerator.Value;
                        break;
                    case "SaveVersion":
                        version = (int)enumerator.Value;
                        break;
                    case "ExtendedData":
                        ExtendedData = (IExtendedData)current.Value;
                        break;
                    case "MergePolicy":
                        MergePolicy = (MergePolicy)current.Value;
                        break;
                }

            }
            // Without SaveVersion the stored values are not copied. Only the stored ThickTop,
            // ThickBottom and Resizable flags and the ShowPhonetic, Resizable and Pinned
            // properties have any effect, and the last two only count under ThickBottom. For
            // example, stored ThickBottom with property Resizable gives Flags.Hidden plus
            // BooleanProps.Hidden.
            if (version < 0)
            {
                if ((oldFlags & AxisDataFlags.ThickTop) != 0)
                    Flags |= AxisDataFlags.Size;
                if ((oldProps & BooleanProps.ShowPhonetic) != 0)
                    BooleanProperties |= BooleanProps.CustomSize;
                if ((oldFlags & AxisDataFlags.ThickBottom) != 0)
                {
                    Flags |= AxisDataFlags.Hidden;

                    if ((oldProps & BooleanProps.Resizable) != 0)
                        BooleanProperties |= BooleanProps.Hidden;
                    else
                        BooleanProperties &= ~BooleanProps.Hidden;

                    if ((oldFlags & AxisDataFlags.Resizable) != 0)
                    {
                        Flags |= AxisDataFlags.Resizable;

                        if ((oldProps & BooleanProps.Pinned) != 0)
                            BooleanProperties |= BooleanProps.Resizable;
                        else
                            BooleanProperties &= ~BooleanProps.Resizable;
                    }
                }
            }
            else
            {
                // When SaveVersion is present, the stored values are taken unchanged.
                Flags = oldFlags;
                BooleanProperties = oldProps;
            }
        }

        void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Always written, so data saved here is read back through the direct-copy branch
            // rather than the remapping.
            info.AddValue("SaveVersion", 0);
            if (Size != 0)
                info.AddValue("Size", Size);
            if (BooleanProperties != BooleanProps.None)
                info.AddValue("BooleanProperties", BooleanProperties);
            // ExtendedData and MergePolicy are written only when Flags is non-zero; with zero
            // Flags they are dropped and come back as null and None.
            if (Flags != 0)
            {
                info.AddValue("Flags", Flags);
                if (ExtendedData != null)
                    info.AddValue("ExtendedData", ExtendedData);
                if (MergePolicy != 0)
                    info.AddValue("MergePolicy", MergePolicy);
            }
        }
    }
}
