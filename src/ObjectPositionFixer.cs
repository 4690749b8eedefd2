/*
 * Queues GameObjects through AddObject. On the next Update, each queued object gets its local x
 * and z set to the configured values while keeping its own y, then leaves the queue, so each one
 * is adjusted once.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPositionFixer : MonoBehaviour {
	public float m_xFix;
	public float m_zFix;

	private LinkedList<GameObject> m_objectsToFix;
	private bool m_initialized;

	void Awake(){
		m_objectsToFix = new LinkedList<GameObject>();
		m_initialized = true;
	}

	void Update(){
		if(!m_initialized)
			return;
		//Sometimes call to AddObject is called before awake method
		if(m_objectsToFix == null)
			m_objectsToFix = new LinkedList<GameObject>();
		while(m_objectsToFix.Count > 0){
			m_objectsToFix.First.Value.transform.localPosition = new Vector3(m_xFix, m_objectsToFix.First.Value.transform.localPosition.y, m_zFix);
			m_objectsToFix.RemoveFirst();
		}
	}

	public void AddObject(GameObject obj){
		m_objectsToFix.AddLast(obj);
	}
}
