/*
 * Keeps what the user has chosen. The character and cloth are stored by unique, the pose, skin and
 * material by name, and the assets as a list of uniques. The names are pointers into repository
 * memory and are cleared on every read. Lookups by unique search the current character's records
 * and then the global assets. placeCharacter turns the selection into file merges into the host's
 * scene.
 */
using System.Collections.Generic;
using MaxHost;

// The module's native half: the selection and Create.
public static unsafe partial class Module1
{
    // Selection.
    private static int s_characterUnique = 0;
    private static int s_clothUnique = 0;
    private static char* s_poseName = null;
    private static char* s_skinName = null;
    private static char* s_materialName = null;
    private static readonly List< int > s_assets = new List< int > ( );

    private static void clearSelection ( )
    {
        s_characterUnique = 0;
        s_clothUnique = 0;
        // The name pointers must be dropped whenever the repository memory is freed.
        s_poseName = null;
        s_skinName = null;
        s_materialName = null;
        s_assets.Clear ( );
    }

    // Select a character and its cloth.
    public static void selectRepositoryChar ( int character, int cloth, bool show )
    {
        if ( character != s_characterUnique )
        {
            // A new character drops the whole old selection, because its names and assets belong
            // to the other character.
            clearSelection ( );
            s_characterUnique = character;
        }
        if ( cloth != s_clothUnique )
        {
            s_clothUnique = cloth;
            // A new cloth drops only the material, because materials are looked up under their
            // cloth. Example: moving from Anna/Dress to Anna/Coat keeps the skin, pose and assets
            // but forgets the Dress material.
            s_materialName = null;
        }
        // When show is false, the pages are left as they are.
        if ( show )
        {
            MainWindowClass.window.RebuildTabs ( );
            MainWindowClass.window.UpdateElementSelection ( );
        }
    }

    public static int getCharacterUnique ( )
    {
        return s_characterUnique;
    }

    // The current character.
    public static ZALLANIA.CharacterData* getCurrentCharacter ( )
    {
        return getCharacter ( s_characterUnique );
    }

    public static char* getCharacterPoseName ( )
    {
        return s_poseName;
    }

    public static char* getCharacterSkinName ( )
    {
        return s_skinName;
    }

    public static char* getClothMaterialName ( )
    {
        return s_materialName;
    }

    public static char* getCharacterClothName ( )
    {
        var cloth = getContainer ( s_clothUnique );
        return cloth == null ? null : getAttribute ( cloth, "name" );
    }

    public static void selectPose ( int unique )
    {
        // Only the name is kept here. placeCharacter finds the pose again by that name among the
        // current character's poses.
        s_poseName = getAttribute ( getContainer ( unique ), "name" );
    }

    public static void selectSkin ( int unique )
    {
        s_skinName = getAttribute ( getContainer ( unique ), "name" );
    }

    public static void selectClothMaterial ( int unique )
    {
        s_materialName = getAttribute ( getContainer ( unique ), "name" );
    }

    // Is the asset selected.
    public static bool isAssetSelected ( int unique )
    {
        return s_assets.Contains ( unique );
    }

    // Select an asset; unless multiple, alone in its category.
    public static void selectAsset ( int unique, bool multiple )
    {
        if ( multiple == false )
        {
            string category = getCategory ( unique );
            // Example: Hair allows one asset. With Long hair selected, selecting Short hair
            // removes every Hair asset, Long hair included, and then adds Short hair.
            s_assets.RemoveAll ( asset => getCategory ( asset ) == category );
        }
        // This keeps each unique in the list at most once, including when multiple selection skips
        // the removal.
        if ( s_assets.Contains ( unique ) == false )
        {
            s_assets.Add ( unique );
        }
    }

    public static void unselectAsset ( int unique )
    {
        s_assets.Remove ( unique );
    }

    private static string getCategory ( int unique )
    {
        return new string ( getAttribute ( getContainer ( unique ), "category" ) );
    }

    public static ZALLANIA.DataContainer* getSelectedAsset ( int index )
    {
        // index counts from 0 in selection order, and an index past the end gives null.
        return index < s_assets.Count ? getContainer ( s_assets[ index ] ) : null;
    }

