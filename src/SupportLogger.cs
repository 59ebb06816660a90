using UnityEngine;

/// <summary>
/// This small script creates a persistent PunSupportLogger object with a SupportLogging component, if the scene has none yet.
/// </summary>
public class SupportLogger : MonoBehaviour
{
    /// <summary>
    /// Passed on to the SupportLogging component.
    /// </summary>
    public bool LogTrafficStats = true;


    public void Start()
    {
        // Looked up by name, so one persistent logger serves every scene that holds this script.
        GameObject logger = GameObject.Find("PunSupportLogger");

        // create the logger only if it doesn't exist in the scene yet
        if (logger == null)
        {
            logger = new GameObject("PunSupportLogger");
            // Without this, a scene load would remove the logger.
            DontDestroyOnLoad(logger); // don't destroy logger on scene changes

            SupportLogging sl = logger.AddComponent<SupportLogging>();
            // The flag is copied only when the logger is created; later instances do not change
            // it.
            sl.LogTrafficStats = this.LogTrafficStats;
        }
    }
}
