/*
 * Draws and hit-tests one filled area segment. It holds an upper edge and a lower edge in pixel
 * coordinates, and joins them into one polygon by appending the lower edge in reverse. The outline
 * therefore runs along the top and returns along the bottom. The joined lists are cached in
 * ___xs/___ys on the first call to _xs/_ys and rebuilt whenever an edge setter is given a value.
 * Rendering fills that polygon with the series style, then layers selection and hover styles on
 * top.
 */
using DataVisualization.options;
using DataVisualization.core;
using DataVisualization.models;
using System;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;

namespace DataVisualization
{
	internal class _AreaSeriesView: _CartesianSeriesView
	{
		/// <summary>
		/// Upper and lower edges in pixel units; each X list pairs index-by-index with its Y list.
		/// </summary>
		private List<double> ___upperXs;
		private List<double> ___upperYs;
		private List<double> ___lowerXs;
		private List<double> ___lowerYs;
		public _AreaSeriesView(_AreaPlotView plotView,_CartesianSeries model,
        List<double> upperxs , List<double> upperys,
		List<double> lowerxs ,List<double> lowerys) : base(plotView,  model) 
		{
			___upperXs = upperxs;
			___upperYs = upperys;
			___lowerXs = lowerxs;
			___lowerYs = lowerys;
			// The series model receives this view's polygon shape at construction.
			if(model != null) model.Shape = this.Shape;
		}
		/// <summary>
		/// A new polygon is built from the current edges on every read, separately from the cached
		/// lists. For example, upper x values 0,1,2 and lower x values 0,1,2 give 0,1,2,2,1,0.
		/// </summary>
		public override IShape Shape {
			get{
				var lowerXs1 = ___lowerXs.ToList();
				var lowerYs1 = ___lowerYs.ToList();
				lowerXs1.Reverse();
				lowerYs1.Reverse();
				var xs = ___upperXs.Concat(lowerXs1);
				var ys = ___upperYs.Concat(lowerYs1);
				return new PolygonShape(xs.ToArray(),ys.ToArray());
			}
		}
		/// <summary>
		/// Built lazily once; after that, edge changes reach the cache only through the setters
		/// below.
		/// </summary>
		public List<double> _xs()
		{
			if(this.___xs == null)
			{
				this.___xs = new List<double>();
				this.___xs.AddRange(this.___upperXs.ToList());
				var lowerXs1 = ___lowerXs.ToList();
				lowerXs1.Reverse();
				this.___xs.AddRange(lowerXs1);
			}
			return this.___xs;
		}
		public List<double> _ys()
		{
			if(this.___ys == null)
			{
				this.___ys = new List<double>();
				this.___ys.AddRange(this.___upperYs.ToList());				
				var lowerYs1 =___lowerYs.ToList();
				lowerYs1.Reverse();
				this.___ys.AddRange(lowerYs1);
			}
			return this.___ys;
		}
		/// <summary>
		/// With an argument, this replaces the edge and rebuilds the joined X list; without one, it
		/// only returns the edge.
		/// </summary>
		public List<double> upperXs(List<double> val=null)
		{
			if(val != null)
			{
				this.___upperXs = val;
               this.___xs = new List<double>();
				this.___xs.AddRange(this.___upperXs.ToList());
				var lowerXs1 = ___lowerXs.ToList();
				lowerXs1.Reverse();
				this.___xs.AddRange(lowerXs1);
				return this.___upperXs;
			}else
			{
				return this.___upperXs;
			}
		}
		public List<double> upperYs(List<double> val=null)
		{
			if(val != null)
			{
				this.___upperYs = val;
				
				this.___ys = new List<double>();
				this.___ys.AddRange(this.___upperYs.ToList());
				var lowerYs1 =___lowerYs.ToList();
				lowerYs1.Reverse();
				this.___ys.AddRange(lowerYs1);

				return this.___upperYs;
			}else
			{
				return this.___upperYs;
			}
		}
		public List<double> lowerXs(List<double> val=null)
		{
			if(val != null)
			{
				this.___lowerXs = val;
				this.___xs = new List<double>();
				this.___xs.AddRange(this.___upperXs.ToList());
				var lowerXs1 = ___lowerXs.ToList();
				lowerXs1.Reverse();
				this.___xs.AddRange(lowerXs1);
				return this.___lowerXs;
			}else
			{
				return this.___lowerXs;
			}
		}
		public List<double> lowerYs(List<double> val=null)
		{
			if(val != null)
			{
				this.___lowerYs = val;
				this.___ys = new List<double>();
				this.___ys.AddRange(this.___upperYs.ToList());
				var lowerYs1 =___lowerYs.ToList();
				lowerYs1.Reverse();
				this.___ys.AddRange(lowerYs1);
				return this.___lowerYs;
			}else
			{
				return this.___lowerYs;
			}
		}
		protected override void _renderContent(_RenderContext context)
        {
            IRender engine = context._render();

            engine.beginTransform();
            if(_data().color != null) engine.fill = _data().color;
            _applyStyle(engine, _data().style);
            // If neither the data colour nor the style leaves a fill, the colour provider's first
            // colour is used.
            if(engine.fill == null || engine.fill.ToString() == "none")
                Utils._applyStyle(engine,new _DataPointStyleOption{fill = this._data()._plot()._plotView()._plotAreaView()._dvView()._colorProvider().getColor(0)});

            // Selection and hover styles are applied after the base fill so they override it.
            if (context._hasSelectionInPlotArea()) 
            {
                if (_data()._selected()) 
                {
                    _applyStyle(engine, this._data()._plot()._plotView()._plotAreaView()._dvView()._option().selectedStyle);
                }
                else 
                {
                    _applyStyle(engine, this._data()._plot()._plotView()._plotAreaView()._dvView()._option().unselectedStyle);
                }
            }

            if (this._hover()) 
            {
                _applyStyle(engine, this._data()._plot()._option().config.hoverStyle);
            }
            // Opacity is only set when it has a value.
            if(!double.IsNaN(opacity))
            {
                engine.opacity = this.opacity;
            }

            engine.drawPolygon(_xs(), _ys(),"",null,"");
            
            engine.restoreTransform();
        }

