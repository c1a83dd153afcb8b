using System.Linq;
using BaseFrame;
using DorteTor.Data;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
    /// <summary>
    /// The lock cover of a content's button: shown while the player's level is below the level its
    /// tb_Contentsunlock row asks for, when it stops the touch, so the covered button takes no press.
    /// </summary>
    public class ContentsUnLockInfo : MonoBehaviour
    {
        [SerializeField] private int contentsCode;
        [SerializeField] private GameObject lockObject;

        public void SetData()
        {
            tb_Contentsunlock record = TableData.Instance.GetContentsunlockRaw().Values.FirstOrDefault(x => x.ContentsCode == contentsCode);
            int playerLevel = BF_DataManager.Instance.playerData.PlayerLevel.Value;
            bool locked = record != null && playerLevel < record.ContentsUnlockCondCount;
            lockObject.SetActive(locked);
            GetComponent<Button>().interactable = !locked;
        }
    }
}
