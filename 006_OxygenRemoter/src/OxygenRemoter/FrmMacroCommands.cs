/*
 * Lets the user build or edit one command for a device. The supplied device list is bound to the
 * device combo, and each device change refills the command combo with that device's
 * AvailableCommands types. Picking a type hosts the MacroPanelFactory panel for it in
 * pnlCommandDetail, and that hosted panel is where the working command lives. Setting Command
 * loads an existing command or resets to the first entries; reading Command takes the command back
 * from the panel and stamps the chosen device and typed name onto it. The buttons only set
 * DialogResult, so the caller reads Command afterwards.
 */
using GalvoRo;
using OxygenControlsLibrary.Controls;
using OxygenRemoter.Controls.MacroPanels;
using OxygenProxy.Models.SmartKeys.Commands;
using OxygenProxy.Models.SmartKeys.Devices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ComboBox = OxygenControlsLibrary.Controls.ComboBox;

namespace OxygenRemoter
{
    public class FrmMacroCommands : Form
    {
        public delegate void AddLogHandler(ENUM_LogType logType, string logLine);
        public event AddLogHandler? AddLog;

        /// <summary>
        /// When this is Delete, SelectCommand refuses to build new panels, so the command type
        /// cannot be switched.
        /// </summary>
        private RESTAction currentAction = RESTAction.None;
        private List<IRemoteDevice>? devices = null;

        private bool disposing = false;

        private OxygenControlsLibrary.Controls.Panel pnlService;
        private OxygenControlsLibrary.Controls.ComboBox cboDevice;
        private OxygenControlsLibrary.Controls.Button cmdCancel;
        private OxygenControlsLibrary.Controls.Button cmdOK;
        private OxygenControlsLibrary.Controls.ComboBox cboCommand;
        private System.Windows.Forms.Panel pnlCommandDetail;
        private System.Windows.Forms.Label lblCommands;
        private System.Windows.Forms.Label lblDevice;
        private System.Windows.Forms.TextBox txtCommandName;
        private System.Windows.Forms.Label lblCommandName;

        public ISmartKeyCommand? Command
        {
            get 
            {
                // The result is the object held by the hosted panel, not the previous field value,
                // and device and name are read from the controls at this moment.
                cmd = GetCurrentCommand();
                if (cmd == null) return null;
                cmd.Device = cboDevice.SelectedItem as IRemoteDevice;
                cmd.Name = txtCommandName.Text;
                return cmd;
            }
            set
            {
                // Clearing the detail area first means the later SelectCommand finds no current
                // command and builds a new instance of the selected type.
                DisposeCommandControl();
                cmd = value;
                if (cmd == null)
                {
                    txtCommandName.Text = string.Empty; 
                    if (cboDevice.Items.Count > 0) cboDevice.SelectedIndex = 0; 
                    FillCommands(cboDevice.SelectedItem as IRemoteDevice);
                    if (cboCommand.Items.Count > 0) cboCommand.SelectedIndex = 0;
                    SelectCommand();
                }
                else
                {
                    txtCommandName.Text = cmd.Name;
                    if (!string.IsNullOrEmpty(cmd.DeviceGuid))
                    {
                        foreach (var device in cboDevice.Items)
                        {
                            if (device == null) continue;
                            // The Guid must match exactly and case-sensitively; if no device
                            // matches, the device combo keeps its current selection.
                            if (string.Compare(((IRemoteDevice)device).Guid, cmd.DeviceGuid) != 0) continue;
                            cboDevice.SelectedItem = device;
                            break;
                        }
                    }
                    FillCommands(cboDevice.SelectedItem as IRemoteDevice);
                    // Whatever panel the type change produced, SetCommandToControl then replaces
                    // it with one bound to the loaded command itself.
                    cboCommand.SelectedItem = cmd.GetType();
                    SetCommandToControl(cmd);
                }
            }
        }

        private ISmartKeyCommand? cmd = null;
        private System.ComponentModel.IContainer? components = null;
 
