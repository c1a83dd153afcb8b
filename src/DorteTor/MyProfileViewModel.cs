using UnityEngine;

namespace DorteTor
{
    /// <summary>
    /// The player's profile: grade, grade experience, the watch chosen and the platform picture.
    /// </summary>
    public class MyProfileViewModel
    {
        private int _gradeLevel = 1;
        private int _gradeTotalExp;
        private int _selectWatchIndex;
        private Texture2D _playerThumbnail;

        /// <summary>
        /// The grade badge texture of a grade model; null when none exists.
        /// </summary>
        public static Texture2D GetGradeTextThumbnail(int _gradeModelIndex)
        {
            return Resources.Load<Texture2D>(string.Format("Icon/grade/Grade_{0}", _gradeModelIndex));
        }

        public void SetGradeLevel(int _level)
        {
            _gradeLevel = _level;
        }

        public int GetGradeLevel()
        {
            return _gradeLevel;
        }

        public void SetGradeTotalExp(int _exp)
        {
            _gradeTotalExp = _exp;
        }

        public int GetSelectWatchIndex()
        {
            return _selectWatchIndex;
        }

        /// <summary>
        /// Null while the platform gives no picture (a guest account).
        /// </summary>
        public Texture2D GetPlayerThumbnail()
        {
            return _playerThumbnail;
        }
    }
}
