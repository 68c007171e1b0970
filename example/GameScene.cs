using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Omen;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game scene as Unity's loader would build it: its prefabs, objects and serialized fields,
/// set before the objects first become active.
/// </summary>
public class GameScene
{
    public GameObject Game, Enemies, Effects, UIContinue, UIGameResult, RatePanel;
    public Image Ring;

    private readonly List<GameObject> _objects = new List<GameObject>();

    public GameScene()
    {
        Engine.Prefab("Prefabs/PoolManager", typeof(PoolManager));
        Engine.Prefab("Prefabs/Hero", typeof(Shot));
        Engine.Prefab("Prefabs/EnemyA", typeof(Enemy));
        Engine.Prefab("Prefabs/EnemyExplose", typeof(ParticleSystem));
        Engine.Prefab("Prefabs/EnemyFlower", typeof(ParticleSystem));
        Engine.Prefab("Prefabs/Prop");

        Make("Main Camera", null, typeof(Camera));
        Make("InitGame", null, typeof(InitGame));
        Make("DeviceListener", null, typeof(DeviceListener));
        GameObject root = Make("Game", null);
        Game = Make("GameLogic", root, typeof(GameLogic), typeof(EnemyManager), typeof(ExploseManager), typeof(PopupRate));
        Enemies = Make("Enemies", root);
        Effects = Make("Effects", root);
        Make("HeroBulletePool", root);

        UIContinue = Make("UIContinue", null, typeof(UICircleProcess));
        Ring = Make("Ring", UIContinue, typeof(Image)).GetComponent<Image>();
        typeof(UICircleProcess).GetField("processTrans", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(UIContinue.GetComponent<UICircleProcess>(), Ring.transform);
        UIGameResult = Make("UIGameResult", null);
        RatePanel = Make("RatePanel", null);

        Game.GetComponent<EnemyManager>().Parent = Enemies;
        Game.GetComponent<ExploseManager>().Parent = Effects;
        GameLogic logic = Game.GetComponent<GameLogic>();
        logic.UIContinue = UIContinue;
        logic.UIGameResult = UIGameResult;
        Game.GetComponent<PopupRate>().RatePanel = RatePanel;

        // The rating panel is saved shut.
        _objects.Remove(RatePanel);
        foreach (GameObject go in _objects)
        {
            go.SetActive(true);
        }
    }

    private GameObject Make(string name, GameObject parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.parent = parent == null ? null : parent.transform;
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        _objects.Add(go);
        return go;
    }

    // The player loop at 60 frames a second.
    public static void Run(float seconds)
    {
        for (int frames = (int)Math.Round(seconds * 60); frames > 0; frames--)
        {
            Engine.Step(1 / 60f);
        }
    }

    // Dispatches an event as the scene's blocks and buttons do, with the point they were hit at.
    public static void Send(string name, Vector3? pos = null)
    {
        Notification data = pos == null ? null : new Notification { data = new Hashtable { { "pos", pos.Value } } };
        NotificationDelegateCenter.DefaultCenter.dispatchEvent(name, data);
    }

    // A block reaches the hero: the hero goes back to its pool and OnHeroDead is sent.
    public void HeroDies()
    {
        foreach (Shot hero in Active<Shot>(Game))
        {
            PoolManager.SharedInstance.Recycle("Hero", hero.gameObject);
        }
        Send("OnHeroDead");
    }

    // The active children of parent that carry a T.
    public static List<T> Active<T>(GameObject parent)
    {
        List<T> found = new List<T>();
        foreach (Transform child in parent.transform)
        {
            T component = child.GetComponent<T>();
            if (child.gameObject.activeSelf && component != null)
            {
                found.Add(component);
            }
        }
        return found;
    }
}
