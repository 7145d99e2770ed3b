/*
 * On click, removes this networked object through PhotonNetwork.Destroy or, when DestroyByRpc is
 * set, through a buffered RPC that each client runs locally.
 */
using UnityEngine;


/// <summary>
/// Destroy a GameObject (e.g. prefab instance) by mouse click.
/// </summary>
[RequireComponent(typeof(PhotonView))]
public class OnClickDestroy : Photon.MonoBehaviour
{
    public bool DestroyByRpc;


    void OnClick()
    {
        if (!this.DestroyByRpc)
        {
            PhotonNetwork.Destroy(this.gameObject);
        }
        else
        {
            photonView.RPC("DestroyRpc", PhotonTargets.AllBuffered);
        }
    }


    [RPC]
    public void DestroyRpc()
    {
        Destroy(this.gameObject);
        // The view ID is released so it can be allocated again.
        PhotonNetwork.UnAllocateViewID(this.photonView.viewID);
    }
}
