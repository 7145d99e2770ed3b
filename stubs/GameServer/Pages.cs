// Stand-in for the game's PHP web service: the notice page (the current notices) and the two terms pages.
using System.Linq;
using System.Net;

namespace GameServer
{
	public sealed partial class WebServer
	{
		string Page(string path)
		{
			switch (path)
			{
			case "/notice/index_android.html":
			case "/notice/index_ios.html":
				return Html("Notice", string.Concat(State.m_Seed["notices"].AsArray().Select(n => "<p>" + WebUtility.HtmlEncode((string)n[1]) + "</p>")));
			case "/clause.html":
				return Html("Terms of service", "<p>" + WebUtility.HtmlEncode((string)State.m_Seed["clause"]) + "</p>");
			case "/clause_user.html":
				return Html("Privacy policy", "<p>" + WebUtility.HtmlEncode((string)State.m_Seed["clauseUser"]) + "</p>");
			}
			return null;
		}

		static string Html(string title, string body) { return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + title + "</title></head><body><h1>" + title + "</h1>" + body + "</body></html>"; }
	}
}
