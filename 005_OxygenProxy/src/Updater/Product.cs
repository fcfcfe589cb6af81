using System;

namespace OxygenUpdater
{
    /// <summary>
    /// The products and models a mixer runs as. SystemHelper.MixerVersion.Product holds one model bit;
    /// OxygenIgnore and IsProductCompatible take masks. The numbers follow their users: the engine tests
    /// 2 (3000D), 12 (1000D family), 48 (2000D family), 60 (1000D and 2000D), 1984 (3000plus family, bits 6-10)
    /// and 1408 (3000plus models with Dante), and o256, o1536 and o1408SSC are named by their own value.
    /// Every console model has a bit of its own; the other products share a bit with their own family only,
    /// since 64 bits cannot hold each name alone. Unsigned, so that All and its masks compare as wide values.
    /// </summary>
    [Flags]
    public enum Product : ulong
    {
        #region Console models (bits 0-10)

        Oxygen700 = 1UL << 0,
        Bridge_DigitalAES = 1UL << 1,
        Bridge_AES3_Dante8x8 = 1UL << 2,
        Bridge_AES3_USB8x8 = 1UL << 3,
        Dante_Model = 1UL << 4,
        USB_Model = 1UL << 5,
        o3kplusXLR = 1UL << 6,
        o3kplusDigital = 1UL << 7,
        OTY_OXYGEN_3000Plus_BT1 = 1UL << 8,
        OxygenPro3000 = 1UL << 9,
        _5000 = 1UL << 10,

        #endregion

        #region Console families

        Oxygen3000 = Bridge_DigitalAES,
        OTY_OXYGEN_3000D = Bridge_DigitalAES,
        OTY_OXYGEN_1000D = Bridge_AES3_Dante8x8 | Bridge_AES3_USB8x8,
        _1000 = OTY_OXYGEN_1000D,
        o1k = OTY_OXYGEN_1000D,
        OTY_OXYGEN_2000D = Dante_Model | USB_Model,
        o2k = OTY_OXYGEN_2000D,
        o3kplus = o3kplusXLR | o3kplusDigital | OTY_OXYGEN_3000Plus_BT1 | OxygenPro3000 | _5000,
        o3kplus_mk2 = OTY_OXYGEN_3000Plus_BT1 | OxygenPro3000 | _5000,
        OxygenMixer3000PLusNoPsuControl = o3kplusXLR | o3kplusDigital,
        o2KD = OTY_OXYGEN_2000D | o3kplus,
        o256 = OTY_OXYGEN_3000Plus_BT1,
        o1536 = OxygenPro3000 | _5000,
        o1408SSC = o3kplusDigital | OTY_OXYGEN_3000Plus_BT1 | _5000,

        #endregion

        #region Other models of the family (bits 11-18)

        ProdEvent1000 = 1UL << 11,
        OxygenClassic = 1UL << 12,
        OxygenMC = 1UL << 13,
        Oxygen8888plus = 1UL << 14,
        OxygenProIVulOption = 1UL << 15,
        OXYGEN_VISIO_MK2 = 1UL << 16,
        Oxyplug = 1UL << 17,
        MixerDisplayMenuMirror = 1UL << 18,

        #endregion

        #region Other products (bits 19-63)

        MixDns_S8 = 1UL << 19,
        MixDns_S20 = 1UL << 20,
        MixDns = MixDns_S8 | MixDns_S20,
        MixDnsSlim = 1UL << 21,
        Matrix_S8 = 1UL << 22,
        Matrix_S20 = 1UL << 23,
        Matrix = Matrix_S8 | Matrix_S20,
        Fiber = 1UL << 24,
        Core = 1UL << 25,
        Isdn = 1UL << 26,
        XONE_92_Oem = 1UL << 27,
        XONE_93_Oem = 1UL << 28,
        XONE_96 = 1UL << 29,
        XONE_96_Oem = XONE_96,
        XONE_3500_Oem = 1UL << 30,
        Luce = 1UL << 31,
        Luce_XL = 1UL << 32,
        Luce_XL_Oem = Luce_XL,
        Acanto_4 = 1UL << 33,
        Acanto_5 = 1UL << 34,
        PlusBoard = 1UL << 35,
        Rotor = 1UL << 36,
        PocketMicHS = 1UL << 37,
        Sigma = 1UL << 38,
        E66_CoreV2 = 1UL << 39,
        E66_EmbeddedV2 = 1UL << 40,
        TX001 = 1UL << 41,
        TX007 = TX001,
        TM001 = 1UL << 42,
        TM002 = TM001,
        TM003 = TM001,
        TM004 = TM001,
        Unit_PC = 1UL << 43,
        Unit_MLX_2 = Unit_PC,
        XCoreX = 1UL << 44,
        XCoreXR = XCoreX,
        Omnimix = 1UL << 45,
        Nano8 = 1UL << 46,
        Nano8mk2 = Nano8,
        WAVE = 1UL << 47,
        xwavelan = WAVE,
        Twenty_Four = 1UL << 48,
        Twelve = Twenty_Four,
        NOVAM3232_mk_II = 1UL << 49,
        ItalyStreaming = 1UL << 50,
        ItalyStreamingFR_1 = ItalyStreaming,
        France = 1UL << 51,
        AMERICA = 1UL << 52,
        T39 = 1UL << 53,
        BR32 = 1UL << 54,
        BRX32 = BR32,
        MINI32 = BR32,
        X32 = BR32,
        LX182T = 1UL << 55,
        MX_Velvet = 1UL << 56,
        MX_VelvetDual = MX_Velvet,
        Primo = 1UL << 57,
        Onair2000 = Primo,
        ADI_2_Pro = 1UL << 58,
        Fire_Face_Pro = ADI_2_Pro,
        UC_Rev1 = ADI_2_Pro,
        TITON_OS = 1UL << 59,
        TITONPROTO_OS = TITON_OS,
        PROTON_OS = 1UL << 60,
        OX_MixerX = 1UL << 61,
        MIXER_V2_TYPEII = OX_MixerX,
        IsDesk_Studio = 1UL << 62,
        CALC = 1UL << 63,
        BCB = CALC,
        PCBB = CALC,
        Z8 = CALC,
        cef = CALC,

        #endregion

        All = ulong.MaxValue
    }
}
