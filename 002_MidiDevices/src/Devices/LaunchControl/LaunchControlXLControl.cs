/*
 * Models one control of the surface, caching its press state, value and red/green LED brightness,
 * and sends LED changes to the device's output. Button LEDs go through SetBrightness, which packs
 * both colours into one velocity and hands it to SetLED as a note-on. Knob LEDs go through
 * SetRotaryEncoderLed as a system-exclusive message addressed by ID. The device passed to the
 * constructor supplies the output, the MIDI channel and the double-buffer flag, and is read at
 * every send.
 */
using System;

namespace MidiDevices.Devices.LaunchControl
{
    /// <summary>
    /// Launch Control XLコントロール.
    /// </summary>
    public class LaunchControlXLControl
    {
        #region "メンバー変数"

        /// <summary>
        /// OutputDevice, MidiChannel and DoubleBuffered are read from this object on each send
        /// rather than copied here.
        /// </summary>
        private LaunchControlXLDevice mLaunchControlXLDevice;
        private ButtonBrightness mRedBrightness;
        private ButtonBrightness mGreenBrightness;
        private ButtonPressState mState;
        private ControlType mType;
        private int mIndex;
        private int mValue;

        #endregion // メンバー変数

        #region "コンストラクタ/デストラクタ"

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="launchControlXLDevice">Launch Control XLデバイス.</param>
        /// <param name="type">ボタンタイプ.</param>
        /// <param name="index">ボタン番号.</param>
        /// <param name="Id">ID.</param>
        internal LaunchControlXLControl(LaunchControlXLDevice launchControlXLDevice, ControlType type, int index, int Id)
        {
            this.mLaunchControlXLDevice = launchControlXLDevice;
            this.mType = type;
            this.mIndex = index;
            this.ID = Id;
        }

        #endregion // コンストラクタ/デストラクタ

        #region "メソッド"

        /// <summary>
        /// 点灯する.
        /// </summary>
        public void TurnOnLight()
        {
            this.SetBrightness(ButtonBrightness.Full, ButtonBrightness.Full);
        }

        /// <summary>
        /// 点灯を消す.
        /// </summary>
        public void TurnOffLight()
        {
            this.SetBrightness(ButtonBrightness.Off, ButtonBrightness.Off);
        }

        /// <summary>
        /// 明度変更.
        /// </summary>
        /// <param name="red">赤色の明度.</param>
        /// <param name="green">緑色の明度.</param>
        public void SetBrightness(ButtonBrightness red, ButtonBrightness green)
        {
            // When both colours are unchanged, nothing is sent. The internal setters of
            // RedBrightness and GreenBrightness change this cache without sending, so a later call
            // with those same values will not reach the device.
            if (this.mRedBrightness == red && this.mGreenBrightness == green)
                return;

            this.mRedBrightness = red;
            this.mGreenBrightness = green;
            // Green goes in bits 4 and up, red in the low bits. With red worth 3 and green worth 0
            // this gives 3, which becomes 15 once the 12 below is added when not double-buffered.
            int value = ((int)this.mGreenBrightness << 4) | (int)this.mRedBrightness;
            if (!this.mLaunchControlXLDevice.DoubleBuffered)
                value |= 12; // ダブルバッファリングでなければBit 2-3を1にする.
            this.SetLED(value);
        }

        /// <summary>
        /// ロータリーのLED指定.
        /// </summary>
        /// <param name="color">LEDカラー.</param>
        public void SetRotaryEncoderLed(LedColor color)
        {
            // ID minus 1 gives the slot, and the RotaryB and RotaryC types add a fixed offset. For
            // example, ID 3 on RotaryB gives 2 | 0x08 = 0x0A, and on RotaryC gives 2 | 0x10 =
            // 0x12; other types keep the plain slot.
            byte id = (byte)(this.ID - 1);
            if (this.mType == ControlType.RotaryB)
                id |= 0x08;
            else if (this.mType == ControlType.RotaryC)
                id |= 0x10;
            this.mLaunchControlXLDevice.OutputDevice.SendSysEx(
                new byte[]
                {
                    0xF0,   // Universal System Exclusive Message
                    0x00, 0x20, 0x29, // マニュファクチャラーID
                    0x02, // LCXLプロダクトID
                    0x11, // デバイスID
                    0x78, // LED指定の固定コード
                    0x00,
                    (byte)id,
                    (byte)color, // LEDカラー
                    0xF7    // エンドマーク
                });
        }

        /// <summary>
        /// LEDを灯す.
        /// </summary>
        /// <param name="value">値.</param>
        private void SetLED(int value)
        {
            // The control's index becomes the note number and the packed brightness the velocity,
            // sent on the device's channel.
            this.mLaunchControlXLDevice.OutputDevice.SendNoteOn(this.mLaunchControlXLDevice.MidiChannel, (Pitch)this.mIndex, value);
        }

        #endregion // メソッド

        #region "プロパティ"

        /// <summary>
        /// 赤色明度プロパティ.
        /// </summary>
        public ButtonBrightness RedBrightness
        {
            get
            {
                return this.mRedBrightness;
            }

            // Changes only the cached value, which SetBrightness compares against, and sends no
            // message.
            internal set
            {
                this.mRedBrightness = value;
            }
        }

        /// <summary>
        /// 緑色明度プロパティ.
        /// </summary>
        public ButtonBrightness GreenBrightness
        {
            get
            {
                return this.mGreenBrightness;
            }

            internal set
            {
                this.mGreenBrightness = value;
            }
        }

        /// <summary>
        /// ボタンステートプロパティ.
        /// </summary>
        public ButtonPressState ButtonState
        {
            get
            {
                return this.mState;
            }

            internal set
            {
                this.mState = value;
            }
        }

        /// <summary>
        /// ボタンタイププロパティ.
        /// </summary>
        public ControlType ButtonType
        {
            get
            {
                return this.mType;
            }

            internal set
            {
                this.mType = value;
            }
        }

        /// <summary>
        /// 値プロパティ.
        /// </summary>
        public int Value
        {
            get
            {
                return this.mValue;
            }

            // Plain storage; setting it sends nothing to the device.
            set
            {
                this.mValue = value;
            }
        }

        /// <summary>
        /// インデックスプロパティ.
        /// </summary>
        public int Index
        {
            get
            {
                return this.mIndex;
            }
        }

        /// <summary>
        /// Read only by SetRotaryEncoderLed, which subtracts 1 from it. It is separate from Index,
        /// which is the note number for button LEDs.
        /// </summary>
        public int ID
        {
            get;
            set;
        }

        #endregion // プロパティ
    }
}
