/*
 * Keeps one lazily created role display and one artifact display as children of this object and
 * switches between them. ShowRole and ShowGodHead turn off every child except the role display,
 * record the caller as role owner and forward to RoleParent. ShowArtifact turns off every child,
 * records its own owner and forwards to ArtifactParent. Hide and destroy calls act only when the
 * passed owner is the one recorded by the last matching show call, so one caller cannot hide what
 * another showed.
 */
using UnityEngine;
namespace Galletor.Hunter
{
    using Galletor.Hunter.View.Attribute;
    using Galletor.Hunter.Util;
    public class UI3DCamera : MonoBehaviour
    {
        private RoleParent _roleParent;
        private Object _RoleOwner;

        private Object _artifactOwner;
        /// <summary>
        /// Key built by ShowArtifact from name, position and rotation text; an equal key while the
        /// artifact display is active skips the reload.
        /// </summary>
        string _lastArtifactShow = null;
        /// <summary>
        /// First access loads the prefab, parents it here with a reset transform and caches its
        /// RoleParent; reading _roleParent directly never creates it.
        /// </summary>
        private RoleParent RoleParent { get { return _roleParent ?? (_roleParent = DisplayUtils.CreateUiToParent("GUI/Attribute/RoleParent", transform).GetComponent<RoleParent>()); } }
        private ArtifactParent _artifactParent;
        private ArtifactParent ArtifactParent { get { return _artifactParent ?? (_artifactParent = DisplayUtils.CreateUiToParent("GUI/Attribute/ArtifactParent", transform).GetComponent<ArtifactParent>()); } }
        /// <summary>
        /// 显示人物模型
        /// </summary>
        /// <param name="sex">性别</param>
        /// <param name="owner">owner</param>
        /// <param name="eternal">永生形态（-1 显示正常人物  0 显示永生的形象 ）</param>
        /// <param name="likewise">是否显示相似人物（-1 不显示  0 嫦娥 1 哪吒）</param>
        /// <param name="weaponId">武器id（没有则为null）</param>
        /// <param name="inactiveOther">隐藏不需要显示的角色</param>
        /// <param name="tween">是否开启缩放动画 （默认关闭）</param>
        /// <param name="showEffect">是否显示特效 （默认关闭）</param>
        /// <returns></returns>
        public RoleParent ShowRole(int sex, Object owner, int eternal = -1, int likewise = -1,int weaponId = 0, bool inactiveOther = true, bool tween = false, bool showEffect = false)
        {
            // When the role display exists it is passed as an exception, so ActiveAllChild turns
            // it on while turning its siblings off; otherwise all children go off and the property
            // access below creates it.
            if (_roleParent)
            {
                DisplayUtils.ActiveAllChild(transform, false, new[] { _roleParent.transform });
            }
            else
            {
                DisplayUtils.ActiveAllChild(transform, false);
            }
            _RoleOwner = owner;
            RoleParent.ShowRole(sex, eternal, likewise, weaponId, inactiveOther, tween, showEffect);
            // The field is non-null here only because the property access above has just assigned
            // it.
            _roleParent.gameObject.SetActive(true);
            return _roleParent;
        }

        /// <summary>
        /// 设定灯光颜色
        /// </summary>
        /// <param name="color"></param>
        public void SetLightColor(Color color)
        {
            // Checks the field, not the property, so setting a color never creates the role
            // display.
            if (_roleParent)
            {
                RoleParent.ChangeLightColor(color);
            }
        }

        public void DestoryCallback()
        {
            if (_roleParent)
                _roleParent.DestoryCallback();
        }

        public void HideRole(Object owner)
        {
            // Only the owner recorded by the last ShowRole or ShowGodHead call can hide it; the
            // display is deactivated, not destroyed.
            if (_roleParent && owner == _RoleOwner)
            {
                _roleParent.gameObject.SetActive(false);
                _RoleOwner = null;
            }
        }

        public ArtifactParent ShowArtifact(string wname, Vector3 position, Quaternion rotation, Object owner, int moveTo)
        {
            string cur = wname + position + rotation;
            // On this early return neither the owner nor moveTo from this call is applied.
            if(_artifactParent && _artifactParent.gameObject.activeInHierarchy && _lastArtifactShow == cur)
            {
                return _artifactParent;
            }
            _artifactOwner = owner;
            // Turns off every child, the role display included, while _RoleOwner keeps its value.
            DisplayUtils.ActiveAllChild(transform, false);
            ArtifactParent.ShowArtifact(wname, position, rotation, moveTo);
            _artifactParent.gameObject.SetActive(true);
            _lastArtifactShow = cur;
            return _artifactParent;
        }

        public void DestoryArtifact(Object owner)
        {
            if (_artifactParent != null && owner == _artifactOwner)
            {
                Object.Destroy(_artifactParent.gameObject);
                // Clearing the field makes the next ShowArtifact load a fresh instance through the
                // property; the old _lastArtifactShow cannot match, because the early return needs
                // an existing display.
                _artifactOwner = _artifactParent = null;
            }
        }

        public RoleParent ShowGodHead(int sex, Vector3 pos, Object owner)
        {
            if (_roleParent)
            {
                DisplayUtils.ActiveAllChild(transform, false, new[] { _roleParent.transform });
            }
            else
            {
                DisplayUtils.ActiveAllChild(transform, false);
            }
            _RoleOwner = owner;
            RoleParent.ShowGodHead(sex, pos);
            _roleParent.gameObject.SetActive(true);
            return _roleParent;
        }

        public void HideGodHead(Object owner)
        {
            if (_roleParent && owner == _RoleOwner)
            {
                _roleParent.gameObject.SetActive(false);
                _RoleOwner = null;
            }
        }
    }
}
