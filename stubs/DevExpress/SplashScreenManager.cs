// Replaces DevExpress.XtraSplashScreen.SplashScreenManager and DevExpress.XtraWaitForm.WaitForm
// (not served): shows one wait form at a time, modeless on the calling thread (painted at once on
// every change, so it shows while the caller works), passes caption, description and commands to it.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraWaitForm;

namespace DevExpress.XtraWaitForm
{
    public class WaitForm : Form
    {
        public virtual void SetCaption(string caption) { }
        public virtual void SetDescription(string description) { }
        public virtual void ProcessCommand(Enum cmd, object arg) { }
    }
}

namespace DevExpress.XtraSplashScreen
{
    public class SplashScreenManager
    {
        private readonly WaitForm _form;
        private SplashScreenManager(WaitForm form) { _form = form; }

        /// <summary>The manager of the open wait form; null while none is open.</summary>
        public static SplashScreenManager Default { get; private set; }

        public static void ShowForm(Type type)
        {
            ShowForm(null, type, true, true, true);
        }

        /// <summary>
        /// useFadeIn and useFadeOut are ignored here; in DevExpress they control whether the form
        /// fades in when shown and fades out when closed.
        /// </summary>
        public static void ShowForm(Form parentForm, Type type, bool useFadeIn, bool useFadeOut, bool throwExceptionIfAlreadyOpened)
        {
            if (Default != null)
            {
                if (throwExceptionIfAlreadyOpened) throw new InvalidOperationException("Splash Form has already been opened.");
                return;
            }
            var form = (WaitForm)Activator.CreateInstance(type);
            form.ShowInTaskbar = false;
            form.TopMost = true;
            if (parentForm != null)
            {
                form.StartPosition = FormStartPosition.Manual;
                Rectangle p = parentForm.Bounds;
                form.Location = new Point(p.Left + (p.Width - form.Width) / 2, p.Top + (p.Height - form.Height) / 2);
                form.Show(parentForm);
            }
            else
            {
                form.StartPosition = FormStartPosition.CenterScreen;
                form.Show();
            }
            Default = new SplashScreenManager(form);
            form.Refresh();
        }

        /// <summary>
        /// Returns quietly when no form is open, whatever throwExceptionIfAlreadyClosed says,
        /// unlike DevExpress, which throws in that case; waitForSplashFormClose is ignored.
        /// </summary>
        public static void CloseForm(bool throwExceptionIfAlreadyClosed, bool waitForSplashFormClose)
        {
            SplashScreenManager d = Default;
            if (d == null) return;
            Default = null;
            d._form.Close();
            d._form.Dispose();
        }

        public void SetWaitFormCaption(string caption)
        {
            _form.SetCaption(caption);
            _form.Refresh();
        }

        public void SetWaitFormDescription(string description)
        {
            _form.SetDescription(description);
            _form.Refresh();
        }

        public void SendCommand(Enum cmd, object arg)
        {
            _form.ProcessCommand(cmd, arg);
            _form.Refresh();
        }
    }
}
