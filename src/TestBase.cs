using UnityEngine;

public class TestBase : Photon.MonoBehaviour
{
    public bool         AutoConnect;
    public int          GuiSpace;

    private bool        ConnectInUpdate = true;

    public TestBase()
    {
    }

    public virtual void Start()
    {
        // With the lobby skipped, OnConnectedToMaster is where matchmaking starts.
        PhotonNetwork.autoJoinLobby = false;
    }

    void Update()
    {
        // The flag is cleared first, so the connect is issued only once, on the first Update with
        // AutoConnect set.
        if (ConnectInUpdate && AutoConnect )
        {
            ConnectInUpdate = false;
            PhotonNetwork.ConnectUsingSettings("1");
        }
    }

    // below, we implement some callbacks of PUN
    // you can find PUN's callbacks in the class PunBehaviour or in enum PhotonNetworkingMessage

    public virtual void OnConnectedToMaster()
    {
        // when AutoJoinLobby is off, this method gets called when PUN is ready for matchmaking
        // this demo needs a ready matchmaking system, so we can auto connect
	    PhotonNetwork.JoinRandomRoom();
    }

    public virtual void OnPhotonRandomJoinFailed()
    {
        // Creates an unnamed, visible, open room for up to 4 players, letting the server choose
        // the name.
        PhotonNetwork.CreateRoom(null, true, true, 4);
    }
}
