/*
 * Defines a strongly typed DataSet with one table, Settings, of six columns whose rows come back
 * as SettingsRow objects. The constructor builds the table and adds it to Tables, so Settings is
 * table 0. The table's overrides of GetRowType and NewRowFromBuilder make every row it creates a
 * SettingsRow. That is what lets AddSettingsRow cast its result, and lets the row's read-only
 * properties cast each column by name.
 */
using System;
using System.Data;

namespace ZendeRio.BHO.Settings {
    /// <summary>
    /// Typed data set of the settings file: table 0, Settings, whose row holds the band's setup.
    /// WriteXml and ReadXml use the same table and column names, so a saved file reads back into a
    /// SettingsRow.
    /// </summary>
    public class SettingsDataSet : DataSet {
        private readonly SettingsDataTable _Settings;

        public SettingsDataTable Settings {
            get { return this._Settings; }
        }

        public SettingsDataSet() {
            this.DataSetName = "SettingsDataSet";
            this._Settings = new SettingsDataTable();
            this.Tables.Add(this._Settings);
        }

        public class SettingsDataTable : DataTable {
            public SettingsDataTable() : base("Settings") {
                // Columns must stay in the order AddSettingsRow passes its values, because
                // Rows.Add fills columns by position. If they are reordered, values land in the
                // wrong column, or the add fails on a type mismatch such as a string going into
                // the int Style column.
                this.Columns.Add("Style", typeof(int));
                this.Columns.Add("CurrentIndex", typeof(string));
                this.Columns.Add("UriTemplate", typeof(string));
                this.Columns.Add("DetectDoubleURI", typeof(bool));
                this.Columns.Add("DetectBase64URI", typeof(bool));
                this.Columns.Add("DetectRussianURI", typeof(bool));
            }

            public SettingsRow AddSettingsRow(int style, string currentIndex, string uriTemplate, bool detectDoubleURI, bool detectBase64URI, bool detectRussianURI) {
                return (SettingsRow)this.Rows.Add(style, currentIndex, uriTemplate, detectDoubleURI, detectBase64URI, detectRussianURI);
            }
            protected override Type GetRowType() {
                return typeof(SettingsRow);
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new SettingsRow(builder);
            }
        }

        public class SettingsRow : DataRow {
            internal SettingsRow(DataRowBuilder builder) : base(builder) {
            }

            public int Style {
                // Each getter casts the stored object directly. A column left as DBNull, for
                // example one absent from a file that was read in, throws InvalidCastException
                // instead of giving a default.
                get { return (int)this["Style"]; }
            }
            public string CurrentIndex {
                get { return (string)this["CurrentIndex"]; }
            }
            public string UriTemplate {
                get { return (string)this["UriTemplate"]; }
            }
            public bool DetectDoubleURI {
                get { return (bool)this["DetectDoubleURI"]; }
            }
            public bool DetectBase64URI {
                get { return (bool)this["DetectBase64URI"]; }
            }
            public bool DetectRussianURI {
                get { return (bool)this["DetectRussianURI"]; }
            }
        }
    }
}
