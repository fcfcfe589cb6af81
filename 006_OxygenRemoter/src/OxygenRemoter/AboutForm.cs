using System;
using System.Drawing;
using System.Windows.Forms;
using OxygenControlsLibrary.Common;
using OxygenControlsLibrary.Controls;
using OxygenRemoterCore.Properties;

namespace OxygenRemoter {
    /// <summary>
    /// Form per la visualizzazione delle informazioni dell'applicazione.
    /// </summary>
    public class AboutForm : Form {
        /// <summary>
        /// Crea una nuova istanza di <see cref="AboutForm"/>.
        /// </summary>
        public AboutForm() {
            InitializeComponent();
            InitializeLanguage();
            // LinkLabel draws its link text in LinkColor rather than ForeColor, and by default the
            // whole text is the link, so both colours are set here, after the designer values.
            this.lblEmail.ForeColor = Color.Yellow;
            this.lblEmail.LinkColor = Color.FromArgb(192, 192, 0);
            this.Shown += AboutForm_Shown;
            this.FormClosed += AboutForm_FormClosed;
        }

        /// <summary>
        /// Inizializza il testo dei controlli nella lingua selezionata dall'utente.
        /// </summary>
        private void InitializeLanguage() {
        }

        #region Internal event-handlers

        /// <summary>
        /// Wired to the label's Click event rather than LinkClicked, so any click on the label
        /// starts a mailto launch built from the label's current text; an exception from a missing
        /// mail handler is discarded.
        /// </summary>
        private void lblEmail_LinkClicked(object sender, EventArgs e) {
            try { System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mailto:" + this.lblEmail.Text) { UseShellExecute = true }); }
            catch { }
        }

        /// <summary>
        /// The rich text box raises this for URLs it detects in the legal notes; the detected text
        /// goes to the shell as is.
        /// </summary>
        private void txtLegalNotes_LinkClicked(object sender, LinkClickedEventArgs e) {
            try { System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.LinkText) { UseShellExecute = true }); }
            catch { }
        }

