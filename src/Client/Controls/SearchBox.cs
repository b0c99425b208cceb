/*
 * Lets the user find a menu function by typing into a popup edit that shows a grey placeholder
 * prompt. Typed keys filter UserHelper.Current.SettingList, and the matches appear in a popup list
 * box. listResult and the list box's settingList are the same list, so one row index picks both
 * the drawn icon and the SettingInfo that OpenFunction opens. Enter or a click opens the selected
 * entry, subject to the user's rights, either as a MainForm page or as a dialog. The glyph button
 * lists every menu entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;

using MiveRel.Controls;
using System.Drawing;

namespace MiveRel.Client.Controls
{
    internal class SearchBox : StarPanel
    {
        PopupContainerEditCtrl popContainer = null;
        ListBoxCtrl listBox = new ListBoxCtrl();
        public SearchBox()
        {
            this.Border = MiveRel.Controls.FrameBorder.None;
            // Must run before the steps below because it creates popContainer, which is null until
            // then. It also sets the 192 by 22 size that the popup width copies.
            InitializeComponent();

            this.ContainerType = SkinBackColorType.Normal_Dark;
            this.Padding = new Padding(2);

            popContainer.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            popContainer.Dock = DockStyle.Fill;
            var popupControl = new DevExpress.XtraEditors.PopupContainerControl();
            popupControl.Width = this.Width;
            popupControl.Controls.Add(listBox);

            listBox.ItemHeight = 22;
            listBox.Dock = DockStyle.Fill;

            popContainer.Properties.ShowPopupCloseButton = false;
            popContainer.Properties.PopupSizeable = false;
            popContainer.Properties.PopupControl = popupControl;

            popContainer.MouseDown += new MouseEventHandler(popContainer_MouseDown);
            popContainer.KeyPress += new KeyPressEventHandler(popContainer_KeyPress);
            popContainer.KeyUp += new KeyEventHandler(popContainer_KeyUp);
            popContainer.MouseLeave += new EventHandler(popContainer_MouseLeave);
            popContainer.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(popContainer_ButtonClick);

            listBox.Click += new EventHandler(listBox_Click);
            listBox.MouseMove += new MouseEventHandler(listBox_MouseMove);
            ResetTexts();
        }

        void popContainer_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // With bShowAll set, the empty key lists every IsMenu entry, and focus then moves to
            // the list so the arrow keys act on it.
            SearchFunction("", true);
            listBox.Focus();
        }

        void popContainer_MouseLeave(object sender, EventArgs e)
        {
            // Only a blank edit gets the prompt back, so typed text survives the pointer leaving.
            if (popContainer.Text.Trim() == "")
                ResetTexts();
        }

        void popContainer_MouseDown(object sender, MouseEventArgs e)
        {
            popContainer.ForeColor = Color.Black;
            if (popContainer.Text == strEmptyInfo)
                popContainer.Text = "";
        }
        string strEmptyInfo = "请输入功能名称或拼音首字母";

        void ResetTexts()
        {
            popContainer.ForeColor = Color.Gray;
            popContainer.Text = strEmptyInfo;
        }

        List<SettingInfo> listResult = new List<SettingInfo>();

        void popContainer_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down)
            {
                // Moves down only if a next row exists. With 3 rows at index 2, the test 3 > 3
                // fails and the selection stays; from -1 the selection moves to row 0.
                if ((listBox.Items.Count > listBox.SelectedIndex + 1) &&
                    (listBox.Items.Count > 0))
                {
                    listBox.SelectedIndex = listBox.SelectedIndex + 1;
                }
            }
            else if (e.KeyCode == Keys.Up)
            {
                if ((listBox.Items.Count > listBox.SelectedIndex) &&
                    (listBox.SelectedIndex >= 1))
                {
                    listBox.SelectedIndex = listBox.SelectedIndex - 1;
                }
            }
            else if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete)
            {
                // KeyUp runs after the deletion, so the text is already the shortened key. An
                // empty key still matches every menu entry through ShowText.StartsWith.
                SearchFunction(popContainer.Text, false);
            }
            else if (e.KeyCode == Keys.Return)
            {
                OpenFunction();
            }
        }

        /// <summary>
        /// 打开功能
        /// </summary>
        void OpenFunction()
        {
            if (listBox.SelectedIndex == -1)
                return;
            SettingInfo funcCut = listResult[listBox.SelectedIndex];
     
            // The prompt is restored and the popup closed first. DoEvents then processes the
            // pending messages before the page or dialog opens.
            ResetTexts();
            popContainer.ClosePopup();
            Application.DoEvents();
            var frm = (this.FindForm() as MainForm);

            // Rights are checked by FuncName; without the right, nothing opens and no message is
            // shown.
            if (UserHelper.Current.CheckRight(funcCut.FuncName))
            {
                if (null == funcCut)
                    return;

                if (funcCut.IsPopup == false)
                {
                    frm.OpenPage(RefreshMode.Enforce, funcCut.FuncName);
                }
                else
                {
                    int nWidth = 0;
                    int nHeight = 0;
                    // Dialog size comes from the first two Parameter values, for example 1024 and
                    // 768, and falls back to 800 by 600 when fewer than two are given.
                    if ((null != funcCut.Parameter) && funcCut.Parameter.Count >= 2)
                    {
                        nWidth = Convert.ToInt32(funcCut.Parameter[0]);
                        nHeight = Convert.ToInt32(funcCut.Parameter[1]);
                    }
                    else
                    {
                        nWidth = 800;
                        nHeight = 600;
                    }
                    var plugPage = frm.CreatePage(funcCut);

                    MiveRel.Window.Dialog.DialogHelper.PopWinForm(frm, funcCut, plugPage, new Size(nWidth, nHeight));
                }
            }
        }

        void popContainer_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyPress fires before the character reaches the text. The prompt is therefore
            // cleared here, and the key is built from the text plus the new character.
            if (popContainer.Text == strEmptyInfo)
                popContainer.Text = "";

            // Only Latin letters and characters above code 256, such as Chinese text, start a
            // search; digits, spaces and punctuation do not.
            if ((e.KeyChar >= 'A' && e.KeyChar <= 'Z') ||
              (e.KeyChar >= 'a' && e.KeyChar <= 'z') || e.KeyChar > 256)
            {
                var strKey = popContainer.Text + e.KeyChar.ToString();
                SearchFunction(strKey, false);
            }
        }

        void SearchFunction(string strKey, bool bShowAll)
        {
            if ( (strKey == strEmptyInfo))
                    return;

            // bShowAll lists every IsMenu entry. Otherwise an entry matches when its FuncName
            // starts with the key ignoring case, its ShowText starts with it, or the GetPingYing
            // form of ShowText starts with it ignoring case.
            if( bShowAll)
                listResult = UserHelper.Current.SettingList.Where(p => p.Value.IsMenu).Select(p => p.Value).ToList();

            else
                listResult = UserHelper.Current.SettingList.Where(p => p.Value.IsMenu && ( p.Value.FuncName.StartsWithIgnoreCase(strKey) ||
                                                                        p.Value.ShowText.StartsWith(strKey) ||
                                                                        p.Value.ShowText.GetPingYing().StartsWithIgnoreCase(strKey)))
                                                                .Select(p => p.Value).ToList();
            if (null == listResult)
                return;

            listBox.Items.Clear();
            listBox.BeginUpdate();

            listBox.settingList = listResult;
            foreach (var func in listResult)
            {
                listBox.Items.Add(func.ShowText);
            }
            listBox.EndUpdate();
    
            // With matches, row 0 is preselected and the popup opens at this control's width and
            // 290 pixels high. Focus then returns to the edit so typing can continue. With no
            // matches the popup closes.
            if (listBox.Items.Count > 0)
            {
                this.popContainer.Properties.ShowPopupShadow = true;
                listBox.SelectedIndex = 0;
                popContainer.Properties.PopupFormSize = new Size(this.Width,290);
                popContainer.ShowPopup();
                popContainer.Focus();
            }
            else
            {
                popContainer.ClosePopup();
            }
            
        }

        private void InitializeComponent()
        {
            this.popContainer = new PopupContainerEditCtrl();
            ((System.ComponentModel.ISupportInitialize)(this.popContainer.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // popContainer
            // 
            this.popContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.popContainer.EditValue = "";
            this.popContainer.Location = new System.Drawing.Point(0, 0);
            this.popContainer.Name = "popContainer";
            this.popContainer.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph)});
            this.popContainer.Size = new System.Drawing.Size(192, 21);
            this.popContainer.TabIndex = 0;
            // 
            // SearchBox
            // 

            this.Controls.Add(this.popContainer);
            this.Name = "SearchBox";
            this.Size = new System.Drawing.Size(192, 22);
            ((System.ComponentModel.ISupportInitialize)(this.popContainer.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        void listBox_MouseMove(object sender, MouseEventArgs e)
        {
            // Hovering selects the row under the pointer, so a click opens the hovered row. Off
            // every row, IndexFromPoint is negative and the selection is kept.
            var nIndex = listBox.IndexFromPoint(e.Location);
            if (nIndex < 0)
                return;

            listBox.SelectedIndex = nIndex;
        }

        void listBox_MouseHover(object sender, EventArgs e)
        {
            if (-1 == listBox.SelectedIndex)
                return;
        }

        void listBox_Click(object sender, EventArgs e)
        {
            OpenFunction();
           
        }

        void listBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
            }
        }
    }

    /// <summary>
    /// The Height declared here hides the inherited property. Code holding a PopupContainerEditCtrl
    /// reference reads 30, while the constructor sets the real size through base.Height to 35.
    /// </summary>
    public class PopupContainerEditCtrl : PopupContainerEdit
    {

        public PopupContainerEditCtrl()
        {
            base.Height = 35;
        }

        public int Height
        {
            get
            {
                return 30;
            }
        }
    }

    public class ListBoxCtrl : ListBoxControl
    {
        public List<SettingInfo> settingList { get; set; }
        public ListBoxCtrl()
        {
           
            settingList = new List<SettingInfo>();
            this.DrawItem += new DevExpress.XtraEditors.ListBoxDrawItemEventHandler(ListBoxCtrl_DrawItem);

        }

        void ListBoxCtrl_DrawItem(object sender, DevExpress.XtraEditors.ListBoxDrawItemEventArgs e)
        {
            // Rows beyond settingList are left to default drawing. Covered rows set Handled so
            // that default drawing is skipped.
            if (settingList.Count > e.Index)
            {
                string stringName = this.GetItemText(e.Index);
                Color itemColor = Color.Black;
                if (e.Index == this.SelectedIndex)
                {
                    using (SolidBrush brush = new SolidBrush(SkinHelper.SelectRowColor))
                        e.Graphics.FillRectangle(brush, e.Bounds);
                    itemColor = Color.White;
                }

                // The icon is drawn 16 by 16 at x 6 and the text at x 25, both 3 pixels below the
                // row top.
                Image imgIcon = ResourceHelper.GetIcon(settingList[e.Index].ImageKey);

                if ((null != imgIcon))
                    e.Graphics.DrawImage(imgIcon, new Rectangle(6, e.Bounds.Top+3, 16, 16));

                using (SolidBrush brush = new SolidBrush(itemColor))
                    e.Graphics.DrawString(stringName, this.Font, brush, new PointF(25, e.Bounds.Top + 3));
                e.Handled = true;
            }
        }
    }
}
