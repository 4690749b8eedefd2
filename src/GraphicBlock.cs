using UnityEngine;

/// <summary>
/// Size counted in the same block units as GameplayBlock.m_size.
/// </summary>
public class GraphicBlock : MonoBehaviour {
	/* Size of the blockGraphic (in blocks)
	 */
	public int m_size;	
}
