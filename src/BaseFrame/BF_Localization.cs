/*
 * Loads the whole text table on the first lookup and keeps it from then on. Each lookup keys by
 * the enum names of the current language and category, such as "Korean" and "Common"; the helper
 * getters only build the key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace BaseFrame
{
    /// <summary>
    /// The game's texts, read from Resources "Localization": language → category → key → text. A
    /// key without a text in the current language shows as the key itself.
    /// </summary>
    public class BF_Localization : BF_Singleton<BF_Localization>
    {
        private Dictionary<string, Dictionary<string, Dictionary<string, string>>> _texts;
        /// <summary>
        /// Stays Korean until SetCurrentLanguage is called, which BF_App.Awake does with the saved
        /// or system language.
        /// </summary>
        private SystemLanguage _language = SystemLanguage.Korean;

        public void SetCurrentLanguage(SystemLanguage language)
        {
            _language = language;
        }

        public string GetText(string key, eTextCategory category = eTextCategory.Common)
        {
            if (_texts == null)
                Load();

            Dictionary<string, Dictionary<string, string>> categories;
            Dictionary<string, string> keys;
            string text;
            if (_texts.TryGetValue(_language.ToString(), out categories)
                && categories.TryGetValue(category.ToString(), out keys)
                && keys.TryGetValue(key, out text))
                return text;

            // A miss at the language, category or key level returns the key itself, so a missing
            // text shows, for example, "Update_Go_Market" instead of failing.
            return key;
        }

        public string GetTextCommon(string key)
        {
            return GetText(key, eTextCategory.Common);
        }

        public string GetProtocolResult(int code)
        {
            // Code 404 looks up "ProtocolResult_404" in the ProtocolResult category.
            return GetText("ProtocolResult_" + code, eTextCategory.ProtocolResult);
        }

        public string GetFishbowlName(int itemIndex)
        {
            return GetText("FishBowlName_" + itemIndex, eTextCategory.Partner);
        }

        public string GetPartnerFishingEffectName(int effectType)
        {
            return GetText("PartnerFishingEffect_" + effectType, eTextCategory.PartnerFishing);
        }

        private void Load()
        {
            TextAsset asset = Resources.Load<TextAsset>("Localization");
            // A missing asset leaves an empty but non-null table, so loading is not retried and
            // every key returns itself.
            _texts = asset != null
                ? JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, Dictionary<string, string>>>>(asset.text)
                : new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
        }
    }
}
