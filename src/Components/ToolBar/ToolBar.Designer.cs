namespace MelleFen
{
    partial class ToolBar
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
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
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolBar));
            this.dataInputImageList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // dataInputImageList
            // 
            this.dataInputImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("dataInputImageList.ImageStream")));
            this.dataInputImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.dataInputImageList.Images.SetKeyName(0, "btnAdd");
            this.dataInputImageList.Images.SetKeyName(1, "btnCancel");
            this.dataInputImageList.Images.SetKeyName(2, "btnDelete");
            this.dataInputImageList.Images.SetKeyName(3, "btnFirst");
            this.dataInputImageList.Images.SetKeyName(4, "btnLast");
            this.dataInputImageList.Images.SetKeyName(5, "btnModify");
            this.dataInputImageList.Images.SetKeyName(6, "btnNext");
            this.dataInputImageList.Images.SetKeyName(7, "btnPrevious");
            this.dataInputImageList.Images.SetKeyName(8, "btnSave");
            this.dataInputImageList.Images.SetKeyName(9, "btnUpdate");
            this.dataInputImageList.Images.SetKeyName(10, "btnNextPage1");
            this.dataInputImageList.Images.SetKeyName(11, "btnAllPage1");
            this.dataInputImageList.Images.SetKeyName(12, "btnAllPage");
            this.dataInputImageList.Images.SetKeyName(13, "btnNextPage");
            this.dataInputImageList.Images.SetKeyName(14, "btnExportExcel");
            this.dataInputImageList.Images.SetKeyName(15, "btnImportExcel");
            this.dataInputImageList.Images.SetKeyName(16, "btnCopy");
            this.dataInputImageList.Images.SetKeyName(17, "btnDepacketage");
            this.dataInputImageList.Images.SetKeyName(18, "btnPacketage");
            // 
            // ToolBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ToolBar";
            this.Size = new System.Drawing.Size(158, 51);
            this.ResumeLayout(false);

        }

        #endregion

        #region 非自动生成代码
        private System.Windows.Forms.ImageList dataInputImageList;
        #endregion
    }
}