        /// <summary>
        /// The device list is bound directly as the combo's data source, with the Name property as
        /// display text.
        /// </summary>
        public FrmMacroCommands(RESTAction a, List<IRemoteDevice> devs)
        {
            InitializeComponent();
            currentAction = a;
            devices = devs;
            cboDevice.DataSource = devices;
            cboDevice.DisplayMember = "Name";
        }

        /// <summary>
        /// A null device binds an empty list, so the command combo empties instead of keeping the
        /// previous device's types.
        /// </summary>
        private void FillCommands(IRemoteDevice? dev)
        {
            IEnumerable<Type> items = new List<Type>();
            if (dev != null) items = dev.AvailableCommands;
            cboCommand.DataSource = items;
            cboCommand.DisplayMember = "Name";
        }

        private void RaiseAddLog(ENUM_LogType logType, string logLine)
        {
            if (AddLog != null) AddLog(logType, logLine);           
        }

        /// <summary>
        /// Each child is removed from the panel before it is disposed. The name box is also cleared
        /// here, which is why SetCommandToControl writes the name only after calling this.
        /// </summary>
        private void DisposeCommandControl()
        {
            txtCommandName.Text = string.Empty;
            while (pnlCommandDetail.Controls.Count > 0)
            {
                Control? c = pnlCommandDetail.Controls[0];
                if (c == null) break;
                 pnlCommandDetail.Controls.RemoveAt(0);
                c.Dispose(); 
                c = null;
            }
            pnlCommandDetail.Controls.Clear();
        }

        private void SetCommandToControl(ISmartKeyCommand cmd)
        {
            if (cmd == null) return;
            if (pnlCommandDetail.Controls.Count > 0) DisposeCommandControl();
            
            txtCommandName.Text = cmd.Name;

            Type? t = cmd.GetType();
            // The factory picks the panel for the command's runtime type; if it returns nothing or
            // a non-Control, the detail area stays empty and GetCurrentCommand will return null.
            IMacroPanel mp = MacroPanelFactory.GetPanel(t);
            if (mp == null) return;

            Control? control = mp as Control;
            if (control == null) return;
            
            // The panel is placed and docked before it receives the command.
            pnlCommandDetail.Controls.Add(control);
            control.Dock = DockStyle.Fill;
            mp.Command = cmd;
           
            mp = null;
            control = null;
        }


        /// <summary>
        /// Only the first child of the detail area is inspected. As a side effect, the current name
        /// box text is written into the returned command.
        /// </summary>
        private AbstractSmartKeyCommand? GetCurrentCommand()
        {
            AbstractSmartKeyCommand? cmd = null;
            if (pnlCommandDetail.Controls.Count < 1) return cmd;
            
            IMacroPanel? mp = pnlCommandDetail.Controls[0] as IMacroPanel;
            if (mp == null) return cmd;
            
            cmd = mp.Command as AbstractSmartKeyCommand;
            cmd.Name = txtCommandName.Text;
            mp = null;
            return cmd;
        }

        /// <summary>
        /// The type needs a public parameterless constructor. Any exception, or a type not deriving
        /// from AbstractSmartKeyCommand, yields null, and SelectCommand then leaves the panel as it
        /// is.
        /// </summary>
        private AbstractSmartKeyCommand? CreateInstance(Type t)
        {
            AbstractSmartKeyCommand? cmd = null;
            if (t == null) return cmd;
            try
            {
                cmd = Activator.CreateInstance(t) as AbstractSmartKeyCommand;

            }
            catch
            {
                cmd = null;
            }
            return cmd;
        }

        private void cboDevice_SelectedItemChanged(object sender, EventArgs e)
        {
            // With no selection, the command list is left untouched.
            if (cboDevice.SelectedIndex < 0) return;
            IRemoteDevice dev = cboDevice.SelectedItem as IRemoteDevice;
            if (dev == null) return;
            FillCommands(dev );
            dev = null;
        }

        private void SelectCommand()
        {
            if (cboCommand.SelectedIndex < 0) return;
            if (currentAction == RESTAction.Delete) return;
            
            Type t = cboCommand.SelectedItem as Type;
            if (t == null) return;

            AbstractSmartKeyCommand? curr = GetCurrentCommand();
            // Re-selecting the type already shown keeps the panel and its edited values instead of
            // replacing them with a blank instance.
            if (curr != null && curr.GetType().Equals(t)) return;
            
            AbstractSmartKeyCommand? cmd = CreateInstance(t);
            if (cmd == null) return;
            
            SetCommandToControl(cmd);

            cmd = null;
            curr = null;
        }


