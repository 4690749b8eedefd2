// Stand-in for the analytics plug-in's base class: an empty MonoBehaviour, all that its callers use.
using UnityEngine;

namespace Prime31
{
	public class MonoBehaviourGUI : MonoBehaviour
	{
	}
}
