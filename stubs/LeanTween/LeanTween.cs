// Stand-in for LeanTween (Dented Pixel LeanTween 2.x, global namespace), written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType {
	linear, easeOutQuad, easeInOutQuad, easeOutQuart, easeInOutQuart, easeOutQuint,
	easeInSine, easeOutSine, easeInOutSine, easeOutExpo, easeOutBounce, easeInBack, easeOutBack, easeOutElastic
}

// The tweens live on a hidden "~LeanTween" object whose Update advances them every frame.
public class LeanTween : MonoBehaviour {

	private static GameObject tweenEmpty;
	private static List<LTDescr> tweens = new List<LTDescr>();

	static void init()
	{
		if (tweenEmpty == null) {
			tweens.Clear();
			tweenEmpty = new GameObject("~LeanTween");
			tweenEmpty.AddComponent<LeanTween>();
			DontDestroyOnLoad(tweenEmpty);
		}
	}

	static LTDescr pushNewTween(GameObject gameObject, TweenAction type, Vector3 to, float time)
	{
		init();
		LTDescr d = new LTDescr();
		d.obj = gameObject;
		d.trans = gameObject != null ? gameObject.transform : null;
		d.type = type;
		d.to = to;
		d.time = time;
		tweens.Add(d);
		return d;
	}

	void Update()
	{
		int count = tweens.Count;
		for (int i = 0; i < count; i++) {
			LTDescr d = tweens[i];
			if (!d.toRemove)
				d.update();
		}
		tweens.RemoveAll(d => d.toRemove);
	}

	// --- movement ---
	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		return pushNewTween(gameObject, TweenAction.MOVE, to, time);
	}

	public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
	{
		return pushNewTween(rectTrans.gameObject, TweenAction.CANVAS_MOVE, to, time);
	}

	public static LTDescr moveX(GameObject gameObject, float to, float time)
	{
		return pushNewTween(gameObject, TweenAction.MOVE_X, new Vector3(to, 0f, 0f), time);
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		return pushNewTween(gameObject, TweenAction.MOVE_LOCAL, to, time);
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		return pushNewTween(gameObject, TweenAction.MOVE_LOCAL_Y, new Vector3(to, 0f, 0f), time);
	}

	public static LTDescr moveLocalZ(GameObject gameObject, float to, float time)
	{
		return pushNewTween(gameObject, TweenAction.MOVE_LOCAL_Z, new Vector3(to, 0f, 0f), time);
	}

	// --- scale and rotation ---
	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		return pushNewTween(gameObject, TweenAction.SCALE, to, time);
	}

	public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
	{
		return pushNewTween(rectTrans.gameObject, TweenAction.SCALE, to, time);
	}

	public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
	{
		return pushNewTween(gameObject, TweenAction.ROTATE_LOCAL, to, time);
	}

	public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
	{
		LTDescr d = pushNewTween(gameObject, TweenAction.ROTATE_AROUND, new Vector3(add, 0f, 0f), time);
		d.axis = axis;
		return d;
	}

	public static LTDescr rotateAround(RectTransform rectTrans, Vector3 axis, float add, float time)
	{
		return rotateAround(rectTrans.gameObject, axis, add, time);
	}

	// --- alpha ---
	public static LTDescr alpha(GameObject gameObject, float to, float time)
	{
		return pushNewTween(gameObject, TweenAction.ALPHA, new Vector3(to, 0f, 0f), time);
	}

	public static LTDescr alpha(RectTransform rectTrans, float to, float time)
	{
		return pushNewTween(rectTrans.gameObject, TweenAction.CANVAS_ALPHA, new Vector3(to, 0f, 0f), time);
	}

	public static LTDescr textAlpha(RectTransform rectTransform, float to, float time)
	{
		return pushNewTween(rectTransform.gameObject, TweenAction.TEXT_ALPHA, new Vector3(to, 0f, 0f), time);
	}

	// --- values ---
	public static LTDescr value(GameObject gameObject, float from, float to, float time)
	{
		LTDescr d = pushNewTween(gameObject, TweenAction.VALUE, new Vector3(to, 0f, 0f), time);
		return d.setFrom(from);
	}

	public static LTDescr value(GameObject gameObject, Vector3 from, Vector3 to, float time)
	{
		LTDescr d = pushNewTween(gameObject, TweenAction.VALUE3, to, time);
		return d.setFrom(from);
	}

	// --- easing: Robert Penner's equations on a 0..1 ratio, for the curves the game uses (others are linear) ---
	internal static float ease(LeanTweenType type, float t)
	{
		switch (type) {
		case LeanTweenType.easeOutQuad: return 1f - (1f - t) * (1f - t);
		case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - Pow(-2f * t + 2f, 2) / 2f;
		case LeanTweenType.easeOutQuart: return 1f - Pow(1f - t, 4);
		case LeanTweenType.easeInOutQuart: return t < 0.5f ? 8f * Pow(t, 4) : 1f - Pow(-2f * t + 2f, 4) / 2f;
		case LeanTweenType.easeOutQuint: return 1f - Pow(1f - t, 5);
		case LeanTweenType.easeInSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
		case LeanTweenType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
		case LeanTweenType.easeInOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
		case LeanTweenType.easeOutExpo: return t == 1f ? 1f : 1f - Pow(2f, -10f * t);
		case LeanTweenType.easeInBack: return 2.70158f * t * t * t - 1.70158f * t * t;
		case LeanTweenType.easeOutBack: return 1f + 2.70158f * Pow(t - 1f, 3) + 1.70158f * Pow(t - 1f, 2);
		case LeanTweenType.easeOutElastic:
			if (t == 0f || t == 1f) return t;
			return Pow(2f, -10f * t) * (float)Math.Sin((t * 10f - 0.75f) * (2 * Math.PI / 3)) + 1f;
		case LeanTweenType.easeOutBounce: {
			const float n1 = 7.5625f, d1 = 2.75f;
			if (t < 1f / d1) return n1 * t * t;
			if (t < 2f / d1) { t -= 1.5f / d1; return n1 * t * t + 0.75f; }
			if (t < 2.5f / d1) { t -= 2.25f / d1; return n1 * t * t + 0.9375f; }
			t -= 2.625f / d1;
			return n1 * t * t + 0.984375f;
		}
		default: return t;
		}
	}

	static float Pow(float a, float b)
	{
		return (float)Math.Pow(a, b);
	}
}

