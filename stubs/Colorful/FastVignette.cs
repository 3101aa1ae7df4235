// Stand-in for the Colorful image effect FastVignette: holds the darkness value. Nothing is drawn.
namespace Colorful
{
    public class FastVignette : UnityEngine.MonoBehaviour
    {
        public float Darkness;
    }
}
