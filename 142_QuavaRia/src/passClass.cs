/*
 * Shares render progress and a size-error flag through static members, so every instance reads the
 * same values.
 */
namespace QuavaRia
{
    class passClass
    {
        static long thid;
        static bool sizeerror;
        /// <summary>
        /// Percent done: MyRender writes n*100/FillCount per tile, then 100 on finish or size
        /// error.
        /// </summary>
        public static long ThreadID
        {
            get { return thid; }
            set { thid = value; }
        }
        public static bool SizeError
        {
            get { return sizeerror; }
            set { sizeerror = value; }
        }
    }
}
