/*
 * Implements IScenarioPlugin with no native code. Init copies the embedded scenario text to the
 * scenario path, ignoring the other two parameters, and both async methods report success with
 * "ok" at once.
 */
using System;
using System.IO;
using System.Text;

public class ScenarioPluginEditor : IScenarioPlugin
{
    public ScenarioPluginEditor()
    {
    }

    public void Init(string scenarioFilePath, string embeddedScenarioFilePath, string language)
    {
        try
        {
            string embeddedContent = LocationProvider.Instance.CurrentContentLocation.EmbeddedScenario.text;
            // new UTF8Encoding(false) writes the text without a byte-order mark.
            File.WriteAllText(scenarioFilePath, embeddedContent, new UTF8Encoding(false));
        }
        catch (Exception e)
        {
            // Failures are only logged, so Init returns normally even when no file was written.
            UnityEngine.Debug.Log("[ScenarioPluginEditor] Error: Could not write " + scenarioFilePath + ". " + e.Message);
        }
    }

    public void updateScenario(int scenarioId, Action<string> successAction, Action<string> errorAction)
    {
        successAction.Fire("ok");
    }

    public void writeScenario(string scenarioFilePath, Action<string> successAction, Action<string> errorAction)
    {
        successAction.Fire("ok");
    }
}
