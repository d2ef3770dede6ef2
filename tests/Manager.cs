/*
 * Drives the manager the way the host does. Start writes a small repository and its settings into
 * a new temporary folder, points the host's scripts folder there, and loads the plug-in, which
 * reads the repository and opens its windows. The helpers find controls in the main window by type
 * and text, choose tree nodes by path, and raise clicks through Control's protected handlers, so
 * checks run through the same event code as a user's clicks. Tests run one at a time because the
 * host, Module1 and the windows keep static state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MaxHost;

[assembly: Xunit.CollectionBehavior( DisableTestParallelization = true )]

// Starts the manager as 3ds Max does on a small repository that it writes, and clicks through the window.
static class Manager
{
    /// <summary>
    /// Anna has two cloths with materials, two skins and two poses, a required Hair category with a
    /// single choice, and an optional Hats category with multiple choice. Crown's file is never
    /// written, so Crown shows as unavailable.
    /// </summary>
    public const string Repository = @"<repository>
  <globalAssets>
    <asset name='Sun' category='Hats' file='sun.max'><element file='sun_target.max'/></asset>
  </globalAssets>
  <character name='Anna' file='anna.max'>
    <cloths name='Cloth'>
      <cloth name='Dress' file='dress.max'><material name='Red' file='red.mat'/><material name='Blue' file='blue.mat'/></cloth>
      <cloth name='Coat' file='coat.max'><material name='Wool' file='wool.mat'/></cloth>
    </cloths>
    <skins name='Skins'><skin name='Pale' file='pale.max'/><skin name='Tan' file='tan.max'/></skins>
    <poses name='Poses'><pose name='Standing' file='stand.max'><element file='hands.max'/></pose><pose name='Sitting' file='sit.max'/></poses>
    <categories><category name='Hair' multiple='false' required='true'/><category name='Hats' multiple='true' required='false'/></categories>
    <assets>
      <asset name='Long hair' category='Hair' file='long.max'/><asset name='Short hair' category='Hair' file='short.max'/>
      <asset name='Cap' category='Hats' file='cap.max'><element file='cap_band.max'/></asset>
      <asset name='Crown' category='Hats' preview='crown.png' file='missing.max' url='http://www.shop.example/crown'/>
    </assets>
  </character>
  <character name='Bob' file='bob.max'><cloths name='Clothes'><cloth name='Suit' file='suit.max'/></cloths></character>
</repository>";

    // Write the repository, its files but missing.max, and the settings naming it; start the plug-in.
    public static string Start ( string xml = Repository )
    {
        // A new folder for each start keeps runs from sharing files.
        string folder = Path.Combine( Path.GetTempPath( ), "zallania-" + Guid.NewGuid( ).ToString( "N" ) );
        string repository = Path.Combine( folder, "repository" );
        Directory.CreateDirectory( repository );
        Directory.CreateDirectory( Path.Combine( folder, "scripts", "Zallania" ) );
        File.WriteAllText( Path.Combine( repository, "repository.xml" ), xml );
        // Each file attribute made of word characters, a dot and word characters gets an empty
        // file, so those records count as available.
        foreach ( Match file in Regex.Matches( xml, "file='(\\w+\\.\\w+)'" ) )
        {
            if ( file.Groups[ 1 ].Value != "missing.max" )
            {
                File.WriteAllText( Path.Combine( repository, file.Groups[ 1 ].Value ), "" );
            }
        }
        // An actual image is saved for Crown's preview attribute, so that file exists in the
        // repository.
        new Bitmap( 150, 150 ).Save( Path.Combine( repository, "crown.png" ) );
        // The settings file names the repository in the same form that setActiveRepositoryPath
        // writes.
        File.WriteAllText( Path.Combine( folder, "scripts", "Zallania", "settings.txt" ), repository );

        // start builds its plug-in folder from this path, so it finds the settings written above.
        Max.ScriptsDir = Path.Combine( folder, "scripts" );
        Max.Scene.Clear( );
        // Windows left from an earlier start are closed first, so only the new ones remain.
        MainWindowClass.window?.Close( );
        DebugWindowClass.window?.Close( );
        // This loads the assembly that holds Module1 and calls start, as the host does at launch.
        Max.LoadPlugin( typeof( Module1 ).Assembly.Location );
        return repository;
    }

    public static MainWindowClass Window => MainWindowClass.window;

    public static IEnumerable< T > All< T > ( Control root ) where T : Control
    {
        foreach ( Control control in root.Controls )
        {
            if ( control is T found )
            {
                yield return found;
            }
            // The walk is depth-first: each control is yielded before its descendants.
            foreach ( T child in All< T >( control ) )
            {
                yield return child;
            }
        }
    }

    public static T Find< T > ( Control root, string text ) where T : Control
    {
        return All< T >( root ).FirstOrDefault( control => control.Text == text );
    }

    // Select a node of the character tree by its path, "Anna" or "Anna/Coat".
    public static void Choose ( string path )
    {
        TreeView tree = All< TreeView >( Window ).First( );
        TreeNodeCollection nodes = tree.Nodes;
        TreeNode node = null;
        foreach ( string name in path.Split( '/' ) )
        {
            // First throws when a name along the path has no matching node.
            node = nodes.Cast< TreeNode >( ).First( n => n.Text == name );
            nodes = node.Nodes;
        }
        // Setting SelectedNode raises the tree's AfterSelect, as a user's choice would.
        tree.SelectedNode = node;
    }

    public static TabPage Page ( string title )
    {
        return All< TabPage >( Window ).First( page => page.Text == title );
    }

    // Click a checkbox on a page, as the user does.
    public static void Click ( string page, string name )
    {
        // Reflection reaches OnClick, which is protected. For a checkbox, its override toggles
        // Checked before it raises Click.
        Invoke( Find< CheckBox >( Page( page ), name ), "OnClick", EventArgs.Empty );
    }

    public static void Invoke ( Control control, string method, EventArgs e )
    {
        typeof( Control ).GetMethod( method, BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( control, new object[] { e } );
    }

    public static string[] Checked ( string page )
    {
        return All< CheckBox >( Page( page ) ).Where( box => box.Checked ).Select( box => box.Text ).ToArray( );
    }

    /// <summary>
    /// The first label found in the window is read as the info text.
    /// </summary>
    public static string Info => All< Label >( Window ).First( ).Text;

    public static unsafe string Text ( char* text )
    {
        return new string( text );
    }
}
