/*
 * Drives the IePager band through the controls a user would touch: Open, the two buttons, the
 * menu's options and its text boxes. It then checks the browser's LocationURL, the tooltips or the
 * box contents. Restart plays the next start of the host, so a test can check which settings were
 * written and read back. xUnit builds a new instance for each test and calls Dispose after it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SHDocVw;
using Xunit;

namespace ZendeRio.BHO.Tests {
    /// <summary>
    /// Drives the band as the example host joins it: the stand-in browser, SetSite, and the band's
    /// own buttons and menu items found by their names. HOME points at a scratch folder
    /// (test.runsettings), and each test starts with no settings file.
    /// </summary>
    public class BandTests : IDisposable {
        private WebBrowserClass browser;
        private IePager band;

        public BandTests() {
            // Deleting the settings file before the first band is created keeps saved settings
            // from one test out of the next.
            File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "ZendeRio.IEPager", "ZendeRio.IEPager.settings"));
            this.Restart();
        }
        public void Dispose() {
            this.band.Dispose();
        }

        /// <summary>
        /// A new browser and band, as at the next start of the host; the old band is disposed.
        /// </summary>
        private void Restart() {
            if (this.band != null)
                this.band.Dispose();
            this.browser = new WebBrowserClass();
            this.band = new IePager();
            this.band.SetSite(this.browser);
        }
        private Button Button(string name) {
            return (Button)this.band.Controls[name];
        }
        private ContextMenuStrip Menu {
            get { return this.Button("bnNext").ContextMenuStrip; }
        }
        private ToolStripMenuItem Option(string name) {
            ToolStripMenuItem rewriter = (ToolStripMenuItem)this.Menu.Items["tsmiUrlRewriter"];
            // Options sit either at the top level of the menu or inside the tsmiUrlRewriter
            // submenu. The collection's string indexer gives null when the top level lacks the
            // name, so ?? falls through to the submenu.
            return (ToolStripMenuItem)(this.Menu.Items[name] ?? rewriter.DropDownItems[name]);
        }
        private ToolStripTextBox Box(string name) {
            return (ToolStripTextBox)this.Menu.Items[name];
        }
        private void Open(string url) {
            object none = null;
            this.browser.Navigate(url, ref none, ref none, ref none, ref none);
        }
        private string ToolTip(string button) {
            // The tooltip component is private, so reflection reads the ttMain field. Renaming
            // that field breaks these tests only when they run, not when they compile.
            ToolTip tip = (ToolTip)typeof(IePager).GetField("ttMain", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this.band);
            return tip.GetToolTip(this.Button(button));
        }
        private void SetUp(string index) {
            this.Box("tsmiTemplate").Text = "http://localhost/page/{0}.html";
            this.Box("tsmiCurrentIndex").Text = index;
        }

        [Fact]
        public void NextAndPreviousStepThePaddedIndexThroughTheTemplate() {
            this.Open("http://localhost/page/007.html");
            this.SetUp("007");
            // Index 007 keeps its width of three. Next shows 008, and Previous from 008 shows 007,
            // each put in place of {0} in the template.
            Assert.Equal("Next: 008", this.ToolTip("bnNext"));
            this.Button("bnNext").PerformClick();
            Assert.Equal("http://localhost/page/008.html", this.browser.LocationURL);
            Assert.Equal("Previous: 007", this.ToolTip("bnPrevious"));
            this.Button("bnPrevious").PerformClick();
            Assert.Equal("http://localhost/page/007.html", this.browser.LocationURL);
        }

        [Fact]
        public void NextStepsOverThePageAlreadyShown() {
            this.Open("http://localhost/page/008.html");
            // The page shown already holds 008, so Next from index 007 is expected to open 009.
            this.SetUp("007");
            this.Button("bnNext").PerformClick();
            Assert.Equal("http://localhost/page/009.html", this.browser.LocationURL);
        }

        [Fact]
        public void WithoutATemplateAButtonOpensTheMenu() {
            // A template with no {0} makes a button open the menu instead of navigating, so
            // LocationURL keeps its initial empty value.
            this.Box("tsmiTemplate").Text = "http://localhost/page/7.html";
            this.Button("bnPrevious").PerformClick();
            Assert.True(this.Menu.Visible);
            Assert.Equal(String.Empty, this.browser.LocationURL);
            this.Menu.Close();
        }

        [Fact]
        public void PaddingIsTheZeroesBeforeTheFirstOtherDigit() {
            this.Box("tsmiCurrentIndex").Text = "007";
            // The cases work out as follows: 007 gives two zeroes; 000 gives none, since no other
            // digit follows; 70 gives none, since its first digit is not a zero.
            Assert.Equal("00", this.band.GetLeadingZeroes());
            this.Box("tsmiCurrentIndex").Text = "000";
            Assert.Equal("", this.band.GetLeadingZeroes());
            this.Box("tsmiCurrentIndex").Text = "70";
            Assert.Equal("", this.band.GetLeadingZeroes());
        }

        [Fact]
        public void IndexBoxTakesNumbersAndUndoesAnythingElse() {
            this.SetUp("12");
            // Text that is not a number is set back to the last good value, 12, and Next still
            // steps from 12 to 13.
            this.Box("tsmiCurrentIndex").Text = "12a";
            Assert.Equal("12", this.Box("tsmiCurrentIndex").Text);
            this.Button("bnNext").PerformClick();
            Assert.Equal("http://localhost/page/13.html", this.browser.LocationURL);
        }

        [Fact]
        public void FromCurrentUriTakesTheOnlyRunOfDigitsAndKeepsIt() {
            this.Open("http://localhost/page/007.html");
            // Taking the current address, which is page 007, sets the template and the index from
            // its one run of digits. After Restart both come back from the saved file.
            this.Option("tsmiUseCurrentURI").PerformClick();
            this.Restart();
            Assert.Equal("http://localhost/page/{0}.html", this.Box("tsmiTemplate").Text);
            Assert.Equal("007", this.Box("tsmiCurrentIndex").Text);
        }

        [Fact]
        public void RewriterOpensTheFirstRewrittenAddressInPlaceOfTheTypedOne() {
            this.Option("tsmiDetectRussianURI").PerformClick();
            this.Open("http://дщсфдрщые/");
            Assert.Equal("http://localhost/", this.browser.LocationURL);

            this.Option("tsmiDetectDoubleURI").Checked = false;
            // Turning on Base64 also checks the doubled-address option. With both on, the encoded
            // parameter a is opened rather than the plain parameter b; with Base64 off again, b is
            // opened.
            this.Option("tsmiDetectBase64URI").PerformClick();
            Assert.True(this.Option("tsmiDetectDoubleURI").Checked);
            this.Open("http://out/?a=aHR0cDovL2xvY2FsaG9zdC9i&b=http://localhost/c");
            Assert.Equal("http://localhost/b", this.browser.LocationURL);

            this.Option("tsmiDetectBase64URI").PerformClick();
            this.Open("http://out/?a=aHR0cDovL2xvY2FsaG9zdC9i&b=http://localhost/c");
            Assert.Equal("http://localhost/c", this.browser.LocationURL);
        }

        [Fact]
        public void SettingsAreSavedWhenTheMenuClosesOrAnOptionIsClickedAndReadAtTheNextStart() {
            this.SetUp("007");
            // Showing and then closing the menu is enough to write the settings file; clicking an
            // option writes it as well.
            this.Menu.Show();
            this.Menu.Close();
            this.Restart();
            Assert.Equal("007", this.Box("tsmiCurrentIndex").Text);
            Assert.Equal("http://localhost/page/{0}.html", this.Box("tsmiTemplate").Text);

            this.Option("tsmiDetectRussianURI").PerformClick();
            this.Restart();
            Assert.True(this.Option("tsmiDetectRussianURI").Checked);
        }
    }
}
