/*
 * Tests drive the plugin through the static Manager helpers, always calling Start first; Start
 * returns the repository directory that the window title and the file writes use. They check the
 * tree, the debug log and the records that Module1 hands back as raw pointers. Characters,
 * containers and elements are linked lists walked through next, which is why the class is unsafe.
 * Dump and Unique turn those lists into strings or uniques so the tests can compare them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MaxHost;
using Xunit;
using static Manager;

public unsafe class RepositoryTests
{
    [Fact]
    public void StartOpensTheRepositoryNamedInTheSettings ( )
    {
        string repository = Start( );

        Assert.Equal( "ZALLANIA Manager 1.0 - " + repository, Window.Text );
        // Nodes flattens depth-first, so each character is followed by its cloths: Anna, Dress,
        // Coat, then Bob, Suit.
        TreeView tree = All< TreeView >( Window ).First( );
        Assert.Equal( new[] { "Anna", "Dress", "Coat", "Bob", "Suit" }, Nodes( tree.Nodes ) );
        // The debug window's first text box holds the log; two characters are Anna and Bob.
        Assert.Contains( "loaded with 2 characters", All< TextBox >( DebugWindowClass.window ).First( ).Text );
    }

    static IEnumerable< string > Nodes ( TreeNodeCollection nodes )
    {
        // Pre-order: a node's text, then its children's texts, recursively; an empty collection
        // yields nothing.
        return nodes.Cast< TreeNode >( ).SelectMany( node => new[] { node.Text }.Concat( Nodes( node.Nodes ) ) );
    }

    [Fact]
    public void ReadingGivesEveryRecordWithAUniqueAndSkipsAnUnreadableFile ( )
    {
        string repository = Start( );
        // The XML is cut off with unclosed elements; it is written after Start, so only the reload
        // below reads it.
        File.WriteAllText( Path.Combine( repository, "broken.xml" ), "<repository><character name='X'>" );
        // The reload must come before the reads; the broken file is expected to add no character
        // and to leave a log line.
        Module1.reloadRepository( );

        // Shared by every Dump call, so a unique repeated across different lists also fails.
        var uniques = new HashSet< int >( );
        var anna = Module1.getFirstCharacter( );
        Assert.Equal( "Anna/Bob", Text( Module1.getAttribute( &anna->data, "name" ) ) + "/" + Text( Module1.getAttribute( &anna->next->data, "name" ) ) );
        // Exactly two characters, so the broken file added nothing.
        Assert.True( anna->next->next == null );
        // Id 0 gives the first record of that kind; Dump follows next from it, so the whole list
        // is compared.
        Assert.Equal( "Pale(),Tan()", Dump( Module1.getRepositoryBaseElement( anna, ZALLANIA.CharacterData.CONTAINER.CONT_SKIN, 0 ), uniques ) );
        Assert.Equal( "Standing(hands.max),Sitting()", Dump( Module1.getRepositoryBaseElement( anna, ZALLANIA.CharacterData.CONTAINER.CONT_POSE, 0 ), uniques ) );
        Assert.Equal( "Dress(Red,Blue),Coat(Wool)", Dump( Module1.getRepositoryBaseElement( anna, ZALLANIA.CharacterData.CONTAINER.CONT_CLOTH, 0 ), uniques ) );
        Assert.Equal( "Hair(),Hats()", Dump( Module1.getRepositoryBaseElement( anna, ZALLANIA.CharacterData.CONTAINER.CONT_CATEGORY, 0 ), uniques ) );
        // Cap has no element names, so its element shows its file, cap_band.max.
        Assert.Equal( "Long hair(),Short hair(),Cap(cap_band.max),Crown()", Dump( Module1.getRepositoryBaseElement( anna, ZALLANIA.CharacterData.CONTAINER.CONT_ASSET, 0 ), uniques ) );
        // Global assets belong to no character.
        Assert.Equal( "Sun(sun_target.max)", Dump( Module1.getGlobalAsset( 0 ), uniques ) );
        // The groups are indexed by container kind; Bob's cloth group is named Clothes.
        Assert.Equal( "Clothes", Text( Module1.getAttribute( anna->next->groups + (int)ZALLANIA.CharacterData.CONTAINER.CONT_CLOTH, "name" ) ) );
        // No record or element gets unique 0.
        Assert.DoesNotContain( 0, uniques );

        // Id 3 is Crown and id 2 is Cap; only Cap is available.
        Assert.False( Module1.isAvailable( Module1.getRepositoryBaseElement( anna, ZALLANIA.CharacterData.CONTAINER.CONT_ASSET, 3 ) ) );
        Assert.True( Module1.isAvailable( Module1.getRepositoryBaseElement( anna, ZALLANIA.CharacterData.CONTAINER.CONT_ASSET, 2 ) ) );
        Assert.Contains( "Could not read " + Path.Combine( repository, "broken.xml" ), All< TextBox >( DebugWindowClass.window ).First( ).Text );
    }

    // Names of a list of records, each with its elements' names or files; collects the uniques.
    static string Dump ( ZALLANIA.DataContainer* first, HashSet< int > uniques )
    {
        var names = new List< string >( );
        for ( var container = first; container != null; container = container->next )
        {
            // Add returns false on a repeat, so any duplicate unique fails here.
            Assert.True( uniques.Add( Module1.getContainerUnique( container ) ) );
            var elements = new List< string >( );
            for ( var element = container->elements; element != null; element = element->next )
            {
                Assert.True( uniques.Add( Module1.getContainerUnique( element ) ) );
                string name = Text( Module1.getAttribute( element, "name" ) );
                // An element with an empty name falls back to its file attribute.
                elements.Add( name != "" ? name : Text( Module1.getAttribute( element, "file" ) ) );
            }
            // Gives Name(a,b) for each record; with no elements it gives Name().
            names.Add( Text( Module1.getAttribute( container, "name" ) ) + "(" + string.Join( ",", elements ) + ")" );
        }
        return string.Join( ",", names );
    }

    [Fact]
    public void SelectionRules ( )
    {
        Start( );
        var anna = Module1.getFirstCharacter( );
        int dress = Unique( anna, ZALLANIA.CharacterData.CONTAINER.CONT_CLOTH, 0 );
        // The arguments are the character's unique, then the cloth's unique, then the flag.
        Module1.selectRepositoryChar( Module1.getContainerUnique( &anna->data ), dress, false );
        Module1.selectPose( Unique( anna, ZALLANIA.CharacterData.CONTAINER.CONT_POSE, 0 ) );
        Module1.selectSkin( Unique( anna, ZALLANIA.CharacterData.CONTAINER.CONT_SKIN, 1 ) );
        // The first element of Dress is its material Red.
        Module1.selectClothMaterial( Module1.getContainerUnique( Module1.getRepositoryBaseElement( anna, ZALLANIA.CharacterData.CONTAINER.CONT_CLOTH, 0 )->elements ) );
        int longHair = Unique( anna, ZALLANIA.CharacterData.CONTAINER.CONT_ASSET, 0 );
        int shortHair = Unique( anna, ZALLANIA.CharacterData.CONTAINER.CONT_ASSET, 1 );
        int cap = Unique( anna, ZALLANIA.CharacterData.CONTAINER.CONT_ASSET, 2 );
        // Sun is a global asset, but it is selected through the same calls as Anna's assets.
        int sun = Module1.getContainerUnique( Module1.getGlobalAsset( 0 ) );

        // Without multiple, one an category; with multiple, more.
        Module1.selectAsset( longHair, false );
        // With false, Short hair replaces Long hair in the Hair category.
        Module1.selectAsset( shortHair, false );
        Module1.selectAsset( cap, true );
        Module1.selectAsset( sun, true );
        Assert.Equal( new[] { false, true, true, true }, new[] { longHair, shortHair, cap, sun }.Select( Module1.isAssetSelected ) );
        // Long hair replaces only Short hair; Cap and Sun, in another category, stay selected.
        Module1.selectAsset( longHair, false );
        Assert.Equal( new[] { true, false, true, true }, new[] { longHair, shortHair, cap, sun }.Select( Module1.isAssetSelected ) );

        // The same character, another cloth: only cloth and material change.
        Module1.selectRepositoryChar( Module1.getContainerUnique( &anna->data ), Unique( anna, ZALLANIA.CharacterData.CONTAINER.CONT_CLOTH, 1 ), false );
        // Selection reads cloth|material|pose|skin: the material is cleared, and Standing and Tan
        // stay.
        Assert.Equal( "Coat||Standing|Tan", Selection( ) );
        Assert.True( Module1.isAssetSelected( cap ) );

        // Another character: all is reset.
        Module1.selectRepositoryChar( Module1.getContainerUnique( &anna->next->data ), Unique( anna->next, ZALLANIA.CharacterData.CONTAINER.CONT_CLOTH, 0 ), false );
        // Only the cloth Suit is set; pose, skin and material are empty.
        Assert.Equal( "Suit|||", Selection( ) );
        Assert.False( Module1.isAssetSelected( cap ) );
    }

    static int Unique ( ZALLANIA.CharacterData* character, ZALLANIA.CharacterData.CONTAINER type, int id )
    {
        // The id indexes the list of that kind, counting from 0.
        return Module1.getContainerUnique( Module1.getRepositoryBaseElement( character, type, id ) );
    }

    static string Selection ( )
    {
        return string.Join( "|", Text( Module1.getCharacterClothName( ) ), Text( Module1.getClothMaterialName( ) ), Text( Module1.getCharacterPoseName( ) ), Text( Module1.getCharacterSkinName( ) ) );
    }

    [Fact]
    public void ReloadShowsTheChangedRepository ( )
    {
        string repository = Start( );
        // The new file is written after Start, so the tree shows it only after the reload.
        File.WriteAllText( Path.Combine( repository, "second.xml" ), "<repository><character name='Cleo'/></repository>" );

        // The first item under the last top-level menu reloads the repository; only top-level
        // nodes are checked.
        All< MenuStrip >( Window ).First( ).Items.Cast< ToolStripMenuItem >( ).Last( ).DropDownItems[ 0 ].PerformClick( );

        Assert.Equal( new[] { "Anna", "Bob", "Cleo" }, All< TreeView >( Window ).First( ).Nodes.Cast< TreeNode >( ).Select( node => node.Text ) );
    }

    [Fact]
    public void TheNextStartReadsTheSavedRepository ( )
    {
        string repository = Start( );
        // A sibling directory of the repository; it is created empty.
        string other = Path.Combine( Path.GetDirectoryName( repository ), "other" );
        Directory.CreateDirectory( other );
        // The path is saved before the plugin loads again, so the next load opens it.
        Module1.setActiveRepositoryPath( other );

        // Loading the plugin assembly again acts as the next start.
        Max.LoadPlugin( typeof( Module1 ).Assembly.Location );

        Assert.Equal( "ZALLANIA Manager 1.0 - " + other, Window.Text );
        // An empty directory gives an empty tree.
        Assert.Empty( All< TreeView >( Window ).First( ).Nodes );
    }
}
