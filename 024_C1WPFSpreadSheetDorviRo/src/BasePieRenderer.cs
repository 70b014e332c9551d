using System;
using System.Windows;


namespace C1.WPF.SpreadSheet.DorviRo
{
    /// <summary>
    /// Класс является родителем для прорисовщиков графика, который использует круговую диаграмму
    /// </summary>
    public class BasePieRenderer : BaseRenderer
    {
        /// <summary>
        /// Идентификатор зависимости (dependency property) для свойства <see cref="Radius" /> 
        /// </summary>
        public static readonly DependencyProperty RadiusProperty =
            DependencyProperty.Register("Radius", typeof(double), typeof(BasePieRenderer), new PropertyMetadata(0.8));
        /// <summary>
        /// Идентификатор зависимости (dependency property) для свойства <see cref="InnerRadius" />.
        /// </summary>
        public static readonly DependencyProperty InnerRadiusProperty =
            DependencyProperty.Register("InnerRadius", typeof(double), typeof(BasePieRenderer), new PropertyMetadata(0.0));
        /// <summary>
        /// Идентификатор зависимости (dependency property) для свойства <see cref="Offset"/>.
        /// </summary>
        public static readonly DependencyProperty OffsetProperty =
            DependencyProperty.Register("Offset", typeof(double), typeof(BasePieRenderer), new PropertyMetadata(0.0));

        static BasePieRenderer()
        {            
            // Pie charts default to coloring each point separately instead of each series.
            BaseRenderer.ColorSchemeProperty.OverrideMetadata(typeof(BasePieRenderer), new PropertyMetadata(ColorScheme.Point));
        }

        /// <summary>
        /// Радиус круга
        /// </summary>
        public Double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }
        /// <summary>
        /// Радиус внутреннего круга, по умолчанию 0 - не используется
        /// </summary>
        public Double InnerRadius
        {
            get { return (double)GetValue(InnerRadiusProperty); }
            set { SetValue(InnerRadiusProperty, value); }
        }
        /// <summary>
        /// Отступ сектора от центра круга надиус <see cref="Radius" />
        /// </summary>
        public Double Offset
        {
            get { return (double)GetValue(OffsetProperty); }
            set { SetValue(OffsetProperty, value); }
        }

        /// <summary>
        /// Registers the options that can be set by name; Radius is not among them.
        /// </summary>
        protected override void InitOptions()
        {
            OptionsBag.Add("InnerRadius", BasePieRenderer.InnerRadiusProperty);
            OptionsBag.Add("Offset", BasePieRenderer.OffsetProperty);
            OptionsBag.Add("Stacked", StackedProperty);
        }
    }
}
