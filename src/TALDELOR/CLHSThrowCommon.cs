/*
 * Exception type for critical errors. Set takes any exception, records its message and stack trace
 * in static fields, and flags that one occurred. It then shows the text through the error manager
 * and asks that manager to report.
 */
using System;
using UnityEngine;

/*
 * Throw when the game got a critical error.
 */
namespace TALDELOR
{
 public class CLHSThrowCommon : Exception
 {
  public static bool s_ExceptionThrowed;
  public static string s_ExceptionMessage = string.Empty;
  public CLHSThrowCommon ( string msg )
   : base ( msg )
  {
  }

  public static void Set ( Exception excep )
  {
   s_ExceptionThrowed = true;
   s_ExceptionMessage = excep.Message + "\r\n" + excep.StackTrace;
   CLHSErrorManager.ShowMessage ( CLHSErrorManager.EType.MSG_EXCEPTION, s_ExceptionMessage );
   CLHSErrorManager.s_ErrorManager.ReportMessage ();
  }
 }
}
