/*
 * A clickable sprite button that passes press, touch and long-press events to an
 * EX2D_GUIController on an ancestor object, and can be greyed out and made unclickable. In the
 * editor, gizmo drawing walks up the parent chain and binds the nearest controller's object as the
 * callback target. At Start, that object's three handler methods are wrapped in delegates. Each
 * callback method returns early while ButtonEnable is false; otherwise it passes this button to
 * its delegate, if one was bound. Awake records the scale at load time as the normal scale, and
 * Start records the start position.
 */
using System;
using UnityEngine;

public class EX2D_Button : MonoBehaviour {
	public GameObject CallBackClass;
	
	private Vector3 mStartPosition = Vector3.zero;
	[NonSerialized] public Vector3 mMovedPosition = Vector3.zero;

	[SerializeField]
	private Vector3 m_NormalScale = Vector3.one;
	public Vector3 PressedScale = new Vector3(1.05f, 1.05f, 1f);
	public Vector3 NormalScale
	{
		get{ return m_NormalScale; }
	}
	
	private OnButtonPressedDelegate OnPressedDelegate;
	private OnButtonTouchedDelegate OnTouchedDelegate;
	private OnButtonLongPressedDelegate OnLongPressMethodDelegate;

	public UnityEngine.Object PayloadObject;

	public string AliasName;
	public int id;

	public bool UseClickSound = true;
	public bool LongTapDetect = false;

	// スライダー演算用係数
	public float SliderRange = 0;

	// ボタンを動かして操作するパターンでのパラメータ格納先
	private float mSliderAmount = 0;
	
	public bool ButtonEnable = true;

	/// <summary>
	/// Runs whenever the editor draws gizmos, so CallBackClass is rebound to the nearest controller
	/// each time the scene view repaints, replacing a hand-set value whenever a controller ancestor
	/// exists.
	/// </summary>
	void OnDrawGizmos()
	{
		// ボタンが作られたのを認識し、親オブジェがEX2D_GUIControllerを持っている場合CallBackClassを親オブジェにしたりする
		findParentAndBind(transform);
	}
	
	// 再帰的に親オブジェ検索
	void findParentAndBind( Transform transform ){
		// 親オブジェクトが存在しないか
		if( transform.parent == null )
			return;
		
		// GUIControllerが付いているか
		if( transform.parent.GetComponent<EX2D_GUIController>() != null )
		{
			CallBackClass = transform.parent.gameObject;
			return;
		}
		else
		{
			// Recursion stops at the first ancestor carrying EX2D_GUIController, or at the root;
			// if none is found, CallBackClass keeps its previous value.
			findParentAndBind( transform.parent );
		}
	}

	void Awake()
	{
		m_NormalScale = transform.localScale;
	}
	
	void Start()
	{
		// The delegates stay null when there is no callback object or it lacks the controller
		// component, so the callback methods below then do nothing.
		if (CallBackClass != null && CallBackClass.GetComponent<EX2D_GUIController>() != null)
		{
			OnPressedDelegate = new OnButtonPressedDelegate( CallBackClass.GetComponent<EX2D_GUIController>().OnButtonPressed );
			OnTouchedDelegate = new OnButtonTouchedDelegate( CallBackClass.GetComponent<EX2D_GUIController>().OnButtonTouched );
			OnLongPressMethodDelegate = new OnButtonLongPressedDelegate( CallBackClass.GetComponent<EX2D_GUIController>().OnButtonLongPressed );
		}

		mStartPosition = this.transform.localPosition;

		// 仮設定
		mMovedPosition = mStartPosition;
	}

	public Vector3 GetStartPosition()
	{
		return mStartPosition;
	}

	//動かしたい場合は以下に.
	public Vector3 GetMovedPosition()
	{
		return mStartPosition;
	}

	public void SetMovedPosition( Vector3 movedPosition )
	{
		mMovedPosition = movedPosition;
	}

	public void Disable()
	{
		// グレーアウト
		exSprite[] sprites = this.GetComponentsInChildren<exSprite>();
		// Only alpha is changed; the RGB of each sprite and of both gradient colours of each font
		// is kept, and the collider is switched off afterwards so hits no longer reach the button.
		for(int i=0 ; i < sprites.Length; i++)
		{
			Color color = sprites[i].GetComponent<exSprite>().color;
			color.a=0.5f;
			sprites[i].GetComponent<exSprite>().color = color;
		}

		exSpriteFont[] fonts = this.GetComponentsInChildren<exSpriteFont>();
		for(int i=0 ; i < fonts.Length; i++)
		{
			Color topColor = fonts[i].GetComponent<exSpriteFont>().topColor;
			Color botColor = fonts[i].GetComponent<exSpriteFont>().botColor;
			topColor.a = 0.5f;
			botColor.a = 0.5f;
			fonts[i].GetComponent<exSpriteFont>().topColor = topColor;
			fonts[i].GetComponent<exSpriteFont>().botColor = botColor;
		}

		// 押せないように
		this.collider.enabled = false;
	}

	public void Enable()
	{
		// グレーアウトを戻す
		exSprite[] sprites = this.GetComponentsInChildren<exSprite>();
		// Alpha is set to a fixed 1.0, so a child whose alpha was below 1 before Disable does not
		// get its earlier value back.
		for(int i=0 ; i < sprites.Length; i++)
		{
			Color color = sprites[i].GetComponent<exSprite>().color;
			color.a=1.0f;
			sprites[i].GetComponent<exSprite>().color = color;
		}
		
		exSpriteFont[] fonts = this.GetComponentsInChildren<exSpriteFont>();
		for(int i=0 ; i < fonts.Length; i++)
		{
			Color topColor = fonts[i].GetComponent<exSpriteFont>().topColor;
			Color botColor = fonts[i].GetComponent<exSpriteFont>().botColor;
			topColor.a = 1.0f;
			botColor.a = 1.0f;
			fonts[i].GetComponent<exSpriteFont>().topColor = topColor;
			fonts[i].GetComponent<exSpriteFont>().botColor = botColor;
		}

		// 押せるようにしておく
		this.collider.enabled = true;
	}

	// 押された時
	public void OnButtonPressedCallBack()
	{
		// ボタンが操作不可の場合は
		if(!ButtonEnable)
		{
			return;
		}

		// コールバック
		if(OnPressedDelegate != null)
		{
			OnPressedDelegate(this);
		}
	}

	// 押しっぱなし
	public void OnButtonLongPressedCallBack()
	{
		// ボタンが操作不可の場合は
		if(!ButtonEnable)
		{
			return;
		}

		if(OnLongPressMethodDelegate != null)
		{
			OnLongPressMethodDelegate(this);
		}
	}

	// クリックされたとき
	public void OnTouchBeganCallBack()
	{
		// ボタンが操作不可の場合は
		if(!ButtonEnable)
		{
			return;
		}

		// コールバック
		if(OnTouchedDelegate != null)
		{
			OnTouchedDelegate(this);
		}
	}
}
