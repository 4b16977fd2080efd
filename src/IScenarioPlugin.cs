using System;

/// <summary>
/// Native scenario store, as ScenarioManager uses it.
/// </summary>
public interface IScenarioPlugin
{
	void Init(string scenarioFilePath, string embeddedScenarioFilePath, string language);

	void updateScenario(int scenarioId, Action<string> successAction, Action<string> errorAction);

	void writeScenario(string scenarioFilePath, Action<string> successAction, Action<string> errorAction);
}
