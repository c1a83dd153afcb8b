/*
 * Builds the localisation key for a table row's text and wraps the rows' own getters as static
 * calls. Text joins table, field and index with underscores, so GetMissionItemName(3) looks up
 * tb_MissionItem_name_3 in the Mission category.
 */
using BaseFrame;

namespace DorteTor.Data
{
    /// <summary>
    /// Texts of table rows, from the localisation under "tb_&lt;table&gt;_&lt;field&gt;_&lt;Index&gt;".
    /// </summary>
    public static class TableExtension
    {
        internal static string Text(string table, string field, int index, eTextCategory category)
        {
            return BF_Singleton<BF_Localization>.Instance.GetText(string.Format("{0}_{1}_{2}", table, field, index), category);
        }

        public static string GetMissionItemName(int missionItemIndex)
        {
            return Text("tb_MissionItem", "name", missionItemIndex, eTextCategory.Mission);
        }

        /// <summary>
        /// Each one passes the row straight on, so a null argument throws NullReferenceException.
        /// </summary>
        public static string GetName(tb_Item item) { return item.GetName(); }
        public static string GetName(tb_PartnerItem item) { return item.GetName(); }
        public static string GetName(tb_Fish fish) { return fish.GetName(); }
        public static string GetName(tb_Stage stage) { return stage.GetName(); }
        public static string GetName(tb_MissionStage mission) { return mission.GetName(); }
        public static string GetTitle(tb_MissionStage mission) { return mission.GetTitle(); }
        public static string GetUserGradeNumber(tb_UserGradeLevel grade) { return grade.GetUserGradeNumber(); }
        public static bool IsBoss(tb_Fish fish) { return fish.IsBoss(); }
        public static bool IsPredator(tb_Fish fish) { return fish.IsPredator(); }
    }
}
