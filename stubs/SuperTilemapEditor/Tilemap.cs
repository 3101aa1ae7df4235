// Stand-in for Super Tilemap Editor's Tilemap: holds the grid width the game reads. No tiles.
namespace CreativeSpore.SuperTilemapEditor
{
    public class Tilemap : UnityEngine.MonoBehaviour
    {
        public int GridWidth;
    }
}
