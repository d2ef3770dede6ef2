/*
 * Keeps the repository as linked records in unmanaged memory, reads it from the xml files of the
 * folder named in the settings, and opens the manager's windows. Every block and string copy of
 * the repository is recorded in s_memory, so freeRepository releases them all at once and resets
 * the counter that hands out uniques. Records are appended to singly linked lists, so each list
 * keeps reading order, and indexes and lookups are found by walking the lists. The repository path
 * and plug-in path are separate native copies, and each setter frees the old copy before replacing
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using MaxHost;

// The module's native half: the repository's records in native memory, the settings and the start.
public static unsafe partial class Module1
{
    // Repository Memory.
    private static readonly List< IntPtr > s_memory = new List< IntPtr > ( );
    /// <summary>
    /// This is the head of the characters list. It is null when the repository is empty or freed.
    /// </summary>
    private static ZALLANIA.CharacterData* s_characters = null;
    /// <summary>
    /// The elements of this root are the global assets. A new root is made on each read.
    /// </summary>
    private static ZALLANIA.DataContainer* s_globalAssets = null;
    /// <summary>
    /// This holds the last unique handed out. After each reset uniques start at 1, so 0 never names
    /// a record.
    /// </summary>
    private static int s_lastUnique = 0;

    // Settings.
    private static char* s_repositoryPath = null;
    private static char* s_pluginFolder = null;

    static Module1 ( )
    {
        // CleanUp releases the repository blocks and both path copies when the module unloads.
        CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler ( new EventHandler ( CleanUp ) );
    }

    // Free the native memory at exit.
    private static void CleanUp ( Object sender, EventArgs e )
    {
        freeRepository ( );
        freeNativeMemory ( s_repositoryPath );
        freeNativeMemory ( s_pluginFolder );
    }

    // Start: open the manager.
    public static void start ( )
    {
        // Settings.
        freeNativeMemory ( s_pluginFolder );
        // The plug-in folder is the Zallania folder inside the host's scripts folder, and the
        // settings file lives in it.
        s_pluginFolder = nativeCopy ( Path.Combine ( Max.ScriptsDir, "Zallania" ) );
        string settings = settingsFile ( );
        // The old copy is freed first, so a second start does not keep the previous string.
        // Freeing a null pointer does nothing.
        freeNativeMemory ( s_repositoryPath );
        // The settings file holds the repository folder as its only text, trimmed of surrounding
        // whitespace. Without a settings file the path is empty.
        s_repositoryPath = nativeCopy ( File.Exists ( settings ) ? File.ReadAllText ( settings ).Trim ( ) : "" );

        // Windows.
        DebugWindowClass.window = new DebugWindowClass ( );
        // The debug window must exist before readRepository runs, because readRepository reports
        // through info to this window.
        DebugWindowClass.window.Show ( );
        readRepository ( );
        new MainWindowClass ( ).Show ( );
    }

    // Plug-in Folder.
    public static char* getPluginFolder ( )
    {
        return s_pluginFolder;
    }

    private static string settingsFile ( )
    {
        return Path.Combine ( new string ( s_pluginFolder ), "settings.txt" );
    }

    public static char* getActiveRepositoryPath ( )
    {
        return s_repositoryPath;
    }

    // Make a folder the active repository and save it in the settings.
    public static void setActiveRepositoryPath ( string path )
    {
        // The plug-in folder is created first so the settings file can be written on first use.
        Directory.CreateDirectory ( new string ( s_pluginFolder ) );
        // The path is written unchanged, and start trims it when it reads it back.
        File.WriteAllText ( settingsFile ( ), path );
        freeNativeMemory ( s_repositoryPath );
        s_repositoryPath = nativeCopy ( path );
    }

    // Choose the repository folder.
    public static void setRepositoryPath ( )
    {
        using ( FolderBrowserDialog dialog = new FolderBrowserDialog ( ) )
        {
            // The dialog opens at the current repository folder. Cancelling it changes nothing.
            dialog.SelectedPath = new string ( s_repositoryPath );
            if ( dialog.ShowDialog ( ) == DialogResult.OK )
            {
                setActiveRepositoryPath ( dialog.SelectedPath );
                reloadRepository ( );
            }
        }
    }

    // Read the repository again and show it.
    public static void reloadRepository ( )
    {
        readRepository ( );
        // The main window is refreshed only once it exists. Before that, only the records are
        // read.
        if ( MainWindowClass.window != null )
        {
            MainWindowClass.window.UpdateTitle ( );
            MainWindowClass.window.Rebuild ( );
        }
    }

    // Read every xml file of the repository folder.
    private static void readRepository ( )
    {
        // The order matters here. The selected names point into repository memory, so the
        // selection is cleared right after the free to stop it pointing at released blocks.
        freeRepository ( );
        clearSelection ( );
        // The global assets root is the first record made after the reset, so it takes unique 1.
        s_globalAssets = newContainer ( );

        string folder = new string ( s_repositoryPath );
        // A missing folder gives an empty repository, reported with 0 characters.
        if ( Directory.Exists ( folder ) )
        {
            string[] files = Directory.GetFiles ( folder, "*.xml" );
            // Sorting fixes the read order, so the same folder gives the same characters and
            // uniques on every read.
            Array.Sort ( files );
            foreach ( string file in files )
            {
                XmlDocument document = new XmlDocument ( );
                try
                {
                    document.Load ( file );
                }
                catch ( XmlException e )
                {
                    // A file that is not well-formed xml is reported and skipped, and the records
                    // of the other files still load.
                    info ( "Could not read " + file + ": " + e.Message );
                    continue;
                }
                foreach ( XmlNode child in document.DocumentElement.ChildNodes )
                {
                    // Each child of a file's root element goes to the parser together with the
                    // repository path.
                    NetXMLParser2.ParseRepositoryElement ( child, s_repositoryPath );
                }
            }
        }

        int count = 0;
        for ( var character = s_characters; character != null; character = character->next )
        {
            count++;
        }
        info ( "Repository " + folder + " loaded with " + count + " characters." );
    }

    // Write to the Info Window.
    private static void info ( string text )
    {
        // Pinning holds the string's characters in place while AddText runs. The pointer must not
        // be kept after that.
        fixed ( char* message = text )
        {
            DebugWindowClass.window.AddText ( message );
        }
    }

    // Native Memory.
    public static void freeNativeMemory ( void* memory )
    {
        Marshal.FreeHGlobal ( (IntPtr)memory );
    }

    private static char* nativeCopy ( string text )
    {
        // The copy is a null-terminated UTF-16 string in its own HGlobal block, and it is released
        // with freeNativeMemory.
        return (char*)Marshal.StringToHGlobalUni ( text );
    }

    private static void* allocRepository ( int size )
    {
        byte* memory = (byte*)Marshal.AllocHGlobal ( size );
        // Zero filling leaves every pointer of a new record null and its unique 0 until it is set,
        // and the list walks rely on the null links.
        for ( int i = 0; i < size; i++ )
        {
            memory[ i ] = 0;
        }
        // Recording the block here is what lets freeRepository release it.
        s_memory.Add ( (IntPtr)memory );
        return memory;
    }

    private static void freeRepository ( )
    {
        foreach ( IntPtr memory in s_memory )
        {
            freeNativeMemory ( (void*)memory );
        }
        // Clearing the list stops a second call from freeing the same blocks again.
        s_memory.Clear ( );
        s_characters = null;
        s_globalAssets = null;
        // After this, the next record made takes unique 1 again.
        s_lastUnique = 0;
    }

    // Records.
    private static ZALLANIA.DataContainer* newContainer ( )
    {
        var container = (ZALLANIA.DataContainer*)allocRepository ( sizeof ( ZALLANIA.DataContainer ) );
        container->unique = ++s_lastUnique;
        return container;
    }

    private static ZALLANIA.DataContainer* addElement ( ZALLANIA.DataContainer* parent )
    {
        // last points at the link to fill. It starts at parent->elements and then moves through
        // each next field, so an empty list and a long one are handled the same way and the new
        // record goes at the end.
        ZALLANIA.DataContainer** last = &parent->elements;
        while ( *last != null )
        {
            last = &( *last )->next;
        }
        *last = newContainer ( );
        return *last;
    }

    private static int countElements ( ZALLANIA.DataContainer* parent )
    {
        int count = 0;
        for ( var element = parent->elements; element != null; element = element->next )
        {
            count++;
        }
        return count;
    }

    private static ZALLANIA.DataContainer* getElement ( ZALLANIA.DataContainer* parent, int id )
    {
        var element = parent->elements;
        // id counts from 0. An id at or past the list length gives null, and a negative id gives
        // the first element. Example: with elements A and B, id 1 gives B and id 2 gives null.
        for ( int i = 0; i < id && element != null; i++ )
        {
            element = element->next;
        }
        return element;
    }

    public static ZALLANIA.CharacterData* addCharacter ( )
    {
        var character = (ZALLANIA.CharacterData*)allocRepository ( sizeof ( ZALLANIA.CharacterData ) );
        character->data.unique = ++s_lastUnique;
        // The five groups sit in one block and are indexed by CONTAINER.
        character->groups = (ZALLANIA.DataContainer*)allocRepository ( ZALLANIA.CharacterData.CONTAINER_COUNT * sizeof ( ZALLANIA.DataContainer ) );
        for ( int i = 0; i < ZALLANIA.CharacterData.CONTAINER_COUNT; i++ )
        {
            character->groups[ i ].unique = ++s_lastUnique;
            // Chaining the groups through next lets a lookup walk all of them as one list.
            // Example: a character made right after the global root takes unique 2, and its groups
            // take 3 to 7.
            character->groups[ i ].next = i + 1 < ZALLANIA.CharacterData.CONTAINER_COUNT ? character->groups + i + 1 : null;
        }

        if ( s_characters == null )
        {
            s_characters = character;
            return character;
        }
        // Characters are appended, so the list keeps the order in which they were added.
        var last = s_characters;
        while ( last->next != null )
        {
            last = last->next;
        }
        last->next = character;
        return character;
    }

    public static ZALLANIA.CharacterData* getFirstCharacter ( )
    {
        return s_characters;
    }

    public static ZALLANIA.CharacterData* getCharacter ( int unique )
    {
        // Unique 0, as after clearSelection, matches no character and gives null.
        for ( var character = s_characters; character != null; character = character->next )
        {
            if ( character->data.unique == unique )
            {
                return character;
            }
        }
        return null;
    }

    public static int addRepositoryBaseElement ( ZALLANIA.CharacterData* cd, ZALLANIA.CharacterData.CONTAINER type )
    {
        // The count before adding is the 0-based index of the new element, and callers pass it as
        // id to addPoseElement and similar methods. Example: a group that holds two skins returns
        // 2 for the third.
        int id = countElements ( cd->groups + (int)type );
        addElement ( cd->groups + (int)type );
        return id;
    }

    public static ZALLANIA.DataContainer* getRepositoryBaseElement ( ZALLANIA.CharacterData* cd, ZALLANIA.CharacterData.CONTAINER type, int id )
    {
        return getElement ( cd->groups + (int)type, id );
    }

    public static ZALLANIA.DataContainer* addPoseElement ( ZALLANIA.CharacterData* cd, int id )
    {
        // The new child is appended under the id-th pose of the character.
        return addElement ( getRepositoryBaseElement ( cd, ZALLANIA.CharacterData.CONTAINER.CONT_POSE, id ) );
    }

    public static ZALLANIA.DataContainer* addAssetElement ( ZALLANIA.CharacterData* cd, int id )
    {
        return addElement ( getRepositoryBaseElement ( cd, ZALLANIA.CharacterData.CONTAINER.CONT_ASSET, id ) );
    }

    public static ZALLANIA.DataContainer* addClothMaterial ( ZALLANIA.CharacterData* cd, int id )
    {
        return addElement ( getRepositoryBaseElement ( cd, ZALLANIA.CharacterData.CONTAINER.CONT_CLOTH, id ) );
    }

    public static int addGlobalAsset ( )
    {
        // This follows the same index rule as addRepositoryBaseElement, applied to the global
        // assets root.
        int id = countElements ( s_globalAssets );
        addElement ( s_globalAssets );
        return id;
    }

    public static ZALLANIA.DataContainer* getGlobalAsset ( int id )
    {
        return getElement ( s_globalAssets, id );
    }

    public static ZALLANIA.DataContainer* addGlobalAssetElement ( ZALLANIA.DataContainer* asset )
    {
        return addElement ( asset );
    }

    public static int getContainerUnique ( ZALLANIA.DataContainer* container )
    {
        return container->unique;
    }

    // Attributes.
    public static void setAttribute ( ZALLANIA.DataContainer* container, char* name, char* value )
    {
        var attribute = (ZALLANIA.AttributeData*)allocRepository ( sizeof ( ZALLANIA.AttributeData ) );
        attribute->name = repositoryCopy ( name );
        attribute->value = repositoryCopy ( value );
        // New attributes go in front of the list, so when a name is set twice, getAttribute finds
        // the later value.
        attribute->next = container->attributes;
        container->attributes = attribute;
    }

    private static char* repositoryCopy ( char* text )
    {
        // Name and value are both copied into repository memory, so the caller's strings need not
        // outlive the record.
        char* copy = nativeCopy ( new string ( text ) );
        s_memory.Add ( (IntPtr)copy );
        return copy;
    }

    public static char* getAttribute ( ZALLANIA.DataContainer* container, string name )
    {
        // Names are compared as exact, case-sensitive text. The returned pointer belongs to the
        // repository and stays valid until the next freeRepository.
        for ( var attribute = container->attributes; attribute != null; attribute = attribute->next )
        {
            if ( new string ( attribute->name ) == name )
            {
                return attribute->value;
            }
        }
        return null;
    }

    // A file named by an attribute, in the repository folder.
    public static string getRepositoryFile ( ZALLANIA.DataContainer* container, string attribute )
    {
        // Path.Combine returns the second part alone when it is a rooted path, so an attribute
        // that holds a full path leaves the repository folder out.
        return Path.Combine ( new string ( s_repositoryPath ), new string ( getAttribute ( container, attribute ) ) );
    }

    // Available: its file is in the repository, or it names none.
    public static bool isAvailable ( ZALLANIA.DataContainer* container )
    {
        // A record without a file attribute counts as available. Only a named file that does not
        // exist makes a record unavailable.
        return getAttribute ( container, "file" ) == null || File.Exists ( getRepositoryFile ( container, "file" ) );
    }
}