        private void _applyStyle(IRender engine,IDataPointStyleOption style)
        {
           Utils._applyStyle(engine,style);
        }

        public override void refresh()
        {
            base.refresh();
            
            this._selection.points = new List<PointF>();
            // Four anchor points mark the selection: start, about one third, about two thirds and
            // end. Outlines with fewer than four vertices get none. For example, 10 vertices use
            // indices 0, 2, 5 and 9.
            if(this._xs().Count >= 4 && this._ys().Count >=4){
                this._selection.points.Add(new PointF((float)this._xs()[0],(float)this._ys()[0]));
                this._selection.points.Add(new PointF((float)this._xs()[(int)Math.Floor((this._xs().Count-1)*.33)],(float)this._ys()[(int)Math.Floor((this._ys().Count-1)*.33)]));
                this._selection.points.Add(new PointF((float)this._xs()[(int)Math.Floor((this._xs().Count-1)*.66)],(float)this._ys()[(int)Math.Floor((this._ys().Count-1)*.66)]));
                this._selection.points.Add(new PointF((float)this._xs()[this._xs().Count-1],(float)this._ys()[this._ys().Count-1]));
            }
        }

        /// <summary>
        /// A cheap rectangle check runs first, then an exact point-in-polygon test on the closed
        /// outline; a hit reports the series element.
        /// </summary>
        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            if(mEvent.contains(_rectangle()))
            {
                this._selection.rect = this._rectangle();
                if(_Util.IsPointInPolygon2(new PointF((float)mEvent.x, (float)mEvent.y), this._xs(), this._ys()))
                {
                    return new HitTestEventArgs(new PointF((float)mEvent.x,(float)mEvent.y),this._data(),this._plotView(),this,new List<ElementType>{ElementType.Series},this._selection);
                }else{
                    return null;
                }
            }
            return null;
        }
	}
}
