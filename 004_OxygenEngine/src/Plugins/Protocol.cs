/*
 * Defines the number codes of a message scheme: categories, commands, function and subfunction
 * codes, event kinds and control types, plus several labelled setting lists. Many enums add
 * aliases that share a value with another member. Some aliases name that member and so follow it;
 * others repeat its number and do not. A value with several names converts back to only one of
 * them, and which one the runtime picks is not defined. The 3000plus variants number the same
 * controls separately for buttons, encoders and LEDs, so one number means different controls in
 * different enums. Enums without a base type are int and the labelled ones are long, so moving a
 * value between them needs an explicit cast.
 */
using System.ComponentModel;

namespace OxygenEngine.Plugins
{
    /// <summary>
    /// Stored as long like the other labelled enums here; slow is 0 and so the default.
    /// </summary>
    public enum OxygenProtocolAutogainSpeed : long
    {
        [Description("SLOW")]
        slow = 0x00,
        [Description("NORMAL")]
        normal = 0x01,
        [Description("FAST")]
        fast = 0x02
    }
    /// <summary>
    /// Numbering starts at 1, so a default value of 0 matches no member.
    /// </summary>
    public enum OxygenProtocolButtonEvent
    {
        press = 0x01,
        release = 0x02,
        release_long = 0x03,
        release_very_long = 0x04,
        very_long_press = 0x05,
        release_after_very_long = 0x06
    }
    /// <summary>
    /// Banks of four follow the input, channel, output, other order: audio 0x06-0x09, audio2
    /// 0x0C-0x0F, matrix 0x10-0x13, then dante1 to dante3. For example, audio_dante2_channel at
    /// 0x1A is four above audio_dante1_channel at 0x16. Hardware takes 0x0A/0x0B and 0x1D/0x1E
    /// between the banks.
    /// </summary>
    public enum OxygenProtocolCategory
    {
        info = 0x01,
        surface_input = 0x02,
        surface_channel = 0x03,
        surface_output = 0x04,
        surface_other = 0x05,
        audio_input = 0x06,
        audio_channel = 0x07,
        audio_output = 0x08,
        audio_other = 0x09,
        hardware = 0x0A,
        hardware_internal = 0x0B,
        audio2_input = 0x0C,
        audio2_channel = 0x0D,
        audio2_output = 0x0E,
        audio2_other = 0x0F,
        audio_matrix_input = 0x10,
        audio_matrix_channel = 0x11,
        audio_matrix_output = 0x12,
        audio_matrix_other = 0x13,
        multi_data = 0x14,
        audio_dante1_input = 0x15,
        audio_dante1_channel = 0x16,
        audio_dante1_output = 0x17,
        audio_dante1_other = 0x18,
        audio_dante2_input = 0x19,
        audio_dante2_channel = 0x1A,
        audio_dante2_output = 0x1B,
        audio_dante2_other = 0x1C,
        hardware2 = 0x1D,
        hardware2_internal = 0x1E,
        audio_dante3_input = 0x1F,//31
        audio_dante3_channel = 0x20,//32
        audio_dante3_output = 0x21,//33
        audio_dante3_other = 0x22,//34
        /// <summary>
        /// gui and surface_internal break the sequence at 0xF0 and 0x64 (100), and None is 0, the
        /// default value.
        /// </summary>
        gui = 0xF0,
        surface_internal = 0x64,
        None = 0,
        /// <summary>
        /// These names alias earlier members, so a value such as 0x02 converts back to only one of
        /// surface_input, surface_button or SurfaceVolume.
        /// </summary>
        surface_button = surface_input,
        SurfaceVolume = surface_input,
        Solenoid = surface_other,
        audio_eq = audio_input
    }
    /// <summary>
    /// Codes 0x01-0x10 are controls, 0x14-0x29 are TFT and channel LEDs, and 0xA0-0xA5 are state
    /// and value messages; 0x11-0x13 have no member.
    /// </summary>
    public enum OxygenProtocolChannelFunction
    {
        button_set = 0x01,
        button_chb = 0x02,
        enc_gain_press = 0x03,
        enc_gain_rot_r = 0x04,
        enc_gain_rot_l = 0x05,
        button_f1 = 0x06,
        button_eq = 0x07,
        button_prg = 0x08,
        button_sub = 0x09,
        button_aux1 = 0x0A,
        button_aux2 = 0x0B,
        fader = 0x0C,
        button_onstart = 0x0D,
        button_pfl = 0x0E,
        vumeter = 0x0F,
        fader_act = 0x10,
        tft_stereo_led = 0x14,
        tft_mono_led = 0x15,
        tft_left_led = 0x16,
        tft_left_neg_led = 0x17,
        tft_right_led = 0x18,
        tft_right_neg_led = 0x19,
        tft_48v_led = 0x1A,
        tft_phase_led = 0x1B,
        tft_spk_croom_led = 0x1C,
        tft_spk_studio_led = 0x1D,
        tft_aux1_led = 0x1E,
        tft_aux2_led = 0x1F,
        tft_star_croom_led = 0x20,
        tft_star_studio_led = 0x21,
        tft_dyn_led = 0x22,
        tft_duck_led = 0x23,
        tft_eq_led = 0x24,
        tft_automix_led = 0x25,
        chA_led = 0x26,
        chB_led = 0x27,
        tft_edit_led = 0x28,
        tft_clip_led = 0x29,
        refresh = 0xA0,
        enc_gain_value = 0xA1,
        channel_on = 0xA2,
        remove = 0xA3,
        button_f2 = 0xA4,
        preamp_value = 0xA5,
        /// <summary>
        /// Every alias below names its target, so renumbering a target moves its aliases with it.
        /// fader alone has four aliases, so formatting 0x0C may yield any of five names.
        /// </summary>
        PFL = button_pfl,
        OnStart = button_onstart,
        F1 = button_f1,
        F2 = button_f2,
        Aux1 = button_aux1,
        Aux2 = button_aux2,
        PGM1 = button_prg,
        PGM2 = button_sub,
        OnOff = button_eq,
        ChB = button_chb,
        Connect17 = fader,
        /// <summary>
        /// LeftRight maps to the left rotation code and UpDown to the right one.
        /// </summary>
        LeftRight = enc_gain_rot_l,
        UpDown = enc_gain_rot_r,
        SinglePressure = enc_gain_value,
        Push = enc_gain_press,
        VuChannel = vumeter,
        SendState = refresh,
        ChannelRemoved = remove,
        Receive17 = channel_on,
        fader_pos = fader,
        fader_led = fader,
        led_fader = fader,
        blue_led = chA_led,
        red_led = chB_led,
        clip_led = tft_clip_led,
        button_encoder = tft_edit_led,
        encoder_sx = enc_gain_value
    }
    /// <summary>
    /// event_ has a trailing underscore because event is a C# keyword; set, Set and data all equal
    /// it, and 0 is also the default value of the type.
    /// </summary>
    public enum OxygenProtocolCommand
    {
        event_ = 0x00,
        read = 0x01,
        write = 0x02,
        info = 0x03,
        response = 0x04,
        set = event_,
        Set = event_,
        data = event_
    }
    /// <summary>
    /// There is no zero member, so a default value names neither direction.
    /// </summary>
    public enum OxygenProtocolEncoderEvent
    {
        rotation_left = 0x01,
        rotation_right = 0x02
    }
    public enum OxygenProtocolHardwareDigitalInRouting
    {
        aesebu = 0x00,
        usb2 = 0x01
    }
    /// <summary>
    /// The underscore prefixes exist because identifiers cannot begin with a digit. _44k is
    /// labelled 44.1kHz, so only the Description carries the exact rate.
    /// </summary>
    public enum OxygenProtocolHardwareDigitalOutRate : long
    {
        [Description("32kHz")]
        _32k = 0x00,
        [Description("44.1kHz")]
        _44k = 0x01,
        [Description("48kHz")]
        _48k = 0x02,
        [Description("96kHz")]
        _96k = 0x03,
        [Description("192kHz")]
        _192k = 0x04,
    }
    /// <summary>
    /// Input hardware codes run 0x01-0x09 and display codes 0x10-0x12; 0x0A-0x0F are unused.
    /// </summary>
    public enum OxygenProtocolHardwareFunction
    {
        mic = 0x01,
        telco = 0x02,
        external = 0x03,
        guest = 0x04,
        studio = 0x05,
        hybrid = 0x06,
        bt = 0x07,
        digital_in = 0x08,
        digital_out = 0x09,
        display_active = 0x10,
        display_layout_ready = 0x11,
        display_layout_error = 0x12
    }
    /// <summary>
    /// Codes 0x01-0x1A are contiguous; the two display targets jump to 0xA0 and 0xA1.
    /// </summary>
    public enum OxygenProtocolHardwareSubFunction
    {
        gain = 0x01,
        phantom = 0x02,
        gpi1 = 0x03,
        gpi2 = 0x04,
        gpo1 = 0x05,
        gpo2 = 0x06,
        hook = 0x07,
        ring = 0x08,
        line = 0x09,
        telset = 0x0A,
        force = 0x0B,
        pad = 0x0C,
        connectable = 0x0D,
        discoverable = 0x0E,
        connected = 0x0F,
        streaming_a2dp = 0x10,
        incoming_call = 0x11,
        ongoinf_call = 0x12,
        accept_call = 0x13,
        onhook = 0x14,
        button_sp = 0x15,
        button_lp = 0x16,
        button_f1 = 0x17,
        gpo3 = 0x18,
        gpo4 = 0x19,
        action = 0x1A,

