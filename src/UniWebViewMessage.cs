using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Defines the event of an url requested by loaded web page with "uniwebview" scheme.
/// This could be the way to pass message from HTML page to Unity3D app. 
/// UniWebView will fire a callback function on <c>UniWebView.OnMessageReceived</c> delegate with 
/// an instance of <c>UniWebViewMessage</c>. To pass message via this way, you need to create the 
/// url with <c>UniWebView.CreateMessageUrl</c> static function.
/// From the JavaScript side, "location.href" could be used to produce the url.
/// </summary>
public struct UniWebViewMessage {
	/// <summary>
	/// The raw message received, which is the full url.
	/// </summary>
	/// <value>The raw message.</value>
	public string rawMessage { get; private set; }
	
	/// <summary>
	/// The scheme of the received url.
	/// It should be "uniwebview" for the purpose of UniWebView.
	/// </summary>
	/// <value>The scheme.</value>
	public string scheme { get; private set; }
	
	/// <summary>
	/// The path of the received url, which is the message host component in the url.
	/// It will contains the first component only. 
	/// For example, if the url is "uniwebview://abc/def/hij", the path will be "abc".
	/// </summary>
	/// <value>The path.</value>
	public string path { get; private set; }
	
	/// <summary>
	/// The arguments of the message, which should be sent as the format of query string.
	/// E.G. For "uniwebview://action?foo=bar&baz=name", the foo and baz can be found in the <c>args</c>
	/// (args["foo"], args["baz"]).
	/// </summary>
	/// <value>The arguments of the message.</value>
	public Dictionary<string, string> args { get; private set; }

	public UniWebViewMessage(string rawMessage) : this() {
		this.rawMessage = rawMessage;

		string[] fragment = rawMessage.Split(new string[] { "://" }, System.StringSplitOptions.None);
		if (fragment.Length >= 2) {
			scheme = fragment[0];
			string leftPart = string.Empty;
			for (int i = 1; i < fragment.Length; i++) {
				leftPart += fragment[i];
			}
			string[] messageAndArgs = leftPart.Split('?');
			// Path keeps only the first component before the first '?' and any '/'. Text after a second
			// '?' is dropped.
			path = messageAndArgs[0].Split('/')[0];
			args = new Dictionary<string, string>();
			if (messageAndArgs.Length > 1) {
				string[] argList = messageAndArgs[1].Split('&');
				foreach (string arg in argList) {
					// A pair without '=' is skipped. With several '=' only the text up to the
					// second one is kept. A repeated key keeps its last value, and keys are not
					// unescaped.
					string[] keyValue = arg.Split('=');
					if (keyValue.Length > 1) {
						args[keyValue[0]] = WWW.UnEscapeURL(keyValue[1]);
					}
				}
			}
		} else {
			// On this path scheme, path and args stay null.
			Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
		}
	}
}
