/*
 * Maps kinds of atlas to SpriteAtlas assets set up in the inspector through AtlasList, where each
 * entry's Key string is matched against an AtlasType name. GetAtlas does the lookup, and the two
 * partner-skill helpers pick an AtlasType from a skill type before handing off to it.
 */
using System.Collections.Generic;
using BaseFrame;
using UnityEngine;
using UnityEngine.U2D;

public class AtlasManager : SingletonMonoBehaviour<AtlasManager>
{
    public List<AtlasManager.AtlasObject> AtlasList = null;

    public enum AtlasType
    {
        Item,
        CoinShop,
        Shop,
        PartnerItem,
        PartnerPassiveSkill,
        PartnerActiveSkill,
        PartnerActiveSkillBuff,
        PartnerAutoSkill,
        PartnerAutoSkillBuff,
        PartnerBuff
    }

    [System.Serializable]
    public class AtlasObject
    {
        public string Key;
        public SpriteAtlas Atlas;
    }

    public SpriteAtlas GetAtlas(AtlasType type)
    {
        // The match uses the enum's name, so an entry keyed "Shop" serves AtlasType.Shop; if no
        // entry matches, Find returns null and reading Atlas throws.
        return AtlasList.Find(x => x.Key == type.ToString()).Atlas;
    }

    public SpriteAtlas GetPartnerSkillAtlas(BF_Enum.ePartnerSkillType skillType)
    {
        // Any skill type other than ActiveSkill or AutoSkill falls through to the passive atlas.
        if (skillType == BF_Enum.ePartnerSkillType.ActiveSkill)
            return GetAtlas(AtlasType.PartnerActiveSkill);
        else if (skillType == BF_Enum.ePartnerSkillType.AutoSkill)
            return GetAtlas(AtlasType.PartnerAutoSkill);
        else
            return GetAtlas(AtlasType.PartnerPassiveSkill);
    }

    public SpriteAtlas GetPartnerSkillBuffAtlas(BF_Enum.ePartnerSkillType skillType)
    {
        // Every non-active skill type, passive included, gets the auto-skill buff atlas.
        if (skillType == BF_Enum.ePartnerSkillType.ActiveSkill)
            return GetAtlas(AtlasType.PartnerActiveSkillBuff);

        return GetAtlas(AtlasType.PartnerAutoSkillBuff);
    }
}