internal enum TweenAction {
	MOVE, MOVE_X, MOVE_LOCAL, MOVE_LOCAL_Y, MOVE_LOCAL_Z, CANVAS_MOVE, SCALE, ROTATE_LOCAL, ROTATE_AROUND,
	ALPHA, CANVAS_ALPHA, TEXT_ALPHA, VALUE, VALUE3
}

public class LTDescr {
	internal GameObject obj;
	internal Transform trans;
	internal TweenAction type;
	internal float time, passed, delay, direction = 1f;
	internal int loopCount;                  // legs left (ping-pong counts each way), -1 = forever
	internal bool pingPong, useEstimatedTime, paused, hasInitialized, fromSet, toRemove;
	internal Vector3 from, to, axis;
	internal Quaternion startRotation;
	internal LeanTweenType tweenType = LeanTweenType.linear;
	internal Action onComplete;
	internal Action<float> onUpdateFloat;
	internal Action<Vector3> onUpdateVector3;

	public LTDescr setEase(LeanTweenType easeType) { tweenType = easeType; return this; }
	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	public LTDescr setFrom(Vector3 from) { this.from = from; fromSet = true; return this; }
	public LTDescr setFrom(float from) { return setFrom(new Vector3(from, 0f, 0f)); }
	// the alpha tweens start from the colour's alpha
	public LTDescr setFromColor(Color col) { return setFrom(new Vector3(col.a, 0f, 0f)); }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
	public LTDescr setOnUpdate(Action<float> onUpdate) { onUpdateFloat = onUpdate; return this; }
	public LTDescr setOnUpdateVector3(Action<Vector3> onUpdate) { onUpdateVector3 = onUpdate; return this; }
	public LTDescr setLoopPingPong() { return setLoopPingPong(-1); }
	public LTDescr setLoopPingPong(int loops) { pingPong = true; loopCount = loops == 0 ? 1 : loops; return this; }
	public LTDescr setLoopCount(int loopCount) { this.loopCount = loopCount; return this; }
	public LTDescr setUseEstimatedTime(bool useEstimatedTime) { this.useEstimatedTime = useEstimatedTime; return this; }
	public LTDescr pause() { paused = true; return this; }
	public LTDescr resume() { paused = false; return this; }
	public LTDescr cancel() { toRemove = true; return this; }

	internal void update()
	{
		if (obj == null) {              // the object was destroyed: the tween stops silently
			toRemove = true;
			return;
		}
		if (paused)
			return;
		float dt = useEstimatedTime ? Time.unscaledDeltaTime : Time.deltaTime;
		if (delay > 0f) {
			delay -= dt;
			if (delay > 0f)
				return;
			dt = -delay;
			delay = 0f;
		}
		if (!hasInitialized)
			initialize();

		passed += dt * direction;
		bool legDone = direction > 0f ? passed >= time : passed <= 0f;
		if (legDone)
			passed = direction > 0f ? time : 0f;
		float ratio = time > 0f ? passed / time : 1f;
		apply(ratio);
		if (toRemove)
			return;

		if (legDone) {
			if (loopCount == 0 || loopCount == 1) {
				toRemove = true;
				if (onComplete != null)
					onComplete();
				return;
			}
			if (loopCount > 1)
				loopCount--;
			if (pingPong)
				direction = -direction;
			else
				passed = 0f;
		}
	}

