/*
 * Empty subclass of a GUI behaviour base, declaring no members.
 */
using UnityEngine;


public class FlurryUIManager : Prime31.MonoBehaviourGUI
{
}
