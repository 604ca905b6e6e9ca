/*
 * Builds a small fixed dialog in code that shows the VAN account name from the settings and asks
 * for its password. Only the OK button or Enter sets _isOK; Cancel, Escape or closing the window
 * leave it false. The caller reads txtPass after the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LIB.Library;

namespace LIB.Message
{
    /// <summary>
    /// Asks again for the VAN account's password after a failed login. _isOK is true only when the
    /// user confirms with "Đồng ý" (or Enter); the caller then reads txtPass.
    /// </summary>
    public class MessageConfirmPass : Form
    {
        public TextBox txtPass;
        /// <summary>
        /// The flag, not ShowDialog's result, marks acceptance, because btnOK sets no DialogResult.
        /// </summary>
        public bool _isOK = false;

        public MessageConfirmPass(objSettings _objSettings)
        {
            this.Text = "Nhập mật khẩu";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(360, 120);
            // Null settings or a missing VAN server config show an empty account name instead of
            // throwing.
            string userName = _objSettings != null && _objSettings._oServerConfigVan != null ? vString._getValueToString(_objSettings._oServerConfigVan.UserName) : "";
            Label lblUser = new Label { Text = "Tài khoản: " + userName, Location = new Point(12, 12), Size = new Size(336, 20) };
            Label lblPass = new Label { Text = "Mật khẩu:", Location = new Point(12, 44), Size = new Size(72, 20) };
            this.txtPass = new TextBox { Location = new Point(90, 41), Size = new Size(220, 22), UseSystemPasswordChar = true };
            Button btnShowPass = new Button { Image = Properties.Resources.Showpass, Location = new Point(316, 40), Size = new Size(32, 24) };
            // Toggles the masking set on txtPass, so the user can check the typed password.
            btnShowPass.Click += (s, e) => this.txtPass.UseSystemPasswordChar = !this.txtPass.UseSystemPasswordChar;
            Button btnOK = new Button { Text = "Đồng ý", Image = Properties.Resources.DongY, ImageAlign = ContentAlignment.MiddleLeft, Location = new Point(172, 80), Size = new Size(85, 28) };
            // The flag is set before Close so it is already true when ShowDialog returns.
            btnOK.Click += (s, e) => { this._isOK = true; this.Close(); };
            // DialogResult Cancel makes the button close the modal dialog without a handler.
            Button btnCancel = new Button { Text = "Hủy", Location = new Point(263, 80), Size = new Size(85, 28), DialogResult = DialogResult.Cancel };
            this.Controls.AddRange(new Control[] { lblUser, lblPass, this.txtPass, btnShowPass, btnOK, btnCancel });
            // Enter runs btnOK's Click handler and Escape triggers btnCancel.
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
        }
    }
}
