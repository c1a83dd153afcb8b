/*
 * A pooled row in the partner fishing stage list. Setup fills it from a stage description and a
 * count of catches in progress. Clicking it publishes a ChangeStageMessage, which the popup
 * controller answers by calling SetFocus on every row. Selection is held only in the highlight
 * object's active state, and focusing a row copies that stage's hook cost into the shared view
 * model.
 */
using BaseFrame;
using DorteTor;
using DorteTor.Data;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

namespace DorteTor
{
  public class PartnerFishingStageListItem : MonoBehaviour
  {
    [SerializeField]
    private PartnerFishingStageListItem.InspectorProperties _inspector;
    private PartnerFishingStageDesc _stageDesc;

    public PartnerFishingStageListItem()
    {
    }

    public tb_Stage StageRecord
    {
      get
      {
        return this._stageDesc.Stage;
      }
    }

    public bool Selected
    {
      get
      {
        return this._inspector.SelectObject.activeSelf;
      }
    }

    /// <summary>
    /// Registered once per instance, so reusing the row through Setup does not stack click
    /// listeners. The notice is hidden here before the controller hears of the stage change.
    /// </summary>
    private void Start()
    {
      this._inspector.Select.onClick.AddListener(() =>
      {
        this._inspector.Notice.SetActive(false);
        MessageBroker.Default.Publish<PartnerFishingViewController.ChangeStageMessage>(new PartnerFishingViewController.ChangeStageMessage()
        {
          Stage = this._stageDesc.Stage,
          ListItem = this
        });
      });
    }

    public void Setup(PartnerFishingStageDesc stageDesc, int fightingCount)
    {
      this._stageDesc = stageDesc;
      this._inspector.FishingCount.text = fightingCount.ToString();
      this._inspector.Name.text = TableExtension.GetName(this._stageDesc.Stage);
      this._inspector.Thumbnail.spriteName = ResourceHelper.GetMapSmallName(this._stageDesc.Stage.Index);
      this._inspector.SelectObject.SetActive(false);
      this._inspector.TierLocked.Setup(this._stageDesc.Stage.TierMatch, ListUnitTierLocked.OwnerType.Stage);
      // Drops the Notice subscription left by any earlier Setup on this reused row before
      // subscribing to the new stage's Notice stream.
      DisposableManager.Dispose(this);
      // UniRx binding: the tier lock's command decides whether Select can be pressed.
      DisposableManager.Add(this, this._inspector.TierLocked.UnlockCommand.BindTo(this._inspector.Select));
      DisposableManager.Add(this, stageDesc.Notice.Subscribe(this.UpdateNotice));
    }

    public void SetFocus(bool isSelect)
    {
      this._inspector.SelectObject.SetActive(isSelect);
      if (!isSelect)
        return;
      GameIoc.ViewModel.GetInstance<PartnerFishingViewModel>()._needleCount.Value = this._stageDesc.CostHook;
    }

    public void UpdateFishingCount(int count)
    {
      this._inspector.FishingCount.text = count.ToString();
    }

    public void UpdateNotice(bool active)
    {
      this._inspector.Notice.SetActive(active);
    }

    [Serializable]
    private class InspectorProperties
    {
      public Text Name;
      public Text FishingCount;
      public AtlasImage Thumbnail;
      public GameObject SelectObject;
      public Button Select;
      public ListUnitTierLocked TierLocked;
      public GameObject Notice;
    }
  }
}
