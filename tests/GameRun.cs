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
		host.GetMethod("Start").Invoke(m_Host, new object[] { m_UserFolder });
	}

	/// <summary>Types the lines and returns what the program printed for them.</summary>
	public string Do(params string[] lines)
	{
		m_Out.GetStringBuilder().Clear();
		foreach (string line in lines)
			m_Host.GetType().GetMethod("Execute").Invoke(m_Host, new object[] { line });
		return m_Out.ToString();
	}

	public Type TypeOf(string assembly, string name)
	{
		return m_Context.LoadFromAssemblyName(new AssemblyName(assembly)).GetType(name, true);
	}

	/// <summary>The test's own call into the run: reads or sets a static field.</summary>
	public object Static(string assembly, string type, string field, object value = null)
	{
		FieldInfo f = TypeOf(assembly, type).GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
		if (value != null)
			f.SetValue(null, value);
		return f.GetValue(null);
	}

	public void Dispose()
	{
		((IDisposable)m_Host).Dispose();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
	}
}
