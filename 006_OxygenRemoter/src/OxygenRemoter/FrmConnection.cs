/*
 * Shows and edits the connection settings held in a Settings object, one MixerConfig record per
 * mixer address. Initialize must supply the Settings before the form loads, because Load fills the
 * controls from it and FormClosing writes them back. The field current tracks which mixer's login
 * fields are on screen, and SaveCurrentMixerConfig stores those fields back before current
 * changes. The dialog closes with DialogResult.Yes to ask for a connection, and raises Disconnect
 * without closing.
 */
using GalvoRo;
using OxygenProxy.Common;
using OxygenProxy.Remote;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace OxygenRemoter
{
    public partial class FrmConnection : Form
    {
        #region Control properties

        /// <summary>
        /// Returns an empty string when the combo box does not exist or nothing is selected;
        /// otherwise it returns the selected item's text.
        /// </summary>
        public string Localhost
        {
            get
            {
                if (cboLocalIpAddresses is null)
                    return string.Empty;

                if (cboLocalIpAddresses.SelectedIndex < 0)
                    return string.Empty;

                if (cboLocalIpAddresses.SelectedItem is null)
                    return string.Empty;

                return cboLocalIpAddresses.SelectedItem.ToString();
            }
        }

        #endregion Control properties

        #region Fields

        private Settings config = null;
        /// <summary>
        /// Mixer record whose username, password and brightness are on screen; null until
        /// LoadSettings or txtIp_Leave assigns it, and while null no per-mixer record is saved.
        /// </summary>
        private MixerConfig current = null;

        #endregion Fields

        #region Delegates

        public delegate void AddLogHandler(ENUM_LogType logType, string logLine);

        #endregion Delegates

        #region Events

        [Category("Action")]
        public event AddLogHandler AddLog;

        [Category("Action")]
        public event EventHandler Disconnect;

        #endregion Events

        #region Constructors

        public FrmConnection()
        {
            InitializeComponent();

            InitUsers();
            InitLocalhosts();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Must run before the form is shown; with null, LoadSettings and SaveSettings return at
        /// once and the controls keep their designer values.
        /// </summary>
        public bool Initialize(Settings c)
        {
            config = c;

            return (config != null);
        }

        private void RaiseAddLog(ENUM_LogType logType, string logLine)
        {
            if (AddLog != null)
                AddLog(logType, logLine);
        }

        private void InitUsers()
        {
            cboUsername.Items.Clear();
            cboUsername.Items.Add(UserHelper.Admin);

            if (cboUsername.Items.Count > 0)
                cboUsername.SelectedIndex = 0;
        }

        private void InitLocalhosts()
        {
            cboLocalIpAddresses.Items.Clear();
            // Selecting the first address means Localhost is not empty whenever at least one
            // address exists; LoadSettings later selects the saved address.
            cboLocalIpAddresses.DataSource = ProxyHelper.GetAvailableNetworkIPAddresses();

            if (cboLocalIpAddresses.Items.Count > 0)
                cboLocalIpAddresses.SelectedIndex = 0;
        }

        private void LoadSettings()
        {
            if (config is null)
                return;

            var l = new System.Windows.Forms.AutoCompleteStringCollection();
            if (config.MixerConfigs != null)
                l.AddRange(config.MixerConfigs.Select(x => x.IpAddress).ToArray());

            txtIp.AutoCompleteCustomSource = l;
            l = null;

            // Stores the edits for the mixer being replaced; on the first load current is still
            // null, so this returns without doing anything.
            SaveCurrentMixerConfig();
            current = config.GetMixer();

            // Without a stored mixer, the address falls back to config.MixerIpAddress and the
            // login to the default user and password.
            string ip = current == null ? config.MixerIpAddress : current.IpAddress;
            string user = current == null ? UserHelper.Admin : current.Username;
            string pass = current == null ? "root" : current.Password;

            txtIp.Text = ip;
            txtPassword.Text = pass;
            cboUsername.Text = user;
            cboLocalIpAddresses.SelectedItem = config.LocalIpAddress;
            chkConnectAtStartup.Checked = config.ConnectAtStartup;
            chkFullBrightness.Checked = current == null ? false : current.UseFullBrightness;
        }

        private void SaveSettings()
        {
            if (config is null)
                return;

            SaveCurrentMixerConfig();
            // The global address comes from the text box, whereas the per-mixer record above uses
            // current.IpAddress.
            config.MixerIpAddress = txtIp.Text;
            config.LocalIpAddress = cboLocalIpAddresses.SelectedItem != null ? cboLocalIpAddresses.SelectedItem.ToString() : string.Empty;
            config.ConnectAtStartup = chkConnectAtStartup.Checked;
        }

        private void SaveCurrentMixerConfig()
        {
            if (config is null)
                return;

            if (config.MixerConfigs is null)
                return;

            if (current is null)
                return;

            // A new record keeps the address and Faders from current but takes the login and
            // brightness from the controls, so an address typed after the last Leave is not used
            // here.
            var c = new MixerConfig();
            c.IpAddress = current.IpAddress;
            c.Username = cboUsername.Text;
            c.Password = txtPassword.Text;
            c.Faders = current.Faders;
            c.UseFullBrightness = chkFullBrightness.Checked;
            config.SetMixer(c);

            c = null;
        }

        #endregion Methods

        #region Events handling

        private void txtIp_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter)
            {
                // Moving focus raises txtIp's Leave, which loads the typed address into current
                // before FormClosing saves it.
                btnConnect.Focus();
                DialogResult = DialogResult.Yes;
                Close();
            }
            else if (e.KeyData == Keys.Escape)
            {
                // Settings are still saved by FormClosing, even though no connection is requested.
                Close();
            }
        }

        private void txtIp_Leave(object sender, EventArgs e)
        {
            // The previous mixer's login is stored before current switches, so values typed for
            // one address never land on another.
            SaveCurrentMixerConfig();

            if (string.IsNullOrWhiteSpace(txtIp.Text))
                return;

            current = config.GetMixer(txtIp.Text);

            // For an address with no record, a new record is created and is stored only when
            // SaveCurrentMixerConfig next runs.
            if (current == null)
                current = new MixerConfig { IpAddress = txtIp.Text };

            txtPassword.Text = current.Password;
            cboUsername.Text = current.Username;
            chkFullBrightness.Checked = current.UseFullBrightness;
        }

        private void FrmConnection_Load(object sender, EventArgs e)
        {
            LoadSettings();
        }

        private void FrmConnection_Shown(object sender, EventArgs e)
        {
            txtIp.Focus();
        }

        private void FrmConnection_FormClosing(object sender, FormClosingEventArgs e)
        {
            SaveSettings();
        }

        private void btnDisconnect_Click(object sender, EventArgs e)
        {
            // Leaves the dialog open and its DialogResult unchanged; the handler decides what
            // disconnecting does.
            if (Disconnect != null)
                Disconnect(this, EventArgs.Empty);
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Yes;
            Close();
        }

        private void cboLocalIpAddresses_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void lblConnectAtStartup_Click(object sender, EventArgs e)
        {
            // Lets a click on the label toggle the check button beside it.
            chkConnectAtStartup.Checked = !chkConnectAtStartup.Checked;
        }

        private void chkPasswordVisible_CheckedChanged(object sender, EventArgs e)
        {
            // When checked, the password is shown as plain text.
            txtPassword.UseSystemPasswordChar = !chkPasswordVisible.Checked;
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            using (var f = new FrmFinder())
            {
                // Forwards the finder's log lines through this form's AddLog, and unsubscribes
                // before the finder is disposed.
                f.AddLog += RaiseAddLog;

                // When Initialize returns false, no search dialog is shown and the address stays
                // as it is.
                if (f.Initialize(txtIp.Text))
                {
                    if (f.ShowDialog(this) == DialogResult.OK)
                        txtIp.Text = f.IpAddress;
                }

                f.AddLog -= RaiseAddLog;

                /* The search button carries a dialog result of its own, which would
                   close this form once the search is done. Reset it so the form stays open. */

                DialogResult = DialogResult.None;
            }
        }
        #endregion Events handling
    }
}
