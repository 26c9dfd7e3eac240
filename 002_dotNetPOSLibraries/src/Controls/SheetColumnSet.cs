/*
 * One row of a column-settings list: it shows a row number and the current header text, with a
 * check box for visibility and a text box, limited to 20 characters, for a new header. Each
 * property reads and writes its child control directly, so after the user edits the row, IsVisible
 * and NewHeaderText return the edited values.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace dotNetPOS.Libraries.Controls
{
    public class SheetColumnSet : UserControl
    {
        private Label lblRowNum;
        private Label lblHeaderText;
        private CheckBox cbIsVisible;
        private TextBox tbxHeaderText;
        public string RowNum
        {
            get { return lblRowNum.Text; }
            set { lblRowNum.Text = value; }
        }
        public bool IsVisible
        {
            get { return cbIsVisible.Checked; }
            set { cbIsVisible.Checked = value; }
        }
        public string HeaderText
        {
            get { return lblHeaderText.Text; }
            set { lblHeaderText.Text = value; }
        }
        public string NewHeaderText
        {
            get { return tbxHeaderText.Text; }
            set { tbxHeaderText.Text = value; }
        }

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public SheetColumnSet(string rowNum,bool isVisible,bool isModifyVisible,string headerText,string newHeaderText)
        {
            // InitializeComponent must run first, because every property setter below writes to a
            // child control that it creates.
            InitializeComponent();
            this.RowNum = rowNum;
            this.IsVisible = isVisible;
            // isModifyVisible only enables or disables the check box; the visibility value itself
            // is still set from isVisible.
            this.cbIsVisible.Enabled = isModifyVisible;
            this.HeaderText = headerText;
            this.NewHeaderText = newHeaderText;
        }
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.lblRowNum = new System.Windows.Forms.Label();
            this.lblHeaderText = new System.Windows.Forms.Label();
            this.cbIsVisible = new System.Windows.Forms.CheckBox();
            this.tbxHeaderText = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblRowNum
            // 
            this.lblRowNum.AutoSize = true;
            this.lblRowNum.Location = new System.Drawing.Point(14, 6);
            this.lblRowNum.Name = "lblRowNum";
            this.lblRowNum.Size = new System.Drawing.Size(29, 12);
            this.lblRowNum.TabIndex = 0;
            this.lblRowNum.Text = "行号";
            // 
            // lblHeaderText
            // 
            this.lblHeaderText.Location = new System.Drawing.Point(100, 6);
            this.lblHeaderText.Name = "lblHeaderText";
            this.lblHeaderText.Size = new System.Drawing.Size(127, 12);
            this.lblHeaderText.TabIndex = 0;
            this.lblHeaderText.Text = "项目";
            this.lblHeaderText.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // cbIsVisible
            // 
            this.cbIsVisible.AutoSize = true;
            this.cbIsVisible.Location = new System.Drawing.Point(74, 6);
            this.cbIsVisible.Name = "cbIsVisible";
            this.cbIsVisible.Size = new System.Drawing.Size(15, 14);
            this.cbIsVisible.TabIndex = 1;
            this.cbIsVisible.UseVisualStyleBackColor = true;
            // 
            // tbxHeaderText
            // 
            this.tbxHeaderText.Location = new System.Drawing.Point(233, 3);
            this.tbxHeaderText.MaxLength = 20;
            this.tbxHeaderText.Name = "tbxHeaderText";
            this.tbxHeaderText.Size = new System.Drawing.Size(140, 21);
            this.tbxHeaderText.TabIndex = 2;
            // 
            // ColumnSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tbxHeaderText);
            this.Controls.Add(this.cbIsVisible);
            this.Controls.Add(this.lblHeaderText);
            this.Controls.Add(this.lblRowNum);
            this.Name = "ColumnSet";
            this.Size = new System.Drawing.Size(376, 25);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
