/*
 * Turns the faces of a row of CheatFace buttons into a number, looks that number up in m_cheats
 * and, on a match, triggers the cheat on the tagged Player's PlayerController and shows its
 * translated name in m_statusLabel. Unmatched numbers show the translated "---".
 */
using UnityEngine;

public class ActivateCheatButton : MonoBehaviour {
	
	public CheatFace[] m_buttons;
	public VLabel m_statusLabel;
	public int[] m_cheats;

    void OnClick()
    {
		if(!m_initialized){
			return;
		}
		
		// Calcular numero a partir de los Faces
		int buttonVal = 0;
		// Each button adds one decimal digit, face plus one, with the first button most
		// significant. For example, three buttons on faces 0, 2 and 1 give 1*100 + 3*10 + 2*1 =
		// 132.
		for(int i = 0; i < m_buttons.Length; ++i)
		{
			Debug.Log("Incrementing by "+m_buttons[i].m_currentFace* (int)Mathf.Pow(10, m_buttons.Length - i - 1) );
			
			// El +1 evita el numero 0, que se considera invalido.
			buttonVal += (m_buttons[i].m_currentFace+1)* (int)Mathf.Pow(10, m_buttons.Length - i - 1);
		}
		
		Debug.Log("Cheat number: " + buttonVal);
		
		// Decodificar numero
		int pucode = -1;
		// The loop does not stop at the first match, so if a number appears twice, the later index
		// wins.
		for(int i = 0; i < m_cheats.Length; ++i)
		{
			if(buttonVal == m_cheats[i])
			{
				pucode = i;
			}	
		}
		
		if(pucode != -1)
		{		
			// The index into m_cheats is used as both the PlayerController.Cheat value and the
			// m_cheatNames index, so all three must stay in the same order.
			m_playerController.DoCheat((PlayerController.Cheat)pucode);
			m_statusLabel.text = Locale.Instance.Translate(m_playerController.m_cheatNames[pucode]);
		}
		else
		{
			m_statusLabel.text = Locale.Instance.Translate("---");
		}
	}
	
	
	private PlayerController m_playerController;
	
	
	private bool m_initialized = false;
	/*****PRIVATE METHODS*****/
	
	private void Awake() {
		m_playerController = GameObject.FindGameObjectWithTag("Player")
										.GetComponent<PlayerController>();


		if(m_playerController == null){
			Debug.LogError("PlayerController not found in " + GameObject.FindGameObjectWithTag("Player").name);
			return;
        }

        m_initialized = true;
	}
}
