/*
 * Resolves a nullable number from three sources tried in a fixed order: a stored double, then text
 * parsed as a double, then a NumericValue reference. ResolveInt narrows the result to an int, and
 * GetIntOrZero turns a null source or unresolved value into 0.
 */
using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class DoubleValueSource
    {
        private double? value;
        private string text;
        private NumericValue reference;
        public double? Value
          {
            get
            {
                return this.value;
            }	
            set
            {
                this.value = value;
            }
        }
        public string Text
          {
            get
            {
                return this.text;
            }	
            set
            {
                this.text = value;
            }
        }
        public NumericValue Reference
          {
            get
            {
                return this.reference;
            }	
            set
            {
                this.reference = value;
            }
        }
        public double? ResolveDouble()
        {
            double num;
            double? stored = this.Value;
            if (stored.HasValue)
              return this.Value;
            // double.TryParse here uses the current culture, so the same text can yield different
            // numbers on machines with different culture settings; text that fails to parse falls
            // through to Reference.
            if (this.Text != null && double.TryParse(this.Text, out num))
              return new double?(num);
            if (this.Reference != null)
              return this.Reference.GetNumber();
            stored = new double?();
            return stored;
        }
        public int? ResolveInt()
        {
            double? resolved = this.ResolveDouble();
            if (!resolved.HasValue)
              return new int?();
            // Convert.ToInt32 rounds to the nearest integer with ties to even, so 2.5 gives 2 and
            // 3.5 gives 4; a value outside the int range throws OverflowException.
            return new int?(System.Convert.ToInt32(resolved.Value));
        }
        public static int GetIntOrZero(DoubleValueSource source)
        {
            if (source == null)
              return 0;
            return source.ResolveInt().GetValueOrDefault();
        }
    }
}
