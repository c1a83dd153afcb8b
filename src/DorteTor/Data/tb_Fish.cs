/*
 * A fish row with its localised name and checks on grade and type. FishGrade 1 marks a boss and 2
 * a predator, so a fish is at most one of the two; FishType 2 marks a shark and 3 a whale. The
 * lookup returns the tb_FishEx row, because the table is stored under that type.
 */
using BaseFrame;

namespace DorteTor.Data
{
    public class tb_Fish : TableRecord
    {
        const int FISH_GRADE_BOSS = 1;
        const int FISH_GRADE_PREDATOR = 2;
        const int FISH_TYPE_SHARK = 2;
        const int FISH_TYPE_WHALE = 3;

        public string Code;
        public int FishType;
        public int FishGrade;
        public int Rarity;
        public int RankPoint;
        public int RetryType;
        public int[] ConditionEventGroup;
        public int[] EventRateChange;

        public string GetName()
        {
            return TableExtension.Text("tb_Fish", "name", Index, eTextCategory.InGame);
        }

        public bool IsBoss()
        {
            return FishGrade == FISH_GRADE_BOSS;
        }

        public bool IsPredator()
        {
            return FishGrade == FISH_GRADE_PREDATOR;
        }

        public bool IsShark()
        {
            return FishType == FISH_TYPE_SHARK;
        }

        public bool IsWhale()
        {
            return FishType == FISH_TYPE_WHALE;
        }

        public static class Manager
        {
            public static tb_FishEx GetItemByIndex(int index)
            {
                return TableData.Instance.GetFish(index);
            }
        }
    }
}
