/*
 * Empty subclass of a GUI behaviour base, declaring no members.
 */
using UnityEngine;

public class FlurryGUIManager : Prime31.MonoBehaviourGUI
{
}
