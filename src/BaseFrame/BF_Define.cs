/*
 * Gathers the game's fixed numbers and strings in one static class; the arrays are read by index,
 * and several of them run in parallel.
 */
using UnityEngine;

namespace BaseFrame
{
    /// <summary>
    /// The game's fixed values: limits, timings, positions of the fishing line, item indexes,
    /// prefs keys and links.
    /// </summary>
    public static class BF_Define
    {
        // Languages the game ships, by BF_App.language.
        public static readonly SystemLanguage[] aLanguage = { SystemLanguage.Korean, SystemLanguage.English };

        public const string KEY_AGREE = "KEY_AGREE";

        /// <summary>
        /// Name length bounds in characters: 2 to 10 for the player, 2 to 8 for a partner.
        /// </summary>
        public const int PLAYER_NAME_MIN_CHAR = 2;
        public const int PLAYER_NAME_MAX_CHAR = 10;
        public const int PARTNER_NAME_MIN_CHAR = 2;
        public const int PARTNER_NAME_MAX_CHAR = 8;

        // Inventory slots: the n-th purchase adds ADD_INVENTORY_SLOT_COUNT[n] slots for
        // ADD_INVENTORY_SLOT_COST[n] of the item ADD_INVENTORY_SLOT_COST_INDEX[n].
        public static readonly int[] ADD_INVENTORY_SLOT_COUNT = { 10, 10, 10, 10, 10 };
        /// <summary>
        /// All three parallel arrays hold five entries, so purchases 0 to 4 have a price. For
        /// example, purchase 2 adds 10 slots for 300 of item 6301 (Pearl).
        /// </summary>
        public static readonly int[] ADD_INVENTORY_SLOT_COST = { 100, 200, 300, 400, 500 };
        public static readonly int[] ADD_INVENTORY_SLOT_COST_INDEX =
        {
            (int)BF_Enum.eConsumeItem.Pearl, (int)BF_Enum.eConsumeItem.Pearl, (int)BF_Enum.eConsumeItem.Pearl,
            (int)BF_Enum.eConsumeItem.Pearl, (int)BF_Enum.eConsumeItem.Pearl
        };

        // Hex colours of the item rarities, by rarity.
        public static readonly string[] RARITY_COLOR = { "FFFFFF", "FFFFFF", "5BD35B", "4FA8FF", "B45BFF", "FFB400", "FF4F4F" };

        public const int FIRST_MAP_INDEX = 101;
        public const int TUTORIAL_STAGE_INDEX = 100;
        public const int FIRST_PARTNER_ITEM_INDEX = 10000;
        public const int PARTNER_FISHING_INSTANT_COMPLETION_ITEM_INDEX = 5601;
        public const int PARTNER_ROD_ITEM_INDEX = 5701;

        public const int HOOK_CHARGE_TIME = 600;
        public const int GRADE_SHOP_REFRESH_MAX = 5;
        public const int SHOW_RANKING_LIST_COUNT = 100;
        public const int REVIEW_LEVEL = 5;

        // Drop rates are in units of 1/100000.
        public const int DEFALUT_CALCULRATE_RATE = 100000;
        /// <summary>
        /// This is the reciprocal of DEFALUT_CALCULRATE_RATE and turns a rate in 1/100000 units
        /// into a fraction: 25000 × 0.00001 = 0.25. The two values must be changed together.
        /// </summary>
        public const float DEFALUT_CALCULRATE_RATE_PER = 0.00001f;

        // Fishing: distances along the line (z), fever, timings in seconds.
        public const float POINT_ZERO = 0f;
        /// <summary>
        /// Along the line, the points fall from the casting point at 60 through 40, 30 and 20
        /// toward POINT_ZERO.
        /// </summary>
        public const float POINT_CASTING = 60f;
        public const float POINT_FIRST_LIMIT = 40f;
        public const float POINT_LAST_LIMIT = 20f;
        public const float POINT_CAMERA_FIGHTING = 30f;
        public const float CALCULATE_CASTING_FISH_POS_FOR_DISTANCE = 1f;
        public const float MAX_FEVER = 100f;
        /// <summary>
        /// These two values bound a range of biting times in seconds.
        /// </summary>
        public const float MIN_BITING_TIME = 1.5f;
        public const float MAX_BITING_TIME = 4f;
        public const float TUG_CONTINUE_TIME = 0.5f;
        public const float BRAKE_BUFF_TIME = 3f;
        public const float FINAL_PIN_RESULT_VIEW_TIME = 1.5f;
        public const string PIN_ACTION = "PinAction";

        // Animation events of the partners' gift motions.
        public const string DIANA_GIFT_S_OBJ_START_ANY_TIME = "Diana_Gift_S_Obj_Start";
        public const string DIANA_GIFT_S_OBJ_FINISH_ANY_TIME = "Diana_Gift_S_Obj_Finish";
        public const string DIANA_GIFT_L_OBJ_START_ANY_TIME = "Diana_Gift_L_Obj_Start";
        public const string DIANA_GIFT_L_OBJ_FINISH_ANY_TIME = "Diana_Gift_L_Obj_Finish";
        public const string GRACE_GIFT_S_OBJ_START_ANY_TIME = "Grace_Gift_S_Obj_Start";
        public const string GRACE_GIFT_S_OBJ_FINISH_ANY_TIME = "Grace_Gift_S_Obj_Finish";
        public const string GRACE_GIFT_L_OBJ_START_ANY_TIME = "Grace_Gift_L_Obj_Start";
        public const string GRACE_GIFT_L_OBJ_FINISH_ANY_TIME = "Grace_Gift_L_Obj_Finish";

        public const string AOS_AD_APP_ID = "ca-app-pub-0000000000000000~0000000000";
        public const string AOS_AD_REWARD_ID = "ca-app-pub-0000000000000000/0000000000";

        public const string VELROVO_SUPPORT_URL_KR = "https://127.0.0.1/support/kr";
        public const string VELROVO_SUPPORT_URL_GL = "https://127.0.0.1/support/gl";
        public const string VELROVO_FACEBOOK_FAN_PAGE = "https://127.0.0.1/fanpage";
    }
}
