/*
 * A touch-driven camera look controller. Each Update it follows the swipe touch, stops if the game
 * is paused, and then steers the ViewPoint. In beginner mode it steers with the pad movement
 * vector and a clamped on-screen cursor. Otherwise it steers by how deep the locked touch sits in
 * the screen-edge regions. Both modes record inertia, which keeps turning the view after release
 * and decays toward zero. The isTouchLocked getter claims new touches that start outside the HUD
 * buttons, and it also sets the status view-pad flags. A separately locked swipe touch is excluded
 * from the other touch queries. Touch positions use a bottom-left origin, while the HUD rects are
 * compared after flipping y to a top-left origin.
 */
using UnityEngine;

[System.Serializable]
public partial class ViewController : MonoBehaviour {
	public float regionsSize = 0.25f;
	public float bottomMarginRegionSize = 0.15f;
	
	//Variables used to handle view point limits (in Z axis)
	public float topLimit = 30;
	public float bottomLimit = 1;

	public float acceleration = 2;
	public float beginnerModeViewAcceleration = 1.5f;
	public float deceleration = 0.1f;
	public float beginnerModeViewDeceleration = 0.1f;
	public float beginnerModePositionAcceleration = 1.5f;
	
	//Variables used to implement camera struction (humanization)
	public float pitching = 0.0025f;
	public float pitchingSpeed = 150;
	
	private Rect bottomRegion;
	private Rect leftRegion;
	private Rect rightRegion;
	private Rect topRegion;
	
	private Rect targetRegion;

	private ViewPoint viewPoint;
	/// <summary>
	/// This is the base height for the camera bob.
	/// </summary>
	private float yOrigin;
	
	/// <summary>
	/// Holds the last applied rate: x is rotation and y is vertical movement.
	/// </summary>
	private Vector2 inertia;
	
	/// <summary>
	/// Touches are per-frame snapshots, so this copy is re-matched each frame to the nearest
	/// candidate touch.
	/// </summary>
	private Touch currentTouch;
	private bool touchLocked = false;

	private bool isSwipeTouchLocked;
	private Touch swipeTouch;
	
	public bool vwEnabled = true;
	
	#region GeneralSettings
	
	private GeneralSettings settings = GeneralSettings.GetInstance();
	
	#endregion
	
	#region Beginner Mode Variables
	
	private Vector2 beginnerModePos;
	
	#endregion
	
	#region Movement Variables
	
	Vector2 movementVector = Vector2.zero;
	
	#endregion
	
	public ViewController() {
	}
	
	public virtual void Awake() {
		useGUILayout = false;
		touchLocked = false;
		status = gameObject.GetComponent(typeof(StatusController)) as StatusController;
		yOrigin = transform.position.y;
		viewPoint = new ViewPoint(topLimit, bottomLimit);
		SetupRegions();
		
		// Screen.width / 2 is integer division, so 1001 becomes 500.
		beginnerModePos = new Vector2(Screen.width / 2, Screen.height / 2);
	}
	
	public virtual void Disable() {
		vwEnabled = false;
	}
	
	public virtual ViewPoint getViewPoint() {
		return viewPoint;
	}
	
	public Rect LeftRegion {
		get { return leftRegion; }
	}
	
	public Rect RightRegion {
		get { return rightRegion; }
	}
	
	/// <summary>
	/// The rects are in touch pixels, with y = 0 at the bottom, and they overlap at the corners.
	/// For example, on a 1000 × 800 screen with 0.25, the left region is 250 wide, the bottom
	/// region is 200 high, and targetRegion starts at 800 × 0.15 = 120.
	/// </summary>
	public virtual void SetupRegions() {		
		float bottomHeight = Screen.height * bottomMarginRegionSize;
		float regionHeight = Screen.height * regionsSize;
		float regionWidth = Screen.width * regionsSize;
		bottomRegion = new Rect(0, 0, Screen.width, regionHeight);
		leftRegion = new Rect(0, 0, regionWidth, Screen.height);
		rightRegion = new Rect(Screen.width - regionWidth, 0, regionWidth, Screen.height);
		topRegion = new Rect(0, Screen.height - regionHeight, Screen.width, regionHeight);
		
		targetRegion = new Rect(0, bottomHeight, Screen.width, Screen.height - bottomHeight);
	}
	
	public virtual void UpdateSwipeTouch() {
		if (isSwipeTouchLocked) {
			// The phase checked is from the stored copy, so the lock is released on the frame
			// after the stored copy showed Ended.
			if (swipeTouch.phase == TouchPhase.Ended) {
				isSwipeTouchLocked = false;
				return;
			}
			
			float mDist = float.PositiveInfinity;
			// A boxed object lets the struct Touch be compared with null to mean "no candidate".
			object nextFollow = null;
			
			foreach (Touch touch in Input.touches) {
				// The follow match compares each touch's previous position with the last known
				// swipe position.
				Vector2 oldPos = touch.position - touch.deltaPosition;
				float dist = Vector2.Distance(swipeTouch.position, oldPos);
				if (dist < mDist) {
					mDist = dist;
					nextFollow = touch;
				}
			}

			if (nextFollow != null) {
				swipeTouch = (Touch) nextFollow;
			}
		}
	}

