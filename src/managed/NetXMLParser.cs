/*
 * Walks a repository XML tree and copies it into native data containers managed through Module1.
 * ParseRepositoryElement hands a character element to ParseCharacter with the folder pointer, or a
 * globalAssets element to ParseGlobalAssets, which registers each asset as a global container. The
 * Handle methods fill one CharacterData, giving skins, poses, assets and categories base elements
 * of their own container kind. Their attributes are copied by CopyAllAttributes, and the children
 * of poses and assets become nested elements.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;

public partial class NetXMLParser2
{
	/// <summary>
	/// Returns a single byte to native callers. It gives false for a null node, a null folder
	/// pointer, or a tag other than character or globalAssets, and tags are compared
	/// case-sensitively.
	/// </summary>
	[return:MarshalAs(UnmanagedType.U1)]
    public static unsafe bool ParseRepositoryElement ( XmlNode element, char* repFolder )
    {
	    if(element == null)
        {
		    return(false);
        }

	    if(repFolder == null)
        {
		    return(false);
        }

	    String tag = element.Name;
	    if(String.Compare(tag, "character") == 0)
        {
		    return(ParseCharacter(element, repFolder));
        }
	    else if(String.Compare(tag, "globalAssets") == 0)
        {
		    return(ParseGlobalAssets(element));
        }
	    else
        {
		    return(false);
        }
    }

	/// <summary>
	/// Returns true whenever the node is non-null, even if some assets fail to register, because
	/// each ParseGlobalAsset result is discarded.
	/// </summary>
	[return:MarshalAs(UnmanagedType.U1)]
    public static bool ParseGlobalAssets(XmlNode globalassets)
    {
	    if(globalassets == null)
        {
		    return(false);
        }

	    for(int i = 0; i < globalassets.ChildNodes.Count; i++)
        {
		    ParseGlobalAsset(globalassets.ChildNodes.Item(i));
        }

	    return(true);
    }

	/// <summary>
	/// Nodes not named asset are skipped but still count as success; false comes only from a null
	/// node or from addGlobalAsset returning -1.
	/// </summary>
	[return:MarshalAs(UnmanagedType.U1)]
    public static unsafe bool ParseGlobalAsset(XmlNode asset)
    {
	    if(asset == null)
        {
		    return(false);
        }

	    if(String.Compare(asset.Name, "asset") == 0)
        {
		    int container_id = Module1.addGlobalAsset();
		    if(container_id == (-1))
            {
			    return(false);
            }
		    ZALLANIA.DataContainer* asset_container = Module1.getGlobalAsset(container_id);
		    CopyAllAttributes(asset_container, asset);

		    // Every child node, including text or comment nodes, gets its own element container;
		    // if Module1 returns a null container, that child is skipped.
		    for(int i = 0; i < asset.ChildNodes.Count; i++)
            {
			    XmlNode child = asset.ChildNodes.Item(i);

			    ZALLANIA.DataContainer* child_container = Module1.addGlobalAssetElement(asset_container);
			    if(child_container != null)
			    {
				    CopyAllAttributes(child_container, child);
			    }
            }
        }
	    return(true);
    }

    /// <summary>
    /// The Handle methods dereference their node without a null check, so callers must pass a real
    /// node. Only children named skin are added.
    /// </summary>
    public static unsafe void HandleSkins(XmlNode skins, ZALLANIA.CharacterData* cd)
    {
	    SetBaseCategoryName(skins, cd, ZALLANIA.CharacterData.CONTAINER.CONT_SKIN);

	    for(int i = 0; i < skins.ChildNodes.Count; i++)
	    {
		    XmlNode skin = skins.ChildNodes.Item(i);
		    if(String.Compare(skin.Name, "skin") == 0)
		    {
                int skincont_id = Module1.addRepositoryBaseElement(cd, ZALLANIA.CharacterData.CONTAINER.CONT_SKIN);
			    ZALLANIA.DataContainer* skin_container = Module1.getRepositoryBaseElement(cd, ZALLANIA.CharacterData.CONTAINER.CONT_SKIN, skincont_id);

			    CopyAllAttributes(skin_container, skin);
		    }
	    }
    }

    /// <summary>
    /// Each pose becomes a CONT_POSE base element. Every child node is attached to that pose
    /// through its cont_id, so its elements belong to the pose just added.
    /// </summary>
    public static unsafe void HandlePoses(XmlNode poses, ZALLANIA.CharacterData* cd)
    {
	    SetBaseCategoryName(poses, cd, ZALLANIA.CharacterData.CONTAINER.CONT_POSE);

	    for(int posesIndex = 0; posesIndex < poses.ChildNodes.Count; posesIndex++)
	    {
		    XmlNode pose = poses.ChildNodes.Item(posesIndex);
		    if(String.Compare(pose.Name, "pose") == 0)
		    {
                int cont_id = Module1.addRepositoryBaseElement(cd, ZALLANIA.CharacterData.CONTAINER.CONT_POSE);
			    var pose_cont = Module1.getRepositoryBaseElement(cd, ZALLANIA.CharacterData.CONTAINER.CONT_POSE, cont_id);
                               
			    CopyAllAttributes(pose_cont, pose);

			    for(int i = 0; i < pose.ChildNodes.Count; i++)
			    {
				    XmlNode child = pose.ChildNodes.Item(i); 
                    
				    ZALLANIA.DataContainer* poseElement = Module1.addPoseElement(cd, cont_id);
				    if(poseElement != null)
				    {
					    CopyAllAttributes(poseElement, child);
				    }
			    }
		    }
	    }
    }

    /// <summary>
    /// Works like HandlePoses but for CONT_ASSET, and sets no base category name first; children go
    /// through addAssetElement keyed by the asset's cont_id.
    /// </summary>
    public static unsafe void HandleAssets(XmlNode assets, ZALLANIA.CharacterData* cd)
    {
	    for(int assetsIndex = 0; assetsIndex < assets.ChildNodes.Count; assetsIndex++)
	    {
		    XmlNode asset = assets.ChildNodes.Item(assetsIndex);
		    if(String.Compare(asset.Name, "asset") == 0)
		    {
                int cont_id = Module1.addRepositoryBaseElement(cd, ZALLANIA.CharacterData.CONTAINER.CONT_ASSET);
			    ZALLANIA.DataContainer* asset_cont = Module1.getRepositoryBaseElement(cd, ZALLANIA.CharacterData.CONTAINER.CONT_ASSET, cont_id);

			    CopyAllAttributes(asset_cont, asset);

			    for(int i = 0; i < asset.ChildNodes.Count; i++)
			    {
				    XmlNode child = asset.ChildNodes.Item(i);

				    ZALLANIA.DataContainer* assetElement = Module1.addAssetElement(cd, cont_id);
				    if(assetElement != null)
				    {
					    CopyAllAttributes(assetElement, child);
				    }
			    }
		    }
	    }
    }

    /// <summary>
    /// Categories are flat: only each category node's own attributes are copied, and its child
    /// nodes are ignored.
    /// </summary>
    public static unsafe void HandleCategories(XmlNode categories, ZALLANIA.CharacterData* cd)
    {
	    for(int categoriesIndex = 0; categoriesIndex < categories.ChildNodes.Count; categoriesIndex++)
	    {
		    XmlNode category = categories.ChildNodes.Item(categoriesIndex);
		    if(String.Compare(category.Name, "category") == 0)
		    {
                int cont_id = Module1.addRepositoryBaseElement(cd, ZALLANIA.CharacterData.CONTAINER.CONT_CATEGORY);
			    ZALLANIA.DataContainer* category_cont = Module1.getRepositoryBaseElement(cd, ZALLANIA.CharacterData.CONTAINER.CONT_CATEGORY, cont_id);

			    CopyAllAttributes(category_cont, category);
		    }
	    }
    }
}
