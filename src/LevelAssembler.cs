/*
 * Builds an endless level from prefab blocks kept in a ring buffer. A seeded linear congruential
 * generator picks the gameplay blocks, so the same seed and checkpoint rebuild the same block
 * sequence, while decoration pieces use UnityEngine.Random. Awake clears old blocks, indexes the
 * decoration prefabs by size, picks or restores the seed and places the first checkpoint, and
 * Start calls GenerateNextLevel on it. Each GenerateNextBlock call counts down toward the next
 * checkpoint, placing difficulty-tiered blocks filled with decoration pieces, and inserts a
 * checkpoint when the count runs out. CheckpointReached saves progress, Regenerate rebuilds from
 * the last reached checkpoint, and Restart resets to a fresh seed.
 */
using System;
using UnityEngine;

/// <summary>
/// Level Assembler.
/// This class is responsible for choosing the level configuration depending on the current level difficulty
/// First generates (and manages) level difficulty, and then pieces the chosen mold
/// </summary>
public class LevelAssembler : MonoBehaviour {

	// some class fields
    private class RandomNbr
    {
        private int m_seed;
        private int m_mod;
        private int m_a;
        private int m_b;

        /// <summary>
        /// Both the multiplier and the increment come from the seed, so different seeds give
        /// different generators, not just different start points. The divisor falls back to 2 when
        /// the seed is 0; for seed 3 and mod 564657, a is 564654 and b is (564654 + 188219) %
        /// 564657 = 188216.
        /// </summary>
        public RandomNbr(int seed, int mod)
        {
            m_seed = seed;
            m_mod = mod;
            m_a = mod - seed;
            m_b = ((mod - seed) + (mod / ((seed != 0)?seed:2))) % mod;
        }

        public int Get()
        {
            // Linear congruential step: for seed 10 and mod 564657, a = 564647 and b = (564647 +
            // 56465) % 564657 = 56455, so the first Get returns (564647*10 + 56455) % 564657. The
            // product is taken in 64 bits, so it does not overflow.
            m_seed = (int)((((long)m_a * m_seed) + m_b) % m_mod);
            // The state advances in place, so each value depends on how many Get calls came
            // before; GenerateNextBlock and GenerateNextBlock() both consume values, and their
            // order fixes the layout.
            return m_seed;
        }
    }

    /// <summary>
    /// Scaled by the previous block's m_size when two gameplay blocks are joined, and subtracted
    /// once per decoration piece.
    /// </summary>
    public float m_overlap;
    public GameObject[] m_gameplayBlocks;
    public GameObject[] m_gameplayEasyVBlocks;
    public GameObject[] m_gameplayNormalVBlocks;
    public GameObject[] m_gameplayHardVBlocks;
    public GameObject[] m_gameplayVeryHardVBlocks;
    public GameObject[] m_gameplayEasyHBlocks;
    public GameObject[] m_gameplayNormalHBlocks;
    public GameObject[] m_gameplayHardHBlocks;
    public GameObject[] m_gameplayVeryHardHBlocks;
    public GameObject[] m_gameplayBossBlocks;
    /// <summary>
    /// Number of checkpoints that share one difficulty tier; Awake raises values below 1 to 1.
    /// </summary>
    public int m_checkpointsPerDifficulty;
    public GameObject[] m_graphicBlocks;
    public GameObject[] m_horizontalGraphicBlocks;
    public GameObject m_checkpointBlock;
    public GameObject m_bossCheckpointBlock;
    /// <summary>
    /// The first gap, its cap and its growth per checkpoint, each counted in gameplay blocks; a gap
    /// of n places n blocks before the next checkpoint.
    /// </summary>
    public int m_initialCheckpointGap;
    public int m_finalCheckpointGap;
    public int m_stepCheckpointGap;
    /// <summary>
    /// In history mode, once m_lastGeneratedCheckpoint reaches this value the next checkpoint
    /// switches to Boss mode. The boss cheat sets it to -1 so that the first checkpoint already
    /// does.
    /// </summary>
    public int m_checkpointsToBossfight;
    public enum LevelTypes
    {
        Vertical,
        Horizontal,
        Both
    }
    /// <summary>
    /// With Both, the parity of each checkpoint's seed chooses between Vertical and Horizontal.
    /// </summary>
    public LevelTypes m_levelTypes;
    public GameObject m_cinematicBoss;
    public GameObject m_boss;
    public float m_bossSpawnDistance;
    public string m_preBossDialog;
    public string m_postBossDialog;
    public GameObject[] m_additionalsPrefabsToPrecache;
    public Window m_initialHelpWindow;
    
