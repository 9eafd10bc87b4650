/*
 * Shows one message in a fixed-size dialog centred on its owner, with a single button that closes
 * it with DialogResult.OK. The caption and button text come from the string table, and the caller
 * chooses whether the dialog stays above other windows.
 */
using System;
using System.Windows.Forms;

namespace GvDownloader
{
    /// <summary>
    /// A modal message with an OK button that its owner may also close itself, as MainForm does
    /// when the condition it reports is over.
    /// </summary>
    public class DlgModalMessageBox : Form
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

#region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.lbMessage = new System.Windows.Forms.Label();
            this.bnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbMessage
            // 
            this.lbMessage.Location = new System.Drawing.Point(12, 12);
            this.lbMessage.Name = "lbMessage";
            this.lbMessage.Size = new System.Drawing.Size(336, 60);
            this.lbMessage.TabIndex = 0;
            this.lbMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // bnOK
            // 
            this.bnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bnOK.Location = new System.Drawing.Point(142, 80);
            this.bnOK.Name = "bnOK";
            this.bnOK.Size = new System.Drawing.Size(75, 23);
            this.bnOK.TabIndex = 1;
            this.bnOK.Text = "OK";
            // 
            // DlgModalMessageBox
            // 
            this.AcceptButton = this.bnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(360, 115);
            this.Controls.Add(this.lbMessage);
            this.Controls.Add(this.bnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgModalMessageBox";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
#endregion

        private System.Windows.Forms.Label lbMessage;
        private System.Windows.Forms.Button bnOK;

        public DlgModalMessageBox(string message, bool bTopMost)
        {
            InitializeComponent();
            // This must run after InitializeComponent, which creates bnOK. An id that the table
            // lacks shows as the id itself.
            LANG_CONTROL_MAP.MultiLang(this, "IDS_WARNING", Program.g_pLang);
            LANG_CONTROL_MAP.MultiLang(bnOK, "IDS_OK", Program.g_pLang);
            lbMessage.Text = message;
            this.TopMost = bTopMost;
        }
    }
}