        private void cboCommand_SelectedItemChanged(object sender, EventArgs e)
        {
            SelectCommand();
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes a modally shown form; the caller then reads Command to
            // collect the result.
            DialogResult = DialogResult.OK;
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
        #region Form Designer generated code

        /// <summary>
        /// Dispose of resources used by this instance.
        /// </summary>
        /// <param name="disposing">True if resources should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // Clean up any components
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates controls and set their properties.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlService = new OxygenControlsLibrary.Controls.Panel();
            this.txtCommandName = new System.Windows.Forms.TextBox();
            this.lblCommandName = new System.Windows.Forms.Label();
            this.cboDevice = new OxygenControlsLibrary.Controls.ComboBox();
            this.lblDevice = new System.Windows.Forms.Label();
            this.cmdCancel = new OxygenControlsLibrary.Controls.Button();
            this.cmdOK = new OxygenControlsLibrary.Controls.Button();
            this.pnlCommandDetail = new System.Windows.Forms.Panel();
            this.lblCommands = new System.Windows.Forms.Label();
            this.cboCommand = new OxygenControlsLibrary.Controls.ComboBox();
            this.SuspendLayout();
            // 
            // pnlService
            // 
            this.pnlService.AlternativeColor = System.Drawing.Color.Black;
            this.pnlService.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.pnlService.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlService.Location = new System.Drawing.Point(0, 0);
            this.pnlService.Name = "pnlService";
            this.pnlService.Size = new System.Drawing.Size(496, 236);
            this.pnlService.TabIndex = 0;
            this.pnlService.TabStop = false;
            // 
            // txtCommandName
            // 
            this.txtCommandName.BackColor = System.Drawing.Color.Silver;
            this.txtCommandName.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.txtCommandName.Location = new System.Drawing.Point(78, 62);
            this.txtCommandName.Name = "txtCommandName";
            this.txtCommandName.Size = new System.Drawing.Size(201, 22);
            this.txtCommandName.TabIndex = 211;
            // 
            // lblCommandName
            // 
            this.lblCommandName.AutoSize = true;
            this.lblCommandName.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.lblCommandName.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.lblCommandName.ForeColor = System.Drawing.Color.White;
            this.lblCommandName.Location = new System.Drawing.Point(12, 65);
            this.lblCommandName.Name = "lblCommandName";
            this.lblCommandName.Size = new System.Drawing.Size(36, 13);
            this.lblCommandName.TabIndex = 212;
            this.lblCommandName.Text = "Name";
            // 
            // cboDevice
            // 
            this.cboDevice.AlternativeColor = System.Drawing.Color.DimGray;
            this.cboDevice.BackColor = System.Drawing.Color.DimGray;
            this.cboDevice.Border = 2;
            this.cboDevice.DataSource = new string[0];
            this.cboDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDevice.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.cboDevice.ForeColor = System.Drawing.Color.Black;
            this.cboDevice.IsDroppedDown = false;
            this.cboDevice.Location = new System.Drawing.Point(78, 6);
            this.cboDevice.MaxDropDownItems = 16;
            this.cboDevice.Name = "cboDevice";
            this.cboDevice.ParentColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cboDevice.SelectedIndex = -1;
            this.cboDevice.SelectedItem = null;
            this.cboDevice.Size = new System.Drawing.Size(201, 23);
            this.cboDevice.TabIndex = 210;
            this.cboDevice.Thickness = 5;
            this.cboDevice.SelectedItemChanged += new System.EventHandler(this.cboDevice_SelectedItemChanged);
            // 
            // lblDevice
            // 
            this.lblDevice.AutoSize = true;
            this.lblDevice.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.lblDevice.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.lblDevice.ForeColor = System.Drawing.Color.White;
            this.lblDevice.Location = new System.Drawing.Point(12, 9);
            this.lblDevice.Name = "lblDevice";
            this.lblDevice.Size = new System.Drawing.Size(40, 13);
            this.lblDevice.TabIndex = 209;
            this.lblDevice.Text = "Device";
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.cmdCancel.BackColor = System.Drawing.Color.DimGray;
            this.cmdCancel.Border = 2;
            this.cmdCancel.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.cmdCancel.ForeColor = System.Drawing.Color.Black;
            this.cmdCancel.Location = new System.Drawing.Point(250, 208);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.ParentColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cmdCancel.PressedColor = System.Drawing.Color.DimGray;
            this.cmdCancel.PressedMode = OxygenControlsLibrary.Controls.PressedMode.NoForeground;
            this.cmdCancel.Size = new System.Drawing.Size(85, 23);
            this.cmdCancel.TabIndex = 208;
            this.cmdCancel.Text = "CANCEL";
            this.cmdCancel.Thickness = 5;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // cmdOK
            // 
            this.cmdOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.cmdOK.BackColor = System.Drawing.Color.DimGray;
            this.cmdOK.Border = 2;
            this.cmdOK.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.cmdOK.ForeColor = System.Drawing.Color.Black;
            this.cmdOK.Location = new System.Drawing.Point(161, 208);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.ParentColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cmdOK.PressedColor = System.Drawing.Color.DimGray;
            this.cmdOK.PressedMode = OxygenControlsLibrary.Controls.PressedMode.NoForeground;
            this.cmdOK.Size = new System.Drawing.Size(85, 23);
            this.cmdOK.TabIndex = 207;
            this.cmdOK.Text = "CONFIRM";
            this.cmdOK.Thickness = 5;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // pnlCommandDetail
            // 
            this.pnlCommandDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlCommandDetail.BackColor = System.Drawing.Color.DimGray;
            this.pnlCommandDetail.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.pnlCommandDetail.Location = new System.Drawing.Point(12, 90);
            this.pnlCommandDetail.Name = "pnlCommandDetail";
            this.pnlCommandDetail.Size = new System.Drawing.Size(472, 112);
            this.pnlCommandDetail.TabIndex = 206;
            // 
            // lblCommands
            // 
            this.lblCommands.AutoSize = true;
            this.lblCommands.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.lblCommands.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.lblCommands.ForeColor = System.Drawing.Color.White;
            this.lblCommands.Location = new System.Drawing.Point(12, 37);
            this.lblCommands.Name = "lblCommands";
            this.lblCommands.Size = new System.Drawing.Size(64, 13);
            this.lblCommands.TabIndex = 205;
            this.lblCommands.Text = "Commands";
            // 
            // cboCommand
            // 
            this.cboCommand.AlternativeColor = System.Drawing.Color.DimGray;
            this.cboCommand.BackColor = System.Drawing.Color.DimGray;
            this.cboCommand.Border = 2;
            this.cboCommand.DataSource = new string[0];
            this.cboCommand.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCommand.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.cboCommand.ForeColor = System.Drawing.Color.Black;
            this.cboCommand.IsDroppedDown = false;
            this.cboCommand.Location = new System.Drawing.Point(78, 33);
            this.cboCommand.MaxDropDownItems = 16;
            this.cboCommand.Name = "cboCommand";
            this.cboCommand.ParentColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cboCommand.SelectedIndex = -1;
            this.cboCommand.SelectedItem = null;
            this.cboCommand.Size = new System.Drawing.Size(201, 23);
            this.cboCommand.TabIndex = 204;
            this.cboCommand.Thickness = 5;
            this.cboCommand.SelectedItemChanged += new System.EventHandler(this.cboCommand_SelectedItemChanged);
            // 
            // FrmMacroCommands
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(496, 236);
            this.Controls.Add(this.txtCommandName);
            this.Controls.Add(this.lblCommandName);
            this.Controls.Add(this.cboDevice);
            this.Controls.Add(this.lblDevice);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.pnlCommandDetail);
            this.Controls.Add(this.lblCommands);
            this.Controls.Add(this.cboCommand);
            this.Controls.Add(this.pnlService);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FrmMacroCommands";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

       
    }
}
