/*
 * Checks that TemplateDlg turns an address into a template holding {0} plus an index. ShowDialog
 * returns OK at once when the address has exactly one run of digits. Otherwise the user's
 * selection in txtUri must be a number before OK is accepted, and that selection is what gets
 * replaced.
 */
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ZendeRio.BHO.Tests {
    public class TemplateDlgTests {
        [Fact]
        public void OneRunOfDigitsIsTakenWithoutShowingTheDialog() {
            using (TemplateDlg dlg = new TemplateDlg("http://localhost/page/12.html")) {
                Assert.Equal(DialogResult.OK, dlg.ShowDialog());
                Assert.Equal("12", dlg.Index);
                Assert.Equal("http://localhost/page/{0}.html", dlg.Uri);
            }
            using (TemplateDlg dlg = new TemplateDlg("http://localhost/page?p=12")) {
                Assert.Equal(DialogResult.OK, dlg.ShowDialog());
                Assert.Equal("http://localhost/page?p={0}", dlg.Uri);
            }
        }

        [Fact]
        public void OkAcceptsOnlyASelectionThatIsANumber() {
            using (TemplateDlg dlg = new TemplateDlg("http://localhost/2/page/7.html")) {
                dlg.Show();
                TextBox txtUri = (TextBox)dlg.Controls["txtUri"];
                Button bnOk = (Button)dlg.Controls["bnOk"];
                ErrorProvider error = (ErrorProvider)typeof(TemplateDlg).GetField("error", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dlg);
                txtUri.Focus();
                // Offset 17 with length 8 selects "2/page/7", which is not a number, so validation
                // fails and puts an error on bnOk. Offset 24 with length 1 selects just the 7.
                txtUri.Select(17, 8);
                Assert.False(dlg.ValidateChildren());
                Assert.NotEmpty(error.GetError(bnOk));
                txtUri.Select(24, 1);
                Assert.True(dlg.ValidateChildren());
                bnOk.PerformClick();
                Assert.Equal("7", dlg.Index);
                Assert.Equal("http://localhost/2/page/{0}.html", dlg.Uri);
            }
        }
    }
}
