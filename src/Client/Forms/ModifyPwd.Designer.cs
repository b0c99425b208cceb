using MiveRel.Controls;
namespace MiveRel.Client
{
    partial class ModifyPwd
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
            this.btnCancel = new MiveRel.Controls.StarButton();
            this.btnOK = new MiveRel.Controls.StarButton();
            this.pnlMain = new MiveRel.Controls.StarPanel();
            this.edtOld = new MiveRel.Controls.StarPasswordEditor();
            this.edtNew2 = new MiveRel.Controls.StarPasswordEditor();
            this.edtNew1 = new MiveRel.Controls.StarPasswordEditor();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();

            this.btnCancel.Location = new System.Drawing.Point(172, 124);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(69, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "取消";

            this.btnOK.Location = new System.Drawing.Point(73, 124);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(69, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "确定";

            this.pnlMain.Controls.Add(this.edtOld);
            this.pnlMain.Controls.Add(this.btnCancel);
            this.pnlMain.Controls.Add(this.btnOK);
            this.pnlMain.Controls.Add(this.edtNew2);
            this.pnlMain.Controls.Add(this.edtNew1);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Padding = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.pnlMain.Size = new System.Drawing.Size(294, 175);
            this.pnlMain.TabIndex = 12;

            this.edtOld.FieldNameKey = null;
            this.edtOld.Label = "原密码 ";
            this.edtOld.Location = new System.Drawing.Point(49, 18);
            this.edtOld.Name = "edtOld";
            this.edtOld.Size = new System.Drawing.Size(195, 21);
            this.edtOld.Style = BoxStyle.Normal;
            this.edtOld.TabIndex = 0;
            this.edtOld.WindowBack = false;

            this.edtNew2.FieldNameKey = null;
            this.edtNew2.Label = "再输一次 ";
            this.edtNew2.Location = new System.Drawing.Point(49, 80);
            this.edtNew2.Name = "edtNew2";
            this.edtNew2.Size = new System.Drawing.Size(195, 21);
            this.edtNew2.Style = BoxStyle.Normal;
            this.edtNew2.TabIndex = 2;
            this.edtNew2.WindowBack = false;

            this.edtNew1.FieldNameKey = null;
            this.edtNew1.Label = "新密码 ";
            this.edtNew1.Location = new System.Drawing.Point(49, 49);
            this.edtNew1.Name = "edtNew1";
            this.edtNew1.Size = new System.Drawing.Size(195, 21);
            this.edtNew1.Style = BoxStyle.Normal;
            this.edtNew1.TabIndex = 1;
            this.edtNew1.WindowBack = false;

            this.ClientSize = new System.Drawing.Size(294, 175);
            this.Controls.Add(this.pnlMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ModifyPwd";
            this.Text = "更改密码";
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private MiveRel.Controls.StarButton btnOK;
        private MiveRel.Controls.StarButton btnCancel;
        private MiveRel.Controls.StarPanel pnlMain;
        private MiveRel.Controls.StarPasswordEditor edtNew2;
        private MiveRel.Controls.StarPasswordEditor edtNew1;
        private MiveRel.Controls.StarPasswordEditor edtOld;
    }
}