    private PlayerController m_playerController;
    private SceneController	m_sceneController;
    private GameObject[] m_blocks;
    private int m__currentBlock;
    /// <summary>
    /// Ring index into m_blocks, which the setter wraps modulo the array length
    /// m_finalCheckpointGap + 2. For a cap of 5 the ring has 7 slots and 6 + 1 becomes 0. The C#
    /// remainder keeps the sign, so -1 survives the setter and marks an empty ring.
    /// </summary>
    private int m_currentBlock
    {
        get { return m__currentBlock; }
        set { m__currentBlock = value % (m_finalCheckpointGap + 2); }
    }
    private int m_maxGraphicBlockSize;
    /// <summary>
    /// Start offsets into the size-sorted m_graphicBlocks: prefabs of size s fill [m_gbsIndex[s],
    /// m_gbsIndex[s + 1]), which holds only when every size from 1 to the maximum has a prefab.
    /// </summary>
    private int[] m_gbsIndex;
    private int m_maxHGraphicBlockSize;
    private int[] m_hgbsIndex;
    /// <summary>
    /// Length of the current gap in blocks; it grows at each generated checkpoint.
    /// </summary>
    private int m_nextCheckpoint;
    /// <summary>
    /// The gap length in force at the last reached checkpoint, which Regenerate restores.
    /// </summary>
    private int m_oldNextCheckpoint;
    /// <summary>
    /// Counts down with each gameplay block; at zero or below the next call places a checkpoint.
    /// </summary>
    private int m_remainingBlocksToCheckpoint;
    private DialogController m_dialogController;
    private bool m_generatingLevel;
    private int m_lastReachedCheckpoint;
    private int m_lastGeneratedCheckpoint;
    /// <summary>
    /// Set only by GenerateCheckpoint, and applies to every block until the next checkpoint.
    /// </summary>
    private PlayerController.GameMode m_currentMode;
    private RandomNbr m_rnd;
    /// <summary>
    /// NonSerialized keeps Unity from storing it with the scene; it is the run's seed, saved at
    /// each checkpoint.
    /// </summary>
    [NonSerialized]
    public int m_lastSeed;
    private bool m_initialized;

