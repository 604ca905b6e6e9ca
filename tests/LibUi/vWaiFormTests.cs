/*
 * Tests the vWaiForm helpers against a real, visible owner form: each test shows a wait form
 * through them, finds the open WaitActiveForm among the application's open forms and reads its
 * labels and progress bar. Dispose closes any wait form still open and then the owner, so a
 * failing test leaves no form behind for the next one. The dialog tests schedule their clicks on a
 * timer before the modal call, because _showDialog returns only after the dialog closes.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraSplashScreen;
using LIB.Library;
using LIB.Message;
using Xunit;

namespace Tests.LibUi
{
    [Collection("LibUi")]
    public class vWaiFormTests : IDisposable
    {
        /// <summary>
        /// Shown in the constructor so the helpers always get a visible owner.
        /// </summary>
        private readonly Form _owner = new Form();

        public vWaiFormTests() { _owner.Show(); }

        public void Dispose()
        {
            vWaiForm._closeWaiForm();
            _owner.Dispose();
        }

        /// <summary>
        /// SingleOrDefault returns null when no wait form is open and throws if two are, so it also
        /// checks that one at most is open.
        /// </summary>
        private static WaitActiveForm Shown() => Application.OpenForms.OfType<WaitActiveForm>().SingleOrDefault();
        private static string[] Texts(Form f) => f.Controls.OfType<Label>().Select(l => l.Text).ToArray();
        private static ProgressBar Bar(Form f) => f.Controls.OfType<ProgressBar>().Single();

        [Fact]
        public void Progress_wait_form_shows_caption_and_progress_then_closes()
        {
            vWaiForm._showWaiFormProgress(_owner, 5, "Đang lấy hóa đơn...", "");
            WaitActiveForm f = Shown();
            Assert.True(f.Visible);
            Assert.Equal(new[] { "Đang lấy hóa đơn...", "Xin vui lòng chờ..." }, Texts(f));
            Assert.True(Bar(f).Visible);
            Assert.Equal(5, Bar(f).Maximum);
            // Progress is set directly through the splash manager: position 3 out of the maximum
            // 5.
            SplashScreenManager.Default.SendCommand(WaitActiveForm.WaitFormCommand.SetProgressBarPosition, 3);
            SplashScreenManager.Default.SetWaitFormDescription("Số bản ghi: 3/5");
            Assert.Equal(3, Bar(f).Value);
            Assert.Equal("Số bản ghi: 3/5", Texts(f)[1]);

            // Closing disposes the form and clears SplashScreenManager.Default; the second close,
            // with nothing open, must not throw.
            vWaiForm._closeWaiForm();
            Assert.Null(Shown());
            Assert.True(f.IsDisposed);
            Assert.Null(SplashScreenManager.Default);
            vWaiForm._closeWaiForm();
        }

        [Fact]
        public void Each_show_replaces_the_open_wait_form()
        {
            // A maximum of 0 hides the progress bar.
            vWaiForm._showWaiFormProgress(_owner, 0, "Chờ", "");
            Assert.False(Bar(Shown()).Visible);

            // Showing again replaces the open wait form instead of adding a second one.
            vWaiForm._showWaiForm(_owner);
            Assert.Single(Application.OpenForms.OfType<WaitActiveForm>());
            Assert.Equal(new[] { "Quá trình đang xử lý...", "Xin vui lòng chờ..." }, Texts(Shown()));

            vWaiForm._showWaiForm("Đang gửi...");
            Assert.Equal("Đang gửi...", Texts(Shown())[0]);
            vWaiForm._showWaiFormDefault();
            Assert.Equal("Quá trình đang xử lý...", Texts(Shown())[0]);
            // With a helper's form open, showing another directly through the manager throws.
            Assert.Throws<InvalidOperationException>(() => SplashScreenManager.ShowForm(typeof(WaitActiveForm)));
        }

        /// <summary>Runs the action once the modal loop is running.</summary>
        private static void WhenShown(Action action)
        {
            // The timer disposes itself on its first tick, so the action runs once, about 50 ms
            // after the modal loop starts.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) => { timer.Dispose(); action(); };
            timer.Start();
        }

        [Fact]
        public void Dialog_closes_the_wait_form_and_returns_the_typed_password()
        {
            // A wait form is open before the dialog, so the test can check that _showDialog closed
            // it.
            vWaiForm._showWaiFormDefault();
            var settings = new objSettings { _oServerConfigVan = new objServerConfig { UserName = "0101234567" } };
            var pass = new MessageConfirmPass(settings);
            bool waitClosed = false;
            WhenShown(() =>
            {
                waitClosed = Shown() == null;
                pass.txtPass.Text = "mật-khẩu";
                ((Button)pass.AcceptButton).PerformClick();
            });
            vWaiForm._showDialog(_owner, pass);
            Assert.True(waitClosed);
            Assert.True(pass._isOK);
            Assert.Equal("mật-khẩu", pass.txtPass.Text);
            Assert.Contains(pass.Controls.OfType<Label>(), l => l.Text.Contains("0101234567"));

            var cancelled = new MessageConfirmPass(settings);
            WhenShown(() => ((Button)cancelled.CancelButton).PerformClick());
            // A null owner is accepted, and cancelling leaves _isOK false.
            vWaiForm._showDialog(null, cancelled);
            Assert.False(cancelled._isOK);
        }

        [Fact]
        public void Dialog_that_cannot_be_shown_is_disposed()
        {
            // A form that is already visible cannot be shown modally; the test expects _showDialog
            // to dispose it anyway.
            var shown = new Form();
            shown.Show();
            vWaiForm._showDialog(_owner, shown);
            Assert.True(shown.IsDisposed);
        }
    }
}
