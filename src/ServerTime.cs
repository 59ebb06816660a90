using UnityEngine;

/// <summary>
/// This script shows the offset to the server timestamp on OnGUI though it is only available when logging in to the Photon server
/// </summary>
public class ServerTime : MonoBehaviour
{

    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(Screen.width / 2 - 100, 0, 200, 30));
        // Server clock in milliseconds minus local TickCount; the value only means something once
        // connected.
        GUILayout.Label(string.Format("Time Offset: {0}", PhotonNetwork.networkingPeer.ServerTimeInMilliSeconds - System.Environment.TickCount));
        if (GUILayout.Button("fetch"))
        {
            // Requests a fresh server timestamp.
            PhotonNetwork.FetchServerTimestamp();
        }
        GUILayout.EndArea();
    }
}
