using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

public class MainWindowClothPreview
{
    PictureBox m_preview = null;
	int  m_charUnique;
	int  m_clothUnique;
	String  m_url;
	bool  m_available;

    public void Place(int x, int y)
    {
        var c = m_preview;
        if (c is not null)
        {
            c.Visible = true;
            c.Location = new Point ( x, y );
        }
    }

	[return:MarshalAs(UnmanagedType.U1)]
    public bool isAvailable()
    {
        return m_available;
    }
    
    // Clicked.
    private void clicked( Object sender, MouseEventArgs e )
    {
	    Module1.selectRepositoryChar(m_charUnique, m_clothUnique, true);
    }
}
