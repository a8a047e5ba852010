// Typed DataSet used by the AutoUpdate main window (TordarixUpdater).
// Written by hand in the style of a Visual Studio generated typed DataSet, with only the members
// the application uses: typed tables, typed rows, typed column accessors and row factories.
// There is no XML schema (.xsd) behind it and no XML schema serialization support.
namespace HOAutoUpdate2
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;

    /// <summary>
    /// Typed DataSet holding the lists shown and processed by HO AutoUpdate.
    /// Each table can also be used on its own, e.g. <c>new AutoUpdateCollection.UpdateListDataTable()</c>.
    /// </summary>
    public partial class AutoUpdateCollection : DataSet
    {
        /// <summary>
        /// Cached references to the five typed tables, so the properties below need no name lookup
        /// or cast. InitClass fills them when the set is built, and InitVars refills them from
        /// Tables by name after Clone. A table added to or removed from Tables by other means is
        /// not reflected here until InitVars runs again.
        /// </summary>
        private UpdateListDataTable tableUpdateList;
        private ThirdPartyFileListDataTable tableThirdPartyFileList;
        private ServicesDataTable tableServices;
        private RunningProcessesDataTable tableRunningProcesses;
        private FileListDataTable tableFileList;

        /// <summary>
        /// Builds a set that already holds all five empty tables, so callers can use UpdateList,
        /// Services and the others at once without adding any tables themselves.
        /// </summary>
        public AutoUpdateCollection()
        {
            // BeginInit and EndInit are the ISupportInitialize pair of DataSet, marking the set as
            // being initialized while InitClass adds its tables.
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        /// <summary>
        /// Returns the cached table. It is the same object found in Tables under the name
        /// "UpdateList", so rows added through either route land in one table.
        /// </summary>
        public UpdateListDataTable UpdateList
        {
            get { return this.tableUpdateList; }
        }

        public ThirdPartyFileListDataTable ThirdPartyFileList
        {
            get { return this.tableThirdPartyFileList; }
        }

        public ServicesDataTable Services
        {
            get { return this.tableServices; }
        }

        public RunningProcessesDataTable RunningProcesses
        {
            get { return this.tableRunningProcesses; }
        }

        public FileListDataTable FileList
        {
            get { return this.tableFileList; }
        }

        /// <summary>
        /// DataSet.Clone copies the structure (tables and columns) but no rows. InitVars then
        /// rebinds the copy's typed fields by table name so its properties return the clone's own
        /// tables.
        /// </summary>
        public override DataSet Clone()
        {
            AutoUpdateCollection cln = (AutoUpdateCollection)base.Clone();
            cln.InitVars();
            return cln;
        }

        /// <summary>
        /// Rebinds the table fields and, through each table's InitVars, the column fields of every
        /// table as well.
        /// </summary>
        internal void InitVars()
        {
            this.InitVars(true);
        }

        /// <summary>
        /// Looks each table up by the name its constructor gave it. A missing table leaves its
        /// field null and skips its column rebinding. A table of that name that is not of the typed
        /// class makes the cast throw InvalidCastException. With initTable false, only the five
        /// table fields are refreshed, and the column fields inside each table keep their current
        /// references.
        /// </summary>
        internal void InitVars(bool initTable)
        {
            this.tableUpdateList = ((UpdateListDataTable)(base.Tables["UpdateList"]));
            // The null check matters when no table of this name exists, because calling InitVars
            // on a null field would throw.
            if (initTable && this.tableUpdateList != null)
            {
                this.tableUpdateList.InitVars();
            }
            this.tableThirdPartyFileList = ((ThirdPartyFileListDataTable)(base.Tables["ThirdPartyFileList"]));
            if (initTable && this.tableThirdPartyFileList != null)
            {
                this.tableThirdPartyFileList.InitVars();
            }
            this.tableServices = ((ServicesDataTable)(base.Tables["Services"]));
            if (initTable && this.tableServices != null)
            {
                this.tableServices.InitVars();
            }
            this.tableRunningProcesses = ((RunningProcessesDataTable)(base.Tables["RunningProcesses"]));
            if (initTable && this.tableRunningProcesses != null)
            {
                this.tableRunningProcesses.InitVars();
            }
            this.tableFileList = ((FileListDataTable)(base.Tables["FileList"]));
            if (initTable && this.tableFileList != null)
            {
                this.tableFileList.InitVars();
            }
        }

        /// <summary>
        /// Creates and registers the five tables in a fixed order, so Tables[0] is UpdateList, then
        /// ThirdPartyFileList, Services, RunningProcesses and Tables[4] FileList. Anything reading
        /// Tables by index sees this order.
        /// </summary>
        private void InitClass()
        {
            // DataSetName becomes the root element name when the set is written as XML, and the
            // empty Prefix writes it without a namespace prefix.
            this.DataSetName = "AutoUpdateCollection";
            this.Prefix = "";
            // With EnforceConstraints on, any unique or foreign-key constraints on the tables are
            // checked as rows change. This method itself adds none.
            this.EnforceConstraints = true;
            // Each table's constructor names it and adds its columns before the table is placed in
            // Tables, so the set sees a complete table.
            this.tableUpdateList = new UpdateListDataTable();
            base.Tables.Add(this.tableUpdateList);
            this.tableThirdPartyFileList = new ThirdPartyFileListDataTable();
            base.Tables.Add(this.tableThirdPartyFileList);
            this.tableServices = new ServicesDataTable();
            base.Tables.Add(this.tableServices);
            this.tableRunningProcesses = new RunningProcessesDataTable();
            base.Tables.Add(this.tableRunningProcesses);
            this.tableFileList = new FileListDataTable();
            base.Tables.Add(this.tableFileList);
        }

        /// <summary>
        /// Database updates listed in the update list file (Tordarix.lst) that apply to this installation.
        /// </summary>
        public partial class UpdateListDataTable : DataTable, IEnumerable<UpdateListRow>
        {
            /// <summary>
            /// Cached column references used by the accessors below and by the typed properties of
            /// UpdateListRow. InitClass creates them and InitVars refreshes them by name after
            /// Clone.
            /// </summary>
            private DataColumn columnSelected;
            private DataColumn columnVersion;
            private DataColumn columnVersionDisplay;
            private DataColumn columnCP;
            private DataColumn columnDatabasePatchPresent;
            private DataColumn columnDatabasePatchPresentDisplay;
            private DataColumn columnFilePatchPresent;
            private DataColumn columnFilePatchPresentDisplay;
            private DataColumn columnReleaseDate;
            private DataColumn columnDescription;
            private DataColumn columnAutoUpdateVersion;
            private DataColumn columnReleaseNotes;
            private DataColumn columnWebCP;
            private DataColumn columnStatus;

            /// <summary>
            /// The TableName set here is the key the DataSet-level InitVars looks up, so renaming
            /// it means changing "UpdateList" there too. The name is set before the columns are
            /// added.
            /// </summary>
            public UpdateListDataTable()
            {
                this.TableName = "UpdateList";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// The column accessors let callers sort, filter or bind by DataColumn without spelling
            /// a name. Each returns the reference cached by InitClass or InitVars.
            /// </summary>
            public DataColumn SelectedColumn
            {
                get { return this.columnSelected; }
            }

            public DataColumn VersionColumn
            {
                get { return this.columnVersion; }
            }

            public DataColumn VersionDisplayColumn
            {
                get { return this.columnVersionDisplay; }
            }

            public DataColumn CPColumn
            {
                get { return this.columnCP; }
            }

            public DataColumn DatabasePatchPresentColumn
            {
                get { return this.columnDatabasePatchPresent; }
            }

            public DataColumn DatabasePatchPresentDisplayColumn
            {
                get { return this.columnDatabasePatchPresentDisplay; }
            }

            public DataColumn FilePatchPresentColumn
            {
                get { return this.columnFilePatchPresent; }
            }

            public DataColumn FilePatchPresentDisplayColumn
            {
                get { return this.columnFilePatchPresentDisplay; }
            }

            public DataColumn ReleaseDateColumn
            {
                get { return this.columnReleaseDate; }
            }

            public DataColumn DescriptionColumn
            {
                get { return this.columnDescription; }
            }

            public DataColumn AutoUpdateVersionColumn
            {
                get { return this.columnAutoUpdateVersion; }
            }

            public DataColumn ReleaseNotesColumn
            {
                get { return this.columnReleaseNotes; }
            }

            public DataColumn WebCPColumn
            {
                get { return this.columnWebCP; }
            }

            public DataColumn StatusColumn
            {
                get { return this.columnStatus; }
            }

            /// <summary>
            /// Counts only rows attached to the table. A row from NewUpdateListRow is not counted
            /// until AddUpdateListRow adds it, so Count moves from 0 to 1 only at that call. Rows
            /// marked deleted but not yet accepted stay in Rows and are still counted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Casts the row at the given position. An index outside 0 to Count-1 throws from the
            /// row collection.
            /// </summary>
            public UpdateListRow this[int index]
            {
                get { return ((UpdateListRow)(this.Rows[index])); }
            }

            /// <summary>
            /// The row should come from NewUpdateListRow of this same table. Rows.Add throws for a
            /// row that already belongs to a table. This table offers no positional overload, so
            /// rows are built with NewUpdateListRow, filled through their properties, then added
            /// here.
            /// </summary>
            public void AddUpdateListRow(UpdateListRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// NewRow goes through NewRowFromBuilder, so the result is an UpdateListRow and the
            /// cast holds. The row starts detached, with Selected 0 and Status "" from the column
            /// defaults and DBNull in the other twelve columns.
            /// </summary>
            public UpdateListRow NewUpdateListRow()
            {
                return ((UpdateListRow)(this.NewRow()));
            }

            /// <summary>
            /// As an iterator method, nothing runs until enumeration starts. Rows come back in the
            /// order of Rows, cast one by one, which lets the table be used directly in foreach and
            /// LINQ queries.
            /// </summary>
            public IEnumerator<UpdateListRow> GetEnumerator()
            {
                foreach (DataRow row in this.Rows)
                {
                    yield return ((UpdateListRow)(row));
                }
            }

            /// <summary>
            /// The non-generic form returns the generic iterator, so both interfaces yield the same
            /// sequence.
            /// </summary>
            IEnumerator IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }

            /// <summary>
            /// DataTable.Clone copies the columns but no rows into a new instance obtained from
            /// CreateInstance. InitVars then points the cached column fields at the clone's own
            /// columns.
            /// </summary>
            public override DataTable Clone()
            {
                UpdateListDataTable cln = ((UpdateListDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            /// <summary>
            /// DataTable's Clone and Copy obtain their new object from here, which is why the
            /// result can be cast back to UpdateListDataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new UpdateListDataTable();
            }

            /// <summary>
            /// Looks columns up by the exact names used in InitClass. A name that does not match
            /// leaves its field null, and every accessor and row property using that field then
            /// fails.
            /// </summary>
            internal void InitVars()
            {
                this.columnSelected = base.Columns["Selected"];
                this.columnVersion = base.Columns["Version"];
                this.columnVersionDisplay = base.Columns["VersionDisplay"];
                this.columnCP = base.Columns["CP"];
                this.columnDatabasePatchPresent = base.Columns["DatabasePatchPresent"];
                this.columnDatabasePatchPresentDisplay = base.Columns["DatabasePatchPresentDisplay"];
                this.columnFilePatchPresent = base.Columns["FilePatchPresent"];
                this.columnFilePatchPresentDisplay = base.Columns["FilePatchPresentDisplay"];
                this.columnReleaseDate = base.Columns["ReleaseDate"];
                this.columnDescription = base.Columns["Description"];
                this.columnAutoUpdateVersion = base.Columns["AutoUpdateVersion"];
                this.columnReleaseNotes = base.Columns["ReleaseNotes"];
                this.columnWebCP = base.Columns["WebCP"];
                this.columnStatus = base.Columns["Status"];
            }

            /// <summary>
            /// Columns are added in the order that fixes their positions in ItemArray. The null
            /// third argument means no expression, so each Display column holds only what is stored
            /// in it and does not follow its paired value column. MappingType.Element writes each
            /// column as a child element in XML.
            /// </summary>
            private void InitClass()
            {
                this.columnSelected = new DataColumn("Selected", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnSelected);
                this.columnVersion = new DataColumn("Version", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnVersion);
                this.columnVersionDisplay = new DataColumn("VersionDisplay", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnVersionDisplay);
                this.columnCP = new DataColumn("CP", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnCP);
                this.columnDatabasePatchPresent = new DataColumn("DatabasePatchPresent", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnDatabasePatchPresent);
                this.columnDatabasePatchPresentDisplay = new DataColumn("DatabasePatchPresentDisplay", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnDatabasePatchPresentDisplay);
                this.columnFilePatchPresent = new DataColumn("FilePatchPresent", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnFilePatchPresent);
                this.columnFilePatchPresentDisplay = new DataColumn("FilePatchPresentDisplay", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnFilePatchPresentDisplay);
                this.columnReleaseDate = new DataColumn("ReleaseDate", typeof(DateTime), null, MappingType.Element);
                base.Columns.Add(this.columnReleaseDate);
                this.columnDescription = new DataColumn("Description", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnDescription);
                this.columnAutoUpdateVersion = new DataColumn("AutoUpdateVersion", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnAutoUpdateVersion);
                this.columnReleaseNotes = new DataColumn("ReleaseNotes", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnReleaseNotes);
                this.columnWebCP = new DataColumn("WebCP", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnWebCP);
                this.columnStatus = new DataColumn("Status", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnStatus);
                // NewRow puts these defaults in a fresh row, so Selected reads 0 and Status reads
                // "" without being set. Getters for the other columns throw until their column is
                // written.
                this.columnSelected.DefaultValue = ((int)(0));
                this.columnStatus.DefaultValue = ((string)(""));
            }

            /// <summary>
            /// DataTable calls this whenever it creates a row, so the rows this table creates are
            /// UpdateListRow objects.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new UpdateListRow(builder);
            }

            /// <summary>
            /// System.Data uses this type when it builds row arrays for the table, such as those
            /// returned by Select, so they carry UpdateListRow as their element type.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(UpdateListRow);
            }
        }

        /// <summary>
        /// Dependency (third party) files listed in ThirdPartyAssemblies.lst that need to be downloaded.
        /// </summary>
        public partial class ThirdPartyFileListDataTable : DataTable, IEnumerable<ThirdPartyFileListRow>
        {
            /// <summary>
            /// Fields for the six columns. Their order matches the positional overload of
            /// AddThirdPartyFileListRow.
            /// </summary>
            private DataColumn columnName;
            private DataColumn columnCreatedOn;
            private DataColumn columnLastModifiedOn;
            private DataColumn columnSize;
            private DataColumn columnStatus;
            private DataColumn columnSizeDisplay;

            /// <summary>
            /// "ThirdPartyFileList" is the key the DataSet-level InitVars uses to find this table
            /// again after Clone.
            /// </summary>
            public ThirdPartyFileListDataTable()
            {
                this.TableName = "ThirdPartyFileList";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn NameColumn
            {
                get { return this.columnName; }
            }

            public DataColumn CreatedOnColumn
            {
                get { return this.columnCreatedOn; }
            }

            public DataColumn LastModifiedOnColumn
            {
                get { return this.columnLastModifiedOn; }
            }

            public DataColumn SizeColumn
            {
                get { return this.columnSize; }
            }

            public DataColumn StatusColumn
            {
                get { return this.columnStatus; }
            }

            public DataColumn SizeDisplayColumn
            {
                get { return this.columnSizeDisplay; }
            }

            /// <summary>
            /// Counts attached rows only. Rows from NewThirdPartyFileListRow count once they are
            /// added.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public ThirdPartyFileListRow this[int index]
            {
                get { return ((ThirdPartyFileListRow)(this.Rows[index])); }
            }

            /// <summary>
            /// Attaches a row created by NewThirdPartyFileListRow. Rows.Add throws if the row
            /// already belongs to a table.
            /// </summary>
            public void AddThirdPartyFileListRow(ThirdPartyFileListRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Builds, fills and attaches a row in one call. Values are assigned through ItemArray
            /// by position, so their order must match InitClass: Name, CreatedOn, LastModifiedOn,
            /// Size, Status, SizeDisplay. For example ("a.dll", created, modified, 2048, "", "2
            /// KB") stores 2048 in Size and "2 KB" in SizeDisplay. Nothing here derives one value
            /// from the other.
            /// </summary>
            public ThirdPartyFileListRow AddThirdPartyFileListRow(string name, DateTime createdOn, DateTime lastModifiedOn, long size, string status, string sizeDisplay)
            {
                ThirdPartyFileListRow rowThirdPartyFileListRow = ((ThirdPartyFileListRow)(this.NewRow()));
                // The size parameter is a long, matching the long type of the Size column.
                object[] columnValuesArray = new object[] { name, createdOn, lastModifiedOn, size, status, sizeDisplay };
                rowThirdPartyFileListRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowThirdPartyFileListRow);
                return rowThirdPartyFileListRow;
            }

            /// <summary>
            /// The row is detached, with Status "" from its default and DBNull in the other five
            /// columns, until its properties are set and it is added.
            /// </summary>
            public ThirdPartyFileListRow NewThirdPartyFileListRow()
            {
                return ((ThirdPartyFileListRow)(this.NewRow()));
            }

            /// <summary>
            /// Yields the attached rows lazily in collection order, each cast to
            /// ThirdPartyFileListRow.
            /// </summary>
            public IEnumerator<ThirdPartyFileListRow> GetEnumerator()
            {
                foreach (DataRow row in this.Rows)
                {
                    yield return ((ThirdPartyFileListRow)(row));
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }

            /// <summary>
            /// Copies the columns without rows, then rebinds the column fields to the clone's own
            /// columns.
            /// </summary>
            public override DataTable Clone()
            {
                ThirdPartyFileListDataTable cln = ((ThirdPartyFileListDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            /// <summary>
            /// Used by DataTable's Clone and Copy, so the cast in Clone succeeds.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new ThirdPartyFileListDataTable();
            }

            /// <summary>
            /// The names must match InitClass exactly, or the corresponding field becomes null.
            /// </summary>
            internal void InitVars()
            {
                this.columnName = base.Columns["Name"];
                this.columnCreatedOn = base.Columns["CreatedOn"];
                this.columnLastModifiedOn = base.Columns["LastModifiedOn"];
                this.columnSize = base.Columns["Size"];
                this.columnStatus = base.Columns["Status"];
                this.columnSizeDisplay = base.Columns["SizeDisplay"];
            }

            /// <summary>
            /// The Size column is typed long, so sizes above the int range fit. None of these
            /// columns has an expression, so SizeDisplay is stored, not computed.
            /// </summary>
            private void InitClass()
            {
                this.columnName = new DataColumn("Name", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnName);
                this.columnCreatedOn = new DataColumn("CreatedOn", typeof(DateTime), null, MappingType.Element);
                base.Columns.Add(this.columnCreatedOn);
                this.columnLastModifiedOn = new DataColumn("LastModifiedOn", typeof(DateTime), null, MappingType.Element);
                base.Columns.Add(this.columnLastModifiedOn);
                this.columnSize = new DataColumn("Size", typeof(long), null, MappingType.Element);
                base.Columns.Add(this.columnSize);
                this.columnStatus = new DataColumn("Status", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnStatus);
                this.columnSizeDisplay = new DataColumn("SizeDisplay", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnSizeDisplay);
                // Only Status gets a default, "", so a fresh row reads it without throwing. Name,
                // the dates, Size and SizeDisplay start as DBNull.
                this.columnStatus.DefaultValue = ((string)(""));
            }

            /// <summary>
            /// Every row this table creates is a ThirdPartyFileListRow, which the casts in the
            /// indexer and iterator rely on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ThirdPartyFileListRow(builder);
            }

            /// <summary>
            /// Gives row arrays built for this table, such as Select results, the
            /// ThirdPartyFileListRow element type.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(ThirdPartyFileListRow);
            }
        }

        /// <summary>
        /// TORDARIX windows services installed on this machine.
        /// </summary>
        public partial class ServicesDataTable : DataTable, IEnumerable<ServicesRow>
        {
            /// <summary>
            /// Cached references for the four Services columns, read by the accessors and by
            /// ServicesRow.
            /// </summary>
            private DataColumn columnSelected;
            private DataColumn columnServiceName;
            private DataColumn columnDisplayName;
            private DataColumn columnStatus;

            /// <summary>
            /// The "Services" name is the key the DataSet-level InitVars looks up.
            /// </summary>
            public ServicesDataTable()
            {
                this.TableName = "Services";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn SelectedColumn
            {
                get { return this.columnSelected; }
            }

            public DataColumn ServiceNameColumn
            {
                get { return this.columnServiceName; }
            }

            public DataColumn DisplayNameColumn
            {
                get { return this.columnDisplayName; }
            }

            public DataColumn StatusColumn
            {
                get { return this.columnStatus; }
            }

            /// <summary>
            /// Counts attached rows, including rows marked deleted but not yet accepted.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public ServicesRow this[int index]
            {
                get { return ((ServicesRow)(this.Rows[index])); }
            }

            /// <summary>
            /// Like UpdateList, this table has no positional add. Rows come from NewServicesRow,
            /// are filled by property, then attached here.
            /// </summary>
            public void AddServicesRow(ServicesRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// The new row has Selected 0 and Status "" from the defaults, with ServiceName and
            /// DisplayName DBNull until set.
            /// </summary>
            public ServicesRow NewServicesRow()
            {
                return ((ServicesRow)(this.NewRow()));
            }

            /// <summary>
            /// Lazy iterator over the attached rows in collection order.
            /// </summary>
            public IEnumerator<ServicesRow> GetEnumerator()
            {
                foreach (DataRow row in this.Rows)
                {
                    yield return ((ServicesRow)(row));
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }

            /// <summary>
            /// Structure-only copy whose column fields are rebound to the clone's columns.
            /// </summary>
            public override DataTable Clone()
            {
                ServicesDataTable cln = ((ServicesDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            /// <summary>
            /// Supplies the typed instance that Clone and Copy fill.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new ServicesDataTable();
            }

            /// <summary>
            /// Name lookups must match InitClass, or the field is left null.
            /// </summary>
            internal void InitVars()
            {
                this.columnSelected = base.Columns["Selected"];
                this.columnServiceName = base.Columns["ServiceName"];
                this.columnDisplayName = base.Columns["DisplayName"];
                this.columnStatus = base.Columns["Status"];
            }

            /// <summary>
            /// The four columns are added in the order Selected, ServiceName, DisplayName, Status,
            /// which is their ItemArray order.
            /// </summary>
            private void InitClass()
            {
                this.columnSelected = new DataColumn("Selected", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnSelected);
                this.columnServiceName = new DataColumn("ServiceName", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnServiceName);
                this.columnDisplayName = new DataColumn("DisplayName", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnDisplayName);
                this.columnStatus = new DataColumn("Status", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnStatus);
                // Selected defaults to 0 and Status to "", so a new row has these readable values
                // before anything is written.
                this.columnSelected.DefaultValue = ((int)(0));
                this.columnStatus.DefaultValue = ((string)(""));
            }

            /// <summary>
            /// Ensures every row created by this table is a ServicesRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ServicesRow(builder);
            }

            /// <summary>
            /// Gives row arrays for this table, such as Select results, the ServicesRow element
            /// type.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(ServicesRow);
            }
        }

        /// <summary>
        /// Running processes that depend on TORDARIX files.
        /// </summary>
        public partial class RunningProcessesDataTable : DataTable, IEnumerable<RunningProcessesRow>
        {
            /// <summary>
            /// Cached column references for RunningProcesses, read by the accessors and by
            /// RunningProcessesRow.
            /// </summary>
            private DataColumn columnProcessId;
            private DataColumn columnProcessName;
            private DataColumn columnProcessNameDisplay;
            private DataColumn columnUser;

            /// <summary>
            /// "RunningProcesses" is the name the DataSet-level InitVars finds this table by.
            /// </summary>
            public RunningProcessesDataTable()
            {
                this.TableName = "RunningProcesses";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn ProcessIdColumn
            {
                get { return this.columnProcessId; }
            }

            public DataColumn ProcessNameColumn
            {
                get { return this.columnProcessName; }
            }

            public DataColumn ProcessNameDisplayColumn
            {
                get { return this.columnProcessNameDisplay; }
            }

            public DataColumn UserColumn
            {
                get { return this.columnUser; }
            }

            /// <summary>
            /// Counts attached rows only.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public RunningProcessesRow this[int index]
            {
                get { return ((RunningProcessesRow)(this.Rows[index])); }
            }

            /// <summary>
            /// Attaches a row from NewRunningProcessesRow. Rows.Add throws if the row is already in
            /// a table.
            /// </summary>
            public void AddRunningProcessesRow(RunningProcessesRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Creates, fills by position and attaches a row. The argument order must match
            /// InitClass: ProcessId, ProcessName, ProcessNameDisplay, User. This table has no
            /// column defaults, so this overload is how all four values get set at once.
            /// </summary>
            public RunningProcessesRow AddRunningProcessesRow(int processId, string processName, string processNameDisplay, string user)
            {
                RunningProcessesRow rowRunningProcessesRow = ((RunningProcessesRow)(this.NewRow()));
                object[] columnValuesArray = new object[] { processId, processName, processNameDisplay, user };
                rowRunningProcessesRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowRunningProcessesRow);
                return rowRunningProcessesRow;
            }

            /// <summary>
            /// This table has no defaults, so every property of the returned row throws
            /// StrongTypingException until its column is assigned.
            /// </summary>
            public RunningProcessesRow NewRunningProcessesRow()
            {
                return ((RunningProcessesRow)(this.NewRow()));
            }

            /// <summary>
            /// Lazy iterator yielding attached rows in collection order.
            /// </summary>
            public IEnumerator<RunningProcessesRow> GetEnumerator()
            {
                foreach (DataRow row in this.Rows)
                {
                    yield return ((RunningProcessesRow)(row));
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }

            /// <summary>
            /// Structure-only copy. InitVars rebinds the four column fields to the clone.
            /// </summary>
            public override DataTable Clone()
            {
                RunningProcessesDataTable cln = ((RunningProcessesDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            /// <summary>
            /// Supplies the typed instance used by Clone and Copy.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new RunningProcessesDataTable();
            }

            /// <summary>
            /// Name lookups must match InitClass, or the field is left null.
            /// </summary>
            internal void InitVars()
            {
                this.columnProcessId = base.Columns["ProcessId"];
                this.columnProcessName = base.Columns["ProcessName"];
                this.columnProcessNameDisplay = base.Columns["ProcessNameDisplay"];
                this.columnUser = base.Columns["User"];
            }

            /// <summary>
            /// ProcessId is an int column. None of the four columns has a default or an expression.
            /// </summary>
            private void InitClass()
            {
                this.columnProcessId = new DataColumn("ProcessId", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnProcessId);
                this.columnProcessName = new DataColumn("ProcessName", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnProcessName);
                this.columnProcessNameDisplay = new DataColumn("ProcessNameDisplay", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnProcessNameDisplay);
                this.columnUser = new DataColumn("User", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnUser);
            }

            /// <summary>
            /// Ensures every row created here is a RunningProcessesRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new RunningProcessesRow(builder);
            }

            /// <summary>
            /// Gives row arrays for this table the RunningProcessesRow element type.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(RunningProcessesRow);
            }
        }

        /// <summary>
        /// Files present in the application folder.
        /// </summary>
        public partial class FileListDataTable : DataTable, IEnumerable<FileListRow>
        {
            /// <summary>
            /// Cached references for the four FileList columns.
            /// </summary>
            private DataColumn columnName;
            private DataColumn columnFolder;
            private DataColumn columnCreatedOn;
            private DataColumn columnLastModifiedOn;

            /// <summary>
            /// "FileList" is the lookup key used by the DataSet-level InitVars.
            /// </summary>
            public FileListDataTable()
            {
                this.TableName = "FileList";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn NameColumn
            {
                get { return this.columnName; }
            }

            public DataColumn FolderColumn
            {
                get { return this.columnFolder; }
            }

            public DataColumn CreatedOnColumn
            {
                get { return this.columnCreatedOn; }
            }

            public DataColumn LastModifiedOnColumn
            {
                get { return this.columnLastModifiedOn; }
            }

            /// <summary>
            /// Counts attached rows only.
            /// </summary>
            public int Count
            {
                get { return this.Rows.Count; }
            }

            public FileListRow this[int index]
            {
                get { return ((FileListRow)(this.Rows[index])); }
            }

            /// <summary>
            /// Attaches a row from NewFileListRow. Rows.Add throws if the row already belongs to a
            /// table.
            /// </summary>
            public void AddFileListRow(FileListRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Sets values by position through ItemArray in the order Name, Folder, CreatedOn,
            /// LastModifiedOn, then attaches the row and returns it.
            /// </summary>
            public FileListRow AddFileListRow(string name, string folder, DateTime createdOn, DateTime lastModifiedOn)
            {
                FileListRow rowFileListRow = ((FileListRow)(this.NewRow()));
                object[] columnValuesArray = new object[] { name, folder, createdOn, lastModifiedOn };
                rowFileListRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowFileListRow);
                return rowFileListRow;
            }

            /// <summary>
            /// No column here has a default, so the new row is DBNull throughout until its
            /// properties are set.
            /// </summary>
            public FileListRow NewFileListRow()
            {
                return ((FileListRow)(this.NewRow()));
            }

            /// <summary>
            /// Lazy iterator yielding attached rows in collection order, cast to FileListRow.
            /// </summary>
            public IEnumerator<FileListRow> GetEnumerator()
            {
                foreach (DataRow row in this.Rows)
                {
                    yield return ((FileListRow)(row));
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }

            /// <summary>
            /// Structure-only copy. InitVars rebinds the column fields to the clone.
            /// </summary>
            public override DataTable Clone()
            {
                FileListDataTable cln = ((FileListDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            /// <summary>
            /// Supplies the typed instance used by Clone and Copy.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new FileListDataTable();
            }

            /// <summary>
            /// Name lookups must match InitClass, or the field is left null.
            /// </summary>
            internal void InitVars()
            {
                this.columnName = base.Columns["Name"];
                this.columnFolder = base.Columns["Folder"];
                this.columnCreatedOn = base.Columns["CreatedOn"];
                this.columnLastModifiedOn = base.Columns["LastModifiedOn"];
            }

            /// <summary>
            /// Name and Folder are stored as separate string columns, and both dates are typed
            /// DateTime.
            /// </summary>
            private void InitClass()
            {
                this.columnName = new DataColumn("Name", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnName);
                this.columnFolder = new DataColumn("Folder", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnFolder);
                this.columnCreatedOn = new DataColumn("CreatedOn", typeof(DateTime), null, MappingType.Element);
                base.Columns.Add(this.columnCreatedOn);
                this.columnLastModifiedOn = new DataColumn("LastModifiedOn", typeof(DateTime), null, MappingType.Element);
                base.Columns.Add(this.columnLastModifiedOn);
            }

            /// <summary>
            /// Ensures every row created here is a FileListRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FileListRow(builder);
            }

            /// <summary>
            /// Gives row arrays for this table the FileListRow element type.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(FileListRow);
            }
        }

        /// <summary>
        /// Row of the UpdateList table.
        /// </summary>
        public partial class UpdateListRow : DataRow
        {
            /// <summary>
            /// The owning table, cached so each property reaches its column without a lookup.
            /// </summary>
            private UpdateListDataTable tableUpdateList;

            /// <summary>
            /// Reached only through the table's NewRowFromBuilder. The builder has already tied the
            /// row to its table, so Table is set and the cast holds.
            /// </summary>
            internal UpdateListRow(DataRowBuilder rb) : base(rb)
            {
                this.tableUpdateList = ((UpdateListDataTable)(this.Table));
            }

            /// <summary>
            /// Reads 0 on a new row because the column defaults to 0.
            /// </summary>
            public int Selected
            {
                get
                {
                    // The column is typed int, so the cast fails only when the cell holds DBNull.
                    // That InvalidCastException is rethrown as StrongTypingException naming the
                    // column and table.
                    try { return ((int)(this[this.tableUpdateList.SelectedColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'Selected' in table 'UpdateList' is DBNull.", e); }
                }
                // Writes through the DataRow indexer, which converts the value to the column type
                // and raises the table's column change events.
                set { this[this.tableUpdateList.SelectedColumn] = value; }
            }

            public string Version
            {
                get
                {
                    // On a fresh row Version is DBNull, so this getter throws
                    // StrongTypingException until Version is set. DataRow.IsNull(VersionColumn)
                    // tests for that without the exception.
                    try { return ((string)(this[this.tableUpdateList.VersionColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'Version' in table 'UpdateList' is DBNull.", e); }
                }
                set { this[this.tableUpdateList.VersionColumn] = value; }
            }

            public string VersionDisplay
            {
                get
                {
                    try { return ((string)(this[this.tableUpdateList.VersionDisplayColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'VersionDisplay' in table 'UpdateList' is DBNull.", e); }
                }
                set { this[this.tableUpdateList.VersionDisplayColumn] = value; }
            }

            public string CP
            {
                get
                {
                    try { return ((string)(this[this.tableUpdateList.CPColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'CP' in table 'UpdateList' is DBNull.", e); }
                }
                set { this[this.tableUpdateList.CPColumn] = value; }
            }

            public int DatabasePatchPresent
            {
                get
                {
                    // DatabasePatchPresent has no default, unlike Selected, so it throws until
                    // written. Its Display companion is a separate column that must be set on its
                    // own.
                    try { return ((int)(this[this.tableUpdateList.DatabasePatchPresentColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'DatabasePatchPresent' in table 'UpdateList' is DBNull.", e); }
                }
                set { this[this.tableUpdateList.DatabasePatchPresentColumn] = value; }
            }

            public string DatabasePatchPresentDisplay
            {
                get
                {
                    try { return ((string)(this[this.tableUpdateList.DatabasePatchPresentDisplayColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'DatabasePatchPresentDisplay' in table 'UpdateList' is DBNull.", e); }
                }
                set { this[this.tableUpdateList.DatabasePatchPresentDisplayColumn] = value; }
            }

            public int FilePatchPresent
            {
                get
                {
                    try { return ((int)(this[this.tableUpdateList.FilePatchPresentColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'FilePatchPresent' in table 'UpdateList' is DBNull.", e); }
                }
                set { this[this.tableUpdateList.FilePatchPresentColumn] = value; }
            }

            public string FilePatchPresentDisplay
            {
                get
                {
                    try { return ((string)(this[this.tableUpdateList.FilePatchPresentDisplayColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'FilePatchPresentDisplay' in table 'UpdateList' is DBNull.", e); }
                }
                set { this[this.tableUpdateList.FilePatchPresentDisplayColumn] = value; }
            }

            public DateTime ReleaseDate
            {
                get
                {
                    // ReleaseDate is a DateTime column, so only DBNull reaches the catch.
                    try { return ((DateTime)(this[this.tableUpdateList.ReleaseDateColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'ReleaseDate' in table 'UpdateList' is DBNull.", e); }
                }
                set { this[this.tableUpdateList.ReleaseDateColumn] = value; }
            }

            public string Description
            {
                get
                {
                    try { return ((string)(this[this.tableUpdateList.DescriptionColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'Description' in table 'UpdateList' is DBNull.", e); }
                }
                set { this[this.tableUpdateList.DescriptionColumn] = value; }
            }

            public string AutoUpdateVersion
            {
                get
                {
                    try { return ((string)(this[this.tableUpdateList.AutoUpdateVersionColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'AutoUpdateVersion' in table 'UpdateList' is DBNull.", e); }
                }
                set { this[this.tableUpdateList.AutoUpdateVersionColumn] = value; }
            }

            public string ReleaseNotes
            {
                get
                {
                    try { return ((string)(this[this.tableUpdateList.ReleaseNotesColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'ReleaseNotes' in table 'UpdateList' is DBNull.", e); }
                }
                set { this[this.tableUpdateList.ReleaseNotesColumn] = value; }
            }

            public string WebCP
            {
                get
                {
                    try { return ((string)(this[this.tableUpdateList.WebCPColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'WebCP' in table 'UpdateList' is DBNull.", e); }
                }
                set { this[this.tableUpdateList.WebCPColumn] = value; }
            }

            public string Status
            {
                get
                {
                    // Status reads "" on a fresh row thanks to the column default, so this getter
                    // throws only if DBNull is stored explicitly.
                    try { return ((string)(this[this.tableUpdateList.StatusColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'Status' in table 'UpdateList' is DBNull.", e); }
                }
                set { this[this.tableUpdateList.StatusColumn] = value; }
            }
        }

        /// <summary>
        /// Row of the ThirdPartyFileList table.
        /// </summary>
        public partial class ThirdPartyFileListRow : DataRow
        {
            /// <summary>
            /// The owning table, cached at construction for the property accessors.
            /// </summary>
            private ThirdPartyFileListDataTable tableThirdPartyFileList;

            /// <summary>
            /// Created only through ThirdPartyFileListDataTable.NewRowFromBuilder, so Table is of
            /// that type.
            /// </summary>
            internal ThirdPartyFileListRow(DataRowBuilder rb) : base(rb)
            {
                this.tableThirdPartyFileList = ((ThirdPartyFileListDataTable)(this.Table));
            }

            public string Name
            {
                get
                {
                    // Name has no default, so the getter throws StrongTypingException on a row
                    // from NewThirdPartyFileListRow until Name is set.
                    try { return ((string)(this[this.tableThirdPartyFileList.NameColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'Name' in table 'ThirdPartyFileList' is DBNull.", e); }
                }
                set { this[this.tableThirdPartyFileList.NameColumn] = value; }
            }

            public DateTime CreatedOn
            {
                get
                {
                    try { return ((DateTime)(this[this.tableThirdPartyFileList.CreatedOnColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'CreatedOn' in table 'ThirdPartyFileList' is DBNull.", e); }
                }
                set { this[this.tableThirdPartyFileList.CreatedOnColumn] = value; }
            }

            public DateTime LastModifiedOn
            {
                get
                {
                    try { return ((DateTime)(this[this.tableThirdPartyFileList.LastModifiedOnColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'LastModifiedOn' in table 'ThirdPartyFileList' is DBNull.", e); }
                }
                set { this[this.tableThirdPartyFileList.LastModifiedOnColumn] = value; }
            }

            public long Size
            {
                get
                {
                    // Size is a long column, so the unboxing cast matches and only DBNull reaches
                    // the catch.
                    try { return ((long)(this[this.tableThirdPartyFileList.SizeColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'Size' in table 'ThirdPartyFileList' is DBNull.", e); }
                }
                set { this[this.tableThirdPartyFileList.SizeColumn] = value; }
            }

            public string Status
            {
                get
                {
                    // Status defaults to "", so it is readable on a new row.
                    try { return ((string)(this[this.tableThirdPartyFileList.StatusColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'Status' in table 'ThirdPartyFileList' is DBNull.", e); }
                }
                set { this[this.tableThirdPartyFileList.StatusColumn] = value; }
            }

            public string SizeDisplay
            {
                get
                {
                    try { return ((string)(this[this.tableThirdPartyFileList.SizeDisplayColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'SizeDisplay' in table 'ThirdPartyFileList' is DBNull.", e); }
                }
                set { this[this.tableThirdPartyFileList.SizeDisplayColumn] = value; }
            }
        }

        /// <summary>
        /// Row of the Services table.
        /// </summary>
        public partial class ServicesRow : DataRow
        {
            /// <summary>
            /// The owning ServicesDataTable, cached for the accessors.
            /// </summary>
            private ServicesDataTable tableServices;

            /// <summary>
            /// Only reached through ServicesDataTable.NewRowFromBuilder, so the cast holds.
            /// </summary>
            internal ServicesRow(DataRowBuilder rb) : base(rb)
            {
                this.tableServices = ((ServicesDataTable)(this.Table));
            }

            public int Selected
            {
                get
                {
                    // Selected defaults to 0, so a new row reads 0 here.
                    try { return ((int)(this[this.tableServices.SelectedColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'Selected' in table 'Services' is DBNull.", e); }
                }
                set { this[this.tableServices.SelectedColumn] = value; }
            }

            public string ServiceName
            {
                get
                {
                    // ServiceName has no default and throws StrongTypingException until assigned.
                    try { return ((string)(this[this.tableServices.ServiceNameColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'ServiceName' in table 'Services' is DBNull.", e); }
                }
                set { this[this.tableServices.ServiceNameColumn] = value; }
            }

            public string DisplayName
            {
                get
                {
                    try { return ((string)(this[this.tableServices.DisplayNameColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'DisplayName' in table 'Services' is DBNull.", e); }
                }
                set { this[this.tableServices.DisplayNameColumn] = value; }
            }

            public string Status
            {
                get
                {
                    // Status defaults to "" and reads without throwing on a new row.
                    try { return ((string)(this[this.tableServices.StatusColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'Status' in table 'Services' is DBNull.", e); }
                }
                set { this[this.tableServices.StatusColumn] = value; }
            }
        }

        /// <summary>
        /// Row of the RunningProcesses table.
        /// </summary>
        public partial class RunningProcessesRow : DataRow
        {
            /// <summary>
            /// The owning RunningProcessesDataTable, cached for the accessors.
            /// </summary>
            private RunningProcessesDataTable tableRunningProcesses;

            /// <summary>
            /// Only reached through RunningProcessesDataTable.NewRowFromBuilder, so the cast holds.
            /// </summary>
            internal RunningProcessesRow(DataRowBuilder rb) : base(rb)
            {
                this.tableRunningProcesses = ((RunningProcessesDataTable)(this.Table));
            }

            public int ProcessId
            {
                get
                {
                    // With no default, ProcessId throws on a row from NewRunningProcessesRow until
                    // set. AddRunningProcessesRow fills it, so rows from that overload read
                    // without throwing.
                    try { return ((int)(this[this.tableRunningProcesses.ProcessIdColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'ProcessId' in table 'RunningProcesses' is DBNull.", e); }
                }
                set { this[this.tableRunningProcesses.ProcessIdColumn] = value; }
            }

            public string ProcessName
            {
                get
                {
                    try { return ((string)(this[this.tableRunningProcesses.ProcessNameColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'ProcessName' in table 'RunningProcesses' is DBNull.", e); }
                }
                set { this[this.tableRunningProcesses.ProcessNameColumn] = value; }
            }

            public string ProcessNameDisplay
            {
                get
                {
                    try { return ((string)(this[this.tableRunningProcesses.ProcessNameDisplayColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'ProcessNameDisplay' in table 'RunningProcesses' is DBNull.", e); }
                }
                set { this[this.tableRunningProcesses.ProcessNameDisplayColumn] = value; }
            }

            public string User
            {
                get
                {
                    // User has no default, so it reads only after assignment or after the
                    // positional add.
                    try { return ((string)(this[this.tableRunningProcesses.UserColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'User' in table 'RunningProcesses' is DBNull.", e); }
                }
                set { this[this.tableRunningProcesses.UserColumn] = value; }
            }
        }

        /// <summary>
        /// Row of the FileList table.
        /// </summary>
        public partial class FileListRow : DataRow
        {
            /// <summary>
            /// The owning FileListDataTable, cached for the accessors.
            /// </summary>
            private FileListDataTable tableFileList;

            internal FileListRow(DataRowBuilder rb) : base(rb)
            {
                // Only reached through FileListDataTable.NewRowFromBuilder, so the cast holds.
                this.tableFileList = ((FileListDataTable)(this.Table));
            }

            public string Name
            {
                get
                {
                    // Name has no default, so it throws StrongTypingException until set, either by
                    // property or through AddFileListRow.
                    try { return ((string)(this[this.tableFileList.NameColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'Name' in table 'FileList' is DBNull.", e); }
                }
                set { this[this.tableFileList.NameColumn] = value; }
            }

            public string Folder
            {
                get
                {
                    try { return ((string)(this[this.tableFileList.FolderColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'Folder' in table 'FileList' is DBNull.", e); }
                }
                set { this[this.tableFileList.FolderColumn] = value; }
            }

            public DateTime CreatedOn
            {
                get
                {
                    // CreatedOn is typed DateTime, so only a DBNull cell makes the cast throw.
                    try { return ((DateTime)(this[this.tableFileList.CreatedOnColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'CreatedOn' in table 'FileList' is DBNull.", e); }
                }
                set { this[this.tableFileList.CreatedOnColumn] = value; }
            }

            public DateTime LastModifiedOn
            {
                get
                {
                    // LastModifiedOn follows the same rule as CreatedOn: unset means DBNull and a
                    // StrongTypingException on read.
                    try { return ((DateTime)(this[this.tableFileList.LastModifiedOnColumn])); }
                    catch (InvalidCastException e) { throw new StrongTypingException("The value for column 'LastModifiedOn' in table 'FileList' is DBNull.", e); }
                }
                set { this[this.tableFileList.LastModifiedOnColumn] = value; }
            }
        }
    }
}
