/*
 * Fills a tree with one node per character and one child node per cloth, and keeps maps from nodes
 * to the records' uniques. SelectNode later turns the selected node back into a character and a
 * cloth for Module1, and it does not rebuild the pages.
 */
using System;
using System.Windows.Forms;

public partial class MainWindowCharacterSelector2
{
    // Init: a node per character, a child per cloth.
    private unsafe void InitSelector ( )
    {
        for ( var character = Module1.getFirstCharacter ( ); character != null; character = character->next )
        {
            TreeNode node = m_treeView.Nodes.Add ( new string ( Module1.getAttribute ( &character->data, "name" ) ) );
            // Records are identified by the maps, not by the node texts, so characters or cloths
            // that share a name stay apart.
            m_characterUniques[ node ] = Module1.getContainerUnique ( &character->data );

            // Index 0 is the first cloth of the character's cloth group, and the loop follows next
            // through the rest in list order.
            var cloth = Module1.getRepositoryBaseElement ( character, ZALLANIA.CharacterData.CONTAINER.CONT_CLOTH, 0 );
            for ( ; cloth != null; cloth = cloth->next )
            {
                TreeNode child = node.Nodes.Add ( new string ( Module1.getAttribute ( cloth, "name" ) ) );
                m_clothUniques[ child ] = Module1.getContainerUnique ( cloth );
            }
        }
        m_treeView.ExpandAll ( );
    }

    // Selected a Node.
    private void AfterSelect ( Object sender, TreeViewEventArgs e )
    {
        MainWindowClass.window.UpdateCharacterSelectionFromGUI ( );
    }

    // Clicked.
    private void OnClick ( Object sender, EventArgs e )
    {
        m_treeView.Focus ( );
    }

    // Select the Node's character and cloth; a character's first cloth.
    public void SelectNode ( )
    {
        TreeNode node = m_treeView.SelectedNode;
        if ( node is null )
        {
            return;
        }

        int character;
        int cloth = 0;
        // A node that is not in the character map is a cloth node, and its parent is its
        // character.
        if ( m_characterUniques.TryGetValue ( node, out character ) )
        {
            if ( node.Nodes.Count > 0 )
            {
                // Example: a character node whose children are Dress and Coat selects Dress. A
                // character without cloths is sent with cloth 0, which matches no record.
                cloth = m_clothUniques[ node.Nodes[ 0 ] ];
            }
        }
        else
        {
            cloth = m_clothUniques[ node ];
            character = m_characterUniques[ node.Parent ];
        }
        // Passing false leaves the tabs as they are.
        Module1.selectRepositoryChar ( character, cloth, false );
    }
}
