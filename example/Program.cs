// The host's part: loads the game scene, runs the player loop and takes the player's commands,
// one a line from standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using Omen;
using UnityEngine;
using UnityEngine.Advertisements;

// Printed for an unknown command and, through the catch below, for a missing word or a number that
// fails to parse.
const string Usage = "usage: run SECONDS | send EVENT [X Y] | die | score N | pause | resume | remote KEY VALUE | ads off|on | banner | video | reload";

// Building the scene sends Awake and OnEnable to the scripts of its active objects; Start waits
// for the first frame that a run command steps.
GameScene scene = new GameScene();
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    try
    {
        switch (words[0])
        {
            case "run":
                // For example, run 0.5 steps 30 frames of 1/60 s; seconds are rounded to whole
                // frames, so run 0.001 steps none.
                GameScene.Run(float.Parse(words[1]));
                break;
            case "send":
                // A point is sent only when both X and Y are given: "send E 3" has three words and
                // sends null data.
                GameScene.Send(words[1], words.Length < 4 ? null : new Vector3(float.Parse(words[2]), float.Parse(words[3]), 0));
                break;
            case "die":
                scene.HeroDies();
                break;
            case "score":
                UtilityHelper.updateScore(int.Parse(words[1]));
                break;
            case "pause":
            case "resume":
                Engine.Pause(words[0] == "pause");
                break;
            case "remote":
                RemoteSettings.Set(words[1], int.Parse(words[2]));
                break;
            // The when guard reads words[1] inside the try, so a bare "ads" prints usage, and any
            // word other than off or on falls through to default.
            case "ads" when words[1] == "off" || words[1] == "on":
                Advertisement.NoFill = words[1] == "off";
                break;
            case "banner":
                AdsController.SharedInstance.RequestBanner();
                break;
            case "video":
                AdsController.SharedInstance.ShowVideo();
                break;
            case "reload":
                // Only root objects not kept by DontDestroyOnLoad are destroyed, so the Main
                // object's components outlive the reload, and the new scene registers its prefabs
                // again over the old entries.
                Engine.Unload();
                scene = new GameScene();
                break;
            default:
                Console.WriteLine(Usage);
                continue;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine(e is FormatException || e is IndexOutOfRangeException ? Usage : e.Message);
        continue;
    }

    List<Enemy> blocks = GameScene.Active<Enemy>(scene.Enemies);
    IEnumerable<string> panels = new[] { scene.UIContinue, scene.RatePanel, scene.UIGameResult }.Where(p => p.activeSelf).Select(p => p.name);
    GlobalData scores = GlobalData.SharedInstance();
    // Min and Max throw on an empty sequence, so the life range is shown only when blocks exist.
    Console.WriteLine($"t={Time.time:F2} timeScale={Timer.timeScale} heroes={GameScene.Active<Shot>(scene.Game).Count}"
        + $" blocks={blocks.Count} green={blocks.Count(b => b._color.Equals(Color.green))}"
        + (blocks.Count > 0 ? $" life={blocks.Min(b => b._life)}..{blocks.Max(b => b._life)}" : "")
        + $" particles={GameScene.Active<ParticleSystem>(scene.Effects).Count} panels=[{string.Join(",", panels)}]"
        + $" ring={scene.Ring.fillAmount:F2} score={scores._currentScore} total={scores._totalScore}"
        + $" weights admob={AdsController.SharedInstance.Admob_Weights} unity={AdsController.SharedInstance.UnityAds_Weights}");
}
