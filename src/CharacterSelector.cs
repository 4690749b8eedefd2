/*
 * Swaps the child named "Model" for an instance of a character prefab, then points the attack
 * planes and spinjitsu effects at that character's textures. All lookups use the one index
 * m_selectedCharacter, so m_characters, m_slashMaterials, m_spinjitsuMaterials and m_techBlades
 * are read as parallel arrays.
 */
using UnityEngine;

public class CharacterSelector : MonoBehaviour
{
	
	public GameObject[] m_characters;
	public GameObject m_nindriodModel;
	public GameObject[] m_techBlades;
	public Texture[] m_slashMaterials;
	public Texture[] m_spinjitsuMaterials;
	
	//changed this so it can be transfered to the next scene!
	[System.NonSerialized]
	public int m_selectedCharacter;
	private string[] m_names = {"Zane", "Kai", "Jay", "Cole"};
	
	public void Setup()
	{
		// The index comes from SceneController, and the name must equal a prefab name in
		// m_characters for Setup(string) to select it.
		Setup(m_names[GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>().m_selectedCharacter]);
	}
	
	public GameObject Setup(string character)
	{
		
		GameObject oldModel = transform.Find("Model").gameObject;
		
		Vector3 position = oldModel.transform.position;
		Quaternion rotation = oldModel.transform.rotation;
		
		// The old model is removed at once, so that a later Find of "Model" returns only the new
		// instance.
		DestroyImmediate(oldModel);
		
		// If no prefab name matches, the previous index is kept. An empty name picks a random
		// index from 0 to Length-1, because the integer Random.Range excludes its maximum.
		if (character != string.Empty)
		{
			for (int i = 0; i < m_characters.Length; i++)
			{
				if (m_characters[i].name == character)
				{
					m_selectedCharacter = i;
				}
			}
		}
		
		else
		{
			m_selectedCharacter = Random.Range(0, m_characters.Length);
		}
		
		GameObject newModel = (GameObject) Instantiate(m_characters[m_selectedCharacter], position, rotation);
		
		newModel.transform.parent = transform;
		
		// The instance is renamed so that later Find calls for "Model" and paths under it resolve.
		newModel.name = "Model";
		
		RefreshMaterials();
		
		return newModel;
	}
	
	public void RefreshMaterials()
	{
		transform.Find("HorizontalAttackPlane").renderer.material.mainTexture = m_slashMaterials[m_selectedCharacter];
		transform.Find("LeftAttackPlane").renderer.material.mainTexture = m_slashMaterials[m_selectedCharacter];
		transform.Find("RightAttackPlane").renderer.material.mainTexture = m_slashMaterials[m_selectedCharacter];
		transform.Find("Spinjitsu/Model").renderer.material.mainTexture = m_spinjitsuMaterials[m_selectedCharacter];
		// Only the particle child matching the index stays active. For example, index 2 enables
		// Spinjitsu/Particles2 and disables Particles0, Particles1 and Particles3.
		for (int i = 0; i < m_characters.Length; i++)
			transform.Find("Spinjitsu/Particles" + i).gameObject.SetActive(i == m_selectedCharacter);
		
	}
	
	public void SetTechBlade()
	{
		// The blade is placed at the weapon bone's pose and parented to it, and the mesh under
		// Cylinder001 is hidden.
		Transform weapon = transform.Find("Model/Armature/base/root/Spine_01/weapon");
		GameObject techblade = (GameObject) Instantiate(m_techBlades[m_selectedCharacter], weapon.position, weapon.rotation);
		techblade.transform.parent = weapon;
		transform.Find("Model/Cylinder001").renderer.enabled = false;
	}
	
}
