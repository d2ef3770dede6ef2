// Stand-in for 3ds Max, the host program. It plays only the host's part: it says where its scripts
// folder is, loads the plug-in from its file there and calls its start, runs the message loop, and
// merges files into the scene, which it records (prints "merged <path>") and keeps as the scene's list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace MaxHost
{
    public static class Max
    {
        // Scripts folder.
        public static string ScriptsDir = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "scripts" );

        // Scene.
        public static readonly List< string > Scene = new List< string > ( );
        static readonly ListBox s_sceneList = new ListBox ( );

        // Merge a file into the scene.
        public static void MergeFromFile ( string path )
        {
            Console.WriteLine ( "merged " + path );
            Scene.Add ( path );
            s_sceneList.Items.Add ( path );
        }

        // Load a plug-in from its file and call its start.
        public static void LoadPlugin ( string file )
        {
            Assembly.LoadFrom( file ).GetType( "Module1" ).GetMethod( "start" ).Invoke( null, null );
        }

        [STAThread]
        public static void Main ( )
        {
            Form scene = new Form ( );
            scene.Text = "3ds Max - Scene";
            s_sceneList.Dock = DockStyle.Fill;
            scene.Controls.Add ( s_sceneList );
            scene.Show ( );

            LoadPlugin ( Path.Combine( ScriptsDir, "Zallania", "ZALLANIA.dll" ) );
            Application.Run ( scene );
        }
    }
}
