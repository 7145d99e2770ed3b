using UnityEngine;


/// <summary>Do manual instantiation and instantiate a prefab, which has a collider. Click this, to spawn prefabs (visually).</summary>
[RequireComponent(typeof(PhotonView))]
public class ManualPhotonViewAllocator : MonoBehaviour
{
    public GameObject Prefab;

    public ManualPhotonViewAllocator()
    {
    }

    public void AllocateManualPhotonView()
    {
        PhotonView photonView = this.gameObject.GetPhotonView();
        if (photonView == null)
        {
            Debug.LogError("Can't do manual instantiation without PhotonView component.");
            return;
        }

        // The ID is allocated locally and sent in a buffered RPC, so every client, including late
        // joiners, instantiates with the same view ID.
        int manualGameObjectGroup = PhotonNetwork.AllocateViewID();
        photonView.RPC("InstantiateRpc", PhotonTargets.AllBuffered, manualGameObjectGroup);
    }

    [RPC]
    public void InstantiateRpc(int viewID)
    {
        // Spawns 5 units above the last input hit. The prefab needs a PhotonView and an
        // OnClickDestroy, since both are used without null checks.
        GameObject go = Instantiate(this.Prefab, InputToEvent.inputHitPos + new Vector3(0, 5, 0), Quaternion.identity) as GameObject;
        go.GetPhotonView().viewID = viewID;

        OnClickDestroy ocd = go.GetComponent<OnClickDestroy>();
        ocd.DestroyByRpc = true;  // this is optional. default is false

        // if you want, you can also set other values (e.g. if player-controlled) at this point.
    }
}
