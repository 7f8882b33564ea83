using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View
{
    /// <summary>
    /// Tab bar: each direct child is a tab, indexed in sibling order. A click on a tab selects it and
    /// raises SelectedChanged; setting SelectedIndex from code does not raise it.
    /// </summary>
    public class SelectBar : MonoBehaviour
    {
        public event Action SelectedChanged;

        private readonly List<Transform> _tabs = new List<Transform>();
        private int _selectedIndex = -1;

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                _selectedIndex = value;
                for (int i = 0; i < _tabs.Count; i++)
                {
                    SelectItem item = _tabs[i].GetComponent<SelectItem>();
                    if (item != null) item.SetSelected(i == value);
                }
            }
        }

        /// <summary>
        /// Collects the tabs once; later calls only refresh the selected marks.
        /// </summary>
        public void Init()
        {
            if (_tabs.Count == 0)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    Transform tab = transform.GetChild(i);
                    _tabs.Add(tab);
                    int index = i;
                    Button button = tab.GetComponent<Button>();
                    if (button != null) button.onClick.AddListener(() => onTabClick(index));
                }
            }
            SelectedIndex = _selectedIndex;
        }

        private void onTabClick(int index)
        {
            SelectedIndex = index;
            if (SelectedChanged != null) SelectedChanged();
        }
    }
}