        displaySurface = 0xA0,
        displayHdmi = 0xA1
    }
    /// <summary>
    /// studio and control_room are 1 and 2, and the capitalised names alias them.
    /// </summary>
    public enum OxygenProtocolIndexOutput
    {
        studio = 0x01,
        control_room = 0x02,
        vumeter_pgm_l = 0x03,
        vumeter_pgm_r = 0x04,
        vumeter_multi_l = 0x05,
        vumeter_multi_r = 0x06,
        vumeter_multi_sel_idx = 0x07,
        sw_keys = 0x08,
        Studio = studio,
        ControlRoom = control_room
    }
    /// <summary>
    /// refresh uses 0xA0, the same code as refresh in OxygenProtocolChannelFunction.
    /// </summary>
    public enum OxygenProtocolInputFunction
    {
        button_phone = 0x01,
        button_bluetooth = 0x02,
        refresh = 0xA0,
        Phone = button_phone,
        Bluetooth = button_bluetooth,
        SendState = refresh
    }
    public enum OxygenProtocolMatrixSubfunction
    {
        source_on_outputs = 0x00,
        output_sources = 0x01,
    }
    /// <summary>
    /// Codes are contiguous from 0x01 to 0x17. OxygenProtocolMultiDataFunction and
    /// OxygenProtocolFunctions take values from here, so renumbering changes those enums too.
    /// </summary>
    public enum OxygenProtocolMultiFunction
    {
        vu_meters = 0x01,
        signals = 0x02,
        eq = 0x03,
        comp = 0x04,
        special = 0x05,
        status = 0x06,
        signals_sample_mode = 0x07,
        vumeters_routing = 0x08,
        vumeters_mode = 0x09,
        signals_stereo_mono_type = 0x0A,
        mem_1 = 0x0B,
        mem_2 = 0x0C,
        mem_3 = 0x0D,
        mem_4 = 0x0E,
        ver_info = 0x0F,
        time_mode = 0x10,
        diagnostic_cmd = 0x11,
        recovery_cmd_flash_data = 0x12,
        automix = 0x13,
        frequency_mod = 0x14,
        non_volatile_data = 0x15,
        automix_autogain = 0x16,
        system_datetime = 0x17
    }
    public enum OxygenProtocolMultiFunctionSignalsSampleMode
    {
        off = 0x00,
        low = 0x01,
        high = 0x02
    }
    public enum OxygenProtocolMultiFunctionSignalsStereoMonoType
    {
        mono = 0x00,
        stereo = 0x01
    }
    public enum OxygenProtocolMultiFunctionVuMeterRouting
    {
        external = 0x00,
        routing = 0x01
    }
    /// <summary>
    /// Keys k1-k8 are 0x01-0x08. Then each of the four nav encoders takes press, right and left
    /// codes in turn from 0x09 to 0x14; for example, nav2 uses 0x0C, 0x0D and 0x0E.
    /// </summary>
    public enum OxygenProtocolOtherFunction
    {
        button_k1 = 0x01,
        button_k2 = 0x02,
        button_k3 = 0x03,
        button_k4 = 0x04,
        button_k5 = 0x05,
        button_k6 = 0x06,
        button_k7 = 0x07,
        button_k8 = 0x08,
        enc_nav1_press = 0x09,
        enc_nav1_rot_r = 0x0A,
        enc_nav1_rot_l = 0x0B,
        enc_nav2_press = 0x0C,
        enc_nav2_rot_r = 0x0D,
        enc_nav2_rot_l = 0x0E,
        enc_nav3_press = 0x0F,
        enc_nav3_rot_r = 0x10,
        enc_nav3_rot_l = 0x11,
        enc_nav4_press = 0x12,
        enc_nav4_rot_r = 0x13,
        enc_nav4_rot_l = 0x14,
        button_nav_1 = 0x15,
        button_nav_2 = 0x16,
        button_nav_3 = 0x17,
        button_nav_4 = 0x18,
        button_meter = 0x19,
        button_output = 0x1A,
        pwm = 0x1B,
        test_probe = 0x1E,
        /// <summary>
        /// heartbeat, counter and logo_refresh sit at 0xF0-0xF2, while FXD at 0x1C sits below
        /// test_probe at 0x1E.
        /// </summary>
        heartbeat = 0xF0,
        counter = 0xF1,
        logo_refresh = 0xF2,
        FXD = 0x1C,
        Heartbeat = heartbeat,
        CounterTimeout = counter,
        RefreshLogoRequest = logo_refresh,
        MultiVumeter = button_meter,
        led_meter = button_meter,
        /// <summary>
        /// These aliases repeat numbers rather than names. RefreshSelectState, Snapshot1 and
        /// SnapshotTalkback1 are all 0xA0. ButtonTB1 and Talkback1 equal enc_nav2_rot_r at 0x0D,
        /// and Talkback4 equals enc_nav3_rot_r at 0x10, so reading 0x0D yields whichever name the
        /// runtime picks.
        /// </summary>
        RefreshSelectState = 0xA0,
        Snapshot1 = 0xA0,
        SnapshotTalkback1 = 0xA0,
        ButtonTB1 = 0x0D,
        Talkback1 = 0x0D,
        Talkback4 = 0x10
    }
    /// <summary>
    /// Renumbers the same kinds of controls for another surface: enc_nav3_press is 0x0D here but
    /// 0x0F in OxygenProtocolOtherFunction. Encoder rotations live in a separate enum whose values
    /// overlap these; for example, 0x0A is enc_nav2_press here and enc_nav1_rot_r there.
    /// </summary>
    public enum OxygenProtocolOtherFunction3000plusButton
    {
        button_k1 = 0x01,
        button_k2 = 0x02,
        button_k3 = 0x03,
        button_k4 = 0x04,
        button_k5 = 0x05,
        button_k6 = 0x06,
        button_k7 = 0x07,
        button_k8 = 0x08,
        enc_nav1_press = 0x09,
        enc_nav2_press = 0x0A,
        enc_nav3_press = 0x0D,
        enc_nav4_press = 0x0E,
        button_nav_1 = 0x0F,
        button_nav_2 = 0x10,
        button_nav_3 = 0x11,
        button_nav_4 = 0x12,
        /// <summary>
        /// Talkback buttons at 0x13-0x16 come before snapshots at 0x17-0x1A, the reverse of the LED
        /// enum's order.
        /// </summary>
        button_tb1 = 0x13,
        button_tb2 = 0x14,
        button_tb3 = 0x15,
        button_tb4 = 0x16,
        snap1 = 0x17,
        snap2 = 0x18,
        snap3 = 0x19,
        snap4 = 0x1A,
        pwm = 0x1B,
        test_probe = 0x1E,
        heartbeat = 0xF0,
        counter = 0xF1,
        logo_refresh = 0xF2,