	// Initializes some class fields
	void Awake () {
        m_playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        if (m_playerController == null)
        {
            Debug.LogError("PlayerController not found");
            return;
        }

        m_dialogController = GetComponent<DialogController>();
        if (m_dialogController == null)
        {
            Debug.LogError("DialogController not found");
            return;
        }

        m_sceneController = GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>();
        if (m_sceneController == null)
        {
            Debug.LogError("SceneController not found in " + GameObject.FindGameObjectWithTag("SceneController").name);
            return;
        }

	    // Removes blocks left in the scene before new ones are built.
	    GameObject[] oldBlocks = GameObject.FindGameObjectsWithTag("GameplayBlock");
	    foreach (GameObject oldBlock in oldBlocks)
	    {
	        Destroy(oldBlock);
	    }

        // Ring length matches the modulus used by the m_currentBlock setter.
        m_blocks = new GameObject[m_finalCheckpointGap + 2];

        foreach (GameObject go in m_graphicBlocks)
        {
            m_maxGraphicBlockSize = Mathf.Max(go.GetComponent<GraphicBlock>().m_size, m_maxGraphicBlockSize);
        }
        // Sorting by size makes prefabs of equal size contiguous, which the offset table relies
        // on.
        Array.Sort(m_graphicBlocks, (GameObject go1, GameObject go2) => { return go1.GetComponent<GraphicBlock>().m_size - go2.GetComponent<GraphicBlock>().m_size; });
        m_gbsIndex = new int[m_maxGraphicBlockSize + 2];
        // Walking backwards leaves each size's lowest index. Sizes [1,1,2,3] give [0,0,2,3,4]:
        // size 1 spans [0,2), size 2 spans [2,3) and size 3 spans [3,4).
        for (int i = m_graphicBlocks.Length - 1; i >= 0; i--)
        {
            m_gbsIndex[m_graphicBlocks[i].GetComponent<GraphicBlock>().m_size] = i;
        }
        // End sentinel, so the range for the largest size stops at the array length.
        m_gbsIndex[m_maxGraphicBlockSize + 1] = m_graphicBlocks.Length;

        foreach (GameObject go in m_horizontalGraphicBlocks)
        {
            m_maxHGraphicBlockSize = Mathf.Max(go.GetComponent<GraphicBlock>().m_size, m_maxHGraphicBlockSize);
        }
        // Same size table for the horizontal decoration set.
        Array.Sort(m_horizontalGraphicBlocks, (GameObject go1, GameObject go2) => { return go1.GetComponent<GraphicBlock>().m_size - go2.GetComponent<GraphicBlock>().m_size; });
        m_hgbsIndex = new int[m_maxHGraphicBlockSize + 2];
        for (int i = m_horizontalGraphicBlocks.Length - 1; i >= 0; i--)
        {
            m_hgbsIndex[m_horizontalGraphicBlocks[i].GetComponent<GraphicBlock>().m_size] = i;
        }
        m_hgbsIndex[m_maxHGraphicBlockSize + 1] = m_horizontalGraphicBlocks.Length;

        if (m_sceneController.m_bossCheat)
        {
            m_checkpointsToBossfight = -1;
        }

        // With the ring empty, the first block placed stays at the origin.
        m_currentBlock = -1;
	    // History mode resumes the saved seed and checkpoint of the current world, digiverse or
	    // overworld; a saved seed of -1 means none, so a new one is drawn.
	    if (m_sceneController.m_historyMode)
	    {
            if (m_sceneController.m_digiverse)
            {
                m_lastSeed = m_sceneController.m_lastSeedDigi;
                if (m_lastSeed == -1)
                {
                    // The int overload excludes its upper bound, so seeds fall in 0 to 564656,
                    // below the generator's modulus.
                    m_lastSeed = UnityEngine.Random.Range(0, 564657);
                }
                m_lastReachedCheckpoint = m_sceneController.m_lastCheckpointReachedDigi;
            }
            else
            {
                m_lastSeed = m_sceneController.m_lastSeed;
                if (m_lastSeed == -1)
                {
	                m_lastSeed = UnityEngine.Random.Range(0, 564657);
                }
                m_lastReachedCheckpoint = m_sceneController.m_lastCheckpointReached;
            }
	        // One less than the reached count, because GenerateCheckpoint adds one, so the rebuilt
	        // checkpoint carries the number m_lastReachedCheckpoint.
	        m_lastGeneratedCheckpoint = m_lastReachedCheckpoint - 1;
            // A resumed game rebuilds the gap that was current at the saved checkpoint: the gap
            // grows by m_stepCheckpointGap for every checkpoint reached, and is capped at
            // m_finalCheckpointGap.
            m_nextCheckpoint = m_initialCheckpointGap + (m_lastReachedCheckpoint * m_stepCheckpointGap);
	        // For example an initial gap of 3, a step of 2 and 4 reached checkpoints give 11,
	        // which a cap of 8 cuts to 8.
	        if (m_nextCheckpoint > m_finalCheckpointGap)
	        {
	            m_nextCheckpoint = m_finalCheckpointGap;
	        }
            m_oldNextCheckpoint = m_nextCheckpoint;
	        m_remainingBlocksToCheckpoint = m_nextCheckpoint;

        }
	    else
	    {
	        m_nextCheckpoint = m_initialCheckpointGap;
            m_oldNextCheckpoint = m_nextCheckpoint;
            m_remainingBlocksToCheckpoint = m_nextCheckpoint;

            m_lastSeed = UnityEngine.Random.Range(0, 564657);
	        m_lastReachedCheckpoint = 0;
	        m_lastGeneratedCheckpoint = -1;
            
	    }

        // Seeding from m_lastSeed means the same seed replays the same sequence of gameplay
        // blocks.
        m_rnd = new RandomNbr(m_lastSeed, 564657);

	    // The first checkpoint gets the seed itself rather than a Get value, so with Both the
	    // seed's parity fixes the first mode.
	    GameplayBlock checkpoint = GenerateCheckpoint(m_lastSeed);

	    // This check runs after GenerateCheckpoint, so the division in GenerateNextBlock gets a
	    // positive value.
	    if (m_checkpointsPerDifficulty <= 0)
	    {
	        m_checkpointsPerDifficulty = 1;
	    }

        Debug.Log("Using seed: " + m_lastSeed);
	    
        // The player respawns at this first checkpoint.
        m_playerController.SetCheckpoint(checkpoint);

        m_initialized = true;
	}

