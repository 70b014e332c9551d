/*
 * Mutable data holder for one line object, with section names, two endpoint coordinates and
 * drawing properties; the constructor fills in defaults, and the class has no behaviour of its
 * own.
 */
using System;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.SectionReportModel;
using System.Drawing;
using CrystalDecisions;

namespace GrapeCity.QuaveRen.Imports.Crystal
{
    class CrystalLineConversion
    {

        public string SectionStart;

        public string SectionEnd;
        //Object Geometry
        public float X1;
        public float X2;
        public float Y1;
        public float Y2;


        //Propertoes
        public String Name;
        public Boolean Visible;
        /// <summary>
        /// The constructor does not set this, so it stays at the float default of zero.
        /// </summary>
        public float LineWeight;
        public Color LineColor;
        public LineStyle LineStyle;

        public Border Border;

        public bool GrowToSection;
        public float Height;
        public CrystalLineConversion()
        {
            // Section names start as empty strings rather than null.
            SectionStart = "";
            SectionEnd = "";
            X1 = 0;
            X2 = 0;
            Y1 = 0;
            Y2 = 0;

            Name = "";
            this.Visible = true;

            LineColor = Color.Black;
            Border = new Border();
            this.LineStyle = GrapeCity.QuaveRen.SectionReportModel.LineStyle.Solid;
            GrowToSection = false;
            Height = 0;
        }

    }
}