	public virtual UnityScript.Lang.Array getTargetTouches() {
		var targetTouches = new UnityScript.Lang.Array();
		
		foreach (Touch touch in Input.touches) {
			if (isSwipeTouchLocked && touch.Equals(swipeTouch)) {
				continue;
			}
	
			// In beginner mode only touches inside targetRegion can steer. Otherwise every touch
			// except the swipe touch can.
			if (!settings.IsBeginnerModeEnabled || targetRegion.Contains(touch.position)) {
				targetTouches.Push(touch);
			}			
		}
		return targetTouches;
	}
	
	
	public virtual bool isTouchLocked {
		get { 
			// While paused this returns false without changing the lock or the pad flags.
			if (Mathf.Approximately(Time.timeScale, 0f)) {
				return false;
			}
			
			UnityScript.Lang.Array targetTouches = getTargetTouches();
		
			if (touchLocked) {
				// The lock ends when no candidate touches remain, whatever their phases are.
				if (targetTouches.length == 0) {
					touchLocked = false; 
					status.DrawViewPad = false;
				}
				else {
					float mDist = float.PositiveInfinity;
					float nextDist = 0f;
					Touch nextFollow = currentTouch;
					foreach (Touch targetTouch in targetTouches) {
						nextDist = Vector2.Distance(currentTouch.position, targetTouch.position);
						if (nextDist < mDist) {
							nextFollow = targetTouch;
							mDist = nextDist;
						}
					}
					currentTouch = nextFollow;
				}
			}
			else {
				foreach (Touch targetTouch in targetTouches) {
					// The y value is flipped because the HUD rects use a top-left origin.
					Vector2 pos = new Vector2(targetTouch.position.x, Screen.height - targetTouch.position.y);
					
					// Only a touch that begins this frame can take the lock. If several begin, the
					// last one in the list wins.
					if (targetTouch.phase == TouchPhase.Began) {
						if (!status.HudPauseButtonRect.Contains(pos)) {
							if (!status.HudShootButtonRect.Contains(pos)) {
								if (!status.HudSelectButtonRect.Contains(pos)) {
									status.UpdateViewPad = true;
									status.DrawViewPad = true;
									touchLocked = true;
									currentTouch = targetTouch;
								}
							}
						}
					}
				}
			}
			
			return touchLocked;
		}
	}
	
	public virtual Vector3 touchPosition {
		get { return new Vector3(currentTouch.position.x, currentTouch.position.y, 0); }
	}
	
	public virtual Vector3 beginnerModePosition {
		get { return new Vector3(beginnerModePos.x, beginnerModePos.y, 0); }
	}
	
	public virtual void resetBeginnerModePosition() {
		beginnerModePos = new Vector2(Screen.width / 2, Screen.height / 2);
	}
	
	public virtual Vector2 MovementVector {
		set { movementVector = value; }
	}
	
	public virtual bool isTargetTouchBeginnerMode {
		get { 		
			bool r = isTouchLocked;
			if (r) {
				// touchPosition and targetRegion are both in bottom-left coordinates.
				r = targetRegion.Contains(touchPosition);
			}
			
			return r;
		}
	}
	
	public virtual bool isTargetTouch {
		get { return isTouchLocked; }
	}

	public virtual Vector2 swipePosition {
		get { return !isSwipeTouchLocked ? new Vector2(0.0f, 0.0f) : swipeTouch.position; }
	}

	public virtual bool isCurrentSwipeActive {
		get { return isSwipeTouchLocked; }
	}

	/// <summary>
	/// A new swipe can start only when none is active. The first Began touch inside where, given in
	/// top-left coordinates, wins.
	/// </summary>
	public virtual bool IsNewSwipeIn(Rect where) {
		if (!isSwipeTouchLocked) {
			foreach (Touch touch in Input.touches) {
				Vector2 position = new Vector2(touch.position.x, Screen.height - touch.position.y);
				if (touch.phase == TouchPhase.Began) {
					if (where.Contains(position)) {
						isSwipeTouchLocked = true;
						swipeTouch = touch;
						return true;
					}
				}
			}
		}
		return false;
	}

	public virtual bool isTouchIn(Rect where) {
		foreach (Touch touch in Input.touches) {
			if (isSwipeTouchLocked && touch.Equals(swipeTouch)) {
				continue;
			}

			Vector2 position = new Vector2(touch.position.x, Screen.height - touch.position.y);
			// Touches that have ended are ignored here, whereas isUpTouchIn accepts only those.
			if (touch.phase != TouchPhase.Ended) {
				if (where.Contains(position)) {
					return true;
				}
			}
		}
		return false;
	}
	
