using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Runs the start program as its own process with a fresh PlayerPrefs folder (the game's managers are
/// statics with once-only init guards), feeds it a script of typed commands and returns what it printed.
/// </summary>
public static class HostRun
{
    /// <summary>A fresh PlayerPrefs folder, preset with the given playerprefs.json content when there is one.</summary>
    public static string NewDataDir(string prefs = null)
    {
        var dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        if (prefs != null)
        {
            File.WriteAllText(Path.Combine(dir, "playerprefs.json"), prefs);
        }
        return dir;
    }

    public static string Run(string script, string dataDir = null, IDictionary<string, string> env = null)
    {
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        info.Environment["GAME_DATA_DIR"] = dataDir ?? NewDataDir();
        info.Environment["GAME_SEED"] = "1";
        if (env != null)
        {
            foreach (var pair in env)
            {
                info.Environment[pair.Key] = pair.Value;
            }
        }
        using var process = Process.Start(info);
        var error = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEndAsync();
        process.StandardInput.Write(script.Replace("\r", ""));
        process.StandardInput.Close();
        if (!process.WaitForExit(120000))
        {
            process.Kill(true);
        }
        return output.Result + error.Result;
    }
}
