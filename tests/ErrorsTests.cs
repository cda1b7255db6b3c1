/*
 * Checks that Errors.ShowCanntDeleteFile blocks on an error box until it is closed: a WinForms
 * timer ticks on the box's message loop every 100 ms, records the first open form's caption, and
 * closes that form.
 */
using System.Windows.Forms;
using Mars.inPhoto.Core.Processing;
using Xunit;

namespace Tests
{
    public class ErrorsTests
    {
        [Fact]
        public void ShowCanntDeleteFileShowsAnErrorBoxUntilItIsClosed()
        {
            string caption = null;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                if (Application.OpenForms.Count > 0)
                {
                    caption = Application.OpenForms[0].Text;
                    Application.OpenForms[0].Close();
                }
            };
            timer.Start();

            Errors.ShowCanntDeleteFile("photo.jpg");

            timer.Stop();
            // The caption stays null if no form was open while the call ran.
            Assert.Equal("Error", caption);
        }
    }
}