        /// <summary>
        /// Opens the fixed licence document address through the shell, so the default browser or
        /// viewer handles it.
        /// </summary>
        private void cmdLicenseAgreement_Click(object sender, EventArgs e) {
            try { System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.vendor.example/public/eula/eula_eng.pdf") { UseShellExecute = true }); }
            catch { }
        }

        /// <summary>
        /// Evento generato alla visualizzazione del form.
        /// </summary>
        /// <param name="sender">Istanza del form che ha lanciatao l'evento.</param>
        /// <param name="e">Informazioni sull'evento.</param>
        private void AboutForm_Shown(object sender, EventArgs e) {
        }

        /// <summary>
        /// Evento generato in chiusura del form.
        /// </summary>
        /// <param name="sender">Istanza del form che ha lanciatao l'evento.</param>
        /// <param name="e">Informazioni sull'evento.</param>
        private void AboutForm_FormClosed(object sender, FormClosedEventArgs e) {

        }

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Base Form disposal releases the child controls; components is disposed here only when it
        /// has been created.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
            this.pnlMain = new System.Windows.Forms.Panel();
            this.picAxel = new System.Windows.Forms.PictureBox();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.lblEmailLabel = new System.Windows.Forms.Label();
            this.lblDate = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.cmdLicenseAgreement = new OxygenControlsLibrary.Controls.Button();
            this.lblApplicationTitle = new System.Windows.Forms.Label();
            this.lblEmail = new System.Windows.Forms.LinkLabel();
            this.pctIcon = new System.Windows.Forms.PictureBox();
            this.txtLegalNotes = new System.Windows.Forms.RichTextBox();
            this.pnlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picAxel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.Color.FromArgb(92, 92, 92);
            this.pnlMain.Controls.Add(this.picAxel);
            this.pnlMain.Controls.Add(this.lblCopyright);
            this.pnlMain.Controls.Add(this.lblEmailLabel);
            this.pnlMain.Controls.Add(this.lblDate);
            this.pnlMain.Controls.Add(this.lblVersion);
            this.pnlMain.Controls.Add(this.cmdLicenseAgreement);
            this.pnlMain.Controls.Add(this.lblApplicationTitle);
            this.pnlMain.Controls.Add(this.lblEmail);
            this.pnlMain.Controls.Add(this.pctIcon);
            this.pnlMain.Controls.Add(this.txtLegalNotes);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(544, 276);
            this.pnlMain.TabIndex = 0;
            // 
            // picAxel
            // 
            this.picAxel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.picAxel.BackColor = System.Drawing.Color.Transparent;
            this.picAxel.Image = global::OxygenRemoterCore.Properties.Resources.about_logo;
            this.picAxel.Location = new System.Drawing.Point(449, 23);
            this.picAxel.Name = "picAxel";
            this.picAxel.Size = new System.Drawing.Size(83, 22);
            this.picAxel.TabIndex = 26;
            this.picAxel.TabStop = false;
            // 
            // lblCopyright
            // 
            this.lblCopyright.Location = new System.Drawing.Point(83, 51);
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new System.Drawing.Size(156, 20);
            this.lblCopyright.TabIndex = 18;
            this.lblCopyright.Text = "© {0} Vendor Systems s.r.l.";
            // 
            // lblEmailLabel
            // 
            this.lblEmailLabel.Location = new System.Drawing.Point(12, 118);
            this.lblEmailLabel.Name = "lblEmailLabel";
            this.lblEmailLabel.Size = new System.Drawing.Size(42, 20);
            this.lblEmailLabel.TabIndex = 15;
            this.lblEmailLabel.Text = "Email:";
            // 
            // lblDate
            // 
            this.lblDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDate.Location = new System.Drawing.Point(359, 77);
            this.lblDate.Name = "lblDate";
            this.lblDate.Size = new System.Drawing.Size(139, 20);
            this.lblDate.TabIndex = 12;
            this.lblDate.Text = "dd/MM/yyyy HH:mm:ss";
            // 
            // lblVersion
            // 
            this.lblVersion.Location = new System.Drawing.Point(83, 77);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(69, 20);
            this.lblVersion.TabIndex = 13;
            this.lblVersion.Text = "Release {0}";
            // 
            // cmdLicenseAgreement
            // 
            this.cmdLicenseAgreement.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdLicenseAgreement.BackColor = System.Drawing.Color.FromArgb(92, 92, 92);
            this.cmdLicenseAgreement.Border = 2;
            this.cmdLicenseAgreement.ForeColor = System.Drawing.Color.Black;
            this.cmdLicenseAgreement.Location = new System.Drawing.Point(359, 112);
            this.cmdLicenseAgreement.Name = "cmdLicenseAgreement";
            this.cmdLicenseAgreement.ParentColor = System.Drawing.Color.FromArgb(92, 92, 92);
            this.cmdLicenseAgreement.PressedColor = System.Drawing.Color.FromArgb(92, 92, 92);
            this.cmdLicenseAgreement.PressedMode = OxygenControlsLibrary.Controls.PressedMode.None;
            this.cmdLicenseAgreement.Size = new System.Drawing.Size(173, 26);
            this.cmdLicenseAgreement.TabIndex = 11;
            this.cmdLicenseAgreement.Text = "License Agreement";
            this.cmdLicenseAgreement.Click += new System.EventHandler(this.cmdLicenseAgreement_Click);
            // 
            // lblApplicationTitle
            // 
            this.lblApplicationTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblApplicationTitle.Location = new System.Drawing.Point(83, 12);
            this.lblApplicationTitle.Name = "lblApplicationTitle";
            this.lblApplicationTitle.Size = new System.Drawing.Size(189, 33);
            this.lblApplicationTitle.TabIndex = 10;
            this.lblApplicationTitle.Text = "Application Title";
            // 
            // lblEmail
            // 
            this.lblEmail.Location = new System.Drawing.Point(83, 118);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.Size = new System.Drawing.Size(174, 20);
            this.lblEmail.TabIndex = 8;
            this.lblEmail.TabStop = true;
            this.lblEmail.Text = "support@vendor.example";
            this.lblEmail.Click += new System.EventHandler(this.lblEmail_LinkClicked);
            // 
            // pctIcon
            // 
            this.pctIcon.BackColor = System.Drawing.Color.Transparent;
            this.pctIcon.Location = new System.Drawing.Point(12, 12);
            this.pctIcon.Name = "pctIcon";
            this.pctIcon.Size = new System.Drawing.Size(65, 65);
            this.pctIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pctIcon.TabIndex = 7;
            this.pctIcon.TabStop = false;
            // 
            // txtLegalNotes
            // 
            this.txtLegalNotes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLegalNotes.Location = new System.Drawing.Point(12, 144);
            this.txtLegalNotes.Name = "txtLegalNotes";
            this.txtLegalNotes.ReadOnly = true;
            this.txtLegalNotes.Size = new System.Drawing.Size(520, 120);
            this.txtLegalNotes.TabIndex = 17;
            this.txtLegalNotes.Text = resources.GetString("txtLegalNotes.Text");
            this.txtLegalNotes.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.txtLegalNotes_LinkClicked);
            // 
            // AboutForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(544, 276);
            this.Controls.Add(this.pnlMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "About";
            this.pnlMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picAxel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctIcon)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pnlMain;
        /// <summary>
        /// Controls that AboutInstance.Show fills are internal, not private, so code in the same
        /// assembly can set them.
        /// </summary>
        internal System.Windows.Forms.RichTextBox txtLegalNotes;
        private System.Windows.Forms.Label lblEmailLabel;
        internal System.Windows.Forms.Label lblDate;
        internal System.Windows.Forms.Label lblVersion;
        internal OxygenControlsLibrary.Controls.Button cmdLicenseAgreement;
        internal System.Windows.Forms.Label lblApplicationTitle;
        internal System.Windows.Forms.LinkLabel lblEmail;
        internal System.Windows.Forms.PictureBox pctIcon;
        internal System.Windows.Forms.Label lblCopyright;
        private System.Windows.Forms.PictureBox picAxel;

