namespace ControlExtensions
{
    public class DpiNumericUnit : NumericUnit
    {
        public DpiNumericUnit()
            : base("dpi")
        {
            // A resolution per inch times 1/2.54 gives the same resolution per centimetre, so 300
            // dpi comes to about 118.11 dpcm.
            Add(0, 0.39370078740157477, "dpcm");   // 1 / 2.54
            Add(0, 0.03937007874015748, "dpmm", NumericUnitEnum.None);      // 1 / 25.4
        }
    }
}
