/*
 * Collects export options from a borderless dialog and stores them in the shared global_var fields
 * when OK is pressed. The options cover which emails to include, whether to write one PST file or
 * separate ones, and an optional split size. Clicking OK also clears global_var.wait and hides the
 * form rather than closing it.
 */
using System;
using System.Windows.Forms;

namespace DorsaTra
{
    public class FormFolder : Form
    {

        System.ComponentModel.IContainer components = null;
        System.Windows.Forms.Button btnOK;
        System.Windows.Forms.RadioButton rdbAll;
        System.Windows.Forms.RadioButton rdbexDel;
        System.Windows.Forms.RadioButton rdbDeleted;
        System.Windows.Forms.Panel pnl_PST;
        System.Windows.Forms.CheckBox chkb_separate;
        System.Windows.Forms.CheckBox chkSplit;
        System.Windows.Forms.ComboBox cmb_size;
        System.Windows.Forms.NumericUpDown num_updwn;
        System.Windows.Forms.Label label10;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormFolder));
            this.btnOK = new System.Windows.Forms.Button();
            this.rdbAll = new System.Windows.Forms.RadioButton();
            this.rdbexDel = new System.Windows.Forms.RadioButton();
            this.rdbDeleted = new System.Windows.Forms.RadioButton();
            this.pnl_PST = new System.Windows.Forms.Panel();
            this.chkb_separate = new System.Windows.Forms.CheckBox();
            this.chkSplit = new System.Windows.Forms.CheckBox();
            this.cmb_size = new System.Windows.Forms.ComboBox();
            this.num_updwn = new System.Windows.Forms.NumericUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this.pnl_PST.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.num_updwn)).BeginInit();
            this.SuspendLayout();
            //
            //btnOK
            //
            this.btnOK.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnOK.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnOK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOK.Image = (System.Drawing.Image)resources.GetObject("btnOK.Image");
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(512, 92);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(61, 31);
            this.btnOK.TabIndex = 49;
            this.btnOK.Text = "Ok";
            this.btnOK.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            //
            //rdbAll
            //
            this.rdbAll.AccessibleName = "pdf3";
            this.rdbAll.AccessibleRole = System.Windows.Forms.AccessibleRole.RadioButton;
            this.rdbAll.AutoSize = true;
            this.rdbAll.Checked = true;
            this.rdbAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rdbAll.Location = new System.Drawing.Point(304, 17);
            this.rdbAll.Name = "rdbAll";
            this.rdbAll.Size = new System.Drawing.Size(286, 22);
            this.rdbAll.TabIndex = 46;
            this.rdbAll.TabStop = true;
            this.rdbAll.Text = "Save all emails (including deleted items)";
            this.rdbAll.UseVisualStyleBackColor = true;
            //
            //rdbexDel
            //
            this.rdbexDel.AccessibleName = "pdf3";
            this.rdbexDel.AccessibleRole = System.Windows.Forms.AccessibleRole.RadioButton;
            this.rdbexDel.AutoSize = true;
            this.rdbexDel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rdbexDel.Location = new System.Drawing.Point(304, 45);
            this.rdbexDel.Name = "rdbexDel";
            this.rdbexDel.Size = new System.Drawing.Size(290, 22);
            this.rdbexDel.TabIndex = 47;
            this.rdbexDel.Text = "Save all emails (excluding deleted items)";
            this.rdbexDel.UseVisualStyleBackColor = true;
            //
            //rdbDeleted
            //
            this.rdbDeleted.AccessibleName = "pdf3";
            this.rdbDeleted.AccessibleRole = System.Windows.Forms.AccessibleRole.RadioButton;
            this.rdbDeleted.AutoSize = true;
            this.rdbDeleted.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rdbDeleted.Location = new System.Drawing.Point(304, 73);
            this.rdbDeleted.Name = "rdbDeleted";
            this.rdbDeleted.Size = new System.Drawing.Size(191, 22);
            this.rdbDeleted.TabIndex = 48;
            this.rdbDeleted.Text = "Save Deleted emails only";
            this.rdbDeleted.UseVisualStyleBackColor = true;
            //
            //pnl_PST
            //
            this.pnl_PST.Controls.Add(this.chkb_separate);
            this.pnl_PST.Controls.Add(this.chkSplit);
            this.pnl_PST.Controls.Add(this.cmb_size);
            this.pnl_PST.Controls.Add(this.num_updwn);
            this.pnl_PST.Controls.Add(this.label10);
            this.pnl_PST.Location = new System.Drawing.Point(10, 12);
            this.pnl_PST.Name = "pnl_PST";
            this.pnl_PST.Size = new System.Drawing.Size(288, 111);
            this.pnl_PST.TabIndex = 118;
            //
            //chkb_separate
            //
            this.chkb_separate.AutoSize = true;
            this.chkb_separate.Font = new System.Drawing.Font("Segoe UI", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkb_separate.Location = new System.Drawing.Point(9, 5);
            this.chkb_separate.Name = "chkb_separate";
            this.chkb_separate.Size = new System.Drawing.Size(173, 21);
            this.chkb_separate.TabIndex = 146;
            this.chkb_separate.Text = "Create Separate PST File ";
            this.chkb_separate.UseVisualStyleBackColor = true;
            //
            //chkSplit
            //
            this.chkSplit.AutoSize = true;
            this.chkSplit.Font = new System.Drawing.Font("Segoe UI", 9.75f);
            this.chkSplit.Location = new System.Drawing.Point(9, 34);
            this.chkSplit.Name = "chkSplit";
            this.chkSplit.Size = new System.Drawing.Size(181, 21);
            this.chkSplit.TabIndex = 145;
            this.chkSplit.Text = "Split Option for PST file(s) ";
            this.chkSplit.UseVisualStyleBackColor = true;
            //
            //cmb_size
            //
            this.cmb_size.FormattingEnabled = true;
            this.cmb_size.Items.AddRange(new object[] { "MB", "GB" });
            this.cmb_size.Location = new System.Drawing.Point(235, 64);
            this.cmb_size.Name = "cmb_size";
            this.cmb_size.Size = new System.Drawing.Size(44, 21);
            this.cmb_size.TabIndex = 143;
            this.cmb_size.Text = "MB";
            //
            //num_updwn
            //
            this.num_updwn.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.num_updwn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f);
            this.num_updwn.Location = new System.Drawing.Point(126, 65);
            this.num_updwn.Name = "num_updwn";
            this.num_updwn.Size = new System.Drawing.Size(89, 20);
            this.num_updwn.TabIndex = 116;
            this.num_updwn.Value = new decimal(new int[] { 100, 0, 0, 0 });
            //
            //label10
            //
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(18, 66);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(87, 17);
            this.label10.TabIndex = 114;
            this.label10.Text = "Split file after";
            //
            //FormFolder
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(597, 141);
            this.Controls.Add(this.pnl_PST);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.rdbAll);
            this.Controls.Add(this.rdbexDel);
            this.Controls.Add(this.rdbDeleted);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormFolder";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FormFolder";
            this.pnl_PST.ResumeLayout(false);
            this.pnl_PST.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.num_updwn)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public FormFolder()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies the choices into global_var. folderType is left unchanged if no radio button is
        /// checked, though rdbAll starts checked.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (rdbAll.Checked == true)
            {
                global_var.folderType = "All";
            }
            else if (rdbexDel.Checked == true)
            {
                global_var.folderType = "ExDeleted";
            }
            else if (rdbDeleted.Checked == true)
            {
                global_var.folderType = "Deleted";
            }

            // snglPst is the inverse of the separate-file checkbox.
            if (chkb_separate.Checked == true)
            {
                global_var.snglPst = false;
            }
            else
            {
                global_var.snglPst = true;
            }

            // split and splitSize are only written when chkSplit is checked, so an unchecked box
            // keeps their earlier values.
            if (chkSplit.Checked == true)
            {
                global_var.split = true;
                // With the defaults of 100 and "MB", this gives "100 MB". cmb_size is editable, so
                // any typed text is used as the unit.
                global_var.splitSize = num_updwn.Value.ToString() + " " + cmb_size.Text;
            }

            global_var.wait = false;
            this.Hide();
        }

    }
}
