/*
 * A DevExpress wait form with two labels and a progress bar laid out in code. The splash-screen
 * manager drives it through SetCaption, SetDescription and ProcessCommand. ProcessCommand takes
 * one of three commands plus an argument whose type must match that command.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraWaitForm;

namespace LIB.Message
{
    /// <summary>
    /// The wait form shown by SplashScreenManager: a caption, a description and a progress bar that
    /// stays hidden until SetProgressBarVisible true.
    /// </summary>
    public class WaitActiveForm : WaitForm
    {
        /// <summary>
        /// The argument types these commands expect: bool for visibility, int for maximum and
        /// position.
        /// </summary>
        public enum WaitFormCommand
        {
            SetProgressBarVisible,
            SetProgressBarMaximum,
            SetProgressBarPosition
        }

        private Label lblCaption;
        private Label lblDescription;
        private ProgressBar progressBar;

        public WaitActiveForm()
        {
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.ControlBox = false;
            this.BackColor = Color.White;
            this.BackgroundImage = Properties.Resources.backgroundWait;
            this.ClientSize = new Size(300, 90);
            this.lblCaption = new Label { Location = new Point(12, 10), Size = new Size(276, 20), Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold) };
            this.lblDescription = new Label { Location = new Point(12, 34), Size = new Size(276, 20) };
            this.progressBar = new ProgressBar { Location = new Point(12, 60), Size = new Size(276, 18), Visible = false };
            this.Controls.AddRange(new Control[] { this.lblCaption, this.lblDescription, this.progressBar });
        }

        public override void SetCaption(string caption)
        {
            this.lblCaption.Text = caption;
        }

        public override void SetDescription(string description)
        {
            this.lblDescription.Text = description;
        }

        public override void ProcessCommand(Enum cmd, object arg)
        {
            // Unboxing to WaitFormCommand throws InvalidCastException if cmd is a value of any
            // other enum type.
            switch ((WaitFormCommand)cmd)
            {
                case WaitFormCommand.SetProgressBarVisible:
                    // arg must be a boxed bool; any other type throws here.
                    this.progressBar.Visible = (bool)arg;
                    break;
                case WaitFormCommand.SetProgressBarMaximum:
                    // Send the maximum before positions, since the default maximum is 100.
                    this.progressBar.Maximum = (int)arg;
                    break;
                case WaitFormCommand.SetProgressBarPosition:
                    // A value outside the bar's minimum and maximum makes ProgressBar throw
                    // ArgumentOutOfRangeException.
                    this.progressBar.Value = (int)arg;
                    break;
            }
        }
    }
}
