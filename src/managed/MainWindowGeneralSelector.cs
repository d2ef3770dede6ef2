/*
 * Keeps the main TabControl together with a list of page objects whose order matches its tab
 * pages; index 0 is the pose page. RebuildExeptPoses removes every page after the first, rebuilds
 * them for the active character from Module1 and applies the width and the selection.
 * UpdateSelection reselects the pose, skin and cloth-material tabs. For each of these it reads the
 * current name from Module1, resolves it to a container through the active character and selects
 * that container's unique id. Every other page updates itself. Selecting a tab gives the parent
 * form's focus to the first control of that page.
 */
using System.Collections.Generic;
using MaxCustomControls;
using System.Windows.Forms;
using System.Drawing;

public partial class MainWindowGeneralSelector
{
    private TabControl m_control = null;
	/// <summary>
	/// SelectTabControl reads m_pages by the tab page index, so the two must stay in the same
	/// order.
	/// </summary>
	private readonly List< MainWindowGeneralPage > m_pages = new List< MainWindowGeneralPage > ( );

    // Widget Data.
    MainWindowPosesTab posesTab = null;
    MainWindowSkinTab skinTab = null;
    MainWindowClothMaterialsTab clothMaterialTab = null;

    // Parent
    Form m_parent = null;
    
    // Create Widget.
    public void CreateWidget( Form parent )
    {
        // Copy.
        m_parent = parent;

        // TabControl.
        m_control = new TabControl( );
        m_control.Location = new Point( 185, 95 );
        m_control.Size = new Size( 735, 525 );
        m_control.Appearance = TabAppearance.Buttons;
        m_control.ItemSize = new Size( 80, 25 );
        // Buttons-style headers with a fixed 80 by 25 size.
        m_control.SizeMode = TabSizeMode.Fixed;
        m_control.Anchor = ( AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right );
        parent.Controls.Add( m_control );

        // Selected fires when the user switches tabs; the handler moves focus into the new page.
        m_control.Selected += new TabControlEventHandler( SelectTabControl );
    }

    // Rebuild Widget.
    public void Rebuild( Form parent )
    {
        // Cancel Controls.
        parent.Controls.Remove( m_control );
        m_control = null;

        // Create Again.
        CreateWidget( parent );
    }

    // Rebuild but with new Props.
    public void RebuildExeptPoses( Form parent, int formWidth )
    {
        unsafe
        {
            // Reset.
            {
                // m_pages must already hold the pose page at index 0; an empty list makes the
                // indexer throw ArgumentOutOfRangeException.
                MainWindowGeneralPage poseTab = m_pages[ 0 ];
                m_pages.Clear ( );
                m_pages.Add ( poseTab );
            }

            // Removing index 1 repeatedly deletes every tab page after the first.
            while ( m_control.TabPages.Count > 1 )
            {
                m_control.TabPages.RemoveAt( 1 );
            }

            // Rebuild.
            var character = Module1.getCharacter ( Module1.getCharacterUnique ( ) );
            // With no active character the method returns after clearing, so only the pose tab
            // remains.
            if ( character == null )
            {
                return;
            }
            BuildPages ( character, formWidth );

            // Widths are applied only to the rebuilt pages; the pose page keeps its own.
            UpdateWidthExeptPoses ( formWidth );
            UpdateSelection();
        }
    }

    // Update Widget.
    public void InitWidget ( )
    {

    }

    // Update Selection.
    public unsafe void UpdateSelection( )                       
    {
        // These three tabs are updated from the native state here and are skipped in the loop
        // below.
        UpdatePoseSelection ( );
        UpdateSkinSelection ( );
        UpdateStyleSelection( );

        for ( int i = 0; i < m_pages.Count; i++ )
        {
            MainWindowGeneralPage page = m_pages[ i ];

            // These are reference comparisons; a tab field that is still null excludes no page.
            if ( page != posesTab      && 
                 page != skinTab       && 
                 page != clothMaterialTab )
            {
                page.UpdateSelection ( );
            }
        }
    }
    
	// Resise Event.
    public void UpdateWidthExeptPoses ( int width )
    {
		// Starting at 1 skips the pose page at index 0.
		for(int i = 1; i < m_pages.Count; i++)
        {
			m_pages[i].SetWidth(width);
        }
    }
                       
    // Select Pose.
    public unsafe void UpdatePoseSelection ( )                  
    {
        if ( posesTab is not null )
        {
            // Each lookup is null-checked; if the name, the character or the pose is missing, the
            // tab's selection is left unchanged.
            char* name = Module1.getCharacterPoseName ( );
            if ( name != null )
            {
                var character = Module1.getCharacter ( Module1.getCharacterUnique ( ) );
                if ( character != null )
			    {
				    var container = Module1.getPose( character, name );
                    if ( container != null )
			        {
				        var unique = Module1.getContainerUnique( container );
				        // The container's unique id is what identifies the entry on the tab.
				        posesTab.SelectOnlyUnique( unique );
                    }
                }
            }
        }
    }

    // Select Skin.
    public unsafe void UpdateSkinSelection ( )                  
    {
        if ( skinTab is not null )
        {
            var name = Module1.getCharacterSkinName();
            if ( name != null )
            {
                var character = Module1.getCharacter(Module1.getCharacterUnique());
                if (character != null)
                {
                    var container = Module1.getSkin(character, name);
                    if ( container != null )
			        {
				        var unique = Module1.getContainerUnique( container );
				        skinTab.SelectOnlyUnique( unique );
                    }
                }
            }
        }
    }

    // Select Style.
    public unsafe void UpdateStyleSelection ( )
    {
        if ( clothMaterialTab is not null )
        {
            var name = Module1.getClothMaterialName();
            if ( name != null )
            {
                // The cloth name is not null-checked; it is passed to getClothMaterial as it is.
                var clothName = Module1.getCharacterClothName();
                var character = Module1.getCharacter(Module1.getCharacterUnique());
                if (character != null)
                {
                    var container = Module1.getClothMaterial(character, clothName, name);
                    if ( container != null )
			        {
				        var unique = Module1.getContainerUnique( container );
				        clothMaterialTab.SelectOnlyUnique( unique );
                    }
                }
            }
        }
	}

    // Select TabControl.
    private void SelectTabControl( object sender, TabControlEventArgs e )
    {
        // The index is -1 when no tab is selected, and it can exceed m_pages when a tab page has
        // no page object; both cases do nothing.
        if (e.TabPageIndex >= m_pages.Count || e.TabPageIndex == -1)
        {
            return;
        }
        var page = m_pages[ e.TabPageIndex ];
        if ( page is not null )
        {
            m_parent.ActiveControl = page.GetFirstControl ( );
        }
    }
}
