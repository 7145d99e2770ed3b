/*
 * Once at start, shows the inspector text reshaped by ArabicFixer on the attached GUIText.
 */
using UnityEngine;
using ArabicSupport;
 
public class FixGUITextCS : MonoBehaviour {
 
public string text;
public bool tashkeel = true;
public bool hinduNumbers = true;
 
void Start () {
 
guiText.text = ArabicFixer.Fix (text,tashkeel,hinduNumbers);
 
}
 
void Update () { 
 
}
}
