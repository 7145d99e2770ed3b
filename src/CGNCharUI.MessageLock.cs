/*
 * Declares the callback type that reports a ranking player with an int block value.
 */
using System;
using TALDELOR;
using UnityEngine;

public partial class CGNCharUI : IDisposable
{
    #region MessageLock
    public delegate void OnCheckMessageBlock
    (CGNRankingPlayer player, int block);
    #endregion
}
