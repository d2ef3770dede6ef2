/*
 * Builds a scrolling panel along the bottom of the form and fills it with one preview per cloth of
 * the current character. When no character is selected, the panel stays empty.
 */
using System.Windows.Forms;
using System.Drawing;

public partial class MainWindowClothSelector
{
    // Create: a panel with a preview per cloth of the current character.
    public unsafe void Create ( Form parent, int height )
    {
        m_panel = new Panel ( );
        // The panel's top sits 380 pixels above height and the panel is 340 tall, which leaves 40
        // below it. Its width keeps a 12 pixel margin on each side, and the anchors keep it at the
        // bottom and stretch it with the form.
        m_panel.Location = new Point ( 12, height - 380 );
        m_panel.Size = new Size ( parent.ClientSize.Width - 24, 340 );
        m_panel.AutoScroll = true;
        m_panel.BackColor = Color.FromArgb ( 68, 68, 68 );
        m_panel.Anchor = ( AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right );
        parent.Controls.Add ( m_panel );

        // Previews.
        m_elements.Clear ( );
        var character = Module1.getCurrentCharacter ( );
        if ( character != null )
        {
            var cloth = Module1.getRepositoryBaseElement ( character, ZALLANIA.CharacterData.CONTAINER.CONT_CLOTH, 0 );
            for ( ; cloth != null; cloth = cloth->next )
            {
                MainWindowClothPreview preview = new MainWindowClothPreview ( );
                // Each preview gets the selected character's unique together with its cloth
                // record.
                preview.Create ( m_panel, Module1.getCharacterUnique ( ), cloth );
                m_elements.Add ( preview );
            }
        }
        UpdateWidth ( parent.Width );
    }
}
