/*
 * Shows one cloth as a clickable thumbnail. Create reads the cloth container's unique id, url and
 * availability through Module1, and builds a hidden 100 by 300 PictureBox on the parent panel. It
 * loads the repository preview image if that file exists and, for an unavailable cloth, draws the
 * plugin's overlay image on top of it. Place must follow Create: it shows the box at the given
 * point and does nothing while no box exists. Clicking the box passes the stored character and
 * cloth ids to Module1.selectRepositoryChar.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.IO;

public class MainWindowClothPreview
{
    PictureBox m_preview = null;
	/// <summary>
	/// The ids and availability are stored by Create and read later by the click handler and by
	/// isAvailable.
	/// </summary>
	int  m_charUnique;
	int  m_clothUnique;
	String  m_url;
	bool  m_available;

    public void Place(int x, int y)
    {
        if (m_preview is not null)
        {
            m_preview.Visible = true;
            m_preview.Location = new Point ( x, y );
        }
    }

	/// <summary>
	/// The bool return value is marshaled as a single byte.
	/// </summary>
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

    // Create the Preview of a cloth.
    public unsafe void Create ( Panel parent, int charUnique, ZALLANIA.DataContainer* cloth )
    {
        m_charUnique = charUnique;
        m_clothUnique = Module1.getContainerUnique ( cloth );
        m_url = new string ( Module1.getAttribute ( cloth, "url" ) );
        m_available = Module1.isAvailable ( cloth );

        m_preview = new PictureBox ( );
        m_preview.Size = new Size ( 100, 300 );
        m_preview.BackColor = Color.DimGray;
        // The box stays hidden until Place sets its location.
        m_preview.Visible = false;
        String image = Module1.getRepositoryFile ( cloth, "preview" );
        // If no preview file exists, the box keeps no image and shows only its DimGray background,
        // with no overlay.
        if ( File.Exists ( image ) )
        {
            m_preview.Image = Image.FromStream ( File.OpenRead ( image ) );
            // The overlay path is the plugin folder joined with a fixed file name.
            String overlay = new string ( Module1.getPluginFolder ( ) ) + "\\overlay100x300.png";
            if ( m_available == false && File.Exists ( overlay ) )
            {
                // The overlay is drawn at 0,0 straight into the loaded preview image, and only for
                // an unavailable cloth whose overlay file exists.
                Graphics.FromImage ( m_preview.Image ).DrawImage ( Image.FromStream ( File.OpenRead ( overlay ) ), 0, 0 );
            }
        }
        m_preview.MouseClick += new MouseEventHandler ( clicked );
        parent.Controls.Add ( m_preview );
    }
}
