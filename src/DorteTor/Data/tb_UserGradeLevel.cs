/*
 * User grade row. GradeLevel keys the grade's name in the Ranking category, and GradeNumber is
 * returned as text. Manager finds a row by GradeLevel.
 */
using System.Linq;
using BaseFrame;

namespace DorteTor.Data
{
    public class tb_UserGradeLevel : TableRecord
    {
        public int GradeLevel;
        public int GradeNumber;

        public string GetUserGradeName()
        {
            // The key is GradeLevel, not Index as in the other tables.
            return TableExtension.Text("tb_UserGradeLevel", "name", GradeLevel, eTextCategory.Ranking);
        }

        public string GetUserGradeNumber()
        {
            return GradeNumber.ToString();
        }

        public static class Manager
        {
            public static tb_UserGradeLevel GetItemByGradeLevel(int gradeLevel)
            {
                // Null when no row has that grade level.
                return TableData.Instance.Table<tb_UserGradeLevel>().Values.FirstOrDefault(x => x.GradeLevel == gradeLevel);
            }
        }
    }
}
