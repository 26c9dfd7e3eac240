namespace ZenroRen
{
    partial class OperatorSettingForm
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
            this.dgvOperator = new System.Windows.Forms.DataGridView();
            this.colOperId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colOperName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPhone = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colIsEnable = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOperator)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvOperator
            // 
            this.dgvOperator.AllowUserToAddRows = false;
            this.dgvOperator.AllowUserToDeleteRows = false;
            this.dgvOperator.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colOperId,
            this.colOperName,
            this.colPhone,
            this.colIsEnable});
            this.dgvOperator.Location = new System.Drawing.Point(12, 12);
            this.dgvOperator.Name = "dgvOperator";
            this.dgvOperator.RowHeadersVisible = false;
            this.dgvOperator.Size = new System.Drawing.Size(460, 300);
            // 
            // colOperId
            // 
            this.colOperId.DataPropertyName = "Oper_id";
            this.colOperId.HeaderText = "编号";
            this.colOperId.Name = "colOperId";
            this.colOperId.ReadOnly = true;
            // 
            // colOperName
            // 
            this.colOperName.DataPropertyName = "Oper_name";
            this.colOperName.HeaderText = "姓名";
            this.colOperName.Name = "colOperName";
            this.colOperName.ReadOnly = true;
            // 
            // colPhone
            // 
            this.colPhone.DataPropertyName = "Phone";
            this.colPhone.HeaderText = "手机号码";
            this.colPhone.Name = "colPhone";
            this.colPhone.ReadOnly = true;
            // 
            // colIsEnable
            // 
            this.colIsEnable.DataPropertyName = "IsEnable";
            this.colIsEnable.HeaderText = "启用";
            this.colIsEnable.Name = "colIsEnable";
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(316, 322);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.Text = "保存";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(397, 322);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.Text = "关闭";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // OperatorSettingForm
            // 
            this.ClientSize = new System.Drawing.Size(484, 356);
            this.Controls.Add(this.dgvOperator);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OperatorSettingForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "业务员设置";
            ((System.ComponentModel.ISupportInitialize)(this.dgvOperator)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridView dgvOperator;
        private System.Windows.Forms.DataGridViewTextBoxColumn colOperId;
        private System.Windows.Forms.DataGridViewTextBoxColumn colOperName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPhone;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colIsEnable;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnClose;
    }
}
