// Stand-in for AForge.Controls' camera player (a video device, not served by any registry).
// A plain Windows Forms control: no camera is opened and no frame is drawn.
namespace AForge.Controls
{
    public class VideoSourcePlayer : System.Windows.Forms.Control
    {
    }
}
