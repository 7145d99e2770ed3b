// Stand-in for the ArabicSupport plugin (not on NuGet): joins Arabic letters into presentation forms and lays a line out left to right.
using System.Collections.Generic;
using System.Text;

namespace ArabicSupport
{
	public class ArabicFixer
	{
		// Letter, its isolated presentation form, number of forms: 1 isolated only, 2 isolated/final (joins the letter before only),
		// 4 isolated/final/initial/medial. The forms follow each other in that order (Presentation Forms-A and -B).
		static readonly int[] s_Table =
		{
			0x621, 0xFE80, 1, 0x622, 0xFE81, 2, 0x623, 0xFE83, 2, 0x624, 0xFE85, 2, 0x625, 0xFE87, 2, 0x626, 0xFE89, 4, 0x627, 0xFE8D, 2,
			0x628, 0xFE8F, 4, 0x629, 0xFE93, 2, 0x62A, 0xFE95, 4, 0x62B, 0xFE99, 4, 0x62C, 0xFE9D, 4, 0x62D, 0xFEA1, 4, 0x62E, 0xFEA5, 4,
			0x62F, 0xFEA9, 2, 0x630, 0xFEAB, 2, 0x631, 0xFEAD, 2, 0x632, 0xFEAF, 2, 0x633, 0xFEB1, 4, 0x634, 0xFEB5, 4, 0x635, 0xFEB9, 4,
			0x636, 0xFEBD, 4, 0x637, 0xFEC1, 4, 0x638, 0xFEC5, 4, 0x639, 0xFEC9, 4, 0x63A, 0xFECD, 4, 0x641, 0xFED1, 4, 0x642, 0xFED5, 4,
			0x643, 0xFED9, 4, 0x644, 0xFEDD, 4, 0x645, 0xFEE1, 4, 0x646, 0xFEE5, 4, 0x647, 0xFEE9, 4, 0x648, 0xFEED, 2, 0x649, 0xFEEF, 2,
			0x64A, 0xFEF1, 4, 0x67E, 0xFB56, 4, 0x686, 0xFB7A, 4, 0x698, 0xFB8A, 2, 0x6A9, 0xFB8E, 4, 0x6AF, 0xFB92, 4, 0x6CC, 0xFBFC, 4,
		};
		const char c_Lam = '\u0644', c_Tatweel = '\u0640';
		const string c_Alefs = "\u0622\u0623\u0625\u0627";	// lam + these: ligatures from U+FEF5, two forms each (isolated, final)
		const string c_Neutrals = " .,:;/-+_'&#";
		const string c_Mirrored = "()[]{}<>";
		static readonly Dictionary<char, int> s_Index = new Dictionary<char, int>();

		static ArabicFixer()
		{
			for (int i = 0; i < s_Table.Length; i += 3)
				s_Index[(char)s_Table[i]] = i;
		}

		/// Each line on its own; a line without Arabic letters is left as it is.
		public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
		{
			if (string.IsNullOrEmpty(str))
				return str;
			var lines = str.Split('\n');
			for (int i = 0; i < lines.Length; ++i)
			{
				string line = lines[i], cr = line.EndsWith("\r") ? "\r" : string.Empty;
				lines[i] = FixLine(line.Substring(0, line.Length - cr.Length), showTashkeel, useHinduNumbers) + cr;
			}
			return string.Join("\n", lines);
		}

		static string FixLine(string line, bool showTashkeel, bool useHinduNumbers)
		{
			bool arabic = false;
			var sb = new StringBuilder();
			foreach (char ch in line)
			{
				arabic |= s_Index.ContainsKey(ch);
				if (!showTashkeel && IsTashkeel(ch))
					continue;
				sb.Append(useHinduNumbers && ch >= '0' && ch <= '9' ? (char)(ch - '0' + 0x660) : ch);
			}
			if (!arabic)
				return line;
			string s = sb.ToString();

			// Contextual forms: a letter joins the one before if that one joins forward, and the one after if both allow it.
			sb.Clear();
			for (int i = 0; i < s.Length; ++i)
			{
				int k;
				if (!s_Index.TryGetValue(s[i], out k))
				{
					sb.Append(s[i]);
					continue;
				}
				int prev = Neighbour(s, i, -1), next = Neighbour(s, i, 1);
				bool joinprev = prev >= 0 && JoinsForward(s[prev]);
				if (s[i] == c_Lam && next >= 0 && c_Alefs.IndexOf(s[next]) >= 0)
				{
					sb.Append((char)(0xFEF5 + 2 * c_Alefs.IndexOf(s[next]) + (joinprev ? 1 : 0)));
					sb.Append(s, i + 1, next - i - 1);
					i = next;
					continue;
				}
				int forms = s_Table[k + 2];
				bool joinnext = forms == 4 && next >= 0 && (s[next] == c_Tatweel || (s_Index.ContainsKey(s[next]) && s_Table[s_Index[s[next]] + 2] > 1));
				int form = forms == 1 ? 0 : forms == 2 ? (joinprev ? 1 : 0) : (joinprev ? 1 : 0) + (joinnext ? 2 : 0);
				sb.Append((char)(s_Table[k + 1] + form));
			}
			s = sb.ToString();

			// Left-to-right order: letters with their marks reversed, runs of Latin letters and digits kept as they read, brackets mirrored.
			var tokens = new List<string>();
			for (int i = 0; i < s.Length;)
			{
				int j = i + 1;
				if (IsLtr(s[i]))
				{
					for (int end = j; ; ++j)
					{
						if (j < s.Length && IsLtr(s[j]))
							end = j + 1;
						else if (j >= s.Length || c_Neutrals.IndexOf(s[j]) < 0)
						{
							j = end;
							break;
						}
					}
				}
				else
				{
					while (j < s.Length && IsTashkeel(s[j]))
						++j;
				}
				string token = s.Substring(i, j - i);
				int m = c_Mirrored.IndexOf(token[0]);
				tokens.Add(m >= 0 && token.Length == 1 ? c_Mirrored[m ^ 1].ToString() : token);
				i = j;
			}
			tokens.Reverse();
			return string.Concat(tokens);
		}

		static bool IsTashkeel(char ch)
		{
			return (ch >= '\u064B' && ch <= '\u0655') || ch == '\u0670';
		}

		static bool JoinsForward(char ch)
		{
			int k;
			return ch == c_Tatweel || (s_Index.TryGetValue(ch, out k) && s_Table[k + 2] == 4);
		}

		static bool IsLtr(char ch)
		{
			bool arabicblock = (ch >= '\u0600' && ch <= '\u06FF') || (ch >= '\uFB50' && ch <= '\uFDFF') || (ch >= '\uFE70' && ch <= '\uFEFF');
			return ch == '%' || char.IsDigit(ch) || (char.IsLetter(ch) && !arabicblock);
		}

		/// The nearest index in that direction that is not a mark, or -1.
		static int Neighbour(string s, int i, int dir)
		{
			for (i += dir; i >= 0 && i < s.Length; i += dir)
				if (!IsTashkeel(s[i]))
					return i;
			return -1;
		}
	}
}
