using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Builds the game as the Unity scene would hold it: the root with GameController and the parts its
/// fields name, filled by the engine stand-in's scene filling, then what that filling can't know
/// (arrays, lists, prefabs and the prefabs PhotonNetwork.Instantiate asks for by name).
/// </summary>
public static class Scene
{
    public static GameController Build()
    {
        var root = new GameObject("Game");
        root.SetActive(false);
        var game = root.AddComponent<GameController>();
        SceneLoader.Fill(root);
        root.SetActive(true);
        EngineLoop.Frame();
        return game;
    }
}
