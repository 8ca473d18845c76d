using System;
using System.CodeDom.Compiler;
using System.Data;
using System.IO;

namespace ZendeRio.Bll {
    [GeneratedCode("ZendeRio", "1.0.0.0")]
    public abstract class BllBase<T, U> : IDisposable where T : DataSet, new() where U : DataRow {
        private readonly Object _lock;
        private readonly T _dataSet;
        private readonly int _tableId;
        private string _configFileName;

        public virtual string ConfigFileName {
            get { return this._configFileName; }
            set { this._configFileName = value; }
        }
        public T DataSet {
            get { return this._dataSet; }
        }
        public bool IsRowExists {
            get { return this.Table.Rows.Count > 0; }
        }
        public DataTable Table {
            get { return this.DataSet.Tables[this.TableId]; }
        }
        public virtual U Row {
            get {
                if (!this.IsRowExists)
                    return default(U);
                return this[0];
            }
        }
        public virtual U this[int index] {
            get {
                if (!this.IsRowExists)
                    return default(U);
                return (U)this.Table.Rows[index];
            }
        }

        protected int TableId {
            get { return this._tableId; }
        }

        protected BllBase(int tableId) : this(String.Empty, tableId) {
        }
        protected BllBase(string configFileName, int tableId) : this(configFileName, tableId, new T()) {
        }
        protected BllBase(string configFileName, int tableId, T dataSet) {
            this._lock = new Object();
            this._tableId = tableId;
            this._dataSet = dataSet;
            this._configFileName = configFileName;
            if(this.DataSet.Tables.Count <= this.TableId)
                throw new OverflowException("Table length is too big");
        }

        public virtual void Load() {
            lock(this._lock) {
                string path = this.GetConfigFilePath();
                if(File.Exists(path)) {
                    this.Clear();
                    this.DataSet.ReadXml(path, XmlReadMode.IgnoreSchema);
                }
            }
        }
        public virtual void Save() {
            string path = this.GetConfigFilePath();
            this.DataSet.WriteXml(path, XmlWriteMode.IgnoreSchema);
        }

        public void Clear() {
            foreach(DataTable table in this.DataSet.Tables)
                table.Rows.Clear();
        }
        public void ClearTable() {
            this.Table.Rows.Clear();
        }
        public virtual void Delete() {
            File.Delete(this.GetConfigFilePath());
        }

        protected virtual string GetConfigFilePath() {
            Type type = AppDomain.CurrentDomain.GetType();
            var pi    = type.GetProperty("BaseDirectory");
            string BaseDirectory = (pi == null) ? String.Empty : (string)pi.GetValue(AppDomain.CurrentDomain, null);
            if(this.ConfigFileName.StartsWith("~"))
                return Path.Combine(BaseDirectory, this.ConfigFileName.Remove(0, 2).Replace('/', '\\'));
            else if(Directory.Exists(Path.GetDirectoryName(this.ConfigFileName)))
                return this.ConfigFileName;
            return Path.Combine(BaseDirectory, this.ConfigFileName);
        }

        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        private void Dispose(bool isManaged) {
            if(isManaged && this._dataSet != null)
                this._dataSet.Dispose();
        }
    }
}