    void Start()
    {
        if (!m_initialized)
        {
            return;
        }

        // Only a fresh run at checkpoint 0 pauses the game and disables input to show the help
        // window.
        if (m_lastReachedCheckpoint == 0)
        {
            m_playerController.GetComponent<InputHandler>().enabled = false;
            Time.timeScale = 0.0f;
            m_initialHelpWindow.Activate();
            m_initialHelpWindow.GetComponent<VWidget>().active = true;
        }

        // Slot 0 holds the checkpoint from Awake, since m_currentBlock went from -1 to 0.
        m_blocks[0].GetComponent<GameplayBlock>().GenerateNextLevel();
    }


	// Update is called once per frame
	void Update () {
        if (!m_initialized)
        {
            return;
        }
	}

    public void GenerateNextBlock()
    {
        // Boss mode never adds a checkpoint here; it keeps adding boss blocks.
        if (m_currentMode != PlayerController.GameMode.Boss && m_remainingBlocksToCheckpoint <= 0)
        {
            // Each gap is m_stepCheckpointGap longer than the previous one, clamped to
            // m_finalCheckpointGap, which also bounds the size of the ring.
            m_nextCheckpoint = Mathf.Min(m_nextCheckpoint + m_stepCheckpointGap, m_finalCheckpointGap);
            m_remainingBlocksToCheckpoint = m_nextCheckpoint;
            // A fresh generator value seeds the checkpoint, and its parity picks the next mode.
            GenerateCheckpoint(m_rnd.Get());
            m_generatingLevel = false;
        }
        else
        {
            // True while ordinary blocks are being added; false for boss blocks and right after a
            // checkpoint.
            m_generatingLevel = (m_currentMode != PlayerController.GameMode.Boss);
            GenerateNextBlock(-1);
        }
    }

