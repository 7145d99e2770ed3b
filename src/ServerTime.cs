/*
 * Shows, in a top-centred strip, server time minus local TickCount in milliseconds, with a button
 * requesting a fresh server timestamp.
 */
using UnityEngine;
using System;

public class ServerTime : MonoBehaviour
{
    public ServerTime()
    {
    }

    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(Screen.width / 2 - 100, 0,200, 30));
        GUILayout.Label(string.Format("Time Offset: {0}", PhotonNetwork.networkingPeer.ServerTimeInMilliSeconds - Environment.TickCount));
        if (GUILayout.Button("fetch"))
        {
            PhotonNetwork.FetchServerTimestamp();
        }
        GUILayout.EndArea();
    }
}
