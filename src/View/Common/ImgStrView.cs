using UnityEngine;
using DG.Tweening;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Common
{
    /// <summary>
    /// Shows a number with sprite digits: one CharPrefab copy per character (the copy keeps only
    /// the child named after its character), laid out in a row under this object.
    /// </summary>
    public class ImgStrView : MonoBehaviour
    {
        public enum PivotType
        {
            Left,
            Center,
            Right
        }

        /// <summary>Glyph prefab with one child per character ("0".."9", ...).</summary>
        public GameObject CharPrefab;

        private GameObject _num;

        public string Value { get; private set; }

        public void SetValue(int value)
        {
            SetValue(value, false, PivotType.Left);
        }

        public void SetValue(int value, bool effect, PivotType pivot = PivotType.Left)
        {
            SetValue(value.ToString(), pivot);
            // The changed number pops: up to 1.2 and back to 1 in 0.2 s.
            if (effect && _num != null)
            {
                Transform t = _num.transform;
                t.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.1f).OnComplete(() => t.DOScale(Vector3.one, 0.1f));
            }
        }

        public void SetValue(string value, PivotType pivot)
        {
            Value = value;
            if (_num != null) Destroy(_num);
            _num = DisplayUtils.CreateStrGameObj(CharPrefab, value);
            DisplayUtils.SetParentTo(_num.transform, transform);
            // The glyph template may be kept inactive in the scene; its copies are shown.
            for (int i = 0; i < _num.transform.childCount; i++) _num.transform.GetChild(i).gameObject.SetActive(true);
            RectTransform rect = _num.transform as RectTransform;
            if (rect != null)
            {
                float x = pivot == PivotType.Left ? 0f : (pivot == PivotType.Center ? 0.5f : 1f);
                rect.pivot = new Vector2(x, 0.5f);
                rect.anchorMin = rect.anchorMax = new Vector2(x, 0.5f);
                rect.anchoredPosition = Vector2.zero;
            }
        }
    }
}
