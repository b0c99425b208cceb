/*
 * Tab header that, when the Quavevo skin style is on, paints a slice of a bundled bar bitmap as
 * its background, and otherwise uses the base painting; it also provides a static helper that
 * copies a clipped rectangle out of a bitmap.
 */
using System.Windows.Forms;
using MiveRel.Lang;
using MiveRel.Controls;
using MiveRel.Window;
using MiveRel.Core;
using System.Drawing;
using System.Management;
using MiveRel.Sys;
using MiveRel.Client.Properties;

namespace MiveRel.Client.Controls
{
    internal class QuavevoTabHead : StarTabHead
    {
        public QuavevoTabHead()
        {
            this.Border = FrameBorder.None;
            this.Padding = new Padding(-1);
        }


        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The fifth argument to DrawBackGround is 60 - Height - 2; for a 30-pixel-high header
            // that is 28.
            if (SkinHelper.IsUseQuavevoStyle)
            {
                Bitmap bmp = Properties.Resources.bj_bar;
                SkinHelper.DrawBackGround(
                e.Graphics,
                bmp,
                new Rectangle(0, 0, this.Width, this.Height),
                0,
                60 - this.Height-2,
                bmp.Width,
                this.Height);
                // The resource bitmap is fetched again on each paint and disposed once drawing
                // ends.
                bmp.Dispose();
            }
            else
            {
                base.OnPaintBackground(e);
            }
        }

        /// <summary>
        /// Returns null for a null bitmap or a start point past its right or bottom edge. Width and
        /// height are clipped to the bitmap's edge: a 100-wide bitmap with StartX 80 and iWidth 50
        /// yields a 20-wide result. The output is 24bpp RGB, so alpha is dropped. Any exception
        /// while copying returns null, and the caller owns the returned bitmap.
        /// </summary>
        public static Bitmap KiCut(
            Bitmap b,
            int StartX,
            int StartY,
            int iWidth,
            int iHeight)
        {
            if (b == null)
            {
                return null;
            }

            int w = b.Width;
            int h = b.Height;

            if (StartX >= w || StartY >= h)
            {
                return null;
            }

            if (StartX + iWidth > w)
            {
                iWidth = w - StartX;
            }
            if (StartY + iHeight > h)
            {
                iHeight = h - StartY;
            }

            try
            {
                Bitmap bmpOut = new Bitmap(iWidth, iHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                Graphics g = Graphics.FromImage(bmpOut);
                g.DrawImage(b, new Rectangle(0, 0, iWidth, iHeight),
                    new Rectangle(StartX, StartY, iWidth, iHeight), GraphicsUnit.Pixel);
                g.Dispose();

                return bmpOut;
            }
            catch
            {
                return null;
            }
        }
    }
}
