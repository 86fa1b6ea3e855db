/*
 * Packs one XF cell format into the fixed 20-byte layout written by WriteTo. The constructor reads
 * the XF once and folds its fields into nine bit-packed values, turning colours into palette
 * indices through ColorPalette.GetIdColor. Each value is ORed in without masking, so a value wider
 * than its slot spills into the neighbouring field.
 */
using System;

namespace Docs.Excel
{
    class XFRecord
    {
        internal ushort Prop0;
        internal ushort Prop1;
        internal ushort Prop2;
        internal ushort Prop3;
        internal ushort Prop4;
        internal ushort Prop5;
        internal ushort Prop6;
        internal uint Prop7;
        internal ushort Prop8;

        ushort Color1;
        ushort Color2;
        byte FillPattern;

        public XFRecord(XF Xf)
        {
            // With no pattern set, a background other than palette colour 65 and a foreground
            // equal to colour 64, the fill is written as pattern 1 and the two colours swap slots.
            if (Xf.PatternFill == 0 & Xf.BackGroundColor != ColorPalette.GetColor(65) & Xf.PatternForeColor == ColorPalette.GetColor(64))
            {
                FillPattern = 1;
                Color1 = (ushort)ColorPalette.GetIdColor(Xf.PatternForeColor);
                Color2 = (ushort)ColorPalette.GetIdColor(Xf.BackGroundColor);
            }
            else
            {
                FillPattern = Xf.PatternFill;
                Color1 = (ushort)ColorPalette.GetIdColor(Xf.BackGroundColor);
                Color2 = (ushort)ColorPalette.GetIdColor(Xf.PatternForeColor);
            }

            Prop0 = (ushort)Xf.IndFont;
            Prop1 = (ushort)Xf.IndFormat;
            Prop2 = (ushort)Xf.Parent;
            // Prop2 layout: Locked bit 0, Hidden bit 1, CellStyle bits 2–3, Parent from bit 4 up.
            Prop2 <<= 2;
            Prop2 |= (ushort)Xf.CellStyle;
            Prop2 <<= 1;
            Prop2 |= (ushort)Xf.Hidden;
            Prop2 <<= 1;
            Prop2 |= (ushort)Xf.Locked;

            Prop3 = 0 ;
            // Prop3 layout: HAlignment bits 0–2, Wrapped bit 3, VAlignment bits 4–7, Rotation bits
            // 8–15; for example, HAlignment 2, Wrapped 1, VAlignment 1 and Rotation 0 give 0x1A.
            Prop3 |= (ushort)Xf.Rotation;
            Prop3 <<= 4;
            Prop3 |= (ushort)Xf.VAlignment;
            Prop3 <<= 1;
            Prop3 |= (ushort)Xf.Wrapped;
            Prop3 <<= 3;
            Prop3 |= (ushort)Xf.HAlignment;

            // The 32 set here ends up at bit 13 after the later shifts, which total 8.
            if (Xf.TopLineStyle != 0 || !(Xf.RightLineStyle == 0) | !(Xf.BottomLineStyle == 0) | !(Xf.LeftLineStyle == 0) | !(Xf.Diagonal == 0))
            {
                Prop4 = 32;
            }
            else
            {
                Prop4 = 0;
            }

            // Prop4 layout: bits 0–2 stay zero, Indent bits 3–6, ShrinkToFit bit 7, MergeCell bit
            // 8.
            Prop4 |= Xf.MergeCell;
            Prop4 <<= 1;
            Prop4 |= Xf.ShrinkToFit;
            Prop4 <<= 4;
            Prop4 |= (ushort)Xf.Indent;
            Prop4 <<= 3;
            Prop5 = 0;
            // Four-bit border styles: Left bits 0–3, Right 4–7, Top 8–11, Bottom 12–15.
            Prop5 = (ushort)Xf.BottomLineStyle;
            Prop5 <<= 4;
            Prop5 |= (ushort)Xf.TopLineStyle;
            Prop5 <<= 4;
            Prop5 |= (ushort)Xf.RightLineStyle;
            Prop5 <<= 4;
            Prop5 |= (ushort)Xf.LeftLineStyle;
            Prop6 = 0;
            // Diagonal from bit 14, then 7-bit right and left line colour indices.
            Prop6 = (ushort)Xf.Diagonal;
            Prop6 <<= 7;
            
            Prop6 |= (ushort)ColorPalette.GetIdColor(Xf.RightLineColor);
            Prop6 <<= 7;
            
            Prop6 |= (ushort)ColorPalette.GetIdColor(Xf.LeftLineColor);
            Prop7 = 0;
            // FillPattern from bit 26, diagonal style bits 21–25, then 7-bit diagonal, bottom and
            // top colour indices.
            Prop7 = FillPattern;
            Prop7 <<= 5;
            Prop7 |= (uint)Xf.DiagonalLineStyle;
            Prop7 <<= 7;
            
            Prop7 |= (uint)ColorPalette.GetIdColor(Xf.DiagonalLineColor);
            Prop7 <<= 7;
            
            Prop7 |= (uint)ColorPalette.GetIdColor(Xf.BottomLineColor);
            Prop7 <<= 7;
            
            Prop7 |= (uint)ColorPalette.GetIdColor(Xf.TopLineColor);
            Prop8 = 0;
            // Color1 from bit 7, Color2 in bits 0–6.
            Prop8 |= Color1;
            Prop8 <<= 7;
            Prop8 |= Color2;
        }

        public void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((short)RecordName.XF);
            // Size 20 equals seven ushorts plus one uint; the header goes through NotCryptedWrite,
            // the fields through Write.
            writer.NotCryptedWrite((System.Int16)20);
            writer.Write(Prop0);
            writer.Write(Prop1);
            writer.Write(Prop2);
            writer.Write(Prop3);
            writer.Write(Prop4);
            writer.Write(Prop5);
            writer.Write(Prop6);
            writer.Write(Prop7);
            writer.Write(Prop8);
        }
    }
}