        #endregion

    }
    /// <summary>
    /// Classe di istanza per il form <see cref="AboutForm"/>.
    /// </summary>
    /// <example>
    /// <code>
    /// private void MainForm_HelpAbout(object sender, EventArgs e)
    /// {
    ///     // Visualizza il form di informazioni generali.
    ///     AboutInstance.Show("Informazioni su " + ParentForm.Text, "Nome dell'applicazione", "1977", "1.0.0", "Note legali aggiuntive...", ParentForm.Icon.ToBitmap());
    /// }
    /// </code>
    /// </example>
    public class AboutInstance {
        /// <summary>
        /// Visualizza il form di dialogo per mostrare le informazioni dell'applicazione.
        /// Questa funzione puo' essere usata anche per mostrare informazioni di piu' prodotti.
        /// </summary>
        /// <param name="Title">Titolo del form di visualizzazione. Es. 'Informazioni su ....'.</param>
        /// <param name="ProcuctName">Nome del prodotto associato al numero di versione. Puo' essere usato per mostrare le informazioni di piu' prodotti.</param>
        /// <param name="FirstYearRelease">Anno della prima release del prodotto associato al valore di numero di versiona <paramref name="Release"/>.</param>
        /// <param name="Release">Numero della versione del prodotto di cui mostrare le informazioni in formato 'n.n.n.n' (Es. '3.0.0.0').</param>
        /// <param name="AdditionalLegalNotes">Le ulteriori note legali da visualizzare a seguire alle note legali standard (che includono Copyright, marchio commerciale, brevetti).</param>
        /// <param name="AssemblyIcon">Immagine dell'icona dell'applicazione. Se <code>null</code> l'immagine non sara' visualizzata.</param>
        public static void Show(string Title, string ProcuctName, string FirstYearRelease, string Release, string AdditionalLegalNotes, Image AssemblyIcon) {
            // ShowDialog blocks until the user closes the dialog, and the using block then
            // disposes the form, so every call builds a new one.
            using (AboutForm f = new AboutForm()) {
                DateTime dt = DateTime.Now;
                FirstYearRelease = FirstYearRelease ?? "2017";
                f.Text = Title;
                f.lblApplicationTitle.Text = ProcuctName;
                f.lblCopyright.Text = String.Format(f.lblCopyright.Text, FirstYearRelease);
                f.lblVersion.Text = String.Format(f.lblVersion.Text, Release);
                // Placeholders in the resource legal text are filled by position: {0} current
                // year, {1} product name, {2} first release year. AdditionalLegalNotes is then
                // appended unchanged, and a null value adds nothing.
                f.txtLegalNotes.Text = String.Format(f.txtLegalNotes.Text, DateTime.Now.Year, ProcuctName, FirstYearRelease);
                f.txtLegalNotes.Text += AdditionalLegalNotes;
                // The designer text is only a date pattern placeholder; the real text is the
                // moment of opening, in the current culture's default format.
                f.lblDate.Text = dt.ToString();
                // A null icon hides the picture box instead of leaving an empty frame.
                if (AssemblyIcon == null)
                    f.pctIcon.Visible = false;
                else
                    f.pctIcon.Image = AssemblyIcon;
                f.ShowDialog();
            }
        }
    }
}
