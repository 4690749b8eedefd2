using UnityEngine;

public class GameplayBlock : MonoBehaviour {
	
	public int m_size;
	/**
	 * If it has a checkpoint in it
	 */
	public bool m_isCheckpoint;
	/** This is the fix spawn to spawn in the first chapter at the end of it.
	 */
	public GameObject m_fixSpawn;
	/** Type of space the block occupies: vertical or horizontal
	 */
	[System.NonSerialized]
	public PlayerController.GameMode m_mode;
	public Transform m_fixSpawnPoint;
	/**
	 * Door animations of this block.
	 */
	public Animation m_leftDoorAnimation;
	public Animation m_rightDoorAnimation;
	public Animation m_upDoorAnimation;
	public Animation m_downDoorAnimation;
	/* Directions for opening the doors.
	 */
	public enum Direction {
		Up,
		Down,
		Left,
		Right,
	}
	
	[System.NonSerialized]
	public int m_checkpointNbr;
	
	[System.NonSerialized]
	public int seed;
	
	private LevelAssembler m_levelAssembler;
	
	
	private GameObject[] m_graphicBlocks;
	private int m_nextGraphicBlockIdx;
	
	/**
	 * Bool false if it haven been generated yet
	 */
	private bool m_appearedOnScreen = false;
	
	private bool m_activated = false;
	private bool m_initialized = false;
	/*****PRIVATE METHODS*****/
	

	private void Awake(){	
		m_levelAssembler = GameObject.FindGameObjectWithTag("LevelController")
											.GetComponent<LevelAssembler>();
		if(m_levelAssembler == null){
			Debug.LogError("LevelAssembler not found on LevelController");
			return;
		}
		// Holds up to m_size graphic blocks; AddGraphicBlock fills it in order and must not be
		// called more than m_size times.
		m_graphicBlocks = new GameObject[m_size];
		m_nextGraphicBlockIdx = 0;
		m_appearedOnScreen = false;
				
		// Do the replacement
		PrefabFactory prefabFactory = GameObject.FindGameObjectWithTag("LevelController")
											.GetComponent<PrefabFactory>();
		
		// Iterate over all children, replacing mocks with stones.
		var enumerator = transform.GetEnumerator();
		// Children are copied to a list first because the loop destroys them, and destroying while
		// enumerating the transform would skip or break iteration.
		System.Collections.Generic.List<Transform> toDestroy = new System.Collections.Generic.List<Transform>();
		while(enumerator.MoveNext()) {
			toDestroy.Add((Transform)enumerator.Current);
		}
		foreach(Transform obj in toDestroy) {
			GameObject go = obj.gameObject;
			GameObject newGO = prefabFactory.GetObstacle(go.name);
			
			if(newGO != null) {
				// Put the object in place
				GameObject insertedGO = (GameObject) Instantiate(newGO, go.transform.position, go.transform.rotation);
				insertedGO.transform.parent = go.transform.parent;
				
				// DestroyImmediate rather than Destroy so the mock is gone before Start and Update
				// walk the children again.
				DestroyImmediate(go);
			} else if(!m_isCheckpoint && go.name != "MockModel" && !go.name.EndsWith("Point")){
				Debug.LogWarning("Not replacing object " + go.name + " from block " + gameObject.name);
			}
		}

		m_initialized = true;
	}
	
