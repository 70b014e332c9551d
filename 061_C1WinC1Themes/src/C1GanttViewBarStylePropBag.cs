/*
 * Declares the theme properties of a Gantt bar style. The bar body, its start mark and its end
 * mark each get a shape, a hatch pattern and a color. Eight text slots each pick a
 * Gantt_TaskProperty, two per side of the bar. The bag only registers children and overrides no
 * defaults.
 */
namespace C1.Win.C1Themes
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1GanttViewBarStylePropBag : ThemeItem {
        protected override void InitChildren() {
            Children.AddInt(new EnumProp<Gantt_BarShape>() { Name = "BarShape" });
            Children.AddInt(new EnumProp<Gantt_HatchPattern>() { Name = "BarPattern" });
            Children.AddInt(new ColorProp() { Name = "BarColor" });
             
            // The start and end shapes are IntProp values, not an enum like BarShape.
            Children.AddInt(new IntProp() { Name = "StartShape" });
            Children.AddInt(new EnumProp<Gantt_HatchPattern>() { Name = "StartPattern" });
            Children.AddInt(new ColorProp() { Name = "StartColor" });

            Children.AddInt(new IntProp() { Name = "EndShape" }); 
            Children.AddInt(new EnumProp<Gantt_HatchPattern>() { Name = "EndPattern" });
            Children.AddInt(new ColorProp() { Name = "EndColor" });

            // Each side of the bar (left, right, top, bottom) has a first and a second text slot,
            // each naming the task property to show.
            Children.AddInt(new EnumProp<Gantt_TaskProperty>() { Name = "LeftText1" });
            Children.AddInt(new EnumProp<Gantt_TaskProperty>() { Name = "LeftText2" });

            Children.AddInt(new EnumProp<Gantt_TaskProperty>() { Name = "RightText1" });
            Children.AddInt(new EnumProp<Gantt_TaskProperty>() { Name = "RightText2" });

            Children.AddInt(new EnumProp<Gantt_TaskProperty>() { Name = "TopText1" });
            Children.AddInt(new EnumProp<Gantt_TaskProperty>() { Name = "TopText2" }); 

            Children.AddInt(new EnumProp<Gantt_TaskProperty>() { Name = "BottomText1" });
            Children.AddInt(new EnumProp<Gantt_TaskProperty>() { Name = "BottomText2" });
        }

        public override ThemeItemAttrs Attrs {
            get {
                return ThemeItemAttrs.InitChildren;
            }
        }
    }
}
