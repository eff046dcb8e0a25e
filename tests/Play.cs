using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the scene that the start builds, with a save folder of its own.
public abstract class Play : IDisposable
{
    /// <summary>
    /// A fresh folder for every test instance, so no test reads a save that another test wrote.
    /// </summary>
    readonly string save = Path.Combine(Path.GetTempPath(), "farm-test-" + Guid.NewGuid().ToString("N"));
    protected Game game;

    /// <summary>
    /// This variable is process-wide, which is why test parallelization is turned off for the
    /// assembly.
    /// </summary>
    protected Play() => Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", save);

    public void Dispose()
    {
        // The folder exists only if the game saved something, and the delete is recursive.
        if (Directory.Exists(save)) Directory.Delete(save, true);
    }

    protected Game Start(params string[] args) => game = new Game(args);

    /// <summary>
    /// Replies are joined in command order, so callers can search one string for a refusal.
    /// </summary>
    protected string Do(params string[] commands) => string.Concat(commands.Select(c => game.Run(c)));

    protected GameObject Get(string name) => game.Find(name);

    protected T Get<T>(string name) => Get(name).GetComponent<T>();

    protected bool Shown(string name) => Get(name).activeInHierarchy;

    protected string Popup => Shown("Popup") ? Get<Text>("PopupText").text : null;

    protected static PlayerTrailer Trailer(TraktorInstrumentType type) => PlayerData.instance.playerTrailers.First(t => t.type == type);

    /// <summary>
    /// The plug button is clicked while the tractor stays in the trailer's zone.
    /// </summary>
    protected void Hitch(string trailer) => Do("goto " + trailer, "stay " + trailer + "/TrailerZone", "click PlugButton");

    protected void Buy(string trailer, string item)
    {
        Hitch(trailer);
        Do("enter Shop", "click Buy" + item, "exit Shop", "wait 2.1");
    }

    // Runs the commands and returns what the game logged meanwhile.
    protected string Logged(params string[] commands)
    {
        var log = new StringWriter();
        TextWriter stderr = Console.Error;
        // Restored in finally, so a command that throws still leaves later tests writing to the
        // real error stream.
        Console.SetError(log);
        try { Do(commands); }
        finally { Console.SetError(stderr); }
        return log.ToString();
    }

    // Lets the popup fade, so that the next one can show.
    protected void ClearPopup() => Do("wait 4.1");
}
