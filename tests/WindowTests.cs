/*
 * Tests use the manager window as a user would: Choose picks a tree node, Click toggles a checkbox
 * on a tab page, and Checked and Info read the result back. Each test starts with Start, which
 * opens Anna's and Bob's repository. The last test presses Create and compares Max.Scene, the
 * files merged into the host scene, with the expected list in order.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MaxHost;
using Xunit;
using static Manager;

public class WindowTests
{
    [Fact]
    public void ChoosingANodeShowsItsTabsInfoAndCreateButton ( )
    {
        Start( );
        // Choosing only the character selects its first cloth, Dress.
        Choose( "Anna" );
        // The fixed pages are Poses, Skins and Cloth, followed by one page for each category.
        Assert.Equal( new[] { "Poses", "Skins", "Cloth", "Hair", "Hats" }, All< TabPage >( Window ).Select( page => page.Text ) );
        // The Cloth page shows the materials of the current cloth.
        Assert.Equal( new[] { "Red", "Blue" }, All< CheckBox >( Page( "Cloth" ) ).Select( box => box.Text ) );
        Assert.StartsWith( "Character: Anna, Cloth: Dress", Info );
        Assert.True( Find< Button >( Window, "Create" ).Visible );

        Choose( "Anna/Coat" );
        Assert.Equal( new[] { "Wool" }, All< CheckBox >( Page( "Cloth" ) ).Select( box => box.Text ) );
        Assert.StartsWith( "Character: Anna, Cloth: Coat", Info );

        // The cloth selector: a preview a cloth; clicking one selects that cloth, also from a later tab.
        All< TabControl >( Window ).First( ).SelectedIndex = 2;
        // The first Panel that is not a TabPage holds one preview for each of Anna's cloths.
        PictureBox[] previews = All< PictureBox >( All< Panel >( Window ).First( panel => !( panel is TabPage ) ) ).ToArray( );
        Assert.Equal( 2, previews.Length );
        // Invoke calls the preview's OnMouseClick with a left click at 0,0.
        Invoke( previews[ 0 ], "OnMouseClick", new MouseEventArgs( MouseButtons.Left, 1, 0, 0, 0 ) );
        Assert.Equal( new[] { "Red", "Blue" }, All< CheckBox >( Page( "Cloth" ) ).Select( box => box.Text ) );
        Assert.StartsWith( "Character: Anna, Cloth: Dress", Info );
    }

    [Fact]
    public void ChoosingOnEachKindOfPage ( )
    {
        Start( );
        Choose( "Anna" );

        Click( "Poses", "Sitting" );
        Click( "Skins", "Pale" );
        // Tan replaces Pale, since only one skin is checked at a time.
        Click( "Skins", "Tan" );
        Click( "Cloth", "Blue" );
        Click( "Hats", "Cap" );
        Assert.Equal( new[] { "Sitting" }, Checked( "Poses" ) );
        Assert.Equal( new[] { "Tan" }, Checked( "Skins" ) );
        Assert.Equal( new[] { "Blue" }, Checked( "Cloth" ) );
        // Info has two lines, separated by CRLF; Long hair is still there from the default
        // selection.
        Assert.Equal( "Character: Anna, Cloth: Dress (Blue), Skin: Tan, Pose: Sitting\r\nAssets: Long hair, Cap", Info );

        // A click on the chosen one keeps it.
        Click( "Skins", "Tan" );
        Click( "Poses", "Sitting" );
        Assert.Equal( new[] { "Tan" }, Checked( "Skins" ) );
        Assert.Equal( new[] { "Sitting" }, Checked( "Poses" ) );
    }

    [Fact]
    public void ACategoryHoldsOneOrManyAndARequiredOneKeepsOne ( )
    {
        Start( );
        Choose( "Anna" );
        Assert.Equal( new[] { "Long hair" }, Checked( "Hair" ) );

        Click( "Hair", "Short hair" );
        Assert.Equal( new[] { "Short hair" }, Checked( "Hair" ) );
        // Short hair is the only one chosen in the required Hair category, so a second click keeps
        // it.
        Click( "Hair", "Short hair" );
        Assert.Equal( new[] { "Short hair" }, Checked( "Hair" ) );

        Click( "Hats", "Cap" );
        // The global Sun is shown on the Hats page next to Cap.
        Click( "Hats", "Sun" );
        Assert.Equal( new[] { "Cap", "Sun" }, Checked( "Hats" ) );
        Click( "Hats", "Cap" );
        Assert.Equal( new[] { "Sun" }, Checked( "Hats" ) );
        Assert.EndsWith( "Assets: Short hair, Sun", Info );

        // An unavailable item: its image, no checkbox.
        Assert.Null( Find< CheckBox >( Page( "Hats" ), "Crown" ) );
        // The single PictureBox is Crown's image.
        Assert.Equal( 1, All< PictureBox >( Page( "Hats" ) ).Count( ) );
    }

    [Fact]
    public void CreateMergesTheChosenFilesInOrder ( )
    {
        string repository = Start( );
        Choose( "Anna/Dress" );
        Click( "Cloth", "Blue" );
        Click( "Skins", "Tan" );
        Click( "Poses", "Standing" );
        Click( "Hats", "Cap" );
        Click( "Hats", "Sun" );

        Find< Button >( Window, "Create" ).PerformClick( );

        // Character, cloth, material, skin, pose, then the assets Long hair, Cap and Sun; each
        // record's file is followed by its elements' files, and all lie in the repository
        // directory.
        string[] files = { "anna.max", "dress.max", "blue.mat", "tan.max", "stand.max", "hands.max", "long.max", "cap.max", "cap_band.max", "sun.max", "sun_target.max" };
        Assert.Equal( files.Select( file => Path.Combine( repository, file ) ), Max.Scene );
    }
}
