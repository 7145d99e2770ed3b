/*
 * Labels the pointed-at networked object, beside the cursor, with its IDs, prefix and ownership.
 */
using UnityEngine;


[RequireComponent(typeof(InputToEvent))]
public class PointedAtGameObjectInfo : MonoBehaviour
{
    public PointedAtGameObjectInfo()
    {
    }

    void OnGUI()
    {
        if (InputToEvent.goPointedAt != null)
        {
            PhotonView view = InputToEvent.goPointedAt.GetPhotonView();
            if (view != null)
            {
                // GUI y runs top-down but mouse y bottom-up, hence Screen.height minus it.
                GUI.Label(new Rect(Input.mousePosition.x + 5, Screen.height - Input.mousePosition.y - 15, 300, 30), string.Format("ViewID {0} InstID {1} Lvl {2} {3}", view.viewID, view.instantiationId, view.prefix, view.isSceneView ? "scene" : view.isMine ? "mine" : "remote"));
            }
        }
    }
}
