// Stand-in for the protected main module, which is not part of this source: the window that the
// launcher opens once it has decrypted and loaded npen.dat.
using System.Windows.Forms;

namespace NetworkPing.View
{
    public class MainForm : Form
    {
        public MainForm()
        {
            Text = "Network Ping";
        }
    }
}
