/*
 * Integer codes for output functions and, under each function, its subfunctions. A command is
 * named by a function number from 1 to 10 plus a subfunction number. Subfunction numbering
 * restarts at 1 for every function, so a subfunction value is only meaningful next to its
 * function: SUBFUN_PGM_OUT_LEVEL_L_SingleBandLevelLite300177 and
 * SUBFUN_AUX1_SEL_OUT_L_NxNMixerS300Alg24vol_00_00 are both 1. Every member is const, so its value
 * is compiled into each caller, and changing one means rebuilding those callers.
 */
namespace OxygenEngine.Plugins.Constants
{
    public static class O3kConstOutput
    {
        #region main funs
        /// <summary>
        /// Function numbers are not grouped as left/right pairs. AUX1 select left is 1 but its
        /// right partner is 4, while PGM level left and right take 2 and 3. Any code that loops
        /// over a range has to follow these numbers and not the naming order.
        /// </summary>
        public const int FUN_AUX1_SEL_OUT_L = 1;
        public const int FUN_PGM_OUT_LEVEL_L = 2;
        public const int FUN_PGM_OUT_LEVEL_R = 3;
        public const int FUN_AUX1_SEL_OUT_R = 4;
        public const int FUN_AUX1_OUT_LEVEL_L = 5;
        public const int FUN_AUX1_OUT_LEVEL_R = 6;
        public const int FUN_AUX2_SEL_OUT_L = 7;
        public const int FUN_AUX2_SEL_OUT_R = 8;
        public const int FUN_AUX2_OUT_LEVEL_L = 9;
        public const int FUN_AUX2_OUT_LEVEL_R = 10;
        #endregion

        #region subfuns

        #region FUN 1
        /// <summary>
        /// The six mixer volume subfunctions run from suffix _00_00 to _00_05, and each value is
        /// the last suffix index plus one: _00_03 gives 4.
        /// </summary>
        public const int SUBFUN_AUX1_SEL_OUT_L_NxNMixerS300Alg24vol_00_00 = 1;
        public const int SUBFUN_AUX1_SEL_OUT_L_NxNMixerS300Alg24vol_00_01 = 2;
        public const int SUBFUN_AUX1_SEL_OUT_L_NxNMixerS300Alg24vol_00_02 = 3;
        public const int SUBFUN_AUX1_SEL_OUT_L_NxNMixerS300Alg24vol_00_03 = 4;
        public const int SUBFUN_AUX1_SEL_OUT_L_NxNMixerS300Alg24vol_00_04 = 5;
        public const int SUBFUN_AUX1_SEL_OUT_L_NxNMixerS300Alg24vol_00_05 = 6;
        #endregion

        #region FUN 2
        /// <summary>
        /// Each level function has two subfunctions: the plain entry is 1 and its mTCONST variant
        /// is 2. Functions 3, 5, 6, 9 and 10 repeat this layout under their own numeric suffixes.
        /// </summary>
        public const int SUBFUN_PGM_OUT_LEVEL_L_SingleBandLevelLite300177 = 1;
        public const int SUBFUN_PGM_OUT_LEVEL_L_SingleBandLevelLite300177mTCONST = 2;
        #endregion

        #region FUN 3
        public const int SUBFUN_PGM_OUT_LEVEL_R_SingleBandLevelLite300178 = 1;
        public const int SUBFUN_PGM_OUT_LEVEL_R_SingleBandLevelLite300178mTCONST = 2;
        #endregion

        #region FUN 4
        /// <summary>
        /// This uses the same 1 to 6 layout as function 1 under a different mixer name, and
        /// functions 7 and 8 repeat it again.
        /// </summary>
        public const int SUBFUN_AUX1_SEL_OUT_R_NxNMixerS300Alg25vol_00_00 = 1;
        public const int SUBFUN_AUX1_SEL_OUT_R_NxNMixerS300Alg25vol_00_01 = 2;
        public const int SUBFUN_AUX1_SEL_OUT_R_NxNMixerS300Alg25vol_00_02 = 3;
        public const int SUBFUN_AUX1_SEL_OUT_R_NxNMixerS300Alg25vol_00_03 = 4;
        public const int SUBFUN_AUX1_SEL_OUT_R_NxNMixerS300Alg25vol_00_04 = 5;
        public const int SUBFUN_AUX1_SEL_OUT_R_NxNMixerS300Alg25vol_00_05 = 6;
        #endregion

        #region FUN 5
        public const int SUBFUN_AUX1_OUT_LEVEL_L_SingleBandLevelLite300181 = 1;
        public const int SUBFUN_AUX1_OUT_LEVEL_L_SingleBandLevelLite300181mTCONST = 2;
        #endregion

        #region FUN 6
        public const int SUBFUN_AUX1_OUT_LEVEL_R_SingleBandLevelLite300182 = 1;
        public const int SUBFUN_AUX1_OUT_LEVEL_R_SingleBandLevelLite300182mTCONST = 2;
        #endregion

        #region FUN 7
        public const int SUBFUN_AUX2_SEL_OUT_L_NxNMixerS300Alg32vol_00_00 = 1;
        public const int SUBFUN_AUX2_SEL_OUT_L_NxNMixerS300Alg32vol_00_01 = 2;
        public const int SUBFUN_AUX2_SEL_OUT_L_NxNMixerS300Alg32vol_00_02 = 3;
        public const int SUBFUN_AUX2_SEL_OUT_L_NxNMixerS300Alg32vol_00_03 = 4;
        public const int SUBFUN_AUX2_SEL_OUT_L_NxNMixerS300Alg32vol_00_04 = 5;
        public const int SUBFUN_AUX2_SEL_OUT_L_NxNMixerS300Alg32vol_00_05 = 6;
        #endregion

        #region FUN 8
        public const int SUBFUN_AUX2_SEL_OUT_R_NxNMixerS300Alg33vol_00_00 = 1;
        public const int SUBFUN_AUX2_SEL_OUT_R_NxNMixerS300Alg33vol_00_01 = 2;
        public const int SUBFUN_AUX2_SEL_OUT_R_NxNMixerS300Alg33vol_00_02 = 3;
        public const int SUBFUN_AUX2_SEL_OUT_R_NxNMixerS300Alg33vol_00_03 = 4;
        public const int SUBFUN_AUX2_SEL_OUT_R_NxNMixerS300Alg33vol_00_04 = 5;
        public const int SUBFUN_AUX2_SEL_OUT_R_NxNMixerS300Alg33vol_00_05 = 6;
        #endregion

        #region FUN 9
        public const int SUBFUN_AUX2_OUT_LEVEL_L_SingleBandLevelLite300183 = 1;
        public const int SUBFUN_AUX2_OUT_LEVEL_L_SingleBandLevelLite300183mTCONST = 2;
        #endregion

        #region FUN 10
        public const int SUBFUN_AUX2_OUT_LEVEL_R_SingleBandLevelLite300184 = 1;
        public const int SUBFUN_AUX2_OUT_LEVEL_R_SingleBandLevelLite300184mTCONST = 2;
        #endregion

        #endregion
    }
}
