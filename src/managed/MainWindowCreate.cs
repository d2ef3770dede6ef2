/*
 * Builds the main window by creating each widget and letting it add itself to this form, then
 * stores the starting size, hooks resizing and shows the first selection. The selection refresh
 * reads the character selector's node and rebuilds the poses, tabs, cloth list, element selection
 * and placement from it, in that order.
 */
using System;
using System.Windows.Forms;
using MaxCustomControls;

public partial class MainWindowClass : MaxForm
{
    // Create the Window and its Widgets.
    public MainWindowClass ( )
    {
        window = this;
        Width = 950;
        Height = 1010;

        // Widgets.
        m_menu = new MainWindowMenu ( );
        m_menu.Create ( this );
        m_characterInfo = new MainWindowSelectionInfo ( );
        m_characterInfo.CreateInfo ( this );
        m_placementWidget = new MainWindowPlacementWidget ( );
        m_placementWidget.Create ( this );
        m_characterWidget2 = new MainWindowCharacterSelector2 ( );
        m_characterWidget2.CreateSelektor ( this );
        m_generalSelectorWidget = new MainWindowGeneralSelector ( );
        m_generalSelectorWidget.CreateWidget ( this );
        m_clothWidget = new MainWindowClothSelector ( );
        // The cloth widget is laid out against the window's height, which is 1010 at this point.
        m_clothWidget.Create ( this, Height );

        // Backup.
        base_width = Width;
        base_height = Height;

        Resize += new EventHandler ( ResizeEvent );
        UpdateTitle ( );
        UpdateCharacterSelectionFromGUI ( );
    }

    // Take the Character Selektor's node as the selection and show it.
    public void UpdateCharacterSelectionFromGUI ( )
    {
        m_characterWidget2.SelectNode ( );
        // Poses are rebuilt against the current width.
        m_generalSelectorWidget.RebuildPoses ( Width );
        RebuildTabs ( );
        m_clothWidget.Rebuild ( this, Height );
        UpdateElementSelection ( );
        m_placementWidget.Update ( );
    }
}
