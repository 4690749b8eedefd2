/*
 * Static helpers that search a GameObject's ancestors by tag or by component.
 */
using UnityEngine;

public class TreeWalker {
	
	/// <summary>
	/// Searches ancestors only, never the starting object, and returns null when there is no parent
	/// or no ancestor has the tag.
	/// </summary>
	public static GameObject FindParentWithTag(GameObject startingObject, string parentTag)
	{
	    if(startingObject.transform.parent == null)
			return null;
			
	    GameObject parent = startingObject;
	    
	    do
	    {
	        parent = parent.transform.parent.gameObject;
	    }
	    while(parent.tag != parentTag && parent.transform.parent != null);
	    
	    if (parent.tag == parentTag && parent != startingObject)
	    {
	    	return parent;
	    }
	    else
		{
		    return null;
		}
	}
	
	/// <summary>
	/// Unlike FindParentWithTag, this checks the starting object first, so a tagged start returns
	/// itself. It returns null when every object up to the root is "Untagged".
	/// </summary>
	public static GameObject FirstTaggedParent(GameObject startingObject)
	{
	    GameObject parent = startingObject;
	    
	    while (parent.tag == "Untagged" && parent.transform.parent != null)
	    {
	        parent = parent.transform.parent.gameObject;
	    }
	    
	    if (parent.tag != "Untagged")
	    {
	    	return parent;
	    }
	    else
		{
		    return null;
		}
	}
	
	/// <summary>
	/// Returns "Untagged" when no tagged object exists from the start up to the root.
	/// </summary>
	public static string FirstParentTag(GameObject startingObject)
	{
		GameObject parent = FirstTaggedParent(startingObject);
		if (parent != null)
		{
			return parent.tag;
		}
		return "Untagged";
	}
	
	/// <summary>
	/// Includes the starting object in the search and climbs until the root; null means no object
	/// in the chain has a T.
	/// </summary>
	public static GameObject FindParentWithComponent<T>(GameObject startingObject) where T : Component
	{
		if (startingObject.GetComponent<T>() != null)
		{
			return startingObject;
		}
		// A Transform converts to false at the root, which ends the climb.
		while (startingObject.transform.parent)
		{
			startingObject = startingObject.transform.parent.gameObject;
			if (startingObject.GetComponent<T>() != null)
			{
				return startingObject;
			}
		}
		return null;
	}
}