    // Find records.
    public static ZALLANIA.DataContainer* getPose ( ZALLANIA.CharacterData* cd, char* name )
    {
        return findName ( getRepositoryBaseElement ( cd, ZALLANIA.CharacterData.CONTAINER.CONT_POSE, 0 ), name );
    }

    public static ZALLANIA.DataContainer* getSkin ( ZALLANIA.CharacterData* cd, char* name )
    {
        return findName ( getRepositoryBaseElement ( cd, ZALLANIA.CharacterData.CONTAINER.CONT_SKIN, 0 ), name );
    }

    public static ZALLANIA.DataContainer* getCloth ( ZALLANIA.CharacterData* cd, char* name )
    {
        return findName ( getRepositoryBaseElement ( cd, ZALLANIA.CharacterData.CONTAINER.CONT_CLOTH, 0 ), name );
    }

    public static ZALLANIA.DataContainer* getClothMaterial ( ZALLANIA.CharacterData* cd, char* clothName, char* name )
    {
        var cloth = getCloth ( cd, clothName );
        // Materials are searched only among the named cloth's elements, so a material name is read
        // within its cloth.
        return cloth == null ? null : findName ( cloth->elements, name );
    }

    private static ZALLANIA.DataContainer* findName ( ZALLANIA.DataContainer* first, char* name )
    {
        // A null name finds nothing, so a pose, skin or material that was never chosen gives null.
        for ( var container = first; container != null && name != null; container = container->next )
        {
            if ( new string ( getAttribute ( container, "name" ) ) == new string ( name ) )
            {
                return container;
            }
        }
        return null;
    }

    // A record of the current character, or a global asset, by its unique.
    private static ZALLANIA.DataContainer* getContainer ( int unique )
    {
        var character = getCurrentCharacter ( );
        // The groups list is searched together with its elements. This covers every record of the
        // character except its own data record.
        var container = character == null ? null : findUnique ( character->groups, unique );
        return container != null ? container : findUnique ( s_globalAssets, unique );
    }

    private static ZALLANIA.DataContainer* findUnique ( ZALLANIA.DataContainer* first, int unique )
    {
        for ( var container = first; container != null; container = container->next )
        {
            // The search is depth-first: a record is tested before its elements, and its elements
            // before its next sibling.
            var found = container->unique == unique ? container : findUnique ( container->elements, unique );
            if ( found != null )
            {
                return found;
            }
        }
        return null;
    }

    // Create: hand 3ds Max the files of the selection.
    public static void placeCharacter ( )
    {
        var character = getCurrentCharacter ( );
        if ( character == null )
        {
            return;
        }
        // Merges run in a fixed order: the character's own file, then its cloth, material and
        // skin, then the pose and the assets together with their elements.
        mergeFile ( &character->data, false );
        // A cloth's elements are its materials. Merging without elements therefore adds only the
        // chosen material, which the next line merges.
        mergeFile ( getCloth ( character, getCharacterClothName ( ) ), false );
        mergeFile ( getClothMaterial ( character, getCharacterClothName ( ), s_materialName ), false );
        mergeFile ( getSkin ( character, s_skinName ), false );
        mergeFile ( getPose ( character, s_poseName ), true );
        for ( int i = 0; i < s_assets.Count; i++ )
        {
            // Assets are merged in the order they were selected.
            mergeFile ( getSelectedAsset ( i ), true );
        }
    }

    private static void mergeFile ( ZALLANIA.DataContainer* container, bool elements )
    {
        if ( container == null )
        {
            return;
        }
        // A record without a file still has its elements merged when that is asked.
        if ( getAttribute ( container, "file" ) != null )
        {
            string path = getRepositoryFile ( container, "file" );
            Max.MergeFromFile ( path );
            info ( "Merged " + path );
        }
        for ( var element = container->elements; element != null && elements; element = element->next )
        {
            // Elements are merged without their own elements, so the merge reaches only one level
            // below the record.
            mergeFile ( element, false );
        }
    }
}
