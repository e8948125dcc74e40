/*
 * Creates and wires the WinForms panels that carry video inside a WPF window, taking all sizes and
 * ratios from the shared LiveClass. addPanelToContent wraps a control in a WindowsFormsHost inside
 * a grid sized from LiveClass. initVdPanel builds a grey panel, and for teacher roles it adds
 * double-click switching from vdSwitchService and hover handlers. The hover handlers set the
 * parent window's cursor: a hand over small views, an arrow over views wider than both
 * vdPanelBigWidth and vdPanelWidth. Leaving any view always restores the arrow.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AForge.Controls;
using System.Timers;
using Newtonsoft.Json.Linq;
using System.Net.Mime;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Forms.Integration;
using EO.WebBrowser;

namespace FenneNex.live
{
    public class VdPanelControl
    {
        /// <summary>
        /// Supplies the sizes, ratios, role, parent window and vdSwitchService used by every method
        /// below.
        /// </summary>
        private LiveClass liveClass;

        public VdPanelControl(LiveClass _liveClass)
        {
            this.liveClass = _liveClass;
        }

        public void addPanelToContent(Control control, System.Windows.Controls.Grid grid)
        {
            WindowsFormsHost wfh = new WindowsFormsHost();
            wfh.Child = control;
            // Sets the grid size every time a control is added, overwriting any earlier size with
            // the current LiveClass values.
            grid.Width = this.liveClass.vdPanelGridWidth;
            grid.Height = this.liveClass.vdPanelGridHeight;
            grid.Children.Add(wfh);
        }

        public Panel initVdPanel(int type = 0)
        {
            Panel panelVd = new Panel();
            panelVd.BorderStyle = BorderStyle.None;
            panelVd.BackColor = System.Drawing.Color.FromArgb(204, 204, 204);
            panelVd.Location = new Point(0, 0);
            // Stored sizes are divided by the ratios to get pixel sizes, and the int cast
            // truncates the result. For example, if WidthRatio is 2, a vdPanelWidth of 400 gives a
            // 200-pixel panel.
            panelVd.Size = new Size((int)(this.liveClass.vdPanelWidth / LiveClass.WidthRatio), (int)(this.liveClass.vdPanelHeight / LiveClass.HeightRatio));
            // Only the default type 0 combined with one of the three teacher roles gets handlers;
            // any other case returns a plain panel.
            if (type == 0 && (this.liveClass.roleType == RoleType.largeTeacher || this.liveClass.roleType == RoleType.smallTeacher || this.liveClass.roleType == RoleType.groupTeacher))
            {
                panelVd.MouseDoubleClick += new MouseEventHandler(this.liveClass.vdSwitchService.vdPanel_MouseDoubleClick);
                panelVd.MouseEnter += new EventHandler(this.vdPanel_MouseEnter);
                panelVd.MouseLeave += new EventHandler(this.vdPanel_MouseLeave);
            }
            return panelVd;
        }

        public void localSmallVideoPlayer_MouseEnter(object sender, EventArgs e)
        {
            VideoSourcePlayer player = (VideoSourcePlayer)sender;
            // A player counts as big only when it is wider than both vdPanelBigWidth and
            // vdPanelWidth. Big players keep the arrow, and smaller ones show the hand.
            if (player != null && (player.Size.Width > this.liveClass.vdPanelBigWidth && player.Size.Width > this.liveClass.vdPanelWidth))
            {

                this.liveClass.parentWindow.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            else
                this.liveClass.parentWindow.Cursor = System.Windows.Input.Cursors.Hand;
        }


        public void localSmallVideoPlayer_MouseLeave(object sender, EventArgs e)
        {
            VideoSourcePlayer player = (VideoSourcePlayer)sender;
            // Both branches set the arrow, so leaving a player always resets the cursor whatever
            // its size.
            if (player != null && (player.Size.Width > this.liveClass.vdPanelBigWidth && player.Size.Width > this.liveClass.vdPanelWidth))
            {

                this.liveClass.parentWindow.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            else
                this.liveClass.parentWindow.Cursor = System.Windows.Input.Cursors.Arrow;
        }


        public void ovoRemotePictureBox_MouseEnter(object sender, EventArgs e)
        {
            // Same width test as for the local player, applied to the PictureBox's own width
            // without any ratio.
            PictureBox player = (PictureBox)sender;
            if (player != null && (player.Size.Width > this.liveClass.vdPanelBigWidth && player.Size.Width > this.liveClass.vdPanelWidth))
            {

                this.liveClass.parentWindow.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            else
                this.liveClass.parentWindow.Cursor = System.Windows.Input.Cursors.Hand;
        }


        public void ovoRemotePictureBox_MouseLeave(object sender, EventArgs e)
        {
            PictureBox player = (PictureBox)sender;
            if (player != null && (player.Size.Width > this.liveClass.vdPanelBigWidth && player.Size.Width > this.liveClass.vdPanelWidth))
            {

                this.liveClass.parentWindow.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            else
                this.liveClass.parentWindow.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        public void vdPanel_MouseEnter(object sender, EventArgs e)
        {
            Panel panel = (Panel)sender;
            // The pixel width is multiplied back by WidthRatio, reversing the division in
            // initVdPanel, before comparing with the stored widths. For example, with a ratio of
            // 2, a 200-pixel panel is compared as 400.
            if (panel != null && ((int)(panel.Size.Width * LiveClass.WidthRatio) > this.liveClass.vdPanelBigWidth && (int)(panel.Size.Width * LiveClass.WidthRatio) > this.liveClass.vdPanelWidth))
            {

                this.liveClass.parentWindow.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            else
                this.liveClass.parentWindow.Cursor = System.Windows.Input.Cursors.Hand;
        }


        public void vdPanel_MouseLeave(object sender, EventArgs e)
        {
            Panel panel = (Panel)sender;
            // Either branch restores the arrow, so leaving any panel resets the cursor set by
            // vdPanel_MouseEnter.
            if (panel != null && ((int)(panel.Size.Width * LiveClass.WidthRatio) > this.liveClass.vdPanelBigWidth && (int)(panel.Size.Width * LiveClass.WidthRatio) > this.liveClass.vdPanelWidth))
            {

                this.liveClass.parentWindow.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            else
                this.liveClass.parentWindow.Cursor = System.Windows.Input.Cursors.Arrow;
        }
    }
}