    /// <summary>
    /// An id of -1 picks a random block; any other id selects that index in the chosen set.
    /// </summary>
    public void GenerateNextBlock(int id)
    {
        // Drawn even when an id is given, so the generator advances once for every block.
        int randomValue = m_rnd.Get();

        GameObject[] blocks = m_gameplayEasyHBlocks;
        if (m_currentMode == PlayerController.GameMode.Boss)
        {
            blocks = m_gameplayBossBlocks;
        }
        else
        {
            // Difficulty tiers alternate between pure and mixed 50/50. From tier 6 onward the very
            // hard set is used.
            switch (m_lastGeneratedCheckpoint/m_checkpointsPerDifficulty)
            {
                case 0:
                    blocks = (m_currentMode == PlayerController.GameMode.Vertical) ? m_gameplayEasyVBlocks : m_gameplayEasyHBlocks;
                    break;
                case 1:
                    blocks = (m_currentMode == PlayerController.GameMode.Vertical) ? ((randomValue%2 == 0) ? m_gameplayEasyVBlocks : m_gameplayNormalVBlocks) : ((randomValue%2 == 0) ? m_gameplayEasyHBlocks : m_gameplayNormalHBlocks);
                    break;
                case 2:
                    blocks = (m_currentMode == PlayerController.GameMode.Vertical) ? m_gameplayNormalVBlocks : m_gameplayNormalHBlocks;
                    break;
                case 3:
                    blocks = (m_currentMode == PlayerController.GameMode.Vertical) ? ((randomValue%2 == 0) ? m_gameplayNormalVBlocks : m_gameplayHardVBlocks) : ((randomValue%2 == 0) ? m_gameplayNormalHBlocks : m_gameplayHardHBlocks);
                    break;
                case 4:
                    blocks = (m_currentMode == PlayerController.GameMode.Vertical) ? m_gameplayHardVBlocks : m_gameplayHardHBlocks;
                    break;
                case 5:
                    blocks = (m_currentMode == PlayerController.GameMode.Vertical) ? ((randomValue%2 == 0) ? m_gameplayHardVBlocks : m_gameplayVeryHardVBlocks) : ((randomValue%2 == 0) ? m_gameplayHardHBlocks : m_gameplayVeryHardHBlocks);
                    break;
                default:
                    blocks = (m_currentMode == PlayerController.GameMode.Vertical) ? m_gameplayVeryHardVBlocks : m_gameplayVeryHardHBlocks;
                    break;
            }
        }
        if (id == -1)
        {
            // For example randomValue 1234 with 10 blocks selects index 4.
            id = Mathf.Abs(randomValue % blocks.Length);
        }
        
        m_remainingBlocksToCheckpoint--;

        GameObject newBlock = (GameObject)Instantiate(blocks[id], Vector3.zero, Quaternion.identity);
        // Aligns the new block's PrevPoint with the previous block's NextPoint, pulled back along
        // the axis by m_overlap times the previous block's m_size. Horizontal and Boss modes both
        // use the right axis.
        if (m_currentBlock >= 0)
        {
            Vector3 newBlockPos = m_blocks[m_currentBlock].transform.Find("NextPoint").position;
            newBlock.transform.position = newBlockPos - ((m_currentMode == PlayerController.GameMode.Vertical)?Vector3.up:Vector3.right) * m_overlap * m_blocks[m_currentBlock].GetComponent<GameplayBlock>().m_size - newBlock.transform.Find("PrevPoint").localPosition;
        }
        
        // Parenting under BlockRoot lets Regenerate destroy every block by walking its children.
        newBlock.transform.parent = GameObject.FindGameObjectWithTag("BlockRoot").transform;
        
        newBlock.GetComponent<GameplayBlock>().seed = randomValue;
        newBlock.GetComponent<GameplayBlock>().m_mode = m_currentMode;

        // Destroy is deferred to the end of the frame, so removing the mock models does not shift
        // childCount during this loop.
        for (int i = 0; i < newBlock.transform.childCount; i++)
        {
            GameObject go = newBlock.transform.GetChild(i).gameObject;
            if (go.name == "MockModel")
            {
                Destroy(go);
            }
        }

        // Fills the block's m_size units with decoration pieces laid end to end from the block's
        // position.
        int gsize = newBlock.GetComponent<GameplayBlock>().m_size;
        Vector3 offset = Vector3.zero;
        
        while (gsize > 0)
        {
            int maxSize = (m_currentMode == PlayerController.GameMode.Vertical) ? m_maxGraphicBlockSize : m_maxHGraphicBlockSize;
            int[] index = (m_currentMode == PlayerController.GameMode.Vertical) ? m_gbsIndex : m_hgbsIndex;
            GameObject[] graphicBlocks = (m_currentMode == PlayerController.GameMode.Vertical) ? m_graphicBlocks : m_horizontalGraphicBlocks;
            // The int Range excludes its upper bound, so sizes run from 1 to the smaller of the
            // maximum and the units left. With 5 left and a maximum of 3 it picks 1 to 3, and the
            // loop ends at exactly 0.
            int randomSize = UnityEngine.Random.Range(1, Mathf.Min(maxSize, gsize) + 1);
            // Picks one prefab among those of the chosen size, using the size table's half-open
            // range.
            int goID = UnityEngine.Random.Range(index[randomSize], index[randomSize + 1]);
            GameObject newGraphicBlock = (GameObject)Instantiate(graphicBlocks[goID], newBlock.transform.position + offset, Quaternion.identity);
            newGraphicBlock.transform.parent = newBlock.transform;

            newBlock.GetComponent<GameplayBlock>().AddGraphicBlock(newGraphicBlock);

            // The decoration offset subtracts the overlap along the mode's axis.
            offset += newGraphicBlock.transform.Find("NextPoint").localPosition - newGraphicBlock.transform.Find("PrevPoint").localPosition - ((m_currentMode == PlayerController.GameMode.Vertical)?Vector3.up:Vector3.right) * m_overlap;
            gsize -= randomSize;
        }

        // Steps through the wrapping setter; an occupied slot holds the oldest block, which is
        // destroyed before reuse.
        m_currentBlock++;
        if (m_blocks[m_currentBlock] != null)
        {
            DeleteCurrentBlock();
        }
        m_blocks[m_currentBlock] = newBlock;

    }

