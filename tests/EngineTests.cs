// The engine's rules the game's own code rests on: lookups see only active objects, a copy of a view is a whole
// tree of its own, and a nested coroutine resumes after WaitForSeconds by game time.
using System.Collections;
using System.IO;
using TALDELOR;
using UnityEngine;
using Xunit;

public class EngineTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so this setup runs again before every fact, with
	/// a folder under the system temp path.
	/// </summary>
	public EngineTests() { EngineLoop.Setup(GameHost.FindRoot(), Path.Combine(Path.GetTempPath(), "enginetests")); }

	[Fact]
	public void SceneLookupsFindOnlyActiveObjects()
	{
		GameObject panel = new GameObject("OptionPanel");
		panel.AddComponent<UIPanel>();
		Assert.NotNull(CLHSUIComponent<UIPanel>.CreateUIComponent(null, "OptionPanel", true));
		// Deactivating the only object of that name turns the same lookup from a component into
		// null, though the object still exists.
		panel.SetActive(false);
		Assert.Null(CLHSUIComponent<UIPanel>.CreateUIComponent(null, "OptionPanel", true));
	}

	[Fact]
	public void AnInstantiatedViewIsAWholeTreeOfItsOwn()
	{
		GameObject prefab = CLHSUtilFuncs.LoadResource<GameObject>("GUI/CharInitSettingPanel");
		GameObject copy = (GameObject)Object.Instantiate(prefab);
		UILabel inCopy = CLHSUIComponent<UILabel>.CreateUIComponent(copy, "BackNumber1Label").m_Component;
		UILabel inPrefab = CLHSUIComponent<UILabel>.CreateUIComponent(prefab, "BackNumber1Label").m_Component;
		// Separate label objects, and a toggle whose root is the copy's own transform, show the
		// clone shares no nodes with the prefab.
		Assert.NotSame(inPrefab, inCopy);
		Assert.Same(copy.transform, CLHSUIComponent<UIToggle>.CreateUIComponent(copy, "FemaleCheck").m_GameObject.transform.root);
		inCopy.text = "7";
		Assert.NotEqual("7", inPrefab.text);
	}

	static IEnumerator WaitOneSecond() { yield return new WaitForSeconds(1f); }

	[Fact]
	public void ANestedCoroutineResumesAfterWaitForSecondsOfGameTime()
	{
		CLHSFrameworkBase.s_MasterBehaviour = new GameObject("Master").AddComponent<GNOptionNGUIEvent>();
		int before = CLHSFrameworkBase.s_NumRunningCoroutines;
		CLHSFrameworkBase.s_MasterBehaviour.StartCoroutine(CLHSFrameworkBase.FrameworkCoroutine(WaitOneSecond(), true));
		// After 0.9 s of game time the one-second wait is still pending, so one extra coroutine
		// counts as running; 0.2 s more makes 1.1 s, and it has ended.
		EngineLoop.RunSeconds(0.9f);
		Assert.Equal(before + 1, CLHSFrameworkBase.s_NumRunningCoroutines);
		EngineLoop.RunSeconds(0.2f);
		Assert.Equal(before, CLHSFrameworkBase.s_NumRunningCoroutines);
	}
}
