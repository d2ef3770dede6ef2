/*
 * Routes clicks on a page element's checkbox and image to the page that hosts the element, and
 * each page's overrides pass the choice on to Module1's selection. A checkbox change reaches
 * SelectedElement or UnselectElement through the host. The poses, skin and cloth material pages
 * keep one checked element. A category page leaves single or multiple choice to selectAsset, and
 * it may refuse to empty a required category.
 */
using System;
using System.Windows.Forms;

public abstract partial class MainWindowElementBase
{
    // Checkbox clicked: select or unselect on the page.
    protected void AfterSelect(Object sender, EventArgs e)
    {
        if (m_checkBox.Checked)
        {
            m_host.SelectedElement(m_unique);
        }
        else
        {
            m_host.UnselectElement(m_unique);
        }
        // This runs after both select and unselect, so the info field follows either change.
        MainWindowClass.window.UpdateInfoField();
    }

    // Image clicked: toggle an available element, open the shop for another.
    protected void AfterSelectImage(Object sender, MouseEventArgs e)
    {
        // An element whose file is missing is not toggled. Its url is opened instead, and the
        // checkbox keeps its state.
        if (m_available == false)
        {
            System.Diagnostics.Process.Start(m_url);
            return;
        }
        m_checkBox.Checked = !m_checkBox.Checked;
        // Checked is flipped first so that AfterSelect reads the new state, as it would after a
        // checkbox click.
        AfterSelect(sender, e);
    }
}

public partial class MainWindowPosesTab
{
    override public void SelectedElement(int unique)
    {
        Module1.selectPose(unique);
        SelectOnlyUnique(unique);
    }

    public void MakeElement(String preview, String name, int unique, bool available, String url)
    {
        MainWindowPosesElement cb = new MainWindowPosesElement();
        cb.Create(m_page, unique, 0, 0, preview, name, this, available, url);
        m_elements.Add(cb);
    }

    public void ShowElements()
    {
        foreach (MainWindowPosesElement element in m_elements)
        {
            element.ShowElement();
        }
    }
}

public partial class MainWindowSkinTab
{
    override public void SelectedElement(int unique)
    {
        Module1.selectSkin(unique);
        SelectOnlyUnique(unique);
        m_lastSelected = unique;
    }
}

public partial class MainWindowClothMaterialsTab
{
    override public void SelectedElement(int unique)
    {
        Module1.selectClothMaterial(unique);
        SelectOnlyUnique(unique);
        m_lastSelected = unique;
    }
}

public partial class MainWindowGenericTab
{
    override public void SelectedElement(int unique)
    {
        Module1.selectAsset(unique, m_multiple);
        UpdateSelection();
    }

    // A required category keeps one element at least.
    override public void UnselectElement(int unique)
    {
        // Example: Hair is required and only Long hair is selected. Unchecking Long hair finds no
        // other selected element on the page, so Long hair is selected again rather than removed.
        if (m_required && m_elements.Exists(element => element.GetUnique() != unique && Module1.isAssetSelected(element.GetUnique())) == false)
        {
            SelectElement(unique);
        }
        else
        {
            Module1.unselectAsset(unique);
        }
    }
}
