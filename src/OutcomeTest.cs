using UnityEngine;

/// <summary>
/// Connects to server and immediately runs outcome test.
/// </summary>
public class OutcomeTest : MonoBehaviour
{
    /// <summary>
    /// Which server to connect to.
    /// </summary>
    public EnvironmentConfig.Environment environment = EnvironmentConfig.Environment.Dev;

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        // The environment is set up before the command is created, so the command runs against the
        // selected server.
        Bootstrap.Init(environment);
        OutcomeTestCommand.Create(null).Run();
    }
}
