// Stand-in for iTween: a tween component moves, scales or rotates its object, or fades the camera,
// over its time (0: at once); a newer tween of the same kind replaces the older; every ease type
// runs linear. Only the members that the scripts call.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInOutBack, easeInOutCirc, easeInOutBounce }

	// The camera fade's alpha, from 0 (clear) to 1.
	static float cameraFade;
	static GameObject fadeObject;

	string kind;
	Vector3 from, to;
	float time, elapsed;

	public static void Init(GameObject target) { }

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { Tween(target, "move", target.transform.position, position, time); }
	/// <summary>
	/// Only "position" and "time" are read, and time must be a boxed float; real iTween also takes
	/// keys such as delay and oncomplete.
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args) { MoveTo(target, (Vector3)args["position"], (float)args["time"]); }
	public static void MoveFrom(GameObject target, Hashtable args) { Tween(target, "move", (Vector3)args["position"], target.transform.position, (float)args["time"]); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { Tween(target, "scale", target.transform.localScale, scale, time); }
	public static void ScaleFrom(GameObject target, Vector3 scale, float time) { Tween(target, "scale", scale, target.transform.localScale, time); }
	public static void ScaleFrom(GameObject target, Hashtable args) { ScaleFrom(target, (Vector3)args["scale"], (float)args["time"]); }
	public static void RotateTo(GameObject target, Hashtable args) { Tween(target, "rotate", target.transform.localEulerAngles, (Vector3)args["rotation"], (float)args["time"]); }

	/// <summary>
	/// The texture is ignored and nothing is drawn; iTween shows it full-screen with the fade's
	/// alpha.
	/// </summary>
	public static void CameraFadeAdd(Texture2D texture)
	{
		fadeObject = new GameObject("iTween Camera Fade");
		cameraFade = 0;
	}

	public static void CameraFadeTo(float amount, float time) { Tween(fadeObject, "fade", new Vector3(cameraFade, 0, 0), new Vector3(amount, 0, 0), time); }

	static void Tween(GameObject target, string kind, Vector3 from, Vector3 to, float time)
	{
		foreach (iTween older in target.GetComponents<iTween>())
		{
			if (older.kind == kind)
			{
				older.kind = null;
				Destroy(older);
			}
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.from = from;
		tween.to = to;
		tween.time = time;
		tween.Apply();
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		Apply();
	}

	void Apply()
	{
		if (kind == null) return;
		float k = time <= 0 || elapsed >= time ? 1 : elapsed / time;
		Vector3 value = from + (to - from) * k;
		if (kind == "move") transform.position = value;
		else if (kind == "scale") transform.localScale = value;
		else if (kind == "rotate") transform.localEulerAngles = value;
		else cameraFade = value.x;
		if (k >= 1)
		{
			kind = null;
			Destroy(this);
		}
	}
}
