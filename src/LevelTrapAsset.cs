/*
 * Pairs a trap prefab with an id, which GenerateID fills only while it is still 0.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "LevelTrapAsset", menuName = "Items/LevelTrapAsset")]
public class LevelTrapAsset : ScriptableObject
{
    public int id;
    public GameObject prefab;

    public void GenerateID()
    {
        if (id == 0)
        {
            id = (int)(Helpers.GetTimeStamp() - 1.4698e+09);
        }
    }
}
