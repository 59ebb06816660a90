/*
 * Draws an OnGUI overlay, also in edit mode, with the assigned skin. It shows a mm:ss timer label
 * once a match has started and an empty box before that, and both rects pass through
 * BRASANIA_HELPERS.SCALE.
 */
using UnityEngine;

[System.Serializable]
public class BRASANIA_Button
{
    public Rect Position;
    public string Label;
    public BRASANIA_ButtonType ButtonType;
    public string Value;
}

[ExecuteInEditMode]
public class BRASANIA_ONGUI_TESTER : MonoBehaviour
{
    public GUISkin m_Skin;

    public bool m_StartedMatch;

    public Rect m_TimerPos;

    public BRASANIA_Button[] m_Buttons;

    public Rect m_BoxPos;

    void Start ()
    {
        
    }
	
    void Update ()
    {
        
    }

    void OnGUI ()
    {

        GUI.skin = m_Skin;

        if (m_StartedMatch) {

            float stopwatch = Time.time;
            // Time.time counts seconds since startup, so 125.7 s gives 5 seconds and 2 minutes,
            // shown as "02:05"; minutes wrap after an hour.
            int seconds = Mathf.FloorToInt (stopwatch % 60);
            int minutes = Mathf.FloorToInt ((stopwatch / 60) % 60);
            string timerS = string.Format ("{0:00}:{1:00}", minutes, seconds);
            GUI.Label (BRASANIA_HELPERS.SCALE (m_TimerPos), timerS);

        } else {
            GUILayout.BeginArea (BRASANIA_HELPERS.SCALE (m_BoxPos), string.Empty, "box");
            GUILayout.EndArea ();
        }
    }
}