    public GameplayBlock GenerateCheckpoint(int seed)
    {
        // Read before the mode changes, so the checkpoint's entry marker matches the section that
        // ends, while its exit below matches the section that starts.
        string prevPointName = (m_currentMode == PlayerController.GameMode.Vertical) ? "PrevPointV" : "PrevPointH";
        
        // Outside history mode the boss is never reached.
        if (m_lastGeneratedCheckpoint < m_checkpointsToBossfight || !m_sceneController.m_historyMode)
        {
            if (m_levelTypes == LevelTypes.Both)
            {
                m_currentMode = (seed % 2 == 0) ? PlayerController.GameMode.Vertical : PlayerController.GameMode.Horizontal;
            }
            else
            {
                m_currentMode = (m_levelTypes == LevelTypes.Vertical)?PlayerController.GameMode.Vertical:PlayerController.GameMode.Horizontal;
            }
        }
        else
        {
            m_currentMode = PlayerController.GameMode.Boss;
        }

        string nextPointName = (m_currentMode == PlayerController.GameMode.Vertical) ? "NextPointV" : "NextPointH";

        GameObject checkpointBlock = ((m_currentMode == PlayerController.GameMode.Boss) ? m_bossCheckpointBlock : m_checkpointBlock);
        GameObject newChkBlock = (GameObject)Instantiate(checkpointBlock, Vector3.zero, Quaternion.identity);
        if (m_currentBlock >= 0)
        {
            Vector3 newBlockPos = m_blocks[m_currentBlock].transform.Find("NextPoint").position;
            newChkBlock.transform.position = newBlockPos - Vector3.up * m_overlap * m_blocks[m_currentBlock].GetComponent<GameplayBlock>().m_size - newChkBlock.transform.Find(prevPointName).localPosition;
        }

        newChkBlock.transform.parent = GameObject.FindGameObjectWithTag("BlockRoot").transform;

        GameplayBlock gameplayBlock = newChkBlock.GetComponent<GameplayBlock>();
        gameplayBlock.seed = seed;
        gameplayBlock.m_mode = m_currentMode;
        // Renames the exit marker for the new mode so that the next block's Find("NextPoint")
        // attaches to it.
        newChkBlock.transform.Find(nextPointName).gameObject.name = "NextPoint";

        m_currentBlock++;
        if (m_blocks[m_currentBlock] != null)
        {
            DeleteCurrentBlock();
        }
        m_blocks[m_currentBlock] = newChkBlock;

        // In a fresh run the first checkpoint goes from -1 to number 0.
        m_lastGeneratedCheckpoint++;
        gameplayBlock.m_checkpointNbr = m_lastGeneratedCheckpoint;

        return gameplayBlock;
    }
    
    /// <summary>
    /// Frees the ring slot at m_currentBlock before it is overwritten.
    /// </summary>
    private void DeleteCurrentBlock()
    {
        Destroy(m_blocks[m_currentBlock]);
        m_blocks[m_currentBlock] = null;
    }

    /// <summary>
    /// Rebuilds from the last reached checkpoint with the same seed: new generator, cleared ring
    /// and BlockRoot, restored gap, then the checkpoint again. This matches what Awake builds when
    /// it resumes that save.
    /// </summary>
    public void Regenerate()
    {
        Debug.Log("Using seed: " + m_lastSeed);
        m_rnd = new RandomNbr(m_lastSeed, 564657);

        GameObject blockRoot = GameObject.FindGameObjectWithTag("BlockRoot");
        m_blocks = new GameObject[m_finalCheckpointGap + 2];
        for (int i = 0; i < blockRoot.transform.childCount; i++)
        {
            // Destroy takes effect at frame end, so childCount stays stable while this loop runs.
            Destroy(blockRoot.transform.GetChild(i).gameObject);
        }

        m_nextCheckpoint = m_oldNextCheckpoint;
        m_currentBlock = -1;
        // Same off-by-one as in Awake, so the checkpoint is numbered m_lastReachedCheckpoint.
        m_lastGeneratedCheckpoint = m_lastReachedCheckpoint - 1;
        m_remainingBlocksToCheckpoint = m_nextCheckpoint;
        GameplayBlock checkpoint = GenerateCheckpoint(m_lastSeed);

        m_playerController.SetCheckpoint(checkpoint);

        m_blocks[0].GetComponent<GameplayBlock>().GenerateNextLevel();
    }

    /// <summary>
    /// Draws a new seed and resets the counters without placing any blocks; a later Regenerate
    /// would rebuild from checkpoint 0 with this seed.
    /// </summary>
    public void Restart()
    {
        m_lastSeed = UnityEngine.Random.Range(0, 564657);
        m_rnd = new RandomNbr(m_lastSeed, 564657);
        m_nextCheckpoint = m_initialCheckpointGap;
        m_oldNextCheckpoint = m_nextCheckpoint;
        m_remainingBlocksToCheckpoint = m_nextCheckpoint;
        m_lastReachedCheckpoint = 0;
        m_lastGeneratedCheckpoint = -1;
    }

