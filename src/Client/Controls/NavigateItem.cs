/*
 * Draws a list of clickable rows, one for each IsMenu child of a bound SettingInfo node.
 * BindChildNode builds two parallel lists: listRect holds the 22-pixel row rectangles and
 * listSetting holds the matching nodes. OnPaint walks the same menu children in the same order and
 * indexes listRect by that count. Mouse handlers hit-test listRect to set the hover and selected
 * rows and pass the clicked node to ItemClick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using MiveRel.Controls;
using System.Drawing.Drawing2D;

namespace MiveRel.Client.Controls
{
    public class NavigateItem : StarPanel
    {
        /// <summary>
        /// Node whose menu children are shown. It stays null until BindChildNode gets a non-null
        /// node, and OnPaint draws nothing while it is null.
        /// </summary>
        SettingInfo setCurrent = null;

        /// <summary>
        /// Index i lines up with listSetting[i] and with the i-th IsMenu entry of
        /// setCurrent.DetailList, so DetailList must not change after binding.
        /// </summary>
        List<Rectangle> listRect = new List<Rectangle>();

        /// <summary>
        /// When this is null, clicks neither select a row nor repaint.
        /// </summary>
        public Action<SettingInfo> ItemClick = null;
        List<SettingInfo> listSetting = new List<SettingInfo>();
        /// <summary>
        /// Row under the pointer, or -1 for none. nSelectedIndex is the last clicked row, also -1
        /// for none, and both are reset on every bind.
        /// </summary>
        int nCurrentIndex = -1;
        int nSelectedIndex =-1;

        public NavigateItem()
        {
            this.ContainerType = SkinBackColorType.Normal;
        }


        public void SetSelect(SettingInfo set)
        {
           
        }
        protected override void OnMouseClick(MouseEventArgs e)
        {
            
            if (null != ItemClick)
            {
                int i = 0;
                Point pt = e.Location;
                foreach (Rectangle recItem in listRect)
                {
                    if (recItem.Contains(pt))
                    {
                        nSelectedIndex = i;
                        Invalidate();

                        if (null != ItemClick)
                            ItemClick(listSetting[i]);
                        break;
                    }
                    i++;
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
           
            if (nCurrentIndex != -1)
            {
                nCurrentIndex = -1;
                Invalidate();
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Cleared first so that a move off every row leaves no hover index. A repaint is
            // requested only when a row is found.
            nCurrentIndex = -1;
            int i = 0;
            Point pt = e.Location;
            foreach (Rectangle recItem in listRect)
            {
                if (recItem.Contains(pt))
                {
                    nCurrentIndex = i;
                    Invalidate();
                    break;
                }
                i++;
            }

            // Focus goes to the parent on every move, so this control does not keep keyboard focus
            // while the pointer is over it.
            Parent.Focus();
        }

        /// <summary>
        /// Last scroll or wheel message seen, so the parent is refocused once per change of message
        /// kind rather than on every repeat.
        /// </summary>
        int LastMsg = -1;

       protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            switch (m.Msg)
            {
                case 0X0114: //WM_HSCROLL
                case 0X0115: //WM_VSCROLL
                case 0X020A: //WM_MOUSEWHEEL
                    {
                        if (LastMsg != m.Msg)
                        {
                            LastMsg = m.Msg;
                            if (null != Parent)
                                Parent.Focus();
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (null != setCurrent)
            {
                e.Graphics.FillRectangle(new SolidBrush(Color.White), this.ClientRectangle);
                int i = 0;

                int nIconWidth = 18;
                int nXPadding = 10;

                foreach (SettingInfo set in setCurrent.DetailList ?? new List<SettingInfo>())
                {
                    if (set.IsMenu)
                    {
                        Rectangle recItem = listRect[i];
                        string strImgKey = set.ImageKey.Trim();
                        if (strImgKey.IsNullOrEmpty())
                            strImgKey = "Func.DataForm.gif";

                        Color color = Color.Black;
                        // Selection wins over hover. A selected row gets SelectRowColor and white
                        // text, a hovered unselected row gets FocusColor, and any other row keeps
                        // black text.
                        if (i == nSelectedIndex)
                        {
                            color = Color.White;
                            e.Graphics.FillRectangle(new SolidBrush(SkinHelper.SelectRowColor), recItem);
                        }
                        else if (i == nCurrentIndex)
                        {

                            e.Graphics.FillRectangle(new SolidBrush(SkinHelper.FocusColor), recItem);
                        }
                        Image img = ResourceHelper.GetIcon(strImgKey);
                        if (null != img)
                            e.Graphics.DrawImage(img, new Point(recItem.Left + nXPadding, recItem.Top + 2));
                        var formatString = new StringFormat();
                        formatString.FormatFlags = StringFormatFlags.LineLimit;
                        formatString.Alignment = StringAlignment.Near;

                        var size = e.Graphics.MeasureString(set.ShowText,this.Font);

                        // Top offset that centres the text in the row: a 22-pixel row with
                        // 14-pixel text gives (22 - 14) / 2 = 4.
                        int nLineHeight = (recItem.Height - (int)size.Height) / 2;

                        // Text starts after the 18-pixel icon width and the 10-pixel padding, so
                        // rows at Left 0 get a box Width - 28 wide. LineLimit keeps only lines
                        // that fit the row height entirely.
                        e.Graphics.DrawString(set.ShowText, this.Font, new SolidBrush(color), new RectangleF(recItem.Left + nIconWidth + nXPadding, recItem.Top + nLineHeight, this.Width - nIconWidth - nXPadding - recItem.Left, recItem.Height), formatString);
                        i++;
                    }
                }
            }
        }
        /// <summary>
        /// 绑定子节点
        /// </summary>
        public void BindChildNode(SettingInfo set)
        {
            if (null == set)
                return;

            setCurrent = set;
            if (setCurrent.DetailList != null)
            {
                var listMenu = setCurrent.DetailList.Where(p => p.IsMenu);
                if (null != listMenu)
                {
                    // Height leaves 5 pixels above and below the rows, so three menu children give
                    // 3 * 22 + 10 = 76.
                    this.Height = (listMenu.Count()) * 22 + 10;
                }
            }

            listRect.Clear();
            listSetting.Clear();

            int nTop = 5;
            nCurrentIndex = -1;
            nSelectedIndex = -1;
            int nHeight = 22;
            // Rows stack from top 5 in steps of 22, so three children sit at 5, 27 and 49. Each
            // row takes this.Width as it is at bind time, and later width changes do not resize
            // it.
            foreach (SettingInfo submenu in setCurrent.DetailList ?? new List<SettingInfo>())
            {
                if (submenu.IsMenu)
                {
                    Rectangle recItem = new Rectangle(0, nTop, this.Width, nHeight);
                    nTop += nHeight;
                    listRect.Add(recItem);
                    listSetting.Add(submenu);
                }
            }
            Invalidate();
        }
    }
}
