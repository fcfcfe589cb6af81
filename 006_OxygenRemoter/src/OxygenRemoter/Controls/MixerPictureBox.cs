using System.Windows.Forms;

namespace OxygenRemoter.Controls
{
    /// <summary>
    /// Picture of the mixer logo: the image is zoomed to fit and a click asks to change it.
    /// </summary>
    public class MixerPictureBox : PictureBox
    {
        public MixerPictureBox()
        {
            this.SizeMode = PictureBoxSizeMode.Zoom;
            this.Cursor = Cursors.Hand;
        }
    }
}
