// Runs the program as a player would, in a load context of its own so that each run starts from fresh
// static state, and types commands into it.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameRun : IDisposable
{
	sealed class Context : AssemblyLoadContext
	{
		protected override Assembly Load(AssemblyName name)
		{
			string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
			return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
		}
	}

	readonly Context m_Context = new Context();
	readonly StringWriter m_Out = new StringWriter();
	readonly object m_Host;
	// Delegates, not MethodInfo.Invoke: the game's error log walks its stack and expects no reflection frames there.
	readonly Action<string> m_Execute;
	public readonly string m_UserFolder;

	/// <summary>A new player unless userFolder names an earlier run's; serverUrl names a server already running.</summary>
	public GameRun(string userFolder = null, string serverUrl = null, Action<GameRun> beforeStart = null)
	{
		m_UserFolder = userFolder ?? Path.Combine(Path.GetTempPath(), "gamerun-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", serverUrl);
		Type host = m_Context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "Host.dll")).GetType("GameHost");
		m_Host = Activator.CreateInstance(host, (TextWriter)m_Out);
		if (beforeStart != null)
			beforeStart(this);
		m_Execute = (Action<string>)Delegate.CreateDelegate(typeof(Action<string>), m_Host, "Execute");
		((Action<string>)Delegate.CreateDelegate(typeof(Action<string>), m_Host, "Start"))(m_UserFolder);
	}

	/// <summary>Types the lines and returns what the program printed for them.</summary>
	public string Do(params string[] lines)
	{
		m_Out.GetStringBuilder().Clear();
		foreach (string line in lines)
			m_Execute(line);
		return m_Out.ToString();
	}

	public Type TypeOf(string assembly, string name)
	{
		return m_Context.LoadFromAssemblyName(new AssemblyName(assembly)).GetType(name, true);
	}

	/// <summary>The test's own call into the run: reads (or sets, given a value) a static field.</summary>
	public object Static(string assembly, string type, string field, object value = null)
	{
		const BindingFlags any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
		Type t = TypeOf(assembly, type);
		FieldInfo f = t.GetField(field, any);
		if (f == null)
			return t.GetProperty(field, any).GetValue(null);
		if (value != null)
			f.SetValue(null, value);
		return f.GetValue(null);
	}

	/// <summary>Reads a chain of fields and properties, "a.b.c", from a static of the run.</summary>
	public object Get(string assembly, string type, string path)
	{
		int dot = path.IndexOf('.');
		object first = Static(assembly, type, dot < 0 ? path : path.Substring(0, dot));
		return dot < 0 ? first : Walk(first, path.Substring(dot + 1));
	}

	/// <summary>Reads a chain of fields and properties from the program itself ("m_Server.State...").</summary>
	public object Host(string path) { return Walk(m_Host, path); }

	public static object Walk(object o, string path)
	{
		foreach (string name in path.Split('.'))
		{
			const BindingFlags any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
			Type t = o.GetType();
			FieldInfo f = t.GetField(name, any);
			o = f != null ? f.GetValue(o) : t.GetProperty(name, any).GetValue(o);
		}
		return o;
	}

	public void Dispose()
	{
		((IDisposable)m_Host).Dispose();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
	}
}
