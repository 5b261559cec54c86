/*
 * Base panel for an ex2D menu or popup. While ControllerEnabled is set, each frame reduces touch 0
 * (or the left mouse button) to one TouchPhase. It then raycasts from GUICamera into GUILayerMask
 * to find an EX2D_Button, and turns Began, Stationary and Ended into touch, long-press and press
 * callbacks. Open and Close drive the state machine Closed, Opening, Opened, Closing, Closed. With
 * animation "None" they jump straight to the end state; otherwise PlayOpenAnimation or
 * PlayCloseAnimation sets the in-between state, and a later OnOpened or OnClosed call finishes it.
 * The Escape key and any button named "Back" both go through OnEscape.
 */
using System;

using UnityEngine;

using ex2D;

public class EX2D_GUIController : MonoBehaviour
{
	public enum Type
	{
		Menu,
		Popup,
	};
	public enum State
	{
		Idle,
		Opening,
		Opened,
		Closing,
		Closed,
	};

	public Type type;
	public Camera GUICamera;
	public LayerMask GUILayerMask;
	public bool ControllerEnabled;
	public bool BackKeyEnabled;

	/// <summary>
	/// Changed only by Open, Close and the state overrides below; IsMoving reads it to block
	/// presses during a transition.
	/// </summary>
	State currentState = State.Closed;
	
	GameObject dummyBackKeyButton;//백키엔 버튼이 없기때문에 더미 버튼을 준비
	/// <summary>
	/// Set by the two-argument Open; Close destroys it when it is a UnityEngine.Object and clears
	/// it in every case, so the panel holds the payload until it closes.
	/// </summary>
	protected object payloadObject;

	public GameObject[] m_OrientationParts;

	public State GetState()
	{
		return currentState;
	}
	
	protected bool IsMoving()
	{
		return currentState == State.Opening || currentState == State.Closing;
	}

	void OnDrawGizmos()
	{
		// The box is 800 by 480, the same design size as the constants in PanelViewport.
		Gizmos.DrawWireCube(transform.position, new Vector3(800f,480f,1f));
	}

	// Use this for initialization
	void Start()
	{
		// The dummy gives OnEscape an EX2D_Button to pass to OnButtonPressed; its CallBackClass
		// points back at this panel, and as a child it is destroyed along with the panel.
		dummyBackKeyButton = new GameObject("ButtonBack");
		EX2D_Button aButton = dummyBackKeyButton.AddComponent<EX2D_Button>();
		aButton.CallBackClass = gameObject;
		dummyBackKeyButton.transform.parent = gameObject.transform;
	}

	public int ScrollViewLength = 0;
	protected Vector3 mBeginInputPosition;
	protected Vector3 mPrevInputPosition;
	/// <summary>
	/// Name of the enabled button hit on Began, or empty; Ended fires a press only if the button
	/// under the release has this same name, so sliding off a button cancels the press.
	/// </summary>
	protected string mBeginInputButton;
	protected Vector3 mPrevWorldPosition;
	protected EX2D_Button mPressedButton;
	public TouchPhase InputPhase;
	/// <summary>
	/// Time.time at Began; the Stationary branch fires a long press once more than 0.8 s have
	/// passed since then.
	/// </summary>
	float mTapTime;

	// Update is called once per frame
	void Update()
	{
		if (ControllerEnabled == false)
		{
			return;
		}
		CheckTouch();

		OnUpdateSub();
	}

