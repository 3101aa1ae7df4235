using UnityEngine;

/// <summary>
/// An option of the character creation screen (a race or a pet): its name, description, picture and
/// whether it starts locked. Like ItemAsset, title and desc are language keys; Title and Desc
/// translate them.
/// </summary>
public class CharacterCreateAsset : ScriptableObject
{
    public string title;
    public string desc;
    public Sprite sprite;
    public bool locked;

    public string Title { get { return GameController.instance.lang.Translate(title); } }
    public string Desc { get { return GameController.instance.lang.Translate(desc); } }
}
