using UnityEngine;

/// <summary>The menu area's scene parts: the prompts' buttons, the ready screen's labels, the room's lists and private toggle,
/// and the tutorial's speaker.</summary>
public static partial class Scene
{
    static partial void MenuParts(GameController game)
    {
        // The prompt's buttons close it, besides the answer each prompt adds.
        UI_YesNoPrompt prompt = game.hud.yesNoPrompt;
        prompt.yesButton.onClick.AddListener(() => prompt.Close());
        prompt.noButton.onClick.AddListener(() => prompt.Close());
        // The quit prompt's own text and buttons: yes quits, no closes it again.
        UI_YesNoPrompt quit = game.hud.quitPrompt;
        quit.desc.text = "Quit the game?";
        quit.yesText.text = "Yes";
        quit.noText.text = "No";
        quit.yesButton.onClick.AddListener(quit.Quit);
        quit.noButton.onClick.AddListener(game.hud.ShowQuit);

        // A locked race's price is written on its buy button.
        var races = Get<UI_ChracterCreateItem>(game.hud.characterCreate, "race");
        Under(races.buyButton, races.buyCost);

        // The ready screen's buttons: continue the saved survival game, or a new one alone or online.
        string[] ready = { "readyContinue", "Continue", "readySingle", "New Single Player", "readyMulti", "New Multiplayer" };
        for (int i = 0; i < ready.Length; i += 2)
        {
            var button = Get<UnityEngine.GameObject>(game.hud.menu, ready[i]);
            Under(Get<UnityEngine.GameObject>(game.hud.menu, "readyScreen"), button);
            OptionLabel(button.transform, "label", ready[i + 1]);
        }

        // The room's and the friends' lists sit in their panels; the master's private toggle shows its label.
        Under(Get<GameObject>(game.hud.menu, "multiplayerMenu"), Get<Transform>(game.hud.menu, "multiplayerRoomList"));
        Under(Get<GameObject>(game.hud.menu, "friendsContainer"), Get<Transform>(game.hud.menu, "friendsList"));
        var toggle = Get<GameObject>(game.hud.menu, "privateToggle");
        toggle.AddComponent<UI_PrivateToggle>();
        SceneLoader.Fill(toggle);

        // The introduction's speaker: only its name and talking head are read, so it stays out of the world.
        Share(game.tutorial, "milk", Npc(prefabs, typeof(Npc), "Milk", 0));
        game.tutorial.introText = new[] { "Welcome to town!", "Gather, craft and survive the nights." };
    }
}
