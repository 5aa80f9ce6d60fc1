/*
 * Validates an email address and activation key typed into a small dialog and, on success, records
 * the activation under the current user's registry. The key text is Base64-decoded twice, and each
 * pass retries with one or two '=' padding characters. The result is split on '$' into email,
 * expiry date and a further field. Activation requires the decoded email to match the typed one
 * exactly and the expiry date to lie in the future. Every failure shows a message box and leaves
 * the dialog open, while "Activate Later" just closes it.
 */
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorsaTra
{
    public class FormActivate : Form
    {

        /// <summary>
        /// Set only during a successful activation, to the subkey created for the license, and
        /// closed straight after its first value is written.
        /// </summary>
        RegistryKey key;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.Windows.Forms.GroupBox groupBox1;
        internal System.Windows.Forms.Button btnBuyNow;
        internal System.Windows.Forms.TextBox txtbKey;
        internal System.Windows.Forms.Label Label8;
        internal System.Windows.Forms.Button btnLater;
        internal System.Windows.Forms.Label Label10;
        internal System.Windows.Forms.Button btnNow;
        internal System.Windows.Forms.TextBox txtbMail;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormActivate));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnBuyNow = new System.Windows.Forms.Button();
            this.txtbKey = new System.Windows.Forms.TextBox();
            this.Label8 = new System.Windows.Forms.Label();
            this.btnLater = new System.Windows.Forms.Button();
            this.Label10 = new System.Windows.Forms.Label();
            this.btnNow = new System.Windows.Forms.Button();
            this.txtbMail = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            //
            //groupBox1
            //
            this.groupBox1.Controls.Add(this.btnBuyNow);
            this.groupBox1.Controls.Add(this.txtbKey);
            this.groupBox1.Controls.Add(this.Label8);
            this.groupBox1.Controls.Add(this.btnLater);
            this.groupBox1.Controls.Add(this.Label10);
            this.groupBox1.Controls.Add(this.btnNow);
            this.groupBox1.Controls.Add(this.txtbMail);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(8, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(364, 164);
            this.groupBox1.TabIndex = 43;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Please fill your Activation Details";
            //
            //btnBuyNow
            //
            this.btnBuyNow.BackColor = System.Drawing.Color.FromArgb(253, 70, 0);
            this.btnBuyNow.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnBuyNow.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBuyNow.FlatAppearance.BorderSize = 0;
            this.btnBuyNow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBuyNow.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBuyNow.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.btnBuyNow.Location = new System.Drawing.Point(11, 118);
            this.btnBuyNow.Margin = new System.Windows.Forms.Padding(4);
            this.btnBuyNow.Name = "btnBuyNow";
            this.btnBuyNow.Size = new System.Drawing.Size(83, 31);
            this.btnBuyNow.TabIndex = 38;
            this.btnBuyNow.Text = "Buy Now";
            this.btnBuyNow.UseVisualStyleBackColor = false;
            //
            //txtbKey
            //
            this.txtbKey.Font = new System.Drawing.Font("Arial Narrow", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtbKey.Location = new System.Drawing.Point(127, 77);
            this.txtbKey.Name = "txtbKey";
            this.txtbKey.Size = new System.Drawing.Size(221, 22);
            this.txtbKey.TabIndex = 37;
            //
            //Label8
            //
            this.Label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Label8.ForeColor = System.Drawing.Color.Black;
            this.Label8.Location = new System.Drawing.Point(16, 36);
            this.Label8.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.Label8.Name = "Label8";
            this.Label8.Size = new System.Drawing.Size(104, 24);
            this.Label8.TabIndex = 34;
            this.Label8.Text = "Email Address";
            //
            //btnLater
            //
            this.btnLater.BackColor = System.Drawing.Color.FromArgb(253, 70, 0);
            this.btnLater.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnLater.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnLater.FlatAppearance.BorderSize = 0;
            this.btnLater.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLater.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnLater.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.btnLater.Location = new System.Drawing.Point(228, 117);
            this.btnLater.Margin = new System.Windows.Forms.Padding(4);
            this.btnLater.Name = "btnLater";
            this.btnLater.Size = new System.Drawing.Size(120, 32);
            this.btnLater.TabIndex = 37;
            this.btnLater.Text = "Activate Later";
            this.btnLater.UseVisualStyleBackColor = false;
            this.btnLater.Click += new EventHandler(this.btnLater_Click);
            //
            //Label10
            //
            this.Label10.AutoSize = true;
            this.Label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Label10.ForeColor = System.Drawing.Color.Black;
            this.Label10.Location = new System.Drawing.Point(16, 77);
            this.Label10.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.Label10.Name = "Label10";
            this.Label10.Size = new System.Drawing.Size(92, 16);
            this.Label10.TabIndex = 35;
            this.Label10.Text = "Activation Key";
            //
            //btnNow
            //
            this.btnNow.BackColor = System.Drawing.Color.FromArgb(253, 70, 0);
            this.btnNow.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnNow.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnNow.FlatAppearance.BorderSize = 0;
            this.btnNow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNow.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNow.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.btnNow.Location = new System.Drawing.Point(108, 117);
            this.btnNow.Margin = new System.Windows.Forms.Padding(4);
            this.btnNow.Name = "btnNow";
            this.btnNow.Size = new System.Drawing.Size(109, 32);
            this.btnNow.TabIndex = 33;
            this.btnNow.Text = "Activate Now";
            this.btnNow.UseVisualStyleBackColor = false;
            this.btnNow.Click += new EventHandler(this.btnNow_Click);
            //
            //txtbMail
            //
            this.txtbMail.Font = new System.Drawing.Font("Arial Narrow", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtbMail.Location = new System.Drawing.Point(127, 36);
            this.txtbMail.Name = "txtbMail";
            this.txtbMail.Size = new System.Drawing.Size(221, 22);
            this.txtbMail.TabIndex = 36;
            //
            //FormActivate
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(380, 174);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormActivate";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MelbeVex NSF to PST";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        public FormActivate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes the dialog without writing anything to the registry.
        /// </summary>
        private void btnLater_Click(System.Object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs the whole activation check. Any exception not handled inside, including index, null
        /// and date-parse failures, reaches the outer catch and shows the generic invalid-data
        /// message.
        /// </summary>
        private void btnNow_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                string sKey;

                // Only an exactly empty field is rejected here; whitespace passes this check and
                // fails later.
                if (txtbMail.Text == "")
                {
                    MessageBox.Show("Please add your email address!!!", "MelbeVex NSF to PST Converter", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                else if (txtbKey.Text == "")
                {
                    MessageBox.Show("Please add a valid key!!!", "MelbeVex NSF to PST Converter", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                string[] strarr;
                // FromBase64String throws FormatException when the length is not a multiple of
                // four, so input missing its trailing padding is retried with "=" and then "==".
                // If the last retry also fails, the exception goes to the outer catch.
                try
                {
                    var bytes = Convert.FromBase64String(txtbKey.Text);
                    sKey = System.Text.Encoding.UTF8.GetString(bytes);
                }
                catch
                {
                    try
                    {
                        var bytes = Convert.FromBase64String(txtbKey.Text + "=");
                        sKey = System.Text.Encoding.UTF8.GetString(bytes);
                    }
                    catch
                    {
                        var bytes = Convert.FromBase64String(txtbKey.Text + "==");
                        sKey = System.Text.Encoding.UTF8.GetString(bytes);
                    }
                }
                // The first decode yields another Base64 string, which is decoded the same way,
                // padding retries included, to reach the '$'-separated text.
                try
                {
                    var bytes = Convert.FromBase64String(sKey);
                    sKey = System.Text.Encoding.UTF8.GetString(bytes);
                }
                catch
                {
                    try
                    {
                        var bytes = Convert.FromBase64String(sKey + "=");
                        sKey = System.Text.Encoding.UTF8.GetString(bytes);
                    }
                    catch
                    {
                            var bytes = Convert.FromBase64String(sKey + "==");
                            sKey = System.Text.Encoding.UTF8.GetString(bytes);

                    }
                }

                strarr = sKey.Split('$');

                // Stays all null unless the marker text is present; a null then makes GetBytes
                // throw, which lands in the outer catch.
                string[] strArr = new string[4];

                // Reorders the fields. For decoded text "p$q$r", strArr becomes ["r", "p", "q"],
                // so the third field is the email and the second is the expiry date. Fewer than
                // three fields throw IndexOutOfRangeException.
                if (sKey.Contains("MelbeVex NsfPst"))
                {
                    strArr[0] = strarr[2];
                    strArr[1] = strarr[0];
                    strArr[2] = strarr[1];
                }

                byte[] byt1 = System.Text.Encoding.UTF8.GetBytes(strArr[0]);
                byte[] byt2 = System.Text.Encoding.UTF8.GetBytes(strArr[1]);
                byte[] byt3 = System.Text.Encoding.UTF8.GetBytes(strArr[2]);
                // The date field must be exactly a two-digit day, two-digit month and four-digit
                // year separated by slashes, e.g. 05/03/2030; anything else throws
                // FormatException.
                DateTime expDate = DateTime.ParseExact(strArr[2], "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                // Ordinal, case-sensitive comparison with the typed email, without trimming.
                if (strArr[0] == txtbMail.Text)
                {

                    // expDate is midnight at the start of the given day, so a key stops working
                    // once that day begins.
                    if (expDate > DateTime.Now)
                    {
                        // Data2 stores the key exactly as typed, and the subkey is then reopened
                        // writable to store the remaining values.
                        key = Registry.CurrentUser.CreateSubKey(@"MelbeVex\" + "NsfPst");
                        key.SetValue("Data2", txtbKey.Text);
                        key.Close();
                        RegistryKey key1 = Registry.CurrentUser.OpenSubKey(@"MelbeVex\" + "NsfPst", true);
                        if (key1 != null)
                        {
                            key1.SetValue("Data1", "YWN0aXZhdGVk", RegistryValueKind.String);
                            // Data3 to Data5 hold the email, the first decoded field and the
                            // expiry date, each re-encoded as single Base64.
                            key1.SetValue("Data3", Convert.ToBase64String(byt1));
                            key1.SetValue("Data4", Convert.ToBase64String(byt2));
                            key1.SetValue("Data5", Convert.ToBase64String(byt3));
                            key1.SetValue("Data6", "N", RegistryValueKind.String);
                            key1.Close();
                        }
                        MessageBox.Show("License activated successfully!", "MelbeVex NSF to PST Converter", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        this.Close();
                    }
                    else
                    {
                        MessageBox.Show("Your license has been expired!", "MelbeVex NSF to PST Converter", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    MessageBox.Show("Please provide a valid license key!", "MelbeVex NSF to PST Converter", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }

            catch (Exception)
            {
                MessageBox.Show("Please provide valid data!", "MelbeVex NSF to PST Converter", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

    }
}
