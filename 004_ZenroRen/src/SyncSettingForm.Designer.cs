namespace ZenroRen
{
    partial class SyncSettingForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dgvSupplier = new System.Windows.Forms.DataGridView();
            this.colSelect = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colRelationNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCustName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPhone = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSyncFlag = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colShowPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colQRCode = new ZenroRen.DataGridViewDisableButtonColumn();
            this.pictureQRCode = new System.Windows.Forms.PictureBox();
            this.lbStatus = new System.Windows.Forms.Label();
            this.btnSelectAll = new System.Windows.Forms.Button();
            this.btnUpload = new System.Windows.Forms.Button();
            this.btnShowPrice = new System.Windows.Forms.Button();
            this.btnHidePrice = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.bgw_BaseSync = new System.ComponentModel.BackgroundWorker();
            this.bgw_CreateQRCode = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSupplier)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureQRCode)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvSupplier
            // 
            this.dgvSupplier.AllowUserToAddRows = false;
            this.dgvSupplier.AllowUserToDeleteRows = false;
            this.dgvSupplier.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colSelect,
            this.colRelationNo,
            this.colCustName,
            this.colPhone,
            this.colSyncFlag,
            this.colShowPrice,
            this.colQRCode});
            this.dgvSupplier.Location = new System.Drawing.Point(12, 12);
            this.dgvSupplier.Name = "dgvSupplier";
            this.dgvSupplier.RowHeadersVisible = false;
            this.dgvSupplier.Size = new System.Drawing.Size(560, 400);
            this.dgvSupplier.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvSupplier_CellContentClick);
            // 
            // colSelect
            // 
            this.colSelect.HeaderText = "选择";
            this.colSelect.Name = "colSelect";
            this.colSelect.Width = 40;
            // 
            // colRelationNo
            // 
            this.colRelationNo.HeaderText = "供应商编码";
            this.colRelationNo.Name = "colRelationNo";
            this.colRelationNo.ReadOnly = true;
            this.colRelationNo.Width = 80;
            // 
            // colCustName
            // 
            this.colCustName.HeaderText = "供应商名称";
            this.colCustName.Name = "colCustName";
            this.colCustName.ReadOnly = true;
            this.colCustName.Width = 140;
            // 
            // colPhone
            // 
            this.colPhone.HeaderText = "手机";
            this.colPhone.Name = "colPhone";
            this.colPhone.ReadOnly = true;
            this.colPhone.Width = 90;
            // 
            // colSyncFlag
            // 
            this.colSyncFlag.HeaderText = "上传状态";
            this.colSyncFlag.Name = "colSyncFlag";
            this.colSyncFlag.ReadOnly = true;
            this.colSyncFlag.Width = 60;
            // 
            // colShowPrice
            // 
            this.colShowPrice.HeaderText = "进价";
            this.colShowPrice.Name = "colShowPrice";
            this.colShowPrice.ReadOnly = true;
            this.colShowPrice.Width = 50;
            // 
            // colQRCode
            // 
            this.colQRCode.HeaderText = "二维码";
            this.colQRCode.Name = "colQRCode";
            this.colQRCode.Width = 80;
            // 
            // pictureQRCode
            // 
            this.pictureQRCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureQRCode.Location = new System.Drawing.Point(584, 12);
            this.pictureQRCode.Name = "pictureQRCode";
            this.pictureQRCode.Size = new System.Drawing.Size(240, 240);
            this.pictureQRCode.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // lbStatus
            // 
            this.lbStatus.Location = new System.Drawing.Point(584, 260);
            this.lbStatus.Name = "lbStatus";
            this.lbStatus.Size = new System.Drawing.Size(240, 60);
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.Location = new System.Drawing.Point(12, 420);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new System.Drawing.Size(84, 23);
            this.btnSelectAll.Text = "全选";
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // btnUpload
            // 
            this.btnUpload.Location = new System.Drawing.Point(104, 420);
            this.btnUpload.Name = "btnUpload";
            this.btnUpload.Size = new System.Drawing.Size(84, 23);
            this.btnUpload.Text = "上传供应商";
            this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
            // 
            // btnShowPrice
            // 
            this.btnShowPrice.Location = new System.Drawing.Point(196, 420);
            this.btnShowPrice.Name = "btnShowPrice";
            this.btnShowPrice.Size = new System.Drawing.Size(84, 23);
            this.btnShowPrice.Text = "显示进价";
            this.btnShowPrice.Click += new System.EventHandler(this.btnShowPrice_Click);
            // 
            // btnHidePrice
            // 
            this.btnHidePrice.Location = new System.Drawing.Point(288, 420);
            this.btnHidePrice.Name = "btnHidePrice";
            this.btnHidePrice.Size = new System.Drawing.Size(84, 23);
            this.btnHidePrice.Text = "隐藏进价";
            this.btnHidePrice.Click += new System.EventHandler(this.btnHidePrice_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(380, 420);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(84, 23);
            this.btnOK.Text = "完成";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // bgw_BaseSync
            // 
            this.bgw_BaseSync.WorkerReportsProgress = true;
            this.bgw_BaseSync.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgw_BaseSync_DoWork);
            this.bgw_BaseSync.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgw_BaseSync_ProgressChanged);
            this.bgw_BaseSync.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgw_BaseSync_RunWorkerCompleted);
            // 
            // bgw_CreateQRCode
            // 
            this.bgw_CreateQRCode.WorkerReportsProgress = true;
            this.bgw_CreateQRCode.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgw_CreateQRCode_DoWork);
            this.bgw_CreateQRCode.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgw_CreateQRCode_ProgressChanged);
            this.bgw_CreateQRCode.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgw_CreateQRCode_RunWorkerCompleted);
            // 
            // SyncSettingForm
            // 
            this.ClientSize = new System.Drawing.Size(836, 456);
            this.Controls.Add(this.dgvSupplier);
            this.Controls.Add(this.pictureQRCode);
            this.Controls.Add(this.lbStatus);
            this.Controls.Add(this.btnSelectAll);
            this.Controls.Add(this.btnUpload);
            this.Controls.Add(this.btnShowPrice);
            this.Controls.Add(this.btnHidePrice);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SyncSettingForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "供应商设置";
            ((System.ComponentModel.ISupportInitialize)(this.dgvSupplier)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureQRCode)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridView dgvSupplier;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colSelect;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRelationNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCustName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPhone;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSyncFlag;
        private System.Windows.Forms.DataGridViewTextBoxColumn colShowPrice;
        private ZenroRen.DataGridViewDisableButtonColumn colQRCode;
        public System.Windows.Forms.PictureBox pictureQRCode;
        private System.Windows.Forms.Label lbStatus;
        private System.Windows.Forms.Button btnSelectAll;
        private System.Windows.Forms.Button btnUpload;
        private System.Windows.Forms.Button btnShowPrice;
        private System.Windows.Forms.Button btnHidePrice;
        private System.Windows.Forms.Button btnOK;
        public System.ComponentModel.BackgroundWorker bgw_BaseSync;
        public System.ComponentModel.BackgroundWorker bgw_CreateQRCode;
    }
}
