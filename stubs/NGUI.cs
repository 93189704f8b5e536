// Stand-in for NGUI 3.x (Tasharen): widgets, buttons, EventDelegate, progress bars, grid/scroll/wrap lists and tweens.
// A small working replacement: widgets keep what is set on them (nothing is drawn), a click delivered as
// SendMessage("OnClick") reaches UIButton.onClick and UIButtonMessage's target, tweens run on the frame clock.
// Members are the ones the game uses; localization is in NGUILocalization.cs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();
	readonly Callback mCallback;

	public EventDelegate(Callback call) { mCallback = call; target = call?.Target as MonoBehaviour; }
	public MonoBehaviour target { get; private set; }

	public bool Execute() { if (mCallback == null) return false; mCallback(); return true; }
	public static void Execute(List<EventDelegate> list) { if (list != null) foreach (var d in list.ToArray()) d?.Execute(); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		foreach (var d in list) if (d != null && d.mCallback == callback) return d;
		var ed = new EventDelegate(callback);
		list.Add(ed);
		return ed;
	}
}

// ---------- widgets ----------
public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public Color color { get; set; } = Color.white;
	public float alpha { get { return color.a; } }
	public Pivot pivot { get; set; } = Pivot.Center;
	public int width { get; set; } = 100;
	// Sizes come from atlas, font and texture data, which do not exist here: the size stays as set.
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	string mText = "";
	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int fontSize { get; set; } = 16;
}

public class UISprite : UIWidget
{
	public string spriteName { get; set; }
}

public class UITexture : UIWidget
{
	public Texture mainTexture { get; set; }
}

// ---------- buttons ----------
public class UIButtonColor : MonoBehaviour
{
	Color? mDefaultColor;
	public bool isEnabled { get; set; } = true;
	// Like NGUI: starts as the color of the widget on the same object; setting it recolors that widget.
	public Color defaultColor
	{
		get { if (mDefaultColor == null) { var w = GetComponents<UIWidget>(); mDefaultColor = w.Length > 0 ? w[0].color : Color.white; } return mDefaultColor.Value; }
		set { mDefaultColor = value; foreach (var w in GetComponents<UIWidget>()) w.color = value; }
	}
	// NGUI switches a disabled button's collider off, so it gets no clicks at all.
	internal static bool clickable(GameObject go) { return go.GetComponents<UIButtonColor>().All(b => b.isEnabled); }
}

public class UIButton : UIButtonColor
{
	string mNormalSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	// Shown by the UISprite on the button's object, as NGUI does in the normal state.
	public string normalSprite
	{
		get { return mNormalSprite; }
		set { mNormalSprite = value; foreach (var s in GetComponents<UISprite>()) s.spriteName = value; }
	}
	void OnClick() { if (enabled && clickable(gameObject)) EventDelegate.Execute(onClick); }
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }
	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick() { if (trigger == Trigger.OnClick) Send(); }
	void OnPress(bool isPressed) { if (isPressed ? trigger == Trigger.OnPress : trigger == Trigger.OnRelease) Send(); }
	void Send()
	{
		if (!enabled || string.IsNullOrEmpty(functionName) || !UIButtonColor.clickable(gameObject)) return;
		if (target == null) target = gameObject;
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

// ---------- progress bars ----------
public class UIProgressBar : MonoBehaviour
{
	public delegate void OnDragFinished();
	public static UIProgressBar current;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public OnDragFinished onDragFinished;
	float mValue = 1f;

	// 0..1; a change runs onChange with `current` set to this bar.
	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			if (current != null) return;
			current = this;
			try { EventDelegate.Execute(onChange); } finally { current = null; }
		}
	}
}

public class UISlider : UIProgressBar { }
public class UIScrollBar : UISlider { }

// ---------- panels, lists ----------
public class UIRoot : MonoBehaviour
{
	public int manualWidth = 1280;
	public int manualHeight = 720;
}

public class UIPanel : MonoBehaviour
{
	public Vector2 clipOffset { get; set; }
}

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();
	public OnDragNotification onDragFinished;	// a drag's release

	// A drag moves the view by that local amount and its panel's clip the other way.
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		foreach (var p in GetComponents<UIPanel>()) p.clipOffset -= new Vector2(relative.x, relative.y);
	}

	// Back to the rest position: the view and its panel's clip unmoved.
	public void ResetPosition()
	{
		transform.localPosition = Vector3.zero;
		foreach (var p in GetComponents<UIPanel>()) p.clipOffset = Vector2.zero;
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	// NGUI's default layout: active children in order on one horizontal line, cellWidth apart.
	public void Reposition()
	{
		int x = 0;
		foreach (Transform t in transform)
			if (t.gameObject.activeSelf) t.localPosition = new Vector3(cellWidth * x++, 0f, t.localPosition.z);
	}
}

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);
	public int itemSize = 100;
	public int minIndex = 0;
	public int maxIndex = 0;
	public OnInitializeItem onInitializeItem;

	protected virtual void Start() { SortBasedOnScrollMovement(); }

	// Vertical list: children ordered top to bottom, laid out itemSize apart, each handed to onInitializeItem.
	public virtual void SortBasedOnScrollMovement()
	{
		var children = new List<Transform>();
		foreach (Transform t in transform) children.Add(t);
		children = children.OrderByDescending(t => t.localPosition.y).ToList();
		for (int i = 0; i < children.Count; ++i)
		{
			children[i].localPosition = new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(children[i], i);
		}
	}

	protected virtual void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem != null)
			onInitializeItem(item.gameObject, index, Mathf.RoundToInt(item.localPosition.y / itemSize));
	}
}

// ---------- tweens ----------
// Runs while enabled (Update on the frame clock), from factor 0 to 1 (forward) or back, then disables itself.
public class UITweener : MonoBehaviour
{
	public float duration = 1f;
	float mFactor;
	float mDirection = 1f;

	public void Play(bool forward) { mDirection = forward ? 1f : -1f; enabled = true; Update(); }
	public void ResetToBeginning() { mFactor = mDirection < 0f ? 1f : 0f; OnUpdate(mFactor, false); }

	protected void Update()
	{
		mFactor += duration > 0f ? mDirection * Time.deltaTime / duration : mDirection;
		if (duration == 0f || mFactor > 1f || mFactor < 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor, true);
			enabled = false;
		}
		else OnUpdate(mFactor, false);
	}

	protected virtual void OnUpdate(float factor, bool isFinished) { }
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	// As NGUI's editor does when the component is added: both ends at the current position.
	void Awake() { from = to = transform.localPosition; }
	protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}

public class UIPlayTween : MonoBehaviour
{
	// NGUI defaults: plays the tweens on its own object, forward or back.
	public void Play(bool forward) { foreach (var t in GetComponents<UITweener>()) t.Play(forward); }
}
