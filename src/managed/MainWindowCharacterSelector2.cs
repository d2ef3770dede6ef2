/*
 * Keeps the character tree view, placed at the left of the parent form, and two maps from tree
 * nodes to character and cloth unique ids. CreateSelektor builds the tree, hooks its select, click
 * and mouse-move handlers, adds it to the form and then calls InitSelector. Rebuild removes the
 * old tree, clears both maps and calls CreateSelektor again. Moving the mouse over the tree makes
 * it the form's active control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MaxCustomControls;
using System.Drawing;

public partial class MainWindowCharacterSelector2
{
    private TreeView m_treeView = null;
    /// <summary>
    /// Both maps are keyed by nodes of the current tree; Rebuild clears them because those nodes
    /// are discarded along with the old tree.
    /// </summary>
    private readonly Dictionary < TreeNode, int > m_characterUniques = new Dictionary < TreeNode, int > ( );
    private readonly Dictionary < TreeNode, int > m_clothUniques = new Dictionary < TreeNode, int >  ( );
    
    // Create Selektor.
    public void CreateSelektor( Form parent )
    {
        // Tree.
        m_treeView = new TreeView();
        m_treeView.Location = new Point(12, 95);
        m_treeView.Width = 155;
        m_treeView.Height = 520;
        m_treeView.BackColor = Color.FromArgb(68,68,68);
        m_treeView.ForeColor = Color.White;
        // Anchored top, bottom and left, so the tree grows in height with the form while its width
        // stays at 155.
        m_treeView.Anchor = ( AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left );
        m_treeView.AfterSelect += new TreeViewEventHandler( AfterSelect  );
        m_treeView.Click += new EventHandler ( OnClick );
        parent.Controls.Add ( m_treeView );
        
        // Mouse Move.
        m_treeView.MouseMove += new MouseEventHandler ( MouseMove );
        // InitSelector is called only after the tree is on the parent form and its handlers are
        // attached.
        InitSelector();
    }

    // Rebuild.
    public void Rebuild( Form parent )
    {
        // Set.
        parent.Controls.Remove( m_treeView );
        // The field is cleared before CreateSelektor assigns a new tree to it.
        m_treeView = null;

        // Clear.
        m_characterUniques.Clear ( );
        m_clothUniques.Clear ( );

        // Rebuild.
        CreateSelektor ( parent );
    }

    // Update Selection.
    public void UpdateSelection ( )         
    {
    }
    
    // Mouse.
    private void MouseMove ( Object sender, MouseEventArgs e )
    {
        var form = m_treeView.FindForm ( );
        if ( form is not null )
        {
            // Hovering is enough to give the tree focus, so keyboard and wheel input go to it
            // without a click.
            form.ActiveControl = m_treeView;
        }
    }
}
