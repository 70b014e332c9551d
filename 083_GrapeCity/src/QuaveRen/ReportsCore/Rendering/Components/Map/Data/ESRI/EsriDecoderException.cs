/*
 * Exception carrying a message, optionally wrapping the inner exception that caused the failure,
 * for use in ESRI data handling.
 */
using System;


namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.Data.ESRI {
   internal class EsriDecoderException : Exception{
      public EsriDecoderException(string message) : base(message) { }

      public  EsriDecoderException(string message, Exception innerException) : base(message, innerException) { }

   }
}