        /// <summary>
        /// Remote snapshot codes 0xA0-0xA3 are listed before button_sw1-4, which take 0x1F-0x22.
        /// </summary>
        remoter_snap1 = 0xA0,
        remoter_snap2 = 0xA1,
        remoter_snap3 = 0xA2,
        remoter_snap4 = 0xA3,
        button_sw1 = 0x1F,
        button_sw2 = 0x20,
        button_sw3 = 0x21,
        button_sw4 = 0x22
    }
    /// <summary>
    /// Each nav encoder takes a right code and then a left code; nav1 starts at 0x0A, and each
    /// following encoder starts three higher.
    /// </summary>
    public enum OxygenProtocolOtherFunction3000plusEncoder
    {
        enc_nav1_rot_r = 0x0A,
        enc_nav1_rot_l = 0x0B,
        enc_nav2_rot_r = 0x0D,
        enc_nav2_rot_l = 0x0E,
        enc_nav3_rot_r = 0x10,
        enc_nav3_rot_l = 0x11,
        enc_nav4_rot_r = 0x13,
        enc_nav4_rot_l = 0x14
    }
    /// <summary>
    /// snap_1-4 are 0x09-0x0C and tb_1-4 are 0x0D-0x10, so an LED is not at its button's code; for
    /// example, the tb_1 LED is 0x0D while button_tb1 is 0x13.
    /// </summary>
    public enum OxygenProtocolOtherFunction3000plusLed
    {
        button_k1 = 0x01,
        button_k2 = 0x02,
        button_k3 = 0x03,
        button_k4 = 0x04,
        button_k5 = 0x05,
        button_k6 = 0x06,
        button_k7 = 0x07,
        button_k8 = 0x08,
        snap_1 = 0x09,
        snap_2 = 0x0A,
        snap_3 = 0x0B,
        snap_4 = 0x0C,
        tb_1 = 0x0D,
        tb_2 = 0x0E,
        tb_3 = 0x0F,
        tb_4 = 0x10,
        Snapshot1 = snap_1,
        Snapshot4 = snap_4
    }
    public enum OxygenProtocolOtherSubFunction
    {
        pwn_vumeter = 0x01,
        pwn_lcd = 0x02
    }
    /// <summary>
    /// The speaker and headphone encoders each take press, right and left codes (0x01-0x03 and
    /// 0x05-0x07); value messages sit at 0xA0-0xA4.
    /// </summary>
    public enum OxygenProtocolOutputFunction
    {
        enc_spk_press = 0x01,
        enc_spk_rot_r = 0x02,
        enc_spk_rot_l = 0x03,
        button_spk = 0x04,
        enc_hdp_press = 0x05,
        enc_hdp_rot_r = 0x06,
        enc_hdp_rot_l = 0x07,
        button_pgm = 0x08,
        button_sub = 0x09,
        button_aux1 = 0x0A,
        button_aux2 = 0x0B,
        button_ext = 0x0C,
        button_tb1 = 0x0D,
        button_tb2 = 0x0E,
        vumeter = 0x0F,
        crm_hdp = 0x14,
        crm_spk = 0x15,
        std_hdp = 0x16,
        std_spk = 0x17,
        monitor_gain = 0xA0,
        monitor_mute = 0xA1,
        monitor_cut = 0xA2,
        enc_hdp_gain_value = 0xA3,
        enc_spk_gain_value = 0xA4,
        /// <summary>
        /// These aliases are literal numbers that share a code with an unrelated member: SendState
        /// with enc_spk_press 0x01, SendState2 with enc_spk_rot_r 0x02, Aux1 with enc_spk_rot_l
        /// 0x03, PGM2 with button_aux1 0x0A, and SendLevel with monitor_mute 0xA1. SendMuteCut at
        /// 0xA5 is not shared. Renumbering a base member leaves these aliases behind.
        /// </summary>
        SendState = 0x01,
        SendState2 = 0x02,
        Aux1 = 0x03,
        PGM2 = 0x0A,
        VuCrm = vumeter,
        SendLevel = 0xA1,
        SendMuteCut = 0xA5
    }
    /// <summary>
    /// button_sel (0x02) is listed after button_spk (0x03); the monitor and gain value codes
    /// 0xA0-0xA4 match OxygenProtocolOutputFunction.
    /// </summary>
    public enum OxygenProtocolOutputFunction3000plusButton
    {
        enc_spk_press = 0x01,
        button_spk = 0x03,
        button_sel = 0x02,
        enc_hdp_press = 0x04,
        button_pgm = 0x05,
        button_sub = 0x06,
        button_aux1 = 0x07,
        button_aux2 = 0x08,
        button_ext1 = 0x09,
        button_ext2 = 0x0A,
        vumeter = 0x0F,
        monitor_gain = 0xA0,
        monitor_mute = 0xA1,
        monitor_cut = 0xA2,
        enc_hdp_gain_value = 0xA3,
        enc_spk_gain_value = 0xA4
    }
    /// <summary>
    /// Rotations go left then right here (0x0B/0x0C for the speaker, 0x0D/0x0E for headphones), the
    /// reverse of OxygenProtocolOutputFunction's right-then-left order. enc_press at 0xA5 has no
    /// counterpart in the button enum.
    /// </summary>
    public enum OxygenProtocolOutputFunction3000plusEncoder
    {
        enc_spk_rot_l = 0x0B,
        enc_spk_rot_r = 0x0C,
        enc_hdp_rot_l = 0x0D,
        enc_hdp_rot_r = 0x0E,
        enc_hdp_gain_value = 0xA3,
        enc_spk_gain_value = 0xA4,
        enc_press = 0xA5
    }
    /// <summary>
    /// Button LEDs take 0x01-0x0A in a different order from the button enum; for example, the
    /// button_pgm LED is 0x03 but the button is 0x05. The two knob gain codes jump to 0x1E and
    /// 0x1F.
    /// </summary>
    public enum OxygenProtocolOutputFunction3000plusLed
    {
        button_spk = 0x01,
        button_sel = 0x02,
        button_pgm = 0x03,
        button_sub = 0x04,
        button_aux1 = 0x05,
        button_aux2 = 0x06,
        button_ext1 = 0x07,
        button_ext2 = 0x08,
        button_hdp = 0x09,
        button_cut = 0x0A,

