using UnityEngine;

/// <summary>For Windows and Android builds, this script lets you quit an app with Escape or Back.</summary>
public class QuitOnEscapeOrBack : MonoBehaviour
{
    void Update()
    {
        // On Android the Back button also reports as Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
