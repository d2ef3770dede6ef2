/*
 * Arranges cloth preview elements as a wrapping grid inside a scrollable panel and recreates that
 * panel on request. UpdateWidth places the elements against the unscrolled origin and then
 * restores the scroll offset, and mouse movement over the panel makes it the form's active
 * control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

public partial class MainWindowClothSelector
{
    Panel m_panel =  null;
    private readonly List < MainWindowClothPreview > m_elements = new List < MainWindowClothPreview > ( );
    
    // Rebuild.
    public void Rebuild( Form parent, int height )
    {
        // Clear.
        parent.Controls.Remove( m_panel );
        m_panel = null;

        // Rebuild.
        Create ( parent, height );
    }
    // Width.
    public void UpdateWidth(int width)
    {
        // Pos.
        int cX = 15;
        int cY = 15;

        // Scroll View.
        Point position = m_panel.AutoScrollPosition;
        m_panel.AutoScrollPosition = new Point(0,0);
        int maxWidth = width - 250;

        // Update.
        for(int i = 0; i < m_elements.Count; i++)
        {
            m_elements[i].Place(cX, cY);

            cX += 125;
            // With width 800 the limit is 550, so columns start at 15, 140, 265 and 390; once cX
            // reaches 515 (515 + 100 ≥ 550), the next element wraps to a row 345 pixels lower.
            if ( cX + 100 >= maxWidth )
            {
                cX = 15;
                cY += 345;
            }
        }

        // Restore.
        m_panel.AutoScrollPosition = position;

        // Mouse Move.
        m_panel.MouseMove += new MouseEventHandler ( MouseMove );
    }

    // Mouse.
    private void MouseMove ( Object sender, MouseEventArgs e )
    {
        var form = m_panel.FindForm ( );
        if ( form is not null )
        {
            form.ActiveControl = m_panel;
        }
    }
}
