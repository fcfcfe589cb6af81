namespace OxygenRemoter
{
    partial class FrmConnection
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.pnlConnection = new OxygenControlsLibrary.Controls.Panel();
            this.chkConnectAtStartup = new OxygenControlsLibrary.Controls.CheckButton();
            this.cboLocalIpAddresses = new OxygenControlsLibrary.Controls.ComboBox();
            this.btnDisconnect = new OxygenControlsLibrary.Controls.Button();
            this.btnConnect = new OxygenControlsLibrary.Controls.Button();
            this.btnSearch = new OxygenRemoter.Controls.MixerFormButton();
            this.txtIp = new System.Windows.Forms.TextBox();
            this.lblConnectAtStartup = new OxygenControlsLibrary.Controls.Label();
            this.chkPasswordVisible = new OxygenControlsLibrary.Controls.CheckButton();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblUsername = new OxygenControlsLibrary.Controls.Label();
            this.cboUsername = new System.Windows.Forms.ComboBox();
            this.lblPassword = new OxygenControlsLibrary.Controls.Label();
            this.lblMixerIpAddress = new OxygenControlsLibrary.Controls.Label();
            this.lblLocalhost = new OxygenControlsLibrary.Controls.Label();
            this.chkFullBrightness = new OxygenControlsLibrary.Controls.CheckButton();
            this.lblFullBrightness = new OxygenControlsLibrary.Controls.Label();
            this.pnlConnection.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlConnection
            // 
            this.pnlConnection.AlternativeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.pnlConnection.BackColor = System.Drawing.Color.FromArgb(16, 16, 16);
            this.pnlConnection.Controls.Add(this.chkConnectAtStartup);
            this.pnlConnection.Controls.Add(this.cboLocalIpAddresses);
            this.pnlConnection.Controls.Add(this.btnDisconnect);
            this.pnlConnection.Controls.Add(this.btnConnect);
            this.pnlConnection.Controls.Add(this.btnSearch);
            this.pnlConnection.Controls.Add(this.txtIp);
            this.pnlConnection.Controls.Add(this.lblConnectAtStartup);
            this.pnlConnection.Controls.Add(this.chkPasswordVisible);
            this.pnlConnection.Controls.Add(this.txtPassword);
            this.pnlConnection.Controls.Add(this.lblUsername);
            this.pnlConnection.Controls.Add(this.cboUsername);
            this.pnlConnection.Controls.Add(this.lblPassword);
            this.pnlConnection.Controls.Add(this.lblMixerIpAddress);
            this.pnlConnection.Controls.Add(this.lblLocalhost);
            this.pnlConnection.Controls.Add(this.chkFullBrightness);
            this.pnlConnection.Controls.Add(this.lblFullBrightness);
            this.pnlConnection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlConnection.Location = new System.Drawing.Point(0, 0);
            this.pnlConnection.Name = "pnlConnection";
            this.pnlConnection.Size = new System.Drawing.Size(384, 201);
            this.pnlConnection.TabIndex = 0;
            this.pnlConnection.TabStop = false;
            // 
            // chkConnectAtStartup
            // 
            this.chkConnectAtStartup.BackColor = System.Drawing.Color.FromArgb(16, 16, 16);
            this.chkConnectAtStartup.Border = 2;
            this.chkConnectAtStartup.Checked = false;
            this.chkConnectAtStartup.Columns = 1;
            this.chkConnectAtStartup.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.chkConnectAtStartup.Gap = 2;
            this.chkConnectAtStartup.Location = new System.Drawing.Point(349, 86);
            this.chkConnectAtStartup.Name = "chkConnectAtStartup";
            this.chkConnectAtStartup.Rows = 1;
            this.chkConnectAtStartup.Size = new System.Drawing.Size(23, 23);
            this.chkConnectAtStartup.TabIndex = 5;
            this.chkConnectAtStartup.Thickness = 5;
            // 
            // cboLocalIpAddresses
            // 
            this.cboLocalIpAddresses.AlternativeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cboLocalIpAddresses.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cboLocalIpAddresses.Border = 2;
            this.cboLocalIpAddresses.DataSource = new string[0];
            this.cboLocalIpAddresses.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboLocalIpAddresses.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.cboLocalIpAddresses.ForeColor = System.Drawing.Color.Black;
            this.cboLocalIpAddresses.IsDroppedDown = false;
            this.cboLocalIpAddresses.Location = new System.Drawing.Point(80, 86);
            this.cboLocalIpAddresses.MaxDropDownItems = 16;
            this.cboLocalIpAddresses.Name = "cboLocalIpAddresses";
            this.cboLocalIpAddresses.ParentColor = System.Drawing.Color.FromArgb(16, 16, 16);
            this.cboLocalIpAddresses.SelectedIndex = -1;
            this.cboLocalIpAddresses.SelectedItem = null;
            this.cboLocalIpAddresses.Size = new System.Drawing.Size(140, 23);
            this.cboLocalIpAddresses.TabIndex = 4;
            this.cboLocalIpAddresses.Thickness = 5;
            this.cboLocalIpAddresses.SelectedIndexChanged += new System.EventHandler(this.cboLocalIpAddresses_SelectedIndexChanged);
            // 
            // btnDisconnect
            // 
            this.btnDisconnect.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnDisconnect.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.btnDisconnect.Border = 2;
            this.btnDisconnect.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDisconnect.ForeColor = System.Drawing.Color.Black;
            this.btnDisconnect.Location = new System.Drawing.Point(196, 146);
            this.btnDisconnect.Name = "btnDisconnect";
            this.btnDisconnect.ParentColor = System.Drawing.Color.FromArgb(16, 16, 16);
            this.btnDisconnect.PressedColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.btnDisconnect.PressedMode = default(OxygenControlsLibrary.Controls.PressedMode);
            this.btnDisconnect.Size = new System.Drawing.Size(116, 50);
            this.btnDisconnect.TabIndex = 9;
            this.btnDisconnect.Text = "DISCONNECT";
            this.btnDisconnect.Thickness = 5;
            this.btnDisconnect.Click += new System.EventHandler(this.btnDisconnect_Click);
            // 
            // btnConnect
            // 
            this.btnConnect.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnConnect.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.btnConnect.Border = 2;
            this.btnConnect.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnConnect.ForeColor = System.Drawing.Color.Black;
            this.btnConnect.Location = new System.Drawing.Point(75, 146);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.ParentColor = System.Drawing.Color.FromArgb(16, 16, 16);
            this.btnConnect.PressedColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.btnConnect.PressedMode = default(OxygenControlsLibrary.Controls.PressedMode);
            this.btnConnect.Size = new System.Drawing.Size(116, 50);
            this.btnConnect.TabIndex = 8;
            this.btnConnect.Text = "CONNECT";
            this.btnConnect.Thickness = 5;
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // btnSearch
            // 
            this.btnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSearch.BackColor = System.Drawing.Color.FromArgb(16, 16, 16);
            this.btnSearch.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSearch.FlatAppearance.BorderSize = 0;
            this.btnSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSearch.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSearch.Image = OxygenRemoterCore.Properties.Resources.Find;
            this.btnSearch.Location = new System.Drawing.Point(7, 160);
            this.btnSearch.Margin = new System.Windows.Forms.Padding(0);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(36, 36);
            this.btnSearch.TabIndex = 7;
            this.btnSearch.UseVisualStyleBackColor = false;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // txtIp
            // 
            this.txtIp.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtIp.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.txtIp.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.txtIp.Location = new System.Drawing.Point(81, 8);
            this.txtIp.Name = "txtIp";
            this.txtIp.Size = new System.Drawing.Size(291, 22);
            this.txtIp.TabIndex = 0;
            this.txtIp.Text = "192.168.99.206";
            this.txtIp.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtIp_KeyUp);
            this.txtIp.Leave += new System.EventHandler(this.txtIp_Leave);
            // 
            // lblConnectAtStartup
            // 
            this.lblConnectAtStartup.AutoSize = true;
            this.lblConnectAtStartup.BackColor = System.Drawing.Color.FromArgb(16, 16, 16);
            this.lblConnectAtStartup.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.lblConnectAtStartup.ForeColor = System.Drawing.Color.White;
            this.lblConnectAtStartup.Location = new System.Drawing.Point(225, 90);
            this.lblConnectAtStartup.Name = "lblConnectAtStartup";
            this.lblConnectAtStartup.Size = new System.Drawing.Size(121, 13);
            this.lblConnectAtStartup.TabIndex = 3;
            this.lblConnectAtStartup.Text = "CONNECT AT STARTUP";
            this.lblConnectAtStartup.Click += new System.EventHandler(this.lblConnectAtStartup_Click);
            // 
            // chkPasswordVisible
            // 
            this.chkPasswordVisible.BackColor = System.Drawing.Color.FromArgb(16, 16, 16);
            this.chkPasswordVisible.Border = 2;
            this.chkPasswordVisible.Checked = false;
            this.chkPasswordVisible.Columns = 1;
            this.chkPasswordVisible.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.chkPasswordVisible.Gap = 2;
            this.chkPasswordVisible.Location = new System.Drawing.Point(349, 57);
            this.chkPasswordVisible.Name = "chkPasswordVisible";
            this.chkPasswordVisible.Rows = 1;
            this.chkPasswordVisible.Size = new System.Drawing.Size(23, 23);
            this.chkPasswordVisible.TabIndex = 3;
            this.chkPasswordVisible.Thickness = 5;
            this.chkPasswordVisible.CheckedChanged += new System.EventHandler(this.chkPasswordVisible_CheckedChanged);
            // 
            // txtPassword
            // 
            this.txtPassword.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtPassword.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.txtPassword.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.txtPassword.Location = new System.Drawing.Point(81, 57);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(262, 22);
            this.txtPassword.TabIndex = 2;
            this.txtPassword.Text = "root";
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // lblUsername
            // 
            this.lblUsername.AutoSize = true;
            this.lblUsername.BackColor = System.Drawing.Color.FromArgb(16, 16, 16);
            this.lblUsername.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.lblUsername.ForeColor = System.Drawing.Color.White;
            this.lblUsername.Location = new System.Drawing.Point(7, 36);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new System.Drawing.Size(65, 13);
            this.lblUsername.TabIndex = 188;
            this.lblUsername.Text = "USERNAME";
            // 
            // cboUsername
            // 
            this.cboUsername.Location = new System.Drawing.Point(81, 33);
            this.cboUsername.Name = "cboUsername";
            this.cboUsername.Size = new System.Drawing.Size(291, 21);
            this.cboUsername.TabIndex = 1;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.BackColor = System.Drawing.Color.FromArgb(16, 16, 16);
            this.lblPassword.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.lblPassword.ForeColor = System.Drawing.Color.White;
            this.lblPassword.Location = new System.Drawing.Point(7, 61);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(66, 13);
            this.lblPassword.TabIndex = 188;
            this.lblPassword.Text = "PASSWORD";
            // 
            // lblMixerIpAddress
            // 
            this.lblMixerIpAddress.AutoSize = true;
            this.lblMixerIpAddress.BackColor = System.Drawing.Color.FromArgb(16, 16, 16);
            this.lblMixerIpAddress.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.lblMixerIpAddress.ForeColor = System.Drawing.Color.White;
            this.lblMixerIpAddress.Location = new System.Drawing.Point(7, 11);
            this.lblMixerIpAddress.Name = "lblMixerIpAddress";
            this.lblMixerIpAddress.Size = new System.Drawing.Size(39, 13);
            this.lblMixerIpAddress.TabIndex = 189;
            this.lblMixerIpAddress.Text = "MIXER";
            // 
            // lblLocalhost
            // 
            this.lblLocalhost.AutoSize = true;
            this.lblLocalhost.BackColor = System.Drawing.Color.FromArgb(16, 16, 16);
            this.lblLocalhost.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.lblLocalhost.ForeColor = System.Drawing.Color.White;
            this.lblLocalhost.Location = new System.Drawing.Point(7, 91);
            this.lblLocalhost.Name = "lblLocalhost";
            this.lblLocalhost.Size = new System.Drawing.Size(69, 13);
            this.lblLocalhost.TabIndex = 190;
            this.lblLocalhost.Text = "LOCALHOST";
            // 
            // chkFullBrightness
            // 
            this.chkFullBrightness.BackColor = System.Drawing.Color.FromArgb(16, 16, 16);
            this.chkFullBrightness.Border = 2;
            this.chkFullBrightness.Checked = false;
            this.chkFullBrightness.Columns = 1;
            this.chkFullBrightness.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.chkFullBrightness.Gap = 2;
            this.chkFullBrightness.Location = new System.Drawing.Point(349, 115);
            this.chkFullBrightness.Name = "chkFullBrightness";
            this.chkFullBrightness.Rows = 1;
            this.chkFullBrightness.Size = new System.Drawing.Size(23, 23);
            this.chkFullBrightness.TabIndex = 6;
            this.chkFullBrightness.Thickness = 5;
            // 
            // lblFullBrightness
            // 
            this.lblFullBrightness.AutoSize = true;
            this.lblFullBrightness.BackColor = System.Drawing.Color.FromArgb(16, 16, 16);
            this.lblFullBrightness.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.lblFullBrightness.ForeColor = System.Drawing.Color.White;
            this.lblFullBrightness.Location = new System.Drawing.Point(225, 120);
            this.lblFullBrightness.Name = "lblFullBrightness";
            this.lblFullBrightness.Size = new System.Drawing.Size(121, 13);
            this.lblFullBrightness.TabIndex = 4;
            this.lblFullBrightness.Text = "USE FULL BRIGHTNESS";
            // 
            // FrmConnection
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(384, 201);
            this.Controls.Add(this.pnlConnection);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmConnection";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "CONNECTION";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmConnection_FormClosing);
            this.Load += new System.EventHandler(this.FrmConnection_Load);
            this.Shown += new System.EventHandler(this.FrmConnection_Shown);
            this.pnlConnection.ResumeLayout(false);
            this.pnlConnection.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private OxygenControlsLibrary.Controls.Panel pnlConnection;
        private OxygenControlsLibrary.Controls.Button btnDisconnect;
        private OxygenControlsLibrary.Controls.Button btnConnect;
        private System.Windows.Forms.TextBox txtIp;
        private OxygenControlsLibrary.Controls.Label lblUsername;
        private System.Windows.Forms.ComboBox cboUsername;
        private OxygenControlsLibrary.Controls.Label lblConnectAtStartup;
        private OxygenControlsLibrary.Controls.ComboBox cboLocalIpAddresses;
        private OxygenControlsLibrary.Controls.CheckButton chkConnectAtStartup;
        private OxygenControlsLibrary.Controls.Label lblPassword;
        private System.Windows.Forms.TextBox txtPassword;
        private OxygenControlsLibrary.Controls.CheckButton chkPasswordVisible;
        private OxygenControlsLibrary.Controls.Label lblMixerIpAddress;
        private OxygenControlsLibrary.Controls.Label lblLocalhost;
        private OxygenControlsLibrary.Controls.Label lblFullBrightness;
        private OxygenControlsLibrary.Controls.CheckButton chkFullBrightness;
        private OxygenRemoter.Controls.MixerFormButton btnSearch;
    }
}
