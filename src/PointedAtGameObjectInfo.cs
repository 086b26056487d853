/*
 * Shows the network view details of the object that InputToEvent reports as pointed at, drawn
 * beside the cursor; no label appears when nothing networked is pointed at.
 */
using UnityEngine;

[RequireComponent(typeof(InputToEvent))]
public class PointedAtGameObjectInfo : MonoBehaviour
{
    private void OnGUI()
    {
        GameObject go = InputToEvent.goPointedAt;
        if (go == null)
        {
            // empty
        }
        else
        {
            PhotonView pv = go.GetPhotonView();
            if (pv == null)
            {
                // not a networked GO
            }
            else
            {
                // GUI rows run top-down while mouse y runs bottom-up, hence Screen.height minus y.
                GUI.Label(new Rect(Input.mousePosition.x + 5, Screen.height - Input.mousePosition.y - 15, 300, 30), string.Format("ViewID {0} InstID {1} Lvl {2} {3}", pv.viewID, pv.instantiationId, pv.prefix, pv.isSceneView ? "scene" : pv.isMine ? "mine" : "remote"));
            }
        }
    }
}
