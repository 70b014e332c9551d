// Stand-in for the custom-effect part of the GrapeCity.Documents.DX wrapper over Direct2D (effects
// written in .NET and registered with Direct2D, which then calls them while it renders), which
// can't be had here. Written from the caller in 060 (Effects/GcCompose): only the members it calls.
// There is no Direct2D on this machine (Direct2D.Factory1.IsSupported is false), so no effect is
// ever created or rendered: these types only let the effect's own code stand and be called.
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.DX.Direct2D
{
    /// <summary>Names a custom effect class as Direct2D lists it.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CustomEffectAttribute : Attribute
    {
        public CustomEffectAttribute(string displayName, string category, string author)
        {
            DisplayName = displayName;
            Category = category;
            Author = author;
        }

        public string DisplayName { get; }
        public string Category { get; }
        public string Author { get; }
    }

    /// <summary>Names one input of a custom effect, in the order of the inputs.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class CustomEffectInputAttribute : Attribute
    {
        public CustomEffectInputAttribute(string input) { Input = input; }

        public string Input { get; }
    }

    /// <summary>What changed since an effect was last rendered.</summary>
    public enum ChangeType { None, Properties, Context, Graph }

    public enum PixelOptions { None, TrivialSampling }

    public enum Filter { MinMagMipPoint = 0, MinMagLinearMipPoint = 0x14, MinMagMipLinear = 0x15 }

    /// <summary>How an input of a draw transform is sampled.</summary>
    public struct InputDescription
    {
        public Filter Filter;
        public int LevelOfDetailCount;

        public InputDescription(Filter filter, int levelOfDetailCount)
        {
            Filter = filter;
            LevelOfDetailCount = levelOfDetailCount;
        }
    }

    public interface ITransformNode
    {
        int GetInputCount();
    }

    public interface ITransform : ITransformNode
    {
        RectL MapInputRectsToOutputRect(RectL[] inputRects, RectL[] inputOpaqueSubRects, out RectL outputOpaqueSubRect);
        void MapOutputRectToInputRects(RectL outputRect, RectL[] inputRects);
        RectL MapInvalidRect(int inputIndex, RectL invalidInputRect);
    }

    public interface IDrawTransform : ITransform
    {
        void SetDrawInfo(DrawInformation drawInfo);
    }

    public interface ICustomEffect
    {
        void Initialize(EffectContext effectContext, TransformGraph transformGraph);
        void PrepareForRender(ChangeType changeType);
        int SetGraph(TransformGraph transformGraph);
    }

    /// <summary>Holds the pixel shaders an effect loaded, by their id.</summary>
    public class EffectContext : ComObject
    {
        readonly Dictionary<Guid, byte[]> shaders = new Dictionary<Guid, byte[]>();

        public void LoadPixelShader(Guid shaderId, byte[] shaderBytecode) => shaders[shaderId] = shaderBytecode;
    }

    /// <summary>The graph of an effect; here only the single-node form the callers use.</summary>
    public class TransformGraph : ComObject
    {
        public ITransformNode SingleNode { get; private set; }

        public void SetSingleTransformNode(ITransformNode node) => SingleNode = node;
    }

    /// <summary>What a draw transform tells the renderer: shader, constants and input sampling.</summary>
    public class DrawInformation : ComObject
    {
        public Guid PixelShader { get; private set; }
        public object PixelConstants { get; private set; }
        readonly Dictionary<int, InputDescription> inputs = new Dictionary<int, InputDescription>();

        public void SetPixelShader(Guid shaderId, PixelOptions options) => PixelShader = shaderId;

        public void SetPixelConstantBuffer<T>(ref T buffer) where T : struct => PixelConstants = buffer;

        public void SetInputDescription(int index, InputDescription description) => inputs[index] = description;
    }

    /// <summary>Makes instances of a registered custom effect class.</summary>
    public class CustomEffectFactory
    {
        readonly Type type;
        object instance;

        internal CustomEffectFactory(Type type) { this.type = type; }

        /// <summary>The effect object, made on first use.</summary>
        public object CustomEffect => instance ?? (instance = Activator.CreateInstance(type, true));
    }

    public partial class Factory1
    {
        readonly Dictionary<Type, CustomEffectFactory> effects = new Dictionary<Type, CustomEffectFactory>();

        /// <summary>Registers the effect class once; <paramref name="registered"/> tells whether this call did.</summary>
        public CustomEffectFactory RegisterEffect<T>(ref bool registered) where T : ICustomEffect
        {
            registered = !effects.TryGetValue(typeof(T), out var factory);
            if (registered)
                effects[typeof(T)] = factory = new CustomEffectFactory(typeof(T));
            return factory;
        }

        public void UnregisterEffect<T>() where T : ICustomEffect => effects.Remove(typeof(T));
    }

    /// <summary>An effect instance: its inputs and the custom effect object behind it.</summary>
    public class Effect : ComObject
    {
        readonly Dictionary<int, Bitmap1> inputs = new Dictionary<int, Bitmap1>();

        public Effect(object customEffect) { CustomEffect = customEffect; }

        public object CustomEffect { get; set; }

        /// <summary>Effects are made on a device context, which can't be had here.</summary>
        public static Effect CreateCustom<T>(DeviceContext context) where T : ICustomEffect => throw DeviceContext.NoDevice();

        public void SetInput(int index, Bitmap1 input, bool invalidate) => inputs[index] = input;
    }
}
