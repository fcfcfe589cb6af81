/*
 * Stand-in for the mixer interface (the DSP bridge process), the hardware surface behind it and the
 * display renderers; none of them can run here. On the bridge socket it answers the engine's
 * general-status, version, VU and GPI reads for the product it is started with (reply layout of
 * EngineFactory), prints every other packet the engine sends, and sends the surface events typed on its
 * standard input as the hardware would. On the renderer ports it prints the display messages and
 * answers "layout ready" and "display active" on the bridge socket as a renderer does.
 *
 *   mono MixerInterface.exe [product=1000D|2000D|3000D|3000+] [bridge=127.0.0.1:30000]
 *        [engine=127.0.0.1:30001] [lcd=127.0.0.1:30002] [hdmi=127.0.0.1:30003] [channels=N] [verbose=true]
 *        [variant=XLR|Digital (3000+; Digital has the Dante modules), dante|usb (1000D/2000D)]
 * Type "help" for the commands.
 */
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Communication;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MixerInterface
{
    public class Program
    {
        #region members

        private const short LcdSubfunction = 160;
        private const short HdmiSubfunction = 161;

        private readonly Dictionary<string, string> args;
        private readonly string product;
        private readonly string variant;
        private readonly int channels;
        private readonly bool verbose;
        private readonly UdpClient bridge;
        private readonly IPEndPoint engine;
        private readonly object sendLock = new object();
        private readonly Dictionary<string, string> lastPrinted = new Dictionary<string, string>();
        private bool menuOnHdmi;
        private readonly int[] gpioWords = new int[40];

        #endregion

        #region constructors

        private Program(Dictionary<string, string> args)
        {
            this.args = args;
            this.product = this.Arg("product", "1000D").ToUpperInvariant();
            this.variant = this.Arg("variant", this.product == "3000+" ? "XLR" : "DANTE").ToUpperInvariant();
            this.channels = int.Parse(this.Arg("channels", this.product == "2000D" ? "12" : this.product == "3000D" ? "10" : this.product == "3000+" ? "16" : "6"));
            this.verbose = bool.Parse(this.Arg("verbose", "false"));
            this.engine = ParseEndPoint(this.Arg("engine", "127.0.0.1:30001"));
            this.bridge = new UdpClient(ParseEndPoint(this.Arg("bridge", "127.0.0.1:30000")));
        }

        #endregion

        #region main

        public static void Main(string[] argv)
        {
            Dictionary<string, string> args = argv.Select(a => a.Split(new[] { '=' }, 2)).Where(a => a.Length == 2)
                .ToDictionary(a => a[0].ToLowerInvariant(), a => a[1]);

            Program p = new Program(args);
            p.Run();
        }

        private void Run()
        {
            new Thread(this.BridgeLoop) { IsBackground = true }.Start();
            this.StartRenderer(ParseEndPoint(this.Arg("lcd", "127.0.0.1:30002")), "LCD", LcdSubfunction);
            this.StartRenderer(ParseEndPoint(this.Arg("hdmi", "127.0.0.1:30003")), "HDMI", HdmiSubfunction);

            Console.WriteLine("Mixer interface stand-in for {0} ({1} channels) on {2}, engine at {3}; type help", this.product, this.channels, this.bridge.Client.LocalEndPoint, this.engine);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().ToLowerInvariant().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                if (words[0] == "quit")
                    break;

                try
                {
                    if (!this.Command(words))
                        Console.WriteLine("? " + line + " (type help)");
                }
                catch (Exception ex)
                {
                    Console.WriteLine("? " + line + ": " + ex.Message);
                }
            }
        }

        #endregion

        #region bridge

        private void BridgeLoop()
        {
            while (true)
            {
                IPEndPoint from = null;
                byte[] data = this.bridge.Receive(ref from);
                OxygenPacket packet = Decode(data);
                if (packet == null)
                {
                    Console.WriteLine("ENGINE> unreadable datagram of {0} bytes", data.Length);
                    continue;
                }

                OxygenPacket reply = this.Answer(packet);
                if (reply != null)
                {
                    this.Send(reply);
                    if (this.verbose)
                        Console.WriteLine("ENGINE> " + packet + "  [answered]");
                }
                else if (this.IsNew(packet))
                    Console.WriteLine("ENGINE> " + Describe(packet));
            }
        }

        /// <summary>
        /// A packet is printed when it differs from the last one of its kind (the engine repeats its writes)
        /// </summary>
        private bool IsNew(OxygenPacket p)
        {
            string key = string.Join(",", p.Command, p.Category, p.Index, p.Function, p.Subfunction, p.PacketType);
            string data = string.Join(",", p.Data);
            string last;
            if (!this.verbose && this.lastPrinted.TryGetValue(key, out last) && last == data)
                return false;

            this.lastPrinted[key] = data;
            return true;
        }

        /// <summary>
        /// Replies to the reads a bridge answers: general status, version, VU levels, GPI/telephone status
        /// </summary>
        private OxygenPacket Answer(OxygenPacket p)
        {
            // Only reads get an answer here: write, event and other packets are printed by
            // BridgeLoop and change nothing, unlike a bridge driving real DSP hardware, where a
            // write alters the audio processing.
            if (p.Command != OxygenProtocolCommand.read)
                return null;

            List<int> data = null;
            if (p.Category == OxygenProtocolCategory.info && p.Function == (short)OxygenProtocolMultiFunction.status)
                data = new List<int>() { this.TargetId, 1, 0, this.ChannelBoards, 1, 1, 0, 0 };
            else if (p.Category == OxygenProtocolCategory.multi_data && p.Function == (short)OxygenProtocolMultiFunction.ver_info)
                data = this.VersionWords();
            else if (p.Category == OxygenProtocolCategory.multi_data && p.Function == (short)OxygenProtocolMultiFunction.signals && p.PacketType == OxygenProtocolType.signals)
                data = Enumerable.Repeat(-60000, 200).ToList();
            else if (p.Category == OxygenProtocolCategory.multi_data && p.Function == (short)OxygenProtocolMultiFunction.special && p.PacketType == OxygenProtocolType.special_values)
                data = this.gpioWords.ToList();
            else if (p.Category == OxygenProtocolCategory.hardware && p.Function == 3)
                data = new List<int>() { 0 };

            if (data == null)
                return null;

            return new OxygenPacket()
            {
                Command = OxygenProtocolCommand.response,
                Category = p.Category,
                Index = p.Index,
                Function = p.Function,
                Subfunction = p.Subfunction,
                PacketType = p.PacketType,
                Data = data
            };
        }

        /// <summary>
        /// Bridge target id: 1 = 3000D, 2 = 1000D/2000D, 3 = 3000+
        /// </summary>
        private int TargetId
        {
            get { return this.product == "3000D" ? 1 : this.product == "3000+" ? 3 : 2; }
        }

        private int ChannelBoards
        {
            get { return this.product == "3000+" ? Math.Max(1, this.channels / 4) : this.product == "2000D" ? 2 : 1; }
        }

        /// <summary>
        /// Bridge target config: 1 = Dante (1000D/2000D) or Digital (3000+), 0 = USB or XLR
        /// </summary>
        private int TargetConfig
        {
            get { return this.variant == "DANTE" || this.variant == "DIGITAL" ? 1 : 0; }
        }

        /// <summary>
        /// Version words: bridge word, master, DSP1, five channel boards, DSP2..FPGA, 3000+ module presence
        /// (the Digital variant with its Dante modules)
        /// </summary>
        private List<int> VersionWords()
        {
            int version = 1 << 24;
            List<int> words = new List<int>() { (2 << 24) | (1 << 16) | (this.TargetId << 8) | (this.ChannelBoards << 2) | this.TargetConfig };
            words.AddRange(Enumerable.Repeat(version, 16));

            int modules = 0x01 | 0x02 | (this.variant == "DIGITAL" ? 0x04 | 0x08 : 0);
            for (int i = 0; i < this.ChannelBoards && i < 4; i++)
                modules |= 1 << (5 + i);
            words.Add(modules);
            words.Add(0);
            words.Add(0);
            return words;
        }

        private void Send(OxygenPacket packet)
        {
            byte[] bytes = Encode(packet);
            lock (this.sendLock)
                this.bridge.Send(bytes, bytes.Length, this.engine);
        }

        private static string Describe(OxygenPacket p)
        {
            string text = p.ToString();
            if (text.Length > 300)
                text = text.Substring(0, 300) + "...";
            if (p.Command == OxygenProtocolCommand.write && p.Data.Count == 1 && p.Category >= OxygenProtocolCategory.audio_input && p.Category != OxygenProtocolCategory.gui)
                text += string.Format("  (value {0:0.###})", p.Data[0] / 1000.0);
            else if (p.Category >= OxygenProtocolCategory.surface_input && p.Category <= OxygenProtocolCategory.surface_other)
                text += "  (surface)";
            return text;
        }

        #endregion

        #region renderers

        private void StartRenderer(IPEndPoint endPoint, string name, short subfunction)
        {
            UdpClient socket = new UdpClient(endPoint);
            new Thread(() =>
            {
                while (true)
                {
                    IPEndPoint from = null;
                    string json = string.Join(" ", Encoding.UTF8.GetString(socket.Receive(ref from)).Split(new[] { '\r', '\n', ' ' }, StringSplitOptions.RemoveEmptyEntries));
                    Console.WriteLine("{0}> {1}", name, json.Length > 400 ? json.Substring(0, 400) + "..." : json);

                    if (json.Contains("SCREEN_LAYOUT"))
                        this.Send(GuiPacket(0x11, subfunction, new List<int>()));
                }
            }) { IsBackground = true }.Start();

            // the renderer reports its display as active, again and again as a renderer does after a restart
            new Thread(() =>
            {
                while (true)
                {
                    this.Send(GuiPacket(0x10, subfunction, new List<int>() { 1 }));
                    Thread.Sleep(2000);
                }
            }) { IsBackground = true }.Start();
        }

        private static OxygenPacket GuiPacket(short function, short subfunction, List<int> data)
        {
            return new OxygenPacket()
            {
                Command = OxygenProtocolCommand.response,
                Category = OxygenProtocolCategory.gui,
                Function = function,
                Subfunction = subfunction,
                PacketType = OxygenProtocolType.none,
                Data = data
            };
        }

        #endregion

        #region surface commands

        private bool Command(string[] w)
        {
            string c = w[0];
            int n;
            if (w.Length < 2 || !int.TryParse(w[1].TrimStart('+'), out n))
                n = 0;
            bool plus = this.product == "3000+";

            switch (c)
            {
                case "help":
                    Console.WriteLine(Help);
                    return true;
                case "fader":
                    this.Send(Event(OxygenProtocolCategory.surface_channel, n, (short)OxygenProtocolChannelFunction.fader, OxygenProtocolType.slider, (int)Math.Round(double.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture) * 1000)));
                    return true;
                case "on": return this.Channel(n, OxygenProtocolChannelFunction.button_onstart);
                case "pfl": return this.Channel(n, OxygenProtocolChannelFunction.button_pfl);
                case "pgm": return this.Channel(n, OxygenProtocolChannelFunction.button_prg);
                case "sub": return this.Channel(n, OxygenProtocolChannelFunction.button_sub);
                case "aux1": return this.Channel(n, OxygenProtocolChannelFunction.button_aux1);
                case "aux2": return this.Channel(n, OxygenProtocolChannelFunction.button_aux2);
                case "chb": return this.Channel(n, OxygenProtocolChannelFunction.button_chb);
                case "f1": return this.Channel(n, OxygenProtocolChannelFunction.button_f1);
                case "f2": return this.Channel(n, OxygenProtocolChannelFunction.button_f2);
                case "set": return this.Channel(n, OxygenProtocolChannelFunction.button_set);
                case "eq": return this.Channel(n, OxygenProtocolChannelFunction.button_eq);
                case "gain":
                    OxygenProtocolChannelFunction rotation = w[2].StartsWith("-") ? OxygenProtocolChannelFunction.enc_gain_rot_l : OxygenProtocolChannelFunction.enc_gain_rot_r;
                    for (int i = 0; i < Math.Max(1, Math.Abs(ParseInt(w[2]))); i++)
                        this.Send(Event(OxygenProtocolCategory.surface_channel, n, (short)rotation, OxygenProtocolType.encoder, 1));
                    return true;
                case "crm":
                case "st":
                    return this.Monitoring(c == "crm" ? OxygenProtocolIndexOutput.control_room : OxygenProtocolIndexOutput.studio, w[1], plus);
                case "tb":
                    return plus ? this.Other((short)(OxygenProtocolOtherFunction3000plusButton.button_tb1 + n - 1))
                        : this.Button(OxygenProtocolCategory.surface_output, (int)OxygenProtocolIndexOutput.studio, (short)(n == 1 ? OxygenProtocolOutputFunction.button_tb1 : OxygenProtocolOutputFunction.button_tb2));
                case "snap":
                case "snapsave":
                    short snap = plus ? (short)(OxygenProtocolOtherFunction3000plusButton.snap1 + n - 1) : (short)(159 + n);
                    this.Send(Event(OxygenProtocolCategory.surface_other, 0, snap, OxygenProtocolType.button, (int)OxygenProtocolButtonEvent.press));
                    if (c == "snapsave")
                        this.Send(Event(OxygenProtocolCategory.surface_other, 0, snap, OxygenProtocolType.button, (int)OxygenProtocolButtonEvent.very_long_press));
                    this.Send(Event(OxygenProtocolCategory.surface_other, 0, snap, OxygenProtocolType.button,
                        (int)(c == "snapsave" ? OxygenProtocolButtonEvent.release_after_very_long : OxygenProtocolButtonEvent.release)));
                    return true;
                case "key":
                    return this.Other((short)n);
                case "meter":
                    return !plus && this.Other((short)OxygenProtocolOtherFunction.button_meter);
                case "bt":
                    return this.Button(OxygenProtocolCategory.surface_input, 0, (short)OxygenProtocolInputFunction.button_bluetooth);
                case "phone":
                    return this.Button(OxygenProtocolCategory.surface_input, 0, (short)OxygenProtocolInputFunction.button_phone);
                case "gpio":
                    if (n >= this.gpioWords.Length) return false;
                    this.gpioWords[n] = w.Length < 3 || w[2] == "off" ? 0 : w[2] == "on" ? 1 : ParseInt(w[2]);
                    return true;
                case "menu":
                    return this.ToggleMenuOnHdmi();
                case "home":
                case "left":
                case "right":
                case "esc":
                    return this.Navigate(Array.IndexOf(new[] { "home", "left", "right", "esc" }, c) + 1, plus);
                case "knob":
                    return this.Knob(n, w[2], plus);
                default:
                    return false;
            }
        }

        private bool Channel(int channel, OxygenProtocolChannelFunction function)
        {
            return this.Button(OxygenProtocolCategory.surface_channel, channel, (short)function);
        }

        private bool Other(short function)
        {
            return this.Button(OxygenProtocolCategory.surface_other, 0, function);
        }

        private bool Button(OxygenProtocolCategory category, int index, short function)
        {
            this.Send(Event(category, index, function, OxygenProtocolType.button, (int)OxygenProtocolButtonEvent.press));
            this.Send(Event(category, index, function, OxygenProtocolType.button, (int)OxygenProtocolButtonEvent.release));
            return true;
        }

        /// <summary>
        /// Knob presses as the surface reports them: press (and release), long (press, very long press, release after it), hold, release
        /// </summary>
        private static readonly Dictionary<string, OxygenProtocolButtonEvent[]> KnobPresses = new Dictionary<string, OxygenProtocolButtonEvent[]>()
        {
            { "press", new[] { OxygenProtocolButtonEvent.press, OxygenProtocolButtonEvent.release } },
            { "long", new[] { OxygenProtocolButtonEvent.press, OxygenProtocolButtonEvent.very_long_press, OxygenProtocolButtonEvent.release_after_very_long } },
            { "hold", new[] { OxygenProtocolButtonEvent.press } },
            { "release", new[] { OxygenProtocolButtonEvent.release } }
        };

        private bool Press(OxygenProtocolCategory category, int index, short function, OxygenProtocolButtonEvent[] events)
        {
            foreach (OxygenProtocolButtonEvent e in events)
                this.Send(Event(category, index, function, OxygenProtocolType.button, (int)e));
            return true;
        }

        private bool Monitoring(OxygenProtocolIndexOutput room, string key, bool plus)
        {
            string[] rotations = { "spk-", "spk+", "hdp-", "hdp+" };
            int rotation = Array.IndexOf(rotations, key);
            if (rotation >= 0)
            {
                short function = plus
                    ? (short)new[] { OxygenProtocolOutputFunction3000plusEncoder.enc_spk_rot_l, OxygenProtocolOutputFunction3000plusEncoder.enc_spk_rot_r, OxygenProtocolOutputFunction3000plusEncoder.enc_hdp_rot_l, OxygenProtocolOutputFunction3000plusEncoder.enc_hdp_rot_r }[rotation]
                    : (short)new[] { OxygenProtocolOutputFunction.enc_spk_rot_l, OxygenProtocolOutputFunction.enc_spk_rot_r, OxygenProtocolOutputFunction.enc_hdp_rot_l, OxygenProtocolOutputFunction.enc_hdp_rot_r }[rotation];
                this.Send(Event(OxygenProtocolCategory.surface_output, (int)room, function, OxygenProtocolType.encoder, 1));
                return true;
            }

            Dictionary<string, short> buttons = plus
                ? new Dictionary<string, short>()
                {
                    { "pgm", (short)OxygenProtocolOutputFunction3000plusButton.button_pgm }, { "sub", (short)OxygenProtocolOutputFunction3000plusButton.button_sub },
                    { "aux1", (short)OxygenProtocolOutputFunction3000plusButton.button_aux1 }, { "aux2", (short)OxygenProtocolOutputFunction3000plusButton.button_aux2 },
                    { "ext", (short)OxygenProtocolOutputFunction3000plusButton.button_ext1 }, { "ext2", (short)OxygenProtocolOutputFunction3000plusButton.button_ext2 },
                    { "spk", (short)OxygenProtocolOutputFunction3000plusButton.button_sel }, { "cut", (short)OxygenProtocolOutputFunction3000plusButton.enc_spk_press },
                    { "hdpcut", (short)OxygenProtocolOutputFunction3000plusButton.enc_hdp_press }
                }
                : new Dictionary<string, short>()
                {
                    { "pgm", (short)OxygenProtocolOutputFunction.button_pgm }, { "sub", (short)OxygenProtocolOutputFunction.button_sub },
                    { "aux1", (short)OxygenProtocolOutputFunction.button_aux1 }, { "aux2", (short)OxygenProtocolOutputFunction.button_aux2 },
                    { "ext", (short)OxygenProtocolOutputFunction.button_ext }, { "spk", (short)OxygenProtocolOutputFunction.button_spk },
                    { "cut", (short)OxygenProtocolOutputFunction.enc_spk_press }, { "hdpcut", (short)OxygenProtocolOutputFunction.enc_hdp_press }
                };

            short button;
            return buttons.TryGetValue(key, out button) && this.Button(OxygenProtocolCategory.surface_output, (int)room, button);
        }

        /// <summary>
        /// 1000D/2000D: pressing the last four channel knobs together swaps the menu onto the HDMI output
        /// </summary>
        private bool ToggleMenuOnHdmi()
        {
            if (!this.IsHdmiMenuProduct)
                return false;

            for (int ch = this.channels - 3; ch <= this.channels; ch++)
                this.Send(Event(OxygenProtocolCategory.surface_channel, ch, (short)OxygenProtocolChannelFunction.enc_gain_press, OxygenProtocolType.button, (int)OxygenProtocolButtonEvent.press));
            for (int ch = this.channels - 3; ch <= this.channels; ch++)
                this.Send(Event(OxygenProtocolCategory.surface_channel, ch, (short)OxygenProtocolChannelFunction.enc_gain_press, OxygenProtocolType.button, (int)OxygenProtocolButtonEvent.release));

            this.menuOnHdmi = !this.menuOnHdmi;
            Console.WriteLine("menu on HDMI: " + this.menuOnHdmi);
            return true;
        }

        private bool IsHdmiMenuProduct
        {
            get { return this.product == "1000D" || this.product == "2000D"; }
        }

        /// <summary>
        /// Menu keys 1..4 (home, left, right, esc): on 1000D/2000D the F1 keys of the last four channels
        /// </summary>
        private bool Navigate(int key, bool plus)
        {
            if (this.IsHdmiMenuProduct)
                return this.Channel(this.channels - 4 + key, OxygenProtocolChannelFunction.button_f1);

            return this.Other(plus ? (short)(OxygenProtocolOtherFunction3000plusButton.button_nav_1 + key - 1) : (short)(OxygenProtocolOtherFunction.button_nav_1 + key - 1));
        }

        private bool Knob(int knob, string action, bool plus)
        {
            if (knob < 1 || knob > 4)
                return false;

            OxygenProtocolButtonEvent[] events;
            if (this.IsHdmiMenuProduct)
            {
                int ch = this.channels - 4 + knob;
                if (KnobPresses.TryGetValue(action, out events))
                    return this.Press(OxygenProtocolCategory.surface_channel, ch, (short)OxygenProtocolChannelFunction.enc_gain_press, events);
                this.Send(Event(OxygenProtocolCategory.surface_channel, ch, (short)(action == "left" ? OxygenProtocolChannelFunction.enc_gain_rot_l : OxygenProtocolChannelFunction.enc_gain_rot_r), OxygenProtocolType.encoder, 1));
                return true;
            }

            if (KnobPresses.TryGetValue(action, out events))
            {
                OxygenProtocolOtherFunction3000plusButton[] plusPress = { OxygenProtocolOtherFunction3000plusButton.enc_nav1_press, OxygenProtocolOtherFunction3000plusButton.enc_nav2_press, OxygenProtocolOtherFunction3000plusButton.enc_nav3_press, OxygenProtocolOtherFunction3000plusButton.enc_nav4_press };
                OxygenProtocolOtherFunction[] press = { OxygenProtocolOtherFunction.enc_nav1_press, OxygenProtocolOtherFunction.enc_nav2_press, OxygenProtocolOtherFunction.enc_nav3_press, OxygenProtocolOtherFunction.enc_nav4_press };
                return this.Press(OxygenProtocolCategory.surface_other, 0, plus ? (short)plusPress[knob - 1] : (short)press[knob - 1], events);
            }

            bool left = action == "left";
            short function;
            if (plus)
            {
                OxygenProtocolOtherFunction3000plusEncoder[] l = { OxygenProtocolOtherFunction3000plusEncoder.enc_nav1_rot_l, OxygenProtocolOtherFunction3000plusEncoder.enc_nav2_rot_l, OxygenProtocolOtherFunction3000plusEncoder.enc_nav3_rot_l, OxygenProtocolOtherFunction3000plusEncoder.enc_nav4_rot_l };
                OxygenProtocolOtherFunction3000plusEncoder[] r = { OxygenProtocolOtherFunction3000plusEncoder.enc_nav1_rot_r, OxygenProtocolOtherFunction3000plusEncoder.enc_nav2_rot_r, OxygenProtocolOtherFunction3000plusEncoder.enc_nav3_rot_r, OxygenProtocolOtherFunction3000plusEncoder.enc_nav4_rot_r };
                function = (short)(left ? l : r)[knob - 1];
            }
            else
            {
                OxygenProtocolOtherFunction[] l = { OxygenProtocolOtherFunction.enc_nav1_rot_l, OxygenProtocolOtherFunction.enc_nav2_rot_l, OxygenProtocolOtherFunction.enc_nav3_rot_l, OxygenProtocolOtherFunction.enc_nav4_rot_l };
                OxygenProtocolOtherFunction[] r = { OxygenProtocolOtherFunction.enc_nav1_rot_r, OxygenProtocolOtherFunction.enc_nav2_rot_r, OxygenProtocolOtherFunction.enc_nav3_rot_r, OxygenProtocolOtherFunction.enc_nav4_rot_r };
                function = (short)(left ? l : r)[knob - 1];
            }

            this.Send(Event(OxygenProtocolCategory.surface_other, 0, function, OxygenProtocolType.encoder, 1));
            return true;
        }

        private static OxygenPacket Event(OxygenProtocolCategory category, int index, short function, OxygenProtocolType type, int value)
        {
            return new OxygenPacket()
            {
                Command = OxygenProtocolCommand.event_,
                Category = category,
                Index = (short)index,
                Function = function,
                PacketType = type,
                Data = new List<int>() { value }
            };
        }

        private const string Help =
            "fader <ch> <dB>          fader of a channel (e.g. fader 1 -10)\n" +
            "on|pfl|pgm|sub|aux1|aux2|chb|f1|f2|set|eq <ch>   channel buttons\n" +
            "gain <ch> <+n|-n>        gain knob of a channel, n steps\n" +
            "crm|st pgm|sub|aux1|aux2|ext|ext2|spk|cut|hdpcut   monitoring buttons (control room, studio)\n" +
            "crm|st spk+|spk-|hdp+|hdp-   monitoring volume knobs\n" +
            "tb <n>                   talkback button\n" +
            "snap <n> | snapsave <n>  snapshot button: load, or long press to store\n" +
            "key <n>                  smart key\n" +
            "meter | bt | phone       multifunction meter, Bluetooth and telephone buttons\n" +
            "gpio <word> on|off|<n>   a word of the GPIO/telephone/Bluetooth status (1000D: 0-3 mic 2/3 GPIs, 8, 10-14 GPIs;\n" +
            "                         18 telephone hook, 24 Bluetooth link (16), 25-27 Bluetooth state and call; see README)\n" +
            "menu                     1000D/2000D: swap the menu onto the HDMI output\n" +
            "home|left|right|esc      menu keys\n" +
            "knob <1-4> left|right|press|long|hold|release   menu knobs (hold and release: press and release apart)\n" +
            "quit";

        #endregion

        #region codec

        /// <summary>
        /// 16-byte header (sync AA F0, checksum, command, category, index, function, subfunction, count, type), then ints
        /// </summary>
        public static byte[] Encode(OxygenPacket p)
        {
            List<byte> bytes = new List<byte>() { 0xAA, 0xF0 };
            bytes.AddRange(BitConverter.GetBytes(Checksum(p)));
            bytes.Add((byte)p.Command);
            bytes.Add((byte)p.Category);
            bytes.AddRange(BitConverter.GetBytes(p.Index));
            bytes.AddRange(BitConverter.GetBytes(p.Function));
            bytes.AddRange(BitConverter.GetBytes(p.Subfunction));
            bytes.Add((byte)p.Data.Count);
            bytes.Add((byte)p.PacketType);
            foreach (int d in p.Data)
                bytes.AddRange(BitConverter.GetBytes(d));
            return bytes.ToArray();
        }

        public static OxygenPacket Decode(byte[] b)
        {
            if (b.Length < 16 || b.Length < 16 + b[14] * 4)
                return null;

            OxygenPacket p = new OxygenPacket()
            {
                Command = (OxygenProtocolCommand)b[6],
                Category = (OxygenProtocolCategory)b[7],
                Index = BitConverter.ToInt16(b, 8),
                Function = BitConverter.ToInt16(b, 10),
                Subfunction = BitConverter.ToInt16(b, 12),
                PacketType = (OxygenProtocolType)b[15],
                Data = new List<int>()
            };
            for (int i = 0; i < b[14]; i++)
                p.Data.Add(BitConverter.ToInt32(b, 16 + i * 4));

            return Checksum(p) == BitConverter.ToUInt32(b, 2) ? p : null;
        }

        private static uint Checksum(OxygenPacket p)
        {
            uint sum = (uint)p.Command ^ (uint)p.Category ^ (uint)p.Index ^ (uint)p.Function ^ (uint)p.Subfunction ^ (uint)p.Data.Count ^ (uint)p.PacketType;
            foreach (int d in p.Data)
                sum ^= (uint)d;
            return sum;
        }

        #endregion

        #region helpers

        private string Arg(string key, string fallback)
        {
            string value;
            return this.args.TryGetValue(key, out value) ? value : fallback;
        }

        private static int ParseInt(string value)
        {
            return int.Parse(value.TrimStart('+'));
        }

        private static IPEndPoint ParseEndPoint(string value)
        {
            int colon = value.LastIndexOf(':');
            return new IPEndPoint(IPAddress.Parse(value.Substring(0, colon)), int.Parse(value.Substring(colon + 1)));
        }

        #endregion
    }
}
