/*
 * Manages a DevExpress wait form of type WaitActiveForm through the static SplashScreenManager.
 * Each show method first closes any wait form still open and ignores errors from that close, then
 * opens a new form and sets its caption and description. If showing fails, the method closes the
 * form again and rethrows. _closeWaiForm closes without passing on exceptions, and _showDialog
 * closes the wait form before opening a modal form.
 */
using System;
using System.Windows.Forms;
using LIB.Message;
using DevExpress.XtraSplashScreen;
namespace LIB.Library
{
    public class vWaiForm
    {
        /// <summary>
        /// Calls ShowForm twice, first without an owner and then with parentForm as parent; in the
        /// second call the last argument stops it from throwing when a form is already open.
        /// </summary>
        public static void _showWaiForm(Form parentForm)
        {
            try
            {
                try
                {
                    SplashScreenManager.CloseForm(false, true);
                }
                catch
                { }

                SplashScreenManager.ShowForm(typeof(WaitActiveForm));
                SplashScreenManager.ShowForm(parentForm, typeof(WaitActiveForm), true, true, false);
                SplashScreenManager.Default.SetWaitFormCaption("Quá trình đang xử lý...");
                SplashScreenManager.Default.SetWaitFormDescription("Xin vui lòng chờ...");
            }
            catch (Exception)
            {
                try
                {
                    SplashScreenManager.CloseForm(false, true);
                }
                catch
                { }
                throw;
            }
        }
        /// <summary>
        /// Same sequence as _showWaiForm(Form) but with no owner form, using the default caption
        /// and description.
        /// </summary>
        public static void _showWaiFormDefault()
        {
            try
            {
                try
                {
                    SplashScreenManager.CloseForm(false, true);
                }
                catch
                { }

                SplashScreenManager.ShowForm(typeof(WaitActiveForm));
                SplashScreenManager.Default.SetWaitFormCaption("Quá trình đang xử lý...");
                SplashScreenManager.Default.SetWaitFormDescription("Xin vui lòng chờ...");
            }
            catch (Exception)
            {
                try
                {
                    SplashScreenManager.CloseForm(false, true);
                }
                catch
                { }
                throw;
            }
        }
        /// <summary>
        /// A positive _count shows the progress bar with that maximum through custom commands
        /// handled by WaitActiveForm; zero or a negative count hides the bar. An empty description
        /// falls back to the default wait text.
        /// </summary>
        public static void _showWaiFormProgress(Form parentForm, int _count, string _caption, string _description)
        {
            try
            {
                try
                {
                    SplashScreenManager.CloseForm(false, true);
                }
                catch
                { }
                SplashScreenManager.ShowForm(parentForm, typeof(WaitActiveForm), true, true, false);
                if (_count > 0)
                {
                    SplashScreenManager.Default.SendCommand(WaitActiveForm.WaitFormCommand.SetProgressBarVisible, true);
                    SplashScreenManager.Default.SendCommand(WaitActiveForm.WaitFormCommand.SetProgressBarMaximum, _count);
                }
                else
                    SplashScreenManager.Default.SendCommand(WaitActiveForm.WaitFormCommand.SetProgressBarVisible, false);
                SplashScreenManager.Default.SetWaitFormCaption(_caption);
                SplashScreenManager.Default.SetWaitFormDescription(vString._getValueToString(_description) != "" ? _description : "Xin vui lòng chờ...");
            }
            catch (Exception)
            {
                try
                {
                    SplashScreenManager.CloseForm(false, true);
                }
                catch
                { }
                throw;
            }
        }
        /// <summary>
        /// Variant with no owner form that takes its caption from the caller and keeps the default
        /// description.
        /// </summary>
        public static void _showWaiForm(string Captrion)
        {
            try
            {
                try
                {
                    SplashScreenManager.CloseForm(false, true);
                }
                catch
                { }
                SplashScreenManager.ShowForm(typeof(WaitActiveForm));
                SplashScreenManager.Default.SetWaitFormCaption(Captrion);
                SplashScreenManager.Default.SetWaitFormDescription("Xin vui lòng chờ...");
            }
            catch (Exception)
            {
                try
                {
                    SplashScreenManager.CloseForm(false, true);
                }
                catch
                { }
                throw;
            }
        }
        /// <summary>
        /// Swallows every exception from closing, so callers can use it whether or not a wait form
        /// is showing.
        /// </summary>
        public static void _closeWaiForm()
        {
            try
            {
                try
                {
                    SplashScreenManager.CloseForm(false, true);
                }
                catch
                { }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Closes the wait form first, brings _frm forward and shows it modally, owned by _owner
        /// when one is given. If anything throws, _frm is disposed and the exception is not passed
        /// on; after a normal return the caller still owns _frm.
        /// </summary>
        public static void _showDialog(Form _owner, Form _frm)
        {
            try
            {
                vWaiForm._closeWaiForm();
                _frm.BringToFront();
                _frm.Activate();
                if (_owner != null)
                    _frm.ShowDialog(_owner);
                else
                    _frm.ShowDialog();
            }
            catch
            {
                _frm.Dispose();
            }
        }
    }
}
