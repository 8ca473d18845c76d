/*
 * Keeps the pager's settings as a single row in table 0 of a DataSet, stored as XML in a folder
 * under the user's documents. The constructor loads the file if it exists, and each getter falls
 * back to a default when there is no row. SaveParameters empties the table before adding, so Row
 * always reads that single row.
 */
using System;
using System.IO;
using Microsoft.VisualBasic.FileIO;
using ZendeRio.BHO.Settings;
namespace ZendeRio.BHO {
    class SettingsBll : Bll.BllBase<SettingsDataSet, SettingsDataSet.SettingsRow> {
        /// <summary>
        /// Reading this creates the folder when missing; since the folder then exists, the base
        /// class uses the returned path as it is.
        /// </summary>
        public override string ConfigFileName {
            get { 
                string path = System.IO.Path.Combine(SpecialDirectories.MyDocuments, "ZendeRio.IEPager");
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                return System.IO.Path.Combine(path, "ZendeRio.IEPager.settings");
            }
        }

        public int Style {
            get {
                // With no row the style is 0.
                if (this.IsRowExists == false)
                    return 0;
                return this.Row.Style;
            }
        }
        public string Index {
            get {
                // With no row the index is "0", matching the box's own starting text.
                if (this.IsRowExists == false)
                    return "0";
                return this.Row.CurrentIndex;
            }
        }
        public string Template {
            get {
                if (this.IsRowExists == false)
                    return String.Empty;
                return this.Row.UriTemplate;
            }
        }
        public bool DetectDoubleURI {
            get {
                if (this.IsRowExists == false)
                    return false;
                return this.Row.DetectDoubleURI;
            }
        }
        public bool DetectBase64URI {
            get {
                if (this.IsRowExists == false)
                    return false;
                return this.Row.DetectBase64URI;
            }
        }
        public bool DetectRussianURI {
            get {
                if (this.IsRowExists == false)
                    return false;
                return this.Row.DetectRussianURI;
            }
        }

        /// <summary>
        /// Table 0 of SettingsDataSet is used; the base constructor throws OverflowException if the
        /// set has no such table.
        /// </summary>
        public SettingsBll()
            : base(0) {
            this.Load();
        }
        /// <summary>
        /// Clearing first keeps exactly one row, so the file is overwritten with only the new
        /// values.
        /// </summary>
        public void SaveParameters(int style, string index, string template, bool doubleUri, bool base64, bool russian) {
            this.ClearTable();
            this.DataSet.Settings.AddSettingsRow(style, index, template, doubleUri, base64, russian);
            this.Save();
        }
    }
}
