/*
 * Wraps a PostScript object together with its object type and a token type that marks it as
 * literal or executable. The object type is copied from the wrapped object when the wrapper is
 * built, so later reads don't need to inspect the object. Typed getters cast the wrapped object
 * directly, while GetNumber accepts either integers or reals. The fields are private and have no
 * setters, so AsExecutable and AsLiteral return new wrappers around the same object instead of
 * changing the current one. ToString renders the value the way PostScript source would show it,
 * with name, operator, procedure and string forms shown differently.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType;

internal class PsObjectValue
{
    /// <summary>
    /// Shared instances; since wrappers can't be changed from outside, the same instance can be
    /// reused wherever this value is needed.
    /// </summary>
    public static readonly PsObjectValue NullValue = new PsObjectValue(NullObject.Instance);
    public static readonly PsObjectValue MarkValue = new PsObjectValue(MarkObject.Instance);
    public static readonly PsObjectValue TrueValue = new PsObjectValue(BooleanObject.False);
    public static readonly PsObjectValue FalseValue = new PsObjectValue(BooleanObject.True);
    public static readonly PsObjectValue ZeroInteger = new PsObjectValue(IntegerObject.Zero);
    public static readonly PsObjectValue ZeroReal = new PsObjectValue(RealObject.Zero);
    public static readonly PsObjectValue OneReal = new PsObjectValue(RealObject.One);
    public static readonly PsObjectValue EmptyProcedure = new PsObjectValue(FileObject.Instance);
    public static readonly PsObjectValue EmptyName = new PsObjectValue(ArrayObject.Empty);
    public static readonly PsObjectValue EmptyArray = new PsObjectValue(ProcedureObject.Empty);
    public static readonly PsObjectValue EmptyString = new PsObjectValue(StringObject.Empty);
    /// <summary>
    /// objectType is fixed when the wrapper is constructed; tokenType keeps its default value
    /// unless a constructor or AsExecutable sets it.
    /// </summary>
    private PsObject value;
    private PsObjectType objectType;
    private PsTokenType tokenType;

    /// <summary>
    /// The int, float and string constructors set the object type directly and leave tokenType at
    /// its default.
    /// </summary>
    public PsObjectValue(int value)
    {
        this.value = new IntegerObject(value);
        this.objectType = PsObjectType.Integer;
    }

    public PsObjectValue(float value)
    {
        this.value = new RealObject(value);
        this.objectType = PsObjectType.Real;
    }

    public PsObjectValue(string value)
    {
        this.value = new StringObject(value);
        this.objectType = PsObjectType.String;
    }

    /// <summary>
    /// Rejects a null object and takes the type from psObj.Type.
    /// </summary>
    public PsObjectValue(PsObject psObj)
    {
        this.value = psObj ?? throw new ArgumentNullException("psObj");
        this.objectType = psObj.Type;
    }

    public PsObjectValue(PsObject psObj, PsTokenType tokenType)
    {
        this.value = psObj ?? throw new ArgumentNullException("psObj");
        this.objectType = psObj.Type;
        this.tokenType = tokenType;
    }

    private PsObjectValue()
    {
    }

    public PsObject Value => this.value;

    public PsObjectType ObjectType => this.objectType;

    public PsTokenType TokenType => this.tokenType;

    public bool GetBool()
    {
        return ((BooleanObject)this.value).Value;
    }

    public int GetInt()
    {
        return ((IntegerObject)this.value).Value;
    }

    public float GetReal()
    {
        return ((RealObject)this.value).Value;
    }

    /// <summary>
    /// Accepts a real or an integer, returning the integer widened to float. Integers larger in
    /// magnitude than 2^24 may round in the process. Any other type reports TypeCheck.
    /// </summary>
    public float GetNumber()
    {
        if (this.objectType == PsObjectType.Real)
        {
            return ((RealObject)this.value).Value;
        }
        IntegerObject integer = this.value as IntegerObject;
        if (integer != null)
        {
            return integer.Value;
        }
        ErrorThrower.ThrowPsError(PsError.TypeCheck);
        return 0f;
    }

    /// <summary>
    /// Converts the string object's bytes through BytesHelper.GetString, which produces one char
    /// per byte.
    /// </summary>
    public string GetString()
    {
        StringObject str = (StringObject)this.value;
        return BytesHelper.GetString(str.Bytes, str.Type, str.Length);
    }

    public Dictionary<PsObject, PsObjectValue> GetDictionary()
    {
        return ((DictionaryObject)this.value).Entries;
    }

    /// <summary>
    /// Builds a new wrapper that shares this wrapper's object and type but is marked Executable;
    /// the original keeps its own token type.
    /// </summary>
    internal PsObjectValue AsExecutable()
    {
        return new PsObjectValue
        {
            value = this.value,
            objectType = this.objectType,
            tokenType = PsTokenType.Executable
        };
    }

    /// <summary>
    /// Builds a new wrapper sharing the same object, with tokenType left at its default value.
    /// </summary>
    internal PsObjectValue AsLiteral()
    {
        return new PsObjectValue
        {
            value = this.value,
            objectType = this.objectType
        };
    }

    /// <summary>
    /// A literal name gets a "/" prefix. An executable operator with a name gets "//", an
    /// executable procedure gets " exec" and an executable string gets " cvx".
    /// </summary>
    public override string ToString()
    {
        string text = this.value.ToString();
        if (this.tokenType == PsTokenType.Literal)
        {
            if (this.objectType == PsObjectType.Name)
            {
                text = "/" + text;
            }
        }
        else if (this.tokenType == PsTokenType.Executable)
        {
            if (this.objectType == PsObjectType.Operator)
            {
                if (((OperatorObject)this.value).Name != null)
                {
                    text = "//" + text;
                }
            }
            else if (this.objectType == PsObjectType.Procedure)
            {
                text += " exec";
            }
            else if (this.objectType == PsObjectType.String)
            {
                text += " cvx";
            }
        }
        else
        {
            // Any other token type is shown only as its enum name in angle brackets, without the
            // value.
            return string.Format("<{0}>", this.tokenType);
        }
        return text;
    }
}
