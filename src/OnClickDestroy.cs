/*
 * Removes its networked object on click, either directly or, when DestroyByRpc is set, by a
 * buffered RPC that each client runs.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class OnClickDestroy : Photon.MonoBehaviour
{
    public bool DestroyByRpc;


    private void OnClick()
    {
        if (this.DestroyByRpc == false)
        {
            PhotonNetwork.Destroy(this.gameObject);
            return;
        }

        this.photonView.RPC("DestroyRpc", PhotonTargets.AllBuffered);
    }

    [RPC]
    public void DestroyRpc()
    {
        Destroy(this.gameObject);
        // Frees the view ID so it can be allocated again.
        PhotonNetwork.UnAllocateViewID(this.photonView.viewID);
    }
}
