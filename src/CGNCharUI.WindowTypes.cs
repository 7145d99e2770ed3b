/*
 * Lists the character UI's window kinds, -1 for none and the rest numbered from 0, plus a
 * parameterless callback type for showing UI.
 */
using System;
using TALDELOR;
using UnityEngine;

public partial class CGNCharUI : IDisposable
{
    #region Window
    public enum EWindowType
    {
        WINDOW_NONE = -1,

        WINDOW_EQUIP = 0,
        WINDOW_UPGRADE,
        WINDOW_STORE,
        WINDOW_SPECIAL,
        WINDOW_SKILL,
    }
    #endregion

    #region ShowUI
    public delegate void ShowUIFuncType();
    #endregion
}