	private void Start(){
		if(!m_initialized){
			return;
		}
		
		// Non-checkpoint blocks start with every child inactive until IsVisible turns them on in
		// Update.
		if(!m_isCheckpoint){
			foreach(Transform tr in transform){
				tr.gameObject.SetActive(false);
			}
		}
		
		
		m_activated = false;
		// A checkpoint block counts as already seen, so it never triggers GenerateNextBlock from
		// Update.
		if(m_isCheckpoint){
			m_appearedOnScreen = true;
		}
	}
	
	
	private void Update(){
		if(!m_initialized){
			return;
		}
		
		if(!m_isCheckpoint){	
			if(IsVisible() && !m_activated){
				
				foreach(Transform tr in transform){
					tr.gameObject.SetActive(true);
				}
				
				m_activated = true;
			} else if(!IsVisible() && m_activated){
				
				// Again, you may want to here deactivate annoying elements for performance.
				foreach(Transform tr in transform){
					tr.gameObject.SetActive(false);
				}
				m_activated = false;
			}
		}
		
		
		// Generate new piece of map when visible, but only once!
		if(m_appearedOnScreen){
			return;
		}
		
		if(m_levelAssembler.InBossFight()){
			if(!m_appearedOnScreen && IsVisible()){
				m_appearedOnScreen = true;
				m_levelAssembler.GenerateNextBlock();
			}
		}else if(!m_isCheckpoint && !m_appearedOnScreen) {
			m_appearedOnScreen = true;
			m_levelAssembler.GenerateNextBlock();
		}
	}
	
	/*****PUBLIC METHODS*****/
	
	public void AddGraphicBlock(GameObject graphicBlock){
		if(!m_initialized){
			return;
		}
		
		m_graphicBlocks[m_nextGraphicBlockIdx] = graphicBlock;
		m_nextGraphicBlockIdx++;
	}
	
	/** Returns true if the block is on the camera's frustum.
	 */
	private bool IsVisible(){		
		// Check if it's inside the camera's frustum
		Vector3 firstCorner = transform.position -
							 Camera.main.transform.position;
		// The block spans m_size units of 20 along its axis. For example, m_size 3 in horizontal
		// mode ends 60 units to the right of its origin.
		Vector3 lastCorner 	= transform.position +
							 (m_mode == PlayerController.GameMode.Vertical ? Vector3.up : Vector3.right) * m_size * 20f -
							 Camera.main.transform.position;
	
		// The camera window is ±60 on x and ±35 on y around the camera. The block counts as
		// visible if its span overlaps that window.
		return firstCorner.x < 60 && lastCorner.x > -60 && firstCorner.y < 35 && lastCorner.y > -35;
	}
	
	
	private void OnDestroy(){
		if(!m_initialized){
			return;
		}
		
		// Delete attached blockGraphics
		foreach (GameObject graphicBlock in m_graphicBlocks){
			if (graphicBlock != null){
				Destroy(graphicBlock);
			}
		}
	}
	
	public void OpenDoor(Direction direction){
		switch (direction){
		case Direction.Up:
			if (m_upDoorAnimation == null){
				return;
			}
			m_upDoorAnimation.Play();
			break;
		case Direction.Down:
			if (m_downDoorAnimation == null){
				return;
			}
			m_downDoorAnimation.Play();
			break;
		case Direction.Left:
			if (m_leftDoorAnimation == null){
				return;
			}
			m_leftDoorAnimation.Play();
			break;
		case Direction.Right:
			if (m_rightDoorAnimation == null){
				return;
			}
			m_rightDoorAnimation.Play();
			break;
		}
	}
	
	public void GenerateNextLevel(){
		// Scrap everything from this level
		GameObject levelDad = transform.parent.gameObject;
		// Every sibling under the same parent except this block is destroyed; Destroy takes effect
		// at the end of the frame, so the child count does not shrink during the loop.
		for(int i = 0; i < levelDad.transform.childCount; i++){
			GameObject go = levelDad.transform.GetChild(i).gameObject;
			if(go != gameObject){
				Destroy(go);
			}
		}
		
		// Generate a new level
		m_levelAssembler.GenerateNextBlock();
		// The fixed spawn is parented to the same parent, so it is created after the scrap loop
		// and survives it.
		GenerateFixedSpawn();
	}
	
	/** Generates the fixed spawn for this block.
	 */
	public void GenerateFixedSpawn(){
		if (m_fixSpawn != null && m_fixSpawnPoint != null){
			GameObject go = GameObject.Instantiate(m_fixSpawn, m_fixSpawnPoint.position, Quaternion.identity) as GameObject;
			go.transform.parent = transform.parent;
		}
	}

}
