// Stand-in for the UI extensions' AtlasImage (global namespace, as the game's files use it unqualified
// without importing Coffee.UIExtensions): an Image that shows the sprite of the given name from its atlas.
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class AtlasImage : Image
{
    [SerializeField] SpriteAtlas m_Atlas;
    [SerializeField] string m_SpriteName;

    public SpriteAtlas atlas
    {
        get => m_Atlas;
        set { m_Atlas = value; UpdateSprite(); }
    }

    public string spriteName
    {
        get => m_SpriteName;
        set { m_SpriteName = value; UpdateSprite(); }
    }

    void UpdateSprite()
    {
        sprite = m_Atlas != null && !string.IsNullOrEmpty(m_SpriteName) ? m_Atlas.GetSprite(m_SpriteName) : null;
    }
}
