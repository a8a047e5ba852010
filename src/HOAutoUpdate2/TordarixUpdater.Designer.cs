using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace HOAutoUpdate2
{
    /// <summary>
    /// Layout of the AutoUpdate main window, written by hand in the style of Windows Forms designer code.
    /// The control fields are declared in the TordarixUpdater part that holds the constructor.
    /// Window: 900 x 600. Top: versions; middle: tabs (left) and the description/action panel of the
    /// selected tab (right, 225 wide); bottom: Close. ShowDescriptionPanel() shows the panel that matches
    /// the selected tab and docks it in pnlRight, so the tab page order below must stay as it is (0..5).
    /// </summary>
    public partial class TordarixUpdater
    {
        /// <summary>
        /// Creates the controls of the window, lays them out and wires their events.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.bsUpdates = new BindingSource(this.components);
            this.bsThirdPartyFileList = new BindingSource(this.components);
            this.servicesDataTableBindingSource = new BindingSource(this.components);
            this.runningProcessBindingSource = new BindingSource(this.components);
            this.pnlTop = new Panel();
            this.label2 = new Label();
            this.label1 = new Label();
            this.lblCurrentDBVersion = new Label();
            this.label52 = new Label();
            this.lblCurrentSWVersion = new Label();
            this.label37 = new Label();
            this.lblDatabase = new Label();
            this.label51 = new Label();
            this.lblCP = new Label();
            this.label4 = new Label();
            this.lblSwSerial = new Label();
            this.label12 = new Label();
            this.lblMISOLAPVersion = new Label();
            this.panel1 = new Panel();
            this.pnlBottom = new Panel();
            this.btnClose = new Button();
            this.pnlMiddle = new Panel();
            this.tabControl1 = new TabControl();
            this.tpUpdateDatabase = new TabPage();
            this.pnlSystemBusy = new Panel();
            this.label16 = new Label();
            this.lblSystemBusy = new Label();
            this.dgvUpdates = new DataGridView();
            this.collSelect = new DataGridViewCheckBoxColumn();
            this.colVersion = new DataGridViewTextBoxColumn();
            this.colCP = new DataGridViewTextBoxColumn();
            this.releaseDateDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.webCPDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.colStatus = new DataGridViewTextBoxColumn();
            this.tpUpdateSoftware = new TabPage();
            this.pictInfo = new PictureBox();
            this.pictExclamation = new PictureBox();
            this.lblUpdateSWNotification = new Label();
            this.lblUpdateSWNote = new Label();
            this.lblDownloadSW = new Label();
            this.lblSW_xOfy_Text = new Label();
            this.pgrDownloadSW = new ProgressBar();
            this.lblApplySW = new Label();
            this.pgrApplySW = new ProgressBar();
            this.tpDownloadDependency = new TabPage();
            this.dgvTP = new DataGridView();
            this.nameDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.lastModifiedOnDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.sizeDisplayDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.statusDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.lblDownloadTP = new Label();
            this.lblTP_xOfy_Text = new Label();
            this.pgrDownloadTP = new ProgressBar();
            this.lblApplyTP = new Label();
            this.pgrApplyTP = new ProgressBar();
            this.tabCustomPatch = new TabPage();
            this.label7 = new Label();
            this.txtCustomPatch = new TextBox();
            this.btnCustomPatchBrowse = new Button();
            this.tabServices = new TabPage();
            this.label3 = new Label();
            this.chkSelectAll = new CheckBox();
            this.lnkStartService = new LinkLabel();
            this.lnkStopService = new LinkLabel();
            this.dtServices = new DataGridView();
            this.selectedDataGridViewTextBoxColumn = new DataGridViewCheckBoxColumn();
            this.serviceNameDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.displayNameDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.statusDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.label11 = new Label();
            this.lnkKillProcess = new LinkLabel();
            this.grdProcesses = new DataGridView();
            this.processIdDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.processNameDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.processNameDisplayDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.userDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.groupBox1 = new GroupBox();
            this.lblSharedModeActive = new MemoEdit();
            this.lblSharedModeNonActive = new Label();
            this.lblSharePath = new Label();
            this.lnkRemoveFolderShare = new LinkLabel();
            this.lnkCreateFolderShare = new LinkLabel();
            this.tabTools = new TabPage();
            this.label17 = new Label();
            this.rbtnFTPMirror1 = new RadioButton();
            this.rbtnFTPMirror2 = new RadioButton();
            this.rbtnFTPMirror3 = new RadioButton();
            this.rbtnFTPIniFile = new RadioButton();
            this.label20 = new Label();
            this.lblCurrentFTPHostInUse = new Label();
            this.label36 = new Label();
            this.nudTimeout = new NumericUpDown();
            this.label18 = new Label();
            this.txtDBUpdatePath = new TextBox();
            this.btnDBUpdatePath = new Button();
            this.label23 = new Label();
            this.txtSWUpdatePath = new TextBox();
            this.btnSWUpdatePath = new Button();
            this.label24 = new Label();
            this.txtTPUpdatePath = new TextBox();
            this.btnTPUpdatePath = new Button();
            this.label26 = new Label();
            this.txtScriptRunOutputPath = new TextBox();
            this.btnScriptRunOutputPath = new Button();
            this.label32 = new Label();
            this.lblSQLPlusAccessibleStatus = new Label();
            this.label15 = new Label();
            this.lblAutoUpdate2Version = new Label();
            this.lnkCheckNewAutoUpdate = new LinkLabel();
            this.pnlRight = new Panel();
            this.pnlDBUpdateDescription = new Panel();
            this.label5 = new Label();
            this.label10 = new Label();
            this.btnShowAvailableUpdates = new Button();
            this.label19 = new Label();
            this.lblApplicableUpdateCount = new Label();
            this.label21 = new Label();
            this.lblAppliedUpdateCount = new Label();
            this.btnApplyDBUpdates = new Button();
            this.label29 = new Label();
            this.lblOLAPUpdateDisplay = new Label();
            this.btnOLAPDBUpdate = new Button();
            this.pnlSWUpdateDescription = new Panel();
            this.label38 = new Label();
            this.label39 = new Label();
            this.btnDownloadSW = new Button();
            this.pnlApplyPatch = new Panel();
            this.label9 = new Label();
            this.label13 = new Label();
            this.chkTPFiles = new CheckBox();
            this.btnCheckTPUpdates = new Button();
            this.label6 = new Label();
            this.lblApplicableTPUpdateCount = new Label();
            this.btnDownloadTP = new Button();
            this.pnlCustomPatches = new Panel();
            this.label31 = new Label();
            this.label8 = new Label();
            this.btnApplyCustomPatch = new Button();
            this.pnlServices = new Panel();
            this.label40 = new Label();
            this.label41 = new Label();
            this.btnRefreshAll = new Button();
            this.pnlToolsDescription = new Panel();
            this.label22 = new Label();
            this.label25 = new Label();
            this.nameDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)(this.bsUpdates)).BeginInit();
            ((ISupportInitialize)(this.bsThirdPartyFileList)).BeginInit();
            ((ISupportInitialize)(this.servicesDataTableBindingSource)).BeginInit();
            ((ISupportInitialize)(this.runningProcessBindingSource)).BeginInit();
            this.pnlTop.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.pnlMiddle.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tpUpdateDatabase.SuspendLayout();
            this.pnlSystemBusy.SuspendLayout();
            ((ISupportInitialize)(this.dgvUpdates)).BeginInit();
            this.tpUpdateSoftware.SuspendLayout();
            ((ISupportInitialize)(this.pictInfo)).BeginInit();
            ((ISupportInitialize)(this.pictExclamation)).BeginInit();
            this.tpDownloadDependency.SuspendLayout();
            ((ISupportInitialize)(this.dgvTP)).BeginInit();
            this.tabCustomPatch.SuspendLayout();
            this.tabServices.SuspendLayout();
            ((ISupportInitialize)(this.dtServices)).BeginInit();
            ((ISupportInitialize)(this.grdProcesses)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.tabTools.SuspendLayout();
            ((ISupportInitialize)(this.nudTimeout)).BeginInit();
            this.pnlRight.SuspendLayout();
            this.pnlDBUpdateDescription.SuspendLayout();
            this.pnlSWUpdateDescription.SuspendLayout();
            this.pnlApplyPatch.SuspendLayout();
            this.pnlCustomPatches.SuspendLayout();
            this.pnlServices.SuspendLayout();
            this.pnlToolsDescription.SuspendLayout();
            this.SuspendLayout();
            //
            // bsUpdates
            //
            this.bsUpdates.DataSource = new AutoUpdateCollection.UpdateListDataTable();
            //
            // bsThirdPartyFileList
            //
            this.bsThirdPartyFileList.DataSource = new AutoUpdateCollection.ThirdPartyFileListDataTable();
            //
            // servicesDataTableBindingSource
            //
            this.servicesDataTableBindingSource.DataSource = new AutoUpdateCollection.ServicesDataTable();
            //
            // runningProcessBindingSource
            //
            this.runningProcessBindingSource.DataSource = new AutoUpdateCollection.RunningProcessesDataTable();
            //
            // pnlTop
            //
            this.pnlTop.Controls.Add(this.label2);
            this.pnlTop.Controls.Add(this.label1);
            this.pnlTop.Controls.Add(this.lblCurrentDBVersion);
            this.pnlTop.Controls.Add(this.label52);
            this.pnlTop.Controls.Add(this.lblCurrentSWVersion);
            this.pnlTop.Controls.Add(this.label37);
            this.pnlTop.Controls.Add(this.lblDatabase);
            this.pnlTop.Controls.Add(this.label51);
            this.pnlTop.Controls.Add(this.lblCP);
            this.pnlTop.Controls.Add(this.label4);
            this.pnlTop.Controls.Add(this.lblSwSerial);
            this.pnlTop.Controls.Add(this.label12);
            this.pnlTop.Controls.Add(this.lblMISOLAPVersion);
            this.pnlTop.Controls.Add(this.panel1);
            this.pnlTop.Dock = DockStyle.Top;
            this.pnlTop.Location = new Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new Size(884, 80);
            this.pnlTop.TabIndex = 0;
            //
            // label2
            //
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new Point(12, 9);
            this.label2.Name = "label2";
            this.label2.Size = new Size(210, 20);
            this.label2.TabIndex = 0;
            this.label2.Text = "TORDARIX HO AutoUpdate";
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 38);
            this.label1.Name = "label1";
            this.label1.Size = new Size(93, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Database Version:";
            //
            // lblCurrentDBVersion
            //
            this.lblCurrentDBVersion.AutoSize = true;
            this.lblCurrentDBVersion.Location = new Point(125, 38);
            this.lblCurrentDBVersion.Name = "lblCurrentDBVersion";
            this.lblCurrentDBVersion.Size = new Size(0, 13);
            this.lblCurrentDBVersion.TabIndex = 2;
            //
            // label52
            //
            this.label52.AutoSize = true;
            this.label52.Location = new Point(280, 38);
            this.label52.Name = "label52";
            this.label52.Size = new Size(92, 13);
            this.label52.TabIndex = 3;
            this.label52.Text = "Software Version:";
            //
            // lblCurrentSWVersion
            //
            this.lblCurrentSWVersion.AutoSize = true;
            this.lblCurrentSWVersion.Location = new Point(390, 38);
            this.lblCurrentSWVersion.Name = "lblCurrentSWVersion";
            this.lblCurrentSWVersion.Size = new Size(0, 13);
            this.lblCurrentSWVersion.TabIndex = 4;
            //
            // label37
            //
            this.label37.AutoSize = true;
            this.label37.Location = new Point(540, 38);
            this.label37.Name = "label37";
            this.label37.Size = new Size(56, 13);
            this.label37.TabIndex = 5;
            this.label37.Text = "Database:";
            //
            // lblDatabase
            //
            this.lblDatabase.AutoSize = true;
            this.lblDatabase.Location = new Point(650, 38);
            this.lblDatabase.Name = "lblDatabase";
            this.lblDatabase.Size = new Size(0, 13);
            this.lblDatabase.TabIndex = 6;
            //
            // label51
            //
            this.label51.AutoSize = true;
            this.label51.Location = new Point(12, 58);
            this.label51.Name = "label51";
            this.label51.Size = new Size(24, 13);
            this.label51.TabIndex = 7;
            this.label51.Text = "CP:";
            //
            // lblCP
            //
            this.lblCP.AutoSize = true;
            this.lblCP.Location = new Point(125, 58);
            this.lblCP.Name = "lblCP";
            this.lblCP.Size = new Size(0, 13);
            this.lblCP.TabIndex = 8;
            //
            // label4
            //
            this.label4.AutoSize = true;
            this.label4.Location = new Point(280, 58);
            this.label4.Name = "label4";
            this.label4.Size = new Size(83, 13);
            this.label4.TabIndex = 9;
            this.label4.Text = "Software Serial:";
            //
            // lblSwSerial
            //
            this.lblSwSerial.AutoSize = true;
            this.lblSwSerial.Location = new Point(390, 58);
            this.lblSwSerial.Name = "lblSwSerial";
            this.lblSwSerial.Size = new Size(0, 13);
            this.lblSwSerial.TabIndex = 10;
            //
            // label12
            //
            this.label12.AutoSize = true;
            this.label12.Location = new Point(540, 58);
            this.label12.Name = "label12";
            this.label12.Size = new Size(97, 13);
            this.label12.TabIndex = 11;
            this.label12.Text = "MIS OLAP Version:";
            //
            // lblMISOLAPVersion
            //
            this.lblMISOLAPVersion.AutoSize = true;
            this.lblMISOLAPVersion.Location = new Point(650, 58);
            this.lblMISOLAPVersion.Name = "lblMISOLAPVersion";
            this.lblMISOLAPVersion.Size = new Size(0, 13);
            this.lblMISOLAPVersion.TabIndex = 12;
            //
            // panel1
            //
            this.panel1.BackColor = SystemColors.ControlDark;
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new Point(0, 79);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(884, 1);
            this.panel1.TabIndex = 13;
            //
            // pnlBottom
            //
            this.pnlBottom.Controls.Add(this.btnClose);
            this.pnlBottom.Dock = DockStyle.Bottom;
            this.pnlBottom.Location = new Point(0, 516);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new Size(884, 45);
            this.pnlBottom.TabIndex = 2;
            this.pnlBottom.Resize += new EventHandler(this.pnlBottom_Resize);
            //
            // btnClose
            //
            this.btnClose.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnClose.Location = new Point(782, 10);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(90, 25);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnCancel_Click);
            //
            // pnlMiddle
            //
            this.pnlMiddle.Controls.Add(this.tabControl1);
            this.pnlMiddle.Controls.Add(this.pnlRight);
            this.pnlMiddle.Dock = DockStyle.Fill;
            this.pnlMiddle.Location = new Point(0, 80);
            this.pnlMiddle.Name = "pnlMiddle";
            this.pnlMiddle.Size = new Size(884, 436);
            this.pnlMiddle.TabIndex = 1;
            //
            // tabControl1
            //
            this.tabControl1.Controls.Add(this.tpUpdateDatabase);
            this.tabControl1.Controls.Add(this.tpUpdateSoftware);
            this.tabControl1.Controls.Add(this.tpDownloadDependency);
            this.tabControl1.Controls.Add(this.tabCustomPatch);
            this.tabControl1.Controls.Add(this.tabServices);
            this.tabControl1.Controls.Add(this.tabTools);
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Location = new Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(659, 436);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new EventHandler(this.tabControl1_SelectedIndexChanged);
            //
            // tpUpdateDatabase
            //
            this.tpUpdateDatabase.Controls.Add(this.pnlSystemBusy);
            this.tpUpdateDatabase.Controls.Add(this.dgvUpdates);
            this.tpUpdateDatabase.Location = new Point(4, 22);
            this.tpUpdateDatabase.Name = "tpUpdateDatabase";
            this.tpUpdateDatabase.Padding = new Padding(3);
            this.tpUpdateDatabase.Size = new Size(651, 410);
            this.tpUpdateDatabase.TabIndex = 0;
            this.tpUpdateDatabase.Text = "Update Database";
            this.tpUpdateDatabase.UseVisualStyleBackColor = true;
            //
            // pnlSystemBusy
            //
            this.pnlSystemBusy.Anchor = AnchorStyles.None;
            this.pnlSystemBusy.BackColor = SystemColors.Info;
            this.pnlSystemBusy.BorderStyle = BorderStyle.FixedSingle;
            this.pnlSystemBusy.Controls.Add(this.label16);
            this.pnlSystemBusy.Controls.Add(this.lblSystemBusy);
            this.pnlSystemBusy.Location = new Point(145, 155);
            this.pnlSystemBusy.Name = "pnlSystemBusy";
            this.pnlSystemBusy.Size = new Size(360, 100);
            this.pnlSystemBusy.TabIndex = 1;
            this.pnlSystemBusy.Visible = false;
            //
            // label16
            //
            this.label16.AutoSize = true;
            this.label16.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label16.ForeColor = SystemColors.InfoText;
            this.label16.Location = new Point(10, 10);
            this.label16.Name = "label16";
            this.label16.Size = new Size(89, 13);
            this.label16.TabIndex = 0;
            this.label16.Text = "Please wait...";
            //
            // lblSystemBusy
            //
            this.lblSystemBusy.ForeColor = SystemColors.InfoText;
            this.lblSystemBusy.Location = new Point(10, 35);
            this.lblSystemBusy.Name = "lblSystemBusy";
            this.lblSystemBusy.Size = new Size(338, 55);
            this.lblSystemBusy.TabIndex = 1;
            //
            // dgvUpdates
            //
            this.dgvUpdates.AllowUserToAddRows = false;
            this.dgvUpdates.AllowUserToDeleteRows = false;
            this.dgvUpdates.AutoGenerateColumns = false;
            this.dgvUpdates.BackgroundColor = SystemColors.Window;
            this.dgvUpdates.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvUpdates.Columns.AddRange(new DataGridViewColumn[] {
                this.collSelect,
                this.colVersion,
                this.colCP,
                this.releaseDateDataGridViewTextBoxColumn,
                this.webCPDataGridViewTextBoxColumn,
                this.colStatus});
            this.dgvUpdates.DataSource = this.bsUpdates;
            this.dgvUpdates.Dock = DockStyle.Fill;
            this.dgvUpdates.Location = new Point(3, 3);
            this.dgvUpdates.MultiSelect = false;
            this.dgvUpdates.Name = "dgvUpdates";
            this.dgvUpdates.RowHeadersVisible = false;
            this.dgvUpdates.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvUpdates.Size = new Size(645, 404);
            this.dgvUpdates.TabIndex = 0;
            this.dgvUpdates.CellContentClick += new DataGridViewCellEventHandler(this.dgvUpdates_CellContentClick);
            //
            // collSelect
            //
            this.collSelect.CellTemplate = new SelectCheckBoxCell();
            this.collSelect.DataPropertyName = "Selected";
            this.collSelect.FalseValue = 0;
            this.collSelect.HeaderText = "Select";
            this.collSelect.Name = "collSelect";
            this.collSelect.TrueValue = 1;
            this.collSelect.Width = 50;
            //
            // colVersion
            //
            this.colVersion.DataPropertyName = "VersionDisplay";
            this.colVersion.HeaderText = "Version";
            this.colVersion.Name = "colVersion";
            this.colVersion.ReadOnly = true;
            this.colVersion.Width = 90;
            //
            // colCP
            //
            this.colCP.DataPropertyName = "CP";
            this.colCP.HeaderText = "CP";
            this.colCP.Name = "colCP";
            this.colCP.ReadOnly = true;
            this.colCP.Width = 90;
            //
            // releaseDateDataGridViewTextBoxColumn
            //
            this.releaseDateDataGridViewTextBoxColumn.DataPropertyName = "ReleaseDate";
            this.releaseDateDataGridViewTextBoxColumn.DefaultCellStyle.Format = "dd-MMM-yyyy";
            this.releaseDateDataGridViewTextBoxColumn.HeaderText = "Release Date";
            this.releaseDateDataGridViewTextBoxColumn.Name = "releaseDateDataGridViewTextBoxColumn";
            this.releaseDateDataGridViewTextBoxColumn.ReadOnly = true;
            this.releaseDateDataGridViewTextBoxColumn.Width = 100;
            //
            // webCPDataGridViewTextBoxColumn
            //
            this.webCPDataGridViewTextBoxColumn.DataPropertyName = "WebCP";
            this.webCPDataGridViewTextBoxColumn.HeaderText = "Web CP";
            this.webCPDataGridViewTextBoxColumn.Name = "webCPDataGridViewTextBoxColumn";
            this.webCPDataGridViewTextBoxColumn.ReadOnly = true;
            this.webCPDataGridViewTextBoxColumn.Width = 90;
            //
            // colStatus
            //
            this.colStatus.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colStatus.DataPropertyName = "Status";
            this.colStatus.HeaderText = "Status";
            this.colStatus.Name = "colStatus";
            this.colStatus.ReadOnly = true;
            //
            // tpUpdateSoftware
            //
            this.tpUpdateSoftware.Controls.Add(this.pictInfo);
            this.tpUpdateSoftware.Controls.Add(this.pictExclamation);
            this.tpUpdateSoftware.Controls.Add(this.lblUpdateSWNotification);
            this.tpUpdateSoftware.Controls.Add(this.lblUpdateSWNote);
            this.tpUpdateSoftware.Controls.Add(this.lblDownloadSW);
            this.tpUpdateSoftware.Controls.Add(this.lblSW_xOfy_Text);
            this.tpUpdateSoftware.Controls.Add(this.pgrDownloadSW);
            this.tpUpdateSoftware.Controls.Add(this.lblApplySW);
            this.tpUpdateSoftware.Controls.Add(this.pgrApplySW);
            this.tpUpdateSoftware.Location = new Point(4, 22);
            this.tpUpdateSoftware.Name = "tpUpdateSoftware";
            this.tpUpdateSoftware.Padding = new Padding(3);
            this.tpUpdateSoftware.Size = new Size(651, 410);
            this.tpUpdateSoftware.TabIndex = 1;
            this.tpUpdateSoftware.Text = "Update Software";
            this.tpUpdateSoftware.UseVisualStyleBackColor = true;
            //
            // pictInfo
            //
            this.pictInfo.Image = SystemIcons.Information.ToBitmap();
            this.pictInfo.Location = new Point(20, 20);
            this.pictInfo.Name = "pictInfo";
            this.pictInfo.Size = new Size(32, 32);
            this.pictInfo.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictInfo.TabIndex = 0;
            this.pictInfo.TabStop = false;
            //
            // pictExclamation
            //
            this.pictExclamation.Image = SystemIcons.Exclamation.ToBitmap();
            this.pictExclamation.Location = new Point(20, 20);
            this.pictExclamation.Name = "pictExclamation";
            this.pictExclamation.Size = new Size(32, 32);
            this.pictExclamation.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictExclamation.TabIndex = 1;
            this.pictExclamation.TabStop = false;
            this.pictExclamation.Visible = false;
            //
            // lblUpdateSWNotification
            //
            this.lblUpdateSWNotification.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.lblUpdateSWNotification.Location = new Point(64, 20);
            this.lblUpdateSWNotification.Name = "lblUpdateSWNotification";
            this.lblUpdateSWNotification.Size = new Size(567, 32);
            this.lblUpdateSWNotification.TabIndex = 2;
            this.lblUpdateSWNotification.Text = "Your Database and Software versions are matching.\nThere is no need to update the Software.";
            //
            // lblUpdateSWNote
            //
            this.lblUpdateSWNote.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.lblUpdateSWNote.ForeColor = SystemColors.GrayText;
            this.lblUpdateSWNote.Location = new Point(64, 60);
            this.lblUpdateSWNote.Name = "lblUpdateSWNote";
            this.lblUpdateSWNote.Size = new Size(567, 40);
            this.lblUpdateSWNote.TabIndex = 3;
            this.lblUpdateSWNote.Text = "Note: Download the software again only if TORDARIX support has asked you to re-apply the current software version.";
            //
            // lblDownloadSW
            //
            this.lblDownloadSW.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.lblDownloadSW.AutoEllipsis = true;
            this.lblDownloadSW.Location = new Point(20, 130);
            this.lblDownloadSW.Name = "lblDownloadSW";
            this.lblDownloadSW.Size = new Size(420, 15);
            this.lblDownloadSW.TabIndex = 4;
            this.lblDownloadSW.Text = "Download progress...";
            //
            // lblSW_xOfy_Text
            //
            this.lblSW_xOfy_Text.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.lblSW_xOfy_Text.Location = new Point(440, 130);
            this.lblSW_xOfy_Text.Name = "lblSW_xOfy_Text";
            this.lblSW_xOfy_Text.Size = new Size(191, 15);
            this.lblSW_xOfy_Text.TabIndex = 5;
            this.lblSW_xOfy_Text.TextAlign = ContentAlignment.TopRight;
            //
            // pgrDownloadSW
            //
            this.pgrDownloadSW.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.pgrDownloadSW.Location = new Point(20, 148);
            this.pgrDownloadSW.Name = "pgrDownloadSW";
            this.pgrDownloadSW.Size = new Size(611, 23);
            this.pgrDownloadSW.TabIndex = 6;
            //
            // lblApplySW
            //
            this.lblApplySW.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.lblApplySW.AutoEllipsis = true;
            this.lblApplySW.Location = new Point(20, 190);
            this.lblApplySW.Name = "lblApplySW";
            this.lblApplySW.Size = new Size(611, 15);
            this.lblApplySW.TabIndex = 7;
            this.lblApplySW.Text = "Apply progress...";
            //
            // pgrApplySW
            //
            this.pgrApplySW.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.pgrApplySW.Location = new Point(20, 208);
            this.pgrApplySW.Name = "pgrApplySW";
            this.pgrApplySW.Size = new Size(611, 23);
            this.pgrApplySW.TabIndex = 8;
            //
            // tpDownloadDependency
            //
            this.tpDownloadDependency.Controls.Add(this.dgvTP);
            this.tpDownloadDependency.Controls.Add(this.lblDownloadTP);
            this.tpDownloadDependency.Controls.Add(this.lblTP_xOfy_Text);
            this.tpDownloadDependency.Controls.Add(this.pgrDownloadTP);
            this.tpDownloadDependency.Controls.Add(this.lblApplyTP);
            this.tpDownloadDependency.Controls.Add(this.pgrApplyTP);
            this.tpDownloadDependency.Location = new Point(4, 22);
            this.tpDownloadDependency.Name = "tpDownloadDependency";
            this.tpDownloadDependency.Padding = new Padding(3);
            this.tpDownloadDependency.Size = new Size(651, 410);
            this.tpDownloadDependency.TabIndex = 2;
            this.tpDownloadDependency.Text = "Dependency Files";
            this.tpDownloadDependency.UseVisualStyleBackColor = true;
            //
            // dgvTP
            //
            this.dgvTP.AllowUserToAddRows = false;
            this.dgvTP.AllowUserToDeleteRows = false;
            this.dgvTP.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.dgvTP.AutoGenerateColumns = false;
            this.dgvTP.BackgroundColor = SystemColors.Window;
            this.dgvTP.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvTP.Columns.AddRange(new DataGridViewColumn[] {
                this.nameDataGridViewTextBoxColumn,
                this.lastModifiedOnDataGridViewTextBoxColumn,
                this.sizeDisplayDataGridViewTextBoxColumn,
                this.statusDataGridViewTextBoxColumn});
            this.dgvTP.DataSource = this.bsThirdPartyFileList;
            this.dgvTP.Location = new Point(6, 6);
            this.dgvTP.MultiSelect = false;
            this.dgvTP.Name = "dgvTP";
            this.dgvTP.ReadOnly = true;
            this.dgvTP.RowHeadersVisible = false;
            this.dgvTP.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvTP.Size = new Size(639, 280);
            this.dgvTP.TabIndex = 0;
            //
            // nameDataGridViewTextBoxColumn
            //
            this.nameDataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            this.nameDataGridViewTextBoxColumn.HeaderText = "File";
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            this.nameDataGridViewTextBoxColumn.ReadOnly = true;
            //
            // lastModifiedOnDataGridViewTextBoxColumn
            //
            this.lastModifiedOnDataGridViewTextBoxColumn.DataPropertyName = "LastModifiedOn";
            this.lastModifiedOnDataGridViewTextBoxColumn.DefaultCellStyle.Format = "dd-MMM-yyyy HH:mm";
            this.lastModifiedOnDataGridViewTextBoxColumn.HeaderText = "Last Modified";
            this.lastModifiedOnDataGridViewTextBoxColumn.Name = "lastModifiedOnDataGridViewTextBoxColumn";
            this.lastModifiedOnDataGridViewTextBoxColumn.ReadOnly = true;
            this.lastModifiedOnDataGridViewTextBoxColumn.Width = 120;
            //
            // sizeDisplayDataGridViewTextBoxColumn
            //
            this.sizeDisplayDataGridViewTextBoxColumn.DataPropertyName = "SizeDisplay";
            this.sizeDisplayDataGridViewTextBoxColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.sizeDisplayDataGridViewTextBoxColumn.HeaderText = "Size";
            this.sizeDisplayDataGridViewTextBoxColumn.Name = "sizeDisplayDataGridViewTextBoxColumn";
            this.sizeDisplayDataGridViewTextBoxColumn.ReadOnly = true;
            this.sizeDisplayDataGridViewTextBoxColumn.Width = 80;
            //
            // statusDataGridViewTextBoxColumn
            //
            this.statusDataGridViewTextBoxColumn.DataPropertyName = "Status";
            this.statusDataGridViewTextBoxColumn.HeaderText = "Status";
            this.statusDataGridViewTextBoxColumn.Name = "statusDataGridViewTextBoxColumn";
            this.statusDataGridViewTextBoxColumn.ReadOnly = true;
            this.statusDataGridViewTextBoxColumn.Width = 90;
            //
            // lblDownloadTP
            //
            this.lblDownloadTP.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
            this.lblDownloadTP.AutoEllipsis = true;
            this.lblDownloadTP.Location = new Point(6, 298);
            this.lblDownloadTP.Name = "lblDownloadTP";
            this.lblDownloadTP.Size = new Size(430, 15);
            this.lblDownloadTP.TabIndex = 1;
            this.lblDownloadTP.Text = "Download progress...";
            //
            // lblTP_xOfy_Text
            //
            this.lblTP_xOfy_Text.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.lblTP_xOfy_Text.Location = new Point(436, 298);
            this.lblTP_xOfy_Text.Name = "lblTP_xOfy_Text";
            this.lblTP_xOfy_Text.Size = new Size(209, 15);
            this.lblTP_xOfy_Text.TabIndex = 2;
            this.lblTP_xOfy_Text.TextAlign = ContentAlignment.TopRight;
            //
            // pgrDownloadTP
            //
            this.pgrDownloadTP.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
            this.pgrDownloadTP.Location = new Point(6, 316);
            this.pgrDownloadTP.Name = "pgrDownloadTP";
            this.pgrDownloadTP.Size = new Size(639, 23);
            this.pgrDownloadTP.TabIndex = 3;
            //
            // lblApplyTP
            //
            this.lblApplyTP.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
            this.lblApplyTP.AutoEllipsis = true;
            this.lblApplyTP.Location = new Point(6, 350);
            this.lblApplyTP.Name = "lblApplyTP";
            this.lblApplyTP.Size = new Size(639, 15);
            this.lblApplyTP.TabIndex = 4;
            this.lblApplyTP.Text = "Apply progress...";
            //
            // pgrApplyTP
            //
            this.pgrApplyTP.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
            this.pgrApplyTP.Location = new Point(6, 368);
            this.pgrApplyTP.Name = "pgrApplyTP";
            this.pgrApplyTP.Size = new Size(639, 23);
            this.pgrApplyTP.TabIndex = 5;
            //
            // tabCustomPatch
            //
            this.tabCustomPatch.Controls.Add(this.label7);
            this.tabCustomPatch.Controls.Add(this.txtCustomPatch);
            this.tabCustomPatch.Controls.Add(this.btnCustomPatchBrowse);
            this.tabCustomPatch.Location = new Point(4, 22);
            this.tabCustomPatch.Name = "tabCustomPatch";
            this.tabCustomPatch.Padding = new Padding(3);
            this.tabCustomPatch.Size = new Size(651, 410);
            this.tabCustomPatch.TabIndex = 3;
            this.tabCustomPatch.Text = "Custom Patch";
            this.tabCustomPatch.UseVisualStyleBackColor = true;
            //
            // label7
            //
            this.label7.AutoSize = true;
            this.label7.Location = new Point(20, 20);
            this.label7.Name = "label7";
            this.label7.Size = new Size(126, 13);
            this.label7.TabIndex = 0;
            this.label7.Text = "Custom patch file (.sql):";
            //
            // txtCustomPatch
            //
            this.txtCustomPatch.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.txtCustomPatch.Location = new Point(20, 40);
            this.txtCustomPatch.Name = "txtCustomPatch";
            this.txtCustomPatch.Size = new Size(520, 20);
            this.txtCustomPatch.TabIndex = 1;
            //
            // btnCustomPatchBrowse
            //
            this.btnCustomPatchBrowse.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnCustomPatchBrowse.Location = new Point(546, 38);
            this.btnCustomPatchBrowse.Name = "btnCustomPatchBrowse";
            this.btnCustomPatchBrowse.Size = new Size(85, 23);
            this.btnCustomPatchBrowse.TabIndex = 2;
            this.btnCustomPatchBrowse.Text = "Browse...";
            this.btnCustomPatchBrowse.UseVisualStyleBackColor = true;
            this.btnCustomPatchBrowse.Click += new EventHandler(this.btnCustomPatchBrowse_Click);
            //
            // tabServices
            //
            this.tabServices.Controls.Add(this.label3);
            this.tabServices.Controls.Add(this.chkSelectAll);
            this.tabServices.Controls.Add(this.lnkStartService);
            this.tabServices.Controls.Add(this.lnkStopService);
            this.tabServices.Controls.Add(this.dtServices);
            this.tabServices.Controls.Add(this.label11);
            this.tabServices.Controls.Add(this.lnkKillProcess);
            this.tabServices.Controls.Add(this.grdProcesses);
            this.tabServices.Controls.Add(this.groupBox1);
            this.tabServices.Location = new Point(4, 22);
            this.tabServices.Name = "tabServices";
            this.tabServices.Padding = new Padding(3);
            this.tabServices.Size = new Size(651, 410);
            this.tabServices.TabIndex = 4;
            this.tabServices.Text = "Services and Processes";
            this.tabServices.UseVisualStyleBackColor = true;
            //
            // label3
            //
            this.label3.AutoSize = true;
            this.label3.Location = new Point(6, 8);
            this.label3.Name = "label3";
            this.label3.Size = new Size(101, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "TORDARIX services:";
            //
            // chkSelectAll
            //
            this.chkSelectAll.AutoSize = true;
            this.chkSelectAll.Location = new Point(150, 6);
            this.chkSelectAll.Name = "chkSelectAll";
            this.chkSelectAll.Size = new Size(70, 17);
            this.chkSelectAll.TabIndex = 1;
            this.chkSelectAll.Text = "Select all";
            this.chkSelectAll.UseVisualStyleBackColor = true;
            this.chkSelectAll.CheckedChanged += new EventHandler(this.chkSelectAll_CheckedChanged);
            //
            // lnkStartService
            //
            this.lnkStartService.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.lnkStartService.AutoSize = true;
            this.lnkStartService.Location = new Point(560, 8);
            this.lnkStartService.Name = "lnkStartService";
            this.lnkStartService.Size = new Size(29, 13);
            this.lnkStartService.TabIndex = 2;
            this.lnkStartService.TabStop = true;
            this.lnkStartService.Text = "Start";
            this.lnkStartService.LinkClicked += new LinkLabelLinkClickedEventHandler(this.btnStartService_Click);
            //
            // lnkStopService
            //
            this.lnkStopService.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.lnkStopService.AutoSize = true;
            this.lnkStopService.Location = new Point(605, 8);
            this.lnkStopService.Name = "lnkStopService";
            this.lnkStopService.Size = new Size(29, 13);
            this.lnkStopService.TabIndex = 3;
            this.lnkStopService.TabStop = true;
            this.lnkStopService.Text = "Stop";
            this.lnkStopService.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkStopService_LinkClicked);
            //
            // dtServices
            //
            this.dtServices.AllowUserToAddRows = false;
            this.dtServices.AllowUserToDeleteRows = false;
            this.dtServices.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.dtServices.AutoGenerateColumns = false;
            this.dtServices.BackgroundColor = SystemColors.Window;
            this.dtServices.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dtServices.Columns.AddRange(new DataGridViewColumn[] {
                this.selectedDataGridViewTextBoxColumn,
                this.serviceNameDataGridViewTextBoxColumn,
                this.displayNameDataGridViewTextBoxColumn,
                this.statusDataGridViewTextBoxColumn1});
            this.dtServices.Location = new Point(6, 26);
            this.dtServices.MultiSelect = false;
            this.dtServices.Name = "dtServices";
            this.dtServices.RowHeadersVisible = false;
            this.dtServices.Size = new Size(639, 130);
            this.dtServices.TabIndex = 4;
            //
            // selectedDataGridViewTextBoxColumn
            //
            this.selectedDataGridViewTextBoxColumn.CellTemplate = new SelectCheckBoxCell();
            this.selectedDataGridViewTextBoxColumn.DataPropertyName = "Selected";
            this.selectedDataGridViewTextBoxColumn.FalseValue = 0;
            this.selectedDataGridViewTextBoxColumn.HeaderText = "Select";
            this.selectedDataGridViewTextBoxColumn.Name = "selectedDataGridViewTextBoxColumn";
            this.selectedDataGridViewTextBoxColumn.TrueValue = 1;
            this.selectedDataGridViewTextBoxColumn.Width = 50;
            //
            // serviceNameDataGridViewTextBoxColumn
            //
            this.serviceNameDataGridViewTextBoxColumn.DataPropertyName = "ServiceName";
            this.serviceNameDataGridViewTextBoxColumn.HeaderText = "Service Name";
            this.serviceNameDataGridViewTextBoxColumn.Name = "serviceNameDataGridViewTextBoxColumn";
            this.serviceNameDataGridViewTextBoxColumn.ReadOnly = true;
            this.serviceNameDataGridViewTextBoxColumn.Width = 170;
            //
            // displayNameDataGridViewTextBoxColumn
            //
            this.displayNameDataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.displayNameDataGridViewTextBoxColumn.DataPropertyName = "DisplayName";
            this.displayNameDataGridViewTextBoxColumn.HeaderText = "Display Name";
            this.displayNameDataGridViewTextBoxColumn.Name = "displayNameDataGridViewTextBoxColumn";
            this.displayNameDataGridViewTextBoxColumn.ReadOnly = true;
            //
            // statusDataGridViewTextBoxColumn1
            //
            this.statusDataGridViewTextBoxColumn1.DataPropertyName = "Status";
            this.statusDataGridViewTextBoxColumn1.HeaderText = "Status";
            this.statusDataGridViewTextBoxColumn1.Name = "statusDataGridViewTextBoxColumn1";
            this.statusDataGridViewTextBoxColumn1.ReadOnly = true;
            this.statusDataGridViewTextBoxColumn1.Width = 80;
            //
            // label11
            //
            this.label11.AutoSize = true;
            this.label11.Location = new Point(6, 166);
            this.label11.Name = "label11";
            this.label11.Size = new Size(98, 13);
            this.label11.TabIndex = 5;
            this.label11.Text = "Running processes:";
            //
            // lnkKillProcess
            //
            this.lnkKillProcess.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.lnkKillProcess.AutoSize = true;
            this.lnkKillProcess.Location = new Point(570, 166);
            this.lnkKillProcess.Name = "lnkKillProcess";
            this.lnkKillProcess.Size = new Size(61, 13);
            this.lnkKillProcess.TabIndex = 6;
            this.lnkKillProcess.TabStop = true;
            this.lnkKillProcess.Text = "Kill Process";
            this.lnkKillProcess.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkKillProcess_LinkClicked);
            //
            // grdProcesses
            //
            this.grdProcesses.AllowUserToAddRows = false;
            this.grdProcesses.AllowUserToDeleteRows = false;
            this.grdProcesses.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.grdProcesses.AutoGenerateColumns = false;
            this.grdProcesses.BackgroundColor = SystemColors.Window;
            this.grdProcesses.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdProcesses.Columns.AddRange(new DataGridViewColumn[] {
                this.processIdDataGridViewTextBoxColumn,
                this.processNameDataGridViewTextBoxColumn,
                this.processNameDisplayDataGridViewTextBoxColumn,
                this.userDataGridViewTextBoxColumn});
            this.grdProcesses.Location = new Point(6, 184);
            this.grdProcesses.MultiSelect = false;
            this.grdProcesses.Name = "grdProcesses";
            this.grdProcesses.ReadOnly = true;
            this.grdProcesses.RowHeadersVisible = false;
            this.grdProcesses.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.grdProcesses.Size = new Size(639, 100);
            this.grdProcesses.TabIndex = 7;
            //
            // processIdDataGridViewTextBoxColumn
            //
            this.processIdDataGridViewTextBoxColumn.DataPropertyName = "ProcessId";
            this.processIdDataGridViewTextBoxColumn.HeaderText = "Process Id";
            this.processIdDataGridViewTextBoxColumn.Name = "processIdDataGridViewTextBoxColumn";
            this.processIdDataGridViewTextBoxColumn.ReadOnly = true;
            this.processIdDataGridViewTextBoxColumn.Width = 70;
            //
            // processNameDataGridViewTextBoxColumn
            //
            this.processNameDataGridViewTextBoxColumn.DataPropertyName = "ProcessName";
            this.processNameDataGridViewTextBoxColumn.HeaderText = "Process Name";
            this.processNameDataGridViewTextBoxColumn.Name = "processNameDataGridViewTextBoxColumn";
            this.processNameDataGridViewTextBoxColumn.ReadOnly = true;
            this.processNameDataGridViewTextBoxColumn.Width = 150;
            //
            // processNameDisplayDataGridViewTextBoxColumn
            //
            this.processNameDisplayDataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.processNameDisplayDataGridViewTextBoxColumn.DataPropertyName = "ProcessNameDisplay";
            this.processNameDisplayDataGridViewTextBoxColumn.HeaderText = "File";
            this.processNameDisplayDataGridViewTextBoxColumn.Name = "processNameDisplayDataGridViewTextBoxColumn";
            this.processNameDisplayDataGridViewTextBoxColumn.ReadOnly = true;
            //
            // userDataGridViewTextBoxColumn
            //
            this.userDataGridViewTextBoxColumn.DataPropertyName = "User";
            this.userDataGridViewTextBoxColumn.HeaderText = "User";
            this.userDataGridViewTextBoxColumn.Name = "userDataGridViewTextBoxColumn";
            this.userDataGridViewTextBoxColumn.ReadOnly = true;
            this.userDataGridViewTextBoxColumn.Width = 120;
            //
            // groupBox1
            //
            this.groupBox1.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
            this.groupBox1.Controls.Add(this.lblSharedModeActive);
            this.groupBox1.Controls.Add(this.lblSharedModeNonActive);
            this.groupBox1.Controls.Add(this.lblSharePath);
            this.groupBox1.Controls.Add(this.lnkRemoveFolderShare);
            this.groupBox1.Controls.Add(this.lnkCreateFolderShare);
            this.groupBox1.Location = new Point(6, 292);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(639, 112);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Folder Sharing";
            //
            // lblSharedModeActive
            //
            this.lblSharedModeActive.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.lblSharedModeActive.Location = new Point(10, 18);
            this.lblSharedModeActive.Name = "lblSharedModeActive";
            this.lblSharedModeActive.Size = new Size(619, 54);
            this.lblSharedModeActive.TabIndex = 0;
            this.lblSharedModeActive.TabStop = false;
            this.lblSharedModeActive.Visible = false;
            //
            // lblSharedModeNonActive
            //
            this.lblSharedModeNonActive.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.lblSharedModeNonActive.Location = new Point(10, 18);
            this.lblSharedModeNonActive.Name = "lblSharedModeNonActive";
            this.lblSharedModeNonActive.Size = new Size(619, 54);
            this.lblSharedModeNonActive.TabIndex = 1;
            this.lblSharedModeNonActive.Text = "The application folder is not shared with TORDARIX Workstations.";
            //
            // lblSharePath
            //
            this.lblSharePath.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.lblSharePath.AutoEllipsis = true;
            this.lblSharePath.Location = new Point(10, 76);
            this.lblSharePath.Name = "lblSharePath";
            this.lblSharePath.Size = new Size(619, 15);
            this.lblSharePath.TabIndex = 2;
            //
            // lnkRemoveFolderShare
            //
            this.lnkRemoveFolderShare.AutoSize = true;
            this.lnkRemoveFolderShare.Location = new Point(10, 93);
            this.lnkRemoveFolderShare.Name = "lnkRemoveFolderShare";
            this.lnkRemoveFolderShare.Size = new Size(103, 13);
            this.lnkRemoveFolderShare.TabIndex = 3;
            this.lnkRemoveFolderShare.TabStop = true;
            this.lnkRemoveFolderShare.Text = "Stop Folder Sharing";
            this.lnkRemoveFolderShare.Visible = false;
            this.lnkRemoveFolderShare.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkRemoveFolderShare_LinkClicked);
            //
            // lnkCreateFolderShare
            //
            this.lnkCreateFolderShare.AutoSize = true;
            this.lnkCreateFolderShare.Location = new Point(10, 93);
            this.lnkCreateFolderShare.Name = "lnkCreateFolderShare";
            this.lnkCreateFolderShare.Size = new Size(103, 13);
            this.lnkCreateFolderShare.TabIndex = 4;
            this.lnkCreateFolderShare.TabStop = true;
            this.lnkCreateFolderShare.Text = "Start Folder Sharing";
            this.lnkCreateFolderShare.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkCreateFolderShare_LinkClicked);
            //
            // tabTools
            //
            this.tabTools.Controls.Add(this.label17);
            this.tabTools.Controls.Add(this.rbtnFTPMirror1);
            this.tabTools.Controls.Add(this.rbtnFTPMirror2);
            this.tabTools.Controls.Add(this.rbtnFTPMirror3);
            this.tabTools.Controls.Add(this.rbtnFTPIniFile);
            this.tabTools.Controls.Add(this.label20);
            this.tabTools.Controls.Add(this.lblCurrentFTPHostInUse);
            this.tabTools.Controls.Add(this.label36);
            this.tabTools.Controls.Add(this.nudTimeout);
            this.tabTools.Controls.Add(this.label18);
            this.tabTools.Controls.Add(this.txtDBUpdatePath);
            this.tabTools.Controls.Add(this.btnDBUpdatePath);
            this.tabTools.Controls.Add(this.label23);
            this.tabTools.Controls.Add(this.txtSWUpdatePath);
            this.tabTools.Controls.Add(this.btnSWUpdatePath);
            this.tabTools.Controls.Add(this.label24);
            this.tabTools.Controls.Add(this.txtTPUpdatePath);
            this.tabTools.Controls.Add(this.btnTPUpdatePath);
            this.tabTools.Controls.Add(this.label26);
            this.tabTools.Controls.Add(this.txtScriptRunOutputPath);
            this.tabTools.Controls.Add(this.btnScriptRunOutputPath);
            this.tabTools.Controls.Add(this.label32);
            this.tabTools.Controls.Add(this.lblSQLPlusAccessibleStatus);
            this.tabTools.Controls.Add(this.label15);
            this.tabTools.Controls.Add(this.lblAutoUpdate2Version);
            this.tabTools.Controls.Add(this.lnkCheckNewAutoUpdate);
            this.tabTools.Location = new Point(4, 22);
            this.tabTools.Name = "tabTools";
            this.tabTools.Padding = new Padding(3);
            this.tabTools.Size = new Size(651, 410);
            this.tabTools.TabIndex = 5;
            this.tabTools.Text = "Tools";
            this.tabTools.UseVisualStyleBackColor = true;
            //
            // label17
            //
            this.label17.AutoSize = true;
            this.label17.Location = new Point(20, 22);
            this.label17.Name = "label17";
            this.label17.Size = new Size(91, 13);
            this.label17.TabIndex = 0;
            this.label17.Text = "Download source:";
            //
            // rbtnFTPMirror1
            //
            this.rbtnFTPMirror1.AutoSize = true;
            this.rbtnFTPMirror1.Location = new Point(190, 20);
            this.rbtnFTPMirror1.Name = "rbtnFTPMirror1";
            this.rbtnFTPMirror1.Size = new Size(65, 17);
            this.rbtnFTPMirror1.TabIndex = 1;
            this.rbtnFTPMirror1.TabStop = true;
            this.rbtnFTPMirror1.Text = "Mirror 1";
            this.rbtnFTPMirror1.UseVisualStyleBackColor = true;
            this.rbtnFTPMirror1.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);
            //
            // rbtnFTPMirror2
            //
            this.rbtnFTPMirror2.AutoSize = true;
            this.rbtnFTPMirror2.Location = new Point(270, 20);
            this.rbtnFTPMirror2.Name = "rbtnFTPMirror2";
            this.rbtnFTPMirror2.Size = new Size(65, 17);
            this.rbtnFTPMirror2.TabIndex = 2;
            this.rbtnFTPMirror2.Text = "Mirror 2";
            this.rbtnFTPMirror2.UseVisualStyleBackColor = true;
            this.rbtnFTPMirror2.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);
            //
            // rbtnFTPMirror3
            //
            this.rbtnFTPMirror3.AutoSize = true;
            this.rbtnFTPMirror3.Location = new Point(350, 20);
            this.rbtnFTPMirror3.Name = "rbtnFTPMirror3";
            this.rbtnFTPMirror3.Size = new Size(65, 17);
            this.rbtnFTPMirror3.TabIndex = 3;
            this.rbtnFTPMirror3.Text = "Mirror 3";
            this.rbtnFTPMirror3.UseVisualStyleBackColor = true;
            this.rbtnFTPMirror3.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);
            //
            // rbtnFTPIniFile
            //
            this.rbtnFTPIniFile.AutoSize = true;
            this.rbtnFTPIniFile.Location = new Point(430, 20);
            this.rbtnFTPIniFile.Name = "rbtnFTPIniFile";
            this.rbtnFTPIniFile.Size = new Size(75, 17);
            this.rbtnFTPIniFile.TabIndex = 4;
            this.rbtnFTPIniFile.Text = "HOFTP.ini";
            this.rbtnFTPIniFile.UseVisualStyleBackColor = true;
            this.rbtnFTPIniFile.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);
            //
            // label20
            //
            this.label20.AutoSize = true;
            this.label20.Location = new Point(20, 50);
            this.label20.Name = "label20";
            this.label20.Size = new Size(103, 13);
            this.label20.TabIndex = 5;
            this.label20.Text = "Current host in use:";
            //
            // lblCurrentFTPHostInUse
            //
            this.lblCurrentFTPHostInUse.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.lblCurrentFTPHostInUse.AutoEllipsis = true;
            this.lblCurrentFTPHostInUse.Location = new Point(190, 50);
            this.lblCurrentFTPHostInUse.Name = "lblCurrentFTPHostInUse";
            this.lblCurrentFTPHostInUse.Size = new Size(441, 15);
            this.lblCurrentFTPHostInUse.TabIndex = 6;
            //
            // label36
            //
            this.label36.AutoSize = true;
            this.label36.Location = new Point(20, 78);
            this.label36.Name = "label36";
            this.label36.Size = new Size(152, 13);
            this.label36.TabIndex = 7;
            this.label36.Text = "Connection timeout (seconds):";
            //
            // nudTimeout
            //
            this.nudTimeout.Location = new Point(190, 76);
            this.nudTimeout.Maximum = new decimal(new int[] { 3600, 0, 0, 0 });
            this.nudTimeout.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudTimeout.Name = "nudTimeout";
            this.nudTimeout.Size = new Size(80, 20);
            this.nudTimeout.TabIndex = 8;
            this.nudTimeout.Value = new decimal(new int[] { 600, 0, 0, 0 });
            this.nudTimeout.Validated += new EventHandler(this.nudTimeout_Validated);
            //
            // label18
            //
            this.label18.AutoSize = true;
            this.label18.Location = new Point(20, 115);
            this.label18.Name = "label18";
            this.label18.Size = new Size(126, 13);
            this.label18.TabIndex = 9;
            this.label18.Text = "Database updates folder:";
            //
            // txtDBUpdatePath
            //
            this.txtDBUpdatePath.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.txtDBUpdatePath.Location = new Point(190, 112);
            this.txtDBUpdatePath.Name = "txtDBUpdatePath";
            this.txtDBUpdatePath.ReadOnly = true;
            this.txtDBUpdatePath.Size = new Size(380, 20);
            this.txtDBUpdatePath.TabIndex = 10;
            //
            // btnDBUpdatePath
            //
            this.btnDBUpdatePath.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnDBUpdatePath.Location = new Point(576, 111);
            this.btnDBUpdatePath.Name = "btnDBUpdatePath";
            this.btnDBUpdatePath.Size = new Size(55, 23);
            this.btnDBUpdatePath.TabIndex = 11;
            this.btnDBUpdatePath.Text = "Open";
            this.btnDBUpdatePath.UseVisualStyleBackColor = true;
            this.btnDBUpdatePath.Click += new EventHandler(this.btnDBUpdatePath_Click);
            //
            // label23
            //
            this.label23.AutoSize = true;
            this.label23.Location = new Point(20, 144);
            this.label23.Name = "label23";
            this.label23.Size = new Size(123, 13);
            this.label23.TabIndex = 12;
            this.label23.Text = "Software updates folder:";
            //
            // txtSWUpdatePath
            //
            this.txtSWUpdatePath.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.txtSWUpdatePath.Location = new Point(190, 141);
            this.txtSWUpdatePath.Name = "txtSWUpdatePath";
            this.txtSWUpdatePath.ReadOnly = true;
            this.txtSWUpdatePath.Size = new Size(380, 20);
            this.txtSWUpdatePath.TabIndex = 13;
            //
            // btnSWUpdatePath
            //
            this.btnSWUpdatePath.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnSWUpdatePath.Location = new Point(576, 140);
            this.btnSWUpdatePath.Name = "btnSWUpdatePath";
            this.btnSWUpdatePath.Size = new Size(55, 23);
            this.btnSWUpdatePath.TabIndex = 14;
            this.btnSWUpdatePath.Text = "Open";
            this.btnSWUpdatePath.UseVisualStyleBackColor = true;
            this.btnSWUpdatePath.Click += new EventHandler(this.btnSWUpdatePath_Click);
            //
            // label24
            //
            this.label24.AutoSize = true;
            this.label24.Location = new Point(20, 173);
            this.label24.Name = "label24";
            this.label24.Size = new Size(122, 13);
            this.label24.TabIndex = 15;
            this.label24.Text = "Dependency files folder:";
            //
            // txtTPUpdatePath
            //
            this.txtTPUpdatePath.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.txtTPUpdatePath.Location = new Point(190, 170);
            this.txtTPUpdatePath.Name = "txtTPUpdatePath";
            this.txtTPUpdatePath.ReadOnly = true;
            this.txtTPUpdatePath.Size = new Size(380, 20);
            this.txtTPUpdatePath.TabIndex = 16;
            //
            // btnTPUpdatePath
            //
            this.btnTPUpdatePath.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnTPUpdatePath.Location = new Point(576, 169);
            this.btnTPUpdatePath.Name = "btnTPUpdatePath";
            this.btnTPUpdatePath.Size = new Size(55, 23);
            this.btnTPUpdatePath.TabIndex = 17;
            this.btnTPUpdatePath.Text = "Open";
            this.btnTPUpdatePath.UseVisualStyleBackColor = true;
            this.btnTPUpdatePath.Click += new EventHandler(this.btnTPUpdatePath_Click);
            //
            // label26
            //
            this.label26.AutoSize = true;
            this.label26.Location = new Point(20, 202);
            this.label26.Name = "label26";
            this.label26.Size = new Size(106, 13);
            this.label26.TabIndex = 18;
            this.label26.Text = "Script output folder:";
            //
            // txtScriptRunOutputPath
            //
            this.txtScriptRunOutputPath.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.txtScriptRunOutputPath.Location = new Point(190, 199);
            this.txtScriptRunOutputPath.Name = "txtScriptRunOutputPath";
            this.txtScriptRunOutputPath.ReadOnly = true;
            this.txtScriptRunOutputPath.Size = new Size(380, 20);
            this.txtScriptRunOutputPath.TabIndex = 19;
            //
            // btnScriptRunOutputPath
            //
            this.btnScriptRunOutputPath.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnScriptRunOutputPath.Location = new Point(576, 198);
            this.btnScriptRunOutputPath.Name = "btnScriptRunOutputPath";
            this.btnScriptRunOutputPath.Size = new Size(55, 23);
            this.btnScriptRunOutputPath.TabIndex = 20;
            this.btnScriptRunOutputPath.Text = "Open";
            this.btnScriptRunOutputPath.UseVisualStyleBackColor = true;
            this.btnScriptRunOutputPath.Click += new EventHandler(this.btnScriptRunOutputPath_Click);
            //
            // label32
            //
            this.label32.AutoSize = true;
            this.label32.Location = new Point(20, 240);
            this.label32.Name = "label32";
            this.label32.Size = new Size(103, 13);
            this.label32.TabIndex = 21;
            this.label32.Text = "SQLPlus accessible:";
            //
            // lblSQLPlusAccessibleStatus
            //
            this.lblSQLPlusAccessibleStatus.AutoSize = true;
            this.lblSQLPlusAccessibleStatus.Location = new Point(190, 240);
            this.lblSQLPlusAccessibleStatus.Name = "lblSQLPlusAccessibleStatus";
            this.lblSQLPlusAccessibleStatus.Size = new Size(0, 13);
            this.lblSQLPlusAccessibleStatus.TabIndex = 22;
            //
            // label15
            //
            this.label15.AutoSize = true;
            this.label15.Location = new Point(20, 266);
            this.label15.Name = "label15";
            this.label15.Size = new Size(104, 13);
            this.label15.TabIndex = 23;
            this.label15.Text = "AutoUpdate version:";
            //
            // lblAutoUpdate2Version
            //
            this.lblAutoUpdate2Version.AutoSize = true;
            this.lblAutoUpdate2Version.Location = new Point(190, 266);
            this.lblAutoUpdate2Version.Name = "lblAutoUpdate2Version";
            this.lblAutoUpdate2Version.Size = new Size(0, 13);
            this.lblAutoUpdate2Version.TabIndex = 24;
            //
            // lnkCheckNewAutoUpdate
            //
            this.lnkCheckNewAutoUpdate.AutoSize = true;
            this.lnkCheckNewAutoUpdate.Location = new Point(250, 266);
            this.lnkCheckNewAutoUpdate.Name = "lnkCheckNewAutoUpdate";
            this.lnkCheckNewAutoUpdate.Size = new Size(133, 13);
            this.lnkCheckNewAutoUpdate.TabIndex = 25;
            this.lnkCheckNewAutoUpdate.TabStop = true;
            this.lnkCheckNewAutoUpdate.Text = "Check for new AutoUpdate";
            this.lnkCheckNewAutoUpdate.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkCheckNewAutoUpdate_LinkClicked);
            //
            // pnlRight
            //
            this.pnlRight.Controls.Add(this.pnlDBUpdateDescription);
            this.pnlRight.Controls.Add(this.pnlSWUpdateDescription);
            this.pnlRight.Controls.Add(this.pnlApplyPatch);
            this.pnlRight.Controls.Add(this.pnlCustomPatches);
            this.pnlRight.Controls.Add(this.pnlServices);
            this.pnlRight.Controls.Add(this.pnlToolsDescription);
            this.pnlRight.Dock = DockStyle.Right;
            this.pnlRight.Location = new Point(659, 0);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new Size(225, 436);
            this.pnlRight.TabIndex = 1;
            //
            // pnlDBUpdateDescription
            //
            this.pnlDBUpdateDescription.Controls.Add(this.label5);
            this.pnlDBUpdateDescription.Controls.Add(this.label10);
            this.pnlDBUpdateDescription.Controls.Add(this.btnShowAvailableUpdates);
            this.pnlDBUpdateDescription.Controls.Add(this.label19);
            this.pnlDBUpdateDescription.Controls.Add(this.lblApplicableUpdateCount);
            this.pnlDBUpdateDescription.Controls.Add(this.label21);
            this.pnlDBUpdateDescription.Controls.Add(this.lblAppliedUpdateCount);
            this.pnlDBUpdateDescription.Controls.Add(this.btnApplyDBUpdates);
            this.pnlDBUpdateDescription.Controls.Add(this.label29);
            this.pnlDBUpdateDescription.Controls.Add(this.lblOLAPUpdateDisplay);
            this.pnlDBUpdateDescription.Controls.Add(this.btnOLAPDBUpdate);
            this.pnlDBUpdateDescription.Dock = DockStyle.Fill;
            this.pnlDBUpdateDescription.Location = new Point(0, 0);
            this.pnlDBUpdateDescription.Name = "pnlDBUpdateDescription";
            this.pnlDBUpdateDescription.Size = new Size(225, 436);
            this.pnlDBUpdateDescription.TabIndex = 0;
            //
            // label5
            //
            this.label5.AutoSize = true;
            this.label5.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new Point(10, 10);
            this.label5.Name = "label5";
            this.label5.Size = new Size(107, 13);
            this.label5.TabIndex = 0;
            this.label5.Text = "Database Updates";
            //
            // label10
            //
            this.label10.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.label10.Location = new Point(10, 32);
            this.label10.Name = "label10";
            this.label10.Size = new Size(205, 70);
            this.label10.TabIndex = 1;
            this.label10.Text = "Click 'Show available updates' to list the database updates for this installation. " +
                "Tick the updates to apply (earlier ones are ticked with them) and click 'Apply'.";
            //
            // btnShowAvailableUpdates
            //
            this.btnShowAvailableUpdates.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.btnShowAvailableUpdates.Location = new Point(10, 108);
            this.btnShowAvailableUpdates.Name = "btnShowAvailableUpdates";
            this.btnShowAvailableUpdates.Size = new Size(205, 28);
            this.btnShowAvailableUpdates.TabIndex = 2;
            this.btnShowAvailableUpdates.Text = "Show available updates";
            this.btnShowAvailableUpdates.UseVisualStyleBackColor = true;
            this.btnShowAvailableUpdates.Click += new EventHandler(this.btnCheckForDBUpdates_Click);
            //
            // label19
            //
            this.label19.AutoSize = true;
            this.label19.Location = new Point(10, 148);
            this.label19.Name = "label19";
            this.label19.Size = new Size(102, 13);
            this.label19.TabIndex = 3;
            this.label19.Text = "Applicable updates:";
            //
            // lblApplicableUpdateCount
            //
            this.lblApplicableUpdateCount.AutoSize = true;
            this.lblApplicableUpdateCount.Location = new Point(150, 148);
            this.lblApplicableUpdateCount.Name = "lblApplicableUpdateCount";
            this.lblApplicableUpdateCount.Size = new Size(13, 13);
            this.lblApplicableUpdateCount.TabIndex = 4;
            this.lblApplicableUpdateCount.Text = "0";
            //
            // label21
            //
            this.label21.AutoSize = true;
            this.label21.Location = new Point(10, 170);
            this.label21.Name = "label21";
            this.label21.Size = new Size(89, 13);
            this.label21.TabIndex = 5;
            this.label21.Text = "Applied updates:";
            //
            // lblAppliedUpdateCount
            //
            this.lblAppliedUpdateCount.AutoSize = true;
            this.lblAppliedUpdateCount.Location = new Point(150, 170);
            this.lblAppliedUpdateCount.Name = "lblAppliedUpdateCount";
            this.lblAppliedUpdateCount.Size = new Size(13, 13);
            this.lblAppliedUpdateCount.TabIndex = 6;
            this.lblAppliedUpdateCount.Text = "0";
            //
            // btnApplyDBUpdates
            //
            this.btnApplyDBUpdates.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.btnApplyDBUpdates.Location = new Point(10, 194);
            this.btnApplyDBUpdates.Name = "btnApplyDBUpdates";
            this.btnApplyDBUpdates.Size = new Size(205, 28);
            this.btnApplyDBUpdates.TabIndex = 7;
            this.btnApplyDBUpdates.Text = "Apply";
            this.btnApplyDBUpdates.UseVisualStyleBackColor = true;
            this.btnApplyDBUpdates.Click += new EventHandler(this.btnDownloadAndApplyDBUpdates_Click);
            //
            // label29
            //
            this.label29.AutoSize = true;
            this.label29.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label29.Location = new Point(10, 244);
            this.label29.Name = "label29";
            this.label29.Size = new Size(92, 13);
            this.label29.TabIndex = 8;
            this.label29.Text = "OLAP Database";
            //
            // lblOLAPUpdateDisplay
            //
            this.lblOLAPUpdateDisplay.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.lblOLAPUpdateDisplay.Location = new Point(10, 266);
            this.lblOLAPUpdateDisplay.Name = "lblOLAPUpdateDisplay";
            this.lblOLAPUpdateDisplay.Size = new Size(205, 42);
            this.lblOLAPUpdateDisplay.TabIndex = 9;
            this.lblOLAPUpdateDisplay.Text = "Brings the MIS OLAP database up to the version of the production database.";
            //
            // btnOLAPDBUpdate
            //
            this.btnOLAPDBUpdate.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.btnOLAPDBUpdate.Location = new Point(10, 312);
            this.btnOLAPDBUpdate.Name = "btnOLAPDBUpdate";
            this.btnOLAPDBUpdate.Size = new Size(205, 28);
            this.btnOLAPDBUpdate.TabIndex = 10;
            this.btnOLAPDBUpdate.Text = "Update OLAP";
            this.btnOLAPDBUpdate.UseVisualStyleBackColor = true;
            this.btnOLAPDBUpdate.Click += new EventHandler(this.btnOLAPDBUpdate_Click);
            //
            // pnlSWUpdateDescription
            //
            this.pnlSWUpdateDescription.Controls.Add(this.label38);
            this.pnlSWUpdateDescription.Controls.Add(this.label39);
            this.pnlSWUpdateDescription.Controls.Add(this.btnDownloadSW);
            this.pnlSWUpdateDescription.Dock = DockStyle.Fill;
            this.pnlSWUpdateDescription.Location = new Point(0, 0);
            this.pnlSWUpdateDescription.Name = "pnlSWUpdateDescription";
            this.pnlSWUpdateDescription.Size = new Size(225, 436);
            this.pnlSWUpdateDescription.TabIndex = 1;
            this.pnlSWUpdateDescription.Visible = false;
            //
            // label38
            //
            this.label38.AutoSize = true;
            this.label38.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label38.Location = new Point(10, 10);
            this.label38.Name = "label38";
            this.label38.Size = new Size(98, 13);
            this.label38.TabIndex = 0;
            this.label38.Text = "Software Update";
            //
            // label39
            //
            this.label39.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.label39.Location = new Point(10, 32);
            this.label39.Name = "label39";
            this.label39.Size = new Size(205, 84);
            this.label39.TabIndex = 1;
            this.label39.Text = "Click 'Download' to download the software update that matches the database version " +
                "and copy it into the installation folder. Dependency files are checked and updated afterwards.";
            //
            // btnDownloadSW
            //
            this.btnDownloadSW.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.btnDownloadSW.Location = new Point(10, 122);
            this.btnDownloadSW.Name = "btnDownloadSW";
            this.btnDownloadSW.Size = new Size(205, 28);
            this.btnDownloadSW.TabIndex = 2;
            this.btnDownloadSW.Text = "Download";
            this.btnDownloadSW.UseVisualStyleBackColor = true;
            this.btnDownloadSW.Click += new EventHandler(this.btnDownloadAndApplySW_Click);
            //
            // pnlApplyPatch
            //
            this.pnlApplyPatch.Controls.Add(this.label9);
            this.pnlApplyPatch.Controls.Add(this.label13);
            this.pnlApplyPatch.Controls.Add(this.chkTPFiles);
            this.pnlApplyPatch.Controls.Add(this.btnCheckTPUpdates);
            this.pnlApplyPatch.Controls.Add(this.label6);
            this.pnlApplyPatch.Controls.Add(this.lblApplicableTPUpdateCount);
            this.pnlApplyPatch.Controls.Add(this.btnDownloadTP);
            this.pnlApplyPatch.Dock = DockStyle.Fill;
            this.pnlApplyPatch.Location = new Point(0, 0);
            this.pnlApplyPatch.Name = "pnlApplyPatch";
            this.pnlApplyPatch.Size = new Size(225, 436);
            this.pnlApplyPatch.TabIndex = 2;
            this.pnlApplyPatch.Visible = false;
            //
            // label9
            //
            this.label9.AutoSize = true;
            this.label9.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new Point(10, 10);
            this.label9.Name = "label9";
            this.label9.Size = new Size(102, 13);
            this.label9.TabIndex = 0;
            this.label9.Text = "Dependency Files";
            //
            // label13
            //
            this.label13.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.label13.Location = new Point(10, 32);
            this.label13.Name = "label13";
            this.label13.Size = new Size(205, 70);
            this.label13.TabIndex = 1;
            this.label13.Text = "Click 'Check' to list the dependency files that are missing or older than on the update " +
                "server, then 'Download' to download and copy them. Tick 'All files' to take every file.";
            //
            // chkTPFiles
            //
            this.chkTPFiles.AutoSize = true;
            this.chkTPFiles.Location = new Point(10, 108);
            this.chkTPFiles.Name = "chkTPFiles";
            this.chkTPFiles.Size = new Size(63, 17);
            this.chkTPFiles.TabIndex = 2;
            this.chkTPFiles.Text = "All files";
            this.chkTPFiles.UseVisualStyleBackColor = true;
            //
            // btnCheckTPUpdates
            //
            this.btnCheckTPUpdates.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.btnCheckTPUpdates.Location = new Point(10, 132);
            this.btnCheckTPUpdates.Name = "btnCheckTPUpdates";
            this.btnCheckTPUpdates.Size = new Size(205, 28);
            this.btnCheckTPUpdates.TabIndex = 3;
            this.btnCheckTPUpdates.Text = "Check";
            this.btnCheckTPUpdates.UseVisualStyleBackColor = true;
            this.btnCheckTPUpdates.Click += new EventHandler(this.btnCheckTPUpdates_Click);
            //
            // label6
            //
            this.label6.AutoSize = true;
            this.label6.Location = new Point(10, 172);
            this.label6.Name = "label6";
            this.label6.Size = new Size(85, 13);
            this.label6.TabIndex = 4;
            this.label6.Text = "Applicable files:";
            //
            // lblApplicableTPUpdateCount
            //
            this.lblApplicableTPUpdateCount.AutoSize = true;
            this.lblApplicableTPUpdateCount.Location = new Point(150, 172);
            this.lblApplicableTPUpdateCount.Name = "lblApplicableTPUpdateCount";
            this.lblApplicableTPUpdateCount.Size = new Size(13, 13);
            this.lblApplicableTPUpdateCount.TabIndex = 5;
            this.lblApplicableTPUpdateCount.Text = "0";
            //
            // btnDownloadTP
            //
            this.btnDownloadTP.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.btnDownloadTP.Location = new Point(10, 196);
            this.btnDownloadTP.Name = "btnDownloadTP";
            this.btnDownloadTP.Size = new Size(205, 28);
            this.btnDownloadTP.TabIndex = 6;
            this.btnDownloadTP.Text = "Download";
            this.btnDownloadTP.UseVisualStyleBackColor = true;
            this.btnDownloadTP.Click += new EventHandler(this.btnDownloadAndApplyThirdParty_Click);
            //
            // pnlCustomPatches
            //
            this.pnlCustomPatches.Controls.Add(this.label31);
            this.pnlCustomPatches.Controls.Add(this.label8);
            this.pnlCustomPatches.Controls.Add(this.btnApplyCustomPatch);
            this.pnlCustomPatches.Dock = DockStyle.Fill;
            this.pnlCustomPatches.Location = new Point(0, 0);
            this.pnlCustomPatches.Name = "pnlCustomPatches";
            this.pnlCustomPatches.Size = new Size(225, 436);
            this.pnlCustomPatches.TabIndex = 3;
            this.pnlCustomPatches.Visible = false;
            //
            // label31
            //
            this.label31.AutoSize = true;
            this.label31.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label31.Location = new Point(10, 10);
            this.label31.Name = "label31";
            this.label31.Size = new Size(80, 13);
            this.label31.TabIndex = 0;
            this.label31.Text = "Custom Patch";
            //
            // label8
            //
            this.label8.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.label8.Location = new Point(10, 32);
            this.label8.Name = "label8";
            this.label8.Size = new Size(205, 70);
            this.label8.TabIndex = 1;
            this.label8.Text = "Browse for a SQL patch file supplied by TORDARIX support and click 'Apply' to run it " +
                "on the database. The script output is written to the script output folder.";
            //
            // btnApplyCustomPatch
            //
            this.btnApplyCustomPatch.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.btnApplyCustomPatch.Location = new Point(10, 108);
            this.btnApplyCustomPatch.Name = "btnApplyCustomPatch";
            this.btnApplyCustomPatch.Size = new Size(205, 28);
            this.btnApplyCustomPatch.TabIndex = 2;
            this.btnApplyCustomPatch.Text = "Apply";
            this.btnApplyCustomPatch.UseVisualStyleBackColor = true;
            this.btnApplyCustomPatch.Click += new EventHandler(this.btnApplyCustomPatch_Click);
            //
            // pnlServices
            //
            this.pnlServices.Controls.Add(this.label40);
            this.pnlServices.Controls.Add(this.label41);
            this.pnlServices.Controls.Add(this.btnRefreshAll);
            this.pnlServices.Dock = DockStyle.Fill;
            this.pnlServices.Location = new Point(0, 0);
            this.pnlServices.Name = "pnlServices";
            this.pnlServices.Size = new Size(225, 436);
            this.pnlServices.TabIndex = 4;
            this.pnlServices.Visible = false;
            //
            // label40
            //
            this.label40.AutoSize = true;
            this.label40.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label40.Location = new Point(10, 10);
            this.label40.Name = "label40";
            this.label40.Size = new Size(139, 13);
            this.label40.TabIndex = 0;
            this.label40.Text = "Services and Processes";
            //
            // label41
            //
            this.label41.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.label41.Location = new Point(10, 32);
            this.label41.Name = "label41";
            this.label41.Size = new Size(205, 84);
            this.label41.TabIndex = 1;
            this.label41.Text = "Stop the TORDARIX services and close the programs that use TORDARIX files before updating. " +
                "Tick services and click 'Start' or 'Stop'; select a process and click 'Kill Process'.";
            //
            // btnRefreshAll
            //
            this.btnRefreshAll.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.btnRefreshAll.Location = new Point(10, 122);
            this.btnRefreshAll.Name = "btnRefreshAll";
            this.btnRefreshAll.Size = new Size(205, 28);
            this.btnRefreshAll.TabIndex = 2;
            this.btnRefreshAll.Text = "Refresh";
            this.btnRefreshAll.UseVisualStyleBackColor = true;
            this.btnRefreshAll.Click += new EventHandler(this.btnRefreshAll_Click);
            //
            // pnlToolsDescription
            //
            this.pnlToolsDescription.Controls.Add(this.label22);
            this.pnlToolsDescription.Controls.Add(this.label25);
            this.pnlToolsDescription.Dock = DockStyle.Fill;
            this.pnlToolsDescription.Location = new Point(0, 0);
            this.pnlToolsDescription.Name = "pnlToolsDescription";
            this.pnlToolsDescription.Size = new Size(225, 436);
            this.pnlToolsDescription.TabIndex = 5;
            this.pnlToolsDescription.Visible = false;
            //
            // label22
            //
            this.label22.AutoSize = true;
            this.label22.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label22.Location = new Point(10, 10);
            this.label22.Name = "label22";
            this.label22.Size = new Size(36, 13);
            this.label22.TabIndex = 0;
            this.label22.Text = "Tools";
            //
            // label25
            //
            this.label25.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.label25.Location = new Point(10, 32);
            this.label25.Name = "label25";
            this.label25.Size = new Size(205, 84);
            this.label25.TabIndex = 1;
            this.label25.Text = "Choose the update server mirror and the connection timeout, and open the folders where " +
                "AutoUpdate keeps the downloaded updates and the script output.";
            //
            // nameDataGridViewTextBoxColumn1 (not shown in any grid)
            //
            this.nameDataGridViewTextBoxColumn1.DataPropertyName = "Name";
            this.nameDataGridViewTextBoxColumn1.HeaderText = "Name";
            this.nameDataGridViewTextBoxColumn1.Name = "nameDataGridViewTextBoxColumn1";
            this.nameDataGridViewTextBoxColumn1.ReadOnly = true;
            //
            // dataGridViewTextBoxColumn1 (not shown in any grid)
            //
            this.dataGridViewTextBoxColumn1.DataPropertyName = "ServiceName";
            this.dataGridViewTextBoxColumn1.HeaderText = "Service Name";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            //
            // dataGridViewTextBoxColumn2 (not shown in any grid)
            //
            this.dataGridViewTextBoxColumn2.DataPropertyName = "DisplayName";
            this.dataGridViewTextBoxColumn2.HeaderText = "Display Name";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            //
            // TordarixUpdater
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(884, 561);
            this.Controls.Add(this.pnlMiddle);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.pnlTop);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = SystemIcons.Application;
            this.MaximizeBox = false;
            this.Name = "TordarixUpdater";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "TORDARIX HO AutoUpdate";
            this.FormClosing += new FormClosingEventHandler(this.TordarixUpdater_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.TordarixUpdater_FormClosed);
            this.Load += new EventHandler(this.TordarixUpdater_Load);
            this.Resize += new EventHandler(this.TordarixUpdater_Resize);
            ((ISupportInitialize)(this.bsUpdates)).EndInit();
            ((ISupportInitialize)(this.bsThirdPartyFileList)).EndInit();
            ((ISupportInitialize)(this.servicesDataTableBindingSource)).EndInit();
            ((ISupportInitialize)(this.runningProcessBindingSource)).EndInit();
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.pnlBottom.ResumeLayout(false);
            this.pnlMiddle.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tpUpdateDatabase.ResumeLayout(false);
            this.pnlSystemBusy.ResumeLayout(false);
            this.pnlSystemBusy.PerformLayout();
            ((ISupportInitialize)(this.dgvUpdates)).EndInit();
            this.tpUpdateSoftware.ResumeLayout(false);
            ((ISupportInitialize)(this.pictInfo)).EndInit();
            ((ISupportInitialize)(this.pictExclamation)).EndInit();
            this.tpDownloadDependency.ResumeLayout(false);
            ((ISupportInitialize)(this.dgvTP)).EndInit();
            this.tabCustomPatch.ResumeLayout(false);
            this.tabCustomPatch.PerformLayout();
            this.tabServices.ResumeLayout(false);
            this.tabServices.PerformLayout();
            ((ISupportInitialize)(this.dtServices)).EndInit();
            ((ISupportInitialize)(this.grdProcesses)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabTools.ResumeLayout(false);
            this.tabTools.PerformLayout();
            ((ISupportInitialize)(this.nudTimeout)).EndInit();
            this.pnlRight.ResumeLayout(false);
            this.pnlDBUpdateDescription.ResumeLayout(false);
            this.pnlDBUpdateDescription.PerformLayout();
            this.pnlSWUpdateDescription.ResumeLayout(false);
            this.pnlSWUpdateDescription.PerformLayout();
            this.pnlApplyPatch.ResumeLayout(false);
            this.pnlApplyPatch.PerformLayout();
            this.pnlCustomPatches.ResumeLayout(false);
            this.pnlCustomPatches.PerformLayout();
            this.pnlServices.ResumeLayout(false);
            this.pnlServices.PerformLayout();
            this.pnlToolsDescription.ResumeLayout(false);
            this.pnlToolsDescription.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Check box cell of the int "Selected" columns (TrueValue 1, FalseValue 0). On .NET Framework it is the
        /// stock cell. Mono's check box cell ignores TrueValue/FalseValue and only understands bool values: it
        /// shows 1 as unchecked and a click can check a row but never uncheck it. So on Mono the cell hands out
        /// the bool for TrueValue/FalseValue; the bool the user sets is stored back as 1/0 (the column's type).
        /// </summary>
        private class SelectCheckBoxCell : DataGridViewCheckBoxCell
        {
            private static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;

            protected override object GetValue(int rowIndex)
            {
                object value = base.GetValue(rowIndex);
                if (IsMono && value != null && !(value is bool))
                {
                    if (value.Equals(this.TrueValue))
                        return true;
                    if (value.Equals(this.FalseValue))
                        return false;
                }
                return value;
            }
        }
    }
}