	public virtual bool isUpTouchIn(Rect where) {
		foreach (Touch touch in Input.touches) {
			if (isSwipeTouchLocked && touch.Equals(swipeTouch)) {
				continue;
			}

			Vector2 position = new Vector2(touch.position.x, Screen.height - touch.position.y);
			if (touch.phase == TouchPhase.Ended) {
				if (where.Contains(position)) {
					return true;
				}
			}
		}
		return false;
	}
	

	
	public virtual void UpdateViewPoint() {
		if (isTargetTouch) {
			float moveValue = 0;
			
			if (bottomRegion.Contains(touchPosition)) {
				// The closer the touch is to the edge, the faster the view moves. For example,
				// height 200, touch y 50 and acceleration 2 give (200 − 50) / 200 × 2 = 1.5. In a
				// corner, two of these branches apply.
				moveValue = (bottomRegion.yMax - touchPosition.y) / bottomRegion.height * acceleration;
				viewPoint.MoveY(-moveValue);
				inertia.y = -moveValue;
			}
			if (leftRegion.Contains(touchPosition)) {
				moveValue = (leftRegion.xMax - touchPosition.x) / leftRegion.width * acceleration;
				viewPoint.RotateXZ(-moveValue);
				inertia.x = -moveValue;
			}
			if (rightRegion.Contains(touchPosition)) {
				moveValue = (touchPosition.x - rightRegion.xMin) / rightRegion.width * acceleration;
				viewPoint.RotateXZ(moveValue);
				inertia.x = moveValue;
			}
			if (topRegion.Contains(touchPosition)) {
				moveValue = (touchPosition.y - topRegion.yMin) / topRegion.height * acceleration;
				viewPoint.MoveY(moveValue);
				inertia.y = moveValue;
			}
		} else if (inertia.x != 0 || inertia.y != 0) {
			viewPoint.RotateXZ(inertia.x);
			viewPoint.MoveY(inertia.y);
			
			inertia.x = decelerate(inertia.x, deceleration);
			inertia.y = decelerate(inertia.y, deceleration);
		}
	}
	
	public virtual void updateBeginnerModePosition() {
		if (isTouchLocked) {
			float moveValue = 0;
			
			if (!targetRegion.Contains(movementVector)) {
				float halfPadWidth = status.HudViewPadRect.width / 2;
				// For example, a half pad width of 100, movement x of 50 and acceleration 1.5 give
				// 0.75. The cursor uses the sensitivity capped at 1, while rotation uses the full
				// sensitivity.
				moveValue = movementVector.x / halfPadWidth * beginnerModeViewAcceleration;
				float factor = Mathf.Min(1f, settings.PadSensitivity);
				beginnerModePos.x += moveValue * beginnerModePositionAcceleration * factor;
				beginnerModePos.x = Mathf.Max(beginnerModePos.x, 0);
				beginnerModePos.x = Mathf.Min(beginnerModePos.x, Screen.width);
				viewPoint.RotateXZ(moveValue * settings.PadSensitivity);
				inertia.x = moveValue;
				
				moveValue = movementVector.y / halfPadWidth * beginnerModeViewAcceleration;
				beginnerModePos.y -= moveValue * beginnerModePositionAcceleration * factor;
				// The lower bound is 4/3 of the bottom margin, for example 800 × 0.15 × 4/3 = 160
				// px.
				beginnerModePos.y = Mathf.Max(beginnerModePos.y, Screen.height * bottomMarginRegionSize * 4 / 3);
				beginnerModePos.y = Mathf.Min(beginnerModePos.y, Screen.height);
				viewPoint.MoveY(-moveValue * settings.PadSensitivity);
				inertia.y = -moveValue;
			}
		} else if (inertia.x != 0 || inertia.y != 0) {
			viewPoint.RotateXZ(inertia.x);
			viewPoint.MoveY(inertia.y);
			
			inertia.x = decelerate(inertia.x, beginnerModeViewDeceleration);
			inertia.y = decelerate(inertia.y, beginnerModeViewDeceleration);
		}
	}
	
	public virtual void Update() {
		if (vwEnabled) {
			UpdateSwipeTouch();
			// The swipe is still tracked while paused, but the view does not move.
			if(Time.timeScale <= 0.0f) {
				return;
			}

			if (settings.IsBeginnerModeEnabled) {
				updateBeginnerModePosition();
			} else {
				UpdateViewPoint();
			}
			
			Vector3 worldPos = viewPoint.GetAsVector(camera.farClipPlane);
			
			// Cos takes radians, so with pitchingSpeed 150 the bob period is 2π × 150 / 360 ≈ 2.6
			// s and the amplitude is pitching.
			float newY = yOrigin + Mathf.Cos(Time.time * 360/pitchingSpeed) * pitching;
			transform.position = new Vector3(transform.position.x, newY, transform.position.z);
			transform.LookAt(worldPos);
		}
	}
	
	/// <summary>
	/// This steps the value toward zero and snaps to 0 instead of crossing it. For example, 0.25
	/// with 0.1 goes to 0.15, then 0.05, then 0.
	/// </summary>
	public virtual float decelerate(float value, float deceleration) {
		float d = value - Mathf.Sign(value) * deceleration;
		return (Mathf.Sign(d) != Mathf.Sign(value)) ? 0 : d;
	}
}
