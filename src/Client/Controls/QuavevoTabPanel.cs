/*
 * Tab panel deriving from StarTabPanel, whose background painting is handed straight to the base
 * class.
 */
using MiveRel.Controls;
using System.Windows.Forms;

namespace MiveRel.Client.Controls
{
    internal class QuavevoTabPanel:StarTabPanel
    {
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }
    }
}
