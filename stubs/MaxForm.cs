// Stand-in for MaxCustomControls.MaxForm, 3ds Max's base class of its forms: a plain Form here.
using System.Windows.Forms;

namespace MaxCustomControls
{
    public class MaxForm : Form
    {
    }
}
