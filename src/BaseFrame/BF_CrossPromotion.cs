using UnityEngine;

namespace BaseFrame
{
    /// <summary>
    /// The cross-promotion banner, a texture the publisher's promotion server sends. No promotion
    /// server is reached here, so there is no banner.
    /// </summary>
    public class BF_CrossPromotion : BF_Singleton<BF_CrossPromotion>
    {
        public Texture2D GetTexture()
        {
            return null;
        }
    }
}
