/*
 * When a Player-tagged collider enters this trigger, it reports the loaded level name and the
 * collider's X and Z position as a FallingBug stat.
 */
using UnityEngine;

/// <summary>
///     detects if players falls off
/// </summary>
public class bg_FallingCatcher : MonoBehaviour
{
	private void OnTriggerEnter(Collider _other)
	{
		if (_other.CompareTag("Player"))
		{
			string str = string.Format("posX={0}posZ={1}", _other.transform.position.x, _other.transform.position.z);

			string sendError = string.Format("{0}_at_{1}", Application.loadedLevelName, str);

			bg_GoogleSheetsReader.Instance.SaveStats("FallingBug", sendError);
		}
	}
}