        chan_tft_knob_gain = 0x1E,
        chan_tft_knob_gain_mic = 0x1F,
    }
    /// <summary>
    /// 0x1A has no member; it falls between tft_timer2 at 0x19 and tft_out_service at 0x1B.
    /// </summary>
    public enum OxygenProtocolType
    {
        none = 0x00,
        button = 0x01,
        slider = 0x02,
        encoder = 0x03,
        rgb_led = 0x04,
        vu_meter = 0x05,
        dsp_linear_data = 0x06,
        dsp_log_data = 0x07,
        signals = 0x08,
        special_values = 0x09,
        dsp_eq_block_data = 0x0A,
        dsp_comp_block_data = 0x0B,
        pwm = 0x0C,
        dsp_safe_mode = 0x0D,
        sync_ref = 0x0E,
        hw_fail = 0x0F,
        test_event = 0x10,
        led_bar = 0x11,
        hw_warning = 0x12,
        tft_source_name = 0x13,
        tft_source_edit_all = 0x14,
        tft_source_edit_up = 0x15,
        tft_source_edit_down = 0x16,
        tft_time_date = 0x17,
        tft_timer1 = 0x18,
        tft_timer2 = 0x19,
        tft_out_service = 0x1B,
        tft_brightness = 0x1C,
        tft_brightness_block = 0x1D,
        tft_main_brightness = 0x1E
    }
    /// <summary>
    /// Uses the same labels as OxygenProtocolVumeterMultiSel but different numbers: pgm is 0x01
    /// here and 0x05 there, and pfl is 0x06 here and 0x01 there. Convert between the two by name or
    /// Description, not by casting.
    /// </summary>
    public enum OxygenProtocolVumeterCrmSel
    {
        [Description("OFF")]
        off = 0x00,
        [Description("PGM")]
        pgm = 0x01,
        [Description("SUB")]
        sub = 0x02,
        [Description("AUX1")]
        aux1 = 0x03,
        [Description("AUX2")]
        aux2 = 0x04,
        [Description("EXT")]
        ext = 0x05,
        [Description("PFL")]
        pfl = 0x06,
        /// <summary>
        /// a and Off alias off but carry no Description attribute of their own, so looking up the
        /// attribute by member name finds none on them.
        /// </summary>
        a = off,
        Off = off
    }
    public enum OxygenProtocolVumeterMultiSel
    {
        [Description("ALL OFF")]
        all_off = 0x00,
        [Description("PFL")]
        pfl = 0x01,
        [Description("SUB")]
        sub = 0x02,
        [Description("AUX1")]
        aux1 = 0x03,
        [Description("AUX2")]
        aux2 = 0x04,
        [Description("PGM")]
        pgm = 0x05,
        [Description("EXT")]
        ext = 0x06,
        /// <summary>
        /// Off aliases all_off but has no Description attribute of its own.
        /// </summary>
        Off = all_off
    }
    /// <summary>
    /// Both values come from OxygenProtocolMultiFunction: 0x08 and 0x09.
    /// </summary>
    public enum OxygenProtocolMultiDataFunction
    {
        vumeter_routing_map = OxygenProtocolMultiFunction.vumeters_routing,
        vumeter_sample_mode_map = OxygenProtocolMultiFunction.vumeters_mode
    }
    public enum OxygenProtocolMultiDataMessageFw
    {
        channels_data_fail_damage = 0x18
    }
    public enum OxygenProtocolIndexPadSmartkey
    {
        SmartKey1 = 0x01
    }
    public enum OxygenProtocolSingleValueFunction
    {
        testSignal = 0x01
    }
    /// <summary>
    /// non_volatile_data follows OxygenProtocolMultiFunction.non_volatile_data, currently 0x15.
    /// </summary>
    public enum OxygenProtocolFunctions
    {
        non_volatile_data = OxygenProtocolMultiFunction.non_volatile_data
    }
}
