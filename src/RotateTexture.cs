/*
 * Turns the VTexture by speed degrees per second, scaled by frame time.
 */
using UnityEngine;

public class RotateTexture : MonoBehaviour {
	public float speed;
	
	private VTexture m_texture;
	
	void Awake () {
		m_texture = GetComponent<VTexture>();
	}
	
	void Update () {
		m_texture.rotation += speed * Time.deltaTime;
	}
}
