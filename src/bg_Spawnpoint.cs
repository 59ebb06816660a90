/*
 * Each spawn point registers itself with the main menu on Start, draws a team-coloured marker in
 * the editor, and reports whether its area is free for spawning.
 */
using UnityEngine;

public class bg_Spawnpoint : MonoBehaviour
{
    public BG_TEAM_NAMES m_Team;
    public float r = 5f;

	private void Start()
	{
        photon_mainmenu.Instance.AddSpawnPoint(this);
	}

	private void OnDrawGizmos()
	{
        
        if (m_Team == BG_TEAM_NAMES.TEAM_A)
        {
            Gizmos.color = Color.cyan;
        }
        else
        {
            Gizmos.color = Color.magenta;
        }

        

        Gizmos.DrawSphere(transform.position + Vector3.up, 1f);
        Gizmos.color = Color.blue;
        // A line four units along forward shows which way the point faces.
        Gizmos.DrawLine(transform.position, transform.position + transform.forward * 4);
    }

    /// <summary>
    /// Check if anyone is touching this point
    /// </summary>
    /// <returns></returns>
    public bool CanSpawn()
    {
        if (transform != null)
        {
            // Any collider within radius r tagged Player or Enemy blocks the point; with r at 5,
            // someone 4 units away makes this return false.
            Collider[] hitColliders = Physics.OverlapSphere(transform.position, r);
            foreach (var collider in hitColliders)
            {
                if (collider.tag == "Player" || collider.tag == "Enemy")
                {
                    return false;
                }


            }
            return true;
        }
        else
        {
            return false;
        }
    }
}
