/*
 * Lays out and draws a tree of immediate-mode GUI widgets built from the GameObject hierarchy. The
 * widget with no VisualGUI-tagged ancestor becomes the controller, and SetParents links the
 * subtree to parents and controller and sorts children by zOrder. Refresh turns screenLocation
 * into an absolute finalLocation using the parent's finalLocation and both anchors. DrawGUI pushes
 * rotation, scale and alpha onto the GUI state, draws, recurses into children, then restores that
 * state. Animations rewrite these values during Update and set dirty so that Refresh runs again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class VWidget : MonoBehaviour {

	public bool active = true;

	public TextAnchor parentAnchor;
	public TextAnchor widgetAnchor;
	public int zOrder;

	public Rect screenLocation;
	public float rotation;
	public float alpha = 1.0f;
	public bool visible = true;

	public VAnimation[] animations;

	private VWidget wParent;
	[NonSerialized]
	public VWidget wController;
	/// <summary>
	/// Children are kept in ascending zOrder, so later entries are drawn over earlier ones.
	/// </summary>
	private VWidget[] drawList;

	/// <summary>
	/// This is the absolute, pixel-floored rectangle; children add their parent's value, so a
	/// parent must refresh before its children.
	/// </summary>
	protected Rect finalLocation;

	Dictionary<string, VAnimation> animDict = null;
	bool animPlaying;
	VAnimation currentAnimation;
	float currentAnimationTime;
	int currentPositionKey;
	int currentScaleKey;
	int currentRotationKey;
	int currentAlphaKey;
	Vector2 scale = Vector2.one;
	Vector2 lastResolution;

	protected bool isHovering;
	public bool sendOnHover;
	int lastDrawId;

	protected bool needRepaint;

	/// <summary>
	/// It starts true so every widget computes finalLocation on its first Update, even when Start
	/// did not refresh it.
	/// </summary>
	protected bool dirty = true;

	protected void Awake(){
		// Tagging in Awake lets descendants find this object as a tagged ancestor, so only the
		// topmost widget acts as controller.
		gameObject.tag = "VisualGUI";

		lastResolution = new Vector2 (Camera.main.pixelWidth, Camera.main.pixelHeight);
	}

	protected void Start () {
		animDict = new Dictionary<string, VAnimation>();
		if (animations != null)
		foreach (VAnimation aux in animations) {
			// Animation names must be unique, because Dictionary.Add throws on a duplicate key.
			animDict.Add (aux.name, aux);
		}

		scale = Vector2.one;

		isHovering = false;

		lastDrawId = 0;

		// Only the controller refreshes here; descendants get false and wait for their dirty flag.
		bool found = GenerateDrawTree ();
		if (found)
		Refresh ();


	}

	public bool GenerateDrawTree(){		
		bool found = TreeWalker.FindParentWithTag (gameObject, "VisualGUI") ==null;

		if (found) { //if there is no parent, self is controller
			SetParents (null, this);
		}

		return found;
	}

	/// <summary>
	/// For base widgets a zero size is inherited upward: a 0x0 widget inside a 0x0 widget inside a
	/// 300x200 one reports 300x200. A zero-sized root reports the screen size.
	/// </summary>
	public virtual Vector2 Dimensions(){
		if (screenLocation.width == 0 && screenLocation.height == 0) {
			if (wParent != null) {
				return wParent.Dimensions ();
			} else {
				return new Vector2 (Screen.width, Screen.height);
			}
		}
		return new Vector2 (screenLocation.width, screenLocation.height);
	}

	protected virtual void DrawWidget() {  //is called at drawing time
		
	}

	protected virtual void SendHoverEvent(){
		// Enter and exit messages fire only when the state changes, so moving within the rectangle
		// sends nothing more, and SetDirty runs only on those changes.
		bool actHovering = finalLocation.Contains (GUIUtility.ScreenToGUIPoint(Event.current.mousePosition));
		bool spawnEvents = false;
		if (!isHovering && actHovering) {
			SendMessage ("OnHoverEnter", SendMessageOptions.DontRequireReceiver);
			spawnEvents = true;
		}
		if (isHovering && !actHovering) {
			SendMessage ("OnHoverExit", SendMessageOptions.DontRequireReceiver);
			spawnEvents = true;
		}
		isHovering = actHovering;
		if (spawnEvents)
			SetDirty ();			
	}

	public virtual bool IsHovering () {
		return isHovering;
	}	

	protected void Update(){		
		if (animPlaying) 
			UpdateAnimation ();

		if (dirty)
			Refresh ();
	}
		

	void SetParents(VWidget parent,VWidget controller){
		wParent = parent;
		wController = controller;
		// Every direct child must carry a VWidget; the recursion hands the same controller to the
		// whole subtree.
		drawList = new VWidget[transform.childCount];
		for (int i = 0; i < transform.childCount; ++i) {
			VWidget aux = transform.GetChild (i).GetComponent<VWidget>();
			aux.SetParents (this,wController);
			drawList [i] = aux;
		}
		// Array.Sort is not stable, so siblings with equal zOrder have no fixed order among
		// themselves.
		Array.Sort (drawList, (VWidget a, VWidget b) => {
			return a.zOrder.CompareTo (b.zOrder);
		});

		if(Application.isPlaying && wController == this && gameObject.GetComponent<OnGUIHandler>()==null)
			gameObject.AddComponent<OnGUIHandler>();

	}

	public void DrawGUI(){

		if (!active)
			return;

		// The anchor point serves as the pivot for scaling, while rotation pivots on the center.
		Vector2 rotationReferencePoint=Vector2.zero;

		switch (widgetAnchor) {
		case TextAnchor.UpperLeft:
			rotationReferencePoint = new Vector2 (finalLocation.xMin, finalLocation.yMin);
			break;
		case TextAnchor.UpperCenter:
			rotationReferencePoint = new Vector2 ((finalLocation.xMin + finalLocation.xMax) / 2, finalLocation.yMin);
			break;
		case TextAnchor.UpperRight:
			rotationReferencePoint = new Vector2 (finalLocation.xMax, finalLocation.yMin);
			break;
		case TextAnchor.MiddleLeft:
			rotationReferencePoint = new Vector2 (finalLocation.xMin, (finalLocation.yMin + finalLocation.yMax) / 2);
			break;
		case TextAnchor.MiddleCenter:
			rotationReferencePoint = new Vector2 ((finalLocation.xMin + finalLocation.xMax) / 2, (finalLocation.yMin + finalLocation.yMax) / 2);
			break;
		case TextAnchor.MiddleRight:
			rotationReferencePoint = new Vector2 (finalLocation.xMax, (finalLocation.yMin + finalLocation.yMax) / 2);
			break;
		case TextAnchor.LowerLeft:
			rotationReferencePoint = new Vector2 (finalLocation.xMin, finalLocation.yMax);
			break;
		case TextAnchor.LowerCenter:
			rotationReferencePoint = new Vector2 ((finalLocation.xMin + finalLocation.xMax) / 2, finalLocation.yMax);
			break;
		case TextAnchor.LowerRight:
			rotationReferencePoint = new Vector2 (finalLocation.xMax, finalLocation.yMax);
			break;
		}

		// These GUI.matrix changes stay in effect while the children draw, so children rotate and
		// scale with their parent; the inverse steps below undo them afterward.
		if (rotation != 0)
			GUIUtility.RotateAroundPivot (-rotation, GUI.matrix.MultiplyPoint(finalLocation.center));
		
		if (scale != Vector2.one)			
			GUIUtility.ScaleAroundPivot (scale, GUI.matrix.MultiplyPoint(rotationReferencePoint));

		// Alpha multiplies the inherited GUI color alpha, so a 0.5 widget inside a 0.5 parent
		// draws at 0.25; RGB is set to white until it is restored below.
		Color baseColor = GUI.color;
		if (alpha != 1.0f) {
			GUI.color = new Color (1.0f, 1.0f, 1.0f, alpha * baseColor.a);
		}

		if (visible) {
			
			// OnGUI code also runs for layout and input events; drawing happens only on repaint
			// unless needRepaint forces it, while hover checks run on every event.
			if (Event.current.type == EventType.Repaint || needRepaint) {
				DrawWidget ();
			}
			
			lastDrawId = wController.lastDrawId;
			if (sendOnHover)
				SendHoverEvent ();			   
		}

		// Children are drawn even when this widget is invisible; only active stops the recursion.
		for (int i = 0; i < transform.childCount; ++i) {
			drawList[i].DrawGUI ();
		}
			
		if(alpha != 1.0f) {
			GUI.color = baseColor;
		}

		// The scale is undone with its reciprocal, for example 2 then 0.5, and the field is
		// flipped back so the next frame uses 2 again.
		if (scale != Vector2.one) {
			scale.x = 1.0f / scale.x;
			scale.y = 1.0f / scale.y;
			GUIUtility.ScaleAroundPivot (scale, GUI.matrix.MultiplyPoint(rotationReferencePoint));
			scale.x = 1.0f / scale.x;
			scale.y = 1.0f / scale.y;
		}

		if (rotation != 0)
			GUIUtility.RotateAroundPivot (rotation, GUI.matrix.MultiplyPoint(finalLocation.center));

	}

	/// <summary>
	/// Runs one draw pass for the whole tree from the controller. Incrementing the counter first
	/// leaves any widget not drawn visibly this pass with an older lastDrawId.
	/// </summary>
	private void OnInspectorGUI(){ // controller of tree function
		if (wController != this) //only inspecting the controller can draw the objects
			return;

		lastDrawId++; //for making sure all the expired objects don't appear in inspector

		// If the camera's pixel size differs from the size captured in Awake, the whole tree is
		// laid out again.
		if (lastResolution.x != Camera.main.pixelWidth || lastResolution.y != Camera.main.pixelHeight) {
			SetDirty ();
		}

		DrawGUI ();
	}

	/// <summary>
	/// An unknown name returns early; Start must already have built animDict.
	/// </summary>
	public void Play(string animationName){
		if (!animDict.TryGetValue (animationName, out currentAnimation))		
			return;

		currentAnimationTime = 0;
		currentPositionKey = 0;
		currentRotationKey = 0;
		currentScaleKey = 0;
		currentAlphaKey = 0;

		animPlaying = true;
	}

	public void Stop(){
		animPlaying = false;
	}

	public bool IsPlaying(){
		return animPlaying;
	}

	/// <summary>
	/// Each track interpolates between key k and k+1 with t = (time − key time) / (next time − key
	/// time), and position and scale raise t to the key's easing power. For example, keys at 0 s
	/// and 2 s with time 1 s and easing 2 give t 0.5 and ease 0.25. A track with fewer than two
	/// keys is left alone.
	/// </summary>
	public void UpdateAnimation(){
		if (currentPositionKey < currentAnimation.positionKeys.Length - 1) {
			float ease = Mathf.Pow((currentAnimationTime - currentAnimation.positionKeys [currentPositionKey].time) / (currentAnimation.positionKeys [currentPositionKey+1].time - currentAnimation.positionKeys [currentPositionKey].time), currentAnimation.positionKeys [currentPositionKey].easing  );
			
			screenLocation.x = Mathf.Lerp (currentAnimation.positionKeys [currentPositionKey].keyValue.x, currentAnimation.positionKeys [currentPositionKey + 1].keyValue.x,  ease);
			screenLocation.y = Mathf.Lerp (currentAnimation.positionKeys [currentPositionKey].keyValue.y, currentAnimation.positionKeys [currentPositionKey + 1].keyValue.y, ease);
			// The key index moves at most one step per frame, after sampling; until it moves, Lerp
			// clamps an overshooting t to 1.
			if (currentAnimation.positionKeys [currentPositionKey + 1].time < currentAnimationTime)
				currentPositionKey++;
		}

		if (currentScaleKey < currentAnimation.scaleKeys.Length - 1) {
			float ease = Mathf.Pow((currentAnimationTime - currentAnimation.scaleKeys [currentScaleKey].time) / (currentAnimation.scaleKeys [currentScaleKey+1].time - currentAnimation.scaleKeys [currentScaleKey].time), currentAnimation.scaleKeys [currentScaleKey].easing  );
		
			scale = Vector2.Lerp ( currentAnimation.scaleKeys [currentScaleKey].keyValue, currentAnimation.scaleKeys [currentScaleKey + 1].keyValue, ease);
			if (currentAnimation.scaleKeys [currentScaleKey + 1].time < currentAnimationTime)
				currentScaleKey++;
		}

		if (currentRotationKey < currentAnimation.rotationKeys.Length - 1) {
			rotation = Mathf.Lerp (currentAnimation.rotationKeys [currentRotationKey].keyValue, currentAnimation.rotationKeys [currentRotationKey + 1].keyValue,
				(currentAnimationTime - currentAnimation.rotationKeys [currentRotationKey].time) / (currentAnimation.rotationKeys [currentRotationKey + 1].time - currentAnimation.rotationKeys [currentRotationKey].time));
			if (currentAnimation.rotationKeys [currentRotationKey + 1].time < currentAnimationTime)
				currentRotationKey++;
		}
		if (currentAlphaKey < currentAnimation.alphaKeys.Length - 1) {
			alpha = Mathf.Lerp (currentAnimation.alphaKeys [currentAlphaKey].keyValue, currentAnimation.alphaKeys [currentAlphaKey + 1].keyValue,
				(currentAnimationTime - currentAnimation.alphaKeys [currentAlphaKey].time) / (currentAnimation.alphaKeys [currentAlphaKey + 1].time - currentAnimation.alphaKeys [currentAlphaKey].time));
			if (currentAnimation.alphaKeys [currentAlphaKey + 1].time < currentAnimationTime)
				currentAlphaKey++;
		}
			

		// Time advances after sampling, so the first frame after Play samples at zero.
		currentAnimationTime += Time.deltaTime;

		if (currentAnimationTime > currentAnimation.length) {			
			if (currentAnimation.loop) {
				// Subtracting the length keeps the overshoot: a 1 s animation at 1.03 s restarts
				// at 0.03 s. A finished non-looping animation keeps its last sampled values.
				currentAnimationTime -= currentAnimation.length;
				currentPositionKey = currentScaleKey = currentRotationKey = currentAlphaKey = 0;
			}
			else {
				Stop ();
			}
		}

		// Only this widget is marked, and the Refresh that follows in the same Update call applies
		// the new values.
		dirty = true;
	}

	public Rect GetAbsoluteLocation(){
		return finalLocation;
	}

	/// <summary>
	/// This is true only when this widget's last visible draw came after the controller's latest
	/// counter increment.
	/// </summary>
	public bool IsActiveByHierarchy(){
		return lastDrawId == wController.lastDrawId;
	}

	/// <summary>
	/// Example: a parent at (100,50) sized 200x100, a screenLocation of (10,0,40,20), parentAnchor
	/// MiddleRight and widgetAnchor MiddleCenter give x = 10+100+200−20 = 290 and y = 0+50+50−10 =
	/// 90.
	/// </summary>
	public virtual void Refresh(){
		finalLocation = screenLocation;
		finalLocation.x += wParent == null ? 0 : wParent.finalLocation.x;
		finalLocation.y += wParent == null ? 0 : wParent.finalLocation.y;

		// A root measures against the camera's pixel size, whereas a zero-sized root's Dimensions
		// uses the screen size.
		float parentHeight = wParent == null ? Camera.main.pixelHeight : wParent.Dimensions ().y;
		float parentWidth = wParent == null ? Camera.main.pixelWidth : wParent.Dimensions ().x;

		if (parentAnchor == TextAnchor.MiddleCenter || parentAnchor==TextAnchor.MiddleLeft || parentAnchor == TextAnchor.MiddleRight)
			finalLocation.y += parentHeight / 2;

		if (parentAnchor == TextAnchor.LowerCenter || parentAnchor == TextAnchor.LowerLeft || parentAnchor == TextAnchor.LowerRight)
			finalLocation.y += parentHeight;

		if (parentAnchor == TextAnchor.LowerCenter || parentAnchor == TextAnchor.MiddleCenter || parentAnchor == TextAnchor.UpperCenter)
			finalLocation.x += parentWidth / 2;

		if (parentAnchor == TextAnchor.LowerRight || parentAnchor == TextAnchor.MiddleRight || parentAnchor == TextAnchor.UpperRight)
			finalLocation.x += parentWidth;			


		if (widgetAnchor == TextAnchor.MiddleCenter || widgetAnchor==TextAnchor.MiddleLeft || widgetAnchor == TextAnchor.MiddleRight)
			finalLocation.y -= Dimensions().y / 2;

		if (widgetAnchor == TextAnchor.LowerCenter || widgetAnchor == TextAnchor.LowerLeft || widgetAnchor == TextAnchor.LowerRight)
			finalLocation.y -= Dimensions().y;

		if (widgetAnchor == TextAnchor.LowerCenter || widgetAnchor == TextAnchor.MiddleCenter || widgetAnchor == TextAnchor.UpperCenter)
			finalLocation.x -= Dimensions().x / 2;

		if (widgetAnchor == TextAnchor.LowerRight || widgetAnchor == TextAnchor.MiddleRight || widgetAnchor == TextAnchor.UpperRight)
			finalLocation.x -= Dimensions().x;			
		
		
		// Flooring snaps the widget to whole pixels, and children add this already floored value.
		finalLocation.x = Mathf.Floor (finalLocation.x);
		finalLocation.y = Mathf.Floor (finalLocation.y);

		dirty = false;
	}

	public void SetDirty(){		
		// Descendants are marked too, because their positions depend on this widget.
		// RequireReceiver logs an error for any object in the subtree without a receiver.
		gameObject.BroadcastMessage ("ApplyDirt", SendMessageOptions.RequireReceiver);
	}

	void ApplyDirt(){
		// Application.isEditor is also true in the editor's play mode, so there the refresh is
		// immediate; builds wait for the next Update.
		if (Application.isEditor) {			
			Refresh ();
		} else {
			dirty = true;
		}
	}

	/// <summary>
	/// The uniform scale is applied only while drawing, around the widgetAnchor point, and does not
	/// change layout.
	/// </summary>
	public void SetScale (float newScale) {
		scale = Vector2.one * newScale;
		SetDirty ();
	}

	public VWidget GetController(){
		return wController;
	}

	public void IncLastDraw(){
		lastDrawId++;
	}

	public Vector2 GetLastResolution(){
		return lastResolution;
	}
}
