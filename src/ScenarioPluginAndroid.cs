/*
 * Implements IScenarioPlugin by forwarding each call to static methods of one Java class, named by
 * the package and class constants passed to the base constructor. Init is a plain call; the two
 * async methods also hand over their success and error callbacks.
 */
using System;

public class ScenarioPluginAndroid : PluginAndroid, IScenarioPlugin
{
    private const string JavaPackageName = "com.syvelix.bravavo.unityInterfaces";
    private const string JavaClassName = "ScenarioPluginUnityInterface";

    public ScenarioPluginAndroid()
        : base(JavaPackageName, JavaClassName)
    {
    }

    public void Init(string scenarioFilePath, string embeddedScenarioFilePath, string language)
    {
        CallStaticMethod("init", scenarioFilePath, embeddedScenarioFilePath, language);
    }

    public void updateScenario(int scenarioId, Action<string> successAction, Action<string> errorAction)
    {
        // The callbacks come before the method's own arguments in this call, while the interface
        // signature lists them after the argument.
        CallAsyncStaticMethod("updateScenario", successAction, errorAction, scenarioId);   
    }

    public void writeScenario(string scenarioFilePath, Action<string> successAction, Action<string> errorAction)
    {
        CallAsyncStaticMethod("writeScenario", successAction, errorAction, scenarioFilePath);
    }
}
