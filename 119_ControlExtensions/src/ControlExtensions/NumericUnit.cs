/*
 * Converts numbers between a base value and a list of named units, each with an offset, a factor
 * and flags. A text suffix is matched to a unit id, and that id drives conversion in either
 * direction and the tooltip listing the value in the other units. Ids are list indices in order of
 * Add, so the default unit is always id 0. The Multiplier is shared by every unit flagged
 * UseMultiplier and scales between the base value and those units. Listeners hear of each change
 * to it through MultiplierChanged.
 */
using System;
using System.Collections.Generic;

namespace ControlExtensions
{
    public class NumericUnit
    {
        private struct NumericUnitElem
        {
            public double offset;
            public double factor;
            public string text;
            public NumericUnitEnum flags;
            public NumericUnitElem(double o, double f, string t, NumericUnitEnum fl)
            {
                offset = o;
                factor = f;
                text = t;
                flags = fl;
            }
        }
        /// <summary>
        /// Entries are only ever appended, so an id stays valid once returned.
        /// </summary>
        private List<NumericUnitElem> list = new List<NumericUnitElem>();
        public void Add(string unitText)
        {
            Add(0, 1, unitText);
        }
        public void Add(double offset, double factor, string unitText)
        {
            Add(offset, factor, unitText, NumericUnitEnum.ShowInToolTip);
        }
        public void Add(double offset, double factor, string unitText, NumericUnitEnum flags)
        {
            list.Add(new NumericUnitElem(offset, factor, unitText, flags));
        }
        /// <summary>
        /// Uses a multiplier of 1.
        /// </summary>
        public NumericUnit(string defaultUnitText) : this(defaultUnitText, 1)
        {
        }
        private double _Multiplier;
        public double Multiplier
        {
            get { return _Multiplier; }
            set
            {
                // Setting the same value again raises no event.
                if (value != _Multiplier)
                {
                    _Multiplier = value;
                    if (MultiplierChanged != null) MultiplierChanged(this, EventArgs.Empty);
                }
            }
        }
        public event EventHandler MultiplierChanged;
        public NumericUnit(string defaultUnitText, double defaultMultiplier)
        {
            Multiplier = defaultMultiplier;
            Add(defaultUnitText);
        }
        /// <summary>
        /// The first match in Add order wins, and -1 means no unit matched; passing -1 on to the
        /// other methods makes the list indexer throw.
        /// </summary>
        public int EndsWithId(string text)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (text.EndsWith(list[i].text))
                {
                    return i;
                }
            }
            return -1;
        }
        public string IdToText(int id)
        {
            return list[id].text;
        }
        /// <summary>
        /// Example with PixelNumericUnit at 96 dpi: 5.08 cm gives 5.08 / 2.54 - 0 = 2 inches, times
        /// 96 = 192 px.
        /// </summary>
        public double UnitValueToBaseValue(int id, double unitValue)
        {
            if ((list[id].flags & NumericUnitEnum.UseMultiplier) != 0)
            {
                return (unitValue / list[id].factor - list[id].offset) * Multiplier;
            }
            else
            {
                return (unitValue / list[id].factor - list[id].offset);
            }
        }
        /// <summary>
        /// Inverse of UnitValueToBaseValue: 192 px / 96 = 2, then (2 + 0) * 2.54 = 5.08 cm.
        /// </summary>
        public double BaseValueToUnitValue(int id, double baseValue)
        {
            if ((list[id].flags & NumericUnitEnum.UseMultiplier) != 0)
            {
                return (baseValue / Multiplier + list[id].offset) * list[id].factor;
            }
            else
            {
                return (baseValue + list[id].offset) * list[id].factor;
            }
        }
        /// <summary>
        /// True if c occurs anywhere in any unit's text, not only at its start.
        /// </summary>
        public bool IsUnitChar(char c)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].text.IndexOf(c) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        public override string ToString()
        {
            string r = "";
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0) r += ", ";
                r += list[i].text;
            }
            return r;
        }
        /// <summary>
        /// Skips the active unit and any unit without ShowInToolTip, and rounds each value to two
        /// decimals. At 96 dpi with px active, a base of 192 gives "= 5.08 cm = 2 in = 144 pt"; mm
        /// is left out because it lacks the flag.
        /// </summary>
        public string ToTooltip(int activeId, double baseValue)
        {
            string r = "";
            int num = 0;
            for (int i = 0; i < list.Count; i++)
            {
                if (i != activeId &&
                    (list[i].flags & NumericUnitEnum.ShowInToolTip) != 0)
                {
                    if (num > 0) r += " ";
                    r += "= " + Math.Round(BaseValueToUnitValue(i, baseValue), 2) + " " + IdToText(i);
                    num++;
                }
            }
            return r;
        }
    }
    public class PixelNumericUnit : NumericUnit
    {
        /// <summary>
        /// The base unit is px, with factor 1 and no UseMultiplier flag, so px values equal the
        /// base. The dpi becomes the Multiplier that the physical units divide by.
        /// </summary>
        public PixelNumericUnit(double defaultDpi)
            : base("px", defaultDpi)
        {
            // inch = 2.54cm
            Add(0, 2.54, "cm", NumericUnitEnum.ShowInToolTip | NumericUnitEnum.UseMultiplier);
            // inch = 25.4mm
            Add(0, 25.4, "mm", NumericUnitEnum.UseMultiplier);
            Add(0, 1, "in", NumericUnitEnum.ShowInToolTip | NumericUnitEnum.UseMultiplier);
            // These are alternative inch suffixes and are left out of the tooltip.
            Add(0, 1, "\"", NumericUnitEnum.UseMultiplier);
            Add(0, 1, "''", NumericUnitEnum.UseMultiplier);
            // inch = 72pt
            Add(0, 72, "pt", NumericUnitEnum.ShowInToolTip | NumericUnitEnum.UseMultiplier);
        }
    }
    public class CmNumericUnit : NumericUnit
    {
        /// <summary>
        /// The base is centimetres and inches skip the multiplier, so 2.54 cm converts to 1 in.
        /// </summary>
        public CmNumericUnit()
            : base("cm")
        {
            // 1cm = 0.394in
            Add(0, 1 / 2.54, "in");
        }
    }
}
