/*
 * Provides a two-button Internet Explorer toolbar band that moves a numeric index up or down and
 * navigates to a URL built from a user template, plus a rewriter that can replace navigations as
 * they start. Saved settings are read only once the browser attaches, and the context menu writes
 * them back when it closes or when a rewriter option is clicked. The index lives in _CurrentIndex,
 * which the index box's TextChanged handler keeps in step with the box, while the leading zeros
 * are always read from the box text. Button clicks pass _CurrentIndex by reference into Navigate,
 * which moves it and then drives the browser.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ZendeRio.Bll;
using ZendeRio.BHO.Properties;

namespace ZendeRio.BHO {
    /// <summary>
    /// Represents band that can transfer to prev/next url
    /// </summary>
    [Guid("AE07101B-46D4-4A98-AF68-0333EA26E113")]
    [BandObjectLib.BandObject("IE Pager", BandObjectLib.BandObjectStyle.Horizontal | BandObjectLib.BandObjectStyle.ExplorerToolbar, HelpText="Shows bar that can easily navigate throught various links.")]
    public partial class IePager : BandObjectLib.BandObject {
        private int CurrentIndex {
            get { return this._CurrentIndex; }
            set { this._CurrentIndex = value; }
        }
        /// <summary>
        /// Zero-padded form of the index, e.g. box text "007" after one Next gives "00" + 8 =
        /// "008"; cmsConfig_Closed saves this, not the raw box text.
        /// </summary>
        private string Index {
            get {
                return String.Format("{0}{1}", this.GetLeadingZeroes(), this.CurrentIndex);
            }
        }
        /// <summary>
        /// Null until IePager_ExplorerAttached runs, and cmsConfig_Closed reads it without a check.
        /// </summary>
        private SettingsBll Settings {
            get { return this._Settings; }
        }

        private System.Windows.Forms.Button bnPrevious;
        private System.Windows.Forms.Button bnNext;
        private System.Windows.Forms.ContextMenuStrip cmsConfig;
        private System.Windows.Forms.ToolStripMenuItem tsmiStyle;
        private System.Windows.Forms.ToolStripMenuItem tsmiNewStyle;
        private System.Windows.Forms.ToolStripMenuItem tsmiOldStyle;
        private System.Windows.Forms.ToolStripMenuItem tsmiRssStyle;
        /// <summary>
        /// Holds the index as typed; its text is not rewritten on navigation, so it keeps supplying
        /// the leading zeros.
        /// </summary>
        private System.Windows.Forms.ToolStripTextBox tsmiCurrentIndex;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip ttMain;
        private System.Windows.Forms.ToolStripMenuItem tsmiDetectDoubleURI;
        /// <summary>
        /// Composite format string where {0} receives the padded index.
        /// </summary>
        private System.Windows.Forms.ToolStripTextBox tsmiTemplate;
        /// <summary>
        /// Changed in place by Navigate through a ref argument from the button handlers.
        /// </summary>
        private int _CurrentIndex;
        private System.Windows.Forms.ToolStripMenuItem tsmiUseCurrentURI;
        private System.Windows.Forms.ToolStripMenuItem tsmiDetectBase64URI;
        private System.Windows.Forms.ToolStripMenuItem tsmiUrlRewriter;
        private System.Windows.Forms.ToolStripMenuItem tsmiDetectRussianURI;
        private SettingsBll _Settings;

        /// <summary>
        /// Settings are not loaded here because Explorer is only usable after the host raises
        /// ExplorerAttached.
        /// </summary>
        public IePager() : base() {
            Application.EnableVisualStyles();
            this.InitializeComponent();
            this.ExplorerAttached += new EventHandler(this.IePager_ExplorerAttached);
        }

        /// <summary>
        /// The host has handed in its browser: loads the saved setup into the menu and joins the
        /// rewriter to the browser's navigations.
        /// </summary>
        private void IePager_ExplorerAttached(object sender, EventArgs e) {
            this._Settings = new SettingsBll();
            // Setting this text raises tsmiCurrentIndex_TextChanged, which parses it into
            // CurrentIndex and refreshes the button tooltips.
            this.tsmiCurrentIndex.Text        = this.Settings.Index;
            this.tsmiTemplate.Text            = this.Settings.Template;
            this.tsmiDetectDoubleURI.Checked  = this.Settings.DetectDoubleURI;
            this.tsmiDetectBase64URI.Checked  = this.Settings.DetectBase64URI;
            this.tsmiDetectRussianURI.Checked = this.Settings.DetectRussianURI;
            // From here on every navigation of the attached browser passes through the rewriter.
            this.Explorer.BeforeNavigate += new SHDocVw.DWebBrowserEvents_BeforeNavigateEventHandler(this.Explorer_BeforeNavigate);
        }
        private void Explorer_BeforeNavigate(string URL, int Flags, string TargetFrameName, ref object PostData, string Headers, ref bool Cancel) {
            ZendeRio.BHO.Settings.RewriterMethods methods = new Settings.RewriterMethods(URL);
            // Each check below runs only while no URL has been chosen, so the first enabled match
            // wins, in the order Russian, Base64, double.
            string navigateUrl = String.Empty;
            if (String.IsNullOrEmpty(navigateUrl) && this.tsmiDetectRussianURI.Checked && methods.IsUrlRussian)
                navigateUrl = methods.EnglishUrl;
            if (String.IsNullOrEmpty(navigateUrl) && this.tsmiDetectBase64URI.Checked && methods.IsUrlDoubledEncoded)
                navigateUrl = methods.SecondEncodedUrl;
            if (String.IsNullOrEmpty(navigateUrl) && this.tsmiDetectDoubleURI.Checked && methods.IsUrlDoubled)
                navigateUrl = methods.SecondUrl;
            // A rewrite cancels the original navigation and starts a new one to the chosen URL.
            if (String.IsNullOrEmpty(navigateUrl) == false) {
                Cancel = true;
                this.Navigate(navigateUrl);
            }
            return;
        }
        protected override void Dispose(bool disposing) {
            if(disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Both buttons share cmsConfig as their context menu; the checked defaults set here are
        /// replaced by the saved values once the browser attaches.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.cmsConfig = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiStyle = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiNewStyle = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiOldStyle = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiRssStyle = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCurrentIndex = new System.Windows.Forms.ToolStripTextBox();
            this.tsmiTemplate = new System.Windows.Forms.ToolStripTextBox();
            this.tsmiUrlRewriter = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDetectDoubleURI = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDetectBase64URI = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDetectRussianURI = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiUseCurrentURI = new System.Windows.Forms.ToolStripMenuItem();
            this.ttMain = new System.Windows.Forms.ToolTip(this.components);
            this.bnNext = new System.Windows.Forms.Button();
            this.bnPrevious = new System.Windows.Forms.Button();
            this.cmsConfig.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmsConfig
            // 
            this.cmsConfig.Items.AddRange(new ToolStripItem[] {
            this.tsmiStyle,
            this.tsmiCurrentIndex,
            this.tsmiTemplate,
            this.tsmiUrlRewriter,
            this.tsmiUseCurrentURI});
            this.cmsConfig.Name = "cmsConfig";
            this.cmsConfig.Size = new System.Drawing.Size(273, 116);
            this.cmsConfig.Closed += new ToolStripDropDownClosedEventHandler(this.cmsConfig_Closed);
            this.cmsConfig.Opening += new System.ComponentModel.CancelEventHandler(this.cmsConfig_Opening);
            // 
            // tsmiStyle
            // 
            this.tsmiStyle.DropDownItems.AddRange(new ToolStripItem[] {
            this.tsmiNewStyle,
            this.tsmiOldStyle,
            this.tsmiRssStyle});
            this.tsmiStyle.Name = "tsmiStyle";
            this.tsmiStyle.Size = new System.Drawing.Size(272, 22);
            this.tsmiStyle.Text = "Style";
            // 
            // tsmiNewStyle
            // 
            this.tsmiNewStyle.Checked = true;
            this.tsmiNewStyle.CheckOnClick = true;
            this.tsmiNewStyle.CheckState = CheckState.Checked;
            this.tsmiNewStyle.Name = "tsmiNewStyle";
            this.tsmiNewStyle.Size = new System.Drawing.Size(133, 22);
            this.tsmiNewStyle.Text = "New Style";
            // 
            // tsmiOldStyle
            // 
            this.tsmiOldStyle.CheckOnClick = true;
            this.tsmiOldStyle.Name = "tsmiOldStyle";
            this.tsmiOldStyle.Size = new System.Drawing.Size(133, 22);
            this.tsmiOldStyle.Text = "Old Style";
            // 
            // tsmiRssStyle
            // 
            this.tsmiRssStyle.CheckOnClick = true;
            this.tsmiRssStyle.Name = "tsmiRssStyle";
            this.tsmiRssStyle.Size = new System.Drawing.Size(133, 22);
            this.tsmiRssStyle.Text = "RSS Style";
            // 
            // tsmiCurrentIndex
            // 
            this.tsmiCurrentIndex.Name = "tsmiCurrentIndex";
            this.tsmiCurrentIndex.Size = new System.Drawing.Size(70, 21);
            this.tsmiCurrentIndex.Text = "0";
            this.tsmiCurrentIndex.ToolTipText = "Index";
            this.tsmiCurrentIndex.TextChanged += new EventHandler(this.tsmiCurrentIndex_TextChanged);
            // 
            // tsmiTemplate
            // 
            this.tsmiTemplate.Name = "tsmiTemplate";
            this.tsmiTemplate.Size = new System.Drawing.Size(212, 21);
            this.tsmiTemplate.ToolTipText = "Uri template";
            // 
            // tsmiUrlRewriter
            // 
            this.tsmiUrlRewriter.DropDownItems.AddRange(new ToolStripItem[] {
            this.tsmiDetectDoubleURI,
            this.tsmiDetectBase64URI,
            this.tsmiDetectRussianURI});
            this.tsmiUrlRewriter.Name = "tsmiUrlRewriter";
            this.tsmiUrlRewriter.Size = new System.Drawing.Size(272, 22);
            this.tsmiUrlRewriter.Text = "URI Rewriter";
            // 
            // tsmiDetectDoubleURI
            // 
            this.tsmiDetectDoubleURI.Checked = true;
            this.tsmiDetectDoubleURI.CheckOnClick = true;
            this.tsmiDetectDoubleURI.CheckState = CheckState.Checked;
            this.tsmiDetectDoubleURI.Name = "tsmiDetectDoubleURI";
            this.tsmiDetectDoubleURI.Size = new System.Drawing.Size(178, 22);
            this.tsmiDetectDoubleURI.Text = "Detect double URI";
            this.tsmiDetectDoubleURI.ToolTipText = "Trying to detect URI\'s starting with http";
            this.tsmiDetectDoubleURI.Click += new EventHandler(this.tsmiDetectDoubleURIs_Click);
            // 
            // tsmiDetectBase64URI
            // 
            this.tsmiDetectBase64URI.CheckOnClick = true;
            this.tsmiDetectBase64URI.Name = "tsmiDetectBase64URI";
            this.tsmiDetectBase64URI.Size = new System.Drawing.Size(178, 22);
            this.tsmiDetectBase64URI.Text = "Detect Base64 URI";
            this.tsmiDetectBase64URI.ToolTipText = "Trying to detect URI\'s starting with aHR0";
            this.tsmiDetectBase64URI.Click += new EventHandler(this.tsmiDetectFromBase64_Click);
            // 
            // tsmiDetectRussianURI
            // 
            this.tsmiDetectRussianURI.CheckOnClick = true;
            this.tsmiDetectRussianURI.Name = "tsmiDetectRussianURI";
            this.tsmiDetectRussianURI.Size = new System.Drawing.Size(178, 22);
            this.tsmiDetectRussianURI.Text = "Detect Russian URI";
            this.tsmiDetectRussianURI.Click += new EventHandler(this.tsmiDetectDoubleURIs_Click);
            // 
            // tsmiUseCurrentURI
            // 
            this.tsmiUseCurrentURI.Name = "tsmiUseCurrentURI";
            this.tsmiUseCurrentURI.Size = new System.Drawing.Size(272, 22);
            this.tsmiUseCurrentURI.Text = "From Current URI";
            this.tsmiUseCurrentURI.Click += new EventHandler(this.tsmiUseCurrentURI_Click);
            // 
            // bnNext
            // 
            this.bnNext.ContextMenuStrip = this.cmsConfig;
            this.bnNext.Dock = System.Windows.Forms.DockStyle.Left;
            this.bnNext.Image = Resources.icoNext;
            this.bnNext.Location = new System.Drawing.Point(54, 0);
            this.bnNext.Name = "bnNext";
            this.bnNext.Size = new System.Drawing.Size(52, 20);
            this.bnNext.TabIndex = 1;
            this.bnNext.UseVisualStyleBackColor = true;
            this.bnNext.Click += new EventHandler(this.bnNext_Click);
            // 
            // bnPrevious
            // 
            this.bnPrevious.ContextMenuStrip = this.cmsConfig;
            this.bnPrevious.Dock = System.Windows.Forms.DockStyle.Left;
            this.bnPrevious.Image = Resources.icoPrev;
            this.bnPrevious.Location = new System.Drawing.Point(0, 0);
            this.bnPrevious.Name = "bnPrevious";
            this.bnPrevious.Size = new System.Drawing.Size(54, 20);
            this.bnPrevious.TabIndex = 0;
            this.bnPrevious.UseVisualStyleBackColor = true;
            this.bnPrevious.Click += new EventHandler(this.bnPrevious_Click);
            // 
            // IePager
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.bnNext);
            this.Controls.Add(this.bnPrevious);
            this.IntegralSize = new System.Drawing.Size(105, 20);
            this.MaximumSize = new System.Drawing.Size(105, 20);
            this.MaxSize = new System.Drawing.Size(105, 20);
            this.MinimumSize = new System.Drawing.Size(105, 20);
            this.MinSize = new System.Drawing.Size(105, 20);
            this.Name = "IePager";
            this.Size = new System.Drawing.Size(105, 20);
            this.Title = "";

            this.cmsConfig.ResumeLayout(false);
            this.cmsConfig.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Counts leading '0' characters of the box text and returns that many zeros, unless the
        /// text is all zeros or empty, which gives "": "007" gives "00", "000" gives "".
        /// </summary>
        public string GetLeadingZeroes() {
            string leadingZeroes = "";
            int zeroesCount = 0;
            int leadCount = 0;
            string val = this.tsmiCurrentIndex.Text;
            foreach(char digit in val) {
                if(digit != '0')
                    break;
                zeroesCount++;
            }
            if(zeroesCount < val.Length)
                for(leadCount = 0; leadCount < zeroesCount; zeroesCount--) {
                    leadingZeroes += "0";
                }
            return leadingZeroes;
        }
        public bool IsTemplateValid() {
            return !String.IsNullOrEmpty(this.tsmiTemplate.Text) && (this.tsmiTemplate.Text.IndexOf("{0}") > -1);
        }
        public void SetButtonsToolTips() {
            // Tooltips show the index that the next click would reach, one above or one below,
            // with the current zero padding.
            this.ttMain.SetToolTip(this.bnNext, string.Format(Resources.infNextIndexArg2, this.GetLeadingZeroes(), this.CurrentIndex + 1));
            this.ttMain.SetToolTip(this.bnPrevious, string.Format(Resources.infPreviousIndexArg2, this.GetLeadingZeroes(), this.CurrentIndex - 1));
        }
        /// <summary>
        /// E.g. zeros "00", index 8, template "p{0}" gives "p008"; string.Format throws
        /// FormatException if the template holds any other placeholder or an unescaped brace.
        /// </summary>
        public string FormatTemplate(int index, string template) {
            return string.Format(template, this.GetLeadingZeroes() + index.ToString());
        }
        /// <summary>
        /// Steps index up when isIncrementIfEquals is true, down otherwise; if the built URL equals
        /// the current page, ignoring case, it steps once more. E.g. index 5, template "p{0}", page
        /// "p6": Next builds "p6", matches, and goes to "p7".
        /// </summary>
        public void Navigate(ref int index, string template, bool isIncrementIfEquals) {
            string currentUrl = this.Explorer.LocationURL;
            // The prefix ++ or -- writes back through ref, so _CurrentIndex is changed before the
            // URL is built.
            string url        = this.FormatTemplate(index = isIncrementIfEquals ? ++index : --index, template);
            if(currentUrl.Equals(url, StringComparison.InvariantCultureIgnoreCase))
                url = this.FormatTemplate(index = isIncrementIfEquals ? ++index : --index, template);
            this.Navigate(url);
        }
        public void Navigate(string navigateUrl) {
            this.Navigate(navigateUrl, null);
        }
        /// <summary>
        /// Flags, post data and headers are passed as null; frame is passed through as the target.
        /// </summary>
        public void Navigate(string navigateUrl, object frame) {
            Object Flags     = null, PostData = null, Headers = null;
            this.Explorer.Navigate(navigateUrl, ref Flags, ref frame, ref PostData, ref Headers);
        }

        #region Events
        /// <summary>
        /// Without a template containing {0} the click only opens the config menu at the button's
        /// top-left corner.
        /// </summary>
        private void bnPrevious_Click(object sender, EventArgs e) {
            if(this.IsTemplateValid()) {
                this.Navigate(ref this._CurrentIndex, this.tsmiTemplate.Text, false);
                this.SetButtonsToolTips();
            } else
                this.cmsConfig.Show(this.bnPrevious, new System.Drawing.Point());
        }
        private void bnNext_Click(object sender, EventArgs e) {
            if(this.IsTemplateValid()) {
                this.Navigate(ref this._CurrentIndex, this.tsmiTemplate.Text, true);
                this.SetButtonsToolTips();
            } else
                this.cmsConfig.Show(this.bnNext, new System.Drawing.Point());
        }
        /// <summary>
        /// A non-numeric entry, including an empty box, is undone by restoring the last good index;
        /// setting Text re-enters this handler, which then parses. The caret is moved back one
        /// place to where the rejected character was typed.
        /// </summary>
        private void tsmiCurrentIndex_TextChanged(object sender, EventArgs e) {
            string value = this.tsmiCurrentIndex.Text;
            int t;
            if(Int32.TryParse(value, out t)) {
                this.CurrentIndex = t;
                this.SetButtonsToolTips();
            } else {
                int pos = this.tsmiCurrentIndex.SelectionStart;
                this.tsmiCurrentIndex.Text = this.CurrentIndex.ToString();
                if(pos > 0)
                    this.tsmiCurrentIndex.SelectionStart = pos - 1;
            }
        }
        /// <summary>
        /// The dialog is built from the current page URL; on OK its index and template replace the
        /// menu values and are saved at once.
        /// </summary>
        private void tsmiUseCurrentURI_Click(object sender, EventArgs e) {
            TemplateDlg dlg = new TemplateDlg(this.Explorer.LocationURL);
            if(dlg.ShowDialog() == DialogResult.OK) {
                this.tsmiCurrentIndex.Text = dlg.Index;
                this.tsmiTemplate.Text     = dlg.Uri;
                this.cmsConfig_Closed(sender, null);
            }
        }
        /// <summary>
        /// Turning Base64 detection on also turns double detection on; turning it off leaves double
        /// detection as it is.
        /// </summary>
        private void tsmiDetectFromBase64_Click(object sender, EventArgs e) {
            if(this.tsmiDetectBase64URI.Checked)
                this.tsmiDetectDoubleURI.Checked = this.tsmiDetectBase64URI.Checked;
            this.tsmiDetectDoubleURIs_Click(sender, e);
        }
        /// <summary>
        /// Shared by the double and Russian options, so each click saves the settings immediately.
        /// </summary>
        private void tsmiDetectDoubleURIs_Click(object sender, EventArgs e) {
            this.cmsConfig_Closed(sender, null);
        }
        private void cmsConfig_Opening(object sender, System.ComponentModel.CancelEventArgs e) {
            // Hides the "From Current URI" item when the browser has no location to build a
            // template from.
            this.tsmiUseCurrentURI.Visible = !String.IsNullOrEmpty(this.Explorer.LocationURL);
        }
        private void cmsConfig_Closed(object sender, ToolStripDropDownClosedEventArgs e) {
            // Writes only when some value differs from the stored one; style is always stored as
            // 0.
            if (this.Settings.Index != this.Index
                || this.Settings.Template != this.tsmiTemplate.Text
                || this.Settings.DetectDoubleURI != this.tsmiDetectDoubleURI.Checked
                || this.Settings.DetectBase64URI != this.tsmiDetectBase64URI.Checked
                || this.Settings.DetectRussianURI != this.tsmiDetectRussianURI.Checked)
                this.Settings.SaveParameters(0, this.Index, this.tsmiTemplate.Text, this.tsmiDetectDoubleURI.Checked, this.tsmiDetectBase64URI.Checked, this.tsmiDetectRussianURI.Checked);
        }
        #endregion
    }
}
