/*
 * Hides m_widget while the pointer is over the object, shows it again when it leaves.
 */
using UnityEngine;

public partial class PowerShow : MonoBehaviour {
	
    public VTexture m_normalTexture;
    public VTexture m_hoverTexture;

    void OnMouseOver(){
        m_widget.visible = false;
    }
    void OnMouseOut()
    {
        m_widget.visible = true;
    }
}
