using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms.VisualStyles;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
    /// <summary>The theme of the platform: visual styles where they are on, else the classic look.</summary>
    internal class DefaultUITheme : UITheme
    {
        protected override Theme OnCreateTheme(IElement element)
        {
            Theme system = new SystemTheme();
            return system.IsSupported ? system : new ClassicTheme();
        }
    }

    /// <summary>Draws with the Windows visual styles.</summary>
    internal class SystemUITheme : UITheme
    {
        protected override Theme OnCreateTheme(IElement element)
        {
            return new SystemTheme();
        }
    }

    /// <summary>The default theme of the calculator: the platform's, as DefaultUITheme.</summary>
    internal class MSDefaultUITheme : DefaultUITheme
    {
    }

    /// <summary>The classic look in the colours of the element.</summary>
    internal class StandardUITheme : UITheme
    {
        protected override Theme OnCreateTheme(IElement element)
        {
            ParentDependencyElementVariableGetter getter = new ParentDependencyElementVariableGetter();
            Color backColor = getter.Get<Color>(element, ElementEnvironment.Variables.BackColor);
            Color foreColor = getter.Get<Color>(element, ElementEnvironment.Variables.ForeColor);
            return new StandardTheme(ColorScheme.Systems[backColor, foreColor]);
        }
    }

    internal class ActiveFlatUITheme : UITheme
    {
        protected override Theme OnCreateTheme(IElement element)
        {
            return new ActiveFlatTheme();
        }
    }

    internal class ProfessionalUITheme : UITheme
    {
        protected override Theme OnCreateTheme(IElement element)
        {
            return new ProfessionalTheme();
        }
    }

    internal class Office2007BlueUITheme : UITheme
    {
        protected override Theme OnCreateTheme(IElement element)
        {
            return new Office2007Theme(Office2007BlueSkin.Default);
        }
    }

    internal class Office2007SilverUITheme : UITheme
    {
        protected override Theme OnCreateTheme(IElement element)
        {
            return new Office2007Theme(Office2007SilverSkin.Default);
        }
    }

    internal class Office2007BlackUITheme : UITheme
    {
        protected override Theme OnCreateTheme(IElement element)
        {
            return new Office2007Theme(Office2007BlackSkin.Default);
        }
    }

    /// <summary>Shows a UI theme in the property grid by the name of its kind and makes one from that name.</summary>
    internal class UIThemeTypeConverter : TypeConverter
    {
        private static readonly UITheme[] Themes =
        {
            new DefaultUITheme(), new SystemUITheme(), new ClassicUITheme(), new FlatUITheme(), new PopupUITheme(), new StandardUITheme(),
            new ActiveFlatUITheme(), new ProfessionalUITheme(), new Office2007BlueUITheme(), new Office2007SilverUITheme(), new Office2007BlackUITheme(),
        };

        private static string NameOf(UITheme theme)
        {
            string name = theme.GetType().Name;
            return name.EndsWith("UITheme") ? name.Substring(0, name.Length - "UITheme".Length) : name;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);
            foreach (UITheme theme in Themes)
            {
                if (string.Equals(NameOf(theme), text.Trim(), System.StringComparison.OrdinalIgnoreCase))
                    return System.Activator.CreateInstance(theme.GetType());
            }
            throw new System.ArgumentException("Unknown theme: " + text, nameof(value));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
        {
            if (destinationType == typeof(string) && value is UITheme)
                return NameOf((UITheme)value);
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) => new StandardValuesCollection(Themes);
    }
}
