using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;

namespace CommonParams
{
    /// <summary>
    /// A view of tabs, each a toggle with the sheet it shows. Turning a tab's toggle on shows its
    /// sheet and hides the others; SetActiveView does the same by position.
    /// </summary>
    public class TabViewController : ViewController
    {
        [Serializable]
        public class TabViewDesc
        {
            public Toggle tab;
            public TabSheetView sheetView;
        }

        [SerializeField]
        private List<TabViewDesc> _tabViews = new List<TabViewDesc>();

        public List<TabViewDesc> TabViews
        {
            get { return _tabViews; }
        }

        protected virtual void Awake()
        {
            for (int i = 0; i < _tabViews.Count; i++)
            {
                int index = i;
                _tabViews[i].tab.onValueChanged.AddListener(isOn =>
                {
                    if (isOn)
                        SetActiveView(index);
                });
            }
        }

        public List<TabViewDesc> GetTabViewDescs()
        {
            return _tabViews;
        }

        public void SetActiveView(int index)
        {
            for (int i = 0; i < _tabViews.Count; i++)
            {
                _tabViews[i].tab.isOn = i == index;
                _tabViews[i].sheetView.gameObject.SetActive(i == index);
            }
        }
    }
}
