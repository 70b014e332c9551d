/*
 * Builds a tree of formula pieces, lays it out and draws it as text. Each node holds its own text,
 * side-by-side right-hand nodes, an optional raised power and appended sub nodes. The static
 * helpers build common pieces such as signed numbers, coefficients and bracketed groups. preview
 * measures the font, then refresh walks the tree to set each node's font scale and absolute box.
 * translate moves every box, and render draws each node's text at its box. render does nothing
 * until preview has set a box, so preview must run first.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class Expression
    {
        public static Expression _plus()
        {
            return new Expression("+");
        }

        public static Expression _sub()
        {
            return new Expression("-");
        }

        public static Expression _eq()
        {
            return new Expression("=");
        }

        public static Expression _fx()
        {
            return new Expression("f(x)");
        }

        public static Expression _addNum(double num, double precision = default, bool isCof = false)
        {
            // The sign becomes a "+" or "-" node and the magnitude is appended under it, so -2.5
            // gives "-" with a "2.5" sub node. When isCof is set and the magnitude is 1, the
            // digits become empty text and only the sign shows.
            var exp = num >= 0 ? _plus() : _sub();
            exp.append(new Expression((isCof && Math.abs(num) == 1) ? "" : DefaultNumberExpressionPolicy._numberToString(Math.abs(num), precision)));
            // The sign node is joined to an empty node, so the returned root has empty text of its
            // own.
            return new Expression("").join(exp);
        }

        public static Expression _multiplyNum(double num, double precision = default, bool isCof = true)
        {
            // isCof defaults to true here, so 1 yields empty text and -1 yields a lone "-"; for
            // example, -3 gives a "-" node joined to "3".
            if (num >= 0)
            {
                return new Expression((isCof && num == 1) ? "" : DefaultNumberExpressionPolicy._numberToString(num, precision));
            }
            else
            {
                return _sub().join(new Expression((isCof && num == -1) ? "" : DefaultNumberExpressionPolicy._numberToString(Math.abs(num), precision)));
            }
        }

        public static Expression _clps(Expression exp)
        {
            // The group is three side-by-side nodes: "(", then exp, then ")".
            return new Expression("(").join(exp).join(new Expression(")"));
        }

        public static Expression _var(string str)
        {
            return new Expression(str);
        }

        public static Expression _sin()
        {
            return new Expression("sin");
        }

        public static Expression _cos()
        {
            return new Expression("cos");
        }

        private readonly string _expr;
        /// <summary>
        /// The scale factor relative to the render's font size. It is set by refresh and reused
        /// when the text is drawn.
        /// </summary>
        private double _fontSize;
        private readonly List<Expression> _rightExpressions;
        /// <summary>
        /// The power is laid out as a superscript at 0.8 times this node's scale.
        /// </summary>
        private Expression _pow;
        private readonly List<Expression> _subExpressions;
        /// <summary>
        /// This is null until refresh runs. Its bottom edge is the text baseline.
        /// </summary>
        private IRectangle _box;
        private IStyle _style;

        public Expression(string expr = "")
        {
            this._expr = expr;
            this._rightExpressions = new List<Expression>();
            this._subExpressions = new List<Expression>();
        }

        //返回画布
        public IRectangle box()
        {
            // This needs preview to have run first, because _box is null before then.
            return this._box.clone();
        }

        //加一个右侧表达式
        public Expression join(Expression exp)
        {
            // join returns this node, so chained joins all attach to the same parent.
            this._rightExpressions.push(exp);
            return this;
        }

        public Expression raise(Expression pow)
        {
            this._pow = pow;
            return this;
        }

        public Expression append(Expression expr)
        {
            this._subExpressions.push(expr);
            // Unlike join, append returns the child, so a call chained after it acts on the
            // appended node.
            return expr;
        }

        public string toString()
        {
            // The text form lists own text and right-hand nodes in order, then the power as
            // "^(...)" only when its text is non-empty, then ".append(" plus each sub node's text.
            var subStr = this._rightExpressions.map((exp) => exp.toString()).join("");
            var powInd = this._expr + subStr;
            if (this._pow != null)
            {
                var powStr = this._pow.toString();
                if (powStr != null && powStr != "")
                {
                    powInd = powInd + "^(" + this._pow.toString() + ")";
                }
            }
            foreach (var exp in this._subExpressions)
            {
                powInd = powInd + ".append(" + exp.toString();
            }
            return powInd;
        }

        //决定字体
        void refresh(IRender render, double fontAdjust, double leftAdjust, double topAdjust, double adjustX, double adjustY)
        {
            //加载基本字体
            var oldFontSize = render.fontSize;

            this._fontSize = fontAdjust;

            //将字体大小作为参考
            render.fontSize = _StyleUtility._scaleVisualValue(oldFontSize, fontAdjust);

            //空串的尺寸为0
            ISize size = new _Size(0, 0);
            // Empty text is not measured and keeps a 0×0 size.
            if (this._expr.Length > 0)
            {
                size = render.measureSingleLineString(this._expr);
            }

            render.fontSize = oldFontSize;

            double width = size.width;
            double height = size.height;

            //逐一加载并排表达式
            foreach (var rit in this._rightExpressions)
            {
                // Each right-hand node starts at the running width on the same baseline. The
                // widths add up, and the height is the tallest node.
                rit.refresh(render,
                    fontAdjust,
                    leftAdjust + width,
                    topAdjust,
                    adjustX,
                    adjustY);
                var ritBox = rit._box.size;
                height = Math.max(height, ritBox.height);
                width += ritBox.width;
            }

            //如果有上标
            if (this._pow != null)
            {
                // The power sits at the current right edge with its baseline at topAdjust - height
                // + adjustX, so it overlaps the base by adjustX. Only the part taller than adjustX
                // adds height: for a base height of 10, a power height of 8 and an adjustX of 1.2,
                // the height becomes 10 + 6.8 = 16.8.
                this._pow.refresh(render, fontAdjust * 0.8, leftAdjust + width, topAdjust - height + adjustX, adjustX, adjustY);
                var powBox = this._pow._box.size;
                height += Math.max(powBox.height - adjustX, 0);
                width += powBox.width;
            }

            //逐一设置子表达式
            foreach (var sub in this._subExpressions)
            {
                // A gap of adjustY is added before each sub node.
                width += adjustY;
                sub.refresh(render, fontAdjust, leftAdjust + width, topAdjust, adjustX, adjustY);
                var subBox = sub._box.size;
                height = Math.max(height, subBox.height);
                width += subBox.width;
            }

            // topAdjust is the baseline, and the box extends upward by height from it.
            this._box = new _Rectangle(leftAdjust, topAdjust - height, width, height);
        }

        /// <summary>
        /// 预览表达式样式
        /// </summary>
        /// <param name="render"></param>
        /// <param name="style"></param>
        public void preview(IRender render, IStyle style)
        {
            render.beginTransform();

            //首先计算所有字号的宽度，以便于绘制
            var textSize = render.measureSingleLineString("m");
            // Spacing comes from an "m" at the current font. An "m" 12 tall and 9 wide gives an
            // adjustX of 1.2 and an adjustY of 0.3.
            var adjustX = textSize.height / 10.0;
            var adjustY = textSize.width / 30.0;

            // Layout starts at scale 1 with the baseline at y=0, so the boxes lie above the origin
            // until translate moves them.
            this.refresh(render, 1, 0, 0, adjustX, adjustY);

            // The style is applied only after measuring and is kept for render; the transform pair
            // then restores the render state.
            _StyleUtility._applyAllStyle(render, style);
            this._style = style;
            render.restoreTransform();
        }

        /// <summary>
        /// 平移
        /// </summary>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        public void translate(double dx, double dy)
        {
            // Every node's box is absolute, so each child box is moved by the same offset.
            this._box.top += dy;
            this._box.left += dx;
            foreach (var exp in this._subExpressions)
            {
                exp.translate(dx, dy);
            }
            if (this._pow != null)
            {
                this._pow.translate(dx, dy);
            }
            foreach (var exp in this._rightExpressions)
            {
                exp.translate(dx, dy);
            }
        }

        /**
         * 绘制
         * @param render 
         */
        public void render(IRender render)
        {
            //如果没有包围盒子，则没有绘制过，因此不予绘制
            if (this._box == null)
            {
                return;
            }

            render.beginTransform();
            _StyleUtility._applyAllStyle(render, this._style);
            // Drawing order is own text, right-hand nodes, power, then sub nodes.
            this.renderElement(render);
            render.restoreTransform();
        }

        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="render"></param>
        private void renderElement(IRender render)
        {
            //加载必要样式
            this.renderExprElement(render);
            //绘制并排项
            foreach (var rit in this._rightExpressions)
            {
                rit.renderElement(render);
            }
            //绘制上标
            if (this._pow != null)
            {
                this._pow.renderElement(render);
            }

            //绘制子项
            foreach (var sub in this._subExpressions)
            {
                sub.renderElement(render);
            }
        }

        /// <summary>
        /// 绘制表达式本身
        /// </summary>
        /// <param name="render"></param>
        void renderExprElement(IRender render)
        {
            var oldFontSize = render.fontSize;

            render.fontSize = _StyleUtility._scaleVisualValue(oldFontSize, this._fontSize);
            // The text is drawn at the box's left edge on its bottom edge, which is the baseline
            // set by refresh.
            render.drawSingleLineString(this._expr, this._box.left, this._box.bottom);

            render.fontSize = oldFontSize;
        }
    }
}