	void initialize()
	{
		hasInitialized = true;
		switch (type) {
		case TweenAction.ROTATE_AROUND:
			startRotation = trans.localRotation;
			if (!fromSet) from = Vector3.zero;
			break;
		case TweenAction.ROTATE_LOCAL:
			if (!fromSet) from = trans.localEulerAngles;
			to = new Vector3(closestRot(from.x, to.x), closestRot(from.y, to.y), closestRot(from.z, to.z));
			break;
		}
		if (fromSet)
			return;
		switch (type) {
		case TweenAction.MOVE: from = trans.position; break;
		case TweenAction.MOVE_X: from = new Vector3(trans.position.x, 0f, 0f); break;
		case TweenAction.MOVE_LOCAL: from = trans.localPosition; break;
		case TweenAction.MOVE_LOCAL_Y: from = new Vector3(trans.localPosition.y, 0f, 0f); break;
		case TweenAction.MOVE_LOCAL_Z: from = new Vector3(trans.localPosition.z, 0f, 0f); break;
		case TweenAction.CANVAS_MOVE: from = ((RectTransform)trans).anchoredPosition; break;
		case TweenAction.SCALE: from = trans.localScale; break;
		case TweenAction.ALPHA:
		case TweenAction.CANVAS_ALPHA: from = new Vector3(currentAlpha(), 0f, 0f); break;
		case TweenAction.TEXT_ALPHA: {
			Text text = obj.GetComponent<Text>();
			from = new Vector3(text != null ? text.color.a : 1f, 0f, 0f);
			break;
		}
		}
	}

	static float closestRot(float from, float to)
	{
		float minusWhole = 0f - (360f - to);
		float plusWhole = 360f + to;
		float toDiffAbs = Mathf.Abs(to - from);
		float minusDiff = Mathf.Abs(minusWhole - from);
		float plusDiff = Mathf.Abs(plusWhole - from);
		if (toDiffAbs < minusDiff && toDiffAbs < plusDiff)
			return to;
		return minusDiff < plusDiff ? minusWhole : plusWhole;
	}

	void apply(float ratio)
	{
		float e = LeanTween.ease(tweenType, ratio);
		Vector3 v = new Vector3(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e);
		float x = v.x;
		switch (type) {
		case TweenAction.MOVE: trans.position = v; break;
		case TweenAction.MOVE_X: trans.position = new Vector3(x, trans.position.y, trans.position.z); break;
		case TweenAction.MOVE_LOCAL: trans.localPosition = v; break;
		case TweenAction.MOVE_LOCAL_Y: trans.localPosition = new Vector3(trans.localPosition.x, x, trans.localPosition.z); break;
		case TweenAction.MOVE_LOCAL_Z: trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y, x); break;
		case TweenAction.CANVAS_MOVE: ((RectTransform)trans).anchoredPosition = new Vector2(v.x, v.y); break;
		case TweenAction.SCALE: trans.localScale = v; break;
		case TweenAction.ROTATE_LOCAL: trans.localEulerAngles = v; break;
		case TweenAction.ROTATE_AROUND:
			trans.localRotation = startRotation * Quaternion.Euler(new Vector3(axis.x * x, axis.y * x, axis.z * x));
			break;
		case TweenAction.ALPHA:
		case TweenAction.CANVAS_ALPHA: setAlpha(x); break;
		case TweenAction.TEXT_ALPHA:
			foreach (Text text in obj.GetComponentsInChildren<Text>())
				text.color = withAlpha(text.color, x);
			break;
		}
		if (onUpdateFloat != null)
			onUpdateFloat(x);
		if (onUpdateVector3 != null)
			onUpdateVector3(v);
	}

	static Color withAlpha(Color c, float a)
	{
		return new Color(c.r, c.g, c.b, a);
	}

	// alpha: the CanvasGroup if there is one, else the UI graphics of the object and its children,
	// else (a 3D object) the colour of its sprites / renderers' materials
	float currentAlpha()
	{
		CanvasGroup group = obj.GetComponent<CanvasGroup>();
		if (group != null)
			return group.alpha;
		Graphic graphic = obj.GetComponentInChildren<Graphic>();
		if (graphic != null)
			return graphic.color.a;
		Renderer renderer = obj.GetComponentInChildren<Renderer>();
		if (renderer is SpriteRenderer)
			return ((SpriteRenderer)renderer).color.a;
		if (renderer != null)
			return renderer.material.color.a;
		return 1f;
	}

	void setAlpha(float a)
	{
		CanvasGroup group = obj.GetComponent<CanvasGroup>();
		if (group != null) {
			group.alpha = a;
			return;
		}
		Graphic[] graphics = obj.GetComponentsInChildren<Graphic>();
		foreach (Graphic g in graphics)
			g.color = withAlpha(g.color, a);
		if (graphics.Length > 0)
			return;
		foreach (Renderer r in obj.GetComponentsInChildren<Renderer>()) {
			SpriteRenderer sprite = r as SpriteRenderer;
			if (sprite != null)
				sprite.color = withAlpha(sprite.color, a);
			else
				r.material.color = withAlpha(r.material.color, a);
		}
	}
}