    public void CheckpointReached()
    {
        m_lastReachedCheckpoint++;
        // Same step-and-cap rule as GenerateNextBlock, so Regenerate resumes with the gap that
        // follows this checkpoint.
        m_oldNextCheckpoint = Mathf.Min(m_oldNextCheckpoint + m_stepCheckpointGap, m_finalCheckpointGap);

        // Only history mode saves progress, to the digiverse or overworld slots that Awake reads
        // back.
        if (m_sceneController.m_digiverse)
        {
            if (m_sceneController.m_historyMode)
            {
                m_sceneController.m_lastCheckpointReachedDigi = m_lastReachedCheckpoint;
                m_sceneController.m_lastSeedDigi = m_lastSeed;
                m_sceneController.SaveSummaryDigiverse();
            }
        }
        else
        {
            if (m_sceneController.m_historyMode)
            {
                m_sceneController.m_lastCheckpointReached = m_lastReachedCheckpoint;
                m_sceneController.m_lastSeed = m_lastSeed;
                m_sceneController.SaveSummaryOverworld();
            }
        }
    }

    /// <summary>
    /// Instantiates one copy of each checkpoint, the H and V gameplay sets, every PrefabFactory
    /// entry and the extra prefabs under a temporary object 20 units left of the origin.
    /// DestroyImmediate then removes them all within the same call.
    /// </summary>
    public void PreCache()
    {
        GameObject cache = new GameObject();
        cache.name = "Cache";
        cache.transform.position = Vector3.left * 20.0f;

        GameObject precheckpoint = (GameObject)Instantiate(m_checkpointBlock);
        precheckpoint.transform.parent = cache.transform;
        GameObject precheckpoint2 = (GameObject)Instantiate(m_bossCheckpointBlock);
        precheckpoint2.transform.parent = cache.transform;

        foreach (GameObject block in m_gameplayEasyHBlocks)
        {
            GameObject preblock = (GameObject)Instantiate(block);
            preblock.transform.parent = cache.transform;
        }
        foreach (GameObject block in m_gameplayNormalHBlocks)
        {
            GameObject preblock = (GameObject)Instantiate(block);
            preblock.transform.parent = cache.transform;
        }
        foreach (GameObject block in m_gameplayHardHBlocks)
        {
            GameObject preblock = (GameObject)Instantiate(block);
            preblock.transform.parent = cache.transform;
        }
        foreach (GameObject block in m_gameplayVeryHardHBlocks)
        {
            GameObject preblock = (GameObject)Instantiate(block);
            preblock.transform.parent = cache.transform;
        }

        foreach (GameObject block in m_gameplayEasyVBlocks)
        {
            GameObject preblock = (GameObject)Instantiate(block);
            preblock.transform.parent = cache.transform;
        }
        foreach (GameObject block in m_gameplayNormalVBlocks)
        {
            GameObject preblock = (GameObject)Instantiate(block);
            preblock.transform.parent = cache.transform;
        }
        foreach (GameObject block in m_gameplayHardVBlocks)
        {
            GameObject preblock = (GameObject)Instantiate(block);
            preblock.transform.parent = cache.transform;
        }
        foreach (GameObject block in m_gameplayVeryHardVBlocks)
        {
            GameObject preblock = (GameObject)Instantiate(block);
            preblock.transform.parent = cache.transform;
        }

        foreach (GameObject go in gameObject.GetComponent<PrefabFactory>().GetDictionary().Values)
        {
            GameObject preprojectile = (GameObject)Instantiate(go);
            preprojectile.transform.parent = cache.transform;
        }

        foreach (GameObject g in m_additionalsPrefabsToPrecache)
        {
            GameObject obj = (GameObject)Instantiate(g);
            obj.transform.parent = cache.transform;
        }

        DestroyImmediate(cache);
    }

    public void StartConversation(string dialogSpec)
    {
        m_dialogController.StartDialog(dialogSpec);
    }

	public bool InBossFight()
	{
		// True from the moment a boss checkpoint is generated.
		return m_currentMode == PlayerController.GameMode.Boss;
	}

    public bool IsGeneratingLevel()
    {
        return m_generatingLevel;
    }
}
