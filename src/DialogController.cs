/*
 * Shows a scripted conversation one node at a time while the game is paused. StartDialog parses a
 * spec string into DialogNode values, renames nodes for the selected character, sets
 * Time.timeScale to zero, disables the player's InputHandler and shows the first node. Update then
 * advances on each key press and, after the last node, hides the widget, sets time scale back to 1
 * and re-enables input. A non-null m_currentDialog is the shared state that marks a dialog as
 * running. ShowNode picks one of three layouts from the sign of faceId.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Controls a dialog parsing and displaying based on some command objects
/// </summary>
public class DialogController : MonoBehaviour {
	
	// some class fields
    private struct DialogNode {
        /// <summary>
        /// The sign selects the layout in ShowNode: 0 is centered narration with no portrait,
        /// negative is the right speaker, positive the left one. The absolute value indexes
        /// m_characterPictures.
        /// </summary>
        public int faceId;
        /// <summary>
        /// Index into m_backgroundPictures; 0, which every three-field node gets, hides the
        /// background.
        /// </summary>
        public int backgroundId;
        /// <summary>
        /// Key passed through Locale.Instance.Translate before it is shown.
        /// </summary>
        public string dialog;
        /// <summary>
        /// Speaker name, also translated; ReeplaceZane may rewrite it before display.
        /// </summary>
        public string name;
    }
	
	public VWidget          m_dialogWidget;
    public VTexture         m_leftPicture;
    public VTexture         m_rightPicture;
    public VLabel           m_leftText;
    public VLabel           m_rightText;
    public VLabel			m_centerText;
    public VLabel           m_leftName;
    public VLabel           m_rightName;
    public VTexture			m_backgroundPicture;
    /// <summary>
    /// Indexed by the absolute faceId, so ShowNode never reads entry 0.
    /// </summary>
    public Texture2D[]      m_characterPictures;
    /// <summary>
    /// Indexed by backgroundId; only positive ids are shown, so entry 0 is never displayed.
    /// </summary>
    public Texture2D[]      m_backgroundPictures;
    /// <summary>
    /// Non-null only while a dialog runs; Update ignores key presses while it is null.
    /// </summary>
    private DialogNode[]	m_currentDialog;
    private int             m_currentDialogIndex;
    /// <summary>
    /// Stays null when no object is tagged Player, and every use checks for that.
    /// </summary>
    private InputHandler	m_input;
    /// <summary>
    /// Set in Awake; a StartDialog call made before Awake has run is ignored.
    /// </summary>
    private bool            m_initialized;
    /// <summary>
    /// Indexed by SceneController.m_selectedCharacter in ReeplaceZane.
    /// </summary>
    private string[]        m_charNames = new string[] {"Zane", "Kai", "Jay", "Cole"};
	
	// initialize internal stuff
	void Awake () {
		GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player)
        {
            m_input = player.GetComponent<InputHandler>();
        }
        m_initialized = true;
	}
	
	// check if we need to toggle to the next dialog node of the scene
	void Update () {
        if (!m_initialized)
        {
            return;
        }
		if (m_currentDialog == null)
        {
            return;
        }
        // Input.anyKeyDown is true only in the frame a key goes down, so holding a key advances a
        // single node.
        if (Input.anyKeyDown)
        {
            m_currentDialogIndex++;
            // For a three-node dialog the third press makes the index 3, which equals the length,
            // so the dialog closes instead of indexing past the end.
            if (m_currentDialog.Length == m_currentDialogIndex)
            {
                HideNode();
                // Clearing this makes later Update calls return early until StartDialog runs
                // again.
                m_currentDialog = null;
                Time.timeScale = 1.0f;
                if (m_input)
                {
                    m_input.enabled = true;
                }
            }
            else
            {
                ShowNode(m_currentDialog[m_currentDialogIndex]);
            }
        }
	}
	
	/// <summary>
	/// Starts a dialog, pausing the game until all its nodes have been shown.
	/// </summary>
	/// <param name='dialogSpec'>
	/// Dialog nodes separated by '/', their fields separated by '$'.
	/// </param>
    public void StartDialog(string dialogSpec)
    {
        if (!m_initialized)
        {
            return;
        }
        Debug.Log("New Dialog");
        // A null or empty spec yields a zero-length array, which the length check below closes at
        // once.
        m_currentDialog = ParseDialog(dialogSpec);
        // Must follow ParseDialog because it rewrites the names in the array just built.
        ReeplaceZane();
        m_currentDialogIndex = 0;
        // Pauses time-driven game logic; Update is still called every frame, so key presses still
        // advance the dialog.
        Time.timeScale = 0.0f;
        if (m_input)
        {
            m_input.enabled = false;
        }
        // Zero nodes: close immediately and restore time and input rather than showing
        // m_currentDialog[0].
        if (m_currentDialog.Length == m_currentDialogIndex)
        {
            HideNode();
            m_currentDialog = null;
            Time.timeScale = 1.0f;
            if (m_input)
            {
                m_input.enabled = true;
            }
        }
        else
        {
            ShowNode(m_currentDialog[m_currentDialogIndex]);
        }
    }

    // parses a series of dialog commands separated by '/'
    private DialogNode[] ParseDialog(string dialogSpec)
    {
        List<DialogNode> dialogNodes = new List<DialogNode>();

        // check a valid dialog
        if (string.IsNullOrEmpty(dialogSpec))
        {
            return new DialogNode[0];
        }

        // For example "1$Hi$A/-2$3$Bye$B" gives two nodes: faceId 1, backgroundId 0, text "Hi",
        // name "A"; then faceId -2, backgroundId 3, text "Bye", name "B". Neither separator can
        // occur inside a text.
        string[] nodesSpecs = dialogSpec.Split('/');
        foreach (string node in nodesSpecs)
        {
            // Exactly three fields are read as face, text and name; any other count as face,
            // background, text and name, so a node with fewer than three fields makes the indexing
            // throw.
            string[] nodeArgs = node.Split('$');
            DialogNode dialogNode = new DialogNode();
            // int.Parse throws a FormatException when the field is not a number.
            dialogNode.faceId = int.Parse(nodeArgs[0]);
            if (nodeArgs.Length == 3)
            {
                dialogNode.backgroundId = 0;
                dialogNode.dialog = nodeArgs[1];
                dialogNode.name = nodeArgs[2];
            }
            else
            {
                dialogNode.backgroundId = int.Parse(nodeArgs[1]);
                dialogNode.dialog = nodeArgs[2];
                dialogNode.name = nodeArgs[3];
            }

            dialogNodes.Add(dialogNode);
        }

        // allocate a new command array
        DialogNode[] commands = new DialogNode[dialogNodes.Count];
        // fill it with the new commands
        int commandIndex = 0;
        foreach (DialogNode dialog in dialogNodes)
        {
            commands[commandIndex] = dialog;
            commandIndex++;
        }

        return commands;
    }

    void ShowNode(DialogNode node)
    {
        // The outer widget is switched on for every node, since HideNode only turns it off.
        m_dialogWidget.active = true;

        if (node.faceId == 0)
        {
            m_leftPicture.active = false;
            m_leftText.active = false;
            m_rightPicture.active = false;
            m_rightText.active = false;
            m_centerText.active = true;

            m_centerText.text = Locale.Instance.Translate(node.dialog);;
        }
        else if (node.faceId < 0)
        {
            m_leftPicture.active = false;
            m_leftText.active = false;
            m_rightPicture.active = true;
            m_rightText.active = true;
            m_centerText.active = false;

            // For example faceId -2 shows m_characterPictures[2] on the right.
            m_rightPicture.texture = m_characterPictures[Mathf.Abs(node.faceId)];
            m_rightText.text = Locale.Instance.Translate(node.dialog);
            // The name labels only get new text here; their active state is never changed.
            m_rightName.text = Locale.Instance.Translate(node.name);
            Debug.Log("Showing name " + node.name);
        }
        else
        {
            m_leftPicture.active = true;
            m_leftText.active = true;
            m_rightPicture.active = false;
            m_rightText.active = false;
            m_centerText.active = false;

            m_leftPicture.texture = m_characterPictures[Mathf.Abs(node.faceId)];
            m_leftText.text = Locale.Instance.Translate(node.dialog);
            m_leftName.text = Locale.Instance.Translate(node.name);
            Debug.Log("Showing name " + node.name);
        }

        if (m_backgroundPicture != null)
        {
            // Only positive ids show a background; a non-positive id hides it and leaves the
            // previous texture in place.
            m_backgroundPicture.active = (node.backgroundId > 0);
            if (m_backgroundPicture.active)
            {
                m_backgroundPicture.texture = m_backgroundPictures[node.backgroundId];
            }
        }
    }

    /// <summary>
    /// Turns off only the outer widget; the child states set by ShowNode stay until the next
    /// ShowNode.
    /// </summary>
    void HideNode()
    {
        m_dialogWidget.active = false;
    }

    /// <summary>
    /// Finds the SceneController by tag and replaces every node name equal to m_charNames[0] with
    /// the name at the selected character index, so a selection of 0 changes nothing. The
    /// comparison runs on the raw name, before translation.
    /// </summary>
    void ReeplaceZane()
    {
        SceneController sceneControler = GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>();
        for (int i = 0; i < m_currentDialog.Length; i++)
		{
		    if (m_currentDialog[i].name == "Zane")
		    {
		        m_currentDialog[i].name = m_charNames[sceneControler.m_selectedCharacter];
		    }
		}
        
    }
}
