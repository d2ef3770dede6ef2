/*
 * Hosts the main form, which owns a set of selector widgets and passes resize, rebuild and
 * selection-refresh requests on to them. Rebuild shrinks the form to its stored base size,
 * recreates the character tree, the tab control and the cloth widget, then restores the user's
 * size and calls UpdateCharacterSelectionFromGUI. RebuildTabs does less: it rebuilds only the
 * non-pose tabs and resizes the cloth widget. Resizing is passed on only while the form is at
 * least 500 pixels wide. The static window field holds a form reference that any class can reach.
 */
using System;
using System.Windows.Forms;
using MaxCustomControls;

public partial class MainWindowClass : MaxForm
{
	// Global Window.
    public static MainWindowClass window = null;

    // Widget Data.
    private MainWindowCharacterSelector2 m_characterWidget2    = null;
    private MainWindowClothSelector m_clothWidget = null;
    private MainWindowSelectionInfo m_characterInfo = null;
    private MainWindowPlacementWidget m_placementWidget = null;
    private MainWindowGeneralSelector m_generalSelectorWidget = null;
    private MainWindowMenu m_menu = null;

    // Backup.
    private int base_width = 0;
    /// <summary>
    /// Rebuild resizes the form to base_width and base_height while the widgets are recreated; both
    /// start at 0.
    /// </summary>
    private int base_height = 0;

    // Update Title.
    public unsafe void UpdateTitle ( )
    {
        // The title is a fixed prefix plus the native repository path, copied by string(char*) up
        // to its first null character.
        Text = "ZALLANIA Manager 1.0 - " + new string( Module1.getActiveRepositoryPath() );
    }
                                      

    // Rebuild all except the Character Selektor.
    public void RebuildTabs ( )                                             
    {
        // Only the tabs after the pose tab are rebuilt for the current Width, so the character
        // tree and the pose tab keep their state.
        m_generalSelectorWidget.RebuildExeptPoses ( this, Width );
        m_clothWidget.UpdateWidth ( Width );
    }
    
    // Clicked one of the Images.
    public void ClickImage ( Object sender, EventArgs args )                      
    {
    }

    // Updates the current Character Selection
    // with a new selection, canceling the older one.
    public void UpdateElementSelection( )                                   
    {
        // The tabs are reselected first, and the info panel is refreshed after them.
        m_generalSelectorWidget.UpdateSelection ( );
        m_characterInfo.UpdateInfo( );
    }
    
    // Rebuild ALL. (Character Selektor)
    public void Rebuild ( )                                                 
    {
        // Variables.
        int width = Width;
        // The user's size is saved so it can be restored once the widgets have been rebuilt at the
        // base size.
        int height = Height;
        Width = base_width;
        Height = base_height;

        // Rebuild.
        this.m_characterWidget2.Rebuild ( this );
        // Each widget removes its old control from this form and adds a new one.
        this.m_generalSelectorWidget.Rebuild ( this );
        this.m_clothWidget.Rebuild ( this, Height );

        // Restore.
        Width = width;
        Height = height;
        // This runs after the size is restored, so the selection is applied to the final layout.
        UpdateCharacterSelectionFromGUI ( );
    }
    
    
    // Resize Event
    public void ResizeEvent( Object sender, EventArgs e )                 
    {
        var width = Width;
        
        // Cloth.
        if ( width >= 500 )
        {
            // Below 500 pixels neither widget is updated, so both keep their last layout; Width
            // equals width here.
            m_generalSelectorWidget.UpdateWidth ( width );                
            m_clothWidget.UpdateWidth ( Width );
        }
    }                

    // Update Character Info.
    public void UpdateInfoField ( )                                         
    {
        m_characterInfo.UpdateInfo( );
    }



    // Updates Selektors without rebuilding them.
    public void UpdateSelections ( )                                        
    {
        // Only the pose and skin tabs are reselected; the style tab and the other pages are left
        // as they are.
        this.m_generalSelectorWidget.UpdatePoseSelection ( );
        this.m_generalSelectorWidget.UpdateSkinSelection ( );
    }
}
