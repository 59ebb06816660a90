// Stand-in for iTween: the members the scripts call (Hash, RotateTo with oncomplete, RotateUpdate,
// CameraFadeAdd/From/To), tweening rotation or the fade's alpha linearly over frames.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Vector3 m_From, m_To;
	float m_Time, m_Elapsed;
	bool m_Local, m_Fade;
	string m_OnComplete;
	static GameObject s_Fade;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	static Vector3 euler(GameObject target, bool local) { return local ? target.transform.localEulerAngles : target.transform.eulerAngles; }

	static void turn(GameObject target, bool local, Vector3 from, Vector3 to, float k)
	{
		Vector3 e = new Vector3(Mathf.LerpAngle(from.x, to.x, k), Mathf.LerpAngle(from.y, to.y, k), Mathf.LerpAngle(from.z, to.z, k));
		if (local) target.transform.localEulerAngles = e; else target.transform.eulerAngles = e;
	}

	/// <summary>Turns the target to "rotation" over "time" seconds, then sends "oncomplete" to it.</summary>
	public static void RotateTo(GameObject target, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.m_Local = args["islocal"] is bool b && b;
		t.m_From = euler(target, t.m_Local);
		t.m_To = (Vector3)args["rotation"];
		t.m_Time = args["time"] is float f ? f : 1f;
		t.m_OnComplete = args["oncomplete"] as string;
	}

	/// <summary>Called every frame: moves the rotation a step of deltaTime/time toward "rotation".</summary>
	public static void RotateUpdate(GameObject target, Hashtable args)
	{
		bool local = args["islocal"] is bool b && b;
		turn(target, local, euler(target, local), (Vector3)args["rotation"], Time.deltaTime / (args["time"] is float f && f > 0 ? f : 1f));
	}

	/// <summary>The full-screen fade object (a GUITexture), made once and given the texture.</summary>
	public static GameObject CameraFadeAdd(Texture2D texture, int depth)
	{
		if (s_Fade == null)
		{
			s_Fade = new GameObject("iTween Camera Fade");
			GUITexture g = s_Fade.AddComponent<GUITexture>();
			g.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
			g.color = new Color(0, 0, 0, 0);
		}
		s_Fade.GetComponent<GUITexture>().texture = texture;
		return s_Fade;
	}

	static void fade(float from, float to, float time)
	{
		iTween t = s_Fade.GetComponent<iTween>() ?? s_Fade.AddComponent<iTween>();
		t.m_Fade = true; t.m_From = new Vector3(from, 0, 0); t.m_To = new Vector3(to, 0, 0); t.m_Time = time; t.m_Elapsed = 0;
		t.apply(time > 0 ? 0 : 1);
	}
	static float alpha { get { return s_Fade.GetComponent<GUITexture>().color.a; } }
	/// <summary>Sets the fade to that alpha, returning to the current one over the time (if any).</summary>
	public static void CameraFadeFrom(float amount, float time) { if (s_Fade != null) fade(amount, time > 0 ? alpha : amount, time); }
	/// <summary>Fades from the current alpha to that one over the time.</summary>
	public static void CameraFadeTo(float amount, float time) { if (s_Fade != null) fade(alpha, amount, time); }

	void Update()
	{
		m_Elapsed += Time.deltaTime;
		apply(m_Time > 0 ? Mathf.Clamp01(m_Elapsed / m_Time) : 1f);
	}

	void apply(float k)
	{
		if (m_Fade)
		{
			GUITexture g = GetComponent<GUITexture>();
			g.color = new Color(g.color.r, g.color.g, g.color.b, m_From.x + (m_To.x - m_From.x) * k);
			return;
		}
		turn(gameObject, m_Local, m_From, m_To, k);
		if (k >= 1)
		{
			Destroy(this);
			if (m_OnComplete != null) gameObject.SendMessage(m_OnComplete, SendMessageOptions.DontRequireReceiver);
		}
	}
}
