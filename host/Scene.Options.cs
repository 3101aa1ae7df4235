using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>What saves, sharing and the options (J50–J60) need in the scene: the options panel's buttons
/// (sign-in, cloud load, redeem with its code box, language, sound and music with their icons, support),
/// the game-over share button, the flash's picture, the menu's white ball and the hidden GM panel.</summary>
public static partial class Scene
{
    static partial void OptionParts(GameController game)
    {
        HudController hud = game.hud;
        UI_Options options = hud.options;
        Transform panel = options.mainContainer.transform;
        OptionLabel(panel, "title", "Options");
        OptionButton(options.googleSigninButton, "Sign in", game.social.SigninGoogle);
        OptionButton(options.loadCloudButton, Definitions.kLoad, game.social.LoadFromCloud);
        var restore = options.redeem.AddComponent<UI_Restore>();
        SceneLoader.Fill(options.redeem);
        OptionButton(OptionChild(options.redeem.transform, "redeemButton"), "Redeem", restore.Restore);
        OptionButton(OptionChild(panel, "languageButton"), "Language", game.lang.SwitchLanguage);
        foreach (bool music in new[] { false, true })
        {
            var button = OptionChild(panel, music ? "musicButton" : "soundButton");
            var toggler = button.AddComponent<UI_SoundToggler>();
            SceneLoader.Fill(button);
            toggler.music = music;
            toggler.onColor = Color.white;
            toggler.offColor = Color.black;
            toggler.icon.sprite = Sprite.Blank(music ? "music" : "sound");
            UnityAction toggle = music ? (UnityAction)(() => game.sound.ToggleMusic(true)) : () => game.sound.ToggleSound(true);
            OptionButton(button, null, toggle).onClick.AddListener(toggler.Toggle);
        }
        // An address needs no translation: its label stays as it is in every language.
        OptionButton(OptionChild(panel, "supportButton"), "support@studio.example", options.SupportEmail);

        // The share button sits on the game-over panel; the flash is hidden until a screenshot.
        var share = Get<Button>(game.social, "fbShareButton");
        share.transform.SetParent(hud.gameover.transform, false);
        share.gameObject.AddComponent<Image>().sprite = Sprite.Blank("facebook");
        share.onClick.AddListener(game.social.PostFacebook);
        hud.flash.sprite = Sprite.Blank("white");
        hud.flash.gameObject.SetActive(false);

        // The menu's white ball (its egg picture hidden) and the GM panel, which hides itself.
        var ball = OptionChild(hud.menu.transform, "secretWhiteBall");
        OptionChild(ball.transform, "ball").AddComponent<Image>().sprite = Sprite.Blank("whiteBall");
        ball.AddComponent<SecretWhiteBall>();
        SceneLoader.Fill(ball);
        var gm = OptionChild(hud.transform, "mPanel");
        gm.AddComponent<UI_MPanel>();
        SceneLoader.Fill(gm);
    }

    static GameObject OptionChild(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    static void OptionLabel(Transform parent, string name, string text)
    {
        OptionChild(parent, name).AddComponent<TextMeshProUGUI>().text = text;
    }

    /// <summary>A button on the object, labelled (when a label is given), that calls click.</summary>
    static Button OptionButton(GameObject go, string label, UnityAction click)
    {
        var button = go.AddComponent<Button>();
        if (label != null) OptionLabel(go.transform, "label", label);
        button.onClick.AddListener(click);
        return button;
    }
}
