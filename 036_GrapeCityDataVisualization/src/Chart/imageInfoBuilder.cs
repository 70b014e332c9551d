/*
 * Turns an image source string into an image-info object that reports itself already loaded.
 * _ImageInfoBuilder rejects null or empty sources. Otherwise it wraps the string in an _ImageInfo
 * and hands it to the resource pool when one is supplied. _load answers any such load by invoking
 * its callback synchronously with the same object.
 */
using System;
using GrapeCity.DataVisualization.TypeScript;
using JsAdapter = System.Text.Json.JsonElement;
using JsAdapterVoid = System.Object;
using JsAdapterFunction = System.Object;


namespace GrapeCity.DataVisualization.Chart
{
    public class _ImageInfo : IAsyncResource, IImageInfo
    {
        public _ImageInfo(string src)
        {
            this.src = src;
        }
        private string _src;
        public string src 
        { 
            get
            {
                return this._src;
            }
            private set 
            { 
                this._src = value; 
            }
        }
        /// <summary>
        /// Size is never known here, so both dimensions are always null.
        /// </summary>
        public double? width => null;
        public double? height => null;
        public bool _isCompleted()
        {
            return true;
        }

        public void _load(AsyncResourceCompleteCallBack callback)
        {
            callback(this);
        }

    }

    public class _ImageInfoBuilder : IImageInfoBuilder
    {
        public IImageInfo buildImageInfo(string src, IAsyncResourcePool asyncResiurcePool)
        {
            if (_NativeExtension._isNullOrEmptyString(src))
            {
                return null;
            }

            var imageInfo = new _ImageInfo(src);

            if (asyncResiurcePool != null)
            {
                asyncResiurcePool.load(imageInfo);
            }

            return imageInfo;
        }

        /// <summary>
        /// Shared instance; the builder holds no state, so one object can serve every caller.
        /// </summary>
        public static readonly IImageInfoBuilder _imageInfoBuilder = new _ImageInfoBuilder();
    }
}
