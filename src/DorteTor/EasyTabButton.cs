using UnityEngine;

namespace DorteTor
{
    /// <summary>
    /// A row of tab buttons: SetActive marks the tab at that position as the chosen one.
    /// </summary>
    public class EasyTabButton : MonoBehaviour
    {
        [SerializeField] private GameObject[] _selectedMarks = new GameObject[0];

        public void SetActive(int index)
        {
            for (int i = 0; i < _selectedMarks.Length; i++)
                _selectedMarks[i].SetActive(i == index);
        }
    }
}
