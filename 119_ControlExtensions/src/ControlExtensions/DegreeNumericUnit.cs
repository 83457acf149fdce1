using System;

namespace ControlExtensions
{
    public class DegreeNumericUnit : NumericUnit
    {
        public DegreeNumericUnit()
            : base("°")
        {
            Add("deg");
            // One degree is pi/180 radians, so 90° comes to about 1.5708 rad.
            Add(0, 0.017453292519943295, "rad");                                 // Math.PI / 180.0
            // A full turn is 400 gon against 360°, so 90° comes to 100 gon.
            Add(0, 400.0 / 360.0, "gon");
        }
    }
}
