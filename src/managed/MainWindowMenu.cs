/*
 * Builds the main window's menu bar with two top-level menus. The ZALLANIA menu's only item starts
 * a process for a shop address. The Repository menu's Reload and Set Repository items forward to
 * Module1.reloadRepository and Module1.setRepositoryPath. Create wires every click handler, so it
 * must run before any item can react.
 */
using System;
using MaxCustomControls;
using System.Windows.Forms;

public class MainWindowMenu
{
    private MenuStrip m_menu = null;
    private ToolStripMenuItem m_menu_zallania = null;
    private ToolStripMenuItem m_menu_repo = null;
    
    // Create.
    public void Create ( Form parent )
    {
        // Menu.
        m_menu = new MenuStrip ( );

        // Zallania.
        m_menu_zallania = new ToolStripMenuItem ( "ZALLANIA" );

            // Shop.
            ToolStripMenuItem shop =  new ToolStripMenuItem ( "Visit Shop" );
            shop.Click += new EventHandler(clicked_shop);
            m_menu_zallania.DropDownItems.Add ( shop );

        // Reps.
        m_menu_repo = new ToolStripMenuItem ( "Repository" );  

            // Reload.
            ToolStripMenuItem reload = new ToolStripMenuItem ( "Reload" );
            reload.Click += new EventHandler(clicked_reload);
            m_menu_repo.DropDownItems.Add ( reload );

            // Set Path.
            ToolStripMenuItem setPath = new ToolStripMenuItem ( "Set Repository" );
            setPath.Click += new EventHandler(clicked_setPath);
            m_menu_repo.DropDownItems.Add ( setPath );

        // Combine.
        m_menu.Items.Add ( m_menu_zallania );
        m_menu.Items.Add ( m_menu_repo   );
        // The strip only shows once it is added to the parent's controls, after both top-level
        // menus are attached to it.
        parent.Controls.Add ( m_menu );
    }

    // Shop.
    void clicked_shop(Object sender, EventArgs e)
    {
	    // Passes the shop address to Process.Start and does nothing else.
	    System.Diagnostics.Process.Start("http://www.shop.example");
    }

    // Reload.
    void clicked_reload(Object sender, EventArgs e)
    {
	    // The menu keeps no repository state; reloading is left entirely to Module1.
	    Module1.reloadRepository();
    }

    // Set Path.
    void clicked_setPath(Object sender, EventArgs e)
    {
	    Module1.setRepositoryPath();
    }
}
