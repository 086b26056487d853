using UnityEngine;

/// <summary>
/// The prefab spawned for the buffered InstantiateRpc below.
/// </summary>
[RequireComponent(typeof(PhotonView))]
public class ManualPhotonViewAllocator : MonoBehaviour
{
    public GameObject Prefab;

    /// <summary>Creates a new ViewID manually and sends that ID to all users with an RPC.</summary>
    public void AllocateManualPhotonView()
    {
        PhotonView view = this.gameObject.GetPhotonView();
        if (view == null)
        {
            Debug.LogError("Can't do manual instantiation without PhotonView component.");
            return;
        }

        // The ID is taken on this client and sent in the RPC, so every client gives its copy the
        // same ID.
        int newViewId = PhotonNetwork.AllocateViewID();
        // AllBuffered keeps the call on the server, so players who join later also create the
        // object.
        view.RPC("InstantiateRpc", PhotonTargets.AllBuffered, newViewId);
    }

    /// <summary>Instantiate the prefab, but set viewID before OnPhotonSerializeView() is called.</summary>
    [RPC]
    public void InstantiateRpc(int viewID)
    {
        GameObject go = (GameObject) Instantiate(this.Prefab, InputToEvent.inputHitPos + new Vector3(0, 5, 0), Quaternion.identity);
        go.GetPhotonView().viewID = viewID;

        // we find one OnClickDestroy script on the instantiated prefab and change the var value
        OnClickDestroy ocd = go.GetComponent<OnClickDestroy>();
        // The prefab must carry OnClickDestroy. This flag makes its removal go through DestroyRpc.
        ocd.DestroyByRpc = true;
    }
}
