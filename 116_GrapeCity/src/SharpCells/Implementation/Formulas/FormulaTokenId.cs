namespace GrapeCity.SharpCells.Implementation.Formulas
{
    /// <summary>
    /// Parsed-expression token ids of the BIFF8 formula format. Operand tokens from Array up carry
    /// their class in bits 0x60: 0x20 reference, 0x40 value, 0x60 array (the V and A names).
    /// </summary>
    internal enum FormulaTokenId : byte
    {
        /// <summary>End of the token stream, as the formula scanner reports it.</summary>
        NonToken = 0x00,
        Exp = 0x01,
        Tbl = 0x02,
        Add = 0x03,
        BinaryAdd = Add,
        Sub = 0x04,
        Mul = 0x05,
        Div = 0x06,
        Power = 0x07,
        Concat = 0x08,
        LT = 0x09,
        LE = 0x0A,
        EQ = 0x0B,
        GE = 0x0C,
        GT = 0x0D,
        NE = 0x0E,
        Isect = 0x0F,
        Union = 0x10,
        Range = 0x11,
        BinaryRange = Range,
        Uplus = 0x12,
        UnaryPlus = Uplus,
        Uminus = 0x13,
        Percent = 0x14,
        UnaryPercent = Percent,
        Paren = 0x15,
        MissArg = 0x16,
        Str = 0x17,
        Extended = 0x18,
        Attr = 0x19,
        Sheet = 0x1A,
        EndSheet = 0x1B,
        Err = 0x1C,
        Bool = 0x1D,
        Int = 0x1E,
        Num = 0x1F,

        Array = 0x20,
        Func = 0x21,
        FuncVar = 0x22,
        Name = 0x23,
        Ref = 0x24,
        Area = 0x25,
        MemArea = 0x26,
        MemErr = 0x27,
        MemNoMem = 0x28,
        MemFunc = 0x29,
        RefErr = 0x2A,
        AreaErr = 0x2B,
        RefN = 0x2C,
        AreaN = 0x2D,
        MemAreaN = 0x2E,
        MemNoMemN = 0x2F,
        NameX = 0x39,
        Ref3d = 0x3A,
        Area3d = 0x3B,
        RefErr3d = 0x3C,
        AreaErr3d = 0x3D,

        ArrayV = 0x40,
        FuncV = 0x41,
        FuncVarV = 0x42,
        NameV = 0x43,
        RefV = 0x44,
        AreaV = 0x45,
        MemAreaV = 0x46,
        MemErrV = 0x47,
        MemNoMemV = 0x48,
        MemFuncV = 0x49,
        RefErrV = 0x4A,
        AreaErrV = 0x4B,
        RefNV = 0x4C,
        AreaNV = 0x4D,
        MemAreaNV = 0x4E,
        MemNoMemNV = 0x4F,
        NameXV = 0x59,
        Ref3dV = 0x5A,
        Area3dV = 0x5B,
        RefErr3dV = 0x5C,
        AreaErr3dV = 0x5D,

        ArrayA = 0x60,
        FuncA = 0x61,
        FuncVarA = 0x62,
        NameA = 0x63,
        RefA = 0x64,
        AreaA = 0x65,
        MemAreaA = 0x66,
        MemErrA = 0x67,
        MemNoMemA = 0x68,
        MemFuncA = 0x69,
        RefErrA = 0x6A,
        AreaErrA = 0x6B,
        RefNA = 0x6C,
        AreaNA = 0x6D,
        MemAreaNA = 0x6E,
        MemNoMemNA = 0x6F,
        NameXA = 0x79,
        Ref3dA = 0x7A,
        Area3dA = 0x7B,
        RefErr3dA = 0x7C,
        AreaErr3dA = 0x7D,
    }

    /// <summary>
    /// Class of an operand token: what the operand yields where it stands.
    /// </summary>
    internal enum TokenClass
    {
        Reference,
        Value,
        Array,
    }

    /// <summary>
    /// Where an operator stands relative to its operands.
    /// </summary>
    internal enum OperatorType
    {
        Binary,
        Prefix,
        Postfix,
    }
}
