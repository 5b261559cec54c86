/*
 * Drag-scrolling container: objects passed to Add are parented to a generated "ScrollViewContent"
 * locator, and scrolling moves that locator. Scroll moves it only when a ray from the panel's GUI
 * camera hits this view or one of its children. It also records scaled deltas in a rolling window
 * of samples. LateUpdate adds a zero sample every frame and, when the input is stationary or a
 * page move is pending, eases the locator. In Paging mode it eases toward a target page, picked by
 * rounding on release; in Bounce mode it eases back inside the content bounds or on by the
 * averaged momentum. The component disables itself once the step drops under a threshold.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class EX2D_ScrollView : MonoBehaviour
{
	public EX2D_ScrollView_Direction direction;
	public EX2D_ScrollView_ScrollType ScrollType;

	/// <summary>
	/// Scales the recorded drag deltas and also sets the Lerp rate: at 60 fps and 5, each frame
	/// covers about 8% of the remaining gap.
	/// </summary>
	public float BounceSpeed = 5f;
	public float SleepMagnitude = 0.05f;
	/// <summary>
	/// Window size for momentum; Scroll and LateUpdate each drop the oldest sample once the count
	/// exceeds it.
	/// </summary>
	public int SamplingCount = 30;
	public int CurrentPage;
	public int MaxPage;
	/// <summary>
	/// One page is one view size: page n sits at x = -n·width or y = n·height.
	/// </summary>
	public Vector2 ScrollViewSize;
	public Vector2 ScrollContentSize;
	public EX2D_ScrollView_PageScrolled CallBackPageScrolled;
	
	private GameObject mEmptyGameObject;
	private Transform mLocatorTransform;
	public Vector3 mTouchStartPosition;
	private List<Vector3> mDeltaPositionList;
	/// <summary>
	/// Average sample magnitude above which IsScrolling reports true.
	/// </summary>
	private float mVelocityTouchEnabled = 10f;
	
	/// <summary>
	/// -1 means there is no page target.
	/// </summary>
	public int mTargetPage = -1;
	public bool mIsMovePage = false;

	public EX2D_GUIController Panel;
	
	public float ScrollViewContentZ;

	public void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(transform.position, ScrollViewSize);
		
		// Panel is found here by walking up the parents; elsewhere it must already be assigned
		// before Scroll runs.
		findParentAndBind(transform);
	}
	
	private void findParentAndBind(Transform transform)
	{
		// At the root without a match, Panel is left unchanged.
		if (transform.parent == null)
		{
			return;
		}
		
		if (transform.parent.GetComponent<EX2D_GUIController>() != null)
		{
			Panel = transform.parent.GetComponent<EX2D_GUIController>();
		}
		else
		{
			findParentAndBind(transform.parent);
		}
	}

	public void Start()
	{
		mDeltaPositionList = new List<Vector3>(SamplingCount);
		AddLocatorTransform();
	}

	public void ResetScrollPos()
	{
		if (mLocatorTransform != null)
		{
			// Clearing the samples stops leftover momentum from carrying the content off again.
			mLocatorTransform.localPosition = new Vector3(0f, 0f, ScrollViewContentZ);

			if (mDeltaPositionList != null && mDeltaPositionList.Count > 0)
			{
				mDeltaPositionList.Clear();
			}
		}
	}

	private void AddLocatorTransform()
	{
		if (mLocatorTransform == null)
		{
			mLocatorTransform = new GameObject().transform;
			
			List<MonoBehaviour> monoBehaviourList = new List<MonoBehaviour>(mLocatorTransform.GetComponentsInChildren<MonoBehaviour>());
			monoBehaviourList.ForEach((MonoBehaviour aMonoBehaviour) => { Destroy(aMonoBehaviour); });

			mLocatorTransform.name = "ScrollViewContent";
			// Parented before localPosition is set, so the position is relative to this view.
			mLocatorTransform.parent = transform;
			mLocatorTransform.localPosition = new Vector3(0f, 0f, ScrollViewContentZ);
		}
	}
	
	public void Add(GameObject aGO)
	{
		AddLocatorTransform();
		aGO.transform.parent = mLocatorTransform;
	}
	
	public void SetScrollOffset(Vector2 aScrollOffset)
	{
	}
	
	public float GetScrollPosition()
	{
		// Locator y 300 and content height 1200 give 0.25.
		return (mLocatorTransform.localPosition.y / ScrollContentSize.y);
	}

	public void SetPageIndex(int iPageIndex)
	{
		Vector3 targetPos = mLocatorTransform.localPosition;
		
		if(direction == EX2D_ScrollView_Direction.Horizontal)
			targetPos.x = iPageIndex * ScrollViewSize.x * -1f;
		else
			targetPos.y = iPageIndex * ScrollViewSize.y;

		// Left at the index, so NextPage and PrevPage count on from it.
		mTargetPage = iPageIndex;
		mLocatorTransform.localPosition = targetPos;
		
		CurrentPage = iPageIndex;
		
		if (CallBackPageScrolled != null)
		{
			CallBackPageScrolled(this, CurrentPage);
		}
	}

	public void MoveToPage(int iPageIndex)
	{
		mTargetPage = iPageIndex;

		enabled = true;
		// Makes LateUpdate ease toward the page even while a touch is held, and skips the
		// snap-on-release.
		mIsMovePage = true;
		
		if (CallBackPageScrolled != null)
		{
			CallBackPageScrolled(this, iPageIndex);
		}
	}

	public void NextPage()
	{
		int page = 0;

		// Counts from a pending target, so repeated calls during a move keep stepping; with
		// MaxPage 5, page 5 clamps to 4.
		if(mTargetPage > -1)
			page = mTargetPage + 1;
		else
			page = CurrentPage + 1;

		page = Mathf.Clamp(page, 0, MaxPage - 1);

		MoveToPage(page);
	}

	public void PrevPage()
	{
		int page = 0;
		
		if(mTargetPage > -1)
			page = mTargetPage - 1;
		else
			page = CurrentPage - 1;
		
		page = Mathf.Clamp(page, 0, MaxPage - 1);
		
		MoveToPage(page);
	}

	public void Scroll(Vector3 inputPosition, Vector3 deltaPosition)
	{
		if(enabled == false && deltaPosition.magnitude > SleepMagnitude)
		{
			mTouchStartPosition = Input.mousePosition;
		}

		if(mTouchStartPosition != Vector3.zero)
		{
			mTouchStartPosition = Vector3.zero;
		}

		Ray ray = Panel.GUICamera.ScreenPointToRay(inputPosition);
		RaycastHit hitInfo;
		
		// A miss, or a hit on a collider outside this view, ignores the drag.
		if (Physics.Raycast(ray, out hitInfo, 1000f, Panel.GUILayerMask.value))
		{
			if(hitInfo.collider.transform != transform && hitInfo.collider.transform.IsChildOf(transform) == false)
			{
				return;
			}
		}
		else
		{
			return;
		}

		// Re-enabled so LateUpdate keeps animating after the finger lifts.
		enabled = true;

		mDeltaPositionList.Add(deltaPosition * BounceSpeed);
		
		if (SamplingCount < mDeltaPositionList.Count)
		{
			mDeltaPositionList.RemoveAt(0);
		}
		
		if(direction == EX2D_ScrollView_Direction.Horizontal)
		{deltaPosition.y = 0f;}
		else
		{deltaPosition.x = 0f;}
		
		// Translate with no Space argument moves in the locator's local space.
		mLocatorTransform.Translate(deltaPosition);
	}

	public bool IsScrolling()
	{
		// The list is empty after a Began clear until the next frame adds a sample; that counts
		// as no movement.
		float deltaPositionAverageLength = mDeltaPositionList.DefaultIfEmpty().Average((Vector3 c) => c.magnitude);
		// With 30 samples averaging 12 in magnitude, the result is true against the threshold of
		// 10.
		if (deltaPositionAverageLength > mVelocityTouchEnabled)
			return true;
		else
			return false;
	}
	
	public void LateUpdate()
	{
		// The phase is read here, not from the panel: for the mouse, down, then up, then held, and
		// the first match wins. A held button counts as Moved even when still.
		TouchPhase phase = TouchPhase.Stationary;
		if (Input.touchCount > 0)
		{
			phase = Input.GetTouch(0).phase;
		}
		else
		{
			if (Input.GetMouseButtonDown(0))
			{
				phase = TouchPhase.Began;
			}
			else if (Input.GetMouseButtonUp(0))
			{
				phase = TouchPhase.Ended;
			}
			else if (Input.GetMouseButton(0))
			{
				phase = TouchPhase.Moved;
			}
		}
		
		// Zero samples push real ones out, so momentum fades: a single 50 among 29 zeros averages
		// to about 1.7.
		mDeltaPositionList.Add(Vector3.zero);
		
		if (SamplingCount < mDeltaPositionList.Count)
		{
			mDeltaPositionList.RemoveAt(0);
		}
		
		// 터치를 땔때
		if (phase == TouchPhase.Ended && mIsMovePage == false && ScrollType == EX2D_ScrollView_ScrollType.Paging)
		{
			Vector3 pos = mLocatorTransform.localPosition;
			int nearestPage;
			
			if(direction == EX2D_ScrollView_Direction.Horizontal)
			{
				nearestPage = Mathf.RoundToInt(pos.x / ScrollViewSize.x);
				mTargetPage = nearestPage * -1;
			}
			else
			{
				nearestPage = Mathf.RoundToInt(pos.y / ScrollViewSize.y);
				mTargetPage = nearestPage;
			}
			
			mTargetPage = Mathf.Clamp(mTargetPage, 0, MaxPage - 1);
			
			CurrentPage = mTargetPage;
			if (CallBackPageScrolled != null)
			{
				CallBackPageScrolled(this, CurrentPage);
			}
		}
		
		//이동과 탭핑 애니
		if (phase == TouchPhase.Stationary || mIsMovePage)
		{
			
			Vector3 deltaPositionSum = Vector3.zero;
			foreach (Vector3 deltaPosition in mDeltaPositionList)
			{
				deltaPositionSum += deltaPosition;
			}
			
			// Count is at least 1 here, since a zero was just added, as long as SamplingCount is
			// at least 1.
			deltaPositionSum /= mDeltaPositionList.Count;
			
			if (direction == EX2D_ScrollView_Direction.Horizontal)
			{
				deltaPositionSum.y = 0f;
			}
			else
			{
				deltaPositionSum.x = 0f;
			}
		
			if(ScrollType == EX2D_ScrollView_ScrollType.Paging)
			{
				if (mTargetPage != -1)
				{
					Vector3 originPos = mLocatorTransform.localPosition;
					Vector3 anchorPos = originPos;
					
					if (direction == EX2D_ScrollView_Direction.Horizontal)
					{
						anchorPos.x = (mTargetPage * ScrollViewSize.x) * -1f;
					}
					else
					{
						anchorPos.y = mTargetPage * ScrollViewSize.y;
					}
					
					// t = deltaTime·BounceSpeed moves that share of the remaining gap each frame,
					// which eases out.
					Vector3 position = Vector3.Lerp(originPos, anchorPos, Time.deltaTime * BounceSpeed);
					mLocatorTransform.localPosition = position;
					
					// The stop threshold is about 1.732·SleepMagnitude (0.087 at the default
					// 0.05); arriving commits CurrentPage and sleeps.
					if((position - originPos).magnitude < Vector3.one.magnitude * SleepMagnitude)
					{
						CurrentPage = mTargetPage;
						mTargetPage = -1;
						mIsMovePage = false;
						enabled = false;
					}
				}
				else
				{
					// Paging with no target coasts on the averaged momentum.
					mLocatorTransform.Translate(deltaPositionSum);
				}
			}
			else if(ScrollType == EX2D_ScrollView_ScrollType.Bounce)
			{
				Vector3 originPos = mLocatorTransform.localPosition;
				Vector3 anchorPos = originPos;

				if (direction == EX2D_ScrollView_Direction.Horizontal)
				{	
					// Allowed x runs from -(content - view) to 0: content 2000 and view 800 give
					// [-1200, 0]. Outside that range it eases back to the nearer edge; inside, it
					// coasts.
					if(mLocatorTransform.localPosition.x < (ScrollContentSize.x - ScrollViewSize.x) * -1f)
					{
						anchorPos.x = (ScrollContentSize.x - ScrollViewSize.x) * -1f;
					}
					else if(mLocatorTransform.localPosition.x > 0f)
					{
						anchorPos.x = 0f;
					}
					else
					{
						anchorPos += deltaPositionSum;
					}
				}
				else
				{	
					// Allowed y runs from 0 to ScrollContentSize.y.
					if(mLocatorTransform.localPosition.y > ScrollContentSize.y)
					{
						anchorPos.y = ScrollContentSize.y;
					}
					else if(mLocatorTransform.localPosition.y < 0)
					{
						anchorPos.y = 0;
					}
					else
					{
						anchorPos += deltaPositionSum;
					}
				}
				
				Vector3 position = Vector3.Lerp(originPos, anchorPos, Time.deltaTime * BounceSpeed);
				
				// The final small step is still applied after the component disables itself.
				if((position - originPos).magnitude < SleepMagnitude)
				{
					enabled = false;
					mIsMovePage = false;
				}
				mLocatorTransform.localPosition = position;
			}
		}

		if (phase == TouchPhase.Began)
		{
			// Cleared last, after this frame's easing has used the old samples.
			mDeltaPositionList.Clear();
		}
	}
}
