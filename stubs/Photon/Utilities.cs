// Stand-in for the three PUN utility scripts that src uses: SupportLogging, InputToEvent, PunTeams.
using UnityEngine;

public class SupportLogging : MonoBehaviour
{
	public bool LogTrafficStats;
}

/// <summary>Keeps the object under the mouse pointer, found by a ray from the main camera.</summary>
public class InputToEvent : MonoBehaviour
{
	public static GameObject goPointedAt { get; private set; }

	void Update()
	{
		RaycastHit hit;
		Camera cam = Camera.main;
		goPointedAt = cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity) ? hit.collider.gameObject : null;
	}
}

public class PunTeams : MonoBehaviour
{
	public enum Team : byte { none, red, blue }
}
