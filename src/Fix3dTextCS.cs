using UnityEngine;
using ArabicSupport;
 
public class Fix3dTextCS : MonoBehaviour {
 
public string text;	// text input something
public bool tashkeel = true;	// show Tashkeel / inotaion
public bool hinduNumbers = true;	// show Hindu number
 
void Start () {
// Reshapes the Arabic string once at start, so later edits to the text field are not shown.
GetComponent<TextMesh>().text = ArabicFixer.Fix (text,tashkeel,hinduNumbers);
}
 
void Update () {
 
}
 
 
}
