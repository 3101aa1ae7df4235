/*
 * Groups several UnitAssetList assets in one array.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "SurvivalMonsterAssetList", menuName = "Items/SurvivalMonsterAssetList")]
public class SurvivalMonsterAssetList : ScriptableObject
{
    public UnitAssetList[] dayMonsters;
}
