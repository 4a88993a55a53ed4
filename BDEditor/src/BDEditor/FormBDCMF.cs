/*
 * Modal dialog that gathers an input path, an export directory and several BDCMF parameter
 * choices. The text boxes and combo boxes are public so code outside the form can read them once
 * the dialog closes. Paths come from file or folder pickers or are typed directly, and nothing
 * here validates them.
 */
namespace BDEditor
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class FormBDCMF : Form
    {
        private IContainer components;
        private GroupBox groupBox1;
        private Button browserBtn;
        public TextBox textBox_export;
        private Button browserBtnInput;
        public TextBox textBox_import;
        private Label label1;
        private Label label4;
        private GroupBox groupBox2;
        private Label label2;
        public ComboBox comboBox_layerCount;
        public ComboBox comboBox_bdcmfVersion;
        private Label label9;
        public TextBox textBox_uri;
        private Label label30;
        public TextBox textBox_isan;
        private Label label24;
        public TextBox textBox_volume;
        private Label label26;
        public ComboBox comboBox_region;
        private Label label3;
        public TextBox textBox_author;
        private Label label8;
        public TextBox textBox_studio;
        private Label label7;
        private Button button_ok;
        private Button button_cancel;
        private CheckBox checkBox_isSingle;

        public FormBDCMF()
        {
            InitializeComponent();
            // Must run after InitializeComponent, which fills the item lists; index 0 picks the
            // first entry, "**NEW PRODUCTION**".
            this.comboBox_layerCount.SelectedIndex = 0;
            this.comboBox_bdcmfVersion.SelectedIndex = 0;
            // Index 7 is the last of the eight region entries, "Unspecified".
            this.comboBox_region.SelectedIndex = 7;
        }

        private void browserBtnInput_Click(object sender, EventArgs e)
        {
            // The single-file check box decides whether the input is one file or a whole
            // directory. The label text is kept in step by checkBox_isSingle_CheckedChanged.
            if (this.checkBox_isSingle.Checked)
            {
                // Both filter entries match *.*, so any file can be chosen.
                OpenFileDialog dialog = new OpenFileDialog {
                    Filter = "InputFiles(*.*)|*.*|All files(*.*)|*.*"
                };
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    this.textBox_import.Text = dialog.FileName;
                }
            }
            else
            {
                // The picker always starts at the application folder, not at the path already in
                // the text box.
                FolderBrowserDialog dialog2 = new FolderBrowserDialog {
                    SelectedPath = Application.StartupPath
                };
                if (dialog2.ShowDialog() == DialogResult.OK)
                {
                    this.textBox_import.Text = dialog2.SelectedPath;
                }
            }
        }

        /// <summary>
        /// The export target is always a folder, whatever the single-file setting.
        /// </summary>
        private void browserBtn_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog {
                SelectedPath = Application.StartupPath
            };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                this.textBox_export.Text = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// label4 starts as "Input Directory", matching the unchecked default, so only changes need
        /// handling.
        /// </summary>
        private void checkBox_isSingle_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBox_isSingle.Checked)
            {
                this.label4.Text = "Input Filename";
            }
            else
            {
                this.label4.Text = "Input Directory";
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// OK and Cancel carry DialogResult values, so clicking either closes the dialog with that
        /// result. AcceptButton and CancelButton also map Enter and Esc to them. Layout is
        /// suspended while the controls are added.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new GroupBox();
            this.browserBtn = new Button();
            this.textBox_export = new TextBox();
            this.browserBtnInput = new Button();
            this.textBox_import = new TextBox();
            this.label1 = new Label();
            this.label4 = new Label();
            this.groupBox2 = new GroupBox();
            this.textBox_author = new TextBox();
            this.label8 = new Label();
            this.textBox_studio = new TextBox();
            this.label7 = new Label();
            this.comboBox_region = new ComboBox();
            this.label3 = new Label();
            this.comboBox_bdcmfVersion = new ComboBox();
            this.label9 = new Label();
            this.textBox_uri = new TextBox();
            this.label30 = new Label();
            this.textBox_isan = new TextBox();
            this.label24 = new Label();
            this.textBox_volume = new TextBox();
            this.label26 = new Label();
            this.comboBox_layerCount = new ComboBox();
            this.label2 = new Label();
            this.button_ok = new Button();
            this.button_cancel = new Button();
            this.checkBox_isSingle = new CheckBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            base.SuspendLayout();
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.checkBox_isSingle);
            this.groupBox1.Controls.Add(this.browserBtn);
            this.groupBox1.Controls.Add(this.textBox_export);
            this.groupBox1.Controls.Add(this.browserBtnInput);
            this.groupBox1.Controls.Add(this.textBox_import);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Location = new Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(0x25e, 0x7f);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "File manager";
            this.browserBtn.Location = new Point(0x232, 0x4f);
            this.browserBtn.Name = "browserBtn";
            this.browserBtn.Size = new Size(0x19, 0x19);
            this.browserBtn.TabIndex = 5;
            this.browserBtn.Text = "...";
            this.browserBtn.UseVisualStyleBackColor = true;
            this.browserBtn.Click += new EventHandler(this.browserBtn_Click);
            this.textBox_export.Location = new Point(0xad, 0x52);
            this.textBox_export.Name = "textBox_export";
            this.textBox_export.Size = new Size(0x185, 20);
            this.textBox_export.TabIndex = 4;
            this.browserBtnInput.Location = new Point(0x232, 0x15);
            this.browserBtnInput.Name = "browserBtnInput";
            this.browserBtnInput.Size = new Size(0x19, 0x19);
            this.browserBtnInput.TabIndex = 3;
            this.browserBtnInput.Text = "...";
            this.browserBtnInput.UseVisualStyleBackColor = true;
            this.browserBtnInput.Click += new EventHandler(this.browserBtnInput_Click);
            this.textBox_import.Location = new Point(0xad, 0x18);
            this.textBox_import.Name = "textBox_import";
            this.textBox_import.Size = new Size(0x185, 20);
            this.textBox_import.TabIndex = 2;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(16, 85);
            this.label1.Name = "label1";
            this.label1.Size = new Size(142, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Export Directory";
            this.label4.AutoSize = true;
            this.label4.Location = new Point(16, 27);
            this.label4.Name = "label4";
            this.label4.Size = new Size(151, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Input Directory";
            this.groupBox2.Controls.Add(this.textBox_author);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.textBox_studio);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.comboBox_region);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.comboBox_bdcmfVersion);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.textBox_uri);
            this.groupBox2.Controls.Add(this.label30);
            this.groupBox2.Controls.Add(this.textBox_isan);
            this.groupBox2.Controls.Add(this.label24);
            this.groupBox2.Controls.Add(this.textBox_volume);
            this.groupBox2.Controls.Add(this.label26);
            this.groupBox2.Controls.Add(this.comboBox_layerCount);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Location = new Point(12, 161);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(0x25e, 0xf2);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "BDCMF Parameter";
            this.textBox_author.Location = new Point(122, 212);
            this.textBox_author.Name = "textBox_author";
            this.textBox_author.Size = new Size(222, 20);
            this.textBox_author.TabIndex = 15;
            this.label8.AutoSize = true;
            this.label8.Location = new Point(16, 215);
            this.label8.Name = "label8";
            this.label8.Size = new Size(41, 13);
            this.label8.TabIndex = 14;
            this.label8.Text = "Author";
            this.textBox_studio.Location = new Point(122, 186);
            this.textBox_studio.Name = "textBox_studio";
            this.textBox_studio.Size = new Size(222, 20);
            this.textBox_studio.TabIndex = 13;
            this.label7.AutoSize = true;
            this.label7.Location = new Point(16, 189);
            this.label7.Name = "label7";
            this.label7.Size = new Size(88, 13);
            this.label7.TabIndex = 12;
            this.label7.Text = "Studio";
            this.comboBox_region.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox_region.FormattingEnabled = true;
            this.comboBox_region.Items.AddRange(new object[] { "Asia", "India", "Europe", "Russisa", "South Africa", "North America", "South America", "Unspecified" });
            this.comboBox_region.Location = new Point(122, 160);
            this.comboBox_region.Name = "comboBox_region";
            this.comboBox_region.Size = new Size(222, 21);
            this.comboBox_region.TabIndex = 11;
            this.label3.AutoSize = true;
            this.label3.Location = new Point(16, 163);
            this.label3.Name = "label3";
            this.label3.Size = new Size(67, 13);
            this.label3.TabIndex = 10;
            this.label3.Text = "Target Region";
            this.comboBox_bdcmfVersion.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox_bdcmfVersion.FormattingEnabled = true;
            this.comboBox_bdcmfVersion.Items.AddRange(new object[] { "unknown", "BDCMF3.1.1.1-41", "BDCMF3.0.2.02-23", "BDCMF3.0.0.B03-05", "HLBDCMP2.0.3.4.2-38" });
            this.comboBox_bdcmfVersion.Location = new Point(122, 133);
            this.comboBox_bdcmfVersion.Name = "comboBox_bdcmfVersion";
            this.comboBox_bdcmfVersion.Size = new Size(222, 21);
            this.comboBox_bdcmfVersion.TabIndex = 9;
            this.label9.AutoSize = true;
            this.label9.Location = new Point(16, 136);
            this.label9.Name = "label9";
            this.label9.Size = new Size(85, 13);
            this.label9.TabIndex = 8;
            this.label9.Text = "BDCMF";
            this.textBox_uri.Location = new Point(122, 107);
            this.textBox_uri.Name = "textBox_uri";
            this.textBox_uri.Size = new Size(222, 20);
            this.textBox_uri.TabIndex = 7;
            this.label30.AutoSize = true;
            this.label30.Location = new Point(16, 110);
            this.label30.Name = "label30";
            this.label30.Size = new Size(104, 13);
            this.label30.TabIndex = 6;
            this.label30.Text = "MDA-FA Link(URI)";
            this.textBox_isan.Location = new Point(122, 81);
            this.textBox_isan.Name = "textBox_isan";
            this.textBox_isan.Size = new Size(222, 20);
            this.textBox_isan.TabIndex = 5;
            this.label24.AutoSize = true;
            this.label24.Location = new Point(16, 84);
            this.label24.Name = "label24";
            this.label24.Size = new Size(35, 13);
            this.label24.TabIndex = 4;
            this.label24.Text = "Bax UID";
            this.textBox_volume.Location = new Point(122, 55);
            this.textBox_volume.Name = "textBox_volume";
            this.textBox_volume.Size = new Size(222, 20);
            this.textBox_volume.TabIndex = 3;
            this.textBox_volume.Text = "";
            this.label26.AutoSize = true;
            this.label26.Location = new Point(16, 58);
            this.label26.Name = "label26";
            this.label26.Size = new Size(88, 13);
            this.label26.TabIndex = 2;
            this.label26.Text = "Volume";
            this.comboBox_layerCount.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox_layerCount.FormattingEnabled = true;
            this.comboBox_layerCount.Items.AddRange(new object[] { "**NEW PRODUCTION**", "**Altered Content Production**", "Duplicazation" });
            this.comboBox_layerCount.Location = new Point(122, 27);
            this.comboBox_layerCount.Name = "comboBox_layerCount";
            this.comboBox_layerCount.Size = new Size(222, 21);
            this.comboBox_layerCount.TabIndex = 1;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(16, 30);
            this.label2.Name = "label2";
            this.label2.Size = new Size(66, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "BDMV layer count";
            this.button_ok.DialogResult = DialogResult.OK;
            this.button_ok.Location = new Point(462, 409);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new Size(0x4b, 0x17);
            this.button_ok.TabIndex = 2;
            this.button_ok.Text = "OK";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_cancel.DialogResult = DialogResult.Cancel;
            this.button_cancel.Location = new Point(543, 409);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new Size(0x4b, 0x17);
            this.button_cancel.TabIndex = 3;
            this.button_cancel.Text = "Cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.checkBox_isSingle.AutoSize = true;
            this.checkBox_isSingle.Location = new Point(173, 50);
            this.checkBox_isSingle.Name = "checkBox_isSingle";
            this.checkBox_isSingle.Size = new Size(107, 17);
            this.checkBox_isSingle.TabIndex = 6;
            this.checkBox_isSingle.Text = "Single file mode";
            this.checkBox_isSingle.UseVisualStyleBackColor = true;
            this.checkBox_isSingle.CheckedChanged += new EventHandler(this.checkBox_isSingle_CheckedChanged);
            base.AcceptButton = this.button_ok;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.button_cancel;
            base.ClientSize = new Size(630, 444);
            base.Controls.Add(this.button_cancel);
            base.Controls.Add(this.button_ok);
            base.Controls.Add(this.groupBox2);
            base.Controls.Add(this.groupBox1);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.Name = "FormBDCMF";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "BDCMF file creation";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            base.ResumeLayout(false);
        }
    }
}
