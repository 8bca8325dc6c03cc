// Stand-in for Unity (UnityEngine.U2D): a sprite atlas whose sprites are blank ones named as asked.
namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        public Sprite GetSprite(string name)
        {
            return new Sprite(name);
        }
    }
}
