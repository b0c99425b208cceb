/*
 * The button opens a file picker limited to .wav and .mp3 files and writes the chosen path into
 * the text. Every text change strips a leading application base directory, so files under it are
 * stored as relative paths.
 */
using System;
using System.Windows.Forms;

namespace MiveRel.Client
{
    public class HabitAwakeEditor : MiveRel.Controls.StarTextButtonEditor
    {
        public HabitAwakeEditor()
        {
            this.ButtonClick += new EventHandler(InvokeSelect);
            this.TextChanged += new EventHandler(InvokeTextChanged);
        }

        private void InvokeSelect(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "*.wav|*.wav|*.mp3|*.mp3";
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    this.Text = dialog.FileName;
                }
            }
        }

        private void InvokeTextChanged(object sender, EventArgs e)
        {
            string strBase = AppDomain.CurrentDomain.BaseDirectory;
            // For example, base C:\App\ and text C:\App\Sounds\a.wav become Sounds\a.wav;
            // assigning Text here raises this handler again.
            if (this.Text.StartsWith(strBase))
            {
                this.Text = this.Text.Substring(strBase.Length);
            }
        }
    }
}
