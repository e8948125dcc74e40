using System.Drawing;
using System.Windows.Forms;

namespace FenneNex.live
{
    public class VdSwitchService
    {
        private LiveClass liveClass;

        public VdSwitchService(LiveClass _liveClass)
        {
            this.liveClass = _liveClass;
        }

        /// <summary>
        /// Switches the double-clicked panel between the small size and the big one, keeping the
        /// small panel's proportion, in screen pixels as initVdPanel sizes it.
        /// </summary>
        public void vdPanel_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Control panel = (Control)sender;
            bool small = panel.Size.Width == (int)(this.liveClass.vdPanelWidth / LiveClass.WidthRatio);
            int width = small ? this.liveClass.vdPanelBigWidth : this.liveClass.vdPanelWidth;
            int height = width * this.liveClass.vdPanelHeight / this.liveClass.vdPanelWidth;
            panel.Size = new Size((int)(width / LiveClass.WidthRatio), (int)(height / LiveClass.HeightRatio));
        }
    }
}
