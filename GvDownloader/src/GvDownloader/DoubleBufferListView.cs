using System.Windows.Forms;

namespace GvDownloader
{
    /// <summary>
    /// A ListView painted through a back buffer, so the status refresh every second does not
    /// flicker.
    /// </summary>
    public class DoubleBufferListView : ListView
    {
        public DoubleBufferListView()
        {
            this.DoubleBuffered = true;
        }
    }
}
