/*
 * Builds a name-to-prefab map from the inspector array on Awake, skipping null entries and later
 * entries with a name already taken, then drops the array. GetObstacle and GetDictionary serve
 * lookups from that map.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabFactory : MonoBehaviour {

	public GameObject[] m_obstacles;

	Dictionary<string, GameObject> m_obstableDictionary;
	bool m_initialized = false;


	void Awake() {
		m_obstableDictionary = new Dictionary<string, GameObject>();
		
		for(int i = 0; i < m_obstacles.Length; ++i) {
			
			if(m_obstacles[i] == null) {
				Debug.LogWarning("Missing or null object on m_obstacles from " + this.gameObject.name);
				continue;
			}
			
			if(m_obstableDictionary.ContainsKey(m_obstacles[i].name)) {
				Debug.LogWarning("Object " + m_obstacles[i].name + " from m_obstacles already exists on Prefab dictionary from " + this.gameObject.name);
				continue;
			}
			
			m_obstableDictionary.Add( (m_obstacles[i]).name, m_obstacles[i]);
		}

		// From here on the array is gone, so lookups must use the dictionary.
		m_obstacles = null;

		m_initialized = true;
	}

	public GameObject GetObstacle(string name) {
		// Returns null both before Awake has built the map and for names not in it.
		if(!m_initialized)
			return null;
		
		if(m_obstableDictionary.ContainsKey(name))
			return m_obstableDictionary[name];

		return null;
	}

	public Dictionary<string, GameObject> GetDictionary(){
		return m_obstableDictionary;
	}
}
