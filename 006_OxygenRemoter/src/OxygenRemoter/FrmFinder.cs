/*
 * Lists the mixers that announce themselves on the network (Pulsar packets, sent by the engine
 * when PulsarEnabled is on) and hands the address of the one picked back to the caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GalvoRo;
using QuaraTo;

namespace OxygenRemoter
{
    /// <summary>
    /// Call Initialize before showing the dialog; without it no receiver runs and the list stays
    /// empty. Closing the form stops the receiver again.
    /// </summary>
    public class FrmFinder : Form
    {
        #region Delegates

        /// <summary>
        /// Signature of the log callback: a severity and one line of text.
        /// </summary>
        public delegate void AddLogHandler(ENUM_LogType logType, string logLine);

        #endregion Delegates

        #region Events

        /// <summary>
        /// Raised only when Initialize cannot start listening, with the exception message.
        /// </summary>
        public event AddLogHandler AddLog;

        #endregion Events

        #region Fields

        /// <summary>
        /// Null until Initialize succeeds and again after StopReceiver; StopReceiver checks it to
        /// know whether there are handlers to unhook.
        /// </summary>
        private PulsarReceiver receiver = null;
        /// <summary>
        /// Keyed by IP address; the value is the line shown in the list. A mixer that announces
        /// again replaces its line instead of adding one, and Confirm maps the selected line back
        /// to its key.
        /// </summary>
        private readonly Dictionary<string, string> mixers = new Dictionary<string, string>();
        private readonly System.Windows.Forms.ListBox lstMixers = new System.Windows.Forms.ListBox();
        private readonly OxygenControlsLibrary.Controls.Button cmdOK = new OxygenControlsLibrary.Controls.Button();
        private readonly OxygenControlsLibrary.Controls.Button cmdCancel = new OxygenControlsLibrary.Controls.Button();

        #endregion Fields

        #region Properties

        /// <summary>
        /// Address of the mixer picked in the list, or the one given to Initialize.
        /// </summary>
        public string IpAddress { get; private set; } = string.Empty;

        #endregion Properties

        #region Constructors

        public FrmFinder()
        {
            this.Text = "SEARCH MIXERS";
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.BackColor = Color.FromArgb(64, 64, 64);
            this.ClientSize = new Size(384, 201);

            lstMixers.SetBounds(7, 7, 370, 132);
            lstMixers.BackColor = Color.DimGray;
            lstMixers.ForeColor = Color.White;
            lstMixers.Font = new Font("Segoe UI", 8.25F);
            // A double-click picks the mixer just as SELECT does.
            lstMixers.DoubleClick += (s, e) => Confirm();

            foreach (OxygenControlsLibrary.Controls.Button b in new[] { cmdOK, cmdCancel })
            {
                b.BackColor = Color.DimGray;
                b.ForeColor = Color.Black;
                b.Border = 2;
                b.Thickness = 5;
                b.ParentColor = this.BackColor;
                b.PressedColor = Color.DimGray;
                b.PressedMode = OxygenControlsLibrary.Controls.PressedMode.NoForeground;
                b.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
                b.Size = new Size(116, 50);
            }
            cmdOK.Text = "SELECT";
            cmdOK.Location = new Point(75, 146);
            cmdOK.Click += (s, e) => Confirm();
            cmdCancel.Text = "CANCEL";
            cmdCancel.Location = new Point(196, 146);
            // Cancel leaves IpAddress as Initialize set it.
            cmdCancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };

            this.Controls.AddRange(new Control[] { lstMixers, cmdOK, cmdCancel });
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Starts listening; false when the announcements cannot be received (the port is taken).
        /// </summary>
        public bool Initialize(string ip)
        {
            // A null address becomes an empty string, so IpAddress is never null for the caller,
            // even after Cancel.
            IpAddress = ip ?? string.Empty;
            try
            {
                receiver = new PulsarReceiver();
                receiver.NewPulsarArrived += Receiver_PulsarChanged;
                receiver.PulsarUpdated += Receiver_PulsarChanged;
                receiver.PulsarStopped += Receiver_PulsarStopped;
                // The handlers are attached before Start, so packets that arrive as soon as
                // listening begins already reach the list.
                receiver.Start(null);
            }
            catch (Exception ex)
            {
                // On failure the error is logged and StopReceiver undoes whatever part of the
                // setup was done.
                RaiseAddLog(ENUM_LogType.ERROR, "Mixer search failed: " + ex.Message);
                StopReceiver();
                return false;
            }
            return true;
        }

        private void RaiseAddLog(ENUM_LogType logType, string logLine)
        {
            if (AddLog != null) AddLog(logType, logLine);
        }

        private void Receiver_PulsarChanged(PulsarPacket packet)
        {
            // Packets without an address are skipped, because the address is both the list key and
            // the value handed back.
            if (packet == null || string.IsNullOrEmpty(packet.Ip)) return;
            // First arrivals and updates share this path, so a changed category or product text
            // replaces the old line.
            UpdateList(packet.Ip, packet.Ip + "  " + packet.Category + "  " + packet.ProductName + "  " + packet.ProductDescription);
        }

        private void Receiver_PulsarStopped(PulsarPacket packet)
        {
            if (packet == null || string.IsNullOrEmpty(packet.Ip)) return;
            // A null text tells UpdateList to drop the mixer.
            UpdateList(packet.Ip, null);
        }

        private void UpdateList(string ip, string text)
        {
            // The work is marshalled with BeginInvoke, which needs a window handle. Packets that
            // come before the handle exists or after disposal are dropped, and such a mixer
            // appears only with its next announcement.
            if (this.IsDisposed || !this.IsHandleCreated) return;
            this.BeginInvoke((MethodInvoker)delegate
            {
                // The dictionary is changed only inside this delegate, on the UI thread.
                if (text == null) mixers.Remove(ip);
                else mixers[ip] = text;

                object selected = lstMixers.SelectedItem;
                lstMixers.BeginUpdate();
                lstMixers.Items.Clear();
                foreach (string line in mixers.Values) lstMixers.Items.Add(line);
                if (selected != null && lstMixers.Items.Contains(selected)) lstMixers.SelectedItem = selected;
                lstMixers.EndUpdate();
            });
        }

        private void Confirm()
        {
            // With nothing selected, the dialog stays open.
            string line = lstMixers.SelectedItem as string;
            if (line == null) return;
            // Each line starts with its IP, the dictionary key, so distinct keys give distinct
            // lines and at most one entry matches.
            foreach (KeyValuePair<string, string> m in mixers)
            {
                if (m.Value != line) continue;
                IpAddress = m.Key;
                DialogResult = DialogResult.OK;
                Close();
                return;
            }
        }

        private void StopReceiver()
        {
            // The method returns at once when already stopped, so the failure path in Initialize
            // and OnFormClosed can both call it.
            if (receiver == null) return;
            receiver.NewPulsarArrived -= Receiver_PulsarChanged;
            receiver.PulsarUpdated -= Receiver_PulsarChanged;
            receiver.PulsarStopped -= Receiver_PulsarStopped;
            // Exceptions from Stop are swallowed so that closing the form can go on.
            try { receiver.Stop(); }
            catch { }
            receiver = null;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The receiver stops before the base closing logic, so no more announcements are
            // queued for this form.
            StopReceiver();
            base.OnFormClosed(e);
        }

        #endregion Methods
    }
}
