/*
 * Turns a URI into a template by replacing one run of digits with "{0}" and keeping those digits
 * in Index. ShowDialog tries this itself and returns OK without showing the form when the text
 * holds exactly one digit run that parses as an int. Otherwise the user selects the digits,
 * Validating checks them and the OK click does the replacement.
 */
using System;
using System.Windows.Forms;

namespace ZendeRio.BHO
{
    public partial class TemplateDlg : Form
    {
        public string Index { get; private set; }
        public string Uri
        {
            get
            {
                return this.txtUri.Text;
            }
        }
        public TemplateDlg(string uri)
        {
            this.InitializeComponent();
            this.txtUri.Text = uri;
        }
        /// <summary>
        /// Example: "page/12/x" gives start 5 and end 7, so "12" is selected, Index becomes "12"
        /// and the text becomes "page/{0}/x". A second digit run, as in "a1b2", sets error, and the
        /// dialog opens with the first run selected.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            int start = -1;
            int end = -1;
            bool error = false;
            string text = this.txtUri.Text;
            for (int i = 0; i < text.Length; i++)
            {
                if (char.IsDigit(text[i]))
                {
                    if (start == -1)
                    {
                        start = i;
                    }
                    else if (end > -1)
                    {
                        error = true;
                    }
                    // A run that reaches the end of the text has no non-digit after it, so end is
                    // set to the text length here.
                    if (end == -1 && i + 1 == text.Length) end = i + 1;
                }
                else if (start > -1 && end == -1)
                {
                    end = i;
                }
            }
            if (start > -1 && end > start)
            {
                this.txtUri.Select(start, end - start);
            }
            if (!error && end > -1 && ParseSelectedText())
            {
                this.txtUri.SelectedText = "{0}";
                return DialogResult.OK;
            }
            return base.ShowDialog();
        }

        private bool ParseSelectedText()
        {
            int number = 0;
            bool result = false;
            // A digit run too long for an int fails here, so the dialog is shown.
            if (int.TryParse(this.txtUri.SelectedText, out number))
            {
                this.Index = this.txtUri.SelectedText;
                result = true;
            }
            return result;
        }

        private void txtUri_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!ParseSelectedText())
            {
                this.error.SetError(this.bnOk, ZendeRio.BHO.Properties.Resources.errInvalidDigit);
                e.Cancel = true;
            }
            else
            {
                this.error.Clear();
            }
        }

        private void bnOk_Click(object sender, EventArgs e)
        {
            this.txtUri.SelectedText = "{0}";
        }
    }
}
