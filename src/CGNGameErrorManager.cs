/*
 * Sends error-manager messages to the Unity console by severity, with exceptions logged as errors,
 * and has reports written to a file by the base class.
 */
using UnityEngine;

public class CGNGameErrorManager : TALDELOR.CLHSErrorManager
{
	override protected void _ShowMessage( EType type, string msg ) {
		switch ( type ) {
			case EType.MSG_DEBUG:
			case EType.MSG_NORMAL:
				Debug.Log( msg );
				break;

			case EType.MSG_WARNING:
				Debug.LogWarning( msg );
				break;

			case EType.MSG_ERROR:
				Debug.LogError( msg );
				break;

			case EType.MSG_EXCEPTION:
				Debug.LogError( msg );
				break;
		}
	}

	override public void ReportMessage() {
		ReportMessageToFile();
	}
}
