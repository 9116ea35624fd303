/*
 * Checks how ErrorDialogLogic picks a dialog for a failed request, using an XML config written to
 * a fresh temporary resources folder. The constructor writes the config and points
 * EngineHost.resourcesPath at the folder. Each test calls GetErrorDialogConfig with a request
 * built by Failed, a context name and the actions the caller can offer. Dispose restores the path
 * and deletes the folder. The last test reads the app config's retry times under a culture that
 * writes decimals with a comma.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using Baseball.DAO.Results;
using UnityEngine;
using Xunit;

/// <summary>Which error dialog a failed request gets: filters in order, the last match decides, buttons must fit.</summary>
public class ErrorDialogTests : IDisposable
{
    /// <summary>
    /// The first config takes any request except a GetSessionRequest with server error 1003 or
    /// 1004. The second takes only contexts starting with FrontEnd whose transport error is not
    /// NoNetwork, and it offers only Restart.
    /// </summary>
    const string Config = @"<errorDialogConfig><requests>
  <request>
    <filters><include/><exlude type=""GetSessionRequest"" serverError=""list:1003,1004""/></filters>
    <dialog><mainText>Error</mainText><subText>#{request.errorMessage}</subText>
      <buttons><button action=""Retry"" label=""Retry""/><button action=""Close"" label=""Close""/></buttons></dialog>
  </request>
  <request>
    <filters><include context=""regex:^FrontEnd"" transportError=""!NoNetwork""/></filters>
    <dialog><mainText>Sign-in</mainText><subText>#{request.error.code}</subText>
      <buttons><button action=""Restart"" label=""Restart""/></buttons></dialog>
  </request>
</requests></errorDialogConfig>";

    /// <summary>
    /// A new folder for each test instance, so runs don't share a config file.
    /// </summary>
    readonly string root = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Saved so that Dispose can put back whatever path was set before the test.
    /// </summary>
    readonly string previous = EngineHost.resourcesPath;

    public ErrorDialogTests()
    {
        Directory.CreateDirectory(Path.Combine(root, "Config"));
        // The config must sit at Config/errorDialogConfig.xml under the resources path for the
        // logic to find it.
        File.WriteAllText(Path.Combine(root, "Config", "errorDialogConfig.xml"), Config);
        EngineHost.resourcesPath = root;
    }

    public void Dispose()
    {
        EngineHost.resourcesPath = previous;
        Directory.Delete(root, true);
    }

    static T Failed<T>(int code, string message) where T : Request, new()
    {
        return new T { error = new ErrorResult { code = code, message = message, type = "Test" } };
    }

    /// <summary>
    /// Every action the configs use, so that buttons never rule out a config.
    /// </summary>
    static readonly List<ErrorDialogAction> All = new List<ErrorDialogAction> { ErrorDialogAction.Retry, ErrorDialogAction.Close, ErrorDialogAction.Restart };

    [Fact]
    public void AnIncludedRequestGetsItsDialogWithTheUsableButtons()
    {
        var dialog = ErrorDialogLogic.GetErrorDialogConfig(Failed<AuthenticateDeviceRequest>(5, "boom"), "FrontEndCommand",
            new List<ErrorDialogAction> { ErrorDialogAction.Close });
        Assert.Equal("Error", dialog.mainText);
        Assert.Equal("boom", dialog.subText);
        // Retry is dropped from the first config's buttons because only Close is usable.
        Assert.Equal(new[] { ErrorDialogAction.Close }, Array.ConvertAll(dialog.buttons, b => b.action));
    }

    [Fact]
    public void ALaterExcludeSkipsToTheNextConfig()
    {
        // Error 1003 excludes the first config, and FrontEndCommand matches the second, whose
        // subText shows the error code.
        var dialog = ErrorDialogLogic.GetErrorDialogConfig(Failed<GetSessionRequest>(1003, "unknown"), "FrontEndCommand", All);
        Assert.Equal("Sign-in", dialog.mainText);
        Assert.Equal("1003", dialog.subText);

        // With 1004 the first config is still excluded, and MainMenuCommand fails the second
        // config's regex, so there is no dialog.
        Assert.Null(ErrorDialogLogic.GetErrorDialogConfig(Failed<GetSessionRequest>(1004, "unknown"), "MainMenuCommand", All));
    }

    [Fact]
    public void AConfigWithNoUsableButtonIsPassedOver()
    {
        // The second config matches, but its only button, Restart, is not usable here.
        Assert.Null(ErrorDialogLogic.GetErrorDialogConfig(Failed<GetSessionRequest>(1003, "unknown"), "FrontEndCommand",
            new List<ErrorDialogAction> { ErrorDialogAction.Close }));
    }

    [Fact]
    public void TheAppConfigsRetryTimesReadAlikeWhereACommaMarksDecimals()
    {
        var culture = CultureInfo.CurrentCulture;
        // Under de-DE a comma marks decimals, so this checks that the comma still splits items and
        // that 0.5 is still read as a half.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var vars = (AppConfigVars)new XmlSerializer(typeof(AppConfigVars)).Deserialize(
                new StringReader("<appConfig><errorAutoRetryTimes>0.5,2</errorAutoRetryTimes></appConfig>"));
            Assert.Equal(new List<float> { 0.5f, 2f }, vars.requestRetryTimes);
            Assert.Equal("0.5,2", vars.autoRetryTimesString);
        }
        finally
        {
            // Restored even when an assertion fails, so later tests run in the culture they
            // started with.
            CultureInfo.CurrentCulture = culture;
        }
    }
}