	protected void CheckTouch()
	{
		// Stationary is the result when there is no touch and no mouse event this frame.
		InputPhase = TouchPhase.Stationary;
		Vector3 anInputPosition;
		Vector3 aDeltaPosition = Vector3.zero;
		
		if (Input.touchCount > 0)
		{
			anInputPosition = Input.GetTouch(0).position;
			InputPhase = Input.GetTouch(0).phase;
			aDeltaPosition = Input.GetTouch(0).deltaPosition;
		}
		else
		{
			// With no touch the mouse is mapped to phases; later checks overwrite earlier ones, so
			// a press and release in the same frame end as Ended.
			if (Input.GetMouseButtonDown(0))
			{
				InputPhase = TouchPhase.Began;
				// Recording the down position here makes the Moved test below false on the Began
				// frame.
				mPrevInputPosition = Input.mousePosition;
			}

			// mPrevInputPosition is updated only in the Moved branch, so the delta is movement
			// since the last moved frame: prev (100,200) and mouse (110,195) give (10,-5).
			if (mPrevInputPosition != Input.mousePosition && Input.GetMouseButton(0))
			{
				aDeltaPosition = Input.mousePosition - mPrevInputPosition;
				InputPhase = TouchPhase.Moved;
			}
	
			if (Input.GetMouseButtonUp(0))
			{
				InputPhase = TouchPhase.Ended;
			}

			anInputPosition = Input.mousePosition;
		}
		
		if (InputPhase == TouchPhase.Began)
		{
			mBeginInputPosition = anInputPosition;
			// Cleared so that a tap that hits no button can never match a button name on release.
			mBeginInputButton = String.Empty;
			// Saved so the Moved branch can report a world-space delta.
			mPrevWorldPosition = GUICamera.ScreenToWorldPoint(anInputPosition);

			mTapTime = Time.time;

			Ray ray = GUICamera.ScreenPointToRay(anInputPosition);
			RaycastHit hitInfo;
			
			if (Physics.Raycast(ray, out hitInfo, 1000f, GUILayerMask.value))
			{
				EX2D_Button aButton = hitInfo.collider.gameObject.GetComponent<EX2D_Button>();
			
				if (aButton != null)
				{
					// The button must be enabled and lie under its CallBackClass to be scaled and
					// held; its began callback runs only when CallBackClass has this panel's name.
					if (aButton.ButtonEnable && aButton.transform.IsChildOf(aButton.CallBackClass.transform))
					{
						mBeginInputButton = aButton.name;
						mPressedButton = aButton;
						// Pressed scale is NormalScale times PressedScale per axis: (1,1,1) and
						// (0.9,0.9,1) give (0.9,0.9,1).
						mPressedButton.gameObject.transform.localScale = Vector3.Scale(mPressedButton.NormalScale, mPressedButton.PressedScale);

						if (mPressedButton.CallBackClass.name == gameObject.name)
						{
							mPressedButton.OnTouchBeganCallBack();
						}
					}
				}
			}
			// Runs on every Began, whether or not a button was hit; the return value is ignored.
			OnTouchBegan();
		}
		else if (InputPhase == TouchPhase.Moved)
		{
			mPrevInputPosition = anInputPosition;
			Vector3 aWorldPosition = GUICamera.ScreenToWorldPoint(anInputPosition);
			// World delta since the last Moved frame: prev world (0,0) and new (3,-2) give (3,-2).
			Vector3 aWorldDeltaPosition = aWorldPosition - mPrevWorldPosition;
			mPrevWorldPosition = aWorldPosition;
			OnTouchMoved(anInputPosition, aWorldDeltaPosition);
		}
		else if(InputPhase == TouchPhase.Stationary)
		{
			// A long press needs a held button with LongTapDetect set, a ray still on that same
			// button and more than 0.8 s held. Clearing mPressedButton after firing means it fires
			// once and the later Ended does nothing.
			if(mPressedButton)
			{
				if(mPressedButton.LongTapDetect == true)
				{

					Ray ray = GUICamera.ScreenPointToRay(anInputPosition);
					RaycastHit hitInfo;
					if (Physics.Raycast(ray, out hitInfo, 1000f, GUILayerMask.value))
					{
						EX2D_Button aButton = hitInfo.collider.gameObject.GetComponent<EX2D_Button>();

						if(aButton != null)
						{
							if(aButton.transform.IsChildOf(aButton.CallBackClass.transform) && hitInfo.transform == mPressedButton.transform)
							{
								if((Time.time - mTapTime) > 0.8f)
								{
									aButton.OnButtonLongPressedCallBack();
									if(mPressedButton)
										mPressedButton.gameObject.transform.localScale = mPressedButton.NormalScale;
									mPressedButton = null;
								}
							}
						}
					}
				}
			}
			
		}
		else if (InputPhase == TouchPhase.Ended)
		{
			if(mPressedButton)
			{
				// A subclass can return false to suppress the press; the button still returns to
				// NormalScale below.
				if(OnTouchEnded())
				{
					Ray ray = GUICamera.ScreenPointToRay(anInputPosition);
					RaycastHit hitInfo;
					
					if (Physics.Raycast(ray, out hitInfo, 1000f, GUILayerMask.value))
					{
						EX2D_Button aButton = hitInfo.collider.gameObject.GetComponent<EX2D_Button>();
						
						if (aButton != null && aButton.name == mBeginInputButton)
						{
							if (aButton.transform.IsChildOf(aButton.CallBackClass.transform))
							{
								if (aButton.ButtonEnable)
								{
									// Presses are ignored while the panel is opening or closing.
									if (!IsMoving() && aButton.enabled)
									{
										if (aButton.CallBackClass.name == gameObject.name)
										{
											// A button named "Back" takes the same path as the
											// Escape key, so it obeys BackKeyEnabled and the state
											// checks in OnEscape.
											if (aButton.name == "Back")
											{
												OnEscape();
											}
											else
											{
												aButton.OnButtonPressedCallBack();
											}
										}
									}
								}
							}
						}
					}
				}
				if(mPressedButton)
					mPressedButton.gameObject.transform.localScale = mPressedButton.NormalScale;
				mPressedButton = null;
			}
		}

		// Once a press: GetKeyDown is true only on the frame the key goes down.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnEscape();
		}
	}
	
	/// <summary>
	/// Open calls AssignLocalizedStrings on every open. With "None" the panel is put at its local
	/// origin and opened at once. Otherwise ControllerEnabled keeps its old value until OnOpened
	/// runs.
	/// </summary>
	public virtual void Open(string animationName)
	{
		gameObject.SetActive(true);
		AssignLocalizedStrings();

		// A null animationName throws here.
		if (animationName.Equals("None"))
		{
			gameObject.transform.localPosition = Vector3.zero;
			currentState = State.Opened;
			ControllerEnabled = true;
			OnOpened();
		}
		else
		{
			PlayOpenAnimation(animationName);
		}
	}

	public virtual void Open(string animationName, object payload)
	{
		// Stored before Open so that AssignLocalizedStrings and OnOpened overrides can read it.
		payloadObject = payload;
		Open(animationName);
	}
	
	/// <summary>
	/// Order matters: the held button is restored and the payload released first, and
	/// OnCloseCallback runs before the state changes. The panel then either closes at once or
	/// disables input and hands off to PlayCloseAnimation.
	/// </summary>
	public virtual void Close(string animationName)
	{
		if (mPressedButton != null)
		{
			mPressedButton.gameObject.transform.localScale = mPressedButton.NormalScale;
			mPressedButton = null;
		}

		if (payloadObject != null)
		{
			if (payloadObject is UnityEngine.Object)
			{
				Destroy(payloadObject as UnityEngine.Object);
			}
			payloadObject = null;
		}

		if (OnCloseCallback != null)
		{
			OnCloseCallback();
		}

		if (animationName.Equals("None"))
		{
			currentState = State.Closed;
			ControllerEnabled = false;
			OnClosed();
			gameObject.SetActive(false);
		}
		else
		{
			// Input is off before the animation starts, so no press can land mid-transition.
			ControllerEnabled = false;
			
			PlayCloseAnimation(animationName);
		}
	}

	#region -- Overrides
	protected virtual void AssignLocalizedStrings()
	{
	}
	
	/// <summary>
	/// The base versions only set the state. Something must then call OnOpened or OnClosed to
	/// finish, such as the messages that EX2D_GUITransition sends.
	/// </summary>
	protected virtual void PlayOpenAnimation(string animationName)
	{
		currentState = State.Opening;
	}
	
	protected virtual void PlayCloseAnimation(string animationName)
	{
		currentState = State.Closing;
	}
	
	/// <summary>
	/// Same end state that Open sets for "None"; as a message target it completes an animated open.
	/// </summary>
	public virtual void OnOpened()
	{
		currentState = State.Opened;
		gameObject.transform.localPosition = Vector3.zero;
		ControllerEnabled = true;
	}
	
	public virtual void OnClosed()
	{
		currentState = State.Closed;
		ControllerEnabled = false;
		// Deactivating last stops Update once the panel is closed.
		gameObject.SetActive(false);
	}

	public virtual void OnButtonTouched(EX2D_Button iButton)
	{
	}
	
	public virtual void OnButtonPressed(EX2D_Button iButton)
	{
	}

	public virtual void OnButtonLongPressed(EX2D_Button iButton)
	{
	}
	
	protected virtual void OnUpdateSub()
	{
	}
	
	/// <summary>
	/// Default hooks return true; CheckTouch uses only OnTouchEnded's result.
	/// </summary>
	protected virtual bool OnTouchBegan()
	{
		return true;
	}
	
	protected virtual bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
	{
		return true;
	}

	protected virtual bool OnTouchEnded()
	{
		return true;
	}

	public virtual void OnEscape()
	{
		// Back is honoured only with input on, the back key allowed, no transition running and the
		// state Opened. The dummy "ButtonBack" then reaches OnButtonPressed like any pressed
		// button.
		if (ControllerEnabled && BackKeyEnabled && !IsMoving() && currentState == State.Opened)
		{
			OnButtonPressed(dummyBackKeyButton.GetComponent<EX2D_Button>());
		}
	}
	#endregion

	/// <summary>
	/// Called from Close with no arguments, before the panel's state changes.
	/// </summary>
	public OnCloseCallBackDelegate OnCloseCallback;
}
