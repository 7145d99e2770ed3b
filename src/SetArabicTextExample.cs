/*
 * Displays the raw text above its ArabicFixer output on the GUIText, for comparison.
 */
using UnityEngine;
using ArabicSupport;
 
public class SetArabicTextExample : MonoBehaviour {
 
public string text;
 
void Start() {
 
guiText.text = "This sentence (wrong display):\n" + text + "\n\nWill appear correctly as:\n" + ArabicFixer.Fix(text,false,false);
 
}
 
 
void Update() {
 
}
}
