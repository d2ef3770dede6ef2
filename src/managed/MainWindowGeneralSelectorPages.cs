/*
 * Builds the selector's tab pages from the current character's records. RebuildPoses makes the
 * poses page, and BuildPages adds a skins page, a cloth materials page and one page per category.
 * Both hand records to a page's element maker through MakeElements, which reads each record's
 * preview, name, unique, availability and url. m_pages follows the tabs in order, and UpdateWidth
 * relies on its first entry being the poses page.
 */
using System;
using System.Windows.Forms;

public partial class MainWindowGeneralSelector
{
    // Rebuild page 0: the poses of the current character.
    public unsafe void RebuildPoses ( int formWidth )
    {
        // The old page 0 stays until the new one stands beside it.
        while ( m_control.TabPages.Count > 1 )
        {
            m_control.TabPages.RemoveAt ( 1 );
        }
        // Clearing m_pages before the add puts the new poses page at index 0.
        m_pages.Clear ( );

        var character = Module1.getCurrentCharacter ( );
        posesTab = new MainWindowPosesTab ( );
        // The page is made even when there is no character, titled with an empty name, so the tab
        // control keeps a first page.
        AddPage ( posesTab, 100, 300, character == null ? "" : GroupName ( character, ZALLANIA.CharacterData.CONTAINER.CONT_POSE ), formWidth );
        if ( m_control.TabPages.Count > 1 )
        {
            // The old page 0 is removed only if one existed, which makes the new page the first
            // tab.
            m_control.TabPages.RemoveAt ( 0 );
        }
        if ( character == null )
        {
            return;
        }
        // Poses are listed without a category filter.
        MakeElements ( posesTab.MakeElement, Module1.getRepositoryBaseElement ( character, ZALLANIA.CharacterData.CONTAINER.CONT_POSE, 0 ), null );
        posesTab.SetWidth ( formWidth );
        posesTab.ShowElements ( );
    }

    // Build the pages of a character except the poses: skins, cloth materials, a page a category.
    private unsafe void BuildPages ( ZALLANIA.CharacterData* character, int formWidth )
    {
        // Skins.
        skinTab = new MainWindowSkinTab ( );
        AddPage ( skinTab, 150, 150, GroupName ( character, ZALLANIA.CharacterData.CONTAINER.CONT_SKIN ), formWidth );
        MakeElements ( skinTab.MakeGeneralElement, Module1.getRepositoryBaseElement ( character, ZALLANIA.CharacterData.CONTAINER.CONT_SKIN, 0 ), null );
        var skin = Module1.getSkin ( character, Module1.getCharacterSkinName ( ) );
        if ( skin != null )
        {
            // Selecting the stored skin name again checks its element on the new page. If no skin
            // of this character has that name, the page stays unchecked.
            skinTab.SelectedElement ( Module1.getContainerUnique ( skin ) );
        }

        // Cloth Materials.
        clothMaterialTab = new MainWindowClothMaterialsTab ( );
        AddPage ( clothMaterialTab, 150, 150, GroupName ( character, ZALLANIA.CharacterData.CONTAINER.CONT_CLOTH ), formWidth );
        var cloth = Module1.getCloth ( character, Module1.getCharacterClothName ( ) );
        // The materials are the elements of the selected cloth, so this page follows the cloth
        // chosen in the tree. With no cloth selected, it stays empty.
        MakeElements ( clothMaterialTab.MakeGeneralElement, cloth == null ? null : cloth->elements, null );
        // The material is found by the cloth's name together with the stored material name.
        var material = Module1.getClothMaterial ( character, Module1.getCharacterClothName ( ), Module1.getClothMaterialName ( ) );
        if ( material != null )
        {
            clothMaterialTab.SelectedElement ( Module1.getContainerUnique ( material ) );
        }

        // Categories.
        var category = Module1.getRepositoryBaseElement ( character, ZALLANIA.CharacterData.CONTAINER.CONT_CATEGORY, 0 );
        for ( ; category != null; category = category->next )
        {
            String name = new string ( Module1.getAttribute ( category, "name" ) );
            MainWindowGenericTab tab = new MainWindowGenericTab ( );
            // Only the exact text "true" turns multiple or required on. Any other value, or a
            // missing attribute, leaves it off.
            tab.SetCategoryInfo ( new string ( Module1.getAttribute ( category, "multiple" ) ) == "true", new string ( Module1.getAttribute ( category, "required" ) ) == "true" );
            AddPage ( tab, 150, 150, name, formWidth );
            // Each category page takes the character's assets first and then the global assets,
            // keeping those whose category attribute equals the page name. A global asset can
            // therefore appear on the pages of several characters.
            MakeElements ( tab.MakeElement, Module1.getRepositoryBaseElement ( character, ZALLANIA.CharacterData.CONTAINER.CONT_ASSET, 0 ), name );
            MakeElements ( tab.MakeElement, Module1.getGlobalAsset ( 0 ), name );
        }
    }

    // Resize every page.
    public void UpdateWidth ( int width )
    {
        m_pages[ 0 ].SetWidth ( width );
        UpdateWidthExeptPoses ( width );
    }

    // Add a Page.
    private void AddPage ( MainWindowGeneralPage page, int w, int h, String name, int formWidth )
    {
        page.SetSize ( w, h );
        m_pages.Add ( page );
        page.Create ( m_control, formWidth, name );
    }

    // Make an element for each record of a list, all or those of a category.
    private unsafe void MakeElements ( Action< String, String, int, bool, String > make, ZALLANIA.DataContainer* first, String category )
    {
        for ( var container = first; container != null; container = container->next )
        {
            // A null category takes every record of the list.
            if ( category == null || new string ( Module1.getAttribute ( container, "category" ) ) == category )
            {
                make ( Module1.getRepositoryFile ( container, "preview" ), new string ( Module1.getAttribute ( container, "name" ) ),
                       Module1.getContainerUnique ( container ), Module1.isAvailable ( container ), new string ( Module1.getAttribute ( container, "url" ) ) );
            }
        }
    }

    // Name of skins, poses or cloths.
    private static unsafe String GroupName ( ZALLANIA.CharacterData* character, ZALLANIA.CharacterData.CONTAINER type )
    {
        // groups is a block of five records indexed by CONTAINER, so adding the enum value reaches
        // that group's record.
        return new string ( Module1.getAttribute ( character->groups + (int)type, "name" ) );
    }
}
