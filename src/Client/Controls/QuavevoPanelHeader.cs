/*
 * When SkinHelper.IsUseQuavevoStyle is set, this header panel skips the normal background and
 * draws the whole bj_bar resource image into its client area. Otherwise both paint steps fall
 * through to the DevExpress base panel.
 */
using System.Windows.Forms;
using System.Drawing;
using MiveRel.Controls;

namespace MiveRel.Client.Controls
{
    class QuavevoPanelHeader : DevExpress.XtraEditors.PanelControl
    {
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (!SkinHelper.IsUseQuavevoStyle)
            {
                base.OnPaintBackground(e);
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            if (SkinHelper.IsUseQuavevoStyle)
            {
                using (Image bgImage = Properties.Resources.bj_bar)
                    SkinHelper.DrawBackGround(e.Graphics, bgImage, ClientRectangle,
                        0, 0, bgImage.Width, bgImage.Height);
            }
            else
                base.OnPaint(e);
        }
    }
}
