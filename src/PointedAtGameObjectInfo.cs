using UnityEngine;

/// <summary>Shows the PhotonView info of the object the mouse cursor points at. Useful for debugging.</summary>
[RequireComponent(typeof(InputToEvent))]
public class PointedAtGameObjectInfo : MonoBehaviour
{
    private void OnGUI()
    {
        // Nothing to show unless InputToEvent has an object under the cursor.
        if (InputToEvent.goPointedAt == null)
        {
            return;
        }
        
        // Objects without a PhotonView get no label.
        PhotonView view = InputToEvent.goPointedAt.GetPhotonView();
        if (view == null)
        {
            return;
        }
        
        // Mouse y counts from the bottom and GUI y from the top, so it is flipped; the label sits
        // 5 px right of and 15 px above the cursor.
        GUI.Label(new Rect(Input.mousePosition.x + 5, Screen.height - Input.mousePosition.y - 15, 300, 30), string.Format("ViewID {0} InstID {1} Lvl {2} {3}", view.viewID, view.instantiationId, view.prefix, (view.isSceneView)?"scene":(view.isMine?"mine":"owner: "+view.ownerId)));
    }
}
