/*
 * Turns a character's XML node into native records. A new character record gets the node's
 * attributes, each recognised child group fills one of its containers, and children with other
 * names are skipped. Each cloth becomes a base element of the cloth container, and each child of a
 * cloth becomes a material under that element's id.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;

public partial class NetXMLParser2
{
	/// <summary>
	/// The result is marshalled as one byte and is true whenever the method returns.
	/// </summary>
	[return:MarshalAs(UnmanagedType.U1)]
    public static unsafe bool ParseCharacter(XmlNode character, char* repFolder)
    {
	    ZALLANIA.CharacterData* cd = Module1.addCharacter();
	    CopyAllAttributes(&cd->data, character);

	    for(int i = 0; i < character.ChildNodes.Count; i++)
        {
		    XmlNode child = character.ChildNodes.Item(i);
		    if(String.Compare(child.Name, "cloths") == 0)
            {
			    HandleCloths(child, cd);
            }
		    else if(String.Compare(child.Name, "skins") == 0)
            {
			    HandleSkins(child, cd);
            }
		    else if(String.Compare(child.Name, "poses") == 0)
            {
			    HandlePoses(child, cd);
            }
		    else if(String.Compare(child.Name, "categories") == 0)
            {
			    HandleCategories(child, cd);
            }
		    else if(String.Compare(child.Name, "assets") == 0)
            {
			    HandleAssets(child, cd);
            }
        }
	    return(true);
    }

    public static unsafe void HandleCloths(XmlNode cloths, ZALLANIA.CharacterData* cd)
    {
	    SetBaseCategoryName(cloths, cd, ZALLANIA.CharacterData.CONTAINER.CONT_CLOTH);

	    for(int clothsIndex = 0; clothsIndex < cloths.ChildNodes.Count; clothsIndex++)
	    {
		    XmlNode cloth = cloths.ChildNodes.Item(clothsIndex);
		    if(String.Compare(cloth.Name, "cloth") == 0)
		    {
                // The id returned here is used to fetch the new element and to attach its
                // materials.
                int cont_id = Module1.addRepositoryBaseElement(cd, ZALLANIA.CharacterData.CONTAINER.CONT_CLOTH);
			    var cloth_cont = Module1.getRepositoryBaseElement(cd, ZALLANIA.CharacterData.CONTAINER.CONT_CLOTH, cont_id);

			    CopyAllAttributes(cloth_cont, cloth);

			    // Each child node adds one material, whatever its name.
			    for(int i = 0; i < cloth.ChildNodes.Count; i++)
			    {
				    ZALLANIA.DataContainer* material = Module1.addClothMaterial(cd, cont_id);
				    CopyAllAttributes(material, cloth.ChildNodes.Item(i));
			    }
		    }
	    }
    }

    // The name of skins, poses or cloths: the title of their page.
    public static unsafe void SetBaseCategoryName(XmlNode node, ZALLANIA.CharacterData* cd, ZALLANIA.CharacterData.CONTAINER type)
    {
	    // The enum value indexes the group array, so CONT_CLOTH, value 4, selects the fifth
	    // record.
	    CopyAllAttributes(cd->groups + (int)type, node);
    }

    public static unsafe void CopyAllAttributes(ZALLANIA.DataContainer* container, XmlNode node)
    {
	    using(msclr.interop.marshal_context context = new msclr.interop.marshal_context())
        {
		    foreach(XmlAttribute attribute in node.Attributes)
            {
			    char* name;
			    char* value;
			    // Both native strings stay valid through setAttribute and are released when the
			    // context is disposed at the end of the using block.
			    context._clean_up_list.AddLast(new msclr.interop.UnmanagedStringMarshaler(&name, attribute.Name));
			    context._clean_up_list.AddLast(new msclr.interop.UnmanagedStringMarshaler(&value, attribute.Value));
			    Module1.setAttribute(container, name, value);
            }
        }
    }
}
